/*
 * Puts monster characters in the world and shows or hides their bodies around battles. A battle
 * start fades the body in and turns its shadow and capsule collider back on. Death or battle end
 * fades it out and turns those off. When a fade-out has run for one second, the monster's view is
 * erased from the world data. The isFadeOut flag stops either fade from running twice in a row.
 * The material saved in setModel is what the fade-in puts back.
 */
using UnityEngine;

public class Monster : Animal
{

    bool isFadeOut = false;
    MeshCollider meshCollider = null;
    Material originalMaterial = null;

    #region 生成

    public static Monster Create(MonsterData data, Vector3 position, InitializedDelegate initializedDelegate = null)
    {
        // The prefab name is "Monster" followed by the data's scale size, so each size has its own
        // base prefab; if none loads, this returns null.
        string prefabName = "Monster" + data.GetScaleSize;
        GameObject prefab = ResourceLoad.CharacterBase(prefabName);
        if (prefab != null)
        {
            prefab.transform.position = position;
            Monster monster = prefab.GetComponent<Monster>();
            if (monster == null)
            {
                monster = prefab.AddComponent<Monster>();
            }
            monster.Initialize(data, initializedDelegate);

            return monster;
        }
        return null;
    }

    #endregion //生成

    #region プロパティ

    public MonsterData MonsterData
    {
        get { return this.data.GetMonster; }
    }

    public bool IsFadeOut
    {
        get { return this.isFadeOut; }
    }

    #endregion //プロパティ

    protected override void setModel(GameObject model)
    {
        base.setModel(model);
        
        SkinnedMeshRenderer body = this.AnimalModel.FindBodyRenderer();
        if (body != null)
        {
            // This saved material is what fadeInAnimation puts back after fadeOutAnimation swapped
            // the body to a custom-shader material.
            this.originalMaterial = body.material;
        }

        this.meshCollider = gameObject.AddComponent<MeshCollider>();
        if (this.meshCollider != null)
        {
            this.meshCollider.sharedMesh = model.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh;
        }
        if (this.meshCollider != null)
        {
            GameObject.Destroy(this.meshCollider);
            this.meshCollider = null;
        }
    }

    /// <summary>
    /// モデルの透明化
    /// </summary>
    void fadeOutAnimation()
    {
        // The model must be present and active. isFadeOut is set only once a body renderer is
        // found, so a call that finds no body sets nothing, and a later call tries again.
        if (!this.isFadeOut && this.Model != null && this.Model.activeSelf)
        {
            SkinnedMeshRenderer body = this.AnimalModel.FindBodyRenderer();
            //体の表示を徐々に消す
            if (body != null)
            {
                if (this.AnimalModel.IsExistBodyColorMaterial == false)
                {
                    // Without a body-color material, the body gets a new material on the custom
                    // shader, keeping the old texture, so its alpha can be tweened.
                    Material material = new Material(Shader.Find("Custom/MonsterBody"));
                    material.color = Color.gray;
                    material.mainTexture = body.material.mainTexture;
                    body.material = material;
                }

                // Tweens the color to white at alpha 0 over 1 second.
                iTween.ColorTo(body.gameObject, iTween.Hash("r", 1.0f, "g", 1.0f, "b", 1.0f, "a", 0.0f, "time", 1.0f));
                // The delay matches the 1-second tween, so the view is erased just as the body is
                // fully transparent. Invoke looks the method up by its name string, so renaming
                // fadeFinished needs this string changed too.
                Invoke("fadeFinished", 1.0f);

                SetShadowEnabled(false);

                if (this.meshCollider != null)
                {
                    this.meshCollider.enabled = false;
                }
                CapsuleCollider collider = this.gameObject.GetComponent<CapsuleCollider>();
                if (collider != null)
                {
                    collider.enabled = false;
                }
                this.isFadeOut = true;
            }
        }
    }

    void fadeFinished()
    {
        WorldData.EraseAnimalView(this.data);
    }

    /// <summary>
    /// モデルの表示
    /// </summary>
    void fadeInAnimation()
    {
        if (this.isFadeOut && this.Model != null && this.Model.activeSelf)
        {
            SkinnedMeshRenderer body = this.AnimalModel.FindBodyRenderer();
            //体をだんだん見えるように
            if (body != null)
            {
                // The original material goes back only if fade-out replaced it, which it does only
                // when no body-color material exists.
                if ((this.AnimalModel.IsExistBodyColorMaterial == false) && this.originalMaterial != null)
                {
                    body.material = this.originalMaterial;
                }

                // The same 1-second tween as the fade-out, but to alpha 1.
                iTween.ColorTo(body.gameObject, iTween.Hash("r", 1.0f, "g", 1.0f, "b", 1.0f, "a", 1.0f, "time", 1.0f));

                SetShadowEnabled(true);

                CapsuleCollider collider = this.gameObject.GetComponent<CapsuleCollider>();
                if (collider != null)
                {
                    collider.enabled = true;
                }
                this.isFadeOut = false;
            }
        }
    }

    public override void DieAnimation(bool isTransition, bool IsMatch)
    {
        base.DieAnimation(isTransition, false);

        this.fadeOutAnimation();

        // The death sound plays only on a transition. Enemy types other than the four listed play
        // no sound.
        if (isTransition == true)
        {
            //死亡したときのSE
            string se = null;
            switch (this.MonsterData.EnemyType)
            {
                case EnemyType.Beast: se = "se_beastdeath"; break;
                case EnemyType.Plant: se = "se_plantdeath"; break;
                case EnemyType.Robot: se = "se_robodeath"; break;
                case EnemyType.Deamon: se = "se_daemondeath"; break;
                default: break;
            }
            if (se != null)
            {
                GameSystem.Instance.AudioManager.PlaySE(se);
            }
        }
    }

    public override void BattleStartAnimation(MatchData.Group matchGroup)
    {
        base.BattleStartAnimation(matchGroup);

        this.fadeInAnimation();
    }

    public override void BattleEndAnimation()
    {
        base.BattleEndAnimation();
        this.RemoveWeapon();

        this.fadeOutAnimation();

    }

    public void EscapeAnimation()
    {
        // The random 0–1 second delay means monsters escaping together start at different moments.
        float delay = UnityEngine.Random.Range(0.0f, 1.0f);
        // Moves 10 units along +z over 1 second while spinning to 360 degrees on y over 0.5
        // seconds, both starting after the delay.
        iTween.MoveTo(this.gameObject, iTween.Hash("z", transform.position.z + 10.0f, "time", 1.0f, "delay", delay, "easetype", iTween.EaseType.easeInOutQuad));
        iTween.RotateTo(this.gameObject, iTween.Hash("y", 360.0f, "time", 0.5f, "delay", delay, "easetype", iTween.EaseType.easeInQuad));

        // BattleEndAnimation runs when the movement starts, so its 1-second fade-out overlaps the
        // 1-second move.
        this.Invoke("BattleEndAnimation", delay);
    }
}

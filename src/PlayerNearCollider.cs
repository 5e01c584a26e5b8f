/*
 * Keeps a trigger sphere on the player that tracks nearby animals and offers the nearest one fit
 * for each action. Animals tagged NPC are added to a list when they enter the sphere and removed
 * when they leave. Each frame the list is sorted nearest-first. The target properties scan it in
 * order and return the first animal that qualifies. Initialize must run first, since it parents
 * the sphere to the player and creates the list that Update and the properties read.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerNearCollider : MonoBehaviour
{
    #region private

    public const float DefaultRadius = 2.0f;

    SphereCollider sphereCollider = null;

    List<Animal> targets;

    #endregion //private

    #region プロパティ

    HumanData playerData
    {
        get { return WorldData.PlayerData; }
    }

    Human playerObject
    {
        get { return playerData.HumanObject; }
    }

    #endregion //プロパティ

    void Update()
    {
        this.sortNearTargets();
    }


    #region 作成

    public void Initialize()
    {
        // The object is parented at the player's origin so the sphere follows the player.
        this.transform.parent = this.playerObject.transform;
        this.transform.localPosition = Vector3.zero;

        this.sphereCollider = this.GetComponent<SphereCollider>();
        if (this.sphereCollider != null)
        {
            // The sphere's center is copied from the player's own collider, and its radius comes
            // from the current area's data.
            this.sphereCollider.center = this.playerObject.Collider.center;
            this.sphereCollider.radius = AreaData.GetColliderRadius(WorldData.LoadCurrentAreaName);
        }

        this.targets = new List<Animal>();
    }

    #endregion //作成


    #region プロパティ

    public List<Animal> Targets { get { return this.targets; } }

    public bool IsTarget { get { return (this.targets.Count > 0); } }

    #endregion //プロパティ

    #region 対象の並び変え

    void sortNearTargets()
    {
        // With zero or one target there is nothing to sort, and while the player is hidden the
        // list keeps its current order.
        if (this.targets.Count > 1)
        {
            Human player = this.playerObject;
            if ((player != null) && (player.IsView == true))
            {
                targets.Sort((x, y) =>
                {
                    // Null or hidden targets count as float.MaxValue away, so they sort to the
                    // end. Example: x at 3 and y at 5 gives result -2, which returns -1, so x
                    // comes first.
                    float disX = (x != null) && (x.Data.IsView == true) && (x.transform != null) ? Vector3.Distance(x.transform.position, player.transform.position) : float.MaxValue;
                    float disY = (y != null) && (y.Data.IsView == true) && (y.transform != null) ? Vector3.Distance(y.transform.position, player.transform.position) : float.MaxValue;
                    float result = disX - disY;

                    if (result > 0.0f)
                    {
                        return 1;
                    }
                    else if (result < 0.0f)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                );
            }
        }
    }

    #endregion //対象の並び変え

    #region 対象

    /// <summary>
    /// 喋れるターゲット
    /// </summary>
    public Animal TalkTarget
    {
        get
        {
            // The list is nearest-first, so the first animal that can speak and is neither a human
            // on a date nor in the hug-baby motion is the nearest talk target.
            for (int i = 0; i < this.targets.Count; i++)
            {
                Animal a = targets[i];
                AnimalData aData = (a != null) ? a.Data : null;
                if (aData != null)
                {
                    if (aData.IsPossibleSpeak == true)
                    {
                        //デート中と喋れない場合はスキップする
                        if (aData.IsHuman == true && aData.GetHuman.IsDate == true)
                        {

                        }
                        else if (aData.IsHugBabyMotion == false)
                        {
                            return a;
                        }
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 毛刈りターゲット
    /// </summary>
    public Mofu ShearingTarget
    {
        get
        {
            // Returns the nearest Mofu that the player is able to shear.
            for (int i = 0; i < this.targets.Count; i++)
            {
                Animal animal = targets[i];
                // Like TalkTarget, this skips null entries, such as a destroyed animal that
                // never fired OnTriggerExit.
                if ((animal != null) && (animal.Data.IsMofu == true))
                {
                    Mofu lada = animal as Mofu;
                    if ((lada != null) && this.playerObject.IsCanShearing(lada))
                    {
                        return lada;
                    }
                }
            }
            return null;
        }
    }
    
    /// <summary>
    /// ブラッシングターゲット
    /// </summary>
    public Lada BrushingTarget
    {
        get
        {
            //プレイヤーが幼年時と農作業の時は出来ない
            if (this.playerData.IsAdult == true)
            {
                for (int i = 0; i < this.targets.Count; i++)
                {
                    Animal animal = targets[i];
                    if ((animal != null) && (animal.Data.IsLada == true))
                    {
                        Lada lada = animal as Lada;
                        if ((lada != null) && this.playerObject.IsCanBrushing(lada))
                        {
                            return lada;
                        }
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 搾乳ターゲット
    /// </summary>
    public Lada MilkingTarget
    {
        get
        {
            //プレイヤーが幼年時は出来ないが、農作業時の農民の服なら出来る
            if ((this.playerData.IsAdult == true) || (this.playerData.IsFarmerCostume == true))
            {
                for (int i = 0; i < this.targets.Count; i++)
                {
                    Animal animal = targets[i];
                    if ((animal != null) && (animal.Data.IsLada == true))
                    {
                        Lada lada = animal as Lada;
                        if ((lada != null) && this.playerObject.IsCanMilking(lada))
                        {
                            return lada;
                        }
                    }
                }
            }
            return null;
        }
    }

    #endregion //対象


    #region 衝突イベント

    void OnTriggerEnter(Collider other)
    {
        // Only colliders whose tag equals the NPC tag name and that carry an Animal component
        // become targets.
        if (other.tag == WorldData.Tag.NPC.ToString())
        {
            Animal enemy = other.gameObject.GetComponent<Animal>();
            if (enemy != null)
            {
                this.targets.Add(enemy);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
        // Removal uses the same tag and component check as entry.
        if (other.tag == WorldData.Tag.NPC.ToString())
        {
            Animal enemy = other.gameObject.GetComponent<Animal>();
            if (enemy != null)
            {
                this.targets.Remove(enemy);
            }
        }
    }

    #endregion //衝突イベント

}

/// <summary>
/// スチュワード
/// </summary>
using UnityEngine;

public class Steward : Animal
{
    #region 生成

    /// <summary>
    /// Builds a steward from the base prefab named by the data, returning null if nothing loads.
    /// </summary>
    public static Steward Create(StewardData data, Vector3 position, InitializedDelegate initializedDelegate = null)
    {
        GameObject prefab = ResourceLoad.CharacterBase(data.BaseName);
        if (prefab != null)
        {
            prefab.transform.position = position;
            Human human = prefab.GetComponent<Human>();
            if (human != null)
            {
                // Any Human component on the shared character base is removed, so only the Steward
                // component added next drives the object.
                GameObject.Destroy(human);
            }
            Steward steward = prefab.AddComponent<Steward>();
            if (steward != null)
            {
                steward.Initialize(data, initializedDelegate);
                return steward;
            }
        }

        return null;
    }

    #endregion //生成

    #region プロパティ

    public StewardData StewardData
    {
        get { return this.data.GetSteward; }
    }

    HumanModel humanModel
    {
        // The cast works because initializeAnimalModel only ever fills animalModel with a
        // HumanModel.
        get { return (HumanModel)base.animalModel; }
    }

    public HumanModel HumanModel
    {
        get { return this.humanModel; }
    }

    #endregion //プロパティ

    #region 初期化

    /// <summary>
    /// アニメーションコンポーネントの初期化
    /// </summary>
    protected override void initializeAnimalModel()
    {
        if (base.animalModel == null)
        {
            // An existing HumanModel is reused, and one is added only when the object has none.
            base.animalModel = this.gameObject.GetComponent<HumanModel>();
            if (base.animalModel == null)
            {
                base.animalModel = this.gameObject.AddComponent<HumanModel>();
            }
        }
    }

    #endregion

    #region モデル

    protected override void createModel()
    {
        StewardData stewardData = this.StewardData;

        // The third argument is passed as null. modelLoaded is the callback to run when loading is
        // done.
        this.humanModel.CreateModel(
            stewardData.Appearance,
            stewardData.ViewCostumeId,
            null,
            stewardData.GetFaceBaseType,
            stewardData.GetFacePartsType,
            this.modelLoaded
        );
    }

    protected override void setModel(GameObject model)
    {
        base.setModel(model);
    }

    #endregion //モデル

    #region エリア処理

    protected override void procAreaState()
    {
        // After the base area processing, the steward also walks every time.
        base.procAreaState();

        this.procWalk();
    }

    //歩き
    protected override float agentSpeed
    {
        // The steward's walking speed is a fixed 1.5.
        get { return 1.5f; }
    }
    #endregion //エリア処理
}

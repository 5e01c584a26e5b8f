/*
 * Loads and shows a human 3D model in a viewport from a HumanData's appearance, costume, accessory
 * and face settings. Both Initialize overloads end in HumanModel.CreateModel, whose callback
 * humanModelLoaded runs the base initialization with the loaded model and then the caller's
 * delegate; LoadAccessoryModel and SetBattleAnimation act on the same HumanModel afterwards.
 */
using UnityEngine;

public class HumanModelDrawer : AnimalModelDrawer
{
    /// <summary>
    /// Null when no model component exists yet or animalModel is not a HumanModel, which every
    /// method here checks before use.
    /// </summary>
    private HumanModel humanModel { get { return animalModel as HumanModel; } }
    public HumanModel HumanModel { get { return humanModel; } }

    //_______________初期化_______________
    public override void Initialize(AnimalData ad, LoadedDelegate loadedDelegate = null)
    {
        // When GetHuman yields null, nothing is loaded and the delegate is never called.
        HumanData human = ad.GetHuman;

        if (human != null)
        {
            Initialize(human.WrapAppearance, human.WrapCostumeId, human.WrapAccessory, human.WrapFaceBaseType, human.WrapFacePartsType, loadedDelegate);
        }
    }

    //_______________初期化_______________
    public void Initialize(AppearanceData aData, uint cosId, AccessoryData accessoryData, ProfileData.FaceBaseType faceBaseType, ProfileData.FacePartsType facePartsType, LoadedDelegate loadedDelegate = null)
    {
        //ビューポートがあったら
        if (ModelViewport != null)
        {
            //ビューポート初期化
            ModelViewport.Initialize(null, 15);
            //移動可能なモデルクラスを付け替え
            initModel();

            //ロードしたデリゲートを保持
            this.loadedDelegate = loadedDelegate;

            //ヒューマンモデルクラスがあったら
            if (humanModel != null)
            {
                // The delegate is stored before this call, so humanModelLoaded finds it even if
                // the model loads at once.
                humanModel.CreateModel(aData, cosId, accessoryData, faceBaseType, facePartsType, humanModelLoaded);
            }
        }
    }
    
    //モデルクラス初期化
    protected override void initModel()
    {
        //モデルクラスがなかったら
        if (animalModel == null)
        {
            // Added only once; a later Initialize reuses the same component.
            animalModel = gameObject.AddComponent<HumanModel>();
        }
    }

    //_______________アクセサリのロード_______________
    public void LoadAccessoryModel(MasterCostume costume, AccessoryData accessoryData)
    {
        if (humanModel != null)
        {
            humanModel.LoadAccessoryModel(costume, accessoryData);
        }
    }



    //_______________ロードされた時_______________
    private void humanModelLoaded(GameObject model)
    {
        //親クラスの初期化メソッドを実行
        base.initialize(model);

        //もしロードされた時のデリゲートがあれば
        if (loadedDelegate != null)
        {
            //実行する
            loadedDelegate(this);
        }
    }


    //_______________戦闘モーション設定_______________
    public void SetBattleAnimation(bool flag)
    {
        //ヒューマンモデルクラスがnullじゃなかったら
        if (humanModel != null && humanModel.Animator != null)
        {
            //アニメーターのフラグをセットする
            humanModel.Animator.SetBool("battle", flag);
        }
    }
}

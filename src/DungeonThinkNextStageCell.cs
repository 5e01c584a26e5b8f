/*
 * One slot in the stay-behind panel. It shows a party member's model, name and last remark, and
 * holds the keep flag that the panel counts. Initialize starts loading the model and fills in the
 * texts. The remark and facial expression come from the controller as a dictionary. The face index
 * is stored so modelDrawerLoaded can apply it when the model finishes loading after the text.
 * Toggling keep fetches the remark again, because the stage-clear message depends on the flag.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 残留メンバーセル
/// </summary>
public class DungeonThinkNextStageCell : AbstractListCell
{
    // 名前
    public UILabel NameLabel = null;
    // 発言
    public UILabel MessageLabel = null;

    // メンバー
    private PartyManager.PartyData.PartyMember partyMember = null;
    // 表情
    private int face = 0;

    // 保存ボタン
    public UIButton KeepButton = null;
    // 保存アイコン
    public UISprite KeepIcon = null;
    // 保存中フラグ
    private bool isKeep = false;

    /// <summary>
    /// メンバー
    /// </summary>
    public PartyManager.PartyData.PartyMember PartyMember { get { return partyMember; } }

    /// <summary>
    /// コントローラ
    /// </summary>
    private DungeonController controller { get { return DungeonController.Instance; } }

    /// <summary>
    /// モデルドローワー
    /// </summary>
    public AnimalModelDrawer ModelDrawer { get { return GetComponent<AnimalModelDrawer>(); } }

    /// <summary>
    /// 初期化済みか
    /// </summary>
    public bool IsInitialized { get { return partyMember != null; } }

    /// <summary>
    /// 保存しているか
    /// </summary>
    public bool IsKeep
    { 
        get
        {
            return isKeep;
        }
        set
        {
            isKeep = value;
            // The icon is white while kept and gray otherwise. Setting the flag through this
            // setter keeps the flag and the icon in step.
            if (KeepIcon != null) KeepIcon.color = isKeep ? Color.white : Color.gray;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="partyMember">パーティメンバーデータ</param>
    public void Initialize(PartyManager.PartyData.PartyMember partyMember)
    {
        if (partyMember != null)
        {
            this.partyMember = partyMember;

            // モデルドローワー
            AnimalModelDrawer amd = ModelDrawer;
            if (amd != null)
            {
                // Human models receive the human record and other animals the generic data. Both
                // report back through modelDrawerLoaded.
                HumanModelDrawer hmd = amd as HumanModelDrawer;
                if (hmd != null)
                {
                    hmd.Initialize(partyMember.GetHuman, modelDrawerLoaded);
                }
                else
                {
                    amd.Initialize(partyMember.GetData, modelDrawerLoaded);
                }
            }

            // リフレッシュ
            reflesh();
        }
        else
        {
            // A null member hides the cell, yet the keep flag and button below are still reset.
            gameObject.SetActive(false);
        }

        // 保存
        IsKeep = false;
        if (KeepButton != null)
        {
            // ダンジョン終了ではないか？
            bool isKeepActive = !controller.IsFinish && !WorldData.SaveData.Today.IsMidNight;
            // The keep button is visible only while the dungeon continues and it is not midnight.
            KeepButton.gameObject.SetActive(isKeepActive);
        }
    }

    /// <summary>
    /// リフレッシュ
    /// </summary>
    private void reflesh()
    {
        Dictionary<string, object> discVP;
        // 最後の発言を取得する
        if (controller.IsFinish)
        {
            // A finished dungeon uses the clear message. Otherwise the stage message is used, and
            // it takes the current keep flag.
            discVP = controller.GetDungeonClearMessage(partyMember);
        }
        else
        {
            discVP = controller.GetStageClearMessage(partyMember, isKeep);
        }
        if (discVP != null)
        {
            if (discVP.ContainsKey("face"))
            {
                // The face arrives as a string and is parsed. It is applied here only if the human
                // model has already loaded; otherwise modelDrawerLoaded uses the stored value.
                face = UnityUtility.ParseInt((string)(discVP["face"]));
                HumanModelDrawer hmd = ModelDrawer as HumanModelDrawer;
                if (hmd != null && hmd.IsLoadedModel)
                {
                    TalkData.ChangeFaceParts(hmd.HumanModel, partyMember.AppearanceData, partyMember.GetFacePartsType, face);
                }
            }

            if (NameLabel != null)
            {
                NameLabel.text = partyMember.FullName;
            }

            // A missing msg key clears the label.
            string msg = discVP.ContainsKey("msg") ? (string)(discVP["msg"]) : null;
            if (MessageLabel != null) MessageLabel.text = msg;
        }
    }

    /// <summary>
    /// モデルドローワーローデッド時
    /// </summary>
    /// <param name="amd">モデルドローワー</param>
    private void modelDrawerLoaded(AnimalModelDrawer amd)
    {
        // The camera is aimed at the face and motion is stopped before the expression is changed.
        if (amd != null)
        {
            // 対象を顔にする
            amd.SetCameraTarget(amd.ModelFaceTarget);
            // この時点で停止モーションにしてること
            amd.StopMotion();

            // 人間の場合は表情も変えなければならない
            HumanModelDrawer hmd = amd as HumanModelDrawer;
            if (hmd != null)
            {
                TalkData.ChangeFaceParts(hmd.HumanModel, partyMember.AppearanceData, partyMember.GetFacePartsType, face);
            }
        }
    }

    /// <summary>
    /// 保存ボタンを押したとき
    /// </summary>
    public void KeepButtonClick()
    {
        // The flag toggles on each press, and the remark is fetched again to match it.
        playSE("se_ok");

        // 保護中フラグ入れ替え
        IsKeep = !IsKeep;

        // リフレッシュ
        reflesh();
    }
}

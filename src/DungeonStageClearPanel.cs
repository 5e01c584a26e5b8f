/*
 * Stage-clear version of the stay-behind selection panel. It fills in the clear message and clear
 * points, then shows any next-floor lottery result. The Next Floor button passes through the base
 * panel's premium, license and keep checks before the stage changes.
 */
using UnityEngine;

/// <summary>
/// 次へ進むパネル
/// </summary>
public class DungeonStageClearPanel : DungeonThinkNextStagePanel
{
    // メッセージラベル
    public UILabel MessageLabel = null;
    // クリアポイントラベル
    public UILabel ClearPointLabel = null;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="closeDelegate">クローズデリゲート</param>
    public void Initialize(CloseDelegate closeDelegate)
    {
        this.closeDelegate = closeDelegate;

        base.initialize();

        // メッセージ設定
        if (MessageLabel != null)
        {
            // The text opens with the default color code and ends with [-], NGUI's tag that closes
            // it. The elapsed-time line is added only when time has passed in the dungeon.
            string str = AbstractRoot.DefaultTextColorHex;
            if (controller.DungeonData.ElapsedTime > 0.0f)
            {
                str += string.Format(SystemTextExt.GetText(SystemText.DungeonStageClearTime), GameDate.HourKokuString(WorldData.SaveData.Today.ValueHour, WorldData.SaveData.Today.ValueKoku));
                str += "\n";
            }
            str += SystemTextExt.GetText(SystemText.DungeonStageClearMessage);
            str += "[-]";
            MessageLabel.text = str;
        }

        // クリアーポイント
        if (ClearPointLabel != null) ClearPointLabel.text = clearPoint.ToString();

        showNextStageLotteryResult();
    }

    /// <summary>
    /// 次の階へボタンをクリックした時
    /// </summary>
    public void NextStageButtonClick()
    {
        // 閉じてない状態なら
        if (!isClosed)
        {
            // The premium check runs before the click sound because it plays its own sound when it
            // opens the shop. Both this check and the license check end the click early when they
            // return true.
            if (checkPremiumOut()) return;

            playSE("se_ok");

            if (showCannotExploreAlert()) return;

            // 保存中なら保存中の選択した人を連れていく
            if (IsKeepMember)
            {
                showKeepItemUseAlert();
            }
            // いなければ今選択してる人を連れていく
            else
            {
                changeNextStage();
            }
        }
    }
}

/*
 * Shows the result of a delivery: the delivered items, and the yearly and total points as before
 * and after values. Initialize pauses animals in Etc mode, and Close resumes them. When the
 * delivery has reward outputs, the close button first shows an alert listing them, and dismissing
 * that alert closes this panel.
 */
using UnityEngine;

/// <summary>
/// 納品結果のパネル
/// </summary>
public class DeliveryResultPanel : AbstractPanel {

    /// <summary>
    /// Format for the before and after point values.
    /// </summary>
    const string pointFormat = "{0}→{1}";

    HumanData.ResultDelivery result = null;

    private bool isExistInput
    {
        get { return null != result.ListInput && result.ListInput.Length > 0; }
    }
    private bool isExistOutput
    {
        get { return null != result.ListOutput && result.ListOutput.Count > 0; }
    }

    /// <summary>
    /// 納品報酬数１のアイテムデータ
    /// </summary>
    public ItemData OutputItem1
    {
        get
        {
            // Returns ItemData.None when ListOutput is null or has no entry at that index.
            return null != result.ListOutput && result.ListOutput.Count > 0 ?
                result.ListOutput[0] : ItemData.None;
        }
    }

    /// <summary>
    /// 納品報酬数２のアイテムデータ
    /// </summary>
    public ItemData OutputItem2
    {
        get
        {
            return null != result.ListOutput && result.ListOutput.Count > 1 ?
                result.ListOutput[1] : ItemData.None;
        }
    }

	[SerializeField]
	private ItemInfoDrawer[] itemInfoArray = null;
	
	[SerializeField]
	private UITable table = null;

    public UILabel PointLocalLabel;
    public UILabel PointTotalLabel;

	void Start () {
        playSE("se_get");
	}
	
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="result">Result.</param>
    /// <param name="local">年間獲得数</param>
    /// <param name="total">累計獲得数</param>
	public void Initialize (HumanData.ResultDelivery result ,int local ,int total)
    {
        base.initialize();
        WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

        this.result = result;

        // Drawers beyond the number of delivered items are hidden, and items beyond the number of
        // drawers are not shown.
        for(int i=0; i<itemInfoArray.Length; i++)
        {
			if(i < result.ListInput.Length)
            {
				itemInfoArray[i].gameObject.SetActive(true);
                itemInfoArray[i].Initialize(result.ListInput[i]);
            }
            else
            {
				itemInfoArray[i].gameObject.SetActive(false);
            }
        }
		// Re-lays out the table after drawers have been shown or hidden.
		table.Reposition ();

        if (null != PointLocalLabel)
        {
            // The after value adds result.Point to the starting count; for example, local 10 and
            // Point 5 give "10→15".
            var sub = string.Format(pointFormat, local, local + result.Point);
            PointLocalLabel.text = string.Format(SystemText.YearPointLabelFormat.GetText(), sub);
        }

        if(null != PointTotalLabel)
        {
            var sub = string.Format(pointFormat, total, total + result.Point);
            PointTotalLabel.text = string.Format(SystemText.TotalPointLabelFormat.GetText(), sub);
        }
    }

    /// <summary>
    /// 報酬メッセージ取得
    /// </summary>
    /// <returns>報酬無しならnull</returns>
    string getResultOutputMessage()
    {
        var out1 = result.ListOutput;
        if (null != out1 && out1.Count > 0)
        {
            string text = string.Empty;
            string kugiri = SystemText.KugiriDelivery.GetText();
            string about = SystemText.WhatDelivery.GetText();

            // Entries are joined with the separator text, and the report text is appended. For
            // example, two outputs give about(first) + separator + about(second) + report.
            foreach (var output1 in out1)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    text += kugiri;
                }
                text += string.Format(about, output1.Name, output1.Count);
            }

            text += SystemText.ReportDelivery.GetText();

            return text;
        }

        return null;
    }

    /// <summary>
    /// 閉じるボタン押下
    /// ※アラートなどの終了処理のデリゲートが条件分岐で変わるため、ClickListenerの代わりにサブクラスで上書きする
    /// </summary>
    public override void CloseButtonClick()
    {
        var outputMsg = getResultOutputMessage();
        // When there are rewards, closing waits for the alert; its button calls
        // alertCloseButtonClick on this object, which then closes the panel.
        if(null != outputMsg)
        {
            playSE("se_cancel");
            Root.AddAlertPanel(AbstractRoot.AlertType.Normal, outputMsg,
                new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "alertCloseButtonClick", image: AtlasImage.button_foot_green));
            PanelEnabled = false; // マスクコライダー削除用
        }
        else
        {
            base.CloseButtonClick();
        }
    }

    /// <summary>
    /// アラートの「閉じる」ボタンを押下した
    /// 抽象クラスはcloseDelegateを参照しないので対策
    /// </summary>
    protected override void  alertCloseButtonClick()
    {
        base.alertCloseButtonClick();
        // The panel itself closes once the reward alert is dismissed.
        Close();
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void Close()
    {
        // Releases the pause taken in Initialize before the base closing runs.
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
        base.Close();
    }
}

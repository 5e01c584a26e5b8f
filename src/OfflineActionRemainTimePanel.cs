/*
 * Shows how long an offline action has left and lets the player end it early for gems. isBuy
 * compares the current gem count with data.NeedForceEndGem and decides whether the force-end
 * button or the gem-purchase button is visible. gemCountChanged refreshes the labels and buttons.
 * It is registered with GemCountLabel and passed to the gem purchase list, so buying gems can
 * switch the panel to the force-end button. The drawer on the same GameObject shows the offline
 * gift.
 */
using UnityEngine;

[RequireComponent(typeof(OfflineActionInfoDrawer))]
public class OfflineActionRemainTimePanel : AbstractPanel
{
	protected ForceEndDelegate forceEndDelegate = null;

	//----------------------------------

	public UILabel RemainTimeLabel;

	public GemCountLabel GemCountLabel;
	public UILabel NeedGemLabel;

	public UIButton ForceEndButton;
	public UIButton BuyGemButton;

	public UILabel AfterGemLabel;
	public UILabel WarningLabel;

	//----------------------------------

	private LoginbonusData data = null;
	private OfflineData.OfflineInfo info = null;

	//----------------------------------

	public int haveCount
	{
		get { return ValbenixGem.GetGemCount(); }
	}
	/// <summary>
	/// 0 when no data is set, which makes isBuy true.
	/// </summary>
	private int needCount
	{
		get { return this.data == null ? 0 : this.data.NeedForceEndGem; }
	}
	private bool isBuy
	{
		get { return this.haveCount >= this.needCount; }
	}

	public void Initialize(LoginbonusData data, ForceEndDelegate forceEndDelegate)
	{
		// SetReady is called before any gem count is read below.
		ValbenixGem.SetReady();

		this.data = data;
		this.forceEndDelegate = forceEndDelegate;

		base.initialize();

		//--------

		if(this.RemainTimeLabel != null) { this.RemainTimeLabel.text = string.Format(SystemTextExt.GetText(SystemText.RemainTimeFormat), this.data.GetOfflineTimeText); }

		if(this.GemCountLabel != null) { this.GemCountLabel.Initialize(null, this.gemCountChanged); }

		if(this.NeedGemLabel != null) { this.NeedGemLabel.text = string.Format(SystemTextExt.GetText(SystemText.OfflineActionNeedGem), this.needCount); }

		this.updateLabel();
		this.updateButton();

		//----

		this.info = new OfflineData.OfflineInfo(this.data.OfflineGift);

		OfflineActionInfoDrawer drawer = this.GetComponent<OfflineActionInfoDrawer>();
		if(drawer != null)
		{
			drawer.Initialize(info);
		}
	}

	private void updateLabel()
	{
		// Example: 5 gems against a cost of 8 give -3, shown in the warning color with the
		// shortage warning; at 0 or above the warning text is cleared.
		int after = ValbenixGem.GetGemCount() - this.needCount;

		if(AfterGemLabel != null)
		{
			AfterGemLabel.text = after.ToString();
			this.AfterGemLabel.color = after >= 0 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
		}

		if(this.WarningLabel != null) { this.WarningLabel.text = after >= 0 ? null : SystemTextExt.GetText(SystemText.WarningGemShortage); }
	}

	private void updateButton()
	{
		if(this.ForceEndButton != null) { this.ForceEndButton.gameObject.SetActive(this.isBuy); }
		if(this.BuyGemButton != null) { this.BuyGemButton.gameObject.SetActive(!this.isBuy); }
	}



	private void gemCountChanged()
	{
		this.updateLabel();
		this.updateButton();
	}

	//----------------------------------
	public override void CloseButtonClick()
	{
		this.playSE("se_cancel");
		this.Close();
	}

	public void ForceEndButtonClick()
	{
		// The click checks isBuy again, and the delegate is cleared after one call.
		if (this.isBuy)
		{
			this.playSE("se_ok");

			if (this.forceEndDelegate != null) {
				this.forceEndDelegate(data);
				this.forceEndDelegate = null;
			}

			this.Close();
		}
	}
	public delegate void ForceEndDelegate(LoginbonusData data);

	public void BuyGemButtonClick()
	{
		if (!this.isBuy)
		{
			this.playSE("se_ok");

			Root.AddGemBuyListPanel(this.gemCountChanged);
		}
	}
}

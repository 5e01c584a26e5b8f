/*
 * Fills the labels and icons of an offline action from an OfflineData.OfflineInfo. The base
 * ArticleInfoDrawer gets the kind, item ID and count, and UiUtility.Offline helpers fill the time,
 * price, money, two material slots and limit date. The info is kept for the Info property.
 */
using System;
using UnityEngine;

public class OfflineActionInfoDrawer : ArticleInfoDrawer
{
	public UILabel	RequirTimeLabel;

	public UILabel	PriceLabel;

	public UILabel	MoneyLabel;

	public UITexture Material1Icon;
	public UILabel Material1NameLabel;
	public UILabel Material1NumLabel;
	public UILabel Material1NeedCountLabel;

	public UITexture Material2Icon;
	public UILabel Material2NameLabel;
	public UILabel Material2NumLabel;
	public UILabel Material2NeedCountLabel;

	public UILabel WarningLabel;
	public GameObject[] WarningObjects;

	public UILabel LimitDateLabel;

	//----------------------------------

	private OfflineData.OfflineInfo info = null;

	public OfflineData.OfflineInfo Info
	{
		get { return info; }
	}

	public void Initialize(OfflineData.OfflineInfo info)
	{
		this.info = info;

		this.Initialize(info.Kind, info.ItemId, info.Count);

		UiUtility.Offline.RequirTimeLabel(RequirTimeLabel, info);
		UiUtility.Offline.PriceLabel(PriceLabel, info);
		UiUtility.Offline.MoneyLabel(MoneyLabel, info);

		UiUtility.Offline.Material1Icon(this, Material1Icon, info);
		UiUtility.Offline.Material1NameLabel(Material1NameLabel, info);
		UiUtility.Offline.Material1NumLabel(Material1NumLabel, info);
		UiUtility.Offline.Material1NeedCountLabel(Material1NeedCountLabel, info);

		UiUtility.Offline.Material2Icon(this, Material2Icon, info);
		UiUtility.Offline.Material2NameLabel(Material2NameLabel, info);
		UiUtility.Offline.Material2NumLabel(Material2NumLabel, info);
		UiUtility.Offline.Material2NeedCountLabel(Material2NeedCountLabel, info);

		UiUtility.Offline.LimitDateLabel(LimitDateLabel, info);

		// Any non-null WarningText, even an empty string, activates every assigned warning object;
		// null hides them all and clears the label.
		String warningText = info.WarningText;
		if (this.WarningLabel != null) { this.WarningLabel.text = warningText; }
		foreach(GameObject warningObj in this.WarningObjects)
		{
			if(warningObj != null) { warningObj.SetActive(warningText != null); }
		}
	}
}

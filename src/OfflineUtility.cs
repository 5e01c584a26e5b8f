///=============================================
/// オフライン行動専用ユーティリティークラス
///=============================================
using System;

using UnityEngine;

/// <summary>
/// Formats offline-action rows into NGUI labels and icons. Each public method takes the target
/// widget and the row, and does nothing for a null widget. For the two material slots, it shows
/// either the material or a placeholder, depending on whether the row needs that material.
/// </summary>
public class OfflineUtility {
	
	//===================================
	// 依頼時間
	//===================================
	public void RequirTimeLabel(UILabel label, OfflineData.OfflineInfo info)
	{
		if (label != null) {
			// info is read without a null check, so callers must pass a row.
			label.text = string.Format( SystemText.RequirTimeFormat.GetText(), info.Time);
		}
	}
	
	//===================================
	// 依頼料
	//===================================
	public void PriceLabel(UILabel label, OfflineData.OfflineInfo info)
	{
		if (label != null) {
			label.text = string.Format( SystemText.MoneyFormat.GetText(), info.Gold);
		}
	}
	
	//===================================
	// 所持金
	//===================================
	public void MoneyLabel(UILabel label, OfflineData.OfflineInfo info)
	{
		if (label != null) {
			label.text = string.Format( SystemText.HaveMoneyFormat.GetText(), WorldData.PlayerData.Money );
		}
	}
	
	//===================================
	// 材料 アイコン
	//===================================
	private ItemData materialItem1(OfflineData.OfflineInfo info) { return info.MaterialItem1; }
	/// <summary>
	/// Per-slot accessors. A slot is needed when its ItemData exists, counts as owned per the row's
	/// IsHaveMaterialItem flag, and its needed count is the ItemData Count.
	/// </summary>
	private int haveMaterialNum1(OfflineData.OfflineInfo info) { return info.HaveMaterialNum1; }
	private int needMaterialNum1(OfflineData.OfflineInfo info) { return materialItem1(info).Count; }
	private bool isHaveMaterial1(OfflineData.OfflineInfo info) { return info.IsHaveMaterialItem1; }
	private bool isNeedMaterial1(OfflineData.OfflineInfo info) { return materialItem1(info).IsExist; }
	
	private ItemData materialItem2(OfflineData.OfflineInfo info) { return info.MaterialItem2; }
	private int haveMaterialNum2(OfflineData.OfflineInfo info) { return info.HaveMaterialNum2; }
	private int needMaterialNum2(OfflineData.OfflineInfo info) { return materialItem2(info).Count; }
	private bool isHaveMaterial2(OfflineData.OfflineInfo info) { return info.IsHaveMaterialItem2; }
	private bool isNeedMaterial2(OfflineData.OfflineInfo info) { return materialItem2(info).IsExist; }
	
	
	/// <summary>
	/// For a needed material, the load returned by UiUtility.Icon is passed back. Otherwise the
	/// texture is blanked and a new IconLoadInfo is returned, so callers such as OfflineCell get an
	/// object to cancel later even when nothing loads.
	/// </summary>
	private UiUtility.IconLoadInfo materialIconLoader(MonoBehaviour mono, UITexture icon, bool isNeed, string pictureName)
	{
		// アイコンについて
		if (icon != null) {
			if (isNeed) {
				return UiUtility.Icon(mono, icon, pictureName, AssetBundleManager.FileType.ItemTexture, true);
			} else {
				// Alpha 0 together with a null texture keeps the slot invisible instead of showing
				// the last material drawn there.
				icon.alpha = 0;
				icon.mainTexture = null;
			}
		}
		
		return new UiUtility.IconLoadInfo();
	}
	
	public UiUtility.IconLoadInfo Material1Icon(MonoBehaviour mono, UITexture icon, OfflineData.OfflineInfo info)
	{
		return materialIconLoader(mono, icon, isNeedMaterial1(info), materialItem1(info).PictureName);
	}
	
	public UiUtility.IconLoadInfo Material2Icon(MonoBehaviour mono, UITexture icon, OfflineData.OfflineInfo info)
	{
		return materialIconLoader(mono, icon, isNeedMaterial2(info), materialItem2(info).PictureName);
	}
	
	//===================================
	// 材料 名前
	//===================================
	private void materialNameLabel(UILabel label, bool isNeed, bool isHave, string materialName)
	{
		if (label != null) {
			if (isNeed) {
				label.text = materialName;
				// The warning colour marks a needed material the player lacks. An unneeded slot
				// shows a dash in the default colour.
				label.color = isHave ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			} else {
				label.text = "-";
				label.color = AbstractRoot.DefaultTextColor;
			}
		}
	}
	
	public void Material1NameLabel(UILabel label, OfflineData.OfflineInfo info)
	{
		materialNameLabel(label, isNeedMaterial1(info), isHaveMaterial1(info), materialItem1(info).Name);
	}
	
	public void Material2NameLabel(UILabel label, OfflineData.OfflineInfo info)
	{
		materialNameLabel(label, isNeedMaterial2(info), isHaveMaterial2(info), materialItem2(info).Name);
	}
	
	//===================================
	// 材料 所持数
	//===================================
	private void materialNumLabel(UILabel label, bool isNeed, bool isHave, int haveNum, int materialCount)
	{
		if (label != null) {
			if (isNeed) {
				// Owned and needed counts go through MaterialNumFormat. For example, 3 owned of 5
				// needed fills the format with 3 and 5, in the warning colour when the row's have
				// flag is false.
				label.text = string.Format( SystemText.MaterialNumFormat.GetText(), haveNum, materialCount);
				label.color = isHave ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			} else {
				label.text = SystemText.MaterialEmpty.GetText();
				label.color = AbstractRoot.DefaultTextColor;
			}
		}
	}
	
	public void Material1NumLabel(UILabel label, OfflineData.OfflineInfo info)
	{
		materialNumLabel(label, isNeedMaterial1(info), isHaveMaterial1(info), haveMaterialNum1(info), materialItem1(info).Count);
	}
	
	public void Material2NumLabel(UILabel label, OfflineData.OfflineInfo info)
	{
		materialNumLabel(label, isNeedMaterial2(info), isHaveMaterial2(info), haveMaterialNum2(info), materialItem2(info).Count);
	}
	
	//===================================
	// 材料 必要数
	//===================================
	private void materialNeedCountLabel(UILabel label, bool isNeed, bool isHave, int num)
	{
		if (label != null) {
			if (isNeed) {
				label.text = num.ToString();
				label.color = isHave ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			} else {
				// An unneeded slot gets no text, and its colour is left as it was.
				label.text = null;
			}
		}
	}
	
	public void Material1NeedCountLabel(UILabel label, OfflineData.OfflineInfo info)
	{
		materialNeedCountLabel(label, isNeedMaterial1(info), isHaveMaterial1(info), needMaterialNum1(info));
	}
	
	public void Material2NeedCountLabel(UILabel label, OfflineData.OfflineInfo info)
	{
		materialNeedCountLabel(label, isNeedMaterial2(info), isHaveMaterial2(info), needMaterialNum2(info));
	}
	
	//===================================
	// 期間
	//===================================
	public void LimitDateLabel(UILabel label, OfflineData.OfflineInfo info)
	{
		if (label != null) {
			// A result of DateTime.MaxValue leaves the label empty. Any other date is shown
			// through the quest end-date format.
			DateTime dt = UnityUtility.TestLimitDate(info.EndDate, 1, 0, 0);
			label.text = (dt != DateTime.MaxValue) ? UiUtility.GetQuestRealEndDateFormat(GameSystem.Date2String(dt)) : string.Empty;
		}
	}
}

/*
 * Fills a set of optional item display widgets from one ItemData. Initialize stores the item,
 * shows or hides the objects meant only for owned items, starts an icon load, and hands each label
 * to a UiUtility.Item helper. Widget fields that are null-checked here are optional; the rest are
 * passed straight to those helpers. The pending icon request is flagged as cancelled before a new
 * one starts and when the component is destroyed.
 */
using UnityEngine;

public class ItemInfoDrawer : MonoBehaviour
{
	public UITexture Icon;

	public UILabel NameLabel;

	public UILabel NumLabel;

	public string NumFormat;
	/// <summary>
	/// Resolved format for NumLabel, built on the first Initialize and reused afterwards; null
	/// means it has not been resolved yet.
	/// </summary>
	private string numFormat;

	public UILabel DescriptionLabel;

	public UILabel EffectValueLabel;

	public UILabel PointLabel;

	public UILabel WarningLabel;

	public GameObject[] ExistOnlyObjects;

	public UILabel EnchantNameLabel;

	public UILabel EnchantEffectLabel;

	public GameObject EquipmentMark;

	public string EffectValueLabelFormat;

	public bool NameAndNumFlag;

	public UILabel TypeLabel;

	/// <summary>
	/// Without a name label the getter returns Color.clear and the setter does nothing.
	/// </summary>
	public Color NameLabelColor
	{
		get
		{
			if (NameLabel != null)
			{
				return NameLabel.color;
			}
			return Color.clear;
		}
		set
		{
			if (NameLabel != null)
			{
				NameLabel.color = value;
			}
		}
	}

	private ItemData item;

	public ItemData Item { get { return item; } }

	private UiUtility.IconLoadInfo iconLoadInfo;

	private HumanData playerData { get { return WorldData.PlayerData; } }

	/// <summary>
	/// Only sets the cancel flag on the last request; the request object stays referenced until the
	/// next Initialize replaces it.
	/// </summary>
	private void IconLoadCancel()
	{
		if (iconLoadInfo != null)
		{
			iconLoadInfo.Cancel = true;
		}
	}

	private void OnDestroy()
	{
		IconLoadCancel();
	}

	public void Initialize(ItemData item)
	{
		this.item = item;

		if (ExistOnlyObjects != null)
		{
			foreach (GameObject go in ExistOnlyObjects)
			{
				go.SetActive(this.item.IsExist);
			}
		}

		// A drawer can be reinitialized with another item, so any earlier icon request is
		// cancelled before a new one starts.
		IconLoadCancel();
		iconLoadInfo = UiUtility.Item.Icon(this, Icon, item);
		uint? num = null;

		if (NumLabel != null)
		{
			// Precedence: an inspector NumFormat parsed through SystemTextLabel, else the label's
			// own text if it holds a {0} placeholder, else plain {0}. Because the result is
			// cached, later changes to NumFormat or to the label text are ignored.
			if (numFormat == null)
			{
				if (!string.IsNullOrEmpty(NumFormat))
				{
					numFormat = SystemTextLabel.ParseText(NumFormat);
				}
				else if (NumLabel.text != null && NumLabel.text.Contains("{0}"))
				{
					numFormat = NumLabel.text;
				}
				else
				{
					numFormat = "{0}";
				}
			}
			// The count is passed to the name label only when NameAndNumFlag is set and the item
			// exists; a missing item also sets NumLabel's text to null.
			num = (NameAndNumFlag && item.IsExist) ? (uint)item.Count : (uint?)null;
			NumLabel.text = item.IsExist ? string.Format(numFormat, item.Count) : null;
		}
		UiUtility.Item.NameLabel(NameLabel, item, num);
		UiUtility.Item.DescriptionLabel(DescriptionLabel, item);
		UiUtility.Item.EffectValueLabel(EffectValueLabel, item, EffectValueLabelFormat);
		UiUtility.Item.PointLabel(PointLabel, item);
		UiUtility.Item.WarningLabel(WarningLabel, item);
		UiUtility.Item.EnchantNameLabel(EnchantNameLabel, item);
		UiUtility.Item.EnchantEffectLabel(EnchantEffectLabel, item);
		UiUtility.Item.TypeLabel(TypeLabel, item);

		if (EquipmentMark != null)
		{
			EquipmentMark.SetActive(UiUtility.Item.IsEquip(item));
		}
	}

	public void Initialize(uint itemId, int count)
	{
		Initialize(new ItemData(itemId, count));
	}
}

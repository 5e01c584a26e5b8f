/*
 * Shows a fighter's profile and sells that fighter's ticket item. The item is built from
 * Fighter2Gibble with count 1, and that count is the purchase amount. buyMax limits the amount by
 * stack room and money, NumInputPanel edits it, and Buy passes it to AddSupport. On success the
 * game is saved and the panel closes.
 */
using UnityEngine;

[RequireComponent(typeof(AnimalInfoDrawer))]
[RequireComponent(typeof(HumanModelDrawer))]
public class GibbleProfilePanel : AbstractPanel
{
	public UILabel OddsLabel;

	public UILabel PriceLabel;

	public UILabel NumLabel;

	public UIButton BuyButton;

	public UIButton NumButton;

	public UILabel WarningLabel;

	public GameObject[] WarningObjects;

	private HumanData fighter;

	private float odds;

	private ItemData item;

	private HumanModelDrawer modelDrawer;

	/// <summary>
	/// The purchase amount is stored in the item's Count and starts at 1.
	/// </summary>
	private int buyNum
	{
		get
		{
			return item.Count;
		}
		set
		{
			item.Count = value;
		}
	}

	/// <summary>
	/// Zero when the item doesn't exist, the stack limit is reached, there is no money or the price
	/// is 0. Otherwise UnityUtility.Range is applied to the remaining stack room and the affordable
	/// count, for example Money 1000 / price 300 = 3.
	/// </summary>
	private int buyMax
	{
		get
		{
			if (item.IsExist && !playerData.IsLimitStackItem(item.Id, 1) && playerData.Money > 0 && price > 0)
			{
				int num = playerData.RemainingStackItem(item.Id);
				return UnityUtility.Range(0, num, playerData.Money / price);
			}
			return 0;
		}
	}

	private int price => (!item.IsExist) ? 0 : item.Price;

	private int priceTotal => price * buyNum;

	private bool isBuy => 0 < buyMax;

	private void Awake()
	{
		modelDrawer = GetComponent<HumanModelDrawer>();
	}

	public void Initialize(HumanData fighter, float odds)
	{
		initialize();
		GetComponent<AnimalInfoDrawer>().Initialize(fighter);
		if (null != modelDrawer)
		{
			modelDrawer.Initialize(fighter, modelDrawerLoaded);
		}
		this.fighter = fighter;
		item = new ItemData(WorldData.Companys.DDCup.Fighter2Gibble(fighter), 1);
		this.odds = odds;
		if (null != WarningLabel)
		{
			if (!isBuy)
			{
				// When the player cannot buy, an item below its stack limit means the money is
				// short; otherwise the limit is the cause.
				if (!playerData.IsLimitStackItem(item.Id, 1))
				{
					WarningLabel.text = SystemTextExt.GetText(SystemText.WarningMoneyShortage);
				}
				else
				{
					WarningLabel.text = SystemTextExt.GetText(SystemText.WarningItemLimit);
				}
			}
			else
			{
				WarningLabel.text = null;
			}
		}
		GameObject[] warningObjects = WarningObjects;
		foreach (GameObject gameObject in warningObjects)
		{
			if (null != gameObject)
			{
				gameObject.SetActive(!isBuy);
			}
		}
		if (null != OddsLabel)
		{
			OddsLabel.text = string.Format(SystemTextExt.GetText(SystemText.OddsFormat), this.odds.ToString("F2"));
		}
		NGUIUtility.UIButtonSetEnabled(BuyButton, isBuy);
		if (null != NumButton)
		{
			NumButton.gameObject.SetActive(isBuy);
		}
		refresh();
	}

	private void modelDrawerLoaded(AnimalModelDrawer amd)
	{
		amd.SetCameraTarget(amd.ModelFaceTarget);
		amd.StopMotion();
	}

	private void refresh()
	{
		if (null != NumLabel)
		{
			NumLabel.text = string.Format(SystemTextExt.GetText(SystemText.AmountFormat), buyNum);
		}
		if (null != PriceLabel)
		{
			PriceLabel.text = string.Format(SystemTextExt.GetText(SystemText.MoneyFormat), priceTotal);
		}
		// Buying needs a nonzero amount as well as isBuy.
		NGUIUtility.UIButtonSetEnabled(BuyButton, isBuy && 0 != buyNum);
	}

	public void NumButtonClick()
	{
		playSE("se_ok");
		Root.AddNumInputPanel(NumInputPanel.Mode.NormalShop, playerData.Money, buyNum, buyMax, price, 0, inputFinished);
		// The model drawer stays off while the number input is open; inputFinished turns it back
		// on.
		modelDrawer.enabled = false;
	}

	private void inputFinished(int num)
	{
		modelDrawer.enabled = true;
		buyNum = num;
		refresh();
	}

	public void BuyButtonClick()
	{
		// If AddSupport fails, nothing is saved and the panel stays open.
		if (WorldData.Companys.DDCup.AddSupport(playerData, fighter, buyNum))
		{
			WorldData.SavePC();
			playSE("se_buy");
			Close();
		}
	}
}

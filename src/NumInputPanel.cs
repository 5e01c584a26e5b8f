/*
 * Numeric keypad panel for choosing a quantity from 0 to max, reporting the result through
 * finishDelegate. Digit buttons append to num, Clear and Max reset it, and each change calls
 * reflesh, which fills the labels from properties that switch on the current Mode. The total shown
 * is num times magnitude, bounded by totalMax when that is nonzero. OK reports num, while the
 * close button reports the value passed as now to Initialize.
 */
using UnityEngine;

public class NumInputPanel : AbstractPanel
{
	public enum Mode
	{
		NormalShop,
		ChargesShop,
		Delivery,
		ItemFusion,
		Amber,
        WeaponFusion,
	}
	private Mode currentMode = Mode.NormalShop;

	public UILabel NumLabel;
	public UILabel HaveTitleLabel;
	public UILabel HaveNumLabel;
	public UILabel TotalTitleLabel;
	public UILabel TotalNumLabel;

	private int haveNum = 0;
	private int num = 0;
	private int max = 0;
	private int originalNum = 0;
	private float magnitude = 0.0f;
	private int totalMax = 0;

	public delegate void FinishDelegate(int num);
	protected FinishDelegate finishDelegate = null;


	/// <summary>
	/// Example: magnitude 100 and num 3 give 300; with totalMax 250 the result is bounded to 250. A
	/// totalMax of 0 leaves the product unbounded.
	/// </summary>
	private int totalNum
	{
		get
		{
			int total = UnityUtility.FloatToInt(UnityUtility.MultipleFloat(this.magnitude, this.num));
			if (totalMax != 0) { total = UnityUtility.Range(0, this.totalMax, total); }

			return total;
		}
	}



	public void Initialize(Mode mode, int haveNum, int now, int max, float magnitude, int totalMax, FinishDelegate finishDelegate)
	{
		base.initialize();
		this.currentMode = mode;
		this.haveNum = haveNum;
		this.finishDelegate = finishDelegate;
		// now is not displayed; clearNum starts the display at 0, and now is only returned if the
		// player closes without confirming.
		this.originalNum = now;
		this.max = max;
		this.magnitude = magnitude;
		this.totalMax = totalMax;

		this.clearNum();
	}

	///////////////////////////////////////////
	//アラートからの戻りボタン
	public override void CloseButtonClick()
	{
		this.finishDelegate(originalNum);
		this.playSE("se_cancel");
		this.Close();
	}

	//決定ボタン
	public void OKButtonClick()
	{
		this.finishDelegate(num);
		this.playSE("se_ok");
		this.Close();
	}

	//クリアボタン
	public void ClearButtonClick()
	{
		this.clearNum();
		this.playSE("se_input");
	}

	public void MaxButtonClick()
	{
		this.maxNum();
		this.playSE("se_input");
	}

	//0～9ボタン
	public void Num0ButtonClick() { this.addNum(0); }
	public void Num1ButtonClick() { this.addNum(1); }
	public void Num2ButtonClick() { this.addNum(2); }
	public void Num3ButtonClick() { this.addNum(3); }
	public void Num4ButtonClick() { this.addNum(4); }
	public void Num5ButtonClick() { this.addNum(5); }
	public void Num6ButtonClick() { this.addNum(6); }
	public void Num7ButtonClick() { this.addNum(7); }
	public void Num8ButtonClick() { this.addNum(8); }
	public void Num9ButtonClick() { this.addNum(9); }


	///////////////////////////////////////////
	//数字クリア
	private void clearNum()
	{
		num = 0;
		this.reflesh();
	}

	//数字最大値設定
	private void maxNum()
	{
		num = max;
		this.reflesh();
	}

	//数値加算
	private void addNum(int value)
	{
		// Ignoring 0 while num is 0 keeps a leading zero from being typed.
		if(num == 0 && value == 0) { return; }

		string oldNumStr = num.ToString();

		// The digit is appended in decimal and the result bounded by max: num 12 plus 3 gives 123,
		// which becomes 50 when max is 50.
		string resultNumStr = oldNumStr + value.ToString();

		num = UnityUtility.Range( 0, max, int.Parse(resultNumStr) );

		this.playSE( "se_input" );
		this.reflesh();
	}

	private string numText
	{
		get
		{
			// Delivery, ItemFusion and WeaponFusion show num through the AmountFormat text; the
			// other modes show the bare number.
			switch(currentMode)
			{
			case Mode.NormalShop:
			case Mode.ChargesShop:
			case Mode.Amber:
				return num.ToString();
			case Mode.Delivery:
			case Mode.ItemFusion:
            case Mode.WeaponFusion:
                {
					return string.Format(SystemTextExt.GetText(SystemText.AmountFormat), num);
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Returns null for ItemFusion and WeaponFusion, as the other have and total properties do,
	/// which leaves those labels blank in these modes.
	/// </summary>
	private string haveTitleText
	{
		get
		{
			switch(currentMode)
			{
			case Mode.NormalShop:
				return SystemTextExt.GetText(SystemText.Money);
			case Mode.ChargesShop:
				return SystemTextExt.GetText(SystemText.Possession) + SystemTextExt.GetText(SystemText.Gem);
			case Mode.Delivery:
				return SystemTextExt.GetText(SystemText.PointLocal) + SystemTextExt.GetText(SystemText.Job);
			case Mode.Amber:
				return string.Format(SystemTextExt.GetText(SystemText.AmberFormat), SystemTextExt.GetText(SystemText.Possession));
			}

			return null;
		}
	}

	private string haveNumText
	{
		get
		{
			switch(currentMode)
			{
			case Mode.NormalShop:
			case Mode.ChargesShop:
			case Mode.Delivery:
			case Mode.Amber:
				return haveNum.ToString();
			}
			return null;
		}
	}

	private string totalTitleText
	{
		get
		{
			switch(currentMode)
			{
			case Mode.NormalShop:
				return SystemTextExt.GetText(SystemText.Total) + SystemTextExt.GetText(SystemText.AmountOfMoney);
			case Mode.ChargesShop:
				return SystemTextExt.GetText(SystemText.Total) + SystemTextExt.GetText(SystemText.Gem);
			case Mode.Delivery:
				return string.Format(SystemTextExt.GetText(SystemText.PointFormat), SystemTextExt.GetText(SystemText.Total));
			case Mode.Amber:
				return string.Format(SystemTextExt.GetText(SystemText.AmberFormat), SystemTextExt.GetText(SystemText.Total));
			}

			return null;
		}
	}

	private string totalNumText
	{
		get
		{
			switch(currentMode)
			{
			case Mode.NormalShop:
			case Mode.ChargesShop:
			case Mode.Delivery:
			case Mode.Amber:
				return totalNum.ToString();
			}
			return null;
		}
	}


	private void reflesh()
	{
		if(NumLabel != null) { NumLabel.text = numText; }

		if(HaveTitleLabel != null) { HaveTitleLabel.text = haveTitleText; }

		if(HaveNumLabel != null) { HaveNumLabel.text = haveNumText; }

		if(TotalTitleLabel != null) { TotalTitleLabel.text = totalTitleText; }

		if(TotalNumLabel != null) { TotalNumLabel.text = totalNumText; }
	}
}

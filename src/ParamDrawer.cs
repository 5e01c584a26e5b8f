/*
 * Shows an animal's level, experience gauge and experience text from an AnimalData.Param, and
 * animates experience gains. AddExp either applies a gain at once or stores it in addExpValue.
 * Update then applies one point per frame, or the whole amount when IsSkip is set. Each applied
 * step calls addExp, which redraws the level label with the previous level so that a level-up can
 * be shown with an arrow.
 */
using UnityEngine;

public class ParamDrawer : MonoBehaviour
{
	protected AnimalData.Param	param		= default(AnimalData.Param);
	protected int				boostLevel	= 0;
	public AnimalData.Param Param { get { return this.param; } }



	//アニメーション制御
	public AbstractGauge ExpGauge;
	public UILabel ExpLabel;
	private const string expLabelFormat = "{0}/{1}";
	public string ExpLabelFormat;
	public UILabel LevelLabel;
	private const string levelLabelFormat = "Lv.{0}";
	public UISprite UpArrow;

	protected int addExpValue = 0;
	public bool IsAnimation { get { return this.addExpValue > 0; } }

	public bool IsSkip = false;

	public UILabel LevelHeaderLabel;

	public bool CutInFlag;

	void Update()
	{
		if ( this.addExpValue > 0 ) {
			// Example: a pending 5 takes five frames at 1 point each; with IsSkip it is applied in
			// one frame.
			int addvalue = this.IsSkip ? this.addExpValue : 1;
			this.addExp( addvalue );
			this.addExpValue -= addvalue;
		}
	}

	public void Initialize(AnimalData.Param param, int boostLevel = 0)
	{
		this.param = param;
		this.boostLevel = boostLevel;

		if(this.UpArrow != null ) { this.UpArrow.gameObject.SetActive( false ); }

		this.refleshLevelLabel( 0 );
		this.updateExpGauge();
	}

	private void updateExpGauge()
	{
		if( this.ExpGauge != null ) {
			// At the level limit the gauge is hidden and the experience text cleared.
			if(!param.IsLimitLevel)
			{
				this.ExpGauge.gameObject.SetActive(true);
				this.ExpGauge.SetValue( this.param.Exp, this.param.NextExp, false );
			}
			else
			{
				this.ExpGauge.gameObject.SetActive(false);
			}
		}

		// テキスト更新

		if( this.ExpLabel != null ) {
			if(!param.IsLimitLevel)
			{
				string limitedFormat;
				if(!string.IsNullOrEmpty(this.ExpLabelFormat))
				{
					// ExpLabelFormat names a SystemText member whose text becomes the format, with
					// Exp as {0} and NextExp as {1}.
					SystemText key = EnumUtility.Parse<SystemText>( this.ExpLabelFormat );
					limitedFormat = SystemTextExt.GetText( key );
				}
				else
				{
					limitedFormat = expLabelFormat;
				}
				this.ExpLabel.text = string.Format( limitedFormat, this.param.Exp, this.param.NextExp );
			}
			else
			{
				this.ExpLabel.text = null;
			}
		}
	}

	private void refleshLevelLabel( ushort oldLevel = 0 )
	{
		if( this.LevelLabel != null ) {
			string newLevelStr = string.Format( levelLabelFormat, this.param.Now );
			string oldLevelStr = string.Format( levelLabelFormat, oldLevel );

			UnityEngine.Color color;
			// Color by state: warning color at the level limit, limitBefoer while Now is below
			// Max, and the default color otherwise. LevelHeaderLabel gets this color even when the
			// arrow form is shown.
			if(param.IsLimitLevel)
			{
				color = AbstractRoot.WarningTextColor;
			}
			else if(param.Now < param.Max)
			{
				color = limitBefoer;
			}
			else
			{
				color = AbstractRoot.DefaultTextColor;
			}

			Color effectColor;
			UnityEngine.Color white = UnityEngine.Color.white;
			this.LevelLabel.effectColor = white;
			effectColor = white ;

			// With oldLevel 3, Now 4 and CutInFlag set, the text becomes Lv.3→Lv.4 with a yellow
			// outline; an oldLevel of 0 never shows the arrow.
			if( oldLevel > 0 && this.param.Now > oldLevel && CutInFlag) {
				newLevelStr = oldLevelStr + "→" + newLevelStr;

				this.LevelLabel.color = AbstractRoot.DefaultTextColor;

				this.LevelLabel.effectColor = Color.yellow;
			}else {
				this.LevelLabel.color = color;
				this.LevelLabel.effectColor = effectColor;
			}

			// A boost of 2 appends +2, and a boost of -3 appends -3.
			if(this.boostLevel != 0) { newLevelStr = newLevelStr + (this.boostLevel <= 0 ? "-" : "+") + Mathf.Abs(this.boostLevel).ToString(); }

			this.LevelLabel.text = newLevelStr;

			if(this.LevelHeaderLabel != null)
			{
				this.LevelHeaderLabel.color = color;
				this.LevelHeaderLabel.effectColor = effectColor;
			}
		}
	}

	public void RefleshLevelLabel()
	{
		this.refleshLevelLabel( 0 );
	}

	public void AddExp( int exp, bool isExpValueAnimation )
	{
		if( this.UpArrow != null ) {
			this.UpArrow.gameObject.SetActive( true );
			TweenScale plusAlpha = this.UpArrow.GetComponent<TweenScale>();
			if( plusAlpha != null ) {
				plusAlpha.ResetToBeginning();
				plusAlpha.PlayForward();
			}
			TweenAlpha alphaAlpha = this.UpArrow.GetComponent<TweenAlpha>();
			if( alphaAlpha != null ) {
				alphaAlpha.ResetToBeginning();
				alphaAlpha.PlayForward();
			}
		}
		if( isExpValueAnimation ) {
			// Replaces any gain still pending instead of adding to it.
			this.addExpValue = exp;
		}else {
			this.addExp( exp );
		}
	}

	private void addExp(int exp)
	{
		int oldLevel = this.param.Now;
		this.param.AddExp( exp );
		this.refleshLevelLabel( (ushort)oldLevel );
		this.updateExpGauge();
	}

	private UnityEngine.Color limitBefoer = UnityUtility.MakeColor( 4, 125, 49, 255 );
}

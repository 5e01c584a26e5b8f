/*
 * Fills one row of the league schedule from a MatchInfo. It toggles the today and win markers,
 * shows each side's name (or the None text when a side is missing), greys out the loser's name,
 * and prints the match day. Clicking the row does nothing.
 */
using UnityEngine;

public class LeagueCell : AbstractListCell
{
	/// <summary>
	/// Colour applied to the losing fighter's name.
	/// </summary>
	private static readonly Color loseColor = UnityUtility.MakeColor(199, 178, 153, 255);
	
	
	public GameObject TodayMark = null;
    public GameObject LeftWinMark = null;
    public GameObject RightWinMark = null;
	
	public UILabel DateLabel = null;
	public UILabel LeftFighterLabel = null;
    public UILabel RightFighterLabel = null;
	
	
	/// <summary>
	/// All widgets are optional and skipped when unassigned. The loser colour is applied only when
	/// the other side won, and a label never set to it keeps its prefab colour.
	/// </summary>
	public void Initialize( LeaguePanel parentPanel, MatchInfo match )
	{
		if( this.TodayMark != null )
		{
			this.TodayMark.SetActive( match.IsToday );
		}
        if (this.LeftWinMark != null)
        {
            this.LeftWinMark.SetActive(match.IsWinLeft );
        }
        if (this.RightWinMark != null)
        {
            this.RightWinMark.SetActive(match.IsWinRight);
        }
		
		if( this.LeftFighterLabel != null )
		{
			if( match.Left != null )
			{
				this.LeftFighterLabel.text = match.Left.AutoNameLong;
				
                if( match.IsWinRight )
				{
					this.LeftFighterLabel.color = loseColor;
				}
			}
			else
			{
				this.LeftFighterLabel.text = SystemText.None.GetText();
			}
		}
		
		if( this.RightFighterLabel != null )
		{
			if( match.Right != null )
			{
				this.RightFighterLabel.text = match.Right.AutoNameLong;
				
				if( match.IsWinLeft )
				{
					this.RightFighterLabel.color = loseColor;
				}
			}
			else
			{
				this.RightFighterLabel.text = SystemText.None.GetText();
			}
		}
		
		if( this.DateLabel != null )
		{
			// Day is zero-based in MatchInfo, so Day 0 is shown as day 1.
			this.DateLabel.text = string.Format( SystemText.DayFormat.GetText(), match.Day + 1 );
		}
	}
	
	
	public override void OnClick()
	{
	}
}

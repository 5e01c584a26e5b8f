/*
 * Fills one standings row with rank, win and loss counts and name. It keeps the fighter and parent
 * panel so that its profile button can open that fighter's profile.
 */
using UnityEngine;

public class LeagueRankingCell : AbstractListCell
{
	public UILabel RankLabel = null;
	public UILabel WinLoseLabel = null;
	public UILabel NameLabel = null;
	
	private LeaguePanel parentPanel = null;
    private HumanData data = null;
	
	
	/// <summary>
	/// The rank is formatted and, in English, gets a suffix picked from the rank value alone: 1
	/// gives st, 2 nd, 3 rd, and any other value th, so 4 becomes 4th.
	/// </summary>
	public void Initialize( LeaguePanel parentPanel, HumanData data, int rank )
	{
		this.parentPanel = parentPanel;
		this.data = data;
		
		if( this.RankLabel != null )
		{
			string text = string.Format( SystemText.RankFormat.GetText(), rank );
			if(LanguageSettings.IsEnglish)
			{
				switch(rank)
				{
				case 1:
					text += "st";
					break;
				case 2:
					text += "nd";
					break;
				case 3:
					text += "rd";
					break;
				default:
					text += "th";
					break;
				}
			}
			
			this.RankLabel.text = text;
		}
		
		if( this.WinLoseLabel != null )
		{
			this.WinLoseLabel.text = string.Format( SystemText.WinLoseFormat.GetText(), data.MatchPointLocal.Win , data.MatchPointLocal.Loss);
		}
		
		if( this.NameLabel != null )
		{
			this.NameLabel.text = data.AutoNameLong;
		}
	}
	
	/// <summary>
	/// Depends on Initialize having set parentPanel and data.
	/// </summary>
	public void ProfileButtonClick()
	{
		this.playSE( "se_ok", false );
		
		this.parentPanel.OpenProfilePanel( this.data );
	}
}

/*
 * Shows the striker league. Initialize pauses animals, fills the fixed ranking cells from
 * LeagueFighters with tied entries sharing a rank, adds the common frame, and then builds one
 * LeagueCell per match from LeagueInformation. Close resumes the animals paused in Initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaguePanel : AbstractListPanel
{
	/// <summary>
	/// Six fixed ranking slots. Slots without a fighter are hidden.
	/// </summary>
	public LeagueRankingCell[] RankingCells = new LeagueRankingCell[6];
	
	
	void Start()
	{
        playSE( "se_winopen", false );
	}
	
	public void Initialize()
	{
		WorldData.PauseAllAnimals( WorldData.PauseMode.Etc );
		
		// Ranks follow list order, and a fighter keeps the previous rank while wins and losses
		// match the fighter before. For example, records 5-1, 5-1 and 3-3 give ranks 1, 1 and 3,
		// because a new rank equals the position i + 1.
		int rank = 1;
        List<HumanData> fighters = WorldData.Companys.Strikers.LeagueFighters;
		for( int i = 0; i < RankingCells.Length; ++i )
		{
			LeagueRankingCell cell = RankingCells[i];
			
			if( cell != null )
			{
                HumanData fighter = (fighters.Count <= i) ? null : fighters[i];
				if( fighter != null )
				{
					if( i > 0 )
					{
						if( fighter.MatchPointLocal.Win < fighters[i - 1].MatchPointLocal.Win ||
						    fighter.MatchPointLocal.Loss != fighters[i - 1].MatchPointLocal.Loss )
						{
							rank = i + 1;
						}
					}
					
        			cell.Initialize( this,  fighter, rank );
				}
				else
				{
					cell.gameObject.SetActive( false );
				}
			}
		}
		
		// Common parts are added before base initialization and the list build.
		this.addCommonParts( SystemText.TitleStrikerLeague.GetText(), true, true );
		base.initialize();
        this.createCellList();
	}

    protected override void createCellList()
    {
        List<MatchInfo> infos = WorldData.Companys.Strikers.LeagueInformation;
        foreach( MatchInfo match in infos )
        {
            GameObject gobj = this.createCell();
            if( gobj != null )
            {
                LeagueCell cell = gobj.GetComponent<LeagueCell>();
                if( cell != null )
                {
                    cell.Initialize( this, match );
                }
            }
        }
    }
	
	public void OpenProfilePanel( HumanData data )
	{
		this.openProfilePanel( data );
	}
	
	/// <summary>
	/// Pairs with the Etc-mode pause in Initialize.
	/// </summary>
	public override void Close()
	{
		WorldData.ResumeAllAnimals( WorldData.PauseMode.Etc );
		
		base.Close();
	}
}

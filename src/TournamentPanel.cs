/*
 * Fills a bracket prefab from match data. Initialize walks every match index of the chosen
 * tournament and writes fighter names into cells under the "Cells" child. It colors winning paths
 * under "Lines" and writes match days under "Dates", finding each child by index name, with "Left"
 * or "Right" appended for cells. Opening pauses animals in Ranking mode and Close resumes them.
 * Cells call back through OpenProfilePanel to show profiles.
 */
using UnityEngine;
using System;

public class TournamentPanel : AbstractPanel {

	public enum Mode{
		KnightsChivalric,
		KnightsChoose,
		DDCup,
	}

	private Transform cells;
	private Transform lines;
	private Transform dates;
	
	/// <summary>
	/// Opaque red applied to the winning half of each line and to the champion line.
	/// </summary>
	private static readonly Color winLineColor = UnityUtility.MakeColor( 237, 28, 36, 255 );

	/// <summary>
	/// Indexed by (int)Mode, so the order must match the Mode enum.
	/// </summary>
	private readonly SystemText[] titles = new SystemText[]{
		SystemText.KnightsChivalricTournament,
		SystemText.KnightsChooseTournament,
		SystemText.DDCupTournament
	};

	void Start () {
		playSE( "se_winopen" );
	}

	public void Initialize( Mode mode ){
		SystemText title = titles[ (int)mode ];
		addCommonParts( SystemTextExt.GetText( title ), true, true );
		initialize();
		WorldData.PauseAllAnimals( WorldData.PauseMode.Ranking );

		cells = transform.Find( "Cells" );
		lines = transform.Find( "Lines" );
		dates = transform.Find( "Dates" );

		if( mode == Mode.KnightsChivalric || mode == Mode.KnightsChoose ){
			CompanyKnight.Category cat = mode == Mode.KnightsChivalric ? CompanyKnight.Category.Chivalric : CompanyKnight.Category.Choose;
			
			foreach( TournamentData.Index i in Enum.GetValues( typeof(TournamentData.Index ) ) ){
				MatchInfo info = WorldData.Companys.Knights.GetMatchInfo( cat, i );
				
				if( info != null ){
					// Only indices 1 to 8 own name cells; other matches only get lines and dates.
					if( 1 <= (int)i && (int)i <= 8 ){
						initSell( i.ToString()+"Left", info.Left, info.Right, info.Win );
						initSell( i.ToString()+"Right", info.Right, info.Left, info.Win );
					}
					
					initLine( i.ToString(), info );
					
					if( i == TournamentData.Index.FinalMatch ){
						initChampionLine( info );
					}
					
					initDate( i.ToString(), info );
				}
			}
		}else if( mode == Mode.DDCup ){
			foreach( DragonDropCup.Index i in Enum.GetValues( typeof(DragonDropCup.Index ) ) ){
				MatchInfo info = WorldData.Companys.DDCup.GetMatchInfo( i );
				
				if( info != null ){
					// In the cup bracket, matches 1 to 4 fill both cells, matches 5 to 8 fill only
					// the right one, and later matches fill none.
					if( 1 <= (int)i && (int)i <= 4 ){
						initSell( i.ToString()+"Left", info.Left, info.Right, info.Win );
						initSell( i.ToString()+"Right", info.Right, info.Left, info.Win );
					}else if( 5 <= (int)i && (int)i <= 8 ){
						initSell( i.ToString()+"Right", info.Right, info.Left, info.Win );
					}
					
					initLine( i.ToString(), info );
					
					if( i == DragonDropCup.Index.FinalMatch ){
						initChampionLine( info );
					}
					
					initDate( i.ToString(), info );
				}
			}
		}
	}

	/// <summary>
	/// Fills an empty slot with the winner when the winner is not the opponent, since the winner
	/// must then have come from this slot. For example, Left null, Right B and Win A gives A; with
	/// Win B, the slot stays empty.
	/// </summary>
	private HumanData fillEmptySlotWithWinner( HumanData cur, HumanData you, HumanData win ){
		if( cur == null && win != null && you != null && you.ManId != win.ManId ){
			return win;
		}else{
			return cur;
		}
	}

	private void initSell( string name, HumanData data, HumanData you, HumanData win ){
		Transform cell = cells.transform.Find( name );
		
		if( cell != null ){
			TournamentCell tc = cell.GetComponent<TournamentCell>();
			
			if( tc != null ){
				data = fillEmptySlotWithWinner( data, you, win );
				tc.Initialize( this, data );
			}
		}
	}
	
	private void initLine( string name, MatchInfo info ){
		Transform line = lines.transform.Find( name );
		if( line != null && info.Win != null ){
			HumanData ra_l = fillEmptySlotWithWinner( info.Left, info.Right, info.Win );
			// A reference comparison against the possibly filled left slot decides which half of
			// the line turns red.
			bool isLeft = object.ReferenceEquals( info.Win, ra_l );
			
			UISprite[] sprites = line.GetComponentsInChildren<UISprite>();
			if( sprites != null ){
				foreach( UISprite s in sprites ){
					if( s.name.Equals( !isLeft ? "Right" : "Left" ) ){
						s.color = winLineColor;
						// Raising the depth draws the winning half above its sibling sprites.
						s.depth += 1;
					}
				}
			}
		}
	}
	
	private void initChampionLine( MatchInfo info ){
		if( info.Win != null ){
			Transform line = lines.transform.Find( "Champion" );
			
			if( line != null ){
				UISprite spr = line.GetComponent<UISprite>();
				if( spr != null ){
					spr.color = winLineColor;
				}
			}
		}
	}
	
	private void initDate( string name, MatchInfo info ){
		Transform date = dates.transform.Find( name );
		
		if( date != null ){
			UILabel label = date.GetComponent<UILabel>();
			
			if( label != null ){
				// Day is zero-based, so day 0 is shown as 1.
				label.text = string.Format(
					SystemTextExt.GetText( SystemText.MatchDayFormat ),
					info.Day + 1
				);
			}
		}
	}

	public override void Close(){
		// Matches the Ranking pause applied in Initialize.
		WorldData.ResumeAllAnimals( WorldData.PauseMode.Ranking );
		base.Close();
	}

	public void OpenProfilePanel( HumanData data ){
		openProfilePanel( data );
	}
}

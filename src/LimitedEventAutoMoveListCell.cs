/*
 * Sets up one row of an area move list: it shows the area's name, description, difficulty and
 * license text, and decides whether the Go button appears. Initialize stores the parent panel and
 * area; GoButtonClick then reports this cell back to that panel, so Initialize must run before any
 * click.
 */
using UnityEngine;


public class LimitedEventAutoMoveListCell : AbstractListCell
{
	#region Exported editor properties

	public UILabel NameLabel = null;				// エリア名.

	public UILabel DescriptionLabel = null;			// エリア説明文.

	public UILabel DifficultyLabel = null;
	public UILabel LicenseLabel = null;

	public UIButton GoButton = null;				// 決定ボタン.

	#endregion

	#region Private properties

	private LimitedEventAutoMoveListPanel parentPanel = null;
	/// <summary>
	/// Stays unknown until Initialize runs; read by the parent panel through Area.
	/// </summary>
	private AreaName area = AreaName.unknown;

	#endregion

	#region Public properties
	public AreaName Area
	{
		get
		{
			return this.area;
		}
	}
	#endregion

	/**
	 * 初期化.
	 */
	public void Initialize( LimitedEventAutoMoveListPanel parentPanel, AreaName area, string description, string difficultyText )
	{
		this.parentPanel = parentPanel;
		this.area = area;

		if ( this.NameLabel != null )
		{
			this.NameLabel.text = AreaData.GetAreaName( area );
		}

		if ( this.DescriptionLabel != null )
		{
			this.DescriptionLabel.text = AbstractWidget.GetKinsokuText( this.DescriptionLabel, description );
		}

		if ( this.DifficultyLabel != null )
		{
			this.DifficultyLabel.text = string.Format( SystemTextExt.GetText( SystemText.DifficultyFormat ), difficultyText );
		}

		// 拘束中なら移動ボタンは表示しない.

		if ( this.GoButton != null )
		{
			bool visible = false;

			// PVP_ARRの場合も無条件に移動可能にする.
			if ( AreaData.IsPvpArea( area ) == true )
			{
				// PVP areas skip the midnight check that ordinary areas apply below; both still
				// need the license test to pass.
				visible = AreaData.TestDungeonLicense ( this.playerData, area, true, false );
			}
			else
			{
				visible = AreaData.TestDungeonLicense( this.playerData, area, true, false ) && !WorldData.SaveData.Today.IsMidNight;
			}

			// 幽霊と外出中は動けない.
			if(WorldData.PlayerData.IsHomeRestraint || WorldData.PlayerData.IsDeadViewPC)
			{
				visible = false;
			}
			this.GoButton.gameObject.SetActive( visible );
		}

		if ( this.LicenseLabel != null )
		{
			if ( AreaData.IsDungeon( area ) == true )
			{
				MasterDungeon dungeon = Master.GetDungeonRecord( area );

				// A zero license value shows the "all" text instead of the dungeon's own license
				// text; PVP areas always show the "all" text.
				if( (int)dungeon.License == 0)
				{
					LicenseLabel.text = SystemTextExt.GetText( SystemText.DungeonLicenseAll );
				}
				else
				{
					LicenseLabel.text = dungeon.LicenseText;
				}
			}
			else if ( AreaData.IsPvpArea( area ) == true )
			{
				LicenseLabel.text = SystemTextExt.GetText( SystemText.DungeonLicenseAll );
			}
			else
			{
				// Areas that are neither dungeon nor PVP show an empty license text.
				LicenseLabel.text = string.Empty;
			}
		}
	}

	/**
	 * 移動ボタン.
	 */
	public void GoButtonClick()
	{
		base.OnClick();
		// parentPanel is only set in Initialize, so a click before it would dereference null.
		this.parentPanel.SelectCell( this );
	}
}

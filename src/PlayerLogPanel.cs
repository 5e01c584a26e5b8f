/*
 * Plays the players' log as a slideshow. Each entry's profile and list are shown while the screen
 * fades out from black. If the list is taller than its view, Update then scrolls it until it hits
 * its limit. After a ten-second wait the screen fades to black and fadeInFinished moves to the
 * next entry, closing the panel after the last one. A press held on the mask collider speeds up
 * scrolling.
 */
using UnityEngine;

using System.Collections.Generic;

public class PlayerLogPanel : AbstractPanel
{
	public FadePanel		FadePanel;
	public PlayerLogListPanel	ListPanel;

	public HumanModelDrawer		ViewportDrawer;

	public UILabel			GenerationLabel;
	public UILabel			NameLabel;
	public UILabel			LifeRangeLabel;

	private LongPressButton		longPressButton;

	private List<PlayersLogData.LogInfo>	logs;
	/// <summary>
	/// Index of the shown entry; info reads logs at this index, and only changeInfo sets it after a
	/// bounds check.
	/// </summary>
	private int				logsOffset;
	private float				waitTimer;

	private const float			waitTimerMax	= 10.0f;
	private const float			fadeDuration	= 2.0f;

	public float				ScrollSpeed	= -0.1f;

	private	bool				isScroll	= false;

	private PlayersLogData.LogInfo		info
	{
		get
		{
			return logs[ logsOffset ];
		}
	}

	private void Update()
	{
		if( FadePanel.IsFade )
			return;

		if( isScroll )
		{
			Vector3 vfo = ListPanel.ScrollView.panel.CalculateConstrainOffset( ListPanel.ScrollView.bounds.min, ListPanel.ScrollView.bounds.max );
			// A nonzero constrain offset means the content has scrolled past its limit, so
			// scrolling ends and the wait timer runs on later frames.
			if( vfo.sqrMagnitude > 0 )
			{
				isScroll = false;
				return;
			}

			float scroll = ScrollSpeed * Time.deltaTime;
			if( longPressButton != null && longPressButton.IsPress )
				scroll *= waitTimerMax;
			ListPanel.ScrollView.Scroll( scroll );
		}
		else
		{
			waitTimer += Time.deltaTime;
			if( waitTimer >= waitTimerMax )
			{
				// The model is hidden before fading to black and is enabled again by
				// fadeOutFinished.
				ViewportDrawer.enabled = false;
				FadePanel.FadeIn( fadeInFinished, fadeDuration, 0.0f );
				waitTimer = 0.0f;
			}
		}
	}

	public void Initialize( CloseDelegate closeDelegate = null )
	{
		this.closeDelegate = closeDelegate;

		base.initialize();

		logs = WorldData.SaveData.PlayersLog.ListPlayersLog;
		logsOffset = 0;

		changeInfo( logsOffset );

		if( FadePanel != null )
		{
			FadePanel.transform.parent = transform;
			FadePanel.Initialize( Color.black );
			FadePanel.FadeOut( fadeOutFinished, fadeDuration, 0.0f );
		}

		if( ListPanel != null )
		{
			ListPanel.RemoveMaskCollider();
		}
	}

	protected override void addMaskCollider()
	{
		addMaskColliderClear();

		longPressButton = maskCollider.AddComponent<LongPressButton>();
		if( longPressButton != null )
		{
			longPressButton.Initialize( null, null, null, 0 );
		}
	}

	private bool changeInfo( int offset )
	{
		if( logs != null )
		{
			// An offset past the last entry returns false, which fadeInFinished treats as the end
			// and closes the panel.
			if( logs.Count > offset )
			{
				logsOffset = offset;
				initializeProfile( info );
				ListPanel.Initialize( info );
				return true;
			}
		}
		return false;
	}

	private void fadeOutFinished()
	{
		if( ViewportDrawer != null )
		{
			ViewportDrawer.enabled = true;
		}

		if( FadePanel != null )
		{
			FadePanel.SetMaskColliderEnabled( false );
		}

		// Content that fits the view never scrolls, so the wait timer starts at once.
		isScroll = ListPanel.ScrollView.shouldMoveVertically;
		ListPanel.ScrollView.ResetPosition();
	}

	private void fadeInFinished()
	{
		if( changeInfo( logsOffset + 1 ) )
		{
			if( FadePanel != null )
			{
				FadePanel.SetMaskColliderEnabled( true );
				FadePanel.FadeOut( fadeOutFinished, fadeDuration, 0.0f );
			}
		}
		else
		{
			Close();
		}
	}

	private void initializeProfile( PlayersLogData.LogInfo info )
	{
		if( GenerationLabel != null )
		{
			GenerationLabel.text = info.Message( PlayersLogData.LogType.Generation );
		}

		if( NameLabel != null )
		{
			NameLabel.text = info.Message( PlayersLogData.LogType.Fullname );
		}

		if( LifeRangeLabel != null )
		{
			LifeRangeLabel.text = info.Message( PlayersLogData.LogType.LifeRange );
		}

		if( ViewportDrawer != null )
		{
			ViewportDrawer.Initialize( info.Face, info.CostumeId, null, info.GetFaceBaseType, info.GetFacePartsType, modelLoaded );
			ViewportDrawer.HumanModel.LoadAccessoryModel( info );
			ViewportDrawer.enabled = false;
		}
	}

	private void modelLoaded( AnimalModelDrawer amd )
	{
		if( amd != null )
			amd.StopMotion();
	}


}

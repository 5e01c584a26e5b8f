/*
 * Hosts the auto-move screen. Initialize wires the tab views and view models to this panel, then
 * builds the run flag. While run is true, its handler pauses animals and listens on AreaNumber;
 * when set false, it removes listeners, resumes animals and closes. Cells write the chosen area
 * into AreaNumber, which leads to selectCell starting the move. Selection, cancel and the warp
 * button all end the panel through ClosePanel.
 */
using UnityEngine;

/// <summary>
/// おすすめ自動移動
/// </summary>
public class AutoMovePanel : AbstractPanel, IModel
{
	[SerializeField]
	private GameObject commonParent;	// 共通部品用のペアレント

	[SerializeField]
	private GameObject warpButton;
	[SerializeField]
	private GameObject blockWarpButton;
	
	/// <summary>
	/// Its own false handler sets it to null, so ClosePanel and Update treat a null run as already
	/// closed.
	/// </summary>
	private ActionPropaty<bool>	run;
	private bool				continuationPause;	// 別パネルへ移るときは動物の停止を継続する
	private string				selectedTab;

	private ActionPropaty<bool> enableButtons = new ActionPropaty<bool>(false);
	private ActionPropaty<int> areaNumber = new ActionPropaty<int>(0);

	public ActionPropaty<int> AreaNumber { get { return areaNumber; } }

	public string GetSelectedTabName()
	{
		return selectedTab;
	}

	/// <summary>
	/// 初期化する
	/// </summary>
	public void Initialize( CloseDelegate closeDelegate = null, string selectedTab = null )
	{
		this.selectedTab = selectedTab;
		this.closeDelegate = closeDelegate;

		base.initialize();
		addCommonParts(SystemText.AutoMove.GetText(), true, true);

		TabViewModel[] tabViews = this.gameObject.transform.GetComponentsInChildren<TabViewModel>(true);
		foreach (TabViewModel tabView in tabViews)
		{
			tabView.Initialize(this);
		}

		IViewModel[] models = this.gameObject.transform.GetComponentsInChildren<IViewModel>(true);
		foreach (IViewModel model in models)
		{
			model.Initialize(this);
		}

		continuationPause = false;

		this.run = new ActionPropaty<bool>(true);
		this.run.Add((v) =>
		{
			if (v)
			{
				WorldData.PauseAllAnimals(WorldData.PauseMode.Map);

				this.areaNumber.Add((area) =>
					{
						// Guards against the listener firing after the Unity object has been
						// destroyed.
						if (this != null)
						{
							this.selectCell((AreaName)area);
						}
					});
			}
			else
			{
				this.run.RemoveAll();
				this.run = null;

				this.areaNumber.RemoveAll();
				this.enableButtons.RemoveAll();

				// 止まっていた動物を再開
				if (!continuationPause)
				{
					WorldData.ResumeAllAnimals(WorldData.PauseMode.Map);
				}

				base.Close();
			}
		});

		// Completion of quest 212 decides whether the working warp button or the blocked one is
		// shown.
		warpButton.SetActive(playerData.IsCompletedQuest(212, false));
		blockWarpButton.SetActive(!playerData.IsCompletedQuest(212, false));
	}

	private void Update()
	{
		if (this.run != null && this.run.Value)
		{
			// Buttons count as enabled only while the panel runs and the base class reports
			// isEnableButtons; selectCell and OnCancelButton ignore input otherwise.
			this.enableButtons.Value = this.isEnableButtons;
		}
		else
		{
			this.enableButtons.Value = false;
		}
	}

	/// <summary>
	/// パネルを消す
	/// </summary>
	public void ClosePanel()
	{
		if (this.run != null)
		{
			this.run.Value = false;
		}
	}

	private void selectCell(AreaName area)
	{
		if (!this.enableButtons.Value)
		{
			return;
		}

		if (playerData.StartAutoMove(area))
		{
			// マップで選択したセルへの自動移動を開始できた
			playSE("se_ok");

			ClosePanel();
		}
	}

	public ActionPropaty<bool> EnableButton()
	{
		return this.enableButtons;
	}

	/// <summary>
	/// 「×」ボタン
	/// </summary>
	public void OnCancelButton()
	{
		if (!this.enableButtons.Value)
		{
			return;
		}

		playSE("se_cancel");
		ClosePanel();
	}

	public void AutoMoveButtonClick()
	{
		if (closeDelegate != null)
		{
			// When the panel was opened with a close callback, the callback is dropped and the
			// animal pause is carried over before closing; otherwise the warp list opens with
			// ClosePanel as its callback.
			closeDelegate = null;
			continuationPause = true;
			ClosePanel();
		}
		else
		{
			playSE("se_ok");
			Root.AddWarpMoveListPanel(ClosePanel);
		}
	}
}

/*
 * Builds the auto-move map. Every AreaName whose map type is not None gets a cell: Normal areas
 * get new cells cloned from the list template, and the home, farm, tavern and library areas reuse
 * four cells placed in the scene. Each cell is set up through AutoMoveCellView.Initialize with
 * this view model's panel as its parent, so selections flow back to AutoMovePanel. Initialize also
 * shows a no-move message when the player is restrained at home or in the dead view.
 */
using UnityEngine;

/// <summary>
/// おすすめ自動移動　地図表示
/// </summary>
public class AutoMoveMapViewModel : AbstractListViewModel
{
	[SerializeField]
	private GameObject MyHomeCell;
	[SerializeField]
	private GameObject MyFarmCell;
	[SerializeField]
	private GameObject TavernCell;
	[SerializeField]
	private GameObject LibraryCell;

	[SerializeField]
	private GameObject MessageObject;
	[SerializeField]
	private UILabel MessageLabel;

	public override void Initialize(IModel panel)
	{
		base.Initialize(panel);

		createMoveButtons();

		if (MessageObject != null)
		{
			var player = WorldData.PlayerData;

			// The message is shown only for the baby or critical-condition causes; any other
			// restraint hides it, though the cells stay disabled.
			if (WorldData.PlayerData.IsHomeRestraint || WorldData.PlayerData.IsDeadViewPC)
			{
				if (player.IsHaveBaby)
				{
					MessageObject.SetActive(true);
					MessageLabel.text = SystemText.BornNoMov.GetText();
				}
				else if (player.IsCriticalCondition)
				{
					MessageObject.SetActive(true);
					MessageLabel.text = SystemText.DailyCriticalNoMove.GetText();
				}
				else
				{
					MessageObject.SetActive(false);
				}
			}
			else
			{
				MessageObject.SetActive(false);
			}
		}
	}

	private void OnDestroy()
	{
		destroyCellList();
	}


	/// <summary>
	/// 移動ボタンを作る
	/// </summary>
	private void createMoveButtons()
	{
		var home = WorldData.PlayerData.HomeArea;
		var farm = WorldData.PlayerData.FarmArea;


		// The fixed cells start hidden so that only those matched by an area below appear; the
		// activeSelf checks then skip a cell that an earlier area has already set up and
		// activated.
		if (MyHomeCell != null)
		{
			MyHomeCell.gameObject.SetActive(false);
		}
		if (MyFarmCell != null)
		{
			MyFarmCell.gameObject.SetActive(false);
		}
		if (TavernCell != null)
		{
			TavernCell.gameObject.SetActive(false);
		}
		if (LibraryCell != null)
		{
			LibraryCell.gameObject.SetActive(false);
		}


		foreach (AreaName area in System.Enum.GetValues(typeof( AreaName)))
		{
			AreaData.MapType type = AreaData.GetMapType(area);

			if (type != AreaData.MapType.None)
			{
				float x = AreaData.GetAutoMovePositionX(area);
				float y = AreaData.GetAutoMovePositionY(area);

				switch (type)
				{
					case AreaData.MapType.Normal:

						createCell(area, type, x, y);
						break;

					case AreaData.MapType.MyHome:

						// The home and farm cells appear only for the area equal to the player's
						// HomeArea or FarmArea, and only when that value IsEnable.
						if (home.IsEnable() && AreaNameExt.IsEqual(area, home) && MyHomeCell != null && !MyHomeCell.gameObject.activeSelf)
						{
							initializeCell(MyHomeCell.gameObject, area, type, x, y);
						}
						break;

					case AreaData.MapType.MyFarm:

						if (farm.IsEnable() && AreaNameExt.IsEqual(area, farm) && MyFarmCell != null && !MyFarmCell.gameObject.activeSelf)
						{
							initializeCell(MyFarmCell.gameObject, area, type, x, y);
						}
						break;

					case AreaData.MapType.Tavern:

						if (TavernCell != null && !TavernCell.gameObject.activeSelf)
						{
							initializeCell(TavernCell.gameObject, area, type, x, y);
						}
						break;

					case AreaData.MapType.Library:

						if (LibraryCell != null && !LibraryCell.gameObject.activeSelf)
						{
							initializeCell(LibraryCell.gameObject, area, type, x, y);
						}
						break;
				}

			}
		}
	}

	private void createCell(AreaName area, AreaData.MapType type, float x, float y)
	{
		// Clones a new cell through the base list's parameterless createCell and sets it up.
		initializeCell(createCell(), area, type, x, y);
	}

	private void initializeCell(GameObject go, AreaName area, AreaData.MapType type, float x, float y)
	{
		if (go != null)
		{
			UILabel label = go.GetComponent<UILabel>();

			if (label != null)
			{
				if (LanguageSettings.IsJapanese)
				{
					label.fontSize = 24;
				}
				else
				{
					label.fontSize = 20;
				}
			}

			// The AutoMoveCellView may sit on the object itself or on a child, so both are
			// searched; if neither has one, the object is left uninitialised.
			var cell = go.GetComponent<AutoMoveCellView>();
			if (cell == null)
			{
				cell = go.GetComponentInChildren<AutoMoveCellView>();
			}
			
			if (cell != null)
			{
				cell.Initialize(panel as AutoMovePanel, area, type, x, y);
			}
		}
	}
}

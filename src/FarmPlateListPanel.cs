/*
 * Lists the farm plates of the loaded area, one cell per plate, under the current area's name as
 * title. Animals stay paused from Initialize until Close.
 */
using UnityEngine;

public class FarmPlateListPanel : AbstractListPanel
{
	private void Start()
	{
		playSE("se_winopen");
	}

	public void Initialize()
	{
		addCommonParts(AreaData.CurrentAreaName);
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
		initialize();
		createCellList();
	}

	protected override void createCellList()
	{
		// A null plate list leaves the panel empty.
		System.Collections.Generic.List<FarmData.FarmPlate> farmPlates = WorldData.FarmDatas.GetFarmPlates(WorldData.LoadCurrentAreaName);
		if (farmPlates != null)
		{
			foreach (FarmData.FarmPlate item in farmPlates)
			{
				createCell(item);
			}
		}
	}

	private void createCell(FarmData.FarmPlate plate)
	{
		GameObject gameObject = createCell();
		if (null != gameObject)
		{
			FarmPlateListCell component = gameObject.GetComponent<FarmPlateListCell>();
			if (null != component)
			{
				component.Initialize(this, plate);
			}
		}
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		base.Close();
	}
}

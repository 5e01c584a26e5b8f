using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The text assets the game loads by name (src/Resources/Text): the links out of the port (LinkArea, AreaData_en) walked through
// the areas' exit zones.
[Collection("Game")]
public class TextAssetTests
{
	/// <summary>An area scene as its asset is authored: the roots the host builds and an exit zone for each link (Exit1, Exit2 ...).</summary>
	static void sceneWithExits(string name)
	{
		if (!WorldData.IsSceneAreaOrDungeon(name)) return;
		new GameObject("AreaController");
		new GameObject("Field").tag = "Field";
		for (var tag = WorldData.Tag.Exit1; tag <= WorldData.Tag.Exit10; tag++)
		{
			var exit = new GameObject(tag.ToString());
			exit.tag = tag.ToString();
			exit.AddComponent<BoxCollider>().isTrigger = true;
		}
	}

	static bool walkingIn(AreaName area)
	{
		var c = AreaController.Instance;
		return c != null && c.CurrentArea == area && c.CurrentState == AreaController.State.Walking && WorldData.PlayerData.HumanObject != null
			&& !GameSystem.Instance.IsSceneChangeNow && !WorldData.IsPauseWorld;
	}

	/// <summary>The player steps into the exit zone that leads to the area (the engine's trigger on his collider).</summary>
	static void walkThrough(AreaName to)
	{
		ZoneExit exit = Object.FindObjectsOfType<ZoneExit>().FirstOrDefault(z => z.LinkAreaName == to);
		Assert.True(exit != null, "an exit to " + to + " in " + WorldData.LoadCurrentAreaName);
		WorldData.PlayerData.HumanObject.OnTriggerEnter(exit.GetComponent<Collider>());
		Assert.True(GameFixture.Until(() => walkingIn(to)), "reached " + to);
		Assert.Equal(to, WorldData.PlayerData.NowArea);
	}

	[Fact]
	public void PortExitsLeadToTheResidentialAreaTheRiverAndTheCaveAndBack()
	{
		GameFixture.LoadPort();
		SceneManager.sceneBuilder = sceneWithExits;
		WorldData.LoadCurrentAreaScene();
		Assert.True(GameFixture.Until(() => walkingIn(AreaName.area_port1)));
		foreach (var got in Object.FindObjectsOfType<ItemGetPanel>()) got.Close();
		try
		{
			foreach (AreaName area in new[] { AreaName.area_castletown_1, AreaName.area_river_m, AreaName.area_cave1 })
			{
				walkThrough(area);
				walkThrough(AreaName.area_port1);
			}
			Assert.True(AreaData.IsAreaFishing(AreaName.area_river_m));
			Assert.NotEqual(0u, ZoneData.GetEnemyLotteryId(WorldData.Tag.Mine, AreaName.area_cave1));
		}
		finally { GameFixture.LoadPort(); }
	}
}

using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Saving the world to the server (J38): the options' server save sends the world through save2.php; a device without
// the local world gets it back through recov2.php at the title's login, and the life goes on with the same player.
[Collection("Game")]
public class WorldSaveTests
{
	[Fact]
	public void WorldSavedOnTheServerComesBackAtTheNextLogin()
	{
		HumanData pc = LifeTests.NewLife("Dora", "Fenn");
		pc.AddMoney(1234);
		int money = pc.Money;

		bool saved = false, failed = false;
		GameSystem.Instance.StartSaveProc(() => saved = true, () => failed = true, true, true);
		Assert.True(GameFixture.Until(() => saved || failed));
		Assert.True(saved, "saved");

		// the local world is lost (a new device): the world files and what is in memory
		string prefix = WorldData.SaveData.GetSaveFolder + "_";
		string[] files = Directory.GetFiles(GameFixture.System.FileManager.FilePath, prefix + "ws_*");
		Assert.NotEmpty(files);
		foreach (string file in files) File.Delete(file);
		WorldData.InitialCleanupWorldData();
		Assert.Null(WorldData.PlayerData);

		GameSystem.Instance.LoadScene("Title", 0f);
		Assert.True(GameFixture.Until(() => LifeTests.panel<TitlePanel>() != null && !GameSystem.Instance.IsNowFade));
		LifeTests.panel<TitlePanel>().ScreenButtonClick();
		// a device without the world asks for the terms again
		Assert.True(GameFixture.Until(() => LifeTests.panel<TermsOfServicePanel>() != null));
		LifeTests.panel<TermsOfServicePanel>().DecisionButtonClick();
		Assert.True(GameFixture.Until(() => WorldData.PlayerData != null && LifeTests.inArea(WorldData.PlayerData.NowArea)),
			SceneManager.GetActiveScene().name + " player " + (WorldData.PlayerData != null) + " " + string.Join(",", System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(Engine.Objects, g => g.activeInHierarchy && g.GetComponent<AbstractPanel>() != null), g => g.name)));
		Assert.Equal("Dora", WorldData.PlayerData.Name);
		Assert.Equal("Fenn", WorldData.PlayerData.FamilyName);
		Assert.Equal(money, WorldData.PlayerData.Money);
	}

	// A change to the companies alone (the rivals dealt again) is written by the PC save, which takes the full save for it
	[Fact]
	public void CompanyChangeAloneIsWrittenByThePcSave()
	{
		LifeTests.NewLife("Dora", "Fenn");
		Assert.True(GameFixture.Until(DailyTests.reportOpen));
		Assert.True(DailyTests.readMorningReport());
		Assert.True(GameFixture.Until(() => !GameSystem.Instance.IsNowSaving));
		Assert.True(WorldData.Save());
		WorldData.Companys.InitialyzeRivals();
		Assert.True(WorldData.SavePC(true));
		Assert.False(WorldData.Companys.IsChanged);
	}
}

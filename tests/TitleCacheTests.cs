using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The title's options (J04): the cache clear removes only the cached files (f_* face textures, c_* master tables) and keeps the
// settings, the account and the world saves; the save clear removes every file; a cache marked broken (IsNeedCacheClear, set by
// a master table the client could not read) is cleared on the next title; the contact button opens the support page.
[Collection("Game")]
public class TitleCacheTests : IDisposable
{
	readonly FileSystem fs = GameFixture.System.FileManager;
	readonly Action<string> builder = SceneManager.sceneBuilder;
	static readonly string[] cached = { "f_1_2_3_4_5_6_7", "c_master_item" };
	string[] kept;	// the settings, a world save and whatever else is there

	public TitleCacheTests()
	{
		// the title scene as the host builds it (example/Program.cs buildScene)
		SceneManager.sceneBuilder = name => { if (name == "Title") new GameObject("UI Root").AddComponent<TitleRoot>(); };
	}

	public void Dispose()
	{
		SceneManager.sceneBuilder = builder;
		GameFixture.System.SaveDataInfo.IsNeedCacheClear = false;
	}

	TitlePanel title()
	{
		GameFixture.System.GoTitle();
		Assert.True(GameFixture.Until(() => LifeTests.panel<TitlePanel>() != null && !GameFixture.System.IsNowFade && SceneManager.GetActiveScene().name == "Title"));
		// the files as an earlier run left them (the title's one-time bundle clear on a new engine version is behind)
		GameFixture.System.WriteLocalSaveData();
		File.WriteAllText(fs.FilePath + "7_ws_info", "world");
		foreach (string name in cached) File.WriteAllText(fs.FilePath + name, name);
		kept = Directory.GetFiles(fs.FilePath).Select(Path.GetFileName).Where(n => !n.StartsWith("f_") && !n.StartsWith("c_")).ToArray();
		Assert.Contains("sys_config", kept);
		return LifeTests.panel<TitlePanel>();
	}

	// the last alert's button as the player taps it, then the title reloaded
	static void answer(TitlePanel shown, string button, bool reloads)
	{
		Engine.Step(0.03f);
		AbstractRoot.Find().FindPanels<AlertPanel>().Last().SendMessage(button);
		if (reloads) Assert.True(GameFixture.Until(() => LifeTests.panel<TitlePanel>() != null && LifeTests.panel<TitlePanel>() != shown && !GameFixture.System.IsNowFade));
	}

	bool exists(string name) { return File.Exists(fs.FilePath + name); }

	[Fact]
	public void CacheClearRemovesOnlyCachesAndReloadsTheTitle()
	{
		GameFixture.Masters();
		Assert.NotNull(Master.GetItemRecord(1));	// the shipped wood, held in memory
		TitlePanel shown = title();
		shown.CacheClearButtonClick();
		answer(shown, "Button2Click", true);	// Yes
		Assert.All(cached, n => Assert.False(exists(n), n));
		Assert.All(kept, n => Assert.True(exists(n), n));
		Assert.Null(Master.GetItemRecord(1));	// the tables in memory went with their cache
	}

	[Fact]
	public void SaveClearRemovesEveryFileAndNoKeepsThem()
	{
		TitlePanel shown = title();
		shown.SaveClearButtonClick();
		answer(shown, "Button1Click", false);	// No
		Assert.All(kept.Concat(cached), n => Assert.True(exists(n), n));

		shown.SaveClearButtonClick();
		answer(shown, "Button2Click", true);	// Yes
		Assert.Empty(Directory.GetFiles(fs.FilePath));
	}

	[Fact]
	public void BrokenCacheIsClearedOnTheNextTitleAndTheMarkIsKeptOff()
	{
		TitlePanel first = title();
		GameFixture.System.SaveDataInfo.IsNeedCacheClear = true;	// what MasterRequest sets for a table it could not read
		GameFixture.System.GoTitle();	// the next start
		Assert.True(GameFixture.Until(() => LifeTests.panel<TitlePanel>() != first && LifeTests.panel<TitlePanel>() != null && !GameFixture.System.IsNowFade));
		Assert.All(cached, n => Assert.True(exists(n), n));	// not before the player's OK
		answer(LifeTests.panel<TitlePanel>(), "Button1Click", true);	// the notice's only button: OK
		Assert.All(cached, n => Assert.False(exists(n), n));
		Assert.All(kept, n => Assert.True(exists(n), n));
		Assert.True(GameFixture.System.LoadLocalSaveData());	// what the next start reads
		Assert.False(GameFixture.System.SaveDataInfo.IsNeedCacheClear);
	}

	[Fact]
	public void ContactOpensTheSupportPage()
	{
		title().ContactButtonClick();
		Assert.Single(AbstractRoot.Find().FindPanels<WebPanel>());
		var web = GameFixture.System.GetComponent<WebViewObject>();
		Assert.True(web.Visibility);
		Assert.StartsWith(GameFixture.System.GetURLHeader(), web.Url);
		web.CallFromJS("close");
	}
}

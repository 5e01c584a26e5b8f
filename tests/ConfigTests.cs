using System;
using UnityEngine;
using Xunit;

// Settings (J39) kept in sys_config, and the web pages and support mail opened from them (J40).
[Collection("Game")]
public class ConfigTests : IDisposable
{
	readonly GameSystem system = GameFixture.System;
	readonly MaintenanceRoot root;
	readonly ConfigPanel config;

	public ConfigTests()
	{
		GameFixture.Player();
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
		config = root.AddConfigPanel("Config").GetComponent<ConfigPanel>();
	}

	public void Dispose()
	{
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	[Fact]
	public void ChangedSettingsAreSavedWhenThePanelCloses()
	{
		config.BGMVolumeSlider.value = 0.456f;
		config.OnValueChangeBGMVolumeSlider();
		Assert.Equal("45", config.BGMVolumeLabel.text);
		int mode = ((int)system.SaveDataInfo.ExploreAnimationMode + 1) % 3;
		config.ExploreAnimationToggle.SendMessage("Check" + (mode + 1) + "ButtonClick");
		config.Close();

		system.SaveDataInfo = new GameSystem.LocalSaveData();
		Assert.True(system.LoadLocalSaveData());	// what the next start reads
		Assert.Equal(0.456f, system.SaveDataInfo.VolumeBGM);
		Assert.Equal(mode, (int)system.SaveDataInfo.ExploreAnimationMode);
	}

	[Fact]
	public void LegalPageOpensOnTheWebHostAndClosesWithIt()
	{
		var web = system.GetComponent<WebViewObject>();
		config.LegalButtonClick();
		Assert.Equal(system.GetURLHeader() + "doc/privacypolicy.html", web.Url);
		Assert.StartsWith(HttpRequest.ServerUrlSetting + "en/", web.Url);
		Assert.True(web.Visibility);
		Assert.Single(root.FindPanels<WebPanel>());

		// (the page's "inquiry" link writes no mail here: SystemText has no QuestionsAboutBugs subject)
		web.CallFromJS("close");
		Assert.False(web.Visibility);
		Assert.Empty(root.FindPanels<WebPanel>());
	}
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Sent away by the server (J05): an answer from a server version the client does not list loads the VersionUP scene;
// a maintenance answer keeps its end time and URL in the "maintenance" file and loads the Maintenance scene.
[Collection("Game")]
public class RedirectTests : IDisposable
{
	readonly Action<string> builder = SceneManager.sceneBuilder;

	public RedirectTests()
	{
		Assert.NotNull(GameFixture.System);
		// the two scenes as authored: their root and their one panel
		SceneManager.sceneBuilder = name =>
		{
			if (name != "Maintenance" && name != "VersionUP") return;
			AbstractRoot root = name == "Maintenance" ? (AbstractRoot)new GameObject("UI Root").AddComponent<MaintenanceRoot>() : new GameObject("UI Root").AddComponent<VersionUpRoot>();
			ResourceLoad.Panel(name == "Maintenance" ? "MaintenancePanel" : "VersionUpPanel").transform.parent = root.transform;
		};
	}

	public void Dispose()
	{
		File.Delete(Path.Combine(GameFixture.ServerFolder, "version.json"));
		File.Delete(Path.Combine(GameFixture.ServerFolder, "maintenance.json"));
		GameFixture.System.GoTitle();
		GameFixture.Until(() => SceneManager.GetActiveScene().name == "Title");
		SceneManager.sceneBuilder = builder;
	}

	static T panel<T>(string scene) where T : Component
	{
		Assert.True(GameFixture.Until(() => SceneManager.GetActiveScene().name == scene && UnityEngine.Object.FindObjectOfType<T>() != null));
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	[Fact]
	public void UnknownServerVersionSendsToVersionUp()
	{
		File.WriteAllText(Path.Combine(GameFixture.ServerFolder, "version.json"), "{\"version\":\"1901010000\"}");	// a newer server
		var check = GameFixture.Send(new MasterCheckRequest());
		Assert.True(check.IsError);
		Assert.True(check.IsMaintenance);
		panel<VersionUpPanel>("VersionUP").ScreenButtonClick();
		Assert.Equal("market://details?id=com.example.app", Application.openedURLs.Last());
	}

	[Fact]
	public void MaintenanceAnswerShowsItsEndAndThenItsPage()
	{
		string url = GameFixture.System.GetURLHeader() + "maintenance.html";
		File.WriteAllText(Path.Combine(GameFixture.ServerFolder, "maintenance.json"), "{\"end_maintenance\":\"2018-12-20 15:00:00\",\"url_maintenance\":\"" + url + "\"}");
		Assert.True(GameFixture.Send(new MasterCheckRequest()).IsMaintenance);
		var maintenance = panel<MaintenancePanel>("Maintenance");
		Engine.Step(0.1f);
		Assert.Contains("2018", maintenance.Message1Label.text);
		maintenance.ScreenButtonClick();	// the first tap opens the page after the maintenance
		Assert.Equal(url, GameFixture.System.GetComponent<WebViewObject>().Url);
	}
}

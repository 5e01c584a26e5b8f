using System;
using UnityEngine;
using Xunit;

// The scene root (AbstractRoot) opens panels by name and hands them their arguments; an alert's buttons run their callbacks.
[Collection("Game")]
public class RootTests : IDisposable
{
	readonly MaintenanceRoot root;

	public RootTests()
	{
		Assert.NotNull(GameFixture.System);
		// What the Maintenance scene holds (example/Program.cs buildScene).
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
	}

	public void Dispose()
	{
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	[Fact]
	public void PanelAddedByNameGetsItsArguments()
	{
		Assert.Same(root, AbstractRoot.Find());

		int taps = 0;
		GameObject go = root.AddAngelPanel("Welcome!", () => taps++, true);
		AngelPanel panel = go.GetComponent<AngelPanel>();
		Assert.Equal("AngelPanel(Clone)", go.name);
		Assert.Same(root.transform, go.transform.parent);
		Assert.Same(panel, root.FindPanels<AngelPanel>()[0]);
		Assert.Contains("Welcome!", panel.MessageLabel.text);
		Assert.True(WorldData.IsDailyAngel);

		// what a tap on its black mask runs: the delegate given to AddAngelPanel, then (isCloseScreenButtonClick) the panel closes
		panel.ScreenButtonClick();
		Assert.Equal(1, taps);
		Assert.Empty(root.FindPanels<AngelPanel>());
		Assert.False(WorldData.IsDailyAngel);
	}

	[Fact]
	public void AlertButtonSendsItsMessageAndCloses()
	{
		// The alert prefab as authored: a first button wired to the panel (the blank placeholder's is not) ...
		GameObject prefab = ResourceLoad.Prefab("Panel/AlertPanel");
		AlertPanel prefabPanel = prefab.GetComponent<AlertPanel>();
		if (prefabPanel.Buttons[0].onClick.Count == 0)
		{
			var buttonObject = new GameObject("Button1");
			buttonObject.transform.parent = prefab.transform;
			new GameObject("Label").AddComponent<UILabel>().transform.parent = buttonObject.transform;
			prefabPanel.Buttons[0] = buttonObject.AddComponent<UIButton>();
			// ... whose click runs the panel's Button1Click, as the real prefab wires it
			prefabPanel.Buttons[0].onClick.Add(new EventDelegate(prefabPanel, "Button1Click"));
			buttonObject.SetActive(false);
		}

		bool pausedBefore = WorldData.IsPauseWorld;
		var target = new GameObject("Target").AddComponent<AlertTarget>();
		AlertPanel alert = root.AddAlertPanel(AbstractRoot.AlertType.Normal, "Saved.",
			new AlertPanel.ButtonParam("OK", target.gameObject, "Received", true, AtlasImage.button_foot_green));
		Assert.Contains("Saved.", alert.MessageLabel.text);
		GameObject ok = alert.Buttons[0].gameObject;
		Assert.True(ok.activeInHierarchy);
		Assert.Equal("OK", ok.GetComponentInChildren<UILabel>().text);
		Assert.True(WorldData.IsPauseWorld);

		UICamera.Click(ok);
		Assert.Equal(1, target.Count);
		Assert.DoesNotContain(alert, root.FindPanels<AlertPanel>());
		Assert.Equal(pausedBefore, WorldData.IsPauseWorld);
		UnityEngine.Object.Destroy(target.gameObject);
	}
}

public class AlertTarget : MonoBehaviour
{
	public int Count;
	void Received() { Count++; }
}

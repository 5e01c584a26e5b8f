/*
 * Drives account changes through the account setting panel and through raw requests, then checks
 * the result in three places: the client's WorldData, the encrypted account file it saves, and the
 * server's per-account folders. The constructor runs before every test and leaves a logged-in
 * guest with a MaintenanceRoot UI root. So each test starts from a fresh guest session, and
 * Dispose destroys that root and steps the engine once so the destruction takes effect before the
 * next test. The tests share static state through WorldData and GameFixture, which is why they are
 * grouped in the "Game" collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Accounts (J03) against the server's stand-in: a guest names its account from the settings, a new account is created,
// and logging out ends the session.
[Collection("Game")]
public class AccountTests : IDisposable
{
	readonly MaintenanceRoot root;

	public AccountTests()
	{
		GameFixture.Player();
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
		GameFixture.LoginGuest();
	}

	public void Dispose()
	{
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	/// <summary>
	/// Takes "u" plus the first ten hex digits of a new GUID, e.g. "u3f2a9c01be", so names differ
	/// from run to run.
	/// </summary>
	static string newName() { return "u" + Guid.NewGuid().ToString("N").Substring(0, 10); }

	// the last alert's text without NGUI colour codes and line breaks
	string alert()
	{
		// Removes six-hex-digit tags and "[-]" closing tags, then turns line breaks into spaces:
		// "[ff0000]Name[-] taken\n" becomes "Name taken ".
		return Regex.Replace(root.FindPanels<AlertPanel>().Last().MessageLabel.text, @"\[[0-9a-fA-F]{6}\]|\[-\]", "").Replace("\n", " ");
	}

	AccountSettingPanel rename(string name, string pass, string confirm)
	{
		var panel = root.AddAccountSettingPanel().GetComponent<AccountSettingPanel>();
		panel.NameInputField.value = name;
		panel.NewPasswordInputField.value = pass;
		panel.NewPasswordInputConfirmField.value = confirm;
		// Counting alerts before the click lets the wait end only when a new alert appears. That
		// works for a refusal made on the device and for a server reply alike; if none appears,
		// Until gives false and the assert fails.
		int alerts = root.FindPanels<AlertPanel>().Count;
		panel.DecisionButtonClick();
		Assert.True(GameFixture.Until(() => root.FindPanels<AlertPanel>().Count > alerts));
		return panel;
	}

	[Fact]
	public void GuestNamesItsAccountAndLogsInWithIt()
	{
		Assert.True(WorldData.IsGuestAccount);
		string name = newName();
		rename(name, "pass123", "pass123");
		Assert.Equal(name, WorldData.MyAccountName);
		Assert.False(WorldData.IsGuestAccount);
		// Reading the encrypted account file shows the new name was saved, not only held in
		// memory.
		var saved = (AccountData)GameSystem.Instance.FileManager.ReadCryptoObj(WorldData.FileNameAccount);
		Assert.Equal(name, saved.MakeParam["user_name"]);
		Assert.False(GameFixture.Send(new LoginRequest(name, "pass123", null, null)).IsError);
	}

	[Fact]
	public void RenameIsRefusedForATakenNameOrAMismatchedPassword()
	{
		string guest = WorldData.MyAccountName;
		rename(guest + "x", "pass123", "pass124");	// refused on the device: no request
		Assert.Equal(SystemText.AccountInputNewPasswordMismatch.GetText(), alert());

		string taken = newName();
		// Creating an account switches the session to it (see the next test), so the guest has to
		// log in again before renaming.
		Assert.False(GameFixture.Send(new CreateRequest(taken, "pass123", null, null)).IsError);
		GameFixture.LoginGuest();
		guest = WorldData.MyAccountName;
		rename(taken, "pass999", "pass999");
		Assert.Equal(SystemText.AccountInputNameOverlap.GetText(), alert());
		Assert.Equal(guest, WorldData.MyAccountName);
		// The refused rename must not have set a password: logging in to the taken name with
		// pass999 fails.
		Assert.True(GameFixture.Send(new LoginRequest(taken, "pass999", null, null)).IsError);
	}

	[Fact]
	public void CreatedAccountIsKeptAndItsNameCannotBeCreatedTwice()
	{
		string name = newName();
		Assert.False(GameFixture.Send(new CreateRequest(name, "pw1", null, null)).IsError);
		Assert.Equal(name, WorldData.MyAccountName);
		// Every server account folder holds an account.json, and one of them must contain the new
		// name in quotes.
		Assert.Contains(Directory.GetDirectories(GameFixture.ServerFolder), d => File.ReadAllText(Path.Combine(d, "account.json")).Contains("\"" + name + "\""));
		Assert.True(GameFixture.Send(new CreateRequest(name, "pw2", null, null)).IsError);
	}

	[Fact]
	public void LogoutEndsTheSession()
	{
		Assert.False(GameFixture.Send(new UserMailRequest()).IsError);
		Assert.False(GameFixture.Send(new LogoutRequest()).IsError);
		// The same request that succeeded before logout now fails, so the session no longer works.
		Assert.True(GameFixture.Send(new UserMailRequest()).IsError);
	}
}

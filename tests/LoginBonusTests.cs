using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The login bonus (J30): the panel checks the month's sheet on the server (gift.php MonthlyCheck), the server answers the row of
// the next day and the client claims it (MonthlyGet, sent only for a Monthly or Premium answer); the prize goes to the mailbox,
// once a day. The sheet is a master_loginbonus table this server runs (put in its data folder), loaded by the client as well.
[Collection("Game")]
public class LoginBonusTests : IDisposable
{
	readonly MaintenanceRoot root;
	readonly string sheet = Path.Combine(GameFixture.ServerFolder, "master_loginbonus.json");

	public LoginBonusTests()
	{
		GameFixture.Player();
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
		GameFixture.LoginGuest();	// a new account: nothing claimed, an empty mailbox
		User.Mail = null;
		PremiumData.CleanCache();
		WorldData.ResetDateGiftCheck();
		File.WriteAllText(sheet, "{"
			+ "\"1\":{\"id\":\"9911\",\"day\":\"1\",\"type\":\"Monthly\",\"kind\":\"Item\",\"what\":\"1\",\"count\":\"3\",\"msg\":\"Welcome\",\"beg_date\":\"2001-01-01 00:00:00\",\"end_date\":\"2099-01-01 00:00:00\"},"
			+ "\"2\":{\"id\":\"9912\",\"day\":\"2\",\"type\":\"Monthly\",\"kind\":\"Item\",\"what\":\"9302\",\"count\":\"1\",\"msg\":\"Again\",\"beg_date\":\"2001-01-01 00:00:00\",\"end_date\":\"2099-01-01 00:00:00\"},"
			+ "\"3\":{\"id\":\"9913\",\"day\":\"1\",\"type\":\"Monthly\",\"kind\":\"Item\",\"what\":\"9303\",\"count\":\"1\",\"beg_date\":\"2001-01-01 00:00:00\",\"end_date\":\"2002-01-01 00:00:00\"}}");
		Assert.False(GameFixture.Send(new MasterRequest(Master.Type.Loginbonus)).IsError);
		Assert.Equal(3, Master.Loginbonus.Count(r => r.Id >= 9911 && r.Id <= 9913));	// (the third of an ended sheet)
	}

	public void Dispose()
	{
		File.Delete(sheet);	// no bonus for the other tests' area entries
		foreach (AbstractPanel open in root.FindPanels<AbstractPanel>()) open.Close();
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	static void idle() { GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication); }

	/// <summary>The panel as the area opens it on entering (AbstractController.checkLoginBonus), until its checks are answered.</summary>
	LoginBonusPanel open()
	{
		var panel = root.AddLoginBonusPanel(false, null).GetComponent<LoginBonusPanel>();
		GameFixture.Until(() => panel == null || panel.MonthlyPanel.gameObject.activeSelf);
		idle();
		return panel;
	}

	static MailData[] mail()
	{
		Assert.False(GameFixture.Send(new UserMailRequest()).IsError);
		return User.Mail.ToArray();
	}

	[Fact]
	public void FirstLoginOfTheDayStampsDayOneAndMailsItsPrize()
	{
		LoginBonusPanel panel = open();
		LoginBonusStampPanel stamp = panel.MonthlyPanel;
		Assert.True(stamp.gameObject.activeSelf);
		Assert.Equal(9911u, stamp.CurrentBonus.Id);
		Assert.Equal(9912u, stamp.nextBonus.Id);
		MailData prize = mail().Single();
		Assert.Equal(1u, prize.ItemId);
		Assert.Equal(3, prize.Item.Count);

		// the player's taps through the stamp (the prize animation's end event moves it on), then the other sheets: none today
		stamp.ScreenButtonClick();
		stamp.ScreenButtonClick();
		Engine.Step(1.1f);
		stamp.ScreenButtonClick();
		Assert.True(GameFixture.Until(() => root.FindPanels<LoginBonusPanel>().Count == 0));
	}

	[Fact]
	public void ADaysBonusIsGrantedOnceAndTheNextDayBringsTheNextRow()
	{
		open();
		root.FindPanels<LoginBonusPanel>().Single().Close();
		WorldData.ResetDateGiftCheck();	// the client asks again (a new login the same day)
		LoginBonusPanel again = open();
		Assert.True(again == null || !again.MonthlyPanel.gameObject.activeSelf);	// no bonus today: the panel moves on
		GameFixture.Send(new BonusRequest(BonusRequest.GiftMode.MonthlyGet, null, null));	// a claim sent again
		Assert.Single(mail());

		// the next day (the server's record of the last claim a day back)
		string claims = Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), "login_bonus.json");
		File.WriteAllText(claims, File.ReadAllText(claims).Replace(DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")));
		WorldData.ResetDateGiftCheck();
		foreach (LoginBonusPanel left in root.FindPanels<LoginBonusPanel>()) left.Close();
		Assert.Equal(9912u, open().MonthlyPanel.CurrentBonus.Id);
		Assert.Equal(new[] { 1u, 9302u }, mail().Select(m => m.ItemId).OrderBy(i => i).ToArray());
	}

	[Fact]
	public void NoRunningSheetMeansNoBonusAndNothingIsClaimed()
	{
		File.Delete(sheet);
		LoginBonusPanel panel = open();
		Assert.True(panel == null || !panel.MonthlyPanel.gameObject.activeSelf);
		Assert.Empty(mail());
		Assert.False(File.Exists(Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), "login_bonus.json")));
	}
}

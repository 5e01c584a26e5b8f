using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The login bonus (J30): the panel checks the month's sheet on the server (gift.php MonthlyCheck), the server answers the row of
// the next day and the client claims it (MonthlyGet, sent only for a Monthly or Premium answer); the prize goes to the mailbox,
// once a day. The sheets are the server's shipped master_loginbonus rows, loaded by the client as well.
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
		Assert.False(GameFixture.Send(new MasterRequest(Master.Type.Loginbonus)).IsError);
		Assert.Equal(3, Master.Loginbonus.Count(r => r.Type == MasterLoginbonus.TypeLogin.Monthly));	// the shipped month's sheet
	}

	public void Dispose()
	{
		File.Delete(sheet);	// the shipped sheets again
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
		Assert.Equal(1u, stamp.CurrentBonus.Id);
		Assert.Equal(2u, stamp.nextBonus.Id);
		MailData prize = mail().Single();
		Assert.Equal(1u, prize.ItemId);
		Assert.Equal(3, prize.Item.Count);

		// the player's taps through the stamp (the prize animation's end event moves it on), then the short campaign's sheet
		foreach (LoginBonusStampPanel sheet in new[] { stamp, panel.ShortPanel })
		{
			Assert.True(GameFixture.Until(() => sheet.gameObject.activeSelf));
			sheet.ScreenButtonClick();
			sheet.ScreenButtonClick();
			Engine.Step(1.1f);
			sheet.ScreenButtonClick();
		}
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
		Assert.Equal(new[] { 1u, 1300u }, mail().Select(m => m.ItemId).OrderBy(i => i).ToArray());	// the month's and the short campaign's first days

		// the next day (the server's record of the last claim a day back)
		string claims = Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), "login_bonus.json");
		File.WriteAllText(claims, File.ReadAllText(claims).Replace(DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")));
		WorldData.ResetDateGiftCheck();
		foreach (LoginBonusPanel left in root.FindPanels<LoginBonusPanel>()) left.Close();
		Assert.Equal(2u, open().MonthlyPanel.CurrentBonus.Id);
		Assert.Equal(new[] { 1u, 3900u }, mail().Where(m => m.ItemId != 1300).Select(m => m.ItemId).OrderBy(i => i).ToArray());
	}

	[Fact]
	public void NoRunningSheetMeansNoBonusAndNothingIsClaimed()
	{
		File.WriteAllText(sheet, "{}");	// this server runs no sheet
		LoginBonusPanel panel = open();
		Assert.True(panel == null || !panel.MonthlyPanel.gameObject.activeSelf);
		Assert.Empty(mail());
		Assert.False(File.Exists(Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), "login_bonus.json")));
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniJSON;
using UnityEngine;
using Xunit;

// What the server's stand-in answers the client's requests, through the client's own requests: the login's gem balance,
// nickname and service state (J27/J28, J39, J33), mail between two accounts and their alliance (J32), the arena (J17),
// caravans (J31) and tables of the server's data folder at the title's check (J02).
[Collection("Game")]
public class ServerAnswerTests : IDisposable
{
	readonly MaintenanceRoot root;
	readonly List<string> serverFiles = new List<string>();

	public ServerAnswerTests()
	{
		GameFixture.Player();
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
		GameFixture.LoginGuest();
		User.Mail = null;
	}

	public void Dispose()
	{
		foreach (string file in serverFiles) File.Delete(file);
		foreach (AbstractPanel open in root.FindPanels<AbstractPanel>()) open.Close();
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	static void idle() { GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication); }

	/// <summary>The title's login of the account kept on the device.</summary>
	static void login(Dictionary<string, string> account)
	{
		Assert.False(GameFixture.Send(new LoginRequest(new Dictionary<string, string>(account), null, null)).IsError);
		idle();
		User.Mail = null;
	}

	/// <summary>A table or setting this server runs, put in its data folder (removed after the test).</summary>
	void serverTable(string name, string json)
	{
		string path = Path.Combine(GameFixture.ServerFolder, name + ".json");
		File.WriteAllText(path, json);
		serverFiles.Add(path);
	}

	static MailData[] mailList()
	{
		if (User.Mail == null) User.LoadMail();
		Assert.False(GameFixture.Send(new UserMailRequest()).IsError);
		return User.Mail.ToArray();
	}

	[Fact]
	public void LoginAnswersTheKeptGemsNicknameAndServiceState()
	{
		var me = WorldData.LoadLocalAccount();
		Assert.True(ValbenixGem.SetGift(7));	// reported to gem.php
		bool renamed = false;
		RankingData.NicknameRequest("Kit", () => renamed = true, null);
		Assert.True(GameFixture.Until(() => renamed));
		idle();

		WorldData.IsPending = true;
		ValbenixGem.ResetGemCache();
		WorldData.MyNickname = null;
		login(me);
		Assert.Equal(7, ValbenixGem.GetGemCount());
		Assert.Equal("Kit", WorldData.MyNickname);
		Assert.False(WorldData.IsPending);
		root.AddInfoMenuPanel().GetComponent<InfoMenuPanel>().SerialCodeInputButtonClick();
		Assert.Single(root.FindPanels<SerialCodeInputPanel>());

		serverTable("service", "{\"service\":\"Pending\"}");	// a server not yet released
		login(me);
		Assert.True(WorldData.IsPending);
	}

	[Fact]
	public void AllianceLetsMailReachTheOtherAccountWhoseGiftIsTakenOnce()
	{
		var b = WorldData.LoadLocalAccount();
		uint bId = WorldData.MyAccountNumber;
		GameFixture.LoginGuest();
		var a = WorldData.LoadLocalAccount();
		var asker = new AllianceManager();
		Assert.False(GameFixture.Send(new UserAllianceRequest(asker, new AllianceData(bId, 0, AllianceData.IndexLevel.Allow, null), UserAllianceRequest.Command.Allow)).IsError);

		login(b);	// b answers
		var answer = new AllianceManager();
		GameFixture.Send(new UserAllianceRequest(answer));
		AllianceData asked = answer.AllianceList.Single();
		Assert.Equal(a["user_name"], asked.YouName);
		Assert.NotEqual(AllianceData.IndexLevel.Allow, asked.Level);
		Assert.False(GameFixture.Send(new UserAllianceRequest(answer, asked, UserAllianceRequest.Command.Allow)).IsError);

		login(a);
		GameFixture.Send(new UserAllianceRequest(asker));
		AllianceData ally = asker.AllianceList.Single();
		Assert.Equal(AllianceData.IndexLevel.Allow, ally.Level);
		Assert.Equal(b["user_name"], ally.YouName);
		Assert.False(GameFixture.Send(new UserMailRequest(ally.YouName, "Hello", "A gift", 1, 1, ArticleType.Item)).IsError);
		Assert.False(GameFixture.Send(new UserMailRequest(ally.YouName, "Again", "Only words", 0, 0, ArticleType.Item)).IsError);
		Assert.True(GameFixture.Send(new UserMailRequest("nobody", "Lost", "To no one", 0, 0, ArticleType.Item)).IsError);
		Assert.Empty(mailList());	// nothing went to the sender

		login(b);
		MailData[] box = mailList();
		Assert.Equal(2, box.Length);
		MailData gift = box.Single(m => m.IsGift), words = box.Single(m => !m.IsGift);
		Assert.Equal(a["user_name"], gift.Sender);
		Assert.Equal("Hello", gift.Subject);
		Assert.Equal(1u, gift.Item.Id);
		User.SetReadedMail(gift.MessageId);	// taken (MailPanel.ViewMail): Read
		User.DeleteMail(words.MessageId);	// MailPanel's delete: Delete
		idle();

		User.Mail = null;	// the next open
		Assert.Empty(mailList());
		string server = File.ReadAllText(Path.Combine(GameFixture.ServerFolder, bId.ToString(), "user_mailbox.json"));
		Assert.Contains("read_date", server);
		Assert.DoesNotContain("Only words", server);
	}

	[Fact]
	public void ArenaRunsEntryPayWinNextAndLoseAgainstAnotherAccountsPlayer()
	{
		serverTable("clock", "{\"now\":\"2030-02-01 12:00:00\"}");	// the server's present in the weeks of the shipped arena (event 2)
		const uint arena = 2;
		bool answered = false;
		UserArenaData.CallbackSuccess ok = () => answered = true;
		Func<bool> done = () => { bool was = GameFixture.Until(() => answered); answered = false; return was; };
		var other = new UserArenaData(arena, ok);
		Assert.True(done());
		Assert.Equal(UserArenaData.StatusArena.Unknown, other.Status);	// not entered: the portal
		other.StartEntry(arena, new UserArenaData.UserArenaPlayer(WorldData.PlayerData), ok);
		Assert.True(done());
		uint otherId = WorldData.MyAccountNumber;

		GameFixture.LoginGuest();
		UserArenaData.AddTicket(2);
		idle();
		var run = new UserArenaData(arena, ok);
		Assert.True(done());
		Assert.Equal(2, UserArenaData.CountTickets);
		run.StartEntry(arena, new UserArenaData.UserArenaPlayer(WorldData.PlayerData), ok);
		Assert.True(done());
		Assert.Equal(UserArenaData.StatusArena.Entry, run.Status);
		Assert.Equal(otherId, run.EnemyId());
		run.StartPay(arena, 1, ok, null, 0, 0);
		Assert.True(done());
		Assert.Equal(UserArenaData.StatusArena.Start, run.Status);
		Assert.Equal(1, UserArenaData.CountTickets);
		run.StartWin(arena, ok);
		Assert.True(done());
		Assert.Equal(UserArenaData.StatusArena.Next, run.Status);
		Assert.Equal(run.EnemyPower() + run.WinBonus(1), run.CurrentScore);	// the opponent's power and the first win's bonus
		Assert.NotEqual(0, run.WinBonus(1));
		run.StartNext(arena, ok);
		Assert.True(done());
		run.StartPay(arena, 1, ok, null, 0, 0);
		Assert.True(done());
		run.StartLose(arena, ok);
		Assert.True(done());
		Assert.Equal(UserArenaData.StatusArena.Lose, run.Status);
		Assert.Equal(1, run.CountBattles);	// the wins in a row
		Assert.Equal(0, UserArenaData.CountTickets);

		run = new UserArenaData(arena, ok);	// the run is over: entered again from the portal
		Assert.True(done());
		Assert.Equal(UserArenaData.StatusArena.Unknown, run.Status);
		File.Delete(serverFiles.Single());
		GameFixture.LoginGuest();	// the machine's clock again, for the client too
	}

	[Fact]
	public void CaravanSentComesBackWithItsReward()
	{
		GameFixture.Masters();
		HumanData pc = SocietyTests.FreshWorld();
		int gold = pc.Money;
		// the list as the shop opens it (the cave sorted first, then the river), an offer picked and confirmed
		Func<OfflineActionAndMissionListPanel> list = () => root.FindPanels<OfflineActionAndMissionListPanel>().SingleOrDefault();
		Action<int> order = n =>
		{
			Assert.True(GameFixture.Until(() => list()?.IsEnableButtons == true));
			list().GetComponentInChildren<OfflineList>().OfflineSelect(n);
			root.FindPanels<OfflineActionConfirmPanel>().Single().DecisionButtonClick();
			idle();
		};
		root.OpenOfflineActionList(false);
		order(1);	// the river: sent, saved, the list opened again
		order(0);	// the cave: one caravan at a time
		Assert.Equal(gold - 100, pc.Money);	// the river paid, the cave not
		root.FindPanels<AlertPanel>().Single().SendMessage("Button1Click");	// its OK
		Assert.Null(list());	// the list closed

		var bonus = new LoginbonusData();
		bonus.OfflineCheckRequest();
		idle();
		Assert.False(bonus.IsFinishedOfflineAction);
		Assert.True(OfflineData.IsOfflineActive);
		Assert.InRange(bonus.LeftOfflineMinute, 58, 60);

		string kept = Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), "caravan.json");
		File.WriteAllText(kept, File.ReadAllText(kept).Replace("\"end\": \"20", "\"end\": \"19"));	// its hour has passed
		bonus.OfflineCheckRequest();
		idle();
		Assert.True(bonus.IsFinishedOfflineAction);
		Assert.Equal(318u, bonus.OfflineGift.ItemId);
		Assert.False(OfflineData.IsOfflineActive);
		MailData reward = mailList().Single();
		Assert.Equal(3, reward.Item.Count);
		bonus.OfflineCheckRequest();	// back once: nothing more
		idle();
		Assert.True(bonus.IsWarningOffline);
		root.OpenOfflineActionList(false);
		order(1);	// opened again, the list takes an order
		Assert.Equal(gold - 200, pc.Money);
		Assert.True(GameFixture.Until(() => list()?.IsEnableButtons == true));	// saved, the list opened again
	}

	[Fact]
	public void TableChangedInTheServersDataFolderIsLoadedAgainAtTheCheck()
	{
		PlayerPrefs.SetString("update_version", WorldData.AppVersion);
		Assert.False(GameFixture.Send(new MasterRequest(Master.Type.Item)).IsError);
		var table = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Master", "master_item.json")));
		var wood = (Dictionary<string, object>)table["1"];
		wood["name"] = "Oak";
		wood["date"] = "2019-01-01 00:00:00";
		serverTable("master_item", Json.Serialize(table));
		try
		{
			var check = GameFixture.Send(new MasterCheckRequest());
			Assert.True(check.IsMasterLoad(Master.Type.Item));
			GameFixture.Send(new MasterRequest(Master.Type.Item));
			Assert.Equal("Oak", Master.GetItemRecord(1).Name);
		}
		finally
		{
			File.Delete(serverFiles.Single());
			GameFixture.Send(new MasterRequest(Master.Type.Item));	// the shipped row again for the other tests
		}
	}
}

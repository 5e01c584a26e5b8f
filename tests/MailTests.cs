/*
 * Serial-code and mail tests. The constructor logs in a new guest account and writes serial.json
 * with one code worth three of item 1. Each test redeems through the info menu's input panel, then
 * reads the mailbox two ways: from the server with UserMailRequest, and back from pl_mbox with
 * User.LoadMail. The ally test logs two accounts in and out in turn. The last test rewrites the
 * server's mailbox file between two list requests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A serial code (J33) redeemed on the server's stand-in (serial.json of its data folder lists the codes) and its reward
// fetched with the mail list (J32), kept in pl_mbox.
[Collection("Game")]
public class MailTests : IDisposable
{
	readonly MaintenanceRoot root;
	/// <summary>
	/// Sixteen upper-case characters. The same letters in lower case are refused on the device
	/// before anything is sent.
	/// </summary>
	const string Code = "ABCDEFGHJKLMNPQR";

	public MailTests()
	{
		GameFixture.Player();
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
		GameFixture.LoginGuest();	// a new account: an empty mailbox
		User.Mail = null;
		// xUnit builds a new instance for each fact, so every test starts with this one code and
		// an empty mailbox.
		File.WriteAllText(Path.Combine(GameFixture.ServerFolder, "serial.json"), "{\"" + Code + "\":{\"item_id\":\"1\",\"item_count\":\"3\"}}");
	}

	public void Dispose()
	{
		// The step lets the deferred Destroy take effect before the next test builds its own root.
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	/// <summary>
	/// Opened the way a player opens it. Last() takes the newest panel. The wait for idle HTTP lets
	/// the panel show the server's answer before the caller checks its buttons.
	/// </summary>
	SerialCodeInputPanel redeem(string code)
	{
		root.AddInfoMenuPanel().GetComponent<InfoMenuPanel>().SerialCodeInputButtonClick();
		var panel = root.FindPanels<SerialCodeInputPanel>().Last();
		panel.InputField.value = code;
		panel.DecisionButtonClick();
		GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication);
		return panel;
	}

	[Fact]
	public void RedeemedCodeSendsItsRewardToTheMailbox()
	{
		SerialCodeInputPanel panel = redeem(Code);
		Assert.True(panel.FinishButton.gameObject.activeSelf);	// the success state
		Assert.False(panel.DecisionButton.gameObject.activeSelf);

		Assert.False(GameFixture.Send(new UserMailRequest()).IsError);
		MailData mail = User.Mail.Single();
		Assert.Equal(1u, mail.ItemId);
		Assert.Equal(3, mail.Item.Count);
		Assert.Equal(SystemText.Notice.GetText(), mail.Sender);
		User.LoadMail();	// what the next start reads from pl_mbox
		Assert.Equal(mail.MessageId, User.Mail.Single().MessageId);
	}

	[Fact]
	public void NoticeKeepsItsSenderWhenTheMailboxIsReadBack()
	{
		redeem(Code);
		Assert.False(GameFixture.Send(new UserMailRequest()).IsError);
		User.LoadMail();	// what the next start reads from pl_mbox
		Assert.Equal(SystemText.Notice.GetText(), User.Mail.Single().Sender);
	}

	[Fact]
	public void MailWithAnItemGoesToAnAllyAndTheItemLeavesTheBag()
	{
		// an ally: another account this one asks (alliance.php Allow) and that allows it
		var ally = WorldData.LoadLocalAccount();
		// Number and name are read now, because the next guest login makes a new account the
		// current one.
		uint allyId = WorldData.MyAccountNumber;
		string allyName = WorldData.MyAccountName;
		GameFixture.LoginGuest();
		var me = WorldData.LoadLocalAccount();
		var alliances = new AllianceManager();
		// The new account asks, the ally logs in, lists its alliances and allows the single
		// pending entry, and the new account logs back in.
		GameFixture.Send(new UserAllianceRequest(alliances, new AllianceData(allyId, 0u, AllianceData.IndexLevel.Allow, allyName), UserAllianceRequest.Command.Allow));
		GameFixture.Send(new LoginRequest(ally, null, null));
		GameFixture.Send(new UserAllianceRequest(alliances));
		GameFixture.Send(new UserAllianceRequest(alliances, alliances.AllianceList.Single(), UserAllianceRequest.Command.Allow));
		GameFixture.Send(new LoginRequest(me, null, null));
		GameFixture.Masters();
		HumanData pc = WorldData.PlayerData;
		MasterItem gift = Master.GetItemRecord(1);
		// Tops the bag up to exactly two of item 1, so that one is left after the attachment is
		// sent.
		pc.AddItem(gift.Id, 2 - pc.CountItem(gift.Id));

		root.AddMailPanel().GetComponent<MailPanel>().CreateButtonClick();
		MailInputPanel input = root.FindPanels<MailInputPanel>().Single();
		Assert.Equal("None", input.PopupListAttach.items[0]);
		Assert.True(GameFixture.Until(() => input.PopupListTo.items.Contains(allyName)));
		input.PopupListTo.value = allyName;
		input.PopupListAttach.value = gift.Name;
		input.transform.Find("SubjectInputField").GetComponent<UIInput>().value = "Hello";
		input.transform.Find("BodyInputField").GetComponent<UIInput>().value = "A gift.";
		input.PopupListTo.value = "サポート";	// the support entry the list still offers is a recipient
		input.SendButtonClick();
		AlertPanel sure = root.FindPanels<AlertPanel>().Last();
		Assert.DoesNotContain(SystemText.CannotSendError.GetText(), sure.MessageLabel.text.Replace("\n", " "));
		sure.Button1Click();	// No
		input.PopupListTo.value = allyName;
		// The step makes the pick outlast frame updates before the second send.
		Engine.Step(0.1f);	// frames on: the pick stays
		input.SendButtonClick();
		root.FindPanels<AlertPanel>().Last().Button2Click();	// Yes
		GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication);
		Assert.Equal(1, pc.CountItem(gift.Id));

		// Logging in as the ally and clearing User.Mail means the list that follows is the ally's
		// alone.
		GameFixture.Send(new LoginRequest(ally, null, null));
		User.Mail = null;
		Assert.False(GameFixture.Send(new UserMailRequest()).IsError);
		MailData mail = User.Mail.Single();
		Assert.Equal(gift.Id, mail.ItemId);
		Assert.Equal(1, mail.Item.Count);
	}

	[Fact]
	public void CodeIsCheckedOnTheDeviceAndUnknownCodesAreRefused()
	{
		var panel = root.AddSerialCodeInputPanel().GetComponent<SerialCodeInputPanel>();
		panel.InputField.value = "abcdefghjklmnpqr";	// lower case: refused on the device, nothing sent
		panel.DecisionButtonClick();
		Assert.False(GameFixture.System.HttpManager.IsCommunication);
		panel = redeem("QRSTWXY345678934");	// well formed, unknown to the server
		Assert.False(panel.FinishButton.gameObject.activeSelf);
		Assert.True(panel.DecisionButton.gameObject.activeSelf);
		Assert.False(GameFixture.Send(new UserMailRequest()).IsError);
		Assert.Empty(User.Mail);
	}

	[Fact]
	public void UnreadMailTheServerNoLongerListsIsDropped()
	{
		redeem(Code);
		GameFixture.Send(new UserMailRequest());
		uint first = User.Mail.Single().MessageId;
		string box = Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), "user_mailbox.json");
		// For example, if first is 5, the file now lists 6. The next request reports 5 as
		// mail_top, and the client keeps only message 6.
		File.WriteAllText(box, File.ReadAllText(box).Replace("\"message_id\": \"" + first + "\"", "\"message_id\": \"" + (first + 1) + "\""));	// expired and a new one sent

		var list = GameFixture.Send(new UserMailRequest());
		Assert.Equal(first.ToString(), list.Param["mail_top"]);
		Assert.Equal(first + 1, User.Mail.Single().MessageId);
	}
}

using System.Linq;
using UnityEngine;
using Xunit;

// Screens on blank prefabs (J09 talk, J10 events, J13/J14 receptions, J15/J16 battles by turns, J17 arena, J25 house).
[Collection("Game")]
public class ScreenTests
{
	static T panel<T>() where T : Component { return LifeTests.panel<T>(); }

	/// <summary>The player in the port, walking.</summary>
	static HumanData port()
	{
		GameFixture.EnterPort();
		if (DailyTests.reportOpen()) DailyTests.readMorningReport();
		// what other test classes left open, closed as the player closes them
		foreach (AbstractPanel open in Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<AbstractPanel>()).Where(p => p != null && !(p is AreaMainPanel) && !(p is MicroAlertPanel)).ToList())
			open.Close();
		Assert.True(GameFixture.Until(() => LifeTests.inArea(AreaName.area_port1) && AreaController.Instance.CurrentState == AreaController.State.Walking), "state " + (AreaController.Instance == null ? "" : AreaController.Instance.CurrentState.ToString()));
		return WorldData.PlayerData;
	}

	[Fact]
	public void TalkToAVillagerOffersChoicesAndAChoiceMakesFriends()
	{
		HumanData pc = port();
		HumanData bob = SocietyTests.Villager("Bob", ProfileData.SexCode.Male);
		bob.ChangeCurrentArea(AreaName.area_port1, false);
		AreaController.Instance.AddCharacter(bob);	// a villager walking in is drawn
		Assert.True(GameFixture.Until(() => bob.IsView), "view " + bob.NowArea + " " + pc.NowArea);
		int before = pc.ImpressionYou(bob);
		((AreaRoot)AbstractRoot.Find()).AddTalkPanel(pc, bob);
		TalkPanel talk = panel<TalkPanel>();
		Assert.NotNull(talk);
		// the player's one opening line is chosen at once (a single choice is not offered), shown as the first line
		Assert.Equal("Nice weather\ntoday.", Assert.Single(talk.GetComponentsInChildren<TalkListCell>()).MessageLabel.text);	// wrapped to the label
		Assert.True(pc.ImpressionYou(bob) > before);
		// a tap on the talk goes on to his answer (acquaintance -> friends), the last line ends it
		talk.ListBackGroundClick();
		Assert.Equal(FriendRank.Friends, bob.FindFriendRank(pc.ManId));
		Assert.Equal(2, talk.GetComponentsInChildren<TalkListCell>().Length);
		talk.ListBackGroundClick();
		Assert.True(GameFixture.Until(() => panel<TalkPanel>() == null));
	}
}

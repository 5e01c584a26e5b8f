using System.IO;
using System.Linq;
using Xunit;

// Progress the player sees: achievements (J35), the player's log (J36) and tutorials (J37). Entries come from
// Resources/Text/AchievementData_en (target condition + count) and TutorialData (keyed by TutorialData.ID number).
[Collection("Game")]
public class ProgressTests
{
	/// <summary>A fresh world on its first day (counts and hints are not kept before the start).</summary>
	static HumanData startedWorld()
	{
		HumanData pc = SocietyTests.FreshWorld();
		WorldData.SaveData.Today = new GameDate(192, 2);
		Assert.False(WorldData.SaveData.Today.IsBeforeStart);
		return pc;
	}

	/// <summary>The villager becomes the player's friend by the talk effect 19 (acquaintance -> friends).</summary>
	static void makeFriend(HumanData pc, string name)
	{
		HumanData man = SocietyTests.Villager(name, ProfileData.SexCode.Male);
		man.AddImpression(pc, 1);
		TalkEffect.Execute(19, man, pc, 0);
		Assert.Equal(FriendRank.Friends, man.FindFriendRank(pc.ManId));
	}

	[Fact]
	public void AchievementCompletesWhenItsCountIsReachedAndWaitsToBeShown()
	{
		HumanData pc = startedWorld();
		Assert.False(WorldData.Achievement.IsCompleted(AchievementData.Kind.Friend));
		makeFriend(pc, "Bob");
		Assert.Equal(1, WorldData.Achievement.CurrentCount(AchievementData.Condition.Friend));
		Assert.True(WorldData.Achievement.IsCompleted(AchievementData.Kind.Friend));
		Assert.False(WorldData.Achievement.IsCompleted(AchievementData.Kind.Friend100));	// needs 100
		Assert.False(WorldData.Achievement.SetComplete(AchievementData.Kind.Friend100));
		Assert.Contains(AchievementData.Kind.Friend, WorldData.Achievement.WaitViewList);	// AchievementGetPanel's queue
		Assert.Equal("You made your first friend!", WorldData.Achievement.GetFinishMessage(AchievementData.Kind.Friend));
		Assert.False(WorldData.Achievement.SetComplete(AchievementData.Kind.Friend));	// once only
	}

	// Opening the guide list completes the first-guide achievement, queued for its notice with its texts; the first tutorial
	// step opens its guide.
	[Fact]
	public void FirstGuideAchievementAndTheFirstTutorialsGuideHaveTheirTexts()
	{
		HumanData pc = startedWorld();
		GameFixture.Masters();
		var root = new UnityEngine.GameObject("UI Root").AddComponent<MaintenanceRoot>();
		UnityEngine.Engine.Step(0.1f);
		try
		{
			root.AddGuideListPanel();
			Assert.Contains(AchievementData.Kind.FirstGuide, WorldData.Achievement.WaitViewList);
			Assert.Equal("Reader of Guides", WorldData.Achievement.GetTitle(AchievementData.Kind.FirstGuide));
			Assert.Equal("You opened the guides!", WorldData.Achievement.GetFinishMessage(AchievementData.Kind.FirstGuide));

			WorldData.TutorialInfo.EnterArea(pc);	// the port's first step
			Assert.Contains(root.FindPanels<GuidePanel>().Single().GetComponentsInChildren<UILabel>(true), l => l.text.Replace("\n", " ").StartsWith("Welcome to the kingdom!"));
		}
		finally
		{
			foreach (AbstractPanel open in root.FindPanels<AbstractPanel>()) open.Close();
			UnityEngine.Object.Destroy(root.gameObject);
			UnityEngine.Engine.Step(0.1f);
		}
	}

	[Fact]
	public void PlayersLogRecordsTheJobAndTheMarriage()
	{
		HumanData pc = startedWorld();
		pc.ChangeToFarmer(CompanyFarmer.CountArank);
		var entry = WorldData.SaveData.PlayersLog.ListPlayersLog[WorldData.SaveData.PlayersLog.ListPlayersLog.Count - 1];
		Assert.Contains(PlayersLogData.LogType.JobFarmer, entry.ListLog);
		Assert.Equal(WorldData.SaveData.Today.ValueDay, entry.When(PlayersLogData.LogType.JobFarmer).ValueDay);
	}

	[Fact]
	public void TutorialStepsFireOnceByTheirRulesAndAreSaved()
	{
		HumanData pc = startedWorld();
		TutorialData tutorial = WorldData.TutorialInfo;
		// entering an area runs the steps tied to areas: only the one of the player's area fires
		tutorial.EnterArea(pc);
		Assert.True(tutorial.IsFinished(TutorialData.ID.GameStart));
		Assert.False(tutorial.IsFinished(TutorialData.ID.EnterBar));
		// a "single" step is only shown when asked for by itself, and once
		Assert.False(tutorial.Panel(pc, TutorialData.ID.LimitFriend40, null, false));
		Assert.True(tutorial.Panel(pc, TutorialData.ID.LimitFriend40));
		Assert.False(tutorial.Panel(pc, TutorialData.ID.LimitFriend40));
		// a step with a target count waits for it (one friend)
		Assert.False(tutorial.Panel(pc, TutorialData.ID.StepsView));
		makeFriend(pc, "Bob");
		Assert.True(tutorial.Panel(pc, TutorialData.ID.StepsView));

		// the finished steps go into the save and come back
		string name = "tutorial_test";
		Assert.True(SaveManager.CreateOpen(name));
		tutorial.SaveToStream();
		Assert.True(SaveManager.CloseSave());
		GameFixture.System.FileManager.FinalyzeSaveTemp(false);
		Assert.True(SaveManager.LoadOpen(name, true));
		TutorialData loaded = TutorialData.LoadFromStream();
		SaveManager.Dispose();
		Assert.True(loaded.IsFinished(TutorialData.ID.GameStart));
		Assert.True(loaded.IsFinished(TutorialData.ID.StepsView));
		Assert.False(loaded.IsFinished(TutorialData.ID.EnterBar));
	}
}

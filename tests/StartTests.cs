using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The start: the host example boots the game on the engine stand-in against the server's stand-in (issue 7, job J01).
[Collection("Game")]
public class StartTests
{
	static string start(string dataFolder, int port, string input)
	{
		var info = new ProcessStartInfo("mono", "Example.exe \"" + dataFolder + "\" " + port)
		{
			WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
			UseShellExecute = false,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		info.EnvironmentVariables.Remove("GAME_SERVER_URL");
		using (Process p = Process.Start(info))
		{
			var error = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(input);
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(120000));
			return output + error.Result;
		}
	}

	// The first start makes a character and quits before the new game's first save (the login bonus still open): the prebuilt
	// world copied holds no player, so the second start offers character creation again, on the same account.
	[Fact]
	public void TitleTapLogsInAsGuestAndOffersCharacterCreationOnTheSameAccountTwice()
	{
		string data = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
		string first = start(data, GameFixture.ServerPort + 1, "tap ScreenButtonClick\ntap DecisionButtonClick\nwait 12\ntap AutoMaleButtonClick\n"
			+ "type NameInputField Alan\ntype FamilyInputField Brook\ntap NextButtonClick\ntap NextButtonClick\nwait 10\nquit\n");
		Assert.Contains("-- scene Title", first);
		Assert.Contains("-- scene CharacterCreate", first);
		Assert.Contains("-- scene area_port1", first);
		string[] accounts = Directory.GetDirectories(Path.Combine(data, "server"));
		Assert.Single(accounts);

		string second = start(data, GameFixture.ServerPort + 2, "tap ScreenButtonClick\nwait 12\nquit\n");
		Assert.Contains("-- scene CharacterCreate", second);
		Assert.Equal(accounts, Directory.GetDirectories(Path.Combine(data, "server")));
		Directory.Delete(data, true);
	}
}

using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The save format (J38): encrypted objects (sys_config, c_* caches) and the world files sent to save2.php and taken back
// from recov2.php with their checker.
[Collection("Game")]
public class SaveTests
{
	[Fact]
	public void CryptoObjectComesBackAndIsSealedOnDisk()
	{
		string root = Engine.DataRoot;
		Engine.DataRoot = Path.Combine(Path.GetTempPath(), "savetests-" + Path.GetRandomFileName());
		FileSystem fs = new GameObject("FileSystem").AddComponent<FileSystem>();
		Assert.StartsWith(Engine.DataRoot, fs.FilePath);
		Engine.DataRoot = root;

		var config = new GameSystem.LocalSaveData { VolumeBGM = 0.25f, NamePlate = GameSystem.LocalSaveData.NameType.FamilyName };
		Assert.True(fs.WriteCryptoObj(GameSystem.LocalSaveData.Filename, config));
		var read = (GameSystem.LocalSaveData)fs.ReadCryptoObj(GameSystem.LocalSaveData.Filename);
		Assert.Equal(0.25f, read.VolumeBGM);
		Assert.Equal(GameSystem.LocalSaveData.NameType.FamilyName, read.NamePlate);
		// the file is not a readable BinaryFormatter stream: the type name does not show
		Assert.DoesNotContain("LocalSaveData", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(fs.FilePath + GameSystem.LocalSaveData.Filename)));
		Assert.Null(fs.ReadCryptoObj("c_missing", true));
		Object.DestroyImmediate(fs.gameObject);
	}

	// A world file as corSaveProc leaves it for the server: written zipped through SaveManager into tmp_, moved into the
	// save folder, then ConvertServerData with the checker of this server save.
	static Dictionary<string, object> serverSave(FileSystem fs, string name, int value)
	{
		SaveManager.IsServerSave = true;
		Assert.True(SaveManager.CreateOpen(name));
		SaveManager.Write(value);
		Assert.True(SaveManager.CloseSave());
		SaveManager.IsServerSave = false;
		fs.FinalyzeSaveTemp(false);
		return (Dictionary<string, object>)MiniJSON.Json.Deserialize(fs.ConvertServerData(name));
	}

	static int load(string name)
	{
		Assert.True(SaveManager.LoadOpen(name, true));
		int value = SaveManager.ReadInt();
		SaveManager.Dispose();
		return value;
	}

	[Fact]
	public void WorldFilesComeBackFromTheServerOnlyWithOneChecker()
	{
		FileSystem fs = GameFixture.System.FileManager;
		fs.CreateServerChecker();
		var server = serverSave(fs, "ws_info", 1234);
		foreach (var pair in serverSave(fs, "ws_companys", 5678))
			server[pair.Key] = pair.Value;

		Assert.True(fs.RecoverWorldFromServer(server));
		Assert.Equal(1234, load("ws_info"));
		Assert.Equal(5678, load("ws_companys"));

		// a file of another server save (other checker) among them: the recovery is refused
		fs.CreateServerChecker();
		foreach (var pair in serverSave(fs, "ws_companys", 9))
			server[pair.Key] = pair.Value;
		Assert.False(fs.RecoverWorldFromServer(server));
	}
}

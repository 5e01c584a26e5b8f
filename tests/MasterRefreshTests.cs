using System.IO;
using UnityEngine;
using Xunit;

// Refreshing master data (J02) against the server's stand-in: load.php rows into Master and its c_* cache; check.php decides
// which tables are loaded again.
[Collection("Game")]
public class MasterRefreshTests
{
	readonly FileSystem fs = GameFixture.System.FileManager;

	int cacheFiles() { return Directory.GetFiles(fs.FilePath, "c_*").Length; }

	[Fact]
	public void LoadedTableComesBackFromItsCache()
	{
		Assert.False(GameFixture.Send(new MasterRequest(Master.Type.Item)).IsError);
		Master.Initialize();	// memory dropped: what is left comes from the c_ file
		Assert.Equal("Wood", Master.GetItemRecord(1).Name);
		Assert.Equal("2018-12-17 00:00:00", Master.GetCashDate(Master.Type.Item));
	}

	[Fact]
	public void CheckReloadsOnlyOutdatedTablesUntilTheAppVersionChanges()
	{
		PlayerPrefs.SetString("update_version", WorldData.AppVersion);
		GameFixture.Send(new MasterRequest(Master.Type.Item));
		fs.DeleteFiles("c_master_skill");
		Master.Initialize();

		var check = GameFixture.Send(new MasterCheckRequest());
		Assert.False(check.IsError);
		Assert.False(check.IsMasterLoad(Master.Type.Item));	// cache as new as the server's table
		Assert.True(check.IsMasterLoad(Master.Type.Skill));	// no cache

		// another app version: every c_* cache goes and every table is loaded again
		PlayerPrefs.SetString("update_version", "2.4.0");
		Assert.NotEqual(0, cacheFiles());
		check = GameFixture.Send(new MasterCheckRequest());
		Assert.Equal(0, cacheFiles());
		Assert.True(check.IsMasterLoad(Master.Type.Item));
		Assert.Null(Master.GetItemRecord(1));
		Assert.Equal(WorldData.AppVersion, PlayerPrefs.GetString("update_version"));
	}
}

using System.IO;
using Data;
using UnityEngine;
using Xunit;

public class DirectorTests
{
	// a launch as the host makes it: the boot scene's Director, then frames.
	static void Launch(string dataDir)
	{
		EngineLoop.Reset();
		Application.persistentDataPath = dataDir;
		new GameObject("Director").AddComponent<Director>();
		for (int i = 0; i < 10; i++) EngineLoop.Frame(1f / 60f);
	}

	[Fact]
	public void TheNextLaunchCountsOneMoreSessionAndTheMigrationsRunOnce()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		Launch(dir);
		Assert.Equal("IntroScene", Scene.CurrentSceneName);
		Data.Record record = DataContainer<Root>.Data.gameData.record;
		int sessions = record.sessionCnt;
		record.bestScore = 700;
		DataContainer<Root>.Data.gameData.SaveContext();

		Launch(dir);

		Assert.Equal("IntroScene", Scene.CurrentSceneName);
		Assert.Equal(sessions + 1, DataContainer<Root>.Data.gameData.record.sessionCnt);
		// the migration that wipes the best score ran at the first launch only
		Assert.Equal(700, DataContainer<Root>.Data.gameData.record.bestScore);
	}
}

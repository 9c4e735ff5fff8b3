using System.IO;
using Data;
using UnityEngine;
using Xunit;

// the engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SavedContextTests
{
	[Fact]
	public void RecordAndFailCountSavedWithSaveContextAreReadBackByTheNextLaunch()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		DataContainer<Root>.SetPostfix("T");
		Root root = DataContainer<Root>.Data;
		root.gameData.record.bestStage = 3;
		root.gameData.record.bestScore = 4500;
		root.gameData.SaveContext();
		root.levelData[1].StraightFailCount = 2;
		root.levelData[1].SaveContext();
		root.levelData[0].StraightFailCount = 9;

		EngineLoop.Reset();
		DataContainer<Root>.SetPostfix("T");
		Root again = DataContainer<Root>.Data;

		Assert.NotSame(root, again);
		Assert.Equal(3, again.gameData.record.bestStage);
		Assert.Equal(4500, again.gameData.record.bestScore);
		Assert.Equal(2, again.levelData[1].StraightFailCount);
		Assert.Equal(0, again.levelData[0].StraightFailCount);

		DataContainer<Root>.SetPostfix("U");
		Assert.Equal(0, DataContainer<Root>.Data.gameData.record.bestStage);
	}
}

/*
 * Checks that DataBuilder can write a Root and read it back, and that it can read bytes written by
 * hand. The round-trip test fills every part of two levels and compares what comes back. The
 * second test reads a short byte array with no Serialize call, so it checks the reader on its own.
 */
using System.IO;
using Data;
using Xunit;

public class DataTests
{
	/// <summary>
	/// The bytes cycle fill, fill + 1, fill + 2, so Map(1) gives 1, 2, 3, 1, … and Map(4) gives 4,
	/// 5, 6, …. Each of the five maps therefore holds different content, and a map read back into
	/// the wrong field would fail its comparison.
	/// </summary>
	static MapData Map(byte fill)
	{
		byte[] bytes = new byte[81];
		for (int i = 0; i < bytes.Length; i++) bytes[i] = (byte)(fill + i % 3);
		return new MapData { blockerCount = 3, mapData = bytes };
	}

	static Root Read(byte[] bytes)
	{
		// A fresh DataBuilder reads the stream. The null second argument and the cast follow the
		// Deserialize call's own shape.
		return (Root)new DataBuilder().Deserialize(new MemoryStream(bytes), null, typeof(Root));
	}

	[Fact]
	public void ALevelFileWrittenByDataBuilderReadsBackTheSame()
	{
		Root root = new Root { gameData = new GameData { key = "game" }, levelData = new LevelData[2] };
		for (int i = 0; i < 2; i++)
		{
			// The two levels differ in stage, key, the second goal's targetValue and touchLimit.
			// The asserts read level 1, so they see its values: 5 + 1 = 6 and 25 + 1 = 26.
			root.levelData[i] = new LevelData
			{
				stage = i + 1, isRegeneration = true, key = "level" + (i + 1), backgroundImageNum = 2,
				item = new Item { isCandyCorn = true, isUfo = true },
				goal = new Goal[] { new Goal { type = (int)GOAL_TYPE.BLOCK, detailType = 1, targetValue = 20, allowMultiColor = true }, new Goal { type = (int)GOAL_TYPE.LAYER, detailType = 2, isOnce = true, targetValue = 5 + i } },
				limitCondition = new LimitCondition { touchLimit = 25 + i },
				normalRegenProbability = new RegenProbability { blue = 1, red = 2, purple = 3, yellow = 4, green = 5, orange = 6 },
				starTakeCondition = new StarTakeCondition { oneStar = 1000, twoStar = 2000, threeStar = 3000 },
				createCondition = new CreateCondition { touch = 4 },
				blocker = Map(1), layer = Map(0), blockerLife = Map(2), inTelePorterMap = Map(3), outTelePorterMap = Map(4),
				spawnDataArray = new SpawnData[] { new SpawnData { blockNum = 40, spawnInterval = 2, spawnCount = 1, maxAliveOnBoard = 3, spawnLimit = -1, isSpawnColumn = new bool[] { true, false, false, true, false, false, false, false, true } } },
				isSimpleShiningCube = true, simpleShiningCubeColorList = new int[] { 2, 5 },
				jennyGift = new Data.JennyGift { type = 3, howManyGift = 2 },
			};
		}
		MemoryStream stream = new MemoryStream();
		new DataBuilder().Serialize(stream, root);

		// ToArray copies only the bytes written so far, whatever the stream's position, so the
		// read starts at the first written byte.
		Root back = Read(stream.ToArray());

		Assert.Equal("game", back.gameData.key);
		Assert.Equal(2, back.levelData.Length);
		LevelData b = back.levelData[1];
		Assert.Equal(2, b.stage);
		Assert.True(b.isRegeneration);
		Assert.Equal("level2", b.key);
		// isMarshmallowPop is never set, so it must come back false.
		Assert.True(b.item.isCandyCorn && b.item.isUfo && !b.item.isMarshmallowPop);
		// the last goal ends with field 5, the number of the limit condition that follows it
		Assert.Equal(2, b.goal.Length);
		// The goals are stored through the int field type and read back through the Type property
		// as GOAL_TYPE.
		Assert.Equal(GOAL_TYPE.BLOCK, b.goal[0].Type);
		Assert.Equal(GOAL_TYPE.LAYER, b.goal[1].Type);
		Assert.True(b.goal[0].allowMultiColor && b.goal[1].isOnce);
		Assert.Equal(6, b.goal[1].targetValue);
		Assert.Equal(26, b.limitCondition.touchLimit);
		Assert.Equal(6, b.normalRegenProbability.orange);
		// easyRegenProbability is never assigned, so after the round trip it must still be null.
		Assert.Null(b.easyRegenProbability);
		Assert.Equal(3000, b.starTakeCondition.threeStar);
		Assert.Equal(4, b.createCondition.touch);
		Assert.Equal(root.levelData[1].blocker.mapData, b.blocker.mapData);
		Assert.Equal(root.levelData[1].layer.mapData, b.layer.mapData);
		Assert.Equal(root.levelData[1].outTelePorterMap.mapData, b.outTelePorterMap.mapData);
		Assert.Equal(40, b.spawnDataArray[0].BlockNum);
		// -1 checks that a negative value survives the write and read.
		Assert.Equal(-1, b.spawnDataArray[0].spawnLimit);
		Assert.Equal(root.levelData[1].spawnDataArray[0].isSpawnColumn, b.spawnDataArray[0].isSpawnColumn);
		Assert.Equal(new int[] { 2, 5 }, b.simpleShiningCubeColorList);
		Assert.Equal(3, b.jennyGift.type);
		Assert.Equal(2, b.jennyGift.howManyGift);
	}

	[Fact]
	public void APackedBoolArrayIsReadToo()
	{
		// Root { levelData { stage 7, spawnDataArray { isSpawnColumn packed [true, false, true] } } }
		byte[] bytes = { 0x12, 0x09, 0x08, 0x07, 0x72, 0x05, 0x42, 0x03, 0x01, 0x00, 0x01 };

		Root root = Read(bytes);

		Assert.Equal(7, root.levelData[0].stage);
		Assert.Equal(new bool[] { true, false, true }, root.levelData[0].spawnDataArray[0].isSpawnColumn);
	}
}

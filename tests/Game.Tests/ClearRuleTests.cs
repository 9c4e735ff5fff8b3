using System;
using Data;
using Xunit;

public class ClearRuleTests
{
	// a red pair at each end of the bottom row and a purple pair between, on a filler of yellow,
	// green and orange in which no two neighbours match; rows top first.
	const string PAIRS = @"
		5 6 4 5 6 4 5 6 4
		6 4 5 6 4 5 6 4 5
		4 5 6 4 5 6 4 5 6
		5 6 4 5 6 4 5 6 4
		6 4 5 6 4 5 6 4 5
		4 5 6 4 5 6 4 5 6
		5 6 4 5 6 4 5 6 4
		6 4 5 6 4 5 6 4 5
		2 2 6 4 3 3 4 2 2";

	const string NO_LAYERS = @"
		. . . . . . . . .
		. . . . . . . . .
		. . . . . . . . .
		. . . . . . . . .
		. . . . . . . . .
		. . . . . . . . .
		. . . . . . . . .
		. . . . . . . . .
		. . . . . . . . .";

	// 81 bytes from nine rows, top row first, "." for 0.
	static byte[] Map(string rows)
	{
		string[] r = rows.Trim().Split('\n');
		byte[] bytes = new byte[81];
		for (int y = 0; y < 9; y++)
		{
			string[] cells = r[8 - y].Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			for (int x = 0; x < 9; x++) bytes[x * 9 + y] = cells[x] == "." ? (byte)0 : byte.Parse(cells[x]);
		}
		return bytes;
	}

	// opens stage 1 with this board, layers and goals.
	static void Open(string blocks, string layers, params Goal[] goals)
	{
		LevelData level = DataContainer<Root>.Data.levelData[0];
		level.blocker.mapData = Map(blocks);
		level.layer.mapData = Map(layers);
		level.goal = goals;
		Player.Open(1);
	}

	static Goal Block(int detail, int target, bool multiColour = false, bool once = false)
	{
		return new Goal { type = (int)GOAL_TYPE.BLOCK, detailType = detail, targetValue = target, allowMultiColor = multiColour, isOnce = once };
	}

	// the goal counts the mission panel shows, "done" for a checked goal.
	static string[] Counts(int goals)
	{
		GameClearMission mission = PlaySceneHandler.Instance.gameClearMission;
		string[] counts = new string[goals];
		for (int i = 0; i < goals; i++)
			counts[i] = mission.missionCheck[i].gameObject.activeSelf ? "done" : mission.missionCounts[i].text;
		return counts;
	}

	// whether the board reported a clear while play ran.
	static bool Clears(Action play)
	{
		bool cleared = false;
		Action<bool, BoardControl.FAIL_TYPE> ended = (isClear, failType) => cleared |= isClear;
		BoardControl.onClearStage += ended;
		play();
		BoardControl.onClearStage -= ended;
		return cleared;
	}

	[Fact]
	public void BlockGoalsAddUpTheirColourOverMovesAndAMultiColourGoalTakesEveryPlainColour()
	{
		Player.Boot(1);
		// red x4; any plain colour x6 (the goal names blue)
		Open(PAIRS, NO_LAYERS, Block(2, 4), Block(1, 6, true));

		Assert.False(Clears(() =>
		{
			Player.Tap(7, 0);
			Assert.Equal(new[] { "2", "4" }, Counts(2));
			Player.Tap(4, 0);
			Assert.Equal(new[] { "2", "2" }, Counts(2));
		}));
		Assert.True(Clears(() => Player.Tap(0, 0)));
		Assert.Equal(new[] { "done", "done" }, Counts(2));

		// a one-crush goal of any plain colour is met by the first pop
		Open(PAIRS, NO_LAYERS, Block(1, 1, true, true));
		Assert.True(Clears(() => Player.Tap(7, 0)));
	}

	[Fact]
	public void AStageOfFiveGoalsShowsAndPlaysTheFirstFour()
	{
		Player.Boot(1);
		Open(PAIRS, NO_LAYERS, Block(2, 4), Block(3, 2), Block(4, 9), Block(5, 9), Block(6, 9));

		Assert.Equal(new[] { "4", "2", "9", "9" }, Counts(4));
		Player.Tap(4, 0);
		Assert.Equal(new[] { "4", "done", "9", "9" }, Counts(4));
	}

	[Fact]
	public void LayerGoalsCountTheBubblesAndCagesBrokenUnderCrushedGroups()
	{
		Player.Boot(1);
		// bubbles (2) under three red blocks, a cage (1) on the fourth
		Open(PAIRS, @"
			. . . . . . . . .
			. . . . . . . . .
			. . . . . . . . .
			. . . . . . . . .
			. . . . . . . . .
			. . . . . . . . .
			. . . . . . . . .
			. . . . . . . . .
			2 1 . . . . . 2 2",
			new Goal { type = (int)GOAL_TYPE.LAYER, detailType = 2, targetValue = 3 },
			new Goal { type = (int)GOAL_TYPE.LAYER, detailType = 1, targetValue = 1 });

		Assert.False(Clears(() =>
		{
			Player.Tap(7, 0);
			Assert.Equal(new[] { "1", "1" }, Counts(2));
			Player.Tap(4, 0);
			Assert.Equal(new[] { "1", "1" }, Counts(2));
		}));
		Assert.True(Clears(() => Player.Tap(0, 0)));
		Assert.Equal(new[] { "done", "done" }, Counts(2));
	}

	[Fact]
	public void AFrozenStarGoalCountsTheStarsLeftOnTheBoardAndClearsWhenNoneIsLeft()
	{
		Player.Boot(1);
		// frozen stars (61) in the bottom corners, a blue pair beside each; one crush of 5 stars
		// is asked, but the goal counts the stars left
		Open(@"
			5 6 4 5 6 4 5 6 4
			6 4 5 6 4 5 6 4 5
			4 5 6 4 5 6 4 5 6
			5 6 4 5 6 4 5 6 4
			6 4 5 6 4 5 6 4 5
			4 5 6 4 5 6 4 5 6
			5 6 4 5 6 4 5 6 4
			6 1 5 6 4 5 6 1 5
			61 1 6 4 3 3 4 1 61", NO_LAYERS, Block(61, 5, false, true));

		Assert.False(Clears(() =>
		{
			Player.Tap(7, 0);
			Assert.Equal(new[] { "1" }, Counts(1));
		}));
		Assert.True(Clears(() => Player.Tap(1, 0)));
	}
}

using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The blocker families, teleporters and spawn tables of stages 8 to 10, played as the host plays
/// them.
/// </summary>
public class LaterBlockerTests
{
	[Fact]
	public void ACakeLosesAtMostTwoSlicesATurnAndGoesWholeAtNoneWhileAColourCakeTakesOnlyItsColour()
	{
		Player.Boot(1);
		BoardControl board = Player.Open(8);
		CakeManager cake = board.cakeManagerList.Find(m => m.OriginX == 1 && m.OriginY == 5);
		CakeManager colour = board.cakeManagerList.Find(m => m.OriginX == 6 && m.OriginY == 5);
		Assert.Equal(8, cake.Life);
		Assert.Equal(8, colour.Life);

		// five greens round three of its pieces break two slices
		Player.Tap(0, 7);
		Assert.Equal(6, cake.Life);
		Assert.Equal("6", Player.Goal(0));

		while (cake.Life > 0)
		{
			int life = cake.Life;
			Player.Tap(Player.GroupOf(g => g.Exists(b => Beside(b, 1, 5))));
			Assert.InRange(life - cake.Life, 1, 2);
		}
		for (int x = 1; x <= 2; x++)
			for (int y = 5; y <= 6; y++)
				Assert.False(Is(BlockControl.Get(x, y), BlockRef.BLOCK_BLOCKER.CAKE));
		Assert.True(PlaySceneHandler.Instance.gameClearMission.GetClearCondition(71).Completed);

		// a pop of another colour leaves the purple cake whole; a purple one beside its lower
		// pieces only breaks a slice
		Player.Tap(Player.GroupOf(g => g[0].ColorType != 3 && g.Exists(b => Beside(b, 6, 5))));
		Assert.Equal(8, colour.Life);
		Player.Tap(Player.GroupOf(g => g[0].ColorType == 3 && g.Exists(b => BesideRow(b, 6, 5)) && !g.Exists(b => BesideRow(b, 6, 6))));
		Assert.Equal(7, colour.Life);
		Assert.Equal("7", Player.Goal(1));
	}

	[Fact]
	public void ACandyJarFillsOneSlotForEachNewColourButRedAndBreaksWhenAllFiveAreIn()
	{
		Player.Boot(1);
		Player.Open(8);
		BlockControl jar = BlockControl.Get(4, 2);
		Assert.Equal(5, jar.Life);
		List<int> taken = new List<int>();

		// blue first; then the red pair that falls beside it fills nothing
		Player.Tap(Player.GroupOf(g => g[0].ColorType == 1 && g.Exists(b => Player.Next(b, 4, 2))));
		taken.Add(1);
		Assert.Equal(4, jar.Life);
		Player.Tap(Player.GroupOf(g => g[0].ColorType == 2 && g.Exists(b => Player.Next(b, 4, 2))));
		Assert.Equal(4, jar.Life);

		for (int i = 0; i < 20 && jar.Life > 0; i++)
		{
			int life = jar.Life;
			int[] cell = Player.GroupOf(g => g.Exists(b => Player.Next(b, 4, 2)));
			Assert.NotNull(cell);
			int c = Player.Colour(cell[0], cell[1]);
			Player.Tap(cell);
			if (c == 2 || taken.Contains(c))
			{
				Assert.Equal(life, jar.Life);
			}
			else
			{
				taken.Add(c);
				Assert.Equal(life - 1, jar.Life);
			}
		}

		taken.Sort();
		Assert.Equal(new List<int> { 1, 3, 4, 5, 6 }, taken);
		Assert.Equal(0, Count(b => Is(b, BlockRef.BLOCK_BLOCKER.CANDYJAR)));
		Assert.True(PlaySceneHandler.Instance.gameClearMission.GetClearCondition(63).Completed);
	}

	[Fact]
	public void CupcakesOfOneLifeMergeIntoTheTappedOneWhichStepsDownAndIsCollectedAtNone()
	{
		Player.Boot(1);
		BoardControl board = Player.Open(8);
		BlockControl white = BlockControl.Get(1, 0);
		Assert.Equal(BlockRef.DETAIL_TYPE.WHITE_CUPCAKE, white.BlockDetail);

		// a plain cupcake beside white ones has no group: nothing happens
		Player.Tap(2, 0);
		Assert.Equal(30, board.TouchCnt);

		// the two whites become one plain cupcake where the tap was, for a move
		Player.Tap(1, 0);
		Assert.Same(white, BlockControl.Get(1, 0));
		Assert.Equal(BlockRef.DETAIL_TYPE.DEFAULT_CUPCAKE, white.BlockDetail);
		Assert.Equal(1, white.Life);
		Assert.NotEqual(BlockRef.BLOCK_TYPE.COMBINATION, BlockControl.Get(0, 0).BlockType);
		Assert.Equal(29, board.TouchCnt);
		Assert.Equal("2", Player.Goal(3));

		// with the plain one beside it, both go and one is counted
		Player.Tap(1, 0);
		Assert.NotEqual(BlockRef.BLOCK_TYPE.COMBINATION, BlockControl.Get(1, 0).BlockType);
		Assert.NotEqual(BlockRef.BLOCK_TYPE.COMBINATION, BlockControl.Get(2, 0).BlockType);
		Assert.Equal(28, board.TouchCnt);
		Assert.Equal("1", Player.Goal(3));
	}

	[Fact]
	public void GingermenTakeNoHarmFromPopsAndAWhiteOneTurnsPlainAtTheFirstHammerAndGoesAtTheSecond()
	{
		Player.Boot(1);
		Player.Open(9);
		BlockControl white = BlockControl.Get(8, 0);
		Assert.Equal(BlockRef.DETAIL_TYPE.GINGERMAN_WHITE, white.BlockDetail);

		// the green pair above it
		Player.Tap(8, 1);
		Assert.Same(white, BlockControl.Get(8, 0));
		Assert.Equal(2, white.Life);

		ItemInfo hammer = Array.Find(PlaySceneHandler.Instance.itemInfos, i => i.itemMode == BoardControl.ITEM_MODE.HAMMER);
		PriveLio.Wallet.Gain(hammer.invenId, 2, null);
		PlaySceneHandler.Instance.OnClickItem(hammer);
		Player.Tap(8, 0);
		Assert.Same(white, BlockControl.Get(8, 0));
		Assert.Equal(BlockRef.DETAIL_TYPE.GINGERMAN, white.BlockDetail);
		Assert.Equal("2", Player.Goal(0));

		PlaySceneHandler.Instance.OnClickItem(hammer);
		Player.Tap(8, 0);
		Assert.False(Is(BlockControl.Get(8, 0), BlockRef.BLOCK_BLOCKER.GINGERMAN));
		Assert.Equal("1", Player.Goal(0));
	}

	[Fact]
	public void NeighbourPopsStepMilkBottlesDownAndCountEveryWaffleHit()
	{
		Player.Boot(1);
		Player.Open(9);
		BlockControl milk = BlockControl.Get(1, 5), other = BlockControl.Get(1, 1), waffle = BlockControl.Get(3, 3);
		Assert.Equal(BlockRef.DETAIL_TYPE.MILKBOTTLE3, milk.BlockDetail);

		// the green pair under the bottle: one step down, and it falls two rows
		Player.Tap(1, 4);
		Assert.Same(milk, BlockControl.Get(1, 3));
		Assert.Equal(BlockRef.DETAIL_TYPE.MILKBOTTLE2, milk.BlockDetail);
		Assert.Equal(2, milk.Life);
		Assert.Equal("2", Player.Goal(2));

		// a pop beside the waffle maker counts, and it stays
		int waffles = int.Parse(Player.Goal(1));
		TapBeside(waffle, c => true, other, milk);
		Assert.Same(waffle, BlockControl.Get(3, 3));
		Assert.Equal((waffles - 1).ToString(), Player.Goal(1));

		// the next hit steps it down again, the last takes it and counts it
		Assert.Equal("2", Player.Goal(2));
		TapBeside(milk, c => true, other);
		Assert.Equal(BlockRef.DETAIL_TYPE.MILKBOTTLE1, milk.BlockDetail);
		Assert.Equal("2", Player.Goal(2));
		TapBeside(milk, c => true, other);
		Assert.Equal(1, Count(b => Is(b, BlockRef.BLOCK_BLOCKER.MILKBOTTLE)));
		Assert.Equal("1", Player.Goal(2));
	}

	[Fact]
	public void AMakerCountsDownOnePerHitAndAtTheThirdShootsThreeIceCreamsOrThreeCages()
	{
		Player.Boot(1);
		Player.Open(10);
		BlockControl maker = BlockControl.Get(3, 0), fish = BlockControl.Get(6, 3);
		Assert.Equal(3, maker.Life);

		// the red, purple and yellow pairs beside the ice-pop maker
		Player.Tap(2, 0);
		Assert.Equal(2, maker.Life);
		Player.Tap(4, 0);
		Assert.Equal(1, maker.Life);
		Player.Tap(3, 1);
		// the shots land after the board has settled
		Player.Run(2f);
		Assert.Equal(3, maker.Life);
		Assert.Equal(3, Count(b => b.BlockDetail == BlockRef.DETAIL_TYPE.ICECREAM1));

		// the yellow, purple and blue pairs beside the bubble fish
		Player.Tap(6, 4);
		Player.Tap(5, 3);
		Assert.Equal(1, fish.Life);
		Player.Tap(6, 2);
		Player.Run(2f);
		Assert.Equal(3, fish.Life);
		int cages = 0;
		foreach (LayeredBlockControl layer in LayeredBlockControl.blocks)
			if (layer != null && layer.BlockType == BlockRef.LAYERTYPE.CAGE)
				cages++;
		Assert.Equal(3, cages);
	}

	[Fact]
	public void ABlockOnAnOutTeleporterDropsThroughToItsInTeleporterAndEveryColumnFillsUp()
	{
		Player.Boot(1);
		BoardControl board = Player.Open(10);

		// the yellow pair on the top row: nothing falls, and the move ends as any other
		Player.Tap(7, 8);
		Assert.Equal(BoardControl.STATE.IDLE, board.State);
		Assert.Equal(29, board.TouchCnt);
		Assert.NotNull(BlockControl.Get(6, 8));
		Assert.NotNull(BlockControl.Get(7, 8));

		// the four blues under the in teleporter at (8, 3)
		BlockControl first = BlockControl.Get(0, 5);
		Player.Tap(8, 0);
		Assert.Equal(8, first.X);
		Assert.Equal(0, first.Y);
		for (int y = 0; y < 4; y++)
			Assert.NotNull(BlockControl.Get(8, y));
		for (int y = 5; y < 9; y++)
			Assert.NotNull(BlockControl.Get(0, y));
		Assert.Equal("16", Player.Goal(3));

		// every column fills up again after a move
		for (int i = 0; i < 10; i++)
		{
			Player.Tap(Player.GroupOf(g => true));
			Assert.Equal(0, Count(Floating));
		}
	}

	[Fact]
	public void ASpawnTableKeepsOneBeadsIceCreamAtATimeAndStopsWhenTheGoalsFourAreOut()
	{
		Player.Boot(1);
		BoardControl board = Player.Open(10);
		GameClearCondition goal = PlaySceneHandler.Instance.gameClearMission.GetClearCondition(80);
		Assert.Equal(1, Count(IsBeads));

		// beads taken with pops of their colour; the one placed counts toward the four
		int spawned = 0;
		while (!goal.Completed && board.TouchCnt > 0)
		{
			int before = Count(IsBeads), left = int.Parse(Player.Goal(2));
			Player.Tap(Player.GroupOf(g => Count(b => IsBeads(b) && b.ColorType == g[0].ColorType && Touches(g, b)) > 0)
				?? Player.GroupOf(g => Count(b => IsBeads(b) && Touches(g, b)) > 0) ?? Player.GroupOf(g => true));
			int after = Count(IsBeads);
			spawned += after - before + (goal.Completed ? left : left - int.Parse(Player.Goal(2)));
			Assert.InRange(after, 0, 1);
		}
		Assert.True(goal.Completed);
		Assert.Equal(3, spawned);

		for (int i = 0; i < 5 && board.TouchCnt > 0; i++)
		{
			Player.Tap(Player.GroupOf(g => true));
			Assert.Equal(0, Count(IsBeads));
		}
	}



	// a pop of a colour that passes the test beside the target and beside none of the blocks to
	// avoid, after pops elsewhere until there is one.
	static void TapBeside(BlockControl target, Func<int, bool> colour, params BlockControl[] avoid)
	{
		Func<List<BlockControl>, bool> apart = g => !Array.Exists(avoid, a => Touches(g, a));
		for (int i = 0; i < 10 && Player.GroupOf(g => colour(g[0].ColorType) && Touches(g, target) && apart(g)) == null; i++)
			Player.Tap(Player.GroupOf(g => !Touches(g, target) && apart(g)));
		Player.Tap(Player.GroupOf(g => colour(g[0].ColorType) && Touches(g, target) && apart(g)));
	}


	// a block of the group is next to the target.
	static bool Touches(List<BlockControl> group, BlockControl target)
	{
		return group.Exists(b => Player.Next(b, target.X, target.Y));
	}

	// next to the 2x2 cake whose bottom left is x, y.
	static bool Beside(BlockControl b, int x, int y)
	{
		return BesideRow(b, x, y) || BesideRow(b, x, y + 1);
	}

	// next to one of the cake's two pieces on row y (a plain block is never inside the cake).
	static bool BesideRow(BlockControl b, int x, int y)
	{
		return Player.Next(b, x, y) || Player.Next(b, x + 1, y);
	}

	// a block that could fall but stands over an empty cell.
	static bool Floating(BlockControl b)
	{
		if (b.IsFixed || LayeredBlockControl.Get(b.X, b.Y) != null || b.Y == 0)
			return false;
		LayeredBlockControl below = LayeredBlockControl.Get(b.X, b.Y - 1);
		return BlockControl.Get(b.X, b.Y - 1) == null && (below == null || below.BlockType != BlockRef.LAYERTYPE.EMPTY);
	}

	static bool IsBeads(BlockControl b)
	{
		return Is(b, BlockRef.BLOCK_BLOCKER.BEADS_ICECREAM);
	}

	// a blocker of that kind (a pooled block keeps the kind it had, whatever it is now).
	static bool Is(BlockControl b, BlockRef.BLOCK_BLOCKER blocker)
	{
		return b != null && b.BlockType == BlockRef.BLOCK_TYPE.BLOCKER && b.BlockBlocker == blocker;
	}

	static int Count(Func<BlockControl, bool> test)
	{
		int n = 0;
		foreach (BlockControl b in BlockControl.blocks)
			if (b != null && test(b))
				n++;
		return n;
	}
}

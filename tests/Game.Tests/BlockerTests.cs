using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The blocker families of stages 4 to 7, played as the host plays them.
/// </summary>
public class BlockerTests
{
	[Fact]
	public void ASinkerCannotBeTappedAndIsCollectedForFifteenHundredOnItsColumnsBottomRow()
	{
		Player.Boot(3);
		BoardControl board = Player.Open(4);
		Assert.Equal(BlockRef.BLOCK_TYPE.SINKER, BlockControl.Get(0, 2).BlockType);

		Player.Tap(0, 2);
		Assert.Equal(25, board.TouchCnt);

		// the blue pair under it, 40 points; then the sinker stands on row 0
		Player.Tap(0, 0);

		Assert.Equal(24, board.TouchCnt);
		Assert.Equal(40 + 1500, board.StageScore);
		for (int y = 0; y < 9; y++)
			Assert.False(BlockControl.Get(0, y) != null && BlockControl.Get(0, y).BlockType == BlockRef.BLOCK_TYPE.SINKER);
		Assert.Equal("1", Player.Goal(0));
	}

	[Fact]
	public void NeighbourPopsStepBlockersDownTheirLivesAndColouredOnesOnlyByTheirOwnColour()
	{
		Player.Boot(3);
		Player.Open(4);

		// the blue pair at (0, 0), (0, 1): ice cream of life 3 beside it, blue chocolate above it
		Player.Tap(0, 0);
		Assert.Equal(BlockRef.DETAIL_TYPE.ICECREAM2, BlockControl.Get(1, 0).BlockDetail);
		Assert.Equal(2, BlockControl.Get(1, 0).Life);
		Assert.Equal(BlockRef.BLOCK_TYPE.BLOCK, BlockControl.Get(1, 1).BlockType);
		Assert.Equal("3", Player.Goal(1));
		Assert.Equal("2", Player.Goal(3));

		// the red pair at (4, 0), (4, 1): the red chocolate beside it goes, the blue one stays
		Player.Tap(4, 0);
		Assert.NotEqual(BlockRef.BLOCK_BLOCKER.CHOCOLATE, BlockControl.Get(5, 0).BlockBlocker);
		Assert.Equal(52, (int)BlockControl.Get(3, 0).BlockDetail);
		Assert.Equal("1", Player.Goal(3));

		// the chocolate of life 2 at (4, 3) steps down in place, then goes and is counted
		BlockControl chocolate = BlockControl.Get(4, 3);
		Player.Tap(Player.GroupOf(g => g.Exists(b => Player.Next(b, 4, 3))));
		Assert.Equal(BlockRef.DETAIL_TYPE.CHOCOLATE1, chocolate.BlockDetail);
		Assert.Equal(1, chocolate.Life);
		Assert.Same(chocolate, BlockControl.Get(4, 3));
		Assert.Equal("2", Player.Goal(2));
		Player.Tap(Player.GroupOf(g => g.Exists(b => Player.Next(b, 4, 3))));
		Assert.False(BlockControl.Get(4, 3) != null && BlockControl.Get(4, 3).BlockBlocker == BlockRef.BLOCK_BLOCKER.CHOCOLATE);
		Assert.Equal("1", Player.Goal(2));
	}

	[Fact]
	public void AMoveBombLosesOneEachMoveFailsTheStageAtZeroAndContinueGivesItFiveMore()
	{
		Player.Boot(3);
		BoardControl board = Player.Open(5);
		BlockControl low = BlockControl.Get(4, 4), high = BlockControl.Get(4, 0);
		Assert.Equal(6, low.Life);
		Assert.Equal(8, high.Life);

		// popped with blocks of its colour, a bomb is gone and counted
		Player.Tap(Player.GroupOf(g => g.Contains(high) && !g.Contains(low)));
		Assert.DoesNotContain(high, BlockControl.movebombs);
		Assert.Equal("1", Player.Goal(0));
		Assert.Equal(5, low.Life);

		while (low.Life > 0)
		{
			int life = low.Life;
			Assert.Null(Player.popup);
			Player.Tap(Player.GroupOf(g => !g.Contains(low)));
			Assert.Equal(life - 1, low.Life);
		}
		// the bomb goes off after the board has settled
		Player.Run(3f);

		Assert.Equal("ContinuePopup", Player.popup);
		Assert.Equal(BoardControl.FAIL_TYPE.MOVEBOMB, Player.popupParam);
		Assert.Equal(BoardControl.STATE.FAILED, board.State);
		int moves = board.TouchCnt;

		Player.Answer(true);

		Assert.Equal(5, low.Life);
		Assert.Equal(moves, board.TouchCnt);
		Assert.Equal(BoardControl.STATE.IDLE, board.State);
	}

	[Fact]
	public void AMysteryHatGivesWayOnlyToAPopOfItsOwnColourAndCountsTowardItsGoal()
	{
		Player.Boot(3);
		Player.Open(5);

		// a pop of another colour beside a hat leaves it
		BlockControl kept = Hats().Find(h => Player.GroupOf(g => g.Exists(b => Player.Next(b, h.X, h.Y)) && g[0].ColorType != h.PrivateColorType) != null);
		Player.Tap(Player.GroupOf(g => g.Exists(b => Player.Next(b, kept.X, kept.Y)) && g[0].ColorType != kept.PrivateColorType));
		Assert.Contains(kept, Hats());
		Assert.Equal(4, Hats().Count);
		Assert.Equal("4", Player.Goal(1));

		// a pop of its own colour takes it off (a prize block takes its cell) and counts it
		BlockControl hit = Hats().Find(h => Player.GroupOf(g => g.Exists(b => Player.Next(b, h.X, h.Y)) && g[0].ColorType == h.PrivateColorType) != null);
		Player.Tap(Player.GroupOf(g => g.Exists(b => Player.Next(b, hit.X, hit.Y)) && g[0].ColorType == hit.PrivateColorType));
		Assert.DoesNotContain(hit, Hats());
		Assert.Equal(3, Hats().Count);
		Assert.Equal("3", Player.Goal(1));
	}

	[Fact]
	public void TwoColourShiningCubesSwapEachMoveAndFrozenStarsGrowFromTheFreezerUntilPoppedAway()
	{
		Player.Boot(3);
		Player.Open(7);
		List<BlockControl> cubes = new List<BlockControl>(BlockControl.shiningcubes);
		List<BlockControl> stars = BlockControl.frozenstars;
		Assert.Equal(4, cubes.Count);
		Assert.Equal(2, stars.Count);

		// the first move: a pop breaks the star at (2, 1), a star grows beside the freezer at
		// (4, 8), and every cube swaps blue and red
		int[] colours = cubes.ConvertAll(c => c.ColorType).ToArray();
		BlockControl star = BlockControl.Get(2, 1);
		Player.Tap(Player.GroupOf(g => g.Exists(b => Player.Next(b, 2, 1)) && Apart(g)));
		Player.Run(1f);
		Assert.DoesNotContain(star, stars);
		Assert.Equal(2, stars.Count);
		Assert.True(stars.Exists(s => Player.Next(s, 4, 8) && s.X != 3));
		for (int i = 0; i < cubes.Count; i++)
			Assert.Equal(3 - colours[i], cubes[i].ColorType);

		// no star grows on a move after one was broken
		Player.Tap(Player.GroupOf(g => Apart(g) && !g.Exists(b => stars.Exists(s => Player.Next(b, s.X, s.Y)))));
		Player.Run(1f);
		Assert.Equal(2, stars.Count);

		// a blue cube popped with its group counts toward the blue cube goal
		BlockControl blue = cubes.Find(c => c.ColorType == 1 && Player.GroupOf(g => g.Contains(c)) != null);
		Player.Tap(Player.GroupOf(g => g.Contains(blue)));
		Assert.DoesNotContain(blue, BlockControl.shiningcubes);
		Assert.Equal("1", Player.Goal(1));

		// the stage opened next holds none of these cubes: its moves turn no block into one, and
		// the blocks the pool gives it again as plain ones are no blockers
		Player.Open(4);
		Player.Tap(0, 0);
		foreach (BlockControl b in BlockControl.blocks)
		{
			Assert.False(b != null && (int)b.BlockDetail >= 46 && (int)b.BlockDetail <= 51);
			Assert.False(b != null && b.BlockType == BlockRef.BLOCK_TYPE.BLOCK && b.BlockBlocker != BlockRef.BLOCK_BLOCKER.NONE);
		}
	}




	// no shining cube in the group.
	static bool Apart(List<BlockControl> group)
	{
		return !group.Exists(b => b.BlockBlocker == BlockRef.BLOCK_BLOCKER.SHININGCUBE);
	}

	static List<BlockControl> Hats()
	{
		List<BlockControl> hats = new List<BlockControl>();
		foreach (BlockControl b in BlockControl.blocks)
			if (b != null && b.BlockBlocker == BlockRef.BLOCK_BLOCKER.MYSTERYHAT)
				hats.Add(b);
		return hats;
	}
}

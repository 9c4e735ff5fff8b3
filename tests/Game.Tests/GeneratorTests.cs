/*
 * Tests Generator.Make directly and through opening a stage. They cover board size, holes reported
 * through lastHoleCnt, the colours that fill the board, and the count of distinct colours on a
 * perfect board.
 */
using System.Linq;
using Data;
using Xunit;

public class GeneratorTests
{
	[Fact]
	public void AStageWithATouchCountOpensOnAGeneratedBoardOfItsOwnColours()
	{
		Player.Boot(1);
		// stage 1 deals blue, red, purple and yellow; its board is now laid for about eight taps
		DataContainer<Root>.Data.levelData[0].createCondition.touch = 8;
		// Setting lastHoleCnt to -1 lets the range check below prove that opening the stage ran
		// the generator.
		Generator.lastHoleCnt = -1;

		Player.Open(1);

		Assert.InRange(Generator.lastHoleCnt, 0, 80);
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				Assert.InRange(Player.Colour(x, y), 1, 4);
	}

	[Fact]
	public void APerfectBoardLeavesLastHoleCntCellsEmptyAndAnOrdinaryOneFillsThemInTheColoursAsked()
	{
		// the board passes colour indices from 0; 1, 3 and 4 are red, yellow and green
		byte[] colours = { 2, 4, 5 };
		int holesSeen = 0;
		foreach (int touch in new[] { 3, 8, 25, 50 })
		{
			for (int seed = 0; seed < 10; seed++)
			{
				// Both calls start from the same seed, so the ordinary board must match the
				// perfect one in every cell the perfect board filled.
				UnityEngine.Random.InitState(seed);
				byte[] perfect = Generator.Make(new[] { 1, 3, 4 }, touch, true);
				int holes = Generator.lastHoleCnt;
				UnityEngine.Random.InitState(seed);
				byte[] board = Generator.Make(new[] { 1, 3, 4 }, touch, false);

				Assert.Equal(81, perfect.Length);
				Assert.Equal(81, board.Length);
				Assert.InRange(holes, 0, 80);
				Assert.Equal(holes, perfect.Count(c => c == 0));
				// The second, ordinary call leaves lastHoleCnt at the same count the perfect call
				// gave.
				Assert.Equal(holes, Generator.lastHoleCnt);
				for (int i = 0; i < 81; i++)
				{
					Assert.Contains(board[i], colours);
					if (perfect[i] != 0) Assert.Equal(perfect[i], board[i]);
				}
				holesSeen += holes;
			}
		}
		// Over all 40 runs at least one had a hole, so the fill check above actually tested some
		// empty cells.
		Assert.True(holesSeen > 0);
	}

	[Fact]
	public void WithColoursToSpareAPerfectBoardLaysOneRunOfItsOwnColourForEachTouch()
	{
		foreach (int touch in new[] { 3, 4, 5 })
		{
			for (int seed = 0; seed < 10; seed++)
			{
				UnityEngine.Random.InitState(seed);
				byte[] perfect = Generator.Make(new[] { 0, 1, 2, 3, 4, 5 }, touch, true);
				// With six colours and at most five touches, every distinct non-zero value stands
				// for one touch. For example, touch 4 must give exactly four colours.
				Assert.Equal(touch, perfect.Where(c => c != 0).Distinct().Count());
			}
		}
	}
}

/*
 * Plays whole stages through Player, which boots the Director over a fresh data folder with a
 * fixed random seed, opens a stage, taps cells with simulated mouse input and answers popups. Each
 * test hooks a static BoardControl event before acting and unhooks it afterwards, so no handler
 * outlives its test in the shared static world. The tests cover a single tap, a stage played to
 * its goal, and a failed stage that is continued once and then given up.
 */
using Data;
using Xunit;

public class PlayTests
{
	[Fact]
	public void AStageStartsFromTheLevelFileAndATapCrushesAGroupScoresItAndSpendsAMove()
	{
		// Seed 1 fixes the random board, so the groups GroupOf finds repeat on every run.
		Player.Boot(1);
		BoardControl board = Player.Open(1);
		Assert.Equal(BoardControl.STATE.IDLE, board.State);
		Assert.Equal(25, board.TouchCnt);
		// GroupOf prefers a group of two to four blocks, which is why the crushed count falls in
		// that range.
		int[] cell = Player.GroupOf(g => true);
		int crushed = 0;
		System.Action<int> touched = n => crushed = n;
		BoardControl.onTouchedBlock += touched;

		Player.Tap(cell[0], cell[1]);

		BoardControl.onTouchedBlock -= touched;
		Assert.InRange(crushed, 2, 4);
		// 12 n^2 + 12 (n - 2), floored to tens
		Assert.Equal((12 * crushed * crushed + 12 * (crushed - 2)) / 10 * 10, board.StageScore);
		Assert.Equal(24, board.TouchCnt);
		Assert.Equal(BoardControl.STATE.IDLE, board.State);
		// All 81 cells hold a block again once the tap settles.
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				Assert.NotNull(BlockControl.Get(x, y));
	}

	[Fact]
	public void AStagePlayedToItsGoalClearsOnceWithItsStarsAndSavesTheBestScore()
	{
		Player.Boot(1);
		BoardControl board = Player.Open(1);
		int bonuses = 0, stars = 0, score = 0;
		System.Action<int, int, int> done = (stage, s, n) => { bonuses++; score = s; stars = n; };
		BoardControl.onCompleteClearBonus += done;

		// This loop stops when the state leaves IDLE or the 25 moves run out.
		for (int i = 0; i < 25 && board.State == BoardControl.STATE.IDLE; i++)
		{
			Player.Tap(Player.GroupOf(g => g[0].ColorType == 1) ?? Player.GroupOf(g => true));
		}
		// Settle stops once the board is still, so extra frames let the clear bonus finish.
		Player.Run(3f);

		BoardControl.onCompleteClearBonus -= done;
		Assert.Equal(1, bonuses);
		Assert.InRange(stars, 1, 3);
		Assert.Equal(BoardControl.STATE.NONE, board.State);
		Data.Record record = DataContainer<Root>.Data.gameData.record;
		Assert.Equal(score, record.bestScore);
		Assert.Equal(1, record.bestStage);
	}

	[Fact]
	public void RunningOutOfMovesFailsAndContinueGivesFiveMoreWhileGivingUpCountsAFail()
	{
		// Seed 3 gives a board where avoiding colour 1 runs out the moves.
		Player.Boot(3);
		BoardControl board = Player.Open(1);
		int reports = 0;
		System.Action<bool, BoardControl.FAIL_TYPE> ended = (isClear, failType) => reports++;
		BoardControl.onClearStage += ended;
		while (Player.popup == null)
		{
			// never the goal's colour
			Player.Tap(Player.GroupOf(g => g[0].ColorType != 1));
		}
		BoardControl.onClearStage -= ended;
		// the fail is reported once
		Assert.Equal(1, reports);
		Assert.Equal("ContinuePopup", Player.popup);
		Assert.Equal(BoardControl.FAIL_TYPE.MOVE_COUNT, Player.popupParam);
		Assert.Equal(BoardControl.STATE.FAILED, board.State);

		// Continuing refills the moves to five.
		Player.Answer(true);

		Assert.Equal(5, board.TouchCnt);
		Assert.Equal(BoardControl.STATE.IDLE, board.State);
		while (Player.popup == null)
		{
			Player.Tap(Player.GroupOf(g => g[0].ColorType != 1));
		}
		Player.Answer(false);
		Assert.Equal(BoardControl.STATE.NONE, board.State);
		// levelData[0] holds stage 1.
		Assert.Equal(1, DataContainer<Root>.Data.levelData[0].StraightFailCount);
	}
}

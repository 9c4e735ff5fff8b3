using System;
using Data;
using PriveLio;
using Xunit;

public class ItemTests
{
	[Fact]
	public void AGroupOfFiveMakesAShootingStarAndTappingItClearsItsLine()
	{
		Player.Boot(1);
		BoardControl board = Player.Open(3);
		// a group of five: the tap makes an item
		int[] cell = Player.GroupOf(g => g.Count == 5);

		Player.Tap(cell[0], cell[1]);

		BlockControl star = BlockControl.Get(cell[0], cell[1]);
		Assert.Equal(BlockRef.BLOCK_TYPE.ITEM, star.BlockType);
		bool column = star.BlockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_COL;
		Assert.True(column || star.BlockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW);
		BlockControl[,] before = new BlockControl[9, 9];
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				before[x, y] = BlockControl.Get(x, y);
		int score = board.StageScore, moves = board.TouchCnt;

		Player.Tap(cell[0], cell[1]);

		// nine blocks scored for one move; off the line every block stays, or drops one row into a
		// cleared row
		Assert.Equal(score + (12 * 81 + 12 * 7) / 10 * 10, board.StageScore);
		Assert.Equal(moves - 1, board.TouchCnt);
		for (int x = 0; x < 9; x++)
		{
			for (int y = 0; y < 9; y++)
			{
				if (column && x != cell[0])
					Assert.Same(before[x, y], BlockControl.Get(x, y));
				else if (!column && y != 8)
					Assert.Same(before[x, y < cell[1] ? y : y + 1], BlockControl.Get(x, y));
			}
		}
	}

	[Fact]
	public void TwoLollipopsSetOffTogetherPlayTheRainbowWithAllItsRings()
	{
		Player.Boot(4);
		// lollipops at 0, 0 and 1, 0
		byte[] map = DataContainer<Root>.Data.levelData[2].blocker.mapData;
		map[0] = 24;
		map[9] = 25;
		Player.Open(3);

		Player.Press(0, 0);
		Player.Run(0.8f);

		Assert.Equal(10, Array.FindAll(UnityEngine.Object.FindObjectsOfType<tk2dSprite>(), s => s.spriteName == "rainbow_circle").Length);
	}

	[Fact]
	public void AnOwnedHammerIsSpentByOneUseAndACancelledOneIsNot()
	{
		Player.Boot(4);
		Wallet.Gain("hammer", 2, null);
		BoardControl board = Player.Open(3);
		ItemInfo hammer = Player.Item(BoardControl.ITEM_MODE.HAMMER);
		Assert.Equal("2", hammer.itemCount.text);

		// put down by a tap beside the board
		PlaySceneHandler.Instance.OnClickItem(hammer);
		Assert.Equal(BoardControl.ITEM_MODE.HAMMER, board.ItemMode);
		Player.Tap(4, -2);
		Assert.Equal(BoardControl.ITEM_MODE.NONE, board.ItemMode);
		Assert.Equal(2, Wallet.GetItemCount("hammer"));

		BlockControl above = BlockControl.Get(4, 5);
		PlaySceneHandler.Instance.OnClickItem(hammer);
		Player.Tap(4, 4);

		Assert.Equal(1, Wallet.GetItemCount("hammer"));
		Assert.Equal("1", hammer.itemCount.text);
		Assert.False(hammer.itemToggleButton.IsOn);
		Assert.Equal(BoardControl.ITEM_MODE.NONE, board.ItemMode);
		Assert.Same(above, BlockControl.Get(4, 4));
		Assert.Equal(30, board.TouchCnt);
	}

	[Fact]
	public void AnItemIsSpentOnlyWhenTheBoardUsesItNeverByTheAutomaticShuffle()
	{
		Player.Boot(4);
		Wallet.Gain("hammer", 1, null);
		Wallet.Gain("rowbreaker", 1, null);
		BoardControl board = Player.Open(3);

		// none owned: nothing is armed and the button shows buy
		ItemInfo paint = Player.Item(BoardControl.ITEM_MODE.PAINT);
		PlaySceneHandler.Instance.OnClickItem(paint);
		Assert.Equal(BoardControl.ITEM_MODE.NONE, board.ItemMode);
		Assert.False(paint.itemToggleButton.IsOn);
		Assert.True(paint.buySprite.activeSelf);

		// a board with no move: colours (x + 2y) % 4 of 1, 3, 5, 6; the block refilled at 0, 8
		// comes from the level's blue, red and yellow, so it cannot match its neighbours either
		int[] colours = { 1, 3, 5, 6 };
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				BlockControl.Get(x, y).ChangeColor(colours[(x + 2 * y) % 4]);
		Player.Run(1f);
		Assert.Null(Player.GroupOf(g => true));

		// the hammer's refill leaves no move, so the board shuffles; the row breaker is armed
		// while the shuffle is on its way
		ItemInfo row = Player.Item(BoardControl.ITEM_MODE.ROW_BREAKER);
		PlaySceneHandler.Instance.OnClickItem(Player.Item(BoardControl.ITEM_MODE.HAMMER));
		Player.Press(0, 8);
		Player.Run(0.5f);
		PlaySceneHandler.Instance.OnClickItem(row);
		Player.Settle();

		Assert.NotNull(Player.GroupOf(g => true));
		Assert.Equal(0, Wallet.GetItemCount("hammer"));
		Assert.Equal(1, Wallet.GetItemCount("rowbreaker"));
		Assert.True(row.itemToggleButton.IsOn);
		Assert.Equal(BoardControl.ITEM_MODE.ROW_BREAKER, board.ItemMode);

		Player.Tap(4, 4);

		Assert.Equal(0, Wallet.GetItemCount("rowbreaker"));
		Assert.Equal(BoardControl.ITEM_MODE.NONE, board.ItemMode);
	}

	[Fact]
	public void BoostersPickedAndOwnedArePlacedAtTheStartAndTakenFromTheWallet()
	{
		Player.Boot(4);
		Wallet.Gain("boosterpopcorn", 2, null);
		PlaySceneHandler.boosters = new[] { true, true, false };
		BoardControl board = Player.Open(3);
		PlaySceneHandler.boosters = new bool[3];
		// the boosters are placed a second after the intro
		Player.Run(2f);

		// the marshmallow was picked but not owned
		int popcorns = 0, items = 0;
		for (int x = 0; x < 9; x++)
		{
			for (int y = 0; y < 9; y++)
			{
				BlockControl bc = BlockControl.Get(x, y);
				items += bc.BlockType == BlockRef.BLOCK_TYPE.ITEM ? 1 : 0;
				popcorns += bc.BlockItem == BlockRef.BLOCK_ITEM.POPCORN ? 1 : 0;
			}
		}
		Assert.Equal(1, items);
		Assert.Equal(1, popcorns);
		Assert.Equal(1, Wallet.GetItemCount("boosterpopcorn"));
		Assert.Equal(0, Wallet.GetItemCount("boostermarshmallow"));
		Assert.Equal(BoardControl.STATE.IDLE, board.State);
	}
}

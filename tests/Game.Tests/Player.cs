using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// the engine stand-in is one static world: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays as the host does: boots the Director over a fresh data folder, opens a stage as the stage
/// map does, taps cells with the mouse and answers popups.
/// </summary>
public static class Player
{
	const float FRAME = 1f / 60f;

	public static string popup;
	public static object popupParam;
	static Action<object> answer;

	public static void Boot(int seed)
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		UnityEngine.Random.InitState(seed);
		popup = null;
		Scene.PopupHandler = (name, param, callback) => { popup = name; popupParam = param; answer = callback; };
		new GameObject("Director").AddComponent<Director>();
		Run(0.5f);
	}

	public static BoardControl Open(int stage)
	{
		PlaySceneHandler.stageToPlay = stage;
		Scene.ChangeTo("PlayScene");
		Settle();
		return BoardControl.Instance;
	}

	public static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += FRAME) EngineLoop.Frame(FRAME);
	}

	// frames until the board takes a tap, or a popup waits, or the stage is quit, and nothing moves.
	public static void Settle()
	{
		int still = 0;
		for (float t = 0; t < 60f && still < 30; t += FRAME)
		{
			EngineLoop.Frame(FRAME);
			BoardControl.STATE state = BoardControl.Instance.State;
			bool waiting = popup != null || state == BoardControl.STATE.IDLE || (state == BoardControl.STATE.NONE && t > 5f);
			still = waiting && BlockControl.AreAllBlocksStable ? still + 1 : 0;
		}
	}

	public static void Tap(int x, int y)
	{
		Press(x, y);
		Settle();
	}

	// presses and releases the mouse over cell x, y without waiting for the board.
	public static void Press(int x, int y)
	{
		Transform board = BoardControl.Instance.transform;
		Vector3 screen = Camera.main.WorldToScreenPoint(board.TransformPoint(BlockControl.GetPos(x, y)));
		Input.SetMouse(screen, true);
		EngineLoop.Frame(FRAME);
		Input.SetMouse(screen, false);
	}

	// the item bar's button for that item.
	public static ItemInfo Item(BoardControl.ITEM_MODE mode)
	{
		return Array.Find(PlaySceneHandler.Instance.itemInfos, i => i.itemMode == mode);
	}

	public static void Answer(object result)
	{
		popup = null;
		answer(result);
		Settle();
	}

	// a plain block's colour, 0 for anything else or a caged cell.
	public static int Colour(int x, int y)
	{
		BlockControl bc = BlockControl.Get(x, y);
		LayeredBlockControl lbc = LayeredBlockControl.Get(x, y);
		if (bc == null || lbc != null || bc.BlockType != BlockRef.BLOCK_TYPE.BLOCK) return 0;
		return (int)bc.BlockDetail;
	}

	// a plain cell whose group, as a tap there would crush it (the cell first), passes the test:
	// of two to four blocks if there is one, else of more; or null.
	public static int[] GroupOf(Func<List<BlockControl>, bool> test)
	{
		int[] big = null;
		for (int x = 0; x < 9; x++)
		{
			for (int y = 0; y < 9; y++)
			{
				if (Player.Colour(x, y) == 0)
					continue;
				BlockControl cell = BlockControl.Get(x, y);
				List<BlockControl> group = new List<BlockControl>((CrushBlockSet<BlockControl>)BoardControl.Instance.GetMatchedBlocks(cell)[0]);
				group.Remove(cell);
				group.Insert(0, cell);
				if (group.Count < 2 || !test(group))
					continue;
				if (group.Count <= 4)
					return new[] { x, y };
				big = big ?? new[] { x, y };
			}
		}
		return big;
	}

	// taps the cell a search found; a search that found none fails the test.
	public static void Tap(int[] cell)
	{
		Xunit.Assert.NotNull(cell);
		Tap(cell[0], cell[1]);
	}

	// the count a goal icon shows.
	public static string Goal(int index)
	{
		return PlaySceneHandler.Instance.gameClearMission.missionCounts[index].text;
	}

	// x, y is a neighbour of the block.
	public static bool Next(BlockControl b, int x, int y)
	{
		return Math.Abs(b.X - x) + Math.Abs(b.Y - y) == 1;
	}
}

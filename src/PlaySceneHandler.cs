using System.Linq;
using UnityEngine;
using PriveLio;
using Data;

/// <summary>
/// The play scene's handler: starts the chosen stage on the board, runs the item bar, and ends the
/// stage once, with the clear bonus or with the choice to continue or give up.
/// </summary>
public class PlaySceneHandler : Scene
{
	/// <summary>
	/// How a stage is entered.
	/// </summary>
	public enum PLAY_CONDITION
	{
		NORMAL,
	}

	public static PlaySceneHandler Instance { get; private set; }

	// The stage the scene opens with and the boosters picked for it (marshmallow, popcorn,
	// lollipop); whoever opens the scene sets them.
	public static int		stageToPlay = 1;
	public static bool[]	boosters = new bool[3];

	// The scene's parts, wired when the scene is built.
	public BoardControl board;
	public GameClearMission gameClearMission;
	public StartInfo startInfo;
	public ItemInfo[] itemInfos;
	public Animator babyJennyAnimator;

	private LevelData	levelData;
	private ItemInfo	armedItem;
	private bool		isArmedItemUsed;
	private bool		isEnded;
	private bool		isQuit;
	private bool		isMoved;
	private BoardControl.FAIL_TYPE failType;

	private void Awake()
	{
		PlaySceneHandler.Instance = this;
	}

	private void Start()
	{
		levelData = DataContainer<Root>.Data.levelData[stageToPlay - 1];

		// The board reports to the mission panel, and two of its events are raised unchecked.
		board.SetClearMission(gameClearMission);
		BoardControl.onComputeScore += OnComputeScore;
		BoardControl.onTouchedBlock += OnTouchedBlock;
		BoardControl.onBecomeStable += OnBecomeStable;
		BoardControl.onClearStage += OnClearStage;
		BoardControl.onCompleteClearBonus += OnCompleteClearBonus;

		board.InitGame(PLAY_CONDITION.NORMAL, levelData);
		board.NewGame();
		board.MarchingBlocks();

		foreach (ItemInfo item in itemInfos)
		{
			item.Activate();
			RefreshItem(item);
		}
	}

	// The owned count on an item's button, smaller for longer numbers.
	private void RefreshItem(ItemInfo item)
	{
		item.RefreshItemCount();
		item.itemCount.scale = AccessOption.GetCoinTextScale(Wallet.GetItemCount(item.invenId), 10);
	}

	private void OnDestroy()
	{
		BoardControl.onComputeScore -= OnComputeScore;
		BoardControl.onTouchedBlock -= OnTouchedBlock;
		BoardControl.onBecomeStable -= OnBecomeStable;
		BoardControl.onClearStage -= OnClearStage;
		BoardControl.onCompleteClearBonus -= OnCompleteClearBonus;

		if (PlaySceneHandler.Instance == this)
		{
			PlaySceneHandler.Instance = null;
		}
	}

	// The opening blocks have all marched in: the intro panel shows the stage and its goals.
	public void OnCompleteMarchingBlock()
	{
		string goals = string.Join(", ", levelData.goal.Select(g => g.Type.ToString().ToLower() + " " + g.detailType + " x" + g.targetValue).ToArray());
		startInfo.Init();
		startInfo.Set(goals, levelData.stage);
	}

	// The intro panel has finished: the boosters picked and owned are placed, then play begins.
	public void OnCompleteAnimationStageStart()
	{
		bool marshmallow = boosters[0] && Wallet.GetItemCount("boostermarshmallow") > 0;
		bool popcorn = boosters[1] && Wallet.GetItemCount("boosterpopcorn") > 0;
		bool lollipop = boosters[2] && Wallet.GetItemCount("boosterlollipop") > 0;

		if (marshmallow || popcorn || lollipop)
		{
			board.SetBooster(marshmallow, popcorn, lollipop);
		}
		else
		{
			board.SetBlockState();
			board.SetPause(false);
		}
	}

	// A button of the item bar was clicked: an owned item arms the board for the next tap, the
	// armed one is put down again.
	public void OnClickItem(ItemInfo item)
	{
		if (item == armedItem)
		{
			OnCancelItemUse(item.itemMode);
			return;
		}

		if (!item.isActive || armedItem != null || Wallet.GetItemCount(item.invenId) == 0)
		{
			item.itemToggleButton.IsOn = false;
			return;
		}

		armedItem = item;
		item.itemToggleButton.IsOn = true;
		board.SetItemMode(item.itemMode);
	}

	// The board marks the armed item used on the tap that uses it, and a row or column breaker's
	// effect clears that mark 1.8 s after its own use; the mark is kept here until the item is
	// spent or put down.
	private void Update()
	{
		if (armedItem != null && board.isAlreadyUseItem)
		{
			isArmedItemUsed = true;
		}
	}

	// The board used the armed item: one is spent. The automatic shuffle sends this too, with the
	// board's item mode, armed or not; no item has been used then, and nothing is spent.
	public void OnCompleteItemUse(BoardControl.ITEM_MODE itemMode)
	{
		if (armedItem == null || armedItem.itemMode != itemMode || !(isArmedItemUsed || board.isAlreadyUseItem))
		{
			return;
		}

		Wallet.Gain(armedItem.invenId, -1, null);
		Wallet.Save();
		board.isItemUsed = true;
		Disarm();
	}

	// The armed item was put down without being used.
	public void OnCancelItemUse(BoardControl.ITEM_MODE itemMode)
	{
		Disarm();
	}

	private void Disarm()
	{
		if (armedItem != null)
		{
			armedItem.itemToggleButton.IsOn = false;
			RefreshItem(armedItem);
			armedItem = null;
		}
		isArmedItemUsed = false;
		board.SetItemMode(BoardControl.ITEM_MODE.NONE);
	}

	// A lollipop swept count blocks at once; the effect has no art here.
	public void ShowHighScoreEffect(int count)
	{
	}

	// A goal count changed.
	public void UpdateClearMissionUI()
	{
		gameClearMission.UpdateMissionUI();
	}

	// Points scored; the floating score has no art here.
	private void OnComputeScore(int score, BlockControl bc)
	{
	}

	private void OnTouchedBlock(int count)
	{
		isMoved = true;
	}

	// Once the board has settled the goal counts are shown; after a move, shining cubes change
	// colour and frozen stars grow.
	private void OnBecomeStable(bool isStable)
	{
		if (isMoved && !isEnded)
		{
			isMoved = false;
			board.RefreshShiningCube();
			board.RefreshFrozenStar();
		}
		gameClearMission.UpdateMissionUI();
	}

	// The stage ends once: a second report of its end changes nothing.
	private void OnClearStage(bool isClear, BoardControl.FAIL_TYPE _failType)
	{
		if (isEnded)
		{
			return;
		}
		isEnded = true;

		if (isClear)
		{
			board.AnimationClearBonus();
		}
		else
		{
			failType = _failType;
			Scene.ShowPopup("ContinuePopup", failType, OnAnswerContinue);
		}
	}

	// The player continues (five more moves, or five more on the bombs) or gives up.
	private void OnAnswerContinue(object answer)
	{
		if ((bool)answer)
		{
			isEnded = false;
			board.ContinueFromFail(failType);
		}
		else
		{
			levelData.StraightFailCount++;
			levelData.SaveContext();
			board.QuitGame(false);
		}
	}

	// The clear bonus is over: the best score and stage are saved and the stage is quit.
	private void OnCompleteClearBonus(int stage, int score, int starCount)
	{
		if (isQuit)
		{
			return;
		}
		isQuit = true;

		Data.Record record = DataContainer<Root>.Data.gameData.record;
		bool isNewBest = score > record.bestScore;
		record.bestScore = Mathf.Max(record.bestScore, score);
		record.bestStage = Mathf.Max(record.bestStage, stage);
		DataContainer<Root>.Data.gameData.SaveContext();
		// a new best score may pass high-score achievements
		if (isNewBest)
		{
			AchievementReporter.Report(false);
		}

		levelData.StraightFailCount = 0;
		levelData.SaveContext();

		board.QuitGame(true, starCount);
	}
}

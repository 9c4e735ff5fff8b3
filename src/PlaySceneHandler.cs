using UnityEngine;

/// <summary>
/// The play scene's handler: the board and the mission panel report to it.
/// </summary>
public class PlaySceneHandler : Scene
{
	/// <summary>
	/// How a stage is entered.
	/// </summary>
	public enum PLAY_CONDITION
	{
		NORMAL,
		RETRY,
	}

	public static PlaySceneHandler Instance { get; private set; }

	// The scene's parts, wired when the scene is built.
	public BoardControl board;
	public GameClearMission gameClearMission;
	public StartInfo startInfo;
	public ItemInfo[] itemInfos;
	public Animator babyJennyAnimator;

	private void Awake()
	{
		PlaySceneHandler.Instance = this;
	}

	private void OnDestroy()
	{
		if (PlaySceneHandler.Instance == this)
		{
			PlaySceneHandler.Instance = null;
		}
	}

	// The board used the armed item.
	public void OnCompleteItemUse(BoardControl.ITEM_MODE itemMode)
	{
	}

	// The armed item was put down without being used.
	public void OnCancelItemUse(BoardControl.ITEM_MODE itemMode)
	{
	}

	// A lollipop swept count blocks at once.
	public void ShowHighScoreEffect(int count)
	{
	}

	// A goal count changed.
	public void UpdateClearMissionUI()
	{
	}

	// The stage intro panel has finished.
	public void OnCompleteAnimationStageStart()
	{
	}

	// The opening blocks have all marched in.
	public void OnCompleteMarchingBlock()
	{
	}
}

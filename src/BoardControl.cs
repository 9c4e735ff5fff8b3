using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

using PriveLio;
using PriveLio.Diagnostics;

using Data;

/// <summary>
/// Awake stores the live component in the static instance, so other code reaches the board through
/// Instance; a second BoardControl that wakes later replaces the first in that field.
/// </summary>
public class BoardControl : MonoBehaviour {
    /// <summary>
    /// Why the stage failed. onClearStage passes NONE with a clear, MOVE_COUNT when moves run out
    /// on a move-limited level, and MOVEBOMB when a move bomb's explosion finishes;
    /// ContinueFromFail uses it to add five moves or to revive the bombs.
    /// </summary>
    public enum FAIL_TYPE {
        NONE, MOVE_COUNT, MOVEBOMB
    }
    /// <summary>
    /// Board phases. Several routines write the state field directly instead of going through the
    /// State property (InitGame, NewGame, QuitGame, ContinueFromFail and the item effects that set
    /// ANIMATE), which skips both the CLEAR/FAILED lock and the stability check in the setter.
    /// </summary>
    public enum STATE {
        NONE, IDLE, POP, DROP, ANIMATE, GEN, PAUSE,
        SHUFFLE, KILL_SINKER, ITEM_MERGE, MULTI_ITEM_PROC, CLEAR, FAILED,
    }
    /// <summary>
    /// Seconds. It is the default drop speed, and plus 0.04 s it is the wait for blocks to land
    /// after a fast item chain before the board is refilled.
    /// </summary>
    public const float BLOCK_DROP_SPEED = 0.18f;
    /// <summary>
    /// Passed as crushSpeed to the merge and ripple crushes, and used as the pause between two
    /// collected sinkers in CoProcessAfterGetSinker.
    /// </summary>
    private const float BLOCK_CRUSH_SPEED = 0.083f;
    public static float BLOCK_SCALE_ADJUST = 1.17f;
    /// <summary>
    /// Duration of the press-preview scale tweens, the pause between clear-bonus and booster steps,
    /// and the delay before simple shining-cube counts are redone; it is also subtracted from a
    /// lollipop's y position when the lollipop is lifted for its effect.
    /// </summary>
    private const float BLOCK_MOVE_SPEED = 0.2f;
    /// <summary>
    /// Length of one block's recolour animation in CoChangeBlockColor.
    /// </summary>
    private const float BLOCK_SCALE_SPEED = 0.266f;
    /// <summary>
    /// Pause between recolour groups in CoChangeBlockColor.
    /// </summary>
    private const float BLOCK_NEXT_SCALE_SPEED = 0.116f;

    /// <summary>
    /// Score for each of the first two clear-bonus steps; CoAnimationClearBonusSetup uses fixed
    /// 400, 600, 800 and 1000 for later steps.
    /// </summary>
    private const int SCORE_FINAL_BONUS_VALUE = 200;    
    /// <summary>
    /// Also the value InitGame gives MinCrushBlockCount, so on a fresh level a group needs at least
    /// 2 blocks to pop.
    /// </summary>
    private const int SCORE_BONUS_START_BLOCK_COUNT = 2;
    /// <summary>
    /// Normal scoring weight in ComputeScore; for example 4 blocks give 4 * 4 * 12 + 2 * 12 = 216,
    /// rounded down to 210.
    /// </summary>
    private const int SCORE_WEIGHT = 12;
    /// <summary>
    /// Weight used while the clear bonus sets off its items; for example 3 blocks give 3 * 3 * 6 +
    /// 1 * 6 = 60, which is already a multiple of ten.
    /// </summary>
    private const int SCORE_WEIGHT_FOR_BONUS = 6;

    /// <summary>
    /// Null until Awake runs, so Instance cannot be used before the board object has loaded.
    /// </summary>
    private static BoardControl instance = null;
    public static BoardControl Instance {
        get {
            return instance;
        }
    }
    
    /// <summary>
    /// InitGame sets this from levelData.stage, and Byte2Board puts it in the name of the stage
    /// start event.
    /// </summary>
    public int StageNum {
        get {
            return stageNum;
        }
        set {
            stageNum = value;
        }
    }
    /// <summary>
    /// ComputeScore and the clear bonus add to the backing field; InitGame and NewGame set it back
    /// to 0.
    /// </summary>
    public int StageScore {
        get {
            return stageScore;
        }
        set {
            stageScore = value;
        }
    }

    /// <summary>
    /// Update adds Time.deltaTime to this every frame in every state, and the tap, item, aurora and
    /// recolour paths set it back to 0 when they begin.
    /// </summary>
    public float StateElpSec {
        get { return stateElpSec; }
        set { stateElpSec = value; }
    }

    //보드의 가운데가 어딘지를 나타번다.
    public float CenterX { get; private set; }

    /// <summary>
    /// Armed in-game item. While it is not NONE the press preview is skipped and ActionTouchedBlock
    /// applies the item instead of popping a group.
    /// </summary>
    public enum ITEM_MODE {
        NONE, HAMMER, ROW_BREAKER, COL_BREAKER, LOLLIPOP, PAINT
    }

    /// <summary>
    /// Raised with the score of one scoring step and the block it is credited to.
    /// </summary>
    public static event Action<int, BlockControl> onComputeScore;
    /// <summary>
    /// Raised with the number of blocks counted by a finished pop or item chain; clear-bonus chains
    /// do not raise it.
    /// </summary>
    public static event Action<int> onCompletePopAnimation;
    /// <summary>
    /// Raised with true and NONE on a clear, or with false and the fail type on a loss.
    /// </summary>
    public static event Action<bool, FAIL_TYPE> onClearStage;
    /// <summary>
    /// Raised by BecomeStable each time the board settles, before the clear and fail outcome is
    /// reported.
    /// </summary>
    public static event Action<bool> onBecomeStable;
    /// <summary>
    /// Raised with the number of blocks a move affected; the hammer, in-game lollipop and breaker
    /// paths raise it only when their effect ends.
    /// </summary>
    public static event Action<int> onTouchedBlock;
    /// <summary>
    /// Raised when the clear bonus finishes, with the stage number, the mission score and the star
    /// count.
    /// </summary>
    public static event Action<int, int, int> onCompleteClearBonus;

    /// <summary>
    /// Groups smaller than this shake instead of popping, and CheckMatchAbleAndShuffle recolours
    /// the board when no group reaches it.
    /// </summary>
    public int MinCrushBlockCount {
        get {
            return minCrushBlockCount;
        }
        set {
            minCrushBlockCount = value;
        }
    }

    /// <summary>
    /// Once CLEAR or FAILED is set, every later assignment is ignored until code writes the field
    /// directly. Entering IDLE with all blocks settled runs the win/lose check.
    /// </summary>
    public STATE State {
        get {
            return state;
        }
        set {
            // Assigning the current value returns at once, so setting IDLE again while already
            // idle does not run BecomeStable a second time.
            if (value == state) {
                return;
            }
            if (state == STATE.CLEAR || state == STATE.FAILED) {
                return;
            }
            state = value;
            if (state == STATE.IDLE && BlockControl.AreAllBlocksStable) {
                BecomeStable(true);
            }
        }
    }

    /// <summary>
    /// True while a touched group is still being crushed; ActionTouchedBlock uses prevCrushSet to
    /// refuse a block that is already being popped.
    /// </summary>
    public bool IsCrushing {
        // prevCrushSet is null before the first tap and after OnDisable, which reads as not
        // crushing.
        get {
            return prevCrushSet != null && prevCrushSet.Count > 0;
        }
    }

    /// <summary>
    /// Cake bookkeeping that InitGame clears; BecomeStable lets each manager in cakeManagerList
    /// take two hits again, and BreakWholeCake looks cakes up by their number in cakeList.
    /// </summary>
    public int howManyCake = 0;
    public List<CakeManager> cakeManagerList = new List<CakeManager>();
    public Dictionary<int, BlockControl[]> cakeList = new Dictionary<int, BlockControl[]>();

    /// <summary>
    /// Moves counted since each spawn type last spawned, keyed by the converted sd.BlockNum;
    /// ReGenerate spawns a type once its count reaches spawnInterval, and SpawnBlock sets it back
    /// to 0 after placing any.
    /// </summary>
    private Dictionary<int, int> touchCountForInterval = new Dictionary<int, int>();
    /// <summary>
    /// Only types registered in InitGame have keys. Byte2Board, spawns and tracked deck draws add
    /// to them, ReduceAliveCount takes away, and SpawnBlock compares them with each type's minimum
    /// and maximum on the board.
    /// </summary>
    public Dictionary<int, int> aliveCount = new Dictionary<int, int>(); //현재 보드위에서 얼마나 살아있는지
    /// <summary>
    /// How many more of each spawn type may still appear; ReGenerate skips a type at 0 or below,
    /// and SpawnBlock never places more than what is left.
    /// </summary>
    private Dictionary<int, int> remainSpawnCount = new Dictionary<int, int>();//나머지 스폰 갯수는 몇개인지
    /// <summary>
    /// Camera whose screen rays pick the block under the pointer in ReleaseBlock and
    /// ShowTouchedBlockSet.
    /// </summary>
    public Camera cam;
    /// <summary>
    /// Dashed outline around the playable cells; NewGame hides it, and Byte2LayeredBoard positions
    /// it, feeds it the outlined cells and shows it.
    /// </summary>
    public DashBoundBoard bound;

    /// <summary>
    /// Sequence built by MarchingBlocks for the entry drop; OnDisable and StopAllBlockAction kill
    /// it.
    /// </summary>
    private Sequence marchingBlks;
    private int stageNum = 1;

    public HashSet<BlockControl> tempNormalBlockSet = new HashSet<BlockControl>();//알에서 이동으로 바뀔때 블럭이 있었는지 임시 저장(아이스크림, 버블피쉬 체크)
    /// <summary>
    /// Items on the board. Update refreshes their paired-item highlight while idle,
    /// CoActionTouchedBlockItem removes items it crushes, and InitGame clears the set.
    /// </summary>
    public HashSet<BlockControl> onBoardItemList = new HashSet<BlockControl>();//보드위의 아이템들

    public HashSet<BlockControl> movingBlockList = new HashSet<BlockControl>();
    /// <summary>
    /// The 0-based colours that can appear, from GetColorIndices; NewGame passes them to
    /// Generator.Make when the level asks for generated colours.
    /// </summary>
    private List<int> colorIndices = new List<int>();
  
    /// <summary>
    /// Blocks counted by the running pop or item chain; it feeds ComputeScore and
    /// onCompletePopAnimation and is reset when each action starts.
    /// </summary>
    private int blockCount;
    private int minCrushBlockCount = 2;

    /// <summary>
    /// True once the stage start event has been sent; QuitGame sends the matching end event and
    /// clears it.
    /// </summary>
    private bool isStartDwatt = false;

    /// <summary>
    /// When false, Update reads no presses or releases at all, whatever the state.
    /// </summary>
    public bool EnableInput = true;
    /// <summary>
    /// While true, SetBlockState returns at once. RefreshShiningCube and ActionTouchedBlockItem set
    /// it; InvokeSetBlockState, ReleaseBlock and the last finishing item routine clear it.
    /// </summary>
    private bool isAnimationShiningCube = false;

    /// <summary>
    /// CoWaitAnimationTime polls this every 0.5 s and decides clear or fail only after it goes
    /// false or the wait passes 3 s.
    /// </summary>
    public bool isAnimateItem = false;
    private bool isAnimateSinkerCollect = false;
    /// <summary>
    /// In DropBlocksTeleportStage it chooses a 0.045 s drop instead of BLOCK_DROP_SPEED.
    /// </summary>
    private bool isAnimateItemFast = false;//일반 톡킹 이펙트 같은 경우 처리 속도에 제한(시간경과에 의해)을 줌. 이 변수는 그리 것을 예외하기 위해사용용

    /// <summary>
    /// In the fast item chain the end wait is accumulationAnimationTime minus this value; the
    /// action entry points set both fields to 0 before a chain starts.
    /// </summary>
    private float waitTime;//아이템 이펙트를 한번에 표현하기 위해.
    /// <summary>
    /// CoActionTouchedBlockItem adds blockBreakingGap to it for each crushed block, and the routine
    /// that finishes a chain waits out the excess only while the total stays under 1.5 s, or 2.5 s
    /// in the fast chain.
    /// </summary>
    private float accumulationAnimationTime;

    /// <summary>
    /// Shuffled colour deck of 1-based colours, one entry per weight point, built by
    /// GetColorIndices.
    /// </summary>
    public int[] regenColors;
    /// <summary>
    /// Next deck slot to draw; the draw methods wrap it to 0 at the end of the deck.
    /// </summary>
    private int regenColorIndex = 0;
    /// <summary>
    /// Deck length, equal to the sum of the six colour weights.
    /// </summary>
    private int regenTotalCount = 0;

    /// <summary>
    /// The two colours a simple shining cube swaps between, stored 1-based by InitGame.
    /// </summary>
    public int[] simpleShiningCubeColorList = new int[2];
    private CrushBlockSet<BlockControl> touchedSet = null;
    /// <summary>
    /// The group shown shrunk while the pointer is held; ReleaseBlock scales it back to normal and
    /// empties it.
    /// </summary>
    private CrushBlockSet<BlockControl> touchedSetForShowing = new CrushBlockSet<BlockControl>();
    /// <summary>
    /// Blocks of taps still being crushed. The first tap stores its matched set object here, later
    /// taps add their blocks to it, and the crush routines take blocks out as they pop.
    /// </summary>
    private CrushBlockSet<BlockControl> prevCrushSet;

    /// <summary>
    /// Set by InitGame; NewGame, GetColorIndices, AddUsedTouchCnt, ReGenerate and the clear bonus
    /// all read it.
    /// </summary>
    private LevelData levelData = null;

    public bool isSimpleShiningCube = false;
    /// <summary>
    /// Set by Byte2TelePorter and cleared by InitGame; it routes drops through
    /// DropBlocksTeleportStage and makes GetDeActivatedBlock check whether new blocks can reach
    /// each cell.
    /// </summary>
    public bool isTelePortStage = false;

    /// <summary>
    /// Set once an armed item has been applied; SetItemMode clears it when an item is armed, and
    /// ReleaseBlock cancels the item on a release over nothing only while it is still false.
    /// </summary>
    public bool isAlreadyUseItem = false;
    /// <summary>
    /// Set by NewGame from whether any freezers were placed.
    /// </summary>
    private bool isFreezerStage = false;
    /// <summary>
    /// The first RefreshFrozenStar call on a board with freezers grows a star at once and sets
    /// this.
    /// </summary>
    private bool isGameStarted = false;
    /// <summary>
    /// When set, the next RefreshFrozenStar call clears it and grows nothing.
    /// </summary>
    public bool isItemUsed = false;
    public bool isClearFrozenStarStage = false;

    public bool isMakingIceCream = false;
    /// <summary>
    /// While false, OnMakers skips the makers and settles the board straight away; the
    /// lollipop-combo path clears it and the fast chain sets it again when it ends.
    /// </summary>
    public bool letsMakeIceCream = true;

    /// <summary>
    /// Text mesh that ShowTestLog writes the saved best stage into.
    /// </summary>
    public tk2dTextMesh textLog;

    private int stageScore = 0;
    private float stateElpSec = 0;
    private STATE state;
    /// <summary>
    /// Move limit of the level; 0 means no limit, and then no move-count fail is ever reported.
    /// </summary>
    public int touchLimit = 0;
    /// <summary>
    /// Set to 0 by InitGame.
    /// </summary>
    public float timeLimit = 0;
    /// <summary>
    /// On move-limited levels, the moves left; it is written through TouchCnt so the mission
    /// display follows.
    /// </summary>
    private int touchCount = 0;
    /// <summary>
    /// Six counters that InitGame sets to zero for each level.
    /// </summary>
    public int[] usedItems;
    private int needScore = 0;
    private int hardCnt = 0;
    /// <summary>
    /// Move count seen by the last AnimationAurora run, so the auroras go off at most once per
    /// move.
    /// </summary>
    private int prevTouchCnt = 0;
    /// <summary>
    /// Frozen star count at the last check; RefreshFrozenStar compares it with the current count to
    /// tell whether any star was cleared.
    /// </summary>
    public int prevFrozenStarCount = 0;

    /// <summary>
    /// Goal, score and star tracker; scoring and every target update go through it, so
    /// SetClearMission must run before play starts.
    /// </summary>
    private GameClearMission clearMission = null;

    /// <summary>
    /// Set once a clear or fail has been decided; it stops a second report and stops bomb
    /// countdowns, and ContinueFromFail clears it.
    /// </summary>
    public bool endStage = false;
    /// <summary>
    /// Lowered by the number of blocks each tap or hammer removes.
    /// </summary>
    public int remainBlockCount;

    /// <summary>
    /// Set through SetItemMode; read by input handling and passed on to crash effects.
    /// </summary>
    public ITEM_MODE itemMode = ITEM_MODE.NONE;

    public float movedSize = 0;
    /// <summary>
    /// Set when two or more lollipops merge; it makes CoActionTouchedBlockItem destroy the lollipop
    /// targets one per frame, and the routine that finishes the chain clears it.
    /// </summary>
    public bool isDoubleLollipop = false;

    private int howManyT;
    /// <summary>
    /// Stops DropBlocksTeleportStage from starting a second drop; Update clears it on every idle
    /// frame.
    /// </summary>
    public bool isTeleporting;
    /// <summary>
    /// Grows by one with each DestroyBlockerAfterWait call, so each call waits 0.025 s longer than
    /// the one before.
    /// </summary>
    public int blockerDestroyTerm;

    /// <summary>
    /// Teleporter entry numbers per cell, 0 where there is none; Byte2TelePorter fills this map and
    /// outTelePortMap, and ResetTeleportList zeroes both.
    /// </summary>
    public int[,] inTelePortMap = new int[AccessOption.CELL_X, AccessOption.CELL_Y];
    public int[,] outTelePortMap = new int[AccessOption.CELL_X, AccessOption.CELL_Y];
    /// <summary>
    /// Every teleporter object placed this level; ResetTeleportList crushes and clears them.
    /// </summary>
    public List<TeleportManager> teleportList = new List<TeleportManager>();
    /// <summary>
    /// Teleporter manager per cell, sized 9 x 9; null where the cell has no teleporter.
    /// </summary>
    public TeleportManager[,] teleportManagerList = new TeleportManager[9, 9];
    /// <summary>
    /// One list of cells per teleport path, in the order blocks move along it; SetTeleportLine
    /// builds them and InitGame clears them.
    /// </summary>
    private List<List<TeleportPath>> teleportPathList = new List<List<TeleportPath>>();
    /// <summary>
    /// Back panel per cell, null where the layer tile is EMPTY; ResetBoard returns the panels and
    /// empties it.
    /// </summary>
    public BlockBackPanel[,] backPanelBoard = new BlockBackPanel[AccessOption.CELL_X, AccessOption.CELL_Y];
    /// <summary>
    /// Lowest playable row of each of the 9 columns, -1 until Byte2LayeredBoard finds one; sinker
    /// collection and teleport paths start from it.
    /// </summary>
    public int[] bottomRowNumForSinker = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1 };
    /// <summary>
    /// Cells the makers may take over, refilled by SetNormalBlockQueueMakers just before makers
    /// act.
    /// </summary>
    public Queue<BlockControl> normalBlockQueue4Makers = new Queue<BlockControl>();
    public Queue<BlockControl> teleportingBlockQueue = new Queue<BlockControl>();

    /// <summary>
    /// The setter pushes every change to the mission display, so writing the field directly would
    /// leave the shown move count stale.
    /// </summary>
    public int TouchCnt {
        get {
            return touchCount;
        }
        set {
            touchCount = value;
            if (clearMission != null) {
                clearMission.SetMoveCount(touchCount);
            }
        }
    }
    /// <summary>
    /// Moves spent this stage; InitGame and NewGame set it back to 0.
    /// </summary>
    public int UsedTouchCnt { get; set; }
    /// <summary>
    /// Counts a used move and moves each spawn type's interval counter on, but only while that type
    /// is below its board maximum; a type at its cap does not build up credit toward its next
    /// spawn.
    /// </summary>
    private void AddUsedTouchCnt() {
        // The move is counted before the spawn timers move on.
        UsedTouchCnt++;
        if (levelData.spawnDataArray != null) {
            // Every spawn entry is visited with the keys InitGame registered, so both dictionary
            // lookups below expect InitGame to have run with this same spawnDataArray.
            foreach (SpawnData sd in levelData.spawnDataArray) {
                int newBlockType = sd.BlockNum;
                // Types 33 and 34 are looked up under ROBOT_BLOCK because InitGame registers their
                // alive count under that key.
                if (sd.BlockNum == 33 || sd.BlockNum == 34) {
                    newBlockType = (int)BlockRef.DETAIL_TYPE.ROBOT_BLOCK; //AliveScount를 체크하기 때문에 1차 log와 값을 맞추기 위해
                }
                // A type already at or above maxAliveOnBoard gets no credit this move; for example
                // with a maximum of 3 and 3 alive, its counter stays where it is until one is
                // cleared.
                if (sd.maxAliveOnBoard > aliveCount[newBlockType])
                    touchCountForInterval[sd.BlockNum]++;
            }
        }
    }
    /// <summary>
    /// Goes through the TouchCnt setter so the mission display updates; ContinueFromFail adds 5
    /// moves this way.
    /// </summary>
    public void AddTouchCnt(int plusCount) {
        TouchCnt = TouchCnt + plusCount;
    }

    /// <summary>
    /// Registers this component as the shared Instance as soon as the object loads.
    /// </summary>
    private void Awake() {
        instance = this;
    }

    /// <summary>
    /// Writes the saved best stage number into the debug text mesh.
    /// </summary>
    private void ShowTestLog() {
        
        textLog.text = (DataContainer<Root>.Data.gameData.record.bestStage).ToString();
        
    }

    /// <summary>
    /// Input is read only when the board can accept a move: not cleared, failed, unset or
    /// animating, and with no block still being processed.
    /// </summary>
    private void Update() {
        // The timer runs in every state, including PAUSE and NONE.
        stateElpSec += Time.deltaTime;

        if (state == STATE.IDLE) {
            // The paired-item highlight is refreshed only while idle, and only when items exist.
            if (onBoardItemList.Count != 0) {
                ShowDoubleItemsEffect();
            }

            // An idle board means any teleport drop has finished, so the next
            // DropBlocksTeleportStage may start.
            isTeleporting = false;
        } else {
        }
        if (EnableInput) {
            if (state == STATE.CLEAR) {
                return;
            } else if (state == STATE.FAILED) {
                return;
            } else if (state == STATE.NONE) {
                return;
            } else if (state == STATE.ANIMATE) {
                return;
            } else if (BlockControl.HotBlockCount > 0) {
                // 처리중인 블럭이 있으면 입력을 막는다.
                return;
            }

            // While held, the group under the finger is shown shrunk; the move itself happens on
            // release.
            if (Input.GetMouseButton(0) && itemMode == ITEM_MODE.NONE) {
                ShowTouchedBlockSet();
            }

            // A release is handled in every item mode, since the release is where a tapped block
            // or an armed item is acted on.
            if (Input.GetMouseButtonUp(0)) {
                ReleaseBlock();
            }
        }
        else {
        }
    }

    private void OnEnable() {
    }

    /// <summary>
    /// Clearing prevCrushSet makes IsCrushing false, so blocks are not refused as in flight after
    /// the board is enabled again.
    /// </summary>
    private void OnDisable() {
        prevCrushSet = null;

        if (marchingBlks != null) {
            // Killing the entry sequence stops its remaining callbacks from moving blocks.
            HOTween.Kill(marchingBlks);
        }
    }
    /// <summary>
    /// Read-only view of the armed item for other components.
    /// </summary>
    public ITEM_MODE ItemMode {
        get {
            return itemMode;
        }
    }
    /// <summary>
    /// Must run before InitGame, which calls Reset and Setup on the mission.
    /// </summary>
    public void SetClearMission(GameClearMission _clearMission) {
        Debugger.Assert(_clearMission != null, "BoardControl.SetClearMission : clearMission is null");
        clearMission = _clearMission;
    }


    /// <summary>
    /// Pulls the next colour from the shuffled regenColors deck, wrapping to the start when the
    /// deck runs out; "except" skips one colour, so if every entry equals it this loop never ends.
    /// </summary>
    public int GetRandomColorIndex(int except = -1) {
        // Guards a cursor left at or past the end, so the first read below is always inside the
        // deck.
        if (regenColorIndex >= regenTotalCount) {
            regenColorIndex = 0;
        }

        int colorIndex = -1;
        do {
            // Post-increment reads the current slot and moves on; in a 100-slot deck, drawing slot
            // 99 leaves the cursor at 100, which wraps to 0 just below.
            colorIndex = regenColors[regenColorIndex++];
            if (regenColorIndex >= regenTotalCount) {
                regenColorIndex = 0;
            }
        }
        while (colorIndex == except);

        // Always a deck entry, so a 1-based colour.
        return colorIndex;
    }
    /// <summary>
    /// Same deck draw as GetRandomColorIndex, but also counts the drawn colour as alive on the
    /// board when that colour is tracked in aliveCount.
    /// </summary>
    public int GetRandomColorIndexConsideringSpawn(int except = -1) {
        // Same cursor guard and draw loop as GetRandomColorIndex, so both methods advance the one
        // shared deck.
        if (regenColorIndex >= regenTotalCount) {
            regenColorIndex = 0;
        }

        int colorIndex = -1;
        do {
            colorIndex = regenColors[regenColorIndex++];

            if (regenColorIndex >= regenTotalCount) {
                regenColorIndex = 0;
            }
        }
        while (colorIndex == except);

        // A colour has a counter only when a spawn entry of that type was registered in InitGame,
        // so most draws change no count.
        if (aliveCount.ContainsKey(colorIndex)) {
            aliveCount[colorIndex]++;
        }

        return colorIndex;
    }

    /// <summary>
    /// Builds the colour deck from the level's percentages and returns the colour indices that can
    /// appear. After more than 4 straight fails the easy table is used if present; with no table
    /// every colour gets 20.
    /// </summary>
    private List<int> GetColorIndices() {
        // Reads levelData, so it must run after InitGame has stored it.
        Debugger.Assert(levelData != null, "BoardControl::GetColorIndices _ levelData is null");

        List<int> probability = null;
        // Five or more straight fails switch to the easy table.
        if (levelData.StraightFailCount > 4) {
            // With no easy table, the normal table is used even past the fail threshold.
            if (levelData.easyRegenProbability != null) {
                probability = new List<int>() {
                    levelData.easyRegenProbability.blue,
                    levelData.easyRegenProbability.red,
                    levelData.easyRegenProbability.purple,
                    levelData.easyRegenProbability.yellow,
                    levelData.easyRegenProbability.green,
                    levelData.easyRegenProbability.orange,
                };
            }
            else if (levelData.normalRegenProbability != null) {
                probability = new List<int>() {
                    levelData.normalRegenProbability.blue,
                    levelData.normalRegenProbability.red,
                    levelData.normalRegenProbability.purple,
                    levelData.normalRegenProbability.yellow,
                    levelData.normalRegenProbability.green,
                    levelData.normalRegenProbability.orange,
                };
            }
        }
        else if (levelData.normalRegenProbability != null) {
            // Below the fail threshold only the normal table is read; without it the default
            // weights below apply.
            probability = new List<int>() {
                levelData.normalRegenProbability.blue,
                levelData.normalRegenProbability.red,
                levelData.normalRegenProbability.purple,
                levelData.normalRegenProbability.yellow,
                levelData.normalRegenProbability.green,
                levelData.normalRegenProbability.orange,
            };
        }

        if (probability == null) {
            // Equal default weights make every colour equally likely.
            probability = new List<int> { 20, 20, 20, 20, 20, 20 };
        }

        // Indices are 0-based here, but the deck stores index + 1 because block colour 0 means no
        // block.
        List<int> indices = new List<int> { 0, 1, 2, 3, 4, 5 };

        // The deck length is rebuilt from scratch on every call.
        regenTotalCount = 0;
        // A colour with weight 0 is dropped from indices, so the deck walk below never lands on
        // it.
        for (int i = 0; i < probability.Count; ++i) {
            if (probability[i] == 0) {
                // Remove takes a value, not a position; because the list holds 0 to 5, it drops
                // colour i even after earlier removals have shifted the list.
                indices.Remove(i);
            }

            // The deck length is the sum of the weights; for example six weights of 20 give a
            // 120-entry deck.
            regenTotalCount += probability[i];
        }

        // The cursor restarts so the new deck is read from its first slot.
        regenColorIndex = 0;
        // One entry per weight point; weights 30, 30, 20, 20, 0, 0 give a 100-slot deck with four
        // colours.
        regenColors = new int[regenTotalCount];

        int count = 0;
        int j = 0;
        // Fills the deck in a random slot order, giving each colour in indices as many slots as
        // its weight, one colour run after another.
        BMTool.ExecuteForEachRandomIndex(0, regenTotalCount - 1, (i) => {
            // j moves to the next listed colour once count reaches the current colour's weight;
            // with weights 30 and 10 over indices {0, 1}, the first 30 visited slots get 1 and the
            // last 10 get 2.
            if (probability[indices[j]] <= count) {
                j++;
                count = 0;
            }

            regenColors[i] = (indices[j] + 1);
            count++;

            return true;
        });

        // Returns the 0-based colours that kept a non-zero weight.
        return indices;
    }

    /// <summary>
    /// Resets all per-level state and loads the level data. It must run before NewGame, which reads
    /// levelData, colorIndices and the spawn tables set here.
    /// </summary>
    public void InitGame(PlaySceneHandler.PLAY_CONDITION condition, LevelData lvData) {
                
        lvData.SaveContext();
        Debugger.Assert(true, "BoardControl.InitGame : condition is null");

        // Per-level collections are emptied first so nothing from the previous level carries over.
        cakeList.Clear();
        cakeManagerList.Clear();
        howManyCake = 0;

        teleportPathList.Clear();

        onBoardItemList.Clear();
        isMakingIceCream = false;
        isClearFrozenStarStage = false;
        
        // The smallest poppable group starts at SCORE_BONUS_START_BLOCK_COUNT (2).
        MinCrushBlockCount = SCORE_BONUS_START_BLOCK_COUNT;

        // Written directly, so a CLEAR or FAILED state left by the last level does not block the
        // reset.
        state = STATE.NONE;
		itemMode = ITEM_MODE.NONE;
        
        // Returns the previous board's blocks, tiles, panels and teleporters to the pool.
        ResetBoard();
        BlockControl.SetInitBlockCount();

        // The limits go back to 0 here, and only touchLimit is set again below from the level's
        // limit condition.
        touchLimit = 0;
        timeLimit = 0;
        endStage = false;

        // Animation flags left set by an interrupted level would keep the end check waiting and
        // the drop speed wrong.
        isAnimateItem = false;
        isAnimateSinkerCollect = false;
        isAnimateItemFast = false;
        isTelePortStage = false;

        // From here on levelData points at the new level.
        levelData = lvData;
        isAlreadyUseItem = false;

        // The three spawn dictionaries are emptied and rebuilt below from the spawn entries.
        touchCountForInterval.Clear();
        aliveCount.Clear();
        remainSpawnCount.Clear();

        // Byte2LayeredBoard writes a column's row only while it is -1, so all nine must be reset
        // before the new layer map is read.
        for (int i = 0; i < bottomRowNumForSinker.Length; ++i) {
            bottomRowNumForSinker[i] = -1;
        }

        // Spawn entries that allow multiple colours are rewritten to their multi-colour type here,
        // so every later lookup by sd.BlockNum uses the converted key.
        if (levelData.spawnDataArray != null) {
            foreach (SpawnData sd in levelData.spawnDataArray) {
                if (sd.allowMultiColor) {
                    sd.BlockNum = BlockControl.ConvertBlockTypeForMultiColor(sd.BlockNum);
                }

                // Each spawn type's interval counter starts at 0 moves.
                touchCountForInterval[sd.BlockNum] = 0;
                // Types 33 and 34 share one alive counter under ROBOT_BLOCK, so their board limits
                // are counted together.
                if (sd.BlockNum == 33 || sd.BlockNum == 34) { //33:aurora, 34:color
                    aliveCount[(int)BlockRef.DETAIL_TYPE.ROBOT_BLOCK] = 0;
                } else {
                    aliveCount[sd.BlockNum] = 0;
                }
            }
        }

        // Stage number and score come fresh from the level.
        stageNum = levelData.stage;
        stageScore = 0;

        // Reset and Setup run before the spawn limits below, because goal counts are read from the
        // mission there.
        clearMission.Reset();
        clearMission.Setup(levelData);

        LimitCondition lcond = levelData.limitCondition;
        
        if (levelData.spawnDataArray != null) {
            foreach (SpawnData sd in levelData.spawnDataArray) {
                // When a spawn type is also a goal, the goal count caps how many can spawn;
                // otherwise spawnLimit is used and -1 means practically unlimited (9999).
                if (sd.limitIsGoal) {

                    // Null when the mission has no goal for this block type.
                    GameClearCondition goalCondition = clearMission.GetClearCondition(sd.BlockNum);
                    if (goalCondition != null) {
                        remainSpawnCount[sd.BlockNum] = goalCondition.Count;
                    }
                    else {
                        // spawnLimit is copied as it is here, without the -1 to 9999 step of the
                        // other branch.
                        remainSpawnCount[sd.BlockNum] = sd.spawnLimit;
                    }
                }
                else {
                    if (sd.spawnLimit == -1) {
                        remainSpawnCount[sd.BlockNum] = 9999;
                    }
                    else {
                        remainSpawnCount[sd.BlockNum] = sd.spawnLimit;
                    }
                }
            }
        }

        // Move use and item counters start at zero.
        UsedTouchCnt = 0;
        usedItems = new int[6] { 0, 0, 0, 0, 0, 0 };

        // On move-limited levels TouchCnt counts down from the limit, so it holds the moves left,
        // not the moves made.
        if (lcond.touchLimit > 0) {
            // When the limit is 0, TouchCnt is not written here and keeps its current value.
            touchLimit = lcond.touchLimit;
            this.TouchCnt = touchLimit;
        }

        // Rebuilds the colour deck and the list of colours in play for this level.
        colorIndices = GetColorIndices();

        // In simple mode shining cubes toggle between two fixed colours instead of taking random
        // ones.
        isSimpleShiningCube = levelData.isSimpleShiningCube;
        // Level data stores these colours 0-based; adding 1 turns them into block colour values.
        simpleShiningCubeColorList[0] = levelData.simpleShiningCubeColorList[0] + 1;
        simpleShiningCubeColorList[1] = levelData.simpleShiningCubeColorList[1] + 1;
    }

    /// <summary>
    /// Builds the board for the loaded level. Blocker code 0 gets a random colour, code 7 becomes
    /// an empty cell, and any other code is placed as it is.
    /// </summary>
    public void NewGame(bool isContinue = false) {
        // Hidden until Byte2LayeredBoard has set its cells, so the outline never shows the old
        // board's shape.
        bound.gameObject.SetActive(false);

        byte[] mapBlocker = null;
        byte[] mapBlocks = null;
        byte[] mapLayered = null;
        byte[] mapLifes = null;
        byte[] mapInTelePorters = null;
        byte[] mapOutTelePorters = null;

        // Clears any blocks placed since InitGame before the new layout is laid down.
        ResetBoard();

        int bCount;
        // createCondition decides whether plain cells take deck colours or generated ones.
        CreateCondition cond = levelData.createCondition;

        mapBlocker = levelData.blocker.mapData;
        // Every map here is read with this length and the same column-major order.
        bCount = mapBlocker.Length;

        // A new byte array starts zeroed, so any cell not written below stays empty.
        mapBlocks = new byte[bCount];

        // 새로운 블럭을 배치한다.
        SweetopiaPool.OnStartLevel();

        // With cond.touch non-zero, colours come from Generator.Make instead of the deck.
        if (cond.touch == 0) {
            for (int i = 0; i < bCount; i++) {
                if (mapBlocker[i] == 0) {
                    // Each plain cell takes the next deck colour.
                    mapBlocks[i] = (byte)GetRandomColorIndex();
                }
                else if (mapBlocker[i] == 7) {
                    mapBlocks[i] = 0;
                }
                else {
                    mapBlocks[i] = mapBlocker[i];
                }
            }
        }
        else {
            byte[] tempNewBlocks = null;
            // The generated array is read with the blocker map's indices, so it needs at least
            // bCount entries.
            tempNewBlocks = Generator.Make(
                this.colorIndices.ToArray(), 
                cond.touch, 
                false
            );

            for (int i = 0; i < bCount; i++) {
                if (mapBlocker[i] == 0) {
                    mapBlocks[i] = tempNewBlocks[i];
                }
                else if (mapBlocker[i] == 7) {
                    mapBlocks[i] = 0;
                }
                else {
                    mapBlocks[i] = mapBlocker[i];
                }
            }
        }

        // Layer, life and teleporter maps use the same cell order as the blocker map.
        mapLayered = levelData.layer.mapData;
        mapLifes = levelData.blockerLife.mapData;
        mapInTelePorters = levelData.inTelePorterMap.mapData;
        mapOutTelePorters = levelData.outTelePorterMap.mapData;

        // This must run before Byte2Board: it clears block codes under layer type 3, so no block
        // is created in those cells.
        ChangeBoardXpos(mapBlocks, mapLayered);
        // Move use and score are reset here as well as in InitGame.
        UsedTouchCnt = 0;
        StageScore = 0;
        // Blocks are placed after the EMPTY cells were cleared above, with their lives from the
        // life map.
        Byte2Board(mapBlocks, mapLifes);
        // A layer stage is one whose layer map has any non-zero byte; that decides how the outline
        // is traced.
        Byte2LayeredBoard(mapLayered, isNotEmptyByteArray(mapLayered));
        // Reads the layer tiles just placed, so it must follow Byte2LayeredBoard.
        SetBlockBackPanel(mapLayered);

        // Only the entry map is checked; an exit map on its own does not build teleporters.
        if (isNotEmptyByteArray(mapInTelePorters)) {
            Byte2TelePorter(mapInTelePorters, mapOutTelePorters);
            GetLastInTeleport();
        }
        
        // Decided from BlockControl.freezers after the blocks were placed.
        if (BlockControl.freezers.Count == 0) {
            isFreezerStage = false;
        }
        else { 
            isFreezerStage = true;
        }

        // Baseline for RefreshFrozenStar, so stars already on the map are not taken for new
        // growth.
        prevFrozenStarCount = BlockControl.frozenstars.Count;
        isMakingIceCream = false;
        // Direct write: the board stays in NONE, with input ignored, until something sets another
        // state.
        state = STATE.NONE;
    }

    /// <summary>
    /// True when any byte is non-zero; an all-zero layer or teleporter map counts as absent.
    /// </summary>
    private bool isNotEmptyByteArray(byte[] list) {
        // Returns at the first non-zero byte; only an all-zero map reaches the false below.
        for(int i = 0; i < list.Length; i++) {
            if(list[i] != 0) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Computes the horizontal board centre from the first and last columns holding any cell that
    /// is not layer type 3. The array is column-major, so i / CELL_X is the column index only when
    /// CELL_X equals CELL_Y.
    /// </summary>
    private void ChangeBoardXpos(byte[] blocks, byte[] layeredBlocks) {
        // A null layer map leaves CenterX and the block map unchanged.
        if(layeredBlocks == null) {
            return;
        }

        int sizeX = AccessOption.CELL_X;
        // One flag per column, true when the column has any cell that is not EMPTY.
        bool[] valid = new bool[sizeX];
        for(int i = 0; i < sizeX; i++) {
            valid[i] = false;
        }

        for(int i = 0, count = layeredBlocks.Length; i < count; i++) {
            // EMPTY cells lose their block code, so Byte2Board creates no block there.
            if(layeredBlocks[i] == (int)BlockRef.LAYERTYPE.EMPTY) {
                blocks[i] = 0;
            }
            else {
                valid[i / sizeX] = true;
            }
        }

        int startX = 0;
        // First used column from the left.
        for(int i = 0; i < sizeX; i++) {
            if(valid[i]) {
                startX = i;
                break;
            }
        }

        // If no column is used, startX stays 0 and endX stays sizeX - 1, which gives the centre of
        // the full board.
        int endX = sizeX - 1;
        // Last used column, searching from the right but never left of startX.
        for(int i = endX; i >= startX; i--) {
            if(valid[i]) {
                endX = i;
                break;
            }
        }
        // The centre runs linearly with the used column span; for example startX 0 and endX 8 give
        // 8 * 0.487 + 0.549 = 4.445.
        CenterX = (endX + startX) * 0.487f + 0.549f;
    }
    /// <summary>
    /// state를 NONE으로 만들고, 시작했던 다트이벤트에 대해 성공했다는 정보를 보낸다.
    /// </summary>
    /// <param name="isSuccess">다트이벤트에 성공했다는 정보를 던져줌.</param>
    public void QuitGame(bool isSuccess, int starCount = -1) {
        if(isStartDwatt) {
            // The star count is sent only with a success that has at least one star; any other
            // result sends only the success flag.
            if(isSuccess && starCount > 0) {
                DWATTHelper.endStageEvent(true, starCount);
            }
            else {
                DWATTHelper.endStageEvent(isSuccess);
            }

            // Cleared so Byte2Board sends a start event again for the next stage.
            isStartDwatt = false;
        }

        // Direct write, so this also leaves CLEAR or FAILED.
        state = STATE.NONE;
        stateElpSec = 0;
    }

	/// <summary>
	/// 블럭의 카운팅한 list참조가 이뤄진다. 중요!
	/// </summary>
	/// <param name="board">Board.</param>
	/// <param name="lifes">Lifes.</param>
	public void Byte2Board(byte[] board, byte[] lifes) {
		// idx walks the map column by column, x outer and y inner, so cell (x, y) is index x *
		// CELL_Y + y; Board2Byte writes the same order.
		int idx = 0;
		List<Point> points = new List<Point> ();
		BlockControl bc;
        for (int x = 0; x < AccessOption.CELL_X; ++x) {
            for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                // Code 0 means the cell has no block.
                byte c = board [idx];
                bc = BlockControl.Get(x, y);
                if (c == 0) {
                    if (bc != null) {
                        // A block left on a cell that is now empty goes back to the pool.
                        BMPool.Abandon(bc.gameObject);
                    }
                }
                else {
                    // An existing block object is reused and only reset; otherwise a new one is
                    // taken from the pool.
                    if (bc == null) {
                        GameObject go = BMPool.GetItem("Block", transform);
                        go.name = "BLOCK_" + idx;
                        bc = go.GetComponent<BlockControl>();
                    }

                    bc.Reset();

                    // Key used for the aliveCount lookups below.
                    int blockTypeInAlive = c;

                    // Types 33 and 34 are counted under type 32, matching the shared key set in
                    // InitGame.
                    if (blockTypeInAlive == 33 || blockTypeInAlive == 34) {//aurora, color
                        blockTypeInAlive = (int)BlockRef.DETAIL_TYPE.ROBOT_BLOCK;//robot block
                    }

                    if (aliveCount.ContainsKey(blockTypeInAlive)) {
                        // Blocks placed by the map count as alive from the start.
                        aliveCount[blockTypeInAlive]++;
                        
                        // 일반 블럭(1~6)이 아닌 경우에만 남은 스폰 수를 줄인다.
                        if (remainSpawnCount.ContainsKey(c) && ( c > 6 ))
                            remainSpawnCount[c]--;

                    } else {
                        // A type with no counter of its own may be a colour variant of a
                        // multi-colour spawn type, so the converted key is tried next.
                        int newBlockType = BlockControl.ConvertBlockTypeForMultiColor(c);

                        // The converted key counts colour variants of a multi-colour spawn type
                        // together.
                        if (aliveCount.ContainsKey(newBlockType)) {
                            aliveCount[newBlockType]++;

                            // A placed block of a tracked multi-colour type uses up one of that
                            // type's spawns, whatever its code.
                            if (remainSpawnCount.ContainsKey(newBlockType))
                                remainSpawnCount[newBlockType]--;
                        }

                    }
                    // Without a life map every block starts with life 0.
                    if (lifes == null) {
                        bc.Init(x, y , c, 0, true);
                    }
                    else {
                        bc.Init (x, y, c, lifes [idx], true);
                    }
                }

                // Advances for every cell, empty or not, so idx stays in step with x and y.
                idx++;
            }
        }

        // Starts the analytics stage event once; QuitGame clears the flag so the next stage sends
        // it again.
        if(isStartDwatt == false) {
            DWATTHelper.startStageEvent(string.Format("Crush_{0}", StageNum));
        }

        // Set even when the event had already been sent, so later builds of the same stage send
        // nothing.
        isStartDwatt = true;
    }

	/// <summary>
	/// Places layered tiles and records, for each column, the lowest row that is not layer type 3,
	/// for sinker collection. Cells added to points shape the dashed border.
	/// </summary>
	public void Byte2LayeredBoard(byte[] board, bool isLayerStage) {
		// Same column-major order as Byte2Board.
		int idx = 0;
		List<Point> points = new List<Point> ();
		LayeredBlockControl bc;
		
        for (int x = 0; x < AccessOption.CELL_X; ++x) {
            bool valid = false;
            for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                // idx is advanced before use here, so tile object names carry the next index.
                byte c = board[idx++];
                bc = LayeredBlockControl.Get(x, y);

                if(bottomRowNumForSinker[x] == -1 && c != (int)BlockRef.LAYERTYPE.EMPTY) {
                    // Rows are scanned bottom up, so the first non-EMPTY row met in each column is
                    // its lowest playable row.
                    bottomRowNumForSinker[x] = y;
                }

                // On layer stages the border follows every cell that is not type 3; otherwise it
                // follows every cell with no layer tile.
                if(isLayerStage) {
                    if(c != (int)BlockRef.LAYERTYPE.EMPTY) {
                        points.Add(new Point(x, y));
                    }
                }
                else if(bc == null) {
                    points.Add(new Point(x, y));
                }

                // Code 0 means no layer tile; a tile left from before goes back to the pool.
                if(c == 0) {
                    if(bc != null) {
                        BMPool.Abandon(bc.gameObject);
                    }
                }
                else {
                    // An existing tile is reused and reset; otherwise a new one comes from the
                    // pool.
                    if(bc == null) {
                        GameObject go = BMPool.GetItem("LayeredBlock", transform);
                        go.name = "LAYERED_BLOCK_" + idx;
                        bc = go.GetComponent<LayeredBlockControl>();
                    }

                    bc.Reset();
                    bc.Init(x, y, c);
                }
            }
        }

        // Shown again now that points holds the outlined cells.
        bound.gameObject.SetActive(true);
        Vector3 pos = Vector3.zero;
        // The outline sits half a cell right of the board origin and half a cell less 0.02 above
        // it.
        pos.y += AccessOption.CELL_SCALE * 0.5f - 0.02f;
        pos.x += AccessOption.CELL_SCALE * 0.5f;

        bound.blockScale = AccessOption.CELL_SCALE;
        bound.transform.localPosition = pos;
        bound.SetBlockPositions(points.ToArray());
    }

    /// <summary>
    /// Puts a back panel on every cell except those whose layer tile is EMPTY.
    /// </summary>
    public void SetBlockBackPanel(byte[] board) {
        // Covers every cell, so a board with no layer tiles gets a panel everywhere.
        for(int x = 0; x < AccessOption.CELL_X; ++x) {
            for(int y = 0; y < AccessOption.CELL_Y; ++y) {

                LayeredBlockControl bc = LayeredBlockControl.Get(x, y);

                // A cell without a layer tile gets a plain back panel.
                if(bc == null) {
                    GameObject go = BMPool.GetItem("BackPanel", transform);
                    go.name = "DEFAULT_BACK_PANEL";
                    BlockBackPanel newBlock = go.GetComponent<BlockBackPanel>();
                    newBlock.Init(x, y);
                    newBlock.gameObject.SetActive(true);
                    backPanelBoard[x, y] = newBlock;

                }
                else {
                    // An EMPTY tile gets no panel, and its backPanelBoard entry stays null.
                    if (bc.BlockType == BlockRef.LAYERTYPE.EMPTY)
                    {
                    }
                    else {
                        // Any other tile gets a panel under it.
                        GameObject go = BMPool.GetItem("BackPanel", transform);
                        go.name = "DEFAULT_BACK_PANEL";
                        BlockBackPanel newBlock = go.GetComponent<BlockBackPanel>();
                        newBlock.Init(x, y);

                        newBlock.gameObject.SetActive(true);
                        backPanelBoard[x, y] = newBlock;
                    }
                }


            }
        }
    }

    /// <summary>
    /// The 9 x 9 loops and array sizes assume CELL_X and CELL_Y are both 9. The paths are built
    /// right after the maps are filled, because SetTeleportLine reads them.
    /// </summary>
    private void Byte2TelePorter(byte[] inTelePorters, byte[] outTelePorters) {
        // Marks the stage so drops and refills go through the teleport paths.
        isTelePortStage = true;
        int idx = 0;
   
        for (int x = 0; x < 9; ++x) {
            for (int y = 0; y < 9; ++y) {
                // Both maps are read in the same column-major order as the other level maps.
                inTelePortMap[x, y] = inTelePorters[idx];
                outTelePortMap[x, y] = outTelePorters[idx];

                // A cell with either an entry or an exit number gets one manager that holds both
                // numbers.
                if (inTelePorters[idx] != 0 || outTelePorters[idx] != 0) {
                    GameObject go = BMPool.GetItem("Teleport", transform);
                    go.name = "Teleport_" + idx;
                    go.GetComponent<TeleportManager>().Init(inTelePorters[idx], outTelePorters[idx], x, y);
                    teleportList.Add(go.GetComponent<TeleportManager>());
                    teleportManagerList[x, y] = go.GetComponent<TeleportManager>();
                }

                idx++;
            }
        }

        SetTeleportLine();
    }

    /// <summary>
    /// 보드의 상황을 바이트로 출력
    /// </summary>
    /// <returns>The to byte.</returns>
    public object[] Board2Byte() {
        // Writes the board in Byte2Board's column-major order, so the returned pair can be fed
        // back into it.
        int i = 0;
        object[] group = new object[2];
        byte[] board = new byte[AccessOption.CELL_X * AccessOption.CELL_Y];
        byte[] lifes = new byte[AccessOption.CELL_X * AccessOption.CELL_Y];

		BlockControl bc = null;
        for (int x = 0; x < AccessOption.CELL_X; ++x) {
            for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                bc = BlockControl.Get(x, y);
                if (bc !=null) {
                    // The block's detail code is stored, not just its colour.
                    board [i] = (byte)bc.BlockDetail;
                    if (bc.BlockType == BlockRef.BLOCK_TYPE.BLOCKER) {
                        // Only blockers keep their life; every other block saves 0.
                        lifes [i] = (byte)bc.Life;
                    }
                    else {
                        lifes [i] = 0;
                    }
                }
                else {
                    board [i] = 0;
                    lifes [i] = 0;
                }
                i++;
            }
        }
        group [0] = board;
        // Slot 0 holds the block codes and slot 1 the lives.
        group [1] = lifes;

        return group;
    }

    /// <summary>
    /// Marks every plain block as ended and resets its look; the clear and fail paths call it.
    /// </summary>
    private void DefaultBlocks() {
        BlockControl bc = null;
        for (int x = 0; x < AccessOption.CELL_X; ++x) {
            for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                bc = BlockControl.Get(x, y);
                if (bc == null)
                    continue;
                if (bc.BlockType != BlockRef.BLOCK_TYPE.BLOCK)
                    continue;

                bc.HasGameEnded = true;
                bc.SetDefaultStateSprite();
            }
        }
    }
    /// <summary>
    /// Layer types per cell in column-major order, 0 where there is no tile.
    /// </summary>
    public byte[] LayeredBoard2Byte() {
        int i = 0;
        byte[] board = new byte[AccessOption.CELL_X * AccessOption.CELL_Y];

        LayeredBlockControl bc = null;
        for (int x = 0; x < AccessOption.CELL_X; ++x) {
            for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                bc = LayeredBlockControl.Get(x, y);
                if (bc != null) {
                    board[i] = (byte)bc.BlockType;
                }
                else {
                    board[i] = 0;
                }
                i++;
            }
        }

        return board;
    }

    /// <summary>
    /// Returns an all-zero map the size of the board.
    /// </summary>
    public byte[] Board2Zero() {
        int i = 0;
        byte[] board = new byte[AccessOption.CELL_X * AccessOption.CELL_Y];

        for (int x = 0; x < AccessOption.CELL_X; ++x) {
            for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                board [i] = 0;
                i++;
            }
        }

        return board;
    }

    /// <summary>
    /// Recolours the given blocks one by one in random order. randomCrushIndex holds a random
    /// ordering of indices 0..Count-1.
    /// </summary>
    private void ChangeRemainBlockColor(List<BlockControl> remainBlocks) {
        // The set keeps the list's order, so randomCrushIndex entries point at the same blocks.
        CrushBlockSet<BlockControl> blockSet = new CrushBlockSet<BlockControl>();
        for (int i = 0; i < remainBlocks.Count; i++) {
            blockSet.Add(remainBlocks[i]);
        }

        int[] randomCrushIndex = null;
        // The array has at least one slot, so the single-block and empty cases both write index 0.
        if (remainBlocks.Count >= 1) {
            randomCrushIndex = new int[remainBlocks.Count];
        }
        else {
            randomCrushIndex = new int[1];
        }
        // With two or more blocks the helper supplies indices in random order, and the callback
        // returns false once Count entries are written.
        if (remainBlocks.Count > 1) {
            int i = 0;
            BMTool.ExecuteForEachRandomIndex(0, remainBlocks.Count - 1, (index) => {
                randomCrushIndex[i++] = index;
                if (i < remainBlocks.Count) {
                    return true;
                }

                return false;
            });
        }
        else {
            randomCrushIndex[0] = 0;
        }

        if (blockSet != null) {
            // CoChangeBlockColor recolours the blocks and then runs CheckMatchAbleAndShuffle
            // again.
            StartCoroutine(CoChangeBlockColor(blockSet, randomCrushIndex, 0.3f));
            stateElpSec = 0;
        }
        else {
            SetBlockState();
            BecomeStable(true);
        }
    }

    /// <summary>
    /// Arming any item clears isAlreadyUseItem so the next tap applies it; disarming leaves the
    /// flag as it is.
    /// </summary>
    public void SetItemMode(ITEM_MODE _itemMode) {
        if (_itemMode != ITEM_MODE.NONE) {
			isAlreadyUseItem = false;
		}
		else {
            
        }

        itemMode = _itemMode;
    }

	public void LoadGame(bool isTutorial) {
	}

    /// <summary>
    /// 마우스를 뗐을때 호출됨. 현재 마우스가 위치한 블럭을 강제적으로 지정하여 터치로 인식하도록 한다.
    /// </summary>
	private void ReleaseBlock() {
        BlockControl bc = null;

        // A ray from the camera through the pointer; the first collider hit decides the block.
        Vector3 target = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(target);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit)) {
            // bc stays null when the hit object carries no BlockControl.
            bc = hit.collider.gameObject.GetComponent<BlockControl>();
        }
        else {
            
        }

        // The preview is undone on every release, hit or miss.
        if(touchedSetForShowing.Count > 0) {
            foreach(BlockControl b in touchedSetForShowing) {
                TweenParms parms = new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInOutBack);
                HOTween.To(b.blockImage.transform, BLOCK_MOVE_SPEED, parms);
            }
            
            touchedSetForShowing.Clear();
        }

        // A release over nothing while an item is armed and unused cancels that item.
        if (bc == null) {
            // UI 버튼을 클릭한 경우일 수 있으므로 Block 터치 처리를 하지 않는다.
            if (itemMode != ITEM_MODE.NONE && isAlreadyUseItem == false)
            {
                Scene.SendMessage<PlaySceneHandler>("OnCancelItemUse", itemMode, SendMessageOptions.RequireReceiver);
            }
            else
            {

            }
            // A release over nothing never changes the board.
            return;
        }

        // Cleared on any block release; the item paths set it again when they start.
        isAnimationShiningCube = false;
        
        // Sinkers and any other type have no case, so tapping them does nothing.
        switch (bc.BlockType) {
            case BlockRef.BLOCK_TYPE.BLOCK:
                StartCoroutine(ActionTouchedBlock(bc));
                break;

            case BlockRef.BLOCK_TYPE.ITEM:
                // With no item armed, a tapped item block fires only when the whole board has
                // settled.
                if(itemMode == ITEM_MODE.NONE) {
                    if(BlockControl.AreAllBlocksStable) {
                        ActionTouchedBlockItem(bc);
                    }
                    else {
                        return;
                    }
                }
                else {
                    // The layer tile decides whether an armed breaker or hammer hits a cage or the
                    // item itself.
                    LayeredBlockControl lbc = LayeredBlockControl.Get(bc.X, bc.Y);

                    // An armed breaker on a caged item only breaks the cage; an uncaged item fires
                    // as well.
                    if (itemMode == ITEM_MODE.ROW_BREAKER || itemMode == ITEM_MODE.COL_BREAKER){
                        if (lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                            StartCoroutine(ActionTouchedBlock(bc));
                        }
                        else {
                            ActionTouchedBlockItem(bc);
                        }
                    } else if (itemMode == ITEM_MODE.HAMMER) {
                        if (lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                            StartCoroutine(ActionTouchedBlock(bc));
                        }
                    } else  {
                        // Lollipop and paint are cancelled when the tapped block is an item.
                        PlaySceneHandler.Instance.OnCancelItemUse(itemMode);
                        return;
                    }

                    
                }
                break;

            case BlockRef.BLOCK_TYPE.BLOCKER:
                // Ordinary taps affect only coloured blockers other than chocolate, beads ice
                // cream and cakes; an armed hammer or breaker can hit any blocker.
                if (itemMode == ITEM_MODE.HAMMER || itemMode == ITEM_MODE.ROW_BREAKER || itemMode == ITEM_MODE.COL_BREAKER || 
                    (bc.ColorType > 0 && bc.BlockBlocker != BlockRef.BLOCK_BLOCKER.CHOCOLATE && bc.BlockBlocker != BlockRef.BLOCK_BLOCKER.BEADS_ICECREAM && bc.BlockBlocker != BlockRef.BLOCK_BLOCKER.CAKE && bc.BlockBlocker != BlockRef.BLOCK_BLOCKER.COLOR_CAKE)){
                    StartCoroutine(ActionTouchedBlock(bc));
                } else {
					// 해머를 사용한 경우가 아니면 아무 처리도 하지 않는다.
                }
                break;

            case BlockRef.BLOCK_TYPE.COMBINATION:
                // Combination blocks merge whatever item is armed.
                ActionTouchedBlockCombination(bc);
                break;
        }
	}

    /// <summary>
    /// Previews the group under the finger at 0.9 scale. The group is rebuilt only when the finger
    /// moves onto a block outside the current group, and nothing is shown while any member is still
    /// moving.
    /// </summary>
    private void ShowTouchedBlockSet() {
        BlockControl bc = null;

        // Same pointer raycast as ReleaseBlock.
        Vector3 target = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(target);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit)) {
            bc = hit.collider.gameObject.GetComponent<BlockControl>();
        }
        else {
            bc = null;
            // With the pointer off the board the current preview stays as it is.
            return;
        }

        if (bc == null) {
            return;
        }

        // Only plain blocks are previewed; other types leave the current preview untouched.
        if (bc.BlockType == BlockRef.BLOCK_TYPE.BLOCK) {
            if (touchedSetForShowing.Contains(bc) == false){

                // The old group is scaled back before the new one is found.
                foreach (BlockControl b in touchedSetForShowing) {
                    TweenParms parms = new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInOutBack);
                    HOTween.To(b.blockImage.transform, BLOCK_MOVE_SPEED, parms);
                }

                touchedSetForShowing.Clear();

                // GetMatchedBlocks returns the connected group in slot 0.
                object[] output = GetMatchedBlocks(bc);
                touchedSetForShowing = output[0] as CrushBlockSet<BlockControl>;
                for (int i = 0; i < touchedSetForShowing.Count; i++) {
                    if (touchedSetForShowing[i].IsStable == false) {
                        // A moving member leaves the new group stored but not shrunk; while the
                        // pointer stays on a member it is not rebuilt.
                        return;
                    }
                }

                foreach (BlockControl b in touchedSetForShowing) {
                    TweenParms parms = new TweenParms().Prop("localScale", Vector3.one * 0.9f).Ease(EaseType.EaseInOutBack);
                    HOTween.To(b.blockImage.transform, BLOCK_MOVE_SPEED, parms);
                }
            }

            return;
        }
    }

    /// <summary>
    /// Works out which blocks a merge of touched items destroys. aItemCount slots 0, 1 and 2 count
    /// shooting stars, popcorn and lollipops. bc is changed to the last lollipop so colour effects
    /// start from it.
    /// </summary>
    private List<BlockControl> GetMatchedBlocksByItems(ref int[] aItemCount, List<BlockControl> itemSet, ref BlockControl bc) {
        int lollipopBcColorType = 0;
        BlockControl newBc = bc;
        // Local names for the aItemCount slots.
        int SHOOTINGSTAR = 0;
        int POPCORN = 1;
        int LOLLIPOP = 2;
        for (int i = 0, count = itemSet.Count; i < count; i++) {
            // Column and row shooting stars both count as shooting stars.
            if (itemSet[i].BlockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_COL || itemSet[i].BlockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW) {
                aItemCount[SHOOTINGSTAR]++;
            }
            else if (itemSet[i].BlockItem == BlockRef.BLOCK_ITEM.POPCORN) {
                aItemCount[POPCORN]++;
            }
            else if (itemSet[i].BlockItem == BlockRef.BLOCK_ITEM.LOLLIPOP) {
                // Each lollipop found overwrites these, so the last one in the list supplies both
                // the colour and the new bc.
                lollipopBcColorType = itemSet[i].ColorType;
                newBc = itemSet[i];
                aItemCount[LOLLIPOP]++;
            }
        }
        // bc is left unchanged when no lollipop is in the group.
        bc = newBc;
        List<BlockControl> crushList = new List<BlockControl>();
        // Two or more lollipops clear the whole board, ordered by Manhattan distance from the
        // lollipop, so the wave spreads out from it.
        if (aItemCount[LOLLIPOP] >= 2) {
            crushList = GetRemainBlocks();
            foreach (BlockControl block in crushList) {
                // For example a lollipop at (4, 4) and a block at (6, 1) give distance 2 + 3 = 5.
                block.distanceFromTouchedPosition = Mathf.Abs(block.X - bc.X) + Mathf.Abs(block.Y - bc.Y);
            }
            // OrderBy is stable, so blocks at equal distance keep the column order of
            // GetRemainBlocks.
            return crushList.OrderBy(resultBlock => resultBlock.distanceFromTouchedPosition).ToList();
        }
        else if (aItemCount[LOLLIPOP] > 0) {
            // A lollipop with popcorn or a shooting star targets every block of the lollipop's
            // colour, with the lollipop moved to the end so it goes off last. A lollipop alone
            // returns an empty list.
            if (aItemCount[POPCORN] > 0 || aItemCount[SHOOTINGSTAR] > 0) {
                crushList = MatchedBlockByColor(lollipopBcColorType);
                // Remove then Add moves the lollipop to the end of the list.
                crushList.Remove(bc);
                crushList.Add(bc);
            }
        }
        else if (aItemCount[POPCORN] >= 2) {
            // Two popcorns blast a 7 x 7 square, radius 3.
            crushList = GetNeighboringBlocks(bc, 3).ToList();
        }
        else if (aItemCount[POPCORN] > 0 && aItemCount[SHOOTINGSTAR] > 0) {
            // Popcorn plus a shooting star gives the three-row, three-column cross.
            crushList = GetBlocksByShootingstarAndBigbang(bc);
        }
        else if (aItemCount[SHOOTINGSTAR] >= 2) {
            // Two or more shooting stars give the full row and column cross.
            crushList = GetBlocksByShootingstarItem(bc);
        }

        // Other mixes, such as a single item with no partner kind, return an empty list.
        return crushList;

    }

    /// <summary>
    /// Gives the target list for one item going off. animateBlockCountAtOnce tells how many blocks
    /// break between waits.
    /// </summary>
    private List<BlockControl> GetMatchedBlocksByItem(BlockControl bc, ref int animateBlockCountAtOnce) {
        List<BlockControl> crushList = new List<BlockControl>();

        if (bc.BlockType == BlockRef.BLOCK_TYPE.ITEM) {
            switch (bc.BlockItem) {
                case BlockRef.BLOCK_ITEM.MARSHMALLOW_COL:
                    // One block per wait, so a line clears cell by cell.
                    animateBlockCountAtOnce = 1;
                    // A column star clears its column; a row star clears its row.
                    crushList = GetBlocksByShootingstarItem(bc, true);
                    break;

                case BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW:
                    animateBlockCountAtOnce = 1;
                    crushList = GetBlocksByShootingstarItem(bc, false);
                    break;

                case BlockRef.BLOCK_ITEM.POPCORN:
                    // 9 matches the at most nine cells of the 3 x 3 square that
                    // GetNeighboringBlocks returns for distance 1.
                    animateBlockCountAtOnce = 9;
                    crushList = GetNeighboringBlocks(bc, 1).ToList();
                    break;

                case BlockRef.BLOCK_ITEM.LOLLIPOP:
                    animateBlockCountAtOnce = 1;
                    // Targets every block of the lollipop's colour, top row first.
                    crushList = MatchedBlockByColor(bc.ColorType);
                    // The lollipop is moved to the end of its colour list so it is removed after
                    // the blocks it targets.
                    crushList.Remove(bc);
                    crushList.Add(bc);
                    break;
            }
        }
        // Non-item blocks, and item kinds with no case, give an empty list.
        return crushList;
    }
    /// <summary>
    /// Plays a multi-item merge after a 0.5 s pause for the merge animation, then hands the targets
    /// to the crush routine.
    /// </summary>
    private IEnumerator CoActionTouchedBlockItems(int[] aItemCount, List<BlockControl> crushList, BlockControl bc, List<BlockControl> items, List<BlockControl> visited) {
        yield return new WaitForSeconds(0.5f);
        // Only the lollipop-with-partner branch below forces items inside cages to break.
        bool isForceBreakBrickInCage = false;
        bool isNeedFast = false;
        int animateBlockCountAtOnce = 1;
        // By default the targets are crushed with the main item's own effect.
        BlockRef.BLOCK_ITEM blockItem = bc.BlockItem;
        List<BlockControl> destroyBlocksByLollipop = new List<BlockControl>();
        Vector3 lollipopLocation = new Vector3();
        
        int SHOOTINGSTAR = 0;
        int POPCORN = 1;
        int LOLLIPOP = 2;

        if (aItemCount[LOLLIPOP] >= 2) {
            // The lollipop branch of CoActionTouchedBlockItem does not wait per block, so this
            // count does not pace the wipe.
            animateBlockCountAtOnce = 3;
            blockItem = BlockRef.BLOCK_ITEM.LOLLIPOP;
            // Makes CoActionTouchedBlockItem destroy the targets one per frame.
            isDoubleLollipop = true;
            BlockCrash rainbowEffect = BMPool.GetItem("BlockCrash", transform).GetComponent<BlockCrash>();
            rainbowEffect.Init(bc.transform.localPosition);
            rainbowEffect.PlayRainbowEffect();
        }
        else if (aItemCount[LOLLIPOP] > 0 && (aItemCount[POPCORN] > 0 || aItemCount[SHOOTINGSTAR] > 0)) {
            // Makers are paused until the fast chain has set off every turned item.
            letsMakeIceCream = false;
            // The turned targets then go through the fast chain instead of the normal crush.
            isNeedFast = true;
            isForceBreakBrickInCage = true;
            int bcIndex = -1;
            BMSoundHelper.Play("rainbow_single", false, 1.0f);
            // The lollipop is lifted to z -7, moved down by BLOCK_MOVE_SPEED in y and scaled to
            // 1.4 while its lines are drawn.
            lollipopLocation = bc.transform.localPosition;
            lollipopLocation.z = -7.0f;
            lollipopLocation.y -= BLOCK_MOVE_SPEED;
            bc.gameObject.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
            bc.gameObject.transform.localPosition = lollipopLocation;
            bc.ShowBlending();
            // Popcorn takes priority: with both popcorn and a shooting star, the targets become
            // popcorn.
            if (aItemCount[POPCORN] > 0) {
                blockItem = BlockRef.BLOCK_ITEM.POPCORN;
            }
            else if (aItemCount[SHOOTINGSTAR] > 0) {
                blockItem = BlockRef.BLOCK_ITEM.MARSHMALLOW_COL;
            }

            // Splits the list: the lollipop's index is noted and every other entry becomes a
            // target.
            for (int i = 0, cnt = crushList.Count; i < cnt; i++) {
                if (crushList[i] == bc) {
                    bcIndex = i;
                }
                else {
                    destroyBlocksByLollipop.Add(crushList[i]);
                }
            }

            if (destroyBlocksByLollipop.Count != 0) {
                List<GameObject> effectLineList = new List<GameObject>();
                // Lines start one unit above the lollipop at z -5 and end one unit above each
                // target.
                lollipopLocation.y += 1;
                lollipopLocation.z = -5.0f;
                foreach (BlockControl _bc in destroyBlocksByLollipop) {
                    bool _isLayered = LayeredBlockControl.Get(_bc.X, _bc.Y) == null ? false : true;
                    GameObject lollipopLine = BMPool.GetItem("LollipopLine", transform);
                    effectLineList.Add(lollipopLine);
                    lollipopLine.transform.localPosition = lollipopLocation;
                    Vector3 targetBlockPos = BlockControl.GetPos(_bc.X, _bc.Y);
                    targetBlockPos.y += 1;
                    targetBlockPos.z = -5.0f;

                    StartCoroutine(CoShowLollipopEffect(_bc, lollipopLine, 7, lollipopLocation, targetBlockPos, _isLayered));
                }

                // The lines run for 0.85 s before the targets change.
                yield return new WaitForSeconds(0.85f);

                foreach (BlockControl _bc in destroyBlocksByLollipop) {
                    int x = _bc.X;
                    int y = _bc.Y;
                    // Forced, so each target counts as a goal even though its life does not reach
                    // 0.
                    UpdateBlockTargetBoard(stageScore, _bc, true);
                    GameObject target = clearMission.GetBlockerIcon((int)_bc.BlockDetail);
                    // The goal icon flight plays only when the target's type is a goal.
                    if (target != null) {
                        Vector3 startPos = _bc.transform.localPosition;
                        GainedMission gainedMission = BMPool.GetItem("GainedMission", transform).GetComponent<GainedMission>();
                        gainedMission.Init(startPos, false);
                        gainedMission.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)_bc.BlockDetail), null, true);
                    }
                    // Reset followed by Init on the same cell turns the block into an item in
                    // place.
                    _bc.Reset();

                    switch (blockItem) {
                        case BlockRef.BLOCK_ITEM.POPCORN:
                            animateBlockCountAtOnce = 4;
                            // 23 is the popcorn code that CoMergeBlock also uses.
                            _bc.Init(x, y, 23, 0, true);
                            _bc.PlayChangeEffect();
                            break;

                        case BlockRef.BLOCK_ITEM.MARSHMALLOW_COL:
                            animateBlockCountAtOnce = 1;
                            // Random.Range with int bounds leaves out the upper bound, so this
                            // gives 21 or 22 at random.
                            _bc.Init(x, y, (byte)(UnityEngine.Random.Range(21, 23)), 0, true);
                            _bc.PlayChangeEffect();
                            break;

                        case BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW:
                            animateBlockCountAtOnce = 1;
                            _bc.Init(x, y, (byte)(UnityEngine.Random.Range(21, 23)), 0, true);
                            _bc.PlayChangeEffect();
                            break;
                    }
                }

                // The high score effect is sized by the number of turned targets.
                PlaySceneHandler.Instance.ShowHighScoreEffect(destroyBlocksByLollipop.Count);

                // Each line is returned to the pool with its scale and rotation put back.
                if (effectLineList.Count != 0)
                {
					foreach (GameObject line in effectLineList) {
						line.transform.localScale = Vector3.one;
						line.transform.localRotation = Quaternion.Euler(0, 0, 0);
						BMPool.Abandon(line);
					}
				}
            }

            // The lollipop itself is taken out of the list so it is not set off again with the
            // turned blocks.
            if (bcIndex != -1) {
                // The lollipop is taken out of the list so it is not set off again with the turned
                // items.
                crushList.RemoveAt(bcIndex);
            }
            yield return new WaitForSeconds(0.5f);
            // The lollipop is removed, the board drops and refills, and the turned items fire only
            // after the 0.5, 0.5 and 1.0 s waits, 2 s in all.
            bc.LogicalCrashBlock();
            DropBlocks();
            yield return new WaitForSeconds(0.5f);
            ReGenerate();
            yield return new WaitForSeconds(1.0f);
        }
        else if (aItemCount[POPCORN] >= 2) {
            blockItem = BlockRef.BLOCK_ITEM.POPCORN;
            // 49 matches the at most 49 cells of the 7 x 7 square from GetNeighboringBlocks with
            // distance 3.
            animateBlockCountAtOnce = 49;
        }
        else if (aItemCount[POPCORN] > 0 && aItemCount[SHOOTINGSTAR] > 0) {
            blockItem = BlockRef.BLOCK_ITEM.MARSHMALLOW_COL;
            // Six blocks break between waits.
            animateBlockCountAtOnce = 6;
            bc.AnimationShootingStar(true, true, false);
        }
        else if (aItemCount[SHOOTINGSTAR] >= 2) {
            blockItem = BlockRef.BLOCK_ITEM.MARSHMALLOW_COL;
            // Two blocks break between waits.
            animateBlockCountAtOnce = 2;
            bc.AnimationShootingStar(false, true, false);
        }

        // The timing totals start fresh for this merge.
        waitTime = 0;
        accumulationAnimationTime = 0;
        // The fast root runs the turned items one after another; everything else goes through the
        // normal item crush.
        if (isNeedFast) {
            isAnimateItem = true;
            isAnimateItemFast = true;
            // An empty list starts nothing, but isAnimateItem stays set.
            if (crushList.Count > 0)
            {
                StartCoroutine(CoActionTouchedBlockItemFastRoot(crushList, items, 0, false));
            }
        }
        else if (crushList.Count > 0){
            StartCoroutine(CoActionTouchedBlockItem(crushList, bc, items, visited, animateBlockCountAtOnce, blockItem, isForceBreakBrickInCage));
        }
        // Runs right after the crush routine starts, not when it ends.
        bc.RemoveAfterMerge();
    }
    /// <summary>
    /// Sets off the next item in crushList and repeats after each board refill. When none are left
    /// it clears the animation flags, runs the makers, and reports either the clear bonus or the
    /// pop count.
    /// </summary>
    private IEnumerator CoActionTouchedBlockItemFastRoot(List<BlockControl> crushList, List<BlockControl> items, int grade, bool isClearBonus) {
        int animateBlockCountAtOnce = 1;
        List<BlockControl> visited = new List<BlockControl>();
        List<BlockControl> targetList = null;

        if (crushList.Count > 0) {
            // Reset for each fired item, so each item scores its own count.
            blockCount = 0;
            BlockControl item = crushList[0];
            // Taken off the list before firing, so a later chain cannot set it off again.
            crushList.Remove(item);
            targetList = GetMatchedBlocksByItem(item, ref animateBlockCountAtOnce);
            yield return new WaitForSeconds(0.015f);
            // Waits for the fast crush, which itself ends by starting this root again for the next
            // item.
            yield return StartCoroutine(CoActionTouchedBlockItemFast(targetList, item, items, visited, animateBlockCountAtOnce, item.BlockItem, true, isClearBonus, crushList, grade));
        } else {
            isAnimateItem = false;
            isAnimateItemFast = false;
            // The whole fast chain is over here: animation flags clear and makers may run again.
            StateElpSec = 0;
            letsMakeIceCream = true;
            OnMakers();
            
            // During the clear bonus, the stars are settled and the final result is reported.
            if(isClearBonus) {
                clearMission.AdjustStarCount();

                int _level = levelData.stage;
                int _score = clearMission.Score;
                int _starCount = clearMission.GetStarCount();
                if(onCompleteClearBonus != null) {
                    onCompleteClearBonus(_level, _score, _starCount);
                }
            }
            if (onCompletePopAnimation != null && isClearBonus == false) {
                onCompletePopAnimation(blockCount);
            }
        }
        
        yield return null;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="crushList"></param>
    /// <param name="bc"></param>
    /// <param name="items"></param>
    /// <param name="visited"></param>
    /// <param name="animateBlockCountAtOnce">Animate block count at once. then accumulation update for an effect /// animateBlockCountAtOnce = 0 : this is a exception case. so this function will be called without wait.</param>
    /// <param name="blockItem"></param>
    /// <param name="isForceBreakBrickInCage"></param>
    /// <param name="isClearBonus">clearBonus에서 아이템으로 변경되는 블록을 처리하기 위함.</param>
    /// <returns></returns>
    private IEnumerator CoActionTouchedBlockItemFast(List<BlockControl> crushList, BlockControl bc, List<BlockControl> items, List<BlockControl> visited, int animateBlockCountAtOnce, BlockRef.BLOCK_ITEM blockItem, bool isForceBreakBrickInCage, bool isClearBonus = false, List<BlockControl> madeItems = null, int grade = 0) {
        // Goes through the property, so it is ignored once the stage is CLEAR or FAILED.
        State = STATE.MULTI_ITEM_PROC;
        
        // Sound by item kind; the lollipop has none here.
        if (blockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_COL || blockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW) {
            BMSoundHelper.Play("shootingstar_sfx", false, 1.0f);
        }
        else if (blockItem == BlockRef.BLOCK_ITEM.POPCORN) {
            BMSoundHelper.Play("bigbang_sfx", false, 1.0f);
        }
        // Registers this routine; the one that empties items later finishes the chain.
        items.Add(bc);
        int i = 0;
        float animateTime = 0;
        // Default pause between breaking blocks; a lollipop uses 0.02 s.
        float blockBreakingGap = 0.015f;

        if (bc.BlockType == BlockRef.BLOCK_TYPE.ITEM) {
            switch (bc.BlockItem) {
                case BlockRef.BLOCK_ITEM.MARSHMALLOW_COL:
                    // animateTime per item kind is added to the shared accumulation when the chain
                    // finishes.
                    animateTime = 0.025f;
                    break;

                case BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW:
                    animateTime = 0.025f;
                    break;

                case BlockRef.BLOCK_ITEM.POPCORN:
                    animateTime = 0.017f; 
                    break;
                case BlockRef.BLOCK_ITEM.LOLLIPOP:
                    animateTime = 0.025f;
                    blockBreakingGap = 0.02f;
                    break;
            }         
        }

        bool isLayeredBlock = false;
        float tempAccumulationTime = 0.0f;
        float tempWaitStart = waitTime;
        while (crushList.Count > 0) {
            // Targets are taken from the front, in the order the target list was built.
            BlockControl _bc = crushList[0];
            crushList.RemoveAt(0);

            // A block with a negative coordinate has already left the board.
            if (visited.Contains(_bc) || _bc.X < 0 || _bc.Y < 0) {
                continue;
            }
            
            // visited is shared by every routine in the chain, so each block is crushed at most
            // once.
            visited.Add(_bc);
            blockCount++;

            LayeredBlockControl lbc = LayeredBlockControl.Get(_bc.X, _bc.Y);
            // A layer tile on the cell is hit before the block itself.
            if (lbc != null) {
                lbc.Crush(clearMission.GetBlockerIcon(-(int)lbc.BlockType));//clearTarget icon의 key : (int) BlockRef.DETAIL_TYPE
                // Layer goals are counted only when the mission has a layer goal.
                if (clearMission.IsContainClearLayer) {
                    UpdateLayeredBlockTargetBoard(lbc);
                }
                isLayeredBlock = true;
                // A caged block breaks only its cage unless a forced item hit meets another item
                // inside the cage.
                if (lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                    if (bc.BlockType == BlockRef.BLOCK_TYPE.ITEM && isForceBreakBrickInCage && _bc.BlockType == BlockRef.BLOCK_TYPE.ITEM) {

                    }
                    else {
                        continue;
                    }
                }
            }

            // Sinkers are never crushed; they are only collected at the bottom.
            if (_bc.BlockType == BlockRef.BLOCK_TYPE.SINKER) {
                continue;
            }

            // A chained item starts its own crush without this routine waiting; it shares items,
            // so this routine cannot finish the chain alone.
            if (bc != _bc && _bc.BlockType == BlockRef.BLOCK_TYPE.ITEM) {
                int nextAnimateBlockCountAtOnce = 1;
                List<BlockControl> newCrushList = GetMatchedBlocksByItem(_bc, ref nextAnimateBlockCountAtOnce);
                // An item set off by the chain is taken from madeItems so the root does not fire
                // it again.
                madeItems.Remove(_bc);
                if (newCrushList.Count > 0) {
                    StartCoroutine(CoActionTouchedBlockItemFast(newCrushList, _bc, items, visited, nextAnimateBlockCountAtOnce, _bc.BlockItem, isForceBreakBrickInCage, isClearBonus, madeItems, grade));
                }
            }
            if (_bc.BlockType == BlockRef.BLOCK_TYPE.BLOCKER || _bc.BlockType == BlockRef.BLOCK_TYPE.COMBINATION) {
                // Blockers decide their own damage from the item kind.
                if(_bc.BlockType == BlockRef.BLOCK_TYPE.BLOCKER) {
                    _bc.CheckMyBlockerTypeAndItemType(clearMission.GetBlockerIcon((int)_bc.BlockDetail), blockItem);
                }
                else {
                    _bc.CheckBlockRangeBeforeCupCakeCombination(clearMission.GetBlockerIcon((int)_bc.BlockDetail), () => {
                        State = STATE.POP;
                    });
                }
                // Counted as a goal only at life 0, or for cakes, waffle makers and ginger
                // chocolate.
                UpdateBlockerTargetBoard(_bc);
            }
            else if (blockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_COL ||
                blockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW) {
                    _bc.AnimationShootingStar(false, false, tempAccumulationTime > 2.5f, clearMission.GetBlockerIcon((int)_bc.BlockDetail));
                    UpdateBlockTargetBoard(stageScore, _bc);
                
            }
            else if (blockItem == BlockRef.BLOCK_ITEM.LOLLIPOP) {
                // The effect starts 0.4 cell left of and 0.8 cell above the lollipop and flies to
                // half a cell above the target, both points moved 5 units along z.
                Vector3 toPos = bc.transform.position;
                toPos.x -= AccessOption.CELL_SCALE * 0.4f;
                toPos.y += AccessOption.CELL_SCALE * 0.8f;
                toPos.z += -5;

                Vector3 fromPos = _bc.transform.position;
                fromPos.y += AccessOption.CELL_SCALE * 0.5f;
                fromPos.z += -5;

                // The flying effect is shown only while the accumulated time is under 2.5 s.
                if (tempAccumulationTime < 2.5f) {
                    LollipopShootingStar lollipopShootingEffect = BMPool.GetItem("LollipopShootingStar", null).GetComponent<LollipopShootingStar>();
                    lollipopShootingEffect.Init(toPos);
                    lollipopShootingEffect.MoveToTargetForOnlyLollipop(fromPos, _bc, itemMode, isLayeredBlock);
                }
                _bc.Crash(itemMode, isLayeredBlock, clearMission.GetBlockerIcon((int)_bc.BlockDetail));
                UpdateBlockTargetBoard(stageScore, _bc);
                
            }
            else if (blockItem == BlockRef.BLOCK_ITEM.POPCORN) {
                _bc.PlayEffectDestroyByItem(BlockRef.BLOCK_ITEM.POPCORN, clearMission.GetBlockerIcon((int)_bc.BlockDetail));
                UpdateBlockTargetBoard(stageScore, _bc);
            }
            else {
                _bc.Crash(itemMode, isLayeredBlock, clearMission.GetBlockerIcon((int)_bc.BlockDetail));
                UpdateBlockTargetBoard(stageScore, _bc);
            }

            // A count of 0 waits after every block; otherwise it waits once per
            // animateBlockCountAtOnce blocks.
            if (animateBlockCountAtOnce != 0) {
                // i counts crushed blocks from 0, so with a count of 4 it waits after the 1st,
                // 5th, 9th and later such blocks.
                if (i % animateBlockCountAtOnce == 0) {
                    yield return new WaitForSeconds(blockBreakingGap);
                }
            }
            else {
                yield return new WaitForSeconds(blockBreakingGap);
            }
            
            i++;
        }

        // This routine's own item leaves the shared list.
        items.Remove(bc);

        if (items.Count == 0) {
            isAnimationShiningCube = false;

            // The last routine waits out any remaining queued effect time, but only while the
            // running total stays under 2.5 s.
            float wait = accumulationAnimationTime - waitTime;
            // Adds this item kind's time to the shared total.
            accumulationAnimationTime += animateTime;

            if (wait > 0 && accumulationAnimationTime < 2.5f) {
                yield return new WaitForSeconds(wait);
            }

            // Score, sinker collection and the drop happen once, after every routine in the chain
            // is done.
            State = STATE.POP;
            ComputeScore(blockCount, bc, isClearBonus);
            // Collects sinkers in after-item mode, which drops the board again when none are
            // found.
            GetSinkerOnBottom(true);
            DropBlocks();

            // Gives blocks time to land before the refill.
            yield return new WaitForSeconds(BLOCK_DROP_SPEED + 0.04f);            

            ReGenerate();

            yield return new WaitForSeconds(0.28f);
            // Fires the next item left on the list, one grade deeper.
            yield return StartCoroutine(CoActionTouchedBlockItemFastRoot(madeItems, items, grade + 1, isClearBonus));
        }
    }
    /// <summary>
    /// Normal item crush. It shares items and visited with every nested crush; the last routine to
    /// finish does the scoring and the state change. Lollipop targets are gathered and destroyed in
    /// one step after the loop.
    /// </summary>
    private IEnumerator CoActionTouchedBlockItem(List<BlockControl> crushList, BlockControl bc, List<BlockControl> items, List<BlockControl> visited, int animateBlockCountAtOnce, BlockRef.BLOCK_ITEM blockItem, bool isForceBreakBrickInCage, bool isClearBonus = false, List<BlockControl> madeItems = null, Action callback = null, bool isInGameBreakerItem = false) {
        // End allowance added to the accumulation; popcorn and the in-game breakers use less.
        float animateTime = 0.5f;
        items.Add(bc);
        int i = 0;
        // With gap 0 the per-block waits below last no time.
        float blockBreakingGap = 0;
        List<BlockControl> destroyBlocksByLollipop = new List<BlockControl>();
        List<BlockControl> destroyBlocksByDoubleLollipop = new List<BlockControl>();
        Vector3 lollipopLocation = new Vector3();
        
        if (bc.BlockType == BlockRef.BLOCK_TYPE.ITEM) {
            switch (blockItem) {
                case BlockRef.BLOCK_ITEM.MARSHMALLOW_COL:
                    // Row and column stars pause 0.02 s between blocks.
                    blockBreakingGap = 0.02f;
                    BMSoundHelper.Play("shootingstar_sfx", false, 1.0f);
                    break;

                case BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW:
                    blockBreakingGap = 0.02f;
                    BMSoundHelper.Play("shootingstar_sfx", false, 1.0f);
                    break;

                case BlockRef.BLOCK_ITEM.POPCORN:
                    BMSoundHelper.Play("bigbang_sfx", false, 1.0f);
                    // Popcorn's end allowance is 0.001 s.
                    animateTime = 0.001f;
                    break;

                case BlockRef.BLOCK_ITEM.LOLLIPOP:
                    blockBreakingGap = 0.02f;
                    // Same lift as in the merge path: z -7, lowered by BLOCK_MOVE_SPEED and scaled
                    // to 1.4.
                    lollipopLocation = bc.transform.localPosition;
                    lollipopLocation.z = -7.0f;
                    lollipopLocation.y -= BLOCK_MOVE_SPEED;
                    bc.gameObject.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
                    bc.gameObject.transform.localPosition = lollipopLocation;
                    bc.ShowBlending();
                    break;
            }
        }

        // An in-game breaker uses a 0.03 s gap and waits BLOCK_MOVE_SPEED first so its effect is
        // seen before blocks break.
        if (isInGameBreakerItem) {
            BMSoundHelper.Play("shootingstar_sfx", false, 1.0f);
            blockBreakingGap = 0.03f;
            animateTime = 0.05f;
            yield return new WaitForSeconds(BLOCK_MOVE_SPEED);
        }

        bool isLayeredBlock = false;
        while (crushList.Count > 0) {
            
            BlockControl crushBlock = crushList[0];

            crushList.RemoveAt(0);

            // Skips blocks already crushed in this chain and blocks off the board.
            if (visited.Contains(crushBlock) || crushBlock.X < 0 || crushBlock.Y < 0) {
                continue;
            }

            visited.Add(crushBlock);
            blockCount++;

            LayeredBlockControl lbc = LayeredBlockControl.Get(crushBlock.X, crushBlock.Y);
            // The tile on the cell is crushed before the block; a cage stops the block unless the
            // forced item rule applies.
            if (lbc != null) {
                lbc.Crush(clearMission.GetBlockerIcon(-(int)lbc.BlockType));//clearTarget icon의 key : (int) BlockRef.DETAIL_TYPE
                if (clearMission.IsContainClearLayer) {
                    UpdateLayeredBlockTargetBoard(lbc);
                }
                isLayeredBlock = true;
                if (lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                    if (bc.BlockType == BlockRef.BLOCK_TYPE.ITEM && isForceBreakBrickInCage && crushBlock.BlockType == BlockRef.BLOCK_TYPE.ITEM) {

                    }
                    else {
                        continue;
                    }
                }
            }
            
            // Sinkers are never crushed here.
            if (crushBlock.BlockType == BlockRef.BLOCK_TYPE.SINKER) {
                continue;
            }
            //(bc!=crushBlock)  :  여기서 아이템과 아이템이 부딪힐 경우 다른 아이템끼리 처리를 할 수 있게함
            if (bc != crushBlock && crushBlock.BlockType == BlockRef.BLOCK_TYPE.ITEM
                || bc == crushBlock && isClearBonus) {
                // During the clear bonus crushList is the bonus item list itself, so every listed
                // item, bc included, starts its own nested blast here and is removed from the
                // list.
                int nextAnimateBlockCountAtOnce = 1;
                List<BlockControl> newCrushList = GetMatchedBlocksByItem(crushBlock, ref nextAnimateBlockCountAtOnce);
                if (isClearBonus) {//클리어 보너스인경우 아이템끼리 부디혀서 처리된 것에 대해 아이템 없음 처리함.
                    madeItems.Remove(crushBlock);
                    if (newCrushList.Count > 0) {
                        StartCoroutine(CoActionTouchedBlockItem(newCrushList, crushBlock, items, visited, nextAnimateBlockCountAtOnce, crushBlock.BlockItem, isForceBreakBrickInCage, isClearBonus, madeItems, null, false));
                    }
                }
                else {
                    if (newCrushList.Count > 0) {
                        StartCoroutine(CoActionTouchedBlockItem(newCrushList, crushBlock, items, visited, nextAnimateBlockCountAtOnce, crushBlock.BlockItem, isForceBreakBrickInCage));
                    }
                }
                // A crushed item leaves onBoardItemList so its highlight is no longer refreshed.
                if (onBoardItemList.Contains(crushBlock)) {
                    onBoardItemList.Remove(crushBlock);
                }
            }

            if (crushBlock.BlockType == BlockRef.BLOCK_TYPE.BLOCKER || crushBlock.BlockType == BlockRef.BLOCK_TYPE.COMBINATION) {
                if (crushBlock.BlockType == BlockRef.BLOCK_TYPE.BLOCKER) {
                    // Blockers decide their own damage from the item kind.
                    crushBlock.CheckMyBlockerTypeAndItemType(clearMission.GetBlockerIcon((int)crushBlock.BlockDetail), blockItem);
                }
                else {
                    crushBlock.CheckBlockRangeBeforeCupCakeCombination(clearMission.GetBlockerIcon((int)crushBlock.BlockDetail), () => {
                        State = STATE.POP;
                    });
                }
                UpdateBlockerTargetBoard(crushBlock);
            }
            else if (isInGameBreakerItem) {
                // In-game breakers use their own effect and count goals at once.
                crushBlock.PlayEffectDestroyByItem(BlockRef.BLOCK_ITEM.INGAME_COL_BREAKER, clearMission.GetBlockerIcon((int)crushBlock.BlockDetail));
                UpdateBlockTargetBoard(stageScore, crushBlock);
            }
            else if (blockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_COL ||
                blockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW) {
                    // After 1.5 s of accumulated time the shooting-star animation takes its fast
                    // form.
                    crushBlock.AnimationShootingStar(false, false, accumulationAnimationTime > 1.5f, clearMission.GetBlockerIcon((int)crushBlock.BlockDetail));
                    UpdateBlockTargetBoard(stageScore, crushBlock);
                
            }
            else if (blockItem == BlockRef.BLOCK_ITEM.LOLLIPOP) {
                Vector3 toPos = bc.transform.position;
                toPos.x -= AccessOption.CELL_SCALE * 0.4f;
                toPos.y += AccessOption.CELL_SCALE * 0.8f;
                toPos.z += -5;

                Vector3 fromPos = crushBlock.transform.position;
                fromPos.y += AccessOption.CELL_SCALE * 0.5f;
                fromPos.z += -5;

                // Lollipop targets are only collected here and destroyed after the loop.
                if(isDoubleLollipop) {
                    destroyBlocksByDoubleLollipop.Add(crushBlock);
                }
                else {
                    destroyBlocksByLollipop.Add(crushBlock);
                }
            }
            else if (blockItem == BlockRef.BLOCK_ITEM.POPCORN || isInGameBreakerItem) {
                // Popcorn plays its destroy effect on each block.
                crushBlock.PlayEffectDestroyByItem(BlockRef.BLOCK_ITEM.POPCORN, clearMission.GetBlockerIcon((int)crushBlock.BlockDetail));
                UpdateBlockTargetBoard(stageScore, crushBlock);
            }
            else {
                // Any other kind uses the plain crash.
                crushBlock.Crash(itemMode, isLayeredBlock, clearMission.GetBlockerIcon((int)crushBlock.BlockDetail));
                UpdateBlockTargetBoard(stageScore, crushBlock);
            }
            if (blockItem != BlockRef.BLOCK_ITEM.LOLLIPOP) {
                // Lollipop blocks are held back for the batch step below, so no wait happens for
                // them here.
                if (i % animateBlockCountAtOnce == 0 || animateBlockCountAtOnce == 1) {
                    // A count of 1 waits after every block; larger counts wait every count blocks.
                    yield return new WaitForSeconds(blockBreakingGap);
                }
            }
            float wait = accumulationAnimationTime - blockBreakingGap;
            // For example 10 crushed blocks at a 0.02 s gap add 0.2 s to the total.
            accumulationAnimationTime += blockBreakingGap;
            i++;
        }

        // Single lollipop: lines are drawn to each target, then 0.85 s later the targets are
        // destroyed and the lines go back to the pool.
        if (destroyBlocksByLollipop.Count != 0) {
            // Lines are drawn from the lifted lollipop to each target.
            List<GameObject> effectLineList = new List<GameObject>();
            lollipopLocation.y += 1;
            lollipopLocation.z = -5.0f;
            // Sound played once for the whole single-lollipop blast.
            BMSoundHelper.Play("rainbow_single", false, 1.0f);
            foreach (BlockControl _bc in destroyBlocksByLollipop) {
                bool _isLayered = LayeredBlockControl.Get(_bc.X, _bc.Y) == null ? false : true;
                GameObject lollipopLine = BMPool.GetItem("LollipopLine", transform);
                effectLineList.Add(lollipopLine);
                lollipopLine.transform.localPosition = lollipopLocation;
                Vector3 targetBlockPos = BlockControl.GetPos(_bc.X, _bc.Y);
                targetBlockPos.y += 1;
                targetBlockPos.z = -5.0f;

                StartCoroutine(CoShowLollipopEffect(_bc, lollipopLine, _bc.ColorType, lollipopLocation, targetBlockPos, _isLayered));
            }

            // The lines run for 0.85 s before the targets are destroyed.
            yield return new WaitForSeconds(0.85f);

            // Targets are crushed after the wait; a caged target only loses its cage unless the
            // forced item rule applies.
            foreach (BlockControl _bc in destroyBlocksByLollipop) {
                bool _isLayered = LayeredBlockControl.Get(_bc.X, _bc.Y) == null ? false : true;
                if (_isLayered) {
                    LayeredBlockControl lbc = LayeredBlockControl.Get(_bc.X, _bc.Y);
                    lbc.Crush(clearMission.GetBlockerIcon(-(int)lbc.BlockType));
                    if (clearMission.IsContainClearLayer) {
                        UpdateLayeredBlockTargetBoard(lbc);
                    }
                    isLayeredBlock = true;
                    if (lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                        if (bc.BlockType == BlockRef.BLOCK_TYPE.ITEM && isForceBreakBrickInCage && _bc.BlockType == BlockRef.BLOCK_TYPE.ITEM) {

                        }
                        else {
                            continue;
                        }
                    }
                }
                
                _bc.Crash(itemMode, _isLayered, clearMission.GetBlockerIcon((int)_bc.BlockDetail));
                UpdateBlockTargetBoard(stageScore, _bc);
            }
			// Lines go back to the pool with scale and rotation put back.
			if (effectLineList.Count != 0)
			{
				foreach (GameObject line in effectLineList) {
					line.transform.localScale = Vector3.one;
					line.transform.localRotation = Quaternion.Euler(0, 0, 0);
					BMPool.Abandon(line);
				}
			}
        }

        if (destroyBlocksByDoubleLollipop.Count != 0) {
            
            // A double-lollipop wipe destroys one block per frame; the gap only feeds the final
            // wait time.
            if (destroyBlocksByDoubleLollipop.Count > 50) {
                blockBreakingGap = 0.001f;
            }
            else {
                blockBreakingGap = 0.005f;
            }

            // Sound played once for the whole wipe.
            BMSoundHelper.Play("rainbowrainbow", false, 1.0f);

            foreach (BlockControl _bc in destroyBlocksByDoubleLollipop) {
                bool _isLayered = LayeredBlockControl.Get(_bc.X, _bc.Y) == null ? false : true;
                if (_isLayered) {
                    LayeredBlockControl lbc = LayeredBlockControl.Get(_bc.X, _bc.Y);
                    lbc.Crush(clearMission.GetBlockerIcon(-(int)lbc.BlockType));
                    if (clearMission.IsContainClearLayer) {
                        UpdateLayeredBlockTargetBoard(lbc);
                    }
                    isLayeredBlock = true;
                    if (lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                        if (bc.BlockType == BlockRef.BLOCK_TYPE.ITEM && isForceBreakBrickInCage && _bc.BlockType == BlockRef.BLOCK_TYPE.ITEM) {

                        }
                        else {
                            continue;
                        }
                    }
                }
                
                // An effect plays at each target, then the target crashes.
                PlayLollipopChangeEffect(BlockControl.GetPos(_bc.X, _bc.Y), 0);
                _bc.Crash(itemMode, isLayeredBlock, clearMission.GetBlockerIcon((int)_bc.BlockDetail));
                UpdateBlockTargetBoard(stageScore, _bc);
                // One target per frame.
                yield return null;
            }
        }

        // This routine's own item leaves the shared list.
        items.Remove(bc);
        
        // Only the routine that leaves items empty finishes the move, so nested blasts score as
        // one move.
        if (items.Count == 0) {
            isAnimationShiningCube = false;

            // For example accumulated 0.4 s, gap 0.02 s and animateTime 0.5 s give a wait of 0.38
            // s; the total becomes 0.9 s, under 1.5 s, so the wait happens.
            float wait = accumulationAnimationTime - blockBreakingGap;
            accumulationAnimationTime += animateTime;

            if (wait > 0 && accumulationAnimationTime < 1.5f) {
                yield return new WaitForSeconds(wait);
            }

            // Through the property, so it is ignored after clear or fail.
            State = STATE.POP;

            // A single lollipop waits 0.3 s more for its last crashes to show.
            if (blockItem == BlockRef.BLOCK_ITEM.LOLLIPOP && isDoubleLollipop == false) {
                yield return new WaitForSeconds(0.3f);
            }
            // The double-lollipop mode ends with the chain.
            isDoubleLollipop = false;

            // Sinkers are collected in after-item mode, which leads to the drop.
            GetSinkerOnBottom(true);

            if (onCompletePopAnimation != null && isClearBonus == false) {
                onCompletePopAnimation(blockCount);
            }

            // Cleared before scoring so CoWaitAnimationTime may go on.
            isAnimateItem = false;
            // Scores every block counted by the whole chain in one step.
            ComputeScore(blockCount, bc, isClearBonus);
            // During the clear bonus the board drops and refills, then the next bonus item fires.
            if (isClearBonus) {
                // The clear bonus drops and refills itself, since no tap flow follows it.
                DropBlocks();
                yield return new WaitForSeconds(0.5f);
                ReGenerate();

                yield return new WaitForSeconds(0.1f);
                yield return StartCoroutine(CoAnimationClearBonusAction(madeItems, items));
            }
            else if (callback != null) {
                callback();
            }
            // Reset so the next action counts from zero.
            blockCount = 0;
        }
    }

    /// <summary>
    /// Stretches the pooled line from the lollipop to the target over 0.25 s. The target is shaken
    /// first and shows its blend after the line lands.
    /// </summary>
    private IEnumerator CoShowLollipopEffect(BlockControl destroyBlock, GameObject effectLine, int colorIndex, Vector3 fromPos, Vector3 toPos, bool isLayered) {
        // Shakes the target for 1 s while the line grows toward it.
        Bounce(destroyBlock.gameObject, 0.15f, 25, 1.0f);
        // Sprite height, used to turn the distance into a y scale.
        float size = effectLine.GetComponent<Renderer>().bounds.size.y;
        float distance = Vector2.Distance(fromPos, toPos);
        // Subtracting 90 turns the line so its local y axis points from the target toward the
        // lollipop.
        float angle = GetAngle(toPos, fromPos) - 90;
        effectLine.transform.localRotation = Quaternion.Euler(0, 0, angle);
        effectLine.transform.localScale = new Vector3(Mathf.Min(1, distance / size), 0f, 1);
        TweenParms parms = new TweenParms().Prop("localScale", new Vector3(1, distance / size, 1));
        HOTween.To(effectLine.transform, 0.25f, parms);
        // Waits for the line before the target shows its blend.
        yield return new WaitForSeconds(BLOCK_MOVE_SPEED);
        // A target on a layer tile shows no blend.
        if(isLayered == false) {
            destroyBlock.ShowBlending();
        }
        
        yield return new WaitForSeconds(0.3f);
        // The change effect plays at the line's end 0.3 s later.
        PlayLollipopChangeEffect(toPos, destroyBlock.ColorType);
    }

    /// <summary>
    /// Angle in degrees, from -180 to 180, of the vector from vStart to vEnd measured from the x
    /// axis; from (0, 0) to (0, 1) it is 90.
    /// </summary>
    public static float GetAngle(Vector3 vStart, Vector3 vEnd) {
        Vector3 v = vEnd - vStart;
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Plays a pooled lollipop effect at a position with the given colour.
    /// </summary>
    private void PlayLollipopChangeEffect(Vector3 _pos, int _colorIndex) {
        BlockCrash lollipopEffect = BMPool.GetItem("BlockCrash", transform).GetComponent<BlockCrash>();
        lollipopEffect.Init(_pos);
        lollipopEffect.PlayLollipopEffect(_colorIndex);
    }

    /// <summary>
    /// Jitters an object along a curved path whose offset shrinks as the path goes on, then returns
    /// it to its start; for max 0.15 and count 25 the first offset is 0.006 and the last 0.15.
    /// </summary>
    public Tweener Bounce(GameObject go, float max, int count, float period) {
        // Finishes any running tween on the transform first, so the start position is where it
        // settles.
        HOTween.Complete(go.transform);

        Vector3 startPos = go.transform.position;

        List<Vector3> path = new List<Vector3>();
        path.Add(startPos);

        for (int i = 0; i < count; i++) {
            float percent = max / (count - i);
            // x and y signs are chosen independently, each 50/50, so each step jumps to one of
            // four diagonal offsets.
            float xShake = UnityEngine.Random.Range(0, 2) == 0 ? percent : -percent;
            float yShake = UnityEngine.Random.Range(0, 2) == 0 ? percent : -percent;

            path.Add(new Vector3(startPos.x + xShake, startPos.y + yShake, startPos.z));
        }

        // The path ends at the start, so the object comes to rest where it began.
        path.Add(startPos);

        TweenParms bounceParms = new TweenParms().Prop("position", new PlugVector3Path(path.ToArray(), true, PathType.Curved));
        // The returned tweener lets callers follow or stop the shake.
        return HOTween.To(go.transform, period, bounceParms);
    }

    /// <summary>
    /// 터치한 블록을 현재 아이템 모드에 맞게 처리한다.
    /// </summary>
    public IEnumerator ActionTouchedBlock(BlockControl bc) {
        Debugger.Assert(bc != null);

        CrushBlockSet<BlockControl> matchedBlockList = null;

        // The armed item decides what a tap does.
        switch (itemMode) {
            case ITEM_MODE.NONE:
                LayeredBlockControl lbc = LayeredBlockControl.Get(bc.X, bc.Y);
                // A caged block cannot be tapped without an item; it only plays the blocked
                // animation.
                if (lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                    BMSoundHelper.Play("non_match");
                    lbc.AnimationNotMove();		
                    yield break;
                }

                // Slot 0 holds the connected group and slot 1 the layer tiles under it or beside
                // it.
                object[] matchedOrLayeredBlocklist = GetMatchedBlocks(bc);
                matchedBlockList = (CrushBlockSet<BlockControl>)matchedOrLayeredBlocklist[0];
                // Groups under 5 make no item.
                BlockRef.BLOCK_ITEM blockItem = BlockRef.BLOCK_ITEM.NONE;
                // Group size decides the item: 9 or more make a lollipop, 7–8 popcorn, 5–6 a
                // shooting star.
                if (matchedBlockList.Count >= 9) {
                    blockItem = BlockRef.BLOCK_ITEM.LOLLIPOP;
                }
                else if (matchedBlockList.Count >= 7) {
                    blockItem = BlockRef.BLOCK_ITEM.POPCORN;
                }
                else if (matchedBlockList.Count >= 5) {
                    blockItem = BlockRef.BLOCK_ITEM.MARSHMALLOW_COL;
                }

                // Every member must be settled and expecting the same item; any mismatch or moving
                // block cancels the tap.
                for (int i = 0; i < matchedBlockList.Count; i++) {
                    if (matchedBlockList[i].IsStable) {
                        if (matchedBlockList[i].ExpectedGeneralItem == blockItem) {
                            continue;
                        }
                        else {
                            yield break;
                        }
                    }
                    yield break;
                }

                int crushBlockCount = matchedBlockList.Count;
                //하나의 블록을 여러번 Crush하지 못하도록 막는다.
                if (prevCrushSet == null) {
                    // The first tap's set object itself becomes the in-flight set, so later
                    // removals from prevCrushSet also remove blocks from this list.
                    prevCrushSet = matchedBlockList;
                }
                else {
                    // Only the first member is checked against the in-flight set; when it is free,
                    // every new member is added.
                    if (crushBlockCount > 0 && prevCrushSet.Contains(matchedBlockList[0])) {
                        yield break;
                    }
                    for (int i = 0, cnt = matchedBlockList.Count; i < cnt; i++) {
                        if (prevCrushSet.Contains(matchedBlockList[i]) == false) {
                            prevCrushSet.Add(matchedBlockList[i]);
                        }
                    }
                }

                CrushBlockSet<LayeredBlockControl> layeredBlockList = (CrushBlockSet<LayeredBlockControl>)matchedOrLayeredBlocklist[1];
                int layeredBlockCount = layeredBlockList.Count;

                // A group smaller than the minimum shakes and is removed from the in-flight set so
                // it can be tapped again.
                if (crushBlockCount > 0 && crushBlockCount < MinCrushBlockCount) {
                    BMSoundHelper.Play("non_match");
                    for (int i = 0; i < crushBlockCount; i++) {
                        // Each member shakes to show the group is too small.
                        matchedBlockList[i].ShakeForUnmatchable();
                        if (prevCrushSet.Contains(matchedBlockList[i])) {
                            prevCrushSet.Remove(matchedBlockList[i]);
                        }
                    }
                    yield break;
                }

                // A tap that matches nothing but covers layered tiles plays only the blocked
                // animation.
                if (crushBlockCount == 0 && layeredBlockCount > 0) {
                    BMSoundHelper.Play("non_match");
                    for (int i = 0; i < layeredBlockCount; i++) {
                        BlockControl fixedBc = BlockControl.Get(layeredBlockList[i].X, layeredBlockList[i].Y);
                        layeredBlockList[i].AnimationNotMove();
                    }
                    // Through the property, so BecomeStable may run if all blocks are settled.
                    State = STATE.IDLE;
                    yield break;
                }

                // The count is taken before caged blocks are removed, so caged members still count
                // toward making an item.
                int preMatchedBlocksCount = matchedBlockList.Count;

                // A caged member leaves the pop list and the in-flight set, and every tile found
                // with the group is crushed once.
                for (int i = 0; i < layeredBlockCount; i++) {
                    BlockControl _bc = BlockControl.Get(layeredBlockList[i].X, layeredBlockList[i].Y);
                    if (layeredBlockList[i].BlockType == BlockRef.LAYERTYPE.CAGE && matchedBlockList.Contains(_bc)) {
                        matchedBlockList.Remove(_bc);
                        prevCrushSet.Remove(_bc);
                    }
                    layeredBlockList[i].Crush(clearMission.GetBlockerIcon(-(int)layeredBlockList[i].BlockType));
                    if (clearMission.IsContainClearLayer) {
                        UpdateLayeredBlockTargetBoard(layeredBlockList[i]);
                    }
                }

                // Snapshot handed to the crush coroutines, which remove from it as they go.
                List<BlockControl> crushList = matchedBlockList.ToList();

                stateElpSec = 0;

                foreach (BlockControl c in crushList) {
                    // Every popping block bounces first.
                    c.Bounce();
                }

                // Blockers beside the group that react to neighbours take a hit when they are
                // colourless or share the tapped block's colour.
                CrushBlockSet<BlockControl> neighborBlockers = GetNeighborBlocker(matchedBlockList);
                int _index = 0;
                foreach (BlockControl c in neighborBlockers) {
                    c.CheckMeAndMyNeighborColor(clearMission.GetBlockerIcon((int)c.BlockDetail), bc.ColorType);
                    UpdateBlockerTargetBoard(c);
                    _index++;
                }

                // Countdown blockers tick once per move.
                RefreshCountDownBlockers();

                // Score and move cost are applied now, before the crush animation runs.
                ComputeScore(matchedBlockList.Count, bc);

                // AddUsedTouchCnt, and with it spawn timing, moves only while TouchCnt is above 0.
                if (TouchCnt > 0) {
                    AddUsedTouchCnt();
                }
                // The move counter never goes below 0.
                TouchCnt = Mathf.Max(TouchCnt - 1, 0);

                // Every popped block is offered to the goals; plain blocks count once their life
                // is 0.
                foreach (BlockControl crushBc in matchedBlockList) {
                    UpdateBlockTargetBoard(stageScore, crushBc);
                }

                // Caged members were already removed, so only blocks that pop are taken off.
                remainBlockCount -= matchedBlockList.Count;

                if(onTouchedBlock != null) {
                    // Reports the count taken before caged members were removed.
                    onTouchedBlock(crushBlockCount);
                }

                // The merge is chosen by the count taken before caged members were removed.
                if(preMatchedBlocksCount >= 5) {
                    StartCoroutine(CoMergeBlock(crushList, BLOCK_CRUSH_SPEED, bc, preMatchedBlocksCount, onCompletePopAnimation));
                }
                else {
                    StartCoroutine(CoCrushBlockSpread(crushList, BLOCK_CRUSH_SPEED, bc, onCompletePopAnimation));
                }

                yield break;

            case ITEM_MODE.HAMMER:
                // A block the hammer cannot hit leaves the hammer armed.
                if (bc.IsAbleCrushHammer() == false) {
					yield break;
                }
                matchedBlockList = new CrushBlockSet<BlockControl>();
                matchedBlockList.Add(bc);
                // Marks the item as used before the effect starts.
                isAlreadyUseItem = true;
                StartCoroutine(CoCrushHammer(matchedBlockList));
                stateElpSec = 0;
                // The hammer always removes one block.
                remainBlockCount -= matchedBlockList.Count;
                yield break;

            case ITEM_MODE.ROW_BREAKER:
                isAlreadyUseItem = true;
                // The breaker handles its own effect and move report.
                CrushInGameLineBreaker(bc, ITEM_MODE.ROW_BREAKER);
                stateElpSec = 0;
                yield break;

            case ITEM_MODE.COL_BREAKER:
                isAlreadyUseItem = true;
                CrushInGameLineBreaker(bc, ITEM_MODE.COL_BREAKER);
                stateElpSec = 0;
                yield break;

            case ITEM_MODE.LOLLIPOP:
                // A caged target cancels the in-game lollipop.
                LayeredBlockControl _lbc = LayeredBlockControl.Get(bc.X, bc.Y);
                if (_lbc != null && _lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                    PlaySceneHandler.Instance.OnCancelItemUse(itemMode);
                    yield break;
                }
                // Only plain blocks, shining cubes and move bombs can become a lollipop; other
                // taps keep the item armed.
                if (bc.BlockType != BlockRef.BLOCK_TYPE.BLOCK && bc.BlockBlocker != BlockRef.BLOCK_BLOCKER.SHININGCUBE && bc.BlockBlocker != BlockRef.BLOCK_BLOCKER.MOVEBOMB) {
                    yield break;
                }
                isAlreadyUseItem = true;
                // The replaced block leaves its alive count before it turns into an item.
                if (aliveCount.ContainsKey((int)bc.BlockDetail)) {
					aliveCount[(int)bc.BlockDetail]--;
				}

                // 23 + colour is the lollipop of that colour, matching how merges make lollipops.
                StartCoroutine(CoCrushInGameItem(bc, 23 + bc.ColorType));
                stateElpSec = 0;
                yield break;

            case ITEM_MODE.PAINT:
                // Blockers cannot be painted; the item stays armed.
                if (bc.BlockType == BlockRef.BLOCK_TYPE.BLOCKER) {
                    yield break;
                }
                // The popup opens at the block's screen position, or at zero when there is no
                // scene camera.
                Camera cam = Scene.SceneCamera;
                Vector3 pos = Vector3.zero;
                if(cam != null) {
                    pos = cam.WorldToScreenPoint(bc.gameObject.transform.position);
                }

                // Marked used before the popup answers, so a release over nothing cannot cancel it
                // meanwhile.
                isAlreadyUseItem = true;
                // The paint colour comes from the popup; 0 or the same colour cancels the item.
                Scene.ShowPopup("PaintPopup", pos, (result) => {
                    int paintColor = (int)result;

                    if(paintColor != 0 && paintColor != bc.ColorType) {
                        BMSoundHelper.Play("item_magic", false, 1.0f);
                        bc.ChangeColor(paintColor, ITEM_MODE.PAINT);
                        Scene.SendMessage<PlaySceneHandler>("OnCompleteItemUse", itemMode, SendMessageOptions.RequireReceiver);
                        // The new colour may form new groups, so looks are refreshed 1 s later.
                        StartCoroutine(WaitAndSetBlockState(1.0f));
                    } else {
                        Scene.SendMessage<PlaySceneHandler>("OnCancelItemUse", itemMode, SendMessageOptions.RequireReceiver);
                    }
                });

                yield break;
        }
    }

    /// <summary>
    /// After the wait, SetBlockState(true) refreshes looks and sets IDLE.
    /// </summary>
    private IEnumerator WaitAndSetBlockState(float waitTimeGap) {
        yield return new WaitForSeconds(waitTimeGap);
        SetBlockState(true);
    }
	/// <summary>
	/// 아이템 블록을 터치했을 때 처리한다.
	/// </summary>
	/// <param name="bc">생성 기준이 되는 블록</param>
	public void ActionTouchedBlockItem(BlockControl bc, bool isUseMerge = true) {
        Debugger.Assert(bc != null);
        
        LayeredBlockControl lbc = LayeredBlockControl.Get(bc.X, bc.Y);
        // A caged item cannot be set off by a tap.
        if (lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
            BMSoundHelper.Play("non_match");
			return;
		}
        // For an item, the group is the connected uncaged items around it.
        object[] matchedOrLayeredBlocklist = GetMatchedBlocks(bc);
        CrushBlockSet<BlockControl> matchedBlockList = (CrushBlockSet<BlockControl>)matchedOrLayeredBlocklist[0];
        List<BlockControl> resultBlocks = null;
        
        int animateBlockCountAtOnce = 1;

        List<BlockControl> items = new List<BlockControl>();
        List<BlockControl> visited = new List<BlockControl>();
        // These flags keep SetBlockState off and make the end check wait until the chain finishes.
        isAnimationShiningCube = true;
        isAnimateItem = true;

        // The timing totals and count start fresh for this tap.
        waitTime = 0.0f;
        accumulationAnimationTime = 0.0f;
        blockCount = 0;
        // Countdown blockers tick once per move.
        RefreshCountDownBlockers();

        // GetMatchedBlocksByItems may change mainBc to the group's last lollipop.
        BlockControl mainBc = bc;

        for (int i = 0; i < matchedBlockList.Count; ++i) {
            // Hot blocks stop SetBlockState from changing looks during the merge.
            matchedBlockList[i].IsHot = true;
        }

        if (matchedBlockList.Count > 1 && isUseMerge) {
            // Through the property, so it is ignored after clear or fail.
            State = STATE.MULTI_ITEM_PROC;

            // Tiles under the merging items are crushed before the merge.
            CrushLayeredBlock(matchedBlockList.ToList());
            // Only the first three slots are used, as shooting star, popcorn and lollipop counts.
            int[] aItemCount = new int[4];
            resultBlocks = GetMatchedBlocksByItems(ref aItemCount, matchedBlockList.ToList(), ref mainBc);
            for (int i = 0; i < resultBlocks.Count; i++) {
                // Targets are marked busy, except blockers and caged cells that stay put.
                SetHot(resultBlocks[i]);
            }
            // Both coroutines start in the same frame; the merge animation plays while
            // CoActionTouchedBlockItems waits its first 0.5 s.
            StartCoroutine(CoMergeBlockItem(matchedBlockList.ToList(), bc, mainBc));
            StartCoroutine(CoActionTouchedBlockItems(aItemCount, resultBlocks, mainBc, items, visited));
        } else {
            // A lone item, or a merge turned off by isUseMerge, fires only the touched item.
            resultBlocks = GetMatchedBlocksByItem(bc, ref animateBlockCountAtOnce);
            for (int i = 0; i < resultBlocks.Count; i++) {
                SetHot(resultBlocks[i]);
            }
            // An empty target list fires nothing, but the move is still counted below.
            if (resultBlocks.Count > 0) {
			    StartCoroutine(CoActionTouchedBlockItem(resultBlocks, bc, items, visited, animateBlockCountAtOnce, bc.BlockItem, false));
            }
        }

        // AddUsedTouchCnt runs only while moves remain.
        if (TouchCnt > 0) {
            AddUsedTouchCnt();
        }
        TouchCnt = Mathf.Max(TouchCnt - 1, 0);
        if(onTouchedBlock != null) {
            // Coroutines run up to their first yield before StartCoroutine returns, so blockCount
            // holds only what they counted by then.
            onTouchedBlock(blockCount);
        }
    }

    /// <summary>
    /// Marks a block as busy, except fixed blockers, sinkers and caged cells, which stay as they
    /// are during an item blast.
    /// </summary>
    private void SetHot(BlockControl block) {
        if (block.BlockBlocker == BlockRef.BLOCK_BLOCKER.FREEZER) {
            return;
        }
        else if (block.BlockBlocker == BlockRef.BLOCK_BLOCKER.ICEPOP_MAKER) {
            return;
        }
        else if (block.BlockBlocker == BlockRef.BLOCK_BLOCKER.CANDYJAR) {
            return;
        }
        else if (block.BlockBlocker == BlockRef.BLOCK_BLOCKER.CAKE) {
            return;
        }
        else if (block.BlockType == BlockRef.BLOCK_TYPE.SINKER) {
            return;
        }
        LayeredBlockControl lbc = LayeredBlockControl.Get(block.X, block.Y);
        if (lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.CAGE)
        {
            return;
        }
        block.IsHot = true;
    }
    /// <summary>
    /// Merges a connected group of equal combination blocks into the tapped one, using the same
    /// minimum size and move cost as a normal pop.
    /// </summary>
    public void ActionTouchedBlockCombination(BlockControl bc) {
        Debugger.Assert(bc != null);

        // For a combination block, the group is the connected blocks of the same kind and the same
        // life.
        object[] matchedOrLayeredBlocklist = GetMatchedBlocks(bc);

        CrushBlockSet<BlockControl> matchedBlockList = (CrushBlockSet<BlockControl>)matchedOrLayeredBlocklist[0];
        CrushBlockSet<LayeredBlockControl> layeredBlockList = (CrushBlockSet<LayeredBlockControl>)matchedOrLayeredBlocklist[1];

        int crushBlockCount = matchedBlockList.Count;
        int layeredBlockCount = layeredBlockList.Count;

        // Too small: only the no-match sound plays and no move is spent.
        if (crushBlockCount > 0 && crushBlockCount < MinCrushBlockCount) {
            BMSoundHelper.Play("non_match");
            return;
        }

        if (crushBlockCount == 0 && layeredBlockCount > 0) {
            BMSoundHelper.Play("non_match");
            for (int i = 0; i < layeredBlockCount; i++) {
                BlockControl fixedBc = BlockControl.Get(layeredBlockList[i].X, layeredBlockList[i].Y);
            }
            return;
        }

        // Count and countdown blockers are handled as for a normal tap.
        blockCount = 0;
        RefreshCountDownBlockers();

        // The callback runs after the combination is applied, and then the board drops.
        StartCoroutine(CoCombineBlocks(matchedBlockList.ToList(), bc, () => {
            State = STATE.POP;
            DropBlocks();
        }));

        // The move is spent as soon as the merge starts.
        if (TouchCnt > 0) {
            AddUsedTouchCnt();
        }
        TouchCnt = Mathf.Max(TouchCnt - 1, 0);

        if (onTouchedBlock != null) {
            onTouchedBlock(blockCount);
        }
    }

    /// <summary>
    /// Crushes the layer tile under each given block and counts it toward layer goals.
    /// </summary>
    private void CrushLayeredBlock(List<BlockControl> crushList) {
        for(int i = 0, count = crushList.Count; i < count; ++i) {
            LayeredBlockControl lbc = LayeredBlockControl.Get(crushList[i].X, crushList[i].Y);
            if (lbc != null) {
                lbc.Crush(clearMission.GetBlockerIcon(-(int)lbc.BlockType));
                if (clearMission.IsContainClearLayer) {
                    UpdateLayeredBlockTargetBoard(lbc);
                }
            }
        }
    }

    /// <summary>
    ///  결과 블럭의 Sinker를 수집한다.
    /// </summary>
    public void GetSinkerOnBottom(bool isAfterItem = false) {
        int xMaxCount = AccessOption.CELL_X;
        int yMaxCount = AccessOption.CELL_Y;
        List<BlockControl> sinkerList = new List<BlockControl>();
        for (int x = 0; x < xMaxCount; x++) {
            // Each column is scanned upward from its lowest playable row.
            for (int y = bottomRowNumForSinker[x]; y < yMaxCount; y++) {
                // A column with no playable row (-1) is skipped, and an exit teleporter cell stops
                // the scan.
                if (y >= 0) {
                    if(outTelePortMap[x, y] != 0) {
                        break;
                    }
                } else {
                    break;
                }
                BlockControl bc = BlockControl.blocks[x, y];
                LayeredBlockControl lbc = LayeredBlockControl.blocks[x, y];
                // A cage or EMPTY tile stops the column's scan.
                if (lbc != null && (lbc.BlockType == BlockRef.LAYERTYPE.CAGE || lbc.BlockType == BlockRef.LAYERTYPE.EMPTY)) {
                    break;
                }
                // An empty cell does not stop the scan; a stack of sinkers at the bottom is all
                // collected.
                if (bc != null) {
                    if (bc.BlockType == BlockRef.BLOCK_TYPE.SINKER) {
                        if (sinkerList.Contains(bc) == false) {
                            sinkerList.Add(bc);
                        }
                    }
                    else {
                        // The first block that is not a sinker ends the column.
                        break;
                    }
                }
            }
        }
        // Always continues into the collection step, even with no sinkers.
        StartCoroutine(CoProcessAfterGetSinker(sinkerList, isAfterItem));
    }

    /// <summary>
    /// Each sinker scores a flat 1500 (see ComputeScore). With no sinkers the flow goes straight to
    /// the next step: a drop after an item, otherwise a refill.
    /// </summary>
    private IEnumerator CoProcessAfterGetSinker(List<BlockControl> sinkerList, bool isAfterItem) {
        isAnimateSinkerCollect = true;
        // Through the property, so it is ignored after clear or fail.
        State = STATE.KILL_SINKER;

        if (sinkerList.Count == 0) {
            if(isAfterItem) {
                DropBlocks();
            }
            else {
                ReGenerate();
            }
        }
        else {
            for (int i = 0; i < sinkerList.Count; i++) {
                BlockControl bc = sinkerList[i];
                // The row the sinker left from is recorded before it is destroyed.
                bc.sinkerOriginYpos = bc.Y;
                bc.DestroySinker(clearMission.GetBlockerIcon((int)bc.BlockDetail));
                UpdateBlockerTargetBoard(bc);
                // Each sinker scores 1500 through ComputeScore.
                ComputeScore(1, bc);
                if (bc != sinkerList.Last()) {
                    // Waits between sinkers, but not after the last.
                    yield return new WaitForSeconds(BLOCK_CRUSH_SPEED);
                }
            }
            // Dropping again leads back to sinker collection, so this repeats until a pass finds
            // none.
            DropBlocks();
        }
    }

    /// <summary>
    /// 터치한 블록과 연결된 블록들과 그 위치의 레이어드 블록들을 반환한다.
    /// </summary>
    public object [] GetMatchedBlocks(BlockControl bc) {
        Debugger.Assert(bc != null);

        // Slot 0 holds the matched blocks and slot 1 the layer tiles.
        object[] group = new object[2];
        CrushBlockSet<BlockControl> crushBlockSet = new CrushBlockSet<BlockControl>();
        CrushBlockSet<LayeredBlockControl> layeredBlockSet = new CrushBlockSet<LayeredBlockControl>();
        Stack<BlockControl> stack = new Stack<BlockControl>();

        stack.Push(bc);

        // Sinkers and blocks damaged by neighbours match nothing: both sets come back empty.
        if (bc.BlockType == BlockRef.BLOCK_TYPE.SINKER || bc.IsDamagedByNeighbor) {
            group[0] = crushBlockSet;
            group[1] = layeredBlockSet;
            return group;
        }

        // Depth-first fill from the tapped block using a stack.
        while (stack.Count > 0) {
            BlockControl targetBc = stack.Pop();
            LayeredBlockControl lbc = LayeredBlockControl.Get(targetBc.X, targetBc.Y);
            
            //연결된 블록 위의 layeredBlock도 체크해 둠. 
            if (lbc != null) {
                // The layer tile of each reached cell is recorded even if the block was already
                // visited.
                if (!layeredBlockSet.Contains(lbc)) {
                    layeredBlockSet.Add(lbc);
                }
            }

            // A block pushed twice is skipped on its second pop.
            if (crushBlockSet.Contains(targetBc)) {
                continue;
            }
            crushBlockSet.Add(targetBc);

            for (int i = -1; i <= 1; i += 2) {
                // i = -1 and 1 give the left and right, then the lower and upper neighbours; each
                // is compared with the tapped block, not with targetBc.
                AddMatchedBlock(bc, ref stack, ref layeredBlockSet, targetBc.X + i, targetBc.Y);
                AddMatchedBlock(bc, ref stack, ref layeredBlockSet, targetBc.X, targetBc.Y + i);
            }
        }
        group[0] = crushBlockSet;
        group[1] = layeredBlockSet;
        return group;
    }

    /// <summary>
    /// 주변 block에 대해 아이템 블록이면 처리 못하게 막고, layeredBlock에 대해 연결된 블록인지도 체크해 준다.
    /// </summary>
    /// <param name="bc"></param>
    /// <param name="stack"></param>
    public void AddMatchedBlock(BlockControl bc, ref Stack<BlockControl> stack, ref CrushBlockSet<LayeredBlockControl> layeredBlocks, int x, int y) {
        LayeredBlockControl lbc = null;
        BlockControl targetBc = BlockControl.Get(x, y);
        // The tapped block's colour is the one every neighbour must match.
        int color = bc.ColorType;

        // When the tapped block is an item, only item neighbours can join, because this branch is
        // taken for any non-null neighbour.
        if (targetBc != null && bc.BlockType == BlockRef.BLOCK_TYPE.ITEM) {
            lbc = LayeredBlockControl.Get(x, y);

            if (targetBc.BlockType == BlockRef.BLOCK_TYPE.ITEM) {
                // Caged items do not join.
                if (lbc == null || (lbc != null && lbc.BlockType != BlockRef.LAYERTYPE.CAGE)) {
                    stack.Push(targetBc);
                }
            }
        }
        else if (targetBc != null && targetBc.BlockType != BlockRef.BLOCK_TYPE.ITEM && targetBc.IsDamagedByNeighbor == false
            && (color > 0 && targetBc.ColorType == color)) {
            // A same-coloured neighbour in a cage still joins; its cage is recorded so the tap can
            // crush it.
            lbc = LayeredBlockControl.Get(x, y);
            if (lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                if (!layeredBlocks.Contains(lbc)) {
                    layeredBlocks.Add(lbc);
                }
                stack.Push(targetBc);
            }
            else {
                stack.Push(targetBc);
            }
        }
        else if (targetBc != null && bc.BlockType == BlockRef.BLOCK_TYPE.COMBINATION
            && targetBc.BlockType == bc.BlockType && bc.BlockCombination == targetBc.BlockCombination && bc.Life == targetBc.Life) {
                // Combination neighbours join only with the same kind and life; a cage is recorded
                // as above.
                lbc = LayeredBlockControl.Get(x, y);
                if (lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                    if (!layeredBlocks.Contains(lbc)) {
                        layeredBlocks.Add(lbc);
                    }
                    stack.Push(targetBc);
                }
                else {
                    stack.Push(targetBc);
                }
        }
    }

    /// <summary>
    /// 블럭과 인접한 블럭중 블로커 블럭를 리턴한다.
    /// </summary>
    /// <param name="crushSet"></param>
    /// <returns></returns>
    public CrushBlockSet<BlockControl> GetNeighborBlocker(CrushBlockSet<BlockControl> crushSet) {
        Debugger.Assert(crushSet.Count != 0);

        CrushBlockSet<BlockControl> group = new CrushBlockSet<BlockControl>();

        // Looks at the four neighbours of every block in the set.
        for (int i = 0, count = crushSet.Count; i < count; ++i) {
            BlockControl bc = crushSet[i];
            for (int u = -1; u <= 1; u += 2) {
                BlockControl neighbor = BlockControl.Get(bc.X + u, bc.Y);
                // Only blockers that react to neighbours are collected.
                if (neighbor != null && neighbor.BlockType == BlockRef.BLOCK_TYPE.BLOCKER && neighbor.IsDamagedByNeighbor) {
                    // Colour 0 reacts to any colour; otherwise the colour must match the group
                    // member's.
                    if (neighbor.ColorType == 0 || neighbor.ColorType == bc.ColorType) {
                        group.Add(neighbor);
                    }
                }

                neighbor = BlockControl.Get(bc.X, bc.Y + u);
                if (neighbor != null && neighbor.BlockType == BlockRef.BLOCK_TYPE.BLOCKER && neighbor.IsDamagedByNeighbor) {
                    if (neighbor.ColorType == 0 || neighbor.ColorType == bc.ColorType) {
                        group.Add(neighbor);
                    }
                }
            }
        }

        return group;
    }

    /// <summary>
    /// 범위로 둘러싸인 블럭들을 반환한다.
    /// </summary>
    public CrushBlockSet<BlockControl> GetNeighboringBlocks(BlockControl bc, int distance) {
        Debugger.Assert(bc != null);

        CrushBlockSet<BlockControl> neighborhoodSet = new CrushBlockSet<BlockControl>();

        // The square has side 2 * distance + 1: distance 1 gives up to 9 cells and distance 3 up
        // to 49, including bc.
        for (int i = -distance; i <= distance; i++) {
            for (int j = -distance; j <= distance; j++) {
                BlockControl neighbor = BlockControl.Get(bc.X + i, bc.Y + j);
                if (neighbor != null) {
                    neighborhoodSet.Add(neighbor);
                }
            }
        }

        return neighborhoodSet;
    }

    /// <summary>
    /// Returns up to four neighbours, never bc itself.
    /// </summary>
    private CrushBlockSet<BlockControl> GetUpDownLeftAndRight(BlockControl bc) {
        Debugger.Assert(bc != null);

        CrushBlockSet<BlockControl> neighborhoodSet = new CrushBlockSet<BlockControl>();

        for (int i = -1; i <= 1; i += 2) {
            BlockControl neighbor = BlockControl.Get(bc.X + i, bc.Y);
            if (neighbor != null) {
                neighborhoodSet.Add(neighbor);
            }
            
            neighbor = BlockControl.Get(bc.X, bc.Y + i);
            if (neighbor != null) {
                neighborhoodSet.Add(neighbor);
            }
        }

        return neighborhoodSet;
    }

    /// <summary>
    /// Returns the item and every block in its column or row. The row reach uses CELL_Y, so it
    /// depends on the board being square.
    /// </summary>
    private List<BlockControl> GetBlocksByShootingstarItem(BlockControl bc, bool isCol) {
        List<BlockControl> crushList = new List<BlockControl>();
        crushList.Add(bc);

        if (isCol) {
            // For bc.Y 2 on a 9-row board the reach is max(2, 7) = 7, covering rows 3 to 9 above
            // and 1 down to -5 below.
            int radi = Mathf.Max(bc.Y, AccessOption.CELL_Y - bc.Y);
            BlockControl upBlockControl = null;
            BlockControl downBlockControl = null;
            // Up and down neighbours are added in turn by distance, so the blast spreads out from
            // the item.
            for (int i = 1; i <= radi; i++) {
                upBlockControl = BlockControl.Get(bc.X, bc.Y + i);
                downBlockControl = BlockControl.Get(bc.X, bc.Y - i);

                if (upBlockControl != null) {
                    crushList.Add(upBlockControl);
                }
                if (downBlockControl != null) {
                    crushList.Add(downBlockControl);
                }
            }
        }
        else {
            // Reach is the larger distance to either edge; out-of-range cells are null and
            // skipped.
            int radi = Mathf.Max(bc.X, AccessOption.CELL_Y - bc.X);
            BlockControl rightBlockControl = null;
            BlockControl leftBlockControl = null;
            for (int i = 1; i <= radi; i++) {
                rightBlockControl = BlockControl.Get(bc.X + i, bc.Y);
                leftBlockControl = BlockControl.Get(bc.X - i, bc.Y);
                if (rightBlockControl != null) {
                    crushList.Add(rightBlockControl);
                }
                if (leftBlockControl != null) {
                    crushList.Add(leftBlockControl);
                }
            }
        }

        return crushList;
    }

    /// <summary>
    /// Cross blast: the whole row and column through bc.
    /// </summary>
    private List<BlockControl> GetBlocksByShootingstarItem(BlockControl bc) {
        List<BlockControl> crushList = new List<BlockControl>();
        crushList.Add(bc);
        // The reach is the largest distance to any board edge.
        int[] sides = new int[] { bc.Y, AccessOption.CELL_Y - bc.Y, bc.X, AccessOption.CELL_X - bc.X };
        int radi = Mathf.Max(sides);
        BlockControl upBlockControl = null;
        BlockControl downBlockControl = null;
        BlockControl rightBlockControl = null;
        BlockControl leftBlockControl = null;
        // The four directions are added in turn by distance, so the cross spreads out from bc.
        for (int i = 1; i <= radi; i++) {
            upBlockControl = BlockControl.Get(bc.X, bc.Y + i); //  up
            downBlockControl = BlockControl.Get(bc.X, bc.Y - i); //  down
            rightBlockControl = BlockControl.Get(bc.X + i, bc.Y); //  right
            leftBlockControl = BlockControl.Get(bc.X - i, bc.Y); //  left
            if (upBlockControl != null) {
                crushList.Add(upBlockControl);
            }
            if (downBlockControl != null) {
                crushList.Add(downBlockControl);
            }
            if (rightBlockControl != null) {
                crushList.Add(rightBlockControl);
            }
            if (leftBlockControl != null) {
                crushList.Add(leftBlockControl);
            }
        }

        return crushList;
    }
    /// <summary>
    /// Wide cross: three rows and three columns centred on bc. Cells near the centre can be added
    /// twice; the crush loop skips them through visited.
    /// </summary>
    private List<BlockControl> GetBlocksByShootingstarAndBigbang(BlockControl bc) {
        List<BlockControl> crushList = new List<BlockControl>();
        crushList.Add(bc); //  self
        int[] sides = new int[] { bc.Y, AccessOption.CELL_Y - bc.Y, bc.X, AccessOption.CELL_X - bc.X };
        int radi = Mathf.Max(sides);
        BlockControl upBlockControl1 = null;
        BlockControl downBlockControl1 = null;
        BlockControl rightBlockControl1 = null;
        BlockControl leftBlockControl1 = null;
        // Each step adds a three-cell band in every direction.
        for (int i = 1; i <= radi; i++) {
            // UP
            for (int j = -1; j < 2; j++) {
                upBlockControl1 = BlockControl.Get(bc.X + j, bc.Y + i);
                if (upBlockControl1 != null) {
                    crushList.Add(upBlockControl1);
                }
            }
            // DOWN
            for (int j = -1; j < 2; j++) {
                downBlockControl1 = BlockControl.Get(bc.X + j, bc.Y - i);
                if (downBlockControl1 != null) {
                    crushList.Add(downBlockControl1);
                }
            }
            // RIGHT
            for (int j = -1; j < 2; j++) {
                rightBlockControl1 = BlockControl.Get(bc.X + i, bc.Y + j);
                if (rightBlockControl1 != null) {
                    crushList.Add(rightBlockControl1);
                }
            }
            // LEFT
            for (int j = -1; j < 2; j++) {
                leftBlockControl1 = BlockControl.Get(bc.X - i, bc.Y + j);
                if (leftBlockControl1 != null) {
                    crushList.Add(leftBlockControl1);
                }
            }
        }
        return crushList;
    }
    private List<BlockControl> GetBlocksByInGameBreakerItem(int xPos, int yPos, ITEM_MODE _itemMode) {
        List<BlockControl> crushList = new List<BlockControl>();

        // A column break lists the column from the bottom up; a row break lists the row from left
        // to right; bc's position only picks the line.
        if (_itemMode == ITEM_MODE.COL_BREAKER) {
            for (int i = 0; i < AccessOption.CELL_Y; ++i) {
                BlockControl bc = BlockControl.Get(xPos, i);
                if (bc != null) {
                    crushList.Add(bc);
                }
                else { }
            }
        }
        else {
            for (int i = 0; i < AccessOption.CELL_X; ++i) {
                BlockControl bc = BlockControl.Get(i, yPos);
                if (bc != null) {
                    crushList.Add(bc);
                }
                else { }
            }
        }
        return crushList;
    }
    /// <summary>
    /// Through the property, so DROP is not set after clear or fail.
    /// </summary>
    public void DropBlocks() {
        State = STATE.DROP;
        if(isTelePortStage) {
            DropBlocksTeleportStage();
        }
        else {
            DropBlocksNotTeleportStage();
        }
    }

    /// <summary>
    /// Moves each block down by the number of empty cells below it. Cages and fixed blocks reset
    /// the count, and EMPTY tiles at the target row are stepped over.
    /// </summary>
    private void DropBlocksNotTeleportStage() {
        float dropSpeed = isAnimateItemFast ? 0.045f : BLOCK_DROP_SPEED;
        // The drop delay is always 0.1 s here, whatever isAnimateItemFast says.
        dropSpeed = 0.1f;
        // Columns right to left, rows bottom up, so lower blocks are settled before those above
        // count their gap.
        for (int x = AccessOption.CELL_X - 1; x >= 0; --x) {
            int emptyCount = 0;
            for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                BlockControl bc = BlockControl.Get(x, y);
                LayeredBlockControl lbc = LayeredBlockControl.Get(x, y);

                // Each empty cell adds to the gap below the next block.
                if (bc == null) {
                    emptyCount++;
                    continue;
                }

                // A caged block stays put, so the gap starts again above it.
                if (lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                    emptyCount = 0;
                    continue;
                }

                // A fixed block stays put, so the gap starts again above it.
                if (bc.IsFixed) {
                    emptyCount = 0;
                    continue;
                }

                // For example empty rows 0 and 1 under a block at row 2 give a gap of 2; if row 0
                // holds an EMPTY tile, the gap drops to 1 and the block stops at row 1.
                lbc = LayeredBlockControl.Get(x, y - emptyCount);
                while(emptyCount > 0 && (lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.EMPTY)) {
                    emptyCount--;
                    lbc = LayeredBlockControl.Get(x, y - emptyCount);
                }

                if (emptyCount > 0) {                    
                    bc.MoveTo(x, y - emptyCount);
                }
            }
        }
        // Checks for sinkers once the drop delay has passed.
        StartCoroutine(WaitAndGetCoinForSinker(dropSpeed));
    }

    /// <summary>
    /// Only one teleport drop runs at a time. lastBlock is the last movable, uncaged block in path
    /// order, and every movable block is sent down with it as reference.
    /// </summary>
    private void DropBlocksTeleportStage() {
        float dropSpeed = isAnimateItemFast ? 0.045f : BLOCK_DROP_SPEED;

        // A second call while a teleport drop is running does nothing.
        if(isTeleporting == false) {
            isTeleporting = true;
            
            // Path cells come first in the list, in path order.
            List<BlockControl> remainBlocks = GetRemainBlocksForTeleportStage();
            BlockControl lastBlock = new BlockControl();

            // Walks back from the end of the list for the last block that is movable and uncaged.
            for(int i = 1; i < remainBlocks.Count; i++) {
                lastBlock = remainBlocks[remainBlocks.Count - i];
                LayeredBlockControl lbc = LayeredBlockControl.blocks[lastBlock.X, lastBlock.Y];
                if(lastBlock.IsFixed == false && (lbc == null || lbc.BlockType != BlockRef.LAYERTYPE.CAGE)) {
                    break;
                }
            }
            // Set here too, so that a drop where nothing moves still ends.
            BlockControl.lastBlock = lastBlock;

            // Every movable, uncaged block is told to fall along the paths with lastBlock as
            // reference.
            foreach(BlockControl bc in remainBlocks) {
                LayeredBlockControl lbc = LayeredBlockControl.blocks[bc.X, bc.Y];
                if(bc != null && bc.IsFixed == false) {
                    if(lbc == null) {
                        bc.MoveDownForTeleportStage(lastBlock);
                    }
                    else if(lbc.BlockType != BlockRef.LAYERTYPE.CAGE) {
                        bc.MoveDownForTeleportStage(lastBlock);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts sinker collection after the given wait.
    /// </summary>
    public void StartSinkerCollecting(float startWaitTime) {
        StartCoroutine(WaitAndGetCoinForSinker(startWaitTime));
    }

    /// <summary>
    /// Waits, then collects sinkers, which leads into the rest of the settle chain.
    /// </summary>
    private IEnumerator WaitAndGetCoinForSinker(float startWaitTime) {
        yield return new WaitForSeconds(startWaitTime);
        GetSinkerOnBottom();
    }

    /// <summary>
    /// Moves one sinker down; on teleport stages only when it is movable and its cell has no layer
    /// tile or a bubble tile.
    /// </summary>
    public void DropSinker(BlockControl _sinker) {
        LayeredBlockControl lbc = LayeredBlockControl.blocks[_sinker.X, _sinker.Y];

        if(isTelePortStage) {
            if(_sinker.IsFixed == false) {
                if(lbc == null) {
                    _sinker.MoveDownForTeleportStage();
                }
                else if(lbc.BlockType == BlockRef.LAYERTYPE.BUBBLE) {
                    _sinker.MoveDownForTeleportStage();
                }
            }
        }
        else {
            int emptyCount = 0;

            float dropSpeed = isAnimateItemFast ? 0.045f : BLOCK_DROP_SPEED;

            for(int y = 0; y < AccessOption.CELL_Y; ++y) {
                lbc = LayeredBlockControl.Get(_sinker.X, y);

                if(_sinker == null) {
                    emptyCount++;
                    continue;
                }

                if(lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                    return;
                }

                if(_sinker.IsFixed) {
                    return;
                }

                lbc = LayeredBlockControl.Get(_sinker.X, y - emptyCount);
                while(emptyCount > 0 && (lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.EMPTY)) {
                    emptyCount--;
                    lbc = LayeredBlockControl.Get(_sinker.X, y - emptyCount);
                }
            }

            if(emptyCount > 0) {
                _sinker.MoveTo(_sinker.X, _sinker.Y - emptyCount);
            }
        } 
    }

    /// <summary>
    /// Finds the teleporter with the given in number (inOrOut true) or out number, searching
    /// columns from the right.
    /// </summary>
    public TeleportManager GetPartnerTeleport(bool inOrOut, int teleportNum) {
        if (inOrOut) {
            // Columns are searched from the right, rows from the bottom, and the first match is
            // returned.
            for (int i = AccessOption.CELL_X - 1; i >= 0; i--) {
                for (int j = 0; j < AccessOption.CELL_Y; j++) {
                    if (teleportManagerList[i, j] != null) {
                        if (teleportManagerList[i, j].myInTeleNumber == teleportNum) {
                            return teleportManagerList[i, j];
                        }
                    }
                }
            }
        }
        else {
            for (int i = AccessOption.CELL_X - 1; i >= 0; i--) {
                for (int j = 0; j < AccessOption.CELL_Y; j++) {
                    if (teleportManagerList[i, j] != null) {
                        if (teleportManagerList[i, j].myOutTeleNumber == teleportNum) {
                            return teleportManagerList[i, j];
                        }
                    }
                }
            }
        }
        // Null when no teleporter carries that number.
        return null;
    }

    /// <summary>
    /// True when the column holds no block.
    /// </summary>
    private bool IsColumnEmpty(int col) {
        for (int y = 0; y < AccessOption.CELL_Y; ++y) {
            if (BlockControl.Get(col, y) != null) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Score is weight * n² plus weight * (n - 2) for n over 2, rounded down to tens. For 5 blocks
    /// at weight 12: 300 + 36 = 336, then 330. Sinkers give a flat 1500.
    /// </summary>
    private void ComputeScore(int blockCount, BlockControl bc, bool isClearBonus = false) {
        int score = 0;

        // A sinker gives a flat 1500, whatever the count.
        if (bc.BlockType == BlockRef.BLOCK_TYPE.SINKER) {
            score = 1500;
        }
        else {
            // The bonus weight is half the normal one.
            int scoreWeight = isClearBonus ? SCORE_WEIGHT_FOR_BONUS : SCORE_WEIGHT;
            score = blockCount * blockCount * scoreWeight;
            if(blockCount > 2) {
                score += (blockCount - 2) * scoreWeight;
            }
            score = score/ 10 * 10;
        }
        // Adds to the running stage score.
        stageScore += score;

        // The mission gets the running total, not the step score.
        clearMission.UpdateScore(stageScore);

        // Listeners get the step score and the block it belongs to.
        if (onComputeScore != null) {
            onComputeScore(score, bc);
        }
    }

    /// <summary>
    /// A block counts toward goals and leaves the alive count only when its life is 0, or when
    /// forced; cakes are always forced.
    /// </summary>
    private void UpdateBlockTargetBoard(int score, BlockControl bc, bool isForce = false) {
        // The score passed in is the running stage score from the caller.
        isForce |= bc.BlockBlocker == BlockRef.BLOCK_BLOCKER.CAKE;
        if (bc.Life == 0 || isForce) {
            clearMission.UpdateBlockWithScore(score, (int)bc.BlockDetail, 1);
            ReduceAliveCount((int)bc.BlockDetail);
        }
    }

    private void UpdateBlockerTargetBoard(BlockControl bc, bool isForce = false) {
        // Both the block and the mission must exist.
        Debugger.Assert(bc != null, "BoardControl.UpdateBlockerTargetBoard: bc is null.");
        Debugger.Assert(clearMission != null, "BoardControl.UpdateBlockerTargetBoard: clearMission is null.");

        // Cakes count each hit while their manager still allows hits this turn; waffle makers and
        // ginger chocolate count every hit.
        if (bc.BlockBlocker == BlockRef.BLOCK_BLOCKER.CAKE || bc.BlockBlocker == BlockRef.BLOCK_BLOCKER.COLOR_CAKE)
        {  
            isForce |= (bc.Cake.myManager.maxCountAtOnce >= 0 && !bc.Cake.myManager.isCountOver);
        }

        isForce |= bc.BlockBlocker == BlockRef.BLOCK_BLOCKER.WAFFLEMAKER || bc.BlockBlocker == BlockRef.BLOCK_BLOCKER.GINGER_CHOCOLATE;

        // Counted and taken off the alive count only at life 0 or when forced.
        if (bc.Life == 0 || isForce) {
            clearMission.UpdateBlocker((int)bc.BlockDetail, 1);
            ReduceAliveCount((int)bc.BlockDetail);
        }
    }

    /// <summary>
    /// Counted toward layer goals only when the tile's life reaches 0, or when forced.
    /// </summary>
    private void UpdateLayeredBlockTargetBoard(LayeredBlockControl lbc, bool isForce = false) {
        if (lbc.Life == 0 || isForce) {
            clearMission.UpdateLayer((int)lbc.BlockType, 1);
        }
    }

    /// <summary>
    /// Merges the group into bc, waits until every other block has finished its merge, then applies
    /// the combination to bc.
    /// </summary>
    private IEnumerator CoCombineBlocks(List<BlockControl> _crushSet, BlockControl bc, Action callback = null) {
        // bc is moved 0.1 along z so merging blocks pass on one side of it.
        Vector3 bcPos = bc.transform.position;
        bcPos.z += 0.1f;
        bc.transform.position = bcPos;
        
        int mergeCount = 0;
        int crushCount = _crushSet.Count;
        // Every block except bc merges into it.
        for (int i = 0, cnt = _crushSet.Count; i < cnt; i++) {
            if (_crushSet[i] == bc) {
                continue;
            }

            // A tile under a merging block is crushed as it leaves.
            LayeredBlockControl lbc = LayeredBlockControl.Get(_crushSet[i].X, _crushSet[i].Y);
            if (lbc != null) {
                lbc.Crush(clearMission.GetBlockerIcon(-(int)lbc.BlockType));
                if (clearMission.IsContainClearLayer) {
                    UpdateLayeredBlockTargetBoard(lbc);
                }
            }

            // Each finished merge adds one to mergeCount.
            _crushSet[i].MergeCombination(bc, () => {
                mergeCount++;
            });

            // Turning vanilla cupcakes into the default cupcake lowers the vanilla alive count.
            if (bc.BlockDetail == BlockRef.DETAIL_TYPE.DEFAULT_CUPCAKE && aliveCount.ContainsKey((int)BlockRef.DETAIL_TYPE.VANILLA_CUPCAKE)) {
                aliveCount[(int)BlockRef.DETAIL_TYPE.VANILLA_CUPCAKE]--;//(분화합성은 총 숯자를 변경시키지 않음)
            }
        }

        // Waits for one callback from every block except bc, which expects bc to be in the set.
        while (mergeCount < crushCount-1) {
            yield return null;
        }

        // Applies the combination to bc once all merges are done.
        bc.CheckBlockRangeBeforeCupCakeCombination(clearMission.GetBlockerIcon((int)bc.BlockDetail), () => {
            State = STATE.POP;
        });
        UpdateBlockerTargetBoard(bc);

        // The caller's callback sets POP and drops the board.
        if (callback != null) {
            callback();
        }
    }

    /// <summary>
    /// Merges the touched items into destinationBlock, counts each toward goals, and removes every
    /// block except mainBlock once the animations are done.
    /// </summary>
    private IEnumerator CoMergeBlockItem(List<BlockControl> _crushSet, BlockControl destinationBlock, BlockControl mainBlock) {
        Vector3 destination = destinationBlock.transform.position;
        // The main block is moved back 0.1 along z so the merging items pass in front of it.
        mainBlock.transform.Translate(Vector3.back * 0.1f);
        int mergeCount = 0;
        for (int i = 0, cnt = _crushSet.Count; i < cnt; i++) {
            // Every item in the group counts toward blocker goals, the destination too.
            clearMission.UpdateBlocker((int)_crushSet[i].BlockDetail, 1);
            if (_crushSet[i] == destinationBlock) {
                continue;
            }

            // Counts merging items, not the destination.
            blockCount++;
            _crushSet[i].Merge(false, destination, () => {
                mergeCount++;
            });
        }

        // Waits for a callback from every item except the destination.
        while (mergeCount < _crushSet.Count - 1) {
            yield return null;
        }

        int index = 0;
        BlockControl targetBlock = null;
        // For [a, main, b]: a is removed, then index moves past main, then b is removed, leaving
        // [main].
        while (_crushSet.Count > 1) {
            if (_crushSet[index] == mainBlock) {
                index++;
            }
            else {
                targetBlock = _crushSet[index];
                _crushSet.Remove(targetBlock);
                targetBlock.RemoveAfterMerge();
            }
        }

        // The mission display catches up with the counts added above.
        clearMission.UpdateMissionUI();
        // A short pause after the merge before the caller continues.
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Merges a group of 5 or more into bc and turns bc into the item earned: 9+ a lollipop of its
    /// colour (23 + colour), 7–8 popcorn (23), 5–6 a shooting star (21 column, 22 otherwise).
    /// </summary>
    private IEnumerator CoMergeBlock(List<BlockControl> _crushSet, float crushSpeed, BlockControl bc, int preMatchedListCount, Action<int> callback = null) {
        // Through the property, so it is ignored after clear or fail.
        State = STATE.ITEM_MERGE;
        int crushCnt = _crushSet.Count;
        Vector3 bcPos = bc.transform.position;
        // The merge target is 0.1 lower in z than bc.
        bcPos.z -= 0.1f;
        int count = 0;
        int mergeCount = 0;

        for (int i = 0, cnt = _crushSet.Count; i < cnt; i++) {
            // Members are busy and leave the in-flight set as the merge begins.
            _crushSet[i].IsHot = true;
            if (prevCrushSet.Contains(_crushSet[i])) {
                prevCrushSet.Remove(_crushSet[i]);
            }

            LayeredBlockControl lbc = LayeredBlockControl.Get(_crushSet[i].X, _crushSet[i].Y);
            // Tiles under non-blocker members are crushed.
            if (lbc != null && _crushSet[i].BlockType != BlockRef.BLOCK_TYPE.BLOCKER) {
                lbc.Crush(clearMission.GetBlockerIcon(-(int)lbc.BlockType));
                if (clearMission.IsContainClearLayer) {
                    UpdateLayeredBlockTargetBoard(lbc);
                }
            }

            if (_crushSet[i] == bc) {
                // A tapped non-plain block counts toward its goal at once.
                if(bc.BlockType != BlockRef.BLOCK_TYPE.BLOCK) {
                    UpdateBlockerTargetBoard(_crushSet[i], true);
                }

                // Special blockers that were tapped are removed before bc turns into an item.
                if(_crushSet[i].BlockType == BlockRef.BLOCK_TYPE.BLOCKER) {
                    switch(_crushSet[i].BlockBlocker) {
                        case BlockRef.BLOCK_BLOCKER.MOVEBOMB:
                            _crushSet[i].RemoveMoveBomb(true);
                            break;

                        case BlockRef.BLOCK_BLOCKER.SHININGCUBE:
                            _crushSet[i].RemoveShiningCube();
                            break;

                        case BlockRef.BLOCK_BLOCKER.AURORABOMB:
                            _crushSet[i].RemoveAurora(true);
                            break;
                    }
                }

                count++;
            }
            else {
                // Plain blocks fly into bc and report back when they arrive.
                if (_crushSet[i].BlockType == BlockRef.BLOCK_TYPE.BLOCK) {
                    _crushSet[i].Merge(true, bcPos, () => {
                        mergeCount++;
                    });
                    count++;
                }
                else if (_crushSet[i].BlockType == BlockRef.BLOCK_TYPE.BLOCKER) {
                    mergeCount++;
                    count++;
                    _crushSet[i].DestroyBlocker(clearMission.GetBlockerIcon((int)_crushSet[i].BlockDetail));
                    UpdateBlockerTargetBoard(_crushSet[i]);
                }
                else {
                    // Any other member crashes and counts as merged.
                    mergeCount++;
                    _crushSet[i].Crash(itemMode, lbc != null, clearMission.GetBlockerIcon((int)_crushSet[i].BlockDetail));
                }

                // The combo sound rises with each member.
                PlayPopSound(i + 1);
            }
        }

        // The tapped block never calls back, so the wait is for all the others, crushCnt - 1.
        while (mergeCount < crushCnt-1) {
            yield return null;
        }

        int index = 0;
        BlockControl targetBlock = null;
        // Same removal as in CoMergeBlockItem: everything except bc leaves the list.
        while (_crushSet.Count > 1) {
            if (_crushSet[index] == bc) {
                index++;
            }
            else {
                targetBlock = _crushSet[index];
                _crushSet.Remove(targetBlock);
                if (targetBlock.BlockType == BlockRef.BLOCK_TYPE.BLOCK) {
                    targetBlock.RemoveAfterMerge();
                }
            }
        }


        // bc's cell is kept because Reset may clear it.
        int x = bc.X;
        int y = bc.Y;

        // bc is reset and then rebuilt as the item.
        bc.Reset();

        // The item is chosen by the count taken before caged members were removed.
        count = preMatchedListCount;

       
        if (count >= 9) {
            BMSoundHelper.Play("create_9match", false, 1.0f);
            // 9 or more: a lollipop of bc's colour.
            bc.Init(x, y, (byte)(bc.ColorType + 23), 0, true);
            bc.PlayChangeEffect();
        }
        else if (count >= 7) {
            BMSoundHelper.Play("create_5_8match", false, 1.0f);
            // 7 or 8: popcorn.
            bc.Init(x, y, 23, 0, true);
            bc.PlayChangeEffect();
        }
        else if (count >= 5) {
            BMSoundHelper.Play("create_5_8match", false, 1.0f);
            byte blockNumber = 0;

            // 5 or 6: a column shooting star only when bc expects one; otherwise 22.
            if (bc.ExpectedItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_COL) {
                blockNumber = (byte)BlockRef.DETAIL_TYPE.SHOOTINGCORN_ATOB;
            }
            else if (bc.ExpectedItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW) {
                blockNumber = 22;
            }
            else {
                blockNumber = 22;
            }

            bc.Init(x, y, blockNumber, 0, true);
            bc.PlayChangeEffect();
        }

        clearMission.UpdateMissionUI();
        // bc leaves the in-flight set once it is an item.
        if (prevCrushSet.Contains(bc)) {
            prevCrushSet.Remove(bc);
        }
        // Through the property, so it is ignored after clear or fail.
        State = STATE.POP;

        if (callback != null) {
            // The pop-finished event gets the full group size.
            callback(crushCnt);
        }
        // The board drops once the item is made.
        DropBlocks();
        // bc is free for SetBlockState again.
        bc.IsHot = false;
    }

    /// <summary>
    /// For example, starting from 0 the third call waits 3 * 0.025 = 0.075 s.
    /// </summary>
    private IEnumerator DestroyBlockerAfterWait(BlockControl _bc) {
        blockerDestroyTerm++;

        yield return new WaitForSeconds(blockerDestroyTerm * 0.025f);
        _bc.DestroyBlocker(clearMission.GetBlockerIcon((int)_bc.BlockDetail));
        UpdateBlockerTargetBoard(_bc);
    }

    /// <summary>
    /// Pops a group as a ripple from its first block, one step per frame. Each step crushes the
    /// current ring and queues neighbours still in the set.
    /// </summary>
    private IEnumerator CoCrushBlockSpread(List<BlockControl> _crushSet, float crushSpeed, BlockControl bc, Action<int> callback = null) {
        // The full group size is kept for the callback.
        int crushCnt = _crushSet.Count;

        List<BlockControl> spreadList = new List<BlockControl>();
        List<BlockControl> nextSpreadList = new List<BlockControl>();

        int spreadStep = 0;

        while (_crushSet.Count > 0) {
            // The front block leaves the in-flight set.
            if(prevCrushSet.Contains(_crushSet[0])) {
                prevCrushSet.Remove(_crushSet[0]);
            }

            // A block with both coordinates negative is off the board and is dropped from the set.
            if(_crushSet[0].X < 0 && _crushSet[0].Y < 0) {
                _crushSet.Remove(_crushSet[0]);
            }
            else {
                // When the ripple runs out while blocks remain, for example after caged members
                // were removed, a new ripple starts from the first one left.
                if(spreadList.Count == 0) {
                    spreadList.Add(_crushSet[0]);
                }

                foreach(BlockControl b in spreadList) {
                    if(prevCrushSet.Contains(b)) {
                        prevCrushSet.Remove(b);
                    }

                    // The block is removed before its neighbours are looked up.
                    _crushSet.Remove(b);
                    BlockControl left = BlockControl.Get(b.X - 1, b.Y);
                    BlockControl right = BlockControl.Get(b.X + 1, b.Y);
                    BlockControl up = BlockControl.Get(b.X, b.Y + 1);
                    BlockControl down = BlockControl.Get(b.X, b.Y - 1);

                    if(left != null) {
                        if(_crushSet.Contains(left)) {
                            nextSpreadList.Add(left);
                        }
                    }

                    if (right != null) {
                        if (_crushSet.Contains(right)) {
                            nextSpreadList.Add(right);
                        }
                    }

                    if (up != null) {
                        if (_crushSet.Contains(up)) {
                            nextSpreadList.Add(up);
                        }
                    }

                    if (down != null) {
                        if (_crushSet.Contains(down)) {
                            nextSpreadList.Add(down);
                        }
                    }

                    // The combo sound rises with each ring.
                    PlayPopSound(spreadStep + 1);

                    // A tile on the cell is crushed along with the block.
                    LayeredBlockControl lbc = LayeredBlockControl.Get(b.X, b.Y);
                    if (lbc != null) {
                        lbc.Crush(clearMission.GetBlockerIcon(-(int)lbc.BlockType));
                        if (clearMission.IsContainClearLayer) {
                            UpdateLayeredBlockTargetBoard(lbc);
                        }
                    }

                    // Blockers are destroyed and counted; other blocks crash.
                    if (b.BlockType == BlockRef.BLOCK_TYPE.BLOCKER) {
                        b.DestroyBlocker(clearMission.GetBlockerIcon((int)b.BlockDetail));
                        UpdateBlockerTargetBoard(b);
                    }
                    else {
                        b.Crash(itemMode, lbc != null, clearMission.GetBlockerIcon((int)b.BlockDetail));
                    }

                    if(_crushSet.Count == 0) {
                        crushSpeed = 0;
                    }
                }

                // A block beside two blocks of this ring is queued once.
                spreadList = nextSpreadList.Distinct().ToList();
                nextSpreadList.Clear();

                spreadStep++;
                // One ring per frame.
                yield return null;
            }
        }

        // Through the property, so POP is not set after clear or fail.
        State = STATE.POP;
        if (callback != null) {
            callback(crushCnt);
        }
        DropBlocks();
    }

    /// <summary>
    /// Hammer: plays the effect for 0.8 s, then crushes the block and counts it toward goals.
    /// Blockers without a layer tile count only when their life reaches 0.
    /// </summary>
    private IEnumerator CoCrushHammer(CrushBlockSet<BlockControl> _crushSet) {
        // Direct write, so ANIMATE is set even while CLEAR or FAILED.
        state = STATE.ANIMATE;
        // The scene is told the item is used before the effect plays.
        Scene.SendMessage<PlaySceneHandler>("OnCompleteItemUse", itemMode, SendMessageOptions.RequireReceiver);

        GameObject itemUsingEffecter = BMPool.GetItem("ItemUsingEffect", transform);
        Vector3 effecterPos = BlockControl.GetPos(_crushSet[0].X, _crushSet[0].Y);
        // The effect is placed at the block's cell at z -10.
        effecterPos.z = -10;
        itemUsingEffecter.transform.localPosition = effecterPos;
        itemUsingEffecter.GetComponent<tk2dSpriteAnimator>().Play("HammerItem");
        BMSoundHelper.Play("item_hammer");
        // The hammer animation runs for 0.8 s before the block breaks.
        yield return new WaitForSeconds(0.8f);
        itemUsingEffecter.GetComponent<tk2dSpriteAnimator>().Stop();
        BMPool.Abandon(itemUsingEffecter);

        // Forced counting is the default for each block.
        bool isForce = true;

        foreach (BlockControl c in _crushSet) {
            isForce = true;

            LayeredBlockControl lbc = LayeredBlockControl.Get(c.X, c.Y);

            // With a tile, the tile is crushed and the block itself is left.
            if (lbc != null) {
                lbc.Crush(clearMission.GetBlockerIcon(-(int)lbc.BlockType));
                if (clearMission.IsContainClearLayer) {
                    UpdateLayeredBlockTargetBoard(lbc);
                }
            }
            else if (c.BlockType == BlockRef.BLOCK_TYPE.BLOCKER) {
                isForce = false;
                c.DestroyBlocker(clearMission.GetBlockerIcon((int)c.BlockDetail));
            }
            else {
                c.Crash(itemMode, false, clearMission.GetBlockerIcon((int)c.BlockDetail));
            }

            UpdateBlockerTargetBoard(c, isForce);
        }

        // Waits 1 s for the effects before reporting the move.
        yield return new WaitForSeconds(1.0f);
        onTouchedBlock(_crushSet.Count);
        State = STATE.POP;
        // Sinker collection in after-item mode leads into the drop.
        GetSinkerOnBottom(true);
    }

    /// <summary>
    /// In-game lollipop: turns bc into the item blockNum and sets it off like a tapped item; the
    /// callback reports the move when it finishes.
    /// </summary>
    private IEnumerator CoCrushInGameItem(BlockControl bc, int blockNum) {
        // Direct write, so ANIMATE is set even while CLEAR or FAILED.
        state = STATE.ANIMATE;
        Scene.SendMessage<PlaySceneHandler>("OnCompleteItemUse", itemMode, SendMessageOptions.RequireReceiver);

        GameObject itemUsingEffecter = BMPool.GetItem("ItemUsingEffect", transform);
        Vector3 effecterPos = BlockControl.GetPos(bc.X, bc.Y);
        effecterPos.z = -10;
        itemUsingEffecter.transform.localPosition = effecterPos;
        itemUsingEffecter.GetComponent<tk2dSpriteAnimator>().Play("LollipopItem");
        // The lollipop animation plays for 0.4 s before the block changes.
        yield return new WaitForSeconds(0.4f);

        List<BlockControl> crushList = null;
        List<BlockControl> items = new List<BlockControl>();
        List<BlockControl> visited = new List<BlockControl>();
        int animateBlockCountAtOnce = 1;

        // The replaced block counts toward its goal only when it is a goal type.
        GameObject target = clearMission.GetBlockerIcon((int)bc.BlockDetail);
        if (target != null) {
            UpdateBlockTargetBoard(stageScore, bc);
            bc.PlayGainedMission(target);
        }
        
        int x = bc.X;
        int y = bc.Y;

        // Reset then Init turns the block into the item in place.
        bc.Reset();
        bc.Init(x, y, (byte)blockNum, 0, true);

        // Waits 0.5 s before the item goes off.
        yield return new WaitForSeconds(0.5f);

        // Timing totals start fresh for this blast.
        accumulationAnimationTime = 0;
        blockCount = 0;
        waitTime = 0;
        isAnimateItem = true;
        crushList = GetMatchedBlocksByItem(bc, ref animateBlockCountAtOnce);
        // With no targets, nothing fires and no move is reported.
        if (crushList.Count > 0) {
            StartCoroutine(CoActionTouchedBlockItem(
                crushList, bc, items, visited, animateBlockCountAtOnce, bc.BlockItem, false, false, null, () => {
                    State = STATE.POP;
                    onTouchedBlock(crushList.Count);
                }, false));
        }

        // The effect object goes back to the pool right after the blast starts.
        BMPool.Abandon(itemUsingEffecter);
    }

    /// <summary>
    /// In-game row or column breaker: crushes the whole line through bc, without making an item.
    /// </summary>
    private void CrushInGameLineBreaker(BlockControl bc, ITEM_MODE _itemMode) {
        List<BlockControl> crushList = null;
        List<BlockControl> items = new List<BlockControl>();
        List<BlockControl> visited = new List<BlockControl>();
        int animateBlockCountAtOnce = 1;

        // Direct write, so ANIMATE is set even while CLEAR or FAILED.
        state = STATE.ANIMATE;

        Scene.SendMessage<PlaySceneHandler>("OnCompleteItemUse", itemMode, SendMessageOptions.RequireReceiver);
        BlockCrash.INGAMEBREAKER_TYPE _breakType;
        BlockRef.BLOCK_ITEM _blockItem;
        // Column breakers get the column effect and item; anything else is a row.
        if (_itemMode == ITEM_MODE.COL_BREAKER) {
            _breakType = BlockCrash.INGAMEBREAKER_TYPE.COL;
            _blockItem = BlockRef.BLOCK_ITEM.INGAME_COL_BREAKER;
        }
        else {
            _breakType = BlockCrash.INGAMEBREAKER_TYPE.ROW;
            _blockItem = BlockRef.BLOCK_ITEM.INGAME_ROW_BREAKER;
        }

        
        // The whole line through bc's cell.
        crushList = GetBlocksByInGameBreakerItem(bc.X, bc.Y, _itemMode);

        BlockCrash bcEffect = BMPool.GetItem("BlockCrash", transform).GetComponent<BlockCrash>();
        bcEffect.Init(bc.transform.localPosition);
        // The breaker effect starts at bc.
        bcEffect.PlayInGameBreaker(_breakType, new Point(bc.X, bc.Y));
        if (crushList.Count > 0) {
            // crushList[0] is the bottom or leftmost block of the line, which becomes the
            // routine's main block.
            StartCoroutine(CoActionTouchedBlockItem(crushList, crushList[0], items, visited, animateBlockCountAtOnce, _blockItem, false, false, null, () => {
                State = STATE.POP;
                onTouchedBlock(crushList.Count);
			}, true));
        }
    }

    /// <summary>
    /// Runs at most once per move count: aurora bombs at life 0 recolour their 3 x 3 area.
    /// </summary>
    public void AnimationAurora() {
        // Once per move: a repeat call with the same count returns.
        if (prevTouchCnt == TouchCnt) {
            return;
        }
        prevTouchCnt = TouchCnt;

        List<BlockControl> aurorabombs = BlockControl.aurorabombs;
        // Each aurora bomb at life 0 recolours its 3 x 3 area.
        for (int i = 0, count = aurorabombs.Count; i < count; ++i) {
            if (aurorabombs[i].Life <= 0) {
                // The 3 x 3 area includes the bomb itself.
                CrushBlockSet<BlockControl> _crushSet = GetNeighboringBlocks(aurorabombs[i], 1);
                StartCoroutine(CoEffectAurora(_crushSet, aurorabombs[i]));
                stateElpSec = 0;
            }
        }
    }

    private IEnumerator CoEffectAurora(CrushBlockSet<BlockControl> _crushSet, BlockControl _touchedBlock) {
        // Direct write, so ANIMATE is set even while CLEAR or FAILED.
        state = STATE.ANIMATE;
        string soundName = "item_magic";
        BMSoundHelper.Play(soundName);

        // Random.Range(1, colorCount) picks from 1 to colorCount - 1.
        int colorCount = Enum.GetNames(typeof(BlockRef.BLOCK_COLOR)).Length;
        int color = UnityEngine.Random.Range(1, colorCount);

        for (int i = 0, cnt = _crushSet.Count; i < cnt; i++) {
            // Only plain blocks and the bomb itself change colour.
            if (_crushSet[i] != _touchedBlock && _crushSet[i].BlockType != BlockRef.BLOCK_TYPE.BLOCK) {
                continue;
            }

            // Picks colours so each block differs from the one before it and from the one three
            // places back; the 3 x 3 set is filled column by column, so i - 3 is the cell beside
            // it.
            while (true) {
                color = UnityEngine.Random.Range(1, colorCount);
                if (0 < i && i <= 2) {
                    if (_crushSet[i - 1].ColorType == color) {
                        continue;
                    }
                }
                else if (i > 2) {
                    if (_crushSet[i - 3].ColorType == color || _crushSet[i - 1].ColorType == color) {
                        continue;
                    }
                }
                break;
            }

            // The bomb plays its own animation; the others just change colour.
            if (_crushSet[i] == _touchedBlock) {
                _crushSet[i].AnimationAurora(color);
            }
            else {
                _crushSet[i].ChangeColor(color, ITEM_MODE.NONE);
            }
        }

        // Waits 1.2 s for the animation before POP.
        yield return new WaitForSeconds(1.2f);

        // Through the property, so it is ignored after clear or fail.
        State = STATE.POP;
    }

    /// <summary>
    /// Waits until item animations end (at most 3 s). It then rules the stage cleared, or on a
    /// move-limited level with no moves left rules it cleared or failed, unless the stage has
    /// ended already; it also sets off expired move bombs.
    /// </summary>
    private IEnumerator CoWaitAnimationTime(bool isClear) {
        float clearWaitTime = 0f;
        while (true) {
            // Checks every 0.5 s and gives up once the wait passes 3 s, which first happens at 3.5
            // s.
            if ((isAnimateItem == false || clearWaitTime > 3f)) {
                break;
            }
            yield return new WaitForSeconds(0.5f);
            clearWaitTime += 0.5f;
        }

        // A short extra pause before deciding.
        yield return new WaitForSeconds(0.1f);

        // An end that BecomeStable has reported already is not reported again.
        bool isReported = endStage;

        // A clear is reported only when BecomeStable has not reported an end already.
        if (isClear) {
            endStage = true;
            BlockControl.StopAnimationAllBomb();
            if (onClearStage != null && !isReported) {
                State = STATE.CLEAR;
                onClearStage(true, FAIL_TYPE.NONE);
                DefaultBlocks();
            }
        }
        else {
            // On move-limited levels with no moves left, clear or fail is decided again.
            if (touchLimit > 0 && this.TouchCnt <= 0) {
                isClear = clearMission.IsClearStage();
                if (isClear) {
                    endStage = true;
                    BlockControl.StopAnimationAllBomb();
                    if (onClearStage != null && !isReported) {
                        State = STATE.CLEAR;
                        onClearStage(true, FAIL_TYPE.NONE);
                        DefaultBlocks();
                    }
                }
                else if (onClearStage != null && !isReported) {
                    State = STATE.FAILED;
                    onClearStage(false, FAIL_TYPE.MOVE_COUNT);
                    DefaultBlocks();
                }
            }

            // Move bombs at life 0 explode, and their explosion fails the stage.
            List<BlockControl> movebombs = BlockControl.movebombs;
            int expiredBombCount = 0;
            for (int i = 0, cnt = movebombs.Count; i < cnt; ++i) {
                if (movebombs[i].Life <= 0) {
                    movebombs[i].AnimationExplosion(OnCompleteAnimationExplosion);
                    expiredBombCount++;
                    isClear = false;
                }
            }
            // Auroras go off after the fail check.
            AnimationAurora();
        }
    }

    /// <summary>
    /// Runs the clear and fail check when the board settles, then lets each cake take two hits on
    /// the next turn. One null manager stops the reset for the rest.
    /// </summary>
    public void BecomeStable(bool _state) {
        // Without a mission nothing is checked.
        if(clearMission == null) {
            return;
        }

        // The clear check runs before listeners hear the board settled.
        bool isClear = clearMission.IsClearStage();

        if(onBecomeStable != null) {
            onBecomeStable(_state);
        }

        // The delayed check runs only on an active object.
        if (gameObject.activeSelf) {
            StartCoroutine(CoWaitAnimationTime(isClear));
        }

        // A clear is reported here right away; CoWaitAnimationTime then sees endStage and does not
        // report it again.
        if (isClear) {
            endStage = true;
            if (onClearStage != null) {
                State = STATE.CLEAR;
                onClearStage(true, FAIL_TYPE.NONE);
                DefaultBlocks();
            }
            else {
            }
        }
        else if (touchLimit > 0 && this.TouchCnt <= 0 && !isClear) {
            // A move-count fail is reported here right away as well.
            endStage = true;

            if (onClearStage != null) {
                State = STATE.FAILED;
                onClearStage(false, FAIL_TYPE.MOVE_COUNT);
                DefaultBlocks();
            }
            else {
            }
        }

        // Every cake manager may take two hits on the next turn.
        if (cakeManagerList.Count > 0) {
            foreach (CakeManager cm in cakeManagerList) {
                if (cm == null) {
                    return;
                }
                cm.maxCountAtOnce = 2;
            }
        }
    }

    /// <summary>
    /// A move bomb explosion fails the stage once, unless the stage already ended.
    /// </summary>
    private void OnCompleteAnimationExplosion() {
        // A second explosion after the stage ended reports nothing.
        if (!endStage) {
            if (onClearStage != null) {
                State = STATE.FAILED;
                onClearStage(false, BoardControl.FAIL_TYPE.MOVEBOMB);
                DefaultBlocks();
            }
            else {
            }

            endStage = true;
        }
    }

    /// <summary>
    /// Lists live blocks column by column, row by row when isRowCheckFirst is set, or in random
    /// order when isRandomOrder is set.
    /// </summary>
    public List<BlockControl> GetRemainBlocks(bool isRandomOrder = false, bool isRowCheckFirst = false) {
        List<BlockControl> remainBlocks = new List<BlockControl>();

        // The random order is built from the row-first or column-first list.
        if (isRandomOrder) {
            List<BlockControl> tempBlocks = new List<BlockControl>();
            
            if(isRowCheckFirst) {
                for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                    for (int x = 0; x < AccessOption.CELL_X; ++x) {
                        BlockControl bc = BlockControl.Get(x, y);
                        if (bc != null) {
                            tempBlocks.Add(bc);
                        }
                    }
                }
            }
            else {
                for (int x = 0; x < AccessOption.CELL_X; ++x) {
                    for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                        BlockControl bc = BlockControl.Get(x, y);
                        if (bc != null) {
                            tempBlocks.Add(bc);
                        }
                    }
                }
            }

            // The helper supplies every index once, in random order.
            BMTool.ExecuteForEachRandomIndex(0, tempBlocks.Count - 1, (i) => {
                remainBlocks.Add(tempBlocks[i]);
                return true;
            });
        }
        else if(isRowCheckFirst) {
            // Row by row, bottom to top, left to right.
            for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                for (int x = 0; x < AccessOption.CELL_X; ++x) {
                    BlockControl bc = BlockControl.Get(x, y);
                    if (bc != null) {
                        remainBlocks.Add(bc);
                    }
                }
            }
        }
        else {
            // Column by column, left to right, bottom to top.
            for (int x = 0; x < AccessOption.CELL_X; ++x) {
                for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                    BlockControl bc = BlockControl.Get(x, y);
                    if (bc != null) {
                        remainBlocks.Add(bc);
                    }
                }
            }
        }

        return remainBlocks;
    }

    /// <summary>
    /// Blocks on teleport paths come first in path order, then every other block;
    /// DropBlocksTeleportStage relies on this order.
    /// </summary>
    public List<BlockControl> GetRemainBlocksForTeleportStage() {
        List<BlockControl> remainBlocks = new List<BlockControl>();

        // Path cells in path order, one path after another.
        for(int i = 0; i < teleportPathList.Count; i++) {
            List<TeleportPath> pathList = teleportPathList[i];

            for(int ii = 0; ii < pathList.Count; ii++) {
                BlockControl bc = BlockControl.Get(pathList[ii].x, pathList[ii].y);

                if(bc != null) {
                    remainBlocks.Add(bc);
                }
            }
        }

        // The remaining blocks follow in column order.
        for(int x = 0; x < AccessOption.CELL_X; ++x) {
            for(int y = 0; y < AccessOption.CELL_Y; ++y) {
                BlockControl bc = BlockControl.Get(x, y);
                if(bc != null && remainBlocks.Contains(bc) == false) {
                    remainBlocks.Add(bc);
                }
            }
        }

        return remainBlocks;
    }

    /// <summary>
    /// All layer tiles in column order.
    /// </summary>
    public List<LayeredBlockControl> GetRemainLayeredBlocks() {
        List<LayeredBlockControl> remainBlocks = new List<LayeredBlockControl>();
        for (int x = 0; x < AccessOption.CELL_X; ++x) {
            for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                LayeredBlockControl bc = LayeredBlockControl.Get(x, y);
                if (bc != null) {
                    remainBlocks.Add(bc);
                }
            }
        }

        return remainBlocks;
    }

    /// <summary>
    /// Clears the maps and managers and crushes every teleporter object.
    /// </summary>
    private void ResetTeleportList() {
        for (int i = 0; i < AccessOption.CELL_X; i++) {
            for (int j = 0; j < AccessOption.CELL_Y; j++) {
                inTelePortMap[i, j] = 0;
                outTelePortMap[i, j] = 0;
                teleportManagerList[i, j] = null;
            }
        }

        for(int i = 0; i < teleportList.Count; i++) {
            teleportList[i].LogicalCrushBlock();
        }

        teleportList.Clear();
    }

    /// <summary>
    /// Recolours blocks in random order, waiting after each fifth of the set (at least one block
    /// per group). It then checks whether any move is left.
    /// </summary>
    private IEnumerator CoChangeBlockColor(CrushBlockSet<BlockControl> _blockSet, int[] _randomCrushIndex, float delay = 0f) {
		Debugger.Assert(_blockSet != null, "BoardControl.CoChangeBlockColor : _blockSet is null");
        // Direct write, so ANIMATE is set even while CLEAR or FAILED.
        state = STATE.ANIMATE;
        // The scene is told the item is used before the recolour.
        Scene.SendMessage<PlaySceneHandler>("OnCompleteItemUse", itemMode, SendMessageOptions.RequireReceiver);
        string soundName = "item_change";
        BMSoundHelper.Play(soundName);

        // For 12 blocks groupCount is 2, so it waits after blocks 2, 4, 6, 8 and 10, five waits of
        // 0.116 s.
        int groupCount = _blockSet.Count / 5;
        if (groupCount < 1) {
            groupCount = 1;
        }

        for(int i = 0; i < _blockSet.Count; ++i) {
            int color = GetRandomColorIndex();
            // Blocks are recoloured in the random order from randomCrushIndex.
            _blockSet[_randomCrushIndex[i]].SetColor(color);
            _blockSet[_randomCrushIndex[i]].ChangeColorWithAnimation(BLOCK_SCALE_SPEED, color);

            if (i != 0 && i % groupCount == 0) {
                yield return new WaitForSeconds(BLOCK_NEXT_SCALE_SPEED);
            }
        }

        // Through the property, so it is ignored after clear or fail.
        State = STATE.POP;
        // Checks again whether any move exists after 0.3 s.
        StartCoroutine(CheckMatchAbleAndShuffle(0.3f, 0f));
    }

    /// <summary>
    /// Plays the combo sound for this step, capped at combo9.
    /// </summary>
    private void PlayPopSound(int combo) {
        string comboStr = combo.ToString();

        // For example combo 12 plays combo9 and combo 3 plays combo3.
        if(combo >= 9) {
            comboStr = "9";
        }

        string _name = "combo" + comboStr;
        // Stopping first restarts the sound if it is still playing.
        BMSoundHelper.Stop(_name);
        BMSoundHelper.Play(_name);
    }

    /// <summary>
    /// Sorts both sets top row first, left to right; returns set2 when positions and colours match
    /// in that order, and null otherwise or when sizes differ.
    /// </summary>
    private List<BlockControl> CompareCrushBlockSet(CrushBlockSet<BlockControl> blockSet1, CrushBlockSet<BlockControl> blockSet2) {
        if (blockSet1.Count == blockSet2.Count) {
            List<BlockControl> set1 = blockSet1.ToList();
            set1.Sort(delegate(BlockControl e1, BlockControl e2) {
                return (e1.Y == e2.Y) ? e1.X.CompareTo(e2.X) : e2.Y.CompareTo(e1.Y);
            });

            List<BlockControl> set2 = blockSet2.ToList();
            set2.Sort(delegate(BlockControl e1, BlockControl e2) {
                return (e1.Y == e2.Y) ? e1.X.CompareTo(e2.X) : e2.Y.CompareTo(e1.Y);
            });

            for (int i = 0; i < set1.Count; i++) {
                BlockControl bc1 = set1[i].GetComponent<BlockControl>();
                BlockControl bc2 = set2[i].GetComponent<BlockControl>();
                if (bc1.X != bc2.X || bc1.Y != bc2.Y || bc1.ColorType != bc2.ColorType) {
                    return null;
                }
            }

            return set2;
        }

        return null;
    }

    /// <summary>
    /// Returns the first group of this colour with at least count blocks, or an empty list.
    /// </summary>
    public List<BlockControl> GetMissionBlocks(int color, int count) {
        HashSet<BlockControl> set = new HashSet<BlockControl>();
        for (int x = 0; x < AccessOption.CELL_X; ++x) {
            for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                BlockControl bc = BlockControl.Get(x, y);
                if (bc == null) {
                    continue;
                }

                if (bc.ColorType != color) {
                    continue;
                }

                // Checks each block of the colour in column order and stops at the first group
                // large enough.
                object[] matchedOrLayeredBlocklist = GetMatchedBlocks(bc);
                CrushBlockSet<BlockControl> resultSet = (CrushBlockSet<BlockControl>)matchedOrLayeredBlocklist[0];
                if (resultSet.Count >= count) {
                    set = resultSet;
                    break;
                }
            }
            if (set.Count > 0) {
                break;
            }
        }

        return set.ToList();
    }

    /// <summary>
    /// Returns {blocks of this colour, size of the largest connected group of it}.
    /// </summary>
    public int[] MatchedBlockCountByColor(int color) {
        HashSet<BlockControl> set = new HashSet<BlockControl>();
        int totalCnt = 0;
        for (int x = 0; x < AccessOption.CELL_X; ++x) {
            for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                BlockControl bc = BlockControl.Get(x, y);
                if (bc == null) {
                    continue;
                }

                if (bc.ColorType != color) {
                    continue;
                }

                // Every block of the colour counts toward the total.
                totalCnt++;

                object[] matchedOrLayeredBlocklist = GetMatchedBlocks(bc);
                CrushBlockSet<BlockControl> resultSet = (CrushBlockSet<BlockControl>)matchedOrLayeredBlocklist[0];
                // Keeps the largest group; a tie keeps the first found.
                if (resultSet.Count > set.Count) {
                    set = resultSet;
                }
            }
        }

        return new int[] { totalCnt, set.Count };
    }

    /// <summary>
    /// Blocks of the colour, top row first, left to right, leaving out blocks damaged by
    /// neighbours.
    /// </summary>
    public List<BlockControl> MatchedBlockByColor(int color) {
        List<BlockControl> set = new List<BlockControl>();

        for (int y = AccessOption.CELL_Y - 1; y >= 0; y--) {
            for (int x = 0; x < AccessOption.CELL_X; ++x) {
                BlockControl bc = BlockControl.Get(x, y);
                if (bc == null) {
                    continue;
                }

                if (bc.IsDamagedByNeighbor == false && bc.ColorType == color) {
                    set.Add(bc);
                }
            }
        }

        return set;
    }

    /// <summary>
    /// Returns the largest connected group on the board; a tie keeps the first found in column
    /// order.
    /// </summary>
    public List<BlockControl> GetBiggestMatchedBlocks() {
        HashSet<BlockControl> set = new HashSet<BlockControl>();
        HashSet<BlockControl> verification = new HashSet<BlockControl>();
        for (int x = 0; x < AccessOption.CELL_X; ++x) {
            for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                BlockControl bc = BlockControl.Get(x, y);
                if (bc == null) {
                    continue;
                }

                if (verification.Contains(bc)) {
                    continue;
                }

                object[] matchedOrLayeredBlocklist = GetMatchedBlocks(bc);
                CrushBlockSet<BlockControl> resultSet = (CrushBlockSet<BlockControl>)matchedOrLayeredBlocklist[0];
                if (resultSet.Count > set.Count) {
                    set = resultSet;
                }
            }
        }

        return set.ToList();
    }

    public void ResetSelectedBlock() {
        List<BlockControl> _remainBlocks = GetRemainBlocks();
    }

    /// <summary>
    /// Each move ticks move bombs and aurora bombs whose life is above 0, unless the stage has
    /// ended.
    /// </summary>
    private void RefreshCountDownBlockers() {
        List<BlockControl> movebombs = BlockControl.movebombs;
        // Move bombs tick only while the stage is running.
        if (movebombs.Count > 0 && !endStage) {
            for (int i = 0, count = movebombs.Count; i < count; ++i) {
                if (movebombs[i].Life > 0) {
                    movebombs[i].ReduceLife(false);
                }
            }
        }

        List<BlockControl> aurorabombs = BlockControl.aurorabombs;
        // Aurora bombs tick only while the stage is running.
        if (aurorabombs.Count > 0 && !endStage) {
            for (int i = 0, count = aurorabombs.Count; i < count; ++i) {
                if (aurorabombs[i].Life > 0) {
                    aurorabombs[i].ReduceLife(true);
                }
            }
        }
    }

    /// <summary>
    /// Changes every shining cube's colour: random, or toggled between the two set colours in
    /// simple mode. In simple mode the alive counts for those cube types are recounted from the
    /// board.
    /// </summary>
    public void RefreshShiningCube() {
		isAnimationShiningCube = true;
		List<BlockControl> shiningcubes = BlockControl.shiningcubes;
		
		// With no cubes the flag clears at once; otherwise InvokeSetBlockState clears it after 0.7
		// s.
		if(shiningcubes.Count == 0) {
			isAnimationShiningCube = false;
		}
		else {
			isAnimationShiningCube = true;
            Invoke("InvokeSetBlockState", 0.7f);
		}
        for (int i = 0, count = shiningcubes.Count; i < count; ++i) {
            // Outside simple mode each cube takes the next deck colour.
            if (!isSimpleShiningCube) {
                shiningcubes[i].ChangeShiningCubeColor(GetRandomColorIndex());
            }
            else {
                // With colours 2 and 5, a cube of colour 2 becomes 5 and any other becomes 2.
                if (simpleShiningCubeColorList[0] == shiningcubes[i].ColorType) {
                    shiningcubes[i].ChangeShiningCubeColor(simpleShiningCubeColorList[1]);
                }
                else {
					shiningcubes[i].ChangeShiningCubeColor(simpleShiningCubeColorList[0]);
                }
            }
        }

        if (isSimpleShiningCube) {
            // Shining cube types are 45 + colour.
            int _shiningCube1 = simpleShiningCubeColorList[0] + 45;
            int _shiningCube2 = simpleShiningCubeColorList[1] + 45;

            // Recounts each tracked cube type across the whole grid.
            if (aliveCount.ContainsKey(_shiningCube1)) {
                int total = 0;

                foreach (BlockControl _bc in BlockControl.blocks) {
                    if (_bc != null && (int)_bc.BlockDetail == _shiningCube1) {
                        total++;
                    }
                }

                aliveCount[_shiningCube1] = total;
            }

            if (aliveCount.ContainsKey(_shiningCube2)) {
                int total = 0;

                foreach (BlockControl _bc in BlockControl.blocks) {
                    if (_bc != null && (int)_bc.BlockDetail == _shiningCube2) {
                        total++;
                    }
                }

                aliveCount[_shiningCube2] = total;
            }
        }
    }

    /// <summary>
    /// Same recount as in RefreshShiningCube, done after a BLOCK_MOVE_SPEED wait.
    /// </summary>
    private IEnumerator SetAliveCountForSimpleShiningCube() {
        yield return new WaitForSeconds(BLOCK_MOVE_SPEED);

        int _shiningCube1 = simpleShiningCubeColorList[0] + 45;
        int _shiningCube2 = simpleShiningCubeColorList[1] + 45;

        if (aliveCount.ContainsKey(_shiningCube1)) {
            int total = 0;

            foreach (BlockControl _bc in BlockControl.blocks) {
                if (_bc != null && (int)_bc.BlockDetail == _shiningCube1) {
                    total++;
                }
            }

            aliveCount[_shiningCube1] = total;
        }

        if (aliveCount.ContainsKey(_shiningCube2)) {
            int total = 0;

            foreach (BlockControl _bc in BlockControl.blocks) {
                if (_bc != null && (int)_bc.BlockDetail == _shiningCube2) {
                    total++;
                }
            }

            aliveCount[_shiningCube2] = total;
        }
    }

   
    /// <summary>
    /// Grows frozen stars after each move. The move an item was used on is skipped. A new star
    /// appears only when none were cleared since the last count.
    /// </summary>
    public void RefreshFrozenStar() {
        // The move an item was used on grows nothing.
        if(isItemUsed) {
            isItemUsed = false;
            return;
        }

        List<BlockControl> frozenStars = BlockControl.frozenstars;

        // With freezers on the board, stars can grow from the freezers.
        if (BlockControl.freezers.Count != 0) {
            // The first call grows a star at once.
            if(isGameStarted == false) {
                isGameStarted = true;
                CreateFrozenStar(BlockControl.freezers);
            }
            else {
                // No star was cleared since the last count.
                if(prevFrozenStarCount <= frozenStars.Count) {
                    // With no stars left, growth starts from the freezers.
                    if (BlockControl.frozenstars.Count == 0) {
                        CreateFrozenStar(BlockControl.freezers);
                    }
                    else {
                        // Otherwise growth starts from the freezers or the stars, 50/50.
                        int randomChoice = UnityEngine.Random.Range(0, 2);
                        if (randomChoice == 0) {
                            CreateFrozenStar(BlockControl.freezers);
                        }
                        else {
                            CreateFrozenStar(BlockControl.frozenstars);
                        }
                    }
                }
                else {
                    // A star was cleared; only the lower count is recorded.
                    prevFrozenStarCount = BlockControl.frozenstars.Count;
                }
            }
        }
        else if(frozenStars.Count != 0) {
            // Without freezers, stars grow only from existing stars, and only if the last count
            // was not zero and nothing was cleared.
            if(prevFrozenStarCount != 0 && prevFrozenStarCount <= frozenStars.Count) {
                CreateFrozenStar(BlockControl.frozenstars);
            }
            else {
                prevFrozenStarCount = BlockControl.frozenstars.Count;
            }
        }
    }

    /// <summary>
    /// Turns one random plain neighbour (no layer, or a bubble layer) of the given blocks into a
    /// frozen star.
    /// </summary>
    public void CreateFrozenStar( List<BlockControl> freezersOrFrozenStars ) {
        List<BlockControl> newFrozenStarBlockList = new List<BlockControl>();
        CrushBlockSet<BlockControl> neighborBlockList = new CrushBlockSet<BlockControl>();

        for (int i = 0, count = freezersOrFrozenStars.Count; i < count; ++i) {
            // The four neighbours of each freezer or star.
            neighborBlockList = this.GetUpDownLeftAndRight(freezersOrFrozenStars[i]);

            for (int j = 0, count2 = neighborBlockList.Count; j < count2; ++j) {
                if (neighborBlockList[j] == freezersOrFrozenStars[i]) {
                    continue;
                }

                // Only plain blocks, each counted once.
                if (neighborBlockList[j].BlockType == BlockRef.BLOCK_TYPE.BLOCK && newFrozenStarBlockList.Contains(neighborBlockList[j]) == false) {
                    LayeredBlockControl lbc = LayeredBlockControl.Get(neighborBlockList[j].X, neighborBlockList[j].Y);
                    // A block with a tile qualifies only on a bubble tile.
                    if(lbc != null) {
                        if(lbc.BlockType == BlockRef.LAYERTYPE.BUBBLE) {
                            newFrozenStarBlockList.Add( neighborBlockList[j] );
                        }
                    }
                    else {
                        newFrozenStarBlockList.Add( neighborBlockList[j] );
                    }
                }
            }
        }

        if (newFrozenStarBlockList.Count > 0) {
            // One random candidate becomes a frozen star.
            int randSelection = UnityEngine.Random.Range(0, newFrozenStarBlockList.Count);
            newFrozenStarBlockList[randSelection].ChangeBlockToFrozenStar();
            // The count grows with the new star, so the next check includes it.
            prevFrozenStarCount++;
        }
    }

    /// <summary>
    /// If no group reaches the minimum size, plain blocks are recoloured. An uncaged item also
    /// counts as a possible move. The board then goes idle and is checked.
    /// </summary>
    private IEnumerator CheckMatchAbleAndShuffle(float CoroutineStartWaitTime, float stateChangeWaitTime) {
        // No check after clear or fail.
        if(state == STATE.CLEAR || state == STATE.FAILED) {
            yield break;
        }

        // Waits before checking so the last animations can finish.
        yield return new WaitForSeconds(CoroutineStartWaitTime);
        List<BlockControl> remainBlocks = GetRemainBlocks();
        List<LayeredBlockControl> layeredBlocks = GetRemainLayeredBlocks();
        bool isNeedShuffle = true;

        for(int i = 0; i < remainBlocks.Count; i++) {
            // An item on a tile that is not a cage ends the search; other items go through the
            // group test below.
            if(remainBlocks[i].BlockType == BlockRef.BLOCK_TYPE.ITEM) {
                for(int ii = 0; ii < layeredBlocks.Count; ii++) {
                    if(layeredBlocks[ii].X == remainBlocks[i].X && layeredBlocks[ii].Y == remainBlocks[i].Y) {
                        if(layeredBlocks[ii].BlockType == BlockRef.LAYERTYPE.CAGE) {
                            isNeedShuffle = true;
                        }
                        else {
                            isNeedShuffle = false;
                        }

                        break;
                    }
                }
                if (!isNeedShuffle) {
                    break;
                }
            }

            // Any group that reaches the minimum means a move exists.
            object[] output = GetMatchedBlocks(remainBlocks[i]);
            CrushBlockSet<BlockControl> crushSetMatched = (CrushBlockSet<BlockControl>)output[0];
            
            if (crushSetMatched.Count >= MinCrushBlockCount) {
                isNeedShuffle = false;
                break;
            }           
        }

        // No move exists: plain blocks are recoloured.
        if(isNeedShuffle) {
            State = STATE.SHUFFLE;
            // Only plain blocks are recoloured.
            List<BlockControl> shuffleTarget = remainBlocks.Where((b) => b.BlockType == BlockRef.BLOCK_TYPE.BLOCK).ToList();
            ChangeRemainBlockColor(shuffleTarget);
        }
        else {
            // With a move available, waits before going idle.
            yield return new WaitForSeconds(stateChangeWaitTime);
        }
        // Both paths reach IDLE here; after a shuffle the recolour coroutine runs on and calls
        // this check again when it ends.
        State = STATE.IDLE;
        BecomeStable(true);
        SetBlockState();
    }


    /// <summary>
    /// Clears the shining-cube flag so SetBlockState may refresh looks.
    /// </summary>
    private void InvokeSetBlockState() {
        isAnimationShiningCube = false;
        SetBlockState();
    }

	/// <summary>
	/// Drops every block in from above the board at random heights, one row every 0.1 s, and tells
	/// the scene when the sequence ends.
	/// </summary>
	public void MarchingBlocks() {
        // The scene is told when the whole sequence ends.
        marchingBlks = new Sequence(new SequenceParms().OnComplete(
            delegate() { 
                Scene.CurrentScene().SendMessage("OnCompleteMarchingBlock"); 
            }
        ));

		// Rows bottom up, cells left to right.
		for (int y = 0; y < AccessOption.CELL_Y; ++y) {
			for (int x = 0; x < AccessOption.CELL_X; ++x) {
				BlockControl bc = BlockControl.Get(x, y);
				LayeredBlockControl lbc = LayeredBlockControl.Get(x, y);
				
				if (bc != null) {
					// Each block starts at row CELL_Y * 1.7, 15.3 on a 9-row board, plus up to 2.3
					// cells at random.
					Vector3 ypos = BlockControl.GetPos(x, AccessOption.CELL_Y * 1.7f);
					ypos.y += UnityEngine.Random.value * AccessOption.CELL_SCALE * 2.3f;
                    bc.transform.localPosition = ypos;
                    // The block and its start position ride along as callback parameters.
                    marchingBlks.AppendCallback(
                        new TweenDelegate.TweenCallbackWParms(
                            delegate(TweenEvent parm)
                            {
                                BlockControl _bc = (BlockControl)(((object[])parm.parms)[0]);
                                Vector3 _ypos = (Vector3)(((object[])parm.parms)[1]);
                                _bc.MoveFrom(_ypos, 0.54f, true);
                            }
                        ), new object[] { bc, ypos });
				}

				// Layer tiles enter the same way.
				if (lbc != null) {
					Vector3 ypos = LayeredBlockControl.GetPos(x, AccessOption.CELL_Y * 1.7f, lbc.BlockType);
					ypos.y += UnityEngine.Random.value * AccessOption.CELL_SCALE * 2.3f;

                    lbc.transform.localPosition = ypos;
                    marchingBlks.AppendCallback(
                        new TweenDelegate.TweenCallbackWParms(
                            delegate(TweenEvent parm)
                            {
                                LayeredBlockControl _lbc = (LayeredBlockControl)(((object[])parm.parms)[0]);
                                Vector3 _ypos = (Vector3)(((object[])parm.parms)[1]);
                                _lbc.MoveFrom(_ypos, 0.54f, true);
                            }
                        ), new object[] { lbc, ypos });
				}
			}
            // 0.1 s between rows, 0.9 s over nine rows.
            marchingBlks.AppendInterval(0.1f);
		}
        // A final 0.5 s before the sequence completes.
        marchingBlks.AppendInterval(0.5f);
        marchingBlks.Play();
	}

    /// <summary>
    /// Stops the entry sequence.
    /// </summary>
    public void StopAllBlockAction() {
        if (marchingBlks != null) {
            HOTween.Kill(marchingBlks);
        }
    }

    /// <summary>
    /// In simple shining-cube mode tracked types are left alone, because RefreshShiningCube
    /// recounts them.
    /// </summary>
    private void ReduceAliveCount(int blockNum) {
        if (isSimpleShiningCube && aliveCount.ContainsKey(blockNum)) {
            return;
        }

        // The type's own counter is tried first.
        if (aliveCount.ContainsKey(blockNum)) {
            aliveCount[blockNum]--;
            Debugger.Assert(aliveCount[blockNum] >= 0, "BoardControl::ReduceAliveCount - aliveCount is minus // " + blockNum + " // " + aliveCount[blockNum]);
        } else {
            // Otherwise the multi-colour counter for this type.
            int newBlockType = BlockControl.ConvertBlockTypeForMultiColor(blockNum);

            if (aliveCount.ContainsKey(newBlockType)) {
                aliveCount[newBlockType]--;
                Debugger.Assert(aliveCount[newBlockType] >= 0, "BoardControl::ReduceAliveCount - aliveCount is minus2 // " + newBlockType + " // " + aliveCount[newBlockType]);
            }
        }
    }

    /// <summary>
    /// Fills empty cells: spawn types that are due and under their limits are placed first, then
    /// the rest get deck colours, and each cell's fall is delayed by its order in its column.
    /// </summary>
    public void ReGenerate() {
        // Through the property, so it is ignored after clear or fail.
        State = STATE.GEN;
        
        // Levels without regeneration leave empty cells empty and go straight to the makers.
        if (levelData.isRegeneration) {
            List<BlockControl> deActivatedBlocks = GetDeActivatedBlock();
            int cnt = deActivatedBlocks.Count;

            // No empty cells: straight to the makers.
            if (cnt == 0) {
                OnMakers();
                return;
            }

            if (levelData.spawnDataArray != null) {
                foreach (SpawnData sd in levelData.spawnDataArray) {
                    int currentBlockNum = sd.BlockNum;
                    Debugger.Assert(touchCountForInterval.ContainsKey(currentBlockNum), "BoardControl::ReGenerate - spawnData conflict");
                    // A type with no spawns left is skipped.
                    if (remainSpawnCount[currentBlockNum] <= 0) {
                        continue;
                    }
                    // A type whose interval has passed spawns now.
                    if (touchCountForInterval[currentBlockNum] >= sd.spawnInterval) {
                        SpawnBlock(currentBlockNum, sd, deActivatedBlocks);
                    }
                }
            }

            // Cells left after spawning take deck colours and are counted alive.
            foreach (BlockControl bc in deActivatedBlocks) {
                if (bc.BlockType == BlockRef.BLOCK_TYPE.NONE) {
                    byte blockNum = (byte)GetRandomColorIndexConsideringSpawn();
                    bc.Init(bc.X, bc.Y, blockNum, 0, true);
                }
            }

            // rowCount starts at -1, so the first new block in a column has animation index 0; it
            // holds 9 columns.
            int[] rowCount = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1 };
            // For two new cells in column 3 at rows 7 and 8, sorted by Y, the animation indices
            // are 0 and 1.
            for (int i = 0; i < cnt; i++) {
                int x = deActivatedBlocks[i].X;
                rowCount[x]++;
                deActivatedBlocks[i].AnimationRegeneration(rowCount[x]);
            }
        }

        // The makers run next.
        OnMakers();
    }

    /// <summary>
    /// Works out how many of a spawn type to place: up to spawnCount, keeping under maxAliveOnBoard
    /// and topping up to minAliveOnBoard. It is capped by the open cells in allowed columns and by
    /// remainSpawnCount, and placing any resets the interval counter.
    /// </summary>
    private void SpawnBlock(int blockNum, SpawnData spawnData, List<BlockControl> deActivatedBlocks) {
        int baseBlockNum;
        // Multi-colour types keep a base code, and a colour is added per block.
        if (spawnData.allowMultiColor) {
            baseBlockNum = BlockControl.ConvertMultiColorTypeToBlockNum(blockNum, true);
        }
        else {
            // Types 33 and 34 keep their own code as the base; alive lookups use ROBOT_BLOCK.
            if (blockNum == 33 || blockNum == 34) {
                baseBlockNum = blockNum;
                blockNum = (int)BlockRef.DETAIL_TYPE.ROBOT_BLOCK;
            }
            else {
                baseBlockNum = blockNum;
            }
        }

        int cnt;

        // Below the minimum, a full spawnCount is placed if it fits under the maximum; otherwise
        // only enough to reach the minimum.
        if(spawnData.minAliveOnBoard > aliveCount[blockNum]) {
            // For example minimum 2, maximum 3, 0 alive and spawnCount 4: 3 free places is less
            // than 4, so 2 are placed to reach the minimum.
            if(spawnData.maxAliveOnBoard - aliveCount[blockNum] >= spawnData.spawnCount) {
                cnt = spawnData.spawnCount;
            }
            else {
                cnt = spawnData.minAliveOnBoard - aliveCount[blockNum];
            }
        }
        else if(spawnData.maxAliveOnBoard > aliveCount[blockNum]) {
            // For example maximum 5, 3 alive and spawnCount 4 gives min(2, 4) = 2.
            cnt = Mathf.Min(spawnData.maxAliveOnBoard - aliveCount[blockNum], spawnData.spawnCount);
        }
        else {
            return;
        }

        List<BlockControl> spawnList;
        if (spawnData.isUseAllRow) {
            // With isUseAllRow any empty cell in an allowed column can take the spawn.
            spawnList = deActivatedBlocks.Where(b => spawnData.isSpawnColumn[b.X] && b.BlockType == BlockRef.BLOCK_TYPE.NONE).ToList();
        }
        else {
            // Otherwise only empty top-row cells in allowed columns.
            spawnList = deActivatedBlocks.Where(b => b.Y == AccessOption.CELL_Y - 1 && spawnData.isSpawnColumn[b.X] && b.BlockType == BlockRef.BLOCK_TYPE.NONE).ToList();
        }

        int spawnCellCount = spawnList.Count;
        // Never more than the open cells.
        cnt = Mathf.Min(cnt, spawnCellCount);

        // Types 33 and 34 count remaining spawns under their own number but alive blocks under
        // ROBOT_BLOCK.
        if(baseBlockNum == 33 || baseBlockNum == 34) {//과학자, 멀티
            // More than the spawns left: only what remains is placed.
            if(cnt > remainSpawnCount[baseBlockNum]) {
                cnt = remainSpawnCount[baseBlockNum];
                remainSpawnCount[baseBlockNum] = 0;
            }
            else {
                remainSpawnCount[baseBlockNum] -= cnt;
            }
            if(cnt > 0) {
                touchCountForInterval[baseBlockNum] = 0;
            }
        } else {
            // Same cap for other types, under their own key.
            if (cnt > remainSpawnCount[blockNum]) {
                cnt = remainSpawnCount[blockNum];
                remainSpawnCount[blockNum] = 0;
            } else {
                remainSpawnCount[blockNum] -= cnt;
            }
            if (cnt > 0) {
                touchCountForInterval[blockNum] = 0;
            }
        }

        // The spawned blocks count as alive right away.
        aliveCount[blockNum] += cnt;

        int newBlockNum = baseBlockNum;

        if (spawnCellCount > 0) {
            BMTool.ExecuteForEachRandomIndex(0, spawnCellCount - 1, (i) => {
                if (spawnData.allowMultiColor) {
                    // Each spawned block of a multi-colour type gets its own deck colour.
                    newBlockNum = baseBlockNum + GetRandomColorIndex();
                }
                // Life is drawn from minLife to maxLife inclusive; for example 1 and 3 can give 1,
                // 2 or 3.
                spawnList[i].Init(spawnList[i].X, spawnList[i].Y, (byte)newBlockNum, UnityEngine.Random.Range(spawnData.minLife, spawnData.maxLife + 1), true);
                cnt--;
                if (cnt == 0) {
                    return false;
                }

                return true;
            });
        }
    }

    /// <summary>
    /// Makes placeholder blocks for empty cells, scanning each column from the top down to the
    /// first cage or fixed block, and returns them lowest row first. On teleport stages a cell is
    /// filled only if a fall can reach it, unless the board is empty.
    /// </summary>
    public List<BlockControl> GetDeActivatedBlock() {
        List<BlockControl> group = new List<BlockControl>();
        int idx = 0;
        bool isRemainBlocksEmpty = false;

        // On a teleport stage with no blocks left, every empty cell is filled.
        if(isTelePortStage && GetRemainBlocks().Count == 0) {
            isRemainBlocksEmpty = true;
        }

        for (int x = 0; x < AccessOption.CELL_X; ++x) {
            // Top down in each column.
            for (int y = AccessOption.CELL_Y - 1; y >= 0; --y) {
                // Column-major index, used only in the object name.
                idx = AccessOption.CELL_Y * x + y;
                BlockControl bc = BlockControl.Get(x, y);
                LayeredBlockControl lbc = LayeredBlockControl.Get(x, y);

                // A cage stops the column: cells below it are not filled.
                if (lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                    break;
                }

                // EMPTY cells are skipped.
                if (lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.EMPTY) {
                    continue;
                }

                // A fixed block stops the column.
                if (bc != null && bc.IsFixed) {
                    break;
                }

                if (bc == null) {
                    // Teleport stages fill a cell only when a fall can reach it.
                    if(isTelePortStage) {
                        if(isRemainBlocksEmpty == false) {
                            if(WillBeRegenerated(x, y)) {
                                GameObject go = BMPool.GetItem("Block", transform);
                                go.name = "BLOCK_" + idx;
                                bc = go.GetComponent<BlockControl>();
                                bc.InitBlockBeforeSpawn(x, y);
                                group.Add(bc);
                            }
                        }
                        else {
                            GameObject go = BMPool.GetItem("Block", transform);
                            go.name = "BLOCK_" + idx;
                            bc = go.GetComponent<BlockControl>();
                            bc.InitBlockBeforeSpawn(x, y);
                            group.Add(bc);
                        }
                    }
                    else {
                        GameObject go = BMPool.GetItem("Block", transform);
                        go.name = "BLOCK_" + idx;
                        bc = go.GetComponent<BlockControl>();
                        bc.InitBlockBeforeSpawn(x, y);
                        group.Add(bc);
                    }
                }
            }
        }
        
        // OrderBy is stable, so cells in the same row keep column order.
        return group.OrderBy(bc => bc.Y).ToList();
    }

    /// <summary>
    /// Follows the path upward from a cell, through teleporters, to see whether new blocks can
    /// reach it from the top.
    /// </summary>
    private bool WillBeRegenerated(int _x, int _y) {
        bool isReachable = false;

        while(true) {
            LayeredBlockControl lbc = new LayeredBlockControl();
            // Row 8 is the top of a 9-row board; the cell above is looked at only below it.
            if(_y < 8) {
                lbc = LayeredBlockControl.Get(_x, _y + 1);
            }

            // At the top row, or with an EMPTY tile above, the cell is reached only through a
            // teleporter or straight from the top.
            if(_y == AccessOption.CELL_Y - 1 || (_y < AccessOption.CELL_Y - 1 && lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.EMPTY)) {
                if(inTelePortMap[_x, _y] != 0) {
                    // The search jumps to the teleporter whose exit number equals this cell's
                    // entry number; the checks below decide whether it goes on from there.
                    TeleportManager tele = GetPartnerTeleport(false, inTelePortMap[_x, _y]);
                    _x = tele.x;
                    _y = tele.y;

                    if(LayeredBlockControl.Get(_x, _y) != null) {
                        if(LayeredBlockControl.Get(_x, _y).BlockType == BlockRef.LAYERTYPE.CAGE || LayeredBlockControl.Get(_x, _y).BlockType == BlockRef.LAYERTYPE.EMPTY) {
                            break;
                        }

                        if(BlockControl.Get(_x, _y) == null) {
                            _y++;
                        }
                    }
                    else {
                        if(BlockControl.Get(_x, _y) == null) {
                            break;
                        }
                        if(BlockControl.Get(_x, _y).IsFixed) {
                            break;
                        }
                        break;
                    }
                }
                else {
                    // No teleporter here: new blocks come in from the top, so the cell is reached.
                    isReachable = true;
                    break;
                }
            }
            else {
                // Otherwise the cell above decides.
                BlockControl bc = BlockControl.Get(_x, _y + 1);
                lbc = LayeredBlockControl.Get(_x, _y + 1);

                if(bc == null) {
                    // An empty cell above with a cage or EMPTY tile blocks the way; any other tile
                    // lets the search climb.
                    if(lbc != null) {
                        if(lbc.BlockType == BlockRef.LAYERTYPE.CAGE) {
                            isReachable = false;
                            break;
                        }

                        if(lbc.BlockType == BlockRef.LAYERTYPE.EMPTY) {
                            isReachable = false;
                            break;
                        }
                        _y++;
                    }
                    else if(inTelePortMap[_x, _y + 1] != 0) {
                        TeleportManager tele = GetPartnerTeleport(false, inTelePortMap[_x, _y + 1]);
                        _x = tele.x;
                        _y = tele.y;
                       
                        if(LayeredBlockControl.Get(_x, _y) != null) {
                            if(LayeredBlockControl.Get(_x, _y).BlockType == BlockRef.LAYERTYPE.CAGE || LayeredBlockControl.Get(_x, _y).BlockType == BlockRef.LAYERTYPE.EMPTY) {
                                break;
                            }

                            if(BlockControl.Get(_x, _y) == null && _y < 8) {
                                _y++;
                            }
                        }
                        else {
                            if(BlockControl.Get(_x, _y) == null) {
                                break;
                            }
                            if(BlockControl.Get(_x, _y).IsFixed) {
                                break;
                            }
                            break;
                        }
                    }
                    else {
                        // An empty plain cell above: climb.
                        _y++;
                    }
                }
                else {
                    // A block above: a fixed one blocks the way, a movable one can fall into the
                    // cell.
                    if(bc.IsFixed) {
                        break;
                    }

                    isReachable = true;
                    break;
                }
            }
        }

        return isReachable;
    }

	/// <summary>
	/// Returns all blocks, layered tiles, panels and teleporters to the pool and clears the block
	/// family lists, which may still hold blocks of a board that was unloaded.
	/// </summary>
	public void ResetBoard() {
        // The shared block lists are emptied before the blocks are returned.
        BlockControl.frozenstars.Clear();
        BlockControl.freezers.Clear();
        BlockControl.makers.Clear();
        BlockControl.movebombs.Clear();
        BlockControl.shiningcubes.Clear();
        BlockControl.aurorabombs.Clear();
        
        // Every block is crushed logically.
        List<BlockControl> remainBlocks = GetRemainBlocks();

        for (int i = 0; i < remainBlocks.Count; i++) {
            remainBlocks[i].LogicalCrashBlock();
        }

        // Every layer tile is crushed logically.
        List<LayeredBlockControl> remainLayeredBlocks = GetRemainLayeredBlocks();
        for (int i = 0; i < remainLayeredBlocks.Count; ++i) {
            remainLayeredBlocks[i].LogicalCrushBlock();
        }

        // Panels are reset and their grid entries cleared.
        foreach (BlockBackPanel b in backPanelBoard) {
            if(b != null) {
                backPanelBoard[b.X, b.Y] = null;
                b.Reset();
            }
        }

        // Teleporters are cleared last.
        ResetTeleportList();
    }

    /// <summary>
    /// Through the property, so pausing is ignored after clear or fail, and resuming to IDLE may
    /// run BecomeStable.
    /// </summary>
    public void SetPause(bool isPause) {
        if (isPause) {
            State = STATE.PAUSE;
        }
        else {
            State = STATE.IDLE;
        }
    }

	/// <summary>
	/// For example bytes 1, 0, 7 give "1,0,7".
	/// </summary>
	public string Block2String(byte[] blocks) {
		string str = string.Empty;

		for (int i = 0, count = blocks.Length; i < count; i++) {
			if(i == 0) {
				str += blocks[i];
			}
			else {
				str += ("," + blocks[i]);
			}
		}

		return str;
	}

    /// <summary>
    /// 남은 블록들의 매칭 상태를 갱신한다.
    /// </summary>
	public void SetBlockState(bool isAfterItem = false) {
		if(isAnimationShiningCube)
			return;
		
		// Every block in column order.
		List<BlockControl> blockList = GetRemainBlocks();
		List<BlockControl> visited = new List<BlockControl>();

        for (int i = 0, cnt = blockList.Count; i < cnt; ++i) {
            BlockRef.BLOCK_ITEM blockItem = BlockRef.BLOCK_ITEM.NONE;
            // Items keep their look.
            if (blockList[i].BlockType == BlockRef.BLOCK_TYPE.ITEM) {
				continue;
			}

            // One busy block stops the whole refresh, so the look is not updated in the middle of
            // a move.
            if (blockList[i].IsHot) {
                return;
            }

			// Blocks already handled as part of an earlier group are skipped.
			if(visited.Contains(blockList[i])) {
				continue;
			}

            // The block's connected group.
            object[] output = GetMatchedBlocks(blockList[i]);
            CrushBlockSet<BlockControl> matchedBlockSet = (CrushBlockSet<BlockControl>)output[0];
            
			// Marks the group handled.
			for (int j = 0, count = matchedBlockSet.Count; j < count; ++j) {
				if(visited.Contains(matchedBlockSet[j])) {
					continue;
				}
				visited.Add(matchedBlockSet[j]);
			}

			bool isMatchAble = true;

            // Same size thresholds as a tap.
            if (matchedBlockSet.Count >= 9) {
                blockItem = BlockRef.BLOCK_ITEM.LOLLIPOP;
            } else if (matchedBlockSet.Count >= 7) {
                blockItem = BlockRef.BLOCK_ITEM.POPCORN;
            } else if (matchedBlockSet.Count >= 5) {
                // Any member that expects a column or row star sets the direction for the whole
                // group.
                for (int u = 0; u < matchedBlockSet.Count; u++) {
                    if (matchedBlockSet[u].ExpectedItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_COL) {
                        blockItem = BlockRef.BLOCK_ITEM.MARSHMALLOW_COL;
                        break;
                    }
                    else if (matchedBlockSet[u].ExpectedItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW) {
                        blockItem = BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW;
                        break;
                    }
                }
                // A group of 5–6 with no set direction gets a random row or column shooting star.
                if (blockItem == BlockRef.BLOCK_ITEM.NONE) {
                    int nRandom = UnityEngine.Random.Range(0, 100);
                    if (nRandom % 2 == 0) {
                        blockItem = BlockRef.BLOCK_ITEM.MARSHMALLOW_COL;
                    }
                    else {
                        blockItem = BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW;
                    }
                }
            } else {
				// Groups under 5 are marked as not making an item.
				isMatchAble = false;
            }

            // Every member gets the group's look.
            for (int j = 0, count = matchedBlockSet.Count; j < count; ++j) {
                matchedBlockSet[j].SetStateSprite(isMatchAble, blockItem);
			}
        }
		
		// Only after items is the board set to IDLE here.
		if(isAfterItem) {
			State = STATE.IDLE;
		}
	}

    /// <summary>
    /// Starts the clear bonus through TaskManager.
    /// </summary>
    public void AnimationClearBonus() {
        TaskManager.StartCoroutine(CoAnimationClearBonusSetup());
    }

    /// <summary>
    /// Turns each remaining move into a bonus: a random plain block becomes a shooting star and
    /// scores 200, 400, 600, 800 or 1000 by order (two per step). With no blocks left the score is
    /// still added.
    /// </summary>
    private IEnumerator CoAnimationClearBonusSetup() {
        List<BlockControl> remainBlocks = GetRemainBlocks();

        // Plain blocks and shining cubes can become bonus stars.
        List<BlockControl> remainNormalBlocks = remainBlocks.Where(b=>b.BlockType == BlockRef.BLOCK_TYPE.BLOCK || b.BlockBlocker == BlockRef.BLOCK_BLOCKER.SHININGCUBE).ToList();
        // Items already on the board also go off in the bonus.
        List<BlockControl> madeItems = remainBlocks.Where(b=>b.BlockType == BlockRef.BLOCK_TYPE.ITEM).ToList();

        // Each move left gives one bonus step.
        int remainCount = TouchCnt;
        int idx = 0;
        BlockControl bc = null;
        int bonusScore = 0;

        int bonusCount = 0;

        // For 5 moves left: 200, 200, 400, 400, 600, 1800 in all, one step every 0.2 s.
        while (remainCount > 0) {
            bonusCount++;

            if(bonusCount <= 2) {
                bonusScore = SCORE_FINAL_BONUS_VALUE;
            }
            else if(bonusCount <= 4) {
                bonusScore = 400;
            }
            else if(bonusCount <= 6) {
                bonusScore = 600;
            }
            else if(bonusCount <= 8) {
                bonusScore = 800;
            }
            else {
                bonusScore = 1000;
            }

            // With no plain block left, only the score is added.
            if (remainNormalBlocks.Count == 0) {
                BMSoundHelper.Play("create_5_8match");
                remainCount--;
                stageScore += bonusScore;
                clearMission.UpdateScore(stageScore);
                clearMission.SetMoveCount(remainCount);
                yield return new WaitForSeconds(BLOCK_MOVE_SPEED);

            }
            else {
                // A random block is picked and removed so it is not picked twice.
                idx = UnityEngine.Random.Range(0, remainNormalBlocks.Count);
                
                bc = remainNormalBlocks[idx];

                remainNormalBlocks.Remove(bc);

                int x = bc.X;
                int y = bc.Y;

                bc.Reset();
                BMSoundHelper.Play("create_5_8match");
                // It becomes a row or column star, 21 or 22.
                bc.Init(x, y, (byte)(UnityEngine.Random.Range(21, 23)), 0, true);
                bc.PlayChangeEffect();
                madeItems.Add(bc);
                remainCount--;
                stageScore += bonusScore;
                onComputeScore(bonusScore, bc);
                clearMission.UpdateScore(stageScore);
                // The display shows the moves counting down.
                clearMission.SetMoveCount(remainCount);
                yield return new WaitForSeconds(BLOCK_MOVE_SPEED);

            }

        }

        List<BlockControl> items = new List<BlockControl>();
        // All bonus items go off after the last step.
        StartCoroutine(CoAnimationClearBonusAction(madeItems, items));
    }

    /// <summary>
    /// Sets off the bonus items in turn; with none left it reports the final score and stars.
    /// </summary>
    private IEnumerator CoAnimationClearBonusAction(List<BlockControl> madeItems, List<BlockControl> items) {
        int animateBlockCountAtOnce = 1;
        // Timing totals start fresh for the bonus blasts.
        waitTime = 0;
        accumulationAnimationTime = 0;
        isAnimateItem = true;

        List<BlockControl> visited = new List<BlockControl>();
        blockCount = 0;
        // The first item leads, and the whole list is crushed as the chain.
        if (madeItems.Count > 0) {
            BlockControl item = madeItems[0];
            // madeItems is both the crush list and the list the nested routines take from.
            StartCoroutine(CoActionTouchedBlockItem(madeItems, item, items, visited, animateBlockCountAtOnce, item.BlockItem, true, true, madeItems));
        }
        else {
            // No items left: stars are settled and the result is reported.
            clearMission.AdjustStarCount();

            int _level = levelData.stage;
            int _score = clearMission.Score;
            int _starCount = clearMission.GetStarCount();
            if(onCompleteClearBonus != null) {
                onCompleteClearBonus(_level, _score, _starCount);
            }
        }
        yield return null;
    }

    /// <summary>
    /// 실패 상태에서 이어하기를 하여 정상상태로 되돌림.
    /// </summary>
    public void ContinueFromFail(FAIL_TYPE type) {
		Debugger.Assert(type != FAIL_TYPE.NONE, "not fail...");
        // A move-count fail is continued with 5 more moves.
        if (type == FAIL_TYPE.MOVE_COUNT) {
            AddTouchCnt(5);
        }
        else if (type == FAIL_TYPE.MOVEBOMB) {
            // A bomb fail revives the move bombs.
            BlockControl.ReviveMoveBomb();
        }

        BlockControl bc = null;
        // Blocks marked ended by DefaultBlocks are unmarked.
        for (int x = 0; x < AccessOption.CELL_X; ++x) {
            for (int y = 0; y < AccessOption.CELL_Y; ++y) {
                bc = BlockControl.Get(x, y);
                if (bc == null)
                    continue;

                bc.HasGameEnded = false;
            }
        }

        // Looks are refreshed before play resumes.
        SetBlockState();
        endStage = false;
        // Direct write, so it leaves FAILED.
        state = STATE.IDLE;
    }

    /// <summary>
    /// Nothing starts when no booster is chosen.
    /// </summary>
    public void SetBooster(bool useMarshmallowBooster, bool usePopcornBooster, bool useLollipopBooster) {
        if(useMarshmallowBooster || usePopcornBooster || useLollipopBooster) {
            StartCoroutine(CoSetBooster(useMarshmallowBooster, usePopcornBooster, useLollipopBooster));
        }
    }

    /// <summary>
    /// After 1 s, turns random plain blocks into the chosen boosters, using blockers too if fewer
    /// than 3 plain blocks remain, and takes one of each booster from the wallet.
    /// </summary>
    private IEnumerator CoSetBooster(bool useMarshmallowBooster, bool usePopcornBooster, bool useLollipopBooster) {
        // Waits 1 s before placing boosters.
        yield return new WaitForSeconds(1.0f);

        List<BlockControl> blockList = GetRemainBlocks();
        // Plain blocks are the first choice.
        List<BlockControl> targetList = blockList.Where(b => b.BlockType == BlockRef.BLOCK_TYPE.BLOCK).ToList();

        // With no plain block, blockers are used.
        if (targetList.Count == 0) {
            targetList = blockList.Where(b => b.BlockType == BlockRef.BLOCK_TYPE.BLOCKER).ToList();
        }
        else if (targetList.Count < 3) {
            // With fewer than 3 plain blocks, blockers are added to the pool.
            targetList = blockList.Where(b => b.BlockType == BlockRef.BLOCK_TYPE.BLOCKER || b.BlockType == BlockRef.BLOCK_TYPE.BLOCK).ToList();
        }

        int targetCount = targetList.Count;

        BlockControl bc;
        int x;
        int y;
		
        // Each booster takes a random target and removes it from the pool, so no target is used
        // twice.
        if (useMarshmallowBooster) {
            bc = targetList[UnityEngine.Random.Range(0, targetCount)];
            x = bc.X;
            y = bc.Y;
            bc.Reset();
            bc.Init(x, y, (byte)(UnityEngine.Random.Range(21, 23)), 0, true);
            bc.PlayChangeEffect();
            targetList.Remove(bc);
            BMSoundHelper.Play("create_5_8match");
            targetCount--;
            // One booster is taken from the wallet and the use is logged.
            PriveLio.Wallet.Gain("boostermarshmallow", -1, null);
            DWATTHelper.logEvent("UseItem", new object[] { "boostermarshmallow", stageNum });
            yield return new WaitForSeconds(BLOCK_MOVE_SPEED);
		}

		// Popcorn is code 23.
		if (usePopcornBooster) {
            bc = targetList[UnityEngine.Random.Range(0, targetCount)];
            x = bc.X;
            y = bc.Y;
            bc.Reset();
            bc.Init(x, y, 23, 0, true);
            bc.PlayChangeEffect();
			BMSoundHelper.Play("create_5_8match");
            targetList.Remove(bc);
            targetCount--;
            PriveLio.Wallet.Gain("boosterpopcorn", -1, null);
            DWATTHelper.logEvent("UseItem", new object[] { "boosterpopcorn", stageNum });
            yield return new WaitForSeconds(BLOCK_MOVE_SPEED);
		}

		// The lollipop takes a deck colour: 23 plus the colour.
		if (useLollipopBooster) {
            bc = targetList[UnityEngine.Random.Range(0, targetCount)];
            x = bc.X;
            y = bc.Y;
            bc.Reset();
            bc.Init(x, y, (byte)(23 + GetRandomColorIndex()), 0, true);
            bc.PlayChangeEffect();
			BMSoundHelper.Play("create_9match");
            targetList.Remove(bc);
            targetCount--;
            PriveLio.Wallet.Gain("boosterlollipop", -1, null);
            DWATTHelper.logEvent("UseItem", new object[] { "boosterlollipop", stageNum });
            yield return new WaitForSeconds(BLOCK_MOVE_SPEED);
		}
        
        // The wallet is saved once after all boosters.
        PriveLio.Wallet.Save();
		
        // Looks refresh, then the board goes idle.
        SetBlockState();
        State = STATE.IDLE;
    }

	/// <summary>
	/// Every cake piece under this number plays its destroy effect; the number must be in cakeList.
	/// </summary>
	public void BreakWholeCake(int cakeNumber) {
		BlockControl[] cakes = cakeList[cakeNumber];
		for (int i =0 ; i < cakes.Length ; ++i) {
			cakes[i].DestroyAfterUpDownEffect(false);
		}
	}


	/// <summary>
	/// 제조기(bubblefish, icecream)의 카운트를 진행시키고 보드를 안정 상태로 만든다.
	/// </summary>
	public void OnMakers() {
        // Makers are paused: the board settles at once.
        if(letsMakeIceCream == false) {
			BecomeStable(true);
			SetBlockState();
			return;
		}

        // Only makers whose countdown finished act this time.
        if(BlockControl.makers.Count > 0) {
            BlockControl.icecreamOrBubbleFishStack.Clear();
            for(int i = 0; i < BlockControl.makers.Count; i++) {
                // Returns true when the maker is ready to act.
                if(BlockControl.makers[i].CountdownIcePopMakerAndBubbleFish()) {
                    BlockControl.icecreamOrBubbleFishStack.Push(BlockControl.makers[i]);
                }
            }

            if(BlockControl.icecreamOrBubbleFishStack.Count != 0) {
				// The cells makers may take are queued before any acts.
				SetNormalBlockQueueMakers();
				while(BlockControl.icecreamOrBubbleFishStack.Count != 0) {
                    BlockControl.icecreamOrBubbleFishStack.Pop().MakeBubbleOrIceCream();
				}
                // Waits 1.5 s for the makers before checking for moves.
                StartCoroutine(CheckMatchAbleAndShuffle(1.5f, 0));
            }
            else {
                // No maker acted: the check starts at once with a 0.3 s idle wait.
                StartCoroutine(CheckMatchAbleAndShuffle(0f, 0.3f));
            }
        }
        else {
            StartCoroutine(CheckMatchAbleAndShuffle(0f, 0.3f));
        }

        // IDLE is set through the property right away, before the check coroutine ends.
        State = STATE.IDLE;
    }

    /// <summary>
    /// Queues, in random order, plain blocks, sinkers and movable blockers without a layer tile, as
    /// the cells makers may take over.
    /// </summary>
    private void SetNormalBlockQueueMakers() {
        normalBlockQueue4Makers.Clear();

        // Random order, so makers take random cells.
        List<BlockControl> remainBlocks = GetRemainBlocks(true);
        
        BlockControl targetBlock = new BlockControl();

        for(int i = 0; i < remainBlocks.Count; i++) {
            targetBlock = remainBlocks[i];
            if(targetBlock != null) {
                switch (targetBlock.BlockType) {
                    // Plain blocks and sinkers without a tile can be taken.
                    case BlockRef.BLOCK_TYPE.BLOCK:
                        if(LayeredBlockControl.blocks[targetBlock.X,targetBlock.Y] == null) {
                            normalBlockQueue4Makers.Enqueue(targetBlock);
                        }
                        break;
                    case BlockRef.BLOCK_TYPE.SINKER:
                        if (LayeredBlockControl.blocks[targetBlock.X, targetBlock.Y] == null) {
                            normalBlockQueue4Makers.Enqueue(targetBlock);
                        }
                        break;
                    case BlockRef.BLOCK_TYPE.BLOCKER:
                        // Movable blockers without a tile can be taken; the listed fixed kinds
                        // cannot.
                        if(targetBlock.BlockBlocker != BlockRef.BLOCK_BLOCKER.CANDYJAR && targetBlock.BlockBlocker != BlockRef.BLOCK_BLOCKER.CAKE  && targetBlock.BlockBlocker != BlockRef.BLOCK_BLOCKER.FREEZER && targetBlock.BlockBlocker != BlockRef.BLOCK_BLOCKER.WAFFLEMAKER  && targetBlock.BlockBlocker != BlockRef.BLOCK_BLOCKER.ICEPOP_MAKER  && targetBlock.BlockBlocker != BlockRef.BLOCK_BLOCKER.BUBBLEFISH  && targetBlock.BlockBlocker != BlockRef.BLOCK_BLOCKER.COLOR_CAKE)
                        {
                            if(LayeredBlockControl.blocks[targetBlock.X,targetBlock.Y] == null) {
                                normalBlockQueue4Makers.Enqueue(targetBlock);
                            }
                        }

                        break;
                }
            }
        }
    }

    /// <summary>
    /// One cell on a teleport path; -1 until set.
    /// </summary>
    private class TeleportPath {
        public int x = -1;
        public int y = -1;

        public TeleportPath(int _x, int _y) {
            x = _x;
            y = _y;
        }
    }
    //DoubleItemEffect
    public void ShowDoubleItemsEffect() {
        // Items off the board are skipped.
        foreach(BlockControl _bc in onBoardItemList) {
            if(_bc.X < 0 || _bc.Y < 0) {//레이어드 블록 처리를 없애주기 위함.
                continue;
            }
            LayeredBlockControl lbc = LayeredBlockControl.blocks[_bc.X, _bc.Y];
            // Only uncaged items are checked.
            if(lbc == null || (lbc != null && lbc.BlockType != BlockRef.LAYERTYPE.CAGE)) {
                bool isShowEffectItem = false;
                CrushBlockSet<BlockControl> neighborSet = GetUpDownLeftAndRight(_bc);
                foreach(BlockControl neighbor_bc in neighborSet) {
                    LayeredBlockControl neighborLbc = LayeredBlockControl.blocks[neighbor_bc.X, neighbor_bc.Y];
                    // Any uncaged item neighbour turns the highlight on.
                    if(neighbor_bc.BlockType == BlockRef.BLOCK_TYPE.ITEM) {
                        if(neighborLbc == null || (neighborLbc != null && neighborLbc.BlockType != BlockRef.LAYERTYPE.CAGE)) {
                            isShowEffectItem = true;
                        }
                        else {
                        }
                    }
                }

                if(isShowEffectItem) {
                    // The effect is created once and then only shown or hidden.
                    if(_bc.DoubleItemEffect == null) {
                        _bc.CreateDoubleItemEffect();
                    }
                    else {
                        _bc.DoubleItemEffect.transform.parent.gameObject.SetActive(true);
                    }
                }
                else {
                    // No partner: the effect is hidden.
                    if(_bc.DoubleItemEffect != null) {
                        _bc.DoubleItemEffect.transform.parent.gameObject.SetActive(false);
                    }
                }
            }
            else {
            }
        }
    }

    /// <summary>
    /// Builds each teleport path from the lowest cell under a bottom in-teleporter, then follows it
    /// up through each teleporter to its partner until it reaches the top, an EMPTY tile or a fixed
    /// block.
    /// </summary>
    private void SetTeleportLine() {
        List<TeleportManager> teleportInManagerList = GetLastInTeleport();

        for(int i = 0; i < teleportInManagerList.Count; i++) {
            List<TeleportPath> onePath = new List<TeleportPath>();
            TeleportManager _manager = teleportInManagerList[i]; // 내 입구

            // Walks down from the entry until its column's bottom row, or stops above an EMPTY
            // tile or a fixed block; that cell starts the path.
            int minus = 0;
            while(true) {
                // At the bottom row the path starts here.
                if(_manager.y - minus == bottomRowNumForSinker[_manager.x]) {
                    onePath.Add(new TeleportPath(_manager.x, _manager.y - minus));
                    break;
                }

                minus++;

                LayeredBlockControl lbc = LayeredBlockControl.blocks[_manager.x, _manager.y - minus];
                
                // An EMPTY tile below: the path starts just above it.
                if (lbc != null) {
                    if(lbc.BlockType == BlockRef.LAYERTYPE.EMPTY) {
                        onePath.Add(new TeleportPath(_manager.x, _manager.y - minus + 1));
                        break;
                    }
                }

                BlockControl bc = BlockControl.blocks[_manager.x, _manager.y - minus];
                // A fixed block below: the path starts just above it.
                if (bc != null) {
                    if(bc.IsFixed) {
                        onePath.Add(new TeleportPath(_manager.x, _manager.y - minus + 1));
                        break;
                    }
                }
            }

            teleportPathList.Add(onePath);
        }

        // Second pass: each path climbs from its start.
        for( int i = 0; i < teleportPathList.Count; i ++) {
            TeleportPath current = new TeleportPath(teleportPathList[i][0].x, teleportPathList[i][0].y);

            while(true) {
                BlockControl bc = new BlockControl();
                LayeredBlockControl lbc = new LayeredBlockControl();

                // Below the top row the cell above is looked at; at row 8 the cell itself.
                if(current.y < 8) {
                    bc = BlockControl.blocks[current.x, current.y+1];
                    lbc = LayeredBlockControl.blocks[current.x, current.y + 1];
                }
                else {
                    bc = BlockControl.blocks[current.x, current.y];
                    lbc = LayeredBlockControl.blocks[current.x, current.y];
                }


                // A cell that is not a teleporter entry is added, except the start cell already
                // there.
                if(inTelePortMap[current.x, current.y] == 0) {
                    if(current.x != teleportPathList[i][0].x || current.y != teleportPathList[i][0].y) {
                        teleportPathList[i].Add(new TeleportPath(current.x, current.y));
                    }

                    // The path stops at the top, under an EMPTY tile or under a fixed block.
                    if((current.y + 1 == 9) || (lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.EMPTY) || (bc != null && bc.IsFixed)) {
                        break;
                    }
                    
                    current.y++;
                }
                else { //순간 이동 블록일 경우
                    if(current.x != teleportPathList[i][0].x || current.y != teleportPathList[i][0].y) {
                        teleportPathList[i].Add(new TeleportPath(current.x, current.y));
                    }

                    // An entry jumps to the teleporter whose exit number matches.
                    foreach(TeleportManager TM in teleportList) {
                        if(TM.myOutTeleNumber == inTelePortMap[current.x, current.y]) {
                            current.x = TM.x;
                            current.y = TM.y;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns in-teleporters with nothing movable under them down to the column's bottom, an EMPTY
    /// tile or a fixed block; these start the teleport paths.
    /// </summary>
    private List<TeleportManager> GetLastInTeleport() {
        List<TeleportManager> teleportInManagerList = new List<TeleportManager>();

        List<TeleportManager> inTeleportManagerList = new List<TeleportManager> ();

        // Gathers every entry teleporter.
        for( int x = 0; x < AccessOption.CELL_X; x ++) {
            for(int y = 0; y < AccessOption.CELL_Y; y++) {
                if(inTelePortMap[x,y] != 0) {
                    inTeleportManagerList.Add(teleportManagerList[x,y]);
                }
            }
        }

        for(int i = 0; i < inTeleportManagerList.Count; i++) {
            TeleportManager _manager = inTeleportManagerList[i];
            int x = _manager.x;
            int y = _manager.y;

            // An entry on the bottom row starts a path.
            if(y == bottomRowNumForSinker[x]) {
                teleportInManagerList.Add(_manager);
                continue;
            }
            else {
                // Walks down from the entry to the bottom row.
                for(int j = 1; y - j >= bottomRowNumForSinker[x]; j++) {
                    BlockControl bc = BlockControl.blocks[x, y - j];
                    LayeredBlockControl lbc = LayeredBlockControl.blocks[x, y - j];

                    // A fixed block below makes the entry a start.
                    if(bc != null) {
                        if(bc.IsFixed) {
                            teleportInManagerList.Add(_manager);
                            break;
                        }
                        else if(outTelePortMap[bc.X, bc.Y] != 0) {
                            break;
                        }
                    }

                    // An EMPTY tile below makes the entry a start.
                    if(lbc != null && lbc.BlockType == BlockRef.LAYERTYPE.EMPTY) {
                        teleportInManagerList.Add(_manager);
                        break;
                    }

                    // Reaching the bottom row makes the entry a start.
                    if(y - j == bottomRowNumForSinker[x]) {
                        teleportInManagerList.Add(_manager);
                        break;
                    }
                }
            }
        }

        return teleportInManagerList;
    }
}

/*
 * Runs one board piece as a pooled Unity component. Init decodes a numeric detail code into type,
 * blocker, item, color, life and flags, registers the piece in the shared static grid and in
 * per-kind static lists, and SetSprite picks its art. The IsMoving and IsHot flags feed two static
 * counters, and when both reach zero the board is switched to IDLE, so any animation that sets
 * IsMoving must later clear it. Removal paths such as Crash, DestroyBlocker and the item effects
 * detach the piece by nulling its grid cell and setting its coordinates to -1. They then start a
 * pooled BlockCrash or GainedMission effect, most of them handing over LogicalCrashBlock to run
 * when the effect ends; it drops the piece from the static lists and returns it to BMPool. Static
 * helpers map detail codes to types, blockers, sprite names and grouped color-family codes for
 * other board code.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Reset overrides the pooled-return hook of BMRecycler and calls the base version before restoring
/// this block's default state.
/// </summary>
public class BlockControl : BMRecycler {
	/// <summary>
	/// CakeRoot child used by CAKE and COLOR_CAKE pieces. Init and SetSprite fetch it from
	/// SweetopiaPool only while it is null, so a re-initialised cake piece keeps the same child;
	/// AbandonAll sets it back to null.
	/// </summary>
	public CakeRoot Cake { get { return this.cake; } private set { this.cake = value; } }
	public GameObject DoubleItemEffect { get { return this.doubleItemEffect; } set { this.doubleItemEffect = value; } }

	public BlockControl[] cakeList = new BlockControl[4];

	/// <summary>
	/// Set by SetStateSprite to the item the block currently previews, and reset to NONE by Init.
	/// </summary>
	public BlockRef.BLOCK_ITEM ExpectedItem { get { return this.expectedItem; } private set { this.expectedItem = value; } }
	/// <summary>
	/// Folds MARSHMALLOW_ROW into MARSHMALLOW_COL so callers can treat both directions as one item
	/// kind; for example, a block previewing a row item reports MARSHMALLOW_COL here, while every
	/// other value passes through unchanged.
	/// </summary>
	public BlockRef.BLOCK_ITEM ExpectedGeneralItem {
		get {
			if (this.ExpectedItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_COL || this.ExpectedItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW) {
				return BlockRef.BLOCK_ITEM.MARSHMALLOW_COL;
			}
			
			return this.ExpectedItem;
		}
	}
	
	public bool HasGameEnded { get { return this.hasGameEnded; } set { this.hasGameEnded = value; } }
	/// <summary>
	/// A block is stable only when neither flag is set; AreAllBlocksStable is the board-wide
	/// version of the same test, read from the static counters.
	/// </summary>
	public bool IsStable { get { return !this.IsMoving && !this.IsHot; } }
	public bool IsMoving {
		get { return this.isMoving; }
		// Only real transitions touch the counter, so setting true twice counts once;
		// MovingBlockCount therefore equals the number of blocks whose flag is currently set.
		set {
			if (value == this.isMoving) return;
			
			this.isMoving = value;
			if (this.isMoving) {
				BlockControl.MovingBlockCount++;
			} else {
				BlockControl.MovingBlockCount--;
			}
		}
	}
	
	public bool IsHot {
		get { return this.isHot; }
		// Freezers and icepop makers never change their hot flag, so they never add to or take
		// from HotBlockCount.
		set {
			if (value == this.isHot) return;
			if (this.blockBlocker == BlockRef.BLOCK_BLOCKER.FREEZER) return;
			if (this.blockBlocker == BlockRef.BLOCK_BLOCKER.ICEPOP_MAKER) return;
			
			this.isHot = value;
			if (this.isHot) {
				BlockControl.HotBlockCount++;
			} else {
				BlockControl.HotBlockCount--;
			}
		}
	}
	
	public static bool AreAllBlocksStable {
		get { return BlockControl.MovingBlockCount == 0 && BlockControl.HotBlockCount == 0; }
	}

	/// <summary>
	/// Rest scale computed in Init from the cell size; ShakeForUnmatchable and StopAnimationBomb
	/// restore the transform to it.
	/// </summary>
	private Vector3 basicScale;
	
	public tk2dSprite blockImage;
	public tk2dSprite shadowImage;
	public tk2dSprite stateSprite;
	
	/// <summary>
	/// Turned on by Init for mystery hats only, and turned off by AnimationMysteryHat and by Reset.
	/// </summary>
	public GameObject mysteryHatLight;
	
	/// <summary>
	/// Shown and reset at the start of ChangeShiningCubeColor, then released and hidden when the
	/// fade back in finishes.
	/// </summary>
	public BlockShine shine;
	public GameObject hintShine;
	public tk2dSpriteAnimator shiningAnimator;
	
	public tk2dSpriteAnimator sinkerAnimator;
	/// <summary>
	/// Row a sinker counts its fall from in DestroySinker; Init, MoveTo and Crash keep it set to
	/// the sinker's current or target row.
	/// </summary>
	public int sinkerOriginYpos;
	
	private ChocolateManager chocolateRoot;
	
	private CandyJarRoot candyJar;
	
	public bool isLayered;
	
	/// <summary>
	/// Countdown text child. Only the move bomb branch of Init fetches it, so SetLimit, the warning
	/// effect and CoAnimationAurora need a block that went through that branch.
	/// </summary>
	private tk2dTextMesh limit;
	
	private GameObject lollipopRoot;
	private tk2dSprite lollipopImage;
	private tk2dSprite lollipopSpinImage;
	private tk2dSpriteAnimator lollipopEffectAnimator;
	private GameObject lollipopBlender;
	
	/// <summary>
	/// Pooled overlay shown by SetGraySprite and hidden one second later by InActiveDarkOverlay.
	/// </summary>
	private GameObject darkOverlay;
	
	private CakeRoot cake;
	private GameObject doubleItemEffect;
	
	public int distanceFromTouchedPosition;
	
	[SerializeField]
	private BlockRef.BLOCK_BLOCKER myBlockerType;
	
	[SerializeField]
	private int myLife;

	// For debugging.
	public tk2dTextMesh myPosition;
	
	/// <summary>
	/// Text color for the move bomb countdown, indexed by ColorType - 1, so color type 1 uses the
	/// first entry and color type 7 the last.
	/// </summary>
	private Color[] movebombTextColor = new Color[7] { 
														new Color(26/255f, 112/255f, 208/255f), 
														new Color(218/255f, 41/255f, 67/255f),
														new Color(1f, 96/255f, 196/255f), 
														new Color(1f, 108/255f, 0), 
														new Color(10/255f, 140/255f, 34/255f), 
														new Color(220/255f, 67/255f, 0),
														new Color(109/255f, 109/255f, 109/255f)
													};
	
	/// <summary>
	/// Shared occupancy grid for every BlockControl. A null cell is empty, and a placed block keeps
	/// blocks[X, Y] == this, which the many asserts check; removal paths null the cell and set the
	/// coordinates to -1 together.
	/// </summary>
	public static BlockControl[,] blocks = new BlockControl[AccessOption.CELL_X, AccessOption.CELL_Y];

	/// <summary>
	/// Static registries of live pieces by kind. Init adds to them; the Remove* methods, Reset and
	/// LogicalCrashBlock take pieces out, so a block leaving the board must pass through one of
	/// these or it stays listed.
	/// </summary>
	public static List<BlockControl> movebombs 			= new List<BlockControl>();
	public static List<BlockControl> shiningcubes 		= new List<BlockControl>();
	public static List<BlockControl> aurorabombs		= new List<BlockControl>();
	public static List<BlockControl> frozenstars		= new List<BlockControl>();
	public static List<BlockControl> freezers			= new List<BlockControl>();
	public static List<BlockControl> makers				= new List<BlockControl>();

	/// <summary>
	/// Set by MoveDownForTeleportStage to the block that moved last; when that block can fall no
	/// further, it ends teleport mode and starts sinker collecting.
	/// </summary>
	public static BlockControl lastBlock;
	/// <summary>
	/// True while MergeCombination's fly-in tween runs; CoCombineCupCake waits 0.3 seconds before
	/// collecting if it sees the flag set.
	/// </summary>
	public static bool isNowMerging = false;
	public static Stack<BlockControl> icecreamOrBubbleFishStack = new Stack<BlockControl>();

	/// <summary>
	/// Entries line up with consecutive item detail codes starting at SHOOTINGCORN_ATOB: three
	/// single items, then six lollipop colors, so an index is always detail minus
	/// SHOOTINGCORN_ATOB.
	/// </summary>
	private static string[] blockItemSprites = new string[] {
		"shootingcorn_col",
		"shootingcorn_row",
		"popcorn",
		"lollipop_b",
		"lollipop_r",
		"lollipop_p",
		"lollipop_y",
		"lollipop_g",
		"lollipop_o"
	};

	/// <summary>
	/// Detail codes a broken mystery hat can become; AnimationMysteryHat picks an index into this
	/// 31-entry table (0 to 30) and passes the entry to Init.
	/// </summary>
	private static int[] randomBoxForMysteryHat = new int[] { 
		1,2,3,4,5,6,32,21,22,24,25,26,27,28,29,23,52,53,54,55,56,57,35,62,61,40,41,42,43,44,45
	};
	
	/// <summary>
	/// Kept so a new shake can kill the previous one before starting.
	/// </summary>
	private Holoville.HOTween.Sequence ShakeSequence;
	private BlockRef.BLOCK_ITEM expectedItem = BlockRef.BLOCK_ITEM.NONE;
	private bool hasGameEnded = false;
	private bool isMoving = false;
	private bool isHot = false;
	
	private Tweener hintTweener;
	private Tweener hintTweener2;
	private Holoville.HOTween.Sequence bounceSeq;
	private Holoville.HOTween.Sequence regenerationSeq;
	private Holoville.HOTween.Sequence changeColorSeq;
	private Holoville.HOTween.Sequence penguinIdleSeq;
	private Holoville.HOTween.Sequence stardustNotMoveSeq;
	private Holoville.HOTween.Sequence bombIdleSeq;
	private Holoville.HOTween.Sequence bombDangerSeq;
	private Holoville.HOTween.Sequence warningSeq;
	
	private static int movingBlockCount = 0;
	private static int hotBlockCount = 0;
	
	/// <summary>
	/// Grid coordinates; -1 marks a block detached from the grid, which HasOutRange treats as out
	/// of range.
	/// </summary>
	private int _x = -1;
	private int _y = -1;
	
	private BlockRef.DETAIL_TYPE blockDetail;
	private BlockRef.BLOCK_TYPE blockType;
	private BlockRef.BLOCK_ITEM blockItem;
	private int colorType;
	/// <summary>
	/// Used only by mystery hats, whose color lives here instead of in colorType;
	/// CheckMeAndMyNeighborColor compares it with the neighbor's color.
	/// </summary>
	private int privateColorType;
	private int coin;
	public int PrivateColorType { get { return this.privateColorType; } }
	public int Coin { get { return this.coin; } }
	private BlockRef.BLOCK_BLOCKER blockBlocker;
	private BlockRef.BLOCK_COMBINATION blockCombination;
	private int life;
	private bool isFixed;
	private bool isDamagedByNeighbor;
	
	public int X { get { return this._x; } }
	public int Y { get { return this._y; } }
	public BlockRef.DETAIL_TYPE BlockDetail { get { return this.blockDetail; } }
	public BlockRef.BLOCK_TYPE BlockType { get { return this.blockType; } }
	public BlockRef.BLOCK_ITEM BlockItem { get { return this.blockItem; } }
	public int ColorType { get { return this.colorType; } }
	public BlockRef.BLOCK_BLOCKER BlockBlocker { get { return this.blockBlocker; } }
	public BlockRef.BLOCK_COMBINATION BlockCombination { get { return this.blockCombination; } }
	public int Life { get { return this.life; } }
	public bool IsFixed { get { return this.isFixed; } }
	public bool IsDamagedByNeighbor { get { return this.isDamagedByNeighbor; } }
	
	/// <summary>
	/// The setter asserts the count never goes negative and re-checks for board idle after every
	/// change, including the resets in SetInitBlockCount.
	/// </summary>
	public static int MovingBlockCount { 
		get { return movingBlockCount; } 
		private set {
			movingBlockCount = value;
			Debugger.Assert(movingBlockCount >= 0, "BlockControl:MovingBlockCount.Set: movingBlockCount(" + movingBlockCount + ") is less than 0.");
			BlockControl.OnUnstableBlockCountChanged();
		} 
	}
	
	/// <summary>
	/// Same contract as MovingBlockCount, driven by the IsHot setter.
	/// </summary>
	public static int HotBlockCount { 
		get { return hotBlockCount; } 
		private set {
			hotBlockCount = value;
			Debugger.Assert(hotBlockCount >= 0, "BlockControl:HotBlockCount.Set: hotBlockCount(" + hotBlockCount + ") is less than 0.");
			BlockControl.OnUnstableBlockCountChanged();
		} 
	}

	/// <summary>
	/// Moves the board to IDLE once both counters reach zero. It does nothing while the board
	/// object is inactive, while the state is NONE, or when the state is already IDLE, so it never
	/// rewrites IDLE.
	/// </summary>
	private static void OnUnstableBlockCountChanged () {
		if (BlockControl.HotBlockCount != 0) return;
		if (BlockControl.MovingBlockCount != 0) return;
		if (!BoardControl.Instance.gameObject.activeSelf) return;
		if (BoardControl.Instance.State == BoardControl.STATE.NONE) return;
		if (BoardControl.Instance.State == BoardControl.STATE.IDLE) return;
		
		BoardControl.Instance.State = BoardControl.STATE.IDLE;
	}

	/// <summary>
	/// Every block that becomes enabled, including one taken from the pool, counts as moving.
	/// Stabilize, or the end of its movement, must clear this before the board can go idle.
	/// </summary>
	private void OnEnable() {
		this.IsMoving = true;
	}
	
	/// <summary>
	/// A block returned to the pool must not keep animating, so this kills the idle, regeneration,
	/// color and bomb sequences and any tweens on the image transform before the block goes
	/// inactive.
	/// </summary>
	private void OnDisable() {
		if (this.bounceSeq != null) {
			HOTween.Kill(this.bounceSeq);
			this.bounceSeq = null;
		}
		
		if (this.regenerationSeq != null) {
			HOTween.Kill(this.regenerationSeq);
			this.regenerationSeq = null;
		}

		if (this.changeColorSeq != null) {
			HOTween.Kill(this.changeColorSeq);
			this.changeColorSeq = null;
		}
		
		if (this.penguinIdleSeq != null) {
			HOTween.Kill(this.penguinIdleSeq);
			this.penguinIdleSeq = null;
		}
		
		if (this.stardustNotMoveSeq != null) {
			HOTween.Kill(this.stardustNotMoveSeq);
			this.stardustNotMoveSeq = null;
		}
		
		if (this.bombIdleSeq != null) {
			HOTween.Kill(this.bombIdleSeq);
			this.bombIdleSeq = null;
		}
		
		if (this.blockImage != null) {
			HOTween.Kill(this.blockImage.transform);
		}
		
		
		// StopCoroutine with a name only stops coroutines started by name, which is how MoveFrom
		// starts CoMoveBlocksByTime.
		this.StopCoroutine("CoMoveBlocksByTime");
		this.StopCoroutine("CoMoveBlocksByVel");
		
		// Clearing the flags here lowers the static counters while the board is live; if the board
		// object is inactive, the flags and counters stay as they are until SetInitBlockCount
		// resets the counters.
		if (BoardControl.Instance.gameObject.activeSelf) {
			this.Stabilize();
		} else {
		
			
		}
		
	}
	
	/// <summary>
	/// Clears both flags, each setter changing its counter at most once; the last stabilized block
	/// can therefore trigger the board's switch to IDLE.
	/// </summary>
	public void Stabilize() {
		this.IsMoving = false;
		this.IsHot = false;
	}
	
	/// <summary>
	/// Also catches the -1 coordinates of detached blocks, which is why methods guarded by it
	/// quietly skip blocks already removed from the grid.
	/// </summary>
	public static bool HasOutRange(int x, int y) {
		return (x < 0 || y < 0 || x >= AccessOption.CELL_X || y >= AccessOption.CELL_Y);
	}
	
	public static BlockControl Get(int x, int y) {
		if (BlockControl.HasOutRange(x, y)) return null;
		if (BlockControl.blocks[x, y] == null) return null;
		return BlockControl.blocks[x, y];
	}

	/// <summary>
	/// Rebuilds the block for detail code _blockNum at (x, y). It resets shared fields first,
	/// registers the block in the grid, then picks the one branch matching the code to set type,
	/// blocker, item, color, life and flags, fetching any pooled child the kind needs.
	/// DestroyBlocker and ChangeBlockToFrozenStar call it again on a live block to switch kinds in
	/// place. _life overrides the default countdown of move bombs and candy jars when nonzero.
	/// </summary>
	public void Init(int x, int y, byte _blockNum, int _life = 0, bool needSetSprite = true) {
		// An out-of-range position returns before anything is reset, so the block keeps its
		// previous state.
		if (HasOutRange(x, y)) {
			return;
		}
		
		this.gameObject.transform.localScale = Vector3.one;
		
		this.blockItem = BlockRef.BLOCK_ITEM.NONE;
		this.blockBlocker = BlockRef.BLOCK_BLOCKER.NONE;
		isLayered = false;
		this.HasGameEnded = false;
		
		// The byte is cast without a check; a code no branch matches ends in the final else with
		// type NONE.
		this.blockDetail = (BlockRef.DETAIL_TYPE)_blockNum;
		// Color and private color start at NONE so kinds that never call SetColor keep no color.
		this.SetColor((int)BlockRef.BLOCK_COLOR.NONE);
		this.privateColorType = (int)BlockRef.BLOCK_COLOR.NONE;
		this.coin = 0;
		this.isFixed = false;
		this.isDamagedByNeighbor = false;
		this._x = x;
		this._y = y;
		// Claims the cell by overwriting it; any earlier occupant of the cell is not detached
		// here.
		BlockControl.blocks[this._x, this._y] = this;
		
		Vector3 pos = BlockControl.GetPos(x, y);
		
		this.transform.localPosition = pos;
		// Same value Reset uses, so a freshly reset block and an initialised one share one rest
		// scale.
		this.basicScale = Vector3.one * (AccessOption.CELL_SCALE / BoardControl.BLOCK_SCALE_ADJUST);
		this.transform.localScale = this.basicScale;
		this.blockImage.transform.localScale = Vector3.one;
		this.blockImage.transform.localPosition = Vector3.zero;
		this.blockImage.gameObject.SetActive(true);
		

		// Stops leftover hint, color-change or idle tweens on the image so they cannot overwrite
		// the reset scale and position.
		HOTween.Kill(this.blockImage.transform);

		this.life = 0;
		this.distanceFromTouchedPosition = 0;
		this.ExpectedItem = BlockRef.BLOCK_ITEM.NONE;
		
		// Codes 1 to 6 are plain blocks whose code is also the color value; code 3, for example,
		// gives color 3.
		if (1 <= (int)this.blockDetail && (int)this.blockDetail <= 6) {
			this.blockType = BlockRef.BLOCK_TYPE.BLOCK;
			this.SetColor((int)this.blockDetail);
		} else if (11 <= (int)this.blockDetail && (int)this.blockDetail <= 19) {
			this.blockType = BlockRef.BLOCK_TYPE.SINKER;
			this.sinkerOriginYpos = this.Y;
			this.Invoke("OnSinkerIdleAnimation", UnityEngine.Random.Range(0f, 3f));
		} else if (21 <= (int)this.blockDetail && (int)this.blockDetail <= 23) {
			this.blockType = BlockRef.BLOCK_TYPE.ITEM;
			this.blockItem = (BlockRef.BLOCK_ITEM)((int)this.blockDetail - 20);
			
			BoardControl.Instance.onBoardItemList.Add(this);
		} else if (24 <= (int)this.blockDetail && (int)this.blockDetail <= 29) {
			this.blockType = BlockRef.BLOCK_TYPE.ITEM;
			this.blockItem = BlockRef.BLOCK_ITEM.LOLLIPOP;
			this.blockImage.gameObject.SetActive(false);
			
			// GetItem returns a wrapper whose first child is the real root; the wrapper's scale is
			// reset because it is parented under the scaled block.
			this.lollipopRoot = SweetopiaPool.GetItem("LollipopRoot", this.transform).transform.GetChild(0).gameObject;
			this.lollipopRoot.transform.parent.localScale = Vector3.one;
			
			this.lollipopImage = this.lollipopRoot.transform.GetChild(0).GetComponent<tk2dSprite>();
			this.lollipopSpinImage = this.lollipopImage.transform.GetChild(0).GetComponent<tk2dSprite>();
			
			this.lollipopImage.color = Color.white;
			this.lollipopSpinImage.color = Color.white;
			
			this.lollipopRoot.transform.parent.gameObject.SetActive(true);
			this.SetColor((int)this.blockDetail - 23);
			
			BoardControl.Instance.onBoardItemList.Add(this);
		} else if (BlockRef.DETAIL_TYPE.ICECREAM1 <= this.blockDetail && this.blockDetail <= BlockRef.DETAIL_TYPE.ICECREAM3) {
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.ICECREAM;
			
			if (this.blockDetail == BlockRef.DETAIL_TYPE.ICECREAM1) {
				this.life = 1;
			} else if (this.blockDetail == BlockRef.DETAIL_TYPE.ICECREAM2) {
				this.life = 2;
			} else {
				this.life = 3;
			}
			
			this.isDamagedByNeighbor = true;
		} else if (BlockRef.DETAIL_TYPE.CHOCOLATE1 <= this.blockDetail && this.blockDetail <= BlockRef.DETAIL_TYPE.CHOCOLATE5) {
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.CHOCOLATE;
			this.life = (int)this.blockDetail - (int)BlockRef.DETAIL_TYPE.CHOCOLATE1 + 1;
			this.isFixed = true;
			this.isDamagedByNeighbor = true;
		} else if (BlockRef.DETAIL_TYPE.MOVEBOMB_R <= this.blockDetail && this.blockDetail <= BlockRef.DETAIL_TYPE.MOVEBOMB_GR) {
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.MOVEBOMB;
			
			if (_life == 0) { 
				this.life = 15;
			} else {
				this.life = _life;
			}
			
			this.SetColor((int)this.blockDetail - (int)BlockRef.DETAIL_TYPE.MOVEBOMB_R + 1);
			this.limit = ((tk2dTextMesh)(SweetopiaPool.GetItem("Limit", transform).transform.GetChild(0).GetComponent( typeof(tk2dTextMesh) )));
			this.limit.transform.parent.localScale = Vector3.one;
			
			this.limit.transform.parent.gameObject.SetActive(true);

			// ColorType was set just above from the bomb's offset, so the index is at least 0 for
			// codes inside the move bomb range.
			this.limit.color = movebombTextColor[this.ColorType - 1];
			this.limit.scale = new Vector3(0.45f, 0.45f, 1f);
			this.SetLimit();
			this.SetBombStatus(true, false);
			
			BlockControl.movebombs.Add(this);
		} else if ((BlockRef.DETAIL_TYPE.SHININGCUBE_R <= this.blockDetail && this.blockDetail <= BlockRef.DETAIL_TYPE.SHININGCUBE_GR) || this.blockDetail == BlockRef.DETAIL_TYPE.SHININGCUBE_RANDOM) {
			if (this.blockDetail != BlockRef.DETAIL_TYPE.SHININGCUBE_RANDOM)
				this.SetColor((int)this.blockDetail - (int)BlockRef.DETAIL_TYPE.SHININGCUBE_R + 1);
			else
			{
				int colortype = BoardControl.Instance.regenColors[UnityEngine.Random.Range(0, BoardControl.Instance.regenColors.Length)];
				this.SetColor(colortype);
				this.blockDetail = (BlockRef.DETAIL_TYPE)(colortype + 45);
			}

			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.SHININGCUBE;
			this.life = 1;
			BlockControl.shiningcubes.Add(this);
		} else if (BlockRef.DETAIL_TYPE.MULTI_CHOCOLATE_RED <= this.blockDetail && this.blockDetail <= BlockRef.DETAIL_TYPE.MULTI_CHOCOLATE_ORANGE) {
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.CHOCOLATE;
			this.life = 1;
			this.isFixed = true;
			this.isDamagedByNeighbor = true;
			this.SetColor((int)this.blockDetail - (int)BlockRef.DETAIL_TYPE.MULTI_CHOCOLATE_RED + 1);
		} else if (this.blockDetail == BlockRef.DETAIL_TYPE.WHITE_CUPCAKE || this.blockDetail == BlockRef.DETAIL_TYPE.DEFAULT_CUPCAKE) {
			this.blockType = BlockRef.BLOCK_TYPE.COMBINATION;
			this.blockCombination = BlockRef.BLOCK_COMBINATION.CUPCAKE;
			this.life = (int)this.blockDetail - (int)BlockRef.DETAIL_TYPE.DEFAULT_CUPCAKE + 1;
		} else if (this.blockDetail == BlockRef.DETAIL_TYPE.FROZENSTAR) {
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.FROZENSTAR;
			this.life = 1;
			this.isFixed = true;
			BlockControl.frozenstars.Add(this);
			this.isDamagedByNeighbor = true;
		} else if (this.blockDetail == BlockRef.DETAIL_TYPE.GINGERMAN) {
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.GINGERMAN;
			this.life = 1;
		} else if (this.blockDetail == BlockRef.DETAIL_TYPE.CANDYJAR5 || this.blockDetail == BlockRef.DETAIL_TYPE.CANDYJAR6) {
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.CANDYJAR;
			
			if (_life == 0) { 
				this.life = (int)this.blockDetail - (int)BlockRef.DETAIL_TYPE.CANDYJAR5 + 5;
			} else {
				this.life = _life;
			}
			
			this.isFixed = true;
			this.isDamagedByNeighbor = true;
		} else if (BlockRef.DETAIL_TYPE.MULTI_MYSTERYHAT <= this.blockDetail && this.blockDetail <= BlockRef.DETAIL_TYPE.MULTI_MYSTERYHAT_ORANGE) {
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.MYSTERYHAT;
			this.life = 1;
			this.isDamagedByNeighbor = true;
			this.privateColorType = (int)this.blockDetail - (int)BlockRef.DETAIL_TYPE.MULTI_MYSTERYHAT + 1;
			this.mysteryHatLight.SetActive(true);
		} else if (BlockRef.DETAIL_TYPE.CAKE_L_TOP <= this.blockDetail && this.blockDetail <= BlockRef.DETAIL_TYPE.CAKE_R_BOTTOM) {
			this.blockImage.gameObject.SetActive(false);
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.CAKE;
			this.life = 8;
			this.isDamagedByNeighbor = true;
			this.isFixed = true;
			
			if (this.cake == null) {
				this.cake = SweetopiaPool.GetItem("CakeRoot", this.transform).transform.GetChild(0).GetComponent<CakeRoot>();
				this.cake.transform.parent.localScale = Vector3.one;
			} else {
				
			}
			
			this.cake.transform.parent.gameObject.SetActive(true);
		} else if (this.blockDetail == BlockRef.DETAIL_TYPE.GINGERMAN_WHITE) {
			this.blockImage.gameObject.SetActive(true);
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.GINGERMAN_WHITE;
			this.life = 2;
			this.isDamagedByNeighbor = false;
			this.isFixed = false;
		} else if (this.blockDetail == BlockRef.DETAIL_TYPE.FREEZER) {
			this.blockImage.gameObject.SetActive(true);
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.FREEZER;
			this.isDamagedByNeighbor = false;
			this.isFixed = true;
			BlockControl.freezers.Add(this);
		} else if (this.blockDetail == BlockRef.DETAIL_TYPE.WAFFLEMAKER) {
			this.blockImage.gameObject.SetActive(true);
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.WAFFLEMAKER;
			this.isDamagedByNeighbor = true;
			this.isFixed = true;
		} else if (this.blockDetail == BlockRef.DETAIL_TYPE.MILKBOTTLE1) {
			this.life = 1;
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.MILKBOTTLE;
			this.isFixed = false;
			this.isDamagedByNeighbor = true;
		} else if (this.blockDetail == BlockRef.DETAIL_TYPE.MILKBOTTLE2) {
			this.life = 2;
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.MILKBOTTLE;
			this.isFixed = false;
			this.isDamagedByNeighbor = true;
		} else if (this.blockDetail == BlockRef.DETAIL_TYPE.MILKBOTTLE3) {
			this.life = 3;
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.MILKBOTTLE;
			this.isFixed = false;
			this.isDamagedByNeighbor = true;
		} else if (this.blockDetail == BlockRef.DETAIL_TYPE.GINGER_CHOCOLATE) {
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.GINGER_CHOCOLATE;
			this.isFixed = true;
			this.isDamagedByNeighbor = false;
		} else if (BlockRef.DETAIL_TYPE.MULTI_BEADS_ICECREAM_RED <= this.blockDetail && this.blockDetail <= BlockRef.DETAIL_TYPE.MULTI_BEADS_ICECREAM_ORANGE) {
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.BEADS_ICECREAM;
			this.life = 1;
			this.isFixed = false;
			this.isDamagedByNeighbor = true;
			this.SetColor((int)this.blockDetail - (int)BlockRef.DETAIL_TYPE.MULTI_BEADS_ICECREAM_RED + 1);
		} else if (this.blockDetail == BlockRef.DETAIL_TYPE.ICEPOP_MAKER || this.blockDetail == BlockRef.DETAIL_TYPE.BUBBLE_FISH) {
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			if (this.blockDetail == BlockRef.DETAIL_TYPE.ICEPOP_MAKER) {				
				this.blockBlocker = BlockRef.BLOCK_BLOCKER.ICEPOP_MAKER;
			}
			else {
				this.blockBlocker = BlockRef.BLOCK_BLOCKER.BUBBLEFISH;
			}
			this.life = 3;
			this.isFixed = true;
			this.isDamagedByNeighbor = true;
			BlockControl.makers.Add(this);
		} else if (BlockRef.DETAIL_TYPE.CAKE_BLUE_L_TOP <= this.blockDetail && this.blockDetail <= BlockRef.DETAIL_TYPE.CAKE_ORANGE_R_BOTTOM) {
			this.blockImage.gameObject.SetActive(false);
			this.blockType = BlockRef.BLOCK_TYPE.BLOCKER;
			this.blockBlocker = BlockRef.BLOCK_BLOCKER.COLOR_CAKE;
			this.life = 8;
			this.isDamagedByNeighbor = true;
			this.isFixed = true;
			
			if (this.cake == null) {
				this.cake = SweetopiaPool.GetItem("CakeRoot", this.transform).transform.GetChild(0).GetComponent<CakeRoot>();
				this.cake.transform.parent.localScale = Vector3.one;
			} else {
				
			}
			
			this.cake.transform.parent.gameObject.SetActive(true);
			
			if (BlockRef.DETAIL_TYPE.CAKE_BLUE_L_TOP <= this.blockDetail && (int)this.blockDetail <= 91) {
				this.SetColor((int)BlockRef.BLOCK_COLOR.BLUE);
			} else if (BlockRef.DETAIL_TYPE.CAKE_RED_L_TOP <= this.blockDetail && (int)this.blockDetail <= 95) {
				this.SetColor((int)BlockRef.BLOCK_COLOR.RED);
			} else if (BlockRef.DETAIL_TYPE.CAKE_PINK_L_TOP <= this.blockDetail && (int)this.blockDetail <= 99) {
				// The pink band maps to the PURPLE color value.
				this.SetColor((int)BlockRef.BLOCK_COLOR.PURPLE);
			} else if (BlockRef.DETAIL_TYPE.CAKE_YELLOW_L_TOP <= this.blockDetail && (int)this.blockDetail <= 103) {
				this.SetColor((int)BlockRef.BLOCK_COLOR.YELLOW);
			} else if (BlockRef.DETAIL_TYPE.CAKE_GREEN_L_TOP <= this.blockDetail && (int)this.blockDetail <= 107) {
				this.SetColor((int)BlockRef.BLOCK_COLOR.GREEN);
			} else {
				this.SetColor((int)BlockRef.BLOCK_COLOR.ORANGE);
			}
		} else {
			this.blockType = BlockRef.BLOCK_TYPE.NONE;
		}
		
		// Callers pass false when they set the art themselves afterwards, as
		// ChangeBlockToFrozenStar does.
		if (needSetSprite) {
			this.SetSprite();
		}
	}
	
	/// <summary>
	/// Stores the color only; the sprite changes only when SetSprite or SetStateSprite runs next.
	/// </summary>
	public void SetColor(int color) {
		this.colorType = color;
	}
	
	/// <summary>
	/// Sets coordinates and clears the type without touching the grid, so the block stays
	/// unregistered until Init runs.
	/// </summary>
	public void InitBlockBeforeSpawn(int x, int y) {
		this._x = x;
		this._y = y;

		this.blockType = BlockRef.BLOCK_TYPE.NONE;
	}
	
	/// <summary>
	/// Chooses art from the current type, blocker, detail and color. Names are built from lowercase
	/// enum names and the first letter of the color name; a RED block becomes "block_red" with
	/// state "block_state_r". Chocolate and candy jar branches fetch a new pooled child on every
	/// call.
	/// </summary>
	public void SetSprite() {
		string name = string.Empty;
		switch (this.blockType) {
			case BlockRef.BLOCK_TYPE.BLOCK: 
				this.SetStateSprite(false, BlockRef.BLOCK_ITEM.NONE);
				break;
			case BlockRef.BLOCK_TYPE.SINKER: 
				// Sinker art is the detail code's enum name in lowercase.
				name = this.blockDetail.ToString().ToLower();
				
				((tk2dSprite)this.stateSprite.GetComponent(typeof(tk2dSprite))).gameObject.SetActive(false);
				
				this.blockImage.spriteName = name;
				break;
			case BlockRef.BLOCK_TYPE.ITEM: 
				if (this.blockItem == BlockRef.BLOCK_ITEM.LOLLIPOP) {
					// Lollipops set both the still and "_spin" sprites from the shared item name
					// table.
					this.lollipopImage.spriteName = BlockControl.blockItemSprites[(int)this.blockDetail - (int)BlockRef.DETAIL_TYPE.SHOOTINGCORN_ATOB];
					this.lollipopSpinImage.spriteName = BlockControl.blockItemSprites[(int)this.blockDetail - (int)BlockRef.DETAIL_TYPE.SHOOTINGCORN_ATOB] + "_spin";
				} else {
					name = BlockControl.blockItemSprites[(int)this.blockDetail - (int)BlockRef.DETAIL_TYPE.SHOOTINGCORN_ATOB];
					this.blockImage.spriteName = name.ToLower();
					
					((tk2dSprite)this.stateSprite.GetComponent(typeof(tk2dSprite))).gameObject.SetActive(false);
				}
				break;
			case BlockRef.BLOCK_TYPE.BLOCKER: 
				// The lowercase blocker name is the fallback sprite for blockers without a case
				// below.
				name = this.blockBlocker.ToString();
				((tk2dSprite)this.stateSprite.GetComponent(typeof(tk2dSprite))).gameObject.SetActive(false);
				string colorName = string.Empty;
				switch (this.blockBlocker) {
					case BlockRef.BLOCK_BLOCKER.ICECREAM: 
						if (blockDetail == BlockRef.DETAIL_TYPE.ICECREAM1) {
							this.blockImage.spriteName = "icecream1";
						} else if (blockDetail == BlockRef.DETAIL_TYPE.ICECREAM2) {
							this.blockImage.spriteName = "icecream2";
						} else {
							this.blockImage.spriteName = "icecream3";
						}		
						break;
						
					case BlockRef.BLOCK_BLOCKER.MOVEBOMB: 
						// A GREEN move bomb, for example, shows "block_green" with the overlay
						// "bomb_g".
						colorName = ((BlockRef.BLOCK_COLOR)this.ColorType).ToString().ToLower();
						this.blockImage.spriteName = "block_" + colorName; 
						this.stateSprite.spriteName = "bomb_" + colorName[0];
						((tk2dSprite)this.stateSprite.GetComponent(typeof(tk2dSprite))).gameObject.SetActive(true);
						break;
					case BlockRef.BLOCK_BLOCKER.SHININGCUBE: 
						this.SetStateSprite(false, BlockRef.BLOCK_ITEM.NONE); 
						break;
					case BlockRef.BLOCK_BLOCKER.CHOCOLATE: 
						// Chocolate hides the base image and lets ChocolateManager draw pieces.
						// Single-color chocolate keeps colorType NONE, so the letter passed is the
						// first letter of "none".
						this.blockImage.gameObject.SetActive(false);
						
						this.chocolateRoot = SweetopiaPool.GetItem("ChocolateRoot", this.transform).transform.GetChild(0).GetComponent<ChocolateManager>();
						this.chocolateRoot.transform.parent.localScale = Vector3.one;
						
						this.chocolateRoot.transform.parent.gameObject.SetActive(true);
						
						colorName = ((BlockRef.BLOCK_COLOR)this.ColorType).ToString().ToLower();
						this.chocolateRoot.Init(colorName[0], this.blockDetail);
						break;
					case BlockRef.BLOCK_BLOCKER.AURORABOMB: 
						this.blockImage.spriteName = "aurora_00";
						break;
					case BlockRef.BLOCK_BLOCKER.FROZENSTAR: 
						this.blockImage.spriteName = "ice_00";
						break;
					case BlockRef.BLOCK_BLOCKER.GINGERMAN: 
						this.blockImage.spriteName = "block_ginger";
						break;
					case BlockRef.BLOCK_BLOCKER.GINGERMAN_WHITE:
						this.blockImage.spriteName = "block_ginger_white";
						break;
					case BlockRef.BLOCK_BLOCKER.CANDYJAR: 
						this.candyJar = SweetopiaPool.GetItem("CandyJarRoot", this.transform).transform.GetChild(0).GetComponent<CandyJarRoot>();
						this.candyJar.transform.parent.localScale = Vector3.one;
						
						this.candyJar.transform.parent.gameObject.SetActive(true);
						
						this.candyJar.Init(this.life);
						break;
					case BlockRef.BLOCK_BLOCKER.MYSTERYHAT: 
						// Hats read the private color, since their colorType stays NONE.
						colorName = ((BlockRef.BLOCK_COLOR)this.PrivateColorType).ToString().ToLower();
						this.blockImage.spriteName = "block_hat_" + colorName[0]; 
						break;
					case BlockRef.BLOCK_BLOCKER.CAKE: 
						if (this.cake == null) {
							this.cake = SweetopiaPool.GetItem("CakeRoot", this.transform).transform.GetChild(0).GetComponent<CakeRoot>();
							this.cake.transform.parent.localScale = Vector3.one;
						} else {
							
						}
						
						// The plain cake passes a null color letter, while COLOR_CAKE below passes
						// one.
						this.cake.Init((int)this.blockDetail, null);
						break;
					case BlockRef.BLOCK_BLOCKER.FREEZER: 
						this.blockImage.spriteName = "freezer";
						break;
					case BlockRef.BLOCK_BLOCKER.WAFFLEMAKER: 
						this.blockImage.spriteName = "waffleMaker";
						break;
					case BlockRef.BLOCK_BLOCKER.MILKBOTTLE:
						if (this.blockDetail == BlockRef.DETAIL_TYPE.MILKBOTTLE1) {
							this.blockImage.spriteName = "milk_1";
						} else if (this.blockDetail == BlockRef.DETAIL_TYPE.MILKBOTTLE2) {
							this.blockImage.spriteName = "milk_2";
						} else {
							this.blockImage.spriteName = "milk_3";
						}		
						break;
					case BlockRef.BLOCK_BLOCKER.GINGER_CHOCOLATE: 
						this.blockImage.spriteName = "ginger_choco";
						break;
					case BlockRef.BLOCK_BLOCKER.BEADS_ICECREAM:
						colorName = ((BlockRef.BLOCK_COLOR)this.ColorType).ToString().ToLower();
						this.blockImage.spriteName = "beads_icecream_" + colorName[0];
						
						break;
					case BlockRef.BLOCK_BLOCKER.ICEPOP_MAKER:
						this.blockImage.spriteName = "icepopmaker_0";
						break;
					case BlockRef.BLOCK_BLOCKER.BUBBLEFISH:
						this.blockImage.spriteName = "bubblefish_0";
						break;
					case BlockRef.BLOCK_BLOCKER.COLOR_CAKE:
						if (this.cake == null) {
							this.cake = SweetopiaPool.GetItem("CakeRoot", this.transform).transform.GetChild(0).GetComponent<CakeRoot>();
							this.cake.transform.parent.localScale = Vector3.one;
						} else {
							
						}
						
						string stateSpriteName = ((BlockRef.BLOCK_COLOR)this.ColorType).ToString().ToLower();
						this.cake.Init((int)this.blockDetail, stateSpriteName[0].ToString());
						break;
					default: 
						this.blockImage.spriteName = name.ToLower(); 
						break; 
				}
				break;
			// A cupcake with one life left shows "cupcake_02", otherwise "cupcake_01";
			// "cupcake_03" is set only by CoCombineCupCake.
			case BlockRef.BLOCK_TYPE.COMBINATION: 
				if (this.blockCombination == BlockRef.BLOCK_COMBINATION.CUPCAKE) {
					if (this.life == 1) {
						name = "cupcake_02";
					} else {
						name = "cupcake_01";
					}

					((tk2dSprite)this.stateSprite.GetComponent(typeof(tk2dSprite))).gameObject.SetActive(false);
					this.blockImage.spriteName = name;
				}
				break;
			// Type NONE falls here and gets the sprite "none".
			default: 
				name = this.BlockType.ToString();
				((tk2dSprite)this.stateSprite.GetComponent(typeof(tk2dSprite))).gameObject.SetActive(false);
				this.blockImage.spriteName = name.ToLower(); 
				break;
		}
	}

	/// <summary>
	/// Collapses each color family to a group code above 10000 so callers can treat all colors of a
	/// kind as one; 3 gives 10001 and 25 gives 10002. Codes outside every family come back
	/// unchanged. Group codes do not fit the byte Init takes, so they must be converted back before
	/// building a block.
	/// </summary>
	public static int ConvertBlockTypeForMultiColor(int _type) {
		if (1 <= _type && _type <= 5) {
			return 10001;
		} else if (21 <= _type && _type <= 22) {
			return 10006;
		} else if (24 <= _type && _type <= 29) {
			return 10002;
		} else if ((int)BlockRef.DETAIL_TYPE.MOVEBOMB_R <= _type && _type <= (int)BlockRef.DETAIL_TYPE.MOVEBOMB_GR) {
			return 10003;
		} else if (((int)BlockRef.DETAIL_TYPE.SHININGCUBE_R <= _type && _type <= (int)BlockRef.DETAIL_TYPE.SHININGCUBE_GR) || _type == (int)BlockRef.DETAIL_TYPE.SHININGCUBE_RANDOM) {
			return 10004;
		} else if ((int)BlockRef.DETAIL_TYPE.MULTI_CHOCOLATE_RED <= _type && _type <= (int)BlockRef.DETAIL_TYPE.MULTI_CHOCOLATE_ORANGE) {
			return 10005;
		} else if ((int)BlockRef.DETAIL_TYPE.MULTI_MYSTERYHAT <= _type && _type <= (int)BlockRef.DETAIL_TYPE.MULTI_MYSTERYHAT_ORANGE) {
			return 10007;
		} else if ((int)BlockRef.DETAIL_TYPE.CAKE_L_TOP <= _type && _type <= (int)BlockRef.DETAIL_TYPE.CAKE_R_BOTTOM) {
			return 10008;
		} else if ((int)BlockRef.DETAIL_TYPE.MULTI_BEADS_ICECREAM_RED <= _type && _type <= (int)BlockRef.DETAIL_TYPE.MULTI_BEADS_ICECREAM_ORANGE) {
			return 10009;
		} else if ((int)BlockRef.DETAIL_TYPE.CAKE_BLUE_L_TOP <= _type && _type <= (int)BlockRef.DETAIL_TYPE.CAKE_ORANGE_R_BOTTOM) {
			return 10010;
		}
		
		return _type;
	}
	
	/// <summary>
	/// Turns a group code back into a detail code. Random.Range with ints excludes the upper bound,
	/// so 10001 gives 1 to 5. With isReturnBaseBlockNum it returns the code just below the family,
	/// so base plus a color index gives a member: 10002 gives 23, and 23 + 1 = 24.
	/// </summary>
	public static int ConvertMultiColorTypeToBlockNum(int _type, bool isReturnBaseBlockNum = false) {
		switch (_type) {
			case 10001:
				return isReturnBaseBlockNum ? 0 : UnityEngine.Random.Range(1, 6);
			case 10006:
				return isReturnBaseBlockNum ? 20 : UnityEngine.Random.Range(21, 23);
			case 10002:
				return isReturnBaseBlockNum ? 23 : UnityEngine.Random.Range(24, 30);
			case 10003:
				return isReturnBaseBlockNum ? 39 : UnityEngine.Random.Range(40, 46);
			case 10004:
				return isReturnBaseBlockNum ? 45 : UnityEngine.Random.Range(46, 52);
			case 10005:
				return isReturnBaseBlockNum ? 51 : UnityEngine.Random.Range(52, 58);
			case 10007:
				return isReturnBaseBlockNum ? 64 : UnityEngine.Random.Range(65, 71);
			case 10008:
				return isReturnBaseBlockNum ? 70 : UnityEngine.Random.Range(71, 75);
			case 10009:
				return isReturnBaseBlockNum ? 79 : UnityEngine.Random.Range(80, 86);
			case 10010:
				return isReturnBaseBlockNum ? 87 : UnityEngine.Random.Range(88, 112);
			default:
				return _type;
		}
	}
	
	/// <summary>
	/// Lists every member of a group in a new array, or null for a code that is not a group.
	/// </summary>
	public static int[] ConvertMultiColorTypeToBlockNumArray(int _type) {
		int[] blockNums = null;
		switch (_type) {
			case 10001:
				blockNums = new int[] { 1, 2, 3, 4, 5 };
				return blockNums;
			case 10006:
				blockNums = new int[] { 21, 22 };
				return blockNums;
			case 10002:
				blockNums = new int[] { 24, 25, 26, 27, 28, 29 };
				return blockNums;
			case 10003:
				blockNums = new int[] { 40, 41, 42, 43, 44, 45 };
				return blockNums;
			case 10004:
				blockNums = new int[] { 46, 47, 48, 49, 50, 51 };
				return blockNums;
			case 10005:
				blockNums = new int[] { 52, 53, 54, 55, 56, 57 };
				return blockNums;
			case 10007:
				blockNums = new int[] { 65, 66, 67, 68, 69, 70 };
				return blockNums;
			case 10008:
				blockNums = new int[] { 71, 72, 73, 74 };
				return blockNums;
			case 10009:
				blockNums = new int[] { 80, 81, 82, 83, 84, 85 };
				return blockNums;
			case 10010:
				blockNums = new int[] { 88, 89, 90, 91, 92, 93, 94, 95, 96, 97, 98, 99, 100, 101, 102, 103, 104, 105, 106, 107, 108, 109, 110, 111 };
				return blockNums;
			default:
				return null;
		}
	}

	/// <summary>
	/// Icon names for a whole family. Groups without a case, and plain codes, leave both entries
	/// null, since new string arrays start with null entries.
	/// </summary>
	public static string[] GetSpriteNameOfMultiColorBlocks(int blockNum) {
		int generalBlockType = BlockControl.ConvertBlockTypeForMultiColor(blockNum);
		string[] textureNames = new string[2];

		switch (generalBlockType) {
			case 10005:
				textureNames[0] = "chocolates";
				textureNames[1] = string.Empty;
				break;
			case 10007:
				textureNames[0] = "block_hat_m";
				textureNames[1] = string.Empty;
				break;
			case 10006:
				textureNames[0] = "shootingcorn_icon";
				textureNames[1] = string.Empty;
				break;
			case 10008:
				textureNames[0] = "cake_piece";
				textureNames[1] = string.Empty;
				break;
			case 10009:
				textureNames[0] = "beads_icecream";
				textureNames[1] = string.Empty;
				break;
			case 10010:
				textureNames[0] = "cake_piece_color";
				textureNames[1] = string.Empty;
				break;
			case 10002:
				textureNames[0] = "lollipop";
				textureNames[1] = string.Empty;
				break;
		}

		return textureNames;
	}

	/// <summary>
	/// Returns a main and an overlay sprite name for a detail code, used as goal icons for
	/// collection effects. For several kinds these are fixed icon names, not the current stage: any
	/// ice cream gives "icecream1", any milk bottle "milk_1", and numbered chocolate "chocolate_w".
	/// </summary>
	public static string[] GetBlockSpriteName(int blockNum) {
		BlockRef.BLOCK_TYPE blockType = BlockControl.GetBlockType(blockNum);
		string[] textureNames = new string[2];
		textureNames[0] = string.Empty;
		textureNames[1] = string.Empty;

		string colorName = string.Empty;
		switch (blockType) {
			case BlockRef.BLOCK_TYPE.BLOCK:
				// Plain block codes double as color values, as in Init's SetColor call.
				colorName = ((BlockRef.BLOCK_COLOR)blockNum).ToString().ToLower();
				textureNames[0] = "block_" + colorName;
				textureNames[1] = "block_state_" + colorName[0];
				break;
			case BlockRef.BLOCK_TYPE.SINKER:
				textureNames[0] = ((BlockRef.DETAIL_TYPE)blockNum).ToString().ToLower() + "_target";
				textureNames[1] = string.Empty;
				break;
			case BlockRef.BLOCK_TYPE.ITEM:
				if (24 <= blockNum && blockNum <= 29)
					textureNames[0] = "lollipop";
				else
					textureNames[0] = blockItemSprites[blockNum - (int)BlockRef.DETAIL_TYPE.SHOOTINGCORN_ATOB];
				textureNames[1] = string.Empty;
				break;
			case BlockRef.BLOCK_TYPE.BLOCKER:
				BlockRef.BLOCK_BLOCKER blockBlocker = BlockControl.GetBlockBlocker(blockNum);
				// Ice cream is tested by range before any blocker check, so it never reaches the
				// generic blocker fallback.
				if ((int)BlockRef.DETAIL_TYPE.ICECREAM1 <= blockNum && blockNum <= (int)BlockRef.DETAIL_TYPE.ICECREAM3) {
					textureNames[0] = "icecream1";
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.MOVEBOMB) {
					// Both entries carry the bomb name; the color letter comes from the code's
					// offset plus one.
					colorName = ((BlockRef.BLOCK_COLOR)(blockNum - (int)BlockRef.DETAIL_TYPE.MOVEBOMB_R + 1)).ToString().ToLower();
					textureNames[0] = "movebomb_" + colorName[0];
					textureNames[1] = "movebomb_" + colorName[0];
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.SHININGCUBE) {
					colorName = ((BlockRef.BLOCK_COLOR)(blockNum - (int)BlockRef.DETAIL_TYPE.SHININGCUBE_R + 1)).ToString().ToLower();
					textureNames[0] = "block_" + colorName;
					textureNames[1] = "shining_" + colorName[0];
				} else if ((int)BlockRef.DETAIL_TYPE.CHOCOLATE1 <= blockNum && blockNum <= (int)BlockRef.DETAIL_TYPE.CHOCOLATE5) {
					textureNames[0] = "chocolate_w";
					textureNames[1] = string.Empty;
				} else if ((int)BlockRef.DETAIL_TYPE.MULTI_CHOCOLATE_RED <= blockNum && blockNum <= (int)BlockRef.DETAIL_TYPE.MULTI_CHOCOLATE_ORANGE) {
					colorName = ((BlockRef.BLOCK_COLOR)(blockNum - (int)BlockRef.DETAIL_TYPE.MULTI_CHOCOLATE_RED + 1)).ToString().ToLower();
					textureNames[0] = "chocolate_" + colorName[0];
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.AURORABOMB) {
					textureNames[0] = "aurora_00";
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.FROZENSTAR) {
					textureNames[0] = "ice_00";
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.GINGERMAN) {
					textureNames[0] = "block_ginger";
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.GINGERMAN_WHITE) {
					textureNames[0] = "block_ginger_white";
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.CANDYJAR) {
					textureNames[0] = blockNum == (int)BlockRef.DETAIL_TYPE.CANDYJAR6 ? "block_candyjar_icon" : "block_candyjar_icon5";
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.MYSTERYHAT) {
					colorName = ((BlockRef.BLOCK_COLOR)(blockNum - (int)BlockRef.DETAIL_TYPE.MULTI_MYSTERYHAT + 1)).ToString().ToLower();
					textureNames[0] = "block_hat_" + colorName[0];
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.CAKE) {
					textureNames[0] = "cake_piece";
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.WAFFLEMAKER) {
					textureNames[0] = "waffle";
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.GINGER_CHOCOLATE) {
					textureNames[0] = "ginger_choco";
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.BEADS_ICECREAM) {
					colorName = ((BlockRef.BLOCK_COLOR)(blockNum - (int)BlockRef.DETAIL_TYPE.MULTI_BEADS_ICECREAM_RED + 1)).ToString().ToLower();
					textureNames[0] = "beads_icecream_" + colorName[0];
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.ICEPOP_MAKER) {
					textureNames[0] = "icepopmaker_0";
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.BUBBLEFISH) {
					textureNames[0] = "bubblefish_0";
					textureNames[1] = string.Empty;
				} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.COLOR_CAKE) {
					// Same four-code color bands as the COLOR_CAKE branch of Init.
					if ((int)BlockRef.DETAIL_TYPE.CAKE_BLUE_L_TOP <= blockNum && blockNum <= 91) {
						textureNames[0] = "cake_piece_b";
					} else if ((int)BlockRef.DETAIL_TYPE.CAKE_RED_L_TOP <= blockNum && blockNum <= 95){
						textureNames[0] = "cake_piece_r";
					} else if ((int)BlockRef.DETAIL_TYPE.CAKE_PINK_L_TOP <= blockNum && blockNum <= 99){
						textureNames[0] = "cake_piece_p";
					} else if ((int)BlockRef.DETAIL_TYPE.CAKE_YELLOW_L_TOP <= blockNum && blockNum <= 103){
						textureNames[0] = "cake_piece_y";
					} else if ((int)BlockRef.DETAIL_TYPE.CAKE_GREEN_L_TOP <= blockNum && blockNum <= 107){
						textureNames[0] = "cake_piece_g";
					} else {
						textureNames[0] = "cake_piece_o";
					}
					textureNames[1] = string.Empty;
				} else if (blockNum == (int)BlockRef.DETAIL_TYPE.MILKBOTTLE1 ||
							blockNum == (int)BlockRef.DETAIL_TYPE.MILKBOTTLE2 ||
							blockNum == (int)BlockRef.DETAIL_TYPE.MILKBOTTLE3) {
					textureNames[0] = "milk_1";
					textureNames[1] = string.Empty;
				} else {
					textureNames[0] = blockBlocker.ToString().ToLower();
					textureNames[1] = string.Empty;
				}
				break;
			case BlockRef.BLOCK_TYPE.COMBINATION:
				BlockRef.BLOCK_COMBINATION blockCombination = BlockControl.GetBlockCombination(blockNum);
				if (blockCombination == BlockRef.BLOCK_COMBINATION.CUPCAKE) {
					textureNames[0] = "cupcake_03";
					textureNames[1] = string.Empty;
				}
				break;
		}

		return textureNames;
	}
	
	/// <summary>
	/// Plays a refusal wiggle. IsMoving is set so the board cannot go idle mid-shake; a second call
	/// re-sets a flag already true, which the setter ignores, so only one count is held. The steps
	/// run 0.05 + 0.05 + 0.15 + 0.05 + 0.1 = 0.4 seconds: shrink to 95%, tilt to -10, swing to 7.5,
	/// straighten, restore the scale.
	/// </summary>
	public void ShakeForUnmatchable() {
		if (this.ShakeSequence != null) {
			HOTween.Kill(this.ShakeSequence);
		}
		
		this.transform.localRotation = Quaternion.Euler(0, 0, 0);
		
		IsMoving = true;
		this.ShakeSequence = new Holoville.HOTween.Sequence(new SequenceParms().
				OnComplete(delegate { 
					IsMoving = false;
					this.transform.localScale = this.basicScale;
					this.transform.localRotation = Quaternion.Euler(0, 0, 0);
				}));
		// Starting from the rest scale keeps a shake started mid-shake from compounding the 95%
		// shrink.
		this.transform.localScale = this.basicScale;
		
		TweenParms scaleParms = new TweenParms().
				Prop("localScale", this.basicScale * 0.95f).
				Ease(EaseType.Linear);
		
		this.ShakeSequence.Append(HOTween.To(this.transform, 0.05f, scaleParms));
		
		TweenParms rotParms = new TweenParms().
				Prop("localRotation", Quaternion.Euler(0, 0, -10)).
				Ease(EaseType.Linear);
		
		this.ShakeSequence.Append(HOTween.To(this.transform, 0.05f, rotParms));
		
		rotParms = new TweenParms().
				Prop("localRotation", Quaternion.Euler(0, 0, 7.5f)).
				Ease(EaseType.Linear);
		
		this.ShakeSequence.Append(HOTween.To(this.transform, 0.15f, rotParms));
		
		rotParms = new TweenParms().
				Prop("localRotation", Quaternion.Euler(0, 0, 0)).
				Ease(EaseType.Linear);
		
		this.ShakeSequence.Append(HOTween.To(this.transform, 0.05f, rotParms));
		
		scaleParms = new TweenParms().
				Prop("localScale", this.basicScale).
				Ease(EaseType.Linear);
		
		this.ShakeSequence.Append(HOTween.To(this.transform, 0.1f, scaleParms));
		
		this.ShakeSequence.Play();
	}
	
	/// <summary>
	/// Darkens the block for one second with a pooled overlay; move bombs are left as they are.
	/// InActiveDarkOverlay is invoked by name, so renaming it breaks the timer.
	/// </summary>
	public void SetGraySprite() {
		if (BlockBlocker == BlockRef.BLOCK_BLOCKER.MOVEBOMB) {	return;	}
		this.darkOverlay = SweetopiaPool.GetItem("Overlay", this.transform);
		this.darkOverlay.transform.localScale = Vector3.one; 
		this.darkOverlay.SetActive(true);
		this.Invoke("InActiveDarkOverlay", 1f);
	}
	
	private void InActiveDarkOverlay() {
		this.darkOverlay.SetActive(false);
	}
	
	/// <summary>
	/// Rebuilds the state overlay from the color's first letter, as in "block_state_r".
	/// </summary>
	public void SetDefaultStateSprite() {
		string color = ((BlockRef.BLOCK_COLOR)this.ColorType).ToString().ToLower();
		this.stateSprite.spriteName = "block_state_" + color[0];
	}
	
	/// <summary>
	/// Records the previewed item, then, for plain blocks, picks a state overlay prefix, with
	/// "block_state" for no item or once the game has ended. Shining cubes use "shining". The
	/// prefix gets the color letter, and the base image is rebuilt, so a RED block previewing a row
	/// item shows "block_state_row_r". Other kinds leave the name empty and nothing visual changes.
	/// </summary>
	public void SetStateSprite(bool isItem, BlockRef.BLOCK_ITEM _blockItem) {
		string name = string.Empty;
		this.ExpectedItem = _blockItem;
		if (this.blockType == BlockRef.BLOCK_TYPE.BLOCK)
		{
			if (isItem && !this.HasGameEnded)
			{
				if (_blockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_COL)
				{
					name = "block_state_col";
				}
				else if (_blockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW)
				{
					name = "block_state_row";
				}
				else if (_blockItem == BlockRef.BLOCK_ITEM.LOLLIPOP)
				{
					name = "block_state_lolli";
				}
				else if (_blockItem == BlockRef.BLOCK_ITEM.POPCORN)
				{
					name = "block_state_pop";
				}
				else
				{
					Debugger.Assert(false, "BlockControl.SetStateSprite: Invalid combination of blocktype and blockitem.");
					name = "block_state";
				}
			}
			else
			{
				name = "block_state";
			}
		}
		else if (this.blockType == BlockRef.BLOCK_TYPE.BLOCKER	&& this.blockBlocker == BlockRef.BLOCK_BLOCKER.SHININGCUBE)
		{
			name = "shining";
		}

		if (name != string.Empty)
		{
			((tk2dSprite)this.stateSprite.GetComponent(typeof(tk2dSprite))).gameObject.SetActive(true);
			
			string colorCode = ((BlockRef.BLOCK_COLOR)this.ColorType).ToString().ToLower();
			name = name + "_" + colorCode[0];
			this.stateSprite.spriteName = name;

			this.blockImage.spriteName = "block_" + colorCode;
		}
	}
	
	/// <summary>
	/// Shows the current life on the countdown text; Commit applies the text change to the mesh.
	/// </summary>
	public void SetLimit() {
		this.limit.text = this.life.ToString();
		this.limit.Commit();
	}
	
	/// <summary>
	/// Convert.ToInt32 gives 0 for null, which maps to NONE, and throws FormatException on text
	/// that is not a number.
	/// </summary>
	public static BlockRef.BLOCK_BLOCKER GetBlockBlocker(string _strBlockNum) {
		int convertedBlockNum = System.Convert.ToInt32(_strBlockNum);
		
		return BlockControl.GetBlockBlocker(convertedBlockNum);
	}
	
	/// <summary>
	/// The ranges are tested in order and the first match wins; a code matching none gives NONE.
	/// </summary>
	public static BlockRef.BLOCK_BLOCKER GetBlockBlocker(int _blockNum) {
		BlockRef.BLOCK_BLOCKER blocker = BlockRef.BLOCK_BLOCKER.NONE;
		if ((int)BlockRef.DETAIL_TYPE.ICECREAM1 <= _blockNum && _blockNum <= (int)BlockRef.DETAIL_TYPE.ICECREAM3) {
			blocker = BlockRef.BLOCK_BLOCKER.ICECREAM;
		} else if ((int)BlockRef.DETAIL_TYPE.CHOCOLATE1 <= _blockNum && _blockNum <= (int)BlockRef.DETAIL_TYPE.CHOCOLATE5) {
			blocker = BlockRef.BLOCK_BLOCKER.CHOCOLATE;
		} else if ((int)BlockRef.DETAIL_TYPE.MOVEBOMB_R <= _blockNum && _blockNum <= (int)BlockRef.DETAIL_TYPE.MOVEBOMB_GR) {
			blocker = BlockRef.BLOCK_BLOCKER.MOVEBOMB;
		} else if ((int)BlockRef.DETAIL_TYPE.SHININGCUBE_R <= _blockNum && _blockNum <= (int)BlockRef.DETAIL_TYPE.SHININGCUBE_GR
			|| _blockNum == (int)BlockRef.DETAIL_TYPE.SHININGCUBE_RANDOM) {
			blocker = BlockRef.BLOCK_BLOCKER.SHININGCUBE;
		} else if ((int)BlockRef.DETAIL_TYPE.MULTI_CHOCOLATE_RED <= _blockNum && _blockNum <= (int)BlockRef.DETAIL_TYPE.MULTI_CHOCOLATE_ORANGE) {
			blocker = BlockRef.BLOCK_BLOCKER.CHOCOLATE;
		} else if (_blockNum == (int)BlockRef.DETAIL_TYPE.AURORABOMB) {
			blocker = BlockRef.BLOCK_BLOCKER.AURORABOMB;
		} else if (_blockNum == (int)BlockRef.DETAIL_TYPE.FROZENSTAR) {
			blocker = BlockRef.BLOCK_BLOCKER.FROZENSTAR;
		} else if (_blockNum == (int)BlockRef.DETAIL_TYPE.GINGERMAN) {
			blocker = BlockRef.BLOCK_BLOCKER.GINGERMAN;
		} else if ((int)BlockRef.DETAIL_TYPE.CANDYJAR5 <= _blockNum && _blockNum <= (int)BlockRef.DETAIL_TYPE.CANDYJAR6) {
			blocker = BlockRef.BLOCK_BLOCKER.CANDYJAR;
		} else if ((int)BlockRef.DETAIL_TYPE.MULTI_MYSTERYHAT <= _blockNum && _blockNum <= (int)BlockRef.DETAIL_TYPE.MULTI_MYSTERYHAT_ORANGE) {
			blocker = BlockRef.BLOCK_BLOCKER.MYSTERYHAT;
		} else if ((int)BlockRef.DETAIL_TYPE.CAKE_L_TOP <= _blockNum && _blockNum <= (int)BlockRef.DETAIL_TYPE.CAKE_R_BOTTOM) {
			blocker = BlockRef.BLOCK_BLOCKER.CAKE;
		} else if (_blockNum == (int)BlockRef.DETAIL_TYPE.GINGERMAN_WHITE) {
			blocker = BlockRef.BLOCK_BLOCKER.GINGERMAN_WHITE;
		} else if (_blockNum == (int)BlockRef.DETAIL_TYPE.FREEZER) {
			blocker = BlockRef.BLOCK_BLOCKER.FREEZER;
		} else if (_blockNum == (int)BlockRef.DETAIL_TYPE.WAFFLEMAKER) {
			blocker = BlockRef.BLOCK_BLOCKER.WAFFLEMAKER;
		} else if (_blockNum == (int)BlockRef.DETAIL_TYPE.GINGER_CHOCOLATE) {
			blocker = BlockRef.BLOCK_BLOCKER.GINGER_CHOCOLATE;
		} else if ((int)BlockRef.DETAIL_TYPE.MULTI_BEADS_ICECREAM_RED <= _blockNum 
				&& _blockNum <= (int)BlockRef.DETAIL_TYPE.MULTI_BEADS_ICECREAM_ORANGE) {
			blocker = BlockRef.BLOCK_BLOCKER.BEADS_ICECREAM;
		} else if (_blockNum == (int)BlockRef.DETAIL_TYPE.ICEPOP_MAKER) {
			blocker = BlockRef.BLOCK_BLOCKER.ICEPOP_MAKER;
		} else if (_blockNum == (int)BlockRef.DETAIL_TYPE.BUBBLE_FISH) {
			blocker = BlockRef.BLOCK_BLOCKER.BUBBLEFISH;
		} else if ((int)BlockRef.DETAIL_TYPE.CAKE_BLUE_L_TOP <= _blockNum 
				&& _blockNum <= (int)BlockRef.DETAIL_TYPE.CAKE_ORANGE_R_BOTTOM) {
			blocker = BlockRef.BLOCK_BLOCKER.COLOR_CAKE;
		} else {
			blocker = BlockRef.BLOCK_BLOCKER.NONE;
		}
		return blocker;
	}
	
	/// <summary>
	/// Classifies by fixed numeric bands: 1 to 6 are plain blocks, 7 and the bands 31 to 57 and 60
	/// to 114 are blockers, 11 to 19 sinkers, 21 to 29 items, and the cupcake range is a
	/// combination. Every other code gives NONE.
	/// </summary>
	public static BlockRef.BLOCK_TYPE GetBlockType(int _blockDetailType) {
		BlockRef.BLOCK_TYPE type = BlockRef.BLOCK_TYPE.NONE;
		
		if (1 <= _blockDetailType && _blockDetailType <= 6) {
			type = BlockRef.BLOCK_TYPE.BLOCK;
		} else if (_blockDetailType == 7) {
			type = BlockRef.BLOCK_TYPE.BLOCKER; 
		} else if (11 <= _blockDetailType && _blockDetailType <= 19) {
			type = BlockRef.BLOCK_TYPE.SINKER;
		} else if (21 <= _blockDetailType && _blockDetailType <= 29) {
			type = BlockRef.BLOCK_TYPE.ITEM;
		} else if (31 <= _blockDetailType && _blockDetailType <= 57) {
			type = BlockRef.BLOCK_TYPE.BLOCKER;
		} else if ((int)BlockRef.DETAIL_TYPE.DEFAULT_CUPCAKE <= _blockDetailType && _blockDetailType <= (int)BlockRef.DETAIL_TYPE.WHITE_CUPCAKE) {
			type = BlockRef.BLOCK_TYPE.COMBINATION;
		} else if (60 <= _blockDetailType && _blockDetailType <= 114) {
			type = BlockRef.BLOCK_TYPE.BLOCKER;
		}
		
		return type;
	}
	
	public static BlockRef.BLOCK_COMBINATION GetBlockCombination(int _blockNum) {
		BlockRef.BLOCK_COMBINATION combination = BlockRef.BLOCK_COMBINATION.NONE;
		
		if (_blockNum == (int)BlockRef.DETAIL_TYPE.WHITE_CUPCAKE ||
			_blockNum == (int)BlockRef.DETAIL_TYPE.DEFAULT_CUPCAKE) {
			combination = BlockRef.BLOCK_COMBINATION.CUPCAKE;
		}
		
		return combination;
	}
		
	/// <summary>
	/// Maps a cell to local board space. With CELL_SCALE s, cell (2, 3) gives x = 2.25 * (s +
	/// 0.05), y = 3.06 * s and z = -0.3: each row adds a 2% gap and sits 0.1 further along negative
	/// z than the row below.
	/// </summary>
	public static Vector3 GetPos(float x, float y) {
		float newX = (x + 0.25f) * (AccessOption.CELL_SCALE + 0.05f);
		float newY = (y + 0.02f * y) * AccessOption.CELL_SCALE;
		float newZ = -0.1f * y;
		
		return new Vector3(newX, newY, newZ);
	}
	
	/// <summary>
	/// Same column mapping, but raised by 0.1 of a cell with a much smaller depth step, for the top
	/// pieces of a cake.
	/// </summary>
	public static Vector3 GetPosForUpperCake(float x, float y) {
		float newX = (x + 0.25f) * (AccessOption.CELL_SCALE + 0.05f);
		float newY = (y + 0.02f * y + 0.1f) * AccessOption.CELL_SCALE;
		float newZ = -0.001f * y;
		
		return new Vector3(newX, newY, newZ);
	}
	
	/// <summary>
	/// Moves this block's grid registration; moving to the same cell returns before the old cell is
	/// cleared, so the block never removes itself.
	/// </summary>
	private void Set(int nx, int ny) {
		Debugger.Assert(!HasOutRange(nx, ny), "Block position out of range : " + nx + "," + ny);
		
		if (nx == this._x && ny == this._y) { return; }
		BlockControl.blocks[_x, _y] = null;
		
		this._x = nx;
		this._y = ny;
		BlockControl.blocks[_x, _y] = this;
	}
	
	/// <summary>
	/// Drops a sinker to the collecting row of its column and removes it. The fall spans
	/// sinkerOriginYpos minus that row at 0.06 seconds per row; from row 5 to row 1 it takes 4 *
	/// 0.06 = 0.24 seconds. Column and target row are read before the coordinates become -1.
	/// </summary>
	public void DestroySinker(GameObject target = null) {
		if (HasOutRange(this.X, this.Y)) {
			return;
		}
		
		int amountOfFallingSinker = this.sinkerOriginYpos - BoardControl.Instance.bottomRowNumForSinker[this.X];
		int fromX = this.X;
		int toY = BoardControl.Instance.bottomRowNumForSinker[this.X];
		
		Debugger.Assert(BlockControl.blocks[this.X, this.Y] == this);
		BlockControl.blocks[this.X, this.Y] = null;
		this._x = -1;
		this._y = -1;
		// Disabling the collider stops touches on a block that is already leaving the board.
		this.GetComponent<Collider>().enabled = false;
		
		Sequence fall = new Holoville.HOTween.Sequence(new SequenceParms().
			OnComplete(delegate {
				this.blockImage.gameObject.SetActive(false);
				BlockCrash cloud = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
				cloud.Init(this.transform.localPosition);
				cloud.PlayCloud(LogicalCrashBlock);
				this.Invoke("PlaySinkerSound", 0.2f);
				if (target != null) {
					GainedMission gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
					gainedParticle.Init(this.transform.localPosition, false);
					gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail));
				}
			}));
			
		TweenParms fallPosParms = new TweenParms().
			Prop("localPosition", BlockControl.GetPos(fromX, toY)).
			Ease(EaseType.EaseOutSine);
			
		fall.Insert(0, HOTween.To(this.transform, 0.06f * amountOfFallingSinker, fallPosParms));

		fall.Play();
	}
	
	/// <summary>
	/// Kept in DoubleItemEffect so LogicalCrashBlock can give the child back to SweetopiaPool.
	/// </summary>
	public void CreateDoubleItemEffect() {
		this.DoubleItemEffect = SweetopiaPool.GetItem("DoubleItemEffect", this.transform).transform.GetChild(0).gameObject;
		this.DoubleItemEffect.transform.parent.localScale = Vector3.one;
		
		this.DoubleItemEffect.transform.parent.gameObject.SetActive(true);
	}
	
	private void PlaySinkerSound() {
		// Random.Range with ints excludes 4, so the sound is one of sinker_1 to sinker_3.
		string sinkerSoundName = "sinker_" + UnityEngine.Random.Range(1, 4);
		BMSoundHelper.Play(sinkerSoundName, false);
	}
	
	/// <summary>
	/// Breaks the block with a shooting-star effect: a cross, row or column laser for marshmallow
	/// items, otherwise a star burst in the block's color. minAniTime is 0.8 seconds with
	/// isMinAniTime, else 0.1. LogicalCrashBlock runs when the effect ends.
	/// </summary>
	public void AnimationShootingStar(bool isBig, bool isCross, bool isMinAniTime, GameObject target = null) {
		if (HasOutRange(this.X, this.Y) || BlockType == BlockRef.BLOCK_TYPE.SINKER) {
			return;
		}
		
		Debugger.Assert(BlockControl.blocks[this.X, this.Y] == this);
		this.IsMoving = true;
		
		float minAniTime = isMinAniTime ? 0.8f : 0.1f;
		this.blockImage.gameObject.SetActive(false);
		BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
		crash.Init(this.transform.localPosition);
 
		if (isCross) {
			// Point() is read here, before the coordinates are set to -1 at the end of the method,
			// so the effect gets the real cell.
			crash.PlayBlockRocketWithLaser(isBig, BlockCrash.SHOOTINGSTAR_TYPE.CROSS, minAniTime, this.Point(), LogicalCrashBlock, blockItem);
		} else if (blockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_ROW) {
			crash.PlayBlockRocketWithLaser(isBig, BlockCrash.SHOOTINGSTAR_TYPE.ROW, minAniTime, this.Point(), LogicalCrashBlock, blockItem);
		} else if (blockItem == BlockRef.BLOCK_ITEM.MARSHMALLOW_COL) {
			crash.PlayBlockRocketWithLaser(isBig, BlockCrash.SHOOTINGSTAR_TYPE.COL, minAniTime, this.Point(), LogicalCrashBlock, blockItem);
		} else {
			crash.PlayStarEffectAndBlockPieceCrash((colorType - 1), LogicalCrashBlock);
		}
		
		if (target != null) {
			GainedMission gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
			gainedParticle.Init(this.transform.localPosition, false);
			gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail));
		}
		
		BlockControl.blocks[this.X, this.Y] = null;
		this._x = -1;
		this._y = -1;
		this.GetComponent<Collider>().enabled = false;
	}
	
	/// <summary>
	/// Detaches the block at once, then plays popcorn art for POPCORN and a colored star burst for
	/// any other item; the effect finishes through LogicalCrashBlock.
	/// </summary>
	public void PlayEffectDestroyByItem(BlockRef.BLOCK_ITEM itemType, GameObject target = null) {
		if (HasOutRange(this.X, this.Y) || BlockType == BlockRef.BLOCK_TYPE.SINKER) {
			return;
		}
		
		Debugger.Assert(BlockControl.blocks[this.X, this.Y] == this);
		
		BlockControl.blocks[this.X, this.Y] = null;
		this._x = -1;
		this._y = -1;
		this.GetComponent<Collider>().enabled = false;
		
		this.blockImage.gameObject.SetActive(false);
		BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
		crash.Init(this.transform.localPosition);
		
		if (itemType == BlockRef.BLOCK_ITEM.POPCORN) {
			crash.PlayPopcorn(LogicalCrashBlock);
		} else {
			crash.PlayStarEffectAndBlockPieceCrash((colorType - 1), LogicalCrashBlock);
		}
		
		if (target != null) {
			GainedMission gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
			gainedParticle.Init(this.transform.localPosition, false);
			gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail));
		}
	}
	
	/// <summary>
	/// Stops the bomb's animation and drops it from movebombs if listed, and zeroes life either
	/// way.
	/// </summary>
	public void RemoveMoveBomb(bool isPlaySound) {
		if (BlockControl.movebombs.Contains(this)) {
			this.StopAnimationBomb();
			BlockControl.movebombs.Remove(this);
		}
		
		this.life = 0;
	}
	
	public void RemoveAurora(bool isPlaySound) {
		if (BlockControl.aurorabombs.Contains(this)) {
			this.StopAnimationBomb();
			BlockControl.aurorabombs.Remove(this);
		}
		
		this.life = 0;
	}
	
	public void RemoveShiningCube() {
		if (shiningcubes.Contains(this)) {
			BlockControl.shiningcubes.Remove(this);
		}
	}
	
	/// <summary>
	/// The ice-breaking sound plays only if the star was still listed, so a second call is silent.
	/// </summary>
	public void RemoveFrozenStar(bool isPlaySound) {
		if (frozenstars.Contains(this)) {
			BlockControl.frozenstars.Remove(this);
			if (isPlaySound) {
				BMSoundHelper.Play("ice_breaking");
			}
		}
		
		this.life = 0;
	}
	
	/// <summary>
	/// Life never drops below 0. Going from 6 to 5 starts the danger animation; going from 7 to 6
	/// only ticks.
	/// </summary>
	public void ReduceLife(bool isAurora) {
		this.life = Mathf.Max(this.life - 1, 0);
		this.SetBombStatus(false, isAurora);
		this.SetLimit();
	}
	
	/// <summary>
	/// On init the warning effect is cleared; after that, a life of 5 or less plays the danger
	/// animation and anything higher plays the tick sound.
	/// </summary>
	private void SetBombStatus(bool isInit, bool isAurora) {
		if (isInit) { 
			this.StopWarningEffect();
		} else {
			if (this.life <= 5) {
				this.PlayBombDangerAnimation(isAurora);
			} else {
				BMSoundHelper.Play("bomb_ticking");
			}
		}
	}
	
	/// <summary>
	/// Plays the explosion as a coroutine and calls callback once the blast effect has started.
	/// </summary>
	public void AnimationExplosion(System.Action callback) {
		this.StartCoroutine(this.CoAnimationExplosion(callback));
	}
	
	/// <summary>
	/// Pulls the bomb 2 units along negative z and grows it to 1.3 (an absolute scale) over 0.5
	/// seconds, then wobbles six loops of 0.2 seconds before the blast, about 1.7 seconds in all.
	/// </summary>
	private IEnumerator CoAnimationExplosion(System.Action callback) {
		if (this.bombIdleSeq != null) { 
			HOTween.Kill(this.bombIdleSeq);
		}
		
		Vector3 pos = this.transform.localPosition;
		pos.z -= 2;
		this.transform.localPosition = pos;
		
		TweenParms parms = new TweenParms().
			Prop("localScale", Vector3.one * 1.3f).
			Ease(EaseType.EaseInOutBack);
		
		HOTween.To(this.transform, 0.5f, parms);
		
		yield return new WaitForSeconds(0.5f);

		this.transform.localRotation = Quaternion.Euler(0, 0, -10);

		// The blast, the rotation reset and the callback happen only in this sequence's
		// OnComplete, so killing bombIdleSeq early skips the callback.
		this.bombIdleSeq = new Holoville.HOTween.Sequence(new SequenceParms().
			Loops(6).
			OnComplete(delegate {
				BMSoundHelper.Play("bomb_explode");
				BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
				crash.Init(this.transform.localPosition);
				crash.PlayBombExplosion();
				
				this.transform.localRotation = Quaternion.Euler(0, 0, 0);
				
				if (callback != null) {
					callback();
				}
			}));
			
		this.bombIdleSeq.Insert(0, this.gameObject.Rotate(20, 0.1f));
		this.bombIdleSeq.Insert(0.1f, this.gameObject.Rotate(-20, 0.1f));
		
		this.bombIdleSeq.Play();
	}
	
	/// <summary>
	/// Turns an aurora bomb into a plain block of the given color over about 1.5 seconds, after
	/// stopping its bomb animations.
	/// </summary>
	public void AnimationAurora(int color) {
		Debugger.Assert(blocks[X, Y] == this);
		
		this.StopAnimationAurora();
		
		this.StartCoroutine(this.CoAnimationAurora(color));
	}
	
	private IEnumerator CoAnimationAurora(int color) {
		// Needs the countdown text child, so this suits only blocks that went through the move
		// bomb setup.
		this.limit.transform.parent.gameObject.SetActive(false);
		
		this.blockImage.gameObject.SetActive(false);
		BlockCrash blockCrash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
		blockCrash.Init(this.transform.localPosition);

		yield return new WaitForSeconds(0.3f);

		// As a plain block it is no longer hit by neighbour matches.
		this.isDamagedByNeighbor = false;
		
		// Snaps back to the cell, undoing offsets left by bomb animations.
		Vector3 pos = GetPos(this.X, this.Y);
		this.transform.localPosition = pos;

		this.blockType = BlockRef.BLOCK_TYPE.BLOCK;
		this.blockBlocker = BlockRef.BLOCK_BLOCKER.NONE;
		
		// Same object as this, by the assert in AnimationAurora; plain block codes double as
		// colors.
		blocks[this.X, this.Y].blockDetail = (BlockRef.DETAIL_TYPE)color;
		this.SetColor(color);

		blockCrash.PlayBlockChange();
		
		yield return new WaitForSeconds(0.2f);

		this.blockImage.gameObject.SetActive(true);
		
		this.SetSprite();
		
		yield return new WaitForSeconds(1f);

		// Removed from the aurora list only after the new look has shown for a second.
		this.RemoveAurora(false);
	}
	
	/// <summary>
	/// Freezes a block into a frozen star once every dropping block has landed.
	/// </summary>
	public void ChangeBlockToFrozenStar() {
		Debugger.Assert(blocks[X, Y] == this);
		this.StartCoroutine(this.CoChangeBlockToFrozenStar());
	}
	
	private IEnumerator CoChangeBlockToFrozenStar() {
		BoardControl.Instance.isAnimateItem = true;
		
		// Polls every 0.1 seconds until movingBlockList is empty, so the cell is not rebuilt while
		// blocks still fall.
		while (BoardControl.Instance.movingBlockList.Count != 0) {
			yield return new WaitForSeconds(0.1f);
		}
		
		// Init registers the star in frozenstars but skips the sprite, so the old art stays while
		// the freeze effect plays; the ice art is set 0.65 seconds later.
		this.Init(this.X, this.Y, (byte)BlockRef.DETAIL_TYPE.FROZENSTAR, 0, false);
		BlockCrash blockCrash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
		blockCrash.Init(this.transform.localPosition);
		
		blockCrash.PlayFrozen();
		
		BMSoundHelper.Play("icy");
		
		yield return new WaitForSeconds(0.65f);
		this.blockImage.spriteName = "ice_00";
		((tk2dSprite)this.stateSprite.GetComponent(typeof(tk2dSprite))).gameObject.SetActive(false);
		BoardControl.Instance.isAnimateItem = false;
		
		BoardControl.Instance.SetBlockState(false);
	}

	/// <summary>
	/// Kills bomb sequences and restores rotation, rest scale and the grid position of the current
	/// X and Y.
	/// </summary>
	public void StopAnimationBomb() {
		if (this.bombIdleSeq != null) {
			HOTween.Kill(this.bombIdleSeq);
			this.bombIdleSeq = null;
		}
		
		if (this.bombDangerSeq != null) {
			HOTween.Kill(this.bombDangerSeq);
			this.bombDangerSeq = null;
		}
		
		this.transform.localRotation = Quaternion.Euler(0, 0, 0);
		this.transform.localScale = this.basicScale;
		this.transform.localPosition = GetPos(this.X, this.Y);
	}
	
	/// <summary>
	/// Unlike StopAnimationBomb, only the rotation is restored; scale and position stay.
	/// </summary>
	public void StopAnimationAurora() {
		if (this.bombIdleSeq != null) {
			HOTween.Kill(this.bombIdleSeq);
			this.bombIdleSeq = null;
		}
		
		if (this.bombDangerSeq != null) {
			HOTween.Kill(this.bombDangerSeq);
			this.bombDangerSeq = null;
		}

		this.transform.localRotation = Quaternion.Euler(0, 0, 0);
	}
	
	/// <summary>
	/// Adds addLife to every listed bomb and refreshes its text; a bomb at 3 given 5 reaches 8 and
	/// ticks, while one still at 5 or less replays the danger animation.
	/// </summary>
	public static void AddLifeMoveBomb(int addLife) {
		for (int i = 0, length = movebombs.Count; i < length; i++) {
			movebombs[i].life += addLife;
			movebombs[i].SetLimit(); 
			movebombs[i].SetBombStatus(false, false);
		}
		
		for (int i = 0, length = aurorabombs.Count; i < length; i++) {
			aurorabombs[i].life += addLife;
			aurorabombs[i].SetLimit(); 
			aurorabombs[i].SetBombStatus(false, true);
		}
	}

	/// <summary>
	/// Gives every listed bomb five more turns and resets its animation first; a bomb at 0 comes
	/// back at 5 and still plays the danger animation.
	/// </summary>
	public static void ReviveMoveBomb() {
		int rebirthLife = 5;

		for (int i = 0, length = movebombs.Count; i < length; i++) {
			movebombs[i].life += rebirthLife;
			movebombs[i].SetLimit(); 
			movebombs[i].StopAnimationBomb();
			movebombs[i].SetBombStatus(false, false);
		}
		
		for (int i = 0, length = aurorabombs.Count; i < length; i++) {
			aurorabombs[i].life += rebirthLife;
			aurorabombs[i].SetLimit(); 
			aurorabombs[i].StopAnimationBomb();
			aurorabombs[i].SetBombStatus(false, true);
		}
	}
	
	public static void StopAnimationAllBomb() {
		for (int i = 0, length = movebombs.Count; i < length; i++) {
			movebombs[i].StopAnimationBomb();
		}
		
		for (int i = 0, length = aurorabombs.Count; i < length; i++) {
			aurorabombs[i].StopAnimationAurora();
		}
	}
	
	/// <summary>
	/// Restarts the warning for every listed bomb with 5 or fewer turns left.
	/// </summary>
	public static void PlayBombDanger() {
		for (int i = 0; i < movebombs.Count; i++) {
			if (movebombs[i].Life <= 5) {
				movebombs[i].PlayBombDangerAnimation(false);
			}
		}
		
		for (int i = 0; i < aurorabombs.Count; i++) {
			if (aurorabombs[i].Life <= 5) {
				aurorabombs[i].PlayBombDangerAnimation(true);
			}
		}
	}
	
	/// <summary>
	/// Loops the countdown text forever as a yoyo: it shrinks to 0.4 over 0.15 seconds, grows to
	/// 0.55 by 0.35 seconds while turning red, then pauses 0.1 seconds. StopWarningEffect restores
	/// scale 0.45 and the bomb color.
	/// </summary>
	public void PlayBombDangerAnimation(bool isAurora) {
		if (this.warningSeq != null) {
			this.StopWarningEffect();
		}
		
		this.warningSeq = new Holoville.HOTween.Sequence(new SequenceParms().Loops(-1, LoopType.Yoyo));
		
		var parms = new TweenParms().
			Prop("scale", new Vector3(0.4f, 0.4f, 1f)).
			Ease(EaseType.EaseOutBack);
		
		this.warningSeq.Insert(0f, HOTween.To (this.limit, 0.15f, parms));
		
		parms = new TweenParms().
			Prop("scale", new Vector3(0.55f, 0.55f, 1f)).
			Ease(EaseType.EaseOutBack);
		
		warningSeq.Insert(0.15f, HOTween.To (this.limit, 0.2f, parms));
		
		parms = new TweenParms().
			Prop("color", new Color(1f, 0.32f, 0.32f));
		
		warningSeq.Insert(0f, HOTween.To (this.limit, 0.35f, parms));
		
		this.warningSeq.AppendInterval(0.1f);
		
		this.warningSeq.Play();
	}
	
	private void StopWarningEffect() {
		if (this.warningSeq != null) {
			this.warningSeq.Kill();
			this.warningSeq = null;
		}
		
		this.limit.scale = new Vector3(0.45f, 0.45f, 1f);
		this.limit.color = movebombTextColor[this.ColorType - 1];
	}
	
	/// <summary>
	/// Recolors a shining cube in place: the code becomes SHININGCUBE_R + ColorIdx - 1, so ColorIdx
	/// 3 gives the third cube code. Both sprites fade to alpha 0.4 over 0.4 seconds, switch art,
	/// then fade back over 0.5 seconds while the shine plays.
	/// </summary>
	public void ChangeShiningCubeColor(int ColorIdx)
	{
		if (HasOutRange(this.X, this.Y))
		{
			return;
		}

		Debugger.Assert(BlockControl.blocks[this.X, this.Y] == this);
		if (!this.blockBlocker.Equals(BlockRef.BLOCK_BLOCKER.SHININGCUBE))
		{
			return;
		}
		
		int newDetailType = ColorIdx + (int)BlockRef.DETAIL_TYPE.SHININGCUBE_R - 1;
		BlockControl.blocks[this.X, this.Y].blockDetail = (BlockRef.DETAIL_TYPE)newDetailType;
		this.SetColor(ColorIdx);

		// Kills color fades left from an earlier recolor so two fades cannot fight over alpha.
		Holoville.HOTween.HOTween.Kill(this.blockImage);
		Holoville.HOTween.HOTween.Kill(this.stateSprite);
		Holoville.HOTween.Sequence seq =
			new Holoville.HOTween.Sequence(new SequenceParms());

		this.shine.gameObject.SetActive(true);
		this.shine.Reset();

		Color srcColor = this.blockImage.color;
		// One parameter set with its OnComplete drives both fade-out tweens, so SetSprite runs as
		// each of them ends.
		TweenParms parm = new TweenParms()
			.Prop("color", new Color(srcColor.r, srcColor.g, srcColor.b, 0.4f))
			.OnComplete(() =>
		    {
			    this.SetSprite();
		    });
		seq.Insert(0, HOTween.To(this.blockImage, 0.4f, parm));
		seq.Insert(0, HOTween.To(this.stateSprite, 0.4f, parm));
		
		parm = new TweenParms()
			.Prop("color", new Color(srcColor.r, srcColor.g, srcColor.b, 1f))
			.OnComplete(() =>
	        {
				this.shine.Release();
				this.shine.gameObject.SetActive(false);
			});
		seq.Insert(0.4f, HOTween.To(this.blockImage, 0.5f, parm)).
		    Insert(0.4f, HOTween.To(this.stateSprite, 0.5f, parm));
		seq.Play();
	}
	
	/// <summary>
	/// Sinkers and candy jars cannot be broken by the hammer.
	/// </summary>
	public bool IsAbleCrushHammer() {
		if (this.BlockType == BlockRef.BLOCK_TYPE.SINKER)
			return false;
		
		if (this.blockBlocker == BlockRef.BLOCK_BLOCKER.CANDYJAR)
			return false;
		return true;
	}

	/// <summary>
	/// Reacts to a match next to this block. A candy jar that rejects the color, or a hat whose
	/// private color differs, only stabilizes; a hat with private color 3 next to a color 3 match
	/// goes on to DestroyBlocker. Makers lower their countdown instead of breaking, and skip even
	/// that when making is off and life is already 0. Everything else goes to DestroyBlocker.
	/// </summary>
	public void CheckMeAndMyNeighborColor(GameObject target, int neighborColorType) {
		if (blockBlocker == BlockRef.BLOCK_BLOCKER.CANDYJAR) {
			if (!candyJar.CollectColor(neighborColorType)) {
				Stabilize();
				return;
			}
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.MYSTERYHAT) {
			if (PrivateColorType != neighborColorType) {
				Stabilize();
				return;
			}
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.ICEPOP_MAKER || blockBlocker == BlockRef.BLOCK_BLOCKER.BUBBLEFISH) {
			if (!BoardControl.Instance.letsMakeIceCream && life == 0) {
				Stabilize();
				return;
			}
			
			life--;
			Stabilize();
			return;
		}
		
		DestroyBlocker(target);
	}
	
	/// <summary>
	/// Reacts to an item hit. Candy jars and freezers ignore it; cake pieces ignore it while the
	/// cake manager's maxCountAtOnce is negative; makers count down as with neighbour matches. All
	/// others go to DestroyBlocker.
	/// </summary>
	public void CheckMyBlockerTypeAndItemType(GameObject target, BlockRef.BLOCK_ITEM itemType) {
		if (blockBlocker == BlockRef.BLOCK_BLOCKER.CANDYJAR || blockBlocker == BlockRef.BLOCK_BLOCKER.FREEZER) {
			Stabilize();
			return;
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.CAKE || blockBlocker == BlockRef.BLOCK_BLOCKER.COLOR_CAKE) {
			if (cake.myManager.maxCountAtOnce < 0) {
				Stabilize();
				return;
			}
			
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.ICEPOP_MAKER || blockBlocker == BlockRef.BLOCK_BLOCKER.BUBBLEFISH) {
			if (!BoardControl.Instance.letsMakeIceCream && life == 0) {
				Stabilize();
				return;
			}
			
			life--;
			Stabilize();
			return;
		}
		
		DestroyBlocker(target);
	}
	
	/// <summary>
	/// Applies one hit to a blocker and dispatches on its kind; every path ends by clearing the
	/// moving and hot flags.
	/// </summary>
	public void DestroyBlocker(GameObject target) {
		if (HasOutRange(this.X, this.Y)) {
			return;
		}

		Debugger.Assert(BlockControl.blocks[this.X, this.Y] == this);
		
		// Life drops for every kind here, including kinds that ignore it; move bomb and aurora
		// removal then set it to 0.
		--life;
		// A zero-life ice cream either flies to the goal or spins off the board. Otherwise its
		// code steps down one stage and Init rebuilds it, which also sets life from the new code,
		// so ICECREAM3 hit once becomes ICECREAM2 with 2.
		if (blockBlocker == BlockRef.BLOCK_BLOCKER.ICECREAM) {
			if (this.life == 0) {
				if (target != null) {
					this.DestroyBlockerWithTargetCollecting(target.transform.position, target.transform.localScale.y, true, "goal_get");
				} else {
					this.DestroyAfterUpDownEffect(false);
				}
			} else {
				if (blockDetail == BlockRef.DETAIL_TYPE.ICECREAM3) {
					blockDetail = BlockRef.DETAIL_TYPE.ICECREAM2;
				} else if (blockDetail == BlockRef.DETAIL_TYPE.ICECREAM2) {
					blockDetail = BlockRef.DETAIL_TYPE.ICECREAM1;
				} else if (blockDetail == BlockRef.DETAIL_TYPE.MILKBOTTLE3) {
					blockDetail = BlockRef.DETAIL_TYPE.MILKBOTTLE2;
				} else if (blockDetail == BlockRef.DETAIL_TYPE.MILKBOTTLE2) {
					blockDetail = BlockRef.DETAIL_TYPE.MILKBOTTLE1;
				} else {
					// wrong call.
				}
				
				Init(this.X, this.Y, (byte)blockDetail, 0, true);
				
				BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
				crash.Init(this.transform.localPosition);
				crash.PlayCrashGingerMan(0, null);
			}
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.CHOCOLATE) {							
			if (this.life == 0) {
				this.chocolateRoot.transform.parent.gameObject.SetActive(false);
					
				if (target != null) {
					this.DestroyBlockerWithTargetCollecting(target.transform.position, target.transform.localScale.y, true, "goal_get");
				} else {
					this.Crash(BoardControl.ITEM_MODE.NONE, false, target);
				}
			} else {
				this.Crash(BoardControl.ITEM_MODE.NONE, false, target);
			}
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.MOVEBOMB) {
			this.RemoveMoveBomb(true);
			this.Crash(BoardControl.ITEM_MODE.NONE, false, target);
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.SHININGCUBE) {
			this.RemoveShiningCube();
			
			if (target != null) {
				this.DestroyBlockerWithTargetCollecting(target.transform.position, target.transform.localScale.y, true, "goal_get");
			} else {
				this.Crash(BoardControl.ITEM_MODE.NONE, false, target);
			}
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.AURORABOMB) {
			this.RemoveAurora(true);
			this.Crash(BoardControl.ITEM_MODE.NONE, false, target);
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.FROZENSTAR) {
			this.RemoveFrozenStar(true);
			this.transform.localRotation = Quaternion.Euler(0, 0, 0);
			this.Crash(BoardControl.ITEM_MODE.NONE, false, target);
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.GINGERMAN) {
			if (target != null) {
				this.DestroyBlockerWithTargetCollecting(target.transform.position, target.transform.localScale.y, true, "goal_get");
			} else {
				this.Crash(BoardControl.ITEM_MODE.NONE, false, target);
			}
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.GINGERMAN_WHITE) {
			this.Crash(BoardControl.ITEM_MODE.NONE, false, target);
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.CANDYJAR) {
			if (this.life == 0) {
				if (target != null) {
					this.DestroyBlockerWithTargetCollecting(target.transform.position, target.transform.localScale.y, true, "goal_get");
				} else {
					this.Crash(BoardControl.ITEM_MODE.NONE, false, target);
				}
			}
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.MYSTERYHAT) {
			this.AnimationMysteryHat(target, "goal_get");
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.CAKE || blockBlocker == BlockRef.BLOCK_BLOCKER.COLOR_CAKE) {
			Debugger.Assert(this.cake != null, "BlockControl.DestroyBlocker: cake is null.");
			int remainLife = this.cake.breakCakePiece((int)this.blockDetail, this.X, this.Y, BlockControl.blocks, null);
			
			if (remainLife >= 0) {
				this.life = remainLife;
				
				if (target != null) {
					DoOnlyTargetCollecting(target);
				} else {	
					GameObject crashBlockPiece = BMPool.GetItem("Block", this.transform.parent);
					crashBlockPiece.transform.localPosition = this.transform.localPosition;
					BlockControl crashBlock = crashBlockPiece.GetComponent<BlockControl>();
					crashBlock.blockImage.gameObject.SetActive(true);
					string[] textureNames = BlockControl.GetBlockSpriteName((int)this.blockDetail);
					crashBlock.blockImage.spriteName = textureNames[0];
					crashBlock.DestroyAfterUpDownEffect(true);
				}
				
				// When the last piece goes, the board breaks the whole cake by its number.
				if (this.life == 0) {
					BoardControl.Instance.BreakWholeCake(this.cake.myCakeNumber);
				}
			} else {
				this.Stabilize();
				return;
			}
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.WAFFLEMAKER) {
			BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
			crash.Init(this.transform.localPosition);
			crash.PlayCloud(null);
			BMSoundHelper.Play("waffle");
			
			if (target != null) {
				DoOnlyTargetCollecting(target);
			}
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.GINGER_CHOCOLATE) {
			if (target != null) {
				this.DestroyBlockerWithTargetCollecting(target.transform.position, target.transform.localScale.y, true, "goal_get");
			} else {
				this.DestroyAfterUpDownEffect(false);
			}
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.BEADS_ICECREAM) {
			if (target != null) {
				this.DestroyBlockerWithTargetCollecting(target.transform.position, target.transform.localScale.y, true, "goal_get");
			} else {
				this.DestroyAfterUpDownEffect(false);
			}
		} else if (blockBlocker == BlockRef.BLOCK_BLOCKER.MILKBOTTLE) {
			if (this.life == 0) {
				if (target != null) {
					this.DestroyBlockerWithTargetCollecting(target.transform.position, target.transform.localScale.y, true, "goal_get");
				} else {
					this.DestroyAfterUpDownEffect(false);
				}
			} else {
				
				if (blockDetail == BlockRef.DETAIL_TYPE.MILKBOTTLE3) {
					blockDetail = BlockRef.DETAIL_TYPE.MILKBOTTLE2;
				} else if (blockDetail == BlockRef.DETAIL_TYPE.MILKBOTTLE2) {
					blockDetail = BlockRef.DETAIL_TYPE.MILKBOTTLE1;
				} else {
					// wrong call.
				}
				
				Init(this.X, this.Y, (byte)blockDetail, 0, true);
				
				BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
				crash.Init(this.transform.localPosition);
			}
		}
		this.Stabilize();
	}

	/// <summary>
	/// Removes the block by flying its icon to the goal. The flyer starts from the block's
	/// position, the block leaves the grid and stops taking touches at once, and LogicalCrashBlock
	/// runs when the flyer lands.
	/// </summary>
	public void DestroyBlockerWithTargetCollecting(Vector3 targetPos, float size, bool isClearBlockerGame, string collectSound) {
		Debugger.Assert(true, "BlockControl.CoAnimationBlocker: targetPos is null");
		
		GainedMission _gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();

		_gainedParticle.Init(this.transform.localPosition, false);
		
		// Block sprite is off the visualize state.
		this.blockImage.gameObject.SetActive(false);
		
		// Set this out of index.
		BlockControl.blocks[this.X, this.Y] = null;
		this._x = -1;
		this._y = -1;
		
		// Abandon click event right now. Not scaled up-down animation target Object.
		this.GetComponent<Collider>().enabled = false;

		_gainedParticle.PlayBlocker(targetPos, size, isClearBlockerGame, collectSound, BlockControl.GetBlockSpriteName((int)this.blockDetail), LogicalCrashBlock);
	}
	
	/// <summary>
	/// Sends a goal flyer but leaves the block in the grid, for pieces that stay on the board.
	/// </summary>
	public void DoOnlyTargetCollecting(GameObject target) {
		if (target != null) {
			GainedMission _gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();

			_gainedParticle.Init(this.transform.localPosition, true);
			
			_gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail));
		}
	}
	
	/// <summary>
	/// Replaces a broken hat with a random new block in the same cell. A roll of 1 to 1000 picks a
	/// band of the table, and several bands add a random color index. A roll of 700, for example,
	/// falls in 676 to 750 and uses index 23. The bands are 150, 100, 75, 75, 50, 125, 100, 75, 125
	/// and 125 wide, adding up to 1000.
	/// </summary>
	private void AnimationMysteryHat(GameObject target, string collectSound) {
		this.mysteryHatLight.SetActive(false);
		
		int percentage = UnityEngine.Random.Range(1, 1001);
		int randomNum = 0;
		int randomLife = 0;

		if (0 < percentage && percentage < 151) {
			randomNum = BoardControl.Instance.GetRandomColorIndex(-1) - 1;
		} else if (150 < percentage && percentage < 251) {
			randomNum = 6;
		} else if (250 < percentage && percentage < 326) {
			randomNum = UnityEngine.Random.Range(7, 9);
		} else if (325 < percentage && percentage < 401) {
			randomNum = 8 + BoardControl.Instance.GetRandomColorIndex(-1);
		} else if (400 < percentage && percentage < 451) {
			randomNum = 15;
		} else if (450 < percentage && percentage < 576) {
			randomNum = 15 + BoardControl.Instance.GetRandomColorIndex(-1);
		} else if (575 < percentage && percentage < 676) {
			randomNum = 22;
		} else if (675 < percentage && percentage < 751) {
			randomNum = 23;
		} else if (750 < percentage && percentage < 876) {
			randomNum = 24;
		} else if (875 < percentage) {
			randomNum = 24 + BoardControl.Instance.GetRandomColorIndex(-1);
			randomLife = 15;
		}
		
		// The cell is saved before the hat detaches, because the replacement is built there.
		int cellX = this._x;
		int cellY = this._y;
		
		int beforeDetail = (int)this.blockDetail;
		
		BlockControl.blocks[this.X, this.Y] = null;
		this._x = -1;
		this._y = -1;
		
		// Abandon click event right now. Not scaled up-down animation target object.
		this.GetComponent<Collider>().enabled = false;
		
		// Block sprite is off the visualize state.
		this.blockImage.gameObject.SetActive(false);

		// The replacement is stabilized at once, clearing the moving flag OnEnable set when it
		// left the pool.
		GameObject newBlockObject = BMPool.GetItem("Block", this.transform.parent);
		newBlockObject.name = this.gameObject.name;
		BlockControl myNewBlockControl = newBlockObject.GetComponent<BlockControl>(); 
		
		myNewBlockControl.Init(cellX, cellY, (byte)BlockControl.randomBoxForMysteryHat[randomNum], randomLife, true);
		myNewBlockControl.Stabilize();
		
		blocks[cellX, cellY] = myNewBlockControl;
		
		// With a target, the hat object is recycled when the flyer lands, and its image is
		// switched back on for the next use; without one it is recycled at once.
		if (target != null) {
			GainedMission _gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
			_gainedParticle.Init(this.transform.localPosition, false);
			
			_gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, collectSound, BlockControl.GetBlockSpriteName(beforeDetail), delegate() {
				LogicalCrashBlock();
				this.blockImage.gameObject.SetActive(true);
			});
		} else {
			BMPool.Abandon(this.gameObject);
		}
	}
	
	private void AnimationJollyFish(bool isFrozen, Vector3 targetPos) {
		if (isFrozen) {
			BlockCrash jollyFishCrash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
			jollyFishCrash.Init(this.transform.localPosition);
			jollyFishCrash.PlayJollyFish();			
		} else {
			this.blockImage.gameObject.SetActive(false);
			
			// 아이템 폭발 하는 즉시 빈공간으로 바꾼다.
			BlockControl.blocks[this.X, this.Y] = null;
			this._x = -1;
			this._y = -1;
			
			// Abandon click event right now. Not scaled up-down animation target object.
			this.GetComponent<Collider>().enabled = false;
						
			GainedMission _gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
				
			_gainedParticle.Init(this.transform.localPosition, false);
			// 수집되면서 형성되는 효과 이후 타격
			_gainedParticle.PlayJollyFish(targetPos, delegate() {
				LogicalCrashBlock();								
			});
		}
	}
	
	/// <summary>
	/// Flips the block off the board in an arc. It rises 1.5 cells while drifting 0.7 cells right
	/// in columns 0 to 4 and 2 cells left elsewhere, falls 3.3 cells, spins and shrinks to zero,
	/// then deactivates, which runs OnDisable. A block at column 6 ends 2 cells left and 1.8 cells
	/// below where it started.
	/// </summary>
	public void DestroyAfterUpDownEffect(bool isFakeBlock = false) {
		// The column is read before detaching sets it to -1, since it chooses the drift direction.
		int x = this.X;
		if (isFakeBlock != true) {
			BlockControl.blocks[this.X, this.Y] = null;
			this._x = -1;
			this._y = -1;
			this.GetComponent<Collider>().enabled = false;
		} 
		
		Vector3 originPos = this.transform.localPosition;
		// Pulled 1.5 units along negative z, matching the offset other flying effects use.
		originPos.z -= 1.5f;

		Sequence upAndDown = new Holoville.HOTween.Sequence(new SequenceParms());
		
		Vector3 upPos = originPos;
		upPos.y += (AccessOption.CELL_SCALE * 1.5f);
		upPos.x += (x < 5) ? AccessOption.CELL_SCALE * 0.7f : -AccessOption.CELL_SCALE * 2f; 
		Vector3 downPos = upPos;
		downPos.y -= (AccessOption.CELL_SCALE * 3.3f);
			
		TweenParms upPosParms = new TweenParms().
			Prop("localPosition", upPos).
			Ease(EaseType.EaseOutSine);
			
		upAndDown.Insert(0, HOTween.To(this.transform, 0.3f, upPosParms));
		upAndDown.Insert(0, this.gameObject.Rotate(180, 0.6f));
			
		TweenParms downPosParms = new TweenParms().
			Prop("localPosition", downPos).
			Ease(EaseType.EaseInOutQuad).
			OnComplete(delegate {
				this.gameObject.SetActive(false);
			});
			
		upAndDown.Insert(0.3f, HOTween.To(this.transform, 0.35f, downPosParms));
		
		TweenParms scaleParms = new TweenParms().
			Prop("localScale", Vector3.zero);
		
		upAndDown.Insert(0.35f, HOTween.To(this.transform, 0.25f, scaleParms));
		
		upAndDown.AppendInterval(0.2f);
		
		upAndDown.Play();
	}
	
	/// <summary>
	/// Breaks a block by kind. Sinkers return here and only leave through DestroySinker. A white
	/// gingerman stays registered because it turns into a plain gingerman; chocolate is detached
	/// only at zero life; any other kind leaves the grid at once. Then items, blockers, plain
	/// breaks and hammer breaks go to their own handlers.
	/// </summary>
	public void Crash(BoardControl.ITEM_MODE itemMode, bool isLayeredBlock, GameObject target = null) {
		if (this.blockType == BlockRef.BLOCK_TYPE.SINKER) {
			// Records the sinker's current row before the early return below, so a later
			// DestroySinker falls from here.
			this.sinkerOriginYpos = this.Y;
		}
		
		if (HasOutRange(this.X, this.Y) || BlockType == BlockRef.BLOCK_TYPE.SINKER) {
			return;
		}
		
		Debugger.Assert(BlockControl.blocks[this.X, this.Y] == this);
		
		switch (this.blockBlocker) {
			case BlockRef.BLOCK_BLOCKER.GINGERMAN_WHITE:
				break;
				
			case BlockRef.BLOCK_BLOCKER.CHOCOLATE:
				if (this.life == 0) {
					BlockControl.blocks[this.X, this.Y] = null;
					this._x = -1;
					this._y = -1;
					
					this.GetComponent<Collider>().enabled = false;
				}
				
				break;
			
			default:
				BlockControl.blocks[this.X, this.Y] = null;
				this._x = -1;
				this._y = -1;						
				
				this.GetComponent<Collider>().enabled = false;
				break;
		}
		
		if (BlockType == BlockRef.BLOCK_TYPE.ITEM) {
			CrashItem(target);
		} else if (BlockType == BlockRef.BLOCK_TYPE.BLOCKER) {
			CrashBlocker(target);
		} else if (itemMode == BoardControl.ITEM_MODE.NONE) {
			CrashEtcBlock(isLayeredBlock, target);
		} else {
			CrashHammer(target);
		}
	}
	
	private void CrashPenguin(GameObject target) {
		BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
		
		crash.Init(this.transform.localPosition);
		
		this.blockImage.gameObject.SetActive(false);
		
		crash.PlayCrashSinker(LogicalCrashBlock);
		if (target != null) {
			GainedMission gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
			
			gainedParticle.Init(this.transform.localPosition, false);
			
			gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail));
		}
	}
	
	/// <summary>
	/// The crash effect's callback hides the image and recycles the block.
	/// </summary>
	private void CrashItem(GameObject target) {
		BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
		
		crash.Init(this.transform.localPosition);
		
		crash.PlayCrashItem(delegate {
			this.blockImage.gameObject.SetActive(false);
			this.LogicalCrashBlock();
		});
		
		if (target != null) {
			GainedMission gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
			
			gainedParticle.Init(this.transform.localPosition, false);
			
			gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail));
		}
	}
	
	/// <summary>
	/// A white gingerman keeps its image, since it stays on the board as a plain gingerman.
	/// </summary>
	private void CrashBlocker(GameObject target) {
		if (blockBlocker != BlockRef.BLOCK_BLOCKER.GINGERMAN_WHITE) {
			this.blockImage.gameObject.SetActive(false);
		}
		
		switch (this.blockBlocker) {
			case BlockRef.BLOCK_BLOCKER.CHOCOLATE: {
					BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
				
					crash.Init(this.transform.localPosition);
				
					// Chocolate at 0 hides its pieces and is recycled when the effect ends.
					// Otherwise the code drops one stage, keeping CHOCOLATE3 at life 2 as
					// CHOCOLATE2, and the manager removes a piece.
					if (this.life == 0) {											
						this.chocolateRoot.transform.parent.gameObject.SetActive(false);
						
						crash.PlayCrashChocolate(this.life, (BlockRef.BLOCK_COLOR)this.colorType, LogicalCrashBlock);
						
						if (target != null) {
							GainedMission gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
							
							gainedParticle.Init(this.transform.localPosition, false);
							
							gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail), LogicalCrashBlock);
						}
					} else {
						this.blockDetail = (BlockRef.DETAIL_TYPE)((int)this.blockDetail - 1);
						
						this.chocolateRoot.ReduceChocolatePiece(this.life);
						
						crash.PlayCrashChocolate(this.life, (BlockRef.BLOCK_COLOR)this.colorType, null);
					}
					
					break;
				
				}
			case BlockRef.BLOCK_BLOCKER.MOVEBOMB: {
					// The countdown text is hidden before the crash so it does not linger over the
					// effect.
					this.limit.transform.parent.gameObject.SetActive(false);
				
					BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
				
					crash.Init(this.transform.localPosition);
				
					crash.PlayCrashDefault(this.colorType - 1, LogicalCrashBlock);
				
					if (target != null) {
						GainedMission gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
						
						gainedParticle.Init(this.transform.localPosition, false);
						
						gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail));
					}
				
					break;
				}
			case BlockRef.BLOCK_BLOCKER.SHININGCUBE: {
					BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
				
					crash.Init(this.transform.localPosition);
				
					crash.PlayCrashDefault(this.colorType - 1, LogicalCrashBlock);
				
					if (target != null) {
						GainedMission gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
						
						gainedParticle.Init(this.transform.localPosition, false);
						
						gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail));
					}
				
					break;
				}
			case BlockRef.BLOCK_BLOCKER.FROZENSTAR: {
					BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
				
					crash.Init(this.transform.localPosition);
				
					crash.PlayCrashFrozenstar(LogicalCrashBlock);
				
					if (target != null) {
						GainedMission gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
						
						gainedParticle.Init(this.transform.localPosition, false);
						
						gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail));
					}
				
					break;
				}
			case BlockRef.BLOCK_BLOCKER.GINGERMAN: {
					BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
				
					crash.Init(this.transform.localPosition);
					
					crash.PlayCrashGingerMan(this.life, LogicalCrashBlock);
				
					if (target != null) {
						GainedMission gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
						
						gainedParticle.Init(this.transform.localPosition, false);
						
						gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail), LogicalCrashBlock);
					}
				
					break;
				}
			case BlockRef.BLOCK_BLOCKER.GINGERMAN_WHITE: {
					BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
				
					crash.Init(this.transform.localPosition);
					
					crash.PlayCrashGingerMan(this.life, null);
				
					// Blocker and code become GINGERMAN so the next hit removes it; Crash left it
					// in the grid for this.
					this.blockBlocker = BlockRef.BLOCK_BLOCKER.GINGERMAN;
					
					this.blockDetail = BlockRef.DETAIL_TYPE.GINGERMAN;
					
					SetSprite();
				
					break;
				}
			case BlockRef.BLOCK_BLOCKER.CAKE: {
					break;
				}
			case BlockRef.BLOCK_BLOCKER.WAFFLEMAKER: {
					BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
					crash.Init(this.transform.localPosition);
					crash.PlayPopcorn(null);
					
					if (target != null) {
						DoOnlyTargetCollecting(target);
					}
					
					break;
				}
			default: Debugger.Assert(true, "BlockControl.CrashBlocker -- blockBlocker " + blockBlocker.ToString() + " invaild"); break;
		}
	}
	
	/// <summary>
	/// Plays a hammer break in the block's color; the callback hides both sprites, plays the crush
	/// sound and recycles the block.
	/// </summary>
	private void CrashHammer(GameObject target) {
		BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
		
		crash.Init(this.transform.localPosition);

		crash.PlayCrashHammer(this.colorType - 1, delegate {
			this.blockImage.gameObject.SetActive(false);
			
			((tk2dSprite)this.stateSprite.GetComponent(typeof(tk2dSprite))).gameObject.SetActive(false);
			
			BMSoundHelper.Play("block_crush");
			
			LogicalCrashBlock();
		});
		
		if (target != null) {
			GainedMission gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
			gainedParticle.Init(this.transform.localPosition, false);
			gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail), delegate {});
		}
	}
	
	/// <summary>
	/// A layered break plays its own effect and no goal flyer; a plain break plays the color crash
	/// and, with a target, a flyer.
	/// </summary>
	private void CrashEtcBlock(bool isLayeredBlock, GameObject target) {
		this.blockImage.gameObject.SetActive(false);

		BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
	
		crash.Init(this.transform.localPosition);

		if (isLayeredBlock) {
			crash.PlayCrashLayered(LogicalCrashBlock);
		} else {
			crash.PlayCrashDefault(this.colorType - 1, LogicalCrashBlock);

			if (target != null) {
				GainedMission gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
			
				gainedParticle.Init(this.transform.localPosition, false);
			
				gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail));
			}
		}
	}
	
	/// <summary>
	/// Sends a goal flyer without touching the grid or the block's state.
	/// </summary>
	public void PlayGainedMission(GameObject target) {
		if (target != null) {
			GainedMission gainedParticle = BMPool.GetItem("GainedMission", this.transform.parent).GetComponent<GainedMission>();
		
			gainedParticle.Init(this.transform.localPosition, false);
		
			gainedParticle.PlayBlocker(target.transform.position, target.transform.localScale.y, true, "goal_get", BlockControl.GetBlockSpriteName((int)this.blockDetail));
		}
	}
	
	/// <summary>
	/// Nudges a registered block up by 5% of its sprite height and back, about 0.083 seconds each
	/// way; detached blocks are skipped.
	/// </summary>
	public void Bounce() {
		if (HasOutRange(this._x, this._y)) {
			return;
		}
		
		if (BlockControl.blocks[this._x, this._y] == null) {
			return;
		}

		Vector3 originalPos = this.transform.localPosition;
		Vector3 targetPos = originalPos;

		targetPos.y += this.blockImage.GetComponent<Renderer>().bounds.size.y * 0.05f; 

		this.bounceSeq = new Holoville.HOTween.Sequence();

		this.bounceSeq.Append(
				HOTween.To(this.transform, 0.0833f, 
					new TweenParms().Prop("localPosition", targetPos)
						.Ease(EaseType.EaseOutQuad, 10)));
		this.bounceSeq.Append(
				HOTween.To(this.transform, 0.0833f, 
					new TweenParms().Prop("localPosition", originalPos)
						.Ease(EaseType.EaseInQuad, 10)));
		this.bounceSeq.Play();

	}
	
	/// <summary>
	/// Recolors a plain block; any other type is left alone. The code is set to the color, since
	/// plain block codes double as colors, and the art switches when the change effect calls back.
	/// </summary>
	public void ChangeColor(int color, BoardControl.ITEM_MODE itemMode = BoardControl.ITEM_MODE.NONE) {
		Debugger.Assert(BlockControl.blocks[this.X, this.Y] == this);
		
		if (!this.blockType.Equals(BlockRef.BLOCK_TYPE.BLOCK)) {
			return;
		}

		BlockControl.blocks[this.X, this.Y].blockDetail = (BlockRef.DETAIL_TYPE)color;
		this.SetColor(color);
		
		BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
		
		crash.Init(this.transform.localPosition);
		
		crash.PlayChangeBlock(itemMode == BoardControl.ITEM_MODE.PAINT, color - 1, delegate() {
			SetSprite();
		});
	}
	
	/// <summary>
	/// A detached block switches art at once. A placed block shrinks its image to 10% over time,
	/// swaps art at the midpoint and grows back over time, 2 * time in all; an earlier change is
	/// killed first.
	/// </summary>
	public void ChangeColorWithAnimation(float time, int color) {
		this.blockDetail = (BlockRef.DETAIL_TYPE)color;
		if (HasOutRange(this.X, this.Y)) {
			this.SetColor(color);
			this.SetSprite();
		} else {
			Debugger.Assert(BlockControl.blocks[this.X, this.Y] == this);
			
			if (this.changeColorSeq != null) {
				HOTween.Kill(this.changeColorSeq);
			}
			
			this.blockImage.transform.localScale = Vector3.one;
			
			this.changeColorSeq = new Holoville.HOTween.Sequence();
			this.changeColorSeq.Append(HOTween.To(this.blockImage.transform, time, 
					new TweenParms().Prop("localScale", Vector3.one * 0.1f)));
			
			this.changeColorSeq.Append(HOTween.To(this.blockImage.transform, time, 
					new TweenParms().Prop("localScale", Vector3.one)));
			
			this.changeColorSeq.InsertCallback(time, delegate() { this.SetSprite(); });
			this.changeColorSeq.Play();
		}
	}
	
	/// <summary>
	/// Drops the block to (targetX, targetY). The block is marked moving and listed in
	/// movingBlockList, and its grid entry moves at once through Set, so the grid shows the target
	/// before the tween ends. When the tween finishes, the callback runs, a bounce plays, and only
	/// after the bounce does the block clear its flag and leave the list.
	/// </summary>
	public void MoveTo(int targetX, int targetY, System.Action callback = null) {
		this.IsMoving = true;
		BoardControl.Instance.movingBlockList.Add(this);

		// The tween is speed-based, so this value is units per second, not a duration. With
		// startVelocity 8, gravity 20 and a frame of 0.02 seconds it is 8.4, capped at
		// maxVelocity.
		this.velocity = BlockDropLib.BD.startVelocity;
		this.velocity += Time.deltaTime * BlockDropLib.BD.gravity;
		this.velocity = Mathf.Min(BlockDropLib.BD.maxVelocity, this.velocity);
		
		var targetPos = GetPos(targetX, targetY);
		// IntId tags the tween with this object's instance id.
		TweenParms parms = new TweenParms().Prop("localPosition", targetPos)
			.IntId(GetInstanceID())
			.Ease(EaseType.Linear)
			.SpeedBased();

		var originalScale = transform.localScale;

		parms.OnComplete(delegate() {
			// Speed goes back to the start value so the next drop starts slow again.
			velocity = BlockDropLib.BD.startVelocity;

			if (callback != null)
				callback();
			
			var bouncePos = targetPos + (Vector3.up * BlockDropLib.BD.Size * BlockDropLib.BD.bounceRatio);
			var seq = new Sequence(new SequenceParms().
				OnComplete(() => {
					IsMoving = false;
					transform.localPosition = targetPos;
					BoardControl.Instance.movingBlockList.Remove(this);
			}));

			// Two yoyo loops take the block up by Size times bounceRatio and back down.
			var bounceParams = new TweenParms().
			           Prop("localPosition", bouncePos).
			           Ease(EaseType.EaseOutQuad).
			           Loops(2, LoopType.Yoyo);
			seq.Append(HOTween.To(transform, BlockDropLib.BD.bounceDuration, bounceParams));

			// The optional jelly bounce widens and heightens the scale by sloshingRatio, then
			// eases back to the scale read before the drop.
			if (BlockDropLib.BD.useJellyBounce) {
				var sloshing = new Vector3(originalScale.x + BlockDropLib.BD.sloshingRatio, 
				         originalScale.y + BlockDropLib.BD.sloshingRatio, originalScale.z);
				
				bounceParams = new TweenParms().
								Prop("localScale", sloshing).
								Ease(EaseType.EaseOutQuad);
				seq.Insert(0, HOTween.To(transform, BlockDropLib.BD.bounceDuration, bounceParams));
				bounceParams = new TweenParms().
								Prop("localScale", originalScale).
								Ease(EaseType.EaseInQuad);
				seq.Insert(BlockDropLib.BD.bounceDuration, HOTween.To(transform, BlockDropLib.BD.bounceDuration, bounceParams));

			}

			seq.Play();
   		});



        HOTween.To(this.gameObject.transform, this.velocity, parms);
		Debugger.Assert(!HasOutRange(targetX, targetY));
		
		// A sinker's origin becomes the target row, so DestroySinker measures its fall from there.
		if (this.blockType == BlockRef.BLOCK_TYPE.SINKER) {
			this.sinkerOriginYpos = targetY;
		}
		
		this.Set(targetX, targetY);
	}
	
	/// <summary>
	/// Slides a placed block from a given point to its own cell over dur seconds with constant
	/// acceleration; the grid entry must already be set.
	/// </summary>
	public void MoveFrom(Vector3 from, float dur, bool isDrop = false) {
		Debugger.Assert(!HasOutRange(this._x, this._y));
		Debugger.Assert(true, "BlockControl.MoveFrom : from is null");
		
		this.IsMoving = true;
		this.transform.localPosition = from;
		Vector3 targetPos;
		// Top pieces of any cake sit slightly higher, using the upper-cake position.
		if (this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_L_TOP
			|| this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_R_TOP
			|| this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_BLUE_L_TOP
			|| this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_BLUE_R_TOP
			|| this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_RED_L_TOP
			|| this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_RED_R_TOP 
			|| this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_PINK_L_TOP
			|| this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_PINK_R_TOP
			|| this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_YELLOW_L_TOP
			|| this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_YELLOW_R_TOP
			|| this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_GREEN_L_TOP
			|| this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_GREEN_R_TOP
			|| this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_ORANGE_L_TOP
			|| this.BlockDetail == BlockRef.DETAIL_TYPE.CAKE_ORANGE_R_TOP) {
			targetPos = BlockControl.GetPosForUpperCake(this.X, this.Y);
		} else {
			targetPos = BlockControl.GetPos(this.X, this.Y);
		}

		// Jumps running tweens on the transform to their end so they cannot fight the coroutine.
		HOTween.Complete(this.transform);
		// Started by name so OnDisable can stop it by name.
		this.StartCoroutine("CoMoveBlocksByTime", new object[] { from, targetPos, dur });
	}
	
	/// <summary>
	/// Moves a block one step of a teleport-stage fall and returns whether it moved. A block on a
	/// teleport with a nonzero out number jumps to the partner cell if it is empty. Otherwise the
	/// block falls through empty cells below it. Each finished step calls this again, so the chain
	/// ends with the last mover ending teleport mode and starting sinker collecting.
	/// </summary>
	public bool MoveDownForTeleportStage(BlockControl _lastBlock = null) {
		bool hasMoved = false;
		
		TeleportManager tm = BoardControl.Instance.teleportManagerList[this._x, this._y];
		if (tm != null && tm.myOutTeleNumber != 0) {
			tm = BoardControl.Instance.GetPartnerTeleport(true, tm.myOutTeleNumber);
			
			if (blocks[tm.x, tm.y] == null) {
				this.IsMoving = true;
				
				hasMoved = true;
				lastBlock = _lastBlock;
				
				DoMoveDownForTeleportStage(GetPos(tm.x, tm.y), true);
				// The grid is updated right after the tween starts, so other blocks already see
				// the cell as taken.
				blocks[tm.x, tm.y] = this;
				blocks[this._x, this._y] = null;
				this._x = tm.x;
				this._y = tm.y;
			} else if (lastBlock == this) {
				BoardControl.Instance.isTeleporting = false;
				BoardControl.Instance.StartSinkerCollecting(0.2f);
			}
		} else if (this._y != 0) {
			LayeredBlockControl layeredBlock;
			int amountOfFallingBlock = 1;
			
			// Counts empty cells below, stopping before an occupied cell or a CAGE or EMPTY layer,
			// or at row 0. From row 5 with rows 4 and 3 empty and row 2 taken, the count reaches
			// 3, steps back to 2, and the block falls to row 3.
			while (true) {
				if (blocks[this._x, this._y - amountOfFallingBlock] != null) {
					amountOfFallingBlock--;
					break;
				}
				
				layeredBlock = LayeredBlockControl.blocks[this._x, this._y - amountOfFallingBlock];
					
				if (layeredBlock != null) {
					if (layeredBlock.BlockType == BlockRef.LAYERTYPE.CAGE || 
						layeredBlock.BlockType == BlockRef.LAYERTYPE.EMPTY) {
						amountOfFallingBlock--;
						break;
					}
				}
				
				// Reaching row 0 keeps the current count, since that cell was checked as free.
				if (this._y - amountOfFallingBlock == 0) {
					break;
				}
				
				amountOfFallingBlock++;
			}
			
			if (amountOfFallingBlock > 0) {
				this.IsMoving = true;
				
				hasMoved = true;
				lastBlock = _lastBlock;
				
				DoMoveDownForTeleportStage(GetPos(this._x, this._y - amountOfFallingBlock), false);
				blocks[this._x, this._y - amountOfFallingBlock] = this;
				blocks[this._x, this._y] = null;
				this._y -= amountOfFallingBlock;
				
				
			} else if (lastBlock == this) {
				BoardControl.Instance.isTeleporting = false;
				BoardControl.Instance.StartSinkerCollecting(0.2f);
			}
		}
		
		return hasMoved;
	}
	
	/// <summary>
	/// Tweens to the target in 0.12 seconds; a block leaving a teleport starts 0.5 units above its
	/// target. When it lands it clears its moving flag and calls MoveDownForTeleportStage with
	/// itself as the last block.
	/// </summary>
	private void DoMoveDownForTeleportStage(Vector3 targetPos, bool isFromInTeleport = false) {
		float duration = 0.12f;
		Vector3 originalPos = targetPos;
		
		if (isFromInTeleport) {
			originalPos.y += 0.5f;
			
			this.transform.localPosition = originalPos;
		}
		
		TweenParms parms = new TweenParms().
			Prop("localPosition", targetPos).
			    OnComplete(delegate {
					this.transform.localPosition = targetPos;
					this.IsMoving = false;
					this.MoveDownForTeleportStage(this);
				});
		
		HOTween.To(this.transform, duration, parms);
		
		BMSoundHelper.Play("block_down");
	}

	/// <summary>
	/// Speed handed to MoveTo's speed-based tween, reset to startVelocity after every landing.
	/// </summary>
	private float velocity = 0.0f; //speed

	private IEnumerator CoMoveBlocksByVel(object[] param) {
		Debugger.Assert(!(param == null), "BlockControl.CoMoveBlocksByVel : param is null");
		Vector3 from = (Vector3)param[0];
		Vector3 to = (Vector3)param[1];
		Vector3 vel = Vector3.zero;
		Vector3 pos = this.transform.localPosition;

		Vector3 offset = to - from;
		offset.Normalize();

		// Let the block jump up first.
		Vector3 jumpPos = from;
		jumpPos.y += this.blockImage.GetComponent<Renderer>().bounds.size.y * 0.25f;

		while (this.transform.localPosition.y < jumpPos.y)
		{
			vel += Vector3.up * 0.06f;
			pos += vel;

			Vector3 remainVec = pos - jumpPos;

			if (remainVec.y > 0)
				this.transform.localPosition = jumpPos;
			else
				this.transform.localPosition = pos;

			yield return null;
		}

		// Then let it fall down to the destination.
		pos = this.transform.localPosition;
		offset = to - pos;
		offset.Normalize();

		while (to.y < this.transform.localPosition.y)
		{
			vel += offset * 0.06f;
			pos += vel;

			Vector3 remainVec = to - pos;

			if (remainVec.y > 0)
				this.transform.localPosition = to;
			else
				this.transform.localPosition = pos;

			yield return null;
		}
		
		BMSoundHelper.Play("block_down");
		
		this.transform.localPosition = to;
		this.IsMoving = false;
	}

	/// <summary>
	/// Moves from rest with constant acceleration so the distance is covered in dur seconds:
	/// distance = ACC * dur * dur / 2 gives ACC = 2 * distance / (dur * dur). A 3-unit drop in 0.5
	/// seconds uses ACC 24.
	/// </summary>
	private IEnumerator CoMoveBlocksByTime(object[] param)
	{
		Debugger.Assert(!(param == null), "BlockControl.CoMoveBlocksByTime : param is null");
		Vector3 from = (Vector3)param[0];
		Vector3 to = (Vector3)param[1];
		float dur = (float)param[2];

		//등가속도 운동
		Vector3 vel = Vector3.zero;
		Vector3 pos = this.transform.localPosition;
		// Elapsed starts at one frame, counting the frame on which the coroutine was started.
		float elapsed = Time.deltaTime;

		Vector3 offset = to - from;
		float distance = offset.magnitude;
		offset.Normalize();

		// 이동 목표 시간의 1/2지점에서의 위치는 전체 거리의 1/2 지점
		// 이동 목표 시간의 1/2지점에서의 가속도는 2 * 전체 거리 / (시간 ^ 2)
		float ACC = 2.0f * distance / (dur * dur);

		while (elapsed < dur)
		{
			vel += offset * (ACC * Time.deltaTime);
			pos += vel * Time.deltaTime;

			Vector3 remainVec = to - pos;
			// A positive remaining x or y counts as having passed the target, and the block is
			// placed on it.
			if (remainVec.x > 0 || remainVec.y > 0)
				this.transform.localPosition = to;
			else
				this.transform.localPosition = pos;

			yield return null;

			elapsed += Time.deltaTime;
		}

		BMSoundHelper.Play("block_down");

		// The loop ends on time, not on position, so the final snap guarantees the block ends
		// exactly on its cell.
		this.transform.localPosition = to;
		this.IsMoving = false;
	}

	/// <summary>
	/// Runs when the block returns to the pool: it re-enables touches, detaches the coordinates,
	/// kills idle and bomb sequences and gives back every pooled child except BlockImage. It then
	/// restores visibility and colors and drops the block from the static lists. The grid cell is
	/// not cleared here.
	/// </summary>
	public override void Reset() {
		base.Reset();

		this.GetComponent<Collider>().enabled = true;
		
		this._x = -1;
		this._y = -1;
		
		if (this.penguinIdleSeq != null) {
			HOTween.Kill(this.penguinIdleSeq);
			this.penguinIdleSeq = null;
		}
		
		if (this.bombIdleSeq != null) {
			HOTween.Kill(this.bombIdleSeq);
			this.bombIdleSeq = null;
		}
		
		if (this.bombDangerSeq != null) {
			HOTween.Kill(this.bombDangerSeq);
			this.bombDangerSeq = null;
		}
		
		this.AbandonAll(true);
		
		this.blockImage.gameObject.SetActive(true);
		this.mysteryHatLight.SetActive(false);
		this.stateSprite.gameObject.SetActive(false);
		this.shine.gameObject.SetActive(false);
		
		this.blockImage.color = new Color(1f, 1f, 1f, 1f);
		this.shadowImage.color = new Color(1f, 1f, 1f, 1f);
		this.stateSprite.color = new Color(1f, 1f, 1f, 1f);
		
		// RemoveMoveBomb may move the transform through StopAnimationBomb; the transform reset
		// below runs afterwards and wins.
		this.RemoveMoveBomb(false);
		this.RemoveShiningCube();
		this.RemoveAurora(false);
		this.RemoveFrozenStar(false);
		
		HOTween.Kill(this.blockImage.transform);
		
		this.blockImage.transform.localScale = Vector3.one;
		this.blockImage.transform.localPosition = Vector3.zero;
		
		this.transform.localRotation = Quaternion.Euler(0, 0, 0);
		// Same rest scale Init computes into basicScale.
		this.transform.localScale = Vector3.one * (AccessOption.CELL_SCALE / BoardControl.BLOCK_SCALE_ADJUST);
		this.transform.localPosition = Vector3.zero;
		
		this.blockType = BlockRef.BLOCK_TYPE.NONE;
		
		this.sinkerAnimator.StopAndResetFrame();
	}
	
	/// <summary>
	/// Effect tint per color; any other color value, NONE included, gives white.
	/// </summary>
	public Color GetPopEffectColor() {
		if (this.ColorType == (int)BlockRef.BLOCK_COLOR.BLUE) {
			return new Color(28 / 255f, 200 / 255f, 1, 1);
		} else if (this.ColorType == (int)BlockRef.BLOCK_COLOR.RED) {
			return new Color(1, 79 / 255f, 126 / 255f, 1);
		} else if (this.ColorType == (int)BlockRef.BLOCK_COLOR.YELLOW) {
			return new Color(1, 220 / 255f, 31 / 255f, 1);
		} else if (this.ColorType == (int)BlockRef.BLOCK_COLOR.GREEN) {
			return new Color(95 / 255f, 241 / 255f, 73 / 255f, 1);
		} else if (this.ColorType == (int)BlockRef.BLOCK_COLOR.PURPLE) {
			return new Color(188 / 255f, 108 / 255f, 1, 1);
		} else if (this.ColorType == (int)BlockRef.BLOCK_COLOR.ORANGE) {
			return new Color(1, 132 / 255f, 0, 1);
		}
		return Color.white;
	}
	
	/// <summary>
	/// Captures the coordinates at call time; after detaching it reports (-1, -1).
	/// </summary>
	public Point Point() {
		return new Point(this.X, this.Y);
	}
	
	public void ShowHintShining() {
		this.shiningAnimator.gameObject.SetActive(true);
		this.shiningAnimator.Play("Hint");
	}
	
	private IEnumerator SetShineOff(float _waitTime) {
		yield return new WaitForSeconds(_waitTime);
		this.shiningAnimator.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Pulses the image to 90% scale count times: count * 2 yoyo legs of AUTO_HINT_FREQ seconds, so
	/// count 3 gives six legs. Stopping kills both tweeners and restores scale 1.
	/// </summary>
	public void HintAnimation(bool isPlay, int count)
	{
		float dur = AccessOption.AUTO_HINT_FREQ;

		Vector3 oriScale = Vector3.one;
		if (isPlay)
		{
			this.blockImage.transform.localScale = oriScale;

			TweenParms parms = new TweenParms().
				Prop("localScale", oriScale * 0.9f).
				Loops(count * 2, LoopType.Yoyo);

			this.hintTweener =
				HOTween.To(this.blockImage.transform, dur, parms);

		}
		else
		{
			if (this.hintTweener != null)
				this.hintTweener.Kill();
			if (this.hintTweener2 != null)
				this.hintTweener2.Kill();
			
			this.blockImage.transform.localScale = oriScale;
		}
	}

	/// <summary>
	/// Each setter re-checks for idle, so the second assignment is the one that sees both counters
	/// at zero.
	/// </summary>
	public static void SetInitBlockCount() {
		MovingBlockCount = 0;
		HotBlockCount = 0;
	}
	
	/// <summary>
	/// Starts the block above the board, at row CELL_Y + 2 + emptyCellCount, so refills in one
	/// column queue up in order. MoveTo then drops it to its own cell, and because the target
	/// equals its registration, Set changes nothing.
	/// </summary>
	public void AnimationRegeneration(int emptyCellCount) {
		Debugger.Assert(BlockControl.blocks[this.X, this.Y] == this);
		this.transform.localPosition = BlockControl.GetPos(this.X, AccessOption.CELL_Y + 2 + emptyCellCount);
		this.MoveTo(this.X, this.Y);
	}
	
	/// <summary>
	/// Final removal step, usually run as an effect's completion callback. A block still in range
	/// is detached from the grid. It leaves the static lists and the board's item and moving lists,
	/// gives back its double-item child and returns to BMPool. Blocks detached earlier skip the
	/// grid step because their coordinates are already -1.
	/// </summary>
	public void LogicalCrashBlock() {
		if (!HasOutRange(this.X, this.Y)) {
			// we assume that most methods call crashBlock method with delegation about CrashBlock's LogicalCrashBlock
			// we don't wanna clear index after CrashBlock process
			// Because, It made so many side effect.
            BlockControl.blocks[this.X, this.Y] = null;
			this._x = -1;
			this._y = -1;
		}
		
		if (BlockControl.movebombs.Contains(this)) {
			this.StopAnimationBomb();
			BlockControl.movebombs.Remove(this);
		}
		
		if (BlockControl.shiningcubes.Contains(this)) {
			BlockControl.shiningcubes.Remove(this);
		}
		
		if (BlockControl.aurorabombs.Contains(this)) {
			this.StopAnimationBomb();
			BlockControl.aurorabombs.Remove(this);
		}
		
		if (BlockControl.frozenstars.Contains(this)) {
			BlockControl.frozenstars.Remove(this);
		}
		
		if (BoardControl.Instance.onBoardItemList.Contains(this)) {
			BoardControl.Instance.onBoardItemList.Remove(this);
		}
		
		if (BoardControl.Instance.movingBlockList.Contains(this)) {
			BoardControl.Instance.movingBlockList.Remove(this);
		}
		
		if (this.doubleItemEffect != null) {
			SweetopiaPool.Abandon(this.doubleItemEffect.transform.parent.gameObject, true);
		} else { 
		}
		
		BMPool.Abandon(this.gameObject);
	}

	/// <summary>
	/// Plays the sinker idle squash forever: wide over 0.25 seconds, tall over 0.25 seconds, back
	/// to normal over 0.15 seconds, a 0.65-second cycle. Init starts it by name after a random
	/// delay.
	/// </summary>
	public void OnSinkerIdleAnimation()
	{
		if (this.penguinIdleSeq != null) {
			HOTween.Kill(this.penguinIdleSeq);
		}
		
		if (this.regenerationSeq != null) {
			HOTween.Kill(this.regenerationSeq);
			this.blockImage.transform.localScale = Vector3.one;
		}
		
		this.blockImage.transform.localScale = Vector3.one;
		
		this.penguinIdleSeq = new Holoville.HOTween.Sequence(new SequenceParms().Loops(-1));
		
		TweenParms parm = new TweenParms().
			Prop("localScale", new Vector3(1.05f, 0.9f, 1f)).
			Ease(EaseType.Linear);
			
		this.penguinIdleSeq.Insert(0, HOTween.To(this.blockImage.transform, 0.25f, parm));
		
		parm = new TweenParms().
			Prop("localScale", new Vector3(0.95f, 1.05f, 1f)).
			Ease(EaseType.Linear);
			
		this.penguinIdleSeq.Insert(0.25f, HOTween.To(this.blockImage.transform, 0.25f, parm));
		
		parm = new TweenParms().
			Prop("localScale", Vector3.one).
			Ease(EaseType.Linear);
		
		this.penguinIdleSeq.Insert(0.5f, HOTween.To(this.blockImage.transform, 0.15f, parm));
		
		this.penguinIdleSeq.Play();
	}
	
	/// <summary>
	/// Takes one life from a cupcake, never going below 0, and steps its code down, never below
	/// DEFAULT_CUPCAKE, before animating. For any other kind only life changes.
	/// </summary>
	public void CheckBlockRangeBeforeCupCakeCombination(GameObject target, System.Action callback) { 
		if (HasOutRange(this.X, this.Y)) {
			return;
		}

		this.life = Mathf.Max(0, this.life - 1);
		
		if (this.blockCombination == BlockRef.BLOCK_COMBINATION.CUPCAKE) {
			this.blockDetail = (BlockRef.DETAIL_TYPE)Mathf.Max((int)BlockRef.DETAIL_TYPE.DEFAULT_CUPCAKE, (int)this.blockDetail - 1);
			this.StartCoroutine(this.CoCombineCupCake(target, callback));
		}
	}

	/// <summary>
	/// Plays a cupcake merge step. The sprite name works as a guard: if the block already shows the
	/// target art, the coroutine exits with the collider still off and no callback.
	/// </summary>
	private IEnumerator CoCombineCupCake(GameObject target, System.Action callback) {
		this.GetComponent<Collider>().enabled = false;
		BMSoundHelper.Play("fullmoon_sfx1");
		
		// At zero life, a detached cupcake or one without a target is recycled at once. Otherwise
		// it waits 0.3 seconds if a merge is in flight, then flies to the goal.
		if (this.life <= 0) {
			if (this.blockImage.spriteName == "cupcake_03") {
				yield break;
			}
			
			this.blockImage.spriteName = "cupcake_03";
			
			if (HasOutRange(this.X, this.Y) || target == null) {
				this.LogicalCrashBlock();
				callback();
				yield break;
			}
			
			if (isNowMerging) {
				yield return new WaitForSeconds(0.3f);
			}
			
			this.DestroyBlockerWithTargetCollecting(target.transform.position, target.transform.localScale.y, false, "fullmoon_sfx2");
			isNowMerging = false;
			callback();
		} else {
			// With life left, the cupcake shows the half art, waits 0.1 seconds and accepts
			// touches again.
			if (this.blockImage.spriteName == "cupcake_02") {
				yield break;
			}
			
			this.blockImage.spriteName = "cupcake_02";
			
			yield return new WaitForSeconds(0.1f);
			
			this.GetComponent<Collider>().enabled = true;
			callback();
		}
		
		this.Stabilize();
	}

	/// <summary>
	/// Pulls this block into the touched block. It leaves the grid and zeroes its life, steps back
	/// 0.2 world units over 0.2 seconds, then flies to the touched block in 0.1 seconds. On arrival
	/// it clears isNowMerging, recycles itself and calls back.
	/// </summary>
	public void MergeCombination(BlockControl _touchedBc, System.Action callback = null) {
		if (HasOutRange(this.X, this.Y)) {
			return;
		}
		
		Debugger.Assert(_touchedBc != null, "BlockControl.MergeCombination : _touchedBc is null");
		Debugger.Assert(BlockControl.blocks[this.X, this.Y] == this);
		
		BlockControl.isNowMerging = true;

		BlockControl.blocks[this._x, this._y] = null;
		this._x = -1;
		this._y = -1;
		this.life = 0;

		this.GetComponent<Collider>().enabled = false;

		Vector3 pos = _touchedBc.transform.position;
		Sequence seq = new Sequence(new SequenceParms().
			OnComplete(() => {
				BlockControl.isNowMerging = false;
				this.LogicalCrashBlock();
				if (callback != null) {
					callback();
				} else
					return;
		}));

		var dir = pos - this.transform.position;
		dir.Normalize();
		
		TweenParms parms = new TweenParms().Prop("position", this.transform.position - dir * 0.2f).Ease(EaseType.EaseOutCubic);
		seq.Append(HOTween.To(this.transform, 0.2f, parms));
		
		parms = new TweenParms().Prop("position", pos).Ease(EaseType.Linear);
		seq.Append(HOTween.To(this.transform, 0.1f, parms));
		
		seq.Play();	
	}
	
	/// <summary>
	/// Same fly-in as MergeCombination but without recycling; the caller finishes with
	/// RemoveAfterMerge.
	/// </summary>
	public void Merge(bool test, Vector3 position, System.Action callback) {
		if (HasOutRange(this.X, this.Y)) {
			return;
		}
		
		Debugger.Assert(true, "BlockControl.Merge : position is null");
		Debugger.Assert(BlockControl.blocks[this.X, this.Y] == this);
		
		BlockControl.blocks[this.X, this.Y] = null;
		this._x = -1;
		this._y = -1;
		
		this.GetComponent<Collider>().enabled = false;
		
		Sequence merge = new Sequence(new SequenceParms().
			OnComplete(() => {
				if (callback != null) {
					callback();
					
				} else
					return;
			}));

		var dir = position - this.transform.position;
		dir.Normalize();
		
		TweenParms parms = new TweenParms().
			Prop("position", this.transform.position - dir * 0.2f).
			Ease(EaseType.EaseOutCubic);
		
		merge.Append(HOTween.To(this.transform, 0.2f, parms));
		
		parms = new TweenParms().
			Prop("position", position).
			Ease(EaseType.Linear);
			
		merge.Append(HOTween.To(this.transform, 0.1f, parms));
		
		merge.Play();
	}
	
	public void RemoveAfterMerge() {
		this.blockImage.gameObject.SetActive(false);
		this.LogicalCrashBlock();
	}
	
	public void PlayChangeEffect() {
		BlockCrash crash = BMPool.GetItem("BlockCrash", this.transform.parent).GetComponent<BlockCrash>();
		
		crash.Init(this.transform.localPosition);
		
		crash.PlayCircleParticle();
	}

	/// <summary>
	/// Turns a maker's countdown into art and reports production. Life 2 shows frame 1, life 1
	/// frame 2, and life 0 shows frame 0, resets life to 3 and returns true. A maker at 0 while
	/// making is off returns false. Hits of 3, 2, 1, 0 therefore show frames 1, 2 and then produce.
	/// </summary>
	public bool CountdownIcePopMakerAndBubbleFish()
	{
		bool isIceCreamOrBubble = false;
		
		if (!BoardControl.Instance.letsMakeIceCream && life == 0)
			return isIceCreamOrBubble;
		
		if (blockBlocker == BlockRef.BLOCK_BLOCKER.ICEPOP_MAKER) {
			if (life == 2) {
				this.blockImage.spriteName = "icepopmaker_1";
			} else if (life == 1) {
				this.blockImage.spriteName = "icepopmaker_2";
			} else if (life == 0) {
				this.blockImage.spriteName = "icepopmaker_0";
				this.life = 3;
				isIceCreamOrBubble = true;
			}
		}
		else if (blockBlocker == BlockRef.BLOCK_BLOCKER.BUBBLEFISH) {
			if (life == 2) {
				this.blockImage.spriteName = "bubblefish_1";
			} else if (life == 1) {
				this.blockImage.spriteName = "bubblefish_2";
			} else if (life == 0) {
				this.blockImage.spriteName = "bubblefish_0";
				this.life = 3;
				isIceCreamOrBubble = true;
			}
		}
		
		return isIceCreamOrBubble;
	}
	
	/// <summary>
	/// Starts the three-shot production and marks the board as busy making for 1.5 seconds; if the
	/// board is already marked, no second reset timer is set.
	/// </summary>
	public void MakeBubbleOrIceCream() {
		if (blockBlocker == BlockRef.BLOCK_BLOCKER.ICEPOP_MAKER) {
			StartCoroutine(CoChange3BlocksToIceCreamOrBubble());
			if (!BoardControl.Instance.isMakingIceCream) {
				BoardControl.Instance.isMakingIceCream = true;
				Invoke("SetIsMakingIceCreamFalse", 1.5f);
			}
		}
		else {
			StartCoroutine(CoChange3BlocksToIceCreamOrBubble());
			if (!BoardControl.Instance.isMakingIceCream) {
				BoardControl.Instance.isMakingIceCream = true;
				Invoke("SetIsMakingIceCreamFalse", 1.5f);
			}
		}
	}
	
	private IEnumerator CoChange3BlocksToIceCreamOrBubble() {		
		string fakeBlockName;
		if (blockBlocker == BlockRef.BLOCK_BLOCKER.ICEPOP_MAKER)
		{
			fakeBlockName = "icecream1";
		} 
		else 
		{
			fakeBlockName = "bubble";
		}
		
		int count = 0;
		while(count < 3) {
			if (BoardControl.Instance.normalBlockQueue4Makers.Count != 0) {
				BlockControl changeTarget = BoardControl.Instance.normalBlockQueue4Makers.Dequeue();
				
				if (blockBlocker == BlockRef.BLOCK_BLOCKER.ICEPOP_MAKER) {
					changeTarget = GetNormalBlockForIceCreamMaker(changeTarget);
					if (changeTarget != null) {
						BlockControl shootingImg = BMPool.GetItem("Block", this.transform.parent).GetComponent<BlockControl>();
						shootingImg.blockImage.spriteName = fakeBlockName;
						shootingImg.ShootIceCream(this.gameObject.transform.localPosition, changeTarget, fakeBlockName);
					}
				}
				else if (blockBlocker == BlockRef.BLOCK_BLOCKER.BUBBLEFISH) {
					LayeredBlockControl shootingImg = BMPool.GetItem("LayeredBlock", this.transform.parent).GetComponent<LayeredBlockControl>();
					shootingImg.image.spriteName = fakeBlockName;
					shootingImg.ShootBubble(this.gameObject.transform.localPosition, changeTarget, fakeBlockName);
				}
			}
			yield return new WaitForSeconds(0.1f);
			count++;
		}
	}

	/// <summary>
	/// Returns the candidate when it is a plain block. Otherwise the candidate goes to the back of
	/// the queue, and the blocks that were ahead of it are checked in turn. Each is returned if
	/// plain, or put back and the result reset to null. With queue [P, Q] and a blocker candidate
	/// C, it checks P, then Q, and never rechecks C.
	/// </summary>
	private BlockControl GetNormalBlockForIceCreamMaker(BlockControl changeTarget) {
		if (changeTarget.blockType == BlockRef.BLOCK_TYPE.BLOCK) {
			return changeTarget;
		} else {
			int blockCount = BoardControl.Instance.normalBlockQueue4Makers.Count;
			BoardControl.Instance.normalBlockQueue4Makers.Enqueue(changeTarget);
			
			BlockControl aBlockControl = new BlockControl();
			for(; blockCount > 0; blockCount--) {
				aBlockControl = BoardControl.Instance.normalBlockQueue4Makers.Dequeue();
				if (aBlockControl.blockType == BlockRef.BLOCK_TYPE.BLOCK) {
					break;
				} else {
					BoardControl.Instance.normalBlockQueue4Makers.Enqueue(aBlockControl);
					aBlockControl = null;
				}
			}
			return aBlockControl;
		}
	}
	
	private void ShootIceCream(Vector3 startPos, BlockControl target, string sprite_Name, System.Action callback = null) {
		Vector3 targetPos = GetPos(target._x, target._y);
			
		this.gameObject.transform.localPosition = startPos;
		this.blockImage.gameObject.SetActive(true);
		this.blockImage.spriteName = sprite_Name;
		
		// Both the target point and the back-off point are pulled 1.5 units along negative z, the
		// offset other flying effects use; the start position was already applied.
		targetPos.z -= 1.5f;
		startPos.z -= 1.5f;
			
		Sequence make = new Sequence(new SequenceParms().
			OnComplete(() => {
				target.Init(target._x, target._y, (byte)BlockRef.DETAIL_TYPE.ICECREAM1, 0, true);
				BMPool.Abandon(this.gameObject);
		}));
		
		var back = startPos;
		back.y -= .5f;
		back.x -= .5f;
		
		TweenParms parms = new TweenParms().
			Prop("localPosition", back).
			Ease(EaseType.EaseOutSine);

		make.Insert(0f, 
			HOTween.To(this.gameObject.transform, 0.4f, parms));

		parms = new TweenParms().
			Prop("localPosition", targetPos).
			Ease(EaseType.EaseInOutQuad).
				OnComplete(delegate {
					target.blockImage.gameObject.SetActive(false);
				});

		make.Insert(0.4f, 
			HOTween.To(this.gameObject.transform, 0.4f, parms));
		
		parms = new TweenParms().
			Prop("localScale", Vector3.one * .3f);
		
		make.Insert(0.6f, 
			HOTween.To(this.gameObject.transform, 0.2f, parms));
		
		parms = new TweenParms().
			Prop("localScale", Vector3.one * 1.25f);
		
		make.Insert(0.8f, 
			HOTween.To(this.gameObject.transform, 0.1f, parms));
		
		parms = new TweenParms().
			Prop("localScale", Vector3.one);
		
		make.Insert(0.9f, 
			HOTween.To(this.gameObject.transform, 0.2f, parms));
			
		make.Play();
	}

	public void PlayLollipopEffect() {
		this.lollipopEffectAnimator = SweetopiaPool.GetItem("LollipopEffect", this.transform).transform.GetChild(0).GetComponent<tk2dSpriteAnimator>();
		this.lollipopEffectAnimator.transform.parent.localScale = Vector3.one;
		this.lollipopEffectAnimator.transform.parent.gameObject.SetActive(true);
		
		this.lollipopEffectAnimator.Play("Lollipop");
	}
	
	/// <summary>
	/// Invoked by name 1.5 seconds after production starts, so renaming it breaks the timer.
	/// </summary>
	public void SetIsMakingIceCreamFalse() {
		BoardControl.Instance.SetBlockState(false);
		BoardControl.Instance.isMakingIceCream = false;
	}
	
	/// <summary>
	/// Fades a plain block's sprites, or a lollipop's still and spin sprites, to alpha 0.2 over 0.6
	/// seconds, adding a pooled blender for lollipops. The moving flag is set first, for every
	/// type.
	/// </summary>
	public void ShowBlending() {
		this.IsMoving = true;
		float blendingAniDur = 0.6f;
		
		if (this.blockType == BlockRef.BLOCK_TYPE.BLOCK) {
        	HOTween.To(this.blockImage, blendingAniDur, 
				new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0.2f)));
			         
        	HOTween.To(this.shadowImage, blendingAniDur, 
				new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0.2f)));
			         
        	HOTween.To(this.stateSprite, blendingAniDur, 
				new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0.2f)));
        } else if (this.blockItem == BlockRef.BLOCK_ITEM.LOLLIPOP) {
        	this.lollipopBlender = SweetopiaPool.GetItem("LollipopBlender", this.transform);
			this.lollipopBlender.transform.localScale = Vector3.one;
        	this.lollipopBlender.SetActive(true);
        	
        	HOTween.To(this.lollipopImage, blendingAniDur, 
					new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0.2f)));
			         
        	HOTween.To(this.lollipopSpinImage, blendingAniDur, 
					new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0.2f)));
        } else {
            return;
        }
	}

    /// <summary>
    /// Gives every child except the one named BlockImage back to SweetopiaPool and drops the cached
    /// references. Init and SetSprite then fetch fresh children, and the null cake makes Init
    /// create a new one.
    /// </summary>
    private void AbandonAll(bool isTemp)
    {
        foreach (Transform child in this.transform) {
            if (child.name == "BlockImage") continue;
            SweetopiaPool.Abandon(child.gameObject, isTemp);
        }

        this.chocolateRoot = null;
        this.candyJar = null;
        this.limit = null;
        this.lollipopRoot = null;
        this.lollipopImage = null;
        this.lollipopSpinImage = null;
        this.lollipopEffectAnimator = null;
        this.lollipopBlender = null;
        this.darkOverlay = null;
        this.cake = null;
        this.DoubleItemEffect = null;
    }
}

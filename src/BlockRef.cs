/// <summary>
/// The block vocabulary of the board. Enum names are lowercased into sprite names, so they must
/// not be renamed; the numbers are the codes stored in the level maps.
/// </summary>
public static class BlockRef
{
	/// <summary>
	/// What a cell holds. NONE is an empty or unknown code.
	/// </summary>
	public enum BLOCK_TYPE
	{
		NONE,
		BLOCK,
		SINKER,
		ITEM,
		BLOCKER,
		COMBINATION,
	}

	/// <summary>
	/// Block colours 1 to 6, in the order of the regeneration deck. There must be exactly seven
	/// names: the board draws colours with Random.Range(1, name count). The first letter of each
	/// lowercased name picks the "_b", "_r", ... sprites.
	/// </summary>
	public enum BLOCK_COLOR
	{
		NONE = 0,
		BLUE = 1,
		RED = 2,
		PURPLE = 3,
		YELLOW = 4,
		GREEN = 5,
		ORANGE = 6,
	}

	/// <summary>
	/// Item blocks; details 21 to 23 are items 1 to 3 (detail - 20).
	/// </summary>
	public enum BLOCK_ITEM
	{
		NONE = 0,
		MARSHMALLOW_COL = 1,
		MARSHMALLOW_ROW = 2,
		POPCORN = 3,
		LOLLIPOP = 4,
		INGAME_COL_BREAKER = 5,
		INGAME_ROW_BREAKER = 6,
	}

	/// <summary>
	/// Blocks that merge when tapped together.
	/// </summary>
	public enum BLOCK_COMBINATION
	{
		NONE,
		CUPCAKE,
	}

	/// <summary>
	/// Layer tiles over a cell; the layer map stores these numbers, and 0 means no layer.
	/// </summary>
	public enum LAYERTYPE
	{
		CAGE = 1,
		BUBBLE = 2,
		// The hole: no block ever stands or falls here.
		EMPTY = 3,
	}

	/// <summary>
	/// Blocker kinds. A blocker with no sprite of its own is drawn with its lowercased name.
	/// </summary>
	public enum BLOCK_BLOCKER
	{
		NONE,
		ICECREAM,
		CHOCOLATE,
		MOVEBOMB,
		SHININGCUBE,
		AURORABOMB,
		FROZENSTAR,
		GINGERMAN,
		GINGERMAN_WHITE,
		CANDYJAR,
		MYSTERYHAT,
		CAKE,
		FREEZER,
		WAFFLEMAKER,
		MILKBOTTLE,
		GINGER_CHOCOLATE,
		BEADS_ICECREAM,
		ICEPOP_MAKER,
		BUBBLEFISH,
		COLOR_CAKE,
	}

	/// <summary>
	/// The block code of a cell, as stored in the level maps (one byte each). 1..6 are plain
	/// blocks of that colour, 11..19 sinkers, 21..29 items; colour families count from their first
	/// member, which is colour 1 (blue). Codes without a fixed place in the ranges follow
	/// BlockControl.Init's branches, each taking the next free code after the branch before it.
	/// </summary>
	public enum DETAIL_TYPE : byte
	{
		// 21: column shooting corn, the first item; 22 row, 23 popcorn, 24..29 lollipops.
		SHOOTINGCORN_ATOB = 21,

		// 32..34: ice cream of life 1..3. 32 is also the key the board counts robot blocks under.
		ICECREAM1 = 32,
		ROBOT_BLOCK = 32,
		ICECREAM2 = 33,
		ICECREAM3 = 34,

		// 35..39: chocolate of life 1..5. CHOCOLATE_n shows n pieces, so it is the life n + 1.
		CHOCOLATE1 = 35,
		CHOCOLATE_1 = 36,
		CHOCOLATE_2 = 37,
		CHOCOLATE_3 = 38,
		CHOCOLATE_4 = 39,
		CHOCOLATE5 = 39,

		// 40..45: move bombs, colour 1..6.
		MOVEBOMB_R = 40,
		MOVEBOMB_GR = 45,

		// 46..51: shining cubes, colour 1..6 (colour + 45).
		SHININGCUBE_R = 46,
		SHININGCUBE_GR = 51,

		// 52..57: coloured chocolate, colour 1..6.
		MULTI_CHOCOLATE_RED = 52,
		MULTI_CHOCOLATE_ORANGE = 57,

		// 58, 59: cupcakes of life 1 and 2.
		DEFAULT_CUPCAKE = 58,
		WHITE_CUPCAKE = 59,
		VANILLA_CUPCAKE = 59,

		AURORABOMB = 60,
		FROZENSTAR = 61,
		GINGERMAN = 62,
		// Consecutive: a jar's life is detail - CANDYJAR5 + 5.
		CANDYJAR5 = 63,
		CANDYJAR6 = 64,

		// 65..70: mystery hats, private colour 1..6.
		MULTI_MYSTERYHAT = 65,
		MULTI_MYSTERYHAT_ORANGE = 70,

		// 71..74: the pieces of a 2x2 cake: left top, right top, left bottom, right bottom.
		CAKE_L_TOP = 71,
		CAKE_R_TOP = 72,
		CAKE_R_BOTTOM = 74,

		GINGERMAN_WHITE = 75,
		FREEZER = 76,
		WAFFLEMAKER = 77,
		MILKBOTTLE1 = 78,
		MILKBOTTLE2 = 79,

		// 80..85: beads ice cream, colour 1..6.
		MULTI_BEADS_ICECREAM_RED = 80,
		MULTI_BEADS_ICECREAM_ORANGE = 85,

		MILKBOTTLE3 = 86,
		GINGER_CHOCOLATE = 87,

		// 88..111: colour cakes, four pieces (as 71..74) for each colour 1..6.
		CAKE_BLUE_L_TOP = 88,
		CAKE_BLUE_R_TOP = 89,
		CAKE_RED_L_TOP = 92,
		CAKE_RED_R_TOP = 93,
		CAKE_PINK_L_TOP = 96,
		CAKE_PINK_R_TOP = 97,
		CAKE_YELLOW_L_TOP = 100,
		CAKE_YELLOW_R_TOP = 101,
		CAKE_GREEN_L_TOP = 104,
		CAKE_GREEN_R_TOP = 105,
		CAKE_ORANGE_L_TOP = 108,
		CAKE_ORANGE_R_TOP = 109,
		CAKE_ORANGE_R_BOTTOM = 111,

		// A shining cube that takes a random deck colour when placed.
		SHININGCUBE_RANDOM = 112,

		ICEPOP_MAKER = 113,
		BUBBLE_FISH = 114,
	}
}

/// <summary>
/// One 2x2 cake on the board: its four piece blocks and the eight slices they share, two on each
/// piece. At most maxCountAtOnce slices break per turn; the board sets it back to 2 each time it
/// settles.
/// </summary>
public class CakeManager
{
	public const int SLICES_PER_PIECE = 2;

	// Slices that may still break this turn; negative once a hit found none left.
	public int maxCountAtOnce = 2;
	// True once every slice is gone; later hits count for nothing.
	public bool isCountOver;

	// The pieces in the order left top, right top, left bottom, right bottom; this array is the
	// board's cakeList entry, which BreakWholeCake walks.
	private readonly BlockControl[] pieces = new BlockControl[4];
	private readonly int[] slices = new int[4];
	private readonly int number;
	private readonly int originX;
	private readonly int originY;

	public CakeManager(int number, int originX, int originY)
	{
		this.number = number;
		this.originX = originX;
		this.originY = originY;
		for (int i = 0; i < slices.Length; ++i)
		{
			slices[i] = SLICES_PER_PIECE;
		}
	}

	public int Number { get { return number; } }
	public int OriginX { get { return originX; } }
	public int OriginY { get { return originY; } }
	public BlockControl[] Pieces { get { return pieces; } }

	// Slices left on the whole cake.
	public int Life
	{
		get
		{
			int sum = 0;
			for (int i = 0; i < slices.Length; ++i)
			{
				sum += slices[i];
			}
			return sum;
		}
	}

	public int SlicesOf(int piece)
	{
		return slices[piece];
	}

	/// <summary>
	/// Breaks a slice off the hit piece, or off the next piece that has one left. Returns the
	/// slices left on the cake, or -1 when nothing broke (the cake is gone, or this turn's count
	/// is used up).
	/// </summary>
	public int BreakSlice(int piece)
	{
		if (isCountOver)
		{
			return -1;
		}

		if (maxCountAtOnce <= 0)
		{
			maxCountAtOnce = -1;
			return -1;
		}

		int p = piece;
		for (int i = 0; i < slices.Length && slices[p] == 0; ++i)
		{
			p = (piece + i + 1) % slices.Length;
		}

		maxCountAtOnce--;
		slices[p]--;

		int life = Life;
		if (life == 0)
		{
			isCountOver = true;
		}
		return life;
	}
}

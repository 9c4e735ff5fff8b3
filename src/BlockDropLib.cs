/// <summary>
/// Tuning of a falling block: speeds in cells per second (a cell is about one world unit), the
/// landing bounce and the jelly squash.
/// </summary>
public class BlockDropSettings
{
	// Speed a block leaves its cell with.
	public float startVelocity = 9f;
	// Added to the start speed per second of the frame the drop starts in.
	public float gravity = 40f;
	// No drop is faster than this.
	public float maxVelocity = 16f;

	// Size of one cell; the bounce height is Size * bounceRatio.
	public float Size = 1f;
	public float bounceRatio = 0.06f;
	// Seconds for each half of the bounce (up, then down).
	public float bounceDuration = 0.07f;

	// If true, a landing block also swells by sloshingRatio and settles back.
	public bool useJellyBounce = true;
	public float sloshingRatio = 0.05f;
}

/// <summary>
/// Drop tuning shared by every block.
/// </summary>
public static class BlockDropLib
{
	private static readonly BlockDropSettings settings = new BlockDropSettings();

	public static BlockDropSettings BD
	{
		get { return settings; }
	}
}

using System.Collections.Generic;

/// <summary>
/// The goals of a stage by block type, as the stage intro shows them: a block detail, or a layer
/// type negated, to its counts; the first count is the one shown.
/// </summary>
public class BlockerMission
{
	public Dictionary<int, int[]> blockers = new Dictionary<int, int[]>();
}

namespace Data
{
	/// <summary>
	/// Goal kinds in the order of Goal.type.
	/// </summary>
	public enum GOAL_TYPE
	{
		SCORE,
		BLOCK,
		LAYER,
	}

	/// <summary>
	/// One clear goal of a level.
	/// </summary>
	public class Goal
	{
		public int		type;
		public int		detailType;
		public bool		isOnce;
		public bool		isAccumulation;
		public int		targetValue;
		public bool		allowMultiColor;
		public string	key;

		// the stored type as the enum the game reads.
		public GOAL_TYPE Type
		{
			get { return (GOAL_TYPE)type; }
		}
	}
}

namespace Data
{
	/// <summary>
	/// What a level spawns from the top while it is played.
	/// </summary>
	public class SpawnData
	{
		public int		blockNum;
		public int		minAliveOnBoard;
		public int		maxAliveOnBoard;
		public int		spawnInterval;
		public int		spawnCount;
		public int		minLife;
		public int		maxLife;
		public bool[]	isSpawnColumn;
		public bool		allowMultiColor;
		public bool		limitIsGoal;
		public int		spawnLimit;
		public bool		isUseAllRow;

		// the board reads and rewrites blockNum under this name.
		public int BlockNum
		{
			get { return blockNum; }
			set { blockNum = value; }
		}
	}
}

namespace Data
{
	/// <summary>
	/// The player's record.
	/// </summary>
	public class Record
	{
		public int		bestStage;
		public int		bestScore;
		public int		sessionCnt;
	}

	/// <summary>
	/// The game's data; record is the player's saved context, not part of the level file.
	/// </summary>
	public class GameData
	{
		public string	key;

		public Record	record = new Record();
	}
}

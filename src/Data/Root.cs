namespace Data
{
	/// <summary>
	/// All the game's data: the player's game data and every level.
	/// </summary>
	public class Root
	{
		public GameData		gameData;
		public LevelData[]	levelData;
	}
}

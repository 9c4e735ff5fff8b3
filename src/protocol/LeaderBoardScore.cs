namespace protocol.game
{
	/// <summary>
	/// A score reported to one leaderboard.
	/// </summary>
	public class LeaderBoardScore
	{
		public string boardId;
		public long score;
	}
}

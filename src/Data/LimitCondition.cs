namespace Data
{
	/// <summary>
	/// The move limit of a level.
	/// </summary>
	public class LimitCondition
	{
		public int		touchLimit;
		public string	key;
	}
}

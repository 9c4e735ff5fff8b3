namespace Data
{
	/// <summary>
	/// How the starting board is made: touch is the number of taps Generator builds it for (0 = colours from the deck).
	/// </summary>
	public class CreateCondition
	{
		public int		touch;
		public string	key;
	}
}

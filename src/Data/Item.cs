namespace Data
{
	/// <summary>
	/// Which items a level allows.
	/// </summary>
	public class Item
	{
		public bool		isMarshmallowPop;
		public bool		isCandyCorn;
		public bool		isRocketChocolate;
		public bool		isUfo;
		public bool		isPalletCookie;
		public string	key;
	}
}

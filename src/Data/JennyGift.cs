namespace Data
{
	/// <summary>
	/// The gift box of a stage on the map: type is the STOREITEM given, howManyGift how many.
	/// </summary>
	public class JennyGift
	{
		public int		type;
		public int		howManyGift;
		public string	key;
	}
}

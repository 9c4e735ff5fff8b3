namespace Data
{
	/// <summary>
	/// One 9x9 board map, index x*9+y.
	/// </summary>
	public class MapData
	{
		public int		blockerCount;
		public byte[]	mapData;
	}
}

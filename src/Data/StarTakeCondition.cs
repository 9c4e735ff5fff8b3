namespace Data
{
	/// <summary>
	/// The scores of the three stars.
	/// </summary>
	public class StarTakeCondition
	{
		public int		oneStar;
		public int		twoStar;
		public int		threeStar;
		public string	key;
	}
}

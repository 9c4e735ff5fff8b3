namespace Data
{
	/// <summary>
	/// Weights of the six colours in the colour deck.
	/// </summary>
	public class RegenProbability
	{
		public int		blue;
		public int		red;
		public int		purple;
		public int		yellow;
		public int		green;
		public int		orange;
		public string	key;
	}
}

namespace Data
{
	/// <summary>
	/// An empty message kept in the model.
	/// </summary>
	public class SaveData
	{
	}
}

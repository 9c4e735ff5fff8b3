// Stand-in for the maker's data container (PriveLio framework); not the maker's code.
using System;
using System.IO;

/// <summary>
/// Holds the game's data: the level file shipped with the game, read through DataBuilder. The player's
/// saved context (record, fail counts) is kept in PlayerPrefs by the data classes, under keys that end in
/// the postfix.
/// </summary>
public static class DataContainer<T> where T : class, new()
{
	static T		data;
	static string	postfix = string.Empty;

	// the shipped level file.
	public static string FilePath = Path.Combine( AppContext.BaseDirectory, "Data", typeof(T).Name + ".bytes" );

	public static string Postfix
	{
		get { return postfix; }
	}

	public static T Data
	{
		get
		{
			if( data == null )
			{
				using( FileStream stream = File.OpenRead( FilePath ) )
				{
					data = (T)new DataBuilder().Deserialize( stream, null, typeof(T) );
				}
			}
			return data;
		}
	}

	// keeps this game's save apart from others; the data is read again under it.
	public static void SetPostfix( string _postfix )
	{
		postfix = _postfix;
		data = null;
	}
}

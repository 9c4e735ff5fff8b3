using UnityEngine;

namespace Data
{
	/// <summary>
	/// The player's record.
	/// </summary>
	public class Record
	{
		public int		bestStage;
		public int		bestScore;
		public int		sessionCnt;
	}

	/// <summary>
	/// The game's data; record is the player's saved context, kept in PlayerPrefs and not in the level file.
	/// </summary>
	public class GameData
	{
		public string	key;

		Record			savedRecord;

		public Record record
		{
			get
			{
				if( savedRecord == null )
				{
					savedRecord = new Record();
					savedRecord.bestStage = PlayerPrefs.GetInt( Key( "bestStage" ), 0 );
					savedRecord.bestScore = PlayerPrefs.GetInt( Key( "bestScore" ), 0 );
					savedRecord.sessionCnt = PlayerPrefs.GetInt( Key( "sessionCnt" ), 0 );
				}
				return savedRecord;
			}
		}

		public void SaveContext()
		{
			PlayerPrefs.SetInt( Key( "bestStage" ), record.bestStage );
			PlayerPrefs.SetInt( Key( "bestScore" ), record.bestScore );
			PlayerPrefs.SetInt( Key( "sessionCnt" ), record.sessionCnt );
			PlayerPrefs.Save();
		}

		static string Key( string name )
		{
			return "record." + name + DataContainer<Root>.Postfix;
		}
	}
}

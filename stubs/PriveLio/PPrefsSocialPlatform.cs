// Stand-in for the maker's PlayerPrefs social platform (UnityEngine.SocialPlatforms.PPrefs); not the maker's or Unity's code.
using System;

namespace UnityEngine.SocialPlatforms.PPrefs
{
	// A social platform without a service: reported progress is kept in PlayerPrefs.
	public class PPrefsSocialPlatform : ISocialPlatform
	{
		const string KeyPrefix = "social.progress.";

		static PPrefsSocialPlatform instance;

		public static PPrefsSocialPlatform Instance
		{
			get
			{
				if( instance == null )
					instance = new PPrefsSocialPlatform();
				return instance;
			}
		}

		// Keeps the highest progress reported for the achievement and answers true.
		public void ReportProgress( string achievementID, double progress, Action<bool> callback )
		{
			string key = KeyPrefix + achievementID;
			float kept = PlayerPrefs.GetFloat( key, 0f );
			if( (float)progress > kept || !PlayerPrefs.HasKey( key ) )
			{
				PlayerPrefs.SetFloat( key, (float)progress );
				PlayerPrefs.Save();
			}

			if( callback != null )
				callback( true );
		}
	}
}

// Stand-in for the maker's framework social reporting helper (SocialInfoReporter); not the maker's code.
using System;
using UnityEngine;

public static class SocialInfoReporter
{
	// Reports achievement progress to the active social platform and calls back with its answer
	// (false when there is no platform).
	public static void ReportProgress( double progress, string id, Action<bool> callback )
	{
		Debug.Log( "social: " + id + " " + progress );

		UnityEngine.SocialPlatforms.ISocialPlatform platform = Social.Active;
		if( platform == null )
		{
			if( callback != null )
				callback( false );
			return;
		}

		platform.ReportProgress( id, progress, delegate( bool success )
		{
			if( callback != null )
				callback( success );
		} );
	}
}

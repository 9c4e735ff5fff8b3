// Stand-in for the analytics helper (DWATTHelper); not the helper's code. It logs each event.
using UnityEngine;

public static class DWATTHelper
{
	public static void logEvent( string name, params object[] values )
	{
		string line = "analytics: " + name;
		if( values != null && values.Length > 0 )
			line = ( line + " " + string.Join( " ", values ) ).TrimEnd();
		Debug.Log( line );
	}

	public static void startStageEvent( string stage )
	{
		Debug.Log( "analytics: stage start " + stage );
	}

	public static void endStageEvent( bool success, int starCount = 0 )
	{
		Debug.Log( "analytics: stage end " + ( success ? "clear" : "fail" ) + " stars " + starCount );
	}
}

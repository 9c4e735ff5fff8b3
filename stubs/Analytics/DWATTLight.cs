// Stand-in for the light analytics client (DWATTLight); not the client's code. It logs each event.
using UnityEngine;

public static class DWATTLight
{
	public static void logEvent( string name, string value, string kind )
	{
		Debug.Log( "analytics: " + name + " " + value + " " + kind );
	}
}

// Stand-in for the maker's framework platform setup (Platform); not the maker's code.
using UnityEngine;

public static class Platform
{
	static bool initialized;

	// Nothing to set up off a device; logs the first call.
	public static void Init()
	{
		if( initialized )
			return;

		initialized = true;
		Debug.Log( "platform: init" );
	}
}

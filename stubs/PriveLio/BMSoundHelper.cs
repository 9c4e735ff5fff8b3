// Stand-in for the maker's framework sound helper (BMSoundHelper); not the maker's code. Logs what would be heard.
using UnityEngine;

public static class BMSoundHelper
{
	public static void Play( string clip, bool loop = false, float volume = 1f )
	{
		Debug.Log( loop ? "sound: " + clip + " (loop)" : "sound: " + clip );
	}

	public static void Stop( string clip )
	{
		Debug.Log( "sound: stop " + clip );
	}

	public static void SetMaxChannelForClip( string clip, int channels )
	{
		Debug.Log( "sound: max " + channels + " " + clip );
	}
}

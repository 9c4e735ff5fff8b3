// Stand-in for the maker's framework tool functions (BMTool); not the maker's code.
using System;
using UnityEngine;

public static class BMTool
{
	// World length of that many screen pixels for an orthographic camera.
	public static float ConvertPixelToWorldLength( Camera cam, float pixels )
	{
		if( cam == null || cam.pixelHeight <= 0 )
			return 0f;

		return pixels * 2f * cam.orthographicSize / cam.pixelHeight;
	}

	// Visits each index of [from..toInclusive] once in random order; stops when body returns false.
	public static void ExecuteForEachRandomIndex( int from, int toInclusive, Func<int, bool> body )
	{
		if( body == null || toInclusive < from )
			return;

		int count = toInclusive - from + 1;
		int[] order = new int[count];
		for( int i = 0; i < count; ++i )
			order[i] = from + i;

		// Fisher-Yates shuffle with the engine's random, so a seeded run repeats.
		for( int i = count - 1; i > 0; --i )
		{
			int j = UnityEngine.Random.Range( 0, i + 1 );
			int t = order[i];
			order[i] = order[j];
			order[j] = t;
		}

		for( int i = 0; i < count; ++i )
		{
			if( !body( order[i] ) )
				return;
		}
	}
}

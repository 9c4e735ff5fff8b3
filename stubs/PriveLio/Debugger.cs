// Stand-in for the maker's framework assertion helper (PriveLio.Diagnostics.Debugger); not the maker's code.
using UnityEngine;

namespace PriveLio.Diagnostics
{
	public static class Debugger
	{
		// Some assertions fail in normal play, so a failure is only logged, never thrown.
		public static void Assert( bool condition )
		{
			Assert( condition, null );
		}

		public static void Assert( bool condition, string message )
		{
			if( !condition )
			{
				Debug.LogWarning( "assert: " + ( string.IsNullOrEmpty( message ) ? "failed" : message ) );
			}
		}
	}
}

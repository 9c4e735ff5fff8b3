using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Does Unity's part and no more: runs the frame loop, creates the boot scene's Director, and reads
/// the player's commands, one a line, from standard input. Scene changes and what the stand-ins log
/// are printed as they happen.
/// </summary>
static class Program
{
	const float FRAME = 1f / 60f;

	static int Main( string[] args )
	{
		for( int i = 0; i + 1 < args.Length; i++ )
		{
			if( args[i] == "--seed" )
				UnityEngine.Random.InitState( int.Parse( args[++i] ) );
			else if( args[i] == "--data" )
				Application.persistentDataPath = Path.GetFullPath( args[++i] );
		}
		Application.logMessageReceived += Print;

		// the boot scene
		new GameObject( "Director" ).AddComponent<Director>();
		Run( 1f );

		string line;
		while( ( line = Console.ReadLine() ) != null )
		{
			string[] words = line.Split( new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );
			if( words.Length == 0 )
				continue;
			if( words[0] == "exit" )
				break;
			Console.WriteLine( "unknown command: " + line );
		}
		return 0;
	}

	// runs frames for that many seconds of game time.
	static void Run( float seconds )
	{
		for( float t = 0; t < seconds; t += FRAME )
			EngineLoop.Frame( FRAME );
	}

	static void Print( string condition, string stackTrace, LogType type )
	{
		if( type == LogType.Log )
			Console.WriteLine( condition );
		else
			Console.WriteLine( type.ToString().ToLower() + ": " + condition + ( type == LogType.Exception ? "\n" + stackTrace : "" ) );
	}
}

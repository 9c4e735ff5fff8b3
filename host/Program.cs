using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Does Unity's part and no more: runs the frame loop, creates the boot scene's Director, and reads
/// the player's commands, one a line, from standard input. Scene changes and what the stand-ins log
/// are printed as they happen.
/// </summary>
static class Program
{
	const float FRAME = 1f / 60f;

	// the popup waiting for the player's answer, and the answer's callback
	static string			popup;
	static Action<object>	answer;
	// set once the stage shown has been quit
	static bool				isOver;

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
		Scene.PopupHandler = ( name, param, callback ) => { popup = name; answer = callback; Say( "popup: " + name + " " + param ); };
		BoardControl.onTouchedBlock += n => Say( "board: touched " + n );
		BoardControl.onClearStage += ( clear, fail ) => Say( clear ? "board: clear" : "board: failed " + fail );
		BoardControl.onCompleteClearBonus += ( stage, score, stars ) => { isOver = true; Say( "board: clear bonus done, stage " + stage + " score " + score + " stars " + stars ); };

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
			if( !Command( words ) )
				Say( "unknown command: " + line );
		}
		Flush();
		return 0;
	}

	static void Say( string text )
	{
		Flush();
		Console.WriteLine( text );
	}

	// one player's action; then frames until the board is still, and the screen.
	static bool Command( string[] w )
	{
		BoardControl board = BoardControl.Instance;
		if( w[0] == "play" && w.Length > 1 )
		{
			// as the stage map opens a stage
			PlaySceneHandler.stageToPlay = int.Parse( w[1] );
			isOver = false;
			Scene.ChangeTo( "PlayScene" );
		}
		else if( w[0] == "tap" && w.Length > 2 && board != null )
		{
			Vector3 world = board.transform.TransformPoint( BlockControl.GetPos( int.Parse( w[1] ), int.Parse( w[2] ) ) );
			Vector3 screen = Camera.main.WorldToScreenPoint( world );
			Input.SetMouse( screen, true );
			EngineLoop.Frame( FRAME );
			Input.SetMouse( screen, false );
		}
		else if( ( w[0] == "continue" || w[0] == "giveup" ) && popup == "ContinuePopup" )
		{
			isOver = w[0] == "giveup";
			Answer( w[0] == "continue" );
		}
		else
			return false;

		Settle();
		Show();
		return true;
	}

	static void Answer( object result )
	{
		Action<object> callback = answer;
		popup = null;
		answer = null;
		callback( result );
	}

	// runs frames until the board takes a tap, waits for an answer or is over, and nothing moves.
	static void Settle()
	{
		int still = 0;
		for( float t = 0; t < 120f && still < 30; t += FRAME )
		{
			EngineLoop.Frame( FRAME );
			BoardControl board = BoardControl.Instance;
			bool waiting = board == null || popup != null || isOver || board.State == BoardControl.STATE.IDLE;
			still = waiting && BlockControl.AreAllBlocksStable ? still + 1 : 0;
		}
	}

	// what the screen shows: the board (a cell's detail number, c cage, b bubble, # hole), the
	// score, the moves and goals left.
	static void Show()
	{
		BoardControl board = BoardControl.Instance;
		if( board == null )
			return;
		StringBuilder sb = new StringBuilder();
		for( int y = 8; y >= 0; y-- )
		{
			sb.Append( y ).Append( " |" );
			for( int x = 0; x < 9; x++ )
			{
				BlockControl bc = BlockControl.Get( x, y );
				LayeredBlockControl lbc = LayeredBlockControl.Get( x, y );
				string layer = lbc == null ? " " : lbc.BlockType == BlockRef.LAYERTYPE.CAGE ? "c" : lbc.BlockType == BlockRef.LAYERTYPE.BUBBLE ? "b" : "#";
				string cell = bc != null ? ( (int)bc.BlockDetail ).ToString() : layer == "#" ? "#" : ".";
				sb.Append( cell.PadLeft( 3 ) ).Append( layer == "#" ? " " : layer );
			}
			sb.Append( '\n' );
		}
		sb.Append( "   " );
		for( int x = 0; x < 9; x++ )
			sb.Append( x.ToString().PadLeft( 3 ) ).Append( ' ' );
		sb.Append( '\n' );

		GameClearMission mission = PlaySceneHandler.Instance != null ? PlaySceneHandler.Instance.gameClearMission : null;
		List<string> goals = new List<string>();
		for( int i = 0; mission != null && i < mission.missionIconRoots.Length; i++ )
		{
			if( mission.missionIconRoots[i].activeSelf )
				goals.Add( mission.missionIcons[i].spriteName + " " + mission.missionCounts[i].text );
		}
		sb.Append( "score " + board.StageScore + "  moves " + board.TouchCnt + "  goals " + string.Join( ", ", goals.ToArray() ) + "  state " + board.State );
		Say( sb.ToString() );
	}

	// runs frames for that many seconds of game time.
	static void Run( float seconds )
	{
		for( float t = 0; t < seconds; t += FRAME )
			EngineLoop.Frame( FRAME );
	}

	// a log line; the same line again and again is printed once, with its count.
	static void Print( string condition, string stackTrace, LogType type )
	{
		string text = type == LogType.Log ? condition : type.ToString().ToLower() + ": " + condition + ( type == LogType.Exception ? "\n" + stackTrace : "" );
		if( text == lastLine )
		{
			repeats++;
			return;
		}
		Flush();
		lastLine = text;
	}

	static string	lastLine;
	static int		repeats;

	static void Flush()
	{
		if( lastLine != null )
			Console.WriteLine( repeats > 0 ? lastLine + " (x" + ( repeats + 1 ) + ")" : lastLine );
		lastLine = null;
		repeats = 0;
	}
}

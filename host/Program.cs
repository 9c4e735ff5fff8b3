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
		// a popup is modal, and a locked scene takes no input
		bool free = popup == null && !Scene.IsLocked;
		int colour, stage, x, y;
		if( w[0] == "play" && w.Length > 1 && ( w.Length == 2 || w[2] == "booster" ) && int.TryParse( w[1], out stage )
			&& stage >= 1 && stage <= DataContainer<Data.Root>.Data.levelData.Length )
		{
			// as the stage map opens a stage, with the boosters picked for this start
			bool[] boosters = new bool[3];
			for( int i = 3; i < w.Length; i++ )
			{
				int booster = Array.IndexOf( BOOSTERS, w[i] );
				if( booster < 0 )
					return false;
				boosters[booster] = true;
			}
			PlaySceneHandler.boosters = boosters;
			PlaySceneHandler.stageToPlay = stage;
			isOver = false;
			Scene.ChangeTo( "PlayScene" );
		}
		else if( w[0] == "item" && w.Length > 1 && PlaySceneHandler.Instance != null && free )
		{
			// a click on that button of the item bar
			ItemInfo item = Array.Find( PlaySceneHandler.Instance.itemInfos, i => i.itemMode == ItemMode( w[1] ) );
			if( item == null )
				return false;
			PlaySceneHandler.Instance.OnClickItem( item );
		}
		else if( w[0] == "paint" && w.Length > 1 && popup == "PaintPopup" && int.TryParse( w[1], out colour ) && colour >= 0 && colour <= 6 )
		{
			// the popup offers the six colours, and 0 for none
			Answer( colour );
		}
		else if( w[0] == "tap" && w.Length > 2 && board != null && free && int.TryParse( w[1], out x ) && int.TryParse( w[2], out y ) )
		{
			Vector3 world = board.transform.TransformPoint( BlockControl.GetPos( x, y ) );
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
		else if( w[0] == "map" )
		{
			Scene.ChangeTo( "StageScene" );
		}
		else if( w[0] == "gift" && w.Length > 1 && UnityEngine.Object.FindObjectOfType<StageSceneHandler>() != null )
		{
			// a click on the box of that stage; a box that can't be reached has no collider on
			JennyGift box = Array.Find( UnityEngine.Object.FindObjectOfType<StageSceneHandler>().giftBoxes, b => b.myStage.ToString() == w[1] );
			if( box == null )
				return false;
			if( box.boxColl.enabled )
				box.OnClickGiftBox();
		}
		else
			return false;

		Settle();
		Show();
		return true;
	}

	// the boosters a start may pick, in the order of PlaySceneHandler.boosters
	static readonly string[] BOOSTERS = { "marshmallow", "popcorn", "lollipop" };

	// the item bar's button a word names; NONE names none.
	static BoardControl.ITEM_MODE ItemMode( string name )
	{
		switch( name )
		{
			case "hammer":		return BoardControl.ITEM_MODE.HAMMER;
			case "row":			return BoardControl.ITEM_MODE.ROW_BREAKER;
			case "col":			return BoardControl.ITEM_MODE.COL_BREAKER;
			case "lollipop":	return BoardControl.ITEM_MODE.LOLLIPOP;
			case "paint":		return BoardControl.ITEM_MODE.PAINT;
			default:			return BoardControl.ITEM_MODE.NONE;
		}
	}

	static void Answer( object result )
	{
		Action<object> callback = answer;
		popup = null;
		answer = null;
		callback( result );
	}

	// runs frames until the board takes a tap, waits for an answer or is over, and nothing has moved
	// for 2.5 s (a move bomb at zero goes off that long after the board settles).
	static void Settle()
	{
		int still = 0;
		for( float t = 0; t < 120f && still < 150; t += FRAME )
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
		StageSceneHandler map = UnityEngine.Object.FindObjectOfType<StageSceneHandler>();
		if( map != null )
		{
			// each gift box, whether it can be clicked, and how many of its gift the wallet holds
			StringBuilder boxes = new StringBuilder( "map" );
			foreach( JennyGift box in map.giftBoxes )
			{
				string gift = box.GetComponent<StoreItem>().GetStoreName();
				boxes.Append( "  box " + box.myStage + ( box.boxColl.enabled ? " open " : " closed " ) + gift + " " + PriveLio.Wallet.GetItemCount( gift ) );
			}
			Say( boxes.ToString() );
		}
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
				goals.Add( mission.missionIcons[i].spriteName + " " + ( mission.missionCheck[i].gameObject.activeSelf ? "done" : mission.missionCounts[i].text ) );
		}
		sb.Append( "score " + board.StageScore + "  moves " + board.TouchCnt + "  goals " + string.Join( ", ", goals.ToArray() ) + "  state " + board.State + '\n' );
		// each move bomb's counter
		foreach( BlockControl bomb in BlockControl.movebombs )
			sb.Append( "bomb " + bomb.X + "," + bomb.Y + " " + bomb.Life + "  " );
		if( BlockControl.movebombs.Count > 0 )
			sb.Append( '\n' );

		// the item bar: each button's count or buy, on while armed, locked while not active
		sb.Append( "items" );
		ItemInfo[] items = PlaySceneHandler.Instance != null ? PlaySceneHandler.Instance.itemInfos : new ItemInfo[0];
		foreach( ItemInfo item in items )
		{
			sb.Append( "  " + item.invenId + " " + ( item.buySprite.activeSelf ? "buy" : item.itemCount.text ) );
			if( item.itemToggleButton.IsOn )
				sb.Append( " on" );
			if( item.lockSprite.activeSelf )
				sb.Append( " locked" );
		}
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

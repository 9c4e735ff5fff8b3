// Stand-in for the maker's framework scene and popup manager (Scene, base of the scene handlers); not the maker's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene : MonoBehaviour
{
	// Scene handlers in the order they were made; the last live one is the current scene.
	static readonly List<Scene> handlers = new List<Scene>();

	// Popups shown and not yet answered; a scene change closes them.
	static readonly HashSet<object> openPopups = new HashSet<object>();

	// Whoever answers popups (the host, or a test): name, parameter, and the callback to answer with.
	public static Action<string, object, Action<object>> PopupHandler;

	public static string CurrentSceneName { get; private set; }

	// If true, the back key may pop the scene; nothing reads a back key here.
	public static bool EnableAndroidEscapeEvent { get; set; }

	// Set while the game wants input held off.
	public static bool IsLocked { get; private set; }

	public static Camera SceneCamera
	{
		get { return Camera.main; }
	}

	protected Scene()
	{
		handlers.Add( this );
	}

	// Unloads the current scene (its popups and lock go with it) and builds the named one from the game's views.
	public static void ChangeTo( string name )
	{
		EngineLoop.UnloadScene();
		openPopups.Clear();
		IsLocked = false;
		CurrentSceneName = name;
		Debug.Log( "scene: " + name );
		Views.Scenes.Build( name );
	}

	// The live scene handler (the last one made that is not destroyed), or null.
	public static Scene CurrentScene()
	{
		Prune();
		for( int i = handlers.Count - 1; i >= 0; --i )
		{
			if( handlers[i].gameObject.activeInHierarchy )
				return handlers[i];
		}
		return handlers.Count > 0 ? handlers[handlers.Count - 1] : null;
	}

	// Sends a message to the live scene handler of type T.
	public static void SendMessage<T>( string method, object arg = null, SendMessageOptions options = SendMessageOptions.RequireReceiver ) where T : Scene
	{
		Prune();
		for( int i = handlers.Count - 1; i >= 0; --i )
		{
			if( handlers[i] is T )
			{
				handlers[i].gameObject.SendMessage( method, arg, options );
				return;
			}
		}

		if( options == SendMessageOptions.RequireReceiver )
			Debug.LogError( "scene: no " + typeof( T ).Name + " to receive " + method );
	}

	// Hands the popup to PopupHandler; it stays open until its callback has been called. An answer
	// after the scene has changed is dropped.
	public static void ShowPopup( string name, object param, Action<object> callback )
	{
		object popup = new object();
		openPopups.Add( popup );
		if( PopupHandler == null )
		{
			Debug.Log( "popup: " + name );
			return;
		}

		PopupHandler( name, param, delegate( object result )
		{
			if( !openPopups.Remove( popup ) )
				return;

			if( callback != null )
				callback( result );
		} );
	}

	public static bool IsPopupOpen()
	{
		return openPopups.Count > 0;
	}

	public static void Lock()
	{
		IsLocked = true;
	}

	public static void Unlock()
	{
		IsLocked = false;
	}

	// Drops handlers that were destroyed or never attached (Unity's null rule).
	static void Prune()
	{
		handlers.RemoveAll( h => h == null );
	}
}

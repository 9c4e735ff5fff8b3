// Stand-in for the maker's framework object pool (BMPool); not the maker's code.
using System.Collections.Generic;
using UnityEngine;

public static class BMPool
{
	// Every live instance the pool made, by item name, and the name of each instance.
	static readonly Dictionary<string, List<GameObject>> made = new Dictionary<string, List<GameObject>>();
	static readonly Dictionary<string, Stack<GameObject>> free = new Dictionary<string, Stack<GameObject>>();
	static readonly Dictionary<GameObject, string> names = new Dictionary<GameObject, string>( ReferenceEqualityComparer.Instance );

	static GameObject root;

	// Free instances wait inactive under this root, which lives across scenes.
	static Transform Root
	{
		get
		{
			if( root == null )
			{
				root = new GameObject( "BMPool" );
				UnityEngine.Object.DontDestroyOnLoad( root );
			}
			return root.transform;
		}
	}

	// Makes instances until the pool holds at least count of that item (free and in use).
	public static void WarmUpItem( string name, int count )
	{
		List<GameObject> all = Made( name );
		while( all.Count < count )
		{
			GameObject go = Create( name );
			if( go == null )
				return;

			Free( name ).Push( go );
		}
	}

	// A free instance (or a new one) under parent (null: the scene root), keeping its local values, active.
	public static GameObject GetItem( string name, Transform parent )
	{
		Stack<GameObject> stack = Free( name );
		GameObject go = null;
		while( stack.Count > 0 && go == null )
			go = stack.Pop();

		if( go == null )
			go = Create( name );

		if( go == null )
			return null;

		go.transform.SetParent( parent, false );
		go.SetActive( true );
		return go;
	}

	// Deactivates the instance, resets its recyclers and keeps it for the next GetItem of its name.
	public static void Abandon( GameObject go )
	{
		if( go == null )
			return;

		string name;
		if( !names.TryGetValue( go, out name ) )
		{
			Debug.LogWarning( "pool: " + go.name + " was not made by the pool" );
			go.SetActive( false );
			return;
		}

		Stack<GameObject> stack = Free( name );
		if( stack.Contains( go ) )
			return;

		stack.Push( go );
		go.SetActive( false );
		go.transform.SetParent( Root, false );

		// a recycled instance is cleared for its next use
		foreach( BMRecycler recycler in go.GetComponents<BMRecycler>() )
			recycler.Reset();
	}

	// A new inactive instance from the game's views, kept under the pool root.
	static GameObject Create( string name )
	{
		GameObject go = Views.Prefabs.Create( name );
		if( go == null )
		{
			Debug.LogError( "pool: no prefab " + name );
			return null;
		}

		go.SetActive( false );
		go.transform.SetParent( Root, false );
		Made( name ).Add( go );
		names[go] = name;
		return go;
	}

	// Live instances of the item; destroyed ones are dropped.
	static List<GameObject> Made( string name )
	{
		List<GameObject> all;
		if( !made.TryGetValue( name, out all ) )
		{
			all = new List<GameObject>();
			made[name] = all;
		}

		for( int i = all.Count - 1; i >= 0; --i )
		{
			if( all[i] == null )
			{
				names.Remove( all[i] );
				all.RemoveAt( i );
			}
		}
		return all;
	}

	static Stack<GameObject> Free( string name )
	{
		Stack<GameObject> stack;
		if( !free.TryGetValue( name, out stack ) )
		{
			stack = new Stack<GameObject>();
			free[name] = stack;
		}
		return stack;
	}
}

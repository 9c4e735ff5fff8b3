// Stand-in for the maker's framework singleton behaviour base (SingletonMonoBehaviour<T>); not the maker's code.
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static MonoBehaviour instance;

	// The first live instance made becomes the singleton (made with new, or destroyed, counts as none).
	protected SingletonMonoBehaviour()
	{
		if( instance == null )
			instance = this;
	}

	// The live instance; made on a GameObject of its own that lives across scenes when there is none.
	public static T Instance
	{
		get
		{
			if( instance == null )
			{
				GameObject go = new GameObject( typeof( T ).Name );
				UnityEngine.Object.DontDestroyOnLoad( go );
				instance = go.AddComponent<T>();
			}
			return (T)instance;
		}
	}
}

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
}

// Stand-in for the maker's framework singleton behaviour base (SingletonMonoBehaviour<T>); not the maker's code.
using UnityEngine;

// Nothing here reads the singleton, so the base only makes T a MonoBehaviour.
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
}

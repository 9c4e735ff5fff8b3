// Stand-in for the maker's framework recyclable base behaviour (BMRecycler); not the maker's code.
using UnityEngine;

public class BMRecycler : MonoBehaviour
{
	// The game's hook to clear a pooled object's state; called by game code, never as a Unity message.
	public virtual void Reset()
	{
	}
}

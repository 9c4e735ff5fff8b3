// Stand-in for the maker's framework recyclable base behaviour (BMRecycler); not the maker's code.
using UnityEngine;

public class BMRecycler : MonoBehaviour
{
	// Clears a pooled object's state: the pool calls it when the object is abandoned, and game code may
	// too; never a Unity message.
	public virtual void Reset()
	{
	}
}

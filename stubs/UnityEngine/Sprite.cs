// Stand-in for the Unity engine's Sprite (UnityEngine); not Unity's code.

namespace UnityEngine
{
	// Art is blank here: a sprite is known by its name.
	public sealed class Sprite : Object
	{
	}
}

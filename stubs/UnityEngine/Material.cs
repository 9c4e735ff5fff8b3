// Stand-in for the Unity engine's Material (UnityEngine); not Unity's code.

namespace UnityEngine
{
	// Art is blank here: a material is known by its name.
	public class Material : Object
	{
		// Not a Unity API (the engine makes one from a shader): a blank material; set name after.
		public Material()
		{
		}

		// A copy of source.
		public Material(Material source)
		{
			if ((object)source != null)
				name = source.name;
		}
	}
}

// Stand-in for the Unity engine's SerializeField attribute (UnityEngine); not Unity's code.
using System;

namespace UnityEngine
{
	// Marks a private field the editor would save; nothing reads it here.
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}

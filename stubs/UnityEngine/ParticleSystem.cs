// Stand-in for the Unity engine's ParticleSystem (UnityEngine); not Unity's code.

namespace UnityEngine
{
	// Nothing is emitted: it only keeps its colour.
	public class ParticleSystem : Component
	{
		public Color startColor { get; set; } = Color.white;

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}
}

// Stand-in for the Unity engine's ParticleSystem (UnityEngine); not Unity's code.

namespace UnityEngine
{
	// Nothing is emitted: it only keeps whether it plays and its colour.
	public class ParticleSystem : Component
	{
		bool playing;

		public Color startColor { get; set; } = Color.white;

		// Also plays the particle systems of the children.
		public void Play()
		{
			SetPlaying(true);
		}

		// Also stops the particle systems of the children.
		public void Stop()
		{
			SetPlaying(false);
		}

		void SetPlaying(bool value)
		{
			playing = value;
			if (gameObject != null)
				SetPlaying(transform, value);
		}

		static void SetPlaying(Transform t, bool value)
		{
			ParticleSystem ps = t.GetComponent<ParticleSystem>();
			if (ps != null)
				ps.playing = value;
			for (int i = 0; i < t.childCount; i++)
				SetPlaying(t.GetChild(i), value);
		}
	}
}

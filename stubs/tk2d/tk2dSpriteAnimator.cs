// Stand-in for 2D Toolkit's tk2dSpriteAnimator; not 2D Toolkit's code.
using UnityEngine;

// Plays sprite animation clips by name. The stand-in has no frames to show: it remembers which
// clip plays, until Stop.
public class tk2dSpriteAnimator : MonoBehaviour
{
	tk2dSpriteAnimationClip currentClip;
	bool playing;

	// Starts the named clip from its first frame.
	public void Play(string name)
	{
		currentClip = new tk2dSpriteAnimationClip { name = name };
		playing = true;
	}

	// Stops where it is.
	public void Stop()
	{
		playing = false;
	}

	// Stops and goes back to the clip's first frame (with no frames, the same as Stop).
	public void StopAndResetFrame()
	{
		playing = false;
	}
}

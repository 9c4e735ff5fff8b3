// Stand-in for 2D Toolkit's tk2dSpriteAnimator; not 2D Toolkit's code.
using UnityEngine;

// Plays sprite animation clips by name. The stand-in has no frames to show, so playing and
// stopping show nothing.
public class tk2dSpriteAnimator : MonoBehaviour
{
	public void Play(string name)
	{
	}

	public void Stop()
	{
	}

	public void StopAndResetFrame()
	{
	}
}

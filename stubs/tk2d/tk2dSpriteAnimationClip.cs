// Stand-in for 2D Toolkit's tk2dSpriteAnimationClip; not 2D Toolkit's code.

// A named animation clip (the stand-in keeps only its name).
public class tk2dSpriteAnimationClip
{
	public string name;
}

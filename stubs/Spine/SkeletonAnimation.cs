// Stand-in for Spine's SkeletonAnimation (Spine.Unity); not Spine's code.
using UnityEngine;

namespace Spine.Unity
{
	// A skeleton that plays one named animation at a time; the stand-in keeps the name.
	public class SkeletonAnimation : MonoBehaviour
	{
		string animationName;

		// Setting a name starts that animation.
		public string AnimationName
		{
			get { return animationName; }
			set { animationName = value; }
		}
	}
}

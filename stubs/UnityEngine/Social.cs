// Stand-in for the Unity engine's Social and SocialPlatforms.ISocialPlatform (UnityEngine); not Unity's code.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		// The platform social calls go to; null until someone sets one.
		public static ISocialPlatform Active { get; set; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
	}
}

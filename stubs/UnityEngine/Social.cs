// Stand-in for the Unity engine's Social and SocialPlatforms.ISocialPlatform (UnityEngine); not Unity's code.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		// The platform social calls go to; null until someone sets one.
		public static ISocialPlatform Active { get; set; }

		// Forwards to Active; with none, answers false.
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (Active == null)
			{
				if (callback != null)
					callback(false);
				return;
			}
			Active.ReportProgress(achievementID, progress, callback);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
	}
}

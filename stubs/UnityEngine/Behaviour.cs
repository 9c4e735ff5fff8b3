// Stand-in for the Unity engine's Behaviour (UnityEngine); not Unity's code.

namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool enabledSelf = true;

		// Turning a MonoBehaviour on or off runs its OnEnable / OnDisable.
		public bool enabled
		{
			get { return enabledSelf; }
			set
			{
				if (enabledSelf == value)
				{
					return;
				}
				enabledSelf = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
				{
					EngineLoop.Refresh(mb);
				}
			}
		}
	}
}

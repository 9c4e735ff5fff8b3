// Stand-in for 2D Toolkit's tk2dUIToggleButton; not 2D Toolkit's code.
using UnityEngine;

// A button that stays on or off.
public class tk2dUIToggleButton : MonoBehaviour
{
	bool isOn;

	public bool IsOn
	{
		get { return isOn; }
		set { isOn = value; }
	}
}

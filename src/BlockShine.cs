using UnityEngine;

/// <summary>
/// The gleam that sweeps across a shining cube while it changes colour: Reset starts the sweep
/// from the left edge, and it repeats until Release puts the gleam back.
/// </summary>
public class BlockShine : MonoBehaviour
{
	// Seconds for one pass over the block.
	public float sweepTime = 0.45f;
	// How far the gleam travels each side of its home, in the block's local units.
	public float sweepWidth = 0.5f;

	private Vector3 home;
	private bool hasHome;
	private bool playing;
	private float elapsed;

	public void Reset()
	{
		if (!this.hasHome)
		{
			this.home = this.transform.localPosition;
			this.hasHome = true;
		}

		this.elapsed = 0f;
		this.playing = true;
		this.Place();
	}

	public void Release()
	{
		this.playing = false;
		if (this.hasHome)
		{
			this.transform.localPosition = this.home;
		}
	}

	private void Update()
	{
		if (!this.playing)
		{
			return;
		}

		this.elapsed += Time.deltaTime;
		this.Place();
	}

	private void Place()
	{
		float t = (this.elapsed % this.sweepTime) / this.sweepTime;
		Vector3 pos = this.home;
		pos.x += Mathf.Lerp(-this.sweepWidth, this.sweepWidth, t);
		this.transform.localPosition = pos;
	}
}

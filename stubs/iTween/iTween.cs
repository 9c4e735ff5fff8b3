// Stand-in for iTween (global class); not iTween's code.
using System;
using System.Collections;
using UnityEngine;

// A rotation added to a GameObject by RotateBy. It turns the object a little every Update, and
// ends when its time is up (unless it loops) or when the object is disabled or destroyed.
public class iTween : MonoBehaviour
{
	public enum LoopType
	{
		// Starts over each time the rotation ends.
		loop
	}

	Vector3 turns;
	float time = 1f;
	bool isLoop;
	float elapsed;
	Quaternion startRotation;
	bool isDone;

	// Rotates the object by the hashtable's "x", "y", "z" (whole turns) over "time" seconds
	// (default 1), linearly; "looptype" loop repeats it.
	public static void RotateBy(GameObject target, Hashtable args)
	{
		if (target == null)
			return;
		iTween tween = target.AddComponent<iTween>();
		tween.Setup(target.transform.localRotation, args ?? new Hashtable());
	}

	void Setup(Quaternion from, Hashtable args)
	{
		startRotation = from;
		// An all-zero rotation means no rotation.
		if (from.x == 0f && from.y == 0f && from.z == 0f && from.w == 0f)
			startRotation = Quaternion.Euler(0f, 0f, 0f);

		turns.x = Number(args, "x", turns.x);
		turns.y = Number(args, "y", turns.y);
		turns.z = Number(args, "z", turns.z);
		time = Number(args, "time", time);

		object loopType = args["looptype"];
		isLoop = loopType is LoopType && (LoopType)loopType == LoopType.loop;
	}

	static float Number(Hashtable args, string key, float fallback)
	{
		object value = args[key];
		if (value is IConvertible && !(value is string))
			return Convert.ToSingle(value);
		return fallback;
	}

	void Update()
	{
		if (isDone)
			return;

		elapsed += Time.deltaTime;
		float part;
		if (time <= 0f)
		{
			part = 1f;
		}
		else if (isLoop)
		{
			elapsed %= time;
			part = elapsed / time;
		}
		else
		{
			part = Mathf.Min(1f, elapsed / time);
		}

		transform.localRotation = startRotation * Quaternion.Euler(turns.x * 360f * part, turns.y * 360f * part, turns.z * 360f * part);

		if (!isLoop && part >= 1f)
			Finish();
	}

	// Disabling the object ends the rotation.
	void OnDisable()
	{
		Finish();
	}

	void Finish()
	{
		if (isDone)
			return;
		isDone = true;
		Destroy(this);
	}
}

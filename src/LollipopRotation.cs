using UnityEngine;
using System.Collections;

public class LollipopRotation : MonoBehaviour {

	public LollipopRotation() {}

	void OnEnable() {
		RotateLollipop ();
	}

	void OnDisable() {
		transform.localRotation = Quaternion.identity;
	}

	public void RotateLollipop() {
		// Starts from no rotation, so the iTween loop begins from a known state.
		transform.localRotation = Quaternion.identity;
		Hashtable hash = new Hashtable ();
		// With iTween, RotateBy z 2 means two full turns, so this gives two turns every 3 s,
		// looping linearly.
		hash.Add ("z", 2f);
		hash.Add ("time", 3f);
		hash.Add ("easetype", "linear");
		hash.Add ("looptype", iTween.LoopType.loop);
		
		iTween.RotateBy(gameObject, hash);
	}
}

/*
 * Animates a collected mission item flying from the board to its goal slot, as a pooled object
 * returned through BMPool.Abandon. Init hides all visuals, stops the particles, and places and
 * scales the object. One of the Play methods then shows a sprite or animation and builds an
 * HOTween sequence. The sequence dips the object, moves it to the target, pulses the image scale,
 * and fires particles and a sound. Its completion runs the caller's callback and then returns the
 * object to the pool, so the object is in use until then.
 */
using UnityEngine;
using Holoville.HOTween;
using PriveLio.Diagnostics;

public class GainedMission : BMRecycler {

	public tk2dSpriteAnimator aniBlockImage;
	public tk2dSprite blockImage;
	public tk2dSprite state;
	public ParticleSystem clearMission;

	private bool isCake;

	public void Init(Vector3 pos, bool is_cake = false)
	{
		isCake = false;

		blockImage.gameObject.SetActive(false);
		state.gameObject.SetActive(false);
		aniBlockImage.gameObject.SetActive(false);
		
		clearMission.Stop ();

		transform.localPosition = pos;
		transform.localScale = Vector3.one * (AccessOption.CELL_SCALE / BoardControl.BLOCK_SCALE_ADJUST);
		blockImage.transform.localScale = Vector3.one;
		
		isCake = is_cake;
	}
	
	public void PlayClearMission()
	{
		clearMission.Play();
	}
	
	/// <summary>
	/// Waits dur seconds, then runs the optional callback before the object goes back to the pool.
	/// </summary>
	public void Abandon(float dur, System.Action callback = null)
	{
		TaskManager.DoSecondsAfter (() => {
			if(callback != null) {
				callback();
			}
			BMPool.Abandon (gameObject);
		}, dur);
	}
	
	//기존 Blocker
	public void PlayBlocker(Vector3 targetPos, float size, bool isClearBlockerGame, string collectSound, string[] sprites, System.Action callback = null, bool isRenewal = false)
	{
		blockImage.gameObject.SetActive(true);
		blockImage.spriteName = sprites[0];
		// sprites needs at least two entries; an empty second entry leaves the state overlay
		// hidden as Init left it.
		if(sprites[1] != string.Empty) {
			state.gameObject.SetActive(true);		
			state.spriteName = sprites[1];
		}
		// Divides out this object's y scale, so a child image tweened to size*0.9 ends near that
		// size in world terms. For example, scale 0.5 and size 1 give local 1.8, which is 0.9 in
		// the world.
		size /= transform.localScale.y;
		targetPos.z -= 1.5f;
		
		Vector3 middlePos = transform.position;
		middlePos.z -= 1.5f;

		Sequence sequence = new Sequence(new SequenceParms()
		                                 		.OnComplete (() => {
			
			if(callback != null) {
				callback();
			}
			
			BMPool.Abandon (gameObject); 
		}));
		Vector3 targetMiddlePos = middlePos;
		targetMiddlePos.y -= AccessOption.CELL_SCALE * 1.5f;
		
		// Timeline: a 0.4s ease-out dip of 1.5 cells, then a 0.5s flight while the image shrinks
		// to 0.9*size. A 1.2*size pop runs at 0.7s. A settle back to 0.9*size starts at 0.85s,
		// which also starts the particles and the sound. A 0.25s tail follows before completion.
		TweenParms parms = new TweenParms().Prop("position" , targetMiddlePos).Ease( EaseType.EaseOutSine );
		sequence.Insert (0f, HOTween.To (transform, 0.4f, parms));
		parms = new TweenParms().Prop("position" , targetPos).Ease( EaseType.EaseInOutQuad );
		sequence.Insert (0.4f, HOTween.To (transform, 0.5f, parms));
		// With isRenewal, the goal UI is told to refresh when the shrink ends on arrival, before
		// the sequence completes.
		parms = new TweenParms().Prop("localScale" , Vector3.one * size * 0.9f).OnComplete (() => {
			if(isRenewal) {
				Scene.SendMessage<PlaySceneHandler>("UpdateClearMissionUI", null, SendMessageOptions.RequireReceiver);
			}
		});
		
		sequence.Insert (0.4f, HOTween.To (blockImage.transform, 0.5f, parms));
		
		parms = new TweenParms().Prop("localScale" , Vector3.one * size * 1.2f);
		sequence.Insert (0.7f, HOTween.To (blockImage.transform, 0.1f, parms));
		
		parms = new TweenParms().Prop("localScale" , Vector3.one * size * 0.9f).OnStart (() => {
			PlayClearMission();
			BMSoundHelper.Play(collectSound);
		});
		sequence.Insert (0.85f, HOTween.To (blockImage.transform, 0.1f, parms));
		
		
		sequence.AppendInterval(0.25f);
		sequence.Play ();
	}
	
	//Sinker Blocker
	public void PlaySinker(Vector3 targetPos, int bottomPos, float size, bool isClearBlockerGame, string collectSound, string[] sprites, System.Action callback, bool isRenewal = false)
	{
		blockImage.gameObject.SetActive(true);
		blockImage.spriteName = sprites[0];
		if(sprites[1] != string.Empty) {
			state.gameObject.SetActive(true);		
			state.spriteName = sprites[1];
		}
		size /= transform.localScale.y;
		targetPos.z -= 1.5f;
		
		Vector3 middlePos = transform.position;
		middlePos.z -= 1.5f;
		
		Sequence sequence = new Sequence(new SequenceParms()
		                                 		.OnComplete (() => {
			
			if(callback != null) {
				callback();
			}
			
			BMPool.Abandon (gameObject); 
		}));

		Vector3 targetMiddlePos = middlePos;
		// The dip scales with bottomPos, at ten cells per unit, so bottomPos 2 falls 20 cells
		// before heading to the target.
		targetMiddlePos.y -= AccessOption.CELL_SCALE * 10f * bottomPos;

		Debug.Log (" targetMiddlePos : " + targetMiddlePos);
		
		// This runs the same shape as PlayBlocker but faster: a 0.3s dip, a 0.3s flight with
		// shrink, a pop at 0.6s, and a settle at 0.75s with particles and sound.
		TweenParms parms = new TweenParms().Prop("position" , targetMiddlePos).Ease( EaseType.EaseOutSine );
		sequence.Insert (0f, HOTween.To (transform, 0.3f, parms));
		parms = new TweenParms().Prop("position" , targetPos).Ease( EaseType.EaseInOutQuad );
		sequence.Insert (0.3f, HOTween.To (transform, 0.3f, parms));
		parms = new TweenParms().Prop("localScale" , Vector3.one * size * 0.9f).OnComplete (() => {
			if(isRenewal) {
				Scene.SendMessage<PlaySceneHandler>("UpdateClearMissionUI", null, SendMessageOptions.RequireReceiver);
			}
		});
		
		sequence.Insert (0.3f, HOTween.To (blockImage.transform, 0.3f, parms));
		
		parms = new TweenParms().Prop("localScale" , Vector3.one * size * 1.2f);
		sequence.Insert (0.6f, HOTween.To (blockImage.transform, 0.05f, parms));
		
		parms = new TweenParms().Prop("localScale" , Vector3.one * size * 0.9f).OnStart (() => {
			PlayClearMission();
			BMSoundHelper.Play(collectSound);
		});
		sequence.Insert (0.75f, HOTween.To (blockImage.transform, 0.1f, parms));
		sequence.AppendInterval(0.25f);
		sequence.Play ();
	}
	
	public void PlayJollyFish(Vector3 targetPos, System.Action callback, bool isRenewal = false)
	{
		aniBlockImage.Play ("JollyFish");
		aniBlockImage.gameObject.SetActive(true);
		
		targetPos.z -= 1.5f;
		
		Vector3 middlePos = transform.position;
		middlePos.z -= 1.5f;
		
		Sequence sequence = new Sequence(new SequenceParms()
		                                 		.OnComplete (() => {
			
			if(callback != null) {
				callback();
			}
			
			BMPool.Abandon (gameObject); 
		}));

		Vector3 targetMiddlePos = middlePos;
		targetMiddlePos.y -= AccessOption.CELL_SCALE * 1.5f;
		
		TweenParms parms = new TweenParms().Prop("position" , targetMiddlePos).Ease( EaseType.EaseOutSine );
		sequence.Insert (0f, HOTween.To (transform, 0.4f, parms));
		parms = new TweenParms().Prop("position" , targetPos).Ease( EaseType.EaseInOutQuad );
		sequence.Insert (0.4f, HOTween.To (transform, 0.4f, parms));
		parms = new TweenParms().Prop("localScale" , Vector3.one * 0.7f).OnComplete (() => {
			if(isRenewal) {
				Scene.SendMessage<PlaySceneHandler>("UpdateClearMissionUI", null, SendMessageOptions.RequireReceiver);
				BMSoundHelper.Play("goal_get");
			} else {
				BMSoundHelper.Play("move_target_collect");
			}
		});
		
		// This scale tween acts on the root transform across the whole 0.8s dip and flight. Its
		// end plays the renewal or the plain collect sound.
		sequence.Insert (0f, HOTween.To (transform, 0.8f, parms));
		sequence.AppendInterval(0.1f);
		sequence.Play ();
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data;
using PriveLio;
using Holoville.HOTween;

public class StarDust : MonoBehaviour {
	public tk2dSprite starDust; // 기본 스타 더스트
	private Holoville.HOTween.Tweener stardustIdleTweener; // idle
	private Holoville.HOTween.Sequence stardustRemoveTweener; // 제거되는 애니메이션을 담당
	private Vector3 orgPos;

	void Awake() {
	}

	void OnEnable() {
		this.StartCoroutine ("CoAnimationStarDustEye");
	}

	/// <summary>
	/// Kills both tweens so a pooled or disabled star leaves no tween still driving its transform.
	/// </summary>
	void OnDisable() {
		if (stardustIdleTweener != null) {
			stardustIdleTweener.Kill();
			stardustIdleTweener = null;
		} // idle animation kill

		if (stardustRemoveTweener != null) {
			stardustRemoveTweener.Kill();
			stardustRemoveTweener = null;
		}

		this.StopCoroutine ("CoAnimationStarDustEye");
	}

	/// <summary>
	/// Init the StarDust with BoardControl.
	/// </summary>
	/// <param name="isActive">If set to <c>true</c> is active.</param>
	public void Init (bool isActive) {
		starDust.spriteName = "stardust_gray";
		starDust.gameObject.SetActive (isActive);
		//고정, 멈춤
		if (isActive) {
			
			//시작되면 애니메이션 시작
			AnimationStardustIdle ();
			
			// 전부 정지
		} else {
			StopAnimationStardustIdle ();
		}
	}
	
	public void AnimationStardustIdle() {
	}

	/// <summary>
	/// Animations the stardust idle.
	/// </summary>
	/// <returns>The stardust idle.</returns>
	private IEnumerator CoAnimationStarDustEye() {
		// The eye blink only loops while an idle tweener exists; once it is null, the coroutine
		// ends after the current cycle.
		while (null != stardustIdleTweener) {
			
			//일정시간 이후에 이미지 바꾸면 끝
			starDust.spriteName = "stardust_gray";
			yield return new WaitForSeconds (1f);
			starDust.spriteName = "stardust_gray_ani";
			yield return new WaitForSeconds (0.2f);	
		}
	}
	
	public void StopAnimationStardustIdle() {
		if (null != stardustIdleTweener) {
			stardustIdleTweener.Kill();
			stardustIdleTweener = null;
		}
	}

	public void StopAnimationRemoveStarDust() {
		if (null != stardustRemoveTweener) {
			stardustRemoveTweener.Kill();
			stardustRemoveTweener = null;
		}
	}

	/// <param name="isToRight">If set to <c>true</c> move to right does not ignore.</param>
	public void AnimationRemoveStarDust(bool isToRight) {
		this.StartCoroutine (CoRemoveStarDust (isToRight));
	}

	/// <summary>
	/// Cos the remove star dust.
	/// </summary>
	/// <returns>The remove star dust.</returns>
	/// <param name="isToRight">If set to <c>true</c> is to right.</param>
	private IEnumerator CoRemoveStarDust(bool isToRight) {
		// 시작 위치 조정
		Vector3 startPos = this.starDust.transform.localPosition;
		startPos.z -= 1.5f;
		
		// 시퀀스 생성
		Holoville.HOTween.Sequence blockerSeq = new Holoville.HOTween.Sequence();
		stardustRemoveTweener = blockerSeq;
		// 중간 위치 조정

		Vector3 targetMiddlePos = startPos;
		// Jumps 1.5 cells up, drifting 0.7 cells sideways, then falls 2.2 cells, ending 0.7 cells
		// below its start.
		targetMiddlePos.y += AccessOption.CELL_SCALE * 1.5f;

		float targetX = targetMiddlePos.x; // starDust.x

		float adjustX = 0;
		if (isToRight)
		{
			adjustX = AccessOption.CELL_SCALE * 0.7f;
		}
		else
		{
			adjustX = -AccessOption.CELL_SCALE * 0.7f;
		}
		targetMiddlePos.x = targetX + adjustX;
		
		// 목표 위치
		Vector3 targetPos = targetMiddlePos;
		targetPos.y -= AccessOption.CELL_SCALE * 2.2f;

		
		// 튜닝
		// 파라메터 1 : position, 2 : easing
		TweenParms parm = new TweenParms().Prop("localPosition", targetMiddlePos).Ease(EaseType.EaseOutQuint);
		blockerSeq.Insert(0, Holoville.HOTween.HOTween.To(this.starDust.transform, 0.4f, parm));

		// 애니메이션 따라 회전하여 날라가기
		blockerSeq.Insert(0, this.starDust.gameObject.Round(1, 0.8f, true));
		
		parm = new TweenParms().Prop("localPosition", targetPos).Ease(EaseType.EaseInQuint).OnComplete(delegate()
		                                                                                              {
			// Only the sprite is hidden, so this component stays enabled.
			starDust.gameObject.SetActive(false);
		});

		blockerSeq.Insert(0.4f, Holoville.HOTween.HOTween.To(this.starDust.transform, 0.4f, parm));
		blockerSeq.AppendInterval (0.5f); // 지연시간 0.5초
		
		// 행동
		blockerSeq.Play();

		yield return new WaitForSeconds (0.5f);
	}
}

/*
 * Animates a pooled star from its start point to a target cell. Init sets the start position, and
 * both Move methods read it as the flight's origin. Both methods play the same flight and return
 * the object to the pool at the end. Only MoveToTargetForOnlyLollipop crashes the target block
 * when the star lands, using the blocker icon for that block's detail.
 */
using UnityEngine;
using Holoville.HOTween;

public class LollipopShootingStar : BMRecycler 
{
	public LollipopShootingStar() {}

	// 시작 위치 설정.
	public void Init (Vector3 startPosition)
	{
		transform.localPosition = startPosition;
	}
	
	public void MoveToTargetForOnlyLollipop(Vector3 _toPos, BlockControl _crashBlock, BoardControl.ITEM_MODE _itemMode, bool _isLayeredBlock)
	{
		Vector3 startPos = this.transform.localPosition;
		startPos.z = -1.5f;
		Vector3 endPos = _toPos;
		_toPos.z = -1.5f;

		Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence ();

		// The flight first dips 0.2 right and down over 0.2 s, then travels to endPos over 0.6 s.
		Vector3 middlePos = startPos;
		middlePos.y -= 0.2f;
		middlePos.x += 0.2f;

		TweenParms parm = new TweenParms().Prop("localPosition", middlePos).Ease(EaseType.EaseOutQuint);
		seq.Insert (0, HOTween.To (this.transform, 0.2f, parm));
		
		parm = new TweenParms().Prop("localPosition", endPos).Ease(EaseType.EaseInQuint);
		seq.Insert (0.2f, HOTween.To (this.transform, 0.6f, parm));			
		
		// After a 0.2 s hold at the end, a 0.1 s tween from 1 s to the same endPos exists only to
		// fire the completion callback at 1.1 s.
		seq.AppendInterval (0.2f);

		parm = new TweenParms ().Prop ("localPosition", endPos).Ease (EaseType.EaseInQuint).OnComplete (delegate() {

			_crashBlock.Crash (_itemMode, _isLayeredBlock, GameClearMission.Instance.GetBlockerIcon((int)_crashBlock.BlockDetail));

			if (BoardControl.Instance.isDoubleLollipop == false){}

			BMPool.Abandon (this.gameObject);
		});
		seq.Insert (1f, HOTween.To (this.transform, 0.1f, parm));															
		
		seq.Play ();
	}

	public void MoveToTargetForLollipopAndOther(Vector3 _toPos)
	{
		Vector3 startPos = this.transform.localPosition;
		startPos.z = -1.5f;
		Vector3 endPos = _toPos;
		_toPos.z = -1.5f;

		Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence ();

		Vector3 middlePos = startPos;
		middlePos.y -= 0.2f;
		middlePos.x += 0.2f;

		TweenParms parm = new TweenParms().Prop("localPosition", middlePos).Ease(EaseType.EaseOutQuint);
		seq.Insert (0, HOTween.To (this.transform, 0.2f, parm));
		
		parm = new TweenParms().Prop("localPosition", endPos).Ease(EaseType.EaseInQuint);
		seq.Insert (0.2f, HOTween.To (this.transform, 0.6f, parm));			
		
		seq.AppendInterval (0.2f);

		// This callback does no crash. It only returns the star to the pool once the shared flight
		// and hold have ended.
		parm = new TweenParms ().Prop ("localPosition", endPos).Ease (EaseType.EaseInQuint).OnComplete (delegate() {

			BMPool.Abandon (this.gameObject);
		});

		seq.Insert (1f, HOTween.To (this.transform, 0.1f, parm));															
		
		seq.Play ();
	}
}

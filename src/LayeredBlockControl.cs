/*
 * Manages a pooled layer object, such as a cage or bubble, that sits over a board cell. Init
 * places it, registers it in the static blocks grid and flags the BlockControl in the same cell as
 * layered. Crush lowers its life, and at zero CoCrushLayer waits for that cell's block, clears the
 * flag, unregisters the layer and flies its sprite to a target before returning the object to the
 * pool. ShootBubble flies a layer to a block and calls Init there when it arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween;

public class LayeredBlockControl : BMRecycler {
	public tk2dSprite image;
	public GameObject bubbleParticle, achieveParticle;
	public tk2dSprite tartgetImage; // bubble용
	private Vector3 basicScale;

	/// <summary>
	/// Shared cell lookup indexed [x, y]. When a layer is crushed or recycled it leaves this grid,
	/// and its X and Y then read -1.
	/// </summary>
	public static LayeredBlockControl[,] blocks = new LayeredBlockControl[AccessOption.CELL_X, AccessOption.CELL_Y];
	int _x = -1;
	int _y = -1;
	private int blockNum;
	public int BlockNum { get { return blockNum; } }
	private BlockRef.LAYERTYPE blockType;

	public BlockRef.LAYERTYPE BlockType { get { return blockType; } }
	private int life;
	public int Life { get {return life;}}
	public int X { get { return _x; } }
	public int Y { get { return _y; } }
	/// <summary>
	/// Holds the shake from AnimationNotMove. It is killed on enable and disable so a pooled object
	/// never resumes an earlier shake.
	/// </summary>
	private Holoville.HOTween.Sequence notMoveSeq;

	void OnEnable() {
		if (null != notMoveSeq) {
			Holoville.HOTween.HOTween.Kill (notMoveSeq);
			notMoveSeq = null;
		}
	}

	void OnDisable() {
		if (null != notMoveSeq) {
			Holoville.HOTween.HOTween.Kill (notMoveSeq);
			notMoveSeq = null;
		}
	}

	public static bool HasOutRange(int x, int y) {
		return (x < 0 || y < 0 || AccessOption.CELL_X <= x || AccessOption.CELL_Y <= y);
	}

	public static LayeredBlockControl Get(int x, int y) {
		if (HasOutRange (x, y)) {
			return null;
		}

		if(blocks[x, y] == null)
		{
			return null;
		}

		return blocks [x, y];
	}

	/// <summary>
	/// Starting life per layer type, indexed by the integer value of blockType. A type whose entry
	/// is 1 is removed on its first Crush.
	/// </summary>
	public static readonly int[] lifes = new int[] {
		0, // no layer
		1, // CAGE
		1, // BUBBLE
		0, // EMPTY
	};

	//_blockNum = 해당 물체의 라벨번호
	public void Init(int x, int y, byte _blockNum) {
		//같은 물체에서 재사용을 위한 변수
		basicScale = Vector3.one * (AccessOption.CELL_SCALE / BoardControl.BLOCK_SCALE_ADJUST);
		blockNum = _blockNum;
		tartgetImage.transform.localPosition = new Vector3(0, 0, -3f) ;
		//x 좌표
		_x = x;
		//y 좌표
		_y = y;
		Debugger.Assert(!HasOutRange(_x, _y), "LayeredBlock position out of range : " + _x + "," + _y);
		blocks [_x, _y] = this;
		//배경물체의 타입 CAGE, BUBBLE, EMPTY 1, 2, 3
		blockType = (BlockRef.LAYERTYPE)blockNum;

		if (blockType == BlockRef.LAYERTYPE.EMPTY) {
			image.gameObject.SetActive (false);
		} else {
			Vector3 pos = GetPos (x, y, blockType);

			transform.localPosition = pos;

			//BOARD SIZE에 따라 물체크기 조정
			transform.localScale = Vector3.one * (AccessOption.CELL_SCALE / BoardControl.BLOCK_SCALE_ADJUST);

			//adjust scale for using [layered_cover]
			if (blockType == BlockRef.LAYERTYPE.CAGE) {
				image.transform.localScale = new Vector3(1,1.07f,1);
			} else {
				image.transform.localScale = Vector3.one;
			}
			image.transform.localPosition = new Vector3(0,-0.1f,0);
			life = lifes[(int)blockType];
			SetSprite ();
		}
		// The layer and the block beneath it are separate objects. CoCrushLayer clears this flag
		// on the block again.
		if (null != BlockControl.blocks [x, y])	{
			BlockControl.blocks [x, y].isLayered = true;			
		}
	}

	public void SetSprite(){
		string _name = BlockType.ToString ();
		image.spriteName = _name.ToLower ();
	}

	// position 위치 바꾸기 - not used  
	private void Set(int nx, int ny) {
		Debugger.Assert(!HasOutRange(nx, ny), "LayeredBlock position out of range : " + nx + "," + ny);
		if (nx != _x || ny != _y) {
			blocks [_x, _y] = null;
			_x = nx; _y = ny;
			blocks [_x, _y] = this;
		}
	}

	/// <summary>
	/// Maps a cell to a local position. With x 2 and y 3, posX is 2.25 × (CELL_SCALE + 0.05), posY
	/// is 3.06 × CELL_SCALE and posZ is -0.33. Row 0 is fixed at -0.09, and a bubble always sits at
	/// -1.
	/// </summary>
	public static Vector3 GetPos(float x, float y, BlockRef.LAYERTYPE _layerType = BlockRef.LAYERTYPE.CAGE) {
		// 위치를 조정 함수
		float posX = (x + 0.25f) * (AccessOption.CELL_SCALE + (0.05f));
		float posY = ((y + (0.02f * y)) * AccessOption.CELL_SCALE);

		float posZ = -0.11f * y;

		if (y == 0) {
			posZ = -0.09f;
		}

		if (_layerType == BlockRef.LAYERTYPE.BUBBLE)
		{
			posZ = -1f;
		}

		return new Vector3 (posX, posY, posZ);
	}

	//같은 물체 다시 재사용 하기 위한 함수
	public override void Reset() {
		base.Reset ();

		// Another layer may already hold this cell, so the slot is cleared only while it still
		// refers to this instance.
		if (!HasOutRange (_x, _y) && blocks [_x, _y] == this) {
			blocks [_x, _y] = null;
		}
		_x = -1;
		_y = -1;
		image.gameObject.SetActive (true);
		tartgetImage.gameObject.SetActive (false);
		bubbleParticle.SetActive (false);
		achieveParticle.gameObject.SetActive (false);
		
		//adjust scale for using [layered_cover]
		image.transform.localScale = Vector3.one;
		image.transform.localPosition = new Vector3(0,-0.1f,0);
		//BOARD SIZE에 따라 물체크기 조정
		transform.localScale = Vector3.one * (AccessOption.CELL_SCALE / BoardControl.BLOCK_SCALE_ADJUST);
	}

	public void Crush(GameObject target) {
		if (HasOutRange (X, Y)) {
			return;
		}

		Debugger.Assert (blocks [X, Y] == this);

		if (blockType == BlockRef.LAYERTYPE.EMPTY) {
			return;
		}

			// A life of 1 reaches 0 here and starts the crush animation. A layer with life left
			// only loses one point.
			life--;
		float targetSize;
		Vector3 targetPos;
		
		
		if (target != null) {
			// Without a target, the sprite flies to the world origin at size 1. With a target, the
			// size is the target's height scale relative to this layer's.
			targetSize = target.transform.localScale.y / transform.localScale.y;
			targetPos = target.transform.position;
		} else {
			targetSize = 1f;
			targetPos = new Vector3(0, 0, 0);
		}

		if (life == 0) {
			// 코루틴
			TaskManager.StartCoroutine(CoCrushLayer(targetPos, targetSize, blockType));
		}
	}

	// 코루틴
	private IEnumerator CoCrushLayer(Vector3 targetPos, float size, BlockRef.LAYERTYPE layerType) {

		// Waits frame by frame until the cell has a BlockControl, because the next line clears
		// that block's isLayered flag.
		while (null == BlockControl.blocks [X, Y]) {
			yield return null;
		}

		BlockControl.blocks [X, Y].isLayered = false;

		//이미지를 끄고
		image.gameObject.SetActive (false);
		tartgetImage.gameObject.SetActive (true);
		//타입을 소문자로
		tartgetImage.spriteName = layerType.ToString ().ToLower ();

		Debugger.Assert (true, "LayeredBlockControl.CoCrushBubble : targetPos is null");
		
		// 객체 정리
		blocks [X, Y] = null;
		// The cell is freed as the animation starts, so Get already returns null while the sprite
		// is still flying.
		_x = -1; _y = -1;
		
		// 타겟 위치 조정
		targetPos.z -= 1.5f;
		
		//시작 위치
		Vector3 startPos = image.transform.position;
		startPos.z -= 1.5f;
		startPos.y += 0.02f;


		// 시퀀스 생성
		Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms()
		                                                                .OnComplete(delegate()
		                                                                            {
			//트윈 끝나면 실행
			//이미지 끄기
			tartgetImage.gameObject.SetActive(false);
			//풀에 반납
			BMPool.Abandon(this.gameObject);

		}));


		// 타겟의 중간 위치 조정
		Vector3 targetMiddlePos = startPos;
		// The first leg takes 0.3 s and drops one and a half cells with a fast start. The second
		// leg starts at 0.3 s and takes 0.5 s to reach the target with a slow start. At its end it
		// shows the achieve particle, refreshes the mission UI and plays a sound.
		targetMiddlePos.y -= AccessOption.CELL_SCALE * 1.5f;
		
		TweenParms parm = new TweenParms().Prop("position", targetMiddlePos).Ease(EaseType.EaseOutQuint);
		seq.Insert(0, HOTween.To(this.tartgetImage.transform, 0.3f, parm));

		parm = new TweenParms().Prop("position", targetPos).Ease(EaseType.EaseInQuint).OnComplete(delegate()
		                                                                                      {
			achieveParticle.SetActive(true);
			
			
			Scene.SendMessage<PlaySceneHandler> ("UpdateClearMissionUI");
			
			BMSoundHelper.Play ("goal_get");

		});

		//앞에꺼 다 끝나고 1step
		seq.Insert(0.3f, HOTween.To(this.tartgetImage.transform, 0.5f, parm));
		
		// A 0.25 s pause after the 0.8 s of tweens delays the sequence's OnComplete, which hides
		// the sprite and returns the object to the pool.
		seq.AppendInterval (0.25f);
		seq.Play();
		
		//폭파 파티클 실행
		if (layerType == BlockRef.LAYERTYPE.BUBBLE) {
			// For bubbles only, the burst particle and two sounds start 0.04 s after the flight
			// begins, while the sequence keeps running.
			yield return new WaitForSeconds(0.04f);
			bubbleParticle.SetActive(true);
			BMSoundHelper.Play ("bubble_sfx1");
			BMSoundHelper.Play ("bubble_sfx2");
		}
		yield return new WaitForSeconds(0.8f);
	}

	public void AnimationNotMove() {
		if (null != notMoveSeq) {
			Holoville.HOTween.HOTween.Kill (notMoveSeq);
		}
		transform.localRotation = Quaternion.Euler (0, 0, 0);
		
		
		notMoveSeq = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms()
		                                            .OnComplete(delegate() {
			
			this.transform.localScale = basicScale;
			transform.localRotation = Quaternion.Euler (0, 0, 0);
		}));
		// The shake shrinks the layer to 0.9 from 0 to 0.1 s. Four Rotate steps of -10, 20, -20
		// and 10 then run back to back until 0.4 s. These amounts sum to zero, and OnComplete
		// still restores basicScale and zero rotation.
		notMoveSeq.Insert (0, HOTween.To (this.transform, .1f, new TweenParms ().Prop ("localScale", new Vector3 (0.9f, 0.9f, 1f))));
		notMoveSeq.Insert (.1f, this.gameObject.Rotate (-10f, .05f));
		notMoveSeq.Insert (.05f + .1f, this.gameObject.Rotate (20f, .1f));
		notMoveSeq.Insert (.05f + .1f + .1f, this.gameObject.Rotate (-20f, .1f));
		notMoveSeq.Insert (.05f + .1f + .1f + .1f, this.gameObject.Rotate (10f, .05f));
		notMoveSeq.Play ();		
	}

	// utility
	public Point Point() { return new Point(X, Y); }

	// logic
	public void LogicalCrushBlock() {
		// Removes the layer without animation. Unlike Reset, it clears the slot without checking
		// that the slot holds this instance.
		blocks [X, Y] = null;
		_x = -1; _y = -1;
		BMPool.Abandon (this.gameObject);
	}

	// 움직임 담당 함수
	// from , to, 속도
	public void MoveFrom(Vector3 from, float dur, bool isDrop = false) {
		Debugger.Assert(true, "LayeredBlockControl.MoveFrom : from is null");
		Debugger.Assert(!HasOutRange(_x, _y));
		
		transform.localPosition = from;
		// The destination is recomputed from the current cell. The Complete call that follows
		// finishes any running tween on this transform, so that tween cannot fight the coroutine.
		Vector3 to = GetPos(X, Y, blockType);
		// 시작 전에 완료시켜 놓고 
		// 키는건 코루틴
		HOTween.Complete (transform);
		this.StartCoroutine ("CoMoveBlocksByTime", new object[]{from, to, dur});
	}	

	private IEnumerator CoMoveBlocksByTime(object[] param) {
		
		Debugger.Assert (null != param, "LayeredBlockControl.CoMoveBlocksByTime : param is null");
		Vector3 from = (Vector3)param [0];
		Vector3 to = (Vector3)param [1];
		float dur = (float)param [2];
		Vector3 vel = Vector3.zero;
		Vector3 pos = this.transform.localPosition;
		float elp = Time.deltaTime;
		Vector3 offset = to - from;
		float distance = offset.magnitude;
		offset.Normalize ();
		// This constant acceleration covers the distance in exactly dur. For distance 2 and dur 1,
		// ACC is 4, and 0.5 × 4 × 1² gives 2.
		float ACC = 2 * distance / (dur * dur);
		
		while (elp < dur) {
			vel += offset * (ACC * Time.deltaTime);
			pos += vel * Time.deltaTime;
			Vector3 remaining = to - pos;
			// While either the x or the y of the remaining offset is positive, the block is placed
			// at to; otherwise it takes the integrated position. After the loop it is set to to in
			// every case.
			if (remaining.x > 0 || remaining.y > 0) {
				transform.localPosition = to;
			} else {
				transform.localPosition = pos;
			}
			yield return null;
			elp += Time.deltaTime;
		}
		transform.localPosition = to;
	}		

	/// <summary>
	/// Gets the sprite according _blockNum.
	/// </summary>
	/// <returns>The sprite.</returns>
	/// <param name="_blockNum">Block number.</param>
	public static string[] GetSprite(int _blockNum) {
		// The block number arrives negated, so -2 becomes 2. That gives the lower-case name of
		// layer type 2 and an empty second name.
		_blockNum *= -1;
		string[] spriteNames = new string[2] { ((BlockRef.LAYERTYPE)_blockNum).ToString().ToLower(), string.Empty };
		return spriteNames;
	}

	public void ShootBubble(Vector3 startPos, BlockControl target, string sprite_Name) {

		Vector3 endPos = GetPos(target.X, target.Y, BlockRef.LAYERTYPE.CAGE);
		
		// target에 대한 일시적 위치 설정.
		this.gameObject.transform.localPosition = startPos;
		
		
		//이미지 활성화
		image.gameObject.SetActive (true);
		image.spriteName =  sprite_Name;
		//시퀀스를 소환
		Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence(new SequenceParms());
		
		Vector3 middlePos = startPos;
		middlePos.y -= 0.5f;
		middlePos.x -= 0.5f;

		TweenParms parm = new TweenParms().Prop("localPosition", middlePos).Ease(EaseType.EaseOutQuint);
		seq.Insert (0, Holoville.HOTween.HOTween.To (this.gameObject.transform, 0.4f, parm));

		TweenParms parm2 = new TweenParms().Prop("localPosition", endPos).Ease(EaseType.EaseInQuint).OnComplete(delegate()
		                                                                                                        {
			// When the flight arrives at 0.8 s, Init registers this object as a cage in the
			// target's cell and flags that block as layered.
			Init(target.X, target.Y, (byte)BlockRef.LAYERTYPE.CAGE);
		});

		seq.Insert (0.4f, Holoville.HOTween.HOTween.To (this.gameObject.transform, 0.4f, parm2));			
		
		TweenParms parm3 = new TweenParms ().Prop ("localScale", Vector3.one * 0.3f);
		// The scale pulse shrinks to 0.3 from 0.6 s, grows to 1.25 at 0.8 s and returns to 1 from
		// 0.9 s. The achieve particle and sound fire as that last step starts.
		seq.Insert (0.6f, Holoville.HOTween.HOTween.To (this.gameObject.transform, 0.2f, parm3));													
		
		TweenParms parm4 = new TweenParms ().Prop ("localScale", Vector3.one * 1.25f);
		seq.Insert (0.8f, Holoville.HOTween.HOTween.To (this.gameObject.transform, 0.1f, parm4));

		TweenParms parm5 = new TweenParms ().Prop ("localScale", Vector3.one).OnStart (delegate() {
			PlayClearMission ();
			BMSoundHelper.Play ("goal_get");
		});
		seq.Insert (0.9f, Holoville.HOTween.HOTween.To (this.gameObject.transform, 0.3f, parm5));													
		seq.AppendInterval (0.3f);

		seq.Play ();
	}

	public void PlayClearMission() {
		achieveParticle.gameObject.SetActive (true);
	}
}

/*
 * Tracks a level's clear goals and star score and drives the HUD that shows them. Setup builds up
 * to four GameClearCondition objects from the level goals, places one icon slot per condition,
 * lays out the three star markers and empties the gauge; Reset hides the slots between levels.
 * During play the Update methods forward counts and score to a shared GameClearInfo and redraw the
 * star gauge. UpdateMissionUI and IsClearStage then test each condition against that info, and
 * SetMoveCount drives the low-move warnings. Condition index i and UI slot i stay aligned, and
 * lookups such as GetBlockerIcon depend on that.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Holoville.HOTween;
using Spine.Unity;
using PriveLio;
using PriveLio.Diagnostics;

public class GameClearMission : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so Instance does not refer to this component until its Start has run.
	/// </summary>
	private static GameClearMission instance = null;
    public static GameClearMission Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// True when at least one kept condition comes from a LAYER goal; recomputed on each Setup.
    /// </summary>
    public bool IsContainClearLayer
    {
        get;
        private set;
    }
    
    /// <summary>
    /// The slot arrays are indexed by condition index, 0 to 3; Reset touches four entries of each.
    /// </summary>
    public GameObject[] missionIconRoots;
	public tk2dSprite[] missionIcons;
	public tk2dSprite[] missionState;
    public tk2dSprite[] missionCheck;
	public tk2dTextMesh[] missionCounts;
	
	public tk2dTextMesh moveCount;

	/// <summary>
	/// Heights for the star markers, chosen by a star's distance from the gauge midpoint in steps
	/// of ten percent (index 0 to 10).
	/// </summary>
	public float[] yStarPosList = new float[11] { -2.65f, -2.658f, -2.546f, -2.5f, -2.39f, -2.35f, -2.27f, -1.986f, -1.78f, -1.658f, -1.5f };
	public Transform[] starPositions;
	public GameObject[] starCores;
	public tk2dSlicedSprite starGauge;

	public SkeletonAnimation jennyAnimator;
	public Transform[] YposList;

	public GameObject move5WarnigJenny;
    /// <summary>
    /// Icon x positions grouped by layout: index 0 for one goal, 1-2 for two goals, 3-5 for three
    /// and 6-9 for four.
    /// </summary>
    float[] missionIconXPos = new float[10] { 0f, -1.22f, 1.18f, -2.25f, 0.3f, 2.91f, -3.21f, -0.98f, 1.25f, 3.5f };

    const float STAR_GAUGE_WIDTH = 5f;
    const float STAR_GAUGE_DIMENSIONS_X = 170f;
	/// <summary>
	/// Gauge width per score point, set in SetStarGaugeUI from the three-star threshold.
	/// </summary>
	float starGaugeRatio;
	/// <summary>
	/// Number of stars earned so far, which is also the index of the first star core still unlit.
	/// </summary>
	int targetStarCoreIdx;
	/// <summary>
	/// Set once the gauge reaches full width; UpdateStarUI then does nothing until SetStarGaugeUI
	/// clears it.
	/// </summary>
	bool isStarGaugeFull = false;

    GameClearInfo clearInfo = new GameClearInfo();

    List<GameClearCondition> clearConditions = new List<GameClearCondition>();

	/// <summary>
	/// One-, two- and three-star score thresholds in that order; UpdateStarUI lights them in order
	/// and stops at the first one not yet met.
	/// </summary>
	int[] starCondition = new int[3];
    /// <summary>
    /// Marks slots whose icon currently carries the 45-degree offset, so the next SetMissionIcon on
    /// that slot can undo it first.
    /// </summary>
    bool[] isRotateIcon = new bool[4];
	
	/// <summary>
	/// Looping pulse on the move counter; non-null only while the warning runs.
	/// </summary>
	Holoville.HOTween.Sequence warningSeq = null;
	
	/// <summary>
	/// Latches once every condition is complete; after that only Reset clears it.
	/// </summary>
	bool isClearStage = false;


    void Start()
    {
        instance = this;
    }

    public int Score
    {
        get { return clearInfo == null ? 0 : clearInfo.Score; }
    }
	/// <summary>
	/// Returns the sprite pair for a goal icon: entry 0 is the icon, and entry 1 is an overlay
	/// sprite name, an empty string for none, or the marker "rotate_45_degree". Layer goals are
	/// looked up with the negated detailType, and goal types other than BLOCK and LAYER give null.
	/// </summary>
	public static string[] GetIconSprite( Data.Goal goal )
	{
		if( goal.Type == Data.GOAL_TYPE.BLOCK )
		{
			if( goal.allowMultiColor == true )
				return BlockControl.GetSpriteNameOfMultiColorBlocks( goal.detailType );
			return BlockControl.GetBlockSpriteName( goal.detailType );
		}
		else if( goal.Type == Data.GOAL_TYPE.LAYER )
		{
			return LayeredBlockControl.GetSprite( -goal.detailType );
		}
		return null;
	}
	
	/// <summary>
	/// Hides all four slots, restores their count labels and clears the clear latch and the
	/// warning; the conditions and the star gauge are rebuilt by the next Setup.
	/// </summary>
	public void Reset()
	{
		isClearStage = false;

        clearInfo.Reset();

        for ( int i = 0; i < 4; i ++ )
        {
            missionIconRoots[i].SetActive( false );
            missionIcons[i].gameObject.SetActive( false );
            missionState[i].gameObject.SetActive( false );
            missionCounts[i].gameObject.SetActive( true );

            missionCheck[i].gameObject.SetActive( false );
        }
		
		StopWarningEffect();
	}


    /// <summary>
    /// SetStarGaugeUI reads starCondition, so it has to run after CreateClearCondition has filled
    /// it.
    /// </summary>
    public void Setup( Data.LevelData level )
    {
        clearInfo.Setup( level );

        CreateClearCondition( level );

        SetStarGaugeUI();
    }

    void CreateClearCondition(Data.LevelData level)
    {
        starCondition[0] = level.starTakeCondition.oneStar;
        starCondition[1] = level.starTakeCondition.twoStar;
        starCondition[2] = level.starTakeCondition.threeStar;
        // No star earned yet, so UpdateStarUI starts lighting from core 0.
        targetStarCoreIdx = 0;

        IsContainClearLayer = false;
        clearConditions.Clear();

        int missionCount = 0;
        int totalMissionCount = 0;

        // Counts non-score goals to pick the icon layout. Every goal that gets a condition, up to
        // four, is given a slot below, so a score goal that gets one shifts the indices against
        // this count.
        foreach( var data in level.goal )
        {
            if( data.Type != Data.GOAL_TYPE.SCORE )
            {
                ++totalMissionCount;
            }
        }

        // Goals for which GameClearCondition.Create returns null get no condition and no slot, and
        // missionCount counts only kept ones, so the slot index equals the list index.
        foreach( var data in level.goal )
        {
            if( clearConditions.Count == 4 )
                break;

            GameClearCondition item = GameClearCondition.Create( data );

            if( item == null )
                continue;
            
            clearConditions.Add( item );

            IsContainClearLayer = IsContainClearLayer || data.Type == Data.GOAL_TYPE.LAYER;

            // UI
            SetMissionIcon( missionCount, data, totalMissionCount );

            ++missionCount;
        }

    
        // Only the first four conditions are kept, to match the four icon slots; the loop above
        // stops at four, so no goal past them gets a slot.
        if ( clearConditions.Count > 4 )
            clearConditions.RemoveRange( 4, clearConditions.Count - 4 );
    }

	
	/// <summary>
	/// Places the three star markers along the gauge and empties it. For thresholds 1000, 2000 and
	/// 3000, each marker sits at its percent of the three-star score (33.3, 66.7, 100), so x = -2.2
	/// + 0.044 * percent gives about -0.73, 0.73 and 2.2. The midpoint is 3000 / 2 = 1500 in
	/// integer division. Stars one and two are 500 away, which is 33 percent, so they read
	/// yStarPosList[3] = -2.5. Star three is 100 percent away and reads index 10, -1.5.
	/// </summary>
	void SetStarGaugeUI()
	{
		starGaugeRatio = STAR_GAUGE_WIDTH / (starCondition[2] * 1.2f);
        Vector3 starPos;

        float one_tile_score = 100f / starCondition[2];
        float mid_value = starCondition[2] / 2;

        for ( int i = 0; i < 3; i ++ )
        {
            starPos = starPositions[i].localPosition;

            float placeRatio = starCondition[i] * one_tile_score;
            starPos.x = -2.2f + 0.044f * placeRatio;

            float distance_from_mid = Mathf.Abs( mid_value - starCondition[i] );
            int percentage = Mathf.RoundToInt( ( distance_from_mid / mid_value ) * 100 );

            starPos.y = yStarPosList[percentage / 10];
            starPositions[i].localPosition = starPos;

			starCores[i].SetActive(false);
		}

        // The gauge reaches its full 170 units at 120 percent of the three-star score; for 3000
        // that is 170 / 3600, about 0.047 units per point, full at 3600.
        starGaugeRatio = STAR_GAUGE_DIMENSIONS_X / ( starCondition[2] * 1.2f );
		Vector2 starGaugeSize = starGauge.dimensions;
		// Starts empty; UpdateStarUI grows it as score arrives.
		starGaugeSize.x = 0f;
		starGauge.dimensions = starGaugeSize;
		
		isStarGaugeFull = false;
	}
	
    /// <summary>
    /// Fills slot idx with the goal's icon, target count and overlay, then moves the slot
    /// horizontally by how many non-score goals the level has.
    /// </summary>
    void SetMissionIcon(int idx, Data.Goal goal, int totalMissionCount)
	{
        string[] sprites = GetIconSprite( goal );

		missionIcons[idx].spriteName = sprites[0];
		missionCounts[idx].text = string.Format( "{0}", goal.targetValue );
        missionIconRoots[idx].SetActive( true );
        missionIcons[idx].gameObject.SetActive( true );

        // Slots are reused across levels and the 45-degree offset is applied relative to the
        // current position, so a previous rotation is undone first to keep the offsets from adding
        // up.
        if ( isRotateIcon[idx] == true )
        {
            Vector3 pos = missionIcons[idx].transform.localPosition;
            pos.x += 0.43f;
            pos.y -= 0.25f;
            missionIcons[idx].transform.localPosition = pos;

            missionIcons[idx].transform.localRotation = Quaternion.Euler( 0, 0, 0);
            missionCheck[idx].transform.localRotation = Quaternion.Euler( 0, 0, 0);
            missionCheck[idx].transform.localPosition = new Vector3( 0.45f, 0.30f, -4 );

            isRotateIcon[idx] = false;
        }

        // The marker in place of an overlay name means the icon is turned and shifted by exactly
        // the 0.43 / 0.25 that the undo branch above adds back.
        if ( sprites[1] == "rotate_45_degree" )
        {
            isRotateIcon[idx] = true;

            // 45도 회전시 아이콘 위치 조정
            Vector3 pos = missionIcons[idx].transform.localPosition;
            pos.x -= 0.43f;
            pos.y += 0.25f;
            missionIcons[idx].transform.localPosition = pos;

            // icon 45도 회전
            missionIcons[idx].transform.localRotation = Quaternion.Euler( 0, 0, -45 );
            missionCheck[idx].transform.localRotation = Quaternion.Euler( 0, 0, 45);
            missionCheck[idx].transform.localPosition = new Vector3( 0.5f, 0.67f, -4 );

            // 상태제거
            missionState[idx].gameObject.SetActive( false );
        }
        else if ( sprites[1] != string.Empty )
        {
            // Any other non-empty entry is an overlay sprite shown over the icon.
            missionState[idx].spriteName = sprites[1];
            missionState[idx].gameObject.SetActive( true );
        }
        else
        {
            missionState[idx].gameObject.SetActive( false );
        }

        // 미션갯수와 미션 인덱스에 따른 아이콘 x 위치 조정
        Vector3 currentLocalPos = missionIconRoots[idx].transform.localPosition;
        float x = 0;

        // Example: with three goals, slot 1 reads missionIconXPos[1 + 3] = 0.3. Totals outside 1
        // to 4 leave x at 0.
        switch ( totalMissionCount )
        {
            case 1:
                x = missionIconXPos[idx];
            break;

            case 2:
                x = missionIconXPos[idx + 1];
            break;

            case 3:
                x = missionIconXPos[idx + 3];
            break;

            case 4:
                x = missionIconXPos[idx + 6];
            break;
        }

        missionIconRoots[idx].transform.localPosition = new Vector3( x, currentLocalPos.y, currentLocalPos.z );
	}

	/// <summary>
	/// Scans every condition and returns the index of the last AccumulationBlock whose block type
	/// is a SINKER, or -1 when there is none.
	/// </summary>
	public int GetPenguinAccumConditionIndex()
	{
		int result = -1;

        for ( int i = 0; i < clearConditions.Count; i ++ )
        {
			var type = clearConditions[i].GetType();

			if ( typeof( AccumulationBlock ).IsAssignableFrom( type ) )
			{
				var blockType = ( clearConditions[i] as AccumulationBlock ).Type;

				if( BlockControl.GetBlockType( blockType ) == BlockRef.BLOCK_TYPE.SINKER )
				{
					result = i;
				}
			}
		}

		return result;
	}

    /// <summary>
    /// Stage Clear 조건을 위한 것으로
    /// Score Update는 UpdateScore를 호출하여 해결하지말고
    /// 스테이지 점수를 획득하는 동작이 완료되는 시점에 한번만 체크하도록 한다.
    /// </summary>
    public bool IsClearStage()
    {
        // 블럭 미션에 대한 카운트 계산
        for (int i = 0; i < clearConditions.Count; i ++ )
        {
            if ( clearConditions[i].Completed == true )
                continue;
            
            // bonus block type을 확률적으로 조정하기 위하여
            // incompleted 조건인 경우에 한하여 isClear를 호출하도록 변경
            if ( clearConditions[i].IsClear(clearInfo) == true )
            {
                // The second loop below tests this flag; the happy animation is set only when it
                // is not already playing, so it is not restarted.
                clearConditions[i].Complete();

				if ( jennyAnimator.AnimationName != "happy" )
					jennyAnimator.AnimationName = "happy";
            }
		}

        // Once the stage has cleared, later calls still mark conditions but skip the gain effect
        // below.
        if (isClearStage == true)
            return true;

        // 게임 클리어 조건 계산
        for ( int i = 0; i < clearConditions.Count; i ++ )
        {
            // The stage clears only when every condition is complete, and the first incomplete one
            // resets the flag and ends the scan. With no conditions the loop is skipped and the
            // flag stays false.
            if ( clearConditions[i].Completed == true )
            {
                isClearStage = true;
            }
            else
            {
                isClearStage = false;
				break;
            }
		}

		// On the call that first finds the stage clear, the move counter pulses and the low-move
		// warning stops.
		if ( isClearStage == true )
		{
			AnimateGain( moveCount.gameObject );
			StopWarningEffect();
		}
		
		return isClearStage;
	}

    public bool IsMissionBlock(int blockType)
    {
        return clearInfo.IsMissionBlock(blockType);
    }

    public bool IsMissionLayer(int layerType)
    {
        return clearInfo.IsMissionLayer(layerType);
    }

    public bool IsMissionBomb(int bombType)
    {
        return clearInfo.IsMissionBomb(bombType);
    }

    /// <summary>
    /// 점수 획득시 Score Clear조건을 갱신하기 위해서 사용
    /// </summary>
    public void UpdateScore(int score)
    {   
        // Score goes to clearInfo first and the star gauge is redrawn from the same score;
        // UpdateBlockWithScore does the same and also passes block counts.
        clearInfo.Update(score);
        UpdateStarUI(score);
	}

    public void UpdateBlockWithScore(int score, int blockType = 0, int blockCount = 0)
    {
        clearInfo.Update(score, blockType, blockCount);
        UpdateStarUI(score);
    }

    public void UpdateBlocker(int blockType, int blockCount)
    {
        clearInfo.UpdateBlocker(blockType, blockCount);
    }

    public void UpdateLayer(int layerType, int layerCount)
    {
        clearInfo.UpdateLayer(layerType, layerCount);
    }

    public void UpdateBombGen(int bombType, int bombCount)
    {
        clearInfo.UpdateBombGen(bombType, bombCount);
    }    

    public int GetTotalCrushBlock(int blockType)
    {
        return clearInfo.GetTotalCrushBlock(blockType);
    }

    public int GetTotalCrushLayer(int layerType)
    {
        return clearInfo.GetTotalCrushLayer(layerType);
    }

    public int GetTotalGenerateBomb(int bombType)
    {
        return clearInfo.GetTotalGenerateBomb(bombType);
    }

    /// <summary>
    /// Returns the icon of the first condition that targets blockNum. It gives null when that
    /// condition is already complete or when no condition targets the block. The counter i follows
    /// list order, which matches the slot order set in CreateClearCondition.
    /// </summary>
    public GameObject GetBlockerIcon(int blockNum)
    {
        int i = 0;
        
        foreach (var condition in clearConditions)
        {
            if ( condition.IsTarget(blockNum) )
            {
                if ( condition.Completed == true )
                    return null;

                return missionIcons[i].gameObject;
            }

            ++i;
        }

        return null;
    }
	
	/// <summary>
	/// The number of stars reached, 0 to 3.
	/// </summary>
	public int GetStarCount()
	{
		return targetStarCoreIdx;
	}
	
	/// <summary>
	/// Acts only when no star has been reached: it passes the one-star threshold to
	/// clearInfo.Update and redraws the gauge from the score clearInfo then reports.
	/// </summary>
	public void AdjustStarCount()
	{
		if ( targetStarCoreIdx == 0 )
		{
            clearInfo.Update(starCondition[0]);
            UpdateStarUI(clearInfo.Score);
		}
	}
	
	/// <summary>
	/// Lights star cores in order from the first unlit one while the score meets their thresholds,
	/// then sizes the gauge. With thresholds 1000, 2000 and 3000 and a score of 2500, cores 0 and 1
	/// light, targetStarCoreIdx becomes 2 and the scan stops at 3000.
	/// </summary>
	void UpdateStarUI( int score )
	{
		if ( isStarGaugeFull == true )
			return;
		
		for ( int i = targetStarCoreIdx; i < 3; i ++ )
		{
			if( starCondition[i] <= score )
			{
                starCores[i].SetActive( true );
				targetStarCoreIdx = i + 1;
				
				if ( jennyAnimator.AnimationName != "happy" )
					jennyAnimator.AnimationName = "happy";
			}
			else
			{
				break;
			}
		}

		// dimensions.x
        Vector2 starGaugeSize = starGauge.dimensions;

		// In the 3000 example, with a ratio of 170 / 3600, a score of 2500 gives about 118 units;
		// from 3600 up the width is clamped to 170 and the gauge freezes.
		starGaugeSize.x = score * starGaugeRatio;
		
		// A score of zero or less leaves the gauge width as it was.
		if ( starGaugeSize.x > 0f )
		{
			if ( starGaugeSize.x >= STAR_GAUGE_DIMENSIONS_X )
			{
				isStarGaugeFull = true;
				starGaugeSize.x = STAR_GAUGE_DIMENSIONS_X;
			}
			starGauge.dimensions = starGaugeSize;
		}
	}


    /// <summary>
    /// Refreshes each slot's remaining count; a slot whose check mark is already showing is
    /// skipped, so a finished goal is handled only once here.
    /// </summary>
    public void UpdateMissionUI()
    {
        int cnt = clearConditions.Count;
        for ( int i = 0; i < cnt; i ++ )
        {
            if (missionCheck[i].gameObject.activeSelf == true )
                continue;

            int remainCount = clearConditions[i].GetRemainCount(clearInfo);
            // Zero or less swaps the number for the check mark and marks the condition complete,
            // which IsClearStage then counts.
            if(  remainCount <= 0)
            {
                missionCheck[i].gameObject.SetActive(true);
                missionCounts[i].gameObject.SetActive(false);

                clearConditions[i].Complete();
            }
            else
            {
                missionCounts[i].text = string.Format("{0}", remainCount);
                // Commit applies the changed text to the mesh.
                missionCounts[i].Commit();
            }
        }
    }
	
	/// <summary>
	/// Shows the remaining moves and picks the warning state; once the stage is cleared, only the
	/// number changes.
	/// </summary>
	public void SetMoveCount( int remainCount )
	{
		moveCount.text = string.Format( "{0}", remainCount );
        moveCount.Commit();
		
		// clear 된 경우
		if ( isClearStage == true )
			return;
		
		// Move 5 이하인 경우
		if ( remainCount == 5 )
		{
			// The slide-in fires only at exactly 5, so it plays once as the count passes that
			// value.
			ShowWarning5Jenny();
		}
		else
		{
		}
		
		// From 1 to 5 the pulse restarts on every call, because StartWarningEffect kills any
		// running one, and the small Jenny is set sad. At 0 or above 5 the counter gets one gain
		// pulse and the warning is cleared.
		if ( remainCount <= 5 && remainCount > 0 )
		{
			StartWarningEffect();

			PlaySceneHandler.Instance.babyJennyAnimator.SetBool( "isJennySad", true );
			PlaySceneHandler.Instance.babyJennyAnimator.Play( "jenny_sad" );
		}
		else
		{
			AnimateGain( moveCount.gameObject );
			StopWarningEffect();
		}
	}
	
	
	/// <summary>
	/// Slides the warning character in, holds it and slides it back, about 1.8 seconds in all, with
	/// the scene locked until the sequence completes.
	/// </summary>
	void ShowWarning5Jenny()
	{
		// The matching Unlock and the hide run in the OnComplete callback below.
		Scene.Lock();
		move5WarnigJenny.SetActive( true );
		
		Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence(
			new Holoville.HOTween.SequenceParms()
				.OnComplete( () => {
					Scene.Unlock();
					move5WarnigJenny.SetActive( false );
				} )
		);
		
		Vector3 defaultPos = move5WarnigJenny.transform.localPosition;
		// The character moves 8.5 units left, settles 0.2 back to the 8.3 mark, waits 1.25 seconds
		// and then returns to its start position.
		Vector3 outPos = new Vector3( defaultPos.x - 8.5f, defaultPos.y, defaultPos.z );
		Vector3 inPos = new Vector3( defaultPos.x - 8.3f, defaultPos.y, defaultPos.z );
		
		var prop = new Holoville.HOTween.TweenParms()
						.Prop( "localPosition", outPos );
		seq.Insert( 0, HOTween.To( move5WarnigJenny.transform, 0.3f, prop ) );

        prop = new Holoville.HOTween.TweenParms()
						.Prop( "localPosition", inPos );
		seq.Append( HOTween.To( move5WarnigJenny.transform, 0.05f, prop ) );

		seq.AppendInterval( 1.25f );

        prop = new Holoville.HOTween.TweenParms()
						.Prop( "localPosition", defaultPos );
		seq.Append( HOTween.To( move5WarnigJenny.transform, 0.2f, prop ) );
		
		seq.Play();

        BMSoundHelper.Play( "move5_danger" );
	}
	
    /// <summary>
    /// Returns the first condition that targets blockNum, or null; unlike GetBlockerIcon, it also
    /// returns completed conditions.
    /// </summary>
    public GameClearCondition GetClearCondition(int blockNum)
    {
        foreach( var condition in clearConditions )
            if ( condition.IsTarget(blockNum) )
                return condition;

        return null;
    }
	
	/// <summary>
	/// Builds an endlessly yoyoing pulse on the move counter. It squashes to 0.85 by 1.05 over 0.3
	/// s and springs back over the next 0.4 s, while its colour fades to a red tint over the whole
	/// 0.7 s. A 0.2 s pause follows, and each loop then plays backwards.
	/// </summary>
	void StartWarningEffect()
	{
		// Any earlier pulse is killed so that only one sequence drives the counter.
		if ( warningSeq != null )
		{
			StopWarningEffect();
		}
		
		warningSeq = new Holoville.HOTween.Sequence( new Holoville.HOTween.SequenceParms().Loops( -1, LoopType.Yoyo ) );
		
		var prop =  new Holoville.HOTween.TweenParms()
						.Prop("scale", new Vector3( 0.85f, 1.05f, 1f ))
                        .Ease( EaseType.EaseOutBack );
        warningSeq.Insert(0f, HOTween.To(moveCount, 0.3f, prop));

        prop = new Holoville.HOTween.TweenParms()
						.Prop("scale", new Vector3( 1f, 1f, 1f ))
                        .Ease( EaseType.EaseOutBack );
        warningSeq.Insert( 0.3f, HOTween.To( moveCount, 0.4f, prop ) );
        
        prop = new Holoville.HOTween.TweenParms()
						.Prop("color", new Color(1f, 0.32f, 0.32f, 1f));
        warningSeq.Insert(0f, HOTween.To(moveCount, 0.7f, prop));
        
        warningSeq.AppendInterval( 0.2f );
		
		warningSeq.Play();
	}
	
	/// <summary>
	/// Killing the sequence leaves the counter wherever the tween had it, so scale and colour are
	/// reset by hand.
	/// </summary>
	public void StopWarningEffect()
	{
		if ( warningSeq != null )
		{
			warningSeq.Kill();
			warningSeq = null;
		}
		moveCount.scale = Vector3.one;
		moveCount.color = Color.white;
		
		move5WarnigJenny.SetActive( false );
	}
	
    /// <summary>
    /// Scales the object up to 1.2 and back, as two yoyo loops of 0.14 s. The tween id is the
    /// object's instance id, so HOTween.Complete first finishes any earlier pulse on the same
    /// object. The new pulse then starts from normal scale and not from part-way through.
    /// </summary>
    Tweener AnimateGain( GameObject go )
    {
        Debugger.Assert( go != null, "TimeOrMove.AnimateGain : go is null" );

        HOTween.Complete( go.GetInstanceID() );
        var prop = new Holoville.HOTween.TweenParms()
                        .Prop("localScale", Vector3.one*1.2f)
                        .IntId( go.GetInstanceID() )
                        .Loops( 2, LoopType.Yoyo )
                        .Ease( EaseType.EaseInOutQuad );
        return HOTween.To( go.transform, 0.14f, prop );
    }
}

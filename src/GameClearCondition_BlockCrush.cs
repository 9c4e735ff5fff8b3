/*
 * Two block goals share target matching. AccumulationBlock clears once the running total for its
 * type reaches Count. CrushChainBlock clears when the latest crush was of its type with at least
 * Count blocks. A type above 10000 is a multi-color type whose targets also include its member
 * colors.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio.Diagnostics;

// 블럭 누적 깨기
public class AccumulationBlock : GameClearCondition
{
	public int Type { get ; private set ; }

	private bool allowMultiColor;
	private List<int> targets;
	private bool isFrozenStarClearCondition;

	public AccumulationBlock(int _type, int _count, bool _isFrozenStarClearStage = false)
	{
		Type = _type;
		Count = _count;
		isFrozenStarClearCondition = _isFrozenStarClearStage;

		if(_type > 10000) // 멀티 블록
		{
			// 멀티 블록은 허용된 블록색과 멀티 블록 모두
			allowMultiColor = true;
			targets = new List<int>(BlockControl.ConvertMultiColorTypeToBlockNumArray(Type));
			targets.Add(Type);
		}
		else
		{
			// 단일 블록은 해당 블록만
			targets = new List<int>();
			targets.Add(Type);
		}
	}

	public override bool IsClear(GameClearInfo clearInfo)
	{
		Debugger.Assert(clearInfo != null, "AccumulationBlock.IsClear : clearInfo is null");
		// Nothing clears before the first touch. After that, a frozen-star goal clears once no
		// frozen stars remain, and any other goal compares its total with Count, so 12 crushed
		// against 10 clears.
		if (BoardControl.Instance.UsedTouchCnt != 0) {
            if (isFrozenStarClearCondition)
			{
                return (BlockControl.frozenstars.Count == 0);
			}
            else
			{
                // GetTotalCrushBlock indexes a dictionary, so Type must have been registered by
                // GameClearInfo.Setup.
                return clearInfo.GetTotalCrushBlock(Type) >= Count;
			}
        } else {
            return false;
        }
    }

	public override string ToString()
	{
		if(isFrozenStarClearCondition)
			return string.Format("AccumulationBlock type: {0}, count: {1}", Type, BlockControl.frozenstars.Count);
		return string.Format("AccumulationBlock type: {0}, count: {1}", Type, Count);
	}

	public override string[] GetSprite()
	{
		if(Type > 10000)
		{
			// return any, use type1 to create sprite...
			return BlockControl.GetBlockSpriteName(1);
		}
		return BlockControl.GetBlockSpriteName(Type);
	}

	/// <summary>
	/// Frozen-star goals report the live star count. Others clamp at zero, so Count 10 with 14
	/// crushed gives 0.
	/// </summary>
	public override int GetRemainCount(GameClearInfo clearInfo)
	{
		if(isFrozenStarClearCondition)
			return BlockControl.frozenstars.Count;
		return Mathf.Max(Count - clearInfo.GetTotalCrushBlock(Type), 0);
	}

	public override bool IsTarget (int blockNum)
	{
		return targets.Contains(blockNum);
	}
}

// 블럭 연쇄 깨기
public class CrushChainBlock : GameClearCondition
{
	public int Type { get ; private set ; }

	private bool allowMultiColor;
	private List<int> targets;

	public CrushChainBlock(int _type, int _count)
	{
		Debug.Log ("     CrushChainBlock   ");
		Type = _type;
		Count = _count;
		
		if(_type > 10000) // 멀티 블록
		{
			// 멀티 블록은 허용된 블록색과 멀티 블록 모두
			allowMultiColor = true;
			targets = new List<int>(BlockControl.ConvertMultiColorTypeToBlockNumArray(Type));
			targets.Add(Type);
		}
		else
		{
			// 단일 블록은 해당 블록만
			targets = new List<int>();
			targets.Add(Type);
		}
	}
	
	public override bool IsClear(GameClearInfo clearInfo)
	{
		Debugger.Assert(clearInfo != null, "CrushChainBlock.IsClear : clearInfo is null");
		// Multi goals compare the latest crush mapped to its multi type, so a chain of any member
		// color counts. Single goals need the exact type.
		if(allowMultiColor) // 멀티 카운트로 판정
			return clearInfo.LastCrushBlockTypeForMulti == Type && clearInfo.LastCrushBlockCountForMulti >= Count;
		else // 해당 블록 카운트로 판정
			return clearInfo.LastCrushBlockType == Type && clearInfo.LastCrushBlockCount >= Count;
	}

	public override string ToString()
	{
		return string.Format("CrushChainBlock type: {0} count: {1}", Type, Count); 
	}

	public override string[] GetSprite()
	{
		if(allowMultiColor)
		{
			// return any, use type1 to create sprite...
			return BlockControl.GetBlockSpriteName(1);
		}
		return BlockControl.GetBlockSpriteName(Type);
	}

	/// <summary>
	/// Chain goals show the full Count, since their progress does not accumulate.
	/// </summary>
	public override int GetRemainCount(GameClearInfo clearInfo)
	{
		return Count;
	}

	public override bool IsTarget (int blockNum)
	{
		return targets.Contains(blockNum);
	}
}

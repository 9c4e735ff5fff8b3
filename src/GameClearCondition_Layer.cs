/*
 * Layer goals mirror the block goals. AccumulationLayer compares the running total for its layer
 * type with Count. CrushChainLayer needs the latest layer crush to match its type with at least
 * Count layers. Both match blocks and sprites by the negated type, so layer type 3 targets block
 * number -3.
 */
using UnityEngine;
using PriveLio.Diagnostics;

// 레이어 누적 깨기
public class AccumulationLayer : GameClearCondition
{
	public int Type { get ; private set ; }
	
	public AccumulationLayer(int _type, int _count)
	{
		Type = _type;
		Count = _count;
	}
	public override bool IsClear(GameClearInfo clearInfo)
	{
		Debugger.Assert(clearInfo != null, "AccumulationLayer.IsClear : clearInfo is null");
		// GetTotalCrushLayer indexes a dictionary, so Type must have been added by Setup for a
		// non-once layer goal.
		return clearInfo.GetTotalCrushLayer(Type) >= Count;
	}

	public override string ToString()
	{
		return string.Format("AccumulationLayer type: {0}, count: {1}", Type, Count);
	}

	public override string[] GetSprite()
	{
		return LayeredBlockControl.GetSprite(-Type);
	}

	public override int GetRemainCount(GameClearInfo clearInfo)
	{
		return Mathf.Max(Count - clearInfo.GetTotalCrushLayer(Type), 0);
	}

	public override bool IsTarget (int blockNum)
	{
		return -Type == blockNum;
	}
}

// 레이어 연쇄 깨기
public class CrushChainLayer : GameClearCondition
{
	public int Type { get ; private set ; }
	
	public CrushChainLayer(int _type, int _count)
	{
		Type = _type;
		Count = _count;
	}
	
	public override bool IsClear(GameClearInfo clearInfo)
	{
		Debugger.Assert(clearInfo != null, "CrushChainLayer.IsClear : clearInfo is null");
		return clearInfo.LastCrushLayerType == Type && clearInfo.LastCrushLayerCount >= Count;
	}

	public override string ToString()
	{
		return string.Format("CrushChainLayer type: {0} count: {1}", Type, Count); 
	}

	public override string[] GetSprite()
	{
		return LayeredBlockControl.GetSprite(-Type);
	}

	public override int GetRemainCount(GameClearInfo clearInfo)
	{
		return Count;
	}

	public override bool IsTarget (int blockNum)
	{
		return -Type == blockNum;
	}
}

/*
 * Bomb-creation goal: it clears when GameClearInfo's generated-bomb total for Type reaches Count,
 * and it targets only blocks numbered Type. Its counter reads index a dictionary, so Type must be
 * a registered bomb key or IsClear and GetRemainCount throw.
 */
using UnityEngine;
using PriveLio.Diagnostics;

// Cream Bomb, Cookie Bomb, Ball Bomb
public class GenerateBomb : GameClearCondition
{
	public int Type { get ; private set ; }

	public GenerateBomb(int _type, int _count)
	{
		Type = _type;
		Count = _count;
	}

	public override bool IsClear (GameClearInfo clearInfo)
	{
		Debugger.Assert(clearInfo != null, "GenerateBomb.IsClear : clearInfo is null");
		return clearInfo.GetTotalGenerateBomb(Type) >= Count;
	}

	public override string ToString()
	{
		return string.Format("GenerateBomb type: {0}, count: {1}", Type, Count);
	}

	public override string[] GetSprite()
	{
		return BlockControl.GetBlockSpriteName(Type);
	}
	
	public override int GetRemainCount(GameClearInfo clearInfo)
	{
		return Mathf.Max(Count - clearInfo.GetTotalGenerateBomb(Type), 0);
	}
	
	public override bool IsTarget (int blockNum)
	{
		return Type == blockNum;
	}
}

/*
 * Score goal: it clears when the score stored in GameClearInfo reaches Count and reports the
 * shortfall clamped at zero. It matches no block and shows a fixed score sprite with an empty
 * overlay slot.
 */
using UnityEngine;
using PriveLio.Diagnostics;

public class GameClearScore : GameClearCondition {

	public GameClearScore(int _score)
	{
		Debug.Log ("     GameClearScore   ");
		Count = _score;
	}
	
	public override bool IsClear (GameClearInfo clearInfo)
	{
		Debugger.Assert(clearInfo != null, "ClearScore.IsClear : clearInfo is null");
		return clearInfo.Score >= Count;
	}
	
	public override string ToString ()
	{
		return string.Format ("ClearScore Score : {0}", Count);
	}
	
	public override string[] GetSprite ()
	{
		string[] sprite = new string[2];
		sprite[0] = "score_ep";
		sprite[1] = string.Empty;
		
		return sprite;
	}
	
	public override int GetRemainCount(GameClearInfo clearInfo)
	{
		// For example, Count 5000 at score 3200 leaves 1800.
		return Mathf.Max(Count - clearInfo.Score, 0);
	}

	public override bool IsTarget (int blockNum)
	{
		return false;
	}
}

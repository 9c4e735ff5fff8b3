/*
 * Base type for stage goals. Each condition holds a Completed flag and a required Count, and
 * Create maps a level goal to a concrete condition. Subclasses judge clearance, remaining count
 * and target blocks against a shared GameClearInfo.
 */
using UnityEngine;
using PriveLio.Diagnostics;

public abstract class GameClearCondition
{
	public bool Completed { get ; private set; } // 달성했는지 기록
	public int Count { get ; protected set ; } // 조건에 필요한 카운트

	public void Complete()
	{
		Completed = true;
	}

	public static GameClearCondition Create(Data.Goal goal)
	{
		if(goal.Type == Data.GOAL_TYPE.BLOCK)
		{
			int type;

			if(goal.allowMultiColor)
				type = BlockControl.ConvertBlockTypeForMultiColor(goal.detailType);
			else
				type = goal.detailType;

			// Once-goals become chain conditions. The exception is a frozen-star goal, which flags
			// the board and becomes an accumulation condition in frozen-star mode.
			if(goal.isOnce)
			{
				if(type == (int)BlockRef.DETAIL_TYPE.FROZENSTAR)
				{
					BoardControl.Instance.isClearFrozenStarStage = true;
					return new AccumulationBlock(type, goal.targetValue, true);
                }
				return new CrushChainBlock(type, goal.targetValue);
			}
			else
				return new AccumulationBlock(type, goal.targetValue);
		}
		else if(goal.Type == Data.GOAL_TYPE.LAYER)
		{
			if(goal.isOnce)
				return new CrushChainLayer(goal.detailType, goal.targetValue);
			else
				return new AccumulationLayer(goal.detailType, goal.targetValue);
		}
		// Any goal type other than block or layer, score included, yields null.
		return null;
	}

	public abstract bool IsClear(GameClearInfo clearInfo);
	public abstract string[] GetSprite();
	public abstract int GetRemainCount (GameClearInfo clearInfo);

	public abstract bool IsTarget(int blockNum);
}

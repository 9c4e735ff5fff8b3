/*
 * Records stage progress for the clear conditions. Reset clears everything, and Setup registers a
 * zero counter per accumulated goal and lists the mission block and layer types. The Update
 * methods store the latest crush and add to registered totals. Totals exist only for registered
 * keys, so updates for other types are dropped and the GetTotal methods throw for them. On reuse,
 * Reset must run before Setup, since adding an existing key throws.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio.Diagnostics;

// 게임 클리어 정보(클리어 조건등)을 위한 클래스 입니다.
// SceneInGame 은 월드맵 혹은 스테이지 로부터 얻은 게임 클리어 정보를 갖고 있습니다.
public class GameClearInfo
{
	public int Score { get ; private set ; }

	public int LastCrushBlockType { get ; private set ; }
	public int LastCrushBlockCount { get ; private set ; }
	public int LastCrushBlockTypeForMulti { get ; private set ; }
	public int LastCrushBlockCountForMulti { get ; private set ; }

	public int LastCrushLayerType { get ; private set ; }
	public int LastCrushLayerCount { get ; private set ; }

	// 누적 카운트는 데이터를 꺼내기 전에
	// 등록 단계에서 미리 필요한 데이터들을 모두 등록해 놓아야 함
	// 데이터를 가져오는데에 방해가 되기 때문..
	// 없는 데이터를 가져오려하면 에러걸림
	// 어차피 퍼즐 조건용 데이터이기 때문에 게임 시작전에
	// 미리 생성을 해 놓아도 됨
	private bool allowMultiColor;
	private Dictionary<int, int> totalCrushBlockCount = new Dictionary<int, int>();
	private Dictionary<int, int> totalCrushLayerCount = new Dictionary<int, int>();
	private Dictionary<int, int> totalGenerateBombCount = new Dictionary<int, int>();
	private List<int> totalMissionBlock = new List<int>();
	private List<int> totalMissionLayer = new List<int>();
	private bool isFrozenStarClearStage;

	public void Reset()
	{
		allowMultiColor = false;
		isFrozenStarClearStage = false;
		Score = 0;

		LastCrushBlockType = 0;
		LastCrushBlockCount = 0;
		LastCrushBlockTypeForMulti = 0;
		LastCrushBlockCountForMulti = 0;

		LastCrushLayerType = 0;
		LastCrushLayerCount = 0;

		totalCrushBlockCount.Clear();
		totalCrushLayerCount.Clear();
		totalGenerateBombCount.Clear();
		totalMissionBlock.Clear();
		totalMissionLayer.Clear();
	}

	public void Setup(Data.LevelData level)
	{
		foreach(Data.Goal goal in level.goal)
			AddSetting(goal);
	}

	private void AddSetting(Data.Goal goal)
	{
		switch(goal.Type)
		{
		case Data.GOAL_TYPE.SCORE:
			return; // 기록이 필요 없슴..
		case Data.GOAL_TYPE.BLOCK:
		{
			if(!goal.isOnce) // 누적이라면..
			{
				if(goal.allowMultiColor)
				{
					// add multi block dic
					int multi = BlockControl.ConvertBlockTypeForMultiColor(goal.detailType);
					// A multi-color goal registers both its multi type and the plain detail type,
					// and it turns on multi tracking in UpdateBlocker.
					totalCrushBlockCount.Add(multi, 0);
					allowMultiColor = true;
				}

				// add block type
				totalCrushBlockCount.Add(goal.detailType, 0);
			}
			else
			{
				// Chain goals read only the latest-crush values, so they normally register no
				// counter.
				if(goal.allowMultiColor)
					allowMultiColor = true;

				if(goal.detailType == (int)BlockRef.DETAIL_TYPE.FROZENSTAR) //if this stage is frozenStar, totalCrushBlockCount must have frozenstar. Because IsClear()'s "BlockControl.frozenstars.Count". 
				{
					totalCrushBlockCount.Add(goal.detailType, 0);
				}
			}
			// Every block goal, chain or accumulated, is listed as a mission block under its
			// unconverted detail type.
			totalMissionBlock.Add(goal.detailType);
			break;
		}
		case Data.GOAL_TYPE.LAYER:
		{
			if(!goal.isOnce)
				totalCrushLayerCount.Add(goal.detailType, 0);
			totalMissionLayer.Add(goal.detailType);
			break;
		}
		}
	}

	public bool IsMissionBlock(int blockType)
	{
		return totalMissionBlock.Contains(blockType);
	}

	public bool IsMissionLayer(int layerType)
	{
		return totalMissionLayer.Contains(layerType);
	}

	public bool IsMissionBomb(int bombType)
	{
		return totalGenerateBombCount.ContainsKey(bombType);
	}

	public void Update(int score)
	{	
		Score = score;
	}

	public void Update(int score, int blockType, int blockCount)
	{
		Score = score;
		UpdateBlocker(blockType, blockCount);
	}

	/// <summary>
	/// The latest-crush pair is replaced on every call, even for unregistered types. A type that
	/// converts to a different multi type also updates the multi pair and that total. Otherwise the
	/// multi pair keeps its earlier values. For example, crushing 4 of a member color adds 4 to
	/// both the color's and the multi total, where each is registered.
	/// </summary>
	public void UpdateBlocker(int blockType, int blockCount)
	{
		LastCrushBlockType = blockType;
		LastCrushBlockCount = blockCount;

		if(totalCrushBlockCount.ContainsKey(blockType))
		{
			totalCrushBlockCount[blockType] += blockCount;
		}

		if(allowMultiColor)
		{
			int multi = BlockControl.ConvertBlockTypeForMultiColor(blockType);
			if(multi != blockType)
			{
				LastCrushBlockTypeForMulti = multi;
				LastCrushBlockCountForMulti = blockCount;

				if(totalCrushBlockCount.ContainsKey(multi))
				{
					totalCrushBlockCount[multi] += blockCount;
				}
			}
		}
	}

	/// <summary>
	/// Same pattern for layers: the latest pair is always replaced, and a total grows only for a
	/// registered type.
	/// </summary>
	public void UpdateLayer(int layerType, int layerCount)
	{
		LastCrushLayerType = layerType;
		LastCrushLayerCount = layerCount;

		if(totalCrushLayerCount.ContainsKey(layerType))
		{
			totalCrushLayerCount[layerType] += layerCount;
		}
	}

	public void UpdateBombGen(int bombType, int bombCount)
	{
		if(totalGenerateBombCount.ContainsKey(bombType))
		{
			totalGenerateBombCount[bombType] += bombCount;
		}
	}
	
	/// <summary>
	/// Dictionary indexing means an unregistered type throws KeyNotFoundException instead of
	/// returning 0.
	/// </summary>
	public int GetTotalCrushBlock(int blockType)
	{
		return totalCrushBlockCount[blockType];
	}
	
	public int GetTotalCrushLayer(int layerType)
	{
		return totalCrushLayerCount[layerType];
	}

	public int GetTotalGenerateBomb(int bombType)
	{
		return totalGenerateBombCount[bombType];
	}

	public override string ToString()
	{
		return string.Format("Score : {0}, LastBlockType : {1}, LastBlockCount : {2} .... etc", Score, LastCrushBlockType, LastCrushBlockCount);
	}
}

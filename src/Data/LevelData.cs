using UnityEngine;

namespace Data
{
	/// <summary>
	/// One level; StraightFailCount is the player's saved context, not part of the level file.
	/// </summary>
	public class LevelData
	{
		public int					stage;
		public Item					item;
		public bool					isRegeneration;
		public Goal[]				goal;
		public LimitCondition		limitCondition;
		public RegenProbability		easyRegenProbability;
		public RegenProbability		normalRegenProbability;
		public StarTakeCondition	starTakeCondition;
		public CreateCondition		createCondition;
		public bool					isSpecialStage;
		public MapData				blocker;
		public MapData				layer;
		public MapData				blockerLife;
		public SpawnData[]			spawnDataArray;
		public bool					isSimpleShiningCube;
		public int[]				simpleShiningCubeColorList;
		public MapData				inTelePorterMap;
		public MapData				outTelePorterMap;
		public JennyGift			jennyGift;
		public int					backgroundImageNum;
		public string				key;

		int?						straightFailCount;

		// fails in a row of this level, counted by the play scene; saved context, kept in PlayerPrefs.
		public int StraightFailCount
		{
			get
			{
				if( straightFailCount == null ) straightFailCount = PlayerPrefs.GetInt( FailCountKey, 0 );
				return straightFailCount.Value;
			}
			set { straightFailCount = value; }
		}

		public void SaveContext()
		{
			PlayerPrefs.SetInt( FailCountKey, StraightFailCount );
			PlayerPrefs.Save();
		}

		string FailCountKey
		{
			get { return "level" + stage + ".StraightFailCount" + DataContainer<Root>.Postfix; }
		}
	}
}

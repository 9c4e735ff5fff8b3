/*
 * Checks the stage map and achievement reporting after a Player boot. Gift boxes are reachable up
 * to one stage past the best stage and pay their gift once. A best score marks each high-score
 * threshold at or below it in PlayerPrefs.
 */
using System.Linq;
using Data;
using PriveLio;
using UnityEngine;
using Xunit;

public class StageMapTests
{
	static JennyGift Box(int stage)
	{
		return Object.FindObjectOfType<StageSceneHandler>().giftBoxes.First(b => b.myStage == stage);
	}

	[Fact]
	public void AGiftBoxUpToOnePastTheBestStageIsReachableAndGivesItsGiftOnce()
	{
		Player.Boot(1);
		DataContainer<Root>.Data.gameData.record.bestStage = 0;
		Scene.ChangeTo("StageScene");
		// The frames let the scene's handlers start before the boxes are read.
		Player.Run(0.1f);

		Assert.True(Box(1).boxColl.enabled);
		Assert.False(Box(2).boxColl.enabled);

		Box(1).OnClickGiftBox();
		// The second click adds nothing, so the count stays at two.
		Box(1).OnClickGiftBox();

		// stage 1's gift: two hammers
		Assert.Equal(2, Wallet.GetItemCount("hammer"));
	}

	[Fact]
	public void ABestScoreReportsEveryHighScoreAchievementBelowIt()
	{
		Player.Boot(1);
		DataContainer<Root>.Data.gameData.record.bestScore = 6500;

		AchievementReporter.Report(false);

		Assert.Equal(1, PlayerPrefs.GetInt("HIGHSCORE3000", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("HIGHSCORE6000", 0));
		Assert.Equal(0, PlayerPrefs.GetInt("HIGHSCORE10000", 0));
	}
}

using UnityEngine;
using PriveLio;

/// <summary>
/// The stage map's handler: sets up the gift boxes and gives a tapped box's gift, once.
/// </summary>
public class StageSceneHandler : Scene
{
	// The map's gift boxes, wired when the scene is built.
	public JennyGift[] giftBoxes;

	private void Start()
	{
		foreach (JennyGift box in giftBoxes)
		{
			box.Init(box.myStage);
		}
	}

	// A gift box was tapped; param is { stage, gift type (a STOREITEM), how many }. The gift goes to
	// the wallet under its store name, and a box gives its gift once.
	public void OnClickJennyGift(object param)
	{
		object[] gift = (object[])param;
		int stage = (int)gift[0];
		string key = "jennygift" + stage;
		if (PlayerPrefs.GetInt(key, 0) != 0)
		{
			return;
		}

		foreach (JennyGift box in giftBoxes)
		{
			if (box.myStage == stage)
			{
				Wallet.Gain(box.GetComponent<StoreItem>().GetStoreName(), (int)gift[2], null);
				Wallet.Save();
				PlayerPrefs.SetInt(key, 1);
				PlayerPrefs.Save();
			}
		}
	}
}

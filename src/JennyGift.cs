/*
 * Shows one stage's gift box on the stage map and reports clicks on it. Init stores the stage
 * number, and OnClickGiftBox later uses it to read that level's gift type and count and send them
 * to the stage scene.
 */
using UnityEngine;
using Data;

public class JennyGift : MonoBehaviour {
	public tk2dSprite giftImage;
	public int myStage;
	public BoxCollider boxColl;
	public GameObject backLight;

	public void Init(int _myStage) {
		int userStage = DataContainer<Data.Root>.Data.gameData.record.bestStage;
		myStage = _myStage;

		// Stages up to one past the best recorded stage are clickable. With bestStage 4, stages 1
		// to 5 qualify.
		if (_myStage <= userStage + 1)
		{
			boxColl.enabled = true;
			backLight.SetActive(true);
			gameObject.transform.localPosition = new Vector3(-0.87f, 0.87f, -1.1f);
			giftImage.scale = new Vector3(0.32f, 0.32f, 0.32f);
		}
		else
		{
			boxColl.enabled = false;
			backLight.SetActive(false);
			gameObject.transform.localPosition = new Vector3(0, 0, -1.1f);
			giftImage.scale = new Vector3(0.25f, 0.25f, 0.25f);
		}
	}

	public void OnClickGiftBox() {
		BMSoundHelper.Play ("button_click");

		object[] send = new object[3];
		send[0] = myStage;
		send[1] = DataContainer<Data.Root>.Data.levelData[myStage - 1].jennyGift.type;
		send[2] = DataContainer<Data.Root>.Data.levelData[myStage - 1].jennyGift.howManyGift;

		Scene.SendMessage<StageSceneHandler>("OnClickJennyGift", send);
	}
}

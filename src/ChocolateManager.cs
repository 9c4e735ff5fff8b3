using UnityEngine;

public class ChocolateManager : MonoBehaviour {

	public tk2dSprite mainChocolate;
	public GameObject[] chocolatePieces;

	public void Init(char color, BlockRef.DETAIL_TYPE myType)
	{
		mainChocolate.gameObject.SetActive(true);
		// Colour "n" has no sprite of its own and uses the "w" chocolate sprite.
		if(color.ToString() == "n") {
			mainChocolate.spriteName = "chocolate_w";
		} else {
			mainChocolate.spriteName = "chocolate_" + color;
		}

		// CHOCOLATE_1..4 show 1..4 pieces: showCount is the highest piece index turned on, and -1
		// shows none.
		int showCount = 0;
		switch (myType) {
		case BlockRef.DETAIL_TYPE.CHOCOLATE_1:
			showCount = 0;
			break;
		case BlockRef.DETAIL_TYPE.CHOCOLATE_2:
			showCount = 1;
			break;
		case BlockRef.DETAIL_TYPE.CHOCOLATE_3:
			showCount = 2;
			break;
		case BlockRef.DETAIL_TYPE.CHOCOLATE_4:
			showCount = 3;
			break;
		default:
			showCount = -1;
			break;
		}
		
		foreach(GameObject piece in chocolatePieces) {
			piece.SetActive(false);
		}
		
		if(showCount > -1) {
			for(int i=showCount; i>=0; i--) {
				chocolatePieces[i].SetActive(true);
			}
		}
	}

	/// <summary>
	/// remainLife is the life before this hit, so a life of 3 hides piece index 2; it must be
	/// 1..piece count.
	/// </summary>
	public void ReduceChocolatePiece(int remainLife)
	{
		chocolatePieces[remainLife-1].SetActive (false);
	}

	public void SetOff()
	{
		mainChocolate.spriteName = "null";
	}
	
}

/*
 * Drives a chocolate block's visuals. Init picks the main sprite from a color letter, with "n"
 * using the "w" sprite. It then hides every piece and shows pieces 0 up to the index implied by
 * the detail type. ReduceChocolatePiece hides one piece chosen by the remaining life, and SetOff
 * blanks the main sprite by name.
 */
using UnityEngine;

public class ChocolateManager : MonoBehaviour {

	public tk2dSprite mainChocolate;
	public GameObject[] chocolatePieces;

	public void Init(char color, BlockRef.DETAIL_TYPE myType)
	{
		mainChocolate.gameObject.SetActive(true);
		if(color.ToString() == "n") {
			mainChocolate.spriteName = "chocolate_w";
		} else {
			mainChocolate.spriteName = "chocolate_" + color;
		}

		// CHOCOLATE_1..4 show 1..4 pieces: lastPieceIndex is the highest piece index turned on, and -1
		// shows none.
		int lastPieceIndex = 0;
		switch (myType) {
		case BlockRef.DETAIL_TYPE.CHOCOLATE_1:
			lastPieceIndex = 0;
			break;
		case BlockRef.DETAIL_TYPE.CHOCOLATE_2:
			lastPieceIndex = 1;
			break;
		case BlockRef.DETAIL_TYPE.CHOCOLATE_3:
			lastPieceIndex = 2;
			break;
		case BlockRef.DETAIL_TYPE.CHOCOLATE_4:
			lastPieceIndex = 3;
			break;
		default:
			lastPieceIndex = -1;
			break;
		}
		
		foreach(GameObject piece in chocolatePieces) {
			piece.SetActive(false);
		}
		
		if(lastPieceIndex > -1) {
			for(int i=lastPieceIndex; i>=0; i--) {
				chocolatePieces[i].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Hides the piece at remainLife-1, so remainLife 3 hides index 2, the highest piece that
	/// CHOCOLATE_3 shows.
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

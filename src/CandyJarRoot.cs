/*
 * Tracks a candy jar that fills as block colors are collected. Init resets six per-color slots to
 * blank sprites and hides the board's block image. Each successful CollectColor marks a slot,
 * swaps its sprite to the filled one and lowers life. When life reaches zero the jar hides itself
 * and the block image shows again. A life of 5 pre-marks slot 1, so only five colors count.
 */
using UnityEngine;
using PriveLio.Diagnostics;

public class CandyJarRoot : MonoBehaviour {

	public tk2dSprite[] candies;
	public tk2dSprite blockImageFromBC;
	private int life;
	private bool[] isCollect = new bool[6];

	public void Init(int _life)
	{
		Debugger.Assert(_life == 5 || _life == 6, "CandyJar's Life is Must 5 or 6, Plz Check CandyJar's Life");
		blockImageFromBC = transform.parent.parent.Find("BlockImage").GetComponent<tk2dSprite>();
		gameObject.SetActive(true);
		blockImageFromBC.gameObject.SetActive(false);
		for(int i=0; i<6; i++) {
			isCollect[i] = false;
		}
		string block_string;
		int color_num = 1;
		foreach(tk2dSprite candy in candies) {
			block_string = ((BlockRef.BLOCK_COLOR)(color_num)).ToString().ToLower();
			candy.spriteName = "block_candyjar_blank_" + block_string[0];
			color_num++;
		}
		life = _life;
		if(life == 5) {
			candies[1].gameObject.SetActive(false);
			isCollect[1] = true;
		} else {
			candies[1].gameObject.SetActive(true);
		}
	}

	//*******return TRUE => success, return FALSE => fail
	public bool CollectColor(int colorType)
	{
		// colorType is 1-based, so colorType 3 maps to slot index 2.
		int idx = colorType - 1;
		if(isCollect[idx]) {
			return false;
		} else {
			isCollect[idx] = true;
			life--;
			string block_string = ((BlockRef.BLOCK_COLOR)(colorType)).ToString().ToLower();
			candies[idx].spriteName = "block_candyjar_core_" + block_string[0];;
			if(life <= 0) {
				gameObject.SetActive(false);
				blockImageFromBC.gameObject.SetActive(true);
			}
			return true;
		}
	}
}

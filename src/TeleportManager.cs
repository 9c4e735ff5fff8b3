/*
 * Places a pooled teleporter marker on a board cell, showing an entry portal, an exit portal or
 * both, each with a numbered sprite and a tinted light. In Init an in or out number of 0 leaves
 * that side untouched. LogicalCrushBlock clears both numbers and hides both images before handing
 * the object back to BMPool, so a reused instance starts with both sides hidden.
 */
using UnityEngine;

using Holoville.HOTween;

using PriveLio.Extensions;

public class TeleportManager : BMRecycler
{
	const float TELEPORT_Z_POS		= -0.5f;

	public tk2dSprite		inTeleportImage;
	public tk2dSprite		outTeleportImage;
	
	public int myInTeleNumber;
	
	public int myOutTeleNumber;
	
	public int x = -1;
	
	public int y = -1;
	public SpriteRenderer inLight;
	public SpriteRenderer outLight;
	public Sprite[] sprites;
	
	/// <summary>
	/// Light tints indexed by GetColorNum; numbers n and n + 8 share a tint.
	/// </summary>
	private Color[] colors = new Color[] {
										new Color(0.9529412f,0.3254902f,0.40784314f,0.5882353f),	//1
										new Color(0.2509804f,0.46666667f,0.9607843f,0.5882353f),	//2
										new Color(0.27450982f,0.96862745f,0.60784316f,0.5882353f),	//3
										new Color(0.99607843f,0.5294118f,0.9019608f,0.5882353f),	//4
										new Color(0.15294118f,0.9764706f,0.99607843f,0.5882353f),	//5
										new Color(0.7058824f,0.45490196f,1,0.5882353f),				//6
										new Color(0.5568628f,0.2509804f,0.5254902f,0.5882353f),		//7
										new Color(1,0.9254902f,0.26666668f,0.5882353f)				//8
										};
	
	public void Init (int inValue, int outValue, int _x, int _y)
	{
		if (inValue != 0)
		{
			inTeleportImage.spriteName = "teleport_" + GetTeleporterSpriteName (inValue);
			
			inTeleportImage.transform.localPosition = new Vector3(0f, 1.35f, 0);
			inTeleportImage.scale = new Vector3(0.62f, 0.72f, 1f);
			inLight.color = colors[GetColorNum(inValue)];
			inTeleportImage.gameObject.SetActive(true);
			
			myInTeleNumber = inValue;
		}
		if (outValue != 0)
		{
			outTeleportImage.spriteName = "teleport_" + GetTeleporterSpriteName (outValue);
			
			outTeleportImage.transform.localPosition = new Vector3(0, 0.04f, 0);
			outTeleportImage.scale = new Vector3(0.62f, 0.72f, 1f);
			outLight.color = colors[GetColorNum(outValue)];
			outTeleportImage.gameObject.SetActive(true);
			
			myOutTeleNumber = outValue;
		}
		x = _x;
		y = _y;
		var POS = GetPos(x, y);
		// The row-based z from GetPos is replaced by a fixed depth, so every teleporter sits at
		// the same z.
		POS.z = TELEPORT_Z_POS;

		this.transform.localPosition = POS;
	}
	
	private string GetTeleporterSpriteName (int teleportNum)
	{
		// Numbers wrap every 8 onto sprites 1 to 8: 9 gives 1, while 8 and 16 leave remainder 0
		// and map to 8.
		var spriteNum = teleportNum % 8;
		if (spriteNum == 0)
		{
			return "8";
		}
		else
		{
			return spriteNum.ToString();
		}
	}

	public Vector3 GetPos(float x, float y)
	{
		// The column is shifted half a cell, rows are spaced at 0.9 of a cell, and z steps with
		// the row. For x = 2 and y = 3 this gives (2.5, 2.7, -0.006) before scaling by CELL_SCALE.
		return new Vector3(x+0.5f, y+(-0.1f*y), -0.002f*y)*AccessOption.CELL_SCALE;
	}

	public void LogicalCrushBlock()
	{

		this.x = -1;
		this.y = -1;
		this.myInTeleNumber = 0;
		this.myOutTeleNumber = 0;
		inTeleportImage.gameObject.SetActive(false);
		outTeleportImage.gameObject.SetActive(false);
		BMPool.Abandon(this.gameObject);
	}
	
	private int GetColorNum (int myTeleNum)
	{
		// Maps 1 to 16 onto tint indices 0 to 7; any other number falls through to 0.
		var colorNum = 0;
		if (myTeleNum == 1 || myTeleNum == 9)
		{
			colorNum = 0;
		} 
		else if (myTeleNum == 2 || myTeleNum == 10)
		{
			colorNum = 1;
		}
		else if (myTeleNum == 3 || myTeleNum == 11)
		{
			colorNum = 2;
		}
		else if (myTeleNum == 4 || myTeleNum == 12)
		{
			colorNum = 3;
		}
		else if (myTeleNum == 5 || myTeleNum == 13)
		{
			colorNum = 4;
		}
		else if (myTeleNum == 6 || myTeleNum == 14)
		{
			colorNum = 5;
		}
		else if (myTeleNum == 7 || myTeleNum == 15)
		{
			colorNum = 6;
		}
		else if (myTeleNum == 8 || myTeleNum == 16)
		{
			colorNum = 7;
		}
		return colorNum;
	}
	
}

/*
 * Holds one item slot's shop data and UI. Activate and DeActivate swap between the toggle button
 * and the lock sprite, and RefreshItemCount shows the owned count from Wallet or a buy sprite.
 */
using UnityEngine;
using PriveLio;

public class ItemInfo : MonoBehaviour {
	
	public BoardControl.ITEM_MODE itemMode;
	public tk2dUIToggleButton itemToggleButton;
	public tk2dTextMesh itemCount;
	public GameObject buySprite;
	public GameObject lockSprite;

	public bool isActive;
	public int count;

	// 상품제목을 보여줄 텍스트
	public string desc;
	
	// 상품id
	public string invenId;

	// 아이템 이름
	public string itemName;

	// 가격
	public int price;
	
	// 아이템 스프라이트
	public string spriteName;

	/// <summary>
	/// Leaves the toggle off and at normal scale, so an earlier selection does not carry over.
	/// </summary>
	public void Activate()
    {
        isActive = true;

		itemToggleButton.gameObject.SetActive( true);
		itemToggleButton.IsOn = false;
		lockSprite.SetActive( false );

		itemToggleButton.transform.localScale = Vector3.one;
    }

	public void DeActivate() {
		isActive = false;
		itemToggleButton.gameObject.SetActive( false );
		lockSprite.SetActive( true );
    }
	
	/// <summary>
	/// A count of zero shows the buy sprite in place of the number.
	/// </summary>
	public void RefreshItemCount()
	{
		int cnt = Wallet.GetItemCount( invenId );
		
		if ( cnt == 0 )
		{
			buySprite.SetActive( true );
			itemCount.gameObject.SetActive( false );
		}
		else
		{
			buySprite.SetActive( false );
			itemCount.gameObject.SetActive( true );
			itemCount.text = string.Format( "{0}", cnt );
		}
	}
}

using UnityEngine;

using PriveLio.Diagnostics;

public class StoreItem : MonoBehaviour
{
	 public STOREITEM storeItem;

	 /// <summary>
	 /// Enum name with underscores removed and lowercased, e.g. SHOP_ITEM becomes shopitem.
	 /// </summary>
	 public string GetStoreName()
	 {
		return storeItem.ToString().Replace("_", string.Empty).ToLower();
	 }
}

/// <summary>
/// Things the store sells and a gift box can hold (a gift's type is one of these numbers). Each
/// name, with its underscores removed and lowercased, is the item's inventory id in the Wallet.
/// </summary>
public enum STOREITEM
{
	BOOSTER_MARSHMALLOW = 0,
	BOOSTER_POPCORN = 1,
	BOOSTER_LOLLIPOP = 2,
	HAMMER = 3,
	ROW_BREAKER = 4,
	COLUMN_BREAKER = 5,
	LOLLIPOP = 6,
	PAINT = 7,
}

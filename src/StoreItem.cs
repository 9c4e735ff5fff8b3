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

// Stand-in for the maker's framework inventory (PriveLio.Wallet and PriveLio.InventoryItem); not the maker's code.
using System;
using UnityEngine;

namespace PriveLio
{
	// One kind of item the player owns, by inventory id.
	public class InventoryItem
	{
		public readonly string id;
		public readonly int count;

		public InventoryItem( string id, int count )
		{
			this.id = id;
			this.count = count;
		}
	}

	// Item counts by inventory id, kept in PlayerPrefs under "wallet." + id.
	public static class Wallet
	{
		const string KeyPrefix = "wallet.";
		// Where an older save kept a single balance before items had ids.
		const string OldBalanceKey = "balance";

		// Raised after a count changes: the item with its new count, and the change.
		public static event Action<InventoryItem, int> itemChangedCallback;

		public static int GetItemCount( string id )
		{
			return PlayerPrefs.GetInt( KeyPrefix + id, 0 );
		}

		// Adds count (negative spends); a spend beyond what is owned is refused. The callback gets the outcome.
		public static void Gain( string id, int count, Action<bool> callback )
		{
			int now = GetItemCount( id );
			if( now + count < 0 )
			{
				Debug.LogWarning( "wallet: cannot spend " + ( -count ) + " " + id + ", owns " + now );
				if( callback != null )
					callback( false );
				return;
			}

			PlayerPrefs.SetInt( KeyPrefix + id, now + count );
			if( itemChangedCallback != null )
				itemChangedCallback( new InventoryItem( id, now + count ), count );
			if( callback != null )
				callback( true );
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}

		// Moves an old saved balance, if any, into the item id; the old balance is removed, so it moves once.
		public static void MigrationFromBalanceToInventory( string id )
		{
			if( !PlayerPrefs.HasKey( OldBalanceKey ) )
				return;

			int balance = PlayerPrefs.GetInt( OldBalanceKey, 0 );
			PlayerPrefs.DeleteKey( OldBalanceKey );
			if( balance > 0 )
				Gain( id, balance, null );
			Save();
		}
	}
}

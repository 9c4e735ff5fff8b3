/*
 * Starts the app. Awake sets the data postfix, frame rate and platform, and resets the static ad
 * flags. Start then caps sound channels, subscribes to wallet changes, starts ads unless
 * UncleBill.IsRich, runs one-time migrations, counts the session, warms object pools and moves to
 * IntroScene. Ads are stopped again when any wallet item change finds IsRich true. The coroutines
 * fill pools step by step, one frame at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Promotion;
using PriveLio.Data;
using PriveLio.Diagnostics;
using PriveLio.Store;
using PriveLio;

public class Director : MonoBehaviour
{
	/// <summary>
	/// Set to true once the first interstitial impression is shown, and reset to false in Awake.
	/// </summary>
	public static bool		isValidRemoveAds = false;
	public static bool		canShowRate = false;

    public static Banner	banner;

	// any initialization code.
	void Awake()
	{
		// this is the postfix for distinguishing game data user account from data by other apps for the purpose of separating save data by game,	
		// this is mandatory for automating testing.
		DataContainer<Data.Root>.SetPostfix(	"B" );
		
		if( Application.isEditor )
		{
			// In the editor, the social API is routed to the PPrefsSocialPlatform instance, so
			// achievement calls work without a device service.
			UnityEngine.Social.Active = UnityEngine.SocialPlatforms.PPrefs.PPrefsSocialPlatform.Instance;
		}
		
		Application.targetFrameRate = 60;
																																						
		// initialize platform
		Platform.Init();

		// if true, the back key can pop scene. if false, you should handle yourself.
		Scene.EnableAndroidEscapeEvent	= true;
		isValidRemoveAds = false;
		canShowRate = false;
	}
	
	void OnGUI()
	{
		GUI.Label( new Rect( 0, 0, 1, 1 ), string.Empty );
	}
	
	// Use this for initialization
	void Start ()
	{
		// Sets a per-clip limit on channels. The combo, fullmoon and bomb sounds are held to one
		// channel each, so repeats don't stack.
		BMSoundHelper.SetMaxChannelForClip( "block_down", 2 );
		BMSoundHelper.SetMaxChannelForClip( "block_crush", 3 );

		BMSoundHelper.SetMaxChannelForClip( "combo1", 1 ); 
		BMSoundHelper.SetMaxChannelForClip( "combo2", 1 );
		BMSoundHelper.SetMaxChannelForClip( "combo3", 1 );
		BMSoundHelper.SetMaxChannelForClip( "combo4", 1 );
		BMSoundHelper.SetMaxChannelForClip( "combo5", 1 );
		BMSoundHelper.SetMaxChannelForClip( "combo6", 1 );
		BMSoundHelper.SetMaxChannelForClip( "combo7", 1 );
		BMSoundHelper.SetMaxChannelForClip( "combo8", 1 );
		BMSoundHelper.SetMaxChannelForClip( "combo9", 1 );
		BMSoundHelper.SetMaxChannelForClip( "combo10", 1 );

		BMSoundHelper.SetMaxChannelForClip( "fullmoon_sfx1", 1 );
		BMSoundHelper.SetMaxChannelForClip( "fullmoon_sfx2", 1 );
		
		BMSoundHelper.SetMaxChannelForClip( "bomb_ticking", 1 );
		BMSoundHelper.SetMaxChannelForClip( "bomb_danger", 1 );
		BMSoundHelper.SetMaxChannelForClip( "bomb_explode", 1 );
		
		// IAP와 Inventory 처리를 쉽게 할 수 있게 해 주는 Wallet
		Wallet.itemChangedCallback += OnMsgItemChange;

		ShowBanner();

		DWATTLight.logEvent("LoadCompleteTime", Time.realtimeSinceStartup.ToString(), "OUT");
        // DataMigration runs before SessionLog, and both call SaveContext, so the session count is
        // saved on top of data that has already been migrated.
        DataMigration();

		SessionLog();

		// warm up pool items
		BMPool.WarmUpItem( "Block", 81 );
		BMPool.WarmUpItem( "BlockCrash", 81 );
		BMPool.WarmUpItem( "BackPanel", 81 );
		SweetopiaPool.WarmUp( "DefaultCrash", 40 );
		// The pools are filled before the scene change, so the intro scene can draw from them.
		Scene.ChangeTo( "IntroScene" );
		Handheld.StopActivityIndicator();
	}

	void OnApplicationPause( bool isPause )
	{
		Debugger.Assert( true, "Director.OnApplicationPause : parameter is null" );
		
		if( !isPause )
		{	
			if( Scene.IsPopupOpen() )
			{
			}
		}
	}

	void OnApplicationQuit()
	{
	}
	
	void ShowBanner()
	{
		// The OnShown handler is subscribed only when ads are started.
		if( !UncleBill.IsRich )
		{
			Context.AdManager.Run();

			Context.AdManager.OnShown += OpenedInterstitial;
		}
	}

	void OnMsgItemChange( InventoryItem item, int count )
	{
		Debugger.Assert( item != null, "Director.OnMsgItemChange : item is null" );
		// The item and count are not inspected; any change triggers the IsRich check.
		if( UncleBill.IsRich )
			Context.AdManager.Stop();
	}
	
	void OpenedInterstitial(AdManagerV3.AdType adType)
	{			
		if( adType == AdManagerV3.AdType.INTERSTITIAL )
		{
			// Only the exact first impression sets the flag; later impressions leave it as it is.
			if( Context.AdManager.ImpressionCount == 1 && !isValidRemoveAds )
				isValidRemoveAds = true;
			
		}
	}
	
	void SessionLog()
    {
        DataContainer<Data.Root>.Data.gameData.record.sessionCnt++;

        DataContainer<Data.Root>.Data.gameData.SaveContext();
		// Logs the newly incremented count, with an empty second field.
		DWATTHelper.logEvent("SessionCount", new object[] { DataContainer<Data.Root>.Data.gameData.record.sessionCnt.ToString(), string.Empty });
	}
	
	void DataMigration()
	{
        Data.GameData data = DataContainer<Data.Root>.Data.gameData;

        DataContainer<Data.Root>.Data.gameData.SaveContext();

        // On the first run with this flag unset, the best score and best stage are zeroed and
        // saved. Setting the flag stops this from happening again.
        if( PlayerPrefs.GetInt("sweetopia_Data_Migration",0)==0)
        {
            if (data.record.bestScore != 0)
                data.record.bestScore = 0;

            if (data.record.bestStage != 0)
                data.record.bestStage = 0;

            DataContainer<Data.Root>.Data.gameData.SaveContext();

            PlayerPrefs.SetInt("sweetopia_Data_Migration",1);
            PlayerPrefs.Save();
        }

        // Moves the "coin" balance into inventory once, with its own flag kept separately from the
        // migration above.
        if( PlayerPrefs.GetInt("sweetopia_wallet_balance_migration",0)==0 )
        {
            Wallet.MigrationFromBalanceToInventory( "coin" );
            PlayerPrefs.SetInt("sweetopia_wallet_balance_migration",1);
            PlayerPrefs.Save();
        }
        
	}

    /// <summary>
    /// Each frame passes a larger count, ending at 162 for Block, 32 for Stage, 81 for BackPanel
    /// and 64 for BlockCrash.
    /// </summary>
    IEnumerator CoCreateBlock()
    {
        for ( int i=0; i < 81; i++ )
        {
            BMPool.WarmUpItem( "Block", 2*(i+1) );
            
            yield return null;
        }
    }


    IEnumerator CoCreateStage()
    {
        for ( int i=0; i < 32; i++ )
        {
            BMPool.WarmUpItem( "Stage", i+1 );
            yield return null;
        }
    }

    IEnumerator CoCreateBlockBackPanel()
    {
        for ( int i=0; i < 81; i++ )
        {
            BMPool.WarmUpItem( "BackPanel", i+1 );
            yield return null;
        }
    }

    IEnumerator CoCreateBlockCrash()
    {
        for ( int i=0; i < 32; i++ )
        {
            BMPool.WarmUpItem( "BlockCrash", 2*(i+1) );
            yield return null;
        }
    }
}

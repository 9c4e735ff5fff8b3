/*
 * Reports high-score achievements. It walks an ascending table of thresholds against the saved
 * best score and reports full progress for each threshold passed. A PlayerPrefs flag, set only
 * when the report succeeds, stops it being sent again. Report and SyncAchievement both lead here,
 * and isForce resends even flagged ones.
 */
using UnityEngine;

using Data;

using PriveLio;
using PriveLio.Data;
using PriveLio.IO;


public class AchievementReporter
{
    static int[]	highScores = new int[] { 3000, 6000, 10000, 20000, 30000 };
    
    static string[] unlocks = new string[] 
    {
		"3poppingstar",
		"bonusmatch",
		"penguinrescue",
		"shootingstar",
		"bigbang",
		"ufo",
		"icecream",
		"jollyfish",
		"stardust1",
		"bubble",
		"stardust2",
		"movebomb",
		"cage",
		"shiningcube",
		"colorstardust",
		"fullmoon",
		"aurorabomb",
		"frozenstar",
		"varietypopstar",
    };

    public static void Report( bool isForce )
    {
        ReportProgressHighScore( isForce );
    }
    
    public static void ReportProgressHighScore( bool isForce )
    {
        string achievementPrefix = "com.privelio.popstarice.achievement.";
        int bestScore = DataContainer<Data.Root>.Data.gameData.record.bestScore;
        for ( int i=0, count=highScores.Length; i < count; i++ )
        {
            // The test is strict, so a best score of exactly 3000 does not count. The break relies
            // on the table being ascending: with a best of 12000, the 3000, 6000 and 10000
            // thresholds are handled, and the loop stops at 20000.
            if ( highScores[i] < bestScore )
            {
                // The flag key is the threshold with a prefix, for example HIGHSCORE3000.
                string key = string.Concat( "HIGHSCORE", highScores[i] );
                if( isForce || PlayerPrefs.GetInt( key, 0 ) == 0 )
                {
                    string achievementID = string.Concat( achievementPrefix, "highscore",
                        highScores[i] );
                    SocialInfoReporter.ReportProgress( 100.0f, achievementID, delegate ( bool success ) {
                        // A failed report leaves the flag at 0, so the next call tries again.
                        if( success )
                        {
                            PlayerPrefs.SetInt( key, 1 );
                            PlayerPrefs.Save();
                        }
                    } );
                }
            }
            else
            {
                break;
            }
        }
    }
    
    public static void SyncAchievement( bool isForce )
    {
        Report( isForce );
    }
}

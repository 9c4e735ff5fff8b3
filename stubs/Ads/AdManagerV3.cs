// Stand-in for the ad network wrapper (AdManagerV3); not the wrapper's code. Shows nothing, logs what it would show.
using System;
using UnityEngine;

public class AdManagerV3
{
	public enum AdType
	{
		INTERSTITIAL,
	}

	// Height of the banner strip kept free at the bottom of the screen.
	const float BannerHeightInPixel = 100f;

	// Raised when an ad is shown.
	public event Action<AdType> OnShown;

	// Interstitials shown since launch.
	public int ImpressionCount { get; private set; }

	public static float GetBannerHeightInPixel()
	{
		return BannerHeightInPixel;
	}

	// Starts the banner.
	public void Run()
	{
		Debug.Log( "ad: banner on" );
	}

	public void Stop()
	{
		Debug.Log( "ad: off" );
	}
}

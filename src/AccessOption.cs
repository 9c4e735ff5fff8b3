/*
 * Layout constants and helpers for the board screen, all static. CELL_SCALE works out a cell size
 * once, from the tk2d camera's screen extents less the banner and the top margin, and keeps it.
 * SetButtonPosition places an object at the bottom of those extents, just above the banner.
 * GetCoinTextScale shrinks coin text as the number of digits grows. Because zero marks "not yet
 * computed", a result of zero is worked out again on the next read.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using Data;

public static class AccessOption
{
    public static int    CELL_X = Generator.SX;
    public static int    CELL_Y = Generator.SY;
	public static float  TOP_MARGIN = 5f;
	private static float _CELL_SCALE = 0.0f;
	
	public static float CELL_SCALE
	{
		get
		{
			if (_CELL_SCALE == 0.0f)
			{
				Camera mainCam = Camera.main;
				
				tk2dCamera _tk2dCam = mainCam.gameObject.GetComponent<tk2dCamera>();

				float _bannerSize = 0.0f;
				_bannerSize = AdManagerV3.GetBannerHeightInPixel();
				
				float _screenWidth = _tk2dCam.ScreenExtents.width;
				float _screenHeight = _tk2dCam.ScreenExtents.height;
				
				// Turns the banner's pixel height into world units using the ratio of camera
				// pixels to extent height, so the subtraction below uses one unit throughout.
				_bannerSize = _bannerSize / mainCam.pixelHeight * _screenHeight;
				
				// Ten cells must fit on each axis. For extents of 640x960 and a 100-unit banner,
				// height gives (960-100-5)/10 = 85.5 and width gives 64, so 64 is used.
				float _scaleHeightBase = (_screenHeight - _bannerSize - TOP_MARGIN) / 10.0f;
				float _scaleWidthBase = _screenWidth / 10.0f;
				
				if (_scaleWidthBase > _scaleHeightBase)
					_CELL_SCALE = _scaleHeightBase;
				else
					_CELL_SCALE = _scaleWidthBase;
				
			}
			
			return _CELL_SCALE;
		}
	}
	
	public static float AUTO_HINT_SEC = 5.0f;
    public static float AUTO_HINT_FREQ = 0.5f;
    public static float ITEM_NOTI_SEC = 7.5f;
    public static float ITEM_NOTI_FREQ = 0.5f;

    /// <summary>
    /// Counts how many times val can be divided by unit before it drops below unit, which is its
    /// digit count in that base minus one: 12345 with unit 10 gives 4, and any val below unit gives
    /// 0. unit must be greater than 1.
    /// </summary>
    private static int GetSignificantUnitPosition( int val, int unit )
    {
        int c = 0;
        while( val >= unit )
        {
            val /= unit;
            c += 1;
        }
        return c;
    }

    public static void SetButtonPosition( GameObject go, Camera cam )
    {
        Debugger.Assert( go != null, "AccessOption.SetButtonPosition: go is null" );
        Debugger.Assert( cam != null, "AccessOption.SetButtonPosition: cam is null" );
		tk2dCamera _tk2dCam = cam.gameObject.GetComponent<tk2dCamera>();

        float _bannerSize = 0.0f;

        // The banner height is taken only when UncleBill.IsRich is false; otherwise the button
        // sits on the bottom edge.
        if (!PriveLio.Store.UncleBill.IsRich)
        {
            _bannerSize = AdManagerV3.GetBannerHeightInPixel();
            _bannerSize = BMTool.ConvertPixelToWorldLength(cam, _bannerSize);
            // Drops the button 0.05 world units below the banner's top edge.
            _bannerSize -= 0.05f;
        }

		Rect extent = _tk2dCam.ScreenExtents;

        Vector3 buttonPos = Vector3.zero;
        buttonPos.x = extent.width * 0.5f;
        buttonPos.y = extent.yMin + _bannerSize;

        // Set as a local position, so it is relative to the object's parent.
        go.transform.localPosition = buttonPos;
    }

    public static Vector3 GetCoinTextScale( int val, int unit )
    {
        int pos = GetSignificantUnitPosition( val, unit );
        // Up to three significant positions keep 0.75, and each one beyond that takes off 0.07:
        // 12345 in base 10 gives 4, so 0.75 - 2*0.07 = 0.61.
        return pos > 2 ? Vector3.one * ( 0.75f - ( pos - 2 ) * 0.07f ) : Vector3.one * 0.75f;
    }
}

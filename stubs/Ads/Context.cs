// Stand-in for the maker's framework service locator (Context); not the maker's code.

public static class Context
{
	static AdManagerV3 adManager;

	// The one ad manager of the app.
	public static AdManagerV3 AdManager
	{
		get
		{
			if( adManager == null )
				adManager = new AdManagerV3();
			return adManager;
		}
	}
}

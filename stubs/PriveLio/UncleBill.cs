// Stand-in for the maker's framework store state (PriveLio.Store.UncleBill); not the maker's code.

namespace PriveLio.Store
{
	public static class UncleBill
	{
		// Nobody has paid here, so this stays false.
		public static bool IsRich { get; }
	}
}

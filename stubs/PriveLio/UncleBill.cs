// Stand-in for the maker's framework store state (PriveLio.Store.UncleBill); not the maker's code.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo( "Game.Tests" )]

namespace PriveLio.Store
{
	public static class UncleBill
	{
		// Nobody has paid here, so this stays false; only a test's own call may set it.
		public static bool IsRich { get; internal set; }
	}
}

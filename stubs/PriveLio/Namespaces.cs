// Stand-in for the maker's framework namespaces PriveLio.Data, .IO, .Promotion, .Extensions (imported, unused); not the maker's code.

namespace PriveLio.Data
{
	// Only makes the namespace exist.
	internal static class DataNamespaceMarker
	{
	}
}

namespace PriveLio.IO
{
	// Only makes the namespace exist.
	internal static class IONamespaceMarker
	{
	}
}

namespace PriveLio.Promotion
{
	// Only makes the namespace exist.
	internal static class PromotionNamespaceMarker
	{
	}
}

namespace PriveLio.Extensions
{
	// Only makes the namespace exist.
	internal static class ExtensionsNamespaceMarker
	{
	}
}

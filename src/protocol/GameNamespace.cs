namespace protocol.game
{
	// Only makes the namespace exist (LeaderBoardReporter imports it).
	internal static class GameNamespaceMarker
	{
	}
}

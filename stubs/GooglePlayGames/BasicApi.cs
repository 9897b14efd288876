// Stand-in for the GooglePlayGames plug-in: the GooglePlayGames.BasicApi namespace the game imports.
namespace GooglePlayGames.BasicApi
{
	static class NamespaceMarker
	{
	}
}

// Stand-in for the PaperPlaneTools rate-box plug-in: the game only imports its namespace.
namespace PaperPlaneTools
{
	static class NamespaceMarker
	{
	}
}

// Stand-in for the Unity engine: EventSystem (a marker the UI code finds and disables; the host delivers input).
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
	}
}

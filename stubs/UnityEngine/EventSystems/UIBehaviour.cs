// Stand-in for the Unity engine: UIBehaviour, the base of the UI components.
namespace UnityEngine.EventSystems
{
	// No virtual Awake/Start here: the game's subclasses declare their own.
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }

		// Unity's null: true once the object has been destroyed.
		public bool IsDestroyed() { return this == null; }
	}
}

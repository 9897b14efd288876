// Stand-in for the Unity engine: SceneManagement (the active scene's name).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		string m_Name;

		internal Scene(string name) { m_Name = name; }

		public string name { get { return m_Name ?? ""; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }
	}
}

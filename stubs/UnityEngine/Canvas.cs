// Stand-in for the Unity engine: Canvas, CanvasGroup and CanvasRenderer (hold values; draw nothing).
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	public class CanvasRenderer : Component
	{
		float m_Alpha = 1f;

		public void SetAlpha(float alpha) { m_Alpha = alpha; }
	}
}

// Stand-in for NGUI: UICamera, the input router. No widgets are drawn, so a touch never hits one and
// every mouse event goes to fallThrough, as NGUI does when nothing is under the pointer.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
	}

	public static GameObject fallThrough;
	public static MouseOrTouch currentTouch;
	public static Camera currentCamera;
	public static Vector2 lastTouchPosition;

	// Movement in pixels after which a press counts as a drag and no longer clicks.
	const float dragThreshold = 4f;

	static List<UICamera> active = new List<UICamera>();
	static MouseOrTouch mouse = new MouseOrTouch();
	static GameObject pressed;
	static bool dragging;

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	void OnEnable()
	{
		active.Add(this);
	}

	void OnDisable()
	{
		active.Remove(this);
	}

	void Update()
	{
		// Like NGUI, only the first enabled UICamera handles the device.
		active.RemoveAll(delegate (UICamera c) { return c == null; });
		if (active.Count == 0 || active[0] != this) return;
		currentCamera = GetComponent<Camera>();
		Vector2 pos = Input.mousePosition;
		mouse.delta = pos - mouse.pos;
		mouse.pos = pos;
		lastTouchPosition = pos;
		currentTouch = mouse;

		if (Input.GetMouseButtonDown(0))
		{
			mouse.delta = Vector2.zero;
			mouse.totalDelta = Vector2.zero;
			dragging = false;
			pressed = fallThrough;
			Notify(pressed, "OnPress", true);
		}
		else if (Input.GetMouseButton(0) && pressed != null && mouse.delta.magnitude > 0f)
		{
			mouse.totalDelta = mouse.totalDelta + mouse.delta;
			if (!dragging && mouse.totalDelta.magnitude > dragThreshold) dragging = true;
			if (dragging) Notify(pressed, "OnDrag", mouse.delta);
		}

		if (Input.GetMouseButtonUp(0))
		{
			GameObject go = pressed;
			pressed = null;
			Notify(go, "OnPress", false);
			if (!dragging) Notify(go, "OnClick", null);
			dragging = false;
		}
	}
}

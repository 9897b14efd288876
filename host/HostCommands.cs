// The typed commands that stand in for the touch screen and the display:
// wait S · click NAME · swipe left|right|up|down · key NAME · screen · quit
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class HostCommands
{
	// Runs one command line; false when the host should stop.
	public static bool Run(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		string argument = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "wait":
				UnityPlayer.Run(float.Parse(argument, CultureInfo.InvariantCulture));
				break;
			case "click":
				Click(argument);
				break;
			case "swipe":
				Swipe(argument);
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument, true));
				UnityPlayer.Frame();
				break;
			case "screen":
				Console.WriteLine(Screen());
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("Unknown command: " + line);
				break;
		}
		return true;
	}

	// Taps the active object of that name: its uGUI click handlers (Button, Toggle, …) or, for NGUI, OnClick.
	public static void Click(string name)
	{
		GameObject target = FindActive(name);
		if (target == null)
		{
			Console.WriteLine("Nothing active named " + name);
			return;
		}
		IPointerClickHandler[] handlers = target.GetComponents<IPointerClickHandler>();
		// As Unity's input module, uGUI takes a tap only while an EventSystem is enabled (Loader turns it off while loading).
		if (handlers.Length > 0 && !Array.Exists(UnityEngine.Object.FindObjectsOfType<EventSystem>(), system => system.isActiveAndEnabled))
		{
			Console.WriteLine("Tap on " + name + " not taken: no EventSystem enabled");
			UnityPlayer.Frame();
			return;
		}
		foreach (IPointerClickHandler handler in handlers)
		{
			// As in Unity, an exception in a UI event is logged and the player goes on.
			try
			{
				handler.OnPointerClick(new PointerEventData(null));
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
		if (handlers.Length == 0)
		{
			UICamera.Notify(target, "OnClick", null);
		}
		UnityPlayer.Frame();
	}

	// A drag of 200 px from the middle of the screen, given as mouse and as touch over a few frames.
	public static void Swipe(string direction)
	{
		Vector2 step;
		switch (direction)
		{
			case "left": step = new Vector2(-50, 0); break;
			case "right": step = new Vector2(50, 0); break;
			case "up": step = new Vector2(0, 50); break;
			case "down": step = new Vector2(0, -50); break;
			default: Console.WriteLine("Unknown direction: " + direction); return;
		}
		Vector2 position = new Vector2(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2);
		for (int i = 0; i <= 5; i++)
		{
			Touch touch = new Touch();
			touch.fingerId = 0;
			touch.position = position + step * i;
			touch.deltaPosition = i == 0 ? Vector2.zero : step;
			touch.phase = i == 0 ? TouchPhase.Began : (i == 5 ? TouchPhase.Ended : TouchPhase.Moved);
			Input.SetTouches(touch);
			Input.SetMousePosition(touch.position);
			Input.SetMouseButton(0, i < 5);
			UnityPlayer.Frame();
		}
		UnityPlayer.Frame();
	}

	// The active scene, then every visible text (uGUI Text and NGUI UILabel) and the names that can be clicked.
	public static string Screen()
	{
		List<string> lines = new List<string>();
		List<string> clickable = new List<string>();
		lines.Add("scene: " + Application.loadedLevelName);
		foreach (GameObject root in UnityPlayer.SceneObjects())
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
			{
				Text text = t.GetComponent<Text>();
				UILabel label = t.GetComponent<UILabel>();
				string shown = text != null && text.enabled ? text.text : (label != null && label.enabled ? label.text : null);
				if (!string.IsNullOrEmpty(shown))
				{
					lines.Add(t.name + ": " + shown);
				}
				if (t.GetComponent<IPointerClickHandler>() != null || t.GetComponent<UIWidget>() != null && t.GetComponent<Collider>() != null)
				{
					clickable.Add(t.name);
				}
			}
		}
		lines.Add("clickable: " + string.Join(", ", clickable));
		return string.Join(Environment.NewLine, lines);
	}

	static GameObject FindActive(string name)
	{
		foreach (GameObject root in UnityPlayer.SceneObjects())
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
			{
				if (t.name == name)
				{
					return t.gameObject;
				}
			}
		}
		return null;
	}
}

// Small builders the host's scenes and assets use to lay out objects as a Unity scene file would hold them.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Build
{
	public static GameObject Object(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Object(name, parent).AddComponent<T>();
	}

	public static GameObject UI(string name, Transform parent)
	{
		GameObject go = Object(name, parent);
		go.AddComponent<RectTransform>();
		return go;
	}

	// A screen-space canvas with an AudioSource (AudioManager plays UI sounds through the first such canvas).
	public static Canvas Canvas(string name, Transform parent)
	{
		Canvas canvas = UI(name, parent).AddComponent<Canvas>();
		canvas.gameObject.AddComponent<AudioSource>();
		return canvas;
	}

	public static EventSystem EventSystem()
	{
		return Add<EventSystem>("EventSystem", null);
	}

	// A view as UIView requires it: RectTransform, Animator (no controller), CanvasGroup.
	public static T View<T>(string name, Transform parent, bool active) where T : UIView
	{
		GameObject go = UI(name, parent);
		go.AddComponent<Animator>();
		go.AddComponent<CanvasGroup>();
		T view = go.AddComponent<T>();
		go.SetActive(active);
		return view;
	}

	public static Text Text(string name, Transform parent, string text)
	{
		Text label = UI(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	public static Image Image(string name, Transform parent)
	{
		return UI(name, parent).AddComponent<Image>();
	}

	public static Button Button(string name, Transform parent, UnityAction onClick)
	{
		Button button = UI(name, parent).AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	public static Toggle Toggle(string name, Transform parent, bool isOn)
	{
		Toggle toggle = UI(name, parent).AddComponent<Toggle>();
		toggle.isOn = isOn;
		return toggle;
	}

	public static AudioClip Clip(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
	}
}

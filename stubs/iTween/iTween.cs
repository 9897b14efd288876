// Stand-in for iTween: tweens a GameObject's position or rotation over time, then sends oncomplete.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only MoveTo, RotateTo and RotateAdd exist, and the only keys read are time, delay, x, y, z,
/// islocal, ignoretimescale, easetype, oncomplete and oncompletetarget. Unity's iTween also takes
/// position, rotation, speed, looptype, oncompleteparams, onstart and onupdate, which are ignored
/// here.
/// </summary>
public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only five of iTween's ease types exist here, so a name outside them makes Enum.Parse throw
	/// where iTween would accept it.
	/// </summary>
	public enum EaseType
	{
		linear,
		easeOutQuad,
		easeInOutQuad,
		easeInOutCubic,
		easeOutExpo
	}

	enum Kind { MoveTo, RotateTo, RotateAdd }

	Kind kind;
	Dictionary<string, object> args;
	float time, delay, elapsed;
	EaseType ease = EaseType.easeOutExpo;
	bool isLocal, ignoreTimeScale, started, done;
	Vector3 from, to;
	Quaternion startRotation;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveTo);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.RotateTo);
	}

	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.RotateAdd);
	}

	static void Launch(GameObject target, Hashtable table, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		// Keys are matched in any case, as iTween lower-cases them.
		tween.args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in table) tween.args[e.Key.ToString()] = e.Value;
		tween.time = tween.Float("time", 1f);
		tween.delay = tween.Float("delay", 0f);
		tween.isLocal = tween.Has("islocal") && (bool)tween.args["islocal"];
		tween.ignoreTimeScale = tween.Has("ignoretimescale") && (bool)tween.args["ignoretimescale"];
		if (tween.Has("easetype"))
		{
			object e = tween.args["easetype"];
			tween.ease = e is EaseType ? (EaseType)e : (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true);
		}
	}

	bool Has(string key)
	{
		return args.ContainsKey(key) && args[key] != null;
	}

	float Float(string key, float fallback)
	{
		return Has(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	// The start and end values are read when the tween starts, after its delay.
	void Begin()
	{
		started = true;
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other != this && other.kind == kind && other.started && !other.done)
			{
				other.done = true;
				Destroy(other);
			}
		}
		if (kind == Kind.MoveTo)
		{
			from = isLocal ? transform.localPosition : transform.position;
			to = new Vector3(Float("x", from.x), Float("y", from.y), Float("z", from.z));
		}
		else if (kind == Kind.RotateTo)
		{
			from = isLocal ? transform.localEulerAngles : transform.eulerAngles;
			to = new Vector3(Closest(from.x, Float("x", from.x)), Closest(from.y, Float("y", from.y)), Closest(from.z, Float("z", from.z)));
		}
		else
		{
			startRotation = transform.localRotation;
			from = Vector3.zero;
			to = new Vector3(Float("x", 0f), Float("y", 0f), Float("z", 0f));
		}
	}

	// The end angle moved by whole turns so the rotation takes the short way round.
	static float Closest(float start, float end)
	{
		float diff = end - start;
		diff -= 360f * (float)Math.Round(diff / 360f);
		return start + diff;
	}

	void Update()
	{
		if (done) return;
		elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (elapsed < delay) return;
		if (!started) Begin();
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		Apply(t >= 1f ? 1f : Ease(ease, t));
		if (t < 1f) return;

		done = true;
		if (Has("oncomplete"))
		{
			GameObject target = Has("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			// The message always carries null, where iTween sends the oncompleteparams value.
			if (target != null) target.SendMessage((string)args["oncomplete"], null, SendMessageOptions.DontRequireReceiver);
		}
		Destroy(this);
	}

	void Apply(float e)
	{
		Vector3 v = from + (to - from) * e;
		if (kind == Kind.MoveTo)
		{
			if (isLocal) transform.localPosition = v;
			else transform.position = v;
		}
		else if (kind == Kind.RotateTo)
		{
			if (isLocal) transform.localRotation = Quaternion.Euler(v);
			else transform.rotation = Quaternion.Euler(v);
		}
		else transform.localRotation = startRotation * Quaternion.Euler(v);
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * t);
			default: return t;
		}
	}
}

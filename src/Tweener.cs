using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Base for easing animations. Subclasses override OnUpdate to apply the eased 0..1 value, and
/// nothing runs until StartTween is called.
/// </summary>
public class Tweener : MonoBehaviour
{
	public enum Style	{ Once, Loop, PingPong }
	public enum Method	{ Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut}
	public Style style;
	public Method _method;
	/// <summary>
	/// The setter is the only place sampleFunction changes. StartTween applies _method through it,
	/// so a method set directly, for example from the inspector, is used too.
	/// </summary>
	public Method method {
		get {
			return _method;
		} 
		set {
			// set sampleFunction to function defined by current method
			_method = value;
			switch (_method) {
				case Method.Linear:
					sampleFunction = SampleLinear;
					break;
				case Method.EaseIn:
					sampleFunction = SampleEaseIn;
					break;
				case Method.EaseOut:
					sampleFunction = SampleEaseOut;
					break;
				case Method.EaseInOut:
					sampleFunction = SampleEaseInOut;
					break;
				case Method.BounceIn:
					sampleFunction = SampleBounceIn;
					break;
				case Method.BounceOut:
					sampleFunction = SampleBounceOut;
					break;
			}
		}
	}

	/// <summary>
	/// t is the elapsed time, b the start value, c the change and d the duration. Each curve
	/// returns b at t=0 and b+c at t=d.
	/// </summary>
	delegate float SampleFunction (float t, float b, float c, float d);
	SampleFunction sampleFunction = SampleLinear;
	public float		duration;						// how long does the tween take to complete
	public float		startDelay;						// how long to wait at startValue before tweening
	public float		endDelay;						// how long to wait at endValue before tweening
	// tweening state
	private float		startTime;
	private bool		tweenActive;
	
	public void Reset ()
	{
		startTime			= Time.time;
	}
	
	// sample functions
	public static float SampleLinear (float t, float b, float c, float d)
	{
		// If d is zero, t/d is NaN or infinity, so the tween output is undefined when duration is
		// zero.
		t				/= d;
		return b + c * t;
	}
	public static float SampleEaseIn (float t, float b, float c, float d)
	{
		t				/= d;
		return b + c * t * t * t;
	}
	public static float SampleEaseOut (float t, float b, float c, float d)
	{
		t				/= d;
		// This equals 1-(1-t)^3. For example, t=0.5 gives 0.875.
		return b + c * (t * t * t - 3 * t * t + 3 * t);
	}
	public static float SampleEaseInOut (float t, float b, float c, float d)
	{
		t				/= d;
		// Smoothstep 3t²-2t³. Its slope is zero at both ends, and t=0.5 gives 0.5.
		return b + c * (-2.0f * t * t * t + 3 * t * t);
	}
	public static float SampleBounceIn (float t, float b, float c, float d)
	{
		t				/= d;
		// The coefficients sum to 1, so the curve ends exactly at b+c. In between it dips below b.
		return b + c * (33 * t * t * t * t * t + -59 * t * t * t * t + 32 * t * t * t + -5 * t * t);
	}
	public static float SampleBounceOut (float t, float b, float c, float d)
	{
		t				/= d;
		// The coefficients also sum to 1 here. This curve overshoots b+c before settling.
		return b + c * (33 * t * t * t * t * t +  -106 * t * t * t * t + 126 * t * t * t + -67 * t * t + 15 * t);
	}
	
	// unity callbacks

	void Update ()
	{
		if (tweenActive) {
			float t		= Time.time - startTime;
			// One full cycle covers the start delay, the tween and the end delay. For example,
			// 0.5+1+0.5 gives cycleLength=2.
			float cycleLength		= startDelay + duration + endDelay;
			// loop back to 0 if style is set to loop			
			switch (style) {
				case Style.Once:
					t	= Mathf.Min (t, cycleLength);
					break;
				case Style.Loop:
					// If cycleLength is zero, the modulo gives NaN.
					t	%= cycleLength;
					break;
				case Style.PingPong:
					// In PingPong mode the delays are replayed in reverse on the way back.
					t	= Mathf.PingPong (t, cycleLength);
					break;
			}
			
			float newT	= 0;
			if (t <= startDelay) {
				newT	= 0;
			} else if (t >= startDelay + duration) {
				newT	= duration;
			} else {
				// The result is kept in 0..duration so that sampleFunction normalises it to 0..1.
				newT	= t - startDelay;
			}
			
			newT		= sampleFunction (newT, 0, 1, duration);
			
			OnUpdate (newT);
		}
	}

	public void StartTween()
	{
		method = _method;
		startTime = Time.time;
		tweenActive = true;
	}

	protected virtual void OnUpdate(float t)
	{
	}
}

using System;
using UnityEngine;

// Follows targetValue with Mathf.SmoothDamp. Reading updateValue advances one frame; value and
// cachedValue read (value also sets) the current value without advancing.
[Serializable]
public class FloatSDInterpolator
{
	public float value;
	public float targetValue;
	public float smoothTime;
	private float velocity;

	public FloatSDInterpolator()
	{
	}

	public FloatSDInterpolator(float smoothTime)
	{
		this.smoothTime = smoothTime;
	}

	public FloatSDInterpolator(float value, float smoothTime)
	{
		this.value = value;
		this.targetValue = value;
		this.smoothTime = smoothTime;
	}

	public float cachedValue { get { return value; } }

	public float updateValue
	{
		get
		{
			value = Mathf.SmoothDamp(value, targetValue, ref velocity, smoothTime);
			return value;
		}
	}

	public void SetTargetVale(float target, float smoothTime)
	{
		targetValue = target;
		this.smoothTime = smoothTime;
	}
}

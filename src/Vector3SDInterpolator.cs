using System;
using UnityEngine;

// Vector3 follower, each axis smoothed with Mathf.SmoothDamp. Its only per-frame read in the
// game is value (AlratorCamera.LateUpdate), so reading value advances one frame; cachedValue
// reads the current value without advancing.
[Serializable]
public class Vector3SDInterpolator
{
	private Vector3 current;
	private Vector3 targetValue;
	private float smoothTime;
	private Vector3 velocity;

	public Vector3 value
	{
		get
		{
			current = new Vector3(
				Mathf.SmoothDamp(current.x, targetValue.x, ref velocity.x, smoothTime),
				Mathf.SmoothDamp(current.y, targetValue.y, ref velocity.y, smoothTime),
				Mathf.SmoothDamp(current.z, targetValue.z, ref velocity.z, smoothTime));
			return current;
		}
	}

	public Vector3 cachedValue { get { return current; } }

	public void SetTargetVale(Vector3 target, float smoothTime)
	{
		targetValue = target;
		this.smoothTime = smoothTime;
	}

	public void ReachTargetValue()
	{
		current = targetValue;
		velocity = Vector3.zero;
	}
}

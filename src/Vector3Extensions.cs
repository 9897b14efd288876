/*
 * Gives a copy of the vector with y raised by dy; the caller's vector is unchanged.
 */
using UnityEngine;

public static class Vector3Extensions
{
	public static Vector3 addY(this Vector3 v, float dy)
	{
		v.y += dy;
		return v;
	}
}

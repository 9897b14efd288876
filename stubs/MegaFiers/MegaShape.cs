// Stand-in for MegaFiers: MegaShape, a shape of splines with nearest-point search on its first spline.
using System.Collections.Generic;
using UnityEngine;

public class MegaShape : MonoBehaviour
{
	public List<MegaSpline> splines = new List<MegaSpline>();

	// Local space: coarse samples along the length, then `iterations` rounds of finer sampling around the best.
	public Vector3 FindNearestPoint(Vector3 p, int iterations, ref int kn, ref Vector3 tangent, ref float alpha)
	{
		MegaSpline spline = splines[0];
		int samples = System.Math.Max(spline.knots.Count * 10, 10);
		int k = 0;
		float best = 0f, bestDist = float.MaxValue;
		for (int i = 0; i <= samples; i++)
		{
			float a = (float)i / samples;
			float d = (spline.InterpCurve3D(a, true, ref k) - p).sqrMagnitude;
			if (d < bestDist)
			{
				bestDist = d;
				best = a;
			}
		}
		float step = 1f / samples;
		for (int it = 0; it < iterations; it++)
		{
			float lo = best - step;
			for (int i = 0; i <= 10; i++)
			{
				float a = lo + step * 2f * i / 10f;
				if (!spline.closed && (a < 0f || a > 1f)) continue;
				float d = (spline.InterpCurve3D(a, true, ref k) - p).sqrMagnitude;
				if (d < bestDist)
				{
					bestDist = d;
					best = a;
				}
			}
			step *= 0.2f;
		}
		if (spline.closed) best -= (float)System.Math.Floor(best);
		alpha = best;
		tangent = spline.TangentAt(best);
		return spline.InterpCurve3D(best, true, ref kn);
	}

	// World space, through this shape's transform.
	public Vector3 FindNearestPointWorld(Vector3 p, int iterations, ref int kn, ref Vector3 tangent, ref float alpha)
	{
		Vector3 local = FindNearestPoint(transform.InverseTransformPoint(p), iterations, ref kn, ref tangent, ref alpha);
		tangent = transform.rotation * tangent;
		return transform.TransformPoint(local);
	}
}

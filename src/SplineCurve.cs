/*
 * Evaluates one cubic segment from P0 to P1, either as a Bezier curve or as a Hermite curve. At t
 * = 0 the result is P0.Point and at t = 1 it is P1.Point.
 */
using UnityEngine;
using System;

[Serializable]
public class SplineCurve 
{
	[Serializable]
	public class SplinePoint
	{
		public Vector3 Point;
		public Vector3 Tangent;
	}

	public SplinePoint P0;
	public SplinePoint P1;

	public SplineType Type;

	public Vector3 EvaluatePoint(float t)
	{
		if(Type == SplineType.Bezier)
		{
			// In Bezier mode the tangents are offsets, and the inner control points are Point +
			// Tangent. For a smooth end, P1.Tangent should therefore point back toward P0.
			return
				Mathf.Pow(1f-t,3.0f) * P0.Point + 
				3f * Mathf.Pow(1f-t,2.0f) * t * (P0.Tangent + P0.Point) +
				3f * (1f-t) * Mathf.Pow(t,2.0f) * (P1.Tangent + P1.Point) + 
				Mathf.Pow(t,3.0f) * P1.Point;
		}
		else 
		{
			// In Hermite mode the tangents are the curve's derivatives at the ends. The basis
			// functions are (1+2t)(1-t)², t(1-t)², t²(3-2t) and t²(t-1).
			return
				(1f + 2f*t) * 		Mathf.Pow(1f-t, 2f) 	* P0.Point +
				t * 				Mathf.Pow(1f-t, 2f) 	* P0.Tangent +
				Mathf.Pow(t,2f) * 	(3f - 2f*t) 			* P1.Point + 
				Mathf.Pow(t, 2f) * 	(t - 1) 				* P1.Tangent;
		}
	}

	public void DrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(P0.Point, 2f);
		Gizmos.DrawWireSphere(P1.Point, 2f);

		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(P0.Point + P0.Tangent, new Vector3(2f,2f,2f));
		Gizmos.DrawWireCube(P1.Point + P1.Tangent, new Vector3(2f,2f,2f));

		Gizmos.color = Color.magenta;
		Gizmos.DrawLine(P0.Point, P0.Point + P0.Tangent);
		Gizmos.DrawLine(P1.Point, P1.Point + P1.Tangent);

		Gizmos.color = Color.cyan;
		Vector3 previous = EvaluatePoint(0f);
		// Takes 51 samples at i/50 and joins consecutive samples with lines. The first line has
		// zero length because it goes from t = 0 to t = 0.
		for(int i=0;i<=50;++i)
		{ 
			Vector3 next = EvaluatePoint(i /50f);
			Gizmos.DrawLine(previous, next);
			previous = next;
		}
	}

}

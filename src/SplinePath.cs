/*
 * Evaluates a spline made of several segments, each joining Points[i] and Points[i+1]. The integer
 * part of t selects the segment and the fractional part is the local parameter. A segment uses the
 * OutTangent of its first point and the InTangent of its second point. Hermite mode scales those
 * tangents by TangentStrenght, while Bezier mode uses them as offsets. WorldReference, when set,
 * converts local points to world space for EvaluatePointGlobal and for the gizmos.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SplinePath 
{
	[Serializable]
	public class SplinePoint
	{
		public Vector3 Point;
		public Vector3 InTangent;
		public Vector3 OutTangent;

		public SplinePoint(Vector3 point)
		{
			Point = point;
		}
	}

	public List<SplinePoint> Points;
	public SplineType Type;
	public SplineTangentType TangentType;

	public Transform WorldReference;

	public float TangentStrenght = 1f;

	/// <summary>
	/// n points make n-1 segments. For example, 4 points give 3 segments, and t runs from 0 to 3.
	/// </summary>
	public int SegmentCount 
	{
		get 
		{
			if(Points.Count > 0) return Points.Count-1;
			else return 0;
		}
	}

	/// <summary>
	/// Both constructors create two points, which guarantees the indices Count-2 and Count-1 that
	/// AddPoint reads.
	/// </summary>
	public SplinePath()
	{
		Points = new List<SplinePoint>();
		Points.Add(new SplinePoint(Vector3.zero));
		Points.Add(new SplinePoint(Vector3.zero));
		TangentStrenght = 1f;
	}

	public SplinePath(Vector3 P0, Vector3 P1)
	{
		Points = new List<SplinePoint>();
		Points.Add(new SplinePoint(P0));
		Points.Add(new SplinePoint(P1));
		TangentStrenght = 1f;
	}

	public void AddPoint()
	{
		SplinePoint beforeLastPoint = Points[Points.Count-2];
		SplinePoint lastPoint = Points[Points.Count-1];
		// Inserts the midpoint of the last two points just before the last point, with zero
		// tangents. Example: points at (0,0,0) and (10,0,0) gain a point at (5,0,0) at index 1.
		Points.Insert(Points.Count-1, new SplinePoint(Vector3.Lerp(beforeLastPoint.Point, lastPoint.Point, 0.5f)));
	}

	public Vector3 EvaluatePointGlobal(float t)
	{
		Vector3 localPoint = EvaluatePoint(t);
		if(WorldReference != null) return WorldReference.TransformPoint(localPoint);
		return localPoint;
	}

	public Vector3 EvaluateTangent(float t)
	{
		// A backward difference over 0.05 of t. The result is not normalized, so its length grows
		// with the curve's speed. Near the start of a segment the earlier sample falls in the
		// previous segment.
		Vector3 firstPoint = EvaluatePoint(t-0.05f);
		Vector3 secondPoint = EvaluatePoint(t);

		return secondPoint- firstPoint;
	}

	public Vector3 EvaluatePoint(float t)
	{
		// The cast truncates. Example: with 4 points, t = 2.3 selects segment 2 with local t 0.3.
		int segment = (int)t;

		if (segment >= SegmentCount) 
		{
			// A t at or beyond SegmentCount is clamped to the end of the last segment, so the
			// result never runs past the final point.
			return EvaluatePoint(Points[SegmentCount - 1], Points[SegmentCount], 1f);
		}
		return EvaluatePoint (Points[segment], Points[segment+1], t%1f);
	}
	
	protected Vector3 EvaluatePoint(SplinePoint P0, SplinePoint P1, float t )
	{
		if(Type == SplineType.Bezier)
		{
			return
				Mathf.Pow(1f-t,3.0f) * P0.Point + 
				3f * Mathf.Pow(1f-t,2.0f) * t * (P0.OutTangent + P0.Point) +
				3f * (1f-t) * Mathf.Pow(t,2.0f) * (P1.InTangent + P1.Point) + 
				Mathf.Pow(t,3.0f) * P1.Point;
		}
		else 
		{
			// TangentStrenght scales both tangents only in Hermite mode. For example, a value of 2
			// doubles how far the curve leans toward each tangent.
			return
				(1f + 2f*t) * 		Mathf.Pow(1f-t, 2f) 	* P0.Point +
				t * 				Mathf.Pow(1f-t, 2f) 	* TangentStrenght * P0.OutTangent +
				Mathf.Pow(t,2f) * 	(3f - 2f*t) 			* P1.Point + 
				Mathf.Pow(t, 2f) * 	(t - 1) 				* TangentStrenght * P1.InTangent;
		}
	}

	protected Vector3 ReferenceValue()
	{
		return Vector3.zero;
	}

	public void DrawGizmos()
	{
		for(int i=0;i<SegmentCount;++i)
		{
			SplinePoint P0 = Points[i];
			SplinePoint P1 = Points[i+1];
			
			// Points are stored in local space, so the gizmo matrix is switched to
			// WorldReference's transform to draw them in world space.
			if(WorldReference != null) Gizmos.matrix = WorldReference.localToWorldMatrix;
			
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(P0.Point, 3f);
			Gizmos.DrawWireSphere(P1.Point, 3f);

			Gizmos.color = Color.green;
			Gizmos.DrawWireCube(P0.Point + P0.InTangent, new Vector3(3f,3f,3f));
			Gizmos.DrawWireCube(P1.Point + P1.InTangent, new Vector3(3f,3f,3f));

			Gizmos.color = Color.yellow;
			Gizmos.DrawWireCube(P0.Point + P0.OutTangent, new Vector3(3f,3f,3f));
			Gizmos.DrawWireCube(P1.Point + P1.OutTangent, new Vector3(3f,3f,3f));

			Gizmos.color = Color.magenta;
			Gizmos.DrawLine(P0.Point, P0.Point + P0.InTangent);
			Gizmos.DrawLine(P1.Point, P1.Point + P1.InTangent);

			Gizmos.DrawLine(P0.Point, P0.Point + P0.OutTangent);
			Gizmos.DrawLine(P1.Point, P1.Point + P1.OutTangent);

			Gizmos.color = Color.cyan;
			// Each inner point belongs to two segments, so its spheres and handles are drawn
			// twice, once for each segment.
			Vector3 previous = EvaluatePoint(i);
			for(int k=0;k<=50;++k)
			{ 
				// Samples 51 points across segment i using the global parameter i + k/50.
				Vector3 next = EvaluatePoint(i + k /50f);
				Gizmos.DrawLine(previous, next);
				previous = next;
			}
		}
	}

}

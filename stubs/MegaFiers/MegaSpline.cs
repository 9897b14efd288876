// Stand-in for MegaFiers: MegaSpline, a chain of cubic Bezier segments between knots, evaluated by length.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MegaSpline
{
	public List<MegaKnot> knots = new List<MegaKnot>();
	public bool closed;

	// Arc-length samples per segment, rebuilt whenever the knots change.
	const int Steps = 16;
	[NonSerialized] float[][] tables;
	[NonSerialized] float length;
	[NonSerialized] Vector3[] snapshot;
	[NonSerialized] bool snapClosed;

	int Segments
	{
		get { return knots.Count < 2 ? 0 : (closed ? knots.Count : knots.Count - 1); }
	}

	Vector3 Bezier(int seg, float t)
	{
		MegaKnot a = knots[seg], b = knots[(seg + 1) % knots.Count];
		float u = 1f - t;
		return a.p * (u * u * u) + a.outvec * (3f * u * u * t) + b.invec * (3f * u * t * t) + b.p * (t * t * t);
	}

	Vector3 Derivative(int seg, float t)
	{
		MegaKnot a = knots[seg], b = knots[(seg + 1) % knots.Count];
		float u = 1f - t;
		return (a.outvec - a.p) * (3f * u * u) + (b.invec - a.outvec) * (6f * u * t) + (b.p - b.invec) * (3f * t * t);
	}

	void Prepare()
	{
		int n = knots.Count;
		bool same = snapshot != null && snapshot.Length == n * 3 && snapClosed == closed;
		for (int i = 0; same && i < n; i++)
		{
			same = snapshot[i * 3] == knots[i].p && snapshot[i * 3 + 1] == knots[i].invec && snapshot[i * 3 + 2] == knots[i].outvec;
		}
		if (same) return;
		snapshot = new Vector3[n * 3];
		for (int i = 0; i < n; i++)
		{
			snapshot[i * 3] = knots[i].p;
			snapshot[i * 3 + 1] = knots[i].invec;
			snapshot[i * 3 + 2] = knots[i].outvec;
		}
		snapClosed = closed;
		tables = new float[Segments][];
		length = 0f;
		for (int s = 0; s < tables.Length; s++)
		{
			float[] table = new float[Steps + 1];
			Vector3 prev = Bezier(s, 0f);
			for (int i = 1; i <= Steps; i++)
			{
				Vector3 pt = Bezier(s, (float)i / Steps);
				table[i] = table[i - 1] + (pt - prev).magnitude;
				prev = pt;
			}
			tables[s] = table;
			length += table[Steps];
		}
	}

	// Finds the segment and its parameter for alpha: a share of the whole length (type true) or of the segment count.
	void Locate(float alpha, bool type, out int seg, out float t)
	{
		Prepare();
		int n = tables.Length;
		alpha = closed ? alpha - (float)Math.Floor(alpha) : Math.Max(0f, Math.Min(1f, alpha));
		if (!type || length <= 0f)
		{
			float f = alpha * n;
			seg = Math.Min((int)f, n - 1);
			t = f - seg;
			return;
		}
		float d = alpha * length;
		seg = 0;
		while (seg < n - 1 && d > tables[seg][Steps])
		{
			d -= tables[seg][Steps];
			seg++;
		}
		float[] table = tables[seg];
		int i = 0;
		while (i < Steps - 1 && d > table[i + 1]) i++;
		float span = table[i + 1] - table[i];
		float frac = span > 0f ? (d - table[i]) / span : 0f;
		t = (i + Math.Max(0f, Math.Min(1f, frac))) / Steps;
	}

	public Vector3 InterpCurve3D(float alpha, bool type, ref int k)
	{
		if (Segments == 0) return knots.Count == 1 ? knots[0].p : Vector3.zero;
		int seg;
		float t;
		Locate(alpha, type, out seg, out t);
		k = seg;
		return Bezier(seg, t);
	}

	// Unit direction of the curve at alpha (by length).
	internal Vector3 TangentAt(float alpha)
	{
		if (Segments == 0) return Vector3.zero;
		int seg;
		float t;
		Locate(alpha, true, out seg, out t);
		return Derivative(seg, t).normalized;
	}
}

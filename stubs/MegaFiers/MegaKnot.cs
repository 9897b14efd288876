// Stand-in for MegaFiers: MegaKnot, one point of a spline with its in and out handles (local positions).
using System;
using UnityEngine;

[Serializable]
public class MegaKnot
{
	public Vector3 p;
	public Vector3 invec;
	public Vector3 outvec;
}

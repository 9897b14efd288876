using System;

// Camera placement around a target: distance, height and angle in degrees. A struct, so a caller
// changing its copy (AlratorCamera.SetPolarPosition) leaves the segment's value alone.
[Serializable]
public struct PolarVector3
{
	public float distance;
	public float height;
	public float angle;
}

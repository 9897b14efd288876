/*
 * Holds a point as a radius plus two angles in radians and converts it to and from Unity Cartesian
 * vectors, with y as the up axis and polar measured in the x-z plane.
 */
using UnityEngine;

public class SphericalVector {

	public float radius;
	public float polar;
	public float elevation;

	public Vector3 toCartesian
    {
		get{
            float horizontalRadius = radius * Mathf.Cos(elevation);
			return new Vector3(horizontalRadius * Mathf.Cos(polar),
			                 radius * Mathf.Sin(elevation),
			                 horizontalRadius * Mathf.Sin(polar));
		}
	}
	
	/// <summary>
	/// Atan only covers -π/2 to π/2, so π is added when x is negative; for (-1, 0, 0) Atan gives 0
	/// and polar becomes π. A zero x is nudged to Epsilon so the division stays finite.
	/// </summary>
	public SphericalVector FromCartesian(Vector3 cartesianCoordinate)
    {
        if (cartesianCoordinate.x == 0)
            cartesianCoordinate.x = Mathf.Epsilon;
		
		radius = cartesianCoordinate.magnitude;
		polar = Mathf.Atan(cartesianCoordinate.z / cartesianCoordinate.x);
        
        if (cartesianCoordinate.x < 0)
            polar += Mathf.PI;
		
		elevation = Mathf.Asin(cartesianCoordinate.y / radius);

		return this;
	}
	
	public override string ToString()
	{
		return "[Radius] "+ radius + ". [Polar] " + polar + ". [Elevation] " + elevation + ".";
	}
}

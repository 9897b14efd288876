/// <summary>
/// Spline kinds: Bezier (0) or Hermite (1).
/// </summary>
public enum SplineType
{
	Bezier,
	Hermite
}

/// <summary>
/// Spline tangent type with no named members, so only default 0 exists.
/// </summary>
public enum SplineTangentType
{
}

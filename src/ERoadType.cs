/// <summary>
/// Road piece shape, as TrackSegment.roadType: straight or curving left or right.
/// </summary>
public enum ERoadType
{
	Straight,
	CurveLeft,
	CurveRight
}

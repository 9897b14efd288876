/// <summary>
/// Segment kinds, as TrackSegment.type; a Split segment carries a second loft.
/// </summary>
public enum ETrackSegmentType
{
	Regular,
	Orange,
	Split
}

// The value indexes TrackCreator's environment arrays.
public enum MapEnvironments
{
	Default,
	Beach
}

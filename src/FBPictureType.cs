// Lower case: the name goes into the Graph picture query.
public enum FBPictureType
{
	normal
}

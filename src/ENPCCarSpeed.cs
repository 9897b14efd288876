/// <summary>
/// NPC car speed classes: Slow, Mid, Fast or Broken.
/// </summary>
public enum ENPCCarSpeed
{
	Slow,
	Mid,
	Fast,
	Broken
}

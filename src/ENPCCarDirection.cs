/// <summary>
/// NPC car travel direction: Forward (0) or Backward (1).
/// </summary>
public enum ENPCCarDirection
{
	Forward,
	Backward
}

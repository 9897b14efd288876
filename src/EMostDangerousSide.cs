/// <summary>
/// Most dangerous side: None (0), Left or Right.
/// </summary>
public enum EMostDangerousSide
{
	None,
	Left,
	Right
}

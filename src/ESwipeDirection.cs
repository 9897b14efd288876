/// <summary>
/// Swipe directions, with None as the default value 0.
/// </summary>
public enum ESwipeDirection
{
	None,
	Up,
	Right,
	Down,
	Left
}

/// <summary>
/// An enum with no named members, so only its default 0 exists.
/// </summary>
public enum EStuntState
{
}

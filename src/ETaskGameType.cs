/// <summary>
/// Task game types; Default, value 0, is the only member.
/// </summary>
public enum ETaskGameType
{
	Default
}

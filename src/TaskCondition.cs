/// <summary>
/// Task conditions; Global, value 0, is the only member.
/// </summary>
public enum TaskCondition
{
	Global
}

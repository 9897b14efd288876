/// <summary>
/// Language setting source: UserSettings (0) or System (1).
/// </summary>
public enum LangSetting
{
	UserSettings,
	System
}

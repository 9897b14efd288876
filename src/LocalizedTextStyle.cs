/// <summary>
/// Text casing styles for localized text: Caps or LowerCase.
/// </summary>
public enum LocalizedTextStyle
{
	Caps,
	LowerCase
}

/// <summary>
/// Map difficulty levels, from Tutorial (0) up to Nightmare (4).
/// </summary>
public enum MapDifficulty
{
	Tutorial,
	Easy,
	Medium,
	Hard,
	Nightmare
}

// The names are the analytics event names (AnalyticsManager sends ToString()).
public enum EAnalyticEvent
{
	PowerUp_Used,
	Store_Purchase,
	Level_Score,
	Level_Vitamins,
	Level_HighScore,
	Level_Stars,
	Level_MissionsCompleted,
	LevelsCompleted,
	FB_Connected,
	PlayerCollision
}

// Season costumes by car index (gameProgress.lastSelectedCar).
public enum TrackSeasonSubItem
{
	Hallowen = 4,
	Valentine = 5
}

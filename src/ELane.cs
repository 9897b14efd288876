// Values below 2 are lane offsets; spawners pick a random lane for the others, and Master
// takes the spawner's master lane.
public enum ELane
{
	Left = -1,
	Center = 0,
	Right = 1,
	Random = 2,
	Master = 3
}

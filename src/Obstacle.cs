// Only its static spawn counter is used (reset per race by GameManager).
public class Obstacle
{
	public static int spawnedObstacleCount;
}

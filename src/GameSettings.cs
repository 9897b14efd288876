/*
 * A ScriptableObject asset holding editable tuning values: start time, checkpoint spacing and time
 * bonuses, three NPC car speeds, NPC activation distances, and a segment count for raising
 * difficulty.
 */
using UnityEngine;

public class GameSettings: ScriptableObject
{
	public int startTime = 30;
	public int tutorialCheckpointDistance = 250;
	public int checkpointDistance = 250;
	public int checkpointTimeBonus = 20;
	public int checkpointTimeBonusDecrement = 5;
	public int minCheckpointTimeBonus = 10;
	public float slowNPCCarSpeed = 5f;
	public float midNPCCarSpeed = 7.5f;
	public float fastNPCCarSpeed = 10f;
	public float npcBWCarActivationDistance = 25f;
	public float npcFWCarActivationDistance = 25f;
	public int segmentCountDifficultyUp = 10;
}

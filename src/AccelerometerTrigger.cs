using UnityEngine;

/// <summary>
/// Trigger (tag "AccelerometerTrigger") that turns tilt steering on or off when the car hits it.
/// </summary>
public class AccelerometerTrigger : MonoBehaviour
{
	public bool accelerometerEnabled;
}

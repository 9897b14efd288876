/*
 * Logs the device model reported by SystemInfo once, at startup.
 */
using UnityEngine;

public class Devicemodel : MonoBehaviour 
{

	void Start ()
	{
		Debug.Log (	"Device Model String :: "+SystemInfo.deviceModel);
	}
}

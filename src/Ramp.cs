using UnityEngine;

/// <summary>
/// Jump ramp (tag "Ramp"); height is passed to BaseCar.Jump.
/// </summary>
public class Ramp : MonoBehaviour
{
	public int height = 1;
}

// Stand-in for NGUI: UISpriteAnimation, its settings held (no atlas frames exist to cycle here).
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;
}

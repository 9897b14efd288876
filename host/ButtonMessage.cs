// A legacy NGUI button's message: on OnClick it sends the named message to its target, as the NGUI flow's
// buttons did (MainMenu's PressedPlay, MoveMenuOnTransition, OpenSettings, CloseSettings are called by name).
using UnityEngine;

public class ButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		target.SendMessage(functionName);
	}
}

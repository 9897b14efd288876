// Stand-in for NGUI: UIFont, a font that can point at a replacement font.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}

// Stand-in for NGUI: UIAtlas, a sprite atlas that can point at a replacement atlas.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement;
}

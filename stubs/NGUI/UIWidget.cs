// Stand-in for NGUI: UIWidget, a drawn element with a depth inside the nearest UIPanel.
using UnityEngine;

public class UIWidget : UIRect
{
	public int depth;

	// The UIPanel on this object or the nearest parent, as NGUI finds it.
	public UIPanel panel
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null) return p;
			}
			return null;
		}
	}
}

// Stand-in for the Unity engine: Selectable and ColorBlock.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Only normalColor exists, unlike Unity's ColorBlock, and IsInteractable ignores parent
	/// CanvasGroups, which Unity checks.
	/// </summary>
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField]
		bool m_Interactable = true;
		[SerializeField]
		Graphic m_TargetGraphic;
		[SerializeField]
		ColorBlock m_Colors = new ColorBlock { normalColor = Color.white };

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set { m_TargetGraphic = value; }
		}

		public ColorBlock colors
		{
			get { return m_Colors; }
			set { m_Colors = value; }
		}

		public virtual bool IsInteractable() { return m_Interactable; }

		protected override void OnEnable() { base.OnEnable(); }
		protected override void OnDisable() { base.OnDisable(); }
	}
}

/*
 * Draws one level marker on the map with its label, background and star meshes, each colored white
 * when earned and black otherwise, either at once or as a staggered animation. The CurrentLevel
 * setter fires the Selected or Idle animator trigger, and a click is passed to the MapLevel on the
 * parent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class UIMapLevelView : UISceneView, IPointerClickHandler {
	public Text LevelLabel;
	public Image Background;
	public MeshRenderer[] Stars;

	// Use this for initialization
	protected override void Initialize () 
	{
		base.Initialize ();
	}
	
	protected override void DeInitialize ()
	{
		base.DeInitialize ();
	}

	public bool CurrentLevel
	{
		set
		{
			if(value)
				ViewAnimator.SetTrigger ("Selected");
			else
				ViewAnimator.SetTrigger ("Idle");
		}
	}

	public void SetStars(int stars)
	{
		// Outside play mode it returns early, because reading renderer.material in the editor
		// would create material copies.
		if(!Application.isPlaying) return;
		for(int i = 0; i < Stars.Length; i++)
		{
			Stars[i].material.color = stars > i ? Color.white : Color.black;
		}
	}

	/// <summary>
	/// After a half-second wait, each earned star gets its color, a burst of 50 particles, a sound
	/// and a 0.3 s pause, so 2 stars finish after about 1.1 s. Unearned stars turn black without
	/// any delay, and the background then switches to the LevelInactive sprite loaded from
	/// Resources.
	/// </summary>
	public IEnumerator SetStarsAnim(int stars)
	{
		yield return new WaitForSeconds(0.5f);
		for(int i = 0; i < Stars.Length; i++)
		{
			Stars[i].material.color = stars > i ? Color.white : Color.black;
			if(stars > i)
			{
				Stars[i].GetComponentInChildren<ParticleSystem>().Emit(50);
				AudioManager.PlayUISFX("alrator_sfx_estrellas", 1f, 1f, false);
				yield return new WaitForSeconds(0.3f);
			}
		}
		Background.sprite = Resources.Load<Sprite>("Map/LevelInactive");
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// The parent object must have a MapLevel component for the click to be handled.
		CacheTransform.parent.GetComponent<MapLevel>().OnLevelClick();
	}
} // clase

/*
 * Plays a click sound when its UI element is clicked, through an AudioSource found on a canvas. If
 * no clip is assigned, it loads a default clip from Resources.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

public class UISelectableSound : MonoBehaviour, IPointerClickHandler
{
    public AudioClip Clip;

    protected AudioSource Source;

    protected Selectable UIObject;

	void Start () {
        // Takes the first canvas that carries an AudioSource; which canvas that is depends on the
        // order FindObjectsOfType returns.
        Source = FindObjectsOfType<Canvas>().Select(t => t.GetComponent<AudioSource>()).Where(t => t != null).FirstOrDefault();
        
        UIObject = transform.GetComponent<Selectable>();

        if(Clip == null)
            Clip = Resources.Load<AudioClip>("Audio/SFX/alrator_sfx_botones");

        if (Source == null)
        {
            // Without any canvas AudioSource the component removes itself, so it never tries to
            // play through a missing source.
            Destroy(this);
        }
	}

    #region IPointerClickHandler implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        // An object with no Selectable plays whenever SFX volume is above zero; otherwise it also
        // has to be interactable.
        if (UIObject == null || UIObject.interactable)
        {
                if (Clip != null && MonoSingleton<AudioManager>.Instance.sfxVolume > 0)
                {
                    Source.PlayOneShot(Clip);
                }
        }
    }

    #endregion

   

}

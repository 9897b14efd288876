/*
 * Sets the required Text component to keyValue in Awake, or again when LocalizeText is called. All
 * three Style branches assign the key unchanged, so the label shows the key itself.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedUIText : MonoBehaviour 
{
	public string keyValue;
	public LocalizedTextStyle Style;

	public void Awake()
	{
		LocalizeTextMesh(keyValue);
	}
	
	public void LocalizeTextMesh( string keyValue)
	{
	    // Only null is rejected; an empty key passes and simply clears the label.
	    if(keyValue == null)
	    {
			Debug.LogError("Please set the KeyValue that should be used for this TextMesh (" + name +")");
	        return;
	    }
		
		Text label = gameObject.GetComponent<Text>();
		
	    switch(Style)
	    {
	        case LocalizedTextStyle.Caps:
	            label.text = (keyValue);
	            break;
	        case LocalizedTextStyle.LowerCase:
	            label.text = (keyValue);
	            break;
	        default:
	            label.text = (keyValue);
	            break;
	    }
	}
	
	public void LocalizeText()
	{
		LocalizeTextMesh(keyValue);
	}
}

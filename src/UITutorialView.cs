/*
 * Tutorial overlay singleton that shows a hand and an arrow for a swipe direction.
 * SetAssetsRotation turns the arrow, puts the hand in a start pose and starts the HandAnimation
 * coroutine. That coroutine slides the hand in the swipe direction without end and snaps it back
 * once it passes a limit. StopAnimation ends the coroutine and hides everything.
 */
using UnityEngine;
using System.Collections;

public class UITutorialView : MonoSingleton<UITutorialView>
{
    public UnityEngine.UI.Image imageScript;
    public GameObject mano;
    public GameObject flecha;

    public float handAnimationSpeed = 2.0f;

	void Awake () {
        Initialize();
	}
	
	private void Initialize () {
        mano.SetActive(false);
        flecha.SetActive(false);
	}


    /// <summary>
    /// Only "Up", "Down", "Right" and "Left" set a pose. Any other string shows the hand and arrow
    /// wherever they were last left, and the coroutine ends at once.
    /// </summary>
    public void SetAssetsRotation (string direction) {

        Debug.Log("set assets");
        imageScript.enabled = true;

        mano.SetActive(true);
        flecha.SetActive(true);

		switch (direction) {
		    case "Up" :
			    flecha.transform.rotation = Quaternion.Euler(0, 0, 90.0f); 
                mano.transform.rotation = Quaternion.Euler(0, 0, 45.0f);
                mano.transform.localPosition = new Vector3(65.0f, -55.0f, 0);
                break;
		    case "Down" :
			    flecha.transform.rotation = Quaternion.Euler(0, 0, -90.0f);
			    mano.transform.rotation = Quaternion.Euler(0, 0, 45.0f);
				mano.transform.localPosition = new Vector3(65.0f, 151.0f, 0);
				break;
		    case "Right" :
			    flecha.transform.rotation = Quaternion.Euler(0, 0, 0);
			    mano.transform.rotation = Quaternion.Euler(0, 0, 0);
				mano.transform.localPosition = new Vector3(-80.0f, 0, 0);
				break;
		    case "Left" :
			    flecha.transform.rotation = Quaternion.Euler(0, 0, 180.0f);
			    mano.transform.rotation = Quaternion.Euler(0, 0, 0);
				mano.transform.localPosition = new Vector3(120.0f, 0, 0);
				break;
		}

        // Started by name so that the StopCoroutine call with the same name in StopAnimation can
        // stop it.
        StartCoroutine("HandAnimation", direction);
    }


    /// <summary>
    /// Each case loops until it is stopped. The hand moves in world space at handAnimationSpeed
    /// units per second, but the reset limits are checked against local position. While
    /// Time.timeScale is 0, deltaTime is 0 and the hand stands still.
    /// </summary>
    IEnumerator HandAnimation (string direction) {
        
        switch (direction) {
            case "Up" :  
                while(true){
                    mano.transform.Translate(Vector3.up * Time.deltaTime * handAnimationSpeed, Space.World);
    				// The Up swipe runs from y -55 past 129, then snaps back to the start pose
    				// that SetAssetsRotation uses.
    				if (mano.transform.localPosition.y > 129) {  
                        mano.transform.localPosition = new Vector3(65.0f, -55.0f, 0);
                    }
     				yield return null;
                }
		    case "Down" : 
                while(true){
                    mano.transform.Translate(Vector3.down * Time.deltaTime * handAnimationSpeed, Space.World);
				    if (mano.transform.localPosition.y < -65) {  
					    mano.transform.localPosition = new Vector3(65.0f, 151.0f, 0);
				    }
				    yield return null;
                }
		    case "Right" :
                while(true){
                    Debug.Log("time scale :: " + Time.timeScale);
                    mano.transform.Translate(Vector3.right * Time.deltaTime * handAnimationSpeed, Space.World);
					if (mano.transform.localPosition.x > 129) {  
						Debug.Log("reset hand :: " + mano.transform.localPosition.x);
                        mano.transform.localPosition = new Vector3(-80.0f, 0, 0);
					}
					yield return null;
                }
		    case "Left" :
                while(true){
                    mano.transform.Translate(Vector3.left * Time.deltaTime * handAnimationSpeed, Space.World);
					if (mano.transform.localPosition.x < -90) {  
                        mano.transform.localPosition = new Vector3(120.0f, 0, 0);
					}
					yield return null;
                }
        }
    }

    public void StopAnimation () {
         
        StopCoroutine("HandAnimation");
        mano.SetActive(false);
        flecha.SetActive(false);
        imageScript.enabled = false;
    }

}

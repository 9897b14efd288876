using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Shared base for social helpers. Its authentication callbacks only log the result.
/// </summary>
public class SocialNet : MonoBehaviour
{    
	// Use this for initialization
	void Start ()
	{   

    }
	
	// Update is called once per frame
	void Update ()
	{
	
	}
    protected void ProcessAuthentication (bool success)
	{
		if (success) 
		{

			Debug.Log ("Authenticated, checking achievements");
		}
		else 
		{
			Debug.Log("Failed to authenticate");
		}
	}

    protected void ProcessAuthenticationTesting(bool success)
    {
        if (success)
        {

            Debug.Log("Authenticated, checking achievements");

            // Request loaded achievements, and register a callback to process them
            Social.LoadAchievements(delegate (IAchievement[] achievements)
            {
                Debug.Log("IF");
            });
            
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }

}

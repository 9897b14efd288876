/*
 * Shows a friend's Facebook profile picture on the map, and on Start it turns on the child
 * SeasonUI objects that match the saved season choice. SetData asks FBWrapper for the picture and
 * hides the image when no texture comes back right away. OnPickReturn shows the image when a later
 * download succeeds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMapFbFriend : MonoBehaviour {
	
	public RawImage ProfilePic;

	protected string FbID;

	protected virtual void Start()
	{
		ActiveSeasonUI ();
	}

	protected virtual void ActiveSeasonUI()
	{
		// Passing true to GetComponentsInChildren includes inactive children, which is needed to
		// switch them on. Only the Hallowen and Valentine values activate anything, and other
		// values leave the children as they are.
		if (UserDataManager.Instance.gameProgress.lastSelectedCar == (int)TrackSeasonSubItem.Hallowen)
		{
			foreach(SeasonUI ui in this.transform.GetComponentsInChildren<SeasonUI>(true))
			{
				if (ui.Type == SeasonUIType.Hallowen)
				{
					ui.gameObject.SetActive(true);
				}
			}
		}
		else if (UserDataManager.Instance.gameProgress.lastSelectedCar == (int)TrackSeasonSubItem.Valentine)
		{
			foreach (SeasonUI ui in this.transform.GetComponentsInChildren<SeasonUI>(true))
			{
				if (ui.Type == SeasonUIType.Valentine)
				{
					ui.gameObject.SetActive(true);
				}
			}
		}
	}

	public void SetData(string id)
	{
		FbID = id;
		// A null immediate texture hides the image until OnPickReturn receives one.
		ProfilePic.texture = FBWrapper.ProfilePick (id, OnPickReturn, FBPictureModifiers.Type (FBPictureType.normal));
		if (ProfilePic.texture == null) {
			ProfilePic.gameObject.SetActive (false);
		} else {
			ProfilePic.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// On an error the image keeps its current state, which may still be hidden.
	/// </summary>
	protected void OnPickReturn(FBCallbackResult<Texture> result)
	{
		// profile pic downloaded
		if (result.code == FBWrapper.OK) {
			ProfilePic.gameObject.SetActive (true);
			ProfilePic.texture = result.data;
		}

		// dont show on error
	}
}

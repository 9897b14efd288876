/*
 * Shows one friend's score and profile picture, hiding the picture until a texture exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFbFriendScore : MonoBehaviour
{
    public RawImage ProfilePic;
    public Text ScoreLabel;
    protected string FbID;

    public void SetData(string id, int score)
    {
        FbID = id;
        ScoreLabel.text = score.ToString();
        if (!string.IsNullOrEmpty(id))
            ProfilePic.texture = FBWrapper.ProfilePick(id, OnPickReturn, FBPictureModifiers.Type(FBPictureType.normal));
        else
            ProfilePic.texture = null;
        // An empty id, or no texture returned right away, hides the image. OnPickReturn shows it
        // later if the request ends with OK.
        ProfilePic.gameObject.SetActive(ProfilePic.texture != null);
    }

    protected void OnPickReturn (FBCallbackResult<Texture> result)
    {
        if (result.code == FBWrapper.OK)
        {
            ProfilePic.gameObject.SetActive(true);
            ProfilePic.texture = result.data;
        }
    }
}

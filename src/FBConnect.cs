/*
 * Toggles Facebook login on click and keeps the Status label showing the next action. When an init
 * or login callback finds a user logged in, it asks FBWrapper for that user's permissions.
 * OnPermissionsResult then sets the static CanPublish flag once the publish scope is granted.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;
public class FBConnect : MonoBehaviour
{
    static public string LoginScope = "publish_to_groups";
    private void Start()
    {

    }

    private void OnInitComplete()
    {
        if (FB.IsLoggedIn)
        {
            FBWrapper.UserPermissions(OnPermissionsResult);
            Status.text = "Log Out";
        }
        else
            Status.text = "Log In";
    }

    private void OnLogin(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            FBWrapper.UserPermissions(OnPermissionsResult);
            Status.text = "Log Out";
        }
        else
            Status.text = "Log In";
    }

    private void OnPermissionsResult(FBCallbackResult<IList<FBPermission>> result)
    {
        if (result.code == FBWrapper.OK)
        {
            foreach (FBPermission p in result.data)
            {
                // This compares against a literal rather than LoginScope, so changing LoginScope
                // alone leaves CanPublish false.
                if (p.Permission == "publish_to_groups" && p.Status == FBPermissionStatus.Granted)
                {
                    CanPublish = true;
                    return;
                }
            }
        }
    }

    static public bool CanPublish = false;

    public UILabel Status;

    /// <summary>
    /// On click even handler
    /// </summary>
    private void OnClick()
    {
        if (enabled)
        {
            if (FB.IsLoggedIn)
            {
                FB.LogOut();
                Status.text = "Log In";
            }
            else
            {
                // The label stays unchanged until OnLogin gets the SDK's result.
                FB.LogInWithPublishPermissions(new string[] { LoginScope }, OnLogin);
            }
        }
    }
}

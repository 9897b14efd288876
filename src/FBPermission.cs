/// <summary>
/// Holds one permission name and its status; the default constructor gives an empty name marked
/// Declined.
/// </summary>
public class FBPermission
{
    public string Permission;
    public FBPermissionStatus Status;

    public FBPermission() : this("", FBPermissionStatus.Declined)
    {
    }

    public FBPermission(string permision, FBPermissionStatus status)
    {
        Permission = permision;
        Status = status;
    }
}

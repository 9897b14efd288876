/// <summary>
/// Permission status values: Granted (0) or Declined (1).
/// </summary>
public enum FBPermissionStatus
{
	Granted,
	Declined
}

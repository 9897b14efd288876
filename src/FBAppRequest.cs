/// <summary>
/// This object contains information about a requests that has been
/// performed in-game.
/// </summary>
public class FBAppRequest
{
    /// <summary>
    ///Stores the id of the request.
    /// </summary>
    public string Request;

    /// <summary>
    ///Stores the id of the target user.
    /// </summary>
    public string[] To;

    /// <summary>
    /// The defaults are an empty id and an empty recipient array instead of null, so To can be
    /// iterated without a null check.
    /// </summary>
    public FBAppRequest() : this("", new string[] { })
    {
    }

    public FBAppRequest(string request, string[] to)
    {
        Request = request;
        To = to;
    }
}

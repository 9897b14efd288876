/// <summary>
/// Pairs a payload with a status code and message; the shorter constructors set the message to
/// empty and the code to FBWrapper.OK.
/// </summary>
public class FBCallbackResult<T>
{
    public T data;
    public int code;
    public string msg;

    public FBCallbackResult(T in_data, int in_code, string in_msg)
    {
        data = in_data;
        code = in_code;
        msg = in_msg;
    }

    public FBCallbackResult(T in_data, int in_code) : this(in_data, in_code, "")
    {
    }

    public FBCallbackResult(T in_data) : this(in_data, FBWrapper.OK, "")
    {
    }
}

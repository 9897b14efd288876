/// <summary>
/// Picture modifier class
/// </summary>
public class FBPictureModifiers
{
    /// <summary>
    /// Holds a single key=value fragment, such as "width=100" from Width(100).
    /// </summary>
    public string Modifier;

    public FBPictureModifiers(string modifier)
    {
        Modifier = modifier;
    }

    public static FBPictureModifiers Width(int width)
    {
        return new FBPictureModifiers("width=" + width);
    }

    public static FBPictureModifiers Height(int height)
    {
        return new FBPictureModifiers("height=" + height);
    }

    public static FBPictureModifiers Type(FBPictureType type)
    {
        // Uses the enum member's name as the value, so its exact spelling becomes the text.
        return new FBPictureModifiers("type=" + type.ToString());
    }
}

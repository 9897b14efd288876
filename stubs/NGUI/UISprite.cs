// Stand-in for NGUI: UISprite, a widget drawing one sprite of an atlas.
public class UISprite : UIWidget
{
}

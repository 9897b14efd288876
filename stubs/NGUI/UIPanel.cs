// Stand-in for NGUI: UIPanel, the container whose alpha fades its widgets.
public class UIPanel : UIRect
{
}

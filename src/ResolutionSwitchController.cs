/*
 * Picks an SD, HD or SHD set of interface atlas and font by screen width. It then points the
 * reference atlas and font at the loaded set, so every widget using the references switches
 * together.
 */
using UnityEngine;

public class ResolutionSwitchController : MonoBehaviour
{
	public UIAtlas ReferenceAtlas;
	public string SDAtlasName;
	public string HDAtlasName;
	public string SHDAtlasName;

	public UIFont ReferenceFont;
	public string SDFontName;
	public string HDFontName;
	public string SHDFontName;

	public GameObject ReplacementAtlas;
	public GameObject ReplacementFont;

	public UILabel screenWidthLabel;
	public UILabel screenHeightLabel;

	public bool disableInEditor = true;
	public int HDResolutionCutOff = 960;
	public int SHDResolutionCutOff = 2048;

	void Awake()
	{
		// In the editor, with this flag set, the references keep whatever replacement they already
		// have.
		if (disableInEditor && Application.isEditor)
			return;

		int height = Screen.height;
		int width = Screen.width;

		if (screenHeightLabel)
			screenHeightLabel.text = height.ToString();
		if (screenWidthLabel)
			screenWidthLabel.text = width.ToString();

		// Only width is compared. A width of 1136 is at least 960 but below 2048, so the set loads
		// from GUI/HD/.
		if (width >= SHDResolutionCutOff)
		{
			ReplacementAtlas = Resources.Load("GUI/SHD/" + SHDAtlasName) as GameObject;
			ReplacementFont = Resources.Load("GUI/SHD/" + SHDFontName) as GameObject;
			Debug.Log("Setting texture to SHD");
		}
		else if (width >= HDResolutionCutOff)
		{
			ReplacementAtlas = Resources.Load("GUI/HD/" + HDAtlasName) as GameObject;
			ReplacementFont = Resources.Load("GUI/HD/" + HDFontName) as GameObject;
			Debug.Log("Setting texture to HD");
		}
		else
		{
			ReplacementAtlas = Resources.Load("GUI/SD/" + SDAtlasName) as GameObject;
			ReplacementFont = Resources.Load("GUI/SD/" + SDFontName) as GameObject;
			Debug.Log("Setting texture to SD");
		}

		ReferenceAtlas.replacement = ReplacementAtlas.GetComponent<UIAtlas>();
		ReferenceFont.replacement = ReplacementFont.GetComponent<UIFont>();
	}
}

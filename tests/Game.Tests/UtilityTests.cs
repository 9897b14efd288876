/*
 * Exercises the game's helper code in two groups. UtilityTests calls plain helpers directly, with
 * no engine state: undo history, string and number tools, image filters, texture alpha, splines
 * and spherical coordinates. Its Near assertion is shared with the other test files.
 * UtilityEngineTests belongs to the Engine collection. Before each test it points the data folder
 * at a per-process temp directory if none is set, then resets the engine, and it covers string
 * tables, localized text, the audio manager and tweens.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UtilityTests
{
	[Fact]
	public void UndoThenRedoRestoresTheAction()
	{
		UnReDo<string> history = new UnReDo<string>();
		history.PushAction("a");
		history.PushAction("b");
		// UnDo returns the action it undoes, b, and ReDo returns the one it redoes, the same b;
		// once a is undone too, the history is empty and UnDo gives null.
		Assert.Equal("b", history.UnDo());
		Assert.Equal("b", history.ReDo());
		Assert.Equal("b", history.UnDo());
		Assert.Equal("a", history.UnDo());
		Assert.Null(history.UnDo());
		// A new action leaves nothing to redo.
		history.PushAction("c");
		Assert.Null(history.ReDo());
	}

	[Fact]
	public void UndoLimitDropsTheOldestAction()
	{
		// With a limit of 2, pushing c drops a, so only c and b can be undone.
		UnReDo<string> history = new UnReDo<string>(2);
		history.PushAction("a");
		history.PushAction("b");
		history.PushAction("c");
		Assert.Equal("c", history.UnDo());
		Assert.Equal("b", history.UnDo());
		Assert.Null(history.UnDo());
	}

	[Fact]
	public void StringAndNumberHelpers()
	{
		Assert.Equal("*e--*", jStrUtil.ReplaceExcept("hello", 'e', '*'));
		Assert.Equal("heo", jStrUtil.RemoveChar("hello", 'l'));
		Assert.Equal(2, jStrUtil.CharCount("hello", 'l'));
		Assert.Equal(2, jNumUtil.CycleNumber(3, 4, 5));
		// (8 − 2) / (6 − 2) = 1.5: the result is not clamped to 0–1 when the value lies past the
		// end.
		Assert.Equal(1.5f, jNumUtil.InverseLerp(2, 6, 8));
		Assert.Equal(new int[] { 0, 1, 2, 3 }, jNumUtil.SerialArray(4));
	}

	[Fact]
	public void BlurWeighsTheNeighboursAndLeavesTheEdgesBlank()
	{
		Texture2D image = new Texture2D(3, 3);
		Color[] pixels = new Color[9];
		for (int i = 0; i < 9; i++)
		{
			pixels[i] = new Color(0.5f, 0.5f, 0.5f, 1f);
		}
		pixels[5] = Color.white;   // right neighbour: weight 0.2; the corners weigh 0
		image.SetPixels(pixels);
		Color[] blurred = new ImageConvolutionFilters.Blur3x3Filter().Apply(image).GetPixels();
		// For 0.6 the weights sum to one: 0.5 everywhere plus 0.2 × (1 − 0.5) from the white
		// pixel. Alpha stays 1, the edge pixel comes out clear, and the source keeps its own
		// pixels.
		Assert.Equal(0.6f, blurred[4].r, 4);
		Assert.Equal(1f, blurred[4].a, 4);
		Assert.Equal(Color.clear, blurred[0]);
		Assert.Equal(0.5f, image.GetPixels()[4].r);
	}

	[Fact]
	public void CopyAlphaTakesColourFromOneAndAlphaFromTheOther()
	{
		Texture2D colour = new Texture2D(2, 1);
		colour.SetPixels(new Color[] { new Color(1f, 0f, 0f, 1f), new Color(0f, 1f, 0f, 0f) });
		Texture2D mask = new Texture2D(2, 1);
		mask.SetPixels(new Color[] { new Color(0f, 0f, 0f, 0.25f), Color.white });
		Color[] result = TextureTools.CopyAlpha(colour, mask).GetPixels();
		Assert.Equal(new Color(1f, 0f, 0f, 0.25f), result[0]);
		Assert.Equal(new Color(0f, 1f, 0f, 1f), result[1]);
		// A mask of another size gives the colour texture back unchanged, as the same object.
		Assert.Same(colour, TextureTools.CopyAlpha(colour, new Texture2D(1, 1)));
	}

	[Fact]
	public void SplinesGiveTheirPointAtT()
	{
		SplinePath path = new SplinePath(Vector3.zero, new Vector3(4f, 0f, 0f));
		path.Points[0].OutTangent = new Vector3(0f, 4f, 0f);
		path.Points[1].InTangent = new Vector3(0f, 4f, 0f);
		// (2,3,0) is the cubic Bézier midpoint with handles (0,4,0) and (4,4,0): x = 0.375·4 +
		// 0.125·4 = 2, y = 0.375·4 + 0.375·4 = 3.
		Near(new Vector3(2f, 3f, 0f), path.EvaluatePoint(0.5f));
		path.AddPoint();
		Assert.Equal(2, path.SegmentCount);
		Near(new Vector3(2f, 0f, 0f), path.EvaluatePoint(1f));
		Near(new Vector3(4f, 0f, 0f), path.EvaluatePoint(7f));

		SplineCurve curve = new SplineCurve();
		curve.Type = SplineType.Hermite;
		curve.P0 = new SplineCurve.SplinePoint();
		curve.P0.Tangent = new Vector3(0f, 4f, 0f);
		curve.P1 = new SplineCurve.SplinePoint();
		curve.P1.Point = new Vector3(4f, 0f, 0f);
		// Hermite at t = 0.5: 0.5·P0 + 0.125·T0 + 0.5·P1 − 0.125·T1 = 0.125·(0,4,0) + 0.5·(4,0,0)
		// = (2,0.5,0).
		Near(new Vector3(2f, 0.5f, 0f), curve.EvaluatePoint(0.5f));

		SphericalVector spherical = new SphericalVector().FromCartesian(new Vector3(-1f, 1f, 0f));
		// (-1,1,0) rises 45° above the horizontal, π/4, and converts back to itself.
		Assert.Equal(Mathf.PI / 4f, spherical.elevation, 4);
		Near(new Vector3(-1f, 1f, 0f), spherical.toCartesian);
	}

	internal static void Near(Vector3 expected, Vector3 actual)
	{
		// Vectors count as equal within a distance of 0.001, and the message shows both values
		// when they are not.
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
	}
}

// The engine's state is static: tests that run it share this collection, so they never run at once.
[Collection("Engine")]
public class UtilityEngineTests
{
	class TweenProbe : Tweener
	{
		/// <summary>
		/// -1 marks that OnUpdate has not run yet; after that it holds the last t passed in.
		/// </summary>
		public float value = -1f;

		protected override void OnUpdate(float t) { value = t; }
	}

	public UtilityEngineTests()
	{
		// UserDataManager keeps its progress in PlayerPrefs, under the data folder.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ALRATOR_DATA_PATH")))
		{
			// The process id keeps separate test processes out of one folder, and a path set from
			// outside is kept.
			Environment.SetEnvironmentVariable("ALRATOR_DATA_PATH", Path.Combine(Path.GetTempPath(), "alrator-tests-" + Environment.ProcessId));
		}
		UnityPlayer.Reset();
	}

	[Fact]
	public void ImportedTableSavedAndLoadedReadsInAnotherLanguage()
	{
		string saved = Path.GetTempFileName(), empty = Path.GetTempFileName();
		try
		{
			// Rows split at '|' and a quoted field keeps its comma, so list reads "un, deux" in
			// French.
			StringTable.ImportCSV("Key,English,French|hello,Hello,Bonjour|list,\"one, two\",\"un, deux\"", saved);
			StringTable.Create(empty);
			// A table with no keys still loads, and a lookup in it gives an empty string.
			Assert.True(StringTable.Load(new TextAsset(File.ReadAllText(empty))));
			Assert.Equal("", StringTable.ReadString("hello", SystemLanguage.French));
			Assert.True(StringTable.Load(new TextAsset(File.ReadAllText(saved))));
			Assert.Equal("Bonjour", StringTable.ReadString("hello", SystemLanguage.French));
			Assert.Equal("un, deux", StringTable.ReadString("list", SystemLanguage.French));
		}
		finally
		{
			File.Delete(saved);
			File.Delete(empty);
		}
	}

	[Fact]
	public void TableLookupsOfAMissingKeyOrLanguage()
	{
		// No table among the assets: reads give "".
		StringTable.LoadDefault();
		Assert.Equal("", StringTable.ReadString("nothing", SystemLanguage.English));
		UtilityAssets.Register();
		StringTable.LoadDefault();
		Assert.Equal("Tienda", StringTable.ReadString("shop", SystemLanguage.Spanish));
		Assert.Equal("", StringTable.ReadString("nothing", SystemLanguage.English));
		Assert.Equal("Jugar", StringTable.ReadString("play", SystemLanguage.German));
		StringTable.AddKey("added");
		Assert.Equal("", StringTable.ReadString("added", SystemLanguage.German));
		// Text that is not a table makes Load return false and leaves the loaded table in place,
		// as the next lookup shows.
		Assert.False(StringTable.Load(new TextAsset("not a table")));
		Assert.Equal("Shop", StringTable.ReadString("shop", SystemLanguage.English));

		stString coins = new stString();
		coins.Key = "coins";
		// With UserSettings the string follows StringTable.CurrentLang; ToString with a language
		// reads that language instead.
		coins.Settings = LangSetting.UserSettings;
		StringTable.CurrentLang = SystemLanguage.French;
		Assert.Equal("Pièces", coins.ToString());
		Assert.Equal("Coins", coins.ToString(SystemLanguage.English));
		// The search ignores case, and a name with no match gives Unknown.
		Assert.Equal(SystemLanguage.French, stString.SearchLang("french"));
		Assert.Equal(SystemLanguage.Unknown, stString.SearchLang("Klingon"));
	}

	[Fact]
	public void LocalizedTextShowsItsKey()
	{
		GameObject prefab = UnityPlayer.BuildAsset(delegate
		{
			GameObject go = new GameObject("Title");
			go.AddComponent<Text>();
			go.AddComponent<LocalizedUIText>().keyValue = "play";
			return go;
		});
		Assert.Equal("play", UnityEngine.Object.Instantiate(prefab).GetComponent<Text>().text);
	}

	static AudioManager Audio()
	{
		// UserDataManager goes on before AudioManager, since volumes are saved to its progress;
		// the 0.2 s run lets both start before the test acts.
		AudioAssets.Register();
		GameObject go = new GameObject("GameManager");
		go.AddComponent<UserDataManager>();
		AudioManager audio = go.AddComponent<AudioManager>();
		audio.global3DAudioSettings = new AudioManager.AudioSource3DSettings();
		AudioManager.SetMusicVolume(1f);
		AudioManager.SetSFXVolume(1f);
		UnityPlayer.Run(0.2f);
		return audio;
	}

	[Fact]
	public void MusicCrossfadesToTheNewTrack()
	{
		AudioManager audio = Audio();
		AudioManager.PlayMusic("CybeRex_Musica_Menu_Draft");
		AudioSource menu = audio.GetComponentInChildren<AudioSource>();
		AudioManager.PlayMusic("DrAlrator_Musica_Playa");
		// One second into the crossfade the old track is still reported, at about half volume; 1.5
		// s later the new track is reported and the old source is destroyed, which Unity's ==
		// against null detects.
		UnityPlayer.Run(1f);
		Assert.Equal("CybeRex_Musica_Menu_Draft", AudioManager.PlayedMusicName());
		Assert.InRange(menu.volume, 0.4f, 0.6f);
		UnityPlayer.Run(1.5f);
		Assert.Equal("DrAlrator_Musica_Playa", AudioManager.PlayedMusicName());
		Assert.True(menu == null);
		AudioManager.SetMusicVolume(0.5f);
		// The music volume reaches both the playing source and the saved progress.
		Assert.Equal(0.5f, audio.GetComponentInChildren<AudioSource>().volume);
		Assert.Equal(0.5f, UserDataManager.Instance.gameProgress.musicVolume);
	}

	[Fact]
	public void OneClipPlaysAtMostOnceATenthOfASecondAndNotWhenMuted()
	{
		Audio();
		GameObject first = new GameObject("First"), second = new GameObject("Second");
		AudioManager.PlaySFX("alrator_sfx_choque", first, 0.5f);
		AudioManager.PlaySFX("alrator_sfx_choque", second);
		UnityPlayer.Frame();
		Assert.True(first.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0.5f, first.GetComponent<AudioSource>().volume);
		// The same clip asked for again within 0.1 s is dropped, so second plays only after the
		// 0.2 s run.
		Assert.False(second.GetComponent<AudioSource>().isPlaying);
		UnityPlayer.Run(0.2f);
		AudioManager.PlaySFX("alrator_sfx_choque", second);
		UnityPlayer.Frame();
		Assert.True(second.GetComponent<AudioSource>().isPlaying);

		AudioManager.SetSFXVolume(0f);
		Assert.Equal(0f, UserDataManager.Instance.gameProgress.sfxVolume);
		// A zero SFX volume is saved and mutes sources already made, and a new PlaySFX then adds
		// no AudioSource at all.
		Assert.Equal(0f, first.GetComponent<AudioSource>().volume);
		GameObject muted = new GameObject("Muted");
		AudioManager.PlaySFX("alrator_sfx_choque", muted);
		UnityPlayer.Run(0.2f);
		Assert.Null(muted.GetComponent<AudioSource>());
	}

	[Fact]
	public void TweenEasesFromStartToEnd()
	{
		TweenProbe tween = new GameObject("Tween").AddComponent<TweenProbe>();
		tween.duration = 2f;
		tween.startDelay = 0.5f;
		tween._method = Tweener.Method.EaseOut;   // as the inspector sets it
		tween.StartTween();
		UnityPlayer.Run(0.4f);
		// 0.4 s is still inside the 0.5 s delay, yet OnUpdate has already run with 0, replacing
		// the -1.
		Assert.Equal(0f, tween.value);
		UnityPlayer.Run(1.1f);
		// At 1.5 s the tween is 1 s into its 2 s, half way linearly, and EaseOut puts it at
		// 0.85–0.9; by 3 s it has passed its end at 2.5 s and holds 1.
		Assert.InRange(tween.value, 0.85f, 0.9f);
		UnityPlayer.Run(1.5f);
		Assert.Equal(1f, tween.value, 4);
	}
}

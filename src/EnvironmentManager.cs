/*
 * Switches the scene's look between configured environments: it toggles their objects, starts
 * their music and blends lighting, fog, skybox tint and the car's dust color over time. The base
 * environment is kept in currentEnvironment. Crash, boost-chain and REV modes blend to their own
 * values without replacing it, and can schedule RestoreCurrentEnvironment to blend back. Each
 * switch first cancels pending invokes and coroutines, so only the latest blend runs and a newer
 * mode cancels an older scheduled restore.
 */
using System.Collections;
using UnityEngine;

public class EnvironmentManager : MonoSingleton<EnvironmentManager>
{
	#region Environment
	[System.Serializable]
	public class Environment
	{
		public string 			name;
		public Material			skyboxMaterial;
		public Color			skyboxTint 						= Color.white;
		public Color			mainLightColor 					= Color.white;
		public float			mainLightIntensity				= 0.5f;
		public Color			ambientLightColor 				= Color.white;
		public Color			fogColor						= Color.white;
		public Color			dustColor;
		public float			cameraBloomIntensity			= 1f;
		public string			musicName;
		public GameObject[]		objects;
	}
	#endregion

	public Light			mainLight;

	public Environment					garageEnvironment;
	public Environment					crashModeEnvironment;
	public Environment					boostChainEnvironment;
	public Environment					REVEnvironment;
	public Environment[]				environments;
	/// <summary>
	/// Static and shared; SwitchToNextEnvironment applies it with a 3-second blend and then clears
	/// it to null.
	/// </summary>
	public static Environment			nextEnvironment;
	private Environment					currentEnvironment;

	/// <summary>
	/// The first entry becomes current, but its objects are switched off with the rest and its
	/// lighting is not applied until SetEnvironment. An empty array leaves current null.
	/// </summary>
	public override void Init()
	{
		if (environments.Length > 0)
		{
			Debug.Log("init ambient manager");
			currentEnvironment = environments[0];

			foreach (Environment eachEnvironment in environments) 
			{
				foreach (GameObject go in eachEnvironment.objects) 
				{
					go.SetActive(false);
				}
			}
		}
	}

	public void SwitchToNextEnvironment()
	{
		SetEnvironment(nextEnvironment, 3f);
		nextEnvironment = null;
		Debug.Log ("Switching to next");
	}

	/// <summary>
	/// The environment must not be null, because its objects are iterated. The blend starts from
	/// whatever values are live at that moment.
	/// </summary>
	public void SetEnvironment(Environment environment, float transitionDuration = 3f)
	{
		CancelInvoke();
		StopAllCoroutines();

		if (currentEnvironment != null) 
		{
			foreach(GameObject go in currentEnvironment.objects)
			{
				go.SetActive(false);
			}
		}
		currentEnvironment = environment;
		foreach(GameObject go in currentEnvironment.objects)
		{
			go.SetActive(true);
		}
		if (!string.IsNullOrEmpty(currentEnvironment.musicName))
		{
			
			AudioManager.PlayMusic(currentEnvironment.musicName);
			Debug.Log("Will Play Music" + currentEnvironment.musicName);
		}
		StartCoroutine(InterpolateEnvironmentValues(currentEnvironment, transitionDuration));
	}

	public void RestoreCurrentEnvironment()
	{
		StopAllCoroutines();
		StartCoroutine(InterpolateEnvironmentValues(currentEnvironment, 2f));
		// Music restarts only when the playing track's name differs, for example after REV mode
		// changed it or when nothing is playing.
		if (AudioManager.PlayedMusicName() != currentEnvironment.musicName)
		{
			AudioManager.PlayMusic(currentEnvironment.musicName);
		}
	}

	public void SetCrashModeEnvironment(float duration, float transitionDuration = 1f)
	{
		CancelInvoke();
		StopAllCoroutines();
		StartCoroutine(InterpolateEnvironmentValues(crashModeEnvironment, transitionDuration));

		if (duration > 0)
		{
			// Invoke looks the method up by this string, so renaming RestoreCurrentEnvironment
			// stops the restore without a compile error.
			Invoke("RestoreCurrentEnvironment", duration);
		}
	}

	public void SetBoostChainEnvironment(float duration, float transitionDuration = 1f)
	{
		CancelInvoke();
		StopAllCoroutines();
		StartCoroutine(InterpolateEnvironmentValues(boostChainEnvironment, transitionDuration));

		if (duration > 0)
		{
			Invoke("RestoreCurrentEnvironment", duration);
		}
	}

	public void SetREVEnvironment(float duration, float transitionDuration = 1f)
	{
		CancelInvoke();
		StopAllCoroutines();
		// REV music starts before the blend, and RestoreCurrentEnvironment switches back because
		// the track name then differs.
		AudioManager.PlayMusic(REVEnvironment.musicName);
		StartCoroutine(InterpolateEnvironmentValues(REVEnvironment, transitionDuration));

		if (duration > 0)
		{
			Invoke("RestoreCurrentEnvironment", duration);
		}
	}

	/// <summary>
	/// Swaps the skybox material first, so the starting tint is read from the new material. Needs
	/// mainLight, GameManager.car and a skybox with a "_Tint" color.
	/// </summary>
	IEnumerator InterpolateEnvironmentValues(Environment environment, float duration)
	{
		if (environment.skyboxMaterial)
		{
			RenderSettings.skybox = environment.skyboxMaterial;
		}

		Color startAmbientLightColor = RenderSettings.ambientLight;
		Color startFogColor = RenderSettings.fogColor;
		Color startMainLightColor = mainLight.color;
		float startMainLightIntensity = mainLight.intensity;
		Color startSkyboxTintColor = RenderSettings.skybox.GetColor("_Tint");
		Color startDustColor = GameManager.car.dustColor;

		for(float time = 0f; time <= duration; time += Time.deltaTime)
		{
			// Blend fraction per frame: duration 2 at time 1 gives 0.5. The floor keeps it above
			// zero, so the first frame already moves slightly.
			var t = Mathf.Max(time / duration, 0.0001f);

			RenderSettings.ambientLight = Color.Lerp(startAmbientLightColor, environment.ambientLightColor, t);
			RenderSettings.fogColor = Color.Lerp(startFogColor, environment.fogColor, t);
			mainLight.color = Color.Lerp(startMainLightColor, environment.mainLightColor, t);
			mainLight.intensity = Mathf.Lerp(startMainLightIntensity, environment.mainLightIntensity, t);
			RenderSettings.skybox.SetColor("_Tint", (Color.Lerp(startSkyboxTintColor, environment.skyboxTint, t)));
			GameManager.car.dustColor = Color.Lerp(startDustColor, environment.dustColor, t);
			yield return null;
		}
	}
}

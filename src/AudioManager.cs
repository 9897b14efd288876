/*
 * Loads sound effect and music clips from Resources into name-keyed dictionaries at Init, then
 * plays them through static helpers that reach the singleton instance. Music plays on one current
 * source, held on a child object. Each new track gets a fresh source: if a current source exists,
 * the old one fades out over two seconds before the swap. Sound effects play in one of three ways:
 * on a caller's GameObject after an optional delay, on the first Canvas that has an AudioSource,
 * or as a temporary clip at a world point. Volume settings are also written into UserDataManager's
 * game progress. Sources used for effects are remembered so later volume changes reach them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioManager : MonoSingleton<AudioManager>
{
	#region ExtendedAudioClip
	/// <summary>
	/// Pairs a clip with the Time.time it last started, so one effect cannot restart within 0.1
	/// seconds: played at 5.00, a request at 5.05 is dropped and one at 5.11 plays.
	/// </summary>
	class ExtendedAudioClip
	{
		private const float MIN_PLAYBACK_TIME_THRESHOLD = 0.1f;

		public AudioClip audioClip;
		public float lastPlaybackTime;

		public ExtendedAudioClip(AudioClip audioClip)
		{
			this.audioClip = audioClip;
		}

		public void PlayOnAudioSource(AudioSource audioSource, float volume, float pitch, bool loop)
		{
			// lastPlaybackTime starts at 0, so a request in the first 0.1 seconds of play time is
			// dropped as well.
			if (Time.time - lastPlaybackTime > MIN_PLAYBACK_TIME_THRESHOLD)
			{
				ApplyGlobal3DAudioSettings(audioSource);
				audioSource.clip = audioClip;

				// The caller's volume is scaled by the global effects volume, so 0.5 with
				// sfxVolume 0.8 gives 0.4.
				audioSource.volume = volume * MonoSingleton<AudioManager>.Instance.sfxVolume;
				audioSource.pitch = pitch;
				audioSource.loop = loop;

				// A disabled source still receives the clip and settings, and the throttle
				// timestamp is still updated.
				if (audioSource.enabled)
				{
					audioSource.Play();
				}

				lastPlaybackTime = Time.time;
			}
		}
	}
	#endregion

	#region AudioSource3DSettings
	/// <summary>
	/// Inspector-editable values that ApplyGlobal3DAudioSettings copies onto sources; panLevel is
	/// written to spatialBlend.
	/// </summary>
	[System.Serializable]
	public class AudioSource3DSettings
	{
		public AudioRolloffMode rolloffMode;
		public float spread;
		public float dopplerLevel = 1f;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float panLevel = 1f;
	}
	#endregion

	public AudioSource3DSettings global3DAudioSettings;
	public float sfxVolume = 1f;
	public float musicVolume = 1f;

	/// <summary>
	/// Keyed by asset name, so two clips with the same name make Dictionary.Add throw during
	/// loading.
	/// </summary>
	Dictionary<string, ExtendedAudioClip> sfxDict = new Dictionary<string, ExtendedAudioClip>();
	Dictionary<string, AudioClip> musicDict = new Dictionary<string, AudioClip>();

	private AudioSource currentMusicAudioSource;
	/// <summary>
	/// Every source used by PlaySFX is added once, so SetSFXVolume can rewrite its volume later.
	/// </summary>
	public List<AudioSource> currentSFXSources = new List<AudioSource>();

	/// <summary>
	/// Clips load before the volume setters run. The setters write the stored values straight back
	/// into game progress, so UserDataManager must already hold them.
	/// </summary>
	public override void Init()
	{
		LoadSoundEffects();
		LoadMusic();

		SetSFXVolume(MonoSingleton<UserDataManager>.Instance.gameProgress.sfxVolume);
		SetMusicVolume(MonoSingleton<UserDataManager>.Instance.gameProgress.musicVolume);

		AudioListener.volume = 1f;
	}

	private void LoadSoundEffects()
	{
		AudioClip[] sfxList = Resources.LoadAll<AudioClip>("Audio/SFX/");
		for (int i = 0; i < sfxList.Length; ++i)
		{
			AudioClip anAudioClip = sfxList[i];

			// Plays each clip once at the origin at zero volume while loading; Unity creates a
			// temporary audio object for this and removes it when the clip ends.
			AudioSource.PlayClipAtPoint(anAudioClip, Vector3.zero, 0f);

			sfxDict.Add(anAudioClip.name, new ExtendedAudioClip(anAudioClip));
		}
	}

	private void LoadMusic()
	{
		Object[] musicList = Resources.LoadAll("Audio/Music/");
		for (int i = 0; i < musicList.Length; ++i)
		{
			var musicAsset = musicList[i];

			// The `as` cast stores null for any asset in the folder that is not an AudioClip.
			musicDict.Add(musicAsset.name, musicAsset as AudioClip);
		}
	}

	/// <summary>
	/// Copies the shared 3D settings onto one source and ignores a null source; spatialBlend runs
	/// from 0 (2D) to 1 (fully 3D).
	/// </summary>
	public static void ApplyGlobal3DAudioSettings(AudioSource audioSource)
	{
		if (audioSource != null)
		{
			audioSource.dopplerLevel = MonoSingleton<AudioManager>.Instance.global3DAudioSettings.dopplerLevel;
			audioSource.rolloffMode = MonoSingleton<AudioManager>.Instance.global3DAudioSettings.rolloffMode;
			audioSource.minDistance = MonoSingleton<AudioManager>.Instance.global3DAudioSettings.minDistance;
			audioSource.maxDistance = MonoSingleton<AudioManager>.Instance.global3DAudioSettings.maxDistance;
			audioSource.spatialBlend = MonoSingleton<AudioManager>.Instance.global3DAudioSettings.panLevel;
			audioSource.spread = MonoSingleton<AudioManager>.Instance.global3DAudioSettings.spread;
		}
	}

	/// <summary>
	/// Builds a child object at the parent's local origin with an AudioSource at the current music
	/// volume; the caller decides when it starts.
	/// </summary>
	private static AudioSource CreateMusicAudioSourceForClip(Transform parent, AudioClip audioClip, bool loop)
	{
		var sourceObject = new GameObject("Music Source");
		sourceObject.transform.parent = parent;
		sourceObject.transform.localScale = Vector3.one;
		sourceObject.transform.localPosition = Vector3.zero;
		sourceObject.transform.localRotation = Quaternion.identity;

		AudioSource source = sourceObject.AddComponent<AudioSource>();
		source.clip = audioClip;
		source.volume = MonoSingleton<AudioManager>.Instance.musicVolume;
		source.loop = loop;

		return source;
	}

	/// <summary>
	/// Sets each tracked source to the raw global value, replacing the per-call volume factor
	/// applied in PlayOnAudioSource; destroyed sources compare equal to null and are skipped.
	/// </summary>
	public static void SetSFXVolume(float vol)
	{
		MonoSingleton<AudioManager>.Instance.sfxVolume = vol;
		MonoSingleton<UserDataManager>.Instance.gameProgress.sfxVolume = vol;
		foreach(AudioSource sfxSource in MonoSingleton<AudioManager>.Instance.currentSFXSources)
		{
			if (sfxSource != null)
			{
				sfxSource.volume = MonoSingleton<AudioManager>.Instance.sfxVolume;
			}
		}
	}

	/// <summary>
	/// Only the current music source changes; a source still waiting for a fade took musicVolume
	/// when it was created.
	/// </summary>
	public static void SetMusicVolume(float vol)
	{
		MonoSingleton<AudioManager>.Instance.musicVolume = vol;
		MonoSingleton<UserDataManager>.Instance.gameProgress.musicVolume = vol;
		if (MonoSingleton<AudioManager>.Instance.currentMusicAudioSource != null)
		{
			MonoSingleton<AudioManager>.Instance.currentMusicAudioSource.volume = vol;
		}
	}

	/// <summary>
	/// Returns the clip name only while the current music source is playing, and null otherwise.
	/// </summary>
	public static string PlayedMusicName()
	{
		if (MonoSingleton<AudioManager>.Instance.currentMusicAudioSource != null && 
		    MonoSingleton<AudioManager>.Instance.currentMusicAudioSource.clip != null && 
		    MonoSingleton<AudioManager>.Instance.currentMusicAudioSource.GetComponent<AudioSource>().isPlaying)
		{
			return MonoSingleton<AudioManager>.Instance.currentMusicAudioSource.clip.name;
		}

		return null;
	}

	/// <summary>
	/// An unknown name only logs an error. If a current source exists, the new source is built now
	/// and started by the fade coroutine. Otherwise it becomes current and plays at once.
	/// </summary>
	public static void PlayMusic(string musicName, bool loop = true)
	{
		if (MonoSingleton<AudioManager>.Instance.musicDict.ContainsKey(musicName))
		{
			AudioClip clip = MonoSingleton<AudioManager>.Instance.musicDict[musicName];
			if (MonoSingleton<AudioManager>.Instance.currentMusicAudioSource != null)
			{
				MonoSingleton<AudioManager>.Instance.StartCoroutine(MonoSingleton<AudioManager>.Instance.FadeOutMusicAndPlayNew(CreateMusicAudioSourceForClip(MonoSingleton<AudioManager>.Instance.transform, clip, loop), 2f));
			}
			else
			{
				MonoSingleton<AudioManager>.Instance.currentMusicAudioSource = CreateMusicAudioSourceForClip(MonoSingleton<AudioManager>.Instance.transform, clip, loop);
				// Reapplying both volumes pushes the current values onto the new music source and
				// every tracked effect source.
				AudioManager.SetSFXVolume(MonoSingleton<AudioManager>.Instance.sfxVolume);
				AudioManager.SetMusicVolume(MonoSingleton<AudioManager>.Instance.musicVolume);
				MonoSingleton<AudioManager>.Instance.currentMusicAudioSource.Play();
			}
		}
		else
		{
			Debug.LogError("AudioManager Error: The music: " + musicName + " does not exists.");
		}
	}

	/// <summary>
	/// Waits for the fade to finish (the fade also stops the old source), destroys the old object,
	/// then makes the new source current and starts it.
	/// </summary>
	private IEnumerator FadeOutMusicAndPlayNew(AudioSource newMusic, float duration)
	{
		yield return StartCoroutine(FadeAudioSourceCoroutine(currentMusicAudioSource, 0f, duration));

		Destroy(currentMusicAudioSource.gameObject);

		currentMusicAudioSource = newMusic;
		currentMusicAudioSource.Play();
	}

	/// <summary>
	/// Nothing is scheduled while the effects volume is 0 or below; otherwise the delay runs as a
	/// coroutine on the singleton.
	/// </summary>
	public static void PlaySFX(string sfxName, GameObject go, float volume = 1f, float pitch = 1f, float delay = 0f, bool loop = false)
	{
		if (MonoSingleton<AudioManager>.Instance.sfxVolume > 0)
		{
			MonoSingleton<AudioManager>.Instance.StartCoroutine(MonoSingleton<AudioManager>.Instance.PlaySFXWithDelayCoroutine(sfxName, go, volume, pitch, delay, loop));
		}
	}

	private IEnumerator PlaySFXWithDelayCoroutine(string sfxName, GameObject go, float volume, float pitch, float delay, bool loop = false)
	{
		// Reuses the object's AudioSource or adds one, and registers it before the delay so volume
		// changes made meanwhile still reach it.
		AudioSource audioSource = go.GetComponent<AudioSource>();
		if (audioSource == null)
		{
			audioSource = go.AddComponent<AudioSource>();
		}

		if (!currentSFXSources.Contains(audioSource))
		{
			currentSFXSources.Add(audioSource);
		}

		audioSource.playOnAwake = false;

		yield return new WaitForSeconds(delay);

		// An unknown name does nothing here, while the other effect paths log an error.
		if (MonoSingleton<AudioManager>.Instance.sfxDict.ContainsKey(sfxName))
		{
			var extendedAudioClip = MonoSingleton<AudioManager>.Instance.sfxDict[sfxName];

			ApplyGlobal3DAudioSettings(audioSource);

			extendedAudioClip.PlayOnAudioSource(audioSource, volume, pitch, loop);
		}
	}

	/// <summary>
	/// Uses the first Canvas found that carries an AudioSource and plays the clip as a one-shot
	/// with that source's own settings.
	/// </summary>
	public static void PlayUISFX(string sfxName, float volume = 1f, float pitch = 1f, bool loop = false, bool stopPrevious = false)
	{
		if (MonoSingleton<AudioManager>.Instance.sfxVolume > 0)
		{
			AudioSource audioSource = UnityEngine.Object.FindObjectsOfType<Canvas>().Select(t => t.GetComponent<AudioSource>()).Where(t => t != null).FirstOrDefault();

			if (MonoSingleton<AudioManager>.Instance.sfxDict.ContainsKey(sfxName))
			{
				// Stops whatever that source is currently playing before the new one-shot starts.
				if (stopPrevious)
				{
					audioSource.Stop();
				}

				var extendedAudioClip = MonoSingleton<AudioManager>.Instance.sfxDict[sfxName];

				audioSource.PlayOneShot(extendedAudioClip.audioClip);
			}
			else
			{
				Debug.LogError("AudioManager Error: The sfx: " + sfxName + " does not exists.");
			}
		}
	}

	/// <summary>
	/// Skipped while the effects volume is 0 or below; after the delay the clip plays once at the
	/// point at the global effects volume.
	/// </summary>
	public static void PlaySFXAtPoint(string sfxName, Vector3 point, float volume, float pitch, float delay)
	{
		if (MonoSingleton<AudioManager>.Instance.sfxVolume > 0)
		{
			MonoSingleton<AudioManager>.Instance.StartCoroutine(MonoSingleton<AudioManager>.Instance.PlaySFXAtPointWithDelayCoroutine(sfxName, point, pitch, delay));
		}
	}

	private IEnumerator PlaySFXAtPointWithDelayCoroutine(string sfxName, Vector3 point, float pitch, float delay)
	{
		yield return new WaitForSeconds(delay);

		ExtendedAudioClip sound;
		// TryGetValue leaves sound null for an unknown name, which leads to the error branch.
		MonoSingleton<AudioManager>.Instance.sfxDict.TryGetValue(sfxName, out sound);
		if (sound != null)
		{
			AudioSource.PlayClipAtPoint(sound.audioClip, point, MonoSingleton<AudioManager>.Instance.sfxVolume);
		}
		else
		{
			Debug.LogError("AudioManager Error: The sfx: " + sfxName + " does not exists.");
		}
	}

	/// <summary>
	/// Plays the start clip once at the object's current position and loops the second clip on the
	/// object's own source; both use the same delay.
	/// </summary>
	public static void PlaySustainedSFX(string startSfxName, string loopSFXName, GameObject go, float volume, float pitch, float delay)
	{
		PlaySFXAtPoint(startSfxName, go.transform.position, volume, pitch, delay);
		PlaySFX(loopSFXName, go, volume, pitch, delay, true);
	}

	public static void ReleaseSustainedSFX(string endSfxName, GameObject go, float volume, float pitch, float fade)
	{
		// The looping source fades to silence and stops even when effects are muted; only the end
		// clip depends on the volume check.
		FadeOutAudioSource(go.GetComponent<AudioSource>(), fade);
		if (MonoSingleton<AudioManager>.Instance.sfxVolume > 0)
		{
			PlaySFXAtPoint(endSfxName, go.transform.position, volume, pitch, 0f);
		}
	}

	public static void FadeOutAudioSource(AudioSource audioSource, float duration = 1f)
	{
		MonoSingleton<AudioManager>.Instance.StartCoroutine(MonoSingleton<AudioManager>.Instance.FadeAudioSourceCoroutine(audioSource, 0f, duration));
	}

	/// <summary>
	/// Moves volume linearly toward endVolume, one step per frame, then stops the source. Example:
	/// start 0.8, end 0, duration 2, time 1 gives 0.4. A duration of 0 or less stops at once. A
	/// source destroyed mid-fade ends the coroutine without the Stop call.
	/// </summary>
	IEnumerator FadeAudioSourceCoroutine(AudioSource audioSource, float endVolume, float duration)
	{
		if (audioSource == null)
		{
			yield break;
		}

		var startVolue = audioSource.volume;
		float time = 0f;
		while(time < duration)
		{
			if (audioSource == null)
			{
				yield break;
			}

			audioSource.volume = Mathf.Lerp(startVolue, endVolume, time / duration);
			time += Time.deltaTime;
			yield return null;
		}

		audioSource.Stop();
	}
}

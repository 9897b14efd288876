// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener (hold their state; play no sound).
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear,
		Custom
	}

	public class AudioClip : Object
	{
		float m_Length;

		AudioClip() { }

		public float length { get { return m_Length; } }

		// Silent clip of lengthSamples samples per channel at frequency Hz.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float dopplerLevel = 1f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float spatialBlend;
		public float spread;

		bool m_Playing;
		float m_StartTime;
		float m_OneShotEnd;

		// A clip plays in real time: a non-looping one ends after its length (scaled by pitch); one-shots count too.
		public bool isPlaying
		{
			get
			{
				if (Time.realtimeSinceStartup < m_OneShotEnd) return true;
				if (!m_Playing || clip == null) return false;
				if (loop) return true;
				float p = pitch != 0f ? System.Math.Abs(pitch) : 1f;
				return Time.realtimeSinceStartup < m_StartTime + clip.length / p;
			}
		}

		public void Play()
		{
			m_Playing = true;
			m_StartTime = Time.realtimeSinceStartup;
		}

		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }

		// A one-shot does not change the source's clip; the source plays until it ends.
		public void PlayOneShot(AudioClip clip)
		{
			m_OneShotEnd = System.Math.Max(m_OneShotEnd, Time.realtimeSinceStartup + clip.length);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}

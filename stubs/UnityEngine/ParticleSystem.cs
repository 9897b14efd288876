// Stand-in for the Unity engine: ParticleSystem (holds its play state; simulates no particles).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Color32 color;
		}

		public bool enableEmission = true;
		public Color startColor = Color.white;
		// Set by the host for one-shot effects: a non-looping system is alive for `duration` seconds after Play.
		public bool loop = true;
		public float duration = 5f;

		bool m_Playing;
		float m_StartTime;

		public bool isPlaying { get { return IsAlive(); } }

		public void Play()
		{
			m_Playing = true;
			m_StartTime = Time.time;
		}

		public void Stop() { m_Playing = false; }

		public bool IsAlive() { return m_Playing && (loop || Time.time < m_StartTime + duration); }

		public void Emit(int count) { }

		public int GetParticles(Particle[] particles) { return 0; }

		public void SetParticles(Particle[] particles, int size) { }
	}
}

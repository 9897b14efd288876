// Stand-in for the Unity engine: ParticleSystem (holds its play state and the particles set on it; simulates none).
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

		Particle[] m_Particles = new Particle[0];

		public int GetParticles(Particle[] particles)
		{
			int count = System.Math.Min(particles.Length, m_Particles.Length);
			System.Array.Copy(m_Particles, particles, count);
			return count;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			m_Particles = new Particle[size];
			System.Array.Copy(particles, m_Particles, size);
		}
	}
}

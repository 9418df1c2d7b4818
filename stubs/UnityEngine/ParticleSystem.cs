// Stand-in for the Unity engine, written for this project: a particle emitter, reduced to its play state.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool m_playing, m_paused;

		public bool isPlaying { get { return m_playing && !m_paused; } }
		public bool isPaused { get { return m_paused; } }
		public bool isStopped { get { return !m_playing; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			m_playing = true;
			m_paused = false;
			if (withChildren)
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
					if (p != this)
						p.Play(false);
		}

		public void Pause() { m_paused = m_playing; }
		public void Stop() { m_playing = m_paused = false; }
	}
}

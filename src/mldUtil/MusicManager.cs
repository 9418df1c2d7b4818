namespace mldUtil
{
	/// <summary>
	/// BGM. チャンネルごとに鳴らしている曲 ID を持つ. 切れている (SetFlag(false)) 間は鳴らさないが, 曲は覚えておき入れると鳴る.
	/// </summary>
	public class MusicManager
	{
		private const int CHANNEL_MAX = 2;
		private int[] m_musicId = { -1, -1 };
		private bool m_enable = true;
		private float m_volume = 1f;

		public void SetFlag(bool enable) { m_enable = enable; }
		public bool GetFlag() { return m_enable; }
		public void SetVolume(float volume) { m_volume = volume; }

		public void play(int musicId, int ch)
		{
			if (ch >= 0 && ch < CHANNEL_MAX) m_musicId[ch] = musicId;
		}

		public void stop(int ch)
		{
			if (ch >= 0 && ch < CHANNEL_MAX) m_musicId[ch] = -1;
		}

		/// <summary>ch で鳴っている曲 (切れている, 無音, 何も無い時は -1).</summary>
		public int getPlayingMusicId(int ch)
		{
			return (m_enable && m_volume > 0f && ch >= 0 && ch < CHANNEL_MAX) ? m_musicId[ch] : -1;
		}
	}
}

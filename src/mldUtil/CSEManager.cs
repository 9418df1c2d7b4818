/*
 * Keeps the on/off flag and volume for sound effects; only the flag can be read back.
 */
namespace mldUtil
{
	/// <summary>
	/// 効果音の入/切と音量.
	/// </summary>
	public class CSEManager
	{
		private bool m_enable = true;
		private float m_volume = 1f;

		public void SetFlag(bool enable) { m_enable = enable; }
		public bool GetFlag() { return m_enable; }
		public void SetVolume(float volume) { m_volume = volume; }
	}
}

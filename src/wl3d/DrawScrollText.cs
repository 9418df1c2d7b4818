/*
 * Per-text scroll state that a caller keeps between frames; init puts both values back to 0.
 */
namespace wl3d
{
	public static partial class Utilwl3d
	{
		/// <summary>
		/// 枠に入らない文字列を横に流す時の状態 (流した量と、端で止まる待ち時間).
		/// </summary>
		public class DrawScrollText
		{
			internal float m_pos;
			internal float m_wait;

			// 先頭から流し直す
			public void init()
			{
				m_pos = 0f;
				m_wait = 0f;
			}
		}
	}
}

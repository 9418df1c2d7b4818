/*
 * Polls Unity keys into per-game-key hold counters. oneCheckKey reports the first frame of a
 * press, and repeatCheckKey adds auto-repeat after a delay. update must run once per frame before
 * the checks.
 */
namespace util
{
	using UnityEngine;

	/// <summary>
	/// キー入力. 毎フレーム update で端末のキーを読み、押した瞬間とキーリピートを判定する.
	/// </summary>
	public class MultiKeyInput
	{
		private const int REPEAT_START = 15;
		private const int REPEAT_INTERVAL = 4;

		/// <summary>
		/// Parallel to s_gameKeys: entry i of one maps to entry i of the other, so both need the
		/// same length and order (Return is SELECT, F3 is HENKAN).
		/// </summary>
		private static readonly KeyCode[] s_unityKeys = {
			KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4,
			KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9,
			KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow,
			KeyCode.Return, KeyCode.F1, KeyCode.F2, KeyCode.Escape, KeyCode.F3, KeyCode.F4,
		};
		private static readonly int[] s_gameKeys = {
			0, 1, 2, 3, 4, 5, 6, 7, 8, 9,
			InputManager.KeyCode.LEFT, InputManager.KeyCode.UP, InputManager.KeyCode.RIGHT, InputManager.KeyCode.DOWN,
			InputManager.KeyCode.SELECT, InputManager.KeyCode.SOFT1, InputManager.KeyCode.SOFT2,
			InputManager.KeyCode.ESCAPE, InputManager.KeyCode.HENKAN, InputManager.KeyCode.NONCONVERT,
		};

		// 押している間のフレーム数. 0 は離している.
		private int[] m_holdCount = new int[InputManager.KeyCode.KEY_MAX];

		public void update()
		{
			for (int i = 0; i < s_unityKeys.Length; i++)
			{
				int key = s_gameKeys[i];
				// Counts up while held and resets to 0 on release, so a count of 1 marks the press
				// frame.
				m_holdCount[key] = Input.GetKey(s_unityKeys[i]) ? m_holdCount[key] + 1 : 0;
			}
			miveVan.InputUnity.update();
		}

		public void cleanup()
		{
			m_holdCount = new int[InputManager.KeyCode.KEY_MAX];
		}

		public bool oneCheckKey(int key)
		{
			return key >= 0 && key < m_holdCount.Length && m_holdCount[key] == 1;
		}

		public bool repeatCheckKey(int key)
		{
			if (key < 0 || key >= m_holdCount.Length)
			{
				return false;
			}
			int n = m_holdCount[key];
			// Fires on frame 1, then after frame 15 on every fourth frame: 19, 23, 27 and so on.
			return n == 1 || (n > REPEAT_START && (n - REPEAT_START) % REPEAT_INTERVAL == 0);
		}
	}
}

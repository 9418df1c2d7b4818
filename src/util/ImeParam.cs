/*
 * One text-input request that an IInputTextObserver fills in. TextInputManager reads it to open
 * the IME and passes m_id and m_param back unchanged with the result.
 */
namespace util
{
	using String = wrap.String;

	/// <summary>
	/// 文字入力の頼み: ID, 呼び手の値, 最大文字数, キーボードの種類, 初めの文字と空の時の案内.
	/// </summary>
	public class ImeParam
	{
		public int m_id;
		public int m_param;
		public int m_maxLength;
		public bool m_multiline;
		public wrap.imeSystem.KEYBOARD_TYPE m_keyboardType;
		public int m_inputMode;
		public String m_initText;
		public String m_defaultText;
		public bool m_secure;

		public void initParam(int id, int param, int maxLength, bool multiline, int keyboardType, int inputMode,
			String initText, String defaultText, bool secure)
		{
			m_id = id;
			m_param = param;
			m_maxLength = maxLength;
			m_multiline = multiline;
			m_keyboardType = (wrap.imeSystem.KEYBOARD_TYPE)keyboardType;
			m_inputMode = inputMode;
			// Null texts become empty Strings, so the IME receives neither as null.
			m_initText = initText ?? new String();
			m_defaultText = defaultText ?? new String();
			m_secure = secure;
		}
	}
}

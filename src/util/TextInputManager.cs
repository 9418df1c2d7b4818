/*
 * A MonoBehaviour that serves one text input at a time. While idle, Update asks observers in
 * registration order and opens the IME for the first that fills an ImeParam. While active, it
 * waits for commit or cancel, trims the text and hands it back. getInstance is null until Awake
 * runs.
 */
namespace util
{
	using System.Collections.Generic;
	using UnityEngine;
	using observer;
	using String = wrap.String;

	/// <summary>
	/// 文字入力の窓口. 入力していない間は登録した相手に checkInputText で頼みを聞き, あれば wrap.imeSystem で入力を始める.
	/// 決定か取り消しで相手の resultInputText を呼ぶ (決定した文字は最大文字数で, サロゲートペアを分けずに切る).
	/// </summary>
	public class TextInputManager : MonoBehaviour
	{
		private static TextInputManager ms_instance;
		private List<IInputTextObserver> m_observers = new List<IInputTextObserver>();
		private wrap.imeSystem m_ime;
		private IInputTextObserver m_target;
		private ImeParam m_param;

		public static TextInputManager getInstance() { return ms_instance; }

		private void Awake()
		{
			ms_instance = this;
			m_ime = new wrap.imeSystem();
		}

		public void addObserver(IInputTextObserver observer)
		{
			if (!m_observers.Contains(observer)) m_observers.Add(observer);
		}

		public void removeObserver(IInputTextObserver observer) { m_observers.Remove(observer); }

		public bool isInput() { return m_target != null; }

		private void Update()
		{
			if (m_target == null)
			{
				// ToArray lets observers register or unregister from inside checkInputText.
				foreach (IInputTextObserver o in m_observers.ToArray())
				{
					ImeParam p = new ImeParam();
					if (o.checkInputText(p))
					{
						m_target = o;
						m_param = p;
						m_ime.imeOn(p.m_initText, p.m_defaultText, p.m_keyboardType, p.m_secure, p.m_multiline);
						break;
					}
				}
				return;
			}
			int info = m_ime.imeGetInfo();
			if (info != wrap.imeSystem.IME_TYPE_COMMITTED && info != wrap.imeSystem.IME_TYPE_CANCELED) return;
			IInputTextObserver target = m_target;
			String text = m_ime.imeGetText();
			// For example, with maxLength 3 and a surrogate pair at indices 2-3, index 3 is a low
			// surrogate, so end is 2 and the whole pair is dropped.
			if (m_param.m_maxLength > 0 && text.Length() > m_param.m_maxLength)
			{
				// サロゲートペアの間では切らない (その 1 文字を落とす)
				int end = char.IsLowSurrogate(((string)text)[m_param.m_maxLength]) ? m_param.m_maxLength - 1 : m_param.m_maxLength;
				text = text.substring(0, end);
			}
			// Cleared before the callback, so isInput is false inside it and a new request is
			// picked up on the next Update.
			m_target = null;
			m_ime.clean();
			target.resultInputText(info == wrap.imeSystem.IME_TYPE_COMMITTED, m_param.m_id, m_param.m_param, text);
		}

		private void OnGUI()
		{
			if (m_target != null) m_ime.imeDraw();
		}
	}
}

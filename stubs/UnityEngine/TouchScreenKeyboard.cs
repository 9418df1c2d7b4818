// Stand-in for the Unity engine, written for this project: the on-screen keyboard; the host answers it with EngineHost.SetKeyboardText.
namespace UnityEngine
{
	public enum TouchScreenKeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress
	}

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_current;
		bool m_active;

		public string text { get; set; }
		public bool done { get; private set; }
		public bool wasCanceled { get; private set; }
		public TouchScreenKeyboardType type { get; private set; }
		public bool multiline { get; private set; }
		public bool secure { get; private set; }
		public string placeholder { get; private set; }

		public static bool hideInput { get; set; }
		/// <summary>
		/// Always true in this stub; Unity answers false on platforms without an on-screen
		/// keyboard, such as desktop players.
		/// </summary>
		public static bool isSupported { get { return true; } }
		public static bool visible { get { return s_current != null && s_current.m_active; } }

		// The keyboard covers the lower part of the screen while it is shown.
		public static Rect area { get { return visible ? new Rect(0f, Screen.height * 0.6f, Screen.width, Screen.height * 0.4f) : new Rect(0f, 0f, 0f, 0f); } }

		public bool active
		{
			get { return m_active; }
			set
			{
				m_active = value;
				if (value)
					s_current = this;
				else if (s_current == this)
					s_current = null;
			}
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			TouchScreenKeyboard k = new TouchScreenKeyboard { text = text ?? "", type = keyboardType, multiline = multiline, secure = secure, placeholder = textPlaceholder };
			k.active = true;
			return k;
		}

		internal void Answer(string newText, bool isDone, bool cancel)
		{
			if (newText != null)
				text = newText;
			done = isDone && !cancel;
			wasCanceled = cancel;
			if (done || cancel)
				active = false;
		}
	}
}

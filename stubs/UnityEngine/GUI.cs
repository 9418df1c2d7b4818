// Stand-in for the Unity engine, written for this project: immediate-mode GUI; each call records into EngineHost.DrawList and buttons answer the host's clicks.
namespace UnityEngine
{
	public static class GUI
	{
		public static int depth { get; set; }
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;

		static void Record(string kind, string name, string text, Rect r) { EngineHost.Record(new DrawCommand(kind, name, text, r, color)); }

		public static void Label(Rect position, string text) { Record("text", null, text, position); }
		public static void Label(Rect position, Texture image) { Record("image", image != null ? image.name : null, null, position); }
		public static void DrawTexture(Rect position, Texture image) { Record("image", image != null ? image.name : null, null, position); }

		// True on the frame the mouse is released over the button (or the host's text entry was confirmed in a text field drawn before it).
		public static bool Button(Rect position, string text)
		{
			Record("button", null, text, position);
			if (EngineHost.s_guiSubmitArmed)
			{
				EngineHost.s_guiSubmitArmed = false;
				return true;
			}
			Vector3 m = Input.mousePosition;
			return enabled && Input.GetMouseButtonUp(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
		}

		public static string TextField(Rect position, string text) { return TextField(position, text, -1); }
		public static string TextField(Rect position, string text, int maxLength) { return Field("textfield", position, text, maxLength); }
		public static string TextArea(Rect position, string text) { return TextArea(position, text, -1); }
		public static string TextArea(Rect position, string text, int maxLength) { return Field("textarea", position, text, maxLength); }

		static string Field(string kind, Rect position, string text, int maxLength)
		{
			if (EngineHost.s_guiText != null)
			{
				text = EngineHost.s_guiText;
				EngineHost.s_guiText = null;
				EngineHost.s_guiSubmitArmed = EngineHost.s_guiSubmit;
				EngineHost.s_guiSubmit = false;
			}
			if (text != null && maxLength > 0 && text.Length > maxLength)
				text = text.Substring(0, maxLength);
			Record(kind, null, text, position);
			return text;
		}
	}
}

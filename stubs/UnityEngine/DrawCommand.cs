// Stand-in for the Unity engine, written for this project: one thing drawn this frame, as the host sees it (GUI coordinates: origin top left, y down).
using System.Globalization;

namespace UnityEngine
{
	public sealed class DrawCommand
	{
		public string kind;
		public string name;
		public string text;
		public float x, y, w, h;
		public Color color = Color.white;

		public DrawCommand() { }

		public DrawCommand(string kind, string name, string text, Rect rect, Color color)
		{
			this.kind = kind;
			this.name = name;
			this.text = text;
			x = rect.x;
			y = rect.y;
			w = rect.width;
			h = rect.height;
			this.color = color;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} {1} \"{2}\" {3},{4} {5}x{6}", kind, name, text, x, y, w, h);
		}
	}
}

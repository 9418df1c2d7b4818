// Stand-in for the Unity engine, written for this project: a text or binary file loaded as an asset.
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		public TextAsset() : this("") { }

		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }

		internal TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }

		public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }

		public string text
		{
			get
			{
				using (StreamReader r = new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true))
					return r.ReadToEnd();
			}
		}

		public override string ToString() { return text; }
	}
}

// Writes a reply body in the client's wire format (see WireReader), and frames it as [int32 code][int32 body length][body].
using System.IO;
using System.Text;

namespace GameServer
{
	public class WireWriter
	{
		private readonly MemoryStream m_out = new MemoryStream();

		public WireWriter writeInt32(int v)
		{
			m_out.WriteByte((byte)(v >> 24));
			m_out.WriteByte((byte)(v >> 16));
			m_out.WriteByte((byte)(v >> 8));
			m_out.WriteByte((byte)v);
			return this;
		}

		public WireWriter writeInt16(int v) { m_out.WriteByte((byte)(v >> 8)); m_out.WriteByte((byte)v); return this; }
		public WireWriter writeInt8(int v) { m_out.WriteByte((byte)v); return this; }
		public WireWriter writeBool(bool v) { return writeInt8(v ? 1 : 0); }
		public WireWriter writeLong(long v) { writeInt32((int)(v >> 32)); return writeInt32((int)v); }

		public WireWriter writeString(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s ?? "");
			writeInt32(b.Length);
			m_out.Write(b, 0, b.Length);
			return this;
		}

		public WireWriter writeString16(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s ?? "");
			writeInt16(b.Length);
			m_out.Write(b, 0, b.Length);
			return this;
		}

		public WireWriter writeString8(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s ?? "");
			writeInt8(b.Length);
			m_out.Write(b, 0, b.Length);
			return this;
		}

		public WireWriter writeBytes(byte[] b) { m_out.Write(b, 0, b.Length); return this; }

		public byte[] toArray() { return m_out.ToArray(); }

		public static byte[] frame(int code, byte[] body)
		{
			return new WireWriter().writeInt32(code).writeInt32(body.Length).writeBytes(body).toArray();
		}
	}
}

// Reads a request body in the client's wire format: big-endian integers, UTF-8 strings after a 32-bit (or 8-bit) length.
using System;
using System.Text;

namespace GameServer
{
	public class WireReader
	{
		private readonly byte[] m_data;
		private int m_pos;

		public WireReader(byte[] data)
		{
			m_data = data;
		}

		public int left() { return m_data.Length - m_pos; }

		private int next()
		{
			if (m_pos >= m_data.Length)
				throw new FormatException("request too short");
			return m_data[m_pos++];
		}

		public int readInt32() { return (next() << 24) | (next() << 16) | (next() << 8) | next(); }
		public int readInt16() { return (short)((next() << 8) | next()); }
		public int readInt8() { return (sbyte)next(); }
		public bool readBool() { return next() != 0; }
		public long readLong() { long hi = readInt32(); return (hi << 32) | (uint)readInt32(); }

		public byte[] readBytes(int size)
		{
			if (size < 0 || size > left())
				throw new FormatException("bad length " + size);
			byte[] b = new byte[size];
			Array.Copy(m_data, m_pos, b, 0, size);
			m_pos += size;
			return b;
		}

		public string readString() { return Encoding.UTF8.GetString(readBytes(readInt32())); }
	}
}

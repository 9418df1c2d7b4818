/*
 * Reads big-endian integers and length-prefixed UTF-8 strings from a window of a byte array,
 * moving one cursor forward; any read that would pass the window's end throws
 * IndexOutOfRangeException.
 */
namespace util
{
	using System.Text;

	/// <summary>
	/// 受信データの読み出し. ビッグエンディアン, 文字列は UTF-8 で長さ (8/16/32 bit) が前に付く.
	/// 書き出し側は BinaryAdapterWriter.
	/// </summary>
	public class BinaryAdapter
	{
		private byte[] m_data;
		private int m_pos;
		private int m_end;

		public BinaryAdapter(byte[] data, int offset, int length)
		{
			m_data = data;
			m_pos = offset;
			m_end = offset + length;
		}

		public int leftSize()
		{
			return m_end - m_pos;
		}

		private int next()
		{
			if (m_pos >= m_end)
			{
				throw new System.IndexOutOfRangeException("BinaryAdapter: read past end");
			}
			return m_data[m_pos++];
		}

		public int readInt32()
		{
			// Bytes come most significant first, and C# evaluates the next() calls left to right,
			// so 00 00 01 02 gives 258.
			return (next() << 24) | (next() << 16) | (next() << 8) | next();
		}

		public int readInt16()
		{
			// The cast to short sign-extends, so FF FE reads as -2.
			return (short)((next() << 8) | next());
		}

		public int readInt8()
		{
			return (sbyte)next();
		}

		public int readData(byte[] dst, int size)
		{
			if (size > leftSize())
			{
				throw new System.IndexOutOfRangeException("BinaryAdapter: read past end");
			}
			System.Array.Copy(m_data, m_pos, dst, 0, size);
			m_pos += size;
			return size;
		}

		private wrap.String readText(int size)
		{
			byte[] b = new byte[size];
			readData(b, size);
			return new wrap.String(Encoding.UTF8.GetString(b));
		}

		/// <summary>32 bit 長の文字列 (ITJL.writeString32 と同じ形).</summary>
		public wrap.String readString()
		{
			return readText(readInt32());
		}

		public wrap.String readString16()
		{
			// Masking undoes the sign extension, so the length is 0..65535; FF FE gives a
			// 65534-byte string.
			return readText(readInt16() & 0xffff);
		}

		public wrap.String readString8()
		{
			// next() already returns 0..255, so an 8-bit length is unsigned.
			return readText(next());
		}
	}
}

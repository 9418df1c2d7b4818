/*
 * Builds a big-endian byte stream in a growing buffer, in the integer and string layouts
 * BinaryAdapter reads; toByteArray copies out only the written bytes, and reset keeps the buffer.
 */
namespace util
{
	using System.Text;

	/// <summary>
	/// BinaryAdapter の書き出し側. 同じバイト順と文字列の形で書く.
	/// </summary>
	public class BinaryAdapterWriter
	{
		private byte[] m_buf;
		private int m_size;

		public BinaryAdapterWriter(int capacity)
		{
			// A floor of 16 keeps the buffer non-empty, so doubling in put always grows it.
			m_buf = new byte[capacity < 16 ? 16 : capacity];
		}

		public int size()
		{
			return m_size;
		}

		public void reset()
		{
			m_size = 0;
		}

		public byte[] toByteArray()
		{
			byte[] b = new byte[m_size];
			System.Array.Copy(m_buf, b, m_size);
			return b;
		}

		private void put(int b)
		{
			if (m_size == m_buf.Length)
			{
				// Grows by doubling when full: a 16-byte buffer becomes 32 on the 17th byte.
				System.Array.Resize(ref m_buf, m_buf.Length * 2);
			}
			m_buf[m_size++] = (byte)b;
		}

		public void writeInt32(int v)
		{
			put(v >> 24);
			put(v >> 16);
			put(v >> 8);
			put(v);
		}

		/// <summary>pos の位置の 4 バイトを v で書き換える (後から長さを埋める時に使う).</summary>
		public void setInt32(int pos, int v)
		{
			// Writes into the buffer without growing it or moving m_size, so pos..pos+3 must
			// already be written, for example as a length placeholder from writeInt32.
			m_buf[pos] = (byte)(v >> 24);
			m_buf[pos + 1] = (byte)(v >> 16);
			m_buf[pos + 2] = (byte)(v >> 8);
			m_buf[pos + 3] = (byte)v;
		}

		public void writeInt16(int v)
		{
			put(v >> 8);
			put(v);
		}

		public void writeInt8(int v)
		{
			put(v);
		}

		public void writeLong(long v)
		{
			// The high 32 bits go first, then the low, matching the big-endian order.
			writeInt32((int)(v >> 32));
			writeInt32((int)v);
		}

		public void writeData(byte[] data, int offset, int size)
		{
			for (int i = 0; i < size; i++)
			{
				put(data[offset + i]);
			}
		}

		public void writeString32(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s ?? "");
			writeInt32(b.Length);
			writeData(b, 0, b.Length);
		}

		public void writeString8(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s ?? "");
			// The length prefix is one byte, so longer strings keep only their first 255 UTF-8
			// bytes.
			int n = b.Length > 255 ? 255 : b.Length;
			writeInt8(n);
			writeData(b, 0, n);
		}
	}
}

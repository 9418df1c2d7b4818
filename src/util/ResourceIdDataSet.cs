/*
 * Pairs a server resource id with its expected hash and size. ResourceManager matches entries by
 * id text and accepts any data when the hash is null or all zero.
 */
namespace util
{
	/// <summary>
	/// サーバーのリソース ID とそのハッシュ、サイズ.
	/// </summary>
	public class ResourceIdDataSet
	{
		private wrap.String m_id;
		private byte[] m_hash;
		private int m_size;

		public ResourceIdDataSet(wrap.String id, byte[] hash, int size)
		{
			m_id = id;
			m_hash = hash;
			m_size = size;
		}

		public wrap.String getId()
		{
			return m_id;
		}

		public byte[] getHash()
		{
			return m_hash;
		}

		public int getSize()
		{
			return m_size;
		}
	}
}

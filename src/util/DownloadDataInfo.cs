namespace util
{
	/// <summary>
	/// 情報リスト (FL000001-3) の 1 件: データ名 (リソース ID) とそのハッシュ, サイズ.
	/// </summary>
	public class DownloadDataInfo
	{
		private wrap.String m_dataName;
		private byte[] m_hash;
		private int m_size;

		public DownloadDataInfo(int type, wrap.String dataName, byte[] hash, int size)
		{
			m_dataName = dataName;
			m_hash = hash;
			m_size = size;
		}

		public wrap.String getDataName() { return m_dataName; }
		public byte[] getHash() { return m_hash; }
		public int getSize() { return m_size; }
	}
}

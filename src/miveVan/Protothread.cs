namespace miveVan
{
	/// <summary>処理の流れ (スレッド) の番号.</summary>
	public class Protothread
	{
		public enum PROTHREAD_ID
		{
			ONELINE_2,
		}
	}
}

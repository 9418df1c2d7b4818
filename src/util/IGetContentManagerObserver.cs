namespace util
{
	/// <summary>
	/// GetContentManager に頼んだコンテンツの結果を受ける. resultCode 0 が成功.
	/// </summary>
	public interface IGetContentManagerObserver
	{
		void getContent(int key, int resultCode, int type, int id, int param, wrap.String uri, int mimeType, byte[] data);
	}
}

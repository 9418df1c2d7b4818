/*
 * Starts HTTP GETs for content paths on the game server and keeps each in a list. proceed, called
 * each frame, removes each finished request and hands its result, sniffed MIME type and body to
 * the observer that asked. Keys count up from 1, so 0 can mean "not started".
 */
namespace util
{
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Threading.Tasks;
	using wl3d;

	/// <summary>
	/// ゲームコンテンツ (バナーやサムネイルの画像) の取得. パスはゲームサーバーの /content/ 以下.
	/// 終わったものは proceed (毎フレーム) で観察者へ渡す. 結果は 0 が成功, 他は HTTP の状態か -1 (繋がらない).
	/// </summary>
	public class GetContentManager
	{
		public const int MIME_UNKNOWN = 0;
		public const int MIME_IMAGE = 3;

		private class Content
		{
			public int m_key, m_type, m_id, m_param;
			public wrap.String m_uri;
			public IGetContentManagerObserver m_observer;
			public Task<HttpResponseMessage> m_task;
		}

		private List<Content> m_contents = new List<Content>();
		private HttpClient m_http;
		private int m_lastKey;

		/// <summary>取得を始めて鍵を返す. 始められなければ 0. type, id, param はそのまま結果に付く.</summary>
		public int getContent(wrap.String path, int type, int id, int param, IGetContentManagerObserver observer)
		{
			if (path == null || path.Length() == 0 || observer == null) return 0;
			// Created on first use and shared by all later requests.
			if (m_http == null) m_http = new HttpClient();
			Content c = new Content { m_key = ++m_lastKey, m_type = type, m_id = id, m_param = param, m_uri = path, m_observer = observer };
			// Leading slashes are trimmed, so "/img/a.png" and "img/a.png" both map to
			// /content/img/a.png on the configured host and port.
			c.m_task = m_http.GetAsync("http://" + BootOption.getServerHost() + ":" + BootOption.getDefaultStartTCPPort() + "/content/" + path.ToString().TrimStart('/'));
			m_contents.Add(c);
			return c.m_key;
		}

		// 取り消したものの結果は来ない
		public void cancelContent(int key)
		{
			// Only the list entry is removed; the HTTP task is not stopped, and its result is
			// never delivered.
			m_contents.RemoveAll(c => c.m_key == key);
		}

		public void proceed()
		{
			// FindAll returns a copy, so removing from m_contents inside the loop is allowed.
			foreach (Content c in m_contents.FindAll(c => c.m_task.IsCompleted))
			{
				m_contents.Remove(c);
				int result = -1;
				byte[] data = null;
				if (c.m_task.IsCompletedSuccessfully)
				{
					// A non-success status such as 404 is reported as that number, with its body
					// still read. A faulted or cancelled task leaves -1 and null data.
					result = c.m_task.Result.IsSuccessStatusCode ? 0 : (int)c.m_task.Result.StatusCode;
					data = c.m_task.Result.Content.ReadAsByteArrayAsync().Result;
				}
				if (result != 0)
				{
					Utilwl3d.log(3, "GetContentManager: " + c.m_uri + " result=" + result);
				}
				c.m_observer.getContent(c.m_key, result, c.m_type, c.m_id, c.m_param, c.m_uri, isImage(data) ? MIME_IMAGE : MIME_UNKNOWN, data);
			}
		}

		// PNG か JPEG
		private static bool isImage(byte[] data)
		{
			// Checks the PNG (0x89 'P') and JPEG (0xFF 0xD8) leading bytes; null, or three bytes
			// or fewer, counts as unknown.
			return data != null && data.Length > 3 && ((data[0] == 0x89 && data[1] == 'P') || (data[0] == 0xFF && data[1] == 0xD8));
		}
	}
}

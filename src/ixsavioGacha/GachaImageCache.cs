/*
 * Caches textures by path, with a reference count per path. request counts a user and, when
 * needed, starts a download through GetContentManager. The manager calls getContent back on this
 * object with the load key, and that moves the entry to LOADED or ERROR. proceed must be called
 * regularly, or downloads never time out. cancel drops a user and only aborts a download that is
 * still in flight.
 */
using System.Collections.Generic;
using UnityEngine;
using misaRex;
using util;
using wl3d;

namespace ixsavioGacha {

	// -----------------------------------------------------
	// ガチャのバナー画像キャッシュ
	// パスごとに GetContentManager でダウンロードし, 読めた画像は取り消されても持っておく.
	//
	public class GachaImageCache : IGetContentManagerObserver {

		public enum LoadState { NONE, LOADING, LOADED, ERROR }

		// ダウンロードの打ち切り (ms)
		private const long TIMEOUT = 30 * 1000;

		private class Entry {
			public string		m_path;
			public FilterMode	m_filterMode;
			public LoadState	m_state		= LoadState.NONE;
			public Texture		m_texture	= null;
			/// <summary>
			/// 0 means no download is in flight. getContent matches callbacks to entries by this
			/// key.
			/// </summary>
			public int			m_loadKey	= 0;
			public int			m_refCount	= 0;
			public long			m_startTime	= 0;
		}

		private Dictionary<string, Entry> m_entries = new Dictionary<string, Entry>();

		private static GetContentManager contentManager() {
			return (GetContentManager)InstanceManager.getInstance().getInstance(INSTANCEID.GETCONTENT_MANAGER);
		}

		// 読み込みを要求する. 空のパスとダウンロードを始められない時は false
		public bool request(string path, FilterMode filterMode, bool reload) {
			if(path == null || path.Length == 0) {
				return false;
			}
			Entry e;
			if(!m_entries.TryGetValue(path, out e)) {
				e = new Entry();
				e.m_path = path;
				m_entries[path] = e;
			}
			// Every request counts, even one for an image that is already loaded. The latest
			// filter mode only takes effect when a download finishes.
			e.m_refCount++;
			e.m_filterMode = filterMode;
			// Callers share a download already in flight, or a loaded image unless reload is asked
			// for. NONE, ERROR and reloads start a new download.
			if(e.m_state == LoadState.LOADING || (e.m_state == LoadState.LOADED && !reload)) {
				return true;
			}
			GetContentManager iGCM = contentManager();
			e.m_loadKey = (iGCM == null) ? 0 : iGCM.getContent(new wrap.String(path), 1, 0, 0, this);
			// A key of 0, or no manager, means the download did not start.
			if(e.m_loadKey == 0) {
				Utilwl3d.log(4, "GachaImageCache: start failed " + path);
				e.m_state = LoadState.ERROR;
				// Gives back the count taken above, because no result will arrive for it.
				e.m_refCount--;
				return false;
			}
			e.m_state = LoadState.LOADING;
			e.m_startTime = wrap.JavaSystem.currentTimeMillisStatic();
			return true;
		}

		public Texture getImage(string path) {
			Entry e;
			return m_entries.TryGetValue(path, out e) ? e.m_texture : null;
		}

		public LoadState getLoadState(string path) {
			Entry e;
			return m_entries.TryGetValue(path, out e) ? e.m_state : LoadState.NONE;
		}

		// 要求を取り消す. 誰も待っていないダウンロードは止める
		public void cancel(string path) {
			Entry e;
			// Returns while other users still hold the path. A count that dropped below zero is
			// reset to 0 just after.
			if(!m_entries.TryGetValue(path, out e) || --e.m_refCount > 0) {
				return;
			}
			e.m_refCount = 0;
			if(e.m_state == LoadState.LOADING) {
				stop(e);
				// Only in-flight entries are removed. Loaded and failed entries stay, with a count
				// of 0.
				m_entries.Remove(path);
			}
		}

		private void stop(Entry e) {
			GetContentManager iGCM = contentManager();
			if(iGCM != null && e.m_loadKey != 0) {
				iGCM.cancelContent(e.m_loadKey);
			}
			e.m_loadKey = 0;
		}

		// 長く終わらないダウンロードを止める
		public void proceed() {
			long now = wrap.JavaSystem.currentTimeMillisStatic();
			foreach(Entry e in m_entries.Values) {
				// Example: a download started at time t is stopped once now passes t + 30000. The
				// next request retries it because it is in ERROR.
				if(e.m_state == LoadState.LOADING && now - e.m_startTime > TIMEOUT) {
					Utilwl3d.log(4, "GachaImageCache: timeout " + e.m_path);
					stop(e);
					e.m_state = LoadState.ERROR;
				}
			}
		}

		// ダウンロード終了 (mimeType 3 が画像)
		public void getContent(int key, int resultCode, int type, int id, int param, wrap.String uri, int mimeType, byte[] data) {
			foreach(Entry e in m_entries.Values) {
				// Entries whose download was stopped have key 0, so a late callback cannot match
				// them.
				if(e.m_loadKey != key || key == 0) {
					continue;
				}
				e.m_loadKey = 0;
				if(resultCode == 0 && mimeType == 3) {
					// LoadImage replaces the 0x0 size with the size of the decoded image.
					Texture2D tex = new Texture2D(0, 0, TextureFormat.ARGB4444, false);
					tex.LoadImage(data);
					tex.filterMode = e.m_filterMode;
					tex.name = e.m_path;
					e.m_texture = tex;
					e.m_state = LoadState.LOADED;
				} else {
					Utilwl3d.log(4, "GachaImageCache: failed rspc=" + resultCode + " path=" + e.m_path);
					e.m_state = LoadState.ERROR;
				}
				// Only the first entry with this key is updated.
				return;
			}
		}
	}
}

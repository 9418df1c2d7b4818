/*
 * Fetches batches of resources by id and reports each batch once every id in it is settled. An id
 * comes from the in-memory record, then the device cache; otherwise it is queued for GET
 * /resource/id on the game server. proceed, called each frame, starts queued downloads up to a
 * concurrency limit, registers finished ones whose hash matches, and fills waiting requests. An id
 * that failed or mismatched is delivered as null.
 */
namespace util
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net.Http;
	using System.Threading.Tasks;
	using miveVan;
	using wl3d;

	/// <summary>
	/// リソースの取得. ID ごとに取得済みの記録 (DownloadResourceInfoManager), 端末のキャッシュ (CacheLib),
	/// ゲームサーバー (HTTP GET /resource/ID) の順に探し、ハッシュを確かめる.
	/// 揃った要求は proceed (毎フレーム) で観察者の resourcesReady に渡す.
	/// </summary>
	public class ResourceManager
	{
		private const int REQUEST_BLOCK_SIZE_MAX = 0x10000;
		// 同時にサーバーから取るファイルの数
		private const int REQUEST_SOME_FILE_MODE_DEFAULT = 4;

		private class Request
		{
			public int m_id;
			public ResourceIdDataSet[] m_ids;
			public IDownloadResource[] m_datas;
			public bool[] m_done;
			public IResourceManagerObserver m_observer;
		}

		private List<Request> m_requests = new List<Request>();
		// サーバーへまだ頼んでいない ID と、取得中の ID
		private List<ResourceIdDataSet> m_sendQueue = new List<ResourceIdDataSet>();
		private Dictionary<ResourceIdDataSet, Task<byte[]>> m_loading = new Dictionary<ResourceIdDataSet, Task<byte[]>>();
		private HttpClient m_http;
		private int m_requestBlockSize = REQUEST_BLOCK_SIZE_MAX;
		private int m_requestSomeFileMode = REQUEST_SOME_FILE_MODE_DEFAULT;

		public int getRequestBlockSizeMax() { return REQUEST_BLOCK_SIZE_MAX; }
		public int getRequestBlockSize() { return m_requestBlockSize; }
		/// <summary>
		/// Values above 0x10000 are capped to it.
		/// </summary>
		public void setRequestBlockSize(int size) { m_requestBlockSize = Math.Min(size, REQUEST_BLOCK_SIZE_MAX); }
		public int getRequestSomeFileModeDefault() { return REQUEST_SOME_FILE_MODE_DEFAULT; }
		/// <summary>
		/// Floored at 1, so proceed can always start at least one download.
		/// </summary>
		public void setRequestSomeFileMode(int num) { m_requestSomeFileMode = Math.Max(1, num); }

		// 0 ばかりのハッシュ (まだ知らない) なら中身を問わない
		private static bool isHashMatch(byte[] data, byte[] hash)
		{
			// With a known hash, the data's MD5 from Util.makeHash must equal it byte for byte.
			return hash == null || hash.All(b => b == 0) || Util.makeHash(data).SequenceEqual(hash);
		}

		// 記録かキャッシュにあるハッシュの合うもの. 無ければ null
		private IDownloadResource findLocal(ResourceIdDataSet rid)
		{
			DownloadResourceInfoManager infoManager = DownloadResourceInfoManager.getInstance();
			DownloadResourceInfo info = infoManager.getDownloadResourceInfo(rid.getId());
			// The in-memory record is checked first, then CacheLib under the id text.
			if (info != null && isHashMatch(info.getbyte, rid.getHash())) return info;
			byte[] data = CacheLib.load(rid.getId().ToString());
			if (data == null || !isHashMatch(data, rid.getHash())) return null;
			info = new CacheResourceInfo(rid.getId(), data);
			// A cache hit is added to the record, so later lookups of that id stop there.
			// countNeedDownloadResource therefore also registers cache hits.
			infoManager.addDownloadResourceInfo(info);
			return info;
		}

		// 端末に無い (サーバーから取る) ID の数
		public int countNeedDownloadResource(ResourceIdDataSet[] ids)
		{
			return ids.Count(rid => findLocal(rid) == null);
		}

		/// <summary>ids を取る. 端末にあるものはすぐ, 無いものはサーバーから. 結果は observer.resourcesReady(id, ids, datas).
		/// param, requestConnect, flag は使わない (HTTP で取るので接続を頼む必要が無い).</summary>
		public void autoDLGetBytesFromResourceIds(ResourceIdDataSet[] ids, int id, object param, int requestConnect, bool flag, IResourceManagerObserver observer)
		{
			Request req = new Request { m_id = id, m_ids = ids, m_observer = observer };
			req.m_datas = ids.Select(findLocal).ToArray();
			// Slots filled locally are done now, but even a fully local batch is reported only on
			// the next proceed call.
			req.m_done = req.m_datas.Select(d => d != null).ToArray();
			for (int i = 0; i < ids.Length; i++)
			{
				// An id already queued or downloading is not queued twice; one download serves
				// every request holding that id.
				if (!req.m_done[i] && !containsSendQueue(new ResourceIdDataSet[] { ids[i] }))
				{
					m_sendQueue.Add(ids[i]);
				}
			}
			m_requests.Add(req);
		}

		// observer の要求 (id が -1 なら全て) を取り消す. 誰も待たなくなった ID はサーバーへ頼まない
		public void cancelDLFromObserver(IResourceManagerObserver observer, int id)
		{
			foreach (Request req in m_requests.FindAll(r => r.m_observer == observer && (id == -1 || r.m_id == id)))
			{
				m_requests.Remove(req);
				observer.requestDeleted(req.m_id, req.m_ids);
			}
			// Drops queued ids that no remaining request wants. Ids already downloading keep
			// running and still register when done.
			m_sendQueue.RemoveAll(rid => !m_requests.Exists(r => r.m_ids.Any(x => x.getId().equals(rid.getId()))));
		}

		// サーバーへ頼む前と取得中の数
		public int getServerRequestQueueNum()
		{
			return m_sendQueue.Count + m_loading.Count;
		}

		public bool containsSendQueue(ResourceIdDataSet[] ids)
		{
			return m_sendQueue.Concat(m_loading.Keys).Any(q => ids.Any(rid => rid.getId().equals(q.getId())));
		}

		public void proceed()
		{
			// Starts downloads in queue order until m_requestSomeFileMode are running. With the
			// default 4, three running and five queued, one starts now.
			while (m_sendQueue.Count > 0 && m_loading.Count < m_requestSomeFileMode)
			{
				if (m_http == null) m_http = new HttpClient();
				ResourceIdDataSet rid = m_sendQueue[0];
				m_sendQueue.RemoveAt(0);
				m_loading[rid] = m_http.GetByteArrayAsync("http://" + BootOption.getServerHost() + ":" + BootOption.getDefaultStartTCPPort()
					+ "/resource/" + Uri.EscapeDataString(rid.getId().ToString()));
			}
			// 終わった取得を記録する. 失敗とハッシュ違いは null
			Dictionary<string, IDownloadResource> done = new Dictionary<string, IDownloadResource>();
			foreach (KeyValuePair<ResourceIdDataSet, Task<byte[]>> e in m_loading.Where(e => e.Value.IsCompleted).ToArray())
			{
				m_loading.Remove(e.Key);
				string id = e.Key.getId().ToString();
				DownloadResourceInfo info = null;
				if (!e.Value.IsCompletedSuccessfully)
				{
					Utilwl3d.log(4, "ResourceManager: download failed id=" + id + " " + e.Value.Exception.GetBaseException().Message);
				}
				else if (!isHashMatch(e.Value.Result, e.Key.getHash()))
				{
					Utilwl3d.log(4, "ResourceManager: hash mismatch id=" + id);
				}
				else
				{
					info = new DownloadResourceInfo(e.Key.getId(), e.Value.Result);
					DownloadResourceInfoManager.getInstance().addDownloadResourceInfo(info);
				}
				// Keyed by id text; a null records a failure, which still counts as done for
				// waiting slots.
				done[id] = info;
			}
			foreach (Request req in m_requests.ToArray())
			{
				for (int i = 0; i < req.m_ids.Length; i++)
				{
					IDownloadResource data;
					// Only slots not yet done take a result, so a local hit is never replaced.
					if (!req.m_done[i] && done.TryGetValue(req.m_ids[i].getId().ToString(), out data))
					{
						req.m_datas[i] = data;
						req.m_done[i] = true;
					}
				}
				// If an earlier callback in this loop cancelled the request, Remove returns false
				// and no second report goes out. Removing before the callback also lets it add or
				// cancel requests safely against the copied list.
				if (req.m_done.All(d => d) && m_requests.Remove(req))
				{
					req.m_observer.resourcesReady(req.m_id, req.m_ids, req.m_datas);
				}
			}
		}
	}
}

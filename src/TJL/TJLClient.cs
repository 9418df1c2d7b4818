namespace TJL
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net.Http;
	using System.Net.Sockets;
	using System.Threading;
	using misaRex;
	using miveVan;
	using util;
	using wl3d;
	using String = wrap.String;

	/// <summary>
	/// ITJL の実装. TCP はソケット, HTTP は POST でフレームをやり取りする.
	/// フレームは [int32 コード][int32 本体長][本体] (ビッグエンディアン). 接続するとまず CL_LOGIN_REQUEST を送る.
	/// 受信フレームは別スレッドで溜め, readBegin/readEnd で一つずつ読む. 書き込みは writeBegin から writeEnd まで.
	/// </summary>
	public class TJLClient : ITJL
	{
		public const string SESSION_HEADER = "X-TJL-Session";
		public const string CLOSE_HEADER = "X-TJL-Close";
		private const int CONNECT_TIMEOUT_MS = 5000;
		private const int HTTP_POLL_MS = 1000;
		private const int STOP_RESOURCE_DOWNLOAD_MS = 30000;

		private readonly object m_lock = new object();
		/// <summary>
		/// volatile because the connect and receive threads change it under the lock while the game
		/// thread reads it without the lock.
		/// </summary>
		private volatile int m_state = ITJLState.CLOSED;
		/// <summary>
		/// Advanced by each close; a thread captures it at start, and its push, setConnected and
		/// fail count only while it still matches.
		/// </summary>
		private int m_generation;
		/// <summary>
		/// Starts true so nothing is reported before a failure; fail clears it and proceed sets it
		/// again after notifying, so each error is reported once.
		/// </summary>
		private bool m_errorNotified = true;
		private ITJLState.NET_TYPE m_netType = ITJLState.NET_TYPE.NONE;
		private ITJLState.ERROR_REASON m_errorReason = ITJLState.ERROR_REASON.NONE;
		private string m_errMsg = "";
		private int m_errCount;
		private int m_sendRecvCount;
		private TcpClient m_tcp;
		private NetworkStream m_stream;
		private HttpClient m_http;
		private string m_httpSession;
		private string m_host;
		private int m_port;
		private string m_url;
		private string[] m_loginText;
		private int[] m_loginInt;
		private bool m_suspended;
		private Queue<byte[]> m_recvQueue = new Queue<byte[]>();
		private BinaryAdapter m_reader;
		private BinaryAdapterWriter m_writer = new BinaryAdapterWriter(1024);
		private int m_recvBuff = 0x10000;
		private int m_sendBuff = 0x10000;
		private int m_tmpResponseSize = 0x10000;
		private bool m_writeOk = true;
		private bool m_errorResume;
		private bool m_needGC;
		private bool m_forceHeartBeat;
		private bool m_resourceDownloading;
		private bool m_unityLoad;
		private long m_lastSendRecv;
		private long m_lastHeartBeat;
		private long m_lastResourceRecv;
		private long m_lastPoll;
		/// <summary>
		/// Body length of the frame being read, or 0 while waiting for a header; together with
		/// m_recvGot it feeds getProgress on the game thread.
		/// </summary>
		private volatile int m_recvExpected;
		private volatile int m_recvGot;
		private long m_lastProgress;
		private List<ITJLObserver> m_observers = new List<ITJLObserver>();

		private static long now()
		{
			return wrap.JavaSystem.currentTimeMillisStatic();
		}

		public bool initialize(int recvBuff, int sendBuff, int tmpResponseSize)
		{
			m_recvBuff = recvBuff;
			m_sendBuff = sendBuff;
			m_tmpResponseSize = tmpResponseSize;
			// close drops any link and queued frames, so re-initializing starts from CLOSED.
			close();
			return true;
		}

		public bool cleanup()
		{
			// Clearing this first makes a later resumeNetwork return false instead of
			// reconnecting.
			m_suspended = false;
			return close();
		}

		public void run()
		{
			proceed();
		}

		/// <summary>毎フレーム: エラーの通知と HTTP のポーリング (サーバーからの通知を取りに行く).</summary>
		public void proceed()
		{
			// Error reports go out here on the game thread, not in the worker thread that called
			// fail.
			if (m_state == ITJLState.ERROR && !m_errorNotified)
			{
				m_errorNotified = true;
				execErrorObserver(m_state);
			}
			// HTTP holds no open stream, so while connected an empty POST fetches waiting frames
			// once HTTP_POLL_MS (1000 ms) have passed since the last post; httpPost resets
			// m_lastPoll.
			if (m_netType == ITJLState.NET_TYPE.HTTP && m_state == ITJLState.CONNECTED && now() - m_lastPoll >= HTTP_POLL_MS)
			{
				httpPost(new byte[0], m_generation);
			}
		}

		public void connectReqHttp(String url,
				String nullgwdocmo, String rpgkAuthSid,
				String gameUid, String siteUid, String baseUid,
				int platformType, String platformString, String platformUid,
				String userAgent, String tty, String locale,
				String appId, String appVer, String osVer, String uuid,
				int worldId, int channelId, int gsId)
		{
			m_netType = ITJLState.NET_TYPE.HTTP;
			m_url = url;
			// The strings go into the login frame in this order, followed by the ints; reconnect
			// relies on gsId being at index 3.
			setLogin(new String[] { nullgwdocmo, rpgkAuthSid, gameUid, siteUid, baseUid, platformString, platformUid, userAgent, tty, locale, appId, appVer, osVer, uuid },
				new int[] { platformType, worldId, channelId, gsId });
			startConnect();
		}

		public void connectReqTcp(String hostname, String url,
				String nullgwdocmo, int port, String rpgkAuthSid,
				String gameUid, String siteUid, String baseUid,
				int platformType, String platformString, String platformUid,
				String userAgent, String tty, String locale,
				String appId, String appVer, String osVer, String uuid,
				int worldId, int channelId, int gsId)
		{
			m_netType = ITJLState.NET_TYPE.TCP;
			m_host = hostname;
			m_port = port;
			m_url = url;
			setLogin(new String[] { nullgwdocmo, rpgkAuthSid, gameUid, siteUid, baseUid, platformString, platformUid, userAgent, tty, locale, appId, appVer, osVer, uuid },
				new int[] { platformType, worldId, channelId, gsId });
			startConnect();
		}

		private void setLogin(String[] text, int[] ints)
		{
			m_loginText = text.Select(s => s == null ? "" : s.ToString()).ToArray();
			m_loginInt = ints;
		}

		public bool secondConnectReqHttp(int nextGSID)
		{
			return reconnect(ITJLState.NET_TYPE.HTTP, nextGSID);
		}

		public bool secondConnectReqTcp(int nextGSID)
		{
			return reconnect(ITJLState.NET_TYPE.TCP, nextGSID);
		}

		public bool resumeReqTcp()
		{
			return reconnect(ITJLState.NET_TYPE.TCP, -1);
		}

		private bool reconnect(ITJLState.NET_TYPE type, int gsId)
		{
			// Returns false without connecting when no earlier connect request stored the login
			// data or the address that the chosen transport needs.
			if (m_loginText == null || (type == ITJLState.NET_TYPE.TCP ? m_host == null : m_url == null))
			{
				return false;
			}
			m_netType = type;
			if (gsId >= 0)
			{
				m_loginInt[3] = gsId;
			}
			startConnect();
			return true;
		}

		/// <summary>ログイン要求 (接続の最初のフレーム). 文字列は接続引数の順, 続いて platformType, worldId, channelId, gsId.</summary>
		private byte[] makeLoginFrame()
		{
			BinaryAdapterWriter w = new BinaryAdapterWriter(256);
			w.writeInt32(PROTOCOL_ID.CL_LOGIN_REQUEST);
			w.writeInt32(0);
			foreach (string s in m_loginText)
			{
				w.writeString32(s);
			}
			foreach (int n in m_loginInt)
			{
				w.writeInt32(n);
			}
			// The body length is the whole size minus the 8-byte header; for example, 30 bytes of
			// fields give size 38, and 30 is patched in at offset 4.
			w.setInt32(4, w.size() - 8);
			return w.toByteArray();
		}

		private void startConnect()
		{
			// close advances the generation, so threads from the previous attempt stop affecting
			// shared state.
			close();
			int gen;
			lock (m_lock)
			{
				gen = m_generation;
				m_state = ITJLState.CONNECTING;
				m_errorReason = ITJLState.ERROR_REASON.NONE;
				m_errMsg = "";
			}
			byte[] login = makeLoginFrame();
			Thread t = new Thread(() => connectThread(gen, login));
			t.IsBackground = true;
			t.Start();
		}

		private void connectThread(int gen, byte[] login)
		{
			if (m_netType == ITJLState.NET_TYPE.HTTP)
			{
				lock (m_lock)
				{
					// A close during thread start-up makes this attempt stale, so it quits without
					// creating a client.
					if (gen != m_generation)
					{
						return;
					}
					m_http = new HttpClient();
					m_http.Timeout = TimeSpan.FromMilliseconds(CONNECT_TIMEOUT_MS);
				}
				// For HTTP the login POST is the connect: its response frames are queued, and
				// success marks the link connected.
				if (httpPost(login, gen))
				{
					setConnected(gen);
				}
				return;
			}
			TcpClient tcp = new TcpClient();
			NetworkStream stream;
			try
			{
				tcp.NoDelay = true;
				// A false Wait means the connect did not finish within CONNECT_TIMEOUT_MS (5000
				// ms); the exception is turned into a CONNECT failure by the catch below.
				if (!tcp.ConnectAsync(m_host, m_port).Wait(CONNECT_TIMEOUT_MS))
				{
					throw new TimeoutException("connect timeout " + m_host + ":" + m_port);
				}
				lock (m_lock)
				{
					// Checked again after connecting: if close ran meanwhile, the new socket is
					// closed instead of replacing the current link.
					if (gen != m_generation)
					{
						tcp.Close();
						return;
					}
					m_tcp = tcp;
					m_stream = stream = tcp.GetStream();
					stream.Write(login, 0, login.Length);
				}
				setConnected(gen);
			}
			catch (Exception e)
			{
				tcp.Close();
				fail(gen, ITJLState.ERROR_REASON.CONNECT, e.GetBaseException().Message);
				return;
			}
			recvLoop(gen, stream);
		}

		private void setConnected(int gen)
		{
			lock (m_lock)
			{
				// Only a CONNECTING link of the current generation advances, so an earlier fail or
				// close wins.
				if (gen == m_generation && m_state == ITJLState.CONNECTING)
				{
					m_state = ITJLState.CONNECTED;
					m_lastSendRecv = m_lastPoll = m_lastHeartBeat = now();
				}
			}
		}

		private void recvLoop(int gen, NetworkStream stream)
		{
			try
			{
				byte[] head = new byte[8];
				while (true)
				{
					m_recvExpected = 0;
					// End of stream at a frame boundary is reported as DISCONNECT; end of stream
					// in the middle of a body is reported as a RECV "frame cut".
					if (!readFully(stream, head, 0, 8))
					{
						fail(gen, ITJLState.ERROR_REASON.DISCONNECT, "closed by server");
						return;
					}
					// For example, a length of 256 gives a 264-byte frame, because the header is
					// kept in front of the body.
					int len = new BinaryAdapter(head, 4, 4).readInt32();
					byte[] frame = new byte[8 + len];
					Array.Copy(head, frame, 8);
					m_recvExpected = len;
					if (!readFully(stream, frame, 8, len))
					{
						fail(gen, ITJLState.ERROR_REASON.RECV, "frame cut");
						return;
					}
					push(gen, frame);
				}
			}
			catch (Exception e)
			{
				// Any exception ends the loop as a RECV failure; once close has advanced the
				// generation, fail ignores it.
				fail(gen, ITJLState.ERROR_REASON.RECV, e.GetBaseException().Message);
			}
		}

		private bool readFully(NetworkStream stream, byte[] buf, int off, int len)
		{
			m_recvGot = 0;
			while (m_recvGot < len)
			{
				int n = stream.Read(buf, off + m_recvGot, len - m_recvGot);
				if (n <= 0)
				{
					return false;
				}
				m_recvGot += n;
				m_lastProgress = now();
			}
			return true;
		}

		private void push(int gen, byte[] frame)
		{
			lock (m_lock)
			{
				// Frames from a stale generation are discarded, so a closed link cannot feed the
				// new queue.
				if (gen != m_generation)
				{
					return;
				}
				m_recvQueue.Enqueue(frame);
				m_lastSendRecv = now();
				if (m_resourceDownloading)
				{
					m_lastResourceRecv = m_lastSendRecv;
				}
				// A frame larger than m_recvBuff only sets m_needGC; it is still queued.
				if (frame.Length > m_recvBuff)
				{
					m_needGC = true;
				}
			}
		}

		/// <summary>HTTP: 本体のフレームを送り, 応答本体のフレームを受信キューに入れる. サーバーが閉じたら切断扱い.</summary>
		private bool httpPost(byte[] body, int gen)
		{
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, m_url);
				req.Content = new ByteArrayContent(body);
				if (m_httpSession != null)
				{
					req.Headers.Add(SESSION_HEADER, m_httpSession);
				}
				// Set before sending, so the poll interval counts from the start of a slow
				// request.
				m_lastPoll = now();
				// Send runs synchronously, so polls from proceed and sends from writeEnd block the
				// calling thread until the response arrives or the client timeout passes.
				using (HttpResponseMessage res = m_http.Send(req))
				{
					res.EnsureSuccessStatusCode();
					IEnumerable<string> values;
					if (res.Headers.TryGetValues(SESSION_HEADER, out values))
					{
						m_httpSession = values.First();
					}
					byte[] data = res.Content.ReadAsByteArrayAsync().Result;
					// Splits the body into back-to-back frames and ignores a tail shorter than a
					// header; for example, 20 bytes holding a 4-byte-body frame (12 bytes) and an
					// empty frame (8 bytes) give two pushes and end at pos 20.
					for (int pos = 0; pos + 8 <= data.Length;)
					{
						int len = new BinaryAdapter(data, pos + 4, 4).readInt32();
						byte[] frame = new byte[8 + len];
						Array.Copy(data, pos, frame, 0, frame.Length);
						push(gen, frame);
						pos += frame.Length;
					}
					// Checked after queueing, so frames sent together with the close header can
					// still be read.
					if (res.Headers.Contains(CLOSE_HEADER))
					{
						fail(gen, ITJLState.ERROR_REASON.DISCONNECT, "closed by server");
						return false;
					}
				}
				return true;
			}
			catch (Exception e)
			{
				// A failure while CONNECTING counts as CONNECT, which isInterruptedIO excludes;
				// later failures count as SEND.
				fail(gen, m_state == ITJLState.CONNECTING ? ITJLState.ERROR_REASON.CONNECT : ITJLState.ERROR_REASON.SEND, e.GetBaseException().Message);
				return false;
			}
		}

		private void fail(int gen, ITJLState.ERROR_REASON reason, string msg)
		{
			lock (m_lock)
			{
				// Only the first failure of the current generation counts, so m_errCount, the
				// reason and the message describe one cause.
				if (gen != m_generation || m_state == ITJLState.ERROR)
				{
					return;
				}
				m_state = ITJLState.ERROR;
				m_errorReason = reason;
				m_errMsg = msg;
				m_errCount++;
				m_errorNotified = false;
				// The link is dropped but the queue is kept, so frames received before the error
				// stay readable.
				closeLink();
			}
			Utilwl3d.log(3, "TJL error " + reason + ": " + msg);
		}

		private void closeLink()
		{
			if (m_tcp != null)
			{
				m_tcp.Close();
			}
			m_tcp = null;
			m_stream = null;
			m_http = null;
			m_httpSession = null;
		}

		public bool close()
		{
			lock (m_lock)
			{
				m_generation++;
				closeLink();
				m_recvQueue.Clear();
				m_reader = null;
				m_state = ITJLState.CLOSED;
			}
			return true;
		}

		public int sendRecvCount()
		{
			return m_sendRecvCount;
		}

		// 送信は writeEnd の中で済むので, 送信待ちは残らない.
		public bool sendWaitTest()
		{
			return false;
		}

		public void sendWaitClear()
		{
			m_writer.reset();
		}

		public bool isWriteOk() { return m_writeOk; }
		public void setWriteOkMode(bool writeOk) { m_writeOk = writeOk; }
		public bool isErrorResumeMode() { return m_errorResume; }
		public void setErrorResumeMode(bool resume) { m_errorResume = resume; }
		public int getErrCount() { return m_errCount; }

		public int getStackSize()
		{
			lock (m_lock)
			{
				return m_recvQueue.Count;
			}
		}

		public int getTmpResponseSize() { return m_tmpResponseSize; }

		public bool suspendNetwork()
		{
			if (m_state != ITJLState.CONNECTED)
			{
				return false;
			}
			close();
			// Set after close has left the state CLOSED, so resumeNetwork knows it should
			// reconnect.
			m_suspended = true;
			return true;
		}

		public bool resumeNetwork()
		{
			if (!m_suspended)
			{
				return false;
			}
			m_suspended = false;
			return reconnect(m_netType, -1);
		}

		public void onApplicationPause(bool pause)
		{
			if (pause)
			{
				suspendNetwork();
			}
			else
			{
				resumeNetwork();
			}
		}

		public ITJLState.NET_TYPE getNetType() { return m_netType; }
		public int getState() { return m_state; }
		public ITJLState.ERROR_REASON getErrorReason() { return m_errorReason; }

		public String getLastSendRecvTime()
		{
			return new String(DateTimeOffset.FromUnixTimeMilliseconds(m_lastSendRecv).ToLocalTime().ToString("HH:mm:ss.fff"));
		}

		public bool isInterruptedIO()
		{
			// True only for failures after a connect succeeded, that is SEND, RECV or DISCONNECT.
			return m_state == ITJLState.ERROR && m_errorReason != ITJLState.ERROR_REASON.CONNECT;
		}

		public String getConnectUrl()
		{
			return new String(m_netType == ITJLState.NET_TYPE.HTTP ? m_url : m_host + ":" + m_port);
		}

		//***** read *****//
		public bool readBegin()
		{
			lock (m_lock)
			{
				if (m_recvQueue.Count == 0)
				{
					return false;
				}
				byte[] frame = m_recvQueue.Dequeue();
				// The reader spans the whole frame, so the first readInt32 returns the code and
				// the second returns the body length.
				m_reader = new BinaryAdapter(frame, 0, frame.Length);
				return true;
			}
		}

		public int readInt32()
		{
			return m_reader.readInt32();
		}

		public int readData(byte[] data, int size)
		{
			return m_reader.readData(data, size);
		}

		public bool readEnd()
		{
			// Every call is counted, even one with no open frame, which returns false.
			bool ok = m_reader != null;
			m_reader = null;
			m_sendRecvCount++;
			return ok;
		}

		// この通信路は WWW のリソース取得を運ばない.
		public DownloadResourceInfo ReadWWW()
		{
			return null;
		}

		//***** write *****//
		public bool writeBegin()
		{
			m_writer.reset();
			return m_state == ITJLState.CONNECTED;
		}

		public bool writeInt32(int writeData) { m_writer.writeInt32(writeData); return true; }
		public bool writeInt16(int writeData) { m_writer.writeInt16(writeData); return true; }
		public bool writeInt8(int writeData) { m_writer.writeInt8(writeData); return true; }
		public bool writeByte(byte writeData) { m_writer.writeInt8(writeData); return true; }
		public bool writeData(byte[] data, int size) { m_writer.writeData(data, 0, size); return true; }

		public bool writeString32(String writeString)
		{
			m_writer.writeString32(writeString == null ? "" : writeString.ToString());
			return true;
		}

		/// <summary>書いた最初の int32 をコードとし, その後ろに本体長を入れて送る. 未接続なら捨てて false.</summary>
		public bool writeEnd()
		{
			int size = m_writer.size();
			// At least the 4-byte code is needed; a shorter message, or one written while not
			// connected or with writes switched off, is dropped.
			if (size < 4 || m_state != ITJLState.CONNECTED || !m_writeOk)
			{
				m_writer.reset();
				return false;
			}
			byte[] body = m_writer.toByteArray();
			m_writer.reset();
			// Inserts the length after the code; for example, a code plus 6 bytes (size 10) goes
			// out as code, 6, then the 6 bytes, 14 bytes in all.
			BinaryAdapterWriter frame = new BinaryAdapterWriter(size + 4);
			frame.writeData(body, 0, 4);
			frame.writeInt32(size - 4);
			frame.writeData(body, 4, size - 4);
			return send(frame.toByteArray());
		}

		public bool writeResEnd()
		{
			return writeEnd();
		}

		private bool send(byte[] frame)
		{
			// Captured before sending, so a failure is charged to the link the frame went out on.
			int gen = m_generation;
			if (m_netType == ITJLState.NET_TYPE.HTTP)
			{
				return httpPost(frame, gen);
			}
			try
			{
				lock (m_lock)
				{
					m_stream.Write(frame, 0, frame.Length);
				}
				// Only TCP refreshes m_lastSendRecv here; for HTTP, push refreshes it when frames
				// come back.
				m_lastSendRecv = now();
				return true;
			}
			catch (Exception e)
			{
				fail(gen, ITJLState.ERROR_REASON.SEND, e.GetBaseException().Message);
				return false;
			}
		}

		public bool isNeedGC() { return m_needGC; }
		public void clearNeedGC() { m_needGC = false; }

		public int[] getInfo()
		{
			return new int[] { m_state, (int)m_netType, m_errCount, m_sendRecvCount, getStackSize() };
		}

		public int getType() { return (int)m_netType; }

		public void addObserver(ITJLObserver obs)
		{
			if (!m_observers.Contains(obs))
			{
				m_observers.Add(obs);
			}
		}

		public void removeObserver(ITJLObserver obs) { m_observers.Remove(obs); }
		public void removeAllObservers() { m_observers.Clear(); }

		/// <summary>観察者に状態を渡す. どれかが true (処理した) を返せば true.</summary>
		public bool execErrorObserver(int state)
		{
			bool handled = false;
			// Iterates over a copy so observers can change the list while being called, and it
			// calls every observer even after one returns true.
			foreach (ITJLObserver obs in m_observers.ToArray())
			{
				handled |= obs.TJLStateError(state);
			}
			return handled;
		}

		public void UnityLoadFlag(bool flag) { m_unityLoad = flag; }
		public void updateRecvHeartBeatResponseTime() { m_lastHeartBeat = now(); }

		public String getErrMsg()
		{
			return new String(m_errMsg);
		}

		public bool isForceHeartBeat() { return m_forceHeartBeat; }
		public void setForceHeartBeat(bool force) { m_forceHeartBeat = force; }
		public bool isNowResourceDownloading() { return m_resourceDownloading; }

		public void setNowResourceDownloading(bool downloading)
		{
			m_resourceDownloading = downloading;
			m_lastResourceRecv = now();
		}

		public void updateResourceRecvTime() { m_lastResourceRecv = now(); }
		public int getStopResourceDownloadTime() { return STOP_RESOURCE_DOWNLOAD_MS; }

		/// <summary>受信中のフレームの受け取り済みの割合 (受信中でなければ 1).</summary>
		public float getProgress()
		{
			int expected = m_recvExpected;
			// For example, 300 of 1200 body bytes read gives 0.25.
			return expected <= 0 || m_recvGot >= expected ? 1f : (float)m_recvGot / expected;
		}

		/// <summary>受信が最後に進んでからの時間 (ms).</summary>
		public int getStopProgressTime()
		{
			return m_lastProgress == 0 ? 0 : (int)(now() - m_lastProgress);
		}
	}
}

/*
 * FinderInfo holds one finder entry. CFinderWindow is an exclusive layer that shows one of three
 * prefabs, chosen by the openLayer parameter: a list window, a message box, or a result window
 * filled from the shared finder info. requestFinder sends the contents request and switches to
 * this layer. proceed then enforces a 30-second timeout while the reply is pending.
 * recvContentsFromByte parses the server reply into the list window. The two matching receivers
 * route the join and cancel replies to the list or result window, and the send methods fetch the
 * SendMessage instance on first use.
 */
using System;

namespace misaRex
{
	public class FinderInfo {
		public int id;
		public String name;
		public int level;
		public int mapid;
		public String message;
		public bool cleared;   // 解決済み
		public bool available; // 現状受付中チェック
		
		public FinderInfo() {
		}
		/// <summary>
		/// Note that _available comes before _cleared, which is the reverse of the field order.
		/// </summary>
		public void setInfo(int _id, String _name, int _level, int _mapid, String _message, bool _available, bool _cleared) {
			id = _id;
			name = _name;
			level = _level;
			mapid = _mapid;
			message = _message;
			cleared = _cleared;
			available = _available;
		}
		
		/// <summary>
		/// Copies every field from fi, so both objects then refer to the same name and message
		/// strings.
		/// </summary>
		public void setInfo(FinderInfo fi) {
			id = fi.id;
			name = fi.name;
			level = fi.level;
			mapid = fi.mapid;
			message = fi.message;
			cleared = fi.cleared;
			available = fi.available;
		}
	}

	public class CFinderWindow : IExclusiveLayer {
		/// <summary>
		/// Milliseconds, because it is compared against currentTimeMillisStatic.
		/// </summary>
		private const long TIMEOUT = 30000L; 

		private bool isOpen;
		private FinderController fcon;
		private FinderResultController fcon2;
		private FinderMessageBox fbox;
		private UnityEngine.GameObject fboxObj;
		private SendMessage m_sendMessage;
		private InstanceManager m_im;
		private GameDataSet m_iGDS;
		/// <summary>
		/// Set while a contents request is outstanding and cleared when it times out. Replies
		/// arriving after that are dropped.
		/// </summary>
		private bool m_requestFlag;
		/// <summary>
		/// Set once a reply is accepted, which stops the timeout check in proceed.
		/// </summary>
		private bool m_recieveFlag;
		private long m_waitTime;
		
		public CFinderWindow() {
			// Fills m_im and m_iGDS, which requestFinder and openLayer use.
			cleanup();
		}
		
		public void cleanup() {
			m_im = InstanceManager.getInstance();
			m_iGDS = (GameDataSet)m_im.getInstance(INSTANCEID.GAMEDATASET);
			// Destroys any window left over from an earlier use so that only freshly opened ones
			// remain.
			if (fcon != null) {
				if (fcon.gameObject != null) {
					UnityEngine.Object.Destroy(fcon.gameObject);
				}
				fcon = null;
			}
			if (fcon2 != null) {
				if (fcon2.gameObject != null) {
					UnityEngine.Object.Destroy(fcon2.gameObject);
				}
				fcon2 = null;
			}
			if (fbox != null) {
				if (fboxObj != null) {
					UnityEngine.Object.Destroy(fboxObj);
				}
				fbox = null;
			}
			m_requestFlag = false;
			m_recieveFlag = false;
		}
		public void requestFinder(int mode) {
			if (mode == 0) {
				if (m_sendMessage == null) {
					m_sendMessage = (SendMessage)m_im.getInstance(INSTANCEID.SENDMESSAGE);
				}
				m_sendMessage.clientFinderContentsRequest(0);
				m_waitTime = wrap.JavaSystem.currentTimeMillisStatic();
				m_requestFlag = true;
				m_recieveFlag = false;
			}
			// Mode 0 sends a fresh contents request and starts the timeout clock; the layer switch
			// always happens and passes mode on to openLayer. Only the other modes clean up first,
			// so the pending request survives the switch.
			this.m_iGDS.changeExclusiveLayer(this, GameDataSet.CTRLMODE_FINDER_WINDOW, mode != 0, mode);	// 拡張レイヤー切り替え
		}
		public int getType() {
			return GameDataSet.CTRLMODE_FINDER_WINDOW;
		}
		
		public wrap.String getTypeName() {
			return new wrap.String("CTRLMODE_FINDER_WINDOW");
		}
		
		public bool isOpenLayer() {
			return this.isOpen;
		}
		
		/// <summary>
		/// A param of 0 opens the list window, -2 opens the message box, and any other value opens
		/// the result window. isOpen becomes true whenever the resource loads, even if the expected
		/// component is missing. If the load fails, the previous isOpen value is returned.
		/// </summary>
		public bool openLayer(int param) {
			if (param == 0) {
				UnityEngine.Object obj = UnityEngine.Resources.Load("prefabs/ixsavioNGUI/FinderWindow");
				if (obj != null) {
					UnityEngine.GameObject target = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(obj);
					if (target != null) {
						fcon = target.GetComponent<FinderController>();
						if (fcon != null) {
							// Parents the window under the object named "UI Root", then resets its
							// local position and scale so it sits at the root origin at unit
							// scale.
							target.transform.parent = UnityEngine.GameObject.Find("UI Root").transform;
							target.transform.localPosition = UnityEngine.Vector3.zero;
							target.transform.localScale = UnityEngine.Vector3.one;
						}
					}
					isOpen = true;
				}
				return this.isOpen;
			} else if (param == -2) {
				UnityEngine.Object obj = UnityEngine.Resources.Load("prefabs/ixsavioNGUI/MessageBox3");
				if (obj != null) {
					fboxObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(obj);
					if (fboxObj != null) {
						fbox = fboxObj.GetComponent<FinderMessageBox>();
						if (fbox != null) {
							fboxObj.transform.parent = UnityEngine.GameObject.Find("UI Root").transform;
							fboxObj.transform.localPosition = UnityEngine.Vector3.zero;
							fboxObj.transform.localScale = UnityEngine.Vector3.one;
						}
					}
					isOpen = true;
				}
				return this.isOpen;
			} else {
				UnityEngine.Object obj = UnityEngine.Resources.Load("prefabs/ixsavioNGUI/FinderResultWindow");
				if (obj != null) {
					UnityEngine.GameObject target = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(obj);
					if (target != null) {
						fcon2 = target.GetComponent<FinderResultController>();
						if (fcon2 != null) {
							target.transform.parent = UnityEngine.GameObject.Find("UI Root").transform;
							target.transform.localPosition = UnityEngine.Vector3.zero;
							target.transform.localScale = UnityEngine.Vector3.one;
							// The result window is filled from the finder info held in the game
							// data set.
							fcon2.setFinderInfo(m_iGDS.m_finderInfo);
						}
					}
					isOpen = true;
				}
				return this.isOpen;
			}
		}
		/// <summary>
		/// Same teardown as exitLayer. Each reference is cleared so that keyEventProceed and
		/// proceed stop seeing the window.
		/// </summary>
		public void closeLayer() {
			if (fcon != null && fcon.gameObject != null) {
				UnityEngine.Object.Destroy(fcon.gameObject);
				fcon = null;
			}
			if (fcon2 != null && fcon2.gameObject != null) {
				UnityEngine.Object.Destroy(fcon2.gameObject);
				fcon2 = null;
			}
			if (fbox != null && fboxObj != null) {
				UnityEngine.Object.Destroy(fboxObj);
				fbox = null;
			}
			isOpen = false;
		}
		public void exitLayer() {
			if (fcon != null && fcon.gameObject != null) {
				UnityEngine.Object.Destroy(fcon.gameObject);
				fcon = null;
			}
			if (fcon2 != null && fcon2.gameObject != null) {
				UnityEngine.Object.Destroy(fcon2.gameObject);
				fcon2 = null;
			}
			if (fbox != null && fboxObj != null) {
				UnityEngine.Object.Destroy(fboxObj);
				fbox = null;
			}
			isOpen = false;
		}
		/// <summary>
		/// The checks run in the order list, result, message box, so only the first non-null window
		/// decides. Input is captured until that window reports it is closed.
		/// </summary>
		public bool keyEventProceed(util.MultiKeyInput mkeyInput) {
			if (fcon != null) {
				return (!fcon.isClose());
			} else if (fcon2 != null) {
				return (!fcon2.isClose());
			} else if (fbox != null) {
				return (!fbox.isClose());
			}
			return false;
		}
		public bool proceed(float oneFrameSpeed) {
			if ((m_requestFlag == true) && (m_recieveFlag == false)) {
				// Example: a request sent at 1,000,000 ms times out on the first frame after
				// 1,030,000 ms. Clearing the request flag shows message 1936 once and makes
				// recvContentsFromByte drop a late reply.
				if ((m_waitTime + TIMEOUT) < wrap.JavaSystem.currentTimeMillisStatic()) {	// タイムアウト判定
					m_requestFlag = false;
					if (fcon != null) {
						fcon.setListMessage(util.Util.getGameMessage(1936).ToString(), false);
					}
				}
			}
				
			// Returns true while the first existing window is not closed, and false when there is
			// no window.
			if (fcon != null) {
				return !fcon.isClose();
			} else if (fcon2 != null) {
				return !fcon2.isClose();
			} else if (fbox != null) {
				return !fbox.isClose();
			}

			return false;
		}

		public bool isReturnMenu() {
			return false;
		}

		public void draw(drawLib.Graphics g) {
		}
		
		public void rotateSetting() {
		}

		
		public void recvContentsFromByte(byte[] bytes, int bytesLength) {
			// Accepts a reply only while the list window exists and a request is pending.
			if (bytes == null || bytesLength <= 0 || fcon == null || m_requestFlag == false) {
				return;
			}
			// Marked before parsing, so the timeout no longer fires even if the reply carries an
			// error.
			m_recieveFlag = true;
			
			util.BinaryAdapter ba = new util.BinaryAdapter(bytes, 0, bytesLength);
			// Layout: an int32, an int16 count, then per entry an int32 id, a string16, an int16
			// level, an int32 map id, a string16 message and two int8 flags. A negative leading
			// value shows message 1936, but parsing continues.
			int lastDate = ba.readInt32();
			if(lastDate < 0){
				fcon.setListMessage(util.Util.getGameMessage(1936).ToString(), false);
			}
			
			int availableCount = ba.readInt16();
			// A count of 0 shows message 1926 and returns. A negative count returns silently.
			if(availableCount == 0){
				fcon.setListMessage(util.Util.getGameMessage(1926).ToString(), false);
			}
			if (availableCount <= 0) {
				return;
			}
			for (int i = 0; i < availableCount; i++) {
				int id = ba.readInt32();
				String fid = ba.readString16().ToString();
				int level = ba.readInt16();
				int mapId = ba.readInt32();
				
				String message = ba.readString16().ToString();	//サーバSQL文 text
				// Turns each "@n" marker in the server text into a line break.
				message = message.Replace("@n", "\n");
				// Entries that are not available are still read so the reader stays aligned with
				// the next entry, but they are not added to the list.
				bool availableFlg = (ba.readInt8() == 1);	//サーバSQL文 int default 空き状態 1:空き 0、2：満室
				bool clearFlg = (ba.readInt8() != 0); 	//サーバSQL文 int clear default済状態 1:済 0:未
				if (availableFlg) {
					fcon.addList(id, fid, level, mapId, availableFlg, clearFlg, message);
				}
			}
			// If every entry was filtered out, shows the same message as an empty count.
			if(fcon.GetContentsCount() <= 0){
				fcon.setListMessage(util.Util.getGameMessage(1926).ToString(), false);
			}
		}
		
		public void recvMatchingResultfromByte(byte[] bytes, int bytesLength)
		{
			if (bytes == null || bytesLength <= 0) {
				return;
			}

			util.BinaryAdapter ba = new util.BinaryAdapter(bytes, 0, bytesLength);
			int res = ba.readInt32();
			wl3d.Utilwl3d.log(2, "SV_PARTY_MATCHING_JOIN_RESULT:" + res);

			if (fcon != null) {
				// Negative results show the join error. Any other value ends registering. The
				// reply is ignored if the list window is gone.
				if(res < 0){
					//参加エラー表示
					fcon.ShowRegistError();
				}
				else{
					//参加完了
					fcon.CloseRegistering(true);
				}
			}
		}

		public void recvMatchingCancelFromByte(byte[] bytes, int bytesLength)
		{
			if (bytes == null || bytesLength <= 0) {
				return;
			}
			
			util.BinaryAdapter ba = new util.BinaryAdapter(bytes, 0, bytesLength);
			int status = ba.readInt32();
			wl3d.Utilwl3d.log(2, "SV_PARTY_MATCHING_STATUS_NOTIFY:" + status);
			
			if (fcon2 != null) {
				// Negative shows the cancel error, zero closes the cancel state, and positive
				// values are ignored.
				if(status < 0){
					//取り消しエラー表示
					fcon2.ShowCancelError();
				}
				else if(status == 0){
					//取り消し完了
					fcon2.CloseCancel(true);
				}
			}else{
				// With no result window open, a successful cancel resets the shared finder info id
				// to -1.
				if(status == 0){
					m_iGDS.m_finderInfo.id = -1;
				}
			}
		}
		
		public void sendMatchingRequest(int mode, int id)
		{
			if (m_sendMessage == null) {
				m_sendMessage = (SendMessage)m_im.getInstance(INSTANCEID.SENDMESSAGE);
			}
			m_sendMessage.clientFinderMatchingRequest(mode, id);
			
			// Records the send time in the shared data set for later elapsed-time checks.
			m_iGDS.m_finderMatchingElapsedTime = wrap.JavaSystem.currentTimeMillisStatic();
		}

		public void sendMatchingCancelRequest()
		{
			// Fetched on first use, because cleanup does not set it.
			if (m_sendMessage == null) {
				m_sendMessage = (SendMessage)m_im.getInstance(INSTANCEID.SENDMESSAGE);
			}
			m_sendMessage.clientFinderMatchingCancelRequest();
		}
	}
}

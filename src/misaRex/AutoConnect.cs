/*
 * Keeps the game-server connection going as a state machine driven once per frame by proceed,
 * which first runs the ITJL transport and RecvMessage and then acts on UseConnect. OFF closes the
 * transport, DETACH watches a live link without reconnecting, and USE walks m_state through NONE,
 * CONNECT_WAIT, LOGIN_WAIT and CONNECTED. startConnect opens the link with the session fields held
 * in GameDataSet. recvLoginResult reads the server's login reply into GameDataSet and moves to
 * CONNECTED or an error. setError records the current and the last error, and callers poll
 * isConnected, isConnecting and isError.
 */
namespace misaRex
{
	using System;
	using TJL;
	using util;
	using wl3d;
	using String = wrap.String;

	/// <summary>
	/// ゲームサーバーへの自動接続. UseConnect が USE の間は接続してログインし, 切れたら繋ぎ直す
	/// (切断トラップ中なら切断をエラーにする). DETACH は今の接続を次の処理へ渡す: 繋ぎ直さず,
	/// 切れたら OFF に戻る (ログアウトの後ならここで次のゲームモードへ移す). OFF は接続を閉じる.
	/// proceed は毎フレーム受信の振り分け (RecvMessage) も回す.
	/// </summary>
	public class AutoConnect
	{
		public enum USE_CONNECT
		{
			OFF,
			USE,
			DETACH,
		}

		/// <summary>
		/// Order matters: isError treats CONNECT_ERROR and every value after it as an error, so any
		/// new non-error state must be placed before CONNECT_ERROR.
		/// </summary>
		public enum CONNECT_STATE
		{
			NONE,
			CONNECT_WAIT,
			LOGIN_WAIT,
			CONNECTED,
			CONNECT_ERROR,
			LOGIN_ERROR,
			LOGIN_INVALID_ACCOUNT,
			LOGIN_AGAIN,
			VC_CONNECT_INVALID_ACCOUNT,
			LOGIN_TIMEOUT,
			DISCONNECTED,
		}

		/// <summary>
		/// The limit is measured from m_connectStartTime, which startConnect sets, and is checked
		/// only in LOGIN_WAIT.
		/// </summary>
		private const long LOGIN_TIMEOUT_MS = 30000;
		private CONNECT_STATE m_state = CONNECT_STATE.NONE;
		/// <summary>
		/// Unlike m_state, this survives cleanup and the OFF and DETACH resets, so callers can
		/// still read why the last attempt failed; only startConnect clears it.
		/// </summary>
		private CONNECT_STATE m_lastErrorState = CONNECT_STATE.NONE;
		private bool m_connectedConnectFailTrapMode;
		/// <summary>
		/// Set by a successful login and never cleared in this class.
		/// </summary>
		private bool m_courseReported;
		private long m_connectStartTime;

		public USE_CONNECT UseConnect { get; set; }

		private static InstanceManager im()
		{
			return InstanceManager.getInstance();
		}

		private static ITJL tjl()
		{
			return (ITJL)im().getInstance(INSTANCEID.TJL);
		}

		public void proceed()
		{
			ITJL tjl = AutoConnect.tjl();
			tjl.proceed();
			((RecvMessage)im().getInstance(INSTANCEID.RECV_MESSAGE)).proceed();
			int tjlState = tjl.getState();
			// OFF closes the transport if needed; an error state is left as it is, so isError
			// stays true until cleanup.
			if (UseConnect == USE_CONNECT.OFF)
			{
				if (tjlState != ITJLState.CLOSED)
				{
					tjl.close();
				}
				if (!isError())
				{
					m_state = CONNECT_STATE.NONE;
				}
				return;
			}
			// DETACH never reconnects: once the link is down and no error is set, it drops to NONE
			// and OFF, and a logout request taken from SendMessage then moves to the next game
			// mode.
			if (UseConnect == USE_CONNECT.DETACH)
			{
				if (tjlState != ITJLState.CONNECTED && !isError())
				{
					m_state = CONNECT_STATE.NONE;
					UseConnect = USE_CONNECT.OFF;
					if (((SendMessage)im().getInstance(INSTANCEID.SENDMESSAGE)).takeLogoutRequest())
					{
						changeModeAfterLogout();
					}
				}
				return;
			}
			// USE. The switch has no case for the error states, so after setError nothing further
			// happens until cleanup puts m_state back to NONE.
			switch (m_state)
			{
			case CONNECT_STATE.NONE:
				startConnect(tjl);
				break;
			case CONNECT_STATE.CONNECT_WAIT:
				// Only the transport is up at this point; the login itself is awaited in
				// LOGIN_WAIT, although recvLoginResult also accepts a reply that arrives while
				// still in CONNECT_WAIT.
				if (tjlState == ITJLState.CONNECTED)
				{
					m_state = CONNECT_STATE.LOGIN_WAIT;
				}
				else if (tjlState != ITJLState.CONNECTING)
				{
					setError(CONNECT_STATE.CONNECT_ERROR, tjl.getErrMsg());
				}
				break;
			case CONNECT_STATE.LOGIN_WAIT:
				if (tjlState != ITJLState.CONNECTED)
				{
					setError(CONNECT_STATE.CONNECT_ERROR, tjl.getErrMsg());
				}
				else if (wrap.JavaSystem.currentTimeMillisStatic() - m_connectStartTime > LOGIN_TIMEOUT_MS)
				{
					setError(CONNECT_STATE.LOGIN_TIMEOUT, "no login result");
				}
				break;
			case CONNECT_STATE.CONNECTED:
				if (tjlState != ITJLState.CONNECTED)
				{
					// With the trap on, a dropped link becomes the DISCONNECTED error; otherwise
					// going back to NONE makes the next proceed start a new connection.
					if (m_connectedConnectFailTrapMode)
					{
						setError(CONNECT_STATE.DISCONNECTED, tjl.getErrMsg());
					}
					else
					{
						m_state = CONNECT_STATE.NONE;
					}
				}
				break;
			}
		}

		/// <summary>選んだサーバー (GameDataSet.m_GameServerURI, 無ければ設定のホスト) へ接続を始める. m_conChangeFlg 1 は HTTP.</summary>
		private void startConnect(ITJL tjl)
		{
			GameDataSet gds = (GameDataSet)im().getInstance(INSTANCEID.GAMEDATASET);
			string host = BootOption.getServerHost();
			// A port of 0 or less in GameDataSet falls back to BootOption's default port.
			int port = gds.m_connectionTCPPort > 0 ? gds.m_connectionTCPPort : BootOption.getDefaultStartTCPPort();
			string url = GameDataSet.m_GameServerURI;
			Uri uri;
			if (url != null && Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				host = uri.Host;
			}
			else
			{
				url = "http://" + host + ":" + port + "/";
			}
			// The state, the cleared last error and the timestamp are set before the request, so
			// the next proceed judges the transport against CONNECT_WAIT.
			m_state = CONNECT_STATE.CONNECT_WAIT;
			m_lastErrorState = CONNECT_STATE.NONE;
			m_connectStartTime = wrap.JavaSystem.currentTimeMillisStatic();
			String os = new String(Environment.OSVersion.Platform.ToString());
			String osVer = new String(Environment.OSVersion.VersionString);
			Utilwl3d.log(2, "AutoConnect: connect " + (gds.m_conChangeFlg == 1 ? url : host + ":" + port) + " gs=" + gds.m_gsId);
			// A flag of 1 connects over HTTP to the URL; any other value uses TCP to host and
			// port. Both calls pass the same session and device fields.
			if (gds.m_conChangeFlg == 1)
			{
				tjl.connectReqHttp(url, GameDataSet.m_nullGWDocomoId, gds.getRpgKingdomSessionId(),
					gds.getGameUid(), gds.m_siteUid, gds.m_baseUid, 0, os, gds.m_platformUid,
					gds.m_userAgent, gds.m_tty, BootOption.getLocale(), AppInfo.appId, AppInfo.appVersion, osVer, gds.getUuid(),
					gds.m_worldId, gds.m_channelId, gds.m_gsId);
			}
			else
			{
				tjl.connectReqTcp(host, url, GameDataSet.m_nullGWDocomoId, port, gds.getRpgKingdomSessionId(),
					gds.getGameUid(), gds.m_siteUid, gds.m_baseUid, 0, os, gds.m_platformUid,
					gds.m_userAgent, gds.m_tty, BootOption.getLocale(), AppInfo.appId, AppInfo.appVersion, osVer, gds.getUuid(),
					gds.m_worldId, gds.m_channelId, gds.m_gsId);
			}
		}

		/// <summary>SV_LOGIN_REQUEST_RESULT_OK: int32 結果, 文字列 メッセージ, 文字列 セッション ID, int32 コース, int32 体験種別;
		/// 成功時はリソース一覧 (int32 件数, 件数分の string8 ID, int8 ハッシュ長, ハッシュ, int32 サイズ) と
		/// お知らせ (文字列 URL, 文字列 版, int32 再表示までの時間) が続く.</summary>
		public void recvLoginResult(byte[] bytes, int bytesLength)
		{
			// A reply that arrives outside a connect or login wait, for example after a timeout
			// error, is ignored.
			if (m_state != CONNECT_STATE.CONNECT_WAIT && m_state != CONNECT_STATE.LOGIN_WAIT)
			{
				return;
			}
			BinaryAdapter ba = new BinaryAdapter(bytes, 0, bytesLength);
			int result = ba.readInt32();
			String message = ba.readString();
			String sessionId = ba.readString();
			int courseFlags = ba.readInt32();
			int trialMemberType = ba.readInt32();
			GameDataSet gds = (GameDataSet)im().getInstance(INSTANCEID.GAMEDATASET);
			// A non-negative result means success. The resource list and the notice fields follow
			// only in that case, and they must be read in exactly this order.
			if (result >= 0)
			{
				gds.setRpgKingdomSessionId(sessionId, wrap.JavaSystem.currentTimeMillisStatic());
				gds.setCourse(courseFlags, trialMemberType);
				m_courseReported = true;
				ResourceIdDataSet[] ids = new ResourceIdDataSet[ba.readInt32()];
				for (int i = 0; i < ids.Length; i++)
				{
					String id = ba.readString8();
					byte[] hash = new byte[ba.readInt8()];
					ba.readData(hash, hash.Length);
					ids[i] = new ResourceIdDataSet(id, hash, ba.readInt32());
				}
				gds.m_loginResourceIdDataSet = ids;
				gds.strPopupURL = ba.readString();
				gds.m_strPopupVersion = ba.readString();
				gds.m_iPopupInterval = ba.readInt32();
				m_state = CONNECT_STATE.CONNECTED;
				Utilwl3d.log(2, "AutoConnect: login ok course=" + courseFlags);
				return;
			}
			// A result of -2 also drops the stored session id. The codes map as follows: -1 is an
			// invalid account, -2 is LOGIN_AGAIN, -3 is the VC invalid account, and any other
			// negative value is LOGIN_ERROR. The transport is then closed.
			if (result == -2)
			{
				gds.setRpgKingdomSessionId(null, 0);
			}
			setError(result == -1 ? CONNECT_STATE.LOGIN_INVALID_ACCOUNT : result == -2 ? CONNECT_STATE.LOGIN_AGAIN
				: result == -3 ? CONNECT_STATE.VC_CONNECT_INVALID_ACCOUNT : CONNECT_STATE.LOGIN_ERROR, message);
			tjl().close();
		}

		/// <summary>
		/// Both the current and the last error are set; the current one halts the USE state machine
		/// until cleanup.
		/// </summary>
		private void setError(CONNECT_STATE state, string message)
		{
			m_state = state;
			m_lastErrorState = state;
			Utilwl3d.log(3, "AutoConnect: " + state + " " + message);
		}

		/// <summary>ログアウトの後に接続が閉じた: 予約されたモード (無ければタイトル) へ移る.</summary>
		private void changeModeAfterLogout()
		{
			GameDataSet gds = (GameDataSet)im().getInstance(INSTANCEID.GAMEDATASET);
			// The reserved mode is cleared before the switch, so it is used only once; with none
			// reserved, the graphic title is used.
			GameDataSet.GAMEMODE next = gds.getGameModeNext();
			gds.setGameModeNext(GameDataSet.GAMEMODE.NONE, "AutoConnect: logout done");
			gds.setGameMode(next != GameDataSet.GAMEMODE.NONE ? next : GameDataSet.GAMEMODE.GRAPHICTITLE, "AutoConnect: logout done");
		}

		/// <summary>状態を初めに戻す (エラーも消す). 最後のエラーは getLastErrorState に残る.</summary>
		public void cleanup()
		{
			// Only m_state is reset, so under USE the next proceed starts a fresh connection.
			m_state = CONNECT_STATE.NONE;
		}

		/// <summary>この起動でログインが通り, 会員コースがサーバーから知らされたか.</summary>
		public bool isCourseReported()
		{
			return m_courseReported;
		}

		public bool isConnected()
		{
			// This needs both a finished login and a live transport, so a dropped link reads as
			// not connected even before proceed notices the drop.
			return m_state == CONNECT_STATE.CONNECTED && tjl().getState() == ITJLState.CONNECTED;
		}

		public bool isConnecting()
		{
			return m_state == CONNECT_STATE.CONNECT_WAIT || m_state == CONNECT_STATE.LOGIN_WAIT;
		}

		public bool isError()
		{
			// This depends on the enum order; see CONNECT_STATE.
			return m_state >= CONNECT_STATE.CONNECT_ERROR;
		}

		public CONNECT_STATE getLastErrorState()
		{
			return m_lastErrorState;
		}

		/// <summary>true の間, 接続後の切断を繋ぎ直さずにエラーにする.</summary>
		public void setConnectedConnectFailTrapMode(bool trap)
		{
			m_connectedConnectFailTrapMode = trap;
		}
	}
}

/*
 * Keeps one TypeState slot per gacha type, holding the loaded data set and the progress of that
 * type's load, play and bonus requests, and moves each slot forward from client calls and server
 * answers. A load sends an info request and, if asked, a list request; recvInfo and recvList fill
 * a staging set, and finishLoad swaps it in once both have arrived. Play and bonus each go from
 * REQUESTING to RESULT_WAITING on the acceptance answer, then to RESULT on the response, which is
 * acknowledged back to the server. proceed must run every frame to time out stalled requests and,
 * in dummy mode, to answer them locally. Banner images go through a GachaImageCache, and preview
 * models are built from the set of the type last passed to loadStart.
 */
using System;
using misaRex;
using util;
using wl3d;
using elriRix;

namespace ixsavioGacha {

	// -----------------------------------------------------
	// アイテムガチャ管理
	// 種類ごとにデータセットと要求の状態を持つ. 情報/一覧/プレイ/ボーナス受取を CL_ITEM_GACHA_* で要求し,
	// SV_ITEM_GACHA_* の応答でデータセットを埋める. バナー画像とプレビューモデルも持つ.
	//
	public class ItemGachaManager {

		/// <summary>
		/// The values are also indexes into m_states and the type number sent in each request and
		/// read back at the head of each answer, so they must stay 1 to 3, with NONE at 0.
		/// </summary>
		public enum GachaType {
			NONE		= 0,
			DRESSUP		= 1,		// おしゃれガチャ
			SPECIAL		= 2,		// 便利ガチャ
			LOTTERY		= 3,		// 宝具召喚
		}

		/// <summary>
		/// Sent as its int in the play request; playStart accepts ONE, BULK, FREE, FIRST_FREE and
		/// LOTTERY and refuses every other mode.
		/// </summary>
		public enum PlayMode {
			NONE		= 0,		// メンテナンス中
			ONE			= 1,
			BULK		= 2,
			FREE		= 3,		// 無料券
			FIRST_FREE	= 4,		// 最初の無料プレイ
			SECOND_HALF	= 5,
			LOTTERY		= 6,		// 召喚石
			POINT_ONE	= 7,		// ポイント不足 (表示のみ)
			POINT_BULK	= 8,
		}

		public enum LoadState { NONE, LOAD_WAITING, LOADED, ERROR, MAINTENANCE }

		/// <summary>
		/// Play and bonus share this progression: REQUESTING until the acceptance answer,
		/// RESULT_WAITING until the response, then RESULT; ERROR and MAINTENANCE stay until
		/// clearErrorStatus.
		/// </summary>
		public enum PlayState { NONE, REQUESTING, RESULT_WAITING, RESULT, ERROR, MAINTENANCE }

		public enum BonusState { NONE, REQUESTING, RESULT_WAITING, RESULT, ERROR, MAINTENANCE }

		// サーバーの結果コード
		public enum GachaPlayResult {
			/// <summary>
			/// Only 0 counts as success in the handlers. In the info and acceptance answers,
			/// ERROR_MAINTENANCE leads to the MAINTENANCE states and other nonzero codes to ERROR;
			/// the play and bonus responses turn any nonzero code into ERROR. The raw code is kept
			/// for getLastResultCode.
			/// </summary>
			SUCCESS				= 0,
			ERROR				= 1,
			ERROR_MAINTENANCE	= 2,
			ERROR_BOSS			= 3,
			ERROR_AREAWARP		= 4,
			ERROR_DEAD			= 5,
			ERROR_POINT			= 6,
			ERROR_TICKET		= 7,
			ERROR_PLAYED		= 8,
			ERROR_PROCESSING	= 9,
			ERROR_ENDED			= 10,
			ERROR_STAR			= 11,
		}

		// 応答待ちの打ち切り (ms)
		private const long TIMEOUT = 30 * 1000;

		// 種類ごとの状態
		private class TypeState {
			/// <summary>
			/// Callers read m_dataSet, while m_loading is the staging set filled by the info and
			/// list answers. Only finishLoad moves m_loading into m_dataSet, so during a reload the
			/// previous data stays readable.
			/// </summary>
			public ItemGachaDataSet	m_dataSet		= null;
			public LoadState		m_loadState		= LoadState.NONE;
			public PlayState		m_playState		= PlayState.NONE;
			public BonusState		m_bonusState	= BonusState.NONE;
			public string			m_gachaId		= null;		// 読み込み中/済みのガチャID
			/// <summary>
			/// These flags mark which answers are still expected; a handler ignores any answer
			/// whose flag is clear, which drops duplicates and answers that were never requested.
			/// </summary>
			public bool				m_waitInfo		= false;
			public bool				m_waitList		= false;
			public ItemGachaDataSet	m_loading		= null;
			public int				m_lastResultCode = 0;
			/// <summary>
			/// Set whenever a load, play or bonus request goes out; checkTimeout measures all three
			/// kinds against this one time.
			/// </summary>
			public long				m_requestTime	= 0;
			/// <summary>
			/// playStart stores the count for every request, but only proceedDummy reads it, to
			/// size its result list.
			/// </summary>
			public int				m_pendingCount	= 0;		// ダミーのプレイ回数
			public string			m_pendingItemId	= null;		// ダミーのボーナス
		}

		/// <summary>
		/// Four slots indexed by GachaType; slot 0 (NONE) is created but skipped by proceed,
		/// readHead and makeDummyData.
		/// </summary>
		private TypeState[]			m_states;
		private GachaImageCache		m_imageCache	= new GachaImageCache();
		/// <summary>
		/// Set only by makeDummyData. After that nothing is sent, timeouts are off and proceedDummy
		/// answers requests.
		/// </summary>
		private bool				m_dummy			= false;
		private Random				m_random		= new Random();

		/// <summary>
		/// The type passed to the last loadStart; createViewModel and changeViewModelMineEquip use
		/// that type's data set.
		/// </summary>
		private GachaType			m_viewType		= GachaType.DRESSUP;
		private IXSAVIOPlayerCharacter[] m_viewModels = null;
		private IXSAVIOPlayerCharacter m_viewModelMine = null;
		private int					m_currentViewModel = 0;
		/// <summary>
		/// payItemIds currently tried on the player's own model, kept in the order they were put
		/// on.
		/// </summary>
		private System.Collections.Generic.List<int> m_mineEquip = new System.Collections.Generic.List<int>();

		public ItemGachaManager() {
			// Runs before handler registration so that m_states exists before any answer can
			// arrive.
			cleanup();
			// Handlers are registered only if the receiver instance exists. Without it no answers
			// arrive, and pending loads, plays and bonuses end in ERROR through checkTimeout.
			RecvMessage recv = (RecvMessage)InstanceManager.getInstance().getInstance(INSTANCEID.RECV_MESSAGE);
			if(recv != null) {
				recv.setHandler(PROTOCOL_ID.SV_ITEM_GACHA_INFO_REQUEST_ANSWER, recvInfo);
				recv.setHandler(PROTOCOL_ID.SV_ITEM_GACHA_LIST_REQUEST_ANSWER, recvList);
				recv.setHandler(PROTOCOL_ID.SV_ITEM_GACHA_PLAY_REQUEST_ANSWER, recvPlayAnswer);
				recv.setHandler(PROTOCOL_ID.SV_ITEM_GACHA_PLAY_RESPONSE, recvPlayResponse);
				recv.setHandler(PROTOCOL_ID.SV_ITEM_GACHA_BONUS_GET_ITEM_REQUEST_ANSWER, recvBonusAnswer);
				recv.setHandler(PROTOCOL_ID.SV_ITEM_GACHA_BONUS_GET_ITEM_RESPONSE, recvBonusResponse);
			}
		}

		/// <summary>
		/// Replaces every slot, which drops all loaded sets and request states, then destroys the
		/// preview models and forgets tried-on items; m_dummy and the image cache are left as they
		/// are.
		/// </summary>
		public void cleanup() {
			m_states = new TypeState[4];
			for(int i = 0; i < m_states.Length; i++) {
				m_states[i] = new TypeState();
			}
			destroyViewModel();
			m_mineEquip.Clear();
		}

		/// <summary>
		/// There is no range check: NONE maps to the unused slot 0, and a cast outside 0-3 throws
		/// IndexOutOfRangeException.
		/// </summary>
		private TypeState st(GachaType type) {
			return m_states[(int)type];
		}

		private static SendMessage sender() {
			return (SendMessage)InstanceManager.getInstance().getInstance(INSTANCEID.SENDMESSAGE);
		}

		private static GameDataSet gds() {
			return (GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET);
		}

		// 1フレーム分進める. 応答の打ち切りとダミーの応答.
		public void proceed(float oneFrameSpeed) {
			// Starts at 1 to skip the NONE slot; each type is timed out and, in dummy mode,
			// answered on its own.
			for(int i = 1; i < m_states.Length; i++) {
				checkTimeout(m_states[i]);
				if(m_dummy) {
					proceedDummy((GachaType)i, m_states[i]);
				}
			}
			m_imageCache.proceed();
		}

		private void checkTimeout(TypeState s) {
			// Nothing expires in dummy mode. Otherwise a slot is left alone until 30 000 ms have
			// passed since its last request. Example: a request at 1 000 000 is still waiting at 1
			// 029 999 and times out at 1 030 000.
			if(m_dummy || wrap.JavaSystem.currentTimeMillisStatic() - s.m_requestTime < TIMEOUT) {
				return;
			}
			// Only in-flight states change here, so a finished LOADED or RESULT state survives any
			// amount of elapsed time.
			if(s.m_loadState == LoadState.LOAD_WAITING) {
				Utilwl3d.log(3, "ItemGachaManager: load timeout " + s.m_gachaId);
				s.m_loadState = LoadState.ERROR;
			}
			// A timed-out play or bonus records the generic ERROR code, so getLastResultCode has
			// something to report.
			if(s.m_playState == PlayState.REQUESTING || s.m_playState == PlayState.RESULT_WAITING) {
				s.m_playState = PlayState.ERROR;
				s.m_lastResultCode = (int)GachaPlayResult.ERROR;
			}
			if(s.m_bonusState == BonusState.REQUESTING || s.m_bonusState == BonusState.RESULT_WAITING) {
				s.m_bonusState = BonusState.ERROR;
				s.m_lastResultCode = (int)GachaPlayResult.ERROR;
			}
		}

		// --------------------------------------------------------------------
		// 読み込み
		// --------------------------------------------------------------------

		// ガチャ情報の読み込み開始. gachaId "" は既定のガチャ. withList なら他のガチャの一覧も取る.
		// 同じガチャを読み込み済みなら reload か期限切れの時だけ取り直す.
		public bool loadStart(GachaType type, string gachaId, bool withList, bool reload) {
			TypeState s = st(type);
			// Recorded before the dummy return, so preview models follow the last requested type
			// in both modes.
			m_viewType = type;
			if(m_dummy) {
				return true;
			}
			// An empty gachaId matches whatever gacha this slot last requested or loaded. Example:
			// with "g1" loaded, both "" and "g1" count as same and "g2" does not. A slot that was
			// never requested (m_gachaId null) is never same.
			bool same = s.m_gachaId != null && (gachaId.Length == 0 || gachaId.Equals(s.m_gachaId));
			// The same gacha is already in flight; sending again would only produce duplicate
			// answers.
			if(same && s.m_loadState == LoadState.LOAD_WAITING) {
				return true;
			}
			// Cached data is reused while it is under 10 minutes old (the expiry comes from
			// recvInfo). When a list is wanted, it is reused only if a list has already been
			// fetched.
			if(same && s.m_loadState == LoadState.LOADED && !reload && DateTime.UtcNow < s.m_dataSet.m_cacheExpireDate
				&& (!withList || s.m_dataSet.m_otherGachaInfoList != null)) {
				return true;
			}
			SendMessage send = sender();
			// Holds the requested id, possibly empty, until recvInfo replaces it with the id the
			// server answered.
			s.m_gachaId = gachaId;
			s.m_loading = new ItemGachaDataSet();
			// Without a new list request recvList never runs for this load, so the old list and
			// its expiry are carried into the staging set.
			if(!withList && same && s.m_dataSet != null) {
				// 一覧は取り直さないので前のものを使う
				s.m_loading.m_otherGachaInfoList = s.m_dataSet.m_otherGachaInfoList;
				s.m_loading.m_otherGachaInfoCacheExpireDate = s.m_dataSet.m_otherGachaInfoCacheExpireDate;
			}
			// finishLoad completes the load only after every flagged answer has cleared its flag.
			s.m_waitInfo = true;
			s.m_waitList = withList;
			s.m_requestTime = wrap.JavaSystem.currentTimeMillisStatic();
			// The list request is sent only if the info request went out. If either send fails,
			// the slot goes to ERROR and the caller gets false.
			bool sent = send != null && send.clientItemGachaInfoRequest((int)type, gachaId);
			if(sent && withList) {
				sent = send.clientItemGachaListRequest((int)type);
			}
			s.m_loadState = sent ? LoadState.LOAD_WAITING : LoadState.ERROR;
			return sent;
		}

		public LoadState getLoadState(GachaType type) {
			// The getters run checkTimeout themselves, so polling alone ends a stalled request
			// even between proceed calls.
			checkTimeout(st(type));
			return st(type).m_loadState;
		}

		// 一度読み込むまでは null (おしゃれガチャは他の種類が読んだ一覧だけを持つことがある). 読み直し中は前のデータ.
		public ItemGachaDataSet getItemGachaDataSet(GachaType type) {
			return st(type).m_dataSet;
		}

		public void clearErrorStatus(GachaType type) {
			TypeState s = st(type);
			if(s.m_loadState == LoadState.ERROR || s.m_loadState == LoadState.MAINTENANCE) {
				// Falls back to LOADED if older data is still held, otherwise to NONE. The id is
				// forgotten so that the next loadStart sends a fresh request instead of matching
				// the failed one.
				s.m_loadState = s.m_dataSet != null ? LoadState.LOADED : LoadState.NONE;
				s.m_gachaId = null;
			}
			if(s.m_playState == PlayState.ERROR || s.m_playState == PlayState.MAINTENANCE) {
				s.m_playState = PlayState.NONE;
			}
			if(s.m_bonusState == BonusState.ERROR || s.m_bonusState == BonusState.MAINTENANCE) {
				s.m_bonusState = BonusState.NONE;
			}
		}

		public int getLastResultCode(GachaType type) {
			return st(type).m_lastResultCode;
		}

		// 応答の先頭 (種類, 結果コード) を読み, 対象の状態を返す
		private TypeState readHead(BinaryAdapter ba, out int result) {
			// Every answer starts with the type and the result code as two 32-bit ints. A type
			// outside 1-3 gives null, and the handler then drops the message.
			int type = ba.readInt32();
			result = ba.readInt32();
			return (type > 0 && type < m_states.Length) ? m_states[type] : null;
		}

		private void recvInfo(byte[] data, int size) {
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			int result;
			TypeState s = readHead(ba, out result);
			// Ignores answers for a slot that has no info request outstanding.
			if(s == null || !s.m_waitInfo) {
				return;
			}
			s.m_waitInfo = false;
			// On failure m_loading is not promoted, and m_dataSet keeps the previous data.
			if(result != 0) {
				s.m_lastResultCode = result;
				s.m_loadState = (result == (int)GachaPlayResult.ERROR_MAINTENANCE) ? LoadState.MAINTENANCE : LoadState.ERROR;
				return;
			}
			ItemGachaDataSet ds = s.m_loading;
			ds.m_getDate = DateTime.UtcNow;
			// The cache lives 10 minutes from receipt; loadStart compares this time against
			// DateTime.UtcNow.
			ds.m_cacheExpireDate = ds.m_getDate.AddMinutes(10);
			// Fields are read one after another in a fixed order with no tags, so the server must
			// send exactly this sequence.
			ds.m_gachaId = str(ba);
			ds.m_gachaName = str(ba);
			ds.m_giftText = str(ba);
			ds.m_gachaDescription = str(ba);
			ds.m_gachaAppExtText = str(ba);
			ds.m_publicFrom = date(ba);
			ds.m_publicTo = date(ba);
			ds.m_lImagePath = str(ba);
			ds.m_mImagePath = str(ba);
			ds.m_sImagePath = str(ba);
			ds.m_aImagePath = str(ba);
			ds.m_appImagePath = str(ba);
			ds.m_siteDetailPageUrl = str(ba);
			ds.m_price = ba.readInt32();
			// Each list is a 32-bit count followed by that many records; a count of 0 gives an
			// empty array.
			ds.m_bulkBuyDataList = new ItemGachaDataSet.BulkBuyData[ba.readInt32()];
			for(int i = 0; i < ds.m_bulkBuyDataList.Length; i++) {
				ds.m_bulkBuyDataList[i] = new ItemGachaDataSet.BulkBuyData();
				ds.m_bulkBuyDataList[i].m_amount = ba.readInt32();
				ds.m_bulkBuyDataList[i].m_discountPrice = ba.readInt32();
			}
			ds.m_lineupItemList = new ItemGachaDataSet.PrizeData[ba.readInt32()];
			for(int i = 0; i < ds.m_lineupItemList.Length; i++) {
				ItemGachaDataSet.PrizeData p = new ItemGachaDataSet.PrizeData();
				p.m_gachaItemId = str(ba);
				p.m_payItemId = ba.readInt32();
				p.m_type = (ItemGachaDataSet.PrizeItemType)ba.readInt32();
				p.m_itemCount = ba.readInt32();
				p.m_sortOrder = ba.readInt32();
				p.m_name = str(ba);
				p.m_description = str(ba);
				// A byte flag: any nonzero value means true.
				p.m_existFlag = ba.readInt8() != 0;
				p.m_rareLevel = ba.readInt32();
				p.m_item = new ItemDataSet();
				p.m_item.nItemSrcId = ba.readInt32();
				p.m_item.nEquipPoint = ba.readInt32();
				ds.m_lineupItemList[i] = p;
			}
			ds.m_appExtDataList = new ItemGachaDataSet.AppExtData[ba.readInt32()];
			for(int i = 0; i < ds.m_appExtDataList.Length; i++) {
				ItemGachaDataSet.AppExtData e = new ItemGachaDataSet.AppExtData();
				e.m_dataText = str(ba);
				e.m_imagePath = str(ba);
				e.m_description = str(ba);
				e.analyze(false);
				ds.m_appExtDataList[i] = e;
			}
			// The user data block comes after the extension list and is followed by the account's
			// paid point total.
			ds.m_userData = readUserData(ba);
			setAccountPoint(ba.readInt32());
			// Replaces the requested id, which may be empty, with the actual one so that later
			// loadStart calls match it.
			s.m_gachaId = ds.m_gachaId;
			// Completes only if the list answer, when one was requested, has already arrived.
			finishLoad(s);
		}

		private void recvList(byte[] data, int size) {
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			int result;
			TypeState s = readHead(ba, out result);
			if(s == null || !s.m_waitList) {
				return;
			}
			s.m_waitList = false;
			ItemGachaDataSet ds = s.m_loading;
			// 一覧が取れなくてもガチャ自体は遊べるので空の一覧にする
			ds.m_otherGachaInfoList = new ItemGachaDataSet.GachaListInfoData[result == 0 ? ba.readInt32() : 0];
			for(int i = 0; i < ds.m_otherGachaInfoList.Length; i++) {
				ItemGachaDataSet.GachaListInfoData g = new ItemGachaDataSet.GachaListInfoData();
				g.m_gachaType = (GachaType)ba.readInt32();
				g.m_gachaId = str(ba);
				g.m_gachaName = str(ba);
				g.m_price = ba.readInt32();
				g.m_gachaDescription = str(ba);
				g.m_gachaAppExtText = str(ba);
				g.m_publicFrom = date(ba);
				g.m_publicTo = date(ba);
				g.m_lImagePath = str(ba);
				g.m_mImagePath = str(ba);
				g.m_sImagePath = str(ba);
				g.m_aImagePath = str(ba);
				g.m_appImagePath = str(ba);
				g.m_siteDetailPageUrl = str(ba);
				ds.m_otherGachaInfoList[i] = g;
			}
			// The list gets its own 10-minute expiry, separate from the info expiry.
			ds.m_otherGachaInfoCacheExpireDate = DateTime.UtcNow.AddMinutes(10);
			// 他のガチャの一覧はおしゃれガチャのデータセットから読まれるので, どの種類の一覧もそこにも置く
			TypeState d = st(GachaType.DRESSUP);
			// DRESSUP receives its own list through its staging set. For other types the list is
			// also put into DRESSUP's current set, creating an empty set if none exists, without
			// changing DRESSUP's load state.
			if(d != s) {
				if(d.m_dataSet == null) {
					d.m_dataSet = new ItemGachaDataSet();
				}
				d.m_dataSet.m_otherGachaInfoList = ds.m_otherGachaInfoList;
				d.m_dataSet.m_otherGachaInfoCacheExpireDate = ds.m_otherGachaInfoCacheExpireDate;
			}
			finishLoad(s);
		}

		private void finishLoad(TypeState s) {
			// Promotes the staging set only when no answer is pending and the slot is still
			// LOAD_WAITING. After a timeout or an error, a late answer's data stays in m_loading
			// and is never shown.
			if(s.m_waitInfo || s.m_waitList || s.m_loadState != LoadState.LOAD_WAITING) {
				return;
			}
			s.m_dataSet = s.m_loading;
			s.m_loading = null;
			s.m_loadState = LoadState.LOADED;
		}

		private static string str(BinaryAdapter ba) {
			return ba.readString().ToString();
		}

		private static long readLong(BinaryAdapter ba) {
			// Reads two 32-bit ints, high word first. The low word is cast to uint so that its
			// sign bit does not spread into the high half: hi 0 and lo -1 give 4 294 967 295, not
			// -1.
			long hi = ba.readInt32();
			return (hi << 32) | (uint)ba.readInt32();
		}

		// UTC の ms
		private static DateTime date(BinaryAdapter ba) {
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(readLong(ba));
		}

		private static ItemGachaDataSet.UserData readUserData(BinaryAdapter ba) {
			ItemGachaDataSet.UserData u = new ItemGachaDataSet.UserData();
			// Stamped with the local receive time, not a server time.
			u.m_getDate = DateTime.UtcNow;
			u.m_gachaId = str(ba);
			u.m_freePlayStatus = (ItemGachaDataSet.FreePlayStatus)ba.readInt32();
			u.m_freePlayExpireDate = date(ba);
			// isEnableBonusGetItem requires this value to be above 0.
			u.m_canBonusExchange = ba.readInt32();
			u.m_silverStarNum = ba.readInt32();
			u.m_goldStarNum = ba.readInt32();
			u.m_gotItemGachaIdList = new string[ba.readInt32()];
			for(int i = 0; i < u.m_gotItemGachaIdList.Length; i++) {
				u.m_gotItemGachaIdList[i] = str(ba);
			}
			u.m_freeTicketList = new ItemGachaDataSet.FreeTicketData[ba.readInt32()];
			for(int i = 0; i < u.m_freeTicketList.Length; i++) {
				u.m_freeTicketList[i] = new ItemGachaDataSet.FreeTicketData();
				u.m_freeTicketList[i].m_type = (ItemGachaDataSet.TicketType)ba.readInt32();
				u.m_freeTicketList[i].m_ticketNum = ba.readInt32();
				u.m_freeTicketList[i].m_expireDate = str(ba);
			}
			u.m_grandTotal = ba.readInt32();
			return u;
		}

		// 獲得アイテム. 名前と説明はラインナップから
		private static ItemGachaDataSet.GetItemData readGetItem(BinaryAdapter ba, ItemGachaDataSet ds) {
			ItemGachaDataSet.GetItemData g = new ItemGachaDataSet.GetItemData();
			g.m_gachaItemId = str(ba);
			g.m_payItemId = ba.readInt32();
			g.m_itemCount = ba.readInt32();
			g.m_isNewItem = ba.readInt8() != 0;
			// Scans the whole lineup without stopping, so the last matching entry wins. With no
			// match, the prize, name and description stay unset.
			foreach(ItemGachaDataSet.PrizeData p in ds.m_lineupItemList) {
				if(p.m_gachaItemId.Equals(g.m_gachaItemId)) {
					g.m_prizeData = p;
					g.m_name = p.m_name;
					g.m_description = p.m_description;
				}
			}
			return g;
		}

		// アカウントの有料ポイント (サーバーが応答ごとに知らせる)
		private static void setAccountPoint(int point) {
			GameDataSet iGDS = gds();
			// Skipped when GameDataSet or its status does not exist yet.
			if(iGDS != null && iGDS.m_myStatus != null) {
				iGDS.m_myStatus.SetAccountPoint(point);
			}
		}

		// --------------------------------------------------------------------
		// プレイ, ボーナス受取
		// --------------------------------------------------------------------

		// 読み込み済みで, プレイもボーナスも要求中でない
		public bool isEnablePlayGacha(GachaType type) {
			TypeState s = st(type);
			return s.m_loadState == LoadState.LOADED && !busy(s);
		}

		public bool isEnableBonusGetItem(GachaType type) {
			// isEnablePlayGacha requires a loaded set, so m_dataSet is not null here. The exchange
			// count comes from the latest user data, which play and bonus responses replace.
			return isEnablePlayGacha(type) && st(type).m_dataSet.m_userData.m_canBonusExchange > 0;
		}

		private static bool busy(TypeState s) {
			// A request of either kind in flight blocks both play and bonus for that type, so each
			// type has at most one request started through this class at a time.
			return s.m_playState == PlayState.REQUESTING || s.m_playState == PlayState.RESULT_WAITING
				|| s.m_bonusState == BonusState.REQUESTING || s.m_bonusState == BonusState.RESULT_WAITING;
		}

		// mode の回数でプレイを要求する. 支払えるかはサーバーが決める
		public bool playStart(GachaType type, PlayMode mode) {
			if(!isEnablePlayGacha(type)) {
				return false;
			}
			TypeState s = st(type);
			ItemGachaDataSet ds = s.m_dataSet;
			// Plays per mode: BULK uses the set's bulk count, LOTTERY its lottery play count, and
			// ONE, FREE and FIRST_FREE one play; any other mode returns false.
			int count = 1;
			if(mode == PlayMode.BULK) {
				count = ds.getBulkCount();
			} else if(mode == PlayMode.LOTTERY) {
				count = ds.getLotteryPlayCount();
			} else if(mode != PlayMode.ONE && mode != PlayMode.FREE && mode != PlayMode.FIRST_FREE) {
				return false;
			}
			// A zero or negative count is refused before anything is sent.
			if(count <= 0) {
				return false;
			}
			// In dummy mode nothing is sent, and proceedDummy answers on the next proceed.
			if(!m_dummy) {
				SendMessage send = sender();
				if(send == null || !send.clientItemGachaPlayRequest((int)type, ds.m_gachaId, (int)mode, count)) {
					return false;
				}
			}
			// The state changes only after a successful send, so a failed send leaves the type
			// idle and ready to retry.
			s.m_pendingCount = count;
			s.m_requestTime = wrap.JavaSystem.currentTimeMillisStatic();
			s.m_playState = PlayState.REQUESTING;
			return true;
		}

		public PlayState getPlayState(GachaType type) {
			checkTimeout(st(type));
			return st(type).m_playState;
		}

		public bool bonusGetItemStart(GachaType type, string gachaItemId) {
			// Needs a positive exchange count as well as a loaded, idle type.
			if(!isEnableBonusGetItem(type)) {
				return false;
			}
			TypeState s = st(type);
			if(!m_dummy) {
				SendMessage send = sender();
				if(send == null || !send.clientItemGachaBonusGetItemRequest((int)type, s.m_dataSet.m_gachaId, gachaItemId)) {
					return false;
				}
			}
			// The requested item id is kept so that proceedDummy can look it up in the lineup.
			s.m_pendingItemId = gachaItemId;
			s.m_requestTime = wrap.JavaSystem.currentTimeMillisStatic();
			s.m_bonusState = BonusState.REQUESTING;
			return true;
		}

		public BonusState getBonusState(GachaType type) {
			checkTimeout(st(type));
			return st(type).m_bonusState;
		}

		// 受付の応答. 失敗ならその結果コードで終わる
		private void recvPlayAnswer(byte[] data, int size) {
			int result;
			TypeState s = readHead(new BinaryAdapter(data, 0, size), out result);
			// Counts only an acceptance for a request still in REQUESTING; answers arriving after
			// a timeout or a result are ignored.
			if(s == null || s.m_playState != PlayState.REQUESTING) {
				return;
			}
			s.m_lastResultCode = result;
			// 0 moves on to wait for the result message; ERROR_MAINTENANCE ends in MAINTENANCE,
			// and any other code ends in ERROR.
			s.m_playState = result == 0 ? PlayState.RESULT_WAITING
				: result == (int)GachaPlayResult.ERROR_MAINTENANCE ? PlayState.MAINTENANCE : PlayState.ERROR;
		}

		private void recvPlayResponse(byte[] data, int size) {
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			int result;
			TypeState s = readHead(ba, out result);
			// Also accepted while still REQUESTING, so a response that overtakes its acceptance
			// answer still completes the play.
			if(s == null || (s.m_playState != PlayState.RESULT_WAITING && s.m_playState != PlayState.REQUESTING)) {
				return;
			}
			s.m_lastResultCode = result;
			// Any nonzero code ends in ERROR, the maintenance code included.
			if(result != 0) {
				s.m_playState = PlayState.ERROR;
				return;
			}
			// Uses the loaded set: its lineup supplies names for the won items, and its public
			// dates are copied into the result.
			ItemGachaDataSet ds = s.m_dataSet;
			ItemGachaDataSet.PlayResultData r = new ItemGachaDataSet.PlayResultData();
			r.m_resultCode = result;
			r.m_getDate = DateTime.UtcNow;
			r.m_publicFrom = ds.m_publicFrom;
			r.m_publicTo = ds.m_publicTo;
			r.m_gachaId = str(ba);
			r.m_gachaName = str(ba);
			r.m_resultMessage = str(ba);
			r.m_giftText = str(ba);
			r.m_isComplete = ba.readInt8() != 0;
			r.m_isNewItem = ba.readInt8() != 0;
			r.m_rareLevel = ba.readInt32();
			r.m_getItemList = new ItemGachaDataSet.GetItemData[ba.readInt32()];
			for(int i = 0; i < r.m_getItemList.Length; i++) {
				r.m_getItemList[i] = readGetItem(ba, ds);
			}
			r.m_userData = readUserData(ba);
			r.m_point = ba.readInt32();
			r.m_prevSliverStarNum = ba.readInt32();
			r.m_prevGoldStarNum = ba.readInt32();
			setAccountPoint(r.m_point);
			// The result and the fresh user data replace the previous ones in the loaded set, so
			// star counts and free play status are current for the next call.
			ds.m_playResultData = r;
			ds.m_userData = r.m_userData;
			s.m_playState = PlayState.RESULT;
			SendMessage send = sender();
			if(send != null) {
				// The slot's index equals the GachaType number, so the acknowledgement carries the
				// same type the answer came with.
				send.clientItemGachaPlayResponseAnswer((int)(Array.IndexOf(m_states, s)), r.m_gachaId);
			}
		}

		private void recvBonusAnswer(byte[] data, int size) {
			int result;
			TypeState s = readHead(new BinaryAdapter(data, 0, size), out result);
			// Same acceptance rules as recvPlayAnswer, applied to the bonus state.
			if(s == null || s.m_bonusState != BonusState.REQUESTING) {
				return;
			}
			s.m_lastResultCode = result;
			s.m_bonusState = result == 0 ? BonusState.RESULT_WAITING
				: result == (int)GachaPlayResult.ERROR_MAINTENANCE ? BonusState.MAINTENANCE : BonusState.ERROR;
		}

		private void recvBonusResponse(byte[] data, int size) {
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			int result;
			TypeState s = readHead(ba, out result);
			// As with plays, a response is taken even if its acceptance answer has not been seen.
			if(s == null || (s.m_bonusState != BonusState.RESULT_WAITING && s.m_bonusState != BonusState.REQUESTING)) {
				return;
			}
			s.m_lastResultCode = result;
			if(result != 0) {
				s.m_bonusState = BonusState.ERROR;
				return;
			}
			ItemGachaDataSet ds = s.m_dataSet;
			ItemGachaDataSet.BonusGetItemResultData r = new ItemGachaDataSet.BonusGetItemResultData();
			r.m_getDate = DateTime.UtcNow;
			r.m_publicFrom = ds.m_publicFrom;
			r.m_publicTo = ds.m_publicTo;
			r.m_gachaId = str(ba);
			r.m_gachaName = str(ba);
			r.m_resultMessage = str(ba);
			r.m_getItem = readGetItem(ba, ds);
			r.m_userData = readUserData(ba);
			// The trailing int is the account's paid point total, as in the info answer.
			setAccountPoint(ba.readInt32());
			ds.m_bonusGetItemResultData = r;
			ds.m_userData = r.m_userData;
			s.m_bonusState = BonusState.RESULT;
			SendMessage send = sender();
			if(send != null) {
				// Acknowledges receipt with the slot index as the type, as for plays.
				send.clientItemGachaBonusGetItemResponseAnswer((int)(Array.IndexOf(m_states, s)), r.m_gachaId);
			}
		}

		// --------------------------------------------------------------------
		// ダミーデータ (サーバー無しの確認用シーン)
		// --------------------------------------------------------------------

		public void makeDummyData() {
			// Switches to offline mode first. Types 1 to 3 then each get a ready set, so
			// getLoadState reports LOADED without any request.
			m_dummy = true;
			for(int t = 1; t < m_states.Length; t++) {
				ItemGachaDataSet ds = new ItemGachaDataSet();
				ds.m_gachaId = (t == (int)GachaType.LOTTERY) ? "free_ticket_0" : "dummy" + t;
				ds.m_gachaName = "ダミーガチャ" + t;
				ds.m_publicTo = DateTime.UtcNow.AddDays(2);
				ds.m_price = 300;
				ds.m_bulkBuyDataList = new ItemGachaDataSet.BulkBuyData[] { new ItemGachaDataSet.BulkBuyData() };
				ds.m_bulkBuyDataList[0].m_amount = 11;
				ds.m_bulkBuyDataList[0].m_discountPrice = 300;
				// Six prizes: indexes 0-3 are NORMAL and 4-5 STAR_REL, with payItemId type*100 + i
				// + 1, for example 201-206 for SPECIAL.
				ds.m_lineupItemList = new ItemGachaDataSet.PrizeData[6];
				for(int i = 0; i < ds.m_lineupItemList.Length; i++) {
					ItemGachaDataSet.PrizeData p = new ItemGachaDataSet.PrizeData();
					p.m_gachaItemId = "d" + t + "_" + i;
					p.m_payItemId = t * 100 + i + 1;
					p.m_type = (i < 4) ? ItemGachaDataSet.PrizeItemType.NORMAL : ItemGachaDataSet.PrizeItemType.STAR_REL;
					p.m_name = "ダミー景品" + (i + 1);
					p.m_description = p.m_name + "の説明";
					ds.m_lineupItemList[i] = p;
				}
				ds.m_appExtDataList = new ItemGachaDataSet.AppExtData[] { new ItemGachaDataSet.AppExtData() };
				ds.m_appExtDataList[0].m_dataText = "s:0 i:" + (t * 100 + 1);
				ds.m_appExtDataList[0].analyze(false);
				ds.m_userData.m_gotItemGachaIdList = new string[0];
				// LOTTERY starts with 3 in m_grandTotal, and each dummy lottery play lowers it by
				// its count.
				ds.m_userData.m_grandTotal = (t == (int)GachaType.LOTTERY) ? 3 : 0;
				ds.m_otherGachaInfoList = new ItemGachaDataSet.GachaListInfoData[0];
				m_states[t].m_dataSet = ds;
				m_states[t].m_gachaId = ds.m_gachaId;
				m_states[t].m_loadState = LoadState.LOADED;
			}
		}

		// 要求の次のフレームでラインナップから引いた結果を返す
		private void proceedDummy(GachaType type, TypeState s) {
			ItemGachaDataSet ds = s.m_dataSet;
			// A REQUESTING play is answered in the same frame it is seen, skipping RESULT_WAITING.
			if(s.m_playState == PlayState.REQUESTING) {
				ItemGachaDataSet.PlayResultData r = new ItemGachaDataSet.PlayResultData();
				r.m_gachaId = ds.m_gachaId;
				r.m_gachaName = ds.m_gachaName;
				r.m_getItemList = new ItemGachaDataSet.GetItemData[s.m_pendingCount];
				for(int i = 0; i < s.m_pendingCount; i++) {
					// Next(4) picks indexes 0-3, the NORMAL prizes set up by makeDummyData.
					ItemGachaDataSet.PrizeData p = ds.m_lineupItemList[m_random.Next(4)];
					r.m_getItemList[i] = dummyGetItem(ds, p);
				}
				// LOTTERY plays spend m_grandTotal; other types earn one silver star per play.
				if(type == GachaType.LOTTERY) {
					ds.m_userData.m_grandTotal -= s.m_pendingCount;
				} else {
					ds.m_userData.m_silverStarNum += s.m_pendingCount;
				}
				// A bonus is offered once 10 silver stars are held. Example: with 9 stars, an
				// 11-play bulk gives 20 and sets m_canBonusExchange to 1.
				ds.m_userData.m_canBonusExchange = ds.m_userData.m_silverStarNum >= 10 ? 1 : 0;
				r.m_userData = ds.m_userData;
				ds.m_playResultData = r;
				s.m_playState = PlayState.RESULT;
			}
			if(s.m_bonusState == BonusState.REQUESTING) {
				ItemGachaDataSet.BonusGetItemResultData r = new ItemGachaDataSet.BonusGetItemResultData();
				foreach(ItemGachaDataSet.PrizeData p in ds.m_lineupItemList) {
					// With no matching id, r.m_getItem stays unset.
					if(p.m_gachaItemId.Equals(s.m_pendingItemId)) {
						r.m_getItem = dummyGetItem(ds, p);
					}
				}
				// A bonus costs 10 silver stars: 20 becomes 10, which is still enough for another,
				// while 10 becomes 0 and clears the flag.
				ds.m_userData.m_silverStarNum -= 10;
				ds.m_userData.m_canBonusExchange = ds.m_userData.m_silverStarNum >= 10 ? 1 : 0;
				r.m_userData = ds.m_userData;
				ds.m_bonusGetItemResultData = r;
				s.m_bonusState = BonusState.RESULT;
			}
		}

		private static ItemGachaDataSet.GetItemData dummyGetItem(ItemGachaDataSet ds, ItemGachaDataSet.PrizeData p) {
			ItemGachaDataSet.GetItemData g = new ItemGachaDataSet.GetItemData();
			g.m_gachaItemId = p.m_gachaItemId;
			g.m_payItemId = p.m_payItemId;
			g.m_name = p.m_name;
			g.m_description = p.m_description;
			g.m_prizeData = p;
			string[] got = ds.m_userData.m_gotItemGachaIdList;
			// An item is new only if its id is not yet in the got list. The first win appends it,
			// so the same prize drawn again, even later in the same bulk draw, is not new.
			g.m_isNewItem = Array.IndexOf(got, p.m_gachaItemId) < 0;
			if(g.m_isNewItem) {
				Array.Resize(ref got, got.Length + 1);
				got[got.Length - 1] = p.m_gachaItemId;
				ds.m_userData.m_gotItemGachaIdList = got;
			}
			return g;
		}

		// --------------------------------------------------------------------
		// バナー画像 (GachaImageCache)
		// --------------------------------------------------------------------

		public bool requestImage(string path, UnityEngine.FilterMode filterMode, bool reload) {
			return m_imageCache.request(path, filterMode, reload);
		}

		public UnityEngine.Texture getImage(string path) {
			return m_imageCache.getImage(path);
		}

		public GachaImageCache.LoadState getImageLoadState(string path) {
			// Advances the cache first so that a state polled between frames is current.
			m_imageCache.proceed();
			return m_imageCache.getLoadState(path);
		}

		public void cancelImage(string path) {
			m_imageCache.cancel(path);
		}

		// --------------------------------------------------------------------
		// プレビューモデル
		// --------------------------------------------------------------------

		private static IXSAVIOPlayerCharacter newModel(int modelType, string label) {
			IXSAVIOPlayerCharacter model = new IXSAVIOPlayerCharacter();
			model.create();
			model.setAsync(true);
			model.setModel(modelType, null, new wrap.String(label), 1.0f, 1.0f);
			return model;
		}

		// アプリ拡張のモデル 1 つずつと, 試着用の自分のモデルを作る
		public void createViewModel(string from) {
			// The previous models are released first, so calling this again replaces them rather
			// than adding to them.
			destroyViewModel();
			Utilwl3d.log(2, "createViewModel: " + from);
			ItemGachaDataSet ds = st(m_viewType).m_dataSet;
			// One model per app-extension model entry of the last loaded type. With no data set
			// the array is empty but not null, so isCreatedViewMode still becomes true.
			int num = (ds == null) ? 0 : ds.getAppExtModelDataCount();
			m_viewModels = new IXSAVIOPlayerCharacter[num];
			for(int i = 0; i < num; i++) {
				m_viewModels[i] = newModel(ds.getAppExtModelData(i).getModelType(), "gacha" + i);
			}
			GameDataSet iGDS = gds();
			// The own model uses the player's sex value as its model type, or 0 when GameDataSet
			// is not available.
			m_viewModelMine = newModel(iGDS != null ? iGDS.m_mySex : 0, "gachaMine");
			m_currentViewModel = 0;
		}

		public bool isCreatedViewMode() {
			return m_viewModels != null;
		}

		private void destroyViewModel() {
			if(m_viewModels != null) {
				foreach(IXSAVIOPlayerCharacter model in m_viewModels) {
					model.destroy();
				}
				// m_viewModelMine is created together with the array, so it is destroyed under the
				// same check.
				m_viewModelMine.destroy();
			}
			m_viewModels = null;
			m_viewModelMine = null;
		}

		public void setCurrentViewModelIndex(int index) {
			// Not range-checked here; getCurrentViewModel returns null for any index outside the
			// array.
			m_currentViewModel = index;
		}

		public IXSAVIOPlayerCharacter getCurrentViewModel() {
			if(m_viewModels == null || m_currentViewModel < 0 || m_currentViewModel >= m_viewModels.Length) {
				return null;
			}
			return m_viewModels[m_currentViewModel];
		}

		public IXSAVIOPlayerCharacter getViewModelMine() {
			return m_viewModelMine;
		}

		// 自分のモデルに試着/脱ぐ. 同じ装備箇所の物は外し, その payItemId を返す (無ければ 0)
		public int changeViewModelMineEquip(int payItemId, bool equip) {
			// Removing first keeps an id from appearing twice when it is equipped again, and it is
			// all the work needed when taking an item off.
			m_mineEquip.Remove(payItemId);
			if(!equip) {
				return 0;
			}
			int displaced = 0;
			ItemGachaDataSet ds = st(m_viewType).m_dataSet;
			// Items are matched to their lineup entries by payItemId in the set of the type last
			// loaded.
			ItemGachaDataSet.PrizeData prize = (ds == null) ? null : ds.findPrizeDataFromPayItemId(payItemId);
			if(prize != null && prize.m_item != null) {
				// Looks for another tried-on item at the same equip point; if several match, the
				// last one wins. Example: with [101, 102] and 101 at point 3, equipping 105 at
				// point 3 gives [102, 105] and returns 101.
				foreach(int id in m_mineEquip) {
					ItemGachaDataSet.PrizeData other = ds.findPrizeDataFromPayItemId(id);
					if(other != null && other.m_item != null && other.m_item.nEquipPoint == prize.m_item.nEquipPoint) {
						displaced = id;
					}
				}
			}
			m_mineEquip.Remove(displaced);
			// The new item goes last, even when it was not found in the lineup and nothing was
			// displaced.
			m_mineEquip.Add(payItemId);
			return displaced;
		}

		public int[] getViewModelMineEquipPayItemIdList() {
			// Returns null, not an empty array, when nothing is tried on.
			return m_mineEquip.Count == 0 ? null : m_mineEquip.ToArray();
		}

		// 試着を外してモデルを作り直す
		public void reloadViewModel() {
			// createViewModel resets the index to 0, so the index is saved and put back
			// afterwards. If it lies outside the new array, getCurrentViewModel returns null.
			int index = m_currentViewModel;
			m_mineEquip.Clear();
			createViewModel("reloadViewModel");
			m_currentViewModel = index;
		}

		public void hideViewModelAll() {
			if(m_viewModels == null) {
				return;
			}
			// Only hides the models; they stay alive until destroyViewModel.
			foreach(IXSAVIOPlayerCharacter model in m_viewModels) {
				model.setVisible(false);
			}
			m_viewModelMine.setVisible(false);
		}
	}
}

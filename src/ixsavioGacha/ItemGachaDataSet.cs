/*
 * Holds the data for one gacha as plain public fields: its schedule dates, texts, image paths,
 * prize lineup, price and bulk-purchase options, app extension entries, the player's state, the
 * latest play and bonus results, and summaries of other gachas. Callers fill the fields; the
 * helper methods only read them to answer display questions. These include lookups by id, counts,
 * prices, banner image choice by screen size and expiry date text. The nested types are mostly
 * data holders. AppExtData is the exception: it parses its own text, and its model queries stay at
 * -1 until analyze has run.
 */
using wrap;
using wl3d;
using misaRex;

namespace ixsavioGacha {

	// -----------------------------------------------------
	// ガチャデータセット
	//
	public class ItemGachaDataSet {

		public System.DateTime	m_getDate			= new System.DateTime();
		public System.DateTime	m_publicFrom		= new System.DateTime();
		public System.DateTime	m_publicTo			= new System.DateTime();
		public System.DateTime	m_cacheExpireDate	= new System.DateTime();

		public string	m_gachaId			= "";
		public string	m_gachaName			= "";
		public string	m_giftText			= "";
		public string	m_gachaDescription	= "";
		public string	m_gachaAppExtText	= "";

		public string	m_lImagePath		= "";
		public string	m_mImagePath		= "";
		public string	m_sImagePath		= "";
		public string	m_aImagePath		= "";
		public string	m_appImagePath		= "";

		public string	m_siteDetailPageUrl	= "";

		public PrizeData[]		m_lineupItemList		= null;
		public int				m_price					= 0;
		public BulkBuyData[]	m_bulkBuyDataList		= null;
		public AppExtData[]		m_appExtDataList		= null;
		public UserData			m_userData				= new UserData();
		public PlayResultData	m_playResultData		= null;
		public BonusGetItemResultData m_bonusGetItemResultData = null;

		public GachaListInfoData[]	m_otherGachaInfoList		= null;
		public System.DateTime		m_otherGachaInfoCacheExpireDate = new System.DateTime();

		// --------------------------------------------------------------------
		// ユーティリティメソッド
		// --------------------------------------------------------------------

		// ラインナップから、payItemIdに一致するデータを検索
		public PrizeData findPrizeDataFromPayItemId(int payItemId) {
			// A null lineup is treated as an empty one. The search is linear and returns the first
			// entry whose id matches, so with duplicate ids later entries are never found.
			if(m_lineupItemList == null) {
				return null;
			}
			for(int i = 0; i < m_lineupItemList.Length; i++) {
				if(m_lineupItemList[i].m_payItemId == payItemId) {
					return m_lineupItemList[i];
				}
			}
			return null;
		}

		// アプリ拡張データを数える
		public int getAppExtModelDataCount() {
			// Only entries with a model type of zero or more are counted. The type stays -1 until
			// AppExtData.analyze has been called, so this returns 0 for entries that were never
			// analyzed.
			if(m_appExtDataList == null) {
				return 0;
			}
			int count = 0;
			for(int i = 0; i < m_appExtDataList.Length; i++) {
				if(m_appExtDataList[i].getModelType() >= 0) {
					count++;
				}
			}
			return count;
		}

		// アプリ拡張モデルデータを取得（※インデックス指定）
		public AppExtData getAppExtModelData(int index) {
			if(m_appExtDataList == null) {
				return null;
			}
			// count is a position among model entries only, which matches getAppExtModelDataCount.
			// For example, with model types [-1, 2, -1, 0], index 1 skips the two -1 entries and
			// returns the fourth element. An index at or past the count returns null.
			int count = 0;
			for(int i = 0; i < m_appExtDataList.Length; i++) {
				if(m_appExtDataList[i].getModelType() < 0) {
					continue;
				}
				if(count == index) {
					return m_appExtDataList[i];
				}
				count++;
			}
			return null;
		}

		// -----------------------------------------------------
		// おまとめパック判定
		//
		public bool isEnablePlayModeBulk() {
			if(m_bulkBuyDataList == null) {
				return false;
			}
			// An empty array counts as no bulk option. Amounts are not checked here, so this can
			// be true while getBulkCount still returns 0.
			if(m_bulkBuyDataList.Length <= 0) {
				return false;
			}
			return true;
		}

		// おまとめパック回数
		public int getBulkCount() {
			int count = 0;
			if(m_bulkBuyDataList != null) {
				for(int i = 0; i < m_bulkBuyDataList.Length; i++) {
					// Only the first entry with a positive amount is used; any later entries are
					// ignored.
					if(m_bulkBuyDataList[i].m_amount > 0) {
						count = m_bulkBuyDataList[i].m_amount;
						break;
					}
				}
			}
			return count;
		}

		// おまとめパック価格
		public int getBulkPrice() {
			// If no entry has a positive amount, the fixed 3000 is returned unchanged.
			int price = 3000;
			if(m_bulkBuyDataList != null) {
				for(int i = 0; i < m_bulkBuyDataList.Length; i++) {
					if(m_bulkBuyDataList[i].m_amount > 0) {
						// The price is the unit price times the amount, minus the discount. For
						// example, m_price 300, amount 10 and discount 500 gives 3000 - 500 =
						// 2500.
						price = m_price * m_bulkBuyDataList[i].m_amount - m_bulkBuyDataList[i].m_discountPrice;
						break;
					}
				}
			}
			return price;
		}

		// メッセージ表示用ユーザーデータ参照メソッド ＜userData＞

		// 回す回数（ポケコインで回す回数）
		public int getLotteryPlayCount() {
			if(m_userData == null) {
				return 0;
			}
			int playCount = m_userData.m_grandTotal;
			// The count is capped at 10: a total of 25 gives 10, and 3 gives 3.
			// getLotteryPlayCountMax returns the same total without the cap.
			if(playCount > 10) {
				playCount = 10;
			}
			return playCount;
		}

		// ポケコインで回せる回数
		public int getLotteryPlayCountMax() {
			if(m_userData == null) {
				return 0;
			}
			return m_userData.m_grandTotal;
		}

		// レアモテくじかどうか
		public bool isRareLottery() {
			// This is an exact, case-sensitive match on the id string. No other id returns true.
			if(m_gachaId.Equals("free_ticket_1")) {
				return true;
			}
			return false;
		}

		// ガチャ情報を取得
		public GachaListInfoData getGachaListInfoData(string gachaId) {
			if(m_otherGachaInfoList == null) {
				return null;
			}
			for(int i = 0; i < m_otherGachaInfoList.Length; i++) {
				// This is an exact string match on the gacha id, and the first matching entry is
				// returned.
				if(m_otherGachaInfoList[i].m_gachaId.Equals(gachaId)) {
					return m_otherGachaInfoList[i];
				}
			}
			return null;
		}

		// ランダムでちょっと違うガチャの情報を取得
		public GachaListInfoData getRandomGachaInfo() {
			if(m_otherGachaInfoList == null || m_otherGachaInfoList.Length == 0) {
				return null;
			}
			long ms = JavaSystem.currentTimeMillisStatic();
			// The current time in milliseconds, reduced modulo the list length, chooses the entry.
			// For example, ms ending in 1234 with 5 entries picks index 1234 % 5 = 4. Calls within
			// the same millisecond return the same entry.
			int pickIndex = (int)(ms % m_otherGachaInfoList.Length);
			return m_otherGachaInfoList[pickIndex];
		}

		// 大バナー：イメージ取得
		public string getMainBannerImagePath(string gachaId) {
			string imagePath = "";
			// The id must not be null. An empty id selects this data set's own paths. Any other id
			// uses the matching entry in m_otherGachaInfoList, and an unknown id returns an empty
			// string.
			if(gachaId.Length == 0) {
				// デフォルトガチャ用の情報を参照
				if(m_appImagePath.Length > 0 && (UnityEngine.Screen.width > 1024 || UnityEngine.Screen.height > 1024)) {
					imagePath = m_appImagePath;
					Utilwl3d.log(2, "MainBanner: use appImagePath=" + imagePath);
				} else {
					imagePath = m_lImagePath;
					Utilwl3d.log(2, "MainBanner: use lImagePath=" + imagePath);
				}
			} else {
				GachaListInfoData infoData = getGachaListInfoData(gachaId);
				if(infoData != null) {
					if(infoData.m_appImagePath.Length > 0 && (UnityEngine.Screen.width > 1024 || UnityEngine.Screen.height > 1024)) {
						imagePath = infoData.m_appImagePath;
						Utilwl3d.log(2, "MainBanner: use appImagePath=" + imagePath);
					} else {
						imagePath = infoData.m_lImagePath;
						Utilwl3d.log(2, "MainBanner: use lImagePath=" + imagePath);
					}
				}
			}
			return imagePath;
		}

		// 小バナー：イメージ取得
		public string getSmallBannerImagePath(string gachaId) {
			string imagePath = "";
			// For the default gacha, m_sImagePath is returned as it is, even when empty. Other
			// gachas go through getSmallImagePath, which falls back to the large image.
			if(gachaId.Length == 0) {
				// デフォルトガチャ用の情報を参照
				imagePath = m_sImagePath;
			} else {
				GachaListInfoData infoData = getGachaListInfoData(gachaId);
				if(infoData != null) {
					imagePath = infoData.getSmallImagePath();
				}
			}
			Utilwl3d.log(2, "SmallBanner: use sImagePath=" + imagePath);
			return imagePath;
		}

		// 有効期限日時の文字列取得
		public static string getExpireDateText(System.DateTime publicTo, bool dispYear, DispExpireDateTimeType dispTimeType) {
			// The date is converted to local time before both the one-year check and the
			// formatting.
			System.DateTime dateFrom = publicTo.ToLocalTime();
			System.DateTime dateLimitYear = System.DateTime.Now.AddYears(1).ToLocalTime();
			// A date one year or more in the future returns an empty string, so callers show no
			// expiry at all.
			if(dateFrom >= dateLimitYear) {
				return "";
			}
			string dateText;
			if(dispYear) {
				// Month, day and year are not zero-padded. For example, 2 March gives "3/2", or
				// the year followed by "/3/2" when dispYear is set.
				dateText = string.Format("{0}/{1}/{2}", dateFrom.Year, dateFrom.Month, dateFrom.Day);
			} else {
				dateText = string.Format("{0}/{1}", dateFrom.Month, dateFrom.Day);
			}
			bool dispTimer = (dispTimeType == DispExpireDateTimeType.DISP_TIME);
			// DISP_TIME always adds the time and DISP_NONE never does. DISP_AUTO adds it unless
			// the local time is exactly 23:59 at minute precision, so 18:00 gives "3/2 18:00"
			// while 23:59 gives "3/2".
			if(dispTimeType == DispExpireDateTimeType.DISP_AUTO) {
				// 「23:59」で表示していたら時間の表示は切る（あまり特別な感じがないので）
				if(dateFrom.Hour != 23 || dateFrom.Minute != 59) {
					dispTimer = true;
				}
			}
			if(dispTimer) {
				// Only the minute is padded to two digits, so 9:05 is shown as " 9:05".
				dateText += string.Format(" {0}:{1:D2}", dateFrom.Hour, dateFrom.Minute);
			}
			return dateText;
		}
		public string getExpireDateText(bool dispYear, DispExpireDateTimeType dispTimeType) {
			return getExpireDateText(m_publicTo, dispYear, dispTimeType);
		}
		/// <summary>
		/// This is the default format: no year, and the time shown only when it is not 23:59.
		/// </summary>
		public string getExpireDateText() {
			return getExpireDateText(m_publicTo, false, DispExpireDateTimeType.DISP_AUTO);
		}

		// 無料プレイ有効期限日時の文字列取得
		public string getFreePlayExpireDateText() {
			if(m_userData == null) {
				return "";
			}
			// The free-play expiry always shows both the year and the time.
			return getExpireDateText(m_userData.m_freePlayExpireDate, true, DispExpireDateTimeType.DISP_TIME);
		}

		// 無料券有効期限日時（最短）の文字列取得
		public string getFreeTicketFastExpireDateText() {
			if(m_userData == null) {
				return "";
			}
			if(m_userData.m_freeTicketList == null || m_userData.m_freeTicketList.Length == 0) {
				return "";
			}
			// The expiry values are kept as raw strings and never parsed. The result is whichever
			// string sorts lowest under CompareTo, returned as it is with no formatting. A null
			// list or an empty list returns an empty string.
			string rtn = m_userData.m_freeTicketList[0].m_expireDate;
			for(int i = 1; i < m_userData.m_freeTicketList.Length; i++) {
				if(rtn.CompareTo(m_userData.m_freeTicketList[i].m_expireDate) > 0) {
					rtn = m_userData.m_freeTicketList[i].m_expireDate;
				}
			}
			return rtn;
		}

		// ★コンプリート用ラインナップ数
		public int getCollectionMax() {
			if(m_lineupItemList == null) {
				return 0;
			}
			int retNum = 0;
			for(int i = 0; i < m_lineupItemList.Length; i++) {
				PrizeData prizeData = m_lineupItemList[i];
				// Only NORMAL and STAR_REL entries count toward completion. COMPLETE, GIFT,
				// STAR_PROV and UNKNOWN entries are excluded.
				if(prizeData.m_type == PrizeItemType.NORMAL) {
					retNum++;
				} else if(prizeData.m_type == PrizeItemType.STAR_REL) {
					retNum++;
				}
			}
			return retNum;
		}

		// -----------------------------------------------------
		// インナークラス
		//

		// 種別
		public enum TicketType {
			/// <summary>
			/// The values are not contiguous: 4 and 5 are not defined.
			/// </summary>
			NONE		= 0,
			MYCHARA		= 1,
			JANNAVI		= 2,
			IXSAVIO			= 3,
			GENERAL		= 6,
		}

		// 種別
		public enum PrizeItemType {
			/// <summary>
			/// PrizeData.m_type starts at 0, so an entry whose type was never set reads as UNKNOWN.
			/// </summary>
			UNKNOWN		= 0,
			NORMAL		= 1,
			COMPLETE	= 2,
			GIFT		= 3,
			STAR_PROV	= 4,
			STAR_REL	= 5,
		}

		// 有効期限日時の表示形式
		public enum DispExpireDateTimeType {
			DISP_NONE		= 0,		// 無し
			DISP_TIME		= 1,		// 表示あり
			DISP_AUTO		= 2,		// 自動
		}

		// 無料プレイ状態
		public enum FreePlayStatus {
			FIRST_FREE		= 0,		// 資格有（最初の無料プレイ）
			SECOND_HALF		= 1,		// 資格有（一日一回の無料プレイ）
			NORMAL			= 2,		// 資格無し
		}

		// ラインナップ
		public class PrizeData {
			public int				m_payItemId		= 0;
			public PrizeItemType	m_type			= 0;
			public int				m_itemCount		= 0;
			public int				m_sortOrder		= 0;
			public ItemDataSet		m_item			= null;

			public string			m_gachaItemId	= "";
			public string			m_name			= "";
			public string			m_description	= "";
			public bool				m_existFlag		= false;
			public int				m_rareLevel		= 0;

			// アイテムの元IDを取得
			public int getItemSrcId() {
				// A prize without item data reports 0 instead of throwing.
				if(m_item == null) {
					return 0;
				}
				return m_item.nItemSrcId;
			}

			// アイコンNo.を取得（※ drawLib.DrawItemUtility より）
			public int getIconNo(GameDataSet iGDS) {
				if(iGDS == null || m_item == null) {
					// A missing game data set or missing item gives the fixed icon number 20000.
					// GetItemData.getIconNo uses the same fallback when it has no prize.
					return 20000;
				}
				return (int)drawLib.DrawItemUtility.getItemIconNo(iGDS, m_item, false, true);
			}
		}

		// 無料券
		public class FreeTicketData {
			public TicketType	m_type			= TicketType.NONE;
			public int			m_ticketNum		= 0;
			public string		m_expireDate	= null;
		}

		// おまとめプレイ
		public class BulkBuyData {
			public int	m_amount		= 0;
			public int	m_discountPrice	= 0;
		}

		// アプリ拡張
		public class AppExtData {
			private bool	m_analyzed			= false;

			public string	m_dataText			= "";
			public string	m_imagePath			= "";
			public string	m_description		= "";

			private int		m_modelType			= -1;
			private int		m_faceNo			= 0;
			private int		m_hairType			= 0;
			private int		m_hairColor			= 0;
			private int[]	m_payItemIdList		= null;

			public bool isModel() {
				return m_modelType >= 0;
			}
			public int getModelType() {
				return m_modelType;
			}
			public int getFaceNo() {
				return m_faceNo;
			}
			public int getHairType() {
				return m_hairType;
			}
			public int getHairColor() {
				return m_hairColor;
			}
			public int[] getPayItemIdList() {
				return m_payItemIdList;
			}

			/// <summary>
			/// The parse runs once. Later calls return at once unless force is true. The text is
			/// split on spaces, and each token is read by its prefix.
			/// </summary>
			public void analyze(bool force) {
				if(!force && m_analyzed) {
					return;
				}
				// Only the model type and the id list are reset before parsing. Face number, hair
				// type and hair colour keep their earlier values unless the new text contains
				// those tokens.
				m_modelType = -1;
				m_payItemIdList = null;

				String[] tkns = Utilwl3d.splitString(new String(m_dataText), " ");
				if(tkns != null) {
					Vector vctPayItemId = new Vector();

					for(int i = 0; i < tkns.Length; i++) {
						String dat = tkns[i];
						// "s:" and "model:" both set the same model type, so the last such token
						// in the text wins.
						if(dat.startsWith("s:")) {
							// 性別
							try {
								// A token whose number cannot be parsed is logged and skipped, and
								// the rest of the text is still parsed. For example, "s:1 face:3
								// i:100 i:x i:200" gives model type 1, face 3 and ids [100, 200].
								m_modelType = Integer.parseInt(dat.substring(2), 10);
							} catch(System.Exception e) {
								Utilwl3d.log(4, "analyze[sex]: e=" + e.ToString() + " data=" + dat);
							}
						} else if(dat.startsWith("model:")) {
							// 男女以外の造形
							try {
								m_modelType = Integer.parseInt(dat.substring("model:".Length), 10);
							} catch(System.Exception e) {
								Utilwl3d.log(4, "analyze[model]: e=" + e.ToString() + " data=" + dat);
							}
						} else if(dat.startsWith("face:")) {
							// 顔ナンバー
							try {
								m_faceNo = Integer.parseInt(dat.substring(5), 10);
							} catch(System.Exception e) {
								Utilwl3d.log(4, "analyze[faceNo]: e=" + e.ToString() + " data=" + dat);
							}
						} else if(dat.startsWith("hair:")) {
							// 髪型
							try {
								m_hairType = Integer.parseInt(dat.substring(5), 10);
							} catch(System.Exception e) {
								Utilwl3d.log(4, "analyze[hairType]: e=" + e.ToString() + " data=" + dat);
							}
						} else if(dat.startsWith("hairColor:")) {
							// 髪色
							try {
								m_hairColor = Integer.parseInt(dat.substring("hairColor:".Length), 10);
							} catch(System.Exception e) {
								Utilwl3d.log(4, "analyze[hairColor]: e=" + e.ToString() + " data=" + dat);
							}
						} else if(dat.startsWith("i:")) {
							// payItemId
							try {
								int payItemId = Integer.parseInt(dat.substring(2), 10);
								vctPayItemId.Add(payItemId);
							} catch(System.Exception e) {
								Utilwl3d.log(4, "analyze[payItemId]: e=" + e.ToString() + " index=" + i + " data=" + dat);
							}
						}
					}

					// The id list stays null, not empty, when no valid "i:" token was found. The
					// ids are stored in the same order as in the text.
					if(vctPayItemId.size() > 0) {
						m_payItemIdList = new int[vctPayItemId.size()];
						for(int i = 0; i < vctPayItemId.size(); i++) {
							m_payItemIdList[i] = (int)vctPayItemId.elementAt(i);
						}
					}
				}
				// The flag is set even when splitting returned null, so such text is not parsed
				// again without force.
				m_analyzed = true;
			}
		}

		// ガチャのユーザーデータ
		public class UserData {
			public System.DateTime	m_getDate			= new System.DateTime();
			public System.DateTime	m_cacheExpireDate	= new System.DateTime();

			public string			m_gachaId			= "";
			public FreePlayStatus	m_freePlayStatus	= ItemGachaDataSet.FreePlayStatus.NORMAL;
			public System.DateTime	m_freePlayExpireDate= new System.DateTime();
			public int				m_canBonusExchange	= 0;
			public int				m_silverStarNum		= 0;
			public int				m_goldStarNum		= 0;
			public string[]			m_gotItemGachaIdList= null;
			public PrizeData[]		m_starItemList		= null;
			public FreeTicketData[]	m_freeTicketList	= null;
			/// <summary>
			/// This total is what getLotteryPlayCount and getLotteryPlayCountMax read.
			/// </summary>
			public int				m_grandTotal		= 0;			// インベントリのポケコイン数

			// コレクション済み判定
			public bool isCollected(string gachaItemId) {
				if(m_gotItemGachaIdList == null) {
					return false;
				}
				for(int i = 0; i < m_gotItemGachaIdList.Length; i++) {
					// This is an exact string match against the ids the player already has. A null
					// list means nothing is collected.
					if(m_gotItemGachaIdList[i].Equals(gachaItemId)) {
						return true;
					}
				}
				return false;
			}

			// コレクション済み数
			public int getCollectionNum() {
				if(m_gotItemGachaIdList == null) {
					return 0;
				}
				// This is the raw list length, so any duplicate ids would each be counted.
				return m_gotItemGachaIdList.Length;
			}
		}

		// 獲得アイテム
		public class GetItemData {
			public int				m_payItemId		= 0;
			public int				m_itemCount		= 0;
			public bool				m_isNewItem		= false;

			public string			m_gachaItemId	= "";
			public string			m_name			= "";
			public string			m_description	= "";
			public PrizeData		m_prizeData		= null;

			public int getPayItemId() {
				return m_payItemId;
			}

			// アイテムの元IDを取得
			public int getItemSrcId() {
				// Without a linked prize, the item methods return neutral defaults: 0, UNKNOWN or
				// icon 20000.
				if(m_prizeData == null) {
					return 0;
				}
				return m_prizeData.getItemSrcId();
			}

			// レアリティ取得
			public int getRareLevel() {
				if(m_prizeData == null) {
					return 0;
				}
				return m_prizeData.m_rareLevel;
			}

			// タイプ取得
			public PrizeItemType getItemType() {
				if(m_prizeData == null) {
					return PrizeItemType.UNKNOWN;
				}
				return m_prizeData.m_type;
			}

			// アイコン取得
			public int getIconNo(GameDataSet iGDS) {
				if(m_prizeData == null) {
					return 20000;
				}
				return m_prizeData.getIconNo(iGDS);
			}
		}

		// プレイ結果
		public class PlayResultData {

			public int					m_resultCode		= 0;
			public System.DateTime		m_getDate			= new System.DateTime();
			public System.DateTime		m_publicFrom		= new System.DateTime();
			public System.DateTime		m_publicTo			= new System.DateTime();

			public string				m_gachaId			= "";
			public string				m_gachaName			= "";
			public string				m_resultMessage		= "";
			public string				m_giftText			= "";
			public bool					m_isComplete		= false;
			public bool					m_isNewItem			= false;
			public int					m_rareLevel			= 0;
			public GetItemData[]		m_getItemList		= null;

			public UserData				m_userData			= null;

			public int					m_point				= 0;
			public int					m_prevSliverStarNum	= 0;
			public int					m_prevGoldStarNum	= 0;
		}

		// ボーナスアイテムゲットプレイ結果
		public class BonusGetItemResultData {

			public int					m_resultCode		= 0;
			public System.DateTime		m_getDate			= new System.DateTime();
			public System.DateTime		m_publicFrom		= new System.DateTime();
			public System.DateTime		m_publicTo			= new System.DateTime();

			public string				m_gachaId			= "";
			public string				m_gachaName			= "";
			public string				m_resultMessage		= "";

			public UserData				m_userData			= null;

			public GetItemData			m_getItem			= null;
		}

		// その他のガチャ情報１つ分
		public class GachaListInfoData {
			public System.DateTime			m_publicFrom		= new System.DateTime();
			public System.DateTime			m_publicTo			= new System.DateTime();

			public ItemGachaManager.GachaType	m_gachaType			= ItemGachaManager.GachaType.NONE;
			public string				m_gachaId			= "";
			public string				m_gachaName			= "";
			public int					m_price				= 0;
			public string				m_gachaDescription	= "";
			public string				m_gachaAppExtText	= "";

			public string				m_lImagePath		= "";
			public string				m_mImagePath		= "";
			public string				m_sImagePath		= "";
			public string				m_aImagePath		= "";
			public string				m_appImagePath		= "";

			public string				m_siteDetailPageUrl	= "";

			// 小バナー画像取得
			public string getSmallImagePath() {
				// An empty small image path falls back to the large image path.
				if(m_sImagePath.Length > 0) {
					return m_sImagePath;
				} else {
					return m_lImagePath;
				}
			}

			// 有効期限日時の文字列取得
			public string getExpireDateText() {
				// This uses the same default format as the outer getExpireDateText with no
				// arguments.
				return ItemGachaDataSet.getExpireDateText(m_publicTo, false, DispExpireDateTimeType.DISP_AUTO);
			}
		}
	}
}

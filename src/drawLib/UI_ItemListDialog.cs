/*
 * Holds the state, mode tables and lifecycle of an item list dialog, and draws it frame by frame.
 * The constructor sets every state field and calls itemDialogInit. Clear calls cleanup, which
 * fetches the shared game data, resource manager and option objects from InstanceManager; Close
 * and unityClose then use that game data, so Clear must run before the first Close. Open sets the
 * open flag and builds the main window. Draw dispatches on m_nDispMode to the list or selection
 * drawer and then draws the info and number dialogs. Close shuts the child dialogs, resets
 * category state and hands object teardown to unityClose.
 */
using System;
using wrap;
using misaRex;
using wl3d;
using miveVan;
using GuiClass;
using elriRix;

namespace drawLib
{
	/// <summary>
	/// アイテムリストダイアログ
	/// </summary>
	public partial class UI_ItemListDialog
	{
		//######################################################################
		// パブリック定数
		//######################################################################

		/// <summary>
		/// ダイアログを閉じた状態
		/// </summary>
		public const int DISP_MODE_NONE = 0;
		/// <summary>
		/// アイテムリストを開いた状態
		/// </summary>
		public const int DISP_MODE_ITEM_LIST = 1;
		/// <summary>
		/// アイテム選択ダイアログを開いた状態
		/// </summary>
		public const int DISP_MODE_ITEM_SELECT = 2;
		/// <summary>
		/// アイテム詳細を開いた状態
		/// </summary>
		public const int DISP_MODE_ITEM_DETAIL = 3;
		/// <summary>
		/// アイテム一括売却状態
		/// </summary>
		public const int DISP_MODE_ITEM_BULKSELL = 4;
		/// <summary>
		/// アイテム送付一覧
		/// </summary>
		public const int DISP_MODE_ITEM_DELI = 5;
		/// <summary>
		/// アイテム送付一括受領状態
		/// </summary>
		public const int DISP_MODE_ITEM_BULKDELI = 6;
		/// <summary>
		/// カテゴリ指定リスト
		/// </summary>
		public const int DISP_MODE_CATEGORY_LIST = 7;
		/// <summary>
		/// Draw sends storage mode to the same list drawer as the bulk and category modes.
		/// </summary>
		public const int DISP_MODE_ITEM_STORAGE = 8;
		/// <summary>
		/// One past the largest display mode value.
		/// </summary>
		public const int DISP_MODE_ITEM_MAX = 9;

		/// <summary>
		/// リスト表示モード_なし
		/// </summary>
		public const int LIST_MODE_NONE = 0;
		/// <summary>
		/// リスト表示モード_アイテム購入する
		/// </summary>
		public const int LIST_MODE_BUY = 1;
		/// <summary>
		/// リスト表示モード_アイテム売却する
		/// </summary>
		public const int LIST_MODE_SELL = 2;
		/// <summary>
		/// リスト表示モード_アイテム一括売却する
		/// </summary>
		public const int LIST_MODE_BULKSELL = 3;
		/// <summary>
		/// リスト表示モード_アイテム受取する
		/// </summary>
		public const int LIST_MODE_DELI = 4;
		/// <summary>
		/// リスト表示モード_アイテム一括受取する
		/// </summary>
		public const int LIST_MODE_BULKDELI = 5;
		/// <summary>
		/// リスト表示モード_アイテム倉庫から出す
		/// </summary>
		public const int LIST_MODE_STORAGE_OUT = 6;
		/// <summary>
		/// リスト表示モード_アイテム倉庫に入れる
		/// </summary>
		public const int LIST_MODE_STORAGE_IN = 7;
		/// <summary>
		/// リスト表示モード_ガチャメダル交換
		/// </summary>
		public const int LIST_MODE_MEDAL_TRADE = 8;
		/// <summary>
		/// リスト表示モード_プレゼント
		/// </summary>
		public const int LIST_MODE_PRESENT = 9;
		/// <summary>
		/// リスト表示モード_売却／今月買えるアイテムを一覧する
		/// </summary>
		public const int LIST_MODE_PAYITEM_VENDOR = 10;
		/// <summary>
		/// リスト表示モード_トレード
		/// </summary>
		public const int LIST_MODE_TRADE = 11;
		/// <summary>
		/// リスト表示モード_トレード相手のアイテム
		/// </summary>
		public const int LIST_MODE_TRADE_TO = 12;
		/// <summary>
		/// リスト表示モード_トレード自分のアイテム
		/// </summary>
		public const int LIST_MODE_TRADE_FROM = 13;
		
		/// <summary>
		/// Equals the number of entries in m_listModeStr, which is indexed by these list mode
		/// values.
		/// </summary>
		public const int LIST_MODE_MAX = 14;

		/// <summary>
		/// Display page indexes; each one selects an entry of m_detailPageStr.
		/// </summary>
		private const int DISP_PAGE_STATUS = 0;
		private const int DISP_PAGE_COMMENT = 1;
		private const int DISP_PAGE_MAX = 2;

		/// <summary>
		/// 選択状態_個数
		/// </summary>
		private const int SELECT_POS_NUM = 0;
		/// <summary>
		/// 選択状態_決定
		/// </summary>
		private const int SELECT_POS_OK = 1;
		/// <summary>
		/// 選択状態_キャンセル
		/// </summary>
		private const int SELECT_POS_CANCEL = 2;

		// アイテム使用フェーズ
		private const int ITEM_PHASE_NONE = 0;
		/// <summary>
		/// Phase values kept in m_itemPhase, which starts at ITEM_PHASE_NONE.
		/// </summary>
		private const int ITEM_PHASE_EQUIP = 1;
		private const int ITEM_PHASE_DU = 2;
		private const int ITEM_PHASE_END = 3;

		// アイテム使用結果表ダイアログ用
		private const int INFO_DIALOG_NONE = 0; 
		/// <summary>
		/// Kinds of info dialog, held in m_infoDialogType; the constructor resets it to
		/// INFO_DIALOG_NONE.
		/// </summary>
		private const int INFO_DIALOG_ERROR = 1; 
		private const int INFO_DIALOG_BULK_SELL = 2; 
		private const int INFO_DIALOG_BULK_DELI = 3;
		private const int INFO_DIALOG_BUY_ACCOUNTPOINT = 4;
		private const int INFO_DIALOG_PAYITEM_CONFIRM = 5;
		
        // 受領チェック処理結果
        private const int RECEIPT_NUMCHECK_RESULT_OK = 0; //OK
        /// <summary>
        /// Receipt check results: zero means success and each failure kind has its own negative
        /// code, so a caller can test for any failure with a check for less than zero.
        /// </summary>
        private const int RECEIPT_NUMCHECK_RESULT_NG = -1; //NG
        private const int RECEIPT_NUMCHECK_RESULT_CNT_ERR = -2; //受領アイテム数オーバーエラー
        private const int RECEIPT_NUMCHECK_RESULT_STACK_ERR = -3; //受領スタック数オーバーエラー
        private const int RECEIPT_NUMCHECK_RESULT_STACK_WARN = -4; //受領スタック数オーバー警告
        private const int RECEIPT_NUMCHECK_RESULT_SEX_ERR = -5; //性別不一致警告

		/// <summary>
		/// 決定状態_なし
		/// </summary>
		public const int DECIDE_PARAM_NONE = 0;
		/// <summary>
		/// 決定状態_キャンセル
		/// </summary>
		public const int DECIDE_PARAM_RETURN = 1;
		/// <summary>
		/// 決定状態_アイテム追加
		/// </summary>
		public const int DECIDE_PARAM_INVENTORY = 2;
		/// <summary>
		/// 決定状態_アイテム出庫
		/// </summary>
		public const int DECIDE_PARAM_STORAGE_OUT = 3;
		/// <summary>
		/// 決定状態_決定
		/// </summary>
		public const int DECIDE_PARAM_DECIDE = 4;

		// 数量チェック処理結果
		private const int CHECK_RESULT_OK = 0; //OK
		/// <summary>
		/// Quantity check results follow the same scheme as the receipt results: zero for OK and a
		/// distinct negative value for each failure.
		/// </summary>
		private const int CHECK_RESULT_CNT_ERR = -1; //数量オーバーエラー
		private const int CHECK_RESULT_STACK_ERR = -2; //スタック数オーバーエラー
		private const int CHECK_RESULT_STACK_WARN = -3; //スタック数オーバー警告

		/// <summary>
		/// CATEGORY_LIST_ALL and CATEGORY_LIST_SPACE are both 0, so both select the first row of
		/// m_categoryList, which carries CATEGORY_FILTER_BIT_ALL.
		/// </summary>
		private const int CATEGORY_LIST_ALL = 0;
		private const int CATEGORY_LIST_SPACE = 0;
		private const int CATEGORY_LIST_RHAND = 1;
		private const int CATEGORY_LIST_LHAND = 2;
		private const int CATEGORY_LIST_BODY = 3;
		private const int CATEGORY_LIST_LEG = 4;
		private const int CATEGORY_LIST_HEAD = 5;
		private const int CATEGORY_LIST_BACK = 6;
		private const int CATEGORY_LIST_SHOULDER = 7;
		private const int CATEGORY_LIST_RING = 8;
		private const int CATEGORY_LIST_POTION = 9;
		private const int CATEGORY_LIST_NORMAL = 10;
		private const int CATEGORY_LIST_DRESSUP = 11;
		private const int CATEGORY_LIST_USEFUL = 12;
		/// <summary>
		/// Must equal the number of rows in m_categoryList, which currently has 13 rows for indexes
		/// 0 to 12.
		/// </summary>
		private const int CATEGORY_LIST_MAX = 13;		// CATEGORY_LIST_ のもっとも大きい数＋１

		/// <summary>
		/// Category index n maps to bit 1 &lt;&lt; n, and m_categoryList row n carries the same
		/// bit. For example, CATEGORY_LIST_POTION is 9, and its row holds
		/// CATEGORY_FILTER_BIT_POTION, which is 1 &lt;&lt; 9 = 512.
		/// </summary>
		public const int CATEGORY_FILTER_BIT_ALL = (1 << 0);
		public const int CATEGORY_FILTER_BIT_RHAND = (1 << 1);
		public const int CATEGORY_FILTER_BIT_LHAND = (1 << 2);
		public const int CATEGORY_FILTER_BIT_BODY = (1 << 3);
		public const int CATEGORY_FILTER_BIT_LEG = (1 << 4);
		public const int CATEGORY_FILTER_BIT_HEAD = (1 << 5);
		public const int CATEGORY_FILTER_BIT_BACK = (1 << 6);
		public const int CATEGORY_FILTER_BIT_SHOULDER = (1 << 7);
		public const int CATEGORY_FILTER_BIT_RING = (1 << 8);
		public const int CATEGORY_FILTER_BIT_POTION = (1 << 9);
		public const int CATEGORY_FILTER_BIT_NORMAL = (1 << 10);
		public const int CATEGORY_FILTER_BIT_DRESSUP = (1 << 11);
		public const int CATEGORY_FILTER_BIT_USEFUL = (1 << 12);
		//追加(保管庫容量表示に使用するためビットに存在しないもの)
		public const int CATEGORY_FILTER_BIT_DUMMY_DRESSUP = (1 << 30);
		public const int CATEGORY_FILTER_BIT_DUMMY_EQUIP = (1 << 29);
		public const int CATEGORY_FILTER_BIT_DUMMY_ALL = (1 << 28);

		/// <summary>
		/// Bits 1 to 8, from right hand through ring: 2 + 4 + ... + 256 = 510.
		/// </summary>
		public const int CATEGORY_FILTER_EQUIP = (CATEGORY_FILTER_BIT_RHAND | CATEGORY_FILTER_BIT_LHAND | CATEGORY_FILTER_BIT_BODY | CATEGORY_FILTER_BIT_LEG | CATEGORY_FILTER_BIT_HEAD | CATEGORY_FILTER_BIT_BACK | CATEGORY_FILTER_BIT_SHOULDER | CATEGORY_FILTER_BIT_RING);
		/// <summary>
		/// Bits 0 to 12 all set, giving 8191, so every row of m_categoryList passes this filter;
		/// Clear, Close and the constructor restore it.
		/// </summary>
		public const int CATEGORY_FILTER_NORMAL = (CATEGORY_FILTER_BIT_ALL | CATEGORY_FILTER_BIT_RHAND | CATEGORY_FILTER_BIT_LHAND | CATEGORY_FILTER_BIT_BODY | CATEGORY_FILTER_BIT_LEG | CATEGORY_FILTER_BIT_HEAD | CATEGORY_FILTER_BIT_BACK | CATEGORY_FILTER_BIT_SHOULDER | CATEGORY_FILTER_BIT_RING | CATEGORY_FILTER_BIT_POTION | CATEGORY_FILTER_BIT_NORMAL | CATEGORY_FILTER_BIT_DRESSUP | CATEGORY_FILTER_BIT_USEFUL);

		//送り物アイテム保管庫容量カテゴリ制限
		public const int CATEGORY_FILTER_DELI_ALL = CATEGORY_FILTER_BIT_DUMMY_ALL;
		/// <summary>
		/// DELI_DRESSUP and DELI_EQUIP share bits 0 to 8 and differ only in their dummy bit (1
		/// &lt;&lt; 30 against 1 &lt;&lt; 29).
		/// </summary>
		public const int CATEGORY_FILTER_DELI_DRESSUP = CATEGORY_FILTER_BIT_ALL | CATEGORY_FILTER_BIT_RHAND | CATEGORY_FILTER_BIT_LHAND | CATEGORY_FILTER_BIT_BODY | CATEGORY_FILTER_BIT_LEG | CATEGORY_FILTER_BIT_HEAD | CATEGORY_FILTER_BIT_BACK | CATEGORY_FILTER_BIT_SHOULDER | CATEGORY_FILTER_BIT_RING | CATEGORY_FILTER_BIT_DUMMY_DRESSUP;
		public const int CATEGORY_FILTER_DELI_EQUIP= CATEGORY_FILTER_BIT_ALL | CATEGORY_FILTER_BIT_RHAND | CATEGORY_FILTER_BIT_LHAND | CATEGORY_FILTER_BIT_BODY | CATEGORY_FILTER_BIT_LEG | CATEGORY_FILTER_BIT_HEAD | CATEGORY_FILTER_BIT_BACK | CATEGORY_FILTER_BIT_SHOULDER | CATEGORY_FILTER_BIT_RING | CATEGORY_FILTER_BIT_DUMMY_EQUIP;
		public const int CATEGORY_FILTER_DELI_USEFUL = CATEGORY_FILTER_BIT_ALL | CATEGORY_FILTER_BIT_POTION | CATEGORY_FILTER_BIT_USEFUL;
		public const int CATEGORY_FILTER_DELI_ETC = CATEGORY_FILTER_BIT_ALL;

		//-------------------------------------------------
		public static int m_titleID;

		/// <summary>
		/// Set to zero by the constructor and on each Close.
		/// </summary>
		private int m_listDataNum;
		private static int DELIVERY_ITEM_MAX = 3000;
		private static int BULK_DELI_CHECK_NUM_LIMIT = 10;

		//######################################################################
		// プライベート定数
		//######################################################################
		/// <summary>
		/// ボタン数(１ページに表示可能なボタン数)
		/// </summary>
		private const int DIALOG_BUTTON_MAX = 2;

		private const int TRADE_MEDAL_ITEM_SRCID = 2801;
		private const int ICON_SCALE = 75;

		private const int ITEMDIALOG_SIZE_X = 380;
		private const int ITEMDIALOG_SIZE_Y = 520;
		private const int ITEMSUB_SIZE_X = 264;
		private const int ITEMSUB_SIZE_Y = 168;
		private const int ITEMNUMDIALOG_SIZE_X = 410;
		private const int ITEMNUMDIALOG_SIZE_Y = 300;

		
		private const int ITEMBUTTON_TYPE_RIGHT = 0;
		private const int ITEMBUTTON_TYPE_LEFT = 1;
		private const int ITEMBUTTON_TYPE_DECIDE = 2;
		private const int ITEMBUTTON_TYPE_YES1 = 3;
		private const int ITEMBUTTON_TYPE_NO1 = 4;
		private const int ITEMBUTTON_TYPE_BULKSELL = 5;
		private const int ITEMBUTTON_TYPE_CHECKBOX = 6;
		private const int ITEMBUTTON_TYPE_MAX = 7;
		
		/// <summary>
		/// Sentinel for "no item"; real item ids are compared against it.
		/// </summary>
		private const int INVALID_ITEM_ID = -1;
		
		/// <summary>
		/// These four references stay null until cleanup fetches them from InstanceManager.
		/// </summary>
		private misaRex.InstanceManager m_im;
        private misaRex.GameDataSet m_iGDS;
		private misaRex.GameOptionDataSet m_iGOP;
		private UI_ResourceManager m_urm;
		
		/// <summary>
		/// m_bOpenFlag gates both Draw and Close. m_bActiveFlag is what IsActive reports, and Close
		/// clears both.
		/// </summary>
		private bool m_bOpenFlag = false;
		private bool m_bActiveFlag = false;
		private bool m_bControlMode = false;
		private bool m_bDecideFlag = false;
		private int m_decideParam = DECIDE_PARAM_NONE;
		
		// 状態変数
		private int[] m_listModeStr = new int[]
		{
			-1,
			410, // LIST_MODE_BUY
			411, // LIST_MODE_SELL
			412, // LIST_MODE_BULKSELL
			413, // LIST_MODE_DELI
			414, // LIST_MODE_BULKDELI
			415, // LIST_MODE_STORAGE_OUT
			416, // LIST_MODE_STORAGE_IN
			417, // LIST_MODE_MEDAL_TRADE
			418, // LIST_MODE_PRESENT
			419, // LIST_MODE_PAYITEM_VENDOR
			418, // LIST_MODE_TRADE
			418, // LIST_MODE_TRADE_TO
			418  // LIST_MODE_TRADE_FROM					
		};

		/// <summary>
		/// Indexed by DISP_PAGE_STATUS and DISP_PAGE_COMMENT, so its length must match
		/// DISP_PAGE_MAX.
		/// </summary>
		private int[] m_detailPageStr = new int[]
		{
			420,
			421
		};

		private wrap.String m_titleStr = new wrap.String(string.Empty);
		private wrap.String m_modeStr = new wrap.String(string.Empty);

		/// <summary>
		/// Starts at DISP_MODE_NONE; Clear and Open reset it through changeDispMode, never by
		/// assigning it directly.
		/// </summary>
		private int m_nDispMode = DISP_MODE_NONE;
		private misaRex.ItemDataSet[] m_itemList = null;
		private misaRex.ItemDataSet[] m_categoryItemList = null;
		private misaRex.ItemDataSet[] m_vendorItemList = null;
		private misaRex.ItemDataSet[] m_deliveryItemList = null;
		private int m_deliveryItemNum = 0;
        private misaRex.ItemDataSet[] m_storageItemList = null;
		
		/// <summary>
		/// Used and maximum storage slot counts; both start at zero.
		/// </summary>
		private int m_storageItemUsedSlotNum = 0;
		private int m_storageItemSlotMax = 0;
		
		private misaRex.ItemDataSet[] m_tradeItemList = null;
		
		private int m_dispItemListMax = 0;
		/// <summary>
		/// Scroll state of the list: the index of the top row shown and the cursor position; both
		/// start at zero.
		/// </summary>
		private int m_listTop = 0;
		private int m_listPos = 0;
		private misaRex.ItemDataSet m_selItemData = null;
		/// <summary>
		/// Which control of the quantity selector has focus, one of the SELECT_POS_ values.
		/// </summary>
		private int m_selectPos = SELECT_POS_NUM;
		private int m_selectNum = 0;
		private int m_nDispPage = DISP_PAGE_STATUS;
		private int m_itemPhase = ITEM_PHASE_NONE;
		// 情報だけ見たときの効果音再生用
		private DrawUtility m_DrawUtil = null;
		/// <summary>
		/// リスト表示モード
		/// </summary>
		private int m_nListMode = LIST_MODE_NONE;
		/// <summary>
		/// 一括売却用データセット
		/// </summary>
		private UI_ItemListDialog.t_BulkSellDataSet[] m_selectItemCheckBox;
		/// <summary>
		/// 情報ダイアログ表示モード
		/// </summary>
		private int m_infoDialogType = INFO_DIALOG_NONE;
		
		private bool m_refresh = false;
		//送り物アイテムカテゴリー指定
		private int m_deliveryItemCategory = 0;
		/// <summary>
		/// Count of buttons on the current page; it is bounded by the buttons the m_buttonDecide
		/// array holds.
		/// </summary>
		private int m_buttonNum = 0;
		private bool m_useCategory = false;
		private bool m_dispStorageMode = false;
		
		/// <summary>
		/// Selected row of m_categoryList. m_selCategoryPosStack is emptied on Clear and Close.
		/// </summary>
		private int m_selCategory = CATEGORY_LIST_ALL;
		private int m_selCategoryIndex = 0;
		private wrap.String[] m_categoryNameStr = new wrap.String[]{};

		private UI_ItemListDialog.ButtonInfo[] m_buttonInfo = new UI_ItemListDialog.ButtonInfo[DIALOG_BUTTON_MAX];
		
		private wrap.Vector m_selCategoryPosStack = new wrap.Vector();

		// カテゴリー定義
		private struct CategoryData
		{
			/// <summary>
			/// One row of the category table: a resource group, an effect category, the row's
			/// filter bit and a string id.
			/// </summary>
			public int resBit;
			public int effectCategory;
			public int filterBit;
			public int strno;
			
			public CategoryData(int aResBit, int aEffectCategory, int aFilterBit, int aStrno)
			{
				resBit = aResBit;
				effectCategory = aEffectCategory;
				filterBit = aFilterBit;
				strno = aStrno;
			}
		}
		
		/// <summary>
		/// Row n must stay at index n, because CATEGORY_LIST_ values index this array directly.
		/// effectCategory does not follow row order; for example, the HEAD row holds 3 and the BODY
		/// row holds 4, so read it from the row rather than working it out from the index.
		/// </summary>
		private UI_ItemListDialog.CategoryData[] m_categoryList = new UI_ItemListDialog.CategoryData[]{
			new UI_ItemListDialog.CategoryData(0, 0, CATEGORY_FILTER_BIT_ALL, 423), // CATEGORY_LIST_SPACE (全表示)
			new UI_ItemListDialog.CategoryData(1, 1, CATEGORY_FILTER_BIT_RHAND, 424), // CATEGORY_LIST_RHAND
			new UI_ItemListDialog.CategoryData(1, 2, CATEGORY_FILTER_BIT_LHAND, 425), // CATEGORY_LIST_LHAND
			new UI_ItemListDialog.CategoryData(1, 4, CATEGORY_FILTER_BIT_BODY, 426), // CATEGORY_LIST_BODY
			new UI_ItemListDialog.CategoryData(1, 5, CATEGORY_FILTER_BIT_LEG, 427), // CATEGORY_LIST_LEG
			new UI_ItemListDialog.CategoryData(1, 3, CATEGORY_FILTER_BIT_HEAD, 428), // CATEGORY_LIST_HEAD
			new UI_ItemListDialog.CategoryData(1, 6, CATEGORY_FILTER_BIT_BACK, 429), // CATEGORY_LIST_BACK
			new UI_ItemListDialog.CategoryData(1, 7, CATEGORY_FILTER_BIT_SHOULDER, 430), // CATEGORY_LIST_SHOULDER
			new UI_ItemListDialog.CategoryData(1, 8, CATEGORY_FILTER_BIT_RING, 431), // CATEGORY_LIST_RING
			new UI_ItemListDialog.CategoryData(2, 0, CATEGORY_FILTER_BIT_POTION, 432), // CATEGORY_LIST_POTION
			new UI_ItemListDialog.CategoryData(0, 0, CATEGORY_FILTER_BIT_NORMAL, 433), // CATEGORY_LIST_NORMAL
			new UI_ItemListDialog.CategoryData(1, 255, CATEGORY_FILTER_BIT_DRESSUP, 434), // CATEGORY_LIST_DRESSUP
			new UI_ItemListDialog.CategoryData(2, 255, CATEGORY_FILTER_BIT_USEFUL, 435), // CATEGORY_LIST_USEFUL
		};
		
		/// <summary>
		/// カテゴリー分けフィルター
		/// </summary>
		private int m_categoryFilter = CATEGORY_FILTER_NORMAL;
		
		/// <summary>
		/// 価格表示用単位
		/// </summary>
		private UI_ItemListDialog.PRICE_UNIT m_priceUnit = UI_ItemListDialog.PRICE_UNIT.NONE;
		
		/// <summary>
		/// 売却・受取一括モード情報
		/// </summary>
		private bool m_bulkMode = false;
		
		/// <summary>
		/// ターゲットNPC.
		/// </summary>
		private wrap.String m_targetName;

		private long m_continuePosDownTimer;
		private long m_continuePosPullTimer;

		// アイテム選択ダイアログ
		private UI_MessageDialog m_mainDiag = new UI_MessageDialog();
		private int itemInfoFlag = -1; // 行数分画像のアクセス順を変えるので現在の行数を保存しておく(詳細情報表示用)
		
		//スクロールテキスト
		private wl3d.Utilwl3d.DrawScrollText m_drawClass = new wl3d.Utilwl3d.DrawScrollText();
		// 名前表示用
		private wl3d.Utilwl3d.DrawScrollText m_nameScrollText = new wl3d.Utilwl3d.DrawScrollText();
		// 価格、状況表示用
		private wl3d.Utilwl3d.DrawScrollText m_priceScrollText = new wl3d.Utilwl3d.DrawScrollText();
		private wl3d.Utilwl3d.DrawScrollText m_equipEffectStrScrollText = wl3d.Utilwl3d.createDrawScrollText();

		/// <summary>
		/// -1 until a number selection dialog is chosen.
		/// </summary>
		private int m_selectNumDialog = -1;
		private UI_NumSelectDialog m_numSelectDialog = new UI_NumSelectDialog();
		private UI_MessageDialog m_itemDialog;
		private UI_MessageDialog m_msInfoDialog = new UI_MessageDialog();
		private UI_MessageDialog m_limitDialog = new UI_MessageDialog();

		public int m_subPosX;
		public int m_subPosY;

		/// <summary>
		/// Each of these is released in unityClose, and the value returned by its Delete helper is
		/// stored back into the field.
		/// </summary>
		public ListSlide m_listSlider = null;						//アニメ機能付きリストスライダー
		public bool m_listSliderInitFlag = true;
		
		public ScrollSlider m_rlSlide = null;            //スクロールスライダー

		/// <summary>
		/// Seven slots, DIALOG_BUTTON_MAX plus 5; the release loop in unityClose uses the same
		/// bound.
		/// </summary>
		public TouchRect[] m_buttonDecide = new TouchRect[DIALOG_BUTTON_MAX + 5];	// 一括売却用のボタンを用意する

		public CloseButton[] m_CButton = new CloseButton[2];

		CBaseMenuWindow m_baseMenuWindow;

		public SlidePosStock m_SlidePos;

		/// <summary>
		/// Released and set to null in unityClose only when it is present.
		/// </summary>
		private UI_ItemInfoPanel m_itemInfoPanel;

		private misaRex.ItemDataSet m_tempEquipItem;
		private misaRex.ItemDataSet[] m_tempEquipItemList;
		private elriRix.IXSAVIOPlayerCharacter.EquipItemInfo[] m_tempEquipInfo;
		private int m_tempEquipInfoCount;
		private int m_frameNo;

		/// <summary>
		/// -1 until a list draw records a start index.
		/// </summary>
		private int m_lastDrawStartIndex = -1;
		
		private bool m_enableWindowAnimeOpen = true;
		
		private bool m_enableWindowAnimeSlide = true;

		public miveVan.LayoutObject baseObject = new miveVan.LayoutObject();
		/// <summary>
		/// Eight body icon images, listed in this fixed order.
		/// </summary>
		public GuiImageIndex.IMAGE_NO[] imgNoBodyList = new GuiImageIndex.IMAGE_NO[]
		{
			GuiImageIndex.IMAGE_NO.BODY_ICON_START,
			GuiImageIndex.IMAGE_NO.BODY_ICON_LEFT_ARM,
			GuiImageIndex.IMAGE_NO.BODY_ICON_HEAD,
			GuiImageIndex.IMAGE_NO.BODY_ICON_WAIST,
			GuiImageIndex.IMAGE_NO.BODY_ICON_LEG,
			GuiImageIndex.IMAGE_NO.BODY_ICON_BACK,
			GuiImageIndex.IMAGE_NO.BODY_ICON_SHOULDER,
			GuiImageIndex.IMAGE_NO.BODY_ICON_RING,
		};
		
		/// <summary>
		/// Three alternative sets of ten offsets each. The same slot index lands in a different
		/// place in each set: for example, slot 1 is (0,38) in the first set, (0,19) in the second
		/// and (0,76) in the third.
		/// </summary>
		private misaRex.IconRectPos[][] itemDataInfoDrawPos = new misaRex.IconRectPos[][]
		{
			new misaRex.IconRectPos[]
			{
				new misaRex.IconRectPos(0, 0),
				new misaRex.IconRectPos(0, 38),
				new misaRex.IconRectPos(0, 57),
				new misaRex.IconRectPos(0, 76),
				
				new misaRex.IconRectPos(160, 38),
				new misaRex.IconRectPos(160, 19),
				new misaRex.IconRectPos(0, 95),
				new misaRex.IconRectPos(0, 133),
				
				new misaRex.IconRectPos(0, 152),
				new misaRex.IconRectPos(0, 19),
			},
			new misaRex.IconRectPos[]
			{
				new misaRex.IconRectPos(0, 0),
				new misaRex.IconRectPos(0, 19),
				new misaRex.IconRectPos(0, 38),
				new misaRex.IconRectPos(0, 57),
				
				new misaRex.IconRectPos(164, 38),
				new misaRex.IconRectPos(164, 57),
				new misaRex.IconRectPos(0, 76),
				new misaRex.IconRectPos(0, 114),
				
				new misaRex.IconRectPos(0, 133),
				new misaRex.IconRectPos(164, 19),
			},
			new misaRex.IconRectPos[]
			{
				new misaRex.IconRectPos(0, 0),
				new misaRex.IconRectPos(0, 76),
				new misaRex.IconRectPos(0, 95),
				new misaRex.IconRectPos(0, 114),
				
				new misaRex.IconRectPos(0, 38),
				new misaRex.IconRectPos(0, 57),
				new misaRex.IconRectPos(0, 133),
				new misaRex.IconRectPos(0, 152),
				
				new misaRex.IconRectPos(0, 181),
				new misaRex.IconRectPos(0, 19),
			}
		};

		/// <summary>
		/// Repeats the field defaults so a new dialog starts closed, undecided, with no mode and an
		/// empty list state. m_iGDS stays null until cleanup runs. itemDialogInit is called last,
		/// after the draw utility's effect parameters are set.
		/// </summary>
		public UI_ItemListDialog()
		{
			m_iGDS = null;
			m_itemList = null;
			m_vendorItemList = null;
			
			m_bOpenFlag = false;
			m_bActiveFlag = false;
			m_bControlMode = false;
			m_bDecideFlag = false;
			m_decideParam = DECIDE_PARAM_NONE;
			
			m_nDispMode = DISP_MODE_NONE;
			
			m_nListMode = LIST_MODE_NONE;
			
			m_listTop = 0;
			m_listPos = 0;
			m_selItemData = null;
			m_selectPos = SELECT_POS_NUM;
			m_selectNum = 0;
			m_nDispPage = DISP_PAGE_STATUS;
			m_itemPhase = ITEM_PHASE_NONE;
			
			m_storageItemSlotMax = 0;
			m_storageItemUsedSlotNum = 0;
			
			m_dispItemListMax = 0;
			m_infoDialogType = INFO_DIALOG_NONE;
			
			m_refresh = false;
			m_useCategory = false;
			m_dispStorageMode = false;
			m_categoryFilter = CATEGORY_FILTER_NORMAL;
			m_bulkMode = false;
			
			m_listDataNum = 0;
			
			m_DrawUtil = new DrawUtility();
			m_DrawUtil.m_EffectParam.EffectMove = 1;
			m_DrawUtil.m_EffectParam.EffectCount = 96;
			m_DrawUtil.m_EffectEditParam.EffectMove = 1;
			m_DrawUtil.m_EffectEditParam.EffectCount = 96;
			itemDialogInit();
		}
		
		/// <summary>
		/// クリーンアップ.
		/// </summary>
		public void cleanup()
		{
			// Fetches the shared singletons again on every call, so later calls see the current
			// instances. It then cleans up the number selection dialog.
			m_im = misaRex.InstanceManager.getInstance();
			m_iGDS = (misaRex.GameDataSet) m_im.getInstance(misaRex.INSTANCEID.GAMEDATASET);
			m_urm = (UI_ResourceManager) m_im.getInstance(misaRex.INSTANCEID.UI_RESOURCEMANAGER);
			m_iGOP = (misaRex.GameOptionDataSet)m_im.getInstance(misaRex.INSTANCEID.GAMEOPTIONDATASET);
			
			m_numSelectDialog.cleanup();
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Clear()
		{
			// cleanup runs first so that m_iGDS and the other shared objects are available. The
			// open flag is cleared directly here, so the teardown in Close does not run from
			// Clear.
			cleanup();
			
			m_bOpenFlag = false;
			m_bActiveFlag = false;
			setDecide(false, DECIDE_PARAM_NONE);
			m_nListMode = LIST_MODE_NONE;
			m_categoryFilter = CATEGORY_FILTER_NORMAL;
			m_selCategoryPosStack.removeAllElements();
			m_priceUnit = UI_ItemListDialog.PRICE_UNIT.NONE;
			changeDispMode(DISP_MODE_NONE);
		}
		
		/// <summary>
		/// 開く.
		/// </summary>
		/// <returns> The open. </returns>
		public bool Open()
		{
			// A second Open while already open returns true at once and does not rebuild the
			// window.
			if (m_bOpenFlag) {
				return true;
			}
			m_bOpenFlag = true;
			// Resets the display mode before the main window is built, so no mode left from an
			// earlier opening is drawn.
			changeDispMode(DISP_MODE_NONE);
			
			{
				// Builds the window after the flag is set and the mode is reset.
				openMainWindow();
			}
			
			// Reports the open flag as it stands once openMainWindow has returned.
			return m_bOpenFlag;
		}
		
		/// <summary>
		/// 閉じる.
		/// </summary>
		public void Close()
		{
			// The whole body runs only while the dialog is open, so a repeated Close does nothing.
			if (m_bOpenFlag) {
				m_bOpenFlag = false;
				m_bActiveFlag = false;
				
				m_numSelectDialog.close();
				m_mainDiag.Close();
				m_msInfoDialog.Close();
				
				
				// Needs m_iGDS, which cleanup sets, so Clear must have run before the first Close.
				m_iGDS.cancelEventCamera(GameDataSet.CAMERA_OWNER.NPC);
				// サムネイル表示用std3dgdkインスタンスの削除
				if (m_dispStorageMode == false && isTradeListMode() == false) {
					m_iGDS.m_thumbnailImage.delete();
				}

				// Restores the same category defaults that Clear restores, so the next Open starts
				// unfiltered.
				m_categoryFilter = CATEGORY_FILTER_NORMAL;
				m_selCategoryPosStack.removeAllElements();
				
				unityClose();
				
				m_listDataNum = 0;
				m_useCategory = false;
			}
		}
		
		/// <summary>
		/// 呼び出し先でCDeleteを使用しているとファイナライザで呼ばれるので解放しておく
		/// ファイナライザで開放しないように書き換えると参照しているものの解放が更に複雑になってしまうのでシンタックスシュガーの様にこれを呼ぶ
		/// </summary>
		public void unityClose() 
		{
			// Releases the sliders, buttons and panels that Open and the drawers create. The
			// release happens here rather than being left to finalizers.
			m_listSlider = Delete.delete_ListSlide(m_listSlider);
						
			m_CButton[0] = Delete.delete_CloseButton(m_CButton[0]);
			m_CButton[1] = Delete.delete_CloseButton(m_CButton[1]);
			
			// Frees all seven button slots, matching the array size.
			for(int i = 0; i <DIALOG_BUTTON_MAX + 5; i++)
				m_buttonDecide[i] = Delete.delete_TouchRect(m_buttonDecide[i]);
			
			m_rlSlide = Delete.delete_ScrollSlider(m_rlSlide);
			// Clears a flag on the shared game data, so m_iGDS must already be fetched.
			m_iGDS.m_deathShopFlag = false;
			
			m_SlidePos = Delete.delete_SlidePosStock(m_SlidePos);
			
			baseMenuWindowAnimDelete();
			
			itemDialogClose();
			
			{
				// The null check lets unityClose run more than once without touching a released
				// panel.
				if (m_itemInfoPanel != null) {
					m_itemInfoPanel.cleanup();
					m_itemInfoPanel = null;
				}
			}
		}
		
		/// <summary>
		/// 開いているか調べる.
		/// </summary>
		/// <returns> The open. </returns>
		public bool IsOpen()
		{
			return m_bOpenFlag;
		}
		
		/// <summary>
		/// 操作可能か調べる.
		/// </summary>
		/// <returns> The active. </returns>
		public bool IsActive()
		{
			return m_bActiveFlag;
		}
		
		/// <summary>
		/// ダイアログが決定されたか調べる.
		/// </summary>
		/// <returns> The decide. </returns>
		public bool IsDecide()
		{
			return m_bDecideFlag;
		}
		
		/// <summary>
		/// 描画.
		/// </summary>
		/// <param name="g">描画先.</param>
		public void Draw(Graphics g, int pri)
		{
			// Draws nothing without a target or while the dialog is closed.
			if (g == null) {
				return;
			}
			
			if (!m_bOpenFlag) {
				return;
			}
			
			// Every path after this push reaches popSetting below, because no early return follows
			// it.
			GuiManPushData info = GuiManager.pushSetting("drawLib", pri, baseObject);
			
			// The animated window frame is drawn only when a mode is active.
			if (m_nDispMode != DISP_MODE_NONE) {
				baseMenuWindowAnimDraw(pri);
			}
			
			// Raises the drawing priority by 8 before the mode content is drawn.
			Utilwl3d.priAdd(8);
			
			// Modes not listed here, such as DISP_MODE_NONE, draw no content; the detail mode
			// draws nothing at this point.
			switch (m_nDispMode) {
				case DISP_MODE_ITEM_LIST:		// アイテムリストの表示
					drawItemList_Unity(g);
					break;
				case DISP_MODE_ITEM_BULKSELL:		// アイテムリストの表示
				case DISP_MODE_ITEM_BULKDELI:		// アイテムリストの表示
				case DISP_MODE_CATEGORY_LIST:		// アイテムリストの表示
				case DISP_MODE_ITEM_STORAGE:		// アイテムリストの表示
					drawItemList_Unity(g);
					break;
				// The delivery list uses the selection drawer, not the list drawer.
				case DISP_MODE_ITEM_DELI:	// アイテム受領ダイアログ表示
				case DISP_MODE_ITEM_SELECT: // アイテム選択ダイアログ表示
					drawItemSelect_unity(g);
					break;
				case DISP_MODE_ITEM_DETAIL:	// アイテム詳細ダイアログ表示
					break;
			}

			// Drawn after the mode content, the info dialog first and then the number dialog.
			if (m_msInfoDialog.IsOpen()) {
				m_msInfoDialog.Draw(g, false, Utilwl3d.DISPLAY_COFS_X, Utilwl3d.DISPLAY_COFS_Y);
			}

			if (m_numSelectDialog.isOpen()) {
				m_numSelectDialog.draw(g, 20);
			}
			
			GuiManager.popSetting(info);
		}

		/// <summary>
		/// Draws the damage, defence and delay values for list row num. Each value differs from the
		/// equipped item's, it also shows a green up arrow or a red down arrow with the size of the
		/// difference. Items outside the equipment category draw nothing.
		/// </summary>
		private void drawEquipStatusUpDown(int num, misaRex.ItemDataSet itemData, misaRex.ItemDataSet equipItem)
		{
			if (itemData == null) {
				return;
			}

			if (!itemData.isCategoryEquip()) {
				return;
			}

			// Local scratch arrays; despite the m_ prefix, they are not fields.
			wrap.String[] m_selected_name = new wrap.String[3];
			int[] m_tempEquipParam = new int[3];

			int upColor = Graphics.getColorOfRGB(63, 255,   63);
			int dnColor = Graphics.getColorOfRGB(255,   0,    0);

			// Parameter frame drawn at x 222 in the row.
			m_listSlider.imageDraw(num, GuiImageIndex.IMAGE_NO.ITEM_PARAM_FRAME, 222, 0, 1);

			// 表示位置調整
			m_tempEquipParam[0] = itemData.getEquipWeaponDmg();
			m_tempEquipParam[1] = itemData.getEquipArmorDef();
			m_tempEquipParam[2] = itemData.getEquipWeaponDelay();
			
			GuiManager.setColor(Graphics.getColorOfRGB(255, 255, 255));

			// 新規装備アイテムパラメータ表示
			for (int i = 0; i < 3; i++) {
				m_selected_name[i] = new wrap.String(string.Empty + m_tempEquipParam[i]);
				// Right-aligns each value by moving it 8 pixels left per character: "120" has
				// length 3, so it starts at x 302 - 24 = 278.
				m_listSlider.buttonMsg(num, m_selected_name[i], Graphics.getColorOfRGB(255, 255, 255), 302 - (m_selected_name[i].length * 8), 2 + i * 22, 0, 2, 0.8f);
			}

			// 装備しているアイテムとの数値の比較結果　上昇⇒緑色　減少⇒赤色(数値も表示)
			if (equipClassSexCheck(itemData)) {
				// With no equipped item nothing is subtracted, so each difference equals the new
				// item's own value.
				if (equipItem != null) {
					m_tempEquipParam[0] -= equipItem.getEquipWeaponDmg();
					m_tempEquipParam[1] -= equipItem.getEquipArmorDef();
					m_tempEquipParam[2] -= equipItem.getEquipWeaponDelay();
				}
				
				for (int i = 0; i < 3; i++) {
					// Zero differences draw nothing. For example, new damage 30 against equipped
					// 25 gives +5, drawn in green with an up arrow.
					if (m_tempEquipParam[i] != 0) {
						// Makes the shown number positive: a difference of -7 is drawn as 7, in
						// red with a down arrow; the sign is shown only by colour and arrow.
						int absDiff = m_tempEquipParam[i];
						if (absDiff<0) {
							absDiff = absDiff*(-1);
						}
						// Reuses slot 0 of the name array, whose text was already drawn in the
						// loop above.
						m_selected_name[0] = new wrap.String(string.Empty + absDiff);
						
						// The difference text is drawn at x 328, just right of the arrow at x 314.
						m_listSlider.buttonMsg(num, m_selected_name[0], (m_tempEquipParam[i] > 0) ? upColor : dnColor, 328, 2 + i * 22, 0, 2, 0.8f);
						
						m_listSlider.imageDraw(num, (m_tempEquipParam[i] > 0) ? GuiImageIndex.IMAGE_NO.ITEM_PARAM_ARRAW_UP : GuiImageIndex.IMAGE_NO.ITEM_PARAM_ARRAW_DOWN, 314, 3 + i * 22, 2);
					}
				}
			}
		}
	}
}

/*
 * Holds CItemWindow's state, its menu data types and its IExclusiveLayer entry points, plus
 * helpers that build lists, handle touches and draw rows. openLayer builds the dialog and touch
 * parts again on every open, registers with the item sync manager and calls makeWindow for the
 * requested screen; exitLayer unregisters and releases those parts. m_menuData holds the rows of
 * the current menu and m_categoryItemList the items behind them by row, while m_menuStack keeps
 * the menus to go back to. The observer callbacks rebuild whatever list is showing, and proceed
 * shows a server result once GameDataSet clears m_ItemConnectFlg.
 */
namespace misaRex
{
	using System;
	using drawLib;
	using util;
	using wl3d;

	/// <summary>
	/// 持ち物ウィンドウの残り: 定数, 状態, 排他レイヤーの入口と補助.
	/// 開き方 (openLayer): 2 他画面から (タッチ, 戻ると 499), 3 装備, 5 コンプライ, 6 セパレート, 7 ブースト一覧, それ以外はキー操作の一覧.
	/// </summary>
	public partial class CItemWindow : IExclusiveLayer, observer.ISyncItemManagerObserver
	{
		// メニュー番号. 同じ値の二つの名前は同じ画面を指す (一覧から開く画面と確認の対)
		public const int MID_WND_ITEM = 499, MID_WND_EQUIP = 500, MID_CTG_ITEM_LIST = 501, MID_WND_GEAR = 502, MID_WND_EXCHANGE_ITEM_WND = 503;
		public const int MID_CTG_ITEM_SELECT = 505, MID_CTG_ITEM_CONFIRM = 510, MID_CTG_ITEM_EQUIP = 511, MID_CTG_ITEM_UNEQUIP = 512, MID_CTG_ITEM_USE = 513;
		public const int MID_CTG_ITEM_DROP_CONFIRM = 514, MID_CTG_ITEM_EQUIP_ERR = 515, MID_CTG_ITEM_REPAIR_DIALOG = 516, MID_CTG_ITEM_EQUIP_DU = 517;
		/// <summary>
		/// MID_CTG_ITEM_EXCHANGE shares 519 with the back confirm, so a switch on menu ids cannot
		/// list both names.
		/// </summary>
		public const int MID_CTG_ITEM_DROP = 518, MID_CTG_ITEM_EXCHANGE_BACK_CONFIRM = 519, MID_CTG_ITEM_EXCHANGE = MID_CTG_ITEM_EXCHANGE_BACK_CONFIRM;
		public const int MID_CTG_ITEM_DETAILS = 521, MID_CTG_ITEM_USE_ERROR_SIZE = 522, MID_CTG_ITEM_USE_ERROR_BUFF_LINE = 523;
		/// <summary>
		/// Aliases that share a value here and on the lines below are the same menu id and cannot
		/// appear as separate switch cases.
		/// </summary>
		public const int MID_CTG_ITEM_DU_SEP_EXEC = 3001, MID_CTG_DU_COMP_ITEM_WND = 3002, MID_CTG_ITEM_DU_COMP_SI = MID_CTG_DU_COMP_ITEM_WND;
		public const int MID_CTG_ITEM_DU_SEP_CONFIRM_DIALOG = 3003, MID_CTG_ITEM_DU_SEP_WND = 3004, MID_CTG_DU_ITEM_WND = 3005, MID_CTG_DU_ITEM_WND_MODE_B = 3006;
		public const int MID_CTG_DU_COMP_ITEM_SELECT = 3007, MID_CTG_DU_COMP_ITEM_SELECT_CONFIRM = 3008, MID_CTG_DU_COMP_ITEM_SELECT_EXEC = MID_CTG_DU_COMP_ITEM_SELECT_CONFIRM;
		public const int MID_CTG_DU_COMP_ITEM_DETAILS = 3009, MID_CTG_DU_COMP_ITEM_CATEGORY_A = 3010, MID_CTG_DU_COMP_ITEM_CATEGORY_M = MID_CTG_DU_COMP_ITEM_CATEGORY_A;
		public const int MID_CTG_DU_COMP_ITEM_CATEGORY_B = 3011, MID_CTG_DU_COMP_ITEM_CONFIRM_SP = 3012, MID_CTG_DU_SEP_ITEM_SELECT_SP = 3013, MID_CTG_DU_SEP_ITEM_CONFIRM_SP = 3014;
		public const int MID_CTG_DU_COMP_ITEM_LIST_A = 3015, MID_CTG_DU_COMP_ITEM_LIST_M = MID_CTG_DU_COMP_ITEM_LIST_A, MID_CTG_DU_COMP_ITEM_LIST_B = 3016;
		public const int MID_CTG_DU_COMP_ITEM_SELECT_SP = 3017, MID_CTG_DU_COMP_ITEM_SELECT2_SP = 3018, MID_CTG_DU_COMP_ITEM_INFO_B = 3019, MID_CTG_DU_COMP_ITEM_INFO_M = 3020;
		public const int MID_DRESSUP_WND = 3021, MID_DRESSUP_COMP_WND = 3022, MID_CTG_BOOST_ITEM_WND = 3030, MID_CATEGORY_EQUIP2 = 4000, MID_CATEGORY_DRESSUP = 4001;
		/// <summary>
		/// These take the eMENU_POINT_ITEM values 601, 602 and 603.
		/// </summary>
		public const int MID_ITEM_EQUIP_POINT = (int)eMENU_POINT_ITEM.EQUIP_ON, MID_ITEM_EQUIP_ON = (int)eMENU_POINT_ITEM.EQUIP_EXEC, MID_ITEM_EQUIP_OFF = (int)eMENU_POINT_ITEM.EQUIP_OFF;

		public const int ITEMSCREEN_CASE_BOOSTLIST = 11, ITEMSCREEN_CASE_BOOSTLISTSHORT = 12, ITEMSCREEN_COMPEQUIPSTARTMODE_USER = 1;
		public const int ITEMSUB_DIALOG_Y = 400, ICON_SCALE = 75, CHATRECT_SIZE_X = 440, CHATRECT_SIZE_Y = 60, DELIVERYBOX_CATEGORY = 0x3FF;
		public const int MENU_YMAX = 6, WAIT_LO = 3, ITEM_DRESS_UP_COMMAND_ID_COMP = 1, ITEM_DRESS_UP_COMMAND_ID_SEP = 2;
		/// <summary>
		/// The list rows are 56 high starting at (20,70) and 440 wide; with MENU_YMAX 6 the visible
		/// area is 336 high.
		/// </summary>
		private const int ROW_H = 56, LIST_X = 20, LIST_Y = 70, LIST_W = 440;

		/// <summary>
		/// The values start at 600, so EQUIP_ON, EQUIP_EXEC and EQUIP_OFF are 601 to 603.
		/// </summary>
		public enum eMENU_POINT_ITEM { SELECT = 600, EQUIP_ON, EQUIP_EXEC, EQUIP_OFF, EQUIP_WATCH, DRESSUP_ORE_OVER, DRESSUP_CUBE_OVER, DRESSUP_KOBAN_OVER }
		public enum eEQUIP_ITEM_CATEGORY { JEWELRY = GameDataSet.ITEM_CATEGORY_NORMAL, EQUIP = GameDataSet.ITEM_CATEGORY_EQUIP, ITEM = GameDataSet.ITEM_CATEGORY_USE }
		public enum eLOG_RESULT_DATA { NORMAL = 0 }
		public enum OPEN_PARAM { REPAIR_EXEC = 4 }
		public enum ITEMSCREEN_CASE { CATEGORY = 0, LIST = 1, DRESSUP = 3 }

		/// <summary>一覧の一行.</summary>
		public class MenuData
		{
			/// <summary>
			/// The extra names start as empty strings, while m_info and m_DressUpItemName may be
			/// null.
			/// </summary>
			public wrap.String m_name, m_extName = new wrap.String(""), m_extName2 = new wrap.String(""), m_info, m_DressUpItemName;
			public int m_extName2Color, m_execId, m_category;
			public bool m_isExtName2DUN, m_EquipFlag, m_enable = true;
			/// <summary>
			/// Stays -1 unless the row was built from an item.
			/// </summary>
			public long m_lItemId = -1;

			public MenuData(wrap.String name, int execId) : this(name, execId, null) { }
			public MenuData(wrap.String name, int execId, wrap.String info)
			{
				m_name = name;
				m_execId = execId;
				m_info = info;
			}
		}

		public class MenuPushData
		{
			public int m_menuId, m_menuPos;
			public MenuPushData(int menuId, int menuPos) { m_menuId = menuId; m_menuPos = menuPos; }
		}

		/// <summary>カテゴリ. m_category は 上位 = アイテム種別, 下位 = 装備位置 (0xFF 特殊).</summary>
		public class CategoryData
		{
			public int m_name, m_menuInfo, m_category;
			public bool m_enable = true;
			public CategoryData(int name, int info, int category) { m_name = name; m_menuInfo = info; m_category = category; }
		}

		/// <summary>行ごとの品. 命令やカテゴリの行は品より多いので, 品の無い行は null.</summary>
		private class RowItems : wrap.Vector
		{
			/// <summary>
			/// Rows past the item count give null instead of throwing.
			/// </summary>
			public new object elementAt(int index) { return index >= 0 && index < size() ? base.elementAt(index) : null; }
		}

		public class BoostListItem
		{
			public bool m_check, disable;
			public ItemDataSet m_itemDataSet;
		}

		/// <summary>耐久の表示欄. ラベル (耐久値の文字) を出すかだけを持つ.</summary>
		public class DurabilityBar
		{
			public bool m_label = true;
			public void setLabelEnable(bool enable) { m_label = enable; }
		}

		private GameDataSet m_iGDS;
		private GameOptionDataSet m_iGOP;
		private InstanceManager m_im;
		private SendMessage m_sendMessage;
		private UI_ItemInfoPanel m_itemInfoPanel;
		private CBaseMenuWindow m_baseMenuWindow = new CBaseMenuWindow();
		private ListSlide m_itemSlider;
		private TouchRect m_boostButton, m_shortcutBoostButton;
		/// <summary>
		/// 13 touch rects: openLayer places 5 and 6 at the two comply slots and 12 at the top
		/// right.
		/// </summary>
		private TouchRect[] m_itemButton = new TouchRect[13];
		private CloseButton[] m_itemClose = new CloseButton[2];
		private GuiButton buttonOK, buttonNG;
		private MSPopupDialog m_msInfoDialog = new MSPopupDialog(), m_msCommentDialog = new MSPopupDialog();
		private UI_NumSelectDialog m_numSelectDialog = new UI_NumSelectDialog();
		private DurabilityBar m_durabilityBar = new DurabilityBar();
		private SlidePosStock m_SlidePos = new SlidePosStock();
		private IconRectPos iconSP1 = new IconRectPos(60, 120), iconSP2 = new IconRectPos(300, 120);
		private miveVan.LayoutObject m_base = new miveVan.LayoutObject();

		private wrap.Stack m_menuStack = new wrap.Stack();
		private MenuData[] m_menuData;
		/// <summary>
		/// m_dispNumMax is the number of visible rows used by adjustDispTopPos.
		/// </summary>
		private int m_menuId, m_menuPos, m_menuPosPrev, m_dispTopPos, m_dispTopPosPrev, m_dispNumMax = MENU_YMAX;
		private bool m_noSelect, m_dispMenu = true, m_bOpenFlag, m_isReturnMenu, m_isOpenSS, m_flagNoItem, isPrevWindow, m_intact;
		private int m_itemCase, m_openParam, m_itemScreenSelectItemNum = -1, m_shortcutPalletNo, m_baseWindowEndType, m_keyWait;
		private CategoryData[] m_categoryList, m_categoryList_normal, m_categoryList_item, m_categoryList_equip, m_categoryList_comp, m_categoryList_dressup;
		private int m_selCategory, m_compCategory;
		private RowItems m_categoryItemList = new RowItems();
		private ItemDataSet m_selItemDataSet, m_selItemDataSetDressUpComp, m_selItemDataSetDressUpCompSP1, m_selItemDataSetDressUpCompSP2;
		private int m_selItemIdx, m_selEquip;
		private wrap.Vector m_pointList = new wrap.Vector();
		/// <summary>
		/// -1 means nothing is selected.
		/// </summary>
		private int m_deleteItemNum, m_dressUpMode, m_exchangeMode, m_compAndEquipMode, m_itemListIndexListSelIdx = -1, m_targetItemSelIdx = -1;
		private wrap.String m_stTitle = new wrap.String(""), m_stDressUpOKMessage = new wrap.String("");
		private BoostListItem[] m_selectItemCheckBox;
		private bool m_waitResult;
		private int m_menuIdAtOpen;
		private const int REGISTER_X = 20, REGISTER_Y = 520;

		public CItemWindow()
		{
			// The use-item categories, with codes as described at makeCategoryItemList (0 is a
			// category code too).
			m_categoryList_item = new CategoryData[] {
				new CategoryData(432, 432, 0x200), new CategoryData(433, 433, 0), new CategoryData(435, 435, 0x2FF), new CategoryData(434, 434, 0x1FF),
			};
			// Each call builds new CategoryData objects, so these three lists do not share
			// entries. The merged item list below does share its slot entries with
			// m_categoryList_normal, so an m_enable change shows in both.
			m_categoryList_normal = slotCategories();
			m_categoryList_equip = slotCategories();
			m_categoryList_comp = slotCategories();
			m_categoryList_dressup = new CategoryData[] { new CategoryData(434, 434, 0x1FF) };
			// The merged list holds the 4 use categories, then the 8 slot categories, then the
			// delivery box: 13 rows in all.
			CategoryData[] all = new CategoryData[m_categoryList_item.Length + m_categoryList_normal.Length + 1];
			m_categoryList_item.CopyTo(all, 0);
			m_categoryList_normal.CopyTo(all, m_categoryList_item.Length);
			all[all.Length - 1] = new CategoryData(9908, 9908, DELIVERYBOX_CATEGORY);	// 受取所: 決定で受取所の窓を開く
			m_categoryList_item = all;
		}

		// 装備位置ごとのカテゴリ 0x101..0x108 (名前は UI_ItemListDialog と同じ 424..431)
		private static CategoryData[] slotCategories()
		{
			int[] msg = { 424, 425, 428, 426, 427, 429, 430, 431 };
			CategoryData[] list = new CategoryData[msg.Length];
			// i=0 gives 0x101 named 424, i=2 gives 0x103 named 428, and i=7 gives 0x108 named 431.
			for (int i = 0; i < msg.Length; i++) list[i] = new CategoryData(msg[i], msg[i], 0x100 | (i + 1));
			return list;
		}

		public void cleanup()
		{
			m_im = InstanceManager.getInstance();
			m_iGDS = (GameDataSet)m_im.getInstance(INSTANCEID.GAMEDATASET);
			m_iGOP = (GameOptionDataSet)m_im.getInstance(INSTANCEID.GAMEOPTIONDATASET);
			m_sendMessage = (SendMessage)m_im.getInstance(INSTANCEID.SENDMESSAGE);
			// A fresh stack and no menu data, so the next open starts from the top menu.
			m_menuStack = new wrap.Stack();
			m_menuData = null;
			m_menuId = m_menuPos = m_dispTopPos = 0;
			m_bOpenFlag = m_isReturnMenu = m_isOpenSS = m_intact = false;
			m_selItemDataSet = m_selItemDataSetDressUpComp = m_selItemDataSetDressUpCompSP1 = m_selItemDataSetDressUpCompSP2 = null;
			m_selectItemCheckBox = null;
			m_compAndEquipMode = 0;
			m_msInfoDialog.Close();
			m_msCommentDialog.Close();
			m_numSelectDialog.cleanup();
		}

		public wrap.String getTypeName() { return new wrap.String("CItemWindow"); }
		public bool isOpenLayer() { return m_bOpenFlag; }
		public bool isReturnMenu() { return m_isReturnMenu; }

		public bool openLayer(int param)
		{
			// The first open without a prior cleanup fetches the services here.
			if (m_iGDS == null) cleanup();
			// Param 7 is stored as 2, while the switch below still uses the raw 7 to open the
			// boost list.
			m_openParam = param == 7 ? 2 : param;
			m_bOpenFlag = true;
			m_isReturnMenu = false;
			m_baseWindowEndType = 0;
			// Every open starts on the merged item categories; case 6 swaps in the dress-up list.
			m_categoryList = m_categoryList_item;
			// Added on each open and removed in exitLayer.
			m_iGDS.m_syncItemManager.addObserver(this);
			GuiManager.instance().addObj(m_base);
			// 窓の部品は描画の根 (GuiManager が作られると消える) に載るよう開く度に作る
			m_msInfoDialog.getBaseObject().release();
			m_msCommentDialog.getBaseObject().release();
			m_msInfoDialog = new MSPopupDialog();
			m_msCommentDialog = new MSPopupDialog();
			m_numSelectDialog = new UI_NumSelectDialog();
			m_itemInfoPanel = new UI_ItemInfoPanel();
			m_itemInfoPanel.initialize(true);
			m_itemSlider = new ListSlide();
			for (int i = 0; i < m_itemButton.Length; i++) m_itemButton[i] = new TouchRect("itemButton" + i);
			m_itemButton[5].setPos(iconSP1.m_posx, iconSP1.m_posy, 64, 64);
			m_itemButton[6].setPos(iconSP2.m_posx, iconSP2.m_posy, 64, 64);
			m_itemButton[12].setPos(380, 20, 80, 40);
			m_boostButton = new TouchRect("boost");
			// The boost button spans x 20 to 390 and the shortcut boost button x 400 to 460, both
			// at y 440 and 60 high.
			m_boostButton.setPos(LIST_X, 440, CHATRECT_SIZE_X - 70, CHATRECT_SIZE_Y);
			m_shortcutBoostButton = new TouchRect("boostShortcut");
			m_shortcutBoostButton.setPos(LIST_X + CHATRECT_SIZE_X - 60, 440, 60, CHATRECT_SIZE_Y);
			m_itemClose[0] = new CloseButton();
			m_itemClose[1] = new CloseButton();
			buttonOK = new ConfirmButton(m_base, GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME, GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME);
			buttonNG = new ConfirmButton(m_base, GuiImageIndex.IMAGE_NO.COMBINE_MARK_X, GuiImageIndex.IMAGE_NO.COMBINE_MARK_X);
			m_waitResult = false;
			// Cases 5 and 6 set m_itemCase before makeWindow; 2 and every other value open the
			// item menu.
			switch (param)
			{
			case 3: makeWindow(MID_WND_EQUIP); break;
			case 5: m_itemCase = 5; makeWindow(MID_CTG_DU_COMP_ITEM_CONFIRM_SP); break;
			case 6: m_itemCase = 1; m_categoryList = m_categoryList_dressup; m_selCategory = 0; makeWindow(MID_CTG_DU_SEP_ITEM_SELECT_SP); break;
			case 7: makeWindow(MID_CTG_BOOST_ITEM_WND); break;
			default: makeWindow(MID_WND_ITEM); break;
			}
			// Remembered so that showCommandResult can send comply and separate opens back to this
			// menu.
			m_menuIdAtOpen = m_menuId;
			return true;
		}

		public void closeLayer()
		{
			closeLayerIntactMode(false);
		}

		// intact: 子ウィンドウ (店, 修理) の下で開いたまま残す
		public void closeLayerIntactMode(bool intact)
		{
			m_intact = intact;
			// In intact mode only the flag is stored; the layer stays open with its dialogs as
			// they are.
			if (intact) return;
			m_bOpenFlag = false;
			// 登録の升を消し, 窓で置いたショートカットを保存する
			if (shortcutManager() != null) shortcutManager().deleteShortcutRegister();
			m_msInfoDialog.Close();
			m_msCommentDialog.Close();
			m_numSelectDialog.close();
		}

		public void setIntactMode(bool intact) { m_intact = intact; }
		public bool isIntactMode() { return m_intact; }

		public void exitLayer()
		{
			m_iGDS.m_syncItemManager.removeObserver(this);
			m_base.release();
			if (m_itemInfoPanel != null) m_itemInfoPanel.cleanup();
			// If a delete helper returns null, a new array of 13 keeps the indexing in the next
			// openLayer valid.
			m_itemSlider = Delete.delete_ListSlide(m_itemSlider);
			m_itemButton = Delete.delete_TouchRect(m_itemButton, m_itemButton.Length) ?? new TouchRect[13];
			m_menuData = null;
		}

		public bool proceed(float oneFrameSpeed)
		{
			// The result counts as arrived once GameDataSet clears m_ItemConnectFlg;
			// showCommandResult clears m_waitResult, so it runs once.
			if (m_waitResult && !m_iGDS.m_ItemConnectFlg) showCommandResult();
			// Counts down the key wait one step per frame until it reaches 0.
			if (m_keyWait > 0) m_keyWait--;
			if (m_itemInfoPanel != null) m_itemInfoPanel.proceed(oneFrameSpeed);
			m_numSelectDialog.proceed(oneFrameSpeed, false);
			return m_bOpenFlag;
		}

		public void draw(Graphics g)
		{
			GuiManPushData push = GuiManager.pushSetting("drawLib", 100, m_base);
			int rows = m_menuData == null ? 0 : m_menuData.Length;
			// The slider is rebuilt whenever its row count no longer matches m_menuData, for
			// example after an item list shrank.
			if (m_itemSlider.objectNum() != rows) itemWindowSetUp(m_itemCase);
			// Comply and separate opens and the category case draw categories, the boost list
			// draws its own top, and everything else draws the item list.
			if (m_openParam == 5 || m_openParam == 6 || m_itemCase == 0) itemCtgDraw(g);
			else if (m_itemCase == ITEMSCREEN_CASE_BOOSTLIST) menuTopDraw(g);
			else itemDraw(g);
			GuiManager.drawString(m_stTitle, 240, 40, 10, GuiManager.ANC_CC);
			if (m_menuId == MID_CTG_ITEM_DETAILS && m_itemInfoPanel != null) m_itemInfoPanel.draw(g, 20, 80, 20);
			if (m_msCommentDialog.IsOpen()) m_msCommentDialog.Draw(g, false, 0, 0);
			if (m_msInfoDialog.IsOpen()) m_msInfoDialog.Draw(g, false, 0, 0);
			if (m_numSelectDialog.isOpen()) m_numSelectDialog.draw(g, 40);
			GuiManager.popSetting(push);
		}

		public void rotateSetting()
		{
			itemWindowSetUp(m_itemCase);
		}

		// ISyncItemManagerObserver: 持ち物が変わったら今の一覧を作り直す
		public void onSyncItemList()
		{
			refreshList();
		}

		public void onSyncItemOperation(int operation, long itemId)
		{
			refreshList();
		}

		private void refreshList()
		{
			if (!m_bOpenFlag) return;
			// The selected item is fetched again by instance id from the current item list.
			if (m_selItemDataSet != null) m_selItemDataSet = m_iGDS.findItemDataSet(m_selItemDataSet.lItemId);
			if (m_menuId == MID_CTG_ITEM_LIST || m_menuId == MID_CTG_DU_ITEM_WND || m_menuId == MID_CTG_ITEM_DU_SEP_WND)
			{
				makeCategoryItemList();
				makeCategoryItemListMenu(MID_CTG_ITEM_SELECT);
				// Clamps the cursor: with 5 rows left, position 7 becomes 4, and an empty list
				// gives 0.
				if (m_menuData != null && m_menuPos >= m_menuData.Length) m_menuPos = Math.Max(0, m_menuData.Length - 1);
				itemWindowSetUp(m_itemCase);
			}
			else if (m_menuId == MID_CTG_ITEM_CONFIRM)
			{
				// 品の状態で並ぶ命令が変わる (装備 / 外す) ので, 積まずに作り直す
				m_menuId = 0;
				makeWindow(MID_CTG_ITEM_CONFIRM);
			}
			else if (m_menuId == MID_CTG_BOOST_ITEM_WND)
			{
				// 付けた印は作り直した一覧でも同じ品 (id) に残す
				BoostListItem[] old = m_selectItemCheckBox ?? new BoostListItem[0];
				makeBoostItemList();
				foreach (BoostListItem b in m_selectItemCheckBox)
					b.m_check = Array.Exists(old, o => o.m_check && o.m_itemDataSet.lItemId == b.m_itemDataSet.lItemId);
				itemWindowSetUp(ITEMSCREEN_CASE_BOOSTLIST);
			}
		}

		// ---- 一覧の状態 ----

		void adjustDispTopPos()
		{
			// Keeps the cursor inside the visible window. With top 0 and 6 rows, position 8 gives
			// top 3; with top 3, position 1 gives top 1.
			if (m_menuPos < m_dispTopPos) m_dispTopPos = m_menuPos;
			if (m_menuPos >= m_dispTopPos + m_dispNumMax) m_dispTopPos = m_menuPos - m_dispNumMax + 1;
			if (m_dispTopPos < 0) m_dispTopPos = 0;
		}

		void keyWaitSet(int frames) { m_keyWait = frames; }

		bool baseMenuWindowAnimPlay() { return false; }

		bool isItemConnectFlg() { return m_iGDS.m_ItemConnectFlg; }

		// 結果を待つ. 届いたら (proceed) 一覧へ戻して結果の知らせを出す
		void waitDressUpCommandResult() { m_iGDS.m_ItemConnectFlg = true; m_waitResult = true; }
		/// <summary>
		/// A null OK message makes showCommandResult show the server's result text.
		/// </summary>
		void waitExchangeCommandResult() { m_stDressUpOKMessage = null; waitDressUpCommandResult(); }

		private void showCommandResult()
		{
			m_waitResult = false;
			SyncItemManager sync = m_iGDS.m_syncItemManager;
			// On success (last result 0) with a non-empty OK message, that message is shown;
			// otherwise the server's result text.
			wrap.String st = sync.getLastResult() == 0 && m_stDressUpOKMessage != null && m_stDressUpOKMessage.Length() > 0 ? m_stDressUpOKMessage : sync.getLastResultMessage();
			m_dressUpMode = 0;
			m_exchangeMode = 2;
			m_compAndEquipMode = 0;
			// The stack is emptied, so going back starts fresh from the menu made below.
			m_menuStack = new wrap.Stack();
			m_menuId = 0;
			// Comply and separate opens return to the menu they opened on; all others go to the
			// item menu.
			makeWindow(m_openParam == 5 || m_openParam == 6 ? m_menuIdAtOpen : MID_WND_ITEM);
			m_msInfoDialog.Clear((int)MSPopupDialog.DISPLAY_SETTING.DRAW_STRING);
			dialogPosSet(m_msInfoDialog);
			m_msInfoDialog.SetString(st);
			m_msInfoDialog.SetCustomSelect(true);
			m_msInfoDialog.SetButtonNum(1);
			m_msInfoDialog.SetButtonText(0, util.Util.getGameMessage(851));
			m_msInfoDialog.SetSelectIndex(0);
			m_msInfoDialog.Open();
		}

		// 今の行から選択中のカテゴリ・アイテムを決める. 一覧の「選ぶ」はその場で確認メニューへ進める
		void onMenuChanged()
		{
			// A missing menu or an out-of-range position changes nothing.
			if (m_menuData == null || m_menuPos < 0 || m_menuPos >= m_menuData.Length) return;
			MenuData row = m_menuData[m_menuPos];
			switch (m_menuId)
			{
			case MID_WND_ITEM:
			case MID_WND_EQUIP:
			case MID_WND_GEAR:
				// On the category menus, the row index is the category index.
				m_selCategory = m_menuPos;
				m_itemCase = 0;
				break;
			case MID_CTG_ITEM_LIST:
			case MID_CTG_DU_ITEM_WND:
			case MID_CTG_ITEM_DU_SEP_WND:
			case MID_CTG_BOOST_ITEM_WND:
				m_selItemIdx = m_menuPos;
				m_selItemDataSet = getItemDataSet(m_menuPos);
				break;
			case MID_CTG_DU_COMP_ITEM_WND:
			case MID_CTG_DU_ITEM_WND_MODE_B:
				m_selItemDataSetDressUpComp = getItemDataSet(m_menuPos);
				break;
			case MID_CTG_ITEM_SELECT:
				// While isPrevWindow is set, the select row does not advance.
				if (isPrevWindow) break;
				// 選んだ一覧の行を戻り先にして, その品の命令のメニューへ
				MenuPushData back = (MenuPushData)m_menuStack.pop();
				m_menuId = back.m_menuId;
				m_menuPos = back.m_menuPos;
				m_selItemDataSet = getItemDataSet(m_menuPos);
				makeWindow(MID_CTG_ITEM_CONFIRM);
				break;
			}
			if (m_menuId == MID_CTG_ITEM_DETAILS) refreshItemDetails();
		}

		void returnCategoryWindow(bool keepPos)
		{
			// The selected item is fetched again by id, keeping the old object if none is found;
			// with no selection, -1 is looked up.
			m_selItemDataSet = m_iGDS.findItemDataSet(m_selItemDataSet == null ? -1L : m_selItemDataSet.lItemId) ?? m_selItemDataSet;
			if (!keepPos) m_menuPos = 0;
		}

		void returnDressUpList()
		{
			m_itemScreenSelectItemNum = -1;
			makeWindow(-1);
		}

		void itemWindowSetUp(int itemCase)
		{
			// Leaving case 2, the equip list with the shortcut register, turns the register off.
			if (m_itemCase == 2 && itemCase != 2 && shortcutManager() != null) shortcutManager().shortcutRegisterEnable(false);
			m_itemCase = itemCase;
			if (m_itemSlider == null) m_itemSlider = new ListSlide();
			m_itemSlider.setup(m_base, m_menuData == null ? 0 : m_menuData.Length, 1);
			// The visible area is MENU_YMAX rows tall, with each button the full list width.
			m_itemSlider.areaSet(LIST_X, LIST_Y, LIST_W, ROW_H * MENU_YMAX, LIST_W, ROW_H);
			m_flagNoItem = m_menuData == null || m_menuData.Length == 0;
		}

		void compListSetUp(int listCase) { itemWindowSetUp(listCase); }
		void createEquipPartsWindow_SmartPhone() { itemWindowSetUp(0); }
		void createEquipItemWindow_SmartPhone()
		{
			itemWindowSetUp(2);
			ShortcutManager2 sm = shortcutManager();
			if (sm == null) return;
			// 横画面 (高さ 480) では一覧の下が画面の外なので右下に置く
			if (miveVan.ResolutionSetting.RotateScreenNormal()) sm.initShortcutRegister(m_base, REGISTER_X, REGISTER_Y);
			else sm.initShortcutRegister(m_base, miveVan.LayoutObject.VirtualScrWidth - GuiImage.getW(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_WINDOW),
				miveVan.LayoutObject.VirtualScrHeight - GuiImage.getH(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_WINDOW));
			sm.shortcutRegisterEnable(true);
		}

		/// <summary>
		/// Null when GameDataSet has no main UI; the callers here check for it.
		/// </summary>
		private ShortcutManager2 shortcutManager() { return m_iGDS.m_MainUI == null ? null : m_iGDS.m_MainUI.m_shortcutManager2; }
		void createEquipConfirmWindow_SmartPhone() { itemWindowSetUp(0); }

		// ---- 一覧を作る ----

		ItemDataSet getItemDataSet(int idx)
		{
			return idx >= 0 && idx < m_categoryItemList.size() ? (ItemDataSet)m_categoryItemList.elementAt(idx) : null;
		}

		// 選択中カテゴリのアイテム. 0x1FF ドレスアップ, 0x2FF キット類, 0x200 それ以外の使用品, 0x1nn 装備位置 nn に付けられる装備
		void makeCategoryItemList()
		{
			m_categoryItemList = new RowItems();
			// No item list, no category list, or a selected category past the end leaves the list
			// empty.
			if (m_iGDS.m_itemList == null || m_categoryList == null || m_selCategory >= m_categoryList.Length) return;
			int code = m_categoryList[m_selCategory].m_category;
			foreach (ItemDataSet d in m_iGDS.m_itemList)
				if (d != null && m_iGDS.isItemInCategory(d, code)) m_categoryItemList.addElement(d);
		}

		void makeCategoryDressUpCompItemList()
		{
			m_categoryItemList = new RowItems();
			if (m_iGDS.m_itemList == null) return;
			foreach (ItemDataSet d in m_iGDS.m_itemList)
				if (d != null && d != m_selItemDataSet && d.isDressUpFlagComp() && d.isCategoryEquip()) m_categoryItemList.addElement(d);
		}

		void makeCategoryItemListMenu(int execId)
		{
			int n = m_categoryItemList.size();
			m_menuData = new MenuData[n];
			for (int i = 0; i < n; i++)
			{
				ItemDataSet d = (ItemDataSet)m_categoryItemList.elementAt(i);
				MenuData m = new MenuData(d.getName(), execId);
				m.m_lItemId = d.lItemId;
				m.m_EquipFlag = d.nEquipPoint != 0;
				m.m_category = m_categoryList[m_selCategory].m_category;
				// The count shows only when it is above 1: a stack count of 5 times an item number
				// of 2 shows x10.
				if (d.getStackCnt() * d.getItemNum() > 1) m.m_extName = new wrap.String("x" + d.getStackCnt() * d.getItemNum());
				if (d.getDressUpItemName().Length() > 0)
				{
					m.m_extName2 = d.getDressUpItemName();
					m.m_DressUpItemName = d.getDressUpItemName();
				}
				m_menuData[i] = m;
			}
			m_flagNoItem = n == 0;
		}

		void makeCompList(int category, bool isComp)
		{
			m_selCategory = category;
			makeCategoryItemList();
			makeCategoryItemListMenu(isComp ? MID_CTG_DU_COMP_ITEM_SELECT : MID_CTG_ITEM_SELECT);
		}

		// ブースト (使用即時) の一覧. 使用制限に掛かるものは選べない
		void makeBoostItemList()
		{
			m_categoryItemList = new RowItems();
			if (m_iGDS.m_itemList != null)
				foreach (ItemDataSet d in m_iGDS.m_itemList)
					if (d != null && m_iGDS.getItemCategoryFromShortcut(d) == GameDataSet.SHORTCUT_ITEM_CATEGORY_BOOST) m_categoryItemList.addElement(d);
			int n = m_categoryItemList.size();
			m_selectItemCheckBox = new BoostListItem[n];
			m_menuData = new MenuData[n];
			for (int i = 0; i < n; i++)
			{
				ItemDataSet d = (ItemDataSet)m_categoryItemList.elementAt(i);
				// Items that fail the use limit are listed but disabled, so their mark cannot be
				// toggled.
				m_selectItemCheckBox[i] = new BoostListItem { m_itemDataSet = d, disable = !m_iGDS.checkUseItemLimit(d, false) };
				m_menuData[i] = new MenuData(d.getName(), MID_CTG_BOOST_ITEM_WND);
				m_menuData[i].m_lItemId = d.lItemId;
				m_menuData[i].m_enable = !m_selectItemCheckBox[i].disable;
			}
			m_stTitle = util.Util.getGameMessage(9901);
			m_flagNoItem = n == 0;
		}

		int compItemCategoryGet(ItemDataSet item)
		{
			// Returns the first comply category that holds the item, or 0 when none does, which is
			// the same as the first category.
			for (int i = 0; m_categoryList_comp != null && i < m_categoryList_comp.Length; i++)
				if (m_iGDS.isItemInCategory(item, m_categoryList_comp[i].m_category)) return i;
			return 0;
		}

		// ---- 毎フレームの補助 ----

		// タッチの一覧: 行を叩くとキーの決定と同じ. ブースト一覧では行の印を切り替え、OK で確認を開く. false で閉じる
		bool itemTouchPlay(MultiKeyInput mkeyInp)
		{
			// The close button returns false so the caller closes the window.
			if (m_itemClose[0].pushCheck())
			{
				m_isReturnMenu = false;
				return false;
			}
			int row = touchedRow();
			if (m_menuId == MID_CTG_BOOST_ITEM_WND)
			{
				// A tap toggles the row's mark unless the row is disabled.
				if (row >= 0 && m_selectItemCheckBox != null && !m_selectItemCheckBox[row].disable)
					m_selectItemCheckBox[row].m_check = !m_selectItemCheckBox[row].m_check;
				// The boost button or SELECT opens the confirm even when no row is marked.
				if (m_boostButton.hitCheck() == 4 || mkeyInp.oneCheckKey(InputManager.KeyCode.SELECT))
				{
					m_msInfoDialog.Clear((int)MSPopupDialog.DISPLAY_SETTING.DRAW_STRING);
					dialogPosSet(m_msInfoDialog);
					m_msInfoDialog.SetString(util.Util.getGameMessage(583));
					m_msInfoDialog.SetCustomSelect(true);
					m_msInfoDialog.SetSelectIndex(0);
					m_msInfoDialog.Open();
				}
				return true;
			}
			// Taps outside the rows, or on disabled rows, are ignored.
			if (row < 0 || m_menuData == null || !m_menuData[row].m_enable) return true;
			m_menuPos = row;
			onMenuChanged();
			int exec = m_menuData[row].m_execId;
			// For select rows, this stores the item's index in GameDataSet's full item list, not
			// the row number.
			if (exec == MID_CTG_ITEM_SELECT) m_itemListIndexListSelIdx = m_iGDS.indexOfItemDataSet(m_menuData[row].m_lItemId);
			makeWindow(exec);
			return true;
		}

		private int touchedRow()
		{
			if (m_itemSlider == null || m_menuData == null) return -1;
			// Only rows in the slider's visible range, capped at the menu length, are tested, each
			// with a new touch rect at that row's rectangle.
			for (int i = m_itemSlider.m_listSliderUD.counter; i < m_itemSlider.m_listSliderUD.disp_end && i < m_menuData.Length; i++)
			{
				int x = 0, y = 0, w = 0, h = 0;
				m_itemSlider.getButtonRect(i, ref x, ref y, ref w, ref h);
				TouchRect t = new TouchRect("row");
				t.setParent(m_base);
				t.setPos(x, y, w, h);
				if (t.hitCheck() == 4) return i;
			}
			return -1;
		}

		void compPlay(int menuId)
		{
			int row = touchedRow();
			if (row < 0) return;
			m_menuPos = row;
			// A category row picks the comply category and opens its list; a list row picks the
			// target item and opens its info screen.
			if (menuId == MID_CTG_DU_COMP_ITEM_CATEGORY_A || menuId == MID_CTG_DU_COMP_ITEM_CATEGORY_B)
			{
				m_compCategory = row;
				makeWindow(menuId == MID_CTG_DU_COMP_ITEM_CATEGORY_B ? MID_CTG_DU_COMP_ITEM_LIST_B : MID_CTG_DU_COMP_ITEM_LIST_M);
			}
			else
			{
				m_targetItemSelIdx = row;
				makeWindow(menuId == MID_CTG_DU_COMP_ITEM_LIST_B ? MID_CTG_DU_COMP_ITEM_INFO_B : MID_CTG_DU_COMP_ITEM_INFO_M);
			}
		}

		// 情報画面: OK でその品を左 (B) か右 (M) の枠に入れて確認画面へ戻る
		void compInfoPlay(int menuId)
		{
			// Acts only once OK is selected, and resets the button so one press is used once.
			if (buttonOK == null || !buttonOK.isSelected()) return;
			buttonOK.reset();
			ItemDataSet item = getItemDataSet(m_targetItemSelIdx);
			if (menuId == MID_CTG_DU_COMP_ITEM_INFO_B) m_selItemDataSetDressUpCompSP1 = item;
			else m_selItemDataSetDressUpCompSP2 = item;
			m_menuStack = new wrap.Stack();
			m_menuId = 0;
			makeWindow(MID_CTG_DU_COMP_ITEM_CONFIRM_SP);
		}

		void procDressUp() { itemTouchPlay(m_iGDS.m_multiKeyInput); }
		void procEquip2() { itemTouchPlay(m_iGDS.m_multiKeyInput); }

		// 一覧の下のショートカット登録: パレットを選び, 升を叩くと今の行の品をその升に置く
		bool itemDialogPlay(MultiKeyInput mkeyInp)
		{
			ShortcutManager2 sm = shortcutManager();
			// Works only in case 2 with a register, and only when no dialog is open.
			if (m_itemCase != 2 || sm == null || m_msInfoDialog.IsOpen() || m_numSelectDialog.isOpen()) return false;
			int pallet = sm.touchRegisterPalletButton();
			// A palette tap just switches the palette and uses up the input.
			if (pallet >= 0)
			{
				m_shortcutPalletNo = pallet;
				return true;
			}
			int slot = sm.touchRegisterShortcutButton();
			// Placing needs a tapped slot, a selected item and a current row that can go on a
			// shortcut; the item is placed by its source id.
			if (slot < 0 || m_selItemDataSet == null || !itemUseCheck(m_menuPos)) return false;
			sm.setShortcutItem(m_shortcutPalletNo, slot, m_selItemDataSet.nItemSrcId);
			return true;
		}

		void itemDialogDraw(Graphics g) { }

		void refreshItemDetails()
		{
			ItemDataSet d = m_menuId == MID_CTG_DU_COMP_ITEM_DETAILS ? m_selItemDataSetDressUpComp : m_selItemDataSet;
			if (d == null || m_itemInfoPanel == null) return;
			m_itemInfoPanel.setup(d, d.isCategoryEquip(), false, true, 3, m_iGOP != null && m_iGOP.isThumbnail(),
				m_iGDS.m_myStatus.GetLevel(), m_iGDS.m_myStatus.GetClassBit(), m_iGDS.m_myStatus.GetSexBit(), 440, 560);
		}

		// キットの数の欄 (コンプライ・セパレートの画面で描く数を今の所持数にする)
		void refreshDressUpKitDialog() { }

		// ---- 描画の補助 ----

		void drawSliderButtonName(ListSlide slider, int row, wrap.String name, int rgb, int x, int y, int layer, bool equipFlag)
		{
			// Equipped rows shift the name 20 to the right to make room for the mini icon.
			slider.buttonMsg(row, name, rgb, x + (equipFlag ? 20 : 0), y, layer);
			if (equipFlag) slider.subImageDraw(row, GuiImageIndex.IMAGE_NO.EQUIP_MINIICON, x, y, layer);
		}

		void itemIconDraw(int row, ItemDataSet item, int layer)
		{
			// When no thumbnail is drawn, the normal item icon is drawn inside the row instead.
			if (!drawThumbnailImage(item, m_itemSlider, row, 4, 4))
			{
				int x = 0, y = 0, w = 0, h = 0;
				m_itemSlider.getButtonRect(row, ref x, ref y, ref w, ref h);
				DrawItemUtility.itemIconDraw(m_iGDS, item, item.nEquipPoint != 0, x + 4, y + 4, false, layer);
			}
		}

		void othersIconDraw(int row, GuiImageIndex.IMAGE_NO no) { m_itemSlider.imageDraw(row, no, 4, 4, 0); }

		void drawEquipPointIcon(int row, ItemDataSet item)
		{
			int p = item.convEquipPoint(item.getSrcEquipPointBit());
			// An equip point p of 1 or more picks the image at offset p-1 from R_HAND; 0 or less
			// draws nothing.
			if (p > 0) m_itemSlider.subImageDraw(row, GuiImageIndex.IMAGE_NO.EQUIP_PARTS_R_HAND + (p - 1), LIST_W - 60, 8, 0);
		}

		bool drawThumbnailImage(ItemDataSet item, ListSlide slider, int row, int x, int y)
		{
			return DrawItemUtility.drawThumbnailImage(m_iGDS, item, item != null && item.nEquipPoint != 0, slider, row, 0, x, y, m_iGOP != null && m_iGOP.isThumbnail(), 0);
		}

		void downloadDispThumnail(ListSlide slider) { }

		// ---- 判定 ----

		bool equipCheck(ItemDataSet item)
		{
			return item.checkEquipLimit(m_iGDS.m_myStatus.GetLevel(), m_iGDS.m_myStatus.GetSexBit(), m_iGDS.m_myStatus.GetClassBit());
		}

		// 行のアイテムをショートカットに置けるか
		bool itemUseCheck(int row)
		{
			ItemDataSet d = getItemDataSet(row);
			// An item can go on a shortcut when its shortcut category is non-negative.
			return d != null && m_iGDS.getItemCategoryFromShortcut(d) >= 0;
		}

		bool clearTempEquipInfoList() { return false; }
		void renewCharaModelEquip() { }

		// ---- 文 ----

		wrap.String getDUCompItemName() { return util.Util.getGameMessage(2); }
		wrap.String getDUSepItemName() { return util.Util.getGameMessage(3); }

		wrap.String makeGotoShopMessage(bool comp)
		{
			return Utilwl3d.replaceString(util.Util.getGameMessage(9902), "<ITEM_NAME>", comp ? getDUCompItemName() : getDUSepItemName());
		}

		wrap.String makeShopComment(bool comp)
		{
			return Utilwl3d.replaceString(util.Util.getGameMessage(599), "<ITEM_NAME>", comp ? getDUCompItemName() : getDUSepItemName());
		}

		void dialogPosSet(UI_MessageDialog dialog) { dialogPosSet(dialog, 240, 360); }

		void dialogPosSet(UI_MessageDialog dialog, int x, int y)
		{
			// ITEMSUB_DIALOG_Y serves as the width, giving a 400 by 120 box centred on (x,y); the
			// default centre (240,360) puts its top left at (40,300).
			dialog.SetSize(ITEMSUB_DIALOG_Y, 120);
			dialog.SetXY(x - ITEMSUB_DIALOG_Y / 2, y - 60);
		}

		// 捨てる数の確認 (メニュー 514). 決定で m_deleteItemNum 個を捨てる
		void openItemSellConfirm()
		{
			// Setting the menu id makes the next decision on this dialog count as the drop
			// confirm.
			m_menuId = MID_CTG_ITEM_DROP_CONFIRM;
			wrap.String st = Utilwl3d.replaceString(util.Util.getGameMessage(584), "<ITEM_NAME>",
				new wrap.String((m_selItemDataSet == null ? "" : m_selItemDataSet.getNameWithDU().ToString()) + " x" + m_deleteItemNum));
			m_msInfoDialog.Clear((int)MSPopupDialog.DISPLAY_SETTING.DRAW_STRING);
			dialogPosSet(m_msInfoDialog);
			m_msInfoDialog.SetString(st);
			m_msInfoDialog.SetCustomSelect(true);
			m_msInfoDialog.SetSelectIndex(0);
			m_msInfoDialog.Open();
		}
	}
}

/*
 * Implements the list side of the item dialog. setListMode stores the mode's source items, storage
 * contents and price unit. setItemList filters the chosen source by category into
 * m_categoryItemList, and drawItemList_Unity feeds that array to a ListSlide. A tap there becomes
 * a category choice, a bulk check toggle or a move to the select screen. The bulk check array
 * matches m_categoryItemList by index; the receipt and storage checks walk it to count needed
 * slots and stack limits at the destination. Confirmation and error dialogs and the decide flag
 * report results to the owner, which reads them through getDecideParam.
 */
namespace drawLib
{
	using System;
	using misaRex;
	using util;
	using wl3d;

	/// <summary>
	/// UI_ItemListDialog の残り: 一覧と選択, 受取・倉庫の枠の検査, 一括のチェック, 小ダイアログ, 価格の単位, 試着.
	/// 持ち主の窓は setListMode で種類と品を渡してから Open する.
	/// </summary>
	public partial class UI_ItemListDialog
	{
		/// <summary>一括売却・受取のチェック欄 (その行の何個・何件を選んだか).</summary>
		public class t_BulkSellDataSet
		{
			public bool m_check;
			public int m_stackCnt;
			public int m_itemNum;
			public bool m_stackable;
		}

		public class ButtonInfo
		{
		}

		public enum PRICE_UNIT { NONE, MONEY, ACCOUNT_POINT, MEDAL }

		/// <summary>
		/// Set by limitDialogSet and cleared in limitDialogPlay once the dialog reports closed.
		/// </summary>
		private bool m_limitDialogOpen;
		// 持ち主の窓の知らせが開いている (このフレームに閉じたものも含む) 間, 一覧はタップを取らない
		private bool m_ownerDialogOpen;
		public void setOwnerDialogOpen(bool open) { m_ownerDialogOpen = open; }

		/// <summary>一覧の種類 (LIST_MODE_*) と並べる品. 倉庫なら storage に倉庫の中身.</summary>
		public void setListMode(int listMode, ItemDataSet[] items, ItemDataSet[] storage, int storageSlotMax)
		{
			m_nListMode = listMode;
			// Each mode writes only its own list field, while the storage values are stored for
			// every mode.
			if (isBuyListMode()) m_vendorItemList = items;
			else if (isDeliveryMode()) { m_deliveryItemList = items; m_deliveryItemNum = items == null ? 0 : items.Length; }
			else if (isTradeListMode()) m_tradeItemList = items;
			else m_itemList = items;
			m_storageItemList = storage;
			m_storageItemSlotMax = storageSlotMax;
			m_storageItemUsedSlotNum = storage == null ? 0 : storage.Length;
			m_dispStorageMode = listMode == LIST_MODE_STORAGE_OUT;
			// Pay-item vendor prices are in account points and medal trade in medals; other buy
			// and sell modes use money, and all others NONE. Both of the first two are also buy
			// modes, so the order of the tests matters.
			m_priceUnit = listMode == LIST_MODE_PAYITEM_VENDOR ? PRICE_UNIT.ACCOUNT_POINT : listMode == LIST_MODE_MEDAL_TRADE ? PRICE_UNIT.MEDAL : isBuyListMode() || isListModeSell() ? PRICE_UNIT.MONEY : PRICE_UNIT.NONE;
		}

		public int getSelectNum() { return m_selectNum; }
		/// <summary>IsDecide の時の決定 (DECIDE_PARAM_*): 受取所の「はい」は INVENTORY, 一覧の閉じるボタンは RETURN.</summary>
		public int getDecideParam() { return m_decideParam; }

		// ---- 一覧 ----

		private ItemDataSet[] sourceList()
		{
			if (isBuyListMode()) return m_vendorItemList;
			if (isDeliveryMode()) return m_deliveryItemList;
			if (isTradeListMode()) return m_tradeItemList;
			if (m_nListMode == LIST_MODE_STORAGE_OUT) return m_storageItemList;
			// Other modes use m_itemList. They fall back to the game data's list only when
			// m_itemList is null and m_iGDS is set.
			return m_iGDS == null ? m_itemList : (m_itemList ?? m_iGDS.m_itemList);
		}

		private void setItemList(bool keepPos, bool filter)
		{
			// A null source is treated as an empty list.
			ItemDataSet[] src = sourceList() ?? new ItemDataSet[0];
			System.Collections.Generic.List<ItemDataSet> list = new System.Collections.Generic.List<ItemDataSet>();
			// m_selCategory is clamped, so an index out of range picks the first or last category.
			CategoryData cat = m_categoryList[Math.Max(0, Math.Min(m_selCategory, m_categoryList.Length - 1))];
			foreach (ItemDataSet d in src)
				if (d != null && (!filter || !m_useCategory || inCategory(d, cat))) list.Add(d);
			m_categoryItemList = list.ToArray();
			m_listDataNum = m_categoryItemList.Length;
			// The position resets to the top unless keepPos is set and the old position is still
			// inside the new length.
			if (!keepPos || m_listPos >= m_listDataNum) { m_listPos = 0; m_listTop = 0; }
		}

		// resBit: 0 通常, 1 装備, 2 使用 (0 で全表示). effectCategory: 装備位置, 255 は特殊
		private static bool inCategory(ItemDataSet d, CategoryData c)
		{
			// Equip categories match by equip slot, or by the dress-up flag when effectCategory is
			// 255. Use categories with 255 take only dress-up, repair and forge kits, while other
			// use categories take only non-kits.
			if (c.filterBit == CATEGORY_FILTER_BIT_ALL) return true;
			if (d.getCategory() != c.resBit) return false;
			if (c.resBit == GameDataSet.ITEM_CATEGORY_EQUIP) return c.effectCategory == 255 ? d.isDressUpFlag() : d.convEquipPoint(d.getSrcEquipPointBit()) == c.effectCategory;
			if (c.resBit == GameDataSet.ITEM_CATEGORY_USE) return (c.effectCategory == 255) == (d.isDressUpKit() || d.isRepairKit() || d.isForgeKit());
			return true;
		}

		private void makeCategoryList(bool keepPos, bool filter)
		{
			System.Collections.Generic.List<wrap.String> names = new System.Collections.Generic.List<wrap.String>();
			// Only categories whose filterBit meets m_categoryFilter get a name, so name indexes
			// differ from m_categoryList indexes.
			for (int i = 0; i < m_categoryList.Length; i++)
				if ((m_categoryFilter & m_categoryList[i].filterBit) != 0) names.Add(Util.getGameMessage(m_categoryList[i].strno));
			m_categoryNameStr = names.ToArray();
			if (!keepPos) m_selCategoryIndex = 0;
		}

		private void setUseCategory(bool use) { m_useCategory = use; }
		private void setBulkMode(bool bulk) { m_bulkMode = bulk; }
		public bool isBulkMode() { return m_bulkMode; }

		private void setDecide(bool decide, int param)
		{
			m_bDecideFlag = decide;
			m_decideParam = param;
		}

		public ItemDataSet getSelItemData() { return m_selItemData; }

		private void setSelItemData(ItemDataSet item, int pos)
		{
			m_selItemData = item;
			m_listPos = pos;
			// The info panel is set up again only when checkUpdate returns true. A null item
			// leaves the panel as it was.
			if (item != null && m_itemInfoPanel != null && m_itemInfoPanel.checkUpdate(item))
				m_itemInfoPanel.setup(item, item.isCategoryEquip(), false, true, 3, m_iGOP != null && m_iGOP.isThumbnail(),
					m_iGDS.m_myStatus.GetLevel(), m_iGDS.m_myStatus.GetClassBit(), m_iGDS.m_myStatus.GetSexBit(), ITEMDIALOG_SIZE_X, ITEMDIALOG_SIZE_Y);
		}

		public ItemDataSet getSelectItem() { return getSelectItem(m_listPos); }

		public ItemDataSet getSelectItem(int pos)
		{
			// Returns null for a position outside the filtered list or before it is built.
			return m_categoryItemList != null && pos >= 0 && pos < m_categoryItemList.Length ? m_categoryItemList[pos] : null;
		}

		private int getItemInfoFlag() { return itemInfoFlag; }
		private void setItemInfoFlag(int flag) { itemInfoFlag = flag; }

		// ---- 種類 ----

		public bool isDeliveryMode() { return m_nListMode == LIST_MODE_DELI || m_nListMode == LIST_MODE_BULKDELI; }
		public bool isBuyListMode() { return m_nListMode == LIST_MODE_BUY || m_nListMode == LIST_MODE_PAYITEM_VENDOR || m_nListMode == LIST_MODE_MEDAL_TRADE; }
		public bool isListModeSell() { return m_nListMode == LIST_MODE_SELL || m_nListMode == LIST_MODE_BULKSELL; }
		public bool isTradeListMode() { return m_nListMode == LIST_MODE_TRADE || m_nListMode == LIST_MODE_TRADE_TO || m_nListMode == LIST_MODE_TRADE_FROM || m_nListMode == LIST_MODE_PRESENT; }
		// 数を選んで決める種類か (買う・売る・受け取る・倉庫)
		private bool isStackSet() { return m_nListMode != LIST_MODE_NONE && !isTradeListMode(); }

		// ---- 一括のチェック ----

		private void initializeSellCheckBox()
		{
			int n = m_categoryItemList == null ? 0 : m_categoryItemList.Length;
			// One unchecked entry per filtered item, matched to m_categoryItemList by index.
			m_selectItemCheckBox = new t_BulkSellDataSet[n];
			for (int i = 0; i < n; i++) m_selectItemCheckBox[i] = new t_BulkSellDataSet();
		}

		private void changeSellCheckBox(int pos, bool check, int stackCnt, int itemNum, bool stackable)
		{
			// Positions outside the check array are ignored.
			if (m_selectItemCheckBox == null || pos < 0 || pos >= m_selectItemCheckBox.Length) return;
			t_BulkSellDataSet c = m_selectItemCheckBox[pos];
			c.m_check = check;
			c.m_stackCnt = stackCnt;
			c.m_itemNum = itemNum;
			c.m_stackable = stackable;
		}

		// ---- 枠の検査 ----

		public int getPlayerItemSlotMax() { return m_iGDS.getItemSlotMax(); }
		public int getPlayerItemUsedSlotNum() { return m_iGDS.getItemUsedSlotNum(); }
		public int getStorageItemSlotMax() { return m_storageItemSlotMax; }
		public int getStorageItemUsedSlotNum() { return m_storageItemUsedSlotNum; }

		// 元番号 src を何個持っているか (束の個数の和). 持っていなければ -1
		private int getHaveStackItemNum(int src)
		{
			int n = countStack(m_iGDS.m_itemList, src);
			// Turns a count of 0 into -1.
			return n > 0 ? n : -1;
		}

		// 持ち物 (倉庫) の src の束にあと何個積めるか
		private int countPlayerStackCnt(int src) { return stackRoom(m_iGDS.m_itemList, src); }
		private int countStorageStackCnt(int src) { return stackRoom(m_storageItemList, src); }

		private static int countStack(ItemDataSet[] list, int src)
		{
			int n = 0;
			// Adds stack count times item number for each entry with this source id. For example,
			// entries of 3x1 and 5x1 give 8.
			if (list != null) foreach (ItemDataSet d in list) if (d != null && d.nItemSrcId == src) n += d.getStackCnt() * d.getItemNum();
			return n;
		}

		private static int stackRoom(ItemDataSet[] list, int src)
		{
			int max = 0;
			// The stack limit is taken from the last matching entry. With limit 10 and 8 held, the
			// room is 2; it never goes below 0, and no matching entry gives 0.
			if (list != null) foreach (ItemDataSet d in list) if (d != null && d.nItemSrcId == src) max = d.getMaxStackCnt();
			return System.Math.Max(0, max - countStack(list, src));
		}

		private int countRecepitNum()
		{
			int n = 0;
			// A checked stackable row counts as one, and a non-stackable row as its item count.
			if (m_selectItemCheckBox != null) foreach (t_BulkSellDataSet c in m_selectItemCheckBox) if (c.m_check) n += c.m_stackable ? 1 : c.m_itemNum;
			return n;
		}

		// チェックした分を持ち物に受け取れるか. 件数が空き枠を超えると CNT_ERR (max に空き枠), 束の上限を超えると STACK_ERR,
		// 性別の合わない装備は SEX_ERR
		private int checkReceipt(ref int max)
		{
			// max always receives the free slot count, even when an earlier error is returned.
			int free = getPlayerItemSlotMax() - getPlayerItemUsedSlotNum();
			max = free;
			int need = 0;
			for (int i = 0; m_selectItemCheckBox != null && i < m_selectItemCheckBox.Length; i++)
			{
				t_BulkSellDataSet c = m_selectItemCheckBox[i];
				ItemDataSet d = getSelectItem(i);
				if (!c.m_check || d == null) continue;
				// Checked rows are examined in order and the first error wins. A worn item that
				// fails the player's sex limit ends the check at once.
				if (d.isCategoryEquip() && !d.checkEquipLimitSex(m_iGDS.m_myStatus.GetSexBit())) return RECEIPT_NUMCHECK_RESULT_SEX_ERR;
				if (c.m_stackable)
				{
					int have = countStack(m_iGDS.m_itemList, d.nItemSrcId);
					if (c.m_stackCnt > d.getMaxStackCnt()) return RECEIPT_NUMCHECK_RESULT_STACK_ERR;
					if (have > 0 && have + c.m_stackCnt > d.getMaxStackCnt()) return RECEIPT_NUMCHECK_RESULT_STACK_WARN;
					// A stackable item joins what is already held, so it needs a new slot only
					// when none is held. For example, with 2 free slots, a new stackable row plus
					// a non-stackable row of 2 need 3, giving CNT_ERR.
					if (have <= 0) need++;
				}
				else need += c.m_itemNum;
			}
			return need > free ? RECEIPT_NUMCHECK_RESULT_CNT_ERR : RECEIPT_NUMCHECK_RESULT_OK;
		}

		private int checkStorageIn(ref int max)
		{
			return checkSpace(ref max, getStorageItemSlotMax() - getStorageItemUsedSlotNum(), m_storageItemList);
		}

		private int checkStorageOut(ref int max)
		{
			return checkSpace(ref max, getPlayerItemSlotMax() - getPlayerItemUsedSlotNum(), m_iGDS.m_itemList);
		}

		// 移す先 (空き free, 中身 dest) にチェックした分が入るか: CNT_ERR 件数, STACK_ERR 一束の上限, STACK_WARN 合わせると上限を超える
		private int checkSpace(ref int max, int free, ItemDataSet[] dest)
		{
			// Same walk as the receipt check without the sex test, with the slot need compared
			// against free slots at the destination.
			max = free;
			int need = 0;
			for (int i = 0; m_selectItemCheckBox != null && i < m_selectItemCheckBox.Length; i++)
			{
				t_BulkSellDataSet c = m_selectItemCheckBox[i];
				ItemDataSet d = getSelectItem(i);
				if (!c.m_check || d == null) continue;
				if (c.m_stackable)
				{
					int have = countStack(dest, d.nItemSrcId);
					if (c.m_stackCnt > d.getMaxStackCnt()) return CHECK_RESULT_STACK_ERR;
					if (have > 0 && have + c.m_stackCnt > d.getMaxStackCnt()) return CHECK_RESULT_STACK_WARN;
					if (have <= 0) need++;
				}
				else need += c.m_itemNum;
			}
			return need > free ? CHECK_RESULT_CNT_ERR : CHECK_RESULT_OK;
		}

		// 受け取り上限: 受取所の品の合計が DELIVERY_ITEM_MAX を超えていると一括受取の件数を絞る
		private bool itemLimitDeliCheck()
		{
			// True when the delivery box holds more than DELIVERY_ITEM_MAX items or the checked
			// rows exceed BULK_DELI_CHECK_NUM_LIMIT.
			return m_deliveryItemNum > DELIVERY_ITEM_MAX || countRecepitNum() > BULK_DELI_CHECK_NUM_LIMIT;
		}

		private bool equipClassSexCheck(ItemDataSet item)
		{
			return item != null && item.isCategoryEquip() && item.checkEquipLimitClass(m_iGDS.m_myStatus.GetClassBit()) && item.checkEquipLimitSex(m_iGDS.m_myStatus.GetSexBit());
		}

		// ---- 試着 ----

		private bool makeTempEquipInfoList(ItemDataSet item)
		{
			// Returns false without changing any state when the item is not wearable for the
			// player's class and sex.
			if (!equipClassSexCheck(item)) return false;
			m_tempEquipItem = item;
			m_tempEquipInfo = new elriRix.IXSAVIOPlayerCharacter.EquipItemInfo[GameDataSet.ITEM_EQUIP_SLOT_RING];
			m_tempEquipInfoCount = 0;
			// One entry for each worn item (nEquipPoint above 0) in a slot other than the tried
			// item's slot, then one for the tried item itself.
			if (m_iGDS.m_itemList != null)
				foreach (ItemDataSet d in m_iGDS.m_itemList)
					if (d != null && d.nEquipPoint > 0 && d.nEquipPoint != item.convEquipPoint(item.getSrcEquipPointBit()) && m_tempEquipInfoCount < m_tempEquipInfo.Length)
						m_tempEquipInfo[m_tempEquipInfoCount++] = new elriRix.IXSAVIOPlayerCharacter.EquipItemInfo();
			m_tempEquipInfo[m_tempEquipInfoCount++] = new elriRix.IXSAVIOPlayerCharacter.EquipItemInfo();
			return true;
		}

		// 試着を外す. 外すものがあれば true
		private bool clearTempEquipInfoList()
		{
			bool had = m_tempEquipItem != null;
			m_tempEquipItem = null;
			m_tempEquipInfo = null;
			m_tempEquipInfoCount = 0;
			return had;
		}

		private void renewCharaModelEquip() { renewCharaModelEquip(null, 0); }

		private void renewCharaModelEquip(elriRix.IXSAVIOPlayerCharacter.EquipItemInfo[] info, int count)
		{
			m_frameNo = 0;
		}

		// ---- 小ダイアログ ----

		private void itemDialogInit()
		{
			// The dialog is created only once, then closed so each use starts from a closed state.
			if (m_itemDialog == null) m_itemDialog = new UI_MessageDialog();
			m_itemDialog.Close();
		}

		private void itemDialogOpen(int num, wrap.String message)
		{
			// Remembers num for whoever handles the dialog's answer.
			m_selectNumDialog = num;
			m_itemDialog.Clear(0);
			m_itemDialog.SetString(message);
			m_itemDialog.SetCustomSelect(true);
			m_itemDialog.SetSelectIndex(0);
			m_itemDialog.SetCalcSize(null, 0, 0);
			m_itemDialog.setCenterPos();
			m_itemDialog.Open();
		}

		private void itemDialogClose() { if (m_itemDialog != null) m_itemDialog.Close(); }

		private void openErrDialog(wrap.String message)
		{
			m_infoDialogType = INFO_DIALOG_ERROR;
			m_msInfoDialog.Clear(0);
			m_msInfoDialog.SetString(message);
			m_msInfoDialog.SetCustomSelect(true);
			m_msInfoDialog.SetButtonNum(1);
			// The single button takes game message 20, the same text as the limit dialog's button.
			m_msInfoDialog.SetButtonText(0, Util.getGameMessage(20));
			m_msInfoDialog.Open();
		}

		private void openBulkDeliDialog(wrap.String message)
		{
			m_infoDialogType = INFO_DIALOG_BULK_DELI;
			m_msInfoDialog.Clear(0);
			m_msInfoDialog.SetString(message);
			m_msInfoDialog.SetCustomSelect(true);
			// infoDialogPlay reads answer index 0 of these buttons as acceptance.
			m_msInfoDialog.SetDefaultYesNoButton();
			m_msInfoDialog.Open();
		}

		private void limitDialogSet(wrap.String message)
		{
			m_limitDialog.Clear(0);
			m_limitDialog.SetString(message);
			m_limitDialog.SetButtonNum(1);
			m_limitDialog.SetButtonText(0, Util.getGameMessage(20));
			m_limitDialog.Open();
			m_limitDialogOpen = true;
		}

		// 制限の知らせを出している間は true (他の入力を止める)
		private bool limitDialogPlay(MultiKeyInput mkeyInput)
		{
			// Returns true on every call while open, including the call on which the dialog
			// closes, so callers skip other input for that frame.
			if (!m_limitDialogOpen) return false;
			m_limitDialog.KeyInput(mkeyInput);
			m_limitDialogOpen = m_limitDialog.IsOpen();
			return true;
		}

		// ---- 価格 ----

		private wrap.String shopGetPriceUnit(ItemDataSet item)
		{
			switch (m_priceUnit)
			{
			case PRICE_UNIT.ACCOUNT_POINT: return m_iGDS.getAccountPointUnitName();
			case PRICE_UNIT.MEDAL: return Util.getGameMessage(9904);
			default: return Util.getGameMessage(9905);
			}
		}

		private int shopGetPriceUnitColor(ItemDataSet item)
		{
			// Yellow for money and NONE, cyan for account points and medals.
			return m_priceUnit == PRICE_UNIT.MONEY || m_priceUnit == PRICE_UNIT.NONE ? Graphics.getColorOfRGB(255, 255, 0) : Graphics.getColorOfRGB(0, 255, 255);
		}

		/// <summary>
		/// Keeps the lower 24 bits as six lowercase hex digits. For example, 0xFF8000 gives ff8000,
		/// and higher bits are dropped.
		/// </summary>
		private static wrap.String convertColorCode(int rgb) { return new wrap.String((rgb & 0xFFFFFF).ToString("x6")); }

		// ---- 窓 ----

		private void openMainWindow()
		{
			// Each helper is created only once, so reopening keeps the slider, window and panel.
			// It then shows the category list when categories are used, otherwise the item list.
			if (m_listSlider == null) m_listSlider = new ListSlide();
			if (m_baseMenuWindow == null) m_baseMenuWindow = new CBaseMenuWindow();
			if (m_rlSlide == null) m_rlSlide = new ScrollSlider();
			if (m_CButton[0] == null) { m_CButton[0] = new CloseButton(); m_CButton[1] = new CloseButton(); }
			for (int i = 0; i < m_buttonDecide.Length; i++) if (m_buttonDecide[i] == null) m_buttonDecide[i] = new TouchRect("decide" + i);
			if (m_itemInfoPanel == null) { m_itemInfoPanel = new UI_ItemInfoPanel(); m_itemInfoPanel.initialize(true); }
			changeDispMode(m_useCategory ? DISP_MODE_CATEGORY_LIST : DISP_MODE_ITEM_LIST);
		}

		// 台紙の送り (1: 右へ = 前の品, 2: 左へ = 次の品) を行う. 送ったら true
		private bool baseMenuWindowAnimPlay()
		{
			// The requested slide is consumed and reset to 0, so each request moves one item.
			int dir = m_baseMenuWindow == null ? 0 : m_baseMenuWindow.m_slide;
			if (dir == 0) return false;
			m_baseMenuWindow.setSlide(0);
			// Direction 1 calls keyTouchLeftScene, and any other nonzero value calls
			// keyTouchRightScene.
			if (dir == 1) keyTouchLeftScene(); else keyTouchRightScene();
			return true;
		}
		private void baseMenuWindowAnimDraw(int pri) { }
		private void baseMenuWindowAnimDelete() { }

		/// <summary>
		/// Seven 56-unit rows give a list area 392 tall and 400 wide at (40, 100) in the base
		/// object.
		/// </summary>
		private const int LIST_X = 40, LIST_Y = 100, LIST_W = 400, ROW_H = 56, LIST_ROWS = 7;

		// 一覧: 行を叩くと, 一括の種類では印を切り替え, カテゴリ一覧ではそのカテゴリへ, それ以外はその品の選択画面へ
		private void drawItemList_Unity(Graphics g)
		{
			bool category = m_nDispMode == DISP_MODE_CATEGORY_LIST;
			int count = category ? m_categoryNameStr.Length : (m_categoryItemList == null ? 0 : m_categoryItemList.Length);
			// The slider is set up again when flagged or when the row count changes; setup also
			// resets the scroll and the selection.
			if (m_listSliderInitFlag || m_listSlider.objectNum() != count)
			{
				m_listSlider.setup(baseObject, count, 1);
				m_listSlider.areaSet(LIST_X, LIST_Y, LIST_W, ROW_H * LIST_ROWS, LIST_W, ROW_H);
				m_listSliderInitFlag = false;
			}
			// While the owner's dialog is open, the slider neither scrolls nor selects.
			m_listSlider.m_touchLock = m_ownerDialogOpen;
			// 一覧には決定ボタンが無い: 選択画面で置いた矩形を外す (keyTouchDecido はどの表示でも当たりを見る)
			m_buttonDecide[ITEMBUTTON_TYPE_DECIDE].setPos(0, 0, 0, 0);
			int tapped = -1;
			// Only rows the slider reports as visible are drawn and hit-tested.
			for (int i = m_listSlider.m_listSliderUD.counter; i < m_listSlider.m_listSliderUD.disp_end && i < count; i++)
			{
				wrap.String name = category ? m_categoryNameStr[i] : m_categoryItemList[i].getNameWithDU();
				m_listSlider.buttonImage(i, GuiImageIndex.IMAGE_NO.JOBCHANGE_BASE, GuiImageIndex.IMAGE_NO.SHOP_ITEM_BACKGROUND, 0, 0, 0);
				m_listSlider.buttonMsg(i, name, Graphics.getColorOfRGB(255, 255, 255), 60, 12, 0);
				// The quantity is shown only when stack count times item number is above 1.
				if (!category && m_categoryItemList[i].getStackCnt() * m_categoryItemList[i].getItemNum() > 1)
					m_listSlider.buttonMsg(i, new wrap.String("x" + m_categoryItemList[i].getStackCnt() * m_categoryItemList[i].getItemNum()), Graphics.getColorOfRGB(255, 255, 255), LIST_W - 60, 12, 0);
				if (m_selectItemCheckBox != null && i < m_selectItemCheckBox.Length && m_selectItemCheckBox[i].m_check)
					m_listSlider.subImageDraw(i, GuiImageIndex.IMAGE_NO.COMBINE_MARK_X, 4, 4, 1);
				int x = 0, y = 0, w = 0, h = 0;
				m_listSlider.getButtonRect(i, ref x, ref y, ref w, ref h);
				float bx, by, sx, sy;
				baseObject.world(out bx, out by, out sx, out sy);
				// Taps are found from each row's rectangle in the base object's units, not from
				// the slider's own selection.
				if (TouchRect.hitState(bx + x * sx, by + y * sy, w * sx, h * sy) == 4) tapped = i;
			}
			// 閉じるボタンは持ち主へ「戻る」の決定 (RETURN) を返す
			m_CButton[0].draw(1);
			// Rows still draw while the owner's dialog is open, but taps and the close button are
			// ignored.
			if (m_ownerDialogOpen) return;
			// Close takes effect only when no row was tapped and neither the number dialog nor the
			// info dialog is open.
			if (tapped < 0 && !m_numSelectDialog.isOpen() && !m_msInfoDialog.IsOpen() && m_CButton[0].pushCheck()) setDecide(true, DECIDE_PARAM_RETURN);
			if (tapped < 0 || m_numSelectDialog.isOpen() || m_msInfoDialog.IsOpen()) return;
			if (category)
			{
				m_selCategoryIndex = tapped;
				int n = -1;
				// Maps the tapped name back to m_categoryList. For example, if the filter matches
				// categories 0, 2 and 5, tapping name 1 selects category 2.
				for (int i = 0; i < m_categoryList.Length; i++)
					if ((m_categoryFilter & m_categoryList[i].filterBit) != 0 && ++n == tapped) m_selCategory = i;
				changeDispMode(DISP_MODE_ITEM_LIST);
			}
			else if (m_nDispMode == DISP_MODE_ITEM_BULKSELL || m_nDispMode == DISP_MODE_ITEM_BULKDELI)
			{
				ItemDataSet d = m_categoryItemList[tapped];
				// Toggles the row's check and records its stack and count. Items with a stack
				// limit above 1 count as stackable.
				changeSellCheckBox(tapped, !m_selectItemCheckBox[tapped].m_check, d.getStackCnt(), d.getItemNum(), d.getMaxStackCnt() > 1);
			}
			else
			{
				setSelItemData(getSelectItem(tapped), tapped);
				changeDispMode(isDeliveryMode() ? DISP_MODE_ITEM_DELI : DISP_MODE_ITEM_SELECT);
			}
		}

		// 知らせ・確認の答え: 受取の確認の「はい」で決定 (INVENTORY). 持ち主は IsDecide で受け取って送る
		private void infoDialogPlay()
		{
			m_msInfoDialog.KeyInput(GuiManager.keyInput());
			if (m_msInfoDialog.IsOpen()) return;
			// Only the bulk receipt dialog answered with index 0 sets the decide flag. Any closed
			// dialog resets the dialog type.
			if (m_infoDialogType == INFO_DIALOG_BULK_DELI && m_msInfoDialog.GetSelectIndex() == 0) setDecide(true, DECIDE_PARAM_INVENTORY);
			m_infoDialogType = INFO_DIALOG_NONE;
		}

		// 選んだ品: 情報, 決定ボタン (m_buttonDecide[2]), 戻る (閉じるボタン 1) と確認の小ダイアログ
		private void drawItemSelect_unity(Graphics g)
		{
			ItemDataSet d = getSelItemData();
			if (d == null) return;
			if (m_itemInfoPanel != null) m_itemInfoPanel.draw(g, 50, 100, 10);
			TouchRect decide = m_buttonDecide[ITEMBUTTON_TYPE_DECIDE];
			decide.setParent(baseObject);
			// The decide rectangle is placed again on every draw of this view, at a fixed spot in
			// the base object.
			decide.setPos(140, 640, 200, 60);
			decide.imageDrawButton(GuiImageIndex.IMAGE_NO.SHOP_ITEM_BACKGROUND, 0, 0, 1);
			// The label comes from message 9906 for buy modes and 9907 for sell modes; other modes
			// use message 20.
			decide.msgDraw(Util.getGameMessage(isBuyListMode() ? 9906 : isListModeSell() ? 9907 : 20), Graphics.getColorOfRGB(255, 255, 255), 20, 20, 2);
			m_CButton[1].draw(1);
			// Each call does one of three things, in this order: draw the open item dialog, handle
			// the open info dialog, or check the close button, which returns to the item list.
			if (m_itemDialog != null && m_itemDialog.IsOpen()) m_itemDialog.Draw(g, false, Utilwl3d.DISPLAY_COFS_X, Utilwl3d.DISPLAY_COFS_Y);
			else if (m_msInfoDialog.IsOpen()) infoDialogPlay();
			else if (!m_numSelectDialog.isOpen() && m_CButton[1].pushCheck()) changeDispMode(DISP_MODE_ITEM_LIST, true, true);
		}
	}
}

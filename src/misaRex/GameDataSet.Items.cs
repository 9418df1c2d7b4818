/*
 * Holds the inventory side of GameDataSet: the item array with its slot and kit counts, lookups by
 * item id, category-code tests, repair and exchange checks, and opening the item window and the
 * shop-like windows launched from it. Item data arrives whole through setItemList, and
 * openItemWindow asks the server for the list when none has arrived yet. Delivery, vendor,
 * pay-item and repair windows share one lazily created CItemShopWindow. openItemShopWindow can
 * park an intact item window in m_intactLayer, and proceedExclusiveLayer restores it through
 * returnIntactLayer after the shop closes.
 */
namespace misaRex
{
	using polygonLib;
	using util;
	using wl3d;
	using String = wrap.String;

	// GameDataSet の持ち物: 所持アイテムの検索, 枠とキットの数, カテゴリの判定, 持ち物ウィンドウと関連ウィンドウを開く.
	public partial class GameDataSet
	{
		public const int SHORTCUT_ITEM_CATEGORY_BOOST = 7;
		public CItemWindow m_itemWindow = new CItemWindow();
		public CStatusShow m_StatusShow = new CStatusShow();
		public CReinforceWindow m_reinforceWindow;
		private int m_unbreakableFlags;
		/// <summary>
		/// Keyed by characterId * 8 + slot, so each character owns eight keys. For example,
		/// character 3, slot 2 gives key 26. Keys stay distinct only for slots 0..7.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, long> m_itemShortcutData = new System.Collections.Generic.Dictionary<int, long>();

		/// <summary>同期通知で持ち物を丸ごと入れ替える.</summary>
		public void setItemList(ItemDataSet[] list, int slotMax, int compKit, int sepKit)
		{
			m_itemList = list;
			m_itemSlotMax = slotMax;
			m_itemDressUpCompKitCount = compKit;
			m_itemDressUpSepKitCount = sepKit;
			// The used-slot count is the array length, so null entries still count as used. A null
			// list gives 0.
			m_itemUsedSlotNum = list == null ? 0 : list.Length;
		}

		public ItemDataSet findItemDataSet(long itemId)
		{
			int i = indexOfItemDataSet(itemId);
			// Returns null both when the id is absent and when no list has arrived.
			return i < 0 ? null : m_itemList[i];
		}

		public int indexOfItemDataSet(long itemId)
		{
			// Linear scan that skips null entries. The null check on m_itemList sits in the loop
			// condition, so a missing list returns -1.
			for (int i = 0; m_itemList != null && i < m_itemList.Length; i++)
				if (m_itemList[i] != null && m_itemList[i].lItemId == itemId) return i;
			return -1;
		}

		public int getItemSlotMax() { return m_itemSlotMax; }
		public int getItemUsedSlotNum() { return m_itemUsedSlotNum; }
		public int getItemDressUpCompKitCountTotal() { return m_itemDressUpCompKitCount; }
		public int getItemDressUpSepKitCountTotal() { return m_itemDressUpSepKitCount; }
		public bool isFuseFree() { return m_enableFuseFree; }

		// カテゴリ番号: 上位バイト = アイテム種別 (0 通常, 1 装備, 2 使用), 下位 = 装備位置 1..8, 0xFF は特殊 (装備ならドレスアップ, 使用ならキット類)
		public bool IS_DRESS_UP_CATEGORY(int cat) { return cat == 0x1FF; }
		/// <summary>
		/// The type is the high byte. 0x103 &gt;&gt; 8 is 1 and passes as equipment, while 0x1FF
		/// has the same type but is excluded as dress-up.
		/// </summary>
		public bool IS_EQUIP_ITEM_CATEGORY(int cat) { return (cat >> 8) == ITEM_CATEGORY_EQUIP && !IS_DRESS_UP_CATEGORY(cat); }
		/// <summary>
		/// Only the low byte is tested, so 0x100 and 0x200 both count as point categories whatever
		/// their type.
		/// </summary>
		public bool IS_POINT_ITEM_CATEGORY(int cat) { return (cat & 0xFF) == 0; }

		/// <summary>item がカテゴリ cat の一覧に入るか.</summary>
		public bool isItemInCategory(ItemDataSet item, int cat)
		{
			// The item's nCategory holds only the type, and it is compared against the high byte
			// of cat.
			if (item.nCategory != (cat >> 8)) return false;
			int low = cat & 0xFF;
			// For equipment, low 0xFF selects dress-up items and low 0 selects all equipment. Low
			// 1..8 is converted to a slot bit and tested against the item's equip points.
			if (item.nCategory == ITEM_CATEGORY_EQUIP)
				return low == 0xFF ? item.isDressUpFlag() : low == 0 || (item.getSrcEquipPointBit() & item.convEquipPointBit(low)) != 0;
			// For use items, the 0xFF list holds exactly the dress-up, repair and forge kits, and
			// every other low value holds everything except those kits. Other types match on type
			// alone.
			if (item.nCategory == ITEM_CATEGORY_USE)
				return (low == 0xFF) == (item.isDressUpKit() || item.isRepairKit() || item.isForgeKit());
			return true;
		}

		public bool isUnbreakableEquipItem() { return (m_unbreakableFlags & GMFLAG_UNBREAKABLE_EQUIPITEM) != 0; }
		/// <summary>
		/// A negative durability marks equipment that cannot be repaired. Durability 0 still counts
		/// as repairable.
		/// </summary>
		public bool isRepairbleItem(ItemDataSet item) { return item != null && item.isCategoryEquip() && item.getDurability() >= 0; }
		/// <summary>
		/// Only items already below their maximum durability can be sent to repair.
		/// </summary>
		public bool isRepairEnableItem(ItemDataSet item) { return isRepairbleItem(item) && item.getDurability() < item.getDurabilityMax(); }
		public bool isExchangeEnableItem(ItemDataSet item) { return item != null && (item.nItemFlag & ITEM_FLAG_EXCHANGE) != 0; }
		public const int ITEM_FLAG_EXCHANGE = 0x400;

		public bool checkUseItemLimit(ItemDataSet item)
		{
			// This overload shows the limit message when the check fails.
			return checkUseItemLimit(item, true);
		}

		// アカウント共通の効果アイテム: 0 可, 1 大きさ, 2 効果の系統, 3 上限 (CUAI_RESULT_*)
		public int checkUseAccountItem(ItemDataSet item)
		{
			SkillStatusSet st = getSkillStatusSet(item);
			// Returns CUAI_RESULT_ERROR_BUFF_LINE while the item's buff line still has a positive
			// update time, otherwise CUAI_RESULT_OK.
			return st != null && st.getUpdateTime() > 0 ? CUAI_RESULT_ERROR_BUFF_LINE : CUAI_RESULT_OK;
		}

		/// <summary>
		/// Target types 1 and 2 map to themselves, and any other type maps to 0.
		/// </summary>
		public static int makeObjectGroupViewIdFromSkillTargetType(int targetType) { return targetType == 1 || targetType == 2 ? targetType : 0; }
		/// <summary>
		/// Target type 2 gives 0 and every other type gives 1.
		/// </summary>
		public static int makeCheckAliveFromSkillTargetType(int targetType) { return targetType == 2 ? 0 : 1; }

		public void addMonsterOtherLockedMessage(String name)
		{
			Utilwl3d.log(2, name + ": " + Util.getGameMessage(9903));
		}

		public void lookAtTarget(DrawObjectManagerObject target, bool immediate)
		{
			if (target == null) return;
			// Only the target is stored. A null target leaves the previous one in place.
			m_cameraLookTarget = target;
		}
		private DrawObjectManagerObject m_cameraLookTarget;

		// 装備画面のカメラ: 左右キーで回す
		public void cameraRoundControl(MultiKeyInput mkeyInp)
		{
			// Each repeat tick of LEFT or RIGHT turns the camera by 5. Holding both keys in one
			// tick cancels out.
			if (mkeyInp.repeatCheckKey(InputManager.KeyCode.LEFT)) m_cameraRotate -= 5f;
			if (mkeyInp.repeatCheckKey(InputManager.KeyCode.RIGHT)) m_cameraRotate += 5f;
		}

		public void setItemShortcutDataEx(int characterId, int slot, long itemId)
		{
			m_itemShortcutData[characterId * 8 + slot] = itemId;
		}

		/// <summary>持ち物ウィンドウを排他レイヤーで開く (7 はブースト一覧).</summary>
		public void openItemWindow(int param)
		{
			// The request is only sent here, and the window opens in the same call without waiting
			// for the reply.
			if (m_itemList == null) ((SendMessage)InstanceManager.getInstance().getInstance(INSTANCEID.SENDMESSAGE)).clientItemListRequest();
			changeExclusiveLayer(m_itemWindow, CTRLMODE_ITEM_WINDOW, true, param);
		}

		// 持ち物ウィンドウから開く窓 (店, 受取所, 有料アイテム屋, 修理). 持ち物ウィンドウが intact なら閉じずに下に残し,
		// 開いた窓が閉じるとそこへ戻す (returnIntactLayer)
		private CItemShopWindow m_itemShopWindow;
		private IExclusiveLayer m_intactLayer;

		public void openDeliveryBoxWindow() { openItemShopWindow(CItemShopWindow.MODE_DELIVERY, 0, CTRLMODE_DELIVERYBOX_WINDOW); }
		public void openItemVendorWindow() { openItemShopWindow(CItemShopWindow.MODE_VENDOR, CItemShopWindow.ITEM_VENDOR_ID, CTRLMODE_VENDOR_WINDOW); }
		public void openRepairWindowFromItemWindow() { openItemShopWindow(CItemShopWindow.MODE_REPAIR, 0, CTRLMODE_REPAIRWINDOW); }
		public void selectRepairWindowItem(ItemDataSet item) { m_itemShopWindow.selectRepairItem(item); }
		public void openPayItemVendorWindowEx(int type, int mode, int tab, int vendorId) { openItemShopWindow(CItemShopWindow.MODE_PAYITEM_VENDOR, vendorId, CTRLMODE_VENDOR_WINDOW); }

		private void openItemShopWindow(int mode, int vendorId, int ctrlMode)
		{
			// Created once and reused by every shop mode. The vendor id is set again on each open.
			if (m_itemShopWindow == null) m_itemShopWindow = new CItemShopWindow();
			// Cleared first so that a window parked by an earlier open is never restored by
			// mistake.
			m_intactLayer = null;
			// Setting m_exclusiveLayer to null before changeExclusiveLayer keeps
			// closeExclusiveLayer from closing and exiting the item window, so the item window
			// stays built underneath the shop.
			if (m_exclusiveLayer == m_itemWindow && m_itemWindow.isIntactMode())
			{
				m_intactLayer = m_itemWindow;
				m_exclusiveLayer = null;
			}
			m_itemShopWindow.setVendorId(vendorId);
			changeExclusiveLayer(m_itemShopWindow, ctrlMode, true, mode);
		}

		private void returnIntactLayer()
		{
			// The parked window is restored only when one was parked and no other layer has taken
			// over.
			if (m_intactLayer == null || m_exclusiveLayer != null) return;
			m_exclusiveLayer = m_intactLayer;
			m_controlMode = CTRLMODE_ITEM_WINDOW;
			m_itemWindow.setIntactMode(false);
			m_intactLayer = null;
		}
	}
}

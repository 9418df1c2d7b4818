/*
 * Decides the rows, title, popup dialogs and comment text of the item window each time it moves to
 * another menu id. makeWindow keeps a stack of earlier menu ids and cursor positions, so passing
 * -1 returns to the last pushed menu, while any other id first pushes the current one. A first
 * switch fills m_menuData, m_stTitle and the info dialog for the new id; for the dress-up comp
 * category and list ids it hands off to compMenuListSet. A second switch then fills or closes the
 * comment dialog, and the kit dialog refresh and onMenuChanged run last. Cursor, scroll and
 * selection fields persist between calls, so popups opened from a list can put back the cursor
 * that list had.
 */
using System.Collections;
using drawLib;

namespace misaRex {
	public partial class CItemWindow : IExclusiveLayer, observer.ISyncItemManagerObserver {
		/// <summary>
		/// Switches the window to menuId, or back to the last pushed menu when menuId is -1 and the
		/// stack is not empty; every path ends by updating the comment dialog and the kit dialog
		/// and calling onMenuChanged.
		/// </summary>
		void makeWindow(int menuId) {
			isPrevWindow = false;

			// Going back restores both the id and the cursor from the popped entry; m_menuPosPrev
			// is not updated on this path.
			if (menuId == -1 && m_menuStack.size() > 0) {
				MenuPushData menu = (MenuPushData)m_menuStack.pop();
				m_menuId = menu.m_menuId;
				m_menuPos = menu.m_menuPos;
				isPrevWindow = true;
			} else {
				// An id of 0 is never pushed; case 0 below closes the layer instead of building a
				// menu.
				if (m_menuId != 0) {
					MenuPushData menu = new MenuPushData(m_menuId, m_menuPos);
					m_menuStack.push(menu);
				}
				// The cursor is captured here, before m_menuPos is reset, because it is the index
				// into m_pointList that the EQUIP_EXEC case later reads through m_selEquip.
				if (menuId == MID_ITEM_EQUIP_ON)
					m_selEquip = m_menuPos;
				
				m_menuId = menuId;
				// m_menuPosPrev and m_dispTopPosPrev hold the list's cursor and scroll so the
				// popup cases below can put them back; the dress-up separate step keeps m_menuPos
				// because it only opens a dialog over the current list.
				m_menuPosPrev = m_menuPos;
				if (m_menuId != MID_CTG_ITEM_DU_SEP_EXEC)
					m_menuPos = 0;
			}
			// Scroll is reset for every window change, going back included, and then passed
			// through adjustDispTopPos.
			m_dispTopPosPrev = m_dispTopPos;
			m_dispTopPos = 0;
			adjustDispTopPos();

			keyWaitSet(WAIT_LO);
			// Per-window state is reset here: shortcut pallet, hidden OK and NG buttons,
			// m_noSelect and the visible row count; only the two dress-up window cases show the
			// buttons again.
			m_shortcutPalletNo = 0;
			if (buttonOK != null)
				buttonOK.setDispFlag(0, false, false);
			if (buttonNG != null)
				buttonNG.setDispFlag(0, false, false);
			m_noSelect = false;
			m_dispNumMax = MENU_YMAX;

			switch (m_menuId) {
				case MID_WND_EQUIP:
					// When clearing the temporary equip info reports true, the character model is
					// rebuilt; the item, gear and category list windows do the same step.
					if (clearTempEquipInfoList()) {
						renewCharaModelEquip();
					}
					// Each category becomes one row leading to MID_CTG_ITEM_LIST; this variant
					// copies neither m_category nor m_enable into the rows, unlike the item and
					// gear lists.
					m_categoryList = m_categoryList_normal;
					int normalCategoryCount = m_categoryList.Length;
					m_menuData = new MenuData[normalCategoryCount];
					for ( int i = 0 ; i < normalCategoryCount ; i++ ) {
						m_menuData[i] = new MenuData(
							util.Util.getGameMessage(m_categoryList[i].m_name),
							MID_CTG_ITEM_LIST,
							util.Util.getGameMessage(m_categoryList[i].m_menuInfo) );
					}
					m_selItemDataSet = null;

					m_stTitle = util.Util.getGameMessage(568); // [装備]
					createEquipPartsWindow_SmartPhone();
					break;

				case MID_WND_ITEM:
					if (clearTempEquipInfoList()) {
						renewCharaModelEquip();
					}
					m_categoryList = m_categoryList_item;
					int itemCategoryCount = m_categoryList.Length;
					m_menuData = new MenuData[itemCategoryCount];
					for ( int i = 0 ; i < itemCategoryCount ; i++ ) {
						m_menuData[i] = new MenuData(
							util.Util.getGameMessage(m_categoryList[i].m_name),
							MID_CTG_ITEM_LIST,
							util.Util.getGameMessage(m_categoryList[i].m_menuInfo) );
						m_menuData[i].m_category = m_categoryList[i].m_category;
					}
					m_selItemDataSet = null;

					m_stTitle = util.Util.getGameMessage(568); // [装備]
					// When the window was opened with the repair parameter, itemWindowSetUp(0) is
					// called; the equip window instead creates its smartphone parts window.
					if (m_openParam == (int)OPEN_PARAM.REPAIR_EXEC)
						itemWindowSetUp(0);
					break;

				case MID_WND_GEAR:
					// reset equip info.
					if (clearTempEquipInfoList()) {
						renewCharaModelEquip();
					}
					// Gear resets the comp-and-equip mode to 0 and both selection indices to -1,
					// the same reset the comp confirmation does when the equip limits fail.
					m_compAndEquipMode = 0;
					m_itemListIndexListSelIdx = -1;
					m_targetItemSelIdx = -1;

					m_categoryList = m_categoryList_equip;
					int equipCategoryCount = m_categoryList.Length;
					m_menuData = new MenuData[equipCategoryCount];
					for ( int i = 0 ; i < equipCategoryCount ; i++ ) {
						m_menuData[i] = new MenuData(
							util.Util.getGameMessage(m_categoryList[i].m_name),
							MID_CTG_ITEM_LIST,
							util.Util.getGameMessage(m_categoryList[i].m_menuInfo) );
						m_menuData[i].m_category = m_categoryList[i].m_category;
						// Gear rows also carry each category's enable flag, so a category can be
						// listed yet flagged disabled.
						m_menuData[i].m_enable = m_categoryList[i].m_enable;
					}
					m_selItemDataSet = null;

					m_stTitle = util.Util.getGameMessage(569); // [装備]
					break;

				case MID_CTG_ITEM_LIST:
					// reset equip info.
					if (clearTempEquipInfoList()) {
						renewCharaModelEquip();
					}
					if (m_iGDS.isUnbreakableEquipItem()) {
						m_durabilityBar.setLabelEnable(true);
					}

					m_selItemDataSet = null;
					// The title is the selected category's name in brackets; rows come from
					// makeCategoryItemList, then makeCategoryItemListMenu with
					// MID_CTG_ITEM_SELECT.
					m_stTitle = "["+util.Util.getGameMessage(m_categoryList[m_selCategory].m_name)+"]";
					makeCategoryItemList();
					makeCategoryItemListMenu(MID_CTG_ITEM_SELECT);
					if (m_openParam != (int)OPEN_PARAM.REPAIR_EXEC) {
						createEquipItemWindow_SmartPhone();
					} else {
						itemWindowSetUp(1);
					}

					break;

				case MID_CTG_ITEM_SELECT : {
					// list item
					break;
				}

				case MID_CTG_ITEM_CONFIRM:
					// With no selected item the nested call returns to the previous menu; after it
					// returns, this call's second switch and final refresh steps run again with
					// the restored m_menuId.
					if (m_selItemDataSet == null) {
						makeWindow(-1);
						break;
					}
					if (m_iGDS.isUnbreakableEquipItem()) {
						m_durabilityBar.setLabelEnable(false);
					}
					m_stTitle = "["+m_selItemDataSet.getNameWithDU()+"]";

					ArrayList list = new ArrayList();
					// category is the selected list category, not the item's own nCategory; both
					// are tested below.
					int category = m_categoryList[m_selCategory].m_category;

					// Dress up menu
					if (m_iGDS.IS_DRESS_UP_CATEGORY(category)) {
						if (m_selItemDataSet.isDressUpFlagComp()) {
							// Dress up comp target yet.
							wrap.String st = util.Util.getGameMessage(574); // "<ITEM_NAME>にコンプライしますか？"
							st = wl3d.Utilwl3d.replaceString(st, "<ITEM_NAME>", getDUCompItemName());
							list.Add(new MenuData(util.Util.getGameMessage(572), MID_CTG_ITEM_DU_COMP_SI, st)); // DU_COMP
						} else {
							// Dress up sep target yet
							wrap.String st = util.Util.getGameMessage(575); // "<ITEM_NAME>からセパレートしますか？"
							st = wl3d.Utilwl3d.replaceString(st, "<ITEM_NAME>", getDUSepItemName());
							list.Add(new MenuData(util.Util.getGameMessage(573), MID_CTG_ITEM_DU_SEP_EXEC, st)); // DU_SEP
						}
					} else {
						// Otherwise the item's own category picks the action: equipment gets
						// equip, equip-error or unequip, plain items get use unless they are a
						// dress-up, repair or forge kit, and accessories get no action row.
						switch (m_selItemDataSet.nCategory) {
							case (int)eEQUIP_ITEM_CATEGORY.EQUIP : // equip
								if (m_iGDS.IS_POINT_ITEM_CATEGORY(category)) {
									// cannot equip item.
								} else {
									// The low 8 bits of the list category give its equip point,
									// e.g. a category of 0x0203 yields 3; an item whose
									// nEquipPoint already equals it is offered unequip.
									int equipPoint = category & 0xff;
									if (m_selItemDataSet.nEquipPoint != equipPoint) {
										// All three limits must pass: class bits and sex bits must
										// share a bit with the player's, and the level limit must
										// not exceed the player's level. E.g. class bits 0b0110
										// against player bit 0b0100 give 0b0100, which passes; a
										// failing item still gets a row, leading to the error
										// dialog.
										if ( (m_selItemDataSet.nEquipLimitClassBit & m_iGDS.m_myStatus.GetClassBit()) != 0
										&&   (m_selItemDataSet.nEquipLimitSexBit & m_iGDS.m_myStatus.GetSexBit()) != 0
										&&   m_selItemDataSet.nEquipLimitLevel <= m_iGDS.m_myStatus.GetLevel() ) {
											list.Add( new MenuData(util.Util.getGameMessage(35), MID_CTG_ITEM_EQUIP) ); // equip
										} else {
											list.Add( new MenuData(util.Util.getGameMessage(35), MID_CTG_ITEM_EQUIP_ERR) ); // equip error
										}
									} else {
										list.Add( new MenuData(util.Util.getGameMessage(576), MID_CTG_ITEM_UNEQUIP) ); // unequip
									}
								}
								break;
							case (int)eEQUIP_ITEM_CATEGORY.ITEM : // item
								if ( !m_selItemDataSet.isDressUpKit() &&
								     !m_selItemDataSet.isRepairKit()  &&
								     !m_selItemDataSet.isForgeKit())
								{
									list.Add( new MenuData(util.Util.getGameMessage(21), MID_CTG_ITEM_USE) ); // use
								}
								break;
							case (int)eEQUIP_ITEM_CATEGORY.JEWELRY : // accessory
								break;
						}
					}

					// Drop and details are appended in every branch, so the confirm menu has at
					// least these two rows plus exit.
					list.Add(new MenuData(util.Util.getGameMessage(577), MID_CTG_ITEM_DROP)); // drop
					list.Add(new MenuData(util.Util.getGameMessage(578), MID_CTG_ITEM_DETAILS)); // details

					// check dress up
					if (m_iGDS.IS_EQUIP_ITEM_CATEGORY(category)) {
						if (m_selItemDataSet.isDressUpFlagComp()) {
							// Dress up comp target yet.
							wrap.String st = util.Util.getGameMessage(574); // "<ITEM_NAME>にコンプライしますか？"
							st = wl3d.Utilwl3d.replaceString(st, "<ITEM_NAME>", getDUCompItemName());
							list.Add(new MenuData(util.Util.getGameMessage(11), MID_CTG_ITEM_DU_COMP_SI, st)); // DU_COMP
						} else if (m_selItemDataSet.isDressUpFlagTarget()) {
							// Dress up sep target yet
							wrap.String st = util.Util.getGameMessage(575); // "<ITEM_NAME>からセパレートしますか？"
							st = wl3d.Utilwl3d.replaceString(st, "<ITEM_NAME>", getDUSepItemName());
							list.Add(new MenuData(util.Util.getGameMessage(579), MID_CTG_ITEM_DU_SEP_EXEC, st)); // DU_SEP
						}
					}

					// repair menu
					if (m_iGDS.isRepairbleItem(m_selItemDataSet)) {
						bool repair_enable = m_iGDS.isRepairEnableItem(m_selItemDataSet);
						wrap.String st = util.Util.getGameMessage(540); // repair
						if (m_selItemDataSet.isDressUpFlag()) {
							if (m_selItemDataSet.isDressUpFlagTarget()) {
								st = util.Util.getGameMessage(539); // dress up
							} else {
								st = util.Util.getGameMessage(541); // dress up comp
							}
						}
						MenuData menu = new MenuData(st, MID_CTG_ITEM_REPAIR_DIALOG);
						menu.m_enable = repair_enable;
						list.Add(menu);
					}
					// exchange
					if (m_iGDS.isExchangeEnableItem(m_selItemDataSet)) {
						MenuData menu = new MenuData(util.Util.getGameMessage(586), MID_CTG_ITEM_EXCHANGE);
						menu.m_enable = true;
						list.Add(menu);
					}
					// Exit targets -1, the id makeWindow treats as going back to the stacked menu.
					list.Add(new MenuData(util.Util.getGameMessage(580), -1)); // exit

					// set menu
					m_menuData = new MenuData[list.Count];
					for ( int i = 0 ; i < list.Count ; i++ ) {
						m_menuData[i] = (MenuData)list[i];
					}

					createEquipConfirmWindow_SmartPhone();
					break;

				case MID_CTG_ITEM_DROP:
					// The cursor and scroll position from before the confirm menu are restored.
					m_menuPos = m_menuPosPrev;
					m_dispTopPos = m_dispTopPosPrev;
					// Only a total above one asks for a quantity; e.g. a stack count of 3 and an
					// item num of 2 give a dialog from 1 to 6 starting at 1 with m_deleteItemNum
					// set to 0, while a total of one goes straight to the sell confirmation with
					// 1.
					if ( (m_selItemDataSet != null) && (m_selItemDataSet.getStackCnt() * m_selItemDataSet.getItemNum() > 1) ) {
						int val = 1;
						int smallVal = 1;
						int largeVal = m_selItemDataSet.getStackCnt() * m_selItemDataSet.getItemNum();
						m_numSelectDialog.open(val, smallVal, largeVal,
						                       drawLib.UI_NumSelectDialog.VALUE_TYPE.NUM_ITEM);
						m_deleteItemNum = 0;
					} else {
						m_deleteItemNum = 1;
						openItemSellConfirm();
					}
					break;

				case MID_CTG_ITEM_EQUIP:
				case MID_CTG_ITEM_EQUIP_ERR:
				case MID_CTG_ITEM_USE:
				case MID_CTG_ITEM_UNEQUIP:
				case MID_CTG_ITEM_REPAIR_DIALOG:
				case MID_CTG_ITEM_DU_SEP_CONFIRM_DIALOG:
				case MID_CTG_ITEM_EXCHANGE_BACK_CONFIRM: {
					// These ids are popups over the confirm list, so the cursor and scroll saved
					// on entry are put back; each starts from the same centering dialog with the
					// first button selected.
					m_menuPos = m_menuPosPrev;
					m_dispTopPos = m_dispTopPosPrev;
					m_msInfoDialog.Clear((int)MSPopupDialog.DISPLAY_SETTING.START_CENTERING | (int)MSPopupDialog.DISPLAY_SETTING.END_CENTERING | (int)MSPopupDialog.DISPLAY_SETTING.DRAW_STRING);
					dialogPosSet(m_msInfoDialog);
					m_msInfoDialog.SetCustomSelect(true);
					m_msInfoDialog.SetSelectIndex(0);

					// With no selected item the title is left as it was and the name placeholders
					// are filled with an empty name.
					wrap.String name = new wrap.String(string.Empty);
					if (m_selItemDataSet != null) {
						name = m_selItemDataSet.getNameWithDU();
						m_stTitle = "["+m_selItemDataSet.getNameWithDU()+"]";
					}

					switch (m_menuId) {
						case MID_CTG_ITEM_EQUIP:
							m_msInfoDialog.SetString(util.Util.getGameMessage(581)); // "装備しますか？"
							break;
						case MID_CTG_ITEM_EQUIP_ERR:
							m_msInfoDialog.SetString(wl3d.Utilwl3d.replaceString(util.Util.getGameMessage(9971), "<ITEM_NAME>", name)); // "<ITEM_NAME>は装備できません"
							m_msInfoDialog.SetButtonNum(1);
							m_msInfoDialog.SetButtonText(0, util.Util.getGameMessage(20)); // "OK"
							break;
						case MID_CTG_ITEM_REPAIR_DIALOG:
							m_msInfoDialog.SetString(util.Util.getGameMessage(582)); // "リペアしますか？"
							m_msInfoDialog.SetButtonNum(1);
							m_msInfoDialog.SetButtonText(0, util.Util.getGameMessage(12));
							break;
						case MID_CTG_ITEM_USE:
							m_msInfoDialog.SetString(util.Util.getGameMessage(583)); // "使用しますか？"
							break;
						case MID_CTG_ITEM_UNEQUIP: {
							wrap.String st = util.Util.getGameMessage(585); // "<ITEM_NAME>を外しますか？"
							st = wl3d.Utilwl3d.replaceString(st, "<ITEM_NAME>", name);
							m_msInfoDialog.SetString(st);
							break;
						}
						case MID_CTG_ITEM_DU_SEP_CONFIRM_DIALOG:
							// The separate confirmation uses a fixed height and yes/no buttons,
							// and both name placeholders are filled from fixed game messages, not
							// from the selected item.
							m_msInfoDialog.SetSize(ITEMSUB_DIALOG_Y, 120);
							wrap.String sepConfirmText = util.Util.getGameMessage(140);
							sepConfirmText = wl3d.Utilwl3d.replaceString(sepConfirmText, new wrap.String("<ITEM_NAME_COMP>"), util.Util.getGameMessage(2));
							sepConfirmText = wl3d.Utilwl3d.replaceString(sepConfirmText, new wrap.String("<ITEM_NAME_SEP>"), util.Util.getGameMessage(3));
							m_msInfoDialog.SetString(sepConfirmText);
							m_msInfoDialog.SetDefaultYesNoButton();
							break;
						case MID_CTG_ITEM_EXCHANGE_BACK_CONFIRM: {
							m_msInfoDialog.SetXY(20, 45);
							m_msInfoDialog.SetSize(200, 150);
							wrap.String st = util.Util.getGameMessage(141);
							st = wl3d.Utilwl3d.replaceString(st, new wrap.String("<ITEM_NAME>"), m_selItemDataSet.getName());
							m_msInfoDialog.SetString(st);
							m_msInfoDialog.SetCenteringMode(true);
							m_msInfoDialog.SetButtonNum(2);
							m_msInfoDialog.SetSelectIndex(-1);
							m_msInfoDialog.SetButtonText(0, util.Util.getGameMessage(586));
							m_msInfoDialog.SetButtonText(1, util.Util.getGameMessage(587));
							// m_exchangeMode is set to 1 along with this two-button dialog, which
							// starts with no button selected (index -1).
							m_exchangeMode = 1;
							break;
						}
					}
					// Size and centre position are computed after the text is set, then the dialog
					// opens.
					m_msInfoDialog.SetCalcSize(null, 0, 0);
					m_msInfoDialog.setCenterPos();
					m_msInfoDialog.Open();
					break;
				}

				case MID_CTG_ITEM_DETAILS:
				case MID_CTG_DU_COMP_ITEM_DETAILS: {
					// Details turn the durability label off; the comment text itself is filled by
					// the second switch below.
					if (m_iGDS.isUnbreakableEquipItem()) {
						m_durabilityBar.setLabelEnable(false);
					}
					refreshItemDetails();
					break;
				}

				// Offers equip-on and off for the item at m_selItemIdx; if that index has no item,
				// m_menuData stays null and the title is not changed.
				case (int)eMENU_POINT_ITEM.SELECT: {
					m_menuData = null;
					ItemDataSet dataSet = getItemDataSet(m_selItemIdx);
					if (dataSet != null) {
						MenuData[] menudata = new MenuData[] {
							new MenuData(util.Util.getGameMessage(588), MID_ITEM_EQUIP_POINT), // equip on
							new MenuData(util.Util.getGameMessage(589), MID_ITEM_EQUIP_OFF)    // off
						};
						m_menuData = menudata;
						m_stTitle = dataSet.getNameWithDU();
					}
					break;
				}

				case (int)eMENU_POINT_ITEM.EQUIP_ON: {
					m_menuData = null;
					ItemDataSet dataSet = getItemDataSet(m_selItemIdx);
					// One row per equip point bit of the item, each leading to MID_ITEM_EQUIP_ON;
					// the list is kept in m_pointList for the execute step. With no bits a single
					// row leading back (-1) is shown.
					m_pointList = dataSet.getEquipPointBitList();
					int pointNum = m_pointList.size();
					if (pointNum > 0) {
						m_menuData = new MenuData[pointNum];
						for ( int i = 0 ; i < pointNum ; i++ ) {
							wrap.Integer point = (wrap.Integer)m_pointList.elementAt(i);
							m_menuData[i] = new MenuData(dataSet.getEquipPointBitName(point.intValue()), MID_ITEM_EQUIP_ON);
						}
					} else {
						m_menuData = new MenuData[1];
						m_menuData[0] = new MenuData(util.Util.getGameMessage(37), -1);
					}
					m_stTitle = util.Util.getGameMessage(570); // "装備位置を選択"
					break;
				}

				case (int)eMENU_POINT_ITEM.EQUIP_EXEC: {
					ItemDataSet dataSet = getItemDataSet(m_selItemIdx);
					if (dataSet != null) {
						// m_selEquip indexes m_pointList, and the bit is converted to an equip
						// point before the item command is sent; the layer closes even when no
						// item was found.
						wrap.Integer point = (wrap.Integer)m_pointList.elementAt(m_selEquip);
						int equipPoint = dataSet.convEquipPoint(point.intValue());
						m_sendMessage.clientItemCommandNotify((int)eLOG_RESULT_DATA.NORMAL, dataSet.lItemId, equipPoint, 0);
					}
					closeLayerIntactMode(false);
					break;
				}

				case (int)eMENU_POINT_ITEM.EQUIP_OFF: {
					ItemDataSet dataSet = getItemDataSet(m_selItemIdx);
					if (dataSet != null) {
						// Taking an item off sends the same command with equip point 0.
						m_sendMessage.clientItemCommandNotify((int)eLOG_RESULT_DATA.NORMAL, dataSet.lItemId, 0, 0);
					}
					closeLayerIntactMode(false);
					break;
				}

				case MID_WND_EXCHANGE_ITEM_WND: {
					break;
				}

				case 0:
					closeLayerIntactMode(false);
					break;

				case (int)eMENU_POINT_ITEM.EQUIP_WATCH: {
					m_menuData = null;
					// Lists each non-null item with a nonzero equip point as slot name, colon,
					// item name; rows lead back (-1). If m_itemList is null, m_menuData stays
					// null.
					if (m_iGDS.m_itemList != null) {
						wrap.Vector equipList = new wrap.Vector();
						for ( int i = 0 ; i < m_iGDS.m_itemList.Length ; i++ ) {
							ItemDataSet dataSet = m_iGDS.m_itemList[i];
							if ( dataSet == null )
								continue;
							if ( dataSet.nEquipPoint == 0 )
								continue;
							equipList.addElement(dataSet);
						}
						if (equipList.size() > 0) {
							m_menuData = new MenuData[equipList.size()];
							for ( int i = 0 ; i < equipList.size() ; i++ ) {
								ItemDataSet dataSet = (ItemDataSet)equipList.elementAt(i);
								m_menuData[i] = new MenuData
									(dataSet.getEquipPointBitName(dataSet.convEquipPointBit(dataSet.nEquipPoint))+":"+dataSet.getNameWithDU(),
									 -1, new wrap.String(string.Empty));
							}
						} else {
							m_menuData = new MenuData[1];
							m_menuData[0] = new MenuData(util.Util.getGameMessage(37), -1); // "アイテムがありません"
						}
					}
					m_stTitle = util.Util.getGameMessage(590); // "装備中アイテム"
					m_noSelect = true;
					break;
				}

				case MID_CTG_ITEM_DU_SEP_WND:
					if (m_iGDS.isUnbreakableEquipItem()) {
						m_durabilityBar.setLabelEnable(true);
					}
					m_stTitle = "["+util.Util.getGameMessage(m_categoryList[m_selCategory].m_name)+"]";
					makeCategoryItemList();
					makeCategoryItemListMenu(MID_CTG_ITEM_SELECT);
					itemWindowSetUp(1);
					break;

				// These dress-up list windows enable the durability label only for pay members.
				case MID_CTG_DU_ITEM_WND:
					if (m_iGDS.isPayMember()) {
						m_durabilityBar.setLabelEnable(true);
					}
					makeCategoryItemList();
					makeCategoryItemListMenu(MID_CTG_ITEM_SELECT);
					itemWindowSetUp(1);
					break;
				
				case MID_CTG_DU_COMP_ITEM_WND:
					if (m_iGDS.isPayMember()) {
						m_durabilityBar.setLabelEnable(true);
					}
					// The comp variant builds its list with makeCategoryDressUpCompItemList and
					// rows leading to MID_CTG_DU_COMP_ITEM_SELECT, then calls itemWindowSetUp(5).
					makeCategoryDressUpCompItemList();
					makeCategoryItemListMenu(MID_CTG_DU_COMP_ITEM_SELECT);
					itemWindowSetUp(5);
					break;
				
				case MID_DRESSUP_WND: {
					// Both dress-up screens show the OK and NG buttons hidden earlier, clear the
					// rows and set m_itemCase to the dress-up case.
					if (buttonOK != null)
						buttonOK.setDispFlag(0, true, false);
					if (buttonNG != null)
						buttonNG.setDispFlag(0, true, false);
					m_menuData = null;
					m_itemCase = (int)ITEMSCREEN_CASE.DRESSUP;
					break;
				}

				case MID_DRESSUP_COMP_WND:
					if (buttonOK != null)
						buttonOK.setDispFlag(0, true, false);
					if (buttonNG != null)
						buttonNG.setDispFlag(0, true, false);
					m_menuData = null;
					m_itemCase = (int)ITEMSCREEN_CASE.DRESSUP;
					break;

				case MID_CTG_DU_ITEM_WND_MODE_B:
					if (m_iGDS.isPayMember()) {
						m_durabilityBar.setLabelEnable(true);
					}
					makeCategoryDressUpCompItemList();
					makeCategoryItemListMenu(MID_CTG_DU_COMP_ITEM_SELECT);
					break;

				case MID_CTG_ITEM_DU_SEP_EXEC: {
					m_stDressUpOKMessage = new wrap.String();
					// Checks run in order: with no free fusing and no separate kits the shop
					// prompt opens (mode 7); otherwise used slots at or above the maximum show a
					// single OK notice (mode 5); otherwise the separate confirmation opens (mode
					// 2).
					if (!m_iGDS.isFuseFree()
					&&  0 >= m_iGDS.getItemDressUpSepKitCountTotal()) {
						// conf of go to shop.
						wrap.String gotoShopMessage = makeGotoShopMessage(false);
						m_msInfoDialog.Clear(1);
						m_msInfoDialog.SetXY(36, 80);
						m_msInfoDialog.SetSize(ITEMSUB_DIALOG_Y, 126);
						m_msInfoDialog.SetCustomSelect(true);
						m_msInfoDialog.SetSelectIndex(1);
						m_msInfoDialog.SetString(gotoShopMessage);
						m_msInfoDialog.Open();
						m_dressUpMode = 7;
					} else if (m_iGDS.getItemUsedSlotNum() >= m_iGDS.getItemSlotMax()) {
						m_msInfoDialog.Clear(1);
						m_msInfoDialog.SetXY(36, 80);
						m_msInfoDialog.SetSize(ITEMSUB_DIALOG_Y, 78);
						m_msInfoDialog.SetCustomSelect(true);
						m_msInfoDialog.SetButtonNum(1);
						m_msInfoDialog.SetButtonText(0, util.Util.getGameMessage(20));
						m_msInfoDialog.SetSelectIndex(0);
						m_msInfoDialog.SetString(util.Util.getGameMessage(591));
						m_msInfoDialog.Open();
						m_dressUpMode = 5;
					} else {
						wrap.String st = new wrap.String();
						// Without a selected item the dialog opens with empty text and
						// m_stDressUpOKMessage stays empty.
						if (m_selItemDataSet != null) {
							if (m_iGDS.isFuseFree()) {
								st = util.Util.getGameMessage(593); // "{ITEM_NAME}を{DRESSUP_ITEM_NAME}にドレスアップしますか？"
							} else {
								st = util.Util.getGameMessage(592); // "{ITEM_NAME}を{DRESSUP_ITEM_NAME}にドレスアップしますか？<改行>"+
							}
							st = wl3d.Utilwl3d.replaceString(st, "<ITEM_NAME>", m_selItemDataSet.getName());
							st = wl3d.Utilwl3d.replaceString(st, "<DRESSUP_ITEM_NAME>", m_selItemDataSet.getDressUpItemName());
							st = wl3d.Utilwl3d.replaceString(st, "<DRESSUP_SEP_ITEM_NAME>", getDUSepItemName());
							m_stDressUpOKMessage = util.Util.getGameMessage(594); // "{ITEM_NAME}を{DRESSUP_ITEM_NAME}にドレスアップ！"
							m_stDressUpOKMessage = wl3d.Utilwl3d.replaceString(m_stDressUpOKMessage, "<ITEM_NAME>", m_selItemDataSet.getName());
							m_stDressUpOKMessage = wl3d.Utilwl3d.replaceString(m_stDressUpOKMessage, "<DRESSUP_ITEM_NAME>", m_selItemDataSet.getDressUpItemName());
						}
						m_msInfoDialog.Clear(1);
						m_msInfoDialog.SetXY(36, 80);
						m_msInfoDialog.SetSize(ITEMSUB_DIALOG_Y, 138);
						m_msInfoDialog.SetCustomSelect(true);
						m_msInfoDialog.SetSelectIndex(1);
						m_msInfoDialog.SetString(st);
						m_msInfoDialog.Open();
						m_dressUpMode = 2;
					}
					break;
				}

				case MID_CTG_DU_COMP_ITEM_SELECT: {
					// select menu of comp of equip.
					m_menuData = new MenuData[3];
					int idx = 0;
					m_menuData[idx++] = new MenuData(util.Util.getGameMessage(11), MID_CTG_DU_COMP_ITEM_SELECT_EXEC); // Select
					m_menuData[idx++] = new MenuData(util.Util.getGameMessage(578), MID_CTG_DU_COMP_ITEM_DETAILS); // Details
					m_menuData[idx++] = new MenuData(util.Util.getGameMessage(580), -1); // exit
					break;
				}

				case MID_CTG_DU_COMP_ITEM_SELECT_CONFIRM: {
					m_stDressUpOKMessage = new wrap.String();
					// Free fusing or at least one comp kit leads to the comp confirmation (mode
					// 1); otherwise the shop prompt opens with mode 6.
					if (m_iGDS.isFuseFree()
					||  0 < m_iGDS.getItemDressUpCompKitCountTotal()) {
						// conf of do comp.
						wrap.String st = new wrap.String();
						if ( m_selItemDataSet != null && m_selItemDataSetDressUpComp != null)
						{
							if (m_iGDS.isFuseFree()) {
								st = util.Util.getGameMessage(596); // "{ITEM_NAME}を{DRESSUP_ITEM_NAME}とドレスアップを<改行>解除して、{DRESSUP_COMP_ITEM_NAME}に<改行>ドレスアップしますか?"
							} else {
								st = util.Util.getGameMessage(595); // "{ITEM_NAME}を{DRESSUP_ITEM_NAME}とドレスアップを解除した状態で、{DRESSUP_COMP_ITEM_NAME}にドレスアップしますか?"
							}
							st = wl3d.Utilwl3d.replaceString(st, "<ITEM_NAME>", m_selItemDataSet.getName());
							st = wl3d.Utilwl3d.replaceString(st, "<DRESSUP_ITEM_NAME>", m_selItemDataSetDressUpComp.getName());
							st = wl3d.Utilwl3d.replaceString(st, "<DRESSUP_COMP_ITEM_NAME>", getDUCompItemName());
							// The equip variant of the success text is used only in user-started
							// comp-and-equip mode and when the comp item passes the class, sex and
							// level limits; otherwise the mode is reset to 0 and both selection
							// indices to -1.
							if (m_compAndEquipMode == ITEMSCREEN_COMPEQUIPSTARTMODE_USER
							&& (m_selItemDataSetDressUpComp.nEquipLimitClassBit & m_iGDS.m_myStatus.GetClassBit()) != 0
							&&   (m_selItemDataSetDressUpComp.nEquipLimitSexBit & m_iGDS.m_myStatus.GetSexBit()) != 0
							&&   (m_selItemDataSetDressUpComp.nEquipLimitLevel <= m_iGDS.m_myStatus.GetLevel()) ) {
								m_stDressUpOKMessage = util.Util.getGameMessage(598); // {ITEM_NAME}を{DRESSUP_ITEM_NAME}にドレスアップして、<改行>{DRESSUP_COMP_ITEM_NAME}に装備しました！
							} else {
								m_stDressUpOKMessage = util.Util.getGameMessage(597); // {ITEM_NAME}を{DRESSUP_ITEM_NAME}にドレスアップ！
								m_compAndEquipMode = 0;
								m_itemListIndexListSelIdx = -1;
								m_targetItemSelIdx = -1;
							}
							m_stDressUpOKMessage =  wl3d.Utilwl3d.replaceString(m_stDressUpOKMessage, "<ITEM_NAME>", m_selItemDataSet.getName());
							m_stDressUpOKMessage = wl3d.Utilwl3d.replaceString(m_stDressUpOKMessage, "<DRESSUP_ITEM_NAME>", m_selItemDataSetDressUpComp.getName());
						}
						m_msInfoDialog.Clear(1);
						m_msInfoDialog.SetXY(36, 80);
						m_msInfoDialog.SetSize(ITEMSUB_DIALOG_Y, 100);
						m_msInfoDialog.SetCustomSelect(true);
						m_msInfoDialog.SetSelectIndex(1);
						m_msInfoDialog.SetString(st);
						m_msInfoDialog.Open();
						m_dressUpMode = 1;
					} else {
						// conf of go to shop.
						wrap.String gotoShopMessage = makeGotoShopMessage(true);
						m_msInfoDialog.Clear(1);
						m_msInfoDialog.SetXY(36, 80);
						m_msInfoDialog.SetSize(ITEMSUB_DIALOG_Y, 126);
						m_msInfoDialog.SetCustomSelect(true);
						m_msInfoDialog.SetSelectIndex(1);
						m_msInfoDialog.SetString(gotoShopMessage);
						m_msInfoDialog.Open();
						m_dressUpMode = 6;
					}
					break;
				}
				

				case (int)eMENU_POINT_ITEM.DRESSUP_ORE_OVER : 
				case (int)eMENU_POINT_ITEM.DRESSUP_CUBE_OVER :
				case (int)eMENU_POINT_ITEM.DRESSUP_KOBAN_OVER : {
					// dialog. "ドレスアップできる最大数を超えています。" 
					m_msInfoDialog.Clear((int)MSPopupDialog.DISPLAY_SETTING.START_CENTERING | (int)MSPopupDialog.DISPLAY_SETTING.END_CENTERING | (int)MSPopupDialog.DISPLAY_SETTING.DRAW_STRING);
					m_msInfoDialog.SetCustomSelect(true);
					m_msInfoDialog.SetButtonNum(1);
					m_msInfoDialog.SetButtonText(0, util.Util.getGameMessage(20));
					m_msInfoDialog.SetSelectIndex(0);
					switch (m_menuId) {
						case (int)eMENU_POINT_ITEM.DRESSUP_ORE_OVER : 
							m_msInfoDialog.SetString(util.Util.getGameMessage(841)); // "ドレスアップできる最大数を超えています。"
							break;
						case (int)eMENU_POINT_ITEM.DRESSUP_CUBE_OVER : 
							m_msInfoDialog.SetString(util.Util.getGameMessage(842)); // "ドレスアップできる最大数を超えています。"
							break;
						case (int)eMENU_POINT_ITEM.DRESSUP_KOBAN_OVER : 
							m_msInfoDialog.SetString(util.Util.getGameMessage(843)); // "ドレスアップできる最大数を超えています。"
							break;
					}
					m_msInfoDialog.SetCalcSize(null, 0, 0);
					m_msInfoDialog.setCenterPos();
					m_msInfoDialog.Open();
					break;
				}

				case MID_CTG_DU_COMP_ITEM_CATEGORY_A:
				case MID_CTG_DU_COMP_ITEM_CATEGORY_B:
				case MID_CTG_DU_COMP_ITEM_LIST_A:
				case MID_CTG_DU_COMP_ITEM_LIST_B:
				case MID_CATEGORY_EQUIP2:
				case MID_CATEGORY_DRESSUP:
					// Comp category and list ids build their rows in compMenuListSet, which also
					// sets up the list screen.
					compMenuListSet(m_menuId);
					break;

				case MID_CTG_DU_COMP_ITEM_INFO_B:
				case MID_CTG_DU_COMP_ITEM_INFO_M:
					break;

				
				case MID_CTG_BOOST_ITEM_WND: {
					makeBoostItemList();
					itemWindowSetUp(ITEMSCREEN_CASE_BOOSTLIST);
					break;
				}

				default:
					m_menuData = null;
					m_stTitle = util.Util.getGameMessage(16); // "持ち物"
					break;
			}

			switch (m_menuId) {
				case MID_CTG_ITEM_DETAILS:
				case MID_CTG_DU_COMP_ITEM_DETAILS: {
					// Details show the selected item's comment, or the comp item's for comp
					// details; with no item the comment dialog is closed.
					ItemDataSet dataSet = (m_menuId == MID_CTG_ITEM_DETAILS)? m_selItemDataSet : m_selItemDataSetDressUpComp;
					if (dataSet != null) {
						m_msCommentDialog.Clear(1);
						m_msCommentDialog.SetNoDrawWaitMarkMode(true);
						m_msCommentDialog.SetString(dataSet.getComment(3));
						m_msCommentDialog.Open();
						m_msCommentDialog.SetStringMove(false);
					} else {
						m_msCommentDialog.Close();
					}
					break;
				}

				case MID_CTG_DU_ITEM_WND_MODE_B:
				case MID_CTG_DU_COMP_ITEM_SELECT:
				case MID_CTG_DU_COMP_ITEM_SELECT_CONFIRM:{
						// The comment dialog is opened before its text is chosen: an empty
						// category list gives one message, free fusing or a comp kit names the
						// selected item, and otherwise a shop comment is shown.
						m_msCommentDialog.Clear(1);
						m_msCommentDialog.SetNoDrawWaitMarkMode(true);
						m_msCommentDialog.Open();
						m_msCommentDialog.SetStringMove(false);
						wrap.String st = new wrap.String();
						if (0 >= m_categoryItemList.size()) {
							st = util.Util.getGameMessage(599); // "ドレスアップ輝石：＋コンプアクセ無し。アイテム屋にて購入して、ドレスアップして下さい"
						} else if (m_iGDS.isFuseFree()
						||         0 < m_iGDS.getItemDressUpCompKitCountTotal()) {
							if (m_selItemDataSet != null) {
								st = util.Util.getGameMessage(516);
								st = wl3d.Utilwl3d.replaceString(st, "<ITEM_NAME>", m_selItemDataSet.getName());
							}
						} else {
							st = makeShopComment(true);
						}
						m_msCommentDialog.SetString(st);
					}
					break;

				case MID_WND_EXCHANGE_ITEM_WND:
					break;

				case MID_CTG_ITEM_EXCHANGE_BACK_CONFIRM:
					break;

				// Every other id closes the comment dialog; the two exchange ids leave it as it
				// is.
				default :
					m_msCommentDialog.Close();
					break;
			}
			// These run for every id, including those whose case already closed the layer.
			refreshDressUpKitDialog();
			onMenuChanged();
		}

		/// <summary>
		/// Builds rows for the dress-up comp screens from menuid; any other id leaves m_menuData
		/// null.
		/// </summary>
		void compMenuListSet(int menuid)
		{
			m_menuData = null;
			int rowCount;
			switch(menuid)
			{
				case MID_CTG_DU_COMP_ITEM_CATEGORY_A:
				case MID_CTG_DU_COMP_ITEM_CATEGORY_B:
				case MID_CATEGORY_EQUIP2:
				{
					ArrayList list = new ArrayList();
					// Row 0 is always kept. For comp category A and B, each further category is
					// kept only if makeCompList leaves m_categoryItemList non-empty, with B
					// passing true; EQUIP2 keeps every category. m_categoryItemList ends holding
					// the last category checked.
					list.Add(m_categoryList_comp[0]);
					
					for ( int i = 1 ; i < m_categoryList_comp.Length ; i++)
					{
						if ( menuid == MID_CATEGORY_EQUIP2 || menuid == MID_CATEGORY_DRESSUP)
						{
							list.Add(m_categoryList_comp[i]);
							continue;
						}
						makeCompList(m_categoryList_comp[i].m_category, ((menuid==MID_CTG_DU_COMP_ITEM_CATEGORY_B)? true : false));
						if (m_categoryItemList.size() == 0)
							continue;
						list.Add(m_categoryList_comp[i]);
					}
					// Rows lead to the current m_menuId and carry their category, then
					// compListSetUp(12) is called.
					rowCount = list.Count;
					m_menuData = new MenuData[rowCount];
					for (int i = 0; i < rowCount; i++) {
						CategoryData cData = (CategoryData)list[i];
						m_menuData[i] = new MenuData(util.Util.getGameMessage(cData.m_name),
						                             m_menuId,
						                             util.Util.getGameMessage(cData.m_menuInfo));
						m_menuData[i].m_category = cData.m_category;
					}
					compListSetUp(12);
					list = null;
				}
					break;

				case MID_CATEGORY_DRESSUP:
				{
					ArrayList list = new ArrayList();
					// For the dress-up id every dress-up category after row 0 is listed as well,
					// with the same row building and compListSetUp(12).
					list.Add(m_categoryList_dressup[0]);
					
					for ( int i = 1 ; i < m_categoryList_dressup.Length ; i++)
					{
						if ( menuid == MID_CATEGORY_EQUIP2||menuid == MID_CATEGORY_DRESSUP )
						{
							list.Add(m_categoryList_dressup[i]);
							continue;
						}
						makeCompList(m_categoryList_dressup[i].m_category, ((menuid==MID_CTG_DU_COMP_ITEM_CATEGORY_B)? true : false));
						if (m_categoryItemList.size() == 0)
							continue;
						list.Add(m_categoryList_dressup[i]);
					}
					rowCount = list.Count;
					m_menuData = new MenuData[rowCount];
					for (int i = 0; i < rowCount; i++) {
						CategoryData cData = (CategoryData)list[i];
						m_menuData[i] = new MenuData(util.Util.getGameMessage(cData.m_name),
						                             m_menuId,
						                             util.Util.getGameMessage(cData.m_menuInfo));
						m_menuData[i].m_category = cData.m_category;
					}
					compListSetUp(12);
					list = null;
				}
					break;

				case MID_CTG_DU_COMP_ITEM_LIST_A:
				case MID_CTG_DU_COMP_ITEM_LIST_B:
				{
					// List B passes true to makeCompList; the list is built for m_compCategory,
					// passed with menuid to makeCategoryItemListMenu, then compListSetUp(13) is
					// called.
					bool isMode_Comp = ((menuid==MID_CTG_DU_COMP_ITEM_LIST_B)? true : false);   // Modeのためにつかう変数
					// create Item-list
					makeCompList(m_compCategory, isMode_Comp);
					makeCategoryItemListMenu( menuid );
					compListSetUp(13);
				}
					break;
			}
		}

	}
}

/*
 * Draws one of four counter readouts for the item window and handles each frame of its input.
 * keyEventProceed works through a fixed order of checks: the opening animation, the open and
 * connect flags, the quantity dialog, the item dialog, 3D preview input, the result of the message
 * dialog, and finally the buttons and keys of the current screen. The current screen is chosen by
 * m_openParam and m_menuId. Dialog results are acted on in the frame the dialog closes, read
 * against the m_menuId and m_dressUpMode that were set when it opened. Most paths return true or
 * m_bOpenFlag; several return false after setting m_isReturnMenu, sending a command or handing off
 * to another window.
 */
using System;
using drawLib;

namespace misaRex
{
	public partial class CItemWindow : IExclusiveLayer, observer.ISyncItemManagerObserver
	{
		/// <summary>
		/// Draws a label image plus a value for the given type: 0 is money, 1 is used and maximum
		/// slots, 2 is elemental power, 3 is the dress-up comp kit count. Any other type draws
		/// nothing. All five values are read on every call, even though each case uses only one or
		/// two.
		/// </summary>
		private void numFrameDraw(Int32 type, Int32 posx, Int32 posy)
		{
			// Gap between the slash and the right edge of the used-slot number. With posx 300 the
			// slash is centred at 260, the used count ends at 250 and the maximum starts at 264.
			Int32 USE_ITEMNUM_HORIZON = 10;
			Int32 gold = m_iGDS.m_myStatus.GetMoney();
			Int32 myItemNum = m_iGDS.getItemUsedSlotNum();
			Int32 maxItemNumAtOnceNotDump = m_iGDS.getItemSlotMax();
			Int32 boost = m_iGDS.m_myStatus.GetElementalPower();
			
			Int32 dressupKitNum = m_iGDS.getItemDressUpCompKitCountTotal();
			
			switch (type) {
			case 0:
				// The label is anchored right-top at posx, so the number is drawn right-anchored
				// 12 px inside that right edge and 4 px lower.
				GuiManager.drawImage(
					GuiImageIndex.IMAGE_NO.SHOP_HAVERONDO,
					posx,
					posy,
					0,
					GuiManager.ANC_RT);
				GuiManager.drawNum(
					gold,
					GuiImageIndex.IMAGE_NO.NUM_PLATE_0,
					posx - 12,
					posy + 4,
					1,
					GuiManager.ANC_RT);
				break;
			case 1 :
				GuiManager.drawImage(
					GuiImageIndex.IMAGE_NO.ITEM_HAVE_ITEM,
					posx,
					posy,
					0,
					GuiManager.ANC_RT);
				// The slash is centred at posx - 40. The used count is right-anchored to its left
				// and the maximum is left-anchored to its right, so both numbers grow away from
				// the slash.
				GuiManager.drawImage(
					GuiImageIndex.IMAGE_NO.NUM_PLATE_SLASH,
					posx - 40,
					posy + 14,
					1,
					GuiManager.ANC_CC);
				GuiManager.drawNum(
					myItemNum,
					GuiImageIndex.IMAGE_NO.NUM_PLATE_0,
					posx - 40 - USE_ITEMNUM_HORIZON,
					posy + 14,
					1,
					GuiManager.ANC_RC);
				GuiManager.drawNum(
					maxItemNumAtOnceNotDump,
					GuiImageIndex.IMAGE_NO.NUM_PLATE_0,
					posx - 40 + 4,
					posy + 14,
					1,
					GuiManager.ANC_LC);
				break;
			case 2 :
				GuiManager.drawImage(
					GuiImageIndex.IMAGE_NO.SHOP_ELEMENTAL_POWER,
					posx,
					posy,
					0,
					GuiManager.ANC_RT);
				GuiManager.drawNum(
					boost,
					GuiImageIndex.IMAGE_NO.NUM_PLATE_0,
					posx - 12,
					posy + 6,
					1,
					GuiManager.ANC_RT);
				break;
			case 3 :
				// The count is prefixed with "x", so 3 kits show as "x3".
				wrap.String kitCountText = new wrap.String("x" + dressupKitNum);
				// Unlike the other cases, the image is drawn without an explicit anchor argument.
				GuiManager.drawImage(
					GuiImageIndex.IMAGE_NO.COMBINE_TUBO,
					posx,
					posy,
					0);
				// The colour is set to white only for this string; none of the other cases set a
				// colour before drawing.
				GuiManager.setColor(drawLib.Graphics.getColorOfRGB(255, 255, 255));
				// The string is right-anchored 160 px to the right of the image's position.
				GuiManager.drawString(
					kitCountText,
					posx + 160,
					posy + 6,
					1,
					GuiManager.ANC_RT);
				break;
			}
		}
		public void exit()
		{
			// Closes the layer with intact mode off.
			closeLayerIntactMode(false);
		}
		/// <summary>
		/// Handles one frame of input for the window. While an animation or dialog is active it
		/// consumes the input; otherwise it routes the input to the current screen.
		/// </summary>
		public Boolean keyEventProceed(util.MultiKeyInput mkeyInp)
		{
			// While the base menu animation plays, all input is swallowed.
			if (baseMenuWindowAnimPlay()) {
				return true;
			}
			// A closed window rejects input. While the connect flag is set, input is consumed
			// without any processing.
			if (!m_bOpenFlag) {
				return false;
			} else if(isItemConnectFlg()) {
				return true;
			}
			// Later steps index m_categoryList[m_selCategory], so a missing list logs at level 4
			// and stops here.
			if (m_categoryList == null)
			{
				wl3d.Utilwl3d.log(4, "[CItemWindow::keyEventProceed] m_categoryList = NULL");
				return false;
			}
			// Locals are declared once and reused across branches; i2 and i4, for example, each
			// hold a vendor id, a menu id or a button hit result depending on the path.
			Int32 currentMenuId = 0;
			Int32 i2 = 0;
			Int32 compShopVendorId = 0;
			Int32 i4 = 0;
			Int32 compShopMode = 0;
			polygonLib.DrawObjectManager dom;
			polygonLib.DrawObjectManagerObject co;
			Int32 targetType;
			Int32 target;
			Int32 target2;
			Int32 execShopMode;
			Int32 equipSlot;
			Int32 otherButtonMenuId;
			Int32 firstButtonMenuId;
			Int32 sepShopMode;
			wrap.Vector selectItems;
			Int32 i;
			BoostListItem bi;
			Int32 cat;
			// The quantity dialog is modal and gets input first.
			if (m_numSelectDialog.isOpen())
			{
				m_numSelectDialog.keyInput();
				// As long as the dialog stays open the frame ends here; its result is handled only
				// in the frame it closes.
				if (m_numSelectDialog.isOpen())
				{
					return true;
				}
				// On the drop screen, result 1 stores the chosen count in m_deleteItemNum and
				// opens the sell confirmation. Otherwise, open param 2 resets the menu id directly
				// and any other param rebuilds with -1. On other screens the closed dialog falls
				// through.
				if (m_menuId == MID_CTG_ITEM_DROP)
				{
					if (m_numSelectDialog.getResult() == 1)
					{
						m_deleteItemNum = m_numSelectDialog.getNowValue();
						openItemSellConfirm();
					}
					else if (m_openParam == 2)
					{
						m_menuId = MID_WND_ITEM;
					}
					else
					{
						makeWindow(-1);
					}
					return true;
				}
			}
			if (itemDialogPlay(mkeyInp))
			{
				return true;
			}
			// With open param 1, outside the drop screen, the only input handled is 3D preview
			// input on the equip, confirm and details screens.
			if (m_openParam == 1 && m_menuId != MID_CTG_ITEM_DROP)
			{
				switch (m_menuId)
				{
				case MID_WND_EQUIP:
				case MID_CTG_ITEM_CONFIRM:
				case MID_CTG_ITEM_DETAILS:
					if (m_itemInfoPanel != null)
					{
						if (m_itemInfoPanel.getUICharacter3D() != null)
						{
							m_itemInfoPanel.getUICharacter3D().keyEventProceed(mkeyInp);
						}
					}
					break;
				}
				return m_bOpenFlag;
			}
			else if (m_openParam == 5)
			{
				// With open param 5, the info screens feed the 3D preview and then carry on to
				// normal handling below.
				if (m_menuId == MID_CTG_DU_COMP_ITEM_INFO_B || m_menuId == MID_CTG_DU_COMP_ITEM_INFO_M)
				{
					if (m_itemInfoPanel != null)
					{
						if (m_itemInfoPanel.getUICharacter3D() != null)
						{
							m_itemInfoPanel.getUICharacter3D().keyEventProceed(mkeyInp);
						}
					}
				}
			}
			// The message dialog takes input until it closes. Its result is then chosen by the
			// m_menuId that was active when it opened.
			if (m_msInfoDialog.IsOpen())
			{
				m_msInfoDialog.KeyInput(mkeyInp);
				if (!m_msInfoDialog.IsOpen())
				{
					// Index 0 is the first button; every other index is handled in the else branch
					// at the end of this block.
					if (m_msInfoDialog.GetSelectIndex() == 0)
					{
						firstButtonMenuId = m_menuId;
						
						// Equip and unequip are handled in the else branch below; every other menu
						// id goes through this chain.
						if (!(firstButtonMenuId == MID_CTG_ITEM_EQUIP || firstButtonMenuId == MID_CTG_ITEM_UNEQUIP)) {
							if (firstButtonMenuId == MID_CTG_ITEM_EQUIP_DU) {
								returnCategoryWindow(true);
								makeWindow(3000);
								return m_bOpenFlag;
							} else if (firstButtonMenuId == MID_CTG_ITEM_DROP_CONFIRM) {
								if (m_selItemDataSet != null) {
									// Sends command 7 for the selected item with the count chosen
									// earlier in the quantity dialog.
									m_sendMessage.clientItemCommandNotify(7, m_selItemDataSet.lItemId, m_deleteItemNum, 0);
								}
								return false;
							} else if (firstButtonMenuId == MID_CTG_ITEM_USE) {
								if (m_selItemDataSet != null) {
									// If the item fails its use-limit check, nothing is sent.
									if (!m_iGDS.checkUseItemLimit(m_selItemDataSet)) {
										return false;
									}
									
									// Results 1, 2 and 3 open an error window; those windows lead
									// back to the category screen through the branch further down.
									// Any other result carries on to the use logic.
									Int32 arcLimit =
										m_iGDS.checkUseAccountItem(m_selItemDataSet);
									if (arcLimit == 1) {
										makeWindow(MID_CTG_ITEM_USE_ERROR_SIZE);
										return m_bOpenFlag;
									} else if (arcLimit == 2) {
										makeWindow(MID_CTG_ITEM_USE_ERROR_BUFF_LINE);
										return m_bOpenFlag;
									} else if (arcLimit == 3) {
										makeWindow(520);
										return m_bOpenFlag;
									}
									targetType = m_selItemDataSet.getUseTargetType();
									Int32 subTargetType =
										m_selItemDataSet.getUseSubTargetType();
									// Target type 3 sends use command 3 straight away with the
									// current target group and id.
									if (targetType == 3) {
										m_sendMessage.clientItemCommandNotify(
											3,
											m_selItemDataSet.lItemId,
											m_iGDS.m_nowTargetGroup,
											m_iGDS.m_nowTargetId);
									} else if (subTargetType != 0) {
										// A non-zero sub-target type needs a selected draw object.
										// Lock states 2 and 4 show the locked message and abort;
										// otherwise the view turns to the object before the
										// command is sent.
										dom = ((polygonLib.DrawObjectManager)m_im.getInstance(
											INSTANCEID.DRAWOBJECT_MANAGER));
										co = dom.getSelect();
										if (co == null) {
											return false;
										}
										if (co.getMonsterLockState() == 2 ||
											co.getMonsterLockState() == 4) {
											m_iGDS.addMonsterOtherLockedMessage(co.m_name);
											return false;
										}
										if (co != null) {
											m_iGDS.lookAtTarget(co, false);
										}
										m_sendMessage.clientItemCommandNotify(
											3,
											m_selItemDataSet.lItemId,
											m_iGDS.m_nowTargetGroup,
											m_iGDS.m_nowTargetId);
									} else {
										// Otherwise no command is sent here: a non-zero group view
										// id sets m_baseWindowEndType to 1 and returns.
										target = GameDataSet.makeObjectGroupViewIdFromSkillTargetType(targetType);
										target2 = GameDataSet.makeCheckAliveFromSkillTargetType(targetType);
										if (target != 0) {
											m_baseWindowEndType = 1;
											return false;
										}
									}
								}
								// Every item-use path ends by returning false.
								return false;
							} else {
								if (firstButtonMenuId == MID_CTG_ITEM_EQUIP_ERR) {
									makeWindow(-1);
								}  else {
									if (firstButtonMenuId == MID_CTG_DU_SEP_ITEM_CONFIRM_SP) {
										// Only dress-up mode 7 opens the pay vendor from this
										// prompt; any other mode closes the layer.
										if (m_dressUpMode == 7) {
											if (m_dressUpMode == 6) {
												sepShopMode = 2;
												i4 = 900001;
											} else {
												sepShopMode = 3;
												i4 = 900002;
											}
											// Intact mode is turned on before each hand-off to the
											// pay vendor window.
											setIntactMode(true);
											m_iGDS.openPayItemVendorWindowEx(0, sepShopMode, 4, i4);
										} else {
											closeLayer();
										}
									} else if (firstButtonMenuId == MID_CTG_DU_COMP_ITEM_CONFIRM_SP) {
										// On the comp special prompt, only mode 6 opens the pay
										// vendor; any other mode closes the layer.
										if (m_dressUpMode == 6) {
											if (m_dressUpMode == 6) {
												compShopMode = 2;
												compShopVendorId = 900001;
											} else {
												compShopMode = 3;
												compShopVendorId = 900002;
											}
											setIntactMode(true);
											m_iGDS.openPayItemVendorWindowEx(0, compShopMode, 4, compShopVendorId);
										} else {
											closeLayer();
										}
									} else if (firstButtonMenuId == MID_CTG_BOOST_ITEM_WND) {
										// Collects the ids of boost entries that are checked and
										// not disabled. With three entries and the middle one
										// unchecked, two ids are sent. The layer closes afterwards
										// in all cases.
										if (m_selectItemCheckBox != null) {
											selectItems = new wrap.Vector();
											for (i = 0; i < m_selectItemCheckBox.Length;
												i++) {
												bi = m_selectItemCheckBox[i];
												if (!bi.m_check || bi.disable) {
													continue;
												}
												selectItems.addElement(bi.m_itemDataSet.lItemId);
											}
											m_sendMessage.clientBoostItemUsedAtOnceNotify(
												m_iGDS.m_nowTargetGroup,
												m_iGDS.m_nowTargetId,
												selectItems);
										}
										closeLayer();
									} else if (
										firstButtonMenuId == MID_CTG_DU_COMP_ITEM_SELECT_EXEC ||
										firstButtonMenuId == MID_CTG_ITEM_DU_SEP_EXEC
									) {
										// m_dressUpMode was set by the screen that opened this
										// dialog. Mode 1 combines the two selected items, 2
										// separates one, 4 returns to the category, 5 rebuilds the
										// window and 6 or 7 go to the pay vendor. Any other mode
										// does nothing.
										switch (m_dressUpMode)
										{
										case 1:
											if (m_selItemDataSet == null ||
												m_selItemDataSetDressUpComp ==
												null) {
												makeWindow(-1);
												break;
											}
											m_sendMessage.clientItemDressUpCommandNotify(
												ITEM_DRESS_UP_COMMAND_ID_COMP,
												m_selItemDataSet.lItemId,
												m_selItemDataSetDressUpComp.lItemId);
											// After a combine is sent, the user start mode is
											// moved to 2; the same step appears in the special
											// combine path.
											if (m_compAndEquipMode == ITEMSCREEN_COMPEQUIPSTARTMODE_USER)
											{
												m_compAndEquipMode = 2;
											}
											// Sending a command is followed by a wait for the
											// dress-up result rather than an immediate rebuild of
											// the window.
											waitDressUpCommandResult();
											break;
										case 2:
											if (m_selItemDataSet == null) {
												makeWindow(-1);
												break;
											}
											m_sendMessage.clientItemDressUpCommandNotify(
												ITEM_DRESS_UP_COMMAND_ID_SEP,
												m_selItemDataSet.lItemId,
												0L);
											waitDressUpCommandResult();
											break;
										case 4:
											returnCategoryWindow(true);
											break;
										case 5:
											makeWindow(-1);
											break;
										case 6:
										case 7:
											if (m_dressUpMode == 6) {
												execShopMode = 2;
												i2 = 900001;
											} else {
												execShopMode = 3;
												i2 = 900002;
											}
											setIntactMode(true);
											m_iGDS.openPayItemVendorWindowEx(0, execShopMode, 4, i2);
											// This vendor path returns false at once, whereas the
											// prompt paths above fall through to the final return.
											return false;
										}
									} else if (
										firstButtonMenuId == MID_CTG_ITEM_USE_ERROR_SIZE ||
										firstButtonMenuId == MID_CTG_ITEM_USE_ERROR_BUFF_LINE ||
										firstButtonMenuId == 520
									) {
										// The three use-error windows opened above all lead back
										// to the category screen here.
										returnCategoryWindow(true);
									} else if (firstButtonMenuId == MID_CTG_ITEM_EXCHANGE) {
										// Exchange mode 1 sends the exchange and waits for its
										// result, 2 does nothing and 3 rebuilds the window with
										// -1.
										switch (m_exchangeMode)
										{
										case 1:
											m_sendMessage.clientItemExchangeNotify(m_selItemDataSet.lItemId);
											waitExchangeCommandResult();
											break;
										case 2:
											break;
										case 3:
											makeWindow(-1);
											break;
										}
									}
								}
							}
						} else {
							// Equip and unequip: a dress-up combined item first gets the dress-up
							// equip prompt; any other item sends command 0 straight away.
							m_compAndEquipMode = ITEMSCREEN_COMPEQUIPSTARTMODE_USER;
							if (m_selItemDataSet != null &&
								m_selItemDataSet.isDressUpFlagComp()) {
								makeWindow(MID_CTG_ITEM_EQUIP_DU);
							} else {
								if (m_selItemDataSet != null) {
									// The slot is the low 8 bits of the selected category, so
									// 0x0203 gives slot 3. Unequip always sends slot 0.
									equipSlot = m_categoryList[m_selCategory].m_category & 0xFF;
									if (firstButtonMenuId != MID_CTG_ITEM_EQUIP) {
										equipSlot = 0;
									}
									m_sendMessage.clientItemCommandNotify(
										0,
										m_selItemDataSet.lItemId,
										equipSlot,
										0);
								}
								returnCategoryWindow(true);
								makeWindow(-1);
							}
						}
					}
					else
					{
						// Second button or other index. On the dress-up equip prompt this still
						// equips the item in its category slot.
						otherButtonMenuId = m_menuId;
						if (otherButtonMenuId == MID_CTG_ITEM_EQUIP_DU)
						{
							if (m_selItemDataSet != null)
							{
								cat = m_categoryList[m_selCategory].m_category & 0xFF;
								m_sendMessage.clientItemCommandNotify(0, m_selItemDataSet.lItemId, cat, 0);
							}
							returnCategoryWindow(true);
							makeWindow(-1);
						}
						else if (otherButtonMenuId != MID_CTG_DU_COMP_ITEM_CONFIRM_SP && otherButtonMenuId != MID_CTG_DU_SEP_ITEM_CONFIRM_SP && otherButtonMenuId != MID_CTG_BOOST_ITEM_WND)
						{
							// On every other screen except the two special prompts and the boost
							// window, this button backs out. Open param 2 resets the menu id
							// directly; any other param rebuilds with -1.
							if (m_openParam == 2)
							{
								m_menuId = MID_WND_ITEM;
							}
							else
							{
								makeWindow(-1);
							}
						}
					}
				}
			}
			else
			{
				// No dialog is open. The equip2 and dress-up category screens are handled at the
				// end; every other screen is routed by m_openParam.
				currentMenuId = m_menuId;
				if (currentMenuId != MID_CATEGORY_EQUIP2)
				{
					if (currentMenuId != MID_CATEGORY_DRESSUP)
					{
						if (m_openParam == 2)
						{
							// On list screens with open param 2, if itemTouchPlay returns false,
							// this method returns false too.
							if (m_menuId == MID_CTG_ITEM_LIST || m_menuId == MID_WND_ITEM || m_menuId == MID_CTG_BOOST_ITEM_WND)
							{
								if (m_menuData != null)
								{
									if (!itemTouchPlay(mkeyInp))
									{
										return false;
									}
								}
							}
						}
						else if (m_openParam == 6)
						{
							// Close button 0 always leaves without returning to the menu.
							if (m_itemClose[0].pushCheck())
							{
								m_isReturnMenu = false;
								return false;
							}
							if (m_menuId == MID_CTG_DU_SEP_ITEM_SELECT_SP)
							{
								// Close button 1 returns to the menu, unless m_itemCase is 4, in
								// which case it only changes the case to 1.
								if (m_itemClose[1].pushCheck())
								{
									if (m_itemCase != 4)
									{
										m_isReturnMenu = true;
										return false;
									}
									else
									{
										m_itemCase = 1;
									}
								}
								if (m_menuData != null)
								{
									itemTouchPlay(mkeyInp);
								}
							}
							else if (m_menuId == MID_CTG_DU_SEP_ITEM_CONFIRM_SP)
							{
								// Close button 1 goes back to the dress-up list when a list index
								// is recorded, and otherwise rebuilds with -1. With m_itemCase 8
								// it only changes the case to 9.
								if (m_itemClose[1].pushCheck())
								{
									if (m_itemCase != 8)
									{
										if (m_itemScreenSelectItemNum != -1)
										{
											returnDressUpList();
											return m_bOpenFlag;
										}
										else
										{
											makeWindow(-1);
											return m_bOpenFlag;
										}
									}
									else
									{
										m_itemCase = 9;
									}
								}
								if (buttonOK.isSelected())
								{
									// The button is reset so that one press acts only once. A kit
									// or free fusion is checked before the slot count, so a full
									// inventory blocks the action only when neither is available.
									buttonOK.reset();
									if (m_selItemDataSetDressUpCompSP1 == null)
									{
										makeWindow(-1);
									}
									else if (m_iGDS.isFuseFree() || 0 < m_iGDS.getItemDressUpSepKitCountTotal())
									{
										// Both placeholders of message 850 are filled in and
										// stored in m_stDressUpOKMessage before the command is
										// sent.
										m_stDressUpOKMessage = wl3d.Utilwl3d.replaceString(
											util.Util.getGameMessage(850),
											"<ITEM_NAME1>",
											m_selItemDataSetDressUpCompSP1.getName()
											);
										m_stDressUpOKMessage = wl3d.Utilwl3d.replaceString(
											m_stDressUpOKMessage,
											"<ITEM_NAME2>",
											m_selItemDataSetDressUpCompSP1.getDressUpItemName()
											);
										m_sendMessage.clientItemDressUpCommandNotify(
											ITEM_DRESS_UP_COMMAND_ID_SEP,
											m_selItemDataSetDressUpCompSP1.lItemId,
											0L);
										waitDressUpCommandResult();
									}
									else if (m_iGDS.getItemUsedSlotNum() >= m_iGDS.getItemSlotMax())
									{
										m_msInfoDialog.Clear(13);
										m_msInfoDialog.SetXY(36, 80);
										m_msInfoDialog.SetSize(ITEMSUB_DIALOG_Y, 78);
										m_msInfoDialog.SetCustomSelect(true);
										m_msInfoDialog.SetButtonNum(1);
										m_msInfoDialog.SetButtonText(0, util.Util.getGameMessage(851));
										m_msInfoDialog.SetSelectIndex(0);
										wrap.String messageTmp = util.Util.getGameMessage(852);
										m_msInfoDialog.SetString(messageTmp);
										m_msInfoDialog.SetCalcSize(messageTmp, 0, 0);
										m_msInfoDialog.SetScreenCenterPos_Default(0, 0);
										m_msInfoDialog.Open();
										// Mode 5 makes the closing of this one-button dialog
										// rebuild the window through the exec switch above.
										m_dressUpMode = 5;
									}
									else
									{
										wrap.String stGotoShopMessage = makeGotoShopMessage(false);
										
										m_msInfoDialog.Clear(13);
										dialogPosSet(m_msInfoDialog, 320, 260);
										
										m_msInfoDialog.SetCustomSelect(true);
										m_msInfoDialog.SetSelectIndex(1);
										m_msInfoDialog.SetString(stGotoShopMessage);
										m_msInfoDialog.Open();
										// Mode 7 makes the first button of the shop prompt open
										// the pay vendor. Selection index 1 is preselected.
										m_dressUpMode = 7;
									}
								}
								// NG goes back to the dress-up list when an index is recorded;
								// otherwise it resets the button and rebuilds with -1.
								if (buttonNG.isSelected())
								{
									if (m_itemScreenSelectItemNum != -1)
									{
										returnDressUpList();
										return m_bOpenFlag;
									}
									else
									{
										buttonNG.reset();
										makeWindow(-1);
									}
								}
							}
						}
						else if (m_openParam == 5)
						{
							// Open param 5 covers the combine special screens, and close button 0
							// leaves them.
							if (m_itemClose[0].pushCheck())
							{
								m_isReturnMenu = false;
								return false;
							}
							

							i2 = m_menuId;
							
							if (i2 != MID_CTG_DU_COMP_ITEM_SELECT_SP) {
								if (i2 != MID_CTG_DU_COMP_ITEM_SELECT2_SP) {
									if (i2 != MID_CTG_DU_COMP_ITEM_CONFIRM_SP) {
										// On the category and list screens for slots B and M,
										// close button 1 saves the slide position for m_itemCase
										// before rebuilding.
										if (i2 == MID_CTG_DU_COMP_ITEM_CATEGORY_B ||
											i2 == MID_CTG_DU_COMP_ITEM_CATEGORY_M ||
											i2 == MID_CTG_DU_COMP_ITEM_LIST_B ||
											i2 == MID_CTG_DU_COMP_ITEM_LIST_M) {
											if (m_menuData != null) {
												compPlay(m_menuId);
											}
											if (m_itemClose[1].pushCheck()) {
												m_SlidePos.posSet(m_itemCase, 0);
												makeWindow(-1);
											}
											return m_bOpenFlag;
										} else {
											if (i2 == MID_CTG_DU_COMP_ITEM_INFO_B ||
												i2 == MID_CTG_DU_COMP_ITEM_INFO_M) {
												if (m_categoryItemList != null) {
													compInfoPlay(m_menuId);
												}
												if (m_itemClose[1].pushCheck()) {
													makeWindow(-1);
												}
												return m_bOpenFlag;
											}
										}
									} else {
										// Hit result 4 on button 5 or 6 picks slot B or M. An
										// empty slot opens that slot's category screen; a filled
										// slot opens the list at the item's category.
										if (m_itemButton[5].hitCheck() == 4) {
											if (m_selItemDataSetDressUpCompSP1 == null) {
												makeWindow(MID_CTG_DU_COMP_ITEM_CATEGORY_B);
											} else {
												m_compCategory =
													compItemCategoryGet(
														m_selItemDataSetDressUpCompSP1);
												makeWindow(MID_CTG_DU_COMP_ITEM_LIST_B);
											}
											return m_bOpenFlag;
										} else if (m_itemButton[6].hitCheck() == 4) {
											if (m_selItemDataSetDressUpCompSP2 == null) {
												makeWindow(MID_CTG_DU_COMP_ITEM_CATEGORY_M);
											} else {
												m_compCategory =
													compItemCategoryGet(
														m_selItemDataSetDressUpCompSP2);
												makeWindow(MID_CTG_DU_COMP_ITEM_LIST_M);
											}
											return m_bOpenFlag;
										}
										
										// Close button 1 goes back to the dress-up list when an
										// index is recorded, and otherwise leaves with a return to
										// the menu.
										if (m_itemClose[1].pushCheck()) {
											if (m_itemScreenSelectItemNum != -1) {
												returnDressUpList();
												return true;
											}
											m_isReturnMenu = true;
											return false;
										}
										// OK is acted on only when both slots are filled.
										if (m_selItemDataSetDressUpCompSP1 != null &&
											m_selItemDataSetDressUpCompSP2 != null) {
											if (buttonOK.isSelected()) {
												buttonOK.reset();
												// With free fusion or at least one comp kit, the
												// combine is sent and message 853 is filled in with
												// both names. Otherwise the shop prompt opens with
												// mode 6.
												if (m_iGDS.isFuseFree() ||
													0 <
													m_iGDS.getItemDressUpCompKitCountTotal()) {
													m_sendMessage.clientItemDressUpCommandNotify(
														ITEM_DRESS_UP_COMMAND_ID_COMP,
														m_selItemDataSetDressUpCompSP1.lItemId,
														m_selItemDataSetDressUpCompSP2.lItemId);
													if (m_compAndEquipMode == ITEMSCREEN_COMPEQUIPSTARTMODE_USER)
													{
														m_compAndEquipMode = 2;
													}
													m_stDressUpOKMessage =
														wl3d.Utilwl3d.replaceString(
															util.Util.getGameMessage(853),
															"<ITEM_NAME1>",
															m_selItemDataSetDressUpCompSP1.getName());
													m_stDressUpOKMessage =
														wl3d.Utilwl3d.replaceString(
															m_stDressUpOKMessage,
															"<ITEM_NAME2>",
															m_selItemDataSetDressUpCompSP2.getName());
													waitDressUpCommandResult();
												} else {
													wrap.String stGotoShopMessage =
														makeGotoShopMessage(true);
													
													m_msInfoDialog.Clear(13);
													m_msInfoDialog.SetCustomSelect(
														true);
													m_msInfoDialog.SetSelectIndex(1);
													m_msInfoDialog.SetString(
														stGotoShopMessage);
													m_msInfoDialog
														.SetCenteringMode(true);
													m_msInfoDialog.SetCalcSize(
														null,
														0,
														0);
													m_msInfoDialog.setCenterPos();
													m_msInfoDialog.Open();
													
													m_dressUpMode = 6;
												}
											}
										}
										// NG with both slots empty leaves the screen; with either
										// slot filled it clears both and stays.
										if (buttonNG.isSelected()) {
											buttonNG.reset();
											if (m_selItemDataSetDressUpCompSP1 ==
												null &&
												m_selItemDataSetDressUpCompSP2 ==
												null) {
												if (m_itemScreenSelectItemNum != -1) {
													returnDressUpList();
													return true;
												}
												m_isReturnMenu = true;
												return false;
											} else {
												m_selItemDataSetDressUpCompSP1 = null;
												m_selItemDataSetDressUpCompSP2 = null;
											}
										}
									}
								} else {
									// On the second select screen, close button 1 rebuilds with
									// -1, unless m_itemCase is 6, in which case it only changes
									// the case to 5.
									if (m_itemClose[1].pushCheck()) {
										if (m_itemCase != 6) {
											makeWindow(-1);
											return m_bOpenFlag;
										}
										m_itemCase = 5;
									}
									if (m_menuData != null) {
										itemTouchPlay(mkeyInp);
									}
								}
							} else {
								// On the first select screen, close button 1 leaves to the menu,
								// unless m_itemCase is 4, in which case it only changes the case
								// to 1.
								if (m_itemClose[1].pushCheck()) {
									if (m_itemCase != 4) {
										m_isReturnMenu = true;
										return false;
									}
									m_itemCase = 1;
								}
								if (m_menuData != null) {
									itemTouchPlay(mkeyInp);
								}
							}
						}
						else
						{
							// Soft keys depend on whether submenus are stacked. With a stack, soft
							// key 2 leaves and resets the combine selection state if the cursor is
							// on combine select, and soft key 1 steps back with -1.
							if (m_menuStack.size() > 0)
							{
								if (m_iGDS.checkAndSet_SoftKey2(mkeyInp, 2))
								{
									if (m_compAndEquipMode != 0 && m_menuData[m_menuPos].m_execId == MID_CTG_DU_COMP_ITEM_SELECT)
									{
										m_compAndEquipMode = 0;
										m_itemListIndexListSelIdx = -1;
										m_targetItemSelIdx = -1;
									}
									m_isReturnMenu = false;
									return false;
								}
								else if (m_iGDS.checkAndSet_SoftKey1(mkeyInp, 1))
								{
									makeWindow(-1);
									return m_bOpenFlag;
								}
							}
							else
							{
								// With no stack, soft key 1 leaves the window. With open param 3,
								// soft key 2 sends an action command with the position, jump
								// counter and the constant shown, then sets m_isOpenSS.
								if (m_iGDS.checkAndSet_SoftKey1(mkeyInp, 2))
								{
									m_isReturnMenu = false;
									return false;
								}
								else if (m_openParam == 3 && m_iGDS.checkAndSet_SoftKey2(mkeyInp, 34))
								{
									m_sendMessage.clientActionCommandNotify(
										m_iGDS.m_myPos,
										m_iGDS.getJumpCounter(),
										537920256,
										0,
										0,
										new wrap.String("ss from equip"));
									m_isOpenSS = true;
									return m_bOpenFlag;
								}
							}
							// The shop button is drawn on every list screen (itemDraw, menuTopDraw), so it
							// is checked here as on the 4000 and dress-up screens.
							if (m_menuData != null && m_itemCase != 0 && m_itemButton[12].hitCheck() == 4)
							{
								// The layer is closed before the vendor window opens.
								closeLayer();
								m_iGDS.openItemVendorWindow();
								return true;
							}
							if (m_menuData != null)
							{
								if (m_dispMenu)
								{
									if (mkeyInp.oneCheckKey(util.InputManager.KeyCode.SELECT) && m_menuData[m_menuPos].m_enable)
									{
										// Select on an enabled entry: the delivery-box category
										// opens the delivery box, category 1024 opens repair, and
										// any other entry runs its exec id.
										if (m_menuData[m_menuPos].m_category == DELIVERYBOX_CATEGORY)
										{
											m_iGDS.openDeliveryBoxWindow();
										}
										else if (m_menuData[m_menuPos].m_category == 1024)
										{
											setIntactMode(true);
											m_iGDS.openRepairWindowFromItemWindow();
										}
										else
										{
											i4 = m_menuData[m_menuPos].m_execId;
											if (i4 == MID_CTG_ITEM_SELECT)
											{
												// The index of the entry's item is recorded before
												// the window for its exec id is built.
												m_itemListIndexListSelIdx = m_iGDS.indexOfItemDataSet(m_menuData[m_menuPos].m_lItemId);
											}
											else if (i4 == MID_CTG_DU_COMP_ITEM_SELECT)
											{
												m_targetItemSelIdx = m_iGDS.indexOfItemDataSet(m_menuData[m_menuPos].m_lItemId);
											}
											if (i4 == MID_CTG_ITEM_REPAIR_DIALOG)
											{
												// The repair exec opens the repair window with the
												// item preselected only when an item is selected;
												// otherwise nothing happens.
												if (m_selItemDataSet != null)
												{
													setIntactMode(true);
													m_iGDS.openRepairWindowFromItemWindow();
													m_iGDS.selectRepairWindowItem(m_selItemDataSet);
												}
											}
											else
											{
												makeWindow(i4);
											}
										}
									}
									else if (mkeyInp.repeatCheckKey(0))
									{
										// Key 0 moves the cursor forward. With m_noSelect, it
										// starts from the last visible row. With top 5, 6 visible
										// rows and 8 entries, the start is clamped to 7, the step
										// gives 8, and that wraps to 0, or stays at 7 on the
										// details screen.
										if (m_noSelect)
										{
											m_menuPos = m_dispTopPos + m_dispNumMax - 1;
											if (m_menuPos >= m_menuData.Length)
											{
												m_menuPos = m_menuData.Length - 1;
											}
										}
										m_menuPos = m_menuPos + 1;
										if (m_menuPos >= m_menuData.Length)
										{
											if (m_menuId == MID_CTG_ITEM_DETAILS)
											{
												m_menuPos = m_menuData.Length - 1;
											}
											else
											{
												m_menuPos = 0;
											}
										}
										// The visible range is adjusted to follow the cursor
										// before the change is reported.
										adjustDispTopPos();
										onMenuChanged();
									}
									else if (mkeyInp.repeatCheckKey(3))
									{
										// Key 3 moves the cursor back, starting from the top
										// visible row when m_noSelect is set. Going below 0 wraps
										// to the last entry, except on the details screen, where
										// it stays at 0.
										if (m_noSelect)
										{
											m_menuPos = m_dispTopPos;
										}
										m_menuPos = m_menuPos - 1;
										if (m_menuPos < 0)
										{
											if (m_menuId == MID_CTG_ITEM_DETAILS)
											{
												m_menuPos = 0;
											}
											else
											{
												m_menuPos = m_menuData.Length - 1;
											}
										}
										adjustDispTopPos();
										onMenuChanged();
									}
								}
								// With open param 3, key 10 hides or shows the menu, and menu keys
								// above are ignored while it is hidden. Camera control runs every
								// frame.
								if (m_openParam == 3)
								{
									if (mkeyInp.oneCheckKey(10))
									{
										m_dispMenu = !m_dispMenu;
									}
									m_iGDS.cameraRoundControl(mkeyInp);
								}
							}
						}
					}
					else
					{
						if (m_menuData != null)
						{
							// On the dress-up category screen, the shop button takes priority over
							// procDressUp.
							i2 = m_itemButton[12].hitCheck();
							if (i2 == 4)
							{
								closeLayer();
								m_iGDS.openItemVendorWindow();
								return true;
							}
							else
							{
								procDressUp();
							}
						}
						// Close button 1 saves the slide position and goes back to the item
						// window. Close button 0 clears m_bOpenFlag, so the final return gives
						// false.
						if (m_itemClose[1].pushCheck())
						{
							m_SlidePos.posSet(m_itemCase, 0);
							makeWindow(MID_WND_ITEM);
						}
						else if (m_itemClose[0].pushCheck())
						{
							m_isReturnMenu = false;
							m_bOpenFlag = false;
						}
					}
				}
				else
				{
					// The equip2 screen follows the same steps as the dress-up screen above, using
					// procEquip2.
					if (m_menuData != null)
					{
						i2 = m_itemButton[12].hitCheck();
						if (i2 == 4)
						{
							closeLayer();
							m_iGDS.openItemVendorWindow();
							return true;
						}
						else
						{
							procEquip2();
						}
					}
					if (m_itemClose[1].pushCheck())
					{
						m_SlidePos.posSet(m_itemCase, 0);
						makeWindow(MID_WND_ITEM);
					}
					else if (m_itemClose[0].pushCheck())
					{
						m_isReturnMenu = false;
						m_bOpenFlag = false;
					}
				}
			}
			// Paths that don't return earlier report whether the window is still open.
			return m_bOpenFlag;
		}
	}
}

/*
 * Handles input and mode switching for an item list dialog used for buying, selling, delivery,
 * storage, presents and trades. changeDispMode runs per-mode setup and then resets drawing and
 * scroll text. keyTouchDecido runs on each touch. It serves an open dialog first, then swipe and
 * arrow navigation, then the decide buttons. The quantity picker's upper bound comes from
 * getNumSelectMaxCnt, which briefly ticks the cursor row's check box to run the receipt or storage
 * checks. buttonDecisionPlay builds the confirmation message or steps the trade phase. The methods
 * share m_listPos, m_selectNum, m_itemPhase, m_selectPos and m_selectNumDialog.
 */
namespace drawLib
{
using wrap;
using misaRex;
using wl3d;
using util;

public partial class UI_ItemListDialog
{

	/// <summary>
	/// Runs the setup for newMode before storing it, so the setup calls still see the previous
	/// m_nDispMode. keepCheckBox matters only for the item list, and keepDispPos only for the item
	/// and category lists. An unknown mode deactivates the dialog and closes the info dialog.
	/// </summary>
	public void changeDispMode(int newMode, bool keepCheckBox = false, bool keepDispPos = false)
	{
		// Set to -1, a value no list index takes, so a draw start stored under the previous mode
		// cannot match.
		m_lastDrawStartIndex = -1;

		switch (newMode)
		{

		case DISP_MODE_ITEM_LIST:

			m_bActiveFlag = true;
			setItemList(keepDispPos, true);
			// The bulk-sell check boxes are rebuilt unless the caller asks to keep the current
			// ticks.
			if (!keepCheckBox)
			{
				initializeSellCheckBox();
			}
			break;

		case DISP_MODE_ITEM_DETAIL:

			m_bActiveFlag = true;

			m_nDispPage = DISP_PAGE_STATUS;

			// Equipment is previewed on the character model only when the item's sex-limit bits
			// share a bit with the player's. For example, limit 0b10 with player bit 0b01 gives 0,
			// so the preview is cleared instead.
			if (getSelItemData().getCategory() == GameDataSet.ITEM_CATEGORY_EQUIP)
			{
				bool canEquip = (getSelItemData().getEquipLimitSexBit() & m_iGDS.m_myStatus.GetSexBit()) != 0;

				if (canEquip)
				{
					// The model is renewed only when building the temporary equip list reports
					// true, and the no-argument renew runs only when clearing reports true.
					if (makeTempEquipInfoList(getSelItemData()))
					{
						renewCharaModelEquip(m_tempEquipInfo, m_tempEquipInfoCount);
					}
				}
				else if (clearTempEquipInfoList())
				{
					renewCharaModelEquip();
				}
			}

			break;

		case DISP_MODE_ITEM_SELECT:

			m_bActiveFlag = true;
			// The selection comes from the list cursor. If that slot holds no item, the method
			// returns here and m_nDispMode, the scroll texts and the decide flag keep their old
			// state.
			setSelItemData(getSelectItem(m_listPos), m_listPos);

			if (getSelItemData() == null)
			{
				return;
			}

			if (getSelItemData().getCategory() == GameDataSet.ITEM_CATEGORY_EQUIP)
			{
				bool canEquip = (getSelItemData().getEquipLimitSexBit() & m_iGDS.m_myStatus.GetSexBit()) != 0;

				if (canEquip)
				{
					if (makeTempEquipInfoList(getSelItemData()))
					{
						renewCharaModelEquip(m_tempEquipInfo, m_tempEquipInfoCount);
					}
				}
				else if (clearTempEquipInfoList())
				{
					renewCharaModelEquip();
				}
			}

			// The cursor starts on Cancel. The quantity defaults to 1 unless the maximum is
			// exactly 0; a -1 maximum also gives 1.
			m_selectPos = SELECT_POS_CANCEL;
			int max = getNumSelectMaxCnt();
			if (max != 0)
			{
				m_selectNum = 1;
			}
			else
			{
				m_selectNum = 0;
			}
			m_itemPhase = ITEM_PHASE_NONE;
			break;

		case DISP_MODE_ITEM_BULKSELL:
			m_bActiveFlag = true;

			m_itemPhase = ITEM_PHASE_NONE;
			break;

		// Delivery, bulk delivery and storage share one setup: activate and reset the phase.
		case DISP_MODE_ITEM_DELI:
		case DISP_MODE_ITEM_BULKDELI:

		case DISP_MODE_ITEM_STORAGE:
			m_bActiveFlag = true;
			m_itemPhase = ITEM_PHASE_NONE;
			break;

		case DISP_MODE_CATEGORY_LIST:

			// The category list turns category use on and bulk mode off before it is activated.
			setUseCategory(true);
			makeCategoryList(keepDispPos, true);
			setBulkMode(false);
			m_bActiveFlag = true;
			break;

		default:

			m_bActiveFlag = false;
			m_msInfoDialog.Close();
			break;
		}

		m_nDispMode = newMode;
		m_drawClass.init();
		m_nameScrollText.init();
		m_priceScrollText.init();
		m_equipEffectStrScrollText.init();
		// Every mode change, including the default case, ends with the decide flag cleared.
		setDecide(false, DECIDE_PARAM_NONE);
	}


	/// <summary>
	/// Per-frame update that advances the info panel and the number picker when they exist.
	/// disableDlg is forwarded only to the picker. The return value is whether the dialog is still
	/// open.
	/// </summary>
	public bool Proceed(float oneFrameSpeed, bool disableDlg)
	{
		if (m_itemInfoPanel != null)
		{
			m_itemInfoPanel.proceed(oneFrameSpeed);
		}

		if (m_numSelectDialog != null)
		{
			m_numSelectDialog.proceed(oneFrameSpeed, disableDlg);
		}

		return m_bOpenFlag;
	}


	/// <summary>
	/// Returns the quantity picker's upper bound for the current list mode. 0 means nothing can be
	/// chosen, and -1 is returned for check results without a dedicated branch. Stackable counts
	/// are divided by the entry's per-item stack count where the code divides. Sell modes override
	/// every branch at the end.
	/// </summary>
	private int getNumSelectMaxCnt()
	{
		int max = 1;
		// In bulk delivery, the item under the list cursor is used instead of the stored
		// selection, and a missing item yields 0.
		if (isDeliveryMode())
		{
			misaRex.ItemDataSet pId = getSelItemData();
			if (m_nListMode == LIST_MODE_BULKDELI)
			{
				pId = getSelectItem(m_listPos);
			}
			if (pId == null)
			{
				return 0;
			}

			// 所持最大数以下に
			max = pId.getItemNum() * pId.getStackCnt();

			// Stackable items are bounded by the max stack size and by the room left in a held
			// stack. Non-stackables are bounded by free inventory slots.
			bool isStackable = pId.getMaxStackCnt() > 1;
			// もし、スタック可能なアイテムならば
			if (isStackable)
			{
				if (max > pId.getMaxStackCnt())
				{
					max = pId.getMaxStackCnt();
				}
				// A negative count means no stack of this item is held, so a free slot is needed.
				// With a slot free, the amount is converted per item: max 20 with nStackCnt 5
				// gives 4.
				int haveStackItemNum = getHaveStackItemNum(pId.nItemSrcId);
				if (haveStackItemNum < 0)
				{
					if (m_iGDS.m_itemList == null)
					{
						max = 0;
					}
					else if (m_iGDS.getItemSlotMax() - m_iGDS.getItemUsedSlotNum() <= 0)
					{
						max = 0;
					}
					else if (pId.nStackCnt > 1)
					{
						max /= pId.nStackCnt;
					}
				}
				else
				{
					// Worked case: max stack 99 with 90 held leaves restStack 9. A max of 20 drops
					// to 9, then 9 / nStackCnt 3 = 3.
					int restStack = pId.getMaxStackCnt() - haveStackItemNum;
					if (max > restStack)
					{
						max = restStack;
					}
					if (pId.nStackCnt > 1)
					{
						max /= pId.nStackCnt;
					}
				}
			}
			else if (m_iGDS.m_itemList == null)
			{
				max = 0;
			}
			else
			{
				// For example, holding 5 of a non-stackable with 3 free slots caps max at 3.
				int freeSlot = m_iGDS.getItemSlotMax() - m_iGDS.getItemUsedSlotNum();
				if (max > freeSlot)
				{
					max = freeSlot;
				}
			}
			// The cursor row is ticked with the candidate amount so checkReceipt validates it,
			// then unticked straight after. That leaves the row's box cleared whatever it held
			// before. Stackables pass the amount as the stack count with one item, and
			// non-stackables pass one per stack with the amount as the item count.
			if (m_nListMode == LIST_MODE_BULKDELI)
			{
				if (max > 0)
				{
					if (isStackable)
					{
						changeSellCheckBox(m_listPos, true, max, 1, isStackable);
					}
					else
					{
						changeSellCheckBox(m_listPos, true, 1, max, isStackable);
					}
					int receiptMax = 0;
					int receiptResult = checkReceipt(ref receiptMax);
					changeSellCheckBox(m_listPos, false, 0, 0, false);
					if (receiptResult != RECEIPT_NUMCHECK_RESULT_OK)
					{
						// On a count error, checkReceipt runs again with the box cleared and its
						// reported max is used, or 0 if that run also fails.
						if (receiptResult == RECEIPT_NUMCHECK_RESULT_CNT_ERR)
						{
							if (checkReceipt(ref receiptMax) != RECEIPT_NUMCHECK_RESULT_OK)
							{
								receiptMax = 0;
							}
							max = receiptMax;
						}
						else if (receiptResult == RECEIPT_NUMCHECK_RESULT_STACK_WARN)
						{
							// On a stack warning, the player's held stack count becomes the limit,
							// divided by the per-item stack count.
							max = countPlayerStackCnt(pId.getItemSrcId());
							if (pId.nStackCnt > 1)
							{
								max /= pId.nStackCnt;
							}
						}
						else if (receiptResult == RECEIPT_NUMCHECK_RESULT_STACK_ERR)
						{
							max = 0;
						}
						else if (receiptResult == RECEIPT_NUMCHECK_RESULT_SEX_ERR)
						{
							max = -1;
						}
						else
						{
							max = -1;
						}
					}
				}
			}
		}
		else if (m_nListMode == LIST_MODE_PRESENT)
		{
			// Presents are limited to the selected entry's stack count.
			max = getSelItemData().getStackCnt();
		}
		else if (m_nListMode == LIST_MODE_TRADE)
		{
			// Trades offer the stack count for stackables and the item count otherwise.
			bool isStackable = getSelItemData().getMaxStackCnt() > 1;
			if (isStackable)
			{
				max = getSelItemData().getStackCnt();
			}
			else
			{
				max = getSelItemData().getItemNum();
			}
		}
		else if (m_nListMode == LIST_MODE_STORAGE_IN)
		{
			// Storage deposit uses the same tick, check and untick probe with checkStorageIn. For
			// non-stackables, full storage returns 0 before any box is touched.
			misaRex.ItemDataSet storageInItem = getSelItemData();
			if (isBulkMode())
			{
				storageInItem = getSelectItem(m_listPos);
			}
			if (storageInItem == null)
			{
				return 0;
			}
			// Free storage slots. For stackables, this is replaced by the entry's stack count.
			max = getStorageItemSlotMax() - getStorageItemUsedSlotNum();
			bool isStackable = storageInItem.getMaxStackCnt() > 1;
			if (isStackable)
			{
				max = storageInItem.getStackCnt();
				changeSellCheckBox(m_listPos, true, max, 1, isStackable);
			}
			else
			{
				if (max == 0)
				{
					return max;
				}
				if (max > storageInItem.getItemNum())
				{
					max = storageInItem.getItemNum();
				}
				changeSellCheckBox(m_listPos, true, 1, max, isStackable);
			}
			int storageInMax = 0;
			int storageInResult = checkStorageIn(ref storageInMax);
			changeSellCheckBox(m_listPos, false, 0, 0, false);
			if (storageInResult != CHECK_RESULT_OK)
			{
				if (storageInResult == CHECK_RESULT_CNT_ERR)
				{
					if (checkStorageIn(ref storageInMax) != CHECK_RESULT_OK)
					{
						storageInMax = 0;
					}
					max = storageInMax;
				}
				else if (storageInResult == CHECK_RESULT_STACK_WARN)
				{
					// On a stack warning, the count already in storage for this source id is used,
					// with no per-item division.
					max = countStorageStackCnt(storageInItem.getItemSrcId());
				}
				else if (storageInResult == CHECK_RESULT_STACK_ERR)
				{
					max = 0;
				}
				else
				{
					max = -1;
				}
			}
		}
		else if (m_nListMode == LIST_MODE_STORAGE_OUT)
		{
			// Withdrawal mirrors deposit but measures free player slots and runs checkStorageOut.
			misaRex.ItemDataSet storageOutItem = getSelItemData();
			if (isBulkMode())
			{
				storageOutItem = getSelectItem(m_listPos);
			}
			if (storageOutItem == null)
			{
				return 0;
			}
			max = getPlayerItemSlotMax() - getPlayerItemUsedSlotNum();
			bool isStackable = storageOutItem.getMaxStackCnt() > 1;
			if (isStackable)
			{
				max = storageOutItem.getStackCnt();
				changeSellCheckBox(m_listPos, true, max, 1, isStackable);
			}
			else
			{
				if (max == 0)
				{
					return max;
				}
				if (max > storageOutItem.getItemNum())
				{
					max = storageOutItem.getItemNum();
				}
				changeSellCheckBox(m_listPos, true, 1, max, isStackable);
			}
			int storageOutMax = 0;
			int storageOutResult = checkStorageOut(ref storageOutMax);
			changeSellCheckBox(m_listPos, false, 0, 0, false);
			if (storageOutResult != CHECK_RESULT_OK)
			{
				if (storageOutResult == CHECK_RESULT_CNT_ERR)
				{
					if (checkStorageOut(ref storageOutMax) != CHECK_RESULT_OK)
					{
						storageOutMax = 0;
					}
					max = storageOutMax;
				}
				else if (storageOutResult == CHECK_RESULT_STACK_WARN)
				{
					// On a stack warning, the player's held count for this source id is used, with
					// no per-item division.
					max = countPlayerStackCnt(storageOutItem.getItemSrcId());
				}
				else if (storageOutResult == CHECK_RESULT_STACK_ERR)
				{
					max = 0;
				}
				else
				{
					max = -1;
				}
			}
		}
		else if (isBuyListMode())
		{
			// Buying starts from the max stack size. Stackables are capped by room in a held
			// stack, or zeroed when none is held and no slot is free. Non-stackables get the free
			// slot count.
			max = getSelItemData().getMaxStackCnt();
			if (getSelItemData().getMaxStackCnt() > 1)
			{
				if (max > getSelItemData().getMaxStackCnt())
				{
					max = getSelItemData().getMaxStackCnt();
				}
				int haveStackItemNum = getHaveStackItemNum(getSelItemData().nItemSrcId);
				if (haveStackItemNum < 0)
				{
					if (m_iGDS.m_itemList == null)
					{
						max = 0;
					}
					else if (m_iGDS.getItemSlotMax() - m_iGDS.getItemUsedSlotNum() <= 0)
					{
						max = 0;
					}
				}
				else
				{
					int restStack = getSelItemData().getMaxStackCnt() - haveStackItemNum;
					if (max > restStack)
					{
						max = restStack;
					}
				}
			}
			else if (m_iGDS.m_itemList == null)
			{
				max = 0;
			}
			else
			{
				max = m_iGDS.getItemSlotMax() - m_iGDS.getItemUsedSlotNum();
			}
			if (m_nListMode == LIST_MODE_PAYITEM_VENDOR)
			{
				// For pay-item vendors, the count is divided by the entry's stack count: 10 free
				// with stack count 5 gives 2.
				max /= getSelItemData().getStackCnt();
			}
		}
		else
		{
			max = getSelItemData().getMaxStackCnt();
		}

		// Sell modes replace any earlier result with the whole held amount, stack count times item
		// count; 3 × 4 gives 12.
		if (isListModeSell())
		{
			max = getSelItemData().getStackCnt() * getSelItemData().getItemNum();
		}

		return max;
	}

	/// <summary>
	/// キータッチ決定時の動作 </summary>
	/// <param name="mkeyInput"> </param>
	public int keyTouchDecido(MultiKeyInput mkeyInput)
	{
		// 汎用ダイアログが開いている場合は更新のみ行い、それ以外は処理しない
		if (m_itemDialog != null && m_itemDialog.IsOpen())
		{
			// Returns -1 when nothing is decided, otherwise m_selectNumDialog or a button index.
			// If the generic dialog closes on index 0, the cursor moves to OK and the stored
			// return number is handed back.
			m_itemDialog.KeyInput(mkeyInput);
			if (!m_itemDialog.IsOpen())
			{
				if (m_itemDialog.GetSelectIndex() == 0)
				{
					// 確認所持金へ
					m_selectPos = SELECT_POS_OK;
					return m_selectNumDialog;
				}
			}
			return -1;
		}

		// Swipe and arrow navigation is off during the equip, dress-up and end phases that
		// buttonDecisionPlay sets, so the selection cannot move mid-trade.
		if (m_itemPhase != ITEM_PHASE_EQUIP && m_itemPhase != ITEM_PHASE_DU && m_itemPhase != ITEM_PHASE_END)
		{
			keyRLslideTouch();
		}

		// 回数制限ダイアログが開いている場合は更新のみ行い、それ以外は処理しない
		if (limitDialogPlay(mkeyInput))
		{
			return -1;
		}

		if (m_numSelectDialog.isOpen())
		{
			m_numSelectDialog.keyInput();
			if (!m_numSelectDialog.isOpen())
			{
				// A picker result of 1 stores the chosen value as the quantity. m_selectNumDialog
				// is returned at once only if buttonDecisionPlay(2) reports true; otherwise -1.
				if (m_numSelectDialog.getResult() == 1)
				{
					m_selectNum = m_numSelectDialog.getNowValue();
					if (buttonDecisionPlay(2))
					{
						return m_selectNumDialog;
					}
				}
				return -1;
			}
		}

		// Buttons are scanned in index order. Once one opens the number picker, the remaining
		// iterations are skipped.
		for (int i = 0; i < 7; i++)
		{
			if (m_numSelectDialog.isOpen())
			{
				continue;
			}
			int hitState = m_buttonDecide[i].hitCheck();
			// Only hit state 4 triggers an action; any other state is ignored.
			if (hitState == 4)
			{
				if (m_itemPhase == ITEM_PHASE_NONE)
				{
					switch (i)
					{
					case ITEMBUTTON_TYPE_DECIDE:
						// In delivery mode a failed limit check shows a message instead. When a
						// stack of the item is held, the message names the item and its max stack;
						// otherwise it is a fixed message.
						if (isDeliveryMode() && itemLimitDeliCheck())
						{
							if (getSelectItem().getMaxStackCnt() > 1 && getHaveStackItemNum(getSelectItem().getItemSrcId()) > 0)
							{
								wrap.String message = Util.getGameMessage(1369);
								message = Utilwl3d.replaceString(message, "<ITEM>", getSelectItem().getName());
								message = Utilwl3d.replaceString(message, "<MAX>", "" + getSelectItem().getMaxStackCnt());

								limitDialogSet(message);
							}
							else
							{
								wrap.String message = Util.getGameMessage(1368);
								limitDialogSet(message);
							}
						}
						else
						{
							m_selectNum = 1;
							// Trade-to decides immediately with quantity 1 and deactivates the
							// list.
							if (m_nListMode == LIST_MODE_TRADE_TO)
							{
								setDecide(true, DECIDE_PARAM_NONE);
								m_bActiveFlag = false;
								return m_selectNumDialog;
							}
							else if (m_nListMode == LIST_MODE_PRESENT)
							{
								// The picker opens when stack setting is on and either the entry
								// holds more than one per stack or, in delivery, more than one
								// item. Otherwise the choice goes straight to buttonDecisionPlay.
								if (isStackSet() && (getSelItemData().getStackCnt() > 1 && m_itemPhase == ITEM_PHASE_NONE || isDeliveryMode() && getSelItemData().getItemNum() > 1))
								{
									m_numSelectDialog.open(1, 1, getNumSelectMaxCnt(), drawLib.UI_NumSelectDialog.VALUE_TYPE.NUM_ITEM);
								}
								else
								{

									if (buttonDecisionPlay(2))
									{
										return m_selectNumDialog;
									}
								}
							}
							else if (m_nListMode == LIST_MODE_TRADE)
							{
								if (isStackSet() && ((getSelItemData().getStackCnt() > 1 || getSelItemData().getItemNum() > 1) && m_itemPhase == ITEM_PHASE_NONE || isDeliveryMode() && getSelItemData().getItemNum() > 1))
								{
									m_numSelectDialog.open(1, 1, getNumSelectMaxCnt(), drawLib.UI_NumSelectDialog.VALUE_TYPE.NUM_ITEM);
								}
								else
								{
									if (buttonDecisionPlay(2))
									{
										return m_selectNumDialog;
									}
								}
							}
							else if (isBuyListMode())
							{
								int numSelectMaxCnt = getNumSelectMaxCnt();
								// A zero maximum shows an error instead of the picker: the
								// full-stack message when a stack is held, otherwise a general
								// one.
								if (numSelectMaxCnt == 0)
								{
									if (getSelectItem().getMaxStackCnt() > 1 && getHaveStackItemNum(getSelectItem().getItemSrcId()) > 0)
									{
										wrap.String message = Util.getGameMessage(485);

										message = Utilwl3d.replaceString(message, "<ITEM>", getSelectItem().getName());

										message = Utilwl3d.replaceString(message, "<MAX>", "" + getSelectItem().getMaxStackCnt());

										openErrDialog(message);
									}
									else
									{
										openErrDialog(Util.getGameMessage(484));
									}
								}
								else
								{
									m_numSelectDialog.open(1, 1, numSelectMaxCnt, drawLib.UI_NumSelectDialog.VALUE_TYPE.NUM_ITEM);
								}
							}
							else if (m_nListMode == LIST_MODE_TRADE_FROM)
							{
							}
							else
							{
								// Other modes open the picker for stackable or multiple items
								// during the none phase, bounded by getNumSelectMaxCnt.
								if (isStackSet() && (getSelItemData().getMaxStackCnt() > 1 || getSelItemData().getItemNum() > 1) && m_itemPhase == ITEM_PHASE_NONE)
								{
									int min = 1;
									int maxCnt = getNumSelectMaxCnt();
									if (isDeliveryMode() && !getSelItemData().isCategoryEquip() && getSelItemData().getMaxStackCnt() > 1)
									{
										min = 1;
									}
									m_numSelectDialog.open(min, 1, maxCnt, drawLib.UI_NumSelectDialog.VALUE_TYPE.NUM_ITEM);
								}
								else
								{
									if (buttonDecisionPlay(2))
									{
										return m_selectNumDialog;
									}
								}
							}
						}
						break;
					}
				}
				else
				{
					switch (i)
					{
					// Outside the none phase only the yes and no buttons act. Yes selects OK and
					// returns the button index; no drops back to the none phase.
					case ITEMBUTTON_TYPE_YES1:
						m_selectPos = SELECT_POS_OK;
						return i;

					case ITEMBUTTON_TYPE_NO1:
						m_itemPhase = ITEM_PHASE_NONE;
						break;
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// LRドラッグアイテム移動 </summary>
	public void keyRLslideTouch()
	{
		// Navigation is ignored while the number picker or the limit dialog is open, and also when
		// the list has one entry or none.
		if (m_numSelectDialog.isOpen())
		{
			return;
		}
		if (m_limitDialog.IsOpen())
		{
			return;
		}


		if (m_listDataNum > 1)
		{
			m_rlSlide.playRL(true);
			float pos;
			// A drag past 105 to the right goes to the previous entry, and past -105 to the next,
			// by animated slide or directly. moveReset then discards the drag even when it stayed
			// inside that band.
			if ((pos = m_rlSlide.moveGet()) != 0f)
			{
				// 右に移動
				if (pos > 105f)
				{
					// A press being held on the info panel blocks the swipe.
					if (m_itemInfoPanel == null || !m_itemInfoPanel.isPushing())
					{

						if (m_enableWindowAnimeSlide)
						{
							m_baseMenuWindow.setSlide(1);
							baseMenuWindowAnimPlay();
						}
						else
						{
							keyTouchLeftScene();
						}
					}
				}
				// 左に移動
				if (pos < -105f)
				{
					if (m_itemInfoPanel == null || !m_itemInfoPanel.isPushing())
					{

						if (m_enableWindowAnimeSlide)
						{
							m_baseMenuWindow.setSlide(2);
							baseMenuWindowAnimPlay();
						}
						else
						{
							keyTouchRightScene();
						}
					}
				}
				m_rlSlide.moveReset();
			}

			// 右矢印移動
			if (m_listSlider.touchArrowR())
			{
				// Arrow taps use the same mapping: the right arrow goes to the next entry with
				// slide 2, the left arrow to the previous with slide 1.
				if (m_enableWindowAnimeSlide)
				{
					m_baseMenuWindow.setSlide(2);
					baseMenuWindowAnimPlay();
				}
				else
				{
					keyTouchRightScene();
				}
			}
			// 左矢印移動
			if (m_listSlider.touchArrowL())
			{
				if (m_enableWindowAnimeSlide)
				{
					m_baseMenuWindow.setSlide(1);
					baseMenuWindowAnimPlay();
				}
				else
				{
					keyTouchLeftScene();
				}
			}
		}
	}

	/// <summary>
	/// 決定ボタン処理 
	/// </summary>
	/// <param name="num"> 呼び出し元から渡される、抜ける時に返すリターン番号 </param>
	private bool buttonDecisionPlay(int num)
	{
		// 装備削り作業時
		if (m_nListMode == LIST_MODE_PRESENT)
		{
			// Returns true when the caller should hand back m_selectNumDialog immediately. Returns
			// false after opening a confirmation dialog or passing delivery to the bulk delivery
			// dialog.
			wrap.String message = Util.getGameMessage(686);
			wrap.String itemName = getSelItemData().getName();

			bool isDispBrokenRate = true;

			if (isDispBrokenRate)
			{
				if (getSelItemData().isRing() && getSelItemData().nBrokenRate > 0)
				{
					if (isDispBrokenRate)
					{
						// A ring with a non-zero broken rate gets a label and the rate appended to
						// its name, for example "name label 30%".
						itemName += " " + Util.getGameMessage(886) + " " + getSelItemData().nBrokenRate + "%";
					}
					else
					{
						itemName += " " + getSelItemData().nBrokenRate + "%";
					}
				}
			}

			message = Utilwl3d.replaceString(message, "<NAME>", itemName);
			message = Utilwl3d.replaceString(message, "<NUM>", "" + m_selectNum);

			itemDialogOpen(num, message);
		}
		// 装備付加作業時
		else if (m_nListMode == LIST_MODE_TRADE)
		{
			// Each call moves the trade phase one step: none, then equip, then dress-up, then end.
			// It stops and returns true at a step where the item has something to set there. An
			// item with neither an equip point nor a dress-up target reaches the end in one call,
			// which marks the decision and deactivates the list.
			if (m_itemPhase == ITEM_PHASE_NONE)
			{
				m_itemPhase = ITEM_PHASE_EQUIP;
				if (getSelItemData().getEquipPoint() != 0)
				{
					return true;
				}
			}
			if (m_itemPhase == ITEM_PHASE_EQUIP)
			{
				m_itemPhase = ITEM_PHASE_DU;
				if (getSelItemData().isDressUpFlagTarget())
				{
					return true;
				}
			}
			m_itemPhase = ITEM_PHASE_END;
			setDecide(true, DECIDE_PARAM_NONE);
			m_bActiveFlag = false;
			return true;
		}
		// 通常ショップ時
		else if (isBuyListMode())
		{
			if (m_nListMode == LIST_MODE_PAYITEM_VENDOR)
			{
				// Pay-item vendors skip confirmation: num is stored as the return number and OK is
				// selected.
				m_selectPos = SELECT_POS_OK;
				m_selectNumDialog = num;
				return true;
			}
			else
			{
				wrap.String message = Util.getGameMessage(690);

				wrap.String itemName = getSelItemData().getName();
				if (getSelItemData().isDressUpFlagTarget())
				{
					itemName += "@nx[@cffff00" + getSelItemData().getDressUpItemName() + "@cdefault]";
				}

				message = Utilwl3d.replaceString(message, "<ITEM>", itemName);
				message = Utilwl3d.replaceString(message, "<NUM>", "" + m_selectNum);
				message = Utilwl3d.replaceString(message, "<UNIT>", Util.getGameMessage(39));
				message = Utilwl3d.replaceString(message, "<TOTAL_STR>", Util.getGameMessage(41));
				// The total is the unit buy price times the quantity, for example 120 × 3 = 360.
				message = Utilwl3d.replaceString(message, "<PRICE>", "" + getSelItemData().getBuyPrice() * m_selectNum);

				wrap.String unit = new wrap.String("@c") + convertColorCode(shopGetPriceUnitColor(getSelItemData())) + shopGetPriceUnit(getSelItemData()) + "@cdefault";
				message = Utilwl3d.replaceString(message, "<PRICE_UNIT>", unit);
				message = Utilwl3d.replaceString(message, "<CONFIRM>", Util.getGameMessage(683));
				itemDialogOpen(num, message);
			}
		}
		// 通常預かり物時
		else if (isDeliveryMode())
		{
			// Probes the cursor row with its full counts through checkReceipt, then clears the box
			// and re-selects that row.
			changeSellCheckBox(m_listPos, true, getSelectItem(m_listPos).getStackCnt(), getSelectItem(m_listPos).getItemNum(), getSelectItem(m_listPos).getMaxStackCnt() > 1);
			int usedSlotNum = 0;
			int receiptStatus = checkReceipt(ref usedSlotNum);
			changeSellCheckBox(m_listPos, false, 0, 0, false);
			setSelItemData(getSelectItem(m_listPos), m_listPos);
			wrap.String message;
			if (m_nListMode == LIST_MODE_DELI)
			{
				message = Util.getGameMessage(469);
				message = Utilwl3d.replaceString(message, "<ITEM>", getSelectItem(m_listPos).getName());
				message = Utilwl3d.replaceString(message, "<NUM>", string.Empty + m_selectNum);
				message = Utilwl3d.replaceString(message, "<COLOR>", "@c00ffff");
			}
			else
			{
				// Bulk delivery reports how many entries are being received instead of one item
				// name.
				int receiptNum = countRecepitNum();
				message = Util.getGameMessage(470);
				message = Utilwl3d.replaceString(message, "<NUM>", "" + receiptNum);
				message = Utilwl3d.replaceString(message, "<COLOR>", "@c00ffff");
			}
			openBulkDeliDialog(message);
			// Switching to delivery mode after the dialog opens also clears the decide flag inside
			// changeDispMode.
			changeDispMode(DISP_MODE_ITEM_DELI);
		}
		else
		{
			wrap.String message = Util.getGameMessage(690);

			wrap.String itemName = getSelItemData().getName();

			if (getSelItemData().isDressUpFlagTarget())
			{
				itemName += "@nx[@cffff00" + getSelItemData().getDressUpItemName() + "@cdefault]";
			}

			message = Utilwl3d.replaceString(message, "<ITEM>", itemName);
			message = Utilwl3d.replaceString(message, "<NUM>", "" + m_selectNum);
			message = Utilwl3d.replaceString(message, "<UNIT>", Util.getGameMessage(39));
			message = Utilwl3d.replaceString(message, "<TOTAL_STR>", Util.getGameMessage(453));
			// Selling uses the sell price times the quantity and a different total label and
			// confirmation text than buying.
			message = Utilwl3d.replaceString(message, "<PRICE>", "" + getSelItemData().getSellPrice() * m_selectNum);
			wrap.String unit = new wrap.String("@c") + convertColorCode(shopGetPriceUnitColor(getSelItemData())) + shopGetPriceUnit(getSelItemData()) + "@cdefault";
			message = Utilwl3d.replaceString(message, "<PRICE_UNIT>", unit);

			message = Utilwl3d.replaceString(message, "<CONFIRM>", Util.getGameMessage(685));
			itemDialogOpen(num, message);
		}
		return false;
	}

	/// <summary>
	/// ARROWボタン右押し時 
	/// </summary>
	public void keyTouchRightScene()
	{
		// Moves the selection one step right according to the list mode. Plain modes wrap the
		// cursor and refresh the equip preview. Bulk and storage modes advance the info-panel
		// index. Present and trade modes jump to the next presentable entry.
		switch (m_nListMode)
		{

		case LIST_MODE_BUY:
		case LIST_MODE_SELL:
		case LIST_MODE_DELI:
		case LIST_MODE_MEDAL_TRADE:
		case LIST_MODE_PAYITEM_VENDOR:
		case LIST_MODE_TRADE_TO:
		case LIST_MODE_TRADE_FROM:
			m_listPos++;
			// Wraps past the end: with 5 entries, position 4 goes to 0.
			if (m_listPos > m_listDataNum - 1)
			{
				m_listPos = 0;
			}
			setSelItemData(getSelectItem(m_listPos), m_listPos);
			if (getSelItemData().getCategory() == GameDataSet.ITEM_CATEGORY_EQUIP)
			{
				bool canEquip = (getSelItemData().getEquipLimitSexBit() & m_iGDS.m_myStatus.GetSexBit()) != 0;

				if (canEquip)
				{
					if (makeTempEquipInfoList(getSelItemData()))
					{
						renewCharaModelEquip(m_tempEquipInfo, m_tempEquipInfoCount);
					}
				}
				else if (clearTempEquipInfoList())
				{
					renewCharaModelEquip();
				}
			}

			break;

		case LIST_MODE_BULKSELL:
		case LIST_MODE_BULKDELI:
		case LIST_MODE_STORAGE_OUT:
		case LIST_MODE_STORAGE_IN:
			// Bulk and storage modes step from the info-panel flag rather than m_listPos, then
			// copy the result into m_listPos.
			int nextPos = getItemInfoFlag() + 1;
			if (nextPos > m_listDataNum - 1)
			{
				nextPos = 0;
			}
			setItemInfoFlag(nextPos);
			m_listPos = nextPos;
			break;

		case LIST_MODE_PRESENT:
		case LIST_MODE_TRADE:
			// If no other entry is presentable, presentSlideNext returns the current position and
			// the selection stays put.
			m_listPos = presentSlideNext(true);
			setSelItemData(getSelectItem(m_listPos), m_listPos);
			if (getSelItemData().getCategory() == GameDataSet.ITEM_CATEGORY_EQUIP)
			{
				bool canEquip = (getSelItemData().getEquipLimitSexBit() & m_iGDS.m_myStatus.GetSexBit()) != 0;

				if (canEquip)
				{
					if (makeTempEquipInfoList(getSelItemData()))
					{
						renewCharaModelEquip(m_tempEquipInfo, m_tempEquipInfoCount);
					}
				}
				else if (clearTempEquipInfoList())
				{
					renewCharaModelEquip();
				}
			}
			break;
		}
	}

	/// <summary>
	/// ARROWボタン左押し時 
	/// </summary>
	public void keyTouchLeftScene()
	{
		// Left counterpart of keyTouchRightScene, using the same grouping of list modes.
		switch (m_nListMode)
		{

		case LIST_MODE_BUY:
		case LIST_MODE_SELL:
		case LIST_MODE_DELI:
		case LIST_MODE_MEDAL_TRADE:
		case LIST_MODE_PAYITEM_VENDOR:
		case LIST_MODE_TRADE_TO:
		case LIST_MODE_TRADE_FROM:
			m_listPos--;
			if (m_listPos < 0)
			{
				// Wraps below zero: with 5 entries, position 0 goes to 4.
				m_listPos = m_listDataNum - 1;
			}
			setSelItemData(getSelectItem(m_listPos), m_listPos);
			if (getSelItemData().getCategory() == GameDataSet.ITEM_CATEGORY_EQUIP)
			{
				bool canEquip = (getSelItemData().getEquipLimitSexBit() & m_iGDS.m_myStatus.GetSexBit()) != 0;

				if (canEquip)
				{
					if (makeTempEquipInfoList(getSelItemData()))
					{
						renewCharaModelEquip(m_tempEquipInfo, m_tempEquipInfoCount);
					}
				}
				else if (clearTempEquipInfoList())
				{
					renewCharaModelEquip();
				}
			}

			break;

		case LIST_MODE_BULKSELL:
		case LIST_MODE_BULKDELI:
		case LIST_MODE_STORAGE_OUT:
		case LIST_MODE_STORAGE_IN:
			// Steps back from the info-panel flag and wraps to the last entry below zero.
			int prevPos = getItemInfoFlag() - 1;
			if (prevPos < 0)
			{
				prevPos = m_listDataNum - 1;
			}
			setItemInfoFlag(prevPos);
			m_listPos = prevPos;
			break;

		case LIST_MODE_PRESENT:
		case LIST_MODE_TRADE:
			m_listPos = presentSlideNext(false);
			setSelItemData(getSelectItem(m_listPos), m_listPos);
			if (getSelItemData().getCategory() == GameDataSet.ITEM_CATEGORY_EQUIP)
			{
				bool canEquip = (getSelItemData().getEquipLimitSexBit() & m_iGDS.m_myStatus.GetSexBit()) != 0;

				if (canEquip)
				{
					if (makeTempEquipInfoList(getSelItemData()))
					{
						renewCharaModelEquip(m_tempEquipInfo, m_tempEquipInfoCount);
					}
				}
				else if (clearTempEquipInfoList())
				{
					renewCharaModelEquip();
				}
			}
			break;
		}
	}

	/// <summary>
	/// 渡された値の次のプレゼント可能アイテムの位置を返す
	/// </summary>
	/// <param name="checkdir"> true=右,false=左 </param>
	/// <returns> プレゼント可能なアイテムの位置。見つからなければ現在の位置 </returns>
	public int presentSlideNext(bool checkdir)
	{
		// Visits every other position once, wrapping around. With objectCount 5 and m_listPos 1, rightward
		// visits 2, 3, 4, 0 and leftward visits 0, 4, 3, 2. Returns m_listPos when nothing is
		// presentable, which includes the case objectCount ≤ 1.
		int objectCount = m_listSlider.objectNum();
		for (int i = m_listPos + 1; i < objectCount + m_listPos; i++)
		{
			// 左ならば逆に計算
			int index;
			if (checkdir)
			{
				index = i % objectCount;
			}
			else
			{
				// Mirrors i around m_listPos: i = m_listPos + k gives m_listPos - k. One addition
				// of objectCount fixes a negative index, because k is always below objectCount.
				index = m_listPos + (m_listPos - i);
				if (index < 0)
				{
					index = objectCount + index;
				}
			}

			// Empty slots return null and are skipped.
			misaRex.ItemDataSet itemDataSet = getSelectItem(index);

			// プレゼント可能ならその座標を返す
			if (itemDataSet != null)
			{
				if (itemDataSet.isPresentable())
				{
					// プレゼント可能ならば値を返す
					return index;
				}
			}
		}
		return m_listPos;
	}
}
}

/*
 * Runs the shop, delivery-box, paid-item shop and repair windows as one exclusive layer. openLayer
 * picks the mode, registers RecvMessage handlers for the server replies and sends the opening
 * request. The replies fill m_goods and show the list again. keyEventProceed turns a decision into
 * a buy, sell or take request and sets m_waitResult until the reply handler shows the server's
 * text in m_msgDialog. Repair needs both the cost rate from the server and an item from
 * selectRepairItem, and whichever comes last opens the yes/no confirm. closeLayer removes the
 * handlers.
 */
namespace misaRex
{
	using System;
	using drawLib;
	using miveVan;
	using util;

	/// <summary>
	/// 持ち物ウィンドウから開く窓: アイテム屋 (買う・売る), 受取所, 有料アイテム屋, 修理.
	/// 店と受取所は UI_ItemListDialog をその一覧の種類で持ち, 毎フレーム Proceed, keyTouchDecido, Draw で回す.
	/// 一覧はサーバーに求め, 決めたことを送り, 答えを知らせる. 修理は選んだ品の修理費を見せて, 修理を送る.
	/// </summary>
	public class CItemShopWindow : IExclusiveLayer
	{
		/// <summary>
		/// These are the values for openLayer's param; MODE_NONE is refused.
		/// </summary>
		public const int MODE_NONE = 0, MODE_VENDOR = 1, MODE_DELIVERY = 2, MODE_PAYITEM_VENDOR = 3, MODE_REPAIR = 4;
		// 店・受取所・修理の要求の命令
		public const int VENDOR_COMMAND_LIST = 0, VENDOR_COMMAND_BUY = 1, VENDOR_COMMAND_SELL = 2;
		public const int DELIVERY_COMMAND_TAKE = 0, REPAIR_COMMAND_COSTRATE = 0, REPAIR_COMMAND_EXEC = 1;
		// 持ち物ウィンドウの店ボタンで開くアイテム屋
		public const int ITEM_VENDOR_ID = 0;
		private const int MSG_MONEY = 9909, MSG_REPAIR_CONFIRM = 9910;
		private const int DRAW_PRI = 100;

		/// <summary>
		/// Taken when the field is initialised; the other services are fetched by cleanup, which
		/// openLayer calls if it has not run yet.
		/// </summary>
		InstanceManager m_im = InstanceManager.getInstance();
		GameDataSet m_iGDS;
		SendMessage m_sendMessage;
		RecvMessage m_recvMessage;

		bool m_bOpenFlag;
		bool m_returnMenu;
		bool m_waitResult;		// 送った命令の答えを待っている
		bool m_canSell;			// この店は持ち物を買い取る
		bool m_repairConfirm;	// 今の知らせは修理の確認 (はい / いいえ)
		int m_mode;
		int m_vendorId;
		int m_listMode;
		/// <summary>
		/// -1 means no rate has been received; selectRepairItem waits for it before opening the
		/// confirm.
		/// </summary>
		int m_costRate = -1;
		ItemDataSet[] m_goods;
		ItemDataSet m_repairItem;
		UI_ItemListDialog m_listDialog = new UI_ItemListDialog();
		UI_MessageDialog m_msgDialog = new UI_MessageDialog();
		// 買う / 売る の切り替え
		TouchRect[] m_tab = { new TouchRect("buy"), new TouchRect("sell") };

		public void cleanup()
		{
			// Resets the per-open state; m_bOpenFlag and the dialogs are left alone.
			m_iGDS = (GameDataSet)m_im.getInstance(INSTANCEID.GAMEDATASET);
			m_sendMessage = (SendMessage)m_im.getInstance(INSTANCEID.SENDMESSAGE);
			m_recvMessage = (RecvMessage)m_im.getInstance(INSTANCEID.RECV_MESSAGE);
			m_waitResult = false;
			m_canSell = false;
			m_repairConfirm = false;
			m_costRate = -1;
			m_goods = null;
			m_repairItem = null;
		}

		/// <summary>開く前に: 店の番号 (アイテム屋は ITEM_VENDOR_ID, 有料アイテム屋はその番号).</summary>
		public void setVendorId(int vendorId)
		{
			m_vendorId = vendorId;
		}

		/// <summary>修理する品 (修理の窓を開いた後に選ぶ).</summary>
		public void selectRepairItem(ItemDataSet item)
		{
			m_repairItem = item;
			// If the rate is already known, the confirm opens now; otherwise recvRepairCostRate
			// opens it when the rate arrives.
			if (m_costRate >= 0) openRepairConfirm();
		}

		public wrap.String getTypeName() { return new wrap.String("CItemShopWindow"); }
		public bool isOpenLayer() { return m_bOpenFlag; }
		public bool isReturnMenu() { return m_returnMenu; }

		public bool openLayer(int param)
		{
			// A window that is already open, or a mode of none, is refused with false.
			if (m_bOpenFlag || param == MODE_NONE) return false;
			if (m_iGDS == null) cleanup();
			m_mode = param;
			m_bOpenFlag = true;
			m_returnMenu = false;
			// The reply handlers are set before any request is sent below.
			setHandlers(true);
			switch (m_mode)
			{
			case MODE_VENDOR:
			case MODE_PAYITEM_VENDOR:
				// The list opens empty with the right list mode; recvVendorData fills it. The
				// request carries the vendor id from setVendorId.
				openList(m_mode == MODE_VENDOR ? UI_ItemListDialog.LIST_MODE_BUY : UI_ItemListDialog.LIST_MODE_PAYITEM_VENDOR);
				m_sendMessage.clientVendorCommandNotify(VENDOR_COMMAND_LIST, m_vendorId, 0, -1L, 0);
				break;
			case MODE_DELIVERY:
				openList(UI_ItemListDialog.LIST_MODE_DELI);
				m_sendMessage.clientDeliveryItemListRequest();
				break;
			case MODE_REPAIR:
				// Repair opens no list; it only asks for the cost rate.
				m_sendMessage.clientRepairItemCommandRequest(REPAIR_COMMAND_COSTRATE, -1L);
				break;
			}
			return true;
		}

		// 閉じる (自分で m_bOpenFlag を下ろした後にも呼ばれる)
		public void closeLayer()
		{
			m_bOpenFlag = false;
			// Clearing the handlers means replies that arrive after closing are no longer handled
			// by this window.
			setHandlers(false);
			m_listDialog.Close();
			m_msgDialog.Close();
		}

		public void exitLayer()
		{
		}

		public bool keyEventProceed(MultiKeyInput mkeyInput)
		{
			if (!m_bOpenFlag) return false;
			m_listDialog.setOwnerDialogOpen(m_msgDialog.IsOpen());
			if (m_msgDialog.IsOpen())
			{
				m_msgDialog.KeyInput(mkeyInput);
				// A message closed by this input is handled once here: a yes on the repair confirm
				// sends the repair, and any other close in repair mode ends the window.
				if (!m_msgDialog.IsOpen()) onMessageClosed();
				// Returning m_bOpenFlag lets onMessageClosed close the layer.
				return m_bOpenFlag;
			}
			// While a reply is awaited, or with no list open, input is swallowed and the layer
			// stays open.
			if (m_waitResult || !m_listDialog.IsOpen()) return true;
			// 一覧の閉じるボタン (RETURN) と受取所の確認の「はい」(INVENTORY) は Draw の中で決まる
			if (m_listDialog.IsDecide())
			{
				// The close button drops the open flag and returns false so the layer closes.
				if (m_listDialog.getDecideParam() == UI_ItemListDialog.DECIDE_PARAM_RETURN)
				{
					m_bOpenFlag = false;
					return false;
				}
				send(m_listDialog.getSelItemData(), m_listDialog.getSelectNum());
				return true;
			}
			// The buy and sell tabs are active only when the shop buys items; a hit result of 4 on
			// tab 0 shows the buy list and on tab 1 the sell list.
			for (int i = 0; m_canSell && i < m_tab.Length; i++)
			{
				if (m_tab[i].hitCheck() == 4)
				{
					showList(i == 0 ? UI_ItemListDialog.LIST_MODE_BUY : UI_ItemListDialog.LIST_MODE_SELL, false);
					return true;
				}
			}
			// 買う・売るは確認の「はい」で決定の番号が返る (有料アイテム屋は数を決めたところで)
			if (m_listDialog.keyTouchDecido(mkeyInput) >= 0)
			{
				send(m_listDialog.getSelItemData(), m_listDialog.getSelectNum());
			}
			return true;
		}

		public bool proceed(float oneFrameSpeed)
		{
			if (m_listDialog.IsOpen()) m_listDialog.Proceed(oneFrameSpeed, m_msgDialog.IsOpen());
			return m_bOpenFlag;
		}

		public void draw(Graphics g)
		{
			// Nothing is drawn before cleanup has run or while the window is closed.
			if (m_iGDS == null || g == null || !m_bOpenFlag) return;
			if (m_listDialog.IsOpen())
			{
				GuiManPushData push = GuiManager.pushSetting("drawLib", DRAW_PRI, m_listDialog.baseObject);
				drawMoney();
				for (int i = 0; m_canSell && i < m_tab.Length; i++)
				{
					// now is true for the tab matching the current list: tab 0 when not selling,
					// tab 1 when selling.
					bool now = (m_listMode == UI_ItemListDialog.LIST_MODE_SELL) == (i == 1);
					m_tab[i].setParent(m_listDialog.baseObject);
					// The tabs sit at x 40 and 240, each 180 by 44, at y 50.
					m_tab[i].setPos(40 + i * 200, 50, 180, 44);
					m_tab[i].drawScaledImageBut(now ? GuiImageIndex.IMAGE_NO.OPTION_BASE02_SEL : GuiImageIndex.IMAGE_NO.OPTION_BASE02, GuiImageIndex.IMAGE_NO.OPTION_BASE02_SEL, 0, 0, 180, 44, 1);
					m_tab[i].msgCenterDraw(Util.getGameMessage(i == 0 ? 9906 : 9907), Graphics.getColorOfRGB(255, 255, 255), 0, 0, 2, 1f);
				}
				GuiManager.popSetting(push);
				m_listDialog.Draw(g, DRAW_PRI);
			}
			if (m_msgDialog.IsOpen()) m_msgDialog.Draw(g, false, 0, 0);
		}

		// 一覧は縦画面 (480x800) の配置. 横画面では高さに合わせて縮め, 左右の中央に置く
		public void rotateSetting()
		{
			// The scale only ever shrinks. A virtual height of 480 gives 0.6, so the list is 288
			// wide and a width of 800 puts it at x=(800-288)/2=256; a height of 800 or more keeps
			// a scale of 1.
			float mul = Math.Min(1f, LayoutObject.VirtualScrHeight / 800f);
			m_listDialog.baseObject.setScale(mul, mul);
			m_listDialog.baseObject.setPosition((LayoutObject.VirtualScrWidth - 480 * mul) / 2, 0);
		}

		// 所持金 (有料アイテム屋ではアカウントのポイント)
		private void drawMoney()
		{
			// The delivery box has no money line.
			if (m_mode == MODE_DELIVERY) return;
			bool paid = m_mode == MODE_PAYITEM_VENDOR;
			// The paid shop shows account points with their name and unit; the other modes show
			// money with its unit message.
			wrap.String st = (paid ? m_iGDS.getAccountPointName() : Util.getGameMessage(MSG_MONEY)) + ": "
				+ (paid ? m_iGDS.m_myStatus.GetAccountPoint() : m_iGDS.m_myStatus.GetMoney()) + (paid ? m_iGDS.getAccountPointUnitName() : Util.getGameMessage(9905));
			GuiManager.drawString(st, 40, 16, 1, GuiManager.ANC_LT);
		}

		private void openList(int listMode)
		{
			m_listMode = listMode;
			m_listDialog.Clear();
			m_listDialog.setListMode(listMode, null, null, 0);
			m_listDialog.Open();
			rotateSetting();
		}

		// 一覧を入れ替えて一覧の表示へ戻す (売るは持ち物そのもの)
		private void showList(int listMode, bool keepPos)
		{
			m_listMode = listMode;
			// Sell passes null goods so the list shows the inventory; the other modes show m_goods
			// from the last list reply.
			m_listDialog.setListMode(listMode, listMode == UI_ItemListDialog.LIST_MODE_SELL ? null : m_goods, null, 0);
			m_listDialog.changeDispMode(UI_ItemListDialog.DISP_MODE_ITEM_LIST, false, keepPos);
		}

		// 決めた品と数をサーバーへ
		private void send(ItemDataSet item, int num)
		{
			// With no item or a count of zero, nothing is sent and no wait starts.
			if (item == null || num <= 0) return;
			// Sell sends the item's instance id, take sends the instance id and count, and buy
			// sends the source id with -1 as the instance id.
			if (m_listMode == UI_ItemListDialog.LIST_MODE_SELL)
				m_sendMessage.clientVendorCommandNotify(VENDOR_COMMAND_SELL, m_vendorId, item.nItemSrcId, item.lItemId, num);
			else if (m_listMode == UI_ItemListDialog.LIST_MODE_DELI)
				m_sendMessage.clientDeliveryItemCommandRequest(DELIVERY_COMMAND_TAKE, item.lItemId, num);
			else
				m_sendMessage.clientVendorCommandNotify(VENDOR_COMMAND_BUY, m_vendorId, item.nItemSrcId, -1L, num);
			// This blocks list input until the matching result handler clears it.
			m_waitResult = true;
		}

		private void openMessage(wrap.String st, bool yesNo)
		{
			m_msgDialog.Clear((int)UI_MessageDialog.Attribute.PLAIN);
			m_msgDialog.SetString(st);
			m_msgDialog.SetCustomSelect(true);
			// A plain notice gets one button; for yes/no, the buttons are left as Clear set them.
			if (!yesNo)
			{
				m_msgDialog.SetButtonNum(1);
				m_msgDialog.SetButtonText(0, Util.getGameMessage(20));
			}
			m_msgDialog.SetSelectIndex(0);
			m_msgDialog.SetCalcSize(null, 0, 0);
			m_msgDialog.setCenterPos();
			m_msgDialog.Open();
			// This tells onMessageClosed whether the closing dialog was the repair question.
			m_repairConfirm = yesNo;
		}

		// 修理費 = 費率 x 戻す耐久値
		private void openRepairConfirm()
		{
			// With no item chosen, the window closes instead of asking.
			if (m_repairItem == null)
			{
				m_bOpenFlag = false;
				return;
			}
			wrap.String st = wl3d.Utilwl3d.replaceString(Util.getGameMessage(MSG_REPAIR_CONFIRM), "<ITEM>", m_repairItem.getName());
			// A rate of 3 with durability 40 of a maximum of 100 shows 3 x 60 = 180.
			st = wl3d.Utilwl3d.replaceString(st, "<PRICE>", "" + m_costRate * (m_repairItem.getDurabilityMax() - m_repairItem.getDurability()));
			openMessage(st, true);
		}

		// 修理の確認の「はい」で修理を送る. 修理は答え (か「いいえ」) を閉じると窓も閉じる
		private void onMessageClosed()
		{
			// Index 0 on the repair confirm is the yes button.
			if (m_repairConfirm && m_msgDialog.GetSelectIndex() == 0)
			{
				m_sendMessage.clientRepairItemCommandRequest(REPAIR_COMMAND_EXEC, m_repairItem.lItemId);
				m_waitResult = true;
			}
			else if (m_mode == MODE_REPAIR)
			{
				m_bOpenFlag = false;
			}
		}

		private void setHandlers(bool on)
		{
			// Both shop notices share one reader, and passing null removes a handler.
			m_recvMessage.setHandler(PROTOCOL_ID.SV_VENDOR_DATA_NOTIFY, on ? recvVendorData : null);
			m_recvMessage.setHandler(PROTOCOL_ID.SV_VENDOR_PAYITEM_DATA_NOTIFY, on ? recvVendorData : null);
			m_recvMessage.setHandler(PROTOCOL_ID.SV_VENDOR_COMMAND_RESULT, on ? recvVendorResult : null);
			m_recvMessage.setHandler(PROTOCOL_ID.SV_DELIVERY_ITEMLIST_RESULT, on ? recvDeliveryList : null);
			m_recvMessage.setHandler(PROTOCOL_ID.SV_DELIVERY_ITEM_COMMAND_RESULT, on ? recvDeliveryResult : null);
			m_recvMessage.setHandler(PROTOCOL_ID.SV_REPAIR_ITEM_COSTRATE_NOTIFY, on ? recvRepairCostRate : null);
			m_recvMessage.setHandler(PROTOCOL_ID.SV_REPAIR_ITEM_COMMAND_RESULT, on ? recvRepairResult : null);
		}

		private static ItemDataSet[] readItems(BinaryAdapter ba)
		{
			// The count comes first, followed by that many items read by ItemDataSet.read.
			ItemDataSet[] list = new ItemDataSet[ba.readInt32()];
			for (int i = 0; i < list.Length; i++) list[i] = ItemDataSet.read(ba);
			return list;
		}

		// 店の一覧: 店の番号, 所持金 (有料アイテム屋ではポイント), 買い取るか, 品
		private void recvVendorData(byte[] data, int size)
		{
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			// The vendor number is read and skipped; the mode decides whether the next value is
			// stored as points or as money.
			ba.readInt32();
			int money = ba.readInt32();
			if (m_mode == MODE_PAYITEM_VENDOR) m_iGDS.m_myStatus.SetAccountPoint(money);
			else m_iGDS.m_myStatus.m_money = money;
			// A non-zero flag shows the buy and sell tabs.
			m_canSell = ba.readInt8() != 0;
			m_goods = readItems(ba);
			showList(m_mode == MODE_PAYITEM_VENDOR ? UI_ItemListDialog.LIST_MODE_PAYITEM_VENDOR : UI_ItemListDialog.LIST_MODE_BUY, false);
		}

		// 売り買いの答え: 結果, 文, 所持金, ポイント
		private void recvVendorResult(byte[] data, int size)
		{
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			// The result code is skipped, and the server's text is shown as it is.
			ba.readInt32();
			wrap.String st = ba.readString();
			m_iGDS.m_myStatus.m_money = ba.readInt32();
			m_iGDS.m_myStatus.SetAccountPoint(ba.readInt32());
			m_waitResult = false;
			// The list is shown again with its scroll position kept, then the message is opened
			// over it.
			showList(m_listMode, true);
			openMessage(st, false);
		}

		private void recvDeliveryList(byte[] data, int size)
		{
			m_goods = readItems(new BinaryAdapter(data, 0, size));
			// The delivery list keeps its scroll position when it is refreshed.
			showList(UI_ItemListDialog.LIST_MODE_DELI, true);
		}

		private void recvDeliveryResult(byte[] data, int size)
		{
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			// The result code is skipped, and only the text is shown.
			ba.readInt32();
			m_waitResult = false;
			openMessage(ba.readString(), false);
		}

		private void recvRepairCostRate(byte[] data, int size)
		{
			// The whole body is the cost rate.
			m_costRate = new BinaryAdapter(data, 0, size).readInt32();
			openRepairConfirm();
		}

		// 修理の答え: 結果, 文 (修理費を含む), 所持金
		private void recvRepairResult(byte[] data, int size)
		{
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			// The result code is skipped; only the money is updated, and points are left
			// unchanged.
			ba.readInt32();
			wrap.String st = ba.readString();
			m_iGDS.m_myStatus.m_money = ba.readInt32();
			m_waitResult = false;
			openMessage(st, false);
		}
	}
}

/*
 * Builds each request as one TJL frame. begin fetches the shared TJL instance, opens a frame and
 * writes the code; the public method appends its fields; end closes the frame, logs the result and
 * returns whether it was sent. The write order in each method is the wire layout and must match
 * what the server reads. logoutRequest also records whether its frame went out, and
 * takeLogoutRequest reads that mark and clears it.
 */
namespace misaRex
{
	using TJL;
	using wl3d;
	using String = wrap.String;

	/// <summary>
	/// サーバーへの要求. 各メソッドは CL_* コードと引数の本体を一つのフレームとして TJL に書く.
	/// 真偽は int8 (1/0), long は int32 二つ (上位, 下位), 文字列は 32 bit 長付き. 未接続なら送らずに false.
	/// </summary>
	public class SendMessage
	{
		/// <summary>
		/// Set only by logoutRequest, to its send result, and cleared by takeLogoutRequest.
		/// </summary>
		private bool m_logoutRequested;

		private ITJL begin(int code)
		{
			ITJL tjl = (ITJL)InstanceManager.getInstance().getInstance(INSTANCEID.TJL);
			// Each begin must be paired with end, which calls writeEnd; the code is always the
			// first int32 of the frame.
			tjl.writeBegin();
			tjl.writeInt32(code);
			return tjl;
		}

		private bool end(ITJL tjl, string name)
		{
			// writeEnd's result sets both the log level (2 when sent, 3 when dropped) and the
			// return value.
			bool sent = tjl.writeEnd();
			Utilwl3d.log(sent ? 2 : 3, "SendMessage." + name + (sent ? "" : ": not connected, dropped"));
			return sent;
		}

		private static void writeLong(ITJL tjl, long v)
		{
			// Writes the high half first, then the low: 0x0000000100000002 goes out as 1, then 2.
			// The (int) casts keep 32 bits each, and ItemDataSet.read's uint recombination
			// rebuilds the same long.
			tjl.writeInt32((int)(v >> 32));
			tjl.writeInt32((int)v);
		}

		private static void writePos(ITJL tjl, Vector3D pos)
		{
			// A null position sends (0, 0, 0). Math.Round sends midpoints to the even neighbour by
			// default, so 2.5 becomes 2 and 3.5 becomes 4.
			tjl.writeInt32(pos == null ? 0 : (int)System.Math.Round(pos.x));
			tjl.writeInt32(pos == null ? 0 : (int)System.Math.Round(pos.y));
			tjl.writeInt32(pos == null ? 0 : (int)System.Math.Round(pos.z));
		}

		public bool clientCharacterListRequest2(bool challengeMap)
		{
			ITJL t = begin(PROTOCOL_ID.CL_CHARACTER_LIST_REQUEST2);
			t.writeInt8(challengeMap ? 1 : 0);
			return end(t, "clientCharacterListRequest2");
		}

		public bool clientCharacterCreateRequest(String name, int sex, int classId, int face, int hairType, int hairColor)
		{
			ITJL t = begin(PROTOCOL_ID.CL_CHARACTER_CREATE_REQUEST);
			// The name string precedes the five int32 appearance choices.
			t.writeString32(name);
			t.writeInt32(sex);
			t.writeInt32(classId);
			t.writeInt32(face);
			t.writeInt32(hairType);
			t.writeInt32(hairColor);
			return end(t, "clientCharacterCreateRequest");
		}

		public bool clientCharacterDeleteRequest(int characterId)
		{
			ITJL t = begin(PROTOCOL_ID.CL_CHARACTER_DELETE_REQUEST);
			t.writeInt32(characterId);
			return end(t, "clientCharacterDeleteRequest");
		}

		/// <summary>extended: 応答の後ろに挑戦マップ, ゾーン画像 ID, リストのハッシュを付けてもらう.</summary>
		public bool clientCharacterSelectRequest(int characterId, bool challengeMap, bool extended, bool retryToZoneLogin)
		{
			ITJL t = begin(PROTOCOL_ID.CL_CHARACTER_SELECT_REQUEST);
			t.writeInt32(characterId);
			// The three flags follow the id in this order, one int8 each.
			t.writeInt8(challengeMap ? 1 : 0);
			t.writeInt8(extended ? 1 : 0);
			t.writeInt8(retryToZoneLogin ? 1 : 0);
			return end(t, "clientCharacterSelectRequest");
		}

		public bool clientCharacterChangeNameRequest(int characterId, String name)
		{
			ITJL t = begin(PROTOCOL_ID.CL_CHARACTER_CHANGE_NAME_REQUEST);
			t.writeInt32(characterId);
			t.writeString32(name);
			return end(t, "clientCharacterChangeNameRequest");
		}

		public bool clientAccountActionNotify(int type, int characterId, String name, int param2, int param3, int param4, String paramS1, String memo)
		{
			ITJL t = begin(PROTOCOL_ID.CL_ACCOUNT_ACTION_NOTIFY);
			t.writeInt32(type);
			t.writeInt32(characterId);
			t.writeString32(name);
			t.writeInt32(param2);
			t.writeInt32(param3);
			t.writeInt32(param4);
			t.writeString32(paramS1);
			t.writeString32(memo);
			// The type is added to the logged name, e.g. "clientAccountActionNotify(3)".
			return end(t, "clientAccountActionNotify(" + type + ")");
		}

		/// <summary>ログアウト. サーバーが接続を閉じると AutoConnect が次のモードへ移す (takeLogoutRequest).</summary>
		public bool logoutRequest()
		{
			// A failed send leaves the mark false, so takeLogoutRequest then reports no logout.
			m_logoutRequested = end(begin(PROTOCOL_ID.CL_LOGOUTREQUEST_NOTIFY), "logoutRequest");
			return m_logoutRequested;
		}

		/// <summary>ログアウトを送ったかを返し, 印を消す.</summary>
		public bool takeLogoutRequest()
		{
			// Read-and-clear: after one logout, a second call returns false.
			bool requested = m_logoutRequested;
			m_logoutRequested = false;
			return requested;
		}

		public bool clientFinderContentsRequest(int mode)
		{
			ITJL t = begin(PROTOCOL_ID.CL_PARTY_MATCHING_AREA_LIST_REQUEST);
			t.writeInt32(mode);
			return end(t, "clientFinderContentsRequest");
		}

		public bool clientFinderMatchingRequest(int mode, int id)
		{
			ITJL t = begin(PROTOCOL_ID.CL_PARTY_MATCHING_JOIN_REQUEST);
			t.writeInt32(mode);
			t.writeInt32(id);
			return end(t, "clientFinderMatchingRequest");
		}

		public bool clientFinderMatchingCancelRequest()
		{
			// Sends a code-only frame: begin, then end, with no body fields.
			return end(begin(PROTOCOL_ID.CL_PARTY_MATCHING_WITHDRAW_REQUEST), "clientFinderMatchingCancelRequest");
		}

		public bool clientItemListRequest()
		{
			return end(begin(PROTOCOL_ID.CL_ITEMLIST_REQUEST), "clientItemListRequest");
		}

		public bool clientItemCommandNotify(int command, long itemId, int param1, int param2)
		{
			ITJL t = begin(PROTOCOL_ID.CL_ITEM_COMMAND_NOTIFY);
			t.writeInt32(command);
			writeLong(t, itemId);
			t.writeInt32(param1);
			t.writeInt32(param2);
			return end(t, "clientItemCommandNotify(" + command + ")");
		}

		/// <summary>itemIds は long の項目 id の並び.</summary>
		public bool clientBoostItemUsedAtOnceNotify(int targetGroup, int targetId, wrap.Vector itemIds)
		{
			ITJL t = begin(PROTOCOL_ID.CL_ITEM_USED_AT_ONCE_REQUEST);
			t.writeInt32(targetGroup);
			t.writeInt32(targetId);
			// A null vector sends a count of 0 and no ids. Otherwise the count is followed by each
			// id as two int32 values.
			int count = itemIds == null ? 0 : itemIds.size();
			t.writeInt32(count);
			for (int i = 0; i < count; i++)
			{
				// Each element goes through Convert.ToInt64, then writeLong splits it into high
				// and low halves.
				writeLong(t, System.Convert.ToInt64(itemIds.elementAt(i)));
			}
			return end(t, "clientBoostItemUsedAtOnceNotify");
		}

		public bool clientItemDressUpCommandNotify(int command, long baseItemId, long partItemId)
		{
			ITJL t = begin(PROTOCOL_ID.CL_ITEM_DRESS_UP_COMMAND_NOTIFY);
			t.writeInt32(command);
			writeLong(t, baseItemId);
			writeLong(t, partItemId);
			return end(t, "clientItemDressUpCommandNotify(" + command + ")");
		}

		public bool clientItemExchangeNotify(long itemId)
		{
			ITJL t = begin(PROTOCOL_ID.CL_ITEM_EXCHANGE_NOTIFY);
			writeLong(t, itemId);
			return end(t, "clientItemExchangeNotify");
		}

		/// <summary>店の命令 (CItemShopWindow.VENDOR_COMMAND_*): 一覧, 元番号 srcId の品を num 個買う, 持ち物 itemId を num 個売る.</summary>
		public bool clientVendorCommandNotify(int command, int vendorId, int srcId, long itemId, int num)
		{
			ITJL t = begin(PROTOCOL_ID.CL_VENDOR_COMMAND_NOTIFY);
			// All five fields are written for every command, so a command that uses fewer still
			// has values passed for the rest.
			t.writeInt32(command);
			t.writeInt32(vendorId);
			t.writeInt32(srcId);
			writeLong(t, itemId);
			t.writeInt32(num);
			return end(t, "clientVendorCommandNotify(" + command + ")");
		}

		public bool clientDeliveryItemListRequest()
		{
			return end(begin(PROTOCOL_ID.CL_DELIVERY_ITEMLIST_REQUEST), "clientDeliveryItemListRequest");
		}

		/// <summary>受取所の品 itemId を num 件受け取る.</summary>
		public bool clientDeliveryItemCommandRequest(int command, long itemId, int num)
		{
			ITJL t = begin(PROTOCOL_ID.CL_DELIVERY_ITEM_COMMAND_REQUEST);
			t.writeInt32(command);
			writeLong(t, itemId);
			t.writeInt32(num);
			return end(t, "clientDeliveryItemCommandRequest(" + command + ")");
		}

		/// <summary>修理の命令: 修理費率を求める, 持ち物 itemId を修理する.</summary>
		public bool clientRepairItemCommandRequest(int command, long itemId)
		{
			ITJL t = begin(PROTOCOL_ID.CL_REPAIR_ITEM_COMMAND_REQUEST);
			t.writeInt32(command);
			// Both commands share one layout: the command, then the 64-bit id.
			writeLong(t, itemId);
			return end(t, "clientRepairItemCommandRequest(" + command + ")");
		}

		public bool clientMyStatusRequest()
		{
			return end(begin(PROTOCOL_ID.CL_MY_PLSTATUS_REQUEST), "clientMyStatusRequest");
		}

		/// <summary>位置は x, y, z を int32 に丸めて書く.</summary>
		public bool clientActionCommandNotify(Vector3D pos, int jumpCounter, int command, int param1, int param2, String memo)
		{
			ITJL t = begin(PROTOCOL_ID.CL_ACTION_COMMAND_NOTIFY);
			writePos(t, pos);
			t.writeInt32(jumpCounter);
			t.writeInt32(command);
			t.writeInt32(param1);
			t.writeInt32(param2);
			t.writeString32(memo);
			// The command is logged in hex, e.g. 26 appears as "0x1A".
			return end(t, "clientActionCommandNotify(0x" + command.ToString("X") + ")");
		}

		public bool clientActionCommandExNotifyNetOnly(Vector3D pos, int jumpCounter, int command, int sub, int actionType,
			int param2, int param3, long param4, int targetGroup, int targetId, int cameraX, int cameraY, String memo)
		{
			ITJL t = begin(PROTOCOL_ID.CL_ACTION_COMMAND_EX_NOTIFY);
			// After the three position int32 values come ten int32 fields, with param4's two
			// halves between param3 and targetGroup, then the memo. The log tags actionType rather
			// than command.
			writePos(t, pos);
			t.writeInt32(jumpCounter);
			t.writeInt32(command);
			t.writeInt32(sub);
			t.writeInt32(actionType);
			t.writeInt32(param2);
			t.writeInt32(param3);
			writeLong(t, param4);
			t.writeInt32(targetGroup);
			t.writeInt32(targetId);
			t.writeInt32(cameraX);
			t.writeInt32(cameraY);
			t.writeString32(memo);
			return end(t, "clientActionCommandExNotifyNetOnly(" + actionType + ")");
		}

		/// <summary>ガチャ情報. gachaId "" は既定のガチャ.</summary>
		public bool clientItemGachaInfoRequest(int gachaType, String gachaId)
		{
			ITJL t = begin(PROTOCOL_ID.CL_ITEM_GACHA_INFO_REQUEST);
			t.writeInt32(gachaType);
			// gachaId is always written, even when empty, so the frame layout stays fixed.
			t.writeString32(gachaId);
			return end(t, "clientItemGachaInfoRequest");
		}

		public bool clientItemGachaListRequest(int gachaType)
		{
			ITJL t = begin(PROTOCOL_ID.CL_ITEM_GACHA_LIST_REQUEST);
			t.writeInt32(gachaType);
			return end(t, "clientItemGachaListRequest");
		}

		public bool clientItemGachaPlayRequest(int gachaType, String gachaId, int playMode, int count)
		{
			ITJL t = begin(PROTOCOL_ID.CL_ITEM_GACHA_PLAY_REQUEST);
			t.writeInt32(gachaType);
			t.writeString32(gachaId);
			t.writeInt32(playMode);
			// count follows playMode, and the log tags playMode.
			t.writeInt32(count);
			return end(t, "clientItemGachaPlayRequest(" + playMode + ")");
		}

		/// <summary>プレイ結果を受け取った知らせ.</summary>
		public bool clientItemGachaPlayResponseAnswer(int gachaType, String gachaId)
		{
			// The answer carries only the type and id pair, the same as the info request.
			ITJL t = begin(PROTOCOL_ID.CL_ITEM_GACHA_PLAY_RESPONSE_ANSWER);
			t.writeInt32(gachaType);
			t.writeString32(gachaId);
			return end(t, "clientItemGachaPlayResponseAnswer");
		}

		public bool clientItemGachaBonusGetItemRequest(int gachaType, String gachaId, String gachaItemId)
		{
			ITJL t = begin(PROTOCOL_ID.CL_ITEM_GACHA_BONUS_GET_ITEM_REQUEST);
			t.writeInt32(gachaType);
			t.writeString32(gachaId);
			// The bonus request adds the gacha item id string after the type and id pair.
			t.writeString32(gachaItemId);
			return end(t, "clientItemGachaBonusGetItemRequest");
		}

		public bool clientItemGachaBonusGetItemResponseAnswer(int gachaType, String gachaId)
		{
			ITJL t = begin(PROTOCOL_ID.CL_ITEM_GACHA_BONUS_GET_ITEM_RESPONSE_ANSWER);
			t.writeInt32(gachaType);
			t.writeString32(gachaId);
			return end(t, "clientItemGachaBonusGetItemResponseAnswer");
		}
	}
}

/*
 * Drains received frames from the TJL instance whenever proceed is called. Each body is copied
 * into one shared buffer and handed either to a handler registered for its code or to the manager
 * that InstanceManager holds for that code. Registered handlers are checked first, so setHandler
 * can override a built-in route. A handler that throws is logged, and the loop moves on to the
 * next frame.
 */
namespace misaRex
{
	using System;
	using System.Collections.Generic;
	using TJL;
	using wl3d;

	/// <summary>
	/// 受信の振り分け. TJL から SV_* のフレームを一つずつ読み, コードの持ち主へ (本体, 本体長) を渡す.
	/// 持ち主がまだ無い応答は setHandler で登録する (例: ModeCharaSel2 の recvCharacterCreateResult).
	/// </summary>
	public class RecvMessage
	{
		/// <summary>
		/// Holds at most one handler per code; setting a code again replaces the previous handler.
		/// </summary>
		private Dictionary<int, Action<byte[], int>> m_handlers = new Dictionary<int, Action<byte[], int>>();
		/// <summary>
		/// Reused for every frame, so a handler's data is valid only during its call; the next
		/// frame overwrites it.
		/// </summary>
		private byte[] m_tempRecvData = new byte[0x10000 + 1024];

		/// <summary>受信の一時バッファの大きさ. これより大きいフレームが来たら広げる.</summary>
		public void setTempRecvDataSize(int size)
		{
			// Ignores zero, negative or unchanged sizes. A smaller size shrinks the buffer, and
			// proceed regrows it when a larger frame arrives.
			if (size > 0 && size != m_tempRecvData.Length)
			{
				m_tempRecvData = new byte[size];
			}
		}

		/// <summary>svCode の応答を handler へ渡す. null で登録を外す.</summary>
		public void setHandler(int svCode, Action<byte[], int> handler)
		{
			if (handler == null)
			{
				m_handlers.Remove(svCode);
			}
			else
			{
				m_handlers[svCode] = handler;
			}
		}

		/// <summary>届いているフレームを全部振り分ける. 振り分けた数を返す.</summary>
		public int proceed()
		{
			ITJL tjl = (ITJL)InstanceManager.getInstance().getInstance(INSTANCEID.TJL);
			int count = 0;
			// With no TJL instance registered, the loop never runs and 0 is returned.
			while (tjl != null && tjl.readBegin())
			{
				int code = tjl.readInt32();
				int size = tjl.readInt32();
				// Grows to exactly the frame size before reading, so readData never writes past
				// the array.
				if (size > m_tempRecvData.Length)
				{
					Utilwl3d.log(3, "RecvMessage: frame " + size + " > temp " + m_tempRecvData.Length);
					m_tempRecvData = new byte[size];
				}
				tjl.readData(m_tempRecvData, size);
				// The frame is closed before dispatch, so a handler that throws does not leave the
				// reader mid-frame.
				tjl.readEnd();
				try
				{
					dispatch(code, m_tempRecvData, size);
				}
				catch (Exception e)
				{
					Utilwl3d.log(4, "RecvMessage: 0x" + code.ToString("X8") + " " + e);
				}
				// Counts every frame read, including those whose handler threw.
				count++;
			}
			return count;
		}

		private void dispatch(int code, byte[] data, int size)
		{
			Action<byte[], int> handler;
			// A registered handler is called instead of the switch below, never in addition to it.
			if (m_handlers.TryGetValue(code, out handler))
			{
				handler(data, size);
				return;
			}
			InstanceManager im = InstanceManager.getInstance();
			switch (code)
			{
			case PROTOCOL_ID.SV_LOGIN_REQUEST_RESULT_OK:
				((AutoConnect)im.getInstance(INSTANCEID.AUTO_CONNECT)).recvLoginResult(data, size);
				break;
			case PROTOCOL_ID.SV_CHARACTER_LIST_NOTIFY:
			case PROTOCOL_ID.SV_CHARACTER_LIST_NOTIFY2:
				((CharacterListManager)im.getInstance(INSTANCEID.CHARACTER_LIST_MANAGER)).recvCharacterList(data, size);
				break;
			case PROTOCOL_ID.SV_SYNC_ITEMDATA_LIST_NOTIFY:
				((GameDataSet)im.getInstance(INSTANCEID.GAMEDATASET)).m_syncItemManager.recvSyncItemDataList(data, size);
				break;
			case PROTOCOL_ID.SV_SYNC_ITEMDATA_OPERATION_NOTIFY:
				((GameDataSet)im.getInstance(INSTANCEID.GAMEDATASET)).m_syncItemManager.recvSyncItemDataOperation(data, size);
				break;
			case PROTOCOL_ID.SV_ITEM_COMMAND_RESULT:
			case PROTOCOL_ID.SV_ITEM_DRESS_UP_COMMAND_RESULT:
			case PROTOCOL_ID.SV_ITEM_EXCHANGE_RESULT:
			case PROTOCOL_ID.SV_ITEM_USED_AT_ONCE_RESULT:
				((GameDataSet)im.getInstance(INSTANCEID.GAMEDATASET)).m_syncItemManager.recvItemCommandResult(data, size);
				break;
			default:
				Utilwl3d.log(3, "RecvMessage: no handler for 0x" + code.ToString("X8"));
				break;
			}
		}
	}
}

/*
 * Records player actions by writing them to the local log and sending them over the network
 * through SendMessage, tagged with the player's position, jump counter, current target and camera
 * angles. cleanup must run before any addUserActionLog call, because it fills the GameDataSet and
 * SendMessage fields that the logging method reads. The string overload wraps its memo and hands
 * off to the wrap.String overload.
 */
using System;
using UnityEngine;
using wrap;
using wl3d;

using misaRex;

namespace misaRex
{
    public class UserActionLog
    {
        InstanceManager m_im;
        GameDataSet m_iGDS;
        SendMessage m_sm;

#region 操作ログ関連
        /// <summary>
        /// Each value is cast to int and sent as-is, so renumbering a member changes what the
        /// receiver gets.
        /// </summary>
        public enum ActionType
		{
			OPEN = 1,
			CLOSE = 2,
			START_ACTION = 3,
			AUTO_SKILL = 4,
			BATTLE_CANCEL=5,
			MENU_OPEN=6,
			MENU_CLOSE=7,
			AUTO_EQUIP_OPEN=8,
			AUTO_EQUIP_CLOSE=9,
			NPC_MESSAGE_OPEN=10,
			NPC_SELECT_OPEN=11,
			NPC_TALK_OPEN=12,
			TUTORIAL_BATTLE_NAVI=13,
			TUTORIAL_TALK_NAVI=14,
			TUTORIAL_CAMERA_NAVI=15,
			TUTORIAL_MOVE_NAVI=16,
			MENU_NAVI_START=17,
			CHAT_MODE_CHANGE=18,
			LOG_DISP_CHANGE=19,
			CHAT_START=20,
			INFO_DLG_OPEN=21,
			SUBWINDOW_TYPE_CHANGE=22,
			MAPIN=23,
			SHOP_OPEN=24,
    	};

        public UserActionLog()
        {
        }
		
		public void cleanup()
		{
			m_im = InstanceManager.getInstance();
			m_iGDS = (GameDataSet)m_im.getInstance(INSTANCEID.GAMEDATASET);
			m_sm = (SendMessage)m_im.getInstance(INSTANCEID.SENDMESSAGE);
		}
		
        // 操作ログの追加
		public void addUserActionLog(ActionType actionType, int param2, int param3, long param4, string memo )
		{
			addUserActionLog(actionType, param2, param3, param4, new wrap.String(memo));
		}
		
        // 操作ログの追加
		public void addUserActionLog(ActionType actionType, int param2, int param3, long param4, wrap.String memo )
		{
			// A SHOP_OPEN action with param2 equal to 1000001 skips the class and level gate
			// below.
			if( !(actionType==ActionType.SHOP_OPEN && param2==1000001) )
			{
				// チュートリアルの間 (基本職でレベル 6 以下) でなければログを送らない
				if( (m_iGDS.m_myStatus.GetClassBit() & 0x1f) == 0 || m_iGDS.m_myStatus.GetLevel() > 6 )
				{
					return;
				}
			}
		
			int camX = (int)m_iGDS.getCameraRotateX();
			int camY = (int)m_iGDS.getCameraRotate();

			Utilwl3d.log( 2, "addUserActionLog: actionType=" + actionType + " pr2=" + param2 + " pr3=" + param3 + " pr4=" + param4 + " camX=" + camX + " camY=" + camY + " memo=" + memo );

			// The memo sent over the network carries a prefix and the action type's name.
			wrap.String memo2 = new wrap.String("memo=") + memo + " actionType(" + actionType + ")";
			m_sm.clientActionCommandExNotifyNetOnly(
				m_iGDS.m_myPos,
				m_iGDS.getJumpCounter(),
				4194304,
				1,
				(int)actionType,
				param2,
				param3,
				param4,
				m_iGDS.m_nowTargetGroup, m_iGDS.m_nowTargetId,
				camX, camY,
				memo2);
		}
#endregion
	}
}

/*
 * Holds the player's in-game state for GameDataSet and parses the status, party, skill-cooldown
 * and skill-list notifications into it. Each parser reads int32, int8 and string fields in a fixed
 * order and replaces whole arrays. Item helpers find owned items by source id, pick the current
 * heal items, classify items for the shortcut bar and check use limits against class, sex, level
 * and the buff-line cooldowns in m_skillStatus. Skill range checks read m_skillListAll, which
 * recvSkillList also consults to detect newly learned skills before it replaces the list.
 */
namespace misaRex
{
	using System.Collections.Generic;
	using util;
	using wl3d;

	// GameDataSet のゲームメイン: 自キャラの状態, スキルと詠唱, ショートカットの道具, メニュー制限, ソフトキー, カメラ.
	public partial class GameDataSet
	{
		// スキルを今使えるか. OK だけが 0
		public enum SkillEnableResult
		{
			OK = 0,
			NULL,
			MP,
			HP,
			CHARGE,
			DOWNTIME,
			CASTING,
			RANGE,
		}

		public Vector3D m_myPos = new Vector3D();
		public CMainUI m_MainUI;
		public CSkillShortCutWindow m_skillShortCutWindow = new CSkillShortCutWindow();
		public CItemShortCutWindow m_itemShortCutWindow = new CItemShortCutWindow();
		public UserActionLog m_userActionLog;
		public int m_myHp, m_myHpMax, m_myMana, m_myManaMax, m_myExp, m_myExpMax, m_mySkillExp, m_mySkillExpMax;
		/// <summary>
		/// Menu ids that are currently blocked. Adding an id twice, or removing one that is absent,
		/// has no effect.
		/// </summary>
		private HashSet<int> m_menuLimit = new HashSet<int>();
		private float m_cameraRotateX, m_cameraRotate;
		/// <summary>
		/// Stays -1 until checkAndSet_SoftKey1 sets a label.
		/// </summary>
		private int m_softKey1Label = -1;

		public bool isMenuLimit(int menuId)
		{
			return m_menuLimit.Contains(menuId);
		}

		public void setMenuLimit(int menuId, bool limit)
		{
			if (limit) m_menuLimit.Add(menuId); else m_menuLimit.Remove(menuId);
		}

		public bool isCasting()
		{
			return m_skillCastFlag;
		}

		public int getJumpCounter()
		{
			return m_myJumpCounter;
		}

		public int getMyHp()
		{
			return m_myHp;
		}

		public int getMyMana()
		{
			return m_myMana;
		}

		public int getElementalCharge()
		{
			return m_elementalCharge;
		}

		public bool isElementalChargeFull()
		{
			// Counts as full at or above ELEMENTAL_CHARGE_MAX.
			return m_elementalCharge >= ELEMENTAL_CHARGE_MAX;
		}

		public bool isBattleMode()
		{
			return m_battleMode;
		}

		public bool isOpenSubTargetWindow()
		{
			return m_controlMode == CTRLMODE_SUBTARGET_WINDOW;
		}

		public bool isSubTargetGroupPlayer()
		{
			return m_subTargetGroup == OBJECT_GROUP_PC || m_subTargetGroup == OBJECT_GROUP_MYSELF;
		}

		public float getCameraRotateX()
		{
			return m_cameraRotateX;
		}

		public float getCameraRotate()
		{
			return m_cameraRotate;
		}

		public bool isEnableItemIconDetail()
		{
			return m_enableItemIconDetail;
		}

		// 元番号 srcId の所持アイテム. 無ければ null
		public ItemDataSet findItemDataSet(int srcId)
		{
			// Matches the source id, not lItemId, and returns the first match. An int argument
			// selects this overload over findItemDataSet(long).
			if (m_itemList != null) {
				foreach (ItemDataSet d in m_itemList) {
					if (d != null && d.nItemSrcId == srcId) return d;
				}
			}
			return null;
		}

		// 今の回復薬 (ショートカットの HP / MP 回復の升が使う). 持っている間はそのまま, 無くなれば回復する最初の品, 無ければ 0
		public void updateHealItemSrcId()
		{
			// For example, once the saved HP item is used up, the first use item in list order
			// with nUseHealHp > 0 replaces it.
			hpHealItemSrcId = healItemSrcId(hpHealItemSrcId, true);
			mpHealItemSrcId = healItemSrcId(mpHealItemSrcId, false);
		}

		private int healItemSrcId(int srcId, bool hp)
		{
			ItemDataSet now = findItemDataSet(srcId);
			// The current choice is kept while it is still held, so the pick does not change when
			// the list order changes.
			if (now != null && (hp ? now.nUseHealHp : now.nUseHealMp) > 0) return srcId;
			if (m_itemList != null) {
				foreach (ItemDataSet d in m_itemList) {
					// Only use items are considered for the replacement.
					if (d != null && d.nCategory == ITEM_CATEGORY_USE && (hp ? d.nUseHealHp : d.nUseHealMp) > 0) return d.nItemSrcId;
				}
			}
			return 0;
		}

		// ショートカットでの種類: 0 回復薬, 1 通常, 2 便利(対象あり), 3 便利, 4 装備, 5 HP 自動, 6 MP 自動, 7 ブースト. 置けなければ -1
		public int getItemCategoryFromShortcut(ItemDataSet item)
		{
			if (item == null) return -1;
			// Source ids 1..3 map to 5..7 before the category is checked. For example, srcId 3
			// gives 7, the same value as SHORTCUT_ITEM_CATEGORY_BOOST.
			if (item.nItemSrcId >= 1 && item.nItemSrcId <= 3) return 4 + item.nItemSrcId;
			switch (item.nCategory) {
			case ITEM_CATEGORY_EQUIP:
				return 4;
			case ITEM_CATEGORY_USE:
				// Any heal amount makes a use item a potion (0), and this test runs before the
				// sub-target test.
				if (item.nUseHealHp > 0 || item.nUseHealMp > 0) return 0;
				return (item.nUseSubTargetType != 0) ? 2 : 3;
			case ITEM_CATEGORY_NORMAL:
				return 1;
			}
			return -1;
		}

		// 使えるアイテムか (使用アイテムで、級・性別・レベルの制限を満たし、系統の待ちが無い). showMessage なら制限を画面に知らせる
		public bool checkUseItemLimit(ItemDataSet item, bool showMessage)
		{
			if (item == null || item.nCategory != ITEM_CATEGORY_USE) return false;
			// Class and sex are bit positions, so class 2 needs bit 0x4 set in nUseLimitClassBit.
			// The level from m_myStatus must reach nUseLimitLevel.
			if ((item.nUseLimitClassBit & (1 << m_myClass)) == 0 || (item.nUseLimitSexBit & (1 << m_mySex)) == 0 || m_myStatus.GetLevel() < item.nUseLimitLevel) {
				if (showMessage) {
					m_errMessage1 = Utilwl3d.replaceString(Util.getGameMessage(9972), "<ITEM_NAME>", item.getName());
					m_errMessageStartTime = wrap.JavaSystem.currentTimeMillisStatic();
				}
				return false;
			}
			SkillStatusSet st = getSkillStatusSet(item);
			// Once the limits pass, the item is usable only when its buff line has no positive
			// update time. A cooldown failure shows no message.
			return st == null || st.getUpdateTime() <= 0;
		}

		// アイテムの効果の系統 (バフのアイコン) の再使用待ち. 無ければ null
		public SkillStatusSet getSkillStatusSet(ItemDataSet item)
		{
			// Items with nUseBuffIcon of 0 or below have no line and never wait.
			if (item == null || m_skillStatus == null || item.nUseBuffIcon <= 0) return null;
			foreach (SkillStatusSet st in m_skillStatus) {
				if (st != null && st.getLineId() == item.nUseBuffIcon) return st;
			}
			return null;
		}

		public SkillDataSet getSkillDataSetFromAll(int skillId)
		{
			if (m_skillListAll != null) {
				foreach (SkillDataSet d in m_skillListAll) {
					if (d != null && d.m_id == skillId) return d;
				}
			}
			return null;
		}

		// 今の相手がスキルの届く所にいるか. 相手を選んでいない時は OK (描画で暗くする)
		public SkillEnableResult checkSkillTargetRange(int skillId)
		{
			SkillDataSet d = getSkillDataSetFromAll(skillId);
			if (d == null) return SkillEnableResult.NULL;
			// The check passes for target type 3, a negative range, no selected target, or a
			// target already within action range. For example, type 1 with range 5 and a target
			// out of range gives RANGE.
			if (d.m_targetType == 3 || d.m_targetRange < 0 || m_nowTargetId == 0 || m_nowTargetEnableActionRange) return SkillEnableResult.OK;
			return SkillEnableResult.RANGE;
		}

		// ソフトキー 1 に label を出し、押されたかを返す
		public bool checkAndSet_SoftKey1(MultiKeyInput mkey, int label)
		{
			m_softKey1Label = label;
			// The label is stored even when mkey is null or the key was not pressed.
			return mkey != null && mkey.oneCheckKey(InputManager.KeyCode.SOFT1);
		}

		// SV_MY_PLSTATUS_NOTIFY: キャラ id, 職, 性別, レベル, HP, 最大 HP, MP, 最大 MP, 経験値, 次までの経験値, エレメンタルチャージ, スキル経験値, 次までのスキル経験値, 所持金
		public void recvMyStatus(byte[] data, int size)
		{
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			// Fields are read in wire order, so reordering any read shifts every later value.
			m_myCharacterId = ba.readInt32();
			m_myClass = ba.readInt32();
			m_mySex = ba.readInt32();
			m_myStatus.m_sexId = m_mySex;
			m_myStatus.m_classId = m_myClass;
			// The level and money go only into m_myStatus, which checkUseItemLimit reads for the
			// level.
			m_myStatus.m_level = ba.readInt32();
			m_myHp = ba.readInt32();
			m_myHpMax = ba.readInt32();
			m_myMana = ba.readInt32();
			m_myManaMax = ba.readInt32();
			m_myExp = ba.readInt32();
			m_myExpMax = ba.readInt32();
			m_elementalCharge = ba.readInt32();
			m_mySkillExp = ba.readInt32();
			m_mySkillExpMax = ba.readInt32();
			m_myStatus.m_money = ba.readInt32();
		}

		// SV_PARTYLIST_NOTIFY: 人数, 一人ごとに キャラ id, 名前, リーダーか. 自キャラを除いて持つ (0 人はパーティ無し)
		public void recvPartyList(byte[] data, int size)
		{
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			List<PlayerDataSet> list = new List<PlayerDataSet>();
			// Every entry is read even when it is skipped, so the reader stays aligned. A count of
			// 0 or less leaves both arrays empty.
			for (int n = ba.readInt32(); n > 0; n--) {
				PlayerDataSet p = new PlayerDataSet();
				p.m_id = ba.readInt32();
				p.m_name = ba.readString();
				p.m_isLeader = ba.readInt8() != 0;
				// Filtering out the player relies on m_myCharacterId having been set earlier by
				// recvMyStatus.
				if (p.m_id != m_myCharacterId) list.Add(p);
			}
			m_partyMemberInfo = list.ToArray();
			// This id array stays index-aligned with m_partyMemberInfo, and recvPartyStatus relies
			// on that.
			m_partyMemberId = list.ConvertAll(p => p.m_id).ToArray();
		}

		// SV_PARTY_STATUS_NOTIFY: キャラ id, レベル, HP, 最大 HP, MP, 最大 MP, エレメンタルチャージ
		public void recvPartyStatus(byte[] data, int size)
		{
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			// The id is read first and looked up. An unknown id, such as the player's own, which
			// was filtered out, stops parsing and changes nothing.
			int i = m_partyMemberId == null ? -1 : System.Array.IndexOf(m_partyMemberId, ba.readInt32());
			if (i < 0) return;
			PlayerDataSet p = m_partyMemberInfo[i];
			p.m_level = ba.readInt32();
			p.m_hp = ba.readInt32();
			p.m_hpMax = ba.readInt32();
			p.m_mp = ba.readInt32();
			p.m_mpMax = ba.readInt32();
			p.m_elementalCharge = ba.readInt32();
		}

		// SV_SKILLSTATUS_NOTIFY: 数, 系統ごとに 系統 id, 系統の待ち, 使ったものの待ち, 残り (ms, 送った時の値)
		public void recvSkillStatus(byte[] data, int size)
		{
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			SkillStatusSet[] list = new SkillStatusSet[ba.readInt32()];
			// One receive time is stamped on the whole batch. m_updateTime is kept as sent, and
			// m_recvTime lets readers measure time elapsed since arrival.
			long now = wrap.JavaSystem.currentTimeMillisStatic();
			for (int i = 0; i < list.Length; i++) {
				list[i] = new SkillStatusSet { m_lineId = ba.readInt32(), m_baseDownTime = ba.readInt32(), m_downTime = ba.readInt32(), m_updateTime = ba.readInt32(), m_recvTime = now };
			}
			m_skillStatus = list;
		}

		// SV_SKILLLIST_NOTIFY: 数, スキルごとに id, 名前, アイコン, 対象, 副対象, 距離, 詠唱, MP, HP, 待ち, 効果種別, 系統, チャージ要, 説明.
		// 前の一覧に無かった (新しく持った) スキルの id を返す
		public List<int> recvSkillList(byte[] data, int size)
		{
			List<int> learned = new List<int>();
			BinaryAdapter ba = new BinaryAdapter(data, 0, size);
			SkillDataSet[] list = new SkillDataSet[ba.readInt32()];
			for (int i = 0; i < list.Length; i++) {
				SkillDataSet d = new SkillDataSet();
				d.m_id = ba.readInt32();
				d.m_name = ba.readString();
				d.m_iconId = ba.readInt32();
				d.m_targetType = ba.readInt32();
				d.m_subTargetType = ba.readInt32();
				d.m_targetRange = ba.readInt32();
				d.m_castingTime = ba.readInt32();
				d.m_needMana = ba.readInt32();
				d.m_needHp = ba.readInt32();
				d.m_downTime = ba.readInt32();
				d.m_skillEffectType = ba.readInt32();
				d.m_buffLine = ba.readInt32();
				d.m_elementalCharge = ba.readInt8() != 0;
				d.m_info = ba.readString();
				list[i] = d;
				// The lookup runs against the previous list, because m_skillListAll is replaced
				// only after the loop. On the first list every skill counts as new.
				if (getSkillDataSetFromAll(d.m_id) == null) learned.Add(d.m_id);
			}
			m_skillListAll = list;
			// The view list is the same array object as the full list.
			m_skillListView = list;
			return learned;
		}
	}
}

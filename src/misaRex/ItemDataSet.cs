/*
 * Holds one owned item as public fields filled by read from a binary record, plus queries over
 * them: category tests, equip-slot bit conversions, display strings, and limit checks against
 * single-bit masks such as MyStatus.GetClassBit and GetSexBit. read sets only part of the fields.
 * stPotentialInfo, stRepairBonus, the second durability pair, forge progress, use range, buff
 * icon, down time and reinforce level keep their declared defaults unless other code sets them.
 */
namespace misaRex
{
	using util;
	using String = wrap.String;

	/// <summary>
	/// 所持アイテム一つ (個体 id と元データ). nCategory は ITEM_CATEGORY (0 通常, 1 装備, 2 使用).
	/// 装備位置 1..8 (右手, 左手, 頭, 体, 足, 背中, 肩, 指輪) のビットは 1 &lt;&lt; (位置 - 1).
	/// </summary>
	public class ItemDataSet
	{
		// 装備位置ごとの名前のメッセージ番号 (位置 1..8)
		private static readonly int[] POINT_NAME_MSG = { 424, 425, 428, 426, 427, 429, 430, 431 };
		/// <summary>
		/// One bit per class from bit 0 up: for a CLASS_MAX of 4 this is (1 &lt;&lt; 4) - 1 = 15,
		/// so the limit fields default to allowing every class.
		/// </summary>
		public const int ALL_CLASS_BIT = (1 << GameDataSet.CLASS_MAX) - 1;

		public long lItemId = -1;
		public int nItemSrcId;
		public int nCategory;
		public int nStackCnt = 1;
		public int nItemNum = 1;
		public int nMaxStackCnt = 1;
		public int nEquipPoint;
		public int nSrcEquipPointBit;
		public String stName = new String("");
		public String stComment = new String("");
		public String stDressUpName = new String("");
		public String stEquipEffect = new String("");
		public String stPotentialInfo = new String("");
		public String stRepairBonus = new String("");
		/// <summary>
		/// Sex limits default to 3, which shares a bit with both GetSexBit results 1 and 2. Level
		/// limits default to 0, which any level of 0 or more meets.
		/// </summary>
		public int nEquipLimitClassBit = ALL_CLASS_BIT, nEquipLimitSexBit = 3, nEquipLimitLevel;
		public int nUseLimitClassBit = ALL_CLASS_BIT, nUseLimitSexBit = 3, nUseLimitLevel;
		public int nEquipWeaponDmg, nEquipArmorDef, nEquipWeaponDelay, nElementalPower;
		public int nBrokenRate;
		public int nDurability = GameDataSet.ITEM_DURABILITY_INFINITY, nDurabilityMax, nDurability2 = GameDataSet.ITEM_DURABILITY_INVALID, nDurabilityMax2;
		public int nForgeExpProgress;
		public int nDressUpFlag;
		public int nUseFlag;
		/// <summary>
		/// Range defaults to -1, and read never sets it.
		/// </summary>
		public int nUseTargetType, nUseSubTargetType, nUseTargetRange = -1;
		public int nUseHealHp, nUseHealMp, nUseBuffIcon, nDownTime;
		public int nBuyPrice, nSellPrice;
		public int nItemFlag;
		public int nEquipFlag;
		public int nReinforceLv;

		/// <summary>同期通知の一件を読む (SyncItemManager と同じ並び).</summary>
		public static ItemDataSet read(BinaryAdapter ba)
		{
			ItemDataSet d = new ItemDataSet();
			// The 64-bit id arrives as a high int32, then a low int32. The uint cast stops the low
			// half from sign-extending, so high 0 and low -1 give 4294967295 rather than -1.
			d.lItemId = ((long)ba.readInt32() << 32) | (uint)ba.readInt32();
			// Fields are read in a fixed wire order; reading one out of place shifts every later
			// value.
			d.nItemSrcId = ba.readInt32();
			d.nCategory = ba.readInt32();
			d.nStackCnt = ba.readInt32();
			d.nItemNum = ba.readInt32();
			d.nMaxStackCnt = ba.readInt32();
			d.nEquipPoint = ba.readInt32();
			d.nSrcEquipPointBit = ba.readInt32();
			d.stName = ba.readString();
			d.stComment = ba.readString();
			d.stDressUpName = ba.readString();
			d.stEquipEffect = ba.readString();
			d.nEquipLimitClassBit = ba.readInt32();
			d.nEquipLimitSexBit = ba.readInt32();
			d.nEquipLimitLevel = ba.readInt32();
			d.nUseLimitClassBit = ba.readInt32();
			d.nUseLimitSexBit = ba.readInt32();
			d.nUseLimitLevel = ba.readInt32();
			d.nEquipWeaponDmg = ba.readInt32();
			d.nEquipArmorDef = ba.readInt32();
			d.nEquipWeaponDelay = ba.readInt32();
			d.nElementalPower = ba.readInt32();
			d.nBrokenRate = ba.readInt32();
			d.nDurability = ba.readInt32();
			d.nDurabilityMax = ba.readInt32();
			d.nDressUpFlag = ba.readInt32();
			d.nUseFlag = ba.readInt32();
			d.nUseTargetType = ba.readInt32();
			d.nUseSubTargetType = ba.readInt32();
			d.nUseHealHp = ba.readInt32();
			d.nUseHealMp = ba.readInt32();
			d.nBuyPrice = ba.readInt32();
			d.nSellPrice = ba.readInt32();
			d.nItemFlag = ba.readInt32();
			d.nEquipFlag = ba.readInt32();
			return d;
		}

		public long getItemId() { return lItemId; }
		public int getItemSrcId() { return nItemSrcId; }
		public int getStackCnt() { return nStackCnt; }
		public int getItemNum() { return nItemNum; }
		public int getMaxStackCnt() { return nMaxStackCnt; }
		public int getCategory() { return nCategory; }
		public bool isCategoryEquip() { return nCategory == GameDataSet.ITEM_CATEGORY_EQUIP; }
		public bool isCategoryUse() { return nCategory == GameDataSet.ITEM_CATEGORY_USE; }
		/// <summary>
		/// Needs the equip category and the ring slot's bit in nSrcEquipPointBit; that bit is 1
		/// &lt;&lt; (ring slot - 1).
		/// </summary>
		public bool isRing() { return isCategoryEquip() && (nSrcEquipPointBit & convEquipPointBit(GameDataSet.ITEM_EQUIP_SLOT_RING)) != 0; }
		public bool isDressUpKit() { return (nUseFlag & (GameDataSet.ITEM_USE_FLAG_BIT_DU_COMP_KIT | GameDataSet.ITEM_USE_FLAG_BIT_DU_SEP_KIT)) != 0; }
		public bool isRepairKit() { return (nUseFlag & (GameDataSet.ITEM_USE_FLAG_BIT_REPAIR_ITEM_KIT | GameDataSet.ITEM_USE_FLAG_BIT_REPAIR_DU_ITEM_KIT)) != 0; }
		public bool isForgeKit() { return (nUseFlag & GameDataSet.ITEM_USE_FLAG_BIT_FORGE_KIT) != 0; }

		public String getName() { return stName; }
		public String getDressUpItemName() { return stDressUpName; }
		// ドレスアップ中は「名前(ドレスアップ名)」
		public String getNameWithDU()
		{
			// E.g. name "Sword" with dress-up name "Gold" gives "Sword(Gold)"; an empty dress-up
			// name returns stName itself.
			return stDressUpName.Length() > 0 ? new String(stName + "(" + stDressUpName + ")") : stName;
		}
		// flags の bit0 で効果, bit1 で潜在を後ろに付ける
		public String getComment(int flags)
		{
			String s = stComment;
			// Each part is appended after an "@n" separator only when its flag bit is set and its
			// text is non-empty. Flags 3 with both parts present gives comment, effect, potential
			// in that order; flags 0 returns stComment itself.
			if ((flags & 1) != 0 && stEquipEffect.Length() > 0) s = new String(s + "@n" + stEquipEffect);
			if ((flags & 2) != 0 && stPotentialInfo.Length() > 0) s = new String(s + "@n" + stPotentialInfo);
			return s;
		}
		public bool isEquipEffectStr() { return stEquipEffect.Length() > 0; }
		public String getEquipEffectStr() { return stEquipEffect; }
		public String getRepairBonus() { return stRepairBonus; }
		/// <summary>
		/// Giftable only when the no-trade flag is clear and nEquipPoint is 0.
		/// </summary>
		public bool isPresentable() { return (nItemFlag & GameDataSet.ITEM_FLAG_NOTRADE) == 0 && nEquipPoint == 0; }

		public int getEquipPoint() { return nEquipPoint; }
		public int getSrcEquipPointBit() { return nSrcEquipPointBit; }
		// 一番下の立っているビットの位置 (1..8). 無ければ 0
		public int convEquipPoint(int bit)
		{
			// Scans positions upward and returns the first match, e.g. bit 0b1100 returns 3, since
			// position 3 maps to 1 << 2 = 4.
			for (int p = 1; p <= GameDataSet.ITEM_EQUIP_SLOT_RING; p++)
				if ((bit & convEquipPointBit(p)) != 0) return p;
			return 0;
		}
		/// <summary>
		/// Position 1 maps to 1 and position 3 to 4; zero or a negative position maps to 0, which
		/// matches no slot.
		/// </summary>
		public int convEquipPointBit(int point) { return point <= 0 ? 0 : 1 << (point - 1); }
		public wrap.Vector getEquipPointBitList()
		{
			wrap.Vector v = new wrap.Vector();
			// Adds each allowed slot as its own single-bit Integer, lowest position first, e.g.
			// 0b0101 gives [1, 4].
			for (int p = 1; p <= GameDataSet.ITEM_EQUIP_SLOT_RING; p++)
				if ((nSrcEquipPointBit & convEquipPointBit(p)) != 0) v.addElement(new wrap.Integer(convEquipPointBit(p)));
			return v;
		}
		public String getEquipPointBitName(int bit)
		{
			int p = convEquipPoint(bit);
			// Positions start at 1, so the array is indexed with p - 1; a bit with no slot gives
			// an empty String.
			return p == 0 ? new String("") : Util.getGameMessage(POINT_NAME_MSG[p - 1]);
		}
		public bool isOtherClassEquiped() { return (nEquipFlag & GameDataSet.ITEM_EQUIP_FLAG_BIT_OTHER_EQUIP) != 0; }

		public int getEquipLimitSexBit() { return nEquipLimitSexBit; }
		/// <summary>
		/// Each check passes when the item's mask shares any bit with the caller's mask, e.g. limit
		/// 3 with sex bit 2 gives true, while limit 1 gives false.
		/// </summary>
		public bool checkEquipLimitSex(int sexBit) { return (nEquipLimitSexBit & sexBit) != 0; }
		public bool checkEquipLimitClass(int classBit) { return (nEquipLimitClassBit & classBit) != 0; }
		/// <summary>
		/// Level limits are minimums: limit 10 passes for level 10 and above.
		/// </summary>
		public bool checkEquipLimitLevel(int level) { return nEquipLimitLevel <= level; }
		public bool checkEquipLimit(int level, int sexBit, int classBit) { return checkEquipLimitLevel(level) && checkEquipLimitSex(sexBit) && checkEquipLimitClass(classBit); }
		public bool checkUseLimitSex(int sexBit) { return (nUseLimitSexBit & sexBit) != 0; }
		public bool checkUseLimitClass(int classBit) { return (nUseLimitClassBit & classBit) != 0; }
		public bool checkUseLimitLevel(int level) { return nUseLimitLevel <= level; }
		public bool checkUseLimit(int level, int sexBit, int classBit) { return checkUseLimitLevel(level) && checkUseLimitSex(sexBit) && checkUseLimitClass(classBit); }
		// bit0 男, bit1 女
		public String getLimitSexStr(int bit)
		{
			// Only the two low bits count: 3 gives both, 1 male, 2 female, and 0 gives "-".
			return new String((bit & 3) == 3 ? "男女" : (bit & 1) != 0 ? "男" : (bit & 2) != 0 ? "女" : "-");
		}
		public String getItemClassString(int bit)
		{
			// A mask holding every class bit collapses to one all-classes label. Otherwise display
			// names are joined with "/" in class-id order, e.g. 0b101 gives class 0's name, then
			// class 2's. A mask of 0 gives an empty String.
			if ((bit & ALL_CLASS_BIT) == ALL_CLASS_BIT) return new String("全クラス");
			string s = "";
			for (int c = 0; c < GameDataSet.CLASS_MAX; c++)
				if ((bit & (1 << c)) != 0) s += (s.Length > 0 ? "/" : "") + GameDataSet.getClassName(c, true);
			return new String(s);
		}

		public int getEquipWeaponDmg() { return nEquipWeaponDmg; }
		public int getEquipArmorDef() { return nEquipArmorDef; }
		public int getEquipWeaponDelay() { return nEquipWeaponDelay; }
		public bool isDispElementalPower() { return nElementalPower != 0; }
		public int getDispElementalPower() { return nElementalPower; }

		public int getDurability() { return nDurability; }
		public int getDurabilityMax() { return nDurabilityMax; }
		public int getDurability2() { return nDurability2; }
		public int getDurabilityMax2() { return nDurabilityMax2; }
		public int getForgeExpProgress() { return nForgeExpProgress; }

		/// <summary>
		/// True when either dress-up bit is set; the next two methods test each bit alone.
		/// </summary>
		public bool isDressUpFlag() { return (nDressUpFlag & (GameDataSet.ITEM_DRESS_UP_FLAG_BIT_COMP | GameDataSet.ITEM_DRESS_UP_FLAG_BIT_TARGET)) != 0; }
		public bool isDressUpFlagComp() { return (nDressUpFlag & GameDataSet.ITEM_DRESS_UP_FLAG_BIT_COMP) != 0; }
		public bool isDressUpFlagTarget() { return (nDressUpFlag & GameDataSet.ITEM_DRESS_UP_FLAG_BIT_TARGET) != 0; }

		public int getUseTargetType() { return nUseTargetType; }
		public int getUseSubTargetType() { return nUseSubTargetType; }
		public int getBuyPrice() { return nBuyPrice; }
		public int getSellPrice() { return nSellPrice; }
	}
}

/*
 * Holds the game's runtime state and its named constant sets in one partial class; this part
 * declares fields and constants only, with no methods. The constants form small enumerations and
 * bit masks, grouped by a shared name prefix: control modes, soft-key labels, classes, map-type
 * flags, item flags, server status keys and so on. Instance fields hold connection strings, the
 * current and sub target, camera settings, party, item and skill arrays, timers and many feature
 * switches. A few fields are static, so every instance shares them. Nothing here sets an order of
 * calls, since no code runs beyond one static initializer.
 */
namespace misaRex
{
	using System.Runtime.CompilerServices;
	using drawLib;
	using elriRix;
	using gameMainParts;
	using mainMode;
	using menu;
	using PlayerControllerPC;
	using TJL;
	using UnityEngine;
	using util;
	using wl3d;
	using miveVan;
	using wrap;

	public partial class GameDataSet
	{
		private bool m_enableFuseFree;
		private bool m_imeOn;
		/// <summary>
		/// Declared long, like the other timestamp fields here, so a millisecond clock value fits
		/// without truncation. The int constant ZONE_SPECIALERR_WAITTIME widens to long
		/// automatically if the two are ever combined.
		/// </summary>
		public long m_zone_SpecialErrModeTime;
		public bool m_skipInitAutoGreeing;
		public bool m_gmDebug;
		/// <summary>
		/// These retry values are separate booleans plus one int id. m_serverErrorRetryPrevFlag is
		/// its own field, so it holds an earlier value of m_serverErrorRetryFlag only when some
		/// code copies it across.
		/// </summary>
		public bool m_serverErrorRetryOpen;
		public bool m_serverErrorRetryFlag;
		public bool m_serverErrorRetryPrevFlag;
		public bool m_serverErrorRetryFlagToZoneLogin;
		public int m_serverErrorRetryFlagToZoneLoginGsId;
		public bool m_serverErrorRetryOFF;
		public int m_iTjlErrorCount;
		public bool m_ErrorEndFlag;
		public bool m_ItemConnectFlg;
		/// <summary>
		/// 0x124f80 is 1,200,000 and 0x36ee80 on the next line is 3,600,000, exactly three times
		/// larger. Both are typed long so arithmetic with long timestamps stays in 64 bits.
		/// </summary>
		public const long SUSPEND_INTERVAL = 0x124f80L;
		public const long APP_START_LOG_INTERVAL = 0x36ee80L;
		public const int ZONE_SPECIALERR_WAITTIME = 30;
		/// <summary>
		/// These strings are static, so every GameDataSet instance shares one copy and a value
		/// written through one instance is seen by all. The non-static m_connectURL below belongs
		/// to each instance.
		/// </summary>
		public static String m_domainUrl;
		public static String m_GameServerURI;
		public static String m_LastGameServerURI;
		public static String m_GameServerPort;
		public static String m_uid;
		public static String m_currentUrl;
		public String m_connectURL;
		private String m_gameUid;
		public String m_siteUid;
		public String m_baseUid;
		public String m_platformUid;
		public String m_userAgent;
		public String m_tty;
		/// <summary>
		/// Course flags are powers of two (1, 2, 4), so several can be OR'd into one int.
		/// COURSE_FLAG_FREE is 0, meaning no bits set; a test like (flags &amp; COURSE_FLAG_FREE)
		/// is always 0, so "free" is checked with == 0 rather than a mask.
		/// </summary>
		public const int COURSE_FLAG_FREE = 0;
		public const int COURSE_FLAG_315 = 1;
		public const int COURSE_FLAG_525 = 2;
		public const int COURSE_FLAG_1050 = 4;
		public const int FROM_WEB_NONE = 0;
		public const int FROM_WEB_NORMAL = 1;
		public const int FROM_WEB_CHALLENGE_MAP = 2;
		/// <summary>
		/// COMP and SEP are separate bits, so a value of 3 means both. The same two values, 1 and
		/// 2, also appear as ITEM_USE_FLAG_BIT_DU_COMP_KIT and ITEM_USE_FLAG_BIT_DU_SEP_KIT further
		/// down.
		/// </summary>
		public const int DELIVERY_DUKIT_FLAG_NONE = 0;
		public const int DELIVERY_DUKIT_FLAG_COMP = 1;
		public const int DELIVERY_DUKIT_FLAG_SEP = 2;
		/// <summary>
		/// Map-type flags are single bits from 1 (bit 0) to 1024 (bit 10), then 0x4000 (bit 14);
		/// bits 11 to 13 are unassigned in this set. A map combines them with OR, e.g. NO_SKY |
		/// RAIDBOSS = 4 | 0x80 = 0x84, and each is tested with a mask.
		/// </summary>
		public const int MAPTYPE_FLAG_TEMPORARY1 = 1;
		public const int MAPTYPE_FLAG_TEMPORARY2 = 2;
		public const int MAPTYPE_FLAG_NO_SKY = 4;
		public const int MAPTYPE_FLAG_TUTORIAL = 8;
		public const int MAPTYPE_FLAG_TRIAL = 0x10;
		public const int MAPTYPE_FLAG_NO_AUTO_PARTY = 0x20;
		public const int MAPTYPE_FLAG_NO_AUTO_PARTY_DIALOG = 0x40;
		public const int MAPTYPE_FLAG_RAIDBOSS = 0x80;
		public const int MAPTYPE_FLAG_NEAR_NAME_RANGE = 0x100;
		public const int MAPTYPE_FLAG_NO_ZONE_SAVE = 0x200;
		public const int MAPTYPE_FLAG_WE_ZONE = 1024;
		public const int MAPTYPE_FLAG_NOT_PLAY_BATTLE_BGM = 0x4000;
		/// <summary>
		/// Two separate ints, so the old flags change only when code assigns them; comparing them
		/// against m_mapTypeFlags with XOR isolates the bits that differ.
		/// </summary>
		public int m_mapTypeFlags;
		public int m_oldMapTypeFlags;
		private int m_zoneEffectId;
		private int m_changeZoneEffectId;
		private bool m_createCharaChangeZone;
		public bool m_zoneHalt;
		public int m_zoneInitializeCacheRetry;
		private int m_trialMemberType;
		public int m_trialLimitExp;
		private int m_courseFlags;
		public int m_onMapReqCount;
		public bool m_onMapBlockEnd;
		public bool m_lastGameState_First;
		/// <summary>
		/// The _MS suffix gives the unit: 0x7530 is 30,000 ms, or 30 seconds, and 0xea60 on the
		/// next line is 60,000 ms, or 60 seconds.
		/// </summary>
		private const int QUICK_LOGOUT_TIME_OUT_MS = 0x7530;
		private const int CHECK_USE_ITEM_TIME_OUT_MS = 0xea60;
		public int m_tokken;
		private bool m_errorGameEnd;
		public bool shortcutMoveFlag;
		public bool m_shortcutEndFlag;
		public long m_startTimer;
		public long m_startDeliveryIconTimer;
		public bool m_deathShopFlag;
		/// <summary>
		/// 0x2710 is 10,000, the upper bound named for elemental charge; the charge and its two
		/// timer fields are declared further down as ints.
		/// </summary>
		public const int ELEMENTAL_CHARGE_MAX = 0x2710;
		/// <summary>
		/// Private values 0, 1 and 2 for zone data kinds, usable only inside this class.
		/// </summary>
		private const int ZONE_DATA_TYPE_BOOK = 0;
		private const int ZONE_DATA_TYPE_VEFFECT = 1;
		private const int ZONE_DATA_TYPE_VEFFECT_ID = 2;
		/// <summary>
		/// Six Y offsets, one per camera style; each style also has its own CameraConfig field
		/// further down. 0x23 is 35, so the first-person and back views share 35, the free and
		/// event views share 30, lock uses 40 and battle uses 50.
		/// </summary>
		private const int CAMERA_BASEOFS_Y_FPV = 0x23;
		private const int CAMERA_BASEOFS_Y_BACK = 0x23;
		private const int CAMERA_BASEOFS_Y_LOCK = 40;
		private const int CAMERA_BASEOFS_Y_FREE = 30;
		private const int CAMERA_BASEOFS_Y_BTL = 50;
		private const int CAMERA_BASEOFS_Y_EVENT = 30;
		public PhoneInfo m_phoneInfo;
		public string m_stLocale;
		/// <summary>
		/// Direction keys come in groups of four in up, down, left, right order: plain from 0, LONG
		/// from 4, LONG_ONE from 8, DBLCLK from 12. A code equals group start plus direction index,
		/// e.g. DBLCLK_LEFT = 12 + 2 = 14.
		/// </summary>
		public const int INPUTMYCHARACTERCONTROL_KEY_UP = 0;
		public const int INPUTMYCHARACTERCONTROL_KEY_DOWN = 1;
		public const int INPUTMYCHARACTERCONTROL_KEY_LEFT = 2;
		public const int INPUTMYCHARACTERCONTROL_KEY_RIGHT = 3;
		public const int INPUTMYCHARACTERCONTROL_KEY_LONG_UP = 4;
		public const int INPUTMYCHARACTERCONTROL_KEY_LONG_DOWN = 5;
		public const int INPUTMYCHARACTERCONTROL_KEY_LONG_LEFT = 6;
		public const int INPUTMYCHARACTERCONTROL_KEY_LONG_RIGHT = 7;
		public const int INPUTMYCHARACTERCONTROL_KEY_LONG_ONE_UP = 8;
		public const int INPUTMYCHARACTERCONTROL_KEY_LONG_ONE_DOWN = 9;
		public const int INPUTMYCHARACTERCONTROL_KEY_LONG_ONE_LEFT = 10;
		public const int INPUTMYCHARACTERCONTROL_KEY_LONG_ONE_RIGHT = 11;
		public const int INPUTMYCHARACTERCONTROL_KEY_DBLCLK_UP = 12;
		public const int INPUTMYCHARACTERCONTROL_KEY_DBLCLK_DOWN = 13;
		public const int INPUTMYCHARACTERCONTROL_KEY_DBLCLK_LEFT = 14;
		public const int INPUTMYCHARACTERCONTROL_KEY_DBLCLK_RIGHT = 15;
		/// <summary>
		/// Push keys follow the direction groups. SHORTCUT_n equals 0x12 + n, e.g. SHORTCUT_5 =
		/// 0x12 + 5 = 0x17, and SHORTCUT_8 is 0x1a.
		/// </summary>
		public const int INPUTMYCHARACTERCONTROL_KEY_PUSH_SELECT = 0x10;
		public const int INPUTMYCHARACTERCONTROL_KEY_PUSH_AUTORUN = 0x11;
		public const int INPUTMYCHARACTERCONTROL_KEY_PUSH_TARGET_CLEAR = 0x12;
		public const int INPUTMYCHARACTERCONTROL_KEY_PUSH_SHORTCUT_1 = 0x13;
		public const int INPUTMYCHARACTERCONTROL_KEY_PUSH_SHORTCUT_2 = 20;
		public const int INPUTMYCHARACTERCONTROL_KEY_PUSH_SHORTCUT_3 = 0x15;
		public const int INPUTMYCHARACTERCONTROL_KEY_PUSH_SHORTCUT_4 = 0x16;
		public const int INPUTMYCHARACTERCONTROL_KEY_PUSH_SHORTCUT_5 = 0x17;
		public const int INPUTMYCHARACTERCONTROL_KEY_PUSH_SHORTCUT_6 = 0x18;
		public const int INPUTMYCHARACTERCONTROL_KEY_PUSH_SHORTCUT_7 = 0x19;
		public const int INPUTMYCHARACTERCONTROL_KEY_PUSH_SHORTCUT_8 = 0x1a;
		/// <summary>
		/// 0x1b is 27, one past the last key code 0x1a, so it serves as the count of codes 0 to 26
		/// and as an exclusive upper bound.
		/// </summary>
		public const int INPUTMYCHARACTERCONTROL_KEY_MAX = 0x1b;
		/// <summary>
		/// Object groups are single bits (1, 0x10, 0x20, 0x40) with gaps between them, so several
		/// groups can be OR'd into one mask, e.g. PC | NPC = 0x41.
		/// </summary>
		public const int OBJECT_GROUP_PC = 1;
		public const int OBJECT_GROUP_MONSTER = 0x10;
		public const int OBJECT_GROUP_MYSELF = 0x20;
		public const int OBJECT_GROUP_NPC = 0x40;
		public const int INVALID_NPC_ID = 0;
		/// <summary>
		/// Target types 0 to 4 and sub-target selection types 0 to 2 are plain values, not bits, so
		/// they are compared with == and cannot be combined.
		/// </summary>
		public const int SKILLTGT_TYPE_FREE = 0;
		public const int SKILLTGT_TYPE_PC = 1;
		public const int SKILLTGT_TYPE_MONSTER = 2;
		public const int SKILLTGT_TYPE_SELF = 3;
		public const int SKILLTGT_TYPE_DEAD_PC = 4;
		public const int SKILLSUBTGT_TYPE_SELECT_ON = 0;
		public const int SKILLSUBTGT_TYPE_SELECT_OPTIONAL = 1;
		public const int SKILLSUBTGT_TYPE_SELECT_OFF = 2;
		public const int CHALLENGE_MAP_ZONE_TYPE_NONE = 0;
		public const int CHALLENGE_MAP_ZONE_TYPE_LW = 1;
		public const int CHALLENGE_MAP_ZONE_TYPE_BA = 2;
		public const int INSTRUCTION_INFO_TYPE_NONE = 0;
		public const int INSTRUCTION_INFO_TYPE_COMPLETE_QUEST = 1;
		public const int INSTRUCTION_INFO_TYPE_PROGRESS_QUEST = 2;
		public const int INSTRUCTION_INFO_TYPE_BACK_ATTACK = 3;
		public const int INSTRUCTION_INFO_TYPE_PARTY_BATTLE_START = 4;
		public const int INSTRUCTION_REPAIR_PROGRESS_MESSAGE = 5;
		public const int INSTRUCTION_REPAIR_BONUS_MESSAGE = 6;
		/// <summary>
		/// Three limits with MIN 6 below both maxima: 0x20 is 32 for the general case and 100 for
		/// the smartphone case. A range check needs MIN and whichever maximum applies.
		/// </summary>
		public const int CREATE_CHARA_NUM_MIN = 6;
		public const int CREATE_CHARA_NUM_MAX = 0x20;
		public const int CREATE_CHARA_NUM_SMARTPHONE_MAX = 100;
		public bool m_useCharaNumSmartPhoneMax;
		/// <summary>
		/// 0x2c is 44 and 0x24 is 36, two heights declared as ints.
		/// </summary>
		public const int DARW_HEIGHT_MESSAGE_WND = 0x2c;
		public const int DARW_HEIGHT_EXP_GAUGE = 0x24;
		/// <summary>
		/// Register indexes 0 to 7 hold the player's own values. The two target values start at
		/// 0x10, and the text register for the target name also uses 0x10, since number and text
		/// registers are separate index sets.
		/// </summary>
		public const int GLOBALDIALOG_NUMREG_NOWHP = 0;
		public const int GLOBALDIALOG_NUMREG_MAXHP = 1;
		public const int GLOBALDIALOG_NUMREG_NOWSTAMINA = 2;
		public const int GLOBALDIALOG_NUMREG_MAXSTAMINA = 3;
		public const int GLOBALDIALOG_NUMREG_NOWMANA = 4;
		public const int GLOBALDIALOG_NUMREG_MAXMANA = 5;
		public const int GLOBALDIALOG_NUMREG_POSX = 6;
		public const int GLOBALDIALOG_NUMREG_POSZ = 7;
		public const int GLOBALDIALOG_NUMREG_TARGETNOWHP = 0x10;
		public const int GLOBALDIALOG_NUMREG_TARGETMAXHP = 0x11;
		/// <summary>
		/// 0xfa0 is 4,000, the same value as INFODLGID_CHECKCOORPPLAY further down; the two belong
		/// to unrelated sets.
		/// </summary>
		public const int TUTORIAL_VIRTUALPAD_ON_TIME = 0xfa0;
		public const int GLOBALDIALOG_TEXTREG_TARGETNAME = 0x10;
		/// <summary>
		/// 0x1001 is also the value of NOTICE_EVENT_ID_BOOK_FLAG_GET, so a bare int cannot show
		/// which set it came from.
		/// </summary>
		public const int DIALOG_TITLE = 0x1001;
		/// <summary>
		/// Weapon types run from BEGIN 0 to END 12 inclusive, 13 values, with BEGIN equal to SWORD
		/// and END equal to SICKLE. A loop must use &lt;= END to reach SICKLE. The negative values
		/// NONE -2 and NOT_WEAPON -1 sit below that range.
		/// </summary>
		public const int WEAPON_TYPE_NONE = -2;
		public const int WEAPON_TYPE_NOT_WEAPON = -1;
		public const int WEAPON_TYPE_BEGIN = 0;
		public const int WEAPON_TYPE_SWORD = 0;
		public const int WEAPON_TYPE_DAGGER = 1;
		public const int WEAPON_TYPE_MACE = 2;
		public const int WEAPON_TYPE_STAFF = 3;
		public const int WEAPON_TYPE_HALBERD = 4;
		public const int WEAPON_TYPE_CLAW = 5;
		public const int WEAPON_TYPE_WAND = 6;
		public const int WEAPON_TYPE_BIBLE = 7;
		public const int WEAPON_TYPE_RAPIER = 8;
		public const int WEAPON_TYPE_GLOVE = 9;
		public const int WEAPON_TYPE_GUN = 10;
		public const int WEAPON_TYPE_LANCE = 11;
		public const int WEAPON_TYPE_SICKLE = 12;
		public const int WEAPON_TYPE_END = 12;
		/// <summary>
		/// SHIELD is 100, far outside 0 to 12, so a BEGIN..END loop or range check never includes
		/// it.
		/// </summary>
		public const int WEAPON_TYPE_SHIELD = 100;
		public const int SUBTGT_MODE_NONE = 0;
		public const int SUBTGT_MODE_SKILL = 1;
		public const int SUBTGT_MODE_ITEM = 2;
		/// <summary>
		/// Lock states are plain values 0 to 6 and are compared with ==, not used as bits.
		/// </summary>
		public const int MONSTER_LOCK_STATE_FREE = 0;
		public const int MONSTER_LOCK_STATE_LOCKED = 1;
		public const int MONSTER_LOCK_STATE_OTHER_LOCKED = 2;
		public const int MONSTER_LOCK_STATE_RELEASED = 3;
		public const int MONSTER_LOCK_STATE_OVER_LOCKED = 4;
		public const int MONSTER_LOCK_STATE_OPENED = 5;
		public const int MONSTER_LOCK_STATE_FULL_OPENED = 6;
		/// <summary>
		/// Although it carries the m_ prefix, this is a const and cannot be assigned. 0x1388 is
		/// 5,000, and it is long like the m_errMessageStartTime field it can be measured against.
		/// </summary>
		public const long m_errMessageKeepTime = 0x1388L;
		/// <summary>
		/// Soft-key labels run without gaps from 0 to 0x27 (39); MAX 40 is the count and an
		/// exclusive bound, usable as an array length for one entry per label.
		/// </summary>
		public const int SOFTKEY_LABEL_MENU = 0;
		public const int SOFTKEY_LABEL_RETURN = 1;
		public const int SOFTKEY_LABEL_CLOSE = 2;
		public const int SOFTKEY_LABEL_APPEXIT = 3;
		public const int SOFTKEY_LABEL_SOUNDON = 4;
		public const int SOFTKEY_LABEL_SOUNDOFF = 5;
		public const int SOFTKEY_LABEL_TOTITLE = 6;
		public const int SOFTKEY_LABEL_RESEARCH = 7;
		public const int SOFTKEY_LABEL_LOOK = 8;
		public const int SOFTKEY_LABEL_TALK = 9;
		public const int SOFTKEY_LABEL_SELECT = 10;
		public const int SOFTKEY_LABEL_DETAIL = 11;
		public const int SOFTKEY_LABEL_CANCEL = 12;
		public const int SOFTKEY_LABEL_CLEAR = 13;
		public const int SOFTKEY_LABEL_LIST = 14;
		public const int SOFTKEY_LABEL_MAP = 15;
		public const int SOFTKEY_LABEL_NEXTPAGE = 0x10;
		public const int SOFTKEY_LABEL_CHANGE = 0x11;
		public const int SOFTKEY_LABEL_SERVERDETAIL = 0x12;
		public const int SOFTKEY_LABEL_MAP_NPC_SEARCH_ON = 0x13;
		public const int SOFTKEY_LABEL_TO_SITE = 20;
		public const int SOFTKEY_LABEL_NAME = 0x15;
		public const int SOFTKEY_LABEL_FIXED_CHAT = 0x16;
		public const int SOFTKEY_LABEL_BULKSELL = 0x17;
		public const int SOFTKEY_LABEL_BULKDELI = 0x18;
		public const int SOFTKEY_LABEL_ABANDONMENT = 0x19;
		public const int SOFTKEY_LABEL_TAKEOUT = 0x1a;
		public const int SOFTKEY_LABEL_DEPOSIT = 0x1b;
		public const int SOFTKEY_LABEL_SETTING = 0x1c;
		public const int SOFTKEY_LABEL_SKILL = 0x1d;
		public const int SOFTKEY_LABEL_SEL_SERVER = 30;
		public const int SOFTKEY_LABEL_PREVPAGE = 0x1f;
		public const int SOFTKEY_LABEL_REGIST_MEMBER = 0x20;
		public const int SOFTKEY_LABEL_MINI_MAIL = 0x21;
		public const int SOFTKEY_LABEL_SCREENSHOT = 0x22;
		public const int SOFTKEY_LABEL_BULK_REPAIR = 0x23;
		public const int SOFTKEY_LABEL_NEXT = 0x24;
		public const int SOFTKEY_LABEL_STOP_ATTACK = 0x25;
		public const int SOFTKEY_LABEL_TRACKING_QUEST = 0x26;
		public const int SOFTKEY_LABEL_STOP_TRACKING_QUEST = 0x27;
		public const int SOFTKEY_LABEL_MAX = 40;
		public const int LAST_GAME_STATE_TYPE_NONE = 0;
		public const int LAST_GAME_STATE_TYPE_PLAY = 1;
		public const int LAST_GAME_STATE_TYPE_LOGOUT = 2;
		/// <summary>
		/// Three distinct negative sentinels, -3, -2 and -1, so each can be told apart from the
		/// others and from zero or positive values.
		/// </summary>
		public const int ITEM_DURABILITY_INVALID = -3;
		public const int ITEM_DURABILITY_LEGACY = -2;
		public const int ITEM_DURABILITY_INFINITY = -1;
		/// <summary>
		/// NORMAL and DRESS_UP are separate bits, so 3 marks both. Each also has its own pair of
		/// broken-item counters further down.
		/// </summary>
		public const int BROKEN_FLAG_NONE = 0;
		public const int BROKEN_FLAG_NORMAL = 1;
		public const int BROKEN_FLAG_DRESS_UP = 2;
		public const int ITEM_SELECT_MODE_NONE = 0;
		public const int ITEM_SELECT_MODE_DU_AUTO = 1;
		public const int ITEM_SELECT_MODE_DU_COMP = 2;
		public const int ITEM_SELECT_MODE_DU_SEP = 3;
		public const int ITEM_SELECT_MODE_REPAIR_KIT = 4;
		public const int ITEM_SELECT_MODE_REPAIR_DU_KIT = 5;
		public const int FORGE_EXP_PROGRESS_INVALID = -1;
		/// <summary>
		/// Several names share a value: GAMEMAIN_NORMAL, DISCONNECT and ERRMESSAGE are all 0, and
		/// BOOTUP and TITLE are both 1. Code holding one of these ints cannot tell which name set
		/// it.
		/// </summary>
		public const int MUSIC_GAMEMAIN_NORMAL = 0;
		public const int MUSIC_DISCONNECT = 0;
		public const int MUSIC_ERRMESSAGE = 0;
		public const int MUSIC_BOOTUP = 1;
		public const int MUSIC_TITLE = 1;
		public const int MUSIC_CHARASEL = 2;
		public const int MUSIC_GAMEMAIN_ONBATTLE1 = 3;
		public const int MUSIC_GAMEMAIN_ONBATTLE2 = 4;
		public const int MUSIC_GAMEMAIN_ONBATTLE3 = 5;
		public const int MUSIC_GAMEMAIN_EX_BATTLE = 6;
		public const int MUSIC_GAMEMAIN_SE_JINGLE1 = 7;
		public const int MUSIC_GAMEMAIN_SE_JINGLE2 = 8;
		public const int MUSIC_GAMEMAIN_ONBATTLE7 = 9;
		public const int MUSIC_GAMEMAIN_ONBATTLE8 = 10;
		/// <summary>
		/// Character ids use -1 for "none", so 0 is left free as a real id. CHARACTER_SLOTMAX is 4.
		/// </summary>
		public const int INVALID_CHARACTER_ID = -1;
		public const int CHARACTER_SLOTMAX = 4;
		public const int FOG_COLOR = 0x58476;
		/// <summary>
		/// Four separate counters: current and already-broken counts, each kept once for normal
		/// items and once for dress-up items, matching the two BROKEN_FLAG bits.
		/// </summary>
		private int m_brokenItemCount;
		private int m_alreadyBrokenItemCount;
		private int m_brokenItemCountDU;
		private int m_alreadyBrokenItemCountDU;
		/// <summary>
		/// A long timer beside a user-logout flag; QUICK_LOGOUT_TIME_OUT_MS (30,000) is the only
		/// millisecond limit with a matching name in this part.
		/// </summary>
		private long m_quickLogoutTimer;
		private bool m_quickLogoutUserLogout;
		/// <summary>
		/// The mode reference and its started flag are separate fields, so assigning iMainMode does
		/// not reset iMainModeStarted; both must be kept in step by whoever changes them.
		/// </summary>
		private IMainMode iMainMode;
		private bool iMainModeStarted;
		/// <summary>
		/// The charge and its current and maximum timer values are ints; ELEMENTAL_CHARGE_MAX
		/// (10,000) is the named ceiling for the charge.
		/// </summary>
		private int m_elementalCharge;
		private int m_elementalChargeTimer;
		private int m_elementalChargeTimerMax;
		public CWeatherManager m_weather;
		private bool m_challengeMapMode;
		private int m_challengeMapZoneType;
		public CHateLine m_linkLine;
		public bool m_versionCheckStatus;
		private string androidMarketURL;
		private bool m_debugDispEquipItemDurability;
		private bool m_debugDispPartyInfo;
		public CUpdateData m_updateData;
		/// <summary>
		/// Static, so these two input-control flags are shared by all instances. The "prev" value
		/// changes only when code copies the current one into it.
		/// </summary>
		public static bool m_enableInputMyCharacterControl;
		public static bool m_prevInputMyCharacterControl;
		public static String m_originalURL;
		private int m_musicGameMainNormal;
		private bool m_playBattleBGM;
		private LogController m_systemLog;
		private LogController m_chatLog;
		/// <summary>
		/// Slot maximum, character count and id list are separate fields, so the array length and
		/// the two counts stay consistent only when the code that fills the list updates them all.
		/// </summary>
		private int m_myCharSlotMax;
		private int m_myCharNum;
		public int[] m_myCharIdList;
		private int m_myCharacterNum;
		/// <summary>
		/// Three GAMEMODE fields, two with near-identical names (m_nextGameMode and
		/// m_gameModeNext). They are independent storage, so writing one leaves the others
		/// unchanged.
		/// </summary>
		private GAMEMODE m_nowGameMode;
		private GAMEMODE m_nextGameMode;
		private GAMEMODE m_gameModeNext;
		private bool m_fullScreenMode;
		private int m_fullScreenModeCnt;
		private bool m_fullScreenModeReset;
		/// <summary>
		/// Two per-frame speed values as floats, beside two long timestamps for the last process
		/// and draw passes.
		/// </summary>
		public float m_oneFlameSpeed;
		public float m_realOneFrameSpeed;
		public long m_lastProcessTimeMS;
		public long m_lastDrawTimeMS;
		/// <summary>
		/// Several URL strings in one block; only m_strPopupURL, m_strMigrationURL and the other
		/// URLs are private, while the popup interval and version strings are public.
		/// </summary>
		private String m_strPopupURL;
		public int m_iPopupInterval;
		public String m_strPopupVersion;
		public String m_strPopupVersionOnFile;
		public String m_strPopupLastDateOnFile;
		private String m_strMigrationURL;
		private String m_strRecommendAppURL;
		private String m_strAuGuidanceURL;
		private String m_strStampBookURL;
		private bool m_tutorialAutoRunFlag;
		/// <summary>
		/// World and camera transforms, a focus matrix and camera parameters. The six CameraConfig
		/// fields below match the six CAMERA_BASEOFS_Y constants: FPV, back, lock, free, battle and
		/// event.
		/// </summary>
		public wrap.Transform m_myWorld;
		public wrap.Transform m_cameraWorld;
		public wl3d.Matrix m_myFocus;
		public CameraParam m_myCamera;
		public CameraConfig m_myCameraCfgFpv;
		public CameraConfig m_myCameraCfgBack;
		public CameraConfig m_myCameraCfgLock;
		public CameraConfig m_myCameraCfgFree;
		public CameraConfig m_myCameraCfgBtl;
		public CameraConfig m_myCameraCfgEvent;
		public int m_myPlayerId;
		/// <summary>
		/// The current target keeps group, id, HP pair, level, icons and hate data. The sub target
		/// below repeats most of these fields and adds mode and animation fields, so the two are
		/// separate copies and neither follows the other.
		/// </summary>
		public int m_nowTargetGroup;
		public int m_nowTargetId;
		public bool m_nowTargetUserSelect;
		public bool m_nowTargetEnableActionRange;
		public int m_nowTargetMaxHP;
		public int m_nowTargetNowHP;
		public int m_nowTargetLevel;
		public int m_nowTargetSmallEmotionIconId;
		public int m_nowTargetQuestIconId;
		public int m_nowTargetHateTargetNum;
		public int m_nowTargetHateRanking;
		public int m_subTargetGroup;
		public int m_subTargetId;
		public int m_subTargetMaxHP;
		public int m_subTargetNowHP;
		public int m_subTargetLevel;
		public int m_subTargetSmallEmotionIconId;
		public bool m_subTargetShowNextCursor;
		public int m_subTargetMode;
		public int m_subTargetAnimSeqNo;
		public float m_subTargetAnimTime;
		public int m_subTargetHateTargetNum;
		public int m_subTargetHateRanking;
		public long m_errMessageStartTime;
		public String m_errMessage1;
		public bool m_errMessageNoWaitMode;
		public long m_preServerCheckTime;
		public bool launchReq;
		public int m_lastGestureGroupId;
		public int m_lastGestureId;
		private bool m_confirmDeliveryBoxFlag;
		public bool m_confirmSupportGetFlag;
		public bool m_confirmSupportGetNextLoginFlag;
		public bool m_confirmSupportGetMoneyMaxOnlyFlag;
		public int m_requestedAutoPepEffectCount;
		private long m_useItemTimer;
		private int m_miniMailRecvNum;
		public String m_errMessage2;
		public bool m_myAttackMotionGo;
		public int m_myMotionNum;
		/// <summary>
		/// Casting state: a private flag, a public skill type and two long timestamps for the start
		/// of the cast and its effect.
		/// </summary>
		private bool m_nowCasting;
		public int m_nowCastSkillType;
		private long m_castStartTime;
		private long m_castEffectTime;
		public int m_myClass;
		public int m_mySex;
		public int m_myFace;
		public int m_myHairType;
		public int m_myHairColor;
		private bool m_isDeliveryItem;
		private int m_deliveryItemDUKitFlags;
		private bool m_isExistPopupCheckDeliveryItem;
		private bool m_isPartyOperation;
		private bool m_isMinimap;
		private bool m_isJobChange;
		private int m_myMoveSpeedRate;
		public float m_myMinimapRotate;
		public int m_supportMoney;
		public int m_supportedCount;
		public String m_supportedUserName;
		public int m_supportedUserCount;
		public bool m_svoptPartyAutoJoin;
		public bool m_svoptAlwaysMonsterLockOpen;
		/// <summary>
		/// Eight mode values 0 to 7, used as plain values rather than bits.
		/// </summary>
		public const int GMSS_MODE_NONE = 0;
		public const int GMSS_MODE_UI = 1;
		public const int GMSS_MODE_NOUI = 2;
		public const int GMSS_MODE_UI_NOMYCHARA = 3;
		public const int GMSS_MODE_NOUI_NOMAYCHARA = 4;
		public const int GMSS_MODE_MOVIE = 5;
		public const int GMSS_MODE_MOVIE_WITH_NAME = 6;
		public const int GMSS_MODE_NO_MYCHARA = 7;
		public int m_GmSSMode;
		/// <summary>
		/// GM status flags are bits 0 to 7 (1 to 0x80) and combine with OR into m_myGMStatusFlags
		/// below. SET_UNBREAKABLE_EQUIPITEM (0x40) and UNBREAKABLE_EQUIPITEM (0x80) are separate
		/// bits, so either can be set without the other.
		/// </summary>
		public const int GMFLAG_TAG = 1;
		public const int GMFLAG_HIDE = 2;
		public const int GMFLAG_INVINCIBLE = 4;
		public const int GMFLAG_MOVIE = 8;
		public const int GMFLAG_IFSHOW = 0x10;
		public const int GMFLAG_NOTAGSHOW = 0x20;
		public const int GMFLAG_SET_UNBREAKABLE_EQUIPITEM = 0x40;
		public const int GMFLAG_UNBREAKABLE_EQUIPITEM = 0x80;
		public int m_myGMStatusFlags;
		private String m_rpgKingdomSessionId;
		private long m_rpgKingdomSessionIdTime;
		/// <summary>
		/// 0x48058 is 295,000, paired with the long session timestamp on the line above.
		/// </summary>
		private const int RPGKINGDOWM_SESSION_TIME_OUT = 0x48058;
		/// <summary>
		/// 0x1b7740 is 1,800,000, and both key timeouts use that value; m_lastKeyTouch below is the
		/// long timestamp field beside them.
		/// </summary>
		public const int KEYTIMEOUT_NORMAL = 0x1b7740;
		public const int KEYTIMEOUT_MAPINITIALIZE = 0x1b7740;
		public int m_miniMapMode;
		public int m_miniMapModeOfQuest;
		public int m_miniMapBeforeCtrl;
		public bool m_miniMapDetail;
		public bool m_miniMapNpcSearch;
		private long m_lastKeyTouch;
		private bool m_resetLastKeyTouch;
		public bool m_emuratorFlag;
		public bool m_debugGameMain;
		/// <summary>
		/// The player character and the target circle share the same declared type, each held in
		/// its own field.
		/// </summary>
		public IXSAVIOPlayerCharacter m_myCharacter;
		public IXSAVIOPlayerCharacter m_targetCircle;
		private int m_targetCircleTexNo;
		public int m_myModelId;
		public int m_myNameHeight;
		public int m_myModelRadiusXZ;
		public int m_myModelEffectRadiusXZ;
		private int m_eventCameraType;
		public int m_eventCameraId;
		private int m_moveBackMode;
		private int m_moveMode;
		private int m_autoRunMode;
		public long m_lastTalkNpcEndTime;
		public int m_myJumpCounter;
		public bool isChangeSpeed;
		/// <summary>
		/// View modes are plain values 0 to 4.
		/// </summary>
		public const int VIEWMODE_LOCK = 0;
		public const int VIEWMODE_BEHIND = 1;
		public const int VIEWMODE_FPV = 2;
		public const int VIEWMODE_FREE = 3;
		public const int VIEWMODE_EVENT = 4;
		/// <summary>
		/// Event camera types start at 1, so 0 names no type here. FORCE_CLEAR is -1, outside both
		/// the type range and the id range 0 to 8 below.
		/// </summary>
		public const int EVENTCAMERA_TYPE_APPROACH1 = 1;
		public const int EVENTCAMERA_TYPE_APPROACH2 = 2;
		public const int EVENTCAMERA_TYPE_ZOOM = 3;
		public const int EVENTCAMERA_TYPE_AROUND_ME = 4;
		public const int EVENTCAMERA_TYPE_APPROACH3 = 5;
		public const int EVENTCAMERA_TYPE_EQUIP = 6;
		public const int EVENTCAMERA_FORCE_CLEAR = -1;
		public const int EVENTCAMERA_ID_NONE = 0;
		public const int EVENTCAMERA_ID_NONE_FROM_TARGETCHANGED = 1;
		public const int EVENTCAMERA_ID_NPC_TALK = 2;
		public const int EVENTCAMERA_ID_PC_LOOK_STATUS = 3;
		public const int EVENTCAMERA_ID_PC_LOOK = 4;
		public const int EVENTCAMERA_ID_PC_LOOK_PRESENT = 5;
		public const int EVENTCAMERA_ID_MY_EQUIP = 6;
		public const int EVENTCAMERA_ID_AUTO_EQUIP = 7;
		public const int EVENTCAMERA_ID_TREASURE_BOX = 8;
		public const int MOVEBACK_MODE_CAMERA_ROTATE = 0;
		public const int MOVEBACK_MODE_CHARACTER_ROTATE = 1;
		/// <summary>
		/// Move modes and auto-run modes do not line up by value: ASSAULT is 2 in both, but TAPMOVE
		/// is 3 versus 4 and APPROACH is 4 versus 5. Converting between them needs an explicit
		/// mapping, not an offset.
		/// </summary>
		public const int MOVEMODE_NORMAL = 0;
		public const int MOVEMODE_TARGETLOCK = 1;
		public const int MOVEMODE_ASSAULT = 2;
		public const int MOVEMODE_TAPMOVE = 3;
		public const int MOVEMODE_APPROACH = 4;
		public const int AUTORUNMODE_NONE = 0;
		public const int AUTORUNMODE_RUN = 1;
		public const int AUTORUNMODE_ASSAULT = 2;
		public const int AUTORUNMODE_BACKRUN = 3;
		public const int AUTORUNMODE_TAPMOVE = 4;
		public const int AUTORUNMODE_APPROACH = 5;
		/// <summary>
		/// Two walk speeds, 170 and 100; their ratio is 1.7.
		/// </summary>
		public const int walkSpeedNew = 170;
		public const int walkSpeedDef = 100;
		/// <summary>
		/// Party member ids and two resource-id arrays are public references. Their length is set
		/// wherever they are created, not by these declarations.
		/// </summary>
		public int[] m_partyMemberId;
		public ResourceIdDataSet[] m_loginResourceIdDataSet;
		public int m_zoneImageId;
		public ResourceIdDataSet[] m_resourceIdDataSet;
		public int m_toZoneImageId;
		/// <summary>
		/// Greeting data is held as separate public fields for name, name id, level, class,
		/// nickname, comment, key and flags, with nothing tying them together here.
		/// </summary>
		public String m_greetingCharaName;
		public String m_greetingCharaNameId;
		public int m_greetingCharaLevel;
		public int m_greetingCharaClassId;
		public String m_greetingCharaClassName;
		public String m_greetingNickname;
		public String m_greetingComment;
		public bool m_greetingFriendInvite;
		public String m_greetingKey;
		public bool m_greetingPeople;
		public String m_greetingInfo;
		public long m_deadStartTime;
		public int m_continueLeftSec;
		public long m_LastNPCEvent;
		private int m_controlMode;
		public bool m_scMenu;
		/// <summary>
		/// 0xf423f is 999,999, the largest six-digit number, and fits easily in an int.
		/// </summary>
		public const int MONEY_MAX = 0xf423f;
		/// <summary>
		/// Classes are numbered 0 to 13 with MAX 14 as the count and exclusive bound. INVALID is -1
		/// so it never collides with a real index.
		/// </summary>
		public const int CLASS_FIGHTER = 0;
		public const int CLASS_WIZARD = 1;
		public const int CLASS_CLERIC = 2;
		public const int CLASS_ENCHANTER = 3;
		public const int CLASS_THIEF = 4;
		public const int CLASS_GUARDIAN = 5;
		public const int CLASS_ASSASSIN = 6;
		public const int CLASS_BISHOP = 7;
		public const int CLASS_WARLOCK = 8;
		public const int CLASS_MAGICKNIGHT = 9;
		public const int CLASS_MONK = 10;
		public const int CLASS_DGBUSTER = 11;
		public const int CLASS_DGLANCER = 12;
		public const int CLASS_DGSABER = 13;
		public const int CLASS_MAX = 14;
		public const int CLASS_INVALID = -1;
		/// <summary>
		/// Each class bit equals 1 shifted left by that class's index, e.g. CLASS_BIT_BISHOP = 1
		/// &lt;&lt; CLASS_BISHOP = 1 &lt;&lt; 7 = 0x80. ENCHANTER (8) is listed before CLERIC (4)
		/// but both still follow that rule.
		/// </summary>
		public const int CLASS_BIT_FIGHTER = 1;
		public const int CLASS_BIT_WIZARD = 2;
		public const int CLASS_BIT_ENCHANTER = 8;
		public const int CLASS_BIT_CLERIC = 4;
		public const int CLASS_BIT_THIEF = 0x10;
		public const int CLASS_BIT_GUARDIAN = 0x20;
		public const int CLASS_BIT_ASSASSIN = 0x40;
		public const int CLASS_BIT_BISHOP = 0x80;
		public const int CLASS_BIT_WARLOCK = 0x100;
		public const int CLASS_BIT_MAGICKNIGHT = 0x200;
		public const int CLASS_BIT_MONK = 0x400;
		public const int CLASS_BIT_DGBUSTER = 0x800;
		public const int CLASS_BIT_DGLANCER = 0x1000;
		public const int CLASS_BIT_DGSABER = 0x2000;
		/// <summary>
		/// ALL is 0x3fff, bits 0 to 13, one per class. BASE 0x1f covers bits 0 to 4 (fighter to
		/// thief) and HI 0x3fe0 covers bits 5 to 13 (guardian to saber). BASE | HI == ALL and BASE
		/// &amp; HI == 0, so every class is in exactly one group.
		/// </summary>
		public const int CLASS_BIT_ALL = 0x3fff;
		public const int CLASS_BIT_BASE_CLASS = 0x1f;
		public const int CLASS_BIT_HI_CLASS = 0x3fe0;
		/// <summary>
		/// ALL is 3, the OR of MALE 1 and FEMALE 2.
		/// </summary>
		public const int SEX_BIT_MALE = 1;
		public const int SEX_BIT_FEMALE = 2;
		public const int SEX_BIT_ALL = 3;
		/// <summary>
		/// DEAD (1) and FEIGN_DEATH (0x4000) are different bits, so a mask test for one does not
		/// match the other.
		/// </summary>
		public const int CHARA_COND_DEAD = 1;
		public const int CHARA_COND_FEIGN_DEATH = 0x4000;
		/// <summary>
		/// Minimap modes 0 to 2 with MAX 3 as the count; m_miniMapMode below is a plain int.
		/// </summary>
		public const int MINIMAP_MODE_NONE = 0;
		public const int MINIMAP_MODE_LARGE = 1;
		public const int MINIMAP_MODE_FULLSCREEN = 2;
		public const int MINIMAP_MODE_MAX = 3;
		public const int MAPCELL_SIZE = 200;
		/// <summary>
		/// Control modes run from 0 up to 0x41 with no duplicates. CTRMODE_PARTY_JOIN_INQUIRY keeps
		/// its own spelling but still fills value 0x15 in the sequence.
		/// </summary>
		public const int CTRLMODE_NORMAL = 0;
		public const int CTRLMODE_MENU = 1;
		public const int CTRLMODE_HELP = 2;
		public const int CTRLMODE_PT_WINDOW = 3;
		public const int CTRLMODE_ST_WINDOW = 4;
		public const int CTRLMODE_PLDEAD = 5;
		public const int CTRLMODE_PL_REVIVE = 6;
		public const int CTRLMODE_ITEM_WINDOW = 7;
		public const int CTRLMODE_BOOK_WINDOW = 8;
		public const int CTRLMODE_AREAWARP = 9;
		public const int CTRLMODE_PLSEARCH = 10;
		public const int CTRLMODE_PT_REMOVE = 11;
		public const int CTRLMODE_NPC_EVENT = 12;
		public const int CTRLMODE_VIEWSELECT = 13;
		public const int CTRLMODE_FIXEDCHAT_WINDOW = 14;
		public const int CTRLMODE_LOGOUT = 15;
		public const int CTRLMODE_VENDOR_WINDOW = 0x10;
		public const int CTRLMODE_SUBTARGET_WINDOW = 0x11;
		public const int CTRLMODE_OP_WINDOW = 0x12;
		public const int CTRLMODE_POPUPWINDOW = 0x13;
		public const int CTRLMODE_FREETRIALWINDOW = 20;
		public const int CTRMODE_PARTY_JOIN_INQUIRY = 0x15;
		public const int CTRLMODE_MINIMAP = 0x16;
		public const int CTRLMODE_FRIEND_LIST_WINDOW = 0x17;
		public const int CTRLMODE_QUEST_WINDOW = 0x18;
		public const int CTRLMODE_FIXEDCHAT_WINDOW2 = 0x19;
		public const int CTRLMODE_JOIN_FIXEDCHAT_WINDOW = 0x1a;
		public const int CTRLMODE_SUCCESSION_SKILL_WINDOW = 0x1b;
		public const int CTRLMODE_MAPESCAPE_WINDOW = 0x1c;
		public const int CTRLMODE_ITEMSHOPCONFIRM_WINDOW = 0x1d;
		public const int CTRLMODE_DELIVERYBOX_WINDOW = 30;
		public const int CTRLMODE_BUFF_DETAILS_WINDOW = 0x1f;
		public const int CTRLMODE_ITEMSHORTCUT_WINDOW = 0x20;
		public const int CTRLMODE_ADVENTURE_NOTE_WINDOW = 0x21;
		public const int CTRLMODE_STORAGE_WINDOW = 0x22;
		public const int CTRLMODE_SKILLSHORTCUT_WINDOW = 0x23;
		public const int CTRLMODE_JOB_CHANGE_WINDOW = 0x24;
		public const int CTRLMODE_INDUCE_WINDOW = 0x25;
		public const int CTRLMODE_PRESENT_WINDOW = 0x26;
		public const int CTRLMODE_REPAIRWINDOW = 0x27;
		public const int CTRLMODE_CHECKFREEPOINTWINDOW = 40;
		public const int CTRLMODE_SUPPORT_GET_WINDOW = 0x29;
		public const int CTRLMODE_PARTY_INVITE_WINDOW = 0x2a;
		public const int CTRLMODE_AUTO_SKILL_CONFIRM_WINDOW = 0x2b;
		public const int CTRLMODE_AUTO_PARTY_CONFIRM_WINDOW = 0x2c;
		public const int CTRLMODE_PLDEAD_POINT_WINDOW = 0x2d;
		public const int CTRLMODE_PLDEAD_POINT_BUY = 0x2e;
		public const int CTRLMODE_PLDEAD_POINT_ERROR = 0x2f;
		public const int CTRLMODE_MENU_NAVI = 0x30;
		public const int CTRLMODE_QUEST_NAVI_UI = 0x31;
		public const int CTRLMODE_NOTIFY_LV30_WINDOW = 50;
		public const int CTRLMODE_BOSS_APPEARANCE_WINDOW = 0x33;
		public const int CTRLMODE_BOSS_REQ_COOP_WINDOW = 0x34;
		public const int CTRLMODE_ITEM_STRENGTHENING_WINDOW = 0x35;
		public const int CTRLMODE_CDISCIPLINE_WINDOW = 0x36;
		public const int CTRLMODE_AUTO_SELECT_ITEM_CONFIRM_WINDOW = 0x37;
		public const int CTRLMODE_GUILD_LIST_WINDOW = 0x38;
		public const int CTRLMODE_ACCOUNT_DATA_TRANSFER_WINDOW = 0x39;
		public const int CTRLMODE_DEFENSIVE_WAR_WINDOW = 0x3a;
		public const int CTRLMODE_SKILL_LIST_WINDOW = 0x3b;
		public const int CTRLMODE_TRADE_WINDOW = 60;
		public const int CTRLMODE_DEGREE_WINDOW = 0x3d;
		public const int CTRLMODE_FINDER_WINDOW = 0x3e;
		/// <summary>
		/// Listed before SPECIAL (0x3f) and LOTTERY (0x40) but valued 0x41, so declaration order is
		/// not value order; the last three modes are 0x3f, 0x40 and 0x41 in value.
		/// </summary>
		public const int CTRLMODE_DRESSUP_GACHA_WINDOW = 0x41;
		public const int CTRLMODE_SPECIAL_GACHA_WINDOW = 0x3f;
		public const int CTRLMODE_LOTTERY_GACHA_WINDOW = 0x40;
		public long m_finderMatchingElapsedTime;
		/// <summary>
		/// Dialog ids are spaced by 1,000: 0x3e8 is 1,000, 0x7d0 is 2,000, 0xbb8 is 3,000 and 0xfa0
		/// is 4,000.
		/// </summary>
		public const int INFODLGID_NETINFODIALOG = 0x3e8;
		public const int INFODLGID_OTHERPLAYERINFO_NOTARGET = 0x7d0;
		public const int INFODLGID_CHECKPLAYERSTATUS = 0xbb8;
		public const int INFODLGID_CHECKCOORPPLAY = 0xfa0;
		/// <summary>
		/// Connection types 0 to 2, with UNKNOWN 0 as the value before a type is known.
		/// </summary>
		public const int CONNECTIONTYPE_UNKNOWN = 0;
		public const int CONNECTIONTYPE_TCP = 1;
		public const int CONNECTIONTYPE_HTTP = 2;
		public String m_docomoUid;
		public String m_connectionTCPDomain;
		/// <summary>
		/// Two separate transfer buffers, one for the player's status and one for the party's; a
		/// private item-list buffer is declared further down.
		/// </summary>
		public NgsTransBuf m_myStatusTransBuf;
		public NgsTransBuf m_partyStatusTransBuf;
		public bool m_started;
		public GameMenu m_gameMenu;
		public bool m_menu;
		private bool m_battleMode;
		private bool m_isSitting;
		private bool m_isBow;
		private bool m_isByebye;
		public int m_oneLoopMotionFlag;
		private int m_tgtActMode;
		public long m_loginReuqestStartTime;
		public int m_reqCoopCharaId;
		public float m_bossAppearanceTimeLeft;
		public float m_bossAppearanceFlag;
		public int m_bossExpNow;
		public int m_bossExpMax;
		public bool m_bossBattleLose;
		public bool m_bossBattleOwnerFlag;
		public String m_bossAppearanceDialogMessage;
		public String m_bossAppearanceAppearanceMessage;
		public String m_bossAppearanceBossName;
		public float m_defensiveWarTimeLeft01;
		public float m_defensiveWarTimeLeft02;
		public String m_defensiveWarMessage;
		public String m_defensiveWarDialogMessage;
		/// <summary>
		/// -1 as the invalid port keeps 0 and all positive values free.
		/// </summary>
		public const int PORT_INVALID = -1;
		/// <summary>
		/// Status keys run without gaps from 0 to 70. The _PS variants at 0x21 to 0x2a follow the
		/// same stat order as the base keys (max HP, max MP, attack, defense, then STR to DEX), and
		/// ATK_R_DLY (0x30) is followed by its own _PS (0x31).
		/// </summary>
		public const int SV_PLSTATUS_HP = 0;
		public const int SV_PLSTATUS_MANA = 1;
		public const int SV_PLSTATUS_STAMINA = 2;
		public const int SV_PLSTATUS_LEVEL = 3;
		public const int SV_PLSTATUS_EXP = 4;
		public const int SV_PLSTATUS_CONDITION = 5;
		public const int SV_PLSTATUS_MONEY = 6;
		public const int SV_PLSTATUS_MAXHP = 7;
		public const int SV_PLSTATUS_MAXMANA = 8;
		public const int SV_PLSTATUS_MAXSTAMINA = 9;
		public const int SV_PLSTATUS_NEXTEXP = 10;
		public const int SV_PLSTATUS_NAME = 11;
		public const int SV_PLSTATUS_CLASS = 12;
		public const int SV_PLSTATUS_ATTACK = 13;
		public const int SV_PLSTATUS_DEFENSE = 14;
		public const int SV_PLSTATUS_SEX = 15;
		public const int SV_PLSTATUS_FACE = 0x10;
		public const int SV_PLSTATUS_HAIRTYPE = 0x11;
		public const int SV_PLSTATUS_HAIRCOLOR = 0x12;
		public const int SV_PLSTATUS_NOWEXP = 0x13;
		public const int SV_PLSTATUS_STR = 20;
		public const int SV_PLSTATUS_VIT = 0x15;
		public const int SV_PLSTATUS_AGI = 0x16;
		public const int SV_PLSTATUS_INT = 0x17;
		public const int SV_PLSTATUS_MND = 0x18;
		public const int SV_PLSTATUS_DEX = 0x19;
		public const int SV_PLSTATUS_EQUIP = 0x1a;
		public const int SV_PLSTATUS_MYPAGE_NICKNAME = 0x1b;
		public const int SV_PLSTATUS_MYPAGE_COMMENT = 0x1c;
		public const int SV_PLSTATUS_MYPAGE_SEX = 0x1d;
		public const int SV_PLSTATUS_MYPAGE_AVATAR_IMG_URL = 30;
		public const int SV_PLSTATUS_MYPAGE_MYPAGE_URL = 0x1f;
		public const int SV_PLSTATUS_BUFFDETAIL = 0x20;
		public const int SV_PLSTATUS_MAXHP_PS = 0x21;
		public const int SV_PLSTATUS_MAXMP_PS = 0x22;
		public const int SV_PLSTATUS_ATK_PS = 0x23;
		public const int SV_PLSTATUS_DEF_PS = 0x24;
		public const int SV_PLSTATUS_STR_PS = 0x25;
		public const int SV_PLSTATUS_VIT_PS = 0x26;
		public const int SV_PLSTATUS_AGI_PS = 0x27;
		public const int SV_PLSTATUS_INT_PS = 40;
		public const int SV_PLSTATUS_MND_PS = 0x29;
		public const int SV_PLSTATUS_DEX_PS = 0x2a;
		public const int SV_PLSTATUS_DESIGNATION = 0x2b;
		public const int SV_PLSTATUS_NAME_ID = 0x2c;
		public const int SV_PLSTATUS_POS_X = 0x2d;
		public const int SV_PLSTATUS_POS_Y = 0x2e;
		public const int SV_PLSTATUS_POS_Z = 0x2f;
		public const int SV_PLSTATUS_ATK_R_DLY = 0x30;
		public const int SV_PLSTATUS_ATK_R_DLY_PS = 0x31;
		public const int SV_PLSTATUS_APP_PLATFORM_TYPE = 50;
		public const int SV_PLSTATUS_ELEMENTAL_POWER = 0x33;
		public const int SV_PLSTATUS_ELEMENTAL_POWER_EFFECT = 0x34;
		public const int SV_PLSTATUS_ADDITIONAL_ATTACH_ITEM = 0x35;
		public const int SV_PLSTATUS_MATK = 0x36;
		public const int SV_PLSTATUS_MDEF = 0x37;
		public const int SV_PLSTATUS_CASTING_SPD = 0x38;
		public const int SV_PLSTATUS_TRACKING_QUEST_ID = 0x39;
		public const int SV_PLSTATUS_TRACKING_TARGET_GROUP_ID = 0x3a;
		public const int SV_PLSTATUS_TRACKING_TARGET_CHARACTER_ID = 0x3b;
		public const int SV_PLSTATUS_TRACKING_TARGET_POS = 60;
		public const int SV_PLSTATUS_SKILLLEVEL = 0x3d;
		public const int SV_PLSTATUS_SKILLEXP = 0x3e;
		public const int SV_PLSTATUS_NOWSKILLEXP = 0x3f;
		public const int SV_PLSTATUS_NEXTSKILLEXP = 0x40;
		public const int SV_PLSTATUS_MENU_LEVEL = 0x41;
		public const int SV_PLSTATUS_MAX_LEVEL = 0x42;
		public const int SV_PLSTATUS_TRACKING_MENU_AREA_WARP_ID = 0x43;
		public const int SV_PLSTATUS_NUM_DELI_DRCOMPKIT = 0x44;
		public const int SV_PLSTATUS_NUM_DELI_DRSEPKIT = 0x45;
		public const int SV_PLSTATUS_NUM_DELI_DRREPAIRKIT = 70;
		public int m_specialSubParam;
		public bool m_questClearEffect;
		public bool m_checkResume;
		public bool m_shownQuestNaviUI;
		public long m_openAdventureNoteQuestDetailsRequestStartTime;
		/// <summary>
		/// Target-action modes are plain values 0 to 7 and are kept in the private m_tgtActMode.
		/// </summary>
		public const int TGTACT_MODE_NONE = 0;
		public const int TGTACT_MODE_TARGET_PCNPC = 1;
		public const int TGTACT_MODE_BATTLE = 2;
		public const int TGTACT_MODE_PLSTATUS = 3;
		public const int TGTACT_MODE_TALK_NPC = 4;
		public const int TGTACT_MODE_TGT_CANCEL = 5;
		public const int TGTACT_MODE_NEAR_MONSTER_SELECT = 6;
		public const int TGTACT_MODE_APPROACH = 7;
		/// <summary>
		/// The two AUTO_CONNECT values, 3 and 4, are the auto-connect forms of START 0 and
		/// CONNECTREQ 1, each 3 higher.
		/// </summary>
		public const int LASTGAMEMODESUB_START = 0;
		public const int LASTGAMEMODESUB_CONNECTREQ = 1;
		public const int LASTGAMEMODESUB_ERROR_WAIT = 2;
		public const int LASTGAMEMODESUB_START_AUTO_CONNECT = 3;
		public const int LASTGAMEMODESUB_CONNECTREQ_AUTO_CONNECT = 4;
		/// <summary>
		/// 0xea60 is 60,000, the same value as CHECK_USE_ITEM_TIME_OUT_MS.
		/// </summary>
		public const int TIMEOUT_LOGIN_REQUEST = 0xea60;
		public int m_checkFreePoint;
		public bool m_popupedCheckFreePointWindow;
		private int m_updateCollectCount_Item;
		private int m_updateCollectCount_Monster;
		/// <summary>
		/// Named slots run from NONE 0 to RING 8, while MAX is 0x16, which is 22.
		/// </summary>
		public const int ITEM_EQUIP_SLOT_NONE = 0;
		public const int ITEM_EQUIP_SLOT_RIGHTHAND = 1;
		public const int ITEM_EQUIP_SLOT_LEFTHAND = 2;
		public const int ITEM_EQUIP_SLOT_HEAD = 3;
		public const int ITEM_EQUIP_SLOT_BODY = 4;
		public const int ITEM_EQUIP_SLOT_LEG = 5;
		public const int ITEM_EQUIP_SLOT_BACK = 6;
		public const int ITEM_EQUIP_SLOT_SHOULDER = 7;
		public const int ITEM_EQUIP_SLOT_RING = 8;
		public const int ITEM_EQUIP_SLOT_MAX = 0x16;
		public const int ITEM_CATEGORY_NORMAL = 0;
		public const int ITEM_CATEGORY_EQUIP = 1;
		public const int ITEM_CATEGORY_USE = 2;
		/// <summary>
		/// Item flags use bits 0 to 2 and bits 8 to 9, so NOSELL | NOTRADE | POINT is 7 and the
		/// icon bits sit well above them.
		/// </summary>
		public const int ITEM_FLAG_NOSELL = 1;
		public const int ITEM_FLAG_NOTRADE = 2;
		public const int ITEM_FLAG_POINT = 4;
		public const int ITEM_FLAG_USE_ITEM_ICON = 0x100;
		public const int ITEM_FLAG_LOAD_ICON = 0x200;
		/// <summary>
		/// Kit bits occupy bits 0 to 4, and the effect-type field occupies bits 16 to 18, so both
		/// can live in one int without overlapping.
		/// </summary>
		public const int ITEM_USE_FLAG_BIT_NONE = 0;
		public const int ITEM_USE_FLAG_BIT_DU_COMP_KIT = 1;
		public const int ITEM_USE_FLAG_BIT_DU_SEP_KIT = 2;
		public const int ITEM_USE_FLAG_BIT_REPAIR_ITEM_KIT = 4;
		public const int ITEM_USE_FLAG_BIT_REPAIR_DU_ITEM_KIT = 8;
		public const int ITEM_USE_FLAG_BIT_FORGE_KIT = 0x10;
		public const int ITEM_USE_FLAG_BIT_EFFECT_TYPE_NONE = 0x10000;
		public const int ITEM_USE_FLAG_BIT_EFFECT_TYPE_HEAL_HP = 0x20000;
		public const int ITEM_USE_FLAG_BIT_EFFECT_TYPE_HEAL_MP = 0x40000;
		/// <summary>
		/// 0x70000 is the OR of the three effect bits and isolates that field. For flags 0x20004,
		/// flags &amp; 0x70000 gives 0x20000 (HEAL_HP) and flags &amp; 4 gives REPAIR_ITEM_KIT.
		/// </summary>
		public const int ITEM_USE_FLAG_BIT_EFFECT_TYPE = 0x70000;
		/// <summary>
		/// Equip flag bits are 1, 2, 8 and 0x10; bit 2 (value 4) is not named in this set.
		/// </summary>
		public const int ITEM_EQUIP_FLAG_BIT_NONE = 0;
		public const int ITEM_EQUIP_FLAG_BIT_OTHER_EQUIP = 1;
		public const int ITEM_EQUIP_FLAG_BIT_UNIQUE_CHANGED = 2;
		public const int ITEM_EQUIP_FLAG_BIT_DISP_BRAND_NEW = 8;
		public const int ITEM_EQUIP_FLAG_BIT_DISP_UNIQUE_CHANGED = 0x10;
		/// <summary>
		/// COMP and TARGET are the low bits 1 and 2, while REPAIR_DU is bit 28, 0x10000000, far
		/// from them.
		/// </summary>
		public const int ITEM_DRESS_UP_FLAG_BIT_NONE = 0;
		public const int ITEM_DRESS_UP_FLAG_BIT_COMP = 1;
		public const int ITEM_DRESS_UP_FLAG_BIT_TARGET = 2;
		public const int ITEM_DRESS_UP_FLAG_BIT_REPAIR_DU = 0x10000000;
		public const int ITEM_EQUIP_STATUS_NONE = 0;
		public const int ITEM_EQUIP_STATUS_ABLE = 1;
		public const int ITEM_EQUIP_STATUS_UNABLE = 2;
		/// <summary>
		/// Reserved item ids 1 to 3 for automatic HP and MP selection and for boost.
		/// </summary>
		public const int ITEM_ID_HP_AUTO_SELECT = 1;
		public const int ITEM_ID_MP_AUTO_SELECT = 2;
		public const int ITEM_ID_BOOST = 3;
		public const int EQUIP_BREAK_NULL = 0;
		public const int EQUIP_BREAK_ON = 1;
		public const int EQUIP_BREAK_CHARGE = 2;
		public const int EQUIP_BREAK_CHECK = 3;
		/// <summary>
		/// In decimal these ids are 1,000,001, 1,000,002 and 100,276; all three are private to this
		/// class.
		/// </summary>
		private const int PAYITEM_VENDOR_ID_WL = 0xf4241;
		private const int PAYITEM_VENDOR_ID_MOBA = 0xf4242;
		private const int REPAIRKIT_VENDOR_ID = 0x187b4;
		/// <summary>
		/// Repair-kit, party-member and item arrays, with private counts for slot maximum and used
		/// slots that must be kept in step with the item array.
		/// </summary>
		private RepairKitDataSet[] m_repairKitDataSetList;
		public PlayerDataSet[] m_partyMemberInfo;
		public ItemDataSet[] m_itemList;
		private int m_itemSlotMax;
		private int m_itemUsedSlotNum;
		private NgsTransBuf m_ilnTransBuf;
		private int m_itemDressUpCompKitCount;
		private int m_itemDressUpSepKitCount;
		/// <summary>
		/// Page level types and page subtypes are two separate 0-based sets; PARTY 1 and HINT 1
		/// share a value but not a meaning.
		/// </summary>
		public const int BOOK_PAGE_LEVEL_TYPE_SOLO = 0;
		public const int BOOK_PAGE_LEVEL_TYPE_PARTY = 1;
		public const int BOOK_STYPE_PAGE_STORY = 0;
		public const int BOOK_STYPE_PAGE_HINT = 1;
		public const int BOOK_STYPE_PAGE_NAME = 2;
		public SkillDataSet[] m_succesionSkillList;
		public BookDataSet[] m_bookList;
		public QuestDataSet[] m_QuestList;
		/// <summary>
		/// Area-warp data, a long start time and the requested warp id are separate fields, so the
		/// request id and the time it started stay linked only if both are set together.
		/// </summary>
		private AreaWarpData[] m_areaWarpDataList;
		private long m_areaWarpStartTime;
		private int m_areaWarpRequestAreaWarpId;
		/// <summary>
		/// Two skill arrays, one for all skills and one for the view, plus a public status array;
		/// the view array is its own field, so it changes only when rebuilt from the full list.
		/// </summary>
		private SkillDataSet[] m_skillListAll;
		private SkillDataSet[] m_skillListView;
		public SkillStatusSet[] m_skillStatus;
		/// <summary>
		/// The zone-name table is a wrap.Hashtable and the area-warp list an array, both private.
		/// </summary>
		private wrap.Hashtable m_GM_zoneNameDataList;
		private GMAreaWarpData[] m_GM_areaWarpDataList;
		public bool m_flushKeyEvent;
		private bool m_interruptProcessEvent;
		private IExclusiveLayer m_exclusiveLayer;
		public int m_skillCastId;
		public long m_skillCastAnimTimer;
		public bool m_skillCastFlag;
		private ResumePhase m_resumePhase;
		private long m_resumeRequestTime;
		public int m_lastCompletePageId;
		/// <summary>
		/// Display settings are 0 to 2, which fit in the two low bits; HOPE_PT_JOIN is 4, the next
		/// bit up, so it can be OR'd onto any of them without a collision, e.g. ON | HOPE_PT_JOIN =
		/// 5.
		/// </summary>
		public const int ALLWAYSDISP_OFF = 0;
		public const int ALLWAYSDISP_ON = 1;
		public const int ALLWAYSDISP_ONLY = 2;
		public const int HOPE_PT_JOIN = 4;
		/// <summary>
		/// Two ways to name a web target: 0 for an index into a URL list, 1 for a URL string.
		/// </summary>
		public const int GDS_OPENWEB_TYPE_URLINDEX = 0;
		public const int GDS_OPENWEB_TYPE_URLSTRING = 1;
		/// <summary>
		/// The upper hex digit groups event ids by subject: 0x1 book, 0x2 item, 0x3 money, 0x4
		/// skill, 0x5 quest, 0x6 monster, 0x7 map, 0x8 equip, 0x9 treasure box. For example 0x5001
		/// to 0x5003 are all quest events.
		/// </summary>
		public const int NOTICE_EVENT_ID_BOOK_FLAG_GET = 0x1001;
		public const int NOTICE_EVENT_ID_BOOK_PAGE_COMPLETE = 0x1002;
		public const int NOTICE_EVENT_ID_BOOK_CHAPTER_COMPLETE = 0x1003;
		public const int NOTICE_EVENT_ID_ITEM_DROP_GET = 0x2001;
		public const int NOTICE_EVENT_ID_ITEM_COLLECT_REGIST = 0x2002;
		public const int NOTICE_EVENT_ID_MONEY_DROP_GET = 0x3001;
		public const int NOTICE_EVENT_ID_SKILL_LEARN = 0x4001;
		public const int NOTICE_EVENT_ID_QUEST_COMPLETE = 0x5001;
		public const int NOTICE_EVENT_ID_QUEST_COMPLETE_SATISFY = 0x5002;
		public const int NOTICE_EVENT_ID_QUEST_NAVI = 0x5003;
		public const int NOTICE_EVENT_ID_MONSTER_COLLECT_REGIST = 0x6002;
		public const int NOTICE_EVENT_ID_MINIMAP_MASK_COMPLETE = 0x7001;
		public const int NOTICE_EVENT_ID_MAP_FIRST_IN = 0x7002;
		public const int NOTICE_EVENT_ID_EQUIP_ITEM_LEVEL_UP = 0x8001;
		public const int NOTICE_EVENT_ID_TRESURE_BOX_POP = 0x9001;
		/// <summary>
		/// Server-select types 0 to 5 and chat modes 0 to 3 are separate sets; CHAT_MODE_MAX 4 is
		/// the count of chat modes.
		/// </summary>
		public const int SERVER_SELECT_TYPE_NONE = 0;
		public const int SERVER_SELECT_TYPE_FIXED_CHAT = 1;
		public const int SERVER_SELECT_TYPE_FREE_CHAT = 2;
		public const int SERVER_SELECT_TYPE_NO_CHAT = 3;
		public const int SERVER_SELECT_TYPE_SERVER = 4;
		public const int SERVER_SELECT_TYPE_BEGINNER = 5;
		public const int CHAT_MODE_FIXED = 0;
		public const int CHAT_MODE_FREE = 1;
		public const int CHAT_MODE_NONE = 2;
		public const int CHAT_MODE_SIMPLE_APP = 3;
		public const int CHAT_MODE_MAX = 4;
		/// <summary>
		/// OK is 0 and each error code is positive, so a nonzero result means failure.
		/// </summary>
		public const int CUAI_RESULT_OK = 0;
		public const int CUAI_RESULT_ERROR_SIZE = 1;
		public const int CUAI_RESULT_ERROR_BUFF_LINE = 2;
		public const int CUAI_RESULT_ERROR_COVER_MAX = 3;
		private const int PARAM_ACCOUNT_BUFF_LIMIT_SIZE = 9;
		private const string uuidKey = "UUID0";
		/// <summary>
		/// Modes 0 to 2, with LIST_NUM 3 as their count.
		/// </summary>
		public const int SHOWCHARACTER_MODE_ALL = 0;
		public const int SHOWCHARACTER_MODE_MONSTER_AND_NPC = 1;
		public const int SHOWCHARACTER_MODE_PARTY = 2;
		public const int SHOWCHARACTER_MODE_LIST_NUM = 3;
		/// <summary>
		/// Emote message ids 1 and 2, then 0x65 and 0x66, which are 101 and 102.
		/// </summary>
		public const int EMOTE_MSG_ID_BOW = 1;
		public const int EMOTE_MSG_ID_BYEBYE = 2;
		public const int EMOTE_MSG_ID_CANCEL_PRESENT = 0x65;
		public const int EMOTE_MSG_ID_SELECTING = 0x66;
		/// <summary>
		/// Event types 0 to 3, held in two separate private fields further down, one for adventure
		/// and one for challenge.
		/// </summary>
		public const int IXSAVIO_EVENT_TYPE_NONE = 0;
		public const int IXSAVIO_EVENT_TYPE_SOLO = 1;
		public const int IXSAVIO_EVENT_TYPE_TEAM = 2;
		public const int IXSAVIO_EVENT_TYPE_RAID = 3;
		/// <summary>
		/// 0x320 is 800. The NAVI ids run from 0x186a1 (100,001) to 0x186b5 (100,021) without gaps.
		/// </summary>
		public const int CHARACTER_RESPONSE_MSG_ID_MINIMAPMASK_FIRST_STORY = 0x320;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_MENU = 0x186a1;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_MINIMAP = 0x186a2;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_SKILL_BUTTON = 0x186a3;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_AUTORUN = 0x186a4;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_ADVNOTE = 0x186a5;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_BOOK_SEEL = 0x186a6;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_BOOK_MYSTERY = 0x186a7;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_PARTY = 0x186a8;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_ITEM_GUIDE = 0x186a9;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_MONSTER_GUIDE = 0x186aa;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_SKILL_RANK = 0x186ab;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_PEP_EFFECT = 0x186ac;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_FRIENDS_POWER = 0x186ad;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_QUEST = 0x186ae;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_NEW_SKILL = 0x186af;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_POP_RAID_BOSS = 0x186b0;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_DEFENSIVE_WAR = 0x186b1;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_RESULT_DISCIPLINE_FINISH = 0x186b2;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_RESULT_RAID_BOSS_WIN = 0x186b3;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_RESULT_RAID_BOSS_DRAW = 0x186b4;
		public const int CHARACTER_RESPONSE_MSG_ID_NAVI_RESULT_RAID_BOSS_LOSE = 0x186b5;
		/// <summary>
		/// Account actions start at 1, so 0 is not a named action.
		/// </summary>
		public const int ACCOUNT_ACTION_TYPE_GAME_START = 1;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_CREATE_START = 2;
		public const int ACCOUNT_ACTION_TYPE_OPTION = 3;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_CREATE_CANCEL = 4;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_SEX_NEXT = 5;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_HAIR_NEXT = 6;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_HAIR_COLOR_NEXT = 7;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_FACE_NEXT = 8;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_CLASS_NEXT = 9;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_NAME_NEXT = 10;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_PRESET_NEXT = 11;
		/// <summary>
		/// Each PREV value is its NEXT value plus 7: SEX 5 to 12, HAIR 6 to 13, up to PRESET 11 to
		/// 18.
		/// </summary>
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_SEX_PREV = 12;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_HAIR_PREV = 13;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_HAIR_COLOR_PREV = 14;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_FACE_PREV = 15;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_CLASS_PREV = 0x10;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_NAME_PREV = 0x11;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_PRESET_PREV = 0x12;
		public const int ACCOUNT_ACTION_TYPE_APP_FOOTER = 0x13;
		public const int ACCOUNT_ACTION_TYPE_SERVER_SELECT = 20;
		public const int ACCOUNT_ACTION_TYPE_INFORMATION = 0x15;
		public const int ACCOUNT_ACTION_TYPE_DATA_TRANSFER = 0x16;
		public const int ACCOUNT_ACTION_TYPE_DRAGON_TOWER = 0x17;
		public const int ACCOUNT_ACTION_TYPE_CHARACTER_DELETE_START = 0x18;
		public const int ACCOUNT_ACTION_TYPE_SERVER_OPTIMUS = 0x19;
		public const int ACCOUNT_ACTION_TYPE_GAME_LINK = 0x1a;
		public const int ACCOUNT_ACTION_TYPE_PAD_RECOMMENDETION = 0x1b;
		public const int ACCOUNT_ACTION_TYPE_RECOMMEND_APP = 0x1c;
		private int m_chatMode;
		private bool m_continueGame;
		private int m_showCharacterMode;
		private bool m_targetClearMode;
		private int m_ixsavioAdvEventType;
		private int m_ixsavioChallengeEventType;
		private bool m_myTutorialCleared;
		public BoostItemInfo m_boostItemInfo;
		public int hpHealItemSrcId;
		public int mpHealItemSrcId;
		public bool m_myHateIsEffect;
		public float m_myHateEffectAnime;
		/// <summary>
		/// Static, so one Vector3 is shared by every instance; it starts at (0, 0, 0). Vector3 is a
		/// struct, so copying it out gives an independent value.
		/// </summary>
		private static Vector3 m_tmpTapPosition = new Vector3(0f, 0f, 0f);
		private ServerStateGetter m_serverStateGetter;
		private bool m_enableDirectQuickLogin;
		private bool m_enablePartyInviteTrackingQuest;
		private NaviPathData m_naviPathData;
		/// <summary>
		/// The m_errLog prefix gathers ids, counts, modes and the last network state and error
		/// reason into public fields, with a private start flag and game mode. Nothing here clears
		/// them, so each keeps its last assigned value.
		/// </summary>
		private bool m_errLogReqStart;
		private GAMEMODE m_errLogReqGameMode;
		public int m_errLogCharacterId;
		public bool m_errLogMapIn;
		public int m_errLogFromZoneId;
		public int m_errLogToZoneId;
		public int m_errLogAreaWarpId;
		public int m_errLogGsId;
		public int m_errLogRecvAreaWarpResultCode;
		public bool m_errLogRecvLogoutChangeZone;
		public int m_errLogGsConnect;
		public int m_errLogQuickLoginResult;
		public int m_errLogLogoutRequestOnReason;
		public GAMEMODE m_errLogLogoutRequestOnReasonAtMode;
		public int m_errLogNetLastState;
		public TJL.ITJLState.ERROR_REASON m_errLogNetLastErrorReason;
		public int m_errLogNetLastGameMode_sub;
		public GAMEMODE m_errLogNetLastGameMode;
		public int m_errLogZoneInitializeLoadErrorCount;
		public int m_errLogZoneInitializeErrorMap;
		public int m_errLogZoneInitializeErrorModel;
		public int m_errLogZoneInitializeErrorZD;
		public bool m_errLogOnMapRequest;
		public int m_errLogOnMapRequestCnt;
		/// <summary>
		/// Player death and revive messages, button texts and hints are private strings, each set
		/// on its own.
		/// </summary>
		private String m_playerDeadMessage;
		private String m_playerContinueLeftSecMessage;
		private String m_playerReviveDlgMessage;
		private String m_playerReviveDlgBtnText1;
		private String m_playerReviveDlgBtnText2;
		private String m_playerReviveDlgHintSub1;
		private String m_playerReviveDlgHintSub2;
		private String m_playerReviveStartMessage;
		/// <summary>
		/// Feature switches are private booleans, each independent of the others; none is
		/// initialized here, so each starts as false.
		/// </summary>
		private bool m_enableTrade;
		private bool m_enableTradeUI;
		private bool m_enableItemIconDetail;
		private bool m_enablePhyllisView;
		private bool m_enableBulkDeli;
		private bool m_showMinimapMaskGrid;
		private bool m_enableChatBalloonUI;
		private bool m_enableItemGachaDressUp;
		private bool m_enableItemGachaSpecial;
		private bool m_enableItemGachaLottery;
		/// <summary>
		/// The last of the gacha switches; like the others it defaults to false.
		/// </summary>
		private bool m_enableItemGachaRareLottery;
	}
}

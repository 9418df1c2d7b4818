/*
 * Defines the integer message IDs that the client and server use to tell packet types apart. An
 * SV_ prefix marks server-to-client messages and a CL_ prefix marks client-to-server messages;
 * DIALOG_ and CLIENT_POSITION_NOTIFY carry no direction in their names. The class is abstract and
 * holds only const fields, so it is read through the type name and never instantiated. The C#
 * compiler copies const values into every place that uses them, so code that refers to an ID must
 * be rebuilt after that ID's value changes. The upper 16 bits of most IDs group a feature area,
 * and a reply often sits one above its request.
 */
namespace misaRex{
//===========================================
//  C#用の通信プロトコルID
//===========================================

///<summary>
/// 通信プロトコルIDの定義
///</summary>
public abstract class PROTOCOL_ID
{	
    /// <summary>
    /// The draw-object IDs use the separate 0x1000 high word, with each reply one above its
    /// request. For example, CL_DRAWOBJECTMANAGER_RENEWREQUEST 0x10000100 pairs with 0x10000101,
    /// REQUEST2 0x10000102 pairs with RESULT2 0x10000103, and REQUEST4 0x10000107 pairs with
    /// RESULT4 0x10000108.
    /// </summary>
    public const int SV_DRAWOBJECTMANAGER_RENEWRESULT = 0x10000101; //地形オブジェクトの読み込みパラメータ応答
    public const int SV_DRAWOBJECTMANAGER_RENEWRESULT2 = 0x10000103; //地形オブジェクト(拡張版)の読み込みパラメータ応答 
    public const int SV_DRAWOBJECTMANAGER_RENEWRESULT3 = 0x10000105; //地形オブジェクト切り替り通知 
    public const int SV_DRAWOBJECTMANAGER_DELETE_NOTIFY = 0x10000106; //地形オブジェクト削除通知 
    public const int SV_DRAWOBJECTMANAGER_RENEWRESULT4 = 0x10000108; //地形オブジェクト(拡張版+足跡追加)の読み込みパラメータ応答 
    /// <summary>
    /// The 0x0001 high word covers session, logout, zone change, login and character handling. The
    /// +1 pattern does not hold throughout: CL_LOGIN_REQUEST is 0x00010003 but its OK reply is
    /// 0x00010010, so a reply ID cannot be computed from a request ID by arithmetic.
    /// </summary>
    public const int SV_LOGOUT_REQUEST_ONREASON = 0x00010006; //ログアウト要請 
    /// <summary>
    /// SV_ZONE_CHANGE_REQUEST 0x00010007 is sent by the server first, and the client confirms with
    /// CL_ZONE_CHANGE_REQUEST_RESULT_OK at 0x00010008.
    /// </summary>
    public const int SV_ZONE_CHANGE_REQUEST = 0x00010007; //ゾーンチェンジ要請 
    public const int SV_LOGIN_REQUEST_RESULT_OK = 0x00010010; //ログイン要求結果応答 
    /// <summary>
    /// CL_HEARTBEAT_NOTIFY 0x00010020 is answered by this ID at 0x00010021.
    /// </summary>
    public const int SV_HEARTBEAT_RESPONSE = 0x00010021; //ハートビート応答 
    public const int SV_CHARACTER_LIST_NOTIFY = 0x00010031; //キャラクタリストインフォメーション 
    /// <summary>
    /// The character create, delete and select replies (0x00010033, 0x00010035 and 0x00010037) each
    /// sit one above their CL_ requests (0x00010032, 0x00010034 and 0x00010036).
    /// </summary>
    public const int SV_CHARACTER_CREATE_RESULT = 0x00010033; //キャラクタ新規作成応答 
    public const int SV_CHARACTER_DELETE_RESULT = 0x00010035; //キャラクタ削除応答 
    public const int SV_CHARACTER_SELECT_RESULT = 0x00010037; //キャラクタ選択応答 
    /// <summary>
    /// This ID pairs with CL_CHARACTER_LIST_REQUEST2 at 0x0001003A, just as the first list notify
    /// 0x00010031 pairs with CL_CHARACTER_LIST_REQUEST at 0x00010030.
    /// </summary>
    public const int SV_CHARACTER_LIST_NOTIFY2 = 0x0001003B; //キャラクタリストインフォメーション拡張版 
    /// <summary>
    /// The 0x0002 high word begins here with map entry. The client request CL_ONMAP_REQUEST
    /// 0x00020005 falls between the zone-in notify 0x00020004 and the warp data 0x00020006.
    /// CL_AREAWARP_REQUEST 0x00020007 is answered at 0x00020008.
    /// </summary>
    public const int SV_ONMAP_YOURCHARACTER_NOTIFY = 0x00020003; //自キャラの位置 
    public const int SV_ZONE_IN_NOTIFY = 0x00020004; //ゾーンイン通知 
    public const int SV_AREAWARPDATA_NOTIFY = 0x00020006; //エリアワープ先情報 
    public const int SV_AREAWARP_RESULT = 0x00020008; //エリアワープ結果 
    /// <summary>
    /// After the block end at 0x00020009, the client sends CL_ONMAP_READY_NOTIFY at 0x0002000B.
    /// </summary>
    public const int SV_ONMAP_BLOCK_END = 0x00020009; //オンマップブロック終了 
    /// <summary>
    /// The plain jump and the jump with correction are separate IDs, 0x00020100 and 0x00020101. A
    /// receiver that handles both must match both values.
    /// </summary>
    public const int SV_CHARACTERJUMP_NOTIFY = 0x00020100; //キャラクタジャンプ通知 
    public const int SV_CHARACTERJUMP_NOTIFY_WITH_JC = 0x00020101; //キャラクタジャンプ通知(ジャンプ補正付き) 
    /// <summary>
    /// The 0x000202xx chat range mixes directions. Client chat requests take 0x00020202 through
    /// 0x00020208, and CL_EMOTE_MESSAGE_REQUEST 0x00020208 is answered by SV_EMOTE_MESSAGE_NOTIFY
    /// one above it at 0x00020209.
    /// </summary>
    public const int SV_ALLWAYSMESSAGE_NOTIFY = 0x00020200; //オールウェイズメッセージ通知 
    public const int SV_CHAT_MESSAGE_NOTIFY = 0x00020201; //チャットメッセージ通知 
    public const int SV_FIXEDCHAT_MESSAGE_ID_NOTIFY = 0x00020207; //定型文ID通知 
    public const int SV_EMOTE_MESSAGE_NOTIFY = 0x00020209; //エモートメッセージ応答 
    public const int SV_TELL_CHAT_MESSAGE_NOTIFY = 0x0002020A; //チャットメッセージ通知付きの耳打ち 
    public const int SV_GUILD_CHAT_MESSAGE_NOTIFY = 0x0000020B; //ギルドチャットメッセージ通知付きの耳打ち 
    public const int SV_ONE_LINE_LOG_NOTIFY = 0x0000020C; //画面一行ログ通知 
    public const int SV_TELL_FIXEDCHAT_MESSAGE_ID_NOTIFY = 0x0002020D; //耳打ち定型文ID通知付き耳打ち
    public const int SV_GUILD_FIXEDCHAT_MESSAGE_ID_NOTIFY = 0x0000020E; //ギルド定型文ID通知付き耳打ち 
    public const int SV_GESTUREKEY_NOTIFY = 0x00020400; //シチュエーションキー通知 
    public const int SV_CHARACTERMOTION_NOTIFY = 0x00020600; //キャラクタモーション情報 
    public const int SV_CHARACTER_SE_NOTIFY = 0x00020610; //キャラクタＳＥ情報 
    public const int SV_EVENT_NOTIFY = 0x00020800; //イベント情報 
    /// <summary>
    /// The effect IDs 0x00020A00 through 0x00020A06 give each kind of effect or death and revive
    /// event its own consecutive value.
    /// </summary>
    public const int SV_DAMAGE_EFFECTS_NOTIFY = 0x00020A00; //ダメージエフェクト 
    public const int SV_HEALING_EFFECTS_NOTIFY = 0x00020A01; //回復エフェクト 
    public const int SV_ATTACK_DAMAGE_NOTIFY = 0x00020A02; //攻撃ダメージ 
    public const int SV_COMMON_EFFECTS_NOTIFY = 0x00020A03; //共通エフェクト 
    public const int SV_COMMON_EFFECTS_NOTIFY2 = 0x00020A04; //共通エフェクト 
    public const int SV_REVIVE_NOTIFY = 0x00020A05; //キャラクタ蘇生処理 
    public const int SV_DEAD_DISP_MESSAGE_NOTIFY = 0x00020A06; //死亡メッセージ表示 
    /// <summary>
    /// The level-up, skill level-up and status-up messages are consecutive at 0x00020B11 through
    /// 0x00020B13.
    /// </summary>
    public const int SV_LEVELUP_PL_NOTIFY = 0x00020B11; //レベルアップメッセージ 
    public const int SV_SKILL_LEVELUP_PL_NOTIFY = 0x00020B12; //スキルレベルアップメッセージ 
    public const int SV_STATUSUP_PL_NOTIFY = 0x00020B13; //ステータスアップメッセージ 
    public const int SV_ATTACKMODE_NOTIFY = 0x00020C00; //攻撃モード設定応答 
    public const int SV_CHANGE_TARGET_NOTIFY = 0x00020C01; //ターゲット変更通知 
    public const int SV_PARTYLIST_NOTIFY = 0x00020D00; //パーティリスト通知 
    /// <summary>
    /// The status messages come in versions marked by suffixes 3, 4 and EXT. Each version is a
    /// distinct ID, so a handler matching SV_PLSTATUS_NOTIFY (0x00020E02) does not catch
    /// SV_PLSTATUS_NOTIFY3 (0x00020E0D). Party requests pair by number: CL_PARTY_STATUS_REQUEST3
    /// 0x00020E0B is followed by NOTIFY3 0x00020E0C, and REQUEST4 0x00020E15 is followed by NOTIFY4
    /// 0x00020E16.
    /// </summary>
    public const int SV_PARTY_STATUS_NOTIFY = 0x00020E01; //パーティメンバステータス通知 
    public const int SV_PLSTATUS_NOTIFY = 0x00020E02; //キャラクタステータス通知 
    /// <summary>
    /// Character status requests sit just below their results. CL_GET_PCSTATUS_NOTIFY3 0x00020E0F
    /// pairs with RESULT3 0x00020E10, and NOTIFY4 0x00020E17 pairs with RESULT4 0x00020E18.
    /// </summary>
    public const int SV_GET_PCSTATUS_RESULT = 0x00020E07; //キャラクタステータス応答通知 
    /// <summary>
    /// For the player's own status, the first request CL_MY_PLSTATUS_REQUEST (0x00020E09) lies one
    /// above this notify at 0x00020E08. REQUEST4 (0x00020E12) lies one below NOTIFY4 (0x00020E13).
    /// </summary>
    public const int SV_MY_PLSTATUS_NOTIFY = 0x00020E08; //自キャラクタステータス通知 
    public const int SV_PARTY_STATUS_NOTIFY3 = 0x00020E0C; //パーティメンバステータス通知(三次職Jobチェンジ版) 
    public const int SV_PLSTATUS_NOTIFY3 = 0x00020E0D; //キャラクタステータス通知(三次職Jobチェンジ版) 
    public const int SV_MY_PLSTATUS_NOTIFY3 = 0x00020E0E; //自キャラクタステータス通知(三次職Jobチェンジ版) 
    public const int SV_GET_PCSTATUS_RESULT3 = 0x00020E10; //キャラクタステータス応答通知(三次職Jobチェンジ版) 
    public const int SV_PARTY_STATUS_EXT_NOTIFY = 0x00020E11; //パーティメンバステータス通知(Ext) 
    public const int SV_MY_PLSTATUS_NOTIFY4 = 0x00020E13; //自キャラクタステータス通知(Exp) 
    public const int SV_PLSTATUS_NOTIFY4 = 0x00020E14; //キャラクタステータス通知(Exp版) 
    public const int SV_PARTY_STATUS_NOTIFY4 = 0x00020E16; //パーティメンバステータス通知(Exp更新) 
    public const int SV_GET_PCSTATUS_RESULT4 = 0x00020E18; //キャラクタステータス応答通知(Exp更新) 
    /// <summary>
    /// CL_ITEMLIST_REQUEST is 0x00020E21, one above this notify, which reverses the usual order.
    /// The dress-up pair 0x00020E31→0x00020E32 and the exchange pair 0x00020E33→0x00020E34 follow
    /// the +1 pattern.
    /// </summary>
    public const int SV_ITEMLIST_NOTIFY = 0x00020E20; //アイテムリストインフォメーション通知 
    public const int SV_ITEM_DRESS_UP_COMMAND_RESULT = 0x00020E32; //装備着せ替えコマンド応答 
    public const int SV_ITEM_EXCHANGE_RESULT = 0x00020E34; //アイテム交換結果 
    /// <summary>
    /// RESULT2 at 0x00020E39 is declared here among the item IDs rather than beside the other
    /// status results. Declaration order throughout the class does not follow numeric order.
    /// </summary>
    public const int SV_GET_PCSTATUS_RESULT2 = 0x00020E39; //キャラクタステータス応答通知二次職拡張版 
    /// <summary>
    /// CL_VENDOR_COMMAND_NOTIFY is 0x00020E40. The vendor data, command result and pay-item list
    /// follow at 0x00020E41 through 0x00020E43.
    /// </summary>
    public const int SV_VENDOR_DATA_NOTIFY = 0x00020E41; //バイヤーズバザーブース通知 
    public const int SV_VENDOR_COMMAND_RESULT = 0x00020E42; //バイヤーズバザーコマンド応答 
    public const int SV_VENDOR_PAYITEM_DATA_NOTIFY = 0x00020E43; //バイヤーズバザー選択アイテムリスト通知 
    /// <summary>
    /// CL_BOOK_COMMAND_NOTIFY 0x00020E60 is answered by SV_BOOK_COMMAND_RESULT at 0x00020E61.
    /// </summary>
    public const int SV_BOOKLIST_NOTIFY = 0x00020E50; //辞書リスト通知 
    public const int SV_BOOKPAGELIST_NOTIFY = 0x00020E51; //辞書ページリスト通知 
    public const int SV_BOOKPAGELIST_NOTIFY2 = 0x00020E52; //辞書ページリスト通知（紋章項目＆派閥トークンオーブ対応版） 
    public const int SV_BOOK_COMMAND_RESULT = 0x00020E61; //辞書コマンド応答 
    /// <summary>
    /// The client's friend command is CL_FRIEND_COMMAND_NOTIFY 0x00020E74. The server friend IDs
    /// here are 0x00020E70, 0x00020E76, 0x00020E78 and 0x00020E79.
    /// </summary>
    public const int SV_FRIENDLIST_NOTIFY = 0x00020E70; //フレンドリスト通知 
    public const int SV_FRIEND_MYPAGE_NOTIFY = 0x00020E76; //フレンドマイページ情報通知 
    public const int SV_FRIEND_COMMAND_NOTIFY = 0x00020E78; //フレンドコマンド応答 
    public const int SV_FRIENDLIST2_NOTIFY = 0x00020E79; //フレンドリスト通知2（弱いハート） 
    /// <summary>
    /// The skill IDs are declared out of numeric order; for instance, NOTIFY3 0x00020E87 comes
    /// before SKILLSTATUS 0x00020E81. Skill transfer pairs CL_SUCCESSION_SKILLLIST_REQUEST
    /// 0x00020E82 with the result at 0x00020E83.
    /// </summary>
    public const int SV_SKILLLIST_NOTIFY = 0x00020E80; //スキルリストインフォメーション 
    public const int SV_SKILLLIST_NOTIFY2 = 0x00020E85; //スキルリストインフォメーション2 
    public const int SV_SKILLLIST_NOTIFY3 = 0x00020E87; //スキルリストインフォメーション3 
    public const int SV_SKILLSTATUS_NOTIFY = 0x00020E81; //スキルステータス通知 
    public const int SV_SKILLSTATUS_NOTIFY2 = 0x00020E88; //スキルステータス通知 
    public const int SV_USEDSKILLINFO_NOTIFY = 0x00020E86; //使用スキル情報通知 
    public const int SV_SUCCESSION_SKILLLIST_RESULT = 0x00020E83; //伝達スキルリスト応答 
    public const int SV_ELEMENTALCHARGE_NOTIFY = 0x00020E90; //属性チャージ状況通知 
    public const int SV_NOTICE_EVENT_NOTIFY = 0x00020EA0; //お知らせ情報通知 
    public const int SV_FIRST_NOTICE_EVENT_NOTIFY = 0x00020EA9; //突発お知らせ情報通知 
    /// <summary>
    /// Delivery-counter replies sit one above their requests: 0x00020EB0→0x00020EB1,
    /// 0x00020EB2→0x00020EB3 and 0x00020EB4→0x00020EB5. The later versions follow the same pattern:
    /// CL_DELIVERY_ITEMLIST_REQUEST2 0x00020EB7→RESULT2 0x00020EB8, COMMAND_REQUEST3
    /// 0x00020EBA→RESULT3 0x00020EBB, and NEWINFO 0x00020EBC→0x00020EBD.
    /// </summary>
    public const int SV_DELIVERY_ITEMLIST_RESULT = 0x00020EB1; //受取所アイテムリスト応答 
    public const int SV_DELIVERY_ITEM_COMMAND_RESULT = 0x00020EB3; //受取所アイテムコマンド応答 
    public const int SV_DELIVERY_ITEM_TAKE_DUKIT_RESULT = 0x00020EB5; //預かり所アイテム概要情報取得応答 
    public const int SV_DELIVERY_ITEMLIST_RESULT2 = 0x00020EB8; //受取所アイテムリスト応答ＵＳＥＲ間アイテム追跡対応版 
    public const int SV_DELIVERY_ITEM_COMMAND_RESULT3 = 0x00020EBB; //受取所アイテムコマンド応答ＵＳＥＲ間アイテム追跡対応版 
    public const int SV_DELIVERY_ITEM_NEWINFO_NOTIFY = 0x00020EBD; //預かり所新着情報通知 
    /// <summary>
    /// A client ID is declared among the server IDs; the prefix, not the position in the class,
    /// gives the direction. The request 0x00034000 is answered at 0x00034001, and
    /// SV_SUPPORT_DATA_NORTIFY takes 0x00034002 further down.
    /// </summary>
    public const int CL_SUPPORT_COMMAND_REQUEST = 0x00034000; //サポートコマンド要求 
    public const int SV_SUPPORT_COMMAND_RESULT = 0x00034001; //サポートコマンド応答 
    /// <summary>
    /// Storage replies sit one above their requests: 0x00020EC0→0x00020EC1, 0x00020EC2→0x00020EC3,
    /// and CL_STORAGE_ITEM_COMMAND_REQUEST2 0x00020EC5→RESULT2 0x00020EC6.
    /// </summary>
    public const int SV_STORAGE_ITEMLIST_RESULT = 0x00020EC1; //倉庫アイテムリスト応答 
    public const int SV_STORAGE_ITEM_COMMAND_RESULT = 0x00020EC3; //倉庫アイテムコマンド応答 
    public const int SV_STORAGE_ITEM_COMMAND_RESULT2 = 0x00020EC6; //倉庫アイテムコマンド応答水晶対応版 
    public const int SV_CHALLENGEMAP_OPEN_NOTIFY = 0x00020ED0; //挑戦マップオープン通知 
    public const int SV_INDUCE_INFO_NOTIFY = 0x00020EE0; //急かし情報通知 
    public const int SV_SKILL_GROUP_NOTIFY = 0x00020EF0; //スキルグループ(スキル設定)通知 
    public const int SV_PLAYERONLY_MESSAGE_NOTIFY = 0x00020F00; //会員限定メッセージ通知 
    /// <summary>
    /// The IDs 0x0002F000, 0x0002F010 and 0x0002F020 form their own group.
    /// SV_ITEM_DURABILITY_NORTIFY writes its value as 0x0002f000, and C# hex literals ignore letter
    /// case, so lowercase and uppercase digits give the same number.
    /// </summary>
    public const int SV_ITEM_FORGE_EXP_PROGRESS_NORTIFY = 0x0002F010; //アイテム鍛錬経験値取得通知 
    public const int SV_AUTO_EQUIP_INFO_NORTIFY = 0x0002F020; //オートイコール情報通知 
    /// <summary>
    /// CL_BUFF_DETAILS_COMMAND_NOTIFY 0x00020F10 is answered at 0x00020F11, with the buff-list form
    /// at 0x00020F12. The sorted request NOTIFY2 0x00020F13 is answered by BUFFLIST2 at 0x00020F14.
    /// </summary>
    public const int SV_BUFF_DETAILS_COMMAND_RESULT = 0x00020F11; //詳細バフコマンド応答 
    public const int SV_BUFF_DETAILS_COMMAND_RESULT_BUFFLIST = 0x00020F12; //詳細バフコマンド応答(バフリスト用) 
    public const int SV_BUFF_DETAILS_COMMAND_RESULT_BUFFLIST2 = 0x00020F14; //詳細バフコマンド応答(バフリスト用)(影響度順に並び変え) 
    public const int SV_MISSION_ACTIVE_VARIABLE_DATA_NOTIFY = 0x00020F20; //ミッションアクティブ変数値通知 
    /// <summary>
    /// CL_ADVENTURE_NOTE_QUEST_INFO_REQUEST 0x00020F80 pairs with this ID at 0x00020F81. REQUEST2
    /// 0x00020F86 pairs with RESULT2 0x00020F87, whose record length differs as its comment notes.
    /// </summary>
    public const int SV_ADVENTURE_NOTE_QUEST_INFO_RESULT = 0x00020F81; //冒険手帳クエスト情報応答 
    public const int SV_ADVENTURE_NOTE_QUEST_INFO_RESULT2 = 0x00020F87; //冒険手帳クエスト情報応答(レベル差メーター用)【重要】レコード長が「2」から「3」へと変更されてます 
    public const int SV_ADVENTURE_NOTE_POPUP_NOTIFY = 0x00020F82; //冒険手帳ポップアップ通知 
    public const int SV_OPEN_ADVENTURE_NOTE_QUEST_DETAILS = 0x00020F83; //冒険手帳クエスト詳細オープン 
    public const int SV_OPEN_ADVENTURE_NOTE_QUEST_DETAILS2 = 0x00020F84; //冒険手帳クエスト詳細オープン(レベル差メーター用) 
    /// <summary>
    /// These IDs pair across the 0x0002100x through 0x0002200x groups: CL_INFORMATION_NOTIFY
    /// 0x00021000→0x00021001, CL_RESOURCE_LIST_REQUEST 0x00021100→0x00021101, the pre-download
    /// request 0x00021200→0x00021201, and CL_FILEDATA_REQUEST 0x00022000→0x00022001.
    /// </summary>
    public const int SV_INFORMATION_RESPONSE = 0x00021001; //お知らせ情報応答 
    public const int SV_MAINTENANCE_INFO_NOTIFY = 0x00021010; //メンテナンス情報通知 
    public const int SV_RESOURCE_LIST_RESULT = 0x00021101; //リソースリスト応答 
    public const int SV_PRE_DOWNLOAD_ZONE_RESOURCE_LIST_NOTIFY = 0x00021201; //先読みゾーンリソースリスト通知 
    public const int SV_FILEDATA_RESULT = 0x00022001; //ファイルデータ応答 
    public const int SV_EMOTION_NOTIFY = 0x00022061; //感情表現情報通知 
    /// <summary>
    /// CL_PLAY_DIARY_REQUEST 0x00025500 is answered by this ID at 0x00025501.
    /// </summary>
    public const int SV_PLAY_DIARY_NOTIFY = 0x00025501; //プレイ日記通知 
    public const int SV_MINIMAIL_NOTIFY = 0x00025502; //ミニメール通知 
    //プレイヤーサーチ
    public const int SV_PLSEARCH_RESULT = 0x00025102; //プレイヤーサーチ結果 
    /// <summary>
    /// Player search replies sit one above their requests: CL_PLSEARCH_REQUEST
    /// 0x00025101→0x00025102, and CL_PLSEARCH_SETTING_REQUEST 0x00025103→0x00025104.
    /// </summary>
    public const int SV_PLSEARCH_SETTING_RESULT = 0x00025104; //プレイヤーサーチ設定結果 
    public const int SV_PLSEARCH_NOWSETTING_NOTIFY = 0x00025108; //プレイヤーサーチ現在設定通知 
    public const int SV_PLSEARCH_RESULT2 = 0x00025109; //プレイヤーサーチ結果2（PTR版） 
    //NPCイベント
    public const int SV_NPC_EVENTLIST_NOTIFY = 0x00025200; //NPCイベントリスト通知 
    /// <summary>
    /// NPC event replies sit one above their requests: CL_NPC_ACTION_SELSTART
    /// 0x00025201→0x00025202, and CL_NPC_ACTION_EXE 0x00025204→0x00025205.
    /// </summary>
    public const int SV_NPC_ACTION_RESULT = 0x00025202; //NPCイベントアクション通知 
    public const int SV_NPC_ACTION_EXERESULT = 0x00025205; //NPCイベントアクション実行結果 
    public const int SV_NPC_EVENT_ADD_RESERVED_NOTIFY = 0x00025210; //予約NPCイベント追加通知 
    /// <summary>
    /// Trade replies sit 8 above their requests: CL_TRADE_COMMAND_NOTIFY 0x00025300→0x00025308, and
    /// CL_TRADE_COMMAND_NOTIFY2 0x00025310→0x00025318.
    /// </summary>
    public const int SV_TRADE_COMMAND_NOTIFY = 0x00025308; //取り引きコマンド通知 
    public const int SV_TRADE_COMMAND_NOTIFY2 = 0x00025318; //取り引きコマンド通知2（福袋交友タブ対応）(初回版) 
    //パーティ参加
    public const int SV_PARTYJOIN_START_INQUIRY = 0x00025400; //パーティ参加処理開始問い合わせ 
    /// <summary>
    /// Party join is a three-step exchange. The server asks with 0x00025400, the client answers
    /// with CL_PARTYJOIN_RESULT 0x00025401, and the server reports the outcome with 0x00025402.
    /// </summary>
    public const int SV_PARTYJOIN_RESULT = 0x00025402; //パーティ参加処理結果 
    //マップトラップ
    public const int SV_MAPTRAP_DATA_NOTIFY = 0x00026000; //マップトラップ一覧通知 
    //オプション設定
    public const int SV_OPTION_SETTING_NOTIFY = 0x00027000; //オプション設定通知 
    //スクリプトコマンド
    public const int SV_SCRIPT_COMMAND_NOTIFY = 0x00028008; //スクリプトコマンド通知 
    //クエスト情報
    public const int SV_ACTIVEQUEST_NOTIFY = 0x00029000; //進行中クエスト一覧 
    /// <summary>
    /// The quest IDs pair odd client requests with the next even server reply, for example
    /// CL_QUEST_DETAIL_REQUEST 0x00029001→0x00029002 and CL_QUEST_COMMAND_NOTIFY
    /// 0x00029005→0x00029006.
    /// </summary>
    public const int SV_FINISHEDQUEST_NOTIFY = 0x00029010; //受付済みクエスト一覧 
    public const int SV_QUEST_DETAIL_RESULT = 0x00029002; //クエスト詳細情報 
    public const int SV_QUEST_ALL_RESULT = 0x00029004; //全クエスト一覧 
    public const int SV_QUEST_COMMAND_RESULT = 0x00029006; //クエストコマンド成功値レスポンス
    public const int SV_QUEST_ZONE_NPC_RESULT = 0x00029008; //ゾーン内NPCクエスト情報送信 
    /// <summary>
    /// CL_TRACKING_QUEST_REQUEST 0x00029020 pairs with this ID at 0x00029021. The navigation path
    /// and progress messages follow at 0x00029022 and 0x00029023.
    /// </summary>
    public const int SV_TRACKING_QUEST_RESULT = 0x00029021; //追跡クエストレスポンス 
    public const int SV_TRACKING_QUEST_NAVI_PATH_NOTIFY = 0x00029022; //追跡クエストナビゲーション経路送信 
    public const int SV_TRACKING_QUEST_PROGRESS_INFO_NOTIFY = 0x00029023; //追跡クエスト進行度送信 
    //パーティ招待・傭兵NPC招待
    public const int SV_PARTY_INVITE_REQUEST = 0x00029100; //招待要請 
    /// <summary>
    /// The invite exchange steps by 0x10. The server's request is 0x00029100, the client's result
    /// is 0x00029110, and the server replies with OK at 0x00029120 or NG at 0x00029130.
    /// </summary>
    public const int CL_PARTY_INVITE_RESULT = 0x00029110; //招待結果 
    public const int SV_PARTY_INVITE_RESULT_OK = 0x00029120; //招待結果OK 
    public const int SV_PARTY_INVITE_RESULT_NG = 0x00029130; //招待結果NG 
    public const int SV_PARTY_INVITE_INVITERLEAVE_NOTIFY = 0x00029140; //招待者退室通知 
    //転職
    public const int SV_JOB_CHANGE_LIST_RESULT = 0x0002A002; //転職一覧リスト応答 
    /// <summary>
    /// Job change IDs pair odd requests with the next even reply, for example
    /// CL_JOB_CHANGE_LIST_REQUEST2 0x0002A007→RESULT2 0x0002A008, even though the declarations are
    /// not in numeric order.
    /// </summary>
    public const int SV_JOB_CHANGE_LIST_RESULT2 = 0x0002A008; //転職一覧リスト応答(Jobチェンジ版) 
    public const int SV_JOB_CHANGE_COMMAND_RESULT = 0x0002A004; //転職コマンド応答 
    public const int SV_JOB_SKILL_LIST_RESULT = 0x0002A006; //転職獲得スキルリスト応答 
    //仕様説明
    public const int SV_INSTRUCTION_INFO_NOTIFY = 0x0002B000; //仕様説明情報通知 
    //バイヤーズバザー
    public const int SV_UPDATE_COLLECT_DATA_NOTIFY = 0x0002D000; //更新データ通知 
    //ダイアログ
    public const int SV_DIALOG_DATA_REQUEST_OK = 0x00030002; //ダイアログ要求結果応答 
    /// <summary>
    /// The dialog IDs spread across 0x000300xx (open at 0x00030010, open direct at 0x00030011) and
    /// 0x000301xx–0x000302xx for item registration.
    /// </summary>
    public const int SV_OPENDIALOG_NOTIFY = 0x00030010; //ダイアログオープン通知 
    //ショートカットリスト
    public const int SV_SHORTCUT_LIST_NOTIFY = 0x0002E000; //ショートカットリスト通知 
    /// <summary>
    /// CL_SHORTCUT_LIST_COMMAND_NOTIFY 0x0002E001 is answered by this ID at 0x0002E002.
    /// </summary>
    public const int SV_SHORTCUT_LIST_COMMAND_RESULT = 0x0002E002; //ショートカットリストコマンド応答 
    
    //アイテム耐久値
    public const int SV_ITEM_DURABILITY_NORTIFY = 0x0002f000; //アイテム耐久値通知
    /// <summary>
    /// CL_REPAIR_ITEM_COMMAND_REQUEST 0x00031000 pairs with this result at 0x00031001. The second
    /// repair request takes 0x00031003, after the cost-rate notify at 0x00031002.
    /// </summary>
    public const int SV_REPAIR_ITEM_COMMAND_RESULT = 0x00031001; //修理コマンド応答
    public const int SV_REPAIR_ITEM_COSTRATE_NOTIFY = 0x00031002; //修理費率通知

    /// <summary>
    /// These DIALOG_ IDs carry no SV_ or CL_ prefix, so their names do not show direction. Numeric
    /// registration starts at 0x00030200, and the global form is offset to 0x00030210.
    /// </summary>
    public const int DIALOG_OPENDIRECT_NOTIFY = 0x00030011; //ダイアログ直接オープン通知 
    public const int DIALOG_NUMREGISTER_NOTIFY = 0x00030200; //ダイアログ数値項目登録通知 
    public const int DIALOG_TEXTREGISTER_NOTIFY = 0x00030201; //ダイアログ文字列項目登録通知 
    public const int DIALOG_TEXTLISTREGISTER_NOTIFY = 0x00030202; //ダイアログ文字列リスト項目登録通知 
    public const int DIALOG_GLOBALNUMREGISTER_NOTIFY = 0x00030210; //ダイアロググローバル数値項目登録通知 
    /// <summary>
    /// The account point IDs alternate direction: the server notify is 0x00032000, the client
    /// request is 0x00032001, and the server's reply to that request is 0x00032002.
    /// </summary>
    public const int SV_ACCOUNT_POINT_NOTIFY = 0x00032000; //アカウントポイント通知 
    public const int CL_ACCOUNT_POINT_REQUEST = 0x00032001; //アカウントポイント要求 
    public const int SV_ACCOUNT_POINT_REQUEST_NOTIFY = 0x00032002; //アカウントポイント要求通知 
    public const int SV_CHECK_FREE_POINT_NOTIFY = 0x00033000; //フリーポイント取得可否通知 
    public const int SV_SUPPORT_DATA_NORTIFY = 0x00034002; //サポート情報通知 
    public const int SV_APP_FOOTER_DATA_NOTIFY = 0x00034501; //アプリフッター情報通知 
    /// <summary>
    /// The auto-equip IDs step by 0x100 rather than 1. The command request 0x00035000 pairs with
    /// this ID at 0x00035100, and the save request 0x00035200 pairs with the save result at
    /// 0x00035300.
    /// </summary>
    public const int SV_ITEM_AUTO_EQUIP_COMMAND_RESULT = 0x00035100; //アイテムオートイコールコマンド応答 
    public const int SV_ITEM_AUTO_EQUIP_SAVE_RESULT = 0x00035300; //アイテムオートイコール保存応答 
    public const int SV_AUTO_SKILL_RESULT = 0x00036000; //オートスキル応答 
    public const int SV_USE_ITEM_RESULT = 0x00036100; //使用アイテム結果という
    public const int SV_MINIMAP_MASK_INFO = 0x00037000; //ミニマップマスク情報通知 
    public const int SV_AUTO_PARTY_DIALOG_REQUEST = 0x00039000; //自動パーティダイアログ要請 
    public const int SV_SNS_GUILD_LIST_NOTIFY = 0x0003B000; //SNS_ギルドリスト通知 
    public const int SV_SNS_GUILD_DETAIL_NOTIFY = 0x0003B001; //SNS_ギルド詳細通知 
    public const int SV_SNS_GUILD_COMMAND_NOTIFY = 0x0003B003; //SNS_ギルドコマンド通知応答 
    /// <summary>
    /// The boss IDs use the 0x0006 high word, and client commands slot between the server IDs at
    /// 0x00060002 and 0x00060009. RESULT_NOTIFY2 (0x0006000C) is declared before 0x0006000A and
    /// 0x0006000B.
    /// </summary>
    public const int SV_BOSS_APPEARANCE_NOTIFY = 0x00060001; //ボス登場通知 
    public const int SV_BOSS_REQ_COOP_NOTIFY = 0x00060003; //ボス共闘要請通知 
    public const int SV_BOSS_IN_APPEARANCE_NOTIFY = 0x00060004; //ボス脚色開始通知 
    public const int SV_BOSS_LEAVE_NOTIFY = 0x00060005; //ボス長期到達通知 
    public const int SV_BOSS_REQ_COOP_RELEASE_NOTIFY = 0x00060006; //ボス共闘要請解除通知 
    public const int SV_BOSS_BATTLE_START_NOTIFY = 0x00060007; //ボス戦開始通知 
    public const int SV_BOSS_BATTLE_RESULT_NOTIFY = 0x00060008; //ボス戦結果通知 
    public const int SV_BOSS_BATTLE_RESULT_NOTIFY2 = 0x0006000C; //ボス戦結果通知2 
    public const int SV_BOSS_WARP_EFFECT_NOTIFY = 0x0006000A; //ボス転送効果通知 
    public const int SV_BOSS_APPEARANCE_EXP_NOTIFY = 0x0006000B; //ボス登場経験値通知 
    /// <summary>
    /// The SNS friend IDs alternate direction: the server list is 0x0003A000, the client command is
    /// 0x0003A001, and the server's reply is 0x0003A002.
    /// </summary>
    public const int SV_SNS_FRIEND_LIST_NOTIFY = 0x0003A000; //SNS_フレンドリスト通知 
    public const int SV_SNS_FRIEND_COMMAND_NOTIFY = 0x0003A002; //SNS_フレンドコマンド通知応答 
    /// <summary>
    /// This GM ID uses its own 0x3000 high word. It still fits in int, whose largest value is
    /// 0x7FFFFFFF, but an ID of 0x80000000 or above cannot be assigned to a const int without an
    /// unchecked cast.
    /// </summary>
    public const int SV_GM_AREAWARPLIST_NOTIFY = 0x30000001; //GM用エリアワープリスト通知
    /// <summary>
    /// The paid-revive IDs pair with client requests one below them: 0x00040001→0x00040002 and
    /// 0x00040003→0x00040004.
    /// </summary>
    public const int SV_PAY_REVIVE_DATA_NOTIFY  = 0x00040002; //課金復活データ通知
    public const int SV_BUY_REVIVE_COMMAND_RESULT = 0x00040004; //購入復活コマンド応答
    /// <summary>
    /// The boost and instant-use items follow the same pattern in the 0x0005 high word:
    /// 0x00050001→0x00050002 and 0x00050003→0x00050004.
    /// </summary>
    public const int SV_BOOSTITEM_USED_AT_ONCE_LIST_RESULT = 0x00050002; //ブースト系使用即時アイテムリスト応答
    public const int SV_ITEM_USED_AT_ONCE_RESULT = 0x00050004; //使用アイテム(即時)(結果)

    /// <summary>
    /// The treasure-box info notify is 0x00070001. CL_TREASURE_BOX_COMMAND_REQUEST 0x00070002 is
    /// answered by the command result at 0x00070003.
    /// </summary>
    public const int SV_TREASURE_BOX_INFO_NOTIFY = 0x00070001; //宝箱情報通知
    public const int CL_TREASURE_BOX_COMMAND_REQUEST = 0x00070002; //宝箱コマンド要求
    public const int SV_TREASURE_BOX_COMMAND_RESULT = 0x00070003; //宝箱コマンド結果通知
    public const int SV_TREASURE_BOX_OPEN_RESULT_NOTIFY = 0x00070004; //宝箱オープン結果通知
    public const int SV_TREASURE_BOX_FORGE_RESULT_NOTIFY = 0x00070005; //宝箱鍛錬結果通知
    public const int SV_TREASURE_BOX_HAVE_PAY_ITEM_NUM_NOTIFY = 0x00070006; //宝箱使用有料アイテム所持数通知

    public const int SV_CHANGE_MOVE_SPEED_NOTIFY = 0x00080001; //移動速度変更指示通知

    /// <summary>
    /// The item-data sync IDs use the 0x000D high word, with the list at 0x000D0001 and the
    /// operation at 0x000D0002.
    /// </summary>
    public const int SV_SYNC_ITEMDATA_LIST_NOTIFY = 0x000D0001;  //アイテムデータ差し替えリスト通知
    public const int SV_SYNC_ITEMDATA_OPERATION_NOTIFY = 0x000D0002;  //アイテムデータ操作通知


    /// <summary>
    /// The three server IDs 0x000C0001 through 0x000C0003 are followed by the client's
    /// participation notify at 0x000C0004, declared further down.
    /// </summary>
    public const int SV_WORLD_EVENT_PARTICIPANT_NOTIFY = 0x000C0001;  //世界滅亡イベント参加者通知
    public const int SV_WORLD_EVENT_START_NOTIFY = 0x000C0002;  //世界滅亡イベント開始通知
    public const int SV_WORLD_EVENT_END_NOTIFY = 0x000C0003;  //世界滅亡イベント終了通知

    /// <summary>
    /// The designation IDs pair with client requests one below them: CL_MY_DESIGNATION_LIST_REQUEST
    /// 0x000E0001→0x000E0002, and CL_DESIGNATION_CHANGE_REQUEST 0x000E0003→0x000E0004.
    /// </summary>
    public const int SV_YOUR_DESIGNATION_LIST_NOTIFY = 0x000E0002;  //あなたの称号リスト通知
    public const int SV_DESIGNATION_CHANGE_RESULT_NOTIFY = 0x000E0004;  //称号装着結果通知
    public const int SV_DESIGNATION_NEW_NOTIFY = 0x000E0005;  //新規称号獲得通知

    /// <summary>
    /// Here the server's menu data comes first at 0x000F0001, and the client's layered warp request
    /// follows at 0x000F0002.
    /// </summary>
    public const int SV_AREA_WARP_MENU_DATA_NOTIFY = 0x000F0001; //エリアワープメニューデータ通知
    public const int CL_AREA_WARP_WITH_ROND_REQUEST = 0x000F0002; //レイヤー付きエリアワープ要求

    /// <summary>
    /// This result uses 0x00020F30 and is declared apart from CL_ITEM_COMMAND_NOTIFY 0x00020E30.
    /// </summary>
    public const int SV_ITEM_COMMAND_RESULT = 0x00020F30; //アイテムコマンド結果

    /// <summary>
    /// The reinforce and limit-break IDs run server, client, server:
    /// 0x00100000→0x00100001→0x00100002, and likewise 0x00100003→0x00100004→0x00100005.
    /// </summary>
    public const int SV_REINFORCE_SETTING_NOTIFY = 0x00100000; //強化コマンド要求
    public const int SV_REINFORCE_COMMAND_RESULT = 0x00100002; //強化コマンド応答
    public const int SV_LIMIT_BREAK_SETTING_NOTIFY = 0x00100003; //レアリミットブレイクコマンド要求
    public const int SV_LIMIT_BREAK_COMMAND_RESULT = 0x00100005; //レアリミットブレイクコマンド応答
    public const int SV_RARE_TABLE_NOTIFY = 0x00100006; //レア度テーブル通知

    /// <summary>
    /// Gacha IDs group per operation in the 0x0011 high word. For play, the client request is
    /// 0x00110011, the server answer 0x00110012, the server response 0x00110013, and the client's
    /// answer back 0x00110014. Bonus retrieval repeats this pattern at 0x00110021 through
    /// 0x00110024.
    /// </summary>
    public const int SV_ITEM_GACHA_INFO_REQUEST_ANSWER = 0x00110002; //アイテムガチャ情報要求応答
    public const int SV_ITEM_GACHA_INFO_NOTIFY = 0x00110003; //アイテムガチャ情報通知
    public const int SV_ITEM_GACHA_LIST_REQUEST_ANSWER = 0x00110005; //アイテムガチャリスト要求応答
    public const int SV_ITEM_GACHA_LIST_NOTIFY = 0x00110006; //アイテムガチャリスト通知
    public const int SV_ITEM_GACHA_PLAY_REQUEST_ANSWER = 0x00110012; //アイテムガチャプレイ要求応答
    public const int SV_ITEM_GACHA_PLAY_RESPONSE = 0x00110013; //アイテムガチャプレイ回答
    public const int SV_ITEM_GACHA_BONUS_GET_ITEM_REQUEST_ANSWER = 0x00110022; //アイテムガチャボーナス受取要求応答
    public const int SV_ITEM_GACHA_BONUS_GET_ITEM_RESPONSE = 0x00110023; //アイテムガチャボーナス受取回答

    /// <summary>
	/// クライアント(C)→サーバ(S)のコマンドパケット
	/// </summary>
    public const int CL_LOGIN_REQUEST = 0x00010003; //ログイン要求    
    public const int CL_HEARTBEAT_NOTIFY = 0x00010020; //ハートビート通知    
    /// <summary>
    /// This ID is answered by SV_CHARACTER_LIST_NOTIFY one above it at 0x00010031.
    /// </summary>
    public const int CL_CHARACTER_LIST_REQUEST = 0x00010030; //キャラクタインデックス要求    
    public const int CL_CHARACTER_CREATE_REQUEST = 0x00010032; //キャラクタ新規作成要求    
    public const int CL_CHARACTER_DELETE_REQUEST = 0x00010034; //キャラクタ削除要求    
    public const int CL_CHARACTER_SELECT_REQUEST = 0x00010036; //キャラクタ選択要求    
    public const int CL_CHARACTER_CHANGE_NAME_REQUEST = 0x00010038; //キャラクタ名変更要求    
    /// <summary>
    /// This server ID is declared inside the client-to-server group. Its value 0x00010039 is one
    /// above its request at 0x00010038.
    /// </summary>
    public const int SV_CHARACTER_CHANGE_NAME_RESULT = 0x00010039; //キャラクタ名変更応答    
    public const int CL_CHARACTER_LIST_REQUEST2 = 0x0001003A; //キャラクタインデックス要求(バリアントタイプ指定版)    
    public const int CL_ACCOUNT_ACTION_NOTIFY = 0x0001003C; //アカウント行動要求   	
    public const int CL_AREAWARP_REQUEST = 0x00020007; //エリアワープ要求    
    public const int CL_AREAWARP_CANCEL_REQUEST = 0x0002000A; //エリアワープキャンセル要求   	
    /// <summary>
    /// This client position ID uses a CLIENT_ prefix instead of CL_.
    /// </summary>
    public const int CLIENT_POSITION_NOTIFY = 0x00020010; //位置通知    
    public const int CL_CHAT_MESSAGE_REQUEST = 0x00020202; //チャットメッセージ要求    
    public const int CL_FIXEDCHAT_MESSAGE_REQUEST = 0x00020203; //定型文チャットメッセージ要求    
    public const int CL_JOINCHAT_MESSAGE_REQUEST = 0x00020204; //加入チャットメッセージ要求    
    public const int CL_WHISPER_REQUEST = 0x00020205; //耳打ちメッセージ要求    
    public const int CL_FIXEDCHAT_MESSAGE_ID_REQUEST = 0x00020206; //定型文ID要求    
    public const int CL_EMOTE_MESSAGE_REQUEST = 0x00020208; //エモートメッセージ要求    
    public const int CL_INFORMATION_NOTIFY = 0x00021000; //お知らせ情報要求    
    public const int CL_RESOURCE_LIST_REQUEST = 0x00021100; //リソースリスト要求
    /// <summary>
    /// The plain and Ex action commands are separate IDs, 0x00020300 and 0x00020301.
    /// </summary>
    public const int CL_ACTION_COMMAND_NOTIFY = 0x00020300; //行動コマンド通知    
    public const int CL_ACTION_COMMAND_EX_NOTIFY = 0x00020301; //行動コマンド通知(Ex)    
    public const int CL_PARTY_STATUS_REQUEST = 0x00020E03; //パーティメンバステータス要求    
    public const int CL_MY_PLSTATUS_REQUEST = 0x00020E09; //自キャラクタステータス要求    
    public const int CL_MY_PLSTATUS_REQUEST3 = 0x00020E0A; //自キャラクタステータス要求(二次職Jobチェンジ版)    
    public const int CL_PARTY_STATUS_REQUEST3 = 0x00020E0B; //パーティメンバステータス要求(三次職Jobチェンジ版)    
    public const int CL_ITEMLIST_REQUEST = 0x00020E21; //アイテムリスト要求    
    public const int CL_ITEM_COMMAND_NOTIFY = 0x00020E30; //アイテムコマンド通知    
    public const int CL_ITEM_DRESS_UP_COMMAND_NOTIFY = 0x00020E31; //装備着せ替えコマンド要求    
    public const int CL_ITEM_EXCHANGE_NOTIFY = 0x00020E33; //アイテム交換通知    
    public const int CL_VENDOR_COMMAND_NOTIFY = 0x00020E40; //バイヤーズバザーコマンド要求    
    public const int CL_BOOK_COMMAND_NOTIFY = 0x00020E60; //辞書コマンド要求    
    public const int CL_FRIEND_COMMAND_NOTIFY = 0x00020E74; //フレンドコマンド要求    
    public const int CL_GET_PCSTATUS_NOTIFY = 0x00020E04; //キャラクタステータス要求    
    public const int CL_GET_PCSTATUS_NOTIFY3 = 0x00020E0F; //キャラクタステータス要求(三次職Jobチェンジ版)    
    public const int CL_MY_PLSTATUS_REQUEST4 = 0x00020E12; //自キャラクタステータス要求(Ext拡張版)    
    public const int CL_PARTY_STATUS_REQUEST4 = 0x00020E15; //パーティメンバステータス要求(Ext拡張版)    
    public const int CL_GET_PCSTATUS_NOTIFY4 = 0x00020E17; //キャラクタステータス要求(Ext拡張版)    
    public const int CL_BUFF_DETAILS_COMMAND_NOTIFY = 0x00020F10; //詳細バフコマンド要求    
    public const int CL_BUFF_DETAILS_COMMAND_NOTIFY2 = 0x00020F13; //詳細バフコマンド要求(影響度順に並び替え込み)
    public const int CL_ADVENTURE_NOTE_QUEST_INFO_REQUEST = 0x00020F80; //冒険手帳クエスト情報要求    
    public const int CL_ADVENTURE_NOTE_QUEST_INFO_REQUEST2 = 0x00020F86; //冒険手帳クエスト情報要求（レベル差メーター用）【重要】レコード長が「2」から「3」へと変更されてます    
    public const int CL_OPEN_ADVENTURE_NOTE_QUEST_DETAILS_REQUEST = 0x00020F85; //冒険手帳クエスト詳細オープン要求
    public const int CL_DRAWOBJECTMANAGER_RENEWREQUEST = 0x10000100; //地形オブジェクトの読み込みパラメータ要求    
    public const int CL_DRAWOBJECTMANAGER_RENEWREQUEST2 = 0x10000102; //地形オブジェクト(拡張版)の読み込みパラメータ要求    
    public const int CL_DRAWOBJECTMANAGER_RENEWREQUEST3 = 0x10000104; //地形オブジェクト(拡張版+足跡追加)の読み込みパラメータ要求    
    public const int CL_DRAWOBJECTMANAGER_RENEWREQUEST4 = 0x10000107; //地形オブジェクト(拡張版+足跡追加+エリアID追加)の読み込みパラメータ要求
	/// <summary>
	/// サーバ(S)→クライアント(C)のコマンドパケット
	/// </summary>
    public const int SV_CHARAPOSLIST_NOTIFY = 0x10000201; //安全な場所のリスト通知    
    /// <summary>
    /// This base dialog register ID, 0x00030100, lies below the typed register IDs that start at
    /// 0x00030200.
    /// </summary>
    public const int DIALOG_REGISTER_NOTIFY = 0x00030100; //ダイアログ項目登録通知
	/// <summary>
	/// 特殊コマンドパケット
	/// </summary>  
    public const int CL_LOGOUTREQUEST_NOTIFY = 0x00010005; //ログアウト要求通知    
    /// <summary>
    /// The retry form is a separate ID (0x00010009) from the normal logout notify (0x00010005), so
    /// receivers distinguish the two by value.
    /// </summary>
    public const int CL_LOGOUTREQUEST_NOTIFY_NO_CTRL = 0x00010009; //ログアウト要求通知(リトライ用)
    public const int CL_ONMAP_READY_NOTIFY = 0x0002000B; //オンマップ準備通知    
    public const int CL_PRE_DOWNLOAD_ZONE_RESOURCE_LIST_REQUEST = 0x00021200; //先読みゾーンリソースリスト要求    
    public const int CL_FILEDATA_REQUEST = 0x00022000; //ファイルデータ要求    
    /// <summary>
    /// Quick login alone uses the 0x2000 high word.
    /// </summary>
    public const int CL_QUICKLOGIN_REQUEST = 0x20000000; //高速ログイン要求    
    public const int CL_ONMAP_REQUEST = 0x00020005; //オンマップ要求    
    public const int CL_ZONE_CHANGE_REQUEST_RESULT_OK = 0x00010008; //ゾーンチェンジ要求結果OK    
    public const int CL_GETCONTENT_REQUEST = 0x00023000; //ゲームコンテンツ要求
    public const int CL_PLSEARCH_REQUEST = 0x00025101; //プレイヤーサーチ要求
    public const int CL_PLSEARCH_SETTING_REQUEST = 0x00025103; //プレイヤーサーチ設定要求
    public const int CL_NPC_ACTION_SELSTART = 0x00025201; //NPCイベント選択開始
    /// <summary>
    /// These two NPC start variants (0x00025208 and 0x00025209) are alternatives to
    /// CL_NPC_ACTION_SELSTART at 0x00025201.
    /// </summary>
    public const int CL_NPC_ACTION_SELSTART_EVENT_ID_STR = 0x00025208; //NPCイベント選択開始(イベントID文字列版)
    public const int CL_NPC_ACTION_RESERVED_EVENT_ID_STR = 0x00025209; //NPCイベント選択開始(予約用イベントID指定版)
    public const int CL_NPC_ACTION_LOGING_NORTIFY = 0x00025240; //NPC行動ログ送信要求
    public const int CL_NPC_ACTION_EXE = 0x00025204; //NPCイベントアクション実行
    /// <summary>
    /// The emotion request is in the 0x00025xxx range, while SV_EMOTION_NOTIFY uses 0x00022061.
    /// </summary>
    public const int CL_PLEMOTION_REQUEST = 0x00025260; //プレイヤー感情表現要求
    public const int CL_PLAY_DIARY_REQUEST = 0x00025500; //プレイ日記要求
    public const int CL_TRADE_COMMAND_NOTIFY = 0x00025300; //取り引きコマンド通知
    public const int CL_TRADE_COMMAND_NOTIFY2 = 0x00025310; //取り引きコマンド通知2（福袋交友タブ対応）（初回版）
	/// <summary>
	/// 参加操作
	/// </summary>
    public const int CL_PARTYJOIN_RESULT = 0x00025401; //パーティ参加処理結果
    /// <summary>
    /// The client script command is 0x00028000, and the server's script notify is 0x00028008.
    /// </summary>
    public const int CL_SCRIPT_COMMAND_NOTIFY = 0x00028000; //スクリプトコマンド通知
    public const int CL_QUEST_DETAIL_REQUEST = 0x00029001; //クエスト詳細情報要求
    public const int CL_QUEST_ALL_REQUEST = 0x00029003; //全クエスト一覧要求
    public const int CL_QUEST_COMMAND_NOTIFY = 0x00029005; //クエストコマンド通知
    public const int CL_QUEST_ZONE_NPC_REQUEST = 0x00029007; //ゾーン内NPC情報要求 
    public const int CL_TRACKING_QUEST_REQUEST = 0x00029020; //追跡クエスト要求
    public const int CL_SUCCESSION_SKILLLIST_REQUEST = 0x00020E82; //伝達スキルリスト要求
    public const int CL_SUCCESSION_SKILL_COMMAND_NOTIFY = 0x00020E84; //伝達スキルコマンド通知
   	/// <summary>
	/// 受取所
	/// </summary>
    public const int CL_DELIVERY_ITEMLIST_REQUEST = 0x00020EB0; //受取所アイテムリスト要求
    public const int CL_DELIVERY_ITEM_COMMAND_REQUEST = 0x00020EB2; //受取所アイテムコマンド要求
    public const int CL_DELIVERY_ITEM_TAKE_DUKIT_REQUEST = 0x00020EB4; //預かり所アイテム概要情報取得要求
    /// <summary>
    /// The 0x00020EB7 value just above this ID belongs to another client request, not to a reply
    /// for this one.
    /// </summary>
    public const int CL_DELIVERY_ITEM_COMMAND_REQUEST2 = 0x00020EB6; //受取所アイテムコマンド要求(重量アイテムご購入可対応版)
    public const int CL_DELIVERY_ITEMLIST_REQUEST2 = 0x00020EB7; //受取所アイテムリスト要求ＵＳＥＲ間アイテム追跡対応版
    public const int CL_DELIVERY_ITEMLIST_REQUEST3 = 0x00020EB9; //受取所アイテムリスト要求ＵＳＥＲ間アイテム追跡対応版（PTR情報追加）
    public const int CL_DELIVERY_ITEM_COMMAND_REQUEST3 = 0x00020EBA; //受取所アイテムコマンド要求ＵＳＥＲ間アイテム追跡対応版
    public const int CL_DELIVERY_ITEM_NEWINFO_REQUEST = 0x00020EBC; //預かり所新着情報要求
    public const int CL_STORAGE_ITEMLIST_REQUEST = 0x00020EC0; //倉庫アイテムリスト要求
    public const int CL_STORAGE_ITEM_COMMAND_REQUEST = 0x00020EC2; //倉庫アイテムコマンド要求
    public const int CL_STORAGE_ITEMLIST_REQUEST2 = 0x00020EC4; //倉庫アイテムリスト要求（水晶対応版）
    public const int CL_STORAGE_ITEM_COMMAND_REQUEST2 = 0x00020EC5; //倉庫アイテムコマンド要求（水晶対応版）
    public const int CL_JOB_CHANGE_LIST_REQUEST = 0x0002A001; //転職一覧リスト要求
    public const int CL_JOB_CHANGE_LIST_REQUEST2 = 0x0002A007; //転職一覧リスト要求(Jobチェンジ版)
    public const int CL_JOB_CHANGE_COMMAND_NOTIFY = 0x0002A003; //転職コマンド通知
    public const int CL_JOB_SKILL_LIST_REQUEST = 0x0002A005; //転職獲得スキルリスト要求
    /// <summary>
    /// The game-state notify (0x0002C000), its retry form (0x0002C001) and its retry cancel
    /// (0x0002C002) each have their own ID.
    /// </summary>
    public const int CL_LAST_GAME_STATE_NOTIFY = 0x0002C000; //ゲーム中断状態通知
    public const int CL_LAST_GAME_STATE_EX_NOTIFY_NO_CTRL = 0x0002C001; //ゲーム中断状態通知(リトライ用)
    public const int CL_LAST_GAME_STATE_EX_NOTIFY_CANCEL_NO_CTRL = 0x0002C002; //ゲーム中断状態通知キャンセル(リトライ用)
    public const int CL_SHORTCUT_LIST_COMMAND_NOTIFY = 0x0002E001; //ショートカットリストコマンド通知
    /// <summary>
    /// This client reply at 0x00020F01 sits one above SV_PLAYERONLY_MESSAGE_NOTIFY at 0x00020F00.
    /// </summary>
    public const int CL_PLAYERONLY_MESSAGE_RESPONSE = 0x00020F01; //プレイヤーオンリーメッセージ応答
    //耐久値修理
    public const int CL_REPAIR_ITEM_COMMAND_REQUEST = 0x00031000; //耐久値修理コマンド要求
    //修理オール
    public const int CL_REPAIR_ITEM_COMMAND_REQUEST2 = 0x00031003; //修理コマンド要求その②
    public const int CL_ITEM_AUTO_EQUIP_COMMAND_REQUEST = 0x00035000; //アイテムオートイコールコマンド要求
    public const int CL_ITEM_AUTO_EQUIP_SAVE_REQUEST = 0x00035200; //アイテムオートイコール保存要求
    /// <summary>
    /// The client minimap mask notify uses 0x00038000, and the server mask info uses 0x00037000.
    /// </summary>
    public const int CL_OPEN_MINIMAP_MASK_NOTIFY = 0x00038000; //ミニマップマスク通知
    public const int CL_SNS_FRIEND_COMMAND_NOTIFY = 0x0003A001; //SNS_フレンドコマンド通知

    public const int CL_PAY_REVIVE_DATA_REQUEST = 0x00040001; //課金復活データ要求
    public const int CL_BUY_REVIVE_COMMAND_NOTIFY = 0x00040003; //購入復活コマンド通知
    public const int CL_BOSS_CHALLENGE_COMMAND_NOTIFY = 0x00060002; //ボス挑戦コマンド通知
    public const int CL_BOSS_REQ_COOP_COMMAND_NOTIFY = 0x00060009; //ボス共闘要請コマンド通知

    public const int CL_BOOSTITEM_USED_AT_ONCE_LIST_REQUEST = 0x00050001; //ブースト系使用即時アイテムリスト要求
    public const int CL_ITEM_USED_AT_ONCE_REQUEST = 0x00050003; //使用アイテム即時要求

    public const int CL_CHANGE_GAMEMODE_REQUEST = 0x00090001; //ゲームモード変更要求
    /// <summary>
    /// These two server IDs, at 0x000A0001 and 0x000B0001, are declared among the client IDs.
    /// </summary>
    public const int SV_MY_HATE_LIST_NOTIFY = 0x000A0001; //自キャラのヘイトリスト通知
    public const int SV_CHANGE_BGM_NOTIFY = 0x000B0001; //BGM変更指示通知

    public const int CL_WORLD_EVENT_PARTICIPATION_NOTIFY = 0x000C0004;  //世界滅亡イベント参加通知

    public const int CL_MY_DESIGNATION_LIST_REQUEST = 0x000E0001;  //自分の称号一覧要求
    public const int CL_DESIGNATION_CHANGE_REQUEST = 0x000E0003;  //称号装着指示

    public const int CL_REINFORCE_COMMAND_REQUEST = 0x00100001; //強化コマンド通知
    public const int CL_LIMIT_BREAK_COMMAND_REQUEST = 0x00100004; //リアリミットブレイクコマンド通知

    public const int CL_ITEM_GACHA_INFO_REQUEST = 0x00110001; //アイテムガチャ情報要求
    public const int CL_ITEM_GACHA_LIST_REQUEST = 0x00110004; //アイテムガチャリスト要求
    public const int CL_ITEM_GACHA_PLAY_REQUEST = 0x00110011; //アイテムガチャプレイ要求
    public const int CL_ITEM_GACHA_PLAY_RESPONSE_ANSWER = 0x00110014; //アイテムガチャプレイ回答応答
    public const int CL_ITEM_GACHA_BONUS_GET_ITEM_REQUEST = 0x00110021; //アイテムガチャボーナス受取要求
    public const int CL_ITEM_GACHA_BONUS_GET_ITEM_RESPONSE_ANSWER = 0x00110024; //アイテムガチャボーナス受取回答応答

    /// <summary>
    /// Party matching pairs odd client requests with the next even reply: 0x00029201→0x00029202,
    /// 0x00029203→0x00029204 and 0x00029205→0x00029206. The status notify is 0x00029207 and the
    /// debug report is 0x00029210.
    /// </summary>
    public const int CL_PARTY_MATCHING_AREA_LIST_REQUEST = 0x00029201; //パーティマッチングエリアリスト要求
    public const int SV_PARTY_MATCHING_AREA_LIST_RESULT = 0x00029202; //パーティマッチングエリアリスト応答
    public const int CL_PARTY_MATCHING_JOIN_REQUEST = 0x00029203; //パーティマッチング参加要求
    public const int SV_PARTY_MATCHING_JOIN_RESULT = 0x00029204; //パーティマッチング参加応答
    public const int CL_PARTY_MATCHING_WITHDRAW_REQUEST = 0x00029205; //パーティマッチング離脱要求
    public const int SV_PARTY_MATCHING_WITHDRAW_RESULT = 0x00029206; //パーティマッチング離脱応答
    public const int SV_PARTY_MATCHING_STATUS_NOTIFY = 0x00029207; //パーティマッチングステータス通知
    public const int CL_PARTY_MATCHING_DEBUG_REPORT = 0x00029210; //パーティマッチングデバッグ通知
}
}

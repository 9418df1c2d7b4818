/*
 * Maps IMAGE_NO values to atlas positions and sizes, and supplies Unity textures for them. The
 * enum value alone fixes the position: value / 256 is the atlas file, and inside a file the cells
 * form a 16x16 grid of 128-pixel squares. Sizes come from the SIZES table, which is parsed on
 * first use; values it does not list default to 32x32. Atlas pages and per-image textures are made
 * on demand and cached in static collections. imageAt reverses the mapping, from a page texture
 * and pixel position back to an IMAGE_NO value, which GuiManager uses when emitting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace drawLib
{
	/// <summary>
	/// UI 画像の表. 各画像はアトラス (256 枚で 1 ファイル) の 128 ピクセル升目に置く.
	/// </summary>
	// 絵の無い画像は、表の大きさを持つ空のテクスチャ (名前は IMAGE_NO の名前) になる.
	public class GuiImage
	{
		/// <summary>
		/// Images per atlas file: 16 columns by 16 rows.
		/// </summary>
		private const int PAGE = 256;
		private const int CELL = 128;
		// "名前 幅 高さ", "名前*個数 幅 高さ" は続き番号の画像
		private const string SIZES =
			"ACCESS_PCT_BAR 200 4|ADV_ICON_BOOK 32 32|AU_GUIDANCE_BUTTON 100 100|AU_GUIDANCE_MARK 32 32|" +
			"BAR_ELEM_MAX_B 60 10|BAR_ELEM_MAX_Y 60 10|BODY_ICON_START 40 40|BODY_ICON_HEAD 40 40|" +
			"BODY_ICON_LEFT_ARM 40 40|BODY_ICON_WAIST 40 40|BODY_ICON_LEG 40 40|BODY_ICON_BACK 40 40|" +
			"BODY_ICON_SHOULDER 40 40|BODY_ICON_RING 40 40|BTN_CHANGE_TO_ADVENTURE 120 60|" +
			"BTN_CHANGE_TO_DRAGONTOWER 120 60|BTN_CHARA_CREATE 240 64|BTN_CHARA_RELOAD 80 64|" +
			"BTN_CREATE_ACCOUNT_LEFT 16 48|BTN_CREATE_ACCOUNT_LEFT_ON 16 48|BTN_CREATE_ACCOUNT_CENTER 16 48|" +
			"BTN_CREATE_ACCOUNT_CENTER_ON 16 48|BTN_CREATE_ACCOUNT_RIGHT 16 48|BTN_CREATE_ACCOUNT_RIGHT_ON 16 48|" +
			"BTN_DATA_TRANSFER 100 100|BTN_DELETE 120 60|BTN_GAMESTART 240 64|BTN_INFORMATION 64 64|" +
			"BTN_RECOMMEND_APP 64 64|BTN_SERVER_SELECT 300 60|BURST_PARTY_EFFECT 32 32|BUTTON_ITEM_SHOP 64 64|" +
			"BUTTON_TARGET_SELECT_PARTY 200 60|CHARAMAKE_BUTTON_BASE 240 60|CHARAMAKE_TITLE_BASE 480 60|" +
			"CHARASEL_AREA_NAME_BASE 200 32|CHARASEL_NAME_BASE_BLACK 300 48|CHARASEL_NAME_BASE_RED 300 48|" +
			"CHARASEL_SERVER_NAME_BASE 300 50|CHARASEL_SERVER_NAME_FRAME_TL 16 16|" +
			"CHARASEL_SERVER_NAME_FRAME_TC 16 16|CHARASEL_SERVER_NAME_FRAME_TR 16 16|" +
			"CHARASEL_SERVER_NAME_FRAME_CL 16 16|CHARASEL_SERVER_NAME_FRAME_CC 16 16|" +
			"CHARASEL_SERVER_NAME_FRAME_CR 16 16|CHARASEL_SERVER_NAME_FRAME_BL 16 16|" +
			"CHARASEL_SERVER_NAME_FRAME_BC 16 16|CHARASEL_SERVER_NAME_FRAME_BR 16 16|CHATMODE_TEXT 120 40|" +
			"CHECKBOX_CHECK 40 40|CHECKBOX_ON 40 40|CHRMAKE_BACK 120 56|CHRMAKE_CHARA_MAKE 240 48|" +
			"CHRMAKE_CHARA_SELECT 240 48|CHRMAKE_INDEX_BASE 300 50|CHRMAKE_INDEX_MARK_L 24 32|" +
			"CHRMAKE_INDEX_MARK_R 24 32|CHRMAKE_ROT_LEFT 64 64|CHRMAKE_ROTATE_LEFT_SEL 64 64|" +
			"CHRMAKE_ROT_RIGHT 64 64|CHRMAKE_ROTATE_RIGHT_SEL 64 64|COMBINE_ITEM_FRAME 64 64|COMBINE_MARK_X 24 24|" +
			"COMBINE_RELEASE_TUBO 96 96|COMBINE_TUBO 96 96|ENEMY_HP_FRAME 200 16|EQUIP_MARK_LEFT 12 20|" +
			"EQUIP_MARK_RIGHT 12 20|EQUIP_MINIICON 20 20|EQUIP_OTHER_MINIICON 20 20|EQUIP_PARTS_R_HAND 48 48|" +
			"EQUIP_PARTS_L_HAND 48 48|EQUIP_PARTS_HEAD 48 48|EQUIP_PARTS_BODY 48 48|EQUIP_PARTS_LEG 48 48|" +
			"EQUIP_PARTS_BACK 48 48|EQUIP_PARTS_SHOULDER 48 48|EQUIP_PARTS_RING 48 48|GAME_LINK_ICON 64 64|" +
			"ICON_OTHER_BASE2 48 48|ICON_OTHER_BASE2_COVER 36 36|ITEM_EP_BAR 110 24|ITEM_EXP_BAR 110 24|" +
			"ITEM_HAVE_ITEM 120 32|ITEM_PARAM_ARRAW_UP 12 16|ITEM_PARAM_ARRAW_DOWN 12 16|ITEM_PARAM_FRAME 120 70|" +
			"ITEM_SHORTCUT_REGIST 40 40|ITEM_SHORTCUT_REGIST_A1 40 40|ITEM_SHORTCUT_REGIST_A2 40 40|" +
			"JOBCHANGE_BASE 440 72|MAINUI_HEIGHT_COL_BAR_G 105 8|MAINUI_HEIGHT_COL_BAR_R 105 8|" +
			"MAINUI_HEIGHT_COL_BAR_Y 105 8|MAIN_ARROW_UP 40 24|MAIN_ARROW_DOWN 40 24|MAIN_ARROW_RIGHT 24 40|" +
			"MAIN_AUTOSKILL_SEL 60 60|MARK_SUBWIN_FRAME 64 32|MENU_ICON_BOOST 48 48|MENU_ICON_EQUIP 48 48|" +
			"MENU_ICON_ITEM 48 48|MENU_ICON_NORMALITEM 48 48|MENU_ICON_POTION 48 48|MENU_ICON_SMARTITEM 48 48|" +
			"MENU_ICON_USEFULITEM 48 48|MENU_NAME_INFO 120 32|MENU_TSTORE 64 64|NUM_MARK_MUL 14 18|" +
			"NUM_MARK_PLUS 14 18|OPTION_BASE02 200 40|OPTION_BASE02_SEL 200 40|PAD_RECOMMENDETION_ICON 64 64|" +
			"PARTY_STATUS 140 30|SERVER_ACCESS_ICON_LIGHT 40 24|SERVER_ACCESS_ICON_HEAVY 40 24|" +
			"SERVER_OPTIMUS_BASE 300 50|SERVER_OPTIMUS_ICON 32 32|SHOP_ELEMENTAL_POWER 160 32|" +
			"SHOP_HAVERONDO 160 32|SHOP_ITEM_BACKGROUND 440 72|SHORTCUT_ANIM_ICON1 64 64|" +
			"SHORTCUT_ANIM_ZOOM_ICON1 64 64|SHORTCUT_CH_BUTTON 56 56|SHORTCUT_CH_REGISTER_BASE 80 56|" +
			"SHORTCUT_FONT_REGISTER_SEL 40 40|SHORTCUT_INFO_LEFT 16 80|SHORTCUT_INFO_CENTER 16 80|" +
			"SHORTCUT_INFO_RIGHT 16 80|SHORTCUT_REGISTER_BASE 40 40|SHORTCUT_REGISTER_BASE_WINDOW 64 64|" +
			"SHORTCUT_REGISTER_HYPHEN 10 12|SHORTCUT_SELECT_BUTTON 60 60|SHORTCUT_SELECT_WINDOW 380 150|" +
			"SKILL_BASE 236 64|STATUS_UP_S 24 32|STATUS_UP_T 24 32|STATUS_UP_A 24 32|STATUS_UP_U 24 32|" +
			"STATUS_UP_P 24 32|STATUS_UP_SMALL_U 18 24|STATUS_UP_SMALL_S 18 24|STATUS_UP_CURSOR 16 16|" +
			"STATUS_UP_EFFECT1 32 32|STATUS_UP_NEXT 40 16|SUBWIN_BACK 64 48|SUBWIN_BACK_SEL 64 48|" +
			"SUBWIN_CLOSE 64 48|SUBWIN_CLOSE_SEL 64 48|SUBWIN_TITLE_COMBINE 240 48|SUBWIN_TITLE_EQUIP 240 48|" +
			"SUBWIN_TITLE_GUILDLIST 240 48|SUBWIN_TITLE_HAVEITEM 240 48|SUBWIN_TITLE_NORMAL_ITEM 240 48|" +
			"SUBWIN_TITLE_POTION 240 48|SUBWIN_TITLE_PRITY_ITEM 240 48|SUBWIN_TITLE_RELEASE 240 48|" +
			"SUBWIN_TITLE_USEFUL_ITEM 240 48|SUBWIN_FRAME 380 520|TARGET_SELECT_CURSOR 40 40|" +
			"TITLE_ICON_MYPAGE 64 64|TITLE_ICON_SETTING 64 64|TITLE_NEXT 40 20|TRAINING_MARK_X 20 20|" +
			"NUM_PLATE_0*10 14 18|NUM_QUICK_BTN_0*10 12 16|LV_NUM_0*10 12 16|NUMERIC_FONT_12_YELLOW*10 10 12|" +
			"SHORTCUT_CH_REGISTER_NUM_1*2 24 24|SHORTCUT_PALLET_NUM_1*2 24 24|SHORTCUT_SLOT_EMPTY_1*8 48 48|" +
			"SHORTCUT_REGIST_EMPTY_1*8 44 44|SKILL_ICON_START*200 48 48|ITEM_ICON_START*256 48 48";
		/// <summary>
		/// Built by the first size call; keyed by enum value, each entry holds {width, height}.
		/// </summary>
		private static Dictionary<int, int[]> s_size;
		/// <summary>
		/// One texture per image value, made the first time emit needs it.
		/// </summary>
		private static Dictionary<int, Texture2D> s_tex = new Dictionary<int, Texture2D>();
		/// <summary>
		/// The list index is the atlas file number; pages are appended in order, so index and
		/// number stay equal.
		/// </summary>
		private static List<Texture2D> s_page = new List<Texture2D>();

		private static int[] size(GuiImageIndex.IMAGE_NO no)
		{
			if (s_size == null) {
				s_size = new Dictionary<int, int[]>();
				// Each entry is "NAME W H" or "NAME*COUNT W H"; "NUM_PLATE_0*10 14 18" gives ten
				// consecutive values, each 14x18.
				foreach (string e in SIZES.Split('|')) {
					string[] f = e.Split(' ');
					string[] n = f[0].Split('*');
					// Enum.Parse throws for a name that is not in IMAGE_NO, so the table and the
					// enum must agree.
					int top = (int)Enum.Parse(typeof(GuiImageIndex.IMAGE_NO), n[0]);
					int cnt = (n.Length > 1) ? int.Parse(n[1]) : 1;
					for (int i = 0; i < cnt; i++) {
						// A later entry for the same value overwrites an earlier one.
						s_size[top + i] = new int[] { int.Parse(f[1]), int.Parse(f[2]) };
					}
				}
			}
			int[] wh;
			// A missing value gets a fresh 32x32 array on every call.
			return s_size.TryGetValue((int)no, out wh) ? wh : new int[] { 32, 32 };
		}

		public static int getW(GuiImageIndex.IMAGE_NO no) { return size(no)[0]; }
		public static int getH(GuiImageIndex.IMAGE_NO no) { return size(no)[1]; }
		/// <summary>
		/// Value 300 is file 1 and cell 300 % 256 = 44, so column 44 % 16 = 12 and row 44 / 16 = 2,
		/// which gives x = 1536 and y = 256.
		/// </summary>
		public static int getX(GuiImageIndex.IMAGE_NO no) { return ((int)no % 16) * CELL; }
		public static int getY(GuiImageIndex.IMAGE_NO no) { return ((int)no % PAGE / 16) * CELL; }
		public static int getImageFileNo(GuiImageIndex.IMAGE_NO no) { return (int)no / PAGE; }

		public static int[] getXYWH(GuiImageIndex.IMAGE_NO no)
		{
			return new int[] { getX(no), getY(no), getW(no), getH(no) };
		}

		// NGUI のアトラスでのアイテムアイコン名
		public static string getItemIconSpriteName(int iconNo)
		{
			return "item_icon_" + iconNo;
		}

		// 描画リストに出す名前
		internal static string nameOf(GuiImageIndex.IMAGE_NO no)
		{
			int v = (int)no;
			// Named enum members keep their own name; values between them fall into an icon range
			// or get a numeric name.
			if (Enum.IsDefined(typeof(GuiImageIndex.IMAGE_NO), no)) return no.ToString();
			// The strict bounds exclude the start marker itself; SKILL_ICON_START + 1 is named
			// "SKILL_ICON_2" because of the + 1.
			if (v > (int)GuiImageIndex.IMAGE_NO.SKILL_ICON_START && v < (int)GuiImageIndex.IMAGE_NO.SKILL_ICON_END) {
				return "SKILL_ICON_" + (v - (int)GuiImageIndex.IMAGE_NO.SKILL_ICON_START + 1);
			}
			// Here the offset is used as is; ITEM_ICON_START + 3 is named "ITEM_ICON_3".
			if (v > (int)GuiImageIndex.IMAGE_NO.ITEM_ICON_START && v < (int)GuiImageIndex.IMAGE_NO.ITEM_ICON_END) {
				return "ITEM_ICON_" + (v - (int)GuiImageIndex.IMAGE_NO.ITEM_ICON_START);
			}
			return "IMAGE_" + v;
		}

		// 画像のテクスチャ (空の仮画像)
		internal static Texture2D texture(GuiImageIndex.IMAGE_NO no)
		{
			Texture2D t;
			if (!s_tex.TryGetValue((int)no, out t)) {
				// Sized from the table, with no pixel data set here; its name is what identifies
				// the image.
				t = new Texture2D(getW(no), getH(no));
				t.name = nameOf(no);
				s_tex[(int)no] = t;
			}
			return t;
		}

		// アトラスのファイル
		internal static Texture2D page(int fileNo)
		{
			// Also creates every lower page, so asking for file 2 first makes files 0 and 1 as
			// well.
			while (s_page.Count <= fileNo) {
				Texture2D t = new Texture2D(CELL, CELL);
				t.name = "gui_atlas_" + s_page.Count;
				s_page.Add(t);
			}
			return s_page[fileNo];
		}

		// アトラス上の位置にある画像. アトラスでなければ -1
		internal static int imageAt(Texture tex, int u, int v)
		{
			int file = s_page.IndexOf(tex as Texture2D);
			// Inverse of getImageFileNo, getX and getY: page 1 at (1536, 256) gives 256 + 2 * 16 +
			// 12 = 300. A texture that is not a page, such as a loaded thumbnail, gives -1.
			return (file < 0) ? -1 : file * PAGE + (v / CELL) * 16 + u / CELL;
		}
	}
}

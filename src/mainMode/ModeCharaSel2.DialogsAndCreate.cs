/*
 * Runs the character selection screen's create form, its confirmation dialogs and the key handling
 * of its sub-modes. The constructor builds the layout roots and dialogs, registers server result
 * handlers and fills the table of create choices. makeCreateMenu resets m_menuCreateValue and
 * enters create mode; from then on keyEventCharacterCreate moves the row cursor, opens part lists
 * and asks for confirmation, while draw renders the rows and the 3D preview. All questions share
 * one m_msInfoDialog, and m_msInfoDialogMode records which question is open so the key handlers
 * can act on its answer. Button positions come from two tables chosen by screen orientation, and a
 * CharaView holds the preview model and its angle.
 */
using misaRex;
using drawLib;
using util;
using wl3d;
using miveVan;
using elriRix;
using String = wrap.String;

namespace mainMode
{
	public partial class ModeCharaSel2 : IMainMode, observer.IInputTextObserver, util.IResourceManagerObserver
	{
		// 作成メニューの項目 (m_menuCreateData, m_menuCreateValue の添字). 6 はおまかせ
		public const int MCID_SEX			= 1;
		/// <summary>
		/// Values 1-5 also index m_menuCreateData and m_menuCreateValue and are the params of
		/// create rows 0-4; index 0 holds the name row's label and index 6 the random choice.
		/// </summary>
		public const int MCID_CLASS			= 2;
		public const int MCID_FACE			= 3;
		public const int MCID_HAIRTYPE		= 4;
		public const int MCID_HAIRCOLOR		= 5;
		// m_buttonEnter の 20-22 は新規ゲーム画面のボタン, 23 が数
		public const int ENTERBUTTON_CASE_LOGIN			= 20;
		public const int ENTERBUTTON_CASE_DATA_TRANSFER2	= 21;
		public const int ENTERBUTTON_SELECT_NEWGAME		= 22;
		public const int ENTERBUTTON_MAX				= 23;
		/// <summary>
		/// 301 is the delete selection menu. The dialog modes below follow 200, the first delete
		/// question opened by makeDeleteSelectMenu, and 201, the mode that keyEventCharacterDelete
		/// ties to the consent check box.
		/// </summary>
		public const int MID_DELETE_SELECT		= 301;
		public const int MDID_DELETE_CONFIRM3	= 202;
		public const int MDID_DELETE_CONFIRM4	= 203;
		public const int MDID_DELETE_RESULT		= 204;
		public const int DLREQID_COMMON			= 0x00100002;
		public const int CREATENAME_INPUT_TEXT_ID	= 1;
		// 最後に触ってから自動回転するまで (ms)
		public const long CHARA_ROTATE_STOP_INTERVAL	= 3000;
		public const int SLIDER_LIST_INTERVAL	= 10;
		public const int SLIDER_OFFSET_Y		= 100;
		public const int CHARCREATEBUTTON_SIZE_X	= 300;

		// ボタンの画像 (大きさ) と位置 {x, y}: 横画面 800x480, 縦画面 480x800
		private static readonly GuiImageIndex.IMAGE_NO[] ENTERBUTTON_IMAGE = {
			GuiImageIndex.IMAGE_NO.BTN_GAMESTART, GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START, GuiImageIndex.IMAGE_NO.CHRMAKE_BACK,
			GuiImageIndex.IMAGE_NO.BTN_DELETE, GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START, GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START,
			GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START, GuiImageIndex.IMAGE_NO.TITLE_ICON_SETTING, GuiImageIndex.IMAGE_NO.TITLE_ICON_MYPAGE,
			GuiImageIndex.IMAGE_NO.BTN_INFORMATION, GuiImageIndex.IMAGE_NO.BTN_CHANGE_TO_DRAGONTOWER, GuiImageIndex.IMAGE_NO.BTN_SERVER_SELECT,
			GuiImageIndex.IMAGE_NO.BTN_DATA_TRANSFER, GuiImageIndex.IMAGE_NO.MENU_TSTORE, GuiImageIndex.IMAGE_NO.SERVER_OPTIMUS_BASE,
			GuiImageIndex.IMAGE_NO.GAME_LINK_ICON, GuiImageIndex.IMAGE_NO.PAD_RECOMMENDETION_ICON, GuiImageIndex.IMAGE_NO.BTN_CHARA_RELOAD,
			GuiImageIndex.IMAGE_NO.BTN_RECOMMEND_APP, GuiImageIndex.IMAGE_NO.AU_GUIDANCE_BUTTON, GuiImageIndex.IMAGE_NO.CHARAMAKE_BUTTON_BASE,
			GuiImageIndex.IMAGE_NO.CHARAMAKE_BUTTON_BASE, GuiImageIndex.IMAGE_NO.CHARAMAKE_BUTTON_BASE,
		};
		/// <summary>
		/// One {x, y} pair per button index, 46 ints for 23 buttons; button i uses entries 2i and
		/// 2i+1. Example: button 22 (new game) sits at 280,190 here and at 120,290 in the portrait
		/// table. Buttons without an image have 0,0.
		/// </summary>
		private static readonly int[] ENTERBUTTON_POS_WIDE = {
			520, 406, 0, 0, 8, 4, 20, 410, 0, 0, 0, 0, 0, 0, 728, 4, 660, 4, 592, 4, 150, 410, 480, 68,
			20, 300, 524, 4, 480, 132, 456, 4, 388, 4, 280, 410, 320, 4, 20, 190, 280, 330, 280, 260, 280, 190,
		};
		/// <summary>
		/// The portrait counterpart, chosen when IsRotateScreenNormal is true. It must keep the
		/// same length and order as the wide table and ENTERBUTTON_IMAGE.
		/// </summary>
		private static readonly int[] ENTERBUTTON_POS_NORMAL = {
			120, 646, 0, 0, 8, 4, 10, 734, 0, 0, 0, 0, 0, 0, 408, 736, 340, 736, 272, 736, 140, 734, 90, 68,
			370, 130, 200, 736, 90, 132, 136, 4, 204, 4, 380, 654, 272, 4, 10, 130, 120, 430, 120, 360, 120, 290,
		};
		// 作成画面の行 (部品 5 つ, 名前, おまかせ, 作成, 戻る)
		private const int CREATE_ROW_MAX = 9;
		/// <summary>
		/// Create row i is labelled with message MSG_CREATE_LABEL + i, and makeCreateMenuData
		/// reuses the same range for the names of part choices.
		/// </summary>
		private const int MSG_CREATE_LABEL = 1512;
		private const int MSG_CREATE_CONFIRM = 1521;
		private const int MSG_CREATE_CANCEL = 1522;

		private InstanceManager m_im;
		private GameDataSet m_iGDS;
		private drawLib.Graphics m_iGraphics;
		private mldUtil.MusicManager m_mm;
		private mldUtil.CSEManager m_seman;
		private GameOptionDataSet m_gods;
		private SendMessage m_sendMessage;
		private UI_ResourceManager m_rsm;
		private util.ResourceManager m_rm;
		private DownloadModelInfoManager2 m_dmim;
		private AutoConnect m_ac;
		private CharacterListManager m_clm;
		private MultiKeyInput m_multiKeyInput;

		/// <summary>
		/// draw and the key handlers branch on this; the create block runs from CREATE_BLK_BEGIN to
		/// CREATE_BLK_END inclusive.
		/// </summary>
		private CHRSEL_MODE m_mode;
		/// <summary>
		/// The mode to return to when the data transfer window closes, saved when the window opens.
		/// </summary>
		private CHRSEL_MODE m_accountTransferMode;
		private int m_menuId;
		private int m_menuPos;
		private int m_selItem;
		private int m_selParam;
		/// <summary>
		/// Tells what the shared info dialog is asking: an MCID while a part list is open, 7 or 8
		/// for confirming create or cancel, 200 and up for the delete steps, 600 for the challenge
		/// map notice and 0 for plain notices.
		/// </summary>
		private int m_msInfoDialogMode;
		/// <summary>
		/// The choice index at the moment the current part list opened, or -1 if none has opened
		/// since resetCreateMenu.
		/// </summary>
		private int m_oldInfoDialogSelectIndex;
		private int m_newCharCase;
		/// <summary>
		/// Cursor row 0-8 on the create screen.
		/// </summary>
		private int m_menuCreatePos;
		private int m_selectedClassIndex;
		private int m_resultCode;
		private int m_retryDlInfo;
		private int m_retryDlInfoMax = 3;
		private int m_uimCount;
		private int m_waitAnimCount;
		private int m_ofsNaviArrow;
		private int m_animIndex;
		private int m_windowPosX, m_windowPosY;
		private int m_areaPlateX, m_areaPlateY;
		private int m_serverSelectRectX, m_serverSelectRectY, m_serverSelectRectW, m_serverSelectRectH;
		private int m_selChatType;
		private int m_currentSelCharaId = -1;
		private int m_lastSelectCharacterId = -1;
		private int m_createCharacterId = -1;
		private int m_createCharacterClassId = -1;
		private int m_selectedServerPnumPct;
		private int m_selectedServerCondition = -1;
		private int m_serverListOpenCount;
		private int m_serverSelectedIndex = -1;
		private int m_subWindowSelectedIndex = -1;
		private long m_sendTimer;
		private long m_deleteConfirmTimer;
		private long m_requestFileListTimeStamp;
		private long m_3DCharaRotateStopTime;
		/// <summary>
		/// Stays -1 until ButtonEnterSetPotion is called with animation true, which sets it to 0.
		/// </summary>
		private float m_animScaleTime = -1f;
		private float m_animTime;
		private float m_autoTurnSpeed;
		private float m_3DCharaRotateSpd;
		private bool m_forceDownloadInfo;
		private bool m_isCMDataRequested;
		private bool m_commonResourceLoaded;
		private bool m_autoStartConnect;
		private bool m_errToSelectMode;
		private bool m_errDlInfo;
		private bool m_isChallengeMap;
		private bool m_isCharacterCreated;
		private bool m_startCharaSelectBGM;
		private bool m_requestInputKey;
		private bool m_TextInputActive;
		private bool m_TextInputCancel;
		private bool m_tipsDrawFlag;
		private bool m_noSelect;
		private bool m_deleteConfirmChecked;
		private bool m_bDrawNaviArrowOnNextButton;
		private bool m_3DCharaAutoRotateEnable;
		private String m_createCharacterName = new String();
		private String m_menuCreateName = new String();
		private String m_openingCharaName = new String();
		private String m_waitMessage = new String();
		private String m_stTitle = new String();
		private String m_lastSelServerID = new String();
		private String m_VersionInfoString = new String();
		private String m_deleteConfirm4Message = new String();

		private CharacterListManager.CharaSelData m_charaSelData;
		private CharaCreateData m_charaCreateData;
		private CharaDeleteData m_charaDeleteData;
		private CharaSelectData m_charaSelectData;
		private ResultData m_result;
		private MenuData[] m_menuData;
		private wrap.Stack m_menuStack = new wrap.Stack();
		/// <summary>
		/// Jagged table [7][choices] built by makeCreateMenuData; rows 1-5 are the part lists.
		/// </summary>
		private CreateMenuData[][] m_menuCreateData;
		/// <summary>
		/// The chosen index for each m_menuCreateData row; after resetCreateMenu all are 0, which
		/// is the first choice of each part.
		/// </summary>
		private int[] m_menuCreateValue = new int[7];
		private util.ResourceIdDataSet[] m_errorCommonIdSet;
		private ServerStateGetter.ServerInfo m_optimusServer;
		private SubWindow m_subWindow;
		private ListMenuParam[] m_subWindowMenu;
		// 下の案内: 0 選択, 1 作成, 2 削除一覧, 3 体験終了
		private int[] m_infoDialog = { 1537, 1538, 1539, 1540 };
		// チャット選択の並び (3 はサーバー一覧から選ぶ) と名前, 選択からチャットモードへ
		private int[] m_chatType = { 0, 1, 2, 3 };
		private int[] m_ChatTypeName = { 1541, 1542, 1543, 1544 };
		/// <summary>
		/// m_convertToChatMode[i] is the GameDataSet chat mode for selection i, in the order of
		/// m_chatType.
		/// </summary>
		private int[] m_convertToChatMode = { GameDataSet.CHAT_MODE_FIXED, GameDataSet.CHAT_MODE_FREE, GameDataSet.CHAT_MODE_NONE, GameDataSet.CHAT_MODE_SIMPLE_APP };

		/// <summary>
		/// Replaced by createCharaView; in create mode it shows m_modelCharaCreate.
		/// </summary>
		private CharaView m_charaView;
		/// <summary>
		/// Created on the first entry to create mode and reused on later entries.
		/// </summary>
		private IXSAVIOPlayerCharacter m_modelCharaCreate;
		private IXSAVIOPlayerCharacter[] m_modelCharaSelect;
		private MSPopupDialog m_msInfoDialog, m_msWaitDialog, m_msUnderDialog;
		/// <summary>
		/// ENTERBUTTON_MAX touch areas, placed from the layout tables.
		/// </summary>
		private TouchRect[] m_buttonEnter;
		private TouchRect[] m_buttonChar;
		private TouchRect[] m_buttonCreate;
		private TouchRect m_deleteConfirmCheckBox;
		private FormatText m_deleteConfirmCheckBoxText;
		private DrawButton[] m_Button;
		private ListSlide m_listSlider;
		private ScrollSlider m_charTurn;
		private ConfirmButton m_rotLeftModelButton, m_rotRightModelButton;
		private LayoutObject m_baseObject, m_baseSlideObject, m_menuBaseObj;
		private TouchRect m_3DCharaTouchRect;
		private LayoutPos m_challengeMapMode1 = new LayoutPos();
		private ImageHolder[] m_bgImage = new ImageHolder[2];
		private ImageHolder[] m_charaBgImage;
		private int[] m_charaBgNo;
		private DrawFrame m_PaperFrame, m_CharSelFrame;
		private ImageHolder m_BGFrame = new ImageHolder(), m_ViewBG = new ImageHolder(), m_CharSelParts = new ImageHolder();

		/// <summary>
		/// 置き場所 (プレビューの当たりの基準)
		/// </summary>
		private class LayoutPos
		{
			public int nPosX;
			public int nPosY;
			public GuiImageIndex.IMAGE_NO imageNb = GuiImageIndex.IMAGE_NO.BTN_CHANGE_TO_DRAGONTOWER;
		}

		/// <summary>
		/// 3D プレビュー. 付けたモデルを向き m_rotModelY で描く (モデルは画面側の物で, ここでは消さない)
		/// </summary>
		private class CharaView
		{
			public IXSAVIOPlayerCharacter m_viewModel;
			/// <summary>
			/// The angle in degrees around Y; updateMatrix must run after a change before the model
			/// turns.
			/// </summary>
			public float m_rotModelY;

			public void detachModel() { m_viewModel = null; }

			/// <summary>
			/// Besides detaching, turns the angle back to 0, facing front.
			/// </summary>
			public void deleteModel()
			{
				detachModel();
				m_rotModelY = 0f;
			}

			// モデルに付いたパーティクルを外す
			public void delLinkCharaView()
			{
				if (m_viewModel == null) return;
				// Finds the link object by the model's key; nothing happens unless it is a
				// LinkModel.
				zalbeRo.LinkModel link = zalbeRo.UnityLink.getCommon().find(m_viewModel.getLinkKey()) as zalbeRo.LinkModel;
				if (link != null) link.detachParticle();
			}

			public void proceed(float frameSpeed)
			{
				if (m_viewModel != null) m_viewModel.proceed(frameSpeed, 100, wrap.JavaSystem.currentTimeMillisStatic(), true);
			}

			// 左右キーで回す
			public void keyEventProceed(MultiKeyInput key, int mode)
			{
				// Each repeat turns 15 degrees. C# % keeps the sign, so the angle stays between
				// -360 and 360: 350 + 15 gives 5, and 0 - 15 gives -15.
				if (key.repeatCheckKey(InputManager.KeyCode.LEFT)) m_rotModelY = (m_rotModelY - 15f) % 360f;
				if (key.repeatCheckKey(InputManager.KeyCode.RIGHT)) m_rotModelY = (m_rotModelY + 15f) % 360f;
			}

			public void updateMatrix()
			{
				if (m_viewModel != null) m_viewModel.getTransform().setRotationZXY(0f, m_rotModelY, 0f);
			}

			public void draw(drawLib.Graphics g, int mode, int ofsX, int ofsY, int pri)
			{
				if (m_viewModel != null) m_viewModel.draw();
			}
		}

		public ModeCharaSel2()
		{
			m_im = InstanceManager.getInstance();
			m_iGDS = (GameDataSet)m_im.getInstance(INSTANCEID.GAMEDATASET);
			// Key input is shared with GameDataSet rather than created here.
			m_multiKeyInput = m_iGDS.m_multiKeyInput;
			// 描画の根を先に作る (後から作ると作り直しで根が消える)
			GuiManager.instance();
			m_baseObject = new LayoutObject("charasel");
			m_baseSlideObject = new LayoutObject("charasel_slide");
			m_menuBaseObj = new LayoutObject("charasel_menu");
			m_msInfoDialog = new MSPopupDialog();
			m_msWaitDialog = new MSPopupDialog();
			m_msUnderDialog = new MSPopupDialog();
			// Result handlers for create, delete, select and rename are registered once for each
			// instance.
			RecvMessage recv = (RecvMessage)m_im.getInstance(INSTANCEID.RECV_MESSAGE);
			recv.setHandler(PROTOCOL_ID.SV_CHARACTER_CREATE_RESULT, recvCharacterCreateResult);
			recv.setHandler(PROTOCOL_ID.SV_CHARACTER_DELETE_RESULT, recvCharacterDeleteResult);
			recv.setHandler(PROTOCOL_ID.SV_CHARACTER_SELECT_RESULT, recvCharacterSelectResult);
			recv.setHandler(PROTOCOL_ID.SV_CHARACTER_CHANGE_NAME_RESULT, recvCharacterChangeNameResult);
			// Registered as a text input observer so that the name entry can report back.
			TextInputManager.getInstance().addObserver(this);
			makeCreateMenuData();
		}

		/// <summary>
		/// 作成の選択肢. 値は性別 0/1, 職業 ID, 顔 0-8, 髪型 0-11, 髪の色 0-8
		/// </summary>
		private void makeCreateMenuData()
		{
			// Choices per row: 1 name label, 2 sexes, 4 classes, 9 faces, 12 hair types, 9 hair
			// colours and 2 for row 6. Example: face choice 0 is message 1514 followed by 1, and
			// hair type choice 11 is message 1515 followed by 12.
			int[] choiceCounts = { 1, 2, 4, 9, 12, 9, 2 };
			m_menuCreateData = new CreateMenuData[7][];
			for (int i = 0; i < choiceCounts.Length; i++)
			{
				m_menuCreateData[i] = new CreateMenuData[choiceCounts[i]];
				for (int j = 0; j < choiceCounts[i]; j++)
				{
					String name;
					// Sex and row 6 both use messages 1584 and 1585, so they offer the same two
					// names.
					if (i == MCID_SEX || i == 6) name = Util.getGameMessage(1584 + j);
					else if (i == MCID_CLASS) name = GameDataSet.getClassName(j, true);
					else name = Util.getGameMessage(i == 0 ? MSG_CREATE_LABEL + 5 : MSG_CREATE_LABEL + i - 1) + (j + 1);
					// Both name arguments get the same text, so a list reads the same for either
					// sex value.
					m_menuCreateData[i][j] = new CreateMenuData(name, name, j);
				}
			}
		}

		/**
		* 描画
		*/
		public void draw()
		{
			// True for every mode from CREATE_BLK_BEGIN to CREATE_BLK_END inclusive, not only
			// CREATE.
			bool create = m_mode >= CHRSEL_MODE.CREATE_BLK_BEGIN && m_mode <= CHRSEL_MODE.CREATE_BLK_END;
			if (m_rotLeftModelButton != null)
			{
				// The turn buttons show only when a preview exists in the select or create modes;
				// otherwise they are hidden.
				bool rot = m_charaView != null && (m_mode == CHRSEL_MODE.SELECT || create);
				m_rotLeftModelButton.setDispFlag(0, rot, false);
				m_rotRightModelButton.setDispFlag(0, rot, false);
			}
			if (m_mode == CHRSEL_MODE.SERVER_LIST_SELECT || m_mode == CHRSEL_MODE.CHAT_TYPE_SELECT)
			{
				// サブウィンドウは作り直しの度に外れるので, 描く根に付け直す
				GuiManager.instance().addObj(m_menuBaseObj);
			}
			if (create)
			{
				drawCharacterCreate();
			}
			else if (m_mode == CHRSEL_MODE.SELECT_NEWGAME)
			{
				// Every enter button is disabled before the new game screen draws.
				for (int i = 0; i < m_buttonEnter.Length; i++) m_buttonEnter[i].setEnable(false);
				drawOfSelectNewGameMode();
				if (m_msInfoDialog.IsOpen()) m_msInfoDialog.Draw(m_iGraphics, false, Utilwl3d.DISPLAY_COFS_X, Utilwl3d.DISPLAY_COFS_Y);
			}
			else
			{
				drawCharacterSelect(m_stTitle);
			}
			if (m_mode == CHRSEL_MODE.OPTION) m_iGDS.m_OpWindows.draw(m_iGraphics);
			if (m_mode == CHRSEL_MODE.ACCOUNT_DATA_TRANSFER) m_iGDS.m_accountDataTransferWindow.draw(m_iGraphics);
			drawWaitDialog(m_iGraphics);
			// During a continued game, the under dialog, title, sound label and version text are
			// skipped.
			if (m_iGDS.isContinueGame()) return;
			if (m_msUnderDialog.IsOpen() && (m_mode == CHRSEL_MODE.SELECT || create)) m_msUnderDialog.Draw(m_iGraphics, false, 0, 0);
			GuiManager.setColor(drawLib.Graphics.getColorOfRGB(255, 255, 255));
			if (!create) GuiManager.drawString(m_stTitle, 140, 16, 20);
			int label = m_iGDS.getSoftKey2Label();
			if (label == GameDataSet.SOFTKEY_LABEL_SOUNDON || label == GameDataSet.SOFTKEY_LABEL_SOUNDOFF)
			{
				// Uses message 1547 for SOUNDON and, for SOUNDOFF, 1547 offset by that label's
				// distance from SOUNDON.
				GuiManager.drawString(Util.getGameMessage(1547 + label - GameDataSet.SOFTKEY_LABEL_SOUNDON), LayoutObject.VirtualScrWidth - 110, LayoutObject.VirtualScrHeight - 24, 20);
			}
			GuiManager.drawString(m_VersionInfoString, 4, LayoutObject.VirtualScrHeight - 24, 20);
		}

		/// <summary>
		/// 作成画面: 背景と題, プレビュー, 行 (選んでいる行は黄色)
		/// </summary>
		private void drawCharacterCreate()
		{
			unity_drawSelectFrame(m_iGraphics, GuiImageIndex.IMAGE_NO.CHRMAKE_CHARA_MAKE, m_windowPosX, m_windowPosY, true);
			if (m_charaView != null)
			{
				// The facing is held at the front while the face list is the dialog mode, so the
				// chosen face stays visible.
				preDrawProceedCharaView(m_msInfoDialogMode != MCID_FACE);
				m_charaView.draw(m_iGraphics, 0, Utilwl3d.DISPLAY_COFS_X, Utilwl3d.DISPLAY_COFS_Y, 0);
			}
			// Stops at the shorter of m_menuData and the 9 button rows.
			for (int i = 0; m_menuData != null && i < m_menuData.Length && i < CREATE_ROW_MAX; i++)
			{
				int col = (i == m_menuCreatePos) ? drawLib.Graphics.getColorOfRGB(255, 255, 0) : drawLib.Graphics.getColorOfRGB(255, 255, 255);
				m_buttonCreate[i].drawScaledImage(GuiImageIndex.IMAGE_NO.CHRMAKE_INDEX_BASE, 0, 0, 10);
				String text = m_menuData[i].m_name;
				int mcid = m_menuData[i].m_param;
				// Part rows append the chosen name, read from the male or female name by the sex
				// value (0 picks m_mname). Example: a face value of 2 shows the third face name.
				if (mcid >= MCID_SEX && mcid <= MCID_HAIRCOLOR)
				{
					CreateMenuData d = m_menuCreateData[mcid][m_menuCreateValue[mcid]];
					text = text + " : " + (m_menuCreateValue[MCID_SEX] == 0 ? d.m_mname : d.m_fname);
				}
				else if (mcid == 0)
				{
					text = text + " : " + m_menuCreateName;
				}
				m_buttonCreate[i].msgDraw(text, col, 16, 10, 12);
			}
			if (m_msInfoDialog.IsOpen()) m_msInfoDialog.Draw(m_iGraphics, false, Utilwl3d.DISPLAY_COFS_X, Utilwl3d.DISPLAY_COFS_Y);
		}

		//----------------------------------------------------------------
		// ダイアログ

		// Clear の後, 文字を入れて中央に開く
		private void openInfoDialog(int mode, String msg)
		{
			m_msInfoDialog.SetString(msg);
			m_msInfoDialog.SetCustomSelect(true);
			// The size is computed from the string just set, then the dialog is centred on that
			// size.
			m_msInfoDialog.SetCalcSize(null, 0, 0);
			m_msInfoDialog.setCenterPos();
			m_msInfoDialog.Open();
			// The mode is stored last; the key handlers read it to know which question was
			// answered.
			m_msInfoDialogMode = mode;
		}

		private void startWaitDialog(String msg)
		{
			m_waitMessage = msg;
			m_waitAnimCount = 0;
			m_msWaitDialog.Clear((int)(MSPopupDialog.DISPLAY_SETTING.START_CENTERING | MSPopupDialog.DISPLAY_SETTING.END_CENTERING));
			m_msWaitDialog.SetNoDrawWaitMarkMode(true);
			m_msWaitDialog.SetString(msg);
			// The size is measured with four extra dots, so the box has room for trailing dots
			// after the text.
			m_msWaitDialog.SetCalcSize(msg + "....", 0, 0);
			m_msWaitDialog.Open();
		}

		private void endWaitDialog()
		{
			m_msWaitDialog.Close();
			m_waitMessage = new String();
		}

		private void startDialogMenuOk(int mode, String msg)
		{
			m_msInfoDialog.Clear((int)MSPopupDialog.DISPLAY_SETTING.END_CENTERING);
			// A single button labelled with message 20.
			m_msInfoDialog.SetButtonNum(1);
			m_msInfoDialog.SetButtonText(0, Util.getGameMessage(20));
			openInfoDialog(mode, msg);
		}

		/// <summary>
		/// 閉じるのを待つだけのお知らせ (ダイアログの番号は 0)
		/// </summary>
		private void startDialogMenuOkWide(String msg)
		{
			startDialogMenuOk(0, msg);
			// Widened by 120 after opening, so it has to be centred again for the new size.
			m_msInfoDialog.SetCalcSize(null, 120, 0);
			m_msInfoDialog.setCenterPos();
		}

		private void startDialogMenuYesNo(int mode, String msg, int defaultSelect)
		{
			m_msInfoDialog.Clear((int)MSPopupDialog.DISPLAY_SETTING.END_CENTERING);
			openInfoDialog(mode, msg);
			// A defaultSelect of 0 preselects the first answer and 1 the second; the delete
			// questions pass 1.
			m_msInfoDialog.SetSelectIndex(defaultSelect);
		}

		private void startDialogChangeNameWarn(String msg)
		{
			startDialogMenuYesNo(0, msg, 0);
		}

		private void startDialogEndTrial(int mode)
		{
			startDialogMenuYesNo(mode, Util.getGameMessage(1526), 0);
		}

		private void startDialogChallengeMap(String precondition)
		{
			// Mode 600 marks the challenge map notice.
			startDialogMenuOk(600, precondition);
		}

		/// <summary>
		/// 2 回目: 「削除に同意する」を入れないと「はい」で進めない
		/// </summary>
		private void startDialogMenuDeleteConfirm2(int mode, String msg)
		{
			startDialogMenuYesNo(mode, msg, 1);
			// The extra 120 of height leaves room for the consent check box.
			m_msInfoDialog.SetCalcSize(null, 0, 120);
			m_msInfoDialog.setCenterPos();
			// Each time it opens, consent starts unchecked and the check box and its text are made
			// afresh.
			m_deleteConfirmChecked = false;
			m_deleteConfirmCheckBox = new TouchRect("deleteConfirmCheck");
			m_deleteConfirmCheckBoxText = new FormatText();
			m_deleteConfirmCheckBoxText.setText(Util.getGameMessage(1583));
		}

		private void startDialogMenuDeleteConfirm3(int mode, String msg)
		{
			// The third step also preselects the second answer.
			startDialogMenuYesNo(mode, msg, 1);
		}

		/// <summary>
		/// 最後: 「やめる」「削除する」. 15 秒で閉じ, その時は「やめる」
		/// </summary>
		private void startDialogMenuDeleteConfirm4(int mode, String msg)
		{
			// The base text is kept so that each update can rebuild the body with the new
			// countdown.
			m_deleteConfirm4Message = msg;
			m_deleteConfirmTimer = wrap.JavaSystem.currentTimeMillisStatic();
			m_msInfoDialog.Clear((int)MSPopupDialog.DISPLAY_SETTING.END_CENTERING);
			m_msInfoDialog.SetButtonText(0, Util.getGameMessage(9004));
			m_msInfoDialog.SetButtonText(1, Util.getGameMessage(1582));
			// The raw countdown message is replaced at once by updateDialogMenuDeleteConfirm4, so
			// its <SEC> placeholder is never shown.
			openInfoDialog(mode, msg + "@n" + Util.getGameMessage(1580));
			updateDialogMenuDeleteConfirm4(15);
		}

		private void updateDialogMenuDeleteConfirm4(int limitSec)
		{
			// Whole seconds left, rounded down by integer division. Example: 3 700 ms after
			// opening with a limit of 15, this gives 15 - 3 = 12.
			long left = limitSec - (wrap.JavaSystem.currentTimeMillisStatic() - m_deleteConfirmTimer) / 1000;
			m_msInfoDialog.SetString(m_deleteConfirm4Message + "@n" + Utilwl3d.replaceString(Util.getGameMessage(1580), "<SEC>", "" + left));
		}

		//----------------------------------------------------------------
		// メニュー

		private MenuData findMenuExec(int execId)
		{
			// The first entry with the exec id wins; null entries are skipped, and a null menu or
			// no match gives null.
			for (int i = 0; m_menuData != null && i < m_menuData.Length; i++)
			{
				if (m_menuData[i] != null && m_menuData[i].m_execId == execId) return m_menuData[i];
			}
			return null;
		}

		/// <summary>
		/// 新規作成 (400): 選択肢を初めに戻し, 作成画面へ
		/// </summary>
		private void makeCreateMenu()
		{
			clientAccountActionNotify(GameDataSet.ACCOUNT_ACTION_TYPE_CHARACTER_CREATE_START, 0, 0, 0, new String(), new String());
			resetCreateMenu();
			m_menuData = new MenuData[CREATE_ROW_MAX];
			for (int i = 0; i < CREATE_ROW_MAX; i++)
			{
				// 部品の行は param に MCID, 名前の行は 0
				int param = (i < MCID_HAIRCOLOR) ? i + 1 : (i == MCID_HAIRCOLOR) ? 0 : -1;
				// Rows 0-4 get params 1-5 (the MCIDs), row 5 gets 0 for the name and rows 6-8 get
				// -1. Row i has exec id 401 + i and label MSG_CREATE_LABEL + i; for example, row 7
				// is exec 408 with message 1519.
				m_menuData[i] = new MenuData(Util.getGameMessage(MSG_CREATE_LABEL + i), 401 + i, param);
			}
			m_stTitle = Util.getGameMessage(1574);
			gotoModeCreate();
		}

		private void gotoModeCreate()
		{
			setModeChrsel(CHRSEL_MODE.CREATE);
			m_startCharaSelectBGM = false;
			m_msInfoDialogMode = 0;
			// The create model is made once and kept across visits, so it keeps its last look
			// until it is rebuilt.
			if (m_modelCharaCreate == null)
			{
				m_modelCharaCreate = new IXSAVIOPlayerCharacter();
			}
			// A fresh view is made on each entry, and attaching applies the view's angle to the
			// model.
			createCharaView();
			attachCharaViewModel(m_modelCharaCreate);
			onChangeCreate(MCID_SEX, m_menuCreateValue[MCID_SEX]);
			changeCharaViewAngleNormal();
			m_msUnderDialog.SetString(Util.getGameMessage(m_infoDialog[1]));
		}

		private void resetCreateMenu()
		{
			// A new array rather than a clear, so all seven choices start at index 0.
			m_menuCreateValue = new int[7];
			m_menuCreateName = new String();
			m_menuCreatePos = 0;
			m_selectedClassIndex = 0;
			m_newCharCase = 0;
			m_oldInfoDialogSelectIndex = -1;
			m_TextInputActive = false;
			m_TextInputCancel = false;
		}

		/// <summary>
		/// 削除の 1 回目の確認 (301). キャラは m_selParam の ID で探す
		/// </summary>
		private void makeDeleteSelectMenu()
		{
			// The character is looked up by the id in m_selParam. If the list is missing or the id
			// is gone, the screen returns to select and the menu is popped.
			CharacterListManager.CharaSelOne one = (m_charaSelData == null) ? null : m_charaSelData.findCharaSelOne(m_selParam);
			if (one == null)
			{
				gotoModeSelect(false);
				backMenu("makeDeleteSelectMenu");
				return;
			}
			String msg = Util.getGameMessage(1577);
			msg = Utilwl3d.replaceString(msg, "<NAME>", one.m_name);
			msg = Utilwl3d.replaceString(msg, "<CLASS>", GameDataSet.getClassName(one.m_classId, true));
			msg = Utilwl3d.replaceString(msg, "<LEVEL>", "" + one.m_level);
			// Mode 200, with the second answer preselected.
			startDialogMenuYesNo(200, msg, 1);
			setModeChrsel(CHRSEL_MODE.DELETE_CONFIRM1);
		}

		/// <summary>
		/// キャラのいない時の「はじめから」(500)
		/// </summary>
		private void makeSelectNewGameMenu()
		{
			// A single entry, and m_menuPos is reset so that keyEventSelectNewGame's SELECT picks
			// it.
			m_menuData = new MenuData[] { new MenuData(Util.getGameMessage(1869), 400, -1) };
			m_menuPos = 0;
			m_stTitle = Util.getGameMessage(1574);
		}

		private void gotoModeSelectNewGame()
		{
			setModeChrsel(CHRSEL_MODE.SELECT_NEWGAME);
			m_startCharaSelectBGM = false;
			// The new game screen has no preview model.
			deleteCharaViewModel();
		}

		/// <summary>
		/// 続きから遊ぶ時, 最後に遊んだキャラが一覧にいるか
		/// </summary>
		private bool lastCharacterCheck()
		{
			return m_charaSelData != null && m_charaSelData.findCharaSelOne(m_iGDS.getLastPlayedCharacter()) != null;
		}

		/// <summary>
		/// 戻るボタンは戻り先 (新規ゲームのメニュー 500) がある時だけ
		/// </summary>
		private bool checkDrawBackButtonMode()
		{
			return m_mode == CHRSEL_MODE.SELECT && findMenuExec(500) != null;
		}

		//----------------------------------------------------------------
		// キー

		/// <summary>
		/// 作成画面: 上下で行, 決定かタップで実行, 戻るは「戻る」の行. 部品を選ぶ間はダイアログへ
		/// </summary>
		private void keyEventCharacterCreate()
		{
			if (m_msInfoDialog.IsOpen())
			{
				// 部品の一覧を戻るで閉じる時は, 決まっている値のまま
				if (isInfoDialogModeCharaParam(m_msInfoDialogMode) && m_multiKeyInput.oneCheckKey(InputManager.KeyCode.ESCAPE))
				{
					// The selection is set back to the stored value before closing, so the list
					// cursor's position is discarded.
					m_msInfoDialog.SetSelectIndex(m_menuCreateValue[m_msInfoDialogMode]);
					m_msInfoDialog.Close();
					return;
				}
				// Any other key goes to the dialog, and the form itself ignores input that frame.
				m_msInfoDialog.KeyInput(m_multiKeyInput);
				return;
			}
			// The form takes input only in CREATE itself, and not while the name is being typed.
			if (m_mode != CHRSEL_MODE.CREATE || isTextInputActive() || m_menuData == null)
			{
				return;
			}
			charViewTurn();
			if (m_charaView != null) m_charaView.keyEventProceed(m_multiKeyInput, 0);
			int sel = -1;
			// Any row tapped this frame is taken; if several report a tap, the last one wins.
			for (int i = 0; i < CREATE_ROW_MAX; i++)
			{
				if (m_buttonCreate[i].hitCheck() == 4) sel = i;
			}
			// The cursor wraps: UP from row 0 goes to 8, and DOWN from 8 goes to 0.
			if (m_multiKeyInput.repeatCheckKey(InputManager.KeyCode.UP)) m_menuCreatePos = (m_menuCreatePos + CREATE_ROW_MAX - 1) % CREATE_ROW_MAX;
			if (m_multiKeyInput.repeatCheckKey(InputManager.KeyCode.DOWN)) m_menuCreatePos = (m_menuCreatePos + 1) % CREATE_ROW_MAX;
			// Keys are checked after taps, so SELECT or ESCAPE override a tap; ESCAPE selects the
			// last row, the back row.
			if (m_multiKeyInput.oneCheckKey(InputManager.KeyCode.SELECT)) sel = m_menuCreatePos;
			if (m_multiKeyInput.oneCheckKey(InputManager.KeyCode.ESCAPE)) sel = CREATE_ROW_MAX - 1;
			if (sel < 0)
			{
				return;
			}
			m_menuCreatePos = sel;
			int mcid = m_menuData[sel].m_param;
			// Rows 0-4 open a part list and row 5 starts name input; rows 6-8 act by row number as
			// random, create and back.
			if (mcid >= MCID_SEX)
			{
				// 部品の一覧 (最後の要素は題)
				CreateMenuData[] d = m_menuCreateData[mcid];
				// One more entry than there are choices; the last entry holds the row name as the
				// list's title.
				String[] values = new String[d.Length + 1];
				for (int i = 0; i < d.Length; i++) values[i] = (m_menuCreateValue[MCID_SEX] == 0) ? d[i].m_mname : d[i].m_fname;
				values[d.Length] = m_menuData[sel].m_name;
				m_msInfoDialog.Clear((int)MSPopupDialog.DISPLAY_SETTING.START_CENTERING);
				m_msInfoDialog.SetSelectValue(values, true, m_menuCreateValue[mcid]);
				m_msInfoDialog.Open();
				m_msInfoDialogMode = mcid;
				m_oldInfoDialogSelectIndex = m_menuCreateValue[mcid];
				// The notify type is the sex action offset by the part; for example, hair type (4)
				// sends SEX_NEXT + 3.
				clientAccountActionNotify(GameDataSet.ACCOUNT_ACTION_TYPE_CHARACTER_MAKE_SEX_NEXT + mcid - 1, 0, 0, 0, new String(), new String());
			}
			else if (mcid == 0)
			{
				startTextInput();
			}
			else if (sel == MCID_HAIRCOLOR + 1)
			{
				// おまかせ: 性別はそのままで他を選び直す
				onChangeCreate(6, m_menuCreateValue[MCID_SEX]);
			}
			else if (sel == MCID_HAIRCOLOR + 2)
			{
				// An empty name gets a notice instead of the confirmation.
				if (m_menuCreateName.Length() == 0)
				{
					startDialogMenuOkWide(Util.getGameMessage(1508));
				}
				else
				{
					// Mode 7 asks to confirm creation, with the name filled in and the first
					// answer preselected.
					startDialogMenuYesNo(7, Utilwl3d.replaceString(Util.getGameMessage(MSG_CREATE_CONFIRM), "<NAME>", m_menuCreateName), 0);
				}
			}
			else
			{
				// Mode 8 asks whether to cancel, with the second answer preselected.
				startDialogMenuYesNo(8, Util.getGameMessage(MSG_CREATE_CANCEL), 1);
			}
		}

		/// <summary>
		/// 削除の確認. 2 回目は同意の印 (タップか上下キー) が無いと「はい」を受けない
		/// </summary>
		private void keyEventCharacterDelete()
		{
			if (!m_msInfoDialog.IsOpen())
			{
				return;
			}
			// While consent is asked (mode 201), a tap on the check box or UP/DOWN toggles it and
			// the key is not passed on, so these keys never move the dialog cursor.
			if (m_msInfoDialogMode == 201 && (m_deleteConfirmCheckBox.hitCheck() == 4 ||
				m_multiKeyInput.oneCheckKey(InputManager.KeyCode.UP) || m_multiKeyInput.oneCheckKey(InputManager.KeyCode.DOWN)))
			{
				m_deleteConfirmChecked = !m_deleteConfirmChecked;
				return;
			}
			m_msInfoDialog.KeyInput(m_multiKeyInput);
			// If the dialog closed on the first answer without consent, it is reopened, so that
			// answer has no effect. Example: unchecked, pressing yes closes and reopens the
			// dialog; checked, it stays closed for the caller to act on.
			if (m_msInfoDialogMode == 201 && !m_msInfoDialog.IsOpen() && m_msInfoDialog.GetSelectIndex() == 0 && !m_deleteConfirmChecked)
			{
				m_msInfoDialog.Open();
			}
		}

		/// <summary>
		/// 会員登録の案内: 「会員登録する」で登録ページを開く. 閉じたら一覧へ (作ったばかりなら一覧を取り直す)
		/// </summary>
		private void keyEventNoMemberInducementDlg()
		{
			m_msInfoDialog.KeyInput(m_multiKeyInput);
			if (m_msInfoDialog.IsOpen())
			{
				return;
			}
			// The first answer opens web page 21; either way the screen returns to select.
			if (m_msInfoDialog.GetSelectIndex() == 0)
			{
				m_iGDS.openWebIndex(21);
			}
			gotoModeSelect(m_isCharacterCreated);
			// Cleared after use, so only the first return after a creation passes true.
			m_isCharacterCreated = false;
		}

		private void keyEventOption()
		{
			m_iGDS.m_OpWindows.keyEventProceed(m_multiKeyInput);
			if (!m_iGDS.m_OpWindows.IsOpen())
			{
				gotoModeSelect(false);
			}
		}

		private void keyEventAccountDataTransfer()
		{
			CAccountDataTransferWindow w = m_iGDS.m_accountDataTransferWindow;
			w.keyEventProceed(m_multiKeyInput);
			// Closing runs the window's proceed once more, then restores the mode saved before it
			// opened.
			if (!w.isOpen())
			{
				w.proceed(m_iGDS.m_oneFlameSpeed);
				setModeChrsel(m_accountTransferMode);
			}
		}

		/// <summary>
		/// 繋ぎ直しが終わったら, 繋がれば一覧を取り, 駄目なら新規ゲーム画面でお知らせ
		/// </summary>
		private void keyEventConnectLogin()
		{
			// Nothing happens while the login window is active; the wait dialog opened by
			// keyEventSelectNewGame stays up until then.
			if (m_iGDS.m_connectLoginWindow.isActive())
			{
				return;
			}
			endWaitDialog();
			if (m_iGDS.m_connectLoginWindow.isConnected())
			{
				gotoModeSelect(true);
			}
			else
			{
				gotoModeSelectNewGame();
				startDialogMenuOkWide(getNetGetErrorMessage(MessageData.EMG_G1563_CONNECT_ERROR));
			}
		}

		private void keyEventAppExitConfirm()
		{
			m_msInfoDialog.KeyInput(m_multiKeyInput);
			if (m_msInfoDialog.IsOpen())
			{
				return;
			}
			// The dialog mode is cleared before the answer is acted on.
			m_msInfoDialogMode = 0;
			if (m_msInfoDialog.GetSelectIndex() == 0)
			{
				// The first answer calls Application.Quit, and gotoModeSelect still runs after
				// that call.
				UnityEngine.Application.Quit();
			}
			gotoModeSelect(false);
		}

		private void keyEventChatTypeSelect()
		{
			// ESCAPE releases the sub window and returns to select; otherwise the list handles the
			// input.
			if (m_multiKeyInput.oneCheckKey(InputManager.KeyCode.ESCAPE))
			{
				releaseSubWindow();
				gotoModeSelect(false);
				return;
			}
			chatTypeSelectProceed();
		}

		private void keyEventServerListSelect()
		{
			// Same ESCAPE handling as the chat type list.
			if (m_multiKeyInput.oneCheckKey(InputManager.KeyCode.ESCAPE))
			{
				releaseSubWindow();
				gotoModeSelect(false);
				return;
			}
			serverSelectListProceed();
		}

		/// <summary>
		/// 新規ゲーム画面: 「はじめから」で作成, 「データ引き継ぎ」, 「おひさしぶり」で前のアカウントへ繋ぎ直す
		/// </summary>
		private void keyEventSelectNewGame()
		{
			if (m_msInfoDialog.IsOpen())
			{
				m_msInfoDialog.KeyInput(m_multiKeyInput);
				return;
			}
			// A tap on the new game button and a SELECT press both start creation, with m_menuPos
			// picking the single menu entry.
			if (m_buttonEnter[ENTERBUTTON_SELECT_NEWGAME].hitCheck() == 4 || m_multiKeyInput.oneCheckKey(InputManager.KeyCode.SELECT))
			{
				m_selItem = m_menuPos;
				openMenu(400, "keyEventSelectNewGame");
			}
			else if (m_buttonEnter[ENTERBUTTON_CASE_DATA_TRANSFER2].hitCheck() == 4)
			{
				clientAccountActionNotify(GameDataSet.ACCOUNT_ACTION_TYPE_DATA_TRANSFER, 0, 0, 0, new String(), new String());
				// The current mode is saved so that the transfer window returns here when it
				// closes.
				m_accountTransferMode = m_mode;
				m_iGDS.m_accountDataTransferWindow.initialize();
				m_iGDS.m_accountDataTransferWindow.openLayer(1);
				setModeChrsel(CHRSEL_MODE.ACCOUNT_DATA_TRANSFER);
			}
			else if (m_buttonEnter[ENTERBUTTON_CASE_LOGIN].hitCheck() == 4)
			{
				// Starts the login and shows a wait dialog; keyEventConnectLogin ends the wait
				// once the window is no longer active.
				m_iGDS.m_connectLoginWindow.open();
				startWaitDialog(Util.getGameMessage(1507));
				setModeChrsel(CHRSEL_MODE.CONNECT_RELOGIN);
			}
		}

		//----------------------------------------------------------------
		// 配置

		/// <summary>
		/// ボタンを作る. 23 個 (20-22 は新規ゲーム画面), 枠の数だけのキャラ, 作成画面の行
		/// </summary>
		private void buttonInit()
		{
			// Every touch area hangs under m_baseObject, named by kind plus index, for example
			// enter22 or create8.
			m_buttonEnter = new TouchRect[ENTERBUTTON_MAX];
			for (int i = 0; i < ENTERBUTTON_MAX; i++)
			{
				m_buttonEnter[i] = new TouchRect("enter" + i);
				m_buttonEnter[i].setParent(m_baseObject);
			}
			m_buttonChar = new TouchRect[GameDataSet.CHARACTER_SLOTMAX];
			for (int i = 0; i < m_buttonChar.Length; i++)
			{
				m_buttonChar[i] = new TouchRect("chara" + i);
				m_buttonChar[i].setParent(m_baseObject);
			}
			m_buttonCreate = new TouchRect[CREATE_ROW_MAX];
			for (int i = 0; i < CREATE_ROW_MAX; i++)
			{
				m_buttonCreate[i] = new TouchRect("create" + i);
				m_buttonCreate[i].setParent(m_baseObject);
			}
			m_3DCharaTouchRect = new TouchRect("chara3d");
			m_3DCharaTouchRect.setParent(m_baseObject);
			// Positions are applied right after creation, without the scale animation.
			ButtonCharaSetPotion();
			ButtonEnterSetPotion(false);
		}

		/// <summary>
		/// キャラの枠と作成画面の行の位置 (横画面は右側, 縦画面は下側)
		/// </summary>
		private void ButtonCharaSetPotion()
		{
			bool normal = IsRotateScreenNormal();
			for (int i = 0; m_buttonChar != null && i < m_buttonChar.Length; i++)
			{
				// Slots are spaced 52 apart, starting at 90,420 in portrait and 480,196 in wide.
				// Example: slot 2 in portrait is at y 524.
				m_buttonChar[i].setPos(normal ? 90 : 480, (normal ? 420 : 196) + i * 52,
					GuiImage.getW(GuiImageIndex.IMAGE_NO.CHARASEL_NAME_BASE_BLACK), GuiImage.getH(GuiImageIndex.IMAGE_NO.CHARASEL_NAME_BASE_BLACK));
			}
			for (int i = 0; m_buttonCreate != null && i < m_buttonCreate.Length; i++)
			{
				// Create rows are spaced 36 apart from y 400 at a height of 34 in portrait, and 44
				// apart from y 66 at a height of 40 in wide. Row 8 ends at y 722 in portrait and
				// 458 in wide, inside the 800 and 480 screen heights.
				m_buttonCreate[i].setPos(normal ? 80 : 470, (normal ? 400 : 66) + i * (normal ? 36 : 44), 320, normal ? 34 : 40);
			}
		}

		/// <summary>
		/// 決定などのボタンの位置. 大きさは描く画像の大きさ (画像の無い番号は当たらない)
		/// </summary>
		private void ButtonEnterSetPotion(bool animation)
		{
			// The animation clock is set even when the buttons do not exist yet.
			if (animation)
			{
				m_animScaleTime = 0f;
			}
			if (m_buttonEnter == null)
			{
				return;
			}
			bool normal = IsRotateScreenNormal();
			int[] pos = normal ? ENTERBUTTON_POS_NORMAL : ENTERBUTTON_POS_WIDE;
			for (int i = 0; i < ENTERBUTTON_MAX; i++)
			{
				GuiImageIndex.IMAGE_NO img = ENTERBUTTON_IMAGE[i];
				bool none = img == GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START;
				// Buttons without an image get a 0×0 rect, which cannot be hit. Example: button 11
				// takes the server select image's size at 480,68 in wide or 90,68 in portrait.
				m_buttonEnter[i].setPos(pos[i * 2], pos[i * 2 + 1], none ? 0 : GuiImage.getW(img), none ? 0 : GuiImage.getH(img));
			}
			int w = 0, h = 0;
			// The server select area is copied from button 11 after it has been placed, so this
			// must come after the loop.
			m_buttonEnter[11].getPos(ref m_serverSelectRectX, ref m_serverSelectRectY, ref w, ref h);
			m_serverSelectRectW = w;
			m_serverSelectRectH = h;
			m_areaPlateX = normal ? 90 : 150;
			m_areaPlateY = normal ? 380 : 72;
			// The under dialog sits at y 630 in portrait and y 350 in wide, and is 440×44 in both.
			m_msUnderDialog.SetXY(normal ? 20 : 20, normal ? 630 : 350);
			m_msUnderDialog.SetSize(normal ? 440 : 440, 44);
		}

		/// <summary>
		/// プレビューの当たりと左右の回転ボタン
		/// </summary>
		private void charViewTurnSetPosition()
		{
			bool normal = IsRotateScreenNormal();
			m_challengeMapMode1.nPosX = normal ? 120 : 0;
			m_challengeMapMode1.nPosY = normal ? 140 : 150;
			if (m_rotLeftModelButton != null)
			{
				m_rotLeftModelButton.setPosition(normal ? 60 : 60, normal ? 300 : 240);
				m_rotRightModelButton.setPosition(normal ? 420 : 400, normal ? 300 : 240);
			}
		}

		//----------------------------------------------------------------
		// キャラのプレビュー

		private void createCharaView()
		{
			if (m_charaView != null)
			{
				// Particles attached to the old view's model are removed before the view is
				// replaced; the model itself is kept.
				m_charaView.delLinkCharaView();
			}
			m_charaView = new CharaView();
			m_3DCharaRotateSpd = 0f;
			m_animIndex = 0;
			charViewTurnSetPosition();
		}

		private void attachCharaViewModel(IXSAVIOPlayerCharacter model)
		{
			if (m_charaView == null)
			{
				// A view is made on demand, so a model can be attached at any time.
				createCharaView();
			}
			m_charaView.m_viewModel = model;
			// Applies the view's current angle to the newly attached model.
			m_charaView.updateMatrix();
		}

		/// <summary>
		/// モデルを性別 (体の型), 職業, 顔, 髪, 装備で作り直す. 型以外は名前に書いて描画リストに出す
		/// </summary>
		private void renewCharaViewModel(IXSAVIOPlayerCharacter model, int sex, int classId, int face, int hairType, int hairColor, int[] equip)
		{
			if (model == null)
			{
				return;
			}
			// The label writes out every argument; for example, sex 1, class 2, face 0, hair 3/4
			// and no equipment give "sex 1 class 2 face 0 hair 3/4 equip -".
			string label = "sex " + sex + " class " + classId + " face " + face + " hair " + hairType + "/" + hairColor
				+ " equip " + (equip == null || equip.Length == 0 ? "-" : string.Join(",", equip));
			// Only sex is passed as the model type; the other values reach the model only through
			// the label text.
			model.setModel(sex, null, new String(label), 1f, 1f);
		}

		/// <summary>
		/// 姿勢 (0 は待機). 毎フレーム setCharaViewBattleMotion でモデルへ
		/// </summary>
		private void changeCharaMotion(int motion)
		{
			m_animIndex = motion;
		}

		private void changeCharaViewAngleNormal()
		{
			if (m_charaView != null)
			{
				m_charaView.m_rotModelY = 0f;
				m_charaView.updateMatrix();
			}
			m_3DCharaRotateSpd = 0f;
			// Besides turning the model to face 0, stamps the stop time as after a manual turn.
			m_3DCharaRotateStopTime = wrap.JavaSystem.currentTimeMillisStatic();
		}

		/// <summary>
		/// 描く前に回転ボタンを読んで向きを決める. turn が false (顔を選ぶ間) は正面
		/// </summary>
		private void preDrawProceedCharaView(bool turn)
		{
			if (m_rotLeftModelButton != null && m_rotLeftModelButton.isSelected())
			{
				m_rotLeftModelButton.reset();
				// Each button press turns 45 degrees without wrapping, unlike the 15-degree key
				// steps. Example: two left presses from 0 give -90.
				m_charaView.m_rotModelY -= 45f;
				m_3DCharaRotateSpd = 0f;
				m_3DCharaRotateStopTime = wrap.JavaSystem.currentTimeMillisStatic();
			}
			if (m_rotRightModelButton != null && m_rotRightModelButton.isSelected())
			{
				m_rotRightModelButton.reset();
				m_charaView.m_rotModelY += 45f;
				m_3DCharaRotateSpd = 0f;
				m_3DCharaRotateStopTime = wrap.JavaSystem.currentTimeMillisStatic();
			}
			// Applied after the buttons, so while turn is false a button press is undone in the
			// same frame.
			if (!turn)
			{
				changeCharaViewAngleNormal();
			}
			// Always applied, so turns made by CharaView.keyEventProceed also reach the model
			// here.
			m_charaView.updateMatrix();
		}

		/// <summary>
		/// 職業を選んでいる間の見た目 (他の部品は決まった値)
		/// </summary>
		private void onChangeCreateWithClass(int idx)
		{
			// Builds the preview with class idx while the other parts stay at their chosen
			// indexes; no equipment is passed, so the label shows "-".
			renewCharaViewModel(m_modelCharaCreate,
				m_menuCreateData[MCID_SEX][m_menuCreateValue[MCID_SEX]].m_value,
				m_menuCreateData[MCID_CLASS][idx].m_value,
				m_menuCreateData[MCID_FACE][m_menuCreateValue[MCID_FACE]].m_value,
				m_menuCreateData[MCID_HAIRTYPE][m_menuCreateValue[MCID_HAIRTYPE]].m_value,
				m_menuCreateData[MCID_HAIRCOLOR][m_menuCreateValue[MCID_HAIRCOLOR]].m_value, null);
		}
	}
}

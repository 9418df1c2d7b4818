/*
 * Shows the player's guilds as a scrollable list inside an exclusive layer, with a per-guild
 * command menu that opens when a row is chosen. CGuildListWindow holds the mode state. openLayer
 * builds the window and fills it from GameDataSet's guild list through updateGuildList, and
 * keyEventProceed sends input to the list handler or the guild-page confirmation handler depending
 * on m_mode. Each frame, proceed scrolls the list and closes the menu if its guild has left the
 * list, and draw paints the menu and confirmation dialogs. GuildListMenuList builds the frame,
 * buttons and rows under a LayoutObject parent and finds button presses by looking up named
 * children. closeLayer clears every dialog and stored guild id and releases the layout tree.
 */
using System;

using UnityEngine;

using wl = wrap;

using drawMobileGUI;

using BIGROOM_DLL;
using drawLib;
using gameMainParts;
using mainLib;
using polygonLib;
using util;
using wl3d;
using miveVan;
using wrap;

namespace misaRex{
public class CGuildListWindow : IExclusiveLayer
{
    /// <summary>
    /// Modes accepted by openLayer. MODE_LIST_WO_BACKBTN is turned into MODE_LIST with the back
    /// button hidden, so m_mode only ever holds NONE, LIST or CONFIRM_GUILD_PAGE.
    /// </summary>
    public const int MODE_NONE			= 0;
    public const int MODE_LIST			= 1;
    public const int MODE_CONFIRM_GUILD_PAGE	= 2;
    public const int MODE_LIST_WO_BACKBTN		= 3;

    /// <summary>
    /// Command codes. They index both m_menuListIndex (label message ids) and s_menuListNormal, and
    /// m_menuList stores them to map each dialog row back to its command.
    /// </summary>
    private const int MENU_INDEX_CHAT		= 0;
    private const int MENU_INDEX_CHAT_LOG	= 1;
    private const int MENU_INDEX_GUILD_PAGE	= 2;
    private const int MENU_INDEX_RETURN		= 3;
    private const int MENU_INDEX_MAX		= 4;

    //ギルドリスト表示
    const int WINDOW_WIDTH			= 380;
    /// <summary>
    /// Unscaled window size, used to center the base layout. baseSetPosition multiplies it by the
    /// rotation scale.
    /// </summary>
    const int WINDOW_HEIGHT			= 520;

    InstanceManager m_im = InstanceManager.getInstance();

    /// <summary>
    /// True from a successful openLayer until closeLayer. Most public methods do nothing while it
    /// is false, and the input and frame handlers return it to say whether the layer stays open.
    /// </summary>
    bool m_bOpenFlag;

    /// <summary>
    /// Filled in by cleanup(), not by openLayer. openLayer reaches it through updateGuildList, so
    /// cleanup must have run before the layer is opened.
    /// </summary>
    GameDataSet m_iGDS;
    DrawObjectManager m_dom;

    SendMessage m_sendMessage;
    GameOptionDataSet m_iGOP;

    //ギルドリスト
    private miveVan.LayoutObject m_BaseObj;

    private int m_listBaseX = 10;
    private int m_listBaseY = 60;
    /// <summary>
    /// Page size used only by this class's scroll bookkeeping. The number of rows GuildListMenuList
    /// shows is set separately in its constructor.
    /// </summary>
    private int m_dispListSize = 8;
    private wrap.String m_title = new wrap.String("ギルドリスト");
    /// <summary>
    /// Opened by openLayer and required to be open by updateGuildList, which otherwise skips
    /// rebuilding the rows.
    /// </summary>
    private drawLib.UI_MessageDialog m_listDialog = new drawLib.UI_MessageDialog();
    /// <summary>
    /// Per-guild command menu. It is rebuilt each time a row is decided in keyEventProceed_List.
    /// </summary>
    private drawLib.UI_MessageDialog m_listMenuDialog = new drawLib.UI_MessageDialog();
    private GuildListMenuList m_GuildList;
    /// <summary>
    /// Set to true only by the return button, and to false by close. The caller reads it through
    /// isReturnMenu after input handling returns false.
    /// </summary>
    private bool m_returnMenu;
    private int m_dispTopListIndex;
    /// <summary>
    /// Index of the decided guild in m_iGDS.m_guildList. The menu commands look up their guild
    /// through it.
    /// </summary>
    private int m_cursorListIndex;
    private int m_mode;

    /// <summary>
    /// Confirmation dialog for opening a guild page, set up by requestGuildPageInfo.
    /// </summary>
    private drawLib.UI_MessageDialog m_commandDialog = new drawLib.UI_MessageDialog();
    /// <summary>
    /// Id of the guild whose command menu is open. proceed and updateGuildList close the menu when
    /// this id is no longer found in the list.
    /// </summary>
    private wrap.String m_listMenuGuildId = new wrap.String();
    private wrap.String m_commandGuildId = new wrap.String();		//確認用ダイアログ表示時のギルドID
    private wrap.String m_commandGuildName = new wrap.String();		//確認用ダイアログ表示時のギルド名

    private float m_timeoutTimeCounter = -1.0f;

    /// <summary>
    /// Message ids passed to Util.getGameMessage for each command label, indexed by the MENU_INDEX
    /// constants.
    /// </summary>
    private int[] m_menuListIndex = { 1823, 1824, 1825, 1826 };
    /// <summary>
    /// Rebuilt each time the menu opens: entry i is the command code of dialog row i. It has one
    /// entry fewer than the dialog's string array.
    /// </summary>
    private int[] m_menuList;

    /// <summary>
    /// Full command order. The menu shows these in order, minus any that are disabled for the
    /// chosen guild.
    /// </summary>
    static private int[] s_menuListNormal = {
        MENU_INDEX_CHAT,
        MENU_INDEX_CHAT_LOG,
        MENU_INDEX_GUILD_PAGE,
        MENU_INDEX_RETURN
    };

    /// <summary>
    /// Read fresh from the shared guild list on each call, because that list can change while the
    /// window is open.
    /// </summary>
    private int getListSize()
    {
        return m_iGDS.m_guildList.getListSize();
    }

    /// <summary>
    /// Top index of the last full page: 12 entries with a page of 8 give 4, and 5 entries give 0
    /// because a negative result is clamped.
    /// </summary>
    private int getBottomDispTopListIndex()
    {
        int listSize = getListSize();
        int lastPageTopIndex = listSize - m_dispListSize;
        if(lastPageTopIndex < 0){
            return 0;
        }
        return lastPageTopIndex;
    }

    /// <summary>
    /// True only when the entries strictly outnumber the page. Exactly 8 entries with a page of 8
    /// gives false.
    /// </summary>
    private bool isUseScrollBar()
    {
        bool useScrollBar;
        int listSize = getListSize();
        if(listSize > m_dispListSize){
            useScrollBar = true;
        }else{
            useScrollBar = false;
        }
        return useScrollBar;
    }

    /// <summary>
    /// Keeps the cursor inside the visible range [top, top + 8). For example, top 0 with cursor 10
    /// moves top to 10 - 8 + 1 = 3, and cursor 2 with top 3 moves top to 2. Without a scroll bar,
    /// top is forced to 0.
    /// </summary>
    private void adjustDispTopListIndex()
    {
        if(isUseScrollBar() == false){
            m_dispTopListIndex = 0;
            return;
        }

        if(m_dispTopListIndex > m_cursorListIndex){
            m_dispTopListIndex = m_cursorListIndex;
        }else if(m_dispTopListIndex + m_dispListSize <= m_cursorListIndex){
            m_dispTopListIndex = m_cursorListIndex - m_dispListSize + 1;
        }
    }

    /// <summary>
    /// The menu is re-centered horizontally on every draw, using its current width, at the fixed y
    /// of m_listBaseY.
    /// </summary>
    private void drawListDialog(drawLib.Graphics g)
    {
        if(m_listMenuDialog.IsOpen()){
            m_listMenuDialog.SetXY(
            (int)LayoutObject.getCenterPositionX(m_listMenuDialog.GetSizeWidth(), true),
            m_listBaseY
            );

            m_listMenuDialog.Draw(g, false, Utilwl3d.DISPLAY_COFS_X, Utilwl3d.DISPLAY_COFS_Y);
        }
    }

    private void drawCommandDialog(drawLib.Graphics g)
    {
        if(m_commandDialog.IsOpen() == false){
            return;
        }
        m_commandDialog.Draw(g, false, Utilwl3d.DISPLAY_COFS_X, Utilwl3d.DISPLAY_COFS_Y);
    }

    /// <summary>
    /// Reuses the shared command dialog as a two-button confirmation. Selection starts on button 1,
    /// which keyEventProceed_ConfirmGuildPage treats as cancel. The guild is stored and the mode is
    /// switched so that later input goes to the confirmation handler.
    /// </summary>
    private void requestGuildPageInfo(wrap.String guildId, wrap.String guildName)
    {
        initCommandDialogCommon(true);

        m_commandDialog.SetButtonText(0, util.Util.getGameMessage(1820));
        m_commandDialog.SetButtonText(1, util.Util.getGameMessage(1821));
        m_commandDialog.SetString(util.Util.getGameMessage(1822));
        m_commandDialog.SetSelectIndex(1);

        m_commandDialog.SetCalcSize(null, 0, 0);
        m_commandDialog.setCenterPos();

        m_commandDialog.Open();

        m_commandGuildId = guildId;
        m_commandGuildName = guildName;

        m_mode = MODE_CONFIRM_GUILD_PAGE;
    }

    /// <summary>
    /// Runs in two phases: while the command menu is open it handles only the menu, and otherwise
    /// it handles the list. Returning false asks the caller to end the layer; otherwise it returns
    /// m_bOpenFlag.
    /// </summary>
    private bool keyEventProceed_List(util.MultiKeyInput mkeyInput)
    {
        if(m_listMenuDialog.IsOpen()){
            // The list is disabled while the menu is open so that touches do not reach its rows.
            m_GuildList.enable = false;
            bool bSoftKey1 = m_iGDS.checkAndSet_SoftKey1(mkeyInput, 1);
            bool bSoftKey2 = m_iGDS.checkAndSet_SoftKey2(mkeyInput, 2);

            // Soft key 1 closes only the menu and keeps the layer open. Soft key 2 ends the layer.
            if(bSoftKey1){
                m_listMenuDialog.Close();
                return m_bOpenFlag;
            }else if(bSoftKey2){
                return false;
            }

            // KeyInput closes the dialog once a row is picked. If it is still open, nothing has
            // been chosen yet.
            m_listMenuDialog.KeyInput(mkeyInput);
            if(m_listMenuDialog.IsOpen()){
                return m_bOpenFlag;
            }

            int[] list = getMenuListTbl();
            int menuCount = getMenuListNum();
            int cursorIndex = m_listMenuDialog.GetSelectIndex();
            // m_menuList is null until a menu has been built. Any index outside it ends here with
            // the layer left open.
            if(m_menuList == null || cursorIndex < 0 || cursorIndex >= m_menuList.Length){
                return m_bOpenFlag;
            }

            // The command comes from m_menuList, not the raw row, because disabled commands shift
            // the rows. With chat and chat log off, row 0 is GUILD_PAGE.
            switch(m_menuList[cursorIndex]){
            case MENU_INDEX_CHAT:
            {
                // Switches the message window to this guild on channel 7, shows or refreshes the
                // message UI, sends an action-command notice (VOICE when free chat is enabled,
                // otherwise GUILD_CHAT) and closes the layer.
                Utilwl3d.log(2, "MENU_INDEX_CHAT");
                CGuildList.CGuildData gd = m_iGDS.m_guildList.getDataFromIndex(m_cursorListIndex);
                if(gd != null){
                    m_iGDS.setGuildChatParam(gd.getGuildId(), gd.getGuildName());
                    m_iGDS.m_MessageWindow.useGuildTab(gd.getGuildId(), gd.getGuildName());
                    m_iGDS.m_MessageWindow.setCurrentTabFromChannel(7);
                    m_iGDS.m_MessageWindow.changeGuildCurrentId(gd.getGuildId());
                    // If the UI is already in visible mode 1, only its list is refreshed.
                    if(m_iGDS.m_MessageUI.getVisibleMode() != 1){
                        m_iGDS.m_MessageUI.setVisibleMode(1);
                    }else{
                        m_iGDS.m_MessageUI.updateList();
                    }
                    AttackKeepAndEffect akae = (AttackKeepAndEffect)m_im.getInstance(INSTANCEID.GAMEMODE_GAMEMAIN_ATTACKKEEPANDEFFECT);
                    if(m_iGDS.isEnableFreeChat()){
                        akae.clientActionCommandNotify(0x20289000, (int)wlActionCommand.COMMAND_INDEX.VOICE, 1, new wrap.String("chat"));
                    }else{
                        akae.clientActionCommandNotify(0x20289000, (int)wlActionCommand.COMMAND_INDEX.GUILD_CHAT, 1, new wrap.String("chat"));
                    }
                    // Returning false closes the layer. If the guild lookup returned null, control
                    // falls to break and the layer stays open.
                    return false;
                }
            }
            break;
            case MENU_INDEX_CHAT_LOG:
            {
                // Same switch to the guild's chat tab as the chat command, but without the
                // action-command notice.
                CGuildList.CGuildData gd = m_iGDS.m_guildList.getDataFromIndex(m_cursorListIndex);
                if(gd != null){
                    m_iGDS.setGuildChatParam(gd.getGuildId(), gd.getGuildName());
                    m_iGDS.m_MessageWindow.useGuildTab(gd.getGuildId(), gd.getGuildName());
                    m_iGDS.m_MessageWindow.setCurrentTabFromChannel(7);
                    m_iGDS.m_MessageWindow.changeGuildCurrentId(gd.getGuildId());
                    if(m_iGDS.m_MessageUI.getVisibleMode() != 1){
                        m_iGDS.m_MessageUI.setVisibleMode(1);
                    }else{
                        m_iGDS.m_MessageUI.updateList();
                    }
                    return false;
                }
            }
            break;
            case MENU_INDEX_GUILD_PAGE:
            {
                CGuildList.CGuildData gd = m_iGDS.m_guildList.getDataFromIndex(m_cursorListIndex);
                if(gd != null){
                    // The menu has already closed, so the confirmation dialog takes over in
                    // MODE_CONFIRM_GUILD_PAGE.
                    requestGuildPageInfo(gd.getGuildId(), gd.getGuildName());
                }
            }
            break;
            default:
                break;
            }
            return m_bOpenFlag;
        }
        m_GuildList.enable = true;

        // Close ends the layer with isReturnMenu reporting false. Here soft key 1 is checked with
        // argument 2, unlike the menu branch.
        if(m_GuildList.IsCloseButtonPushed() || m_iGDS.checkAndSet_SoftKey1(mkeyInput, 2)){
            m_GuildList.enable = false;
            m_returnMenu = false;
            return false;
        }

        // Return ends the layer with isReturnMenu reporting true.
        if(m_GuildList.IsReturnButtonPushed()){
            m_GuildList.enable = false;
            m_returnMenu = true;
            return false;
        }
        int listSize = getListSize();
        if(0 >= listSize){
            return m_bOpenFlag;
        }


        int decideItem;
        // A negative value means no row was decided. ClearDecideItem consumes the decision so that
        // it is not handled again on the next call.
        decideItem = m_GuildList.GetDecideItem();
        if(decideItem >= 0){
            m_cursorListIndex = decideItem;
            m_GuildList.ClearDecideItem();
            m_GuildList.enable = false;

            CGuildList.CGuildData gd = m_iGDS.m_guildList.getDataFromIndex(m_cursorListIndex);
            if(gd == null){
                return m_bOpenFlag;
            }

            int[] list = getMenuListTbl();
            int menuCount = getMenuListNum();

            int menuNum = menuCount;
            bool flgEnableChat = true;
            bool flgEnableChatLog = true;
            bool flgEnableGuildPage = true;
            // Chat and chat log are dropped together when guild chat is off, or when chat-none
            // mode is on without tokken. Otherwise only chat log is dropped when channel 7 holds
            // no messages for this guild. The guild page check is separate.
            if((gd.isEnableGuildChat() == false) || (m_iGDS.isChatNoneMode() && !m_iGDS.isTokken())){
                flgEnableChat = false;
                flgEnableChatLog = false;
                menuNum -= 2;
            }else if(m_iGDS.m_MessageWindow.getMessageNum(7, gd.getGuildId()) == 0){
                flgEnableChatLog = false;
                menuNum -= 1;
            }
            if(gd.isEnableGuildPage() == false){
                flgEnableGuildPage = false;
                menuNum -= 1;
            }

            // The menu array holds one more entry than there are commands, and the guild name goes
            // in that last slot. menuNum must drop exactly as many entries as the loop below
            // skips, or the writes run past the arrays. With every command enabled, menuCount 4 gives 5
            // strings and 4 codes. With guild chat and the guild page both off, 4 - 2 - 1 = 1
            // leaves only RETURN.
            wrap.String[] menuArray = new wrap.String[menuNum + 1];
            m_menuList = new int[menuNum];

            int index = 0;
            int menuI = 0;
            // Walks the full command table. index counts only the kept rows, so skipped commands
            // leave no gaps.
            for(menuI = 0; menuI < menuCount; menuI++){
                int menuIndex = list[menuI];
                if(menuIndex == MENU_INDEX_CHAT && !flgEnableChat){
                    continue;
                }
                if(menuIndex == MENU_INDEX_CHAT_LOG && !flgEnableChatLog){
                    continue;
                }
                if(menuIndex == MENU_INDEX_GUILD_PAGE && !flgEnableGuildPage){
                    continue;
                }

                wrap.String menuLabel = new wrap.String(Util.getGameMessage(m_menuListIndex[menuIndex]));

                if(menuIndex == MENU_INDEX_CHAT_LOG){
                    // Appends the unread count in brackets: 3 unread gives the label followed by
                    // "[3]".
                    if(m_iGDS.m_MessageWindow.getUnreadMessageNum(7, gd.getGuildId()) > 0){
                        menuLabel += "[" + m_iGDS.m_MessageWindow.getUnreadMessageNum(7, gd.getGuildId()) + "]";
                    }
                }
                menuArray[index] = menuLabel;

                if(menuIndex == MENU_INDEX_CHAT || menuIndex == MENU_INDEX_CHAT_LOG){
                    // In chat-none mode the chat entries survive only when tokken is set, and then
                    // they carry a "[GM]" suffix.
                    if(m_iGDS.isChatNoneMode() && m_iGDS.isTokken()){
                        menuArray[index] += "[GM]";
                    }
                }
                m_menuList[index] = menuIndex;
                index++;
            }
            menuArray[index] = new wrap.String(gd.getGuildName());
            index++;

            // Remembered so that proceed and updateGuildList can close this menu if the guild
            // disappears from the list.
            m_listMenuGuildId = gd.getGuildId();

            // The menu is rebuilt from scratch on every open, with the selection reset to row 0.
            m_listMenuDialog.Clear((int)drawLib.UI_MessageDialog.Attribute.PLAIN);
            m_listMenuDialog.SetCustomSelect(true);
            m_listMenuDialog.SetSelectValue(menuArray, true, 0);
            m_listMenuDialog.SetSelectIndex(0);
            m_listMenuDialog.Open();
        }
        return m_bOpenFlag;
    }

    /// <summary>
    /// Waits until the confirmation dialog closes. Cancel (index 1) or an empty stored id returns
    /// to list mode. Otherwise the guild page is opened in a web view and the layer stays open.
    /// </summary>
    private bool keyEventProceed_ConfirmGuildPage(util.MultiKeyInput mkeyInput)
    {
        if(m_commandDialog.IsOpen() == false){
            return m_bOpenFlag;
        }

        m_commandDialog.KeyInput(mkeyInput);
        if(m_commandDialog.IsOpen()){
            return m_bOpenFlag;
        }

        if(m_commandDialog.GetSelectIndex() == 1){
            setModeList();
            return m_bOpenFlag;
        }

        if(m_commandGuildId.Length() == 0){
            setModeList();
            return m_bOpenFlag;
        }

        // The id is taken before setModeList replaces the field with an empty string, so the mode
        // is back to LIST before the page opens.
        wrap.String guildId = m_commandGuildId;
        setModeList();

        GameDataSet gds = (GameDataSet)m_im.getInstance(INSTANCEID.GAMEDATASET);

        wrap.String cirId = new wrap.String() + guildId;
        // The build type picks the access entry passed to IXSAVIO_url.getAccess. The guild id is
        // then appended as the cirId query parameter.
        wrap.String url = new wrap.String(IXSAVIO_url.getAccess(AppInfo.buildSetting == AppInfo.BUILD_TYPE.BUILD_CONNECT_REAL ? 25/*本番*/ : 11));
        url += "&cirId=" + cirId;
        Utilwl3d.log(2, "URL: " + url);

        gds.openWebString(url, miveVan.Protothread.PROTHREAD_ID.ONELINE_2);

        return m_bOpenFlag;
    }

    private void setModeList()
    {
        m_mode = MODE_LIST;
        m_commandGuildId = new wrap.String();
        m_commandGuildName = new wrap.String();
    }

    /// <summary>
    /// Clears the dialog with OFF and then PLAIN, and gives it a fixed 300x228 box, centered
    /// horizontally at y 110. The no-draw wait mark is set only for non-custom selection.
    /// </summary>
    private void initCommandDialogCommon(bool customSelect)
    {
        m_commandDialog.Clear((int)drawLib.UI_MessageDialog.Attribute.OFF);
        m_commandDialog.Clear((int)drawLib.UI_MessageDialog.Attribute.PLAIN);
        m_commandDialog.SetXY((int)LayoutObject.getCenterPositionX(300, true), 110);
        m_commandDialog.SetSize(300, 228);
        m_commandDialog.SetCustomSelect(customSelect);

        if(customSelect == false){
            m_commandDialog.SetNoDrawWaitMarkMode(true);
        }
    }

    /// <summary>
    /// Fetches the shared singletons from InstanceManager. draw and updateGuildList depend on
    /// m_iGDS, so this must run before the layer is used.
    /// </summary>
    public void cleanup()
    {
        m_iGDS = (GameDataSet)m_im.getInstance(INSTANCEID.GAMEDATASET);
        m_dom = (DrawObjectManager)m_im.getInstance(INSTANCEID.DRAWOBJECT_MANAGER);
        m_sendMessage = (SendMessage)m_im.getInstance(INSTANCEID.SENDMESSAGE);
        m_iGOP = (GameOptionDataSet)m_im.getInstance(INSTANCEID.GAMEOPTIONDATASET);
    }

    /// <summary>
    /// Releases any previous layout tree first so that reopening does not stack windows. The base
    /// frame and buttons are built only for MODE_LIST, which is the only mode openLayer passes. The
    /// list starts disabled until openLayer enables it.
    /// </summary>
    private void createWindow(int modeParam, bool dispBackBtn)
    {
        if(m_BaseObj != null){m_BaseObj.releaseWithChild();}
        m_BaseObj = new miveVan.LayoutObject();
        GuiManager.instance().addObj(m_BaseObj);
        if (!ResolutionSetting.RotateONOFFCheck()){
            int px = (int)LayoutObject.getCenterPositionX(WINDOW_WIDTH, true);
            int py = (int)LayoutObject.getCenterPositionY(WINDOW_HEIGHT, true);
            m_BaseObj.setPosition(px, py);
        }else {
            baseSetPosition();
        }
        bool bMakeBaseWindow = true;
        if(modeParam != MODE_LIST){
            bMakeBaseWindow = false;
        }

        //ギルドリスト
        m_GuildList = new GuildListMenuList(m_BaseObj, dispBackBtn, bMakeBaseWindow);
        m_GuildList.enable = false;
    }

    private void closeWindow()
    {
        if(m_BaseObj != null){
            m_BaseObj.releaseWithChild();
            m_BaseObj = null;
        }
    }

    /// <summary>
    /// Rebuilds every row from the shared list, stopping at the first null entry. The cursor is
    /// then clamped, for example 10 with 6 entries becomes 5, and a menu whose guild has gone is
    /// closed. SetDisp refreshes the row highlights.
    /// </summary>
    public void updateGuildList()
    {
        if(m_bOpenFlag == false){
            return;
        }

        if(m_listDialog.IsOpen() == false){
            return;
        }

        int listSize = getListSize();
        m_GuildList.Reset();
        for(int i = 0; i < listSize; i++){
            CGuildList.CGuildData gd = m_iGDS.m_guildList.getDataFromIndex(i);
            if(gd == null){
                break;
            }

            m_GuildList.Add(gd.getGuildName().ToString(), gd.getGuildId());
        }

        if(listSize <= 0){
            m_cursorListIndex = 0;
        }else{
            if(m_cursorListIndex > listSize - 1){
                m_cursorListIndex = listSize - 1;
            }
        }

        adjustDispTopListIndex();

        //リスト用メニューを開いているとき
        if(m_listMenuDialog.IsOpen()){
            CGuildList.CGuildData guildData = m_iGDS.m_guildList.findDataFromGuildId(m_listMenuGuildId);
            if(guildData == null){
                m_listMenuDialog.Close();
            }
        }

        m_GuildList.SetDisp();
    }

    /// <summary>
    /// Fixed type number and name that identify this layer to the exclusive-layer system.
    /// </summary>
    public int getType()
    {
        return 56;
    }

    public wrap.String getTypeName()
    {
        return new wrap.String("GuildListWindow");
    }

    public bool isOpenLayer()
    {
        return m_bOpenFlag;
    }

    /// <summary>
    /// Fails if the layer is already open, or for MODE_NONE or any unknown mode. m_bOpenFlag is set
    /// before updateGuildList because that method returns early while the flag is false.
    /// createWindow must come first because updateGuildList fills m_GuildList.
    /// </summary>
    public bool openLayer(int param)
    {
        if(m_bOpenFlag){
            return false;
        }

        if(param == MODE_NONE){
            return false;
        }

        bool bDispBackBtn = true;
        switch(param){
        case MODE_LIST_WO_BACKBTN:
        case MODE_LIST:
            m_listDialog.Clear((int)drawLib.UI_MessageDialog.Attribute.PLAIN);	//通信待ち時のメッセージ
            m_listDialog.SetCustomSelect(false);
            m_listDialog.SetNoDrawWaitMarkMode(true);
            m_listDialog.Open();
            m_dispTopListIndex = 0;
            m_cursorListIndex = 0;

            if(param == MODE_LIST_WO_BACKBTN){
                bDispBackBtn = false;
            }
            param = MODE_LIST;
            break;
        default:
            return false;
        }

        m_mode = param;

        m_bOpenFlag = true;
        m_returnMenu = false;

        createWindow(param, bDispBackBtn);

        updateGuildList();

        m_BaseObj.setDispFlag(0, true, true);

        m_GuildList.enable = true;

        return true;
    }

    /// <summary>
    /// Cancels the NPC event camera, switches off all three dialogs, empties every stored guild id
    /// and releases the layout tree, so that the next openLayer starts clean.
    /// </summary>
    public void closeLayer()
    {
        if(m_bOpenFlag == false){
            return;
        }

        m_iGDS.cancelEventCamera(GameDataSet.CAMERA_OWNER.NPC);

        m_listDialog.Clear((int)drawLib.UI_MessageDialog.Attribute.OFF);
        m_listMenuDialog.Clear((int)drawLib.UI_MessageDialog.Attribute.OFF);
        m_commandDialog.Clear((int)drawLib.UI_MessageDialog.Attribute.OFF);
        m_commandGuildId = new wrap.String();
        m_commandGuildName = new wrap.String();
        m_listMenuGuildId = new wrap.String();

        m_mode = MODE_NONE;

        m_bOpenFlag = false;
        m_timeoutTimeCounter = -1f;

        closeWindow();
    }

    public void exitLayer()
    {
    }

    /// <summary>
    /// Routes input by mode. Any other mode keeps the layer open without handling input.
    /// </summary>
    public bool keyEventProceed(MultiKeyInput mkeyInput)
    {
        if(m_bOpenFlag == false){
            return false;
        }

        switch(m_mode){
        case MODE_LIST:
            return keyEventProceed_List(mkeyInput);
        case MODE_CONFIRM_GUILD_PAGE:
            return keyEventProceed_ConfirmGuildPage(mkeyInput);
        default:
            break;
        }

        return m_bOpenFlag;
    }

    public bool proceed(float flameTime)
    {
        if(m_bOpenFlag == false){
            return false;
        }
        // Scroll speed is five times the list's line value, clamped to ±300: a line value of 40
        // gives 200, and 74 gives 370, which clamps to 300. Up uses the negative value.
        int speed = m_GuildList.lineGet() * 5;

        if(m_GuildList.IsUpButtonPushed())   { m_GuildList.speedSet(Mathf.Clamp(-speed, -300, 300)); }
        if(m_GuildList.IsDownButtonPushed()) { m_GuildList.speedSet(Mathf.Clamp(speed, -300, 300));  }

        m_GuildList.Run();

        // Checked every frame as well as in updateGuildList, since the guild list can change
        // between rebuilds.
        if(m_mode == MODE_LIST){
            if(m_listMenuDialog.IsOpen()){
                CGuildList.CGuildData guildData = m_iGDS.m_guildList.findDataFromGuildId(m_listMenuGuildId);
                if(guildData == null){
                    m_listMenuDialog.Close();
                }
            }
        }
        return m_bOpenFlag;
    }

    public void draw(drawLib.Graphics g)
    {
        if(m_iGDS == null){
            return;
        }
        if(g == null){
            return;
        }
        if(m_bOpenFlag == false){
            return;
        }

        // The GUI setting pushed here must be popped after both dialogs are drawn so that later
        // drawing is unaffected.
        GuiManPushData gmpd = GuiManager.pushSetting("drawLib", drawLib.FORM_INDEX.VIEW_CENTER, null);
		drawListDialog(g);
        drawCommandDialog(g);

        GuiManager.popSetting(gmpd);
    }

    /// <summary>
    /// The command table is always s_menuListNormal; its length drives the menu loop.
    /// </summary>
    private int[] getMenuListTbl()
    {
        return s_menuListNormal;
    }
    private int getMenuListNum()
    {
        return s_menuListNormal.Length;
    }

    public bool isReturnMenu()
    {
        return m_returnMenu;
    }

    public void baseSetPosition()
    {
        if (m_BaseObj != null) {
            // Scale is 1 in normal rotation and ROTATE_SCALE_DEF otherwise. The window is centered
            // on its scaled size and then moved 5 pixels down.
            float mul = ResolutionSetting.RotateScreenNormal() ? 1.0f : ResolutionSetting.ROTATE_SCALE_DEF;
            m_BaseObj.setScale(mul, mul);
            int px = (int)LayoutObject.getCenterPositionX((int)(WINDOW_WIDTH * mul), true);
            int py = (int)LayoutObject.getCenterPositionY((int)(WINDOW_HEIGHT * mul), true);
            py += 5;
            m_BaseObj.setPosition(px, py);
        }
    }
    public void rotateSetting()
    {
        baseSetPosition();
    }
}

/// <summary>
/// Scrollable guild rows built on MenuListBaseAnim, plus the frame, return and close buttons and
/// the two scroll arrows. Buttons are found later by child name under the parent.
/// </summary>
public class GuildListMenuList : MenuListBaseAnim
{
    /// <summary>
    /// Sprites and text for one row, plus a copy of that row's guild id.
    /// </summary>
    private class ListItem
    {
        public SpriteObject		m_Frame;
        public Text				m_TextObj;
        public SpriteObject		m_MarkL;
        public SpriteObject		m_MarkR;
        public wrap.String		m_guildId;
    }
    protected GuiButton			m_ArrowUp;
    protected GuiButton			m_ArrowDown;

    /// <summary>
    /// When false, no frame, buttons, arrows or rows are made, and Add, GetItem, the return and
    /// close checks, and SetDisp all return at once.
    /// </summary>
    private bool m_makeBaseWindowFlg;

    /// <summary>
    /// Pushes a GUI setting with the parent so that new objects attach to it. Buttons get +15
    /// priority, which then drops by 13, leaving the base 2 higher. The arrows are raised by 20 and
    /// restored afterward.
    /// </summary>
    public GuildListMenuList(LayoutObject parent, bool dispBackBtn, bool makeBaseWindowFlg)
    {
        m_makeBaseWindowFlg = makeBaseWindowFlg;
        SpriteObject ui;
        GuiManPushData gmpd = GuiManager.pushSetting(string.Empty, FORM_INDEX.VIEW_CENTER, parent);

        if(m_makeBaseWindowFlg){
            BaseFrame.menuBase(GuiImageIndex.IMAGE_NO.SUBWIN_TITLE_GUILDLIST, 10);
            GuiManager.addBasePriority(15);
            if(dispBackBtn){
                new GuiButton(GuiImageIndex.IMAGE_NO.SUBWIN_BACK, GuiImageIndex.IMAGE_NO.SUBWIN_BACK_SEL, -4, 0, "ReturnButton", 0);
            }
            // Places the close button at the right edge of the 380-wide window: x = 380 - button
            // width + 2.
            new GuiButton(GuiImageIndex.IMAGE_NO.SUBWIN_CLOSE, GuiImageIndex.IMAGE_NO.SUBWIN_CLOSE_SEL, 380 - GuiImage.getW(GuiImageIndex.IMAGE_NO.SUBWIN_CLOSE) + 2, 0, "CloseButton", 0);
            GuiManager.addBasePriority(-13);
        }

        // 初期化
        Reset();

        // 設定 ----------------
        m_Base.parent = parent;
        int px = 190;
        // GUI取得
        SetLayout(GuiManager.instance());
        // 配置
        SetPosition(px, 250);
        // プライオリティ
        SetPriority(GuiManager.getBasePriority());
        // 幅
        SetWidth(320);
        // 表示数
        SetDispCount(5);
        SetLineHeight(74 ,60, 0 );

        if(m_makeBaseWindowFlg){
            GuiManager.addBasePriority(20);
            // Arrows are centered at x 190 and bob on a 0.4 s endless loop, the up arrow between y
            // 50 and 45 and the down arrow between y 440 and 445.
            m_ArrowUp = new GuiButton(GuiImageIndex.IMAGE_NO.MAIN_ARROW_UP, GuiImageIndex.IMAGE_NO.MAIN_ARROW_UP, 190 - GuiImage.getW(GuiImageIndex.IMAGE_NO.MAIN_ARROW_UP)/2, 50, "ArrowUP", 0);
            LayoutAnimation_Position myAnim = new LayoutAnimation_Position(0.4f, new Vector2(px, 50), new Vector2(px, 45));
            myAnim.setLoop(-1);
            m_ArrowUp.AddAnimation(myAnim);

            m_ArrowDown = new GuiButton(GuiImageIndex.IMAGE_NO.MAIN_ARROW_DOWN, GuiImageIndex.IMAGE_NO.MAIN_ARROW_DOWN, 190 - GuiImage.getW(GuiImageIndex.IMAGE_NO.MAIN_ARROW_DOWN)/2, 440, "ArrowDOWN", 0);
            myAnim = new LayoutAnimation_Position(0.4f, new Vector2(px, 440), new Vector2(px, 445));
            myAnim.setLoop(-1);
            m_ArrowDown.AddAnimation(myAnim);
            GuiManager.addBasePriority(-20);
        }
        GuiManager.popSetting(gmpd);
    }

    /// <summary>
    /// Builds one row: the frame is scaled to 1.35 times the SKILL_BASE width horizontally and
    /// doubled vertically. The marks sit at ±160 plus half a mark width. Everything is parented to
    /// the rect from AddItem and copies the base's hidden state.
    /// </summary>
    public void Add(string text, wrap.String guildId)
    {
        if(m_makeBaseWindowFlg == false){
            return;
        }

        ListItem item = new ListItem();
        // 枠
        item.m_Frame = GuiManager.drawImageCenter(GuiImageIndex.IMAGE_NO.OPTION_BASE02, 0, 0, 0);
        item.m_Frame.name = string.Empty;
        float size_skill_base = GuiImage.getW(GuiImageIndex.IMAGE_NO.SKILL_BASE);
        float size_frame = GuiImage.getW(GuiImageIndex.IMAGE_NO.OPTION_BASE02);
        float mag = (size_skill_base / size_frame) * 1.35f; 	//1.35fは調整値
        item.m_Frame.scale_x = mag;
        item.m_Frame.scale_y = 2f;

        int halfMarkX = GuiImage.getW(GuiImageIndex.IMAGE_NO.CHRMAKE_INDEX_MARK_L) / 2;
        item.m_MarkL = GuiManager.drawImageCenter(GuiImageIndex.IMAGE_NO.CHRMAKE_INDEX_MARK_L, -160-halfMarkX, 0, 6);
        item.m_MarkR = GuiManager.drawImageCenter(GuiImageIndex.IMAGE_NO.CHRMAKE_INDEX_MARK_R, 160+halfMarkX, 0, 6);
        item.m_MarkL.name = string.Empty;
        item.m_MarkR.name = string.Empty;

        item.m_guildId = new wrap.String(guildId);

        // テキスト
        item.m_TextObj = new Text();
        item.m_TextObj.font = GuiManager.defaultFont;
        item.m_TextObj.priority = 2;
        item.m_TextObj.text = text;
        GuiManager.instance().addObj(item.m_TextObj);

        // リスト追加
        RectObject rect = AddItem(item);
        item.m_Frame.parent = rect;
        item.m_Frame.hidden = m_Base.hidden;
        item.m_TextObj.parent = rect;
        item.m_TextObj.hidden = m_Base.hidden;
        // Centers the text horizontally with x = -width/2, and vertically from the row height,
        // text height and rect height.
        item.m_TextObj.setPosition( -item.m_TextObj.stringWidth() * 0.5f, (m_RectHeight - item.m_TextObj.stringHeight() - rect.h) * 0.5f );

        item.m_MarkL.parent = rect;
        item.m_MarkL.hidden = m_Base.hidden;
        item.m_MarkR.parent = rect;
        item.m_MarkR.hidden = m_Base.hidden;
    }

    /// <summary>
    /// Linear search for the first row whose text matches exactly, or null if none matches.
    /// </summary>
    public Text GetItem(string text)
    {
        if(m_makeBaseWindowFlg == false){
            return null;
        }

        int size = m_MeuItem.Count;
        for (int i = 0; i < size; i++) {
            ListItem item = (ListItem)m_MeuItem[i];
            if (item.m_TextObj.text.Equals(text)) {
                return item.m_TextObj;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the button by child name and resets it after reading, so that one press is reported
    /// only once.
    /// </summary>
    public bool IsReturnButtonPushed()
    {
        if(m_makeBaseWindowFlg == false){
            return false;
        }

        GuiButton ReturnButton = (GuiButton)m_Base.parent.GetChild("ReturnButton");
        if (ReturnButton != null) {
            if (ReturnButton.isSelected()) {
                ReturnButton.reset ();
                return true;
            }
        }
        return false;
    }

    public bool IsCloseButtonPushed()
    {
        if(m_makeBaseWindowFlg == false){
            return false;
        }

        GuiButton CloseButton = (GuiButton)m_Base.parent.GetChild("CloseButton");
        if (CloseButton != null) {
            if (CloseButton.isSelected()) {
                CloseButton.reset ();
                return true;
            }
        }
        return false;
    }

    public bool IsUpButtonPushed()
    {
        GuiButton ArrowUP = (GuiButton)m_Base.parent.GetChild("ArrowUP");
        if (ArrowUP != null) {
            if (ArrowUP.isSelected()) {
                ArrowUP.reset ();
                return true;
            }
        }
        return false;
    }

    public bool IsDownButtonPushed()
    {
        GuiButton ArrowDOWN = (GuiButton)m_Base.parent.GetChild("ArrowDOWN");
        if (ArrowDOWN != null) {
            if (ArrowDOWN.isSelected()) {
                ArrowDOWN.reset ();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Decided and hovered rows both use the SEL frame, while others use the plain frame; the text
    /// stays white in every case. The arrows show only when sliding is possible and the list is not
    /// at that end. With 12 rows and 5 shown, the down arrow hides at counter 7.
    /// </summary>
    public override void SetDisp()
    {
        if(m_makeBaseWindowFlg == false){
            return;
        }

        int size = m_MeuItem.Count;
        for (int i = 0; i < size; i++ ) {
            ListItem item = (ListItem)m_MeuItem[i];
            if ( m_DecideItem == i )
            {
                item.m_TextObj.setColor(1.0f, 1.0f, 1.0f);
                item.m_Frame.setUV(GuiImage.getX(GuiImageIndex.IMAGE_NO.OPTION_BASE02_SEL), GuiImage.getY(GuiImageIndex.IMAGE_NO.OPTION_BASE02_SEL));
            }
            else if (m_SelectItem == i)
            {
                item.m_TextObj.setColor(1.0f, 1.0f, 1.0f);
                item.m_Frame.setUV(GuiImage.getX(GuiImageIndex.IMAGE_NO.OPTION_BASE02_SEL), GuiImage.getY(GuiImageIndex.IMAGE_NO.OPTION_BASE02_SEL));
            }
            else
            {
                item.m_TextObj.setColor(1.0f, 1.0f, 1.0f);
                item.m_Frame.setUV(GuiImage.getX(GuiImageIndex.IMAGE_NO.OPTION_BASE02), GuiImage.getY(GuiImageIndex.IMAGE_NO.OPTION_BASE02));
            }
        }

        // 表示数を超えた場合スクロールボタン
        m_ArrowDown.setDispFlag(0, m_Slider.canSlide && !(m_Slider.counter == (m_Slider.count - m_Slider.disp_count)) ,  false);
        m_ArrowUp.setDispFlag(0, m_Slider.canSlide && !(m_Slider.counter == 0) ,  false);
    }
}

}

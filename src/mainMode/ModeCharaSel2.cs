/*
 * Runs the character-select screen: cleanUp prepares it on entry, and proceed advances it once per
 * frame. cleanUp first fetches every shared service from m_im, so it must run before proceed or
 * any handler here. It then resets frames, dialogs, old preview models and sound settings. Next it
 * decides whether an automatic login is needed and starts one, builds the menu, and may open the
 * notice popup. proceed polls the native popup and ticks the greeting, auto connect, downloader
 * and character list, then hands off through proceedMode to one handler chosen by m_mode. The
 * login path runs CONNECT_LOGIN, then LOCAL_LOAD, then DLINFO_WAIT, falling back to
 * LOAD_CONNECT_WAIT.
 */
using misaRex ;
using drawLib ;
using gameMapData ;

using UnityEngine ;


using wrap ;
using miveVan ;
using wrapUnity ;
using util ;
using wl3d ;
using zalbeRo ;

namespace mainMode
{
    public partial class ModeCharaSel2 : IMainMode,observer.IInputTextObserver, util.IResourceManagerObserver
    {


        /// <summary>
        /// Resets the screen for a fresh entry. Every service handle is fetched first because
        /// titlePartCleanup, the dialog setup and the resource checks below all dereference those
        /// fields.
        /// </summary>
        public void cleanUp()
        {
            m_iGDS = (GameDataSet)m_im.getInstance(INSTANCEID.GAMEDATASET) ;
            m_iGraphics = (drawLib.Graphics)m_im.getInstance(INSTANCEID.GRAPHICS) ;
            m_mm = (mldUtil.MusicManager)m_im.getInstance(INSTANCEID.MUSIC_MANAGER) ;
            m_seman = (mldUtil.CSEManager)m_im.getInstance(INSTANCEID.SE_MANAGER) ;
            m_gods = (GameOptionDataSet)m_im.getInstance(INSTANCEID.GAMEOPTIONDATASET) ;
            m_sendMessage = (SendMessage)m_im.getInstance(INSTANCEID.SENDMESSAGE) ;
            m_rsm = (drawLib.UI_ResourceManager)m_im.getInstance( INSTANCEID.UI_RESOURCEMANAGER );
            m_rm = (util.ResourceManager)m_im.getInstance( INSTANCEID.RESOURCE_MANAGER );
            m_dmim = (util.DownloadModelInfoManager2)m_im.getInstance( INSTANCEID.DOWNLOADMODELINFO_MANAGER );
            m_ac = (AutoConnect)m_im.getInstance( INSTANCEID.AUTO_CONNECT ) ;
            m_clm = (CharacterListManager)m_im.getInstance( INSTANCEID.CHARACTER_LIST_MANAGER ) ;
            
            m_iGDS.setKeyTimeOutLength(GameDataSet.KEYTIMEOUT_NORMAL) ;
            
            // After this call the continue-game flag is false. Among the statements in this
            // method, only the retry branch below sets it back to true before the menu is built
            // and the greeting check runs.
            titlePartCleanup() ;
            
            
            //--------------------------------------------------------------------
            // 未使用のDrawFrame
            unuseImageHolders() ;

            baseSetPosition() ;
            
            //--------------------------------------------------------------------
            m_PaperFrame = new DrawFrame() ;
            // Both frames are created anew on each entry rather than reused. The select frame then
            // gets a fixed position and size in the layout's coordinates.
            m_rsm.SetParts(m_PaperFrame, 1) ;

            m_CharSelFrame = new DrawFrame() ;
            m_rsm.SetParts(m_CharSelFrame, 6) ;

            m_CharSelFrame.setPos(8, 39) ;
            m_CharSelFrame.setSize(224, 131) ;

            
            //--------------------------------------------------------------------
            // 入力要求メッセージ
            m_msUnderDialog.Clear(0) ;
            
            // The prompt line is drawn with a fixed priority offset and without the wait mark, so
            // it shows as a static hint rather than a message awaiting a key press.
            m_msUnderDialog.SetPriorityOffset(  -650 ) ;
            m_msUnderDialog.SetNoDrawWaitMarkMode(  true ) ;
            
            // Places the prompt as a strip 240 wide and 40 high starting at y 200. Its text is the
            // game message whose id is held in the first slot of m_infoDialog.
            m_msUnderDialog.SetXY( 0, 200 ) ;
            m_msUnderDialog.SetSize( 240, 40 ) ;
            m_msUnderDialog.SetString( util.Util.getGameMessage( m_infoDialog[ 0 ] ) );
            
            
            //--------------------------------------------------------------------
            m_Button = null;

            //--------------------------------------------------------------------            
            m_msWaitDialog.Clear(0) ;
            // Clears any message left from a previous visit. proceedOfErrorMode waits on
            // m_msInfoDialog.IsOpen, so a stale open dialog would hold the error state.
            m_msInfoDialog.Clear(0) ;

            // Unlinks the preview before deleting its model, then drops the reference so later
            // code starts without a view. removeCommonResourcesAndCharaDestory repeats the same
            // teardown order.
            if( m_charaView != null )
            {
                m_charaView.delLinkCharaView();
                m_charaView.deleteModel();
                m_charaView = null ;
            }
            cleanUpModelCharaSelect() ;
            
            if( m_modelCharaCreate != null )
            {
                m_modelCharaCreate.destroy();
                m_modelCharaCreate = null ;
            }

            //--------------------------------------------------------------------
            LinkModel.setDefaultAmbientColor( new UnityEngine.Color( 0.8f, 0.8f, 0.8f ) );
            
            m_autoTurnSpeed     = 1.5f ;
            
            // The no-argument overload fills only empty background slots, so repeated entries keep
            // images loaded earlier.
            loadBgImage() ;
            
            // *Read SE/BGM Setting
            m_seman.SetVolume(m_gods.getBgmVolume()) ;
            m_seman.SetFlag(m_gods.isSeEnable()) ;
            // The music manager takes both its enable flag and its volume from the stored options.
            m_mm.SetFlag(m_gods.isEnableBgm()) ;
            m_mm.SetVolume(m_gods.getBgmVolume()) ;
            
            clearInputRequest() ;
            m_multiKeyInput.cleanup() ;
            
            //-----------------------------
            //VersionCode
            UpdateChecker tu = new UpdateChecker() ;
            // Builds the visible version label as "Ver " followed by AppInfo.appVersion.
            m_VersionInfoString = new String( "Ver "+util.AppInfo.appVersion );
            
            //----
            //  server select state
            m_selectedServerPnumPct = 0 ;
            // The percentage and condition start cleared at 0 and -1. When the last chosen server
            // id cannot be loaded, newbeServerSelect provides the server state instead.
            m_selectedServerCondition = -1 ;
            m_lastSelServerID = new String( m_gods.getLastServerSeleted() ) ;
            
            if( !loadServerInfo(m_lastSelServerID) )
            {
                newbeServerSelect();
            }
            
            //--------------------------
            // Retry
            m_iGDS.m_serverErrorRetryPrevFlag = m_iGDS.m_serverErrorRetryFlag ;

            // A retry entry consumes the retry flag exactly once. The value was first copied into
            // m_serverErrorRetryPrevFlag, which proceed checks later. This branch resets the
            // progress bar to rate 1 and real progress 30, and marks the game as continuing.
            if( m_iGDS.m_serverErrorRetryFlag )
            {
                Utilwl3d.log(2, "m_serverErrorRetryFlag=true") ;
                m_iGDS.m_serverErrorRetryFlag = false ;
                
                m_iGDS.m_progBar.cleanup() ;
                m_iGDS.m_progBar.setProgressRate(1) ;
                m_iGDS.m_progBar.setRealProgress(30) ;

                m_iGDS.setContinueGame(true) ;
                m_iGDS.setChallengeMapMode(m_iGDS.isChallengeMapMode());
            }

            
            //--------------------------------------------------------------------
            m_lastSelectCharacterId = -1 ;
            
            // Per-entry flags. m_errToSelectMode decides whether the error state returns to SELECT
            // or goes back to the title, and it starts false.
            m_isChallengeMap = false ;
            m_errToSelectMode = false;
            m_errDlInfo = false;
    
            // Resets the create menu so a new entry starts with fresh create-menu state.
            resetCreateMenu() ;

            
            //--------------------------------------------------------------------

            bool requestAutoConnect = false ;
            
            // m_autoStartConnect lets proceed start at most one extra connection for queued
            // downloads per entry. detachAutoConnect removes the list manager's current
            // auto-connect link before this entry decides whether to start a new one.
            m_isCMDataRequested = false ;
            m_commonResourceLoaded = false ;
            m_autoStartConnect = true ;
            m_clm.detachAutoConnect() ;

            
            // unitywrapping pool cleanup
            ResPoolUnity.getCommonPool().cleanup() ;
            
            // request common resource
            m_rm.setRequestBlockSize( m_rm.getRequestBlockSizeMax() ) ;
            // Downloads use the largest request block. The receive buffer is sized to one block
            // plus 1024 bytes; for example, a 65536-byte block gives a 66560-byte buffer.
            m_rm.setRequestSomeFileMode(m_rm.getRequestSomeFileModeDefault()) ;

            RecvMessage gRecvMessage = (RecvMessage) m_im.getInstance(INSTANCEID.RECV_MESSAGE);
            // Must follow setRequestBlockSize, because the buffer size is read back from the
            // resource manager.
            gRecvMessage.setTempRecvDataSize(m_rm.getRequestBlockSize() + 1024) ;

            // When a character download is required, the stored session id is cleared and a login
            // is forced.
            if( m_iGDS.isNeedDownloadCharacter() )
            {
                m_iGDS.setRpgKingdomSessionId(null, 0 );
                requestAutoConnect = true ;
            }
            
            // check data existance
            util.CommonResourceManager crm = util.CommonResourceManager.getInstance() ;
            // Reads the common-resource id list from storage. A missing or empty list, or a
            // pending forced download, takes the needLogin path. Otherwise the fast path tries to
            // start loading from that list.
            m_dmim.loadStorageCommonResourceIdList() ;
            util.ResourceIdDataSet[] idListCommon = m_dmim.getCommonResouceIdDataSet() ;
            if( idListCommon == null || idListCommon.Length == 0 || m_forceDownloadInfo )
            {
                Utilwl3d.log(2, "cleanup: needLogin") ;
                requestAutoConnect = true ;
                
                // On the needLogin path, the common resources held in memory are released, tagged
                // with the caller name for logging.
                crm.releaseCommonResources("ModeCharaSel2.cleanUp: needLogin") ;
                if( m_forceDownloadInfo )
                {
                    m_isCMDataRequested = false ;
                    Utilwl3d.log(2, "m_isCMDataRequested=" + m_isCMDataRequested) ;
                }
            }
            else
            {
                Utilwl3d.log(2, "cleanup: fast") ;
                
        		// A failed start of the download-info load also falls back to login and releases
        		// common resources, just like the empty-list case.
        		if( !m_dmim.startLoad(m_rm.getRequestBlockSize(), m_iGDS.m_loginResourceIdDataSet) )
                {
                    Utilwl3d.log(2, "cleanup: needLogin2") ;
                    requestAutoConnect = true ;

                    crm.releaseCommonResources("ModeCharaSel2.cleanUp: needLogin2") ;
                    if( m_forceDownloadInfo )
                    {
                        m_isCMDataRequested = false ;
                        Utilwl3d.log(2, "m_isCMDataRequested=" + m_isCMDataRequested) ;
                    }
                }
                else
                {
                    // When the listed common resources are not all loaded, the partial set is
                    // removed and a fresh download is requested with this object as observer under
                    // DLREQID_COMMON. m_isCMDataRequested marks that request.
                    if( !crm.isLoadedCommonResources( idListCommon ,"ModeCharaSel2.cleanUp: fast") )
                    {
                        Utilwl3d.log(2, "cleanup: request common resource") ;

                        int requestConnect = 1 ;
            
                        m_isCMDataRequested = true ;
                        crm.removeCommonResources(idListCommon, "ModeCharaSel2.cleanUp: fast") ;
            			m_rm.autoDLGetBytesFromResourceIds(idListCommon, DLREQID_COMMON, null, requestConnect, false, this);
                    }
                    else
                    {
                        // Everything is already in memory, so no download is needed.
                        m_commonResourceLoaded = true ;
                    }
                    
                    // Queued server requests mean the fast path cannot finish offline. The
                    // download-info load and this observer's downloads are cancelled, and a login
                    // runs instead.
                    if( m_rm.getServerRequestQueueNum() > 0 )
                    {
                        Utilwl3d.log(2, "cleanup: cancel request common resource") ;

                        m_dmim.cencelLoad() ;     // stop DLing
                        m_rm.cancelDLFromObserver(this, -1 ) ;
                        
                        m_isCMDataRequested = false ;
                        requestAutoConnect = true ;
                    }
                    
                    // Records when the file-list request was made on the fast path, in
                    // milliseconds.
                    m_requestFileListTimeStamp = wrap.JavaSystem.currentTimeMillisStatic() ;
                    
                }
            }
            // The membership comes only from a login's answer in this run: until one has
            // reported the course, the entry logs in as the needLogin path does.
            if( !m_ac.isCourseReported() )
            {
                requestAutoConnect = true ;
            }
            // The forced-download request is consumed here. The error and proceed paths set it
            // again to push the next entry onto the needLogin path.
            m_forceDownloadInfo = false ;
            //--------------
            if( m_iGDS.m_worldId < 1 )
            {
                // Ids below 1 are clamped. World and channel become 1 and the gs id becomes 2, so
                // a worldId of 0 turns into 1.
                m_iGDS.m_worldId = 1 ;
            }
            if( m_iGDS.m_channelId < 1 )
            {
                m_iGDS.m_channelId = 1 ;
            }
            if( m_iGDS.m_gsId < 1 )
            {
                m_iGDS.m_gsId = 2 ;         // default
            }


            //--------------------------------------------------------------------
            if( requestAutoConnect )
            {
                // One login is started if any check above asked for it, whatever the number of
                // checks that did.
                m_clm.startAutoConnect("LOGIN") ;
            }


            // Both branches build the menu with the same argument. With no characters, the
            // continue flag is cleared first.
            if( m_iGDS.getMyCharacterNum() > 0 ){

                renewCharacterSelectMenu(requestAutoConnect);
                
            } else {
                m_iGDS.setContinueGame(false) ;
                renewCharacterSelectMenu(requestAutoConnect);
            }

            
            // The opening is reset before its character ids are reloaded.
            m_iGDS.m_opening.cleanup() ;
            m_iGDS.m_opening.loadCharacterIds() ;
            
            // Clears all character-creation results so a new creation starts from no id, an empty
            // name and no class.
            m_uimCount = 0;
            m_isCharacterCreated   = false;
            m_createCharacterId = -1;
            m_createCharacterName = new String(string.Empty);
            m_createCharacterClassId = -1;
            m_startCharaSelectBGM = false;
            
            //--------------------------------------------------------------------
            Camera.main.transform.position = new Vector3( 0, 100000.0f, 0 ) ;
            //---
            ModelBehaviour.CharaAmbient.SetMapCollider(null) ;

            
            drawLib.MenuNavi.initalize();
            // The greeting object survives only when the game is continuing, which only the retry
            // branch above set.
            if(!m_iGDS.isContinueGame()){
                m_iGDS.m_autoGreeting.deleteObject();
            }
            
            //---
            m_iGDS.m_shownQuestNaviUI = false;
            //---
            
            if( m_iGDS.getMyCharacterNum() > 0 && !m_gods.isEnablePlayed() )
            {
                // Marks the player as having played once characters exist. The option set is saved
                // only when this flag flips.
                m_gods.setEnablePlayed(true) ;
                m_gods.save();
            }

            //--------------------------------------------------------------------
            // Normal Popup
            GameMain gm = GameMain.getInstance();
            // After the step above, anyone with characters counts as played, so enableFlag starts
            // false only for a fresh user with no characters.
            bool enableFlag = true;
                if( m_gods.isEnablePlayed() || m_iGDS.getMyCharacterNum() > 0 )
                {
                    enableFlag = true ;
                }
                else
                {
                    Utilwl3d.log(2, "appFooter[1]: false") ;
                    enableFlag = false ;
                }
                
                // These defaults stand when the record store has no popup info. Each stored slot
                // overrides its default only when it is non-null.
                m_iGDS.m_strPopupLastDateOnFile = new String("01/09/2013 11:23:00");
                m_iGDS.m_strPopupVersionOnFile  = new String("00000000");

                String[] popupInfo = RecordStore.loadPopupInfo() ;
                if( popupInfo != null ){
                    if( popupInfo[0] != null ){
                        m_iGDS.m_strPopupLastDateOnFile = popupInfo[0] ;
                    }
                    if( popupInfo[1] != null ){
                        m_iGDS.m_strPopupVersionOnFile = popupInfo[1] ;
                    }
                }

                // The popup shows on non-dev builds for played users when a URL is set and one of
                // three tests holds. The stored version differs, the calendar day changed, or the
                // hour component of the elapsed time reaches the interval. With interval 6 and the
                // last popup at 09:00, 14:00 on the same day gives 5 hours and no popup, while
                // 15:00 gives 6 and shows it.
                System.DateTime dt_now  = System.DateTime.Now ;
                if( AppInfo.buildSetting != AppInfo.BUILD_TYPE.BUILD_UNITY_DEV &&
                    m_gods.isEnablePlayed() &&
                    m_iGDS.strPopupURL != null )
                {
                    // Parses with the current culture, matching the dt_now.ToString() form saved
                    // below.
                    System.DateTime dt_last = System.DateTime.Parse( m_iGDS.m_strPopupLastDateOnFile.ToString() ) ;
                    System.TimeSpan lastDifferenceD = dt_now.Date - dt_last.Date ;
                    System.TimeSpan lastDifferenceT = dt_now - dt_last ;
                    Utilwl3d.log(2, "now[" + dt_now.ToString() + "] last[" +  m_iGDS.m_strPopupLastDateOnFile +
                        "] ver[" + m_iGDS.m_strPopupVersion + "]-[" + m_iGDS.m_strPopupVersionOnFile + "] days[" + lastDifferenceD.Days + "] hours[" + lastDifferenceT.Hours + "]");
                    if( ! m_iGDS.m_strPopupVersion.equals(m_iGDS.m_strPopupVersionOnFile.ToString()) ||
                        0 < lastDifferenceD.Days || m_iGDS.m_iPopupInterval <= lastDifferenceT.Hours ){
                        Utilwl3d.log(2, "appFooter[2]: false") ;
                        enableFlag = false ;
                        // The footer is disabled while the popup is up. proceed enables it again
                        // from the popup status.
                        gm.setAppFooterEnable(enableFlag) ;
                        if( AppInfo.buildSetting != AppInfo.BUILD_TYPE.BUILD_UNITY_DEV )
                        {
                            // The app id is appended with "&", so strPopupURL is used as a URL
                            // that already has a query part.
                            String jumpURL =
                                new String( m_iGDS.strPopupURL + "&connect_app_id=" + AppInfo.appId );
                            JavaNativeInterface.startPopup( jumpURL, AppInfo.appVersionEscape ) ;
                        }
                        ResolutionSetting.RotateScreenCheck() ;
                        
                        // Saves the time and version shown so the next entry compares against
                        // them.
                        m_iGDS.m_strPopupLastDateOnFile = new String( dt_now.ToString() );
                        m_iGDS.m_strPopupVersionOnFile  = new String( m_iGDS.m_strPopupVersion ) ;
                        RecordStore.savePopupInfo( m_iGDS.m_strPopupLastDateOnFile, m_iGDS.m_strPopupVersionOnFile ) ;
                    }
                }
                
            Utilwl3d.log(2, "appFooterEnable=" + enableFlag + " myCharaNum=" + m_iGDS.getMyCharacterNum() + " played=" + m_gods.isEnablePlayed()) ;
                
                // Only the enabling call is made here. When enableFlag is false, the footer stays
                // disabled as titlePartCleanup or the popup branch left it.
                if( enableFlag )
                {
                    gm.setAppFooterEnable(enableFlag);
                }
                //--------------------------------------------------------------------
                // Optimus Server
                m_optimusServer = getOptimusServer() ;
        }

        
        /// <summary>
        /// Resets state left over from the title screen. It restores the default TCP port and lays
        /// out a progress bar 400 wide, centred, 40 above the virtual screen bottom, with white
        /// labels. It also clears both support-confirm flags.
        /// </summary>
        private void titlePartCleanup()
        {
            m_iGDS.m_connectionTCPPort = BootOption.getDefaultStartTCPPort() ;
            m_iGDS.m_progBar.cleanup() ;
            m_iGDS.m_progBar.SetXY( (int)LayoutObject.getCenterPositionX(400, true), LayoutObject.VirtualScrHeight - 40) ;
            m_iGDS.m_progBar.setSize(400, 11) ;
            m_iGDS.m_progBar.setLabelColor( 255, 255, 255 ) ;
            
            m_iGDS.m_confirmSupportGetNextLoginFlag = false;
            m_iGDS.m_confirmSupportGetMoneyMaxOnlyFlag = false;
            
            // chara select
            if( !m_iGDS.isContinueGame() )
            {
                // Must run before the continue flag is cleared below. Otherwise the check would
                // always pass and would reinitialise the greeting even for a continuing game.
                m_iGDS.m_autoGreeting.initTask( 0 ) ;
            }
            m_iGDS.setContinueGame( false ) ;

            // HttpChange time check
            httpChangeTimeCheck() ;
            
            // Read after httpChangeTimeCheck, which may switch the stored type to http. True maps
            // to 1 and false to 2.
            m_iGDS.m_conChangeFlg = m_gods.isConnectionType() ? 1 : 2 ;     // isConnectionType=true==conHttp

            m_iGDS.m_serverErrorRetryOFF = false ;

            // The footer is shown but disabled until cleanUp decides whether to enable it.
            GameMain gm = GameMain.getInstance() ;         // Popup
            gm.setAppFooter(true);
            gm.setAppFooterEnable(false);
            
            m_iGDS.m_syncItemManager.cleanup() ;


        }

        /// <summary>
        /// Keeps one map background per slot, cached by converted zone id, and ignores negative
        /// slots. The first allocation has at least 4 slots, so slot 2 gives length 4 and slot 6
        /// gives length 7. Later, slot 9 on a 4-length array grows it to 10, copying the old
        /// entries.
        /// </summary>
        private void loadBgImage( int idx, int zoneId )
        {
            if( idx < 0 ) {
                return ;
            }
            
            if( m_charaBgImage == null )
            {
                int len ;
                if( idx >= 4 ) {
                    len =  idx + 1 ;
                } else {
                    len =  4 ;
                }
                m_charaBgImage = new ImageHolder[len] ;
                m_charaBgNo    = new int[len];
            }
            else if( m_charaBgImage.Length <= idx )
            {
                int len = idx + 1 ;
                ImageHolder[]   newCharaBgImage = new ImageHolder[len];
                int[]           newCharaBgNo = new int[len];
                
                for( int cnt=0; cnt < m_charaBgImage.Length; cnt++ )
                {
                    newCharaBgImage[cnt]    = m_charaBgImage[cnt];
                    newCharaBgNo[cnt]       = m_charaBgNo[cnt] ;
                }
                m_charaBgImage = newCharaBgImage ;
                m_charaBgNo    = newCharaBgNo ;
            }
            
            if( m_charaBgImage[idx] == null )
            {
                m_charaBgImage[idx] = new ImageHolder();
            }
            // The converted id serves as both the file name part and the cache key.
            int toZoneId = CAutoGreeting.convertZoneId(zoneId) ;

            // Reloads only when the slot is empty or shows another zone. The zone is recorded even
            // after falling back to map 2001, so the same zone is not retried while the fallback
            // stays loaded.
            if( m_charaBgImage[idx].isLoaded() == false ||
                m_charaBgNo[idx] != toZoneId
            )
            {
                String imgPath = new String("map2D/map_<MAPID>.png") ;
                if( !m_charaBgImage[idx].loadImage(imgPath.Replace( "<MAPID>", "" + toZoneId ) ) )
                {
                    m_charaBgImage[idx].loadImage( imgPath.Replace( "<MAPID>", "" + 2001 ) ) ;
                }
                m_charaBgNo[idx]    = toZoneId;
            }
        }
        
        
        /// <summary>
        /// Loads two fixed backgrounds, each only while its slot is null. m_bgImage must already
        /// have at least two entries.
        /// </summary>
        private void loadBgImage()
        {
            String imgPath = new String("map2D/map_<MAPID>.png") ;
            if( m_bgImage[0] == null )
            {
                m_bgImage[0] = new ImageHolder();
                m_bgImage[0].loadImage(imgPath.Replace( "<MAPID>", "" + 2002 ) ) ;
            }
            if( m_bgImage[1] == null )
            {
                m_bgImage[1] = new ImageHolder();
                m_bgImage[1].loadImage(new String("map2D/charasel_dt.png")) ;
            }
        }
        
        /// <summary>
        /// Destroys the preview view, the select models and the creation model, and only then
        /// removes the listed common resources. It returns whatever removeCommonResources returns,
        /// tagged with from for logging.
        /// </summary>
        private int removeCommonResourcesAndCharaDestory(
            util.ResourceIdDataSet[] idListCommon,
            string from
            )
        {
            int result = 0 ;

            
            //--------------------------------------------------
            if( m_charaView != null )
            {
                m_charaView.delLinkCharaView();
                m_charaView.deleteModel();
                m_charaView = null ;
            }

            cleanUpModelCharaSelect() ;
            
            // ModelCreate
            if( m_modelCharaCreate != null )
            {
                m_modelCharaCreate.destroy();
                m_modelCharaCreate = null ;
            }


            //-------
            // common resource remove
            util.CommonResourceManager crm = util.CommonResourceManager.getInstance() ;
            result = crm.removeCommonResources( idListCommon, from ) ;
            
            //-------
            
            return result ;
        }

        
        
        /// <summary>
        /// A nonzero stored time means an http switch is pending. Once more than a day has passed
        /// since that time, or 3 minutes in debug mode, the connection type is set and the time is
        /// zeroed so the switch fires once. The test is strict: at exactly httpTime plus 86400000
        /// nothing happens yet.
        /// </summary>
        public void httpChangeTimeCheck()
        {
            long httpTime = m_gods.isHttpChangeTime() ;
            if( httpTime != 0 ){
                long limitTime = 86400000 ;        // 1000 * 60 * 60 * 24
                long curTime = JavaSystem.currentTimeMillisStatic() ;
                if( Util.DEBUG_HTTPCHANGE_TIME ){
                    limitTime = 1000 * 60 * 3 ;     // テスト時に使いやすい時間にしたバージョン
                }
                if( curTime > httpTime + limitTime ){
                    m_gods.setConnectionType(true) ;    // httpServerに切り替えておく
                    
                    m_gods.setHttpChangeTime(0) ;       // 無効化
                    m_gods.save();
                }
            }
        }
        
        
        
        
        //----------------------------------------
        // 未使用のDrawFrame
        private void unuseImageHolders()
        {
            // Releases the three parts this screen does not draw.
            m_BGFrame.dispose() ;
            m_ViewBG.dispose();
            m_CharSelParts.dispose() ;
        }
        
        
        public void resumeEventProceed(){
        }
        
        /**
        * 実行開始
        */
        public void start(){
            // Removes the UI object named "CachedPrefabs" on start, if one exists, and logs the
            // removal.
            if( WLUITools.DestroyUI( "CachedPrefabs" ) )
            {
                Utilwl3d.log(2, "CachedPrefabs Destroied") ;
            }
        }
        
        
        /**
        * 処理
        */
        public void proceed()
        {
            //---------------
            // popup status
            
            if( AppInfo.buildSetting != AppInfo.BUILD_TYPE.BUILD_UNITY_DEV )
            {
                // Polls the native popup each frame on non-dev builds. A status of -1 closes it
                // and is handled as the end status. Start re-enables the footer for played users,
                // and rendering or web view disables it. End and unknown values finish, and
                // end-with-web-view opens the chosen URL in the browser before finishing.
                bool endFlg = false ;

                int popupStat = 3 ;
                popupStat = JavaNativeInterface.getStatusPopup() ;
                if( popupStat == -1 )
                {
                    JavaNativeInterface.closePopup() ;
                    popupStat = 3 ;
                }
                switch( popupStat )
                {
                    case 0 :    //PopupStatus.Start :
                        if( m_gods.isEnablePlayed() )
                        {
                            GameMain.getInstance().setAppFooterEnable(true);
                        }
                        break ;
                    case 1 :    //PopupStatus.Redering :
                    case 2 :    //PopupStatus.WebView :
                        GameMain.getInstance().setAppFooterEnable(false);
                        break ;
                
                    case 3 :    //PopupStatus.End
                    default :
                        endFlg = true ;
                        break ;
                
                    case 4 :    //PopupStatus.EndWithStartWebView :
                        // An empty or null URL skips the browser jump, but the popup is still
                        // treated as finished.
                        String popSel = JavaNativeInterface.getPopupSelectURL() ;
                        if( popSel != null && 0 < popSel.length ){
                            Utilwl3d.log(2, "PopupStatus.EndWithStartWebView: jumpUrl=" + popSel) ;
                            JavaNativeInterface.closePopup();
                            JavaNativeInterface.initStatusPopup() ;
                            if( m_gods.isEnablePlayed() )
                            {
                                GameMain.getInstance().setAppFooterEnable(true);
                            }
                            JavaNativeInterface.startBrowserURL(popSel, -1, m_iGDS.getMyMaxCharacterLevel());
                            // The resume phase is set so that coming back from the browser is
                            // handled as an OPEN_WEB return.
                            m_iGDS.setResumePhase(misaRex.GameDataSet.ResumePhase.OPEN_WEB);
                        }
                        endFlg = true ;
                        break ;
                }
                // Resets the native status so the next frame does not handle the same end again,
                // and re-enables the footer only for played users.
                if( endFlg ){
                    JavaNativeInterface.initStatusPopup() ;
                    if( m_gods.isEnablePlayed() )
                    {
                        GameMain.getInstance().setAppFooterEnable(true);
                    }
                }
            }

                
            // The greeting runs only for a continuing game, which is the only case in which
            // cleanUp kept its object.
            if( m_iGDS.isContinueGame() )
            {
                m_iGDS.m_autoGreeting.proceed() ;
            }
            
            // Auto connect is ticked before the checks below, so they see this frame's connection
            // state.
            m_ac.proceed();
            
            // In SELECT with queued server requests, one connection starts if auto connect is idle
            // or in error. m_autoStartConnect then turns off so this fires once per entry.
            if( m_mode == CHRSEL_MODE.SELECT )
            {
                bool startedAutoConnect = false ;
                if( m_autoStartConnect )
                {
                    if( m_rm.getServerRequestQueueNum() > 0 )
                    {
                        // && binds tighter than ||, so this reads as not connected and not
                        // connecting, or in error.
                        if( !m_ac.isConnected() && !m_ac.isConnecting() || m_ac.isError() )
                        {
                            m_ac.cleanup() ;
                            m_clm.startAutoConnect("proceed: need model download") ;
                            m_autoStartConnect = false ;
                            startedAutoConnect = true ;
                        }
                    }
                }

                // When connected on this screen but the login resource list no longer checks out,
                // the stored id list is deleted and a forced download is set. Both make the next
                // cleanUp take the needLogin path, and the screen returns to the title. The retry
                // flag is cleared only when this entry came from a retry.
                if( !startedAutoConnect &&
                    m_iGDS.getGameMode() == GameDataSet.GAMEMODE.CHARASEL2 &&
                    m_ac.isConnected() &&
                    !m_dmim.checkResourceList(m_iGDS.m_loginResourceIdDataSet)
                )
                {
                    Utilwl3d.log(4, "proceed: need reload DownloadInfo to Title") ;
                    m_forceDownloadInfo = true ;
                    //force DL setting
                    util.DownloadModelInfoManager2.deleteStorageCommonResourceIdList() ;
                    if( m_iGDS.m_serverErrorRetryPrevFlag ){
                        m_iGDS.m_serverErrorRetryFlag = false ;
                    }
                    makeBackToTitleMenu(true) ;
                }
            }

            // The downloader and the list manager advance before the mode handler, so the handler
            // reads their state from this frame.
            m_dmim.proceed() ;

            m_clm.proceed( m_iGDS.m_oneFlameSpeed ) ;
            
            proceedMode();
            
            // The opening advances only while it is playing.
            if( m_iGDS.m_opening.isPlaying() )
            {
                m_iGDS.m_opening.proceed();
            }
        }
        
        // プロセスメソッド
        private void proceedMode(){
            
            // Runs exactly one handler per frame for the current m_mode. CREATE_BLK_BEGIN shares
            // the create handler, and unknown modes do nothing.
            switch( m_mode )
            {
            case CHRSEL_MODE.RECONNECT_WAIT:
                proceedOfReconnectWait();
                break;
            case CHRSEL_MODE.CONNECT_LOGIN:
                proceedOfLoginMode();
                break;
            case CHRSEL_MODE.LOCAL_LOAD:
                proceedOfLocalLoadMode();
                break;
            case CHRSEL_MODE.LOAD_CONNECT_WAIT:
                proceedOfLoadConnectWaitMode();
                break;
            case CHRSEL_MODE.LOAD:
                proceedOfLoadMode();
                break;
            case CHRSEL_MODE.NOMEMBER_INDUCEMENT:
                proceedOfNoMemberInducement() ;
                break ;
            case CHRSEL_MODE.WARN_CHALLENGEMAP:
                proceedOfWarnChallengeMapMode() ;
                break ;
            case CHRSEL_MODE.DLINFO_WAIT:
                proceedOfDlinfoWaitMode() ;
                break ;
            case CHRSEL_MODE.DLINFO_WAIT2:
                proceedOfDlinfoWait2Mode() ;
                break ;
            case CHRSEL_MODE.DLRES_WAIT:
                proceedOfDlResWaitMode() ;
                break;
            case CHRSEL_MODE.SELECT:
                proceedOfSelectMode() ;
                break ;
            case CHRSEL_MODE.SELECT_CONNECT:
                proceedOfSelectConnectMode() ;
                break ;
            case CHRSEL_MODE.SELECT_CONNECT_WAIT:
                proceedOfSelectConnectWaitMode() ;
                break ;
            case CHRSEL_MODE.SELECT_WAIT:
                proceedOfSelectWaitMode() ;
                break ;
            case CHRSEL_MODE.SELECT_RESULT:
                proceedOfSelectResultMode() ;
                break ;
            case CHRSEL_MODE.END_TRIAL:
                proceedOfEndTrialMode() ;
                break ;
            case CHRSEL_MODE.CHANGE_NAME_WARN:
                proceedOfChangeNameWarnMode() ;
                break;
            case CHRSEL_MODE.CHANGE_NAME_INPUT:
                proceedOfChangeNameInputMode() ;
                break;
            case CHRSEL_MODE.CHANGE_NAME_CONFIRM:
                proceedOfChangeNameConfirmMode() ;
                break;
            case CHRSEL_MODE.CHANGE_NAME_CONNECT:
                proceedOfChangeNameConnectMode() ;
                break ;
            case CHRSEL_MODE.CHANGE_NAME_CONNECT_WAIT:
                proceedOfChangeNameConnectWaitMode() ;
                break;
            case CHRSEL_MODE.CHANGE_NAME_WAIT:
                proceedOfChangeNameWaitMode() ;
                break;
            case CHRSEL_MODE.CHANGE_NAME_RESULT:
                proceedOfChangeNameResultMode() ;
                break;
            case CHRSEL_MODE.CREATE_BLK_BEGIN:
            case CHRSEL_MODE.CREATE:
                proceedOfCharacterCreateMode() ;
                break;
            case CHRSEL_MODE.CREATE_CONNECT:
                proceedOfCharacterCreateConnectMode() ;
                break ;
            case CHRSEL_MODE.CREATE_CONNECT_WAIT:
                proceedOfCharacterCreateConnectWaitMode() ;
                break ;
            case CHRSEL_MODE.CREATE_WAIT:
                proceedOfCharacterCreateWaitMode() ;
                break;
            case CHRSEL_MODE.SELECT_NEWGAME:
                proceedOfSelectNewGame() ;
                break ;
            case CHRSEL_MODE.CREATE_RESULT:
                proceedOfCharacterCreateResultMode() ;
                break;
            case CHRSEL_MODE.DELETE_CONFIRM1:
                proceedOfCharacterDeleteConfirm1Mode() ;
                break;
            case CHRSEL_MODE.DELETE_CONFIRM2:
                proceedOfCharacterDeleteConfirm2Mode() ;
                break;
            case CHRSEL_MODE.DELETE_CONFIRM3:
                proceedOfCharacterDeleteConfirm3Mode() ;
                break;
            case CHRSEL_MODE.DELETE_CONFIRM4:
                proceedOfCharacterDeleteConfirm4Mode() ;
                break ;
            case CHRSEL_MODE.DELETE_CONNECT:
                proceedOfCharacterDeleteConnectMode() ;
                break ;
            case CHRSEL_MODE.DELETE_CONNECT_WAIT:
                proceedOfCharacterDeleteConnectWaitMode() ;
                break ;
            case CHRSEL_MODE.DELETE_WAIT:
                proceedOfCharacterDeleteWaitMode() ;
                break;
            case CHRSEL_MODE.DELETE_RESULT:
                proceedOfCharacterDeleteResultMode() ;
                break;
            case CHRSEL_MODE.OPENINGRESGET_CONNECT:
                proceedOfOpeningResGetConnectMode() ;
                break ;
            case CHRSEL_MODE.OPENINGRESGET_CONNECT_WAIT:
                proceedOfOpeningResGetConnectWaitMode() ;
                break ;
            case CHRSEL_MODE.OPENINGRESGET_WAIT:
                proceedOfOpeningResGetWaitMode() ;
                break;
            case CHRSEL_MODE.OPTION:
                proceedOfOptionMode() ;
                break ;
            case CHRSEL_MODE.ACCOUNT_DATA_TRANSFER:
                proceedOfAccountDataTransfer() ;
                break ;
            case CHRSEL_MODE.CONNECT_RELOGIN:
                proceedOfConnectLogin() ;
                break;
            case CHRSEL_MODE.APP_EXIT_CONFIRM:
                proceedOfAppExitConfirmMode() ;
                break ;
            case CHRSEL_MODE.ERROR:
                proceedOfErrorMode() ;
                break;

            case CHRSEL_MODE.CHAT_TYPE_SELECT:
                proceedOfChatTypeSelectMode() ;
                break ;
            case CHRSEL_MODE.SERVER_LIST_SELECT:
                proceedOfServerListSelectMode() ;
                break ;
            default:
                break ;
            }
        }

#region mode: error
        /// <summary>
        /// Waits until the info dialog is closed. The login-error path sets m_errToSelectMode and
        /// returns to SELECT; any other error goes back to the title. Both paths force a
        /// download-info refresh and clear the retry flag.
        /// </summary>
        private void proceedOfErrorMode()
        {
            if( !m_msInfoDialog.IsOpen() )
            {
                if( m_errToSelectMode ){
                    m_errToSelectMode = false;
                    m_iGDS.m_serverErrorRetryFlag = false;
                    m_forceDownloadInfo = true ;
                    setModeChrsel( CHRSEL_MODE.SELECT );
                } else {
                    m_forceDownloadInfo = true ;
                    m_iGDS.m_serverErrorRetryFlag = false ;
                    Utilwl3d.log(2, "proceedOfErrorMode: backToTitle") ;
                    makeBackToTitleMenu(true) ;
                }
            }
        }
#endregion        
        
#region mode: login

        /// <summary>
        /// Stays in this mode until the instance fetched under INSTANCEID.TJL reports CLOSED. Auto
        /// connect is then reset before moving to select mode.
        /// </summary>
        private void proceedOfReconnectWait()
        {
            TJL.ITJL tjl = (TJL.ITJL)m_im.getInstance(misaRex.INSTANCEID.TJL) ;
            if( tjl.getState() == TJL.ITJL.STATE.CLOSED ){
                m_ac.cleanup() ;
                gotoModeSelect( true ) ;
            }
        }

        /// <summary>
        /// Picks an error message from the last auto-connect error. Both invalid-account states
        /// share one message, and LOGIN_AGAIN has its own. Any other state uses the caller's index,
        /// so 1562 from the login path is shown only in that case.
        /// </summary>
        private String getNetGetErrorMessage( int index )
        {
            String retStr;
            switch( m_ac.getLastErrorState() ){
                case AutoConnect.CONNECT_STATE.LOGIN_INVALID_ACCOUNT :
                case AutoConnect.CONNECT_STATE.VC_CONNECT_INVALID_ACCOUNT :
                    retStr = Util.getGameMessage(1362) ;
                    break ;
                case AutoConnect.CONNECT_STATE.LOGIN_AGAIN :
                    retStr = Util.getGameMessage(1363) ;
                    break ;
                default :
                    retStr = Util.getGameMessage( index ) ;
                    break;
            }
            return retStr ;
        }
        /**
        *  proceedOfLoginMode() {...}
        */
        private void proceedOfLoginMode(){ 
            // On an auto-connect error the wait dialog closes and the continuing game, greeting
            // and opening are dropped. A wide OK dialog then shows, and the screen enters ERROR
            // with m_errToSelectMode set, so closing the dialog returns to SELECT.
            if( m_clm.isAutoConnectError() )
            {
                Utilwl3d.log(2, "proceedOfLoginMode: isError") ;
                Utilwl3d.log(2, "CHARA_DOWNLOAD_RESULT.ERROR_LOAD") ;
                endWaitDialog();
                m_iGDS.setContinueGame(false) ;        //  retry to backTitle
                m_iGDS.m_autoGreeting.deleteObject();
                m_iGDS.m_opening.cleanup();

                String mes;
                mes = getNetGetErrorMessage( 1562 ) ;
            
                startDialogMenuOkWide( mes ) ;
            
                setModeChrsel( CHRSEL_MODE.ERROR ) ;
                                   
                m_errToSelectMode = true;
                
            }
            else if( m_ac.isConnected() )
            {
                // Once connected, the download-info load starts; a failure is only logged. The
                // request flag is cleared and the stored character-select data is deleted before
                // the local load runs.
                if( !m_dmim.startLoad(m_rm.getRequestBlockSize(), m_iGDS.m_loginResourceIdDataSet) )
                {
                    Utilwl3d.log(4, "ModeCharaSel2.proceedOfLoginMode() !startLoad") ;
                }
                //---
                
                m_isCMDataRequested = false ;
                
                misaRex.CharacterListManager.deleteStorageCharaSelData() ;
                
                setModeChrsel( CHRSEL_MODE.LOCAL_LOAD ) ;
            }
        }

        
        /// <summary>
        /// Loads the character list. OK adopts the data and restores the last selected character,
        /// then moves to DLINFO_WAIT. Empty, different-account or failed loads start auto connect
        /// and wait in LOAD_CONNECT_WAIT. Any other result leaves the mode unchanged, so the load
        /// is tried again next frame.
        /// </summary>
        private void proceedOfLocalLoadMode()
        {
            CharacterListManager.CHARA_LOAD_RESULT result = m_clm.loadCharacter();
            
            if( result == CharacterListManager.CHARA_LOAD_RESULT.OK ){
                
                m_clm.changeCharaSelData( m_clm.getLoadedCharaSelData() ) ;
                // The challenge-map flag is written and saved only when it flips from false to
                // true.
                if( ! m_gods.isChallengeMap() &&
                    m_clm.getCharaSelData().m_isChallengeMap )
                {
                    // challengeMapへの入場記録が無いとき
                    m_gods.setChallengeMap(true) ;
                    m_gods.save();
                }
                m_charaSelData = m_clm.getCharaSelData();
                        m_isChallengeMap = m_charaSelData.m_isChallengeMap;
                        m_iGDS.setChallengeMapMode( m_charaSelData.m_lastPlayChallengeMapMode ) ;
                
                m_lastSelectCharacterId = m_charaSelData.m_lastPlayerCharacterId;

                // A continuing game can override the last selected character, and only with an id
                // found in the list. With m_selectMyCharId 57 present, 57 becomes the selection
                // and is saved as last played. If 57 is absent, the list's last player id stays,
                // and the loop stops at the first match.
                if( m_iGDS.m_selectMyCharId > 0 &&
                    m_iGDS.isContinueGame() &&
                    m_charaSelData.m_charaSelList != null
                    )
                {
                    for( int cnt = 0; cnt < m_charaSelData.m_charaSelList.Length; cnt++ )
                    {
                        if( m_charaSelData.m_charaSelList[cnt].m_characterId == m_iGDS.m_selectMyCharId )
                        {
                            Utilwl3d.log(2, "ModeCharaSel2.proceedOfLocalLoadMode: change lastSelectCharacterId " + m_lastSelectCharacterId + " -> " + m_iGDS.m_selectMyCharId + " " +
                                m_charaSelData.m_charaSelList[cnt].m_name
                                ) ;
                            m_lastSelectCharacterId = m_iGDS.m_selectMyCharId ;
                            m_iGDS.setLastPlayedCharacter(m_lastSelectCharacterId) ;
                            break;
                        }
                    }
                }
                
                setModeChrsel( CHRSEL_MODE.DLINFO_WAIT ) ;
            }
            else if( result == CharacterListManager.CHARA_LOAD_RESULT.DATA_EMPTY ||                   // not entried
                     result == CharacterListManager.CHARA_LOAD_RESULT.DIFFERENT_ACCOUNT ||
                     result == CharacterListManager.CHARA_LOAD_RESULT.ERROR_LOAD
            ){
                m_clm.startAutoConnect( "proceedOfLocalLoadMode" ) ;
                setModeChrsel( CHRSEL_MODE.LOAD_CONNECT_WAIT ) ;
            }
        }
#endregion
    }
}

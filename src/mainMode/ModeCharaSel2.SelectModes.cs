/*
 * Runs the per-frame handlers of the character select screen's state machine. The current
 * CHRSEL_MODE picks a proceedOf* method, and each one moves the screen on through setModeChrsel.
 * Loading runs from connect wait to the character list download (LOAD), then download-info wait
 * (DLINFO_WAIT), then common resource wait (DLRES_WAIT), and ends in onRenewCharacterList.
 * Selecting, renaming and creating a character each go CONNECT, CONNECT_WAIT, WAIT, RESULT, and
 * requests go through m_sendMessage only after auto-connect reports connected. Dialog-driven steps
 * share m_msInfoDialogMode and m_msInfoDialog, and most handlers end with proceedCharaView so the
 * preview model keeps animating.
 */
using System;
using System.Linq;
using util;
using elriRix;
using misaRex;
using drawLib;
using wrap;
using mldUtil;
using wl3d;
using wl3d.data;
using elriRix.scene;
using elriRix.transition;
using observer;
using String = wrap.String;
using Random = wrap.Random;

namespace mainMode
{
    /// <summary>
    /// キャラ作成(/選択)画面のmainMode
    /// </summary>
    public partial class ModeCharaSel2 : IMainMode, IInputTextObserver, IResourceManagerObserver
    {
        /*****************************************************************************
        * キャラクタ読み込み処理
        *----------------------------------------------------------------------------*/
        private void proceedOfLoadConnectWaitMode()
        {
            // On an auto-connect failure this undoes continue-game play and the prepared greeting
            // and opening, then shows the connect error and parks in ERROR. m_errToSelectMode is
            // set to true here, while the ERROR_LOAD branch of proceedOfLoadMode leaves it as it
            // was.
            if (m_clm.isAutoConnectError())
            {
                Utilwl3d.log(2, "proceedOfLoadConnectWaitMode: isError");
                endWaitDialog();
                m_iGDS.setContinueGame(false);
                m_iGDS.m_autoGreeting.deleteObject();
                m_iGDS.m_opening.cleanup();
                String eMsg = getNetGetErrorMessage(MessageData.EMG_G1563_CONNECT_ERROR);
                startDialogMenuOkWide(eMsg);
                setModeChrsel(CHRSEL_MODE.ERROR);
                m_errToSelectMode = true;
            }
            else if (m_ac.isConnected())
            {
                // The download starts only once connected. While there is neither an error nor a
                // connection, nothing happens and the check repeats on the next frame.
                m_clm.startDownloadCharacter(m_iGDS.isChallengeMapMode());
                setModeChrsel(CHRSEL_MODE.LOAD);
            }
        }

        /// <summary>
        /// Polls the character list download. Results other than OK, DATA_EMPTY and ERROR_LOAD fall
        /// into the empty default, so the mode stays LOAD and polling continues.
        /// </summary>
        private void proceedOfLoadMode()
        {
            switch (m_clm.DownloadResult)
            {
                case CharacterListManager.CHARA_DOWNLOAD_RESULT.OK:
                case CharacterListManager.CHARA_DOWNLOAD_RESULT.DATA_EMPTY:
                {
                    // Downloaded selection data replaces the current set. When none came back, a
                    // new set is created instead, so the code below always has selection data to
                    // read from m_clm.
                    if (m_clm.getDownloadedCharaSelData() != null)
                    {
                        m_clm.changeCharaSelData(m_clm.getDownloadedCharaSelData());
                    }
                    else
                    {
                        m_clm.createNewCharaSelData();
                    }

                    // The stored challenge-map flag in m_gods is only ever raised from false to
                    // true and saved. A downloaded false never clears it.
                    if (!m_gods.isChallengeMap() && m_clm.getCharaSelData().m_isChallengeMap)
                    {
                        m_gods.setChallengeMap(true);
                        m_gods.save();
                    }

                    m_charaSelData = m_clm.getCharaSelData();
                    // The current play mode is written into the selection data before the storage
                    // save on the next lines, so the stored copy carries it.
                    m_charaSelData.m_lastPlayChallengeMapMode = m_iGDS.isChallengeMapMode();

                    CharacterListManager.saveStorageCharaSelData(m_clm.getCharaSelData());

                    m_isChallengeMap = m_charaSelData.m_isChallengeMap;

                    m_lastSelectCharacterId = m_charaSelData.m_lastPlayerCharacterId;
                    m_iGDS.setNeedDownloadCharacter(false);
                    // When a continued game already chose a character (m_selectMyCharId > 0), that
                    // id overrides the server's last-played id, but only if the list contains it.
                    // Example: server last id 5, chosen id 9 present, so 9 becomes last-selected
                    // and last-played. If 9 is absent, 5 stays.
                    if ((m_iGDS.m_selectMyCharId > 0) && m_iGDS.isContinueGame() && (m_charaSelData.m_charaSelList != null))
                    {
                        for (int i = 0; i < m_charaSelData.m_charaSelList.Length; i++)
                        {
                            if (m_charaSelData.m_charaSelList[i].m_characterId == m_iGDS.m_selectMyCharId)
                            {
                                Utilwl3d.log(2, "ModeCharaSel2.proceedOfLoadMode: change lastSelectCharacterId "
                                    + m_lastSelectCharacterId + " -> " + m_iGDS.m_selectMyCharId + " "
                                    + m_charaSelData.m_charaSelList[i].m_name);
                                m_lastSelectCharacterId = m_iGDS.m_selectMyCharId;
                                m_iGDS.setLastPlayedCharacter(m_lastSelectCharacterId);
                                break;
                            }
                        }
                    }
                    // Loading succeeded, so the next frames wait for the download permission info.
                    setModeChrsel(CHRSEL_MODE.DLINFO_WAIT);
                }
                break;

                // Load failure takes the same teardown and error dialog as the connect error
                // above, but leaves m_errToSelectMode untouched.
                case CharacterListManager.CHARA_DOWNLOAD_RESULT.ERROR_LOAD:
                {
                    Utilwl3d.log(2, "CHARA_DOWNLOAD_RESULT.ERROR_LOAD");
                    endWaitDialog();
                    m_iGDS.setContinueGame(false);
                    m_iGDS.m_autoGreeting.deleteObject();
                    m_iGDS.m_opening.cleanup();
                    String eMsg = getNetGetErrorMessage(MessageData.EMG_G1563_CONNECT_ERROR);
                    startDialogMenuOkWide(eMsg);
                    setModeChrsel(CHRSEL_MODE.ERROR);
                }
                break;

                default:
                {
                }
                break;
            }
        }

        private void proceedOfNoMemberInducement()
        {

            // Only the preview motion and view are driven in this mode; nothing here changes the
            // mode.
            setCharaViewBattleMotion();

            proceedCharaView();
        }

        private void proceedOfWarnChallengeMapMode()
        {
            // Acts only once the warning dialog has been opened (mode non-zero) and then closed.
            // Resetting m_msInfoDialogMode to 0 makes the branch run a single time.
            if ((m_msInfoDialogMode != 0) && (!m_msInfoDialog.IsOpen()))
            {
                m_msInfoDialogMode = 0;
                gotoModeSelect(false);
                // The menu is rebuilt and then backed into, so the selection screen shows its list
                // menu again.
                makeMenu(1, "proceedOfWarnChallengeMapMode");
                backMenu("proceedOfWarnChallengeMapMode");
            }
            proceedCharaView();
        }

        /*****************************************************************************
         *  「ダウンロード許可情報取得」エラー時の処理
         *----------------------------------------------------------------------------*/
        private void DlInfoErrorProc(string from, int callNo, bool errToSelectMode)
        {
            // リトライチェック
            if (m_retryDlInfo < m_retryDlInfoMax)
            {
                // While retries remain, each failure uses one retry and returns to the title with
                // a forced download-info reload. With a maximum of 3, failures one to three go to
                // the title, and the fourth (counter already 3) shows the error. Deleting the
                // stored common resource id list makes it get fetched anew.
                m_retryDlInfo++;
                Utilwl3d.log(4, "DlInfoErrorProc["+callNo+"]:" + from
                    + ": need reload DownloadInfo to Title. retry="+m_retryDlInfo);
                m_forceDownloadInfo = true;
                DownloadModelInfoManager2.deleteStorageCommonResourceIdList();
                // プリチェックのデータはあれば消しておく。
                m_iGDS.m_autoGreeting.deleteObject();
                m_iGDS.m_opening.cleanup();
                // The server-error retry flag is cleared before the title is re-entered.
                m_iGDS.m_serverErrorRetryFlag = false;

                makeBackToTitleMenu(true);
            }
            else
            {
                // With the retry budget used up, the counter returns to 0 so a later attempt
                // starts with a full budget. The error dialog is then shown and the screen enters
                // ERROR.
                m_retryDlInfo = 0;

                Utilwl3d.log(4, "DlInfoErrorProc["+callNo+"]:" + from
                    + ": to Error. retry=" + m_retryDlInfo);
                endWaitDialog();
                m_iGDS.setContinueGame(false);
                m_iGDS.m_autoGreeting.deleteObject();
                m_iGDS.m_opening.cleanup();
                String eMsg = getNetGetErrorMessage(MessageData.EMG_G1572);
                startDialogMenuOkWide(eMsg);
                m_errToSelectMode = errToSelectMode;
                // m_errDlInfo marks that the error came from download info, and m_errToSelectMode
                // takes the caller's value (true at every call in this file).
                m_errDlInfo = true;
                setModeChrsel(CHRSEL_MODE.ERROR);
            }

        }

        private void proceedOfDlinfoWaitMode()
        {
            // Nothing happens until the download info is done. An info error goes to
            // DlInfoErrorProc with call number 1.
            if (isDlinfoFinished())
            {
                if (m_dmim.isDownloadInfoError())
                {
                    DlInfoErrorProc("proceedOfDlinfoWaitMode", 1, true);
                    return;
                }

                CommonResourceManager crm = CommonResourceManager.getInstance();
                ResourceIdDataSet[] commonIds = m_dmim.getCommonResouceIdDataSet();
                // Common resources are requested again when any of them is not loaded, or when
                // this screen has not made its own request yet. An earlier request is cancelled
                // first, and the cancel count of 1 is passed on to the new download call. The
                // already-held resources are removed before the new request.
                if ((!(crm.isLoadedCommonResources(commonIds, "ModeCharaSel2.proccedOfDlInfoWaitMode"))) || (!m_isCMDataRequested))
                {
                    int cancledReqCount = 0;
                    if (m_isCMDataRequested)
                    {
                        cancledReqCount = 1;
                        m_rm.cancelDLFromObserver(this, -1);
                    }
                    m_isCMDataRequested = false;
                    int removeResult = removeCommonResourcesAndCharaDestory(commonIds, "ModeCharaSel2.proccedOfDlInfoWaitMode");
                    m_rm.autoDLGetBytesFromResourceIds(commonIds, DLREQID_COMMON, null, cancledReqCount, false, this);
                }
                // The mode moves on even when nothing was re-requested (all loaded and already
                // requested); the next frame then finds them loaded at once.
                setModeChrsel(CHRSEL_MODE.DLRES_WAIT);
            }
        }

        private void proceedOfDlResWaitMode()
        {
            bool isLoadFinished = true;
            ResourceIdDataSet[] commonIds = m_dmim.getCommonResouceIdDataSet();
            CommonResourceManager crm = CommonResourceManager.getInstance();
            // isLoadFinished ends true only if every id in commonIds is reported loaded.
            isLoadFinished &= crm.isLoadedCommonResources(commonIds, "ModeCharaSel2.proccedOfDlResWaitMode");
            if (isLoadFinished)
            {
                // isData starts true for a fresh session. For a continued game it becomes true
                // only when lastCharacterCheck fails and the account is not the one-slot,
                // one-character case. Example: continued game, check fails, slotMax 1 with 1
                // character gives false; slotMax 2 gives true.
                bool isData = !m_iGDS.isContinueGame();
                if (m_iGDS.isContinueGame() && !this.lastCharacterCheck())
                {
                    if (!(m_charaSelData.m_slotMax == 1 && m_iGDS.getMyCharacterNum() == 1))
                    {
                        isData = true;
                    }
                }
                // A complete load resets the retry counter that this method shares with
                // DlInfoErrorProc.
                m_retryDlInfo = 0;
                onRenewCharacterList(isData);
            }
            else
            {
                // Common ids that failed to load are requested again, within the retry budget.
                if (m_errorCommonIdSet != null && m_errorCommonIdSet.Length > 0)
                {
                    // The failed id set is taken and cleared, so each reported batch of failures
                    // is handled once.
                    ResourceIdDataSet[] ids = m_errorCommonIdSet;
                    m_errorCommonIdSet = null;

                    // Retries are counted against the same budget as download-info errors. Once it
                    // is used up, the failure goes to DlInfoErrorProc with call number 3.
                    if (m_retryDlInfo >= m_retryDlInfoMax)
                    {
                        // CommonId取得リトライオーバー
                        DlInfoErrorProc("proceedOfDlResWaitMode", 3, true);
                        return;
                    }
                    // Without a connection, one retry is spent and a LOGIN auto-connect starts
                    // through CONNECT_LOGIN. The ids taken above are not re-requested on this
                    // path.
                    if (!m_ac.isConnected())
                    {
                        m_retryDlInfo++;
                        m_clm.startAutoConnect("LOGIN");
                        setModeChrsel(CHRSEL_MODE.CONNECT_LOGIN);
                    }
                    else
                    {
                        // Failed ids that belong to the download-info resources count as a
                        // download-info error (call number 4) rather than being requested again.
                        if(m_dmim.isDownloadInfoResource(ids))
                        {
                            DlInfoErrorProc("proceedOfDlResWaitMode", 4, true);
                            return;
                        }
                        m_rm.autoDLGetBytesFromResourceIds(ids, DLREQID_COMMON, null, 0, false, this);
                    }
                }

                // The wait dialog appears only while some common id is still queued. It is started
                // only when its current message differs, so it is not restarted every frame.
                if (m_rm.containsSendQueue(commonIds))
                {
                    String msg = Util.getGameMessage(MessageData.GMG_1556_LOAD_PLEAWAIT);
                    
                    if (!m_waitMessage.equals(msg))
                    {
                        startWaitDialog(msg);
                    }
                }
            }
        }

        private void proceedOfDlinfoWait2Mode()
        {
            // While the selected model is still being built, only its loading advances and the
            // rest of this frame is skipped, including proceedCharaView.
            if (waitUntilLoadedSelectedCharaModel())
            {
                return;
            }

            if (isDlinfoFinished())
            {
                // Once the model is ready and the info is finished, the retry counter resets and
                // the game starts with the selected character.
                m_retryDlInfo = 0;
                startBySelectCharacter();
            }
            proceedCharaView();
        }

        private bool waitUntilLoadedSelectedCharaModel()
        {
            // Returns true, telling the caller to stop for this frame, after advancing the model's
            // loading by one step.
            if (!isLoadedSelectedCharaModel())
            {
                proceedLoadSelectedCharaModel();
                return true;
            }
            return false;
        }

        private bool isLoadedSelectedCharaModel()
        {
            IXSAVIOPlayerCharacter selectedCharaModel = getSelectedCharaModel();
            // Having no selected model counts as loaded, so the wait never blocks when nothing is
            // selected.
            if (selectedCharaModel == null)
            {
                return true;
            }
            return selectedCharaModel.isModelCreated();
        }

        private void proceedLoadSelectedCharaModel()
        {
            // When reached through waitUntilLoadedSelectedCharaModel, the model here is non-null.
            // A continued game drives the model's own proceed with fixed arguments; otherwise the
            // whole preview view is advanced.
            if (m_iGDS.isContinueGame())
            {
                IXSAVIOPlayerCharacter selectedCharaModel = getSelectedCharaModel();
                selectedCharaModel.proceed(65536.0f, 500, JavaSystem.currentTimeMillisStatic(), true);
            }
            else
            {
                proceedCharaView();
            }
        }

        private IXSAVIOPlayerCharacter getSelectedCharaModel()
        {
            // A model from character creation takes precedence. Otherwise the list model at
            // m_selItem is used after a bounds check, and an index of -1 or past the end gives
            // null.
            if (m_isCharacterCreated)
            {
                return m_modelCharaCreate;
            }

            if (m_modelCharaSelect != null && 0 <= m_selItem && m_selItem < m_modelCharaSelect.Length)
            {
                return m_modelCharaSelect[m_selItem];
            }
            return null;
        }

        /*****************************************************************************
        * キャラクタ作成処理
        *----------------------------------------------------------------------------*/
        private void proceedOfSelectMode()
        {
            // BGM is started on the first frame of selection only, through the one-time flag in
            // checkCharaSelectBGM.
            checkCharaSelectBGM();
            setCharaViewBattleMotion();
            proceedCharaView();
        }

        /// <summary>
        /// Sets m_iGDS.m_gsId from the stored value of the character with the given id. SELECT and
        /// NAME_CHANGE read m_gsIdCM in challenge-map mode and m_gsId otherwise, and leave the
        /// value unchanged when no entry matches. CREATE always reads m_gsId. DELETE only repairs
        /// values below 1.
        /// </summary>
        private void adjustGsId(ADJUST_GSID_TYPE type, int characterId)
        {
            switch (type)
            {
                case ADJUST_GSID_TYPE.SELECT:
                case ADJUST_GSID_TYPE.NAME_CHANGE:
                {
                    if ((m_charaSelData != null) && (m_charaSelData.m_charaSelList != null))
                    {
                        for (int i = 0; i < m_charaSelData.m_charaSelList.Length; i++)
                        {
                            CharacterListManager.CharaSelOne charaSelOne = m_charaSelData.m_charaSelList[i];
                            if (charaSelOne.m_characterId == characterId)
                            {
                                if (m_iGDS.isChallengeMapMode())
                                {
                                    if (m_iGDS.m_gsId != charaSelOne.m_gsIdCM)
                                    {
                                        m_iGDS.m_gsId = charaSelOne.m_gsIdCM;
                                    }
                                }
                                else
                                {
                                    if (m_iGDS.m_gsId != charaSelOne.m_gsId)
                                    {
                                        m_iGDS.m_gsId = charaSelOne.m_gsId;
                                    }
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // With no selection data or list, SELECT and NAME_CHANGE fall back to 15.
                        m_iGDS.m_gsId = 15;
                    }
                }
                break;

                case ADJUST_GSID_TYPE.CREATE:
                {
                    // CREATE first resets to 15 and then takes the m_gsId of a matching entry. The
                    // caller passes -1, so the 15 stays unless a list entry has id -1.
                    m_iGDS.m_gsId = 15;

                    if ((m_charaSelData != null) && (m_charaSelData.m_charaSelList != null))
                    {
                        for (int i = 0; i < m_charaSelData.m_charaSelList.Length; i++)
                        {
                            CharacterListManager.CharaSelOne charaSelOne = m_charaSelData.m_charaSelList[i];
                            if (charaSelOne.m_characterId == characterId)
                            {
                                m_iGDS.m_gsId = charaSelOne.m_gsId;
                                break;
                            }
                        }
                    }
                }
                break;

                case ADJUST_GSID_TYPE.DELETE:
                {
                    // Example: a value of 0 becomes 2, while 4 is left as it is.
                    if (m_iGDS.m_gsId < 1)
                    {
                        m_iGDS.m_gsId = 2;
                    }
                }
                break;
            }
        }

        private void proceedOfSelectConnectMode()
        {
            // The gsId is adjusted for the character id in m_selParam before connecting. The mode
            // moves to SELECT_CONNECT_WAIT in the same frame, whether or not a connect had to be
            // started.
            adjustGsId(ADJUST_GSID_TYPE.SELECT, m_selParam);
            if (!m_ac.isConnected())
            {
                m_clm.startAutoConnect("SELECT");
            }
            setModeChrsel(CHRSEL_MODE.SELECT_CONNECT_WAIT);
            setCharaViewBattleMotion();
            proceedCharaView();

            // The greeting keeps advancing only when this is not a continued game.
            if (!m_iGDS.isContinueGame())
            {
                m_iGDS.m_autoGreeting.proceed();
            }
        }

        private void proceedOfSelectConnectWaitMode()
        {
            // On a select connect error, auto-connect is detached and m_resultCode is set to -1,
            // so SELECT_RESULT leads back to the selection menu after the error dialog.
            if (m_clm.isAutoConnectError())
            {
                Utilwl3d.log(2, "proceedOfSelectConnectWaitMode: isError");
                m_clm.detachAutoConnect();
                m_resultCode = -1;
                endWaitDialog();
                m_iGDS.setContinueGame(false);
                m_iGDS.m_autoGreeting.deleteObject();
                m_iGDS.m_opening.cleanup();
                setModeChrsel(CHRSEL_MODE.SELECT_RESULT);
                String eMsg = getNetGetErrorMessage(MessageData.EMG_G1564_SELECT_ERROR);
                startDialogMenuOkWide(eMsg);
            }
            else if (m_ac.isConnected())
            {
                //	直前の通信でダウンロード更新していた場合は、プリチェック終了後に再度組合せリスト更新を行う。
                if (!m_dmim.checkResourceList(m_iGDS.m_loginResourceIdDataSet))
                {
                    // When the login resource list no longer matches, the title is reloaded with
                    // forced download info, but only in CHARASEL2 game mode. In other game modes
                    // nothing changes and the check repeats next frame.
                    if (m_iGDS.getGameMode() == GameDataSet.GAMEMODE.CHARASEL2)
                    {
                        Utilwl3d.log(3, "proceedOfSelectConnectWaitMode: need reload DownloadInfo to Title");
                        m_forceDownloadInfo = true;
                        DownloadModelInfoManager2.deleteStorageCommonResourceIdList();
                        // The server-error retry flag is cleared only when the previous-attempt
                        // flag is set.
                        if (m_iGDS.m_serverErrorRetryPrevFlag)
                        {
                            m_iGDS.m_serverErrorRetryFlag = false;
                        }
                        makeBackToTitleMenu(true);
                    }
                }
                else
                {
                    // Auto-connect is detached and marked DETACH before the select request is
                    // sent. The mode then stays in SELECT_WAIT, which in this file only keeps the
                    // view and greeting running.
                    m_clm.detachAutoConnect();
                    m_ac.UseConnect = AutoConnect.USE_CONNECT.DETACH;
                    m_sendMessage.clientCharacterSelectRequest(m_selParam, m_iGDS.isChallengeMapMode(),
                                                               true, m_iGDS.m_serverErrorRetryFlagToZoneLogin);
                    setModeChrsel(CHRSEL_MODE.SELECT_WAIT);
                }
            }
            setCharaViewBattleMotion();
            proceedCharaView();
            if (!m_iGDS.isContinueGame())
            {
                // 継続プレイでない場合はここでも表示
                m_iGDS.m_autoGreeting.proceed();
            }
        }

        private void proceedOfSelectDlResWaitMode()
        {
        }

        private void proceedOfSelectWaitMode()
        {
            setCharaViewBattleMotion();
            proceedCharaView();
            if (!m_iGDS.isContinueGame())
            {
                // 継続プレイでない場合はここでも表示
                m_iGDS.m_autoGreeting.proceed();
            }
        }

        private void proceedOfSelectResultMode()
        {
            // Waits for the result dialog to close. When the character list must be downloaded
            // again, the menu is rebuilt and the cursor returns to the last selected position.
            if (!m_msInfoDialog.IsOpen())
            {
                gotoModeSelect(m_iGDS.isNeedDownloadCharacter());
                if (!m_iGDS.isNeedDownloadCharacter())
                {
                    makeMenu(1, "proceedOfSelectResultMode");
                }
                else
                {
                    makeMenu(1, "proceedOfSelectResultMode:isNeedDownloadCharacter");
                    setLastSelectMenuPos();
                }
            }
            setCharaViewBattleMotion();
            proceedCharaView();
        }

        private void proceedOfEndTrialMode()
        {
            // Acts once when the end-of-trial dialog has been shown and closed. Choice 0 opens a
            // web page; any other choice returns to selection.
            if ((m_msInfoDialogMode != 0) && (!m_msInfoDialog.IsOpen()))
            {
                m_msInfoDialogMode = 0;
                if (m_msInfoDialog.GetSelectIndex() == 0)
                {
                    //	HTMLへ飛ぶ
                    long time1 = JavaSystem.currentTimeMillisStatic();

                    // The call is timed by the clock before and after it. Example: 25000 ms
                    // elapsed means it took 20 s or more, so the game mode switches to
                    // GRAPHICTITLE and any exception from that switch is swallowed. 5000 ms
                    // returns to selection instead.
                    m_iGDS.openWebString(IXSAVIO_url.getUrl(21));

                    long time2 = JavaSystem.currentTimeMillisStatic();
                    long diffTime = time2 - time1;
                    
                    if(diffTime >= 20000)
                    {
                        try
                        {
                            m_iGDS.setGameMode(misaRex.GameDataSet.GAMEMODE.GRAPHICTITLE, "ModeCharaSel2.proceedOfEndTrialMode()");
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        gotoModeSelect(true);
                        backMenu("proceedOfEndTrialMode:YES");
                    }
                }
                else
                {
                    gotoModeSelect(true);
                    backMenu("proceedOfEndTrialMode:NO");
                }
            }
            proceedCharaView();
        }

        private void proceedOfChangeNameWarnMode()
        {
            // After the warning closes, choice 0 goes to name input and starts text entry; any
            // other choice reopens the selection menu.
            if (!m_msInfoDialog.IsOpen())
            {
                if (m_msInfoDialog.GetSelectIndex() == 0)
                {
                    setModeChrsel(CHRSEL_MODE.CHANGE_NAME_INPUT);
                    startTextInput();
                }
                else
                {
                    gotoModeSelect(false);
                    openMenu(1, "proceedOfChangeNameWarnMode");
                }
            }
            setCharaViewBattleMotion();
            proceedCharaView();
        }

        /////////////////////////
        //入力用
        private void startTextInput()
        {
            // The name buffer starts empty, and both flags request text input. Clearing
            // m_TextInputCancel keeps a cancel from an earlier entry from being seen.
            m_menuCreateName = new String(string.Empty);

            m_requestInputKey = true;

            m_TextInputActive = true;
            m_TextInputCancel = false;
        }

        private void proceedOfChangeNameInputMode()
        {
            // Input mode only animates the view; the entered text reaches the screen through the
            // IInputTextObserver side of this class.
            proceedCharaView();
        }

        private void proceedOfChangeNameConfirmMode()
        {
            // On confirmation, choice 0 moves to CHANGE_NAME_CONNECT behind a wait dialog; any
            // other choice goes back to the selection menu.
            if (!m_msInfoDialog.IsOpen())
            {
                if (m_msInfoDialog.GetSelectIndex() == 0)
                {
                    setModeChrsel(CHRSEL_MODE.CHANGE_NAME_CONNECT);
                    startWaitDialog(Util.getGameMessage(MessageData.GMG_1501_CHANGE_NEWNAME));
                }
                else
                {
                    gotoModeSelect(false);
                    openMenu(1, "proceedOfChangeNameConfirmMode");
                }
            }
            proceedCharaView();
        }

        private void proceedOfChangeNameConnectMode()
        {
            // The gsId is matched to the character at m_selItem in the list. Then a connect starts
            // if needed, and the mode moves to the wait state in the same frame.
            adjustGsId(ADJUST_GSID_TYPE.NAME_CHANGE, m_charaSelData.m_charaSelList[m_selItem].m_characterId);
            if (!m_ac.isConnected())
            {
                m_clm.startAutoConnect("NAME_CHANGE");
            }
            setModeChrsel(CHRSEL_MODE.CHANGE_NAME_CONNECT_WAIT);
            proceedCharaView();
        }

        /// <summary>
        /// Name-change failures share this path. m_resultCode -1 makes
        /// proceedOfChangeNameResultMode return to the menu once the error dialog closes.
        /// </summary>
        void CharacterNameChangeError(string from)
        {
            Utilwl3d.log(2, from + ": isError");
            m_clm.detachAutoConnect();
            m_resultCode = -1;

            endWaitDialog();
            m_iGDS.setContinueGame(false);
            m_iGDS.m_autoGreeting.deleteObject();
            m_iGDS.m_opening.cleanup();
            setModeChrsel(CHRSEL_MODE.CHANGE_NAME_RESULT);
            String eMsg = getNetGetErrorMessage(MessageData.EMG_G1565_CHANGE_ERROR);
            startDialogMenuOkWide(eMsg);
        }

        private void proceedOfChangeNameConnectWaitMode()
        {
            //計測は通信終了時点から行うので、ここでは初期化のみ
            if (m_clm.isAutoConnectError())
            {
                CharacterNameChangeError("proceedOfChangeNameConnectWaitMode");
            }
            else if (m_ac.isConnected())
            {
                setModeChrsel(CHRSEL_MODE.CHANGE_NAME_WAIT, true);
                m_sendMessage.clientCharacterChangeNameRequest(m_charaSelData.m_charaSelList[m_selItem].m_characterId, m_createCharacterName);
                // The send time is the start of the 30 second timeout checked in
                // proceedOfChangeNameWaitMode.
                m_sendTimer = JavaSystem.currentTimeMillisStatic();
            }
        }

        private void proceedOfChangeNameWaitMode()
        {
            long ct = JavaSystem.currentTimeMillisStatic();
            long t = ct - m_sendTimer;
            // A connection error ends the wait at once through CharacterNameChangeError.
            if (m_ac.isError())
            {
                CharacterNameChangeError("proceedOfChangeNameWaitMode");
            }
            else
            {
                // The limit is strictly greater than. Example: sent at 1000 ms, now 31001 gives
                // 30001, a timeout; at 31000 (exactly 30000) it keeps waiting. Moving to
                // CHANGE_NAME_RESULT stops the check from repeating.
                if (t > 30000)	//	30sec
                {
                    endWaitDialog();
                    startDialogMenuOkWide(Util.getGameMessage(MessageData.GMG_1502_TIMEOUT));
                    setModeChrsel(CHRSEL_MODE.CHANGE_NAME_RESULT);
                    m_resultCode = -1;
                }
            }
            proceedCharaView();
        }

        private void proceedOfChangeNameResultMode()
        {
            if (!m_msInfoDialog.IsOpen())
            {
                // Any non-negative m_resultCode counts as success and returns to the title with
                // download info forced to reload. A failure reopens the selection menu.
                if (m_resultCode >= 0)
                {
                    m_forceDownloadInfo = true;
                    m_iGDS.m_serverErrorRetryFlag = false;
                    Utilwl3d.log(2, "proceedOfChangeNameResultMode: backToTitle");
                    setModeChrsel(CHRSEL_MODE.NONE);
                    makeBackToTitleMenu(true);
                }
                else
                {
                    gotoModeSelect(false);
                    openMenu(1, "proceedOfChangeNameResultMode");
                }
            }
            proceedCharaView();
        }

        private void proceedOfSelectNewGame()
        {
            // Only the one-time BGM start has an effect here; both dialog checks below just
            // return.
            checkCharaSelectBGM();
            if (m_msInfoDialogMode == 0)
            {
                return;
            }

            if (m_msInfoDialog.IsOpen())
            {
                return;
            }
        }

        private void proceedOfCharacterCreateMode()
        {
            // Creation mode starts BGM if needed, handles its dialogs, then animates the preview.
            checkCharaSelectBGM();
            proceedCharaCreateDialog();
            setCharaViewBattleMotion();
            proceedCharaView();
        }

        private void checkCharaSelectBGM()
        {
            // m_startCharaSelectBGM limits this to one check. Music is played only when channel 0
            // is not already playing id 1, so a running track is not restarted. Resetting the flag
            // to false lets the check run again.
            if (!m_startCharaSelectBGM)
            {
                m_startCharaSelectBGM = true;
                if (m_mm.getPlayingMusicId(0) != 1)
                {
                    m_mm.play(1, 0);
                }
            }
        }

        private void proceedCharaCreateDialog()
        {
            // Mode 0 means no creation dialog is active. Parameter dialogs use the MCID_SEX to
            // MCID_HAIRCOLOR range, while 7 and 8 are the confirm and abandon dialogs.
            if (m_msInfoDialogMode == 0)
            {
                return;
            }

            if (m_msInfoDialog.IsOpen())
            {
                if (isInfoDialogModeCharaParam(m_msInfoDialogMode))
                {
                    int selectIndex = m_msInfoDialog.GetSelectIndex();
                    // Rebuilding the preview only on a change of index avoids doing it every
                    // frame. Example: the index stays at 2 across frames, so onChangeCreate runs
                    // once.
                    if (selectIndex != m_oldInfoDialogSelectIndex)
                    {
                        //	表示物更新。
                        onChangeCreate(m_msInfoDialogMode, selectIndex);
                        m_oldInfoDialogSelectIndex = selectIndex;
                    }
                }
                return;
            }

            if (isInfoDialogModeCharaParam(m_msInfoDialogMode))
            {
                // The closed dialog's index becomes the stored value for that parameter, using the
                // dialog mode itself as the MCID index.
                m_menuCreateValue[m_msInfoDialogMode] = m_msInfoDialog.GetSelectIndex();
                onChangeCreateWithSpecialFix();
                changeCharaViewAngleNormal();
                m_msInfoDialogMode = 0;
            }
            else
            {
                // Choice 0 of dialog 7 starts creation: mode CREATE_CONNECT, a fresh
                // CharaCreateData, m_result cleared and a wait dialog. The request itself is sent
                // later, from the connect wait mode.
                if (m_msInfoDialogMode == 7)
                {
                    if (m_msInfoDialog.GetSelectIndex() == 0)
                    {
                        setModeChrsel(CHRSEL_MODE.CREATE_CONNECT);
                        ButtonEnterSetPotion(false);
                        m_charaCreateData = new CharaCreateData();
                        m_result = null;
                        //	生産中メッセージ出すのオ
                        startWaitDialog(Util.getGameMessage(MessageData.GMG_1503_CHARACREATE));

                        Utilwl3d.log(2, "---MCID_SEX:" + m_menuCreateValue[MCID_SEX]);
                        Utilwl3d.log(2, "---MCID_CLASS:" + m_menuCreateValue[MCID_CLASS]);
                        Utilwl3d.log(2, "---MCID_FACE:" + m_menuCreateValue[MCID_FACE]);
                        Utilwl3d.log(2, "---MCID_HAIRTYPE:" + m_menuCreateValue[MCID_HAIRTYPE]);
                        Utilwl3d.log(2, "---MCID_HAIRCOLOR:" + m_menuCreateValue[MCID_HAIRCOLOR]);

                        m_createCharacterName = m_menuCreateName;
                        // The class id is read through the stored index. Example:
                        // m_menuCreateValue[MCID_CLASS] 3 picks the m_value of the fourth class
                        // option.
                        m_createCharacterClassId = m_menuCreateData[MCID_CLASS][m_menuCreateValue[MCID_CLASS]].m_value;

                        // サーバー障害判定用変数初期化
                        m_iGDS.m_preServerCheckTime = 0;
                    }
                    m_msInfoDialogMode = 0;
                }
                else
                {
                    if (m_msInfoDialogMode == 8)
                    {
                        // In dialog 8, choice 0 leaves creation for the selection screen; any
                        // other choice stays in creation.
                        if (m_msInfoDialog.GetSelectIndex() == 0)
                        {
                            gotoModeSelect(true);
                            backMenu("proceedCharaCreateDialog");
                        }
                        m_msInfoDialogMode = 0;
                    }
                }
            }
        }

        private void onChangeCreateWithSpecialFix()
        {
            m_msUnderDialog.SetString(Util.getGameMessage(m_infoDialog[1]));
        }

        private bool isInfoDialogModeCharaParam(int infoDialogMode)
        {
            // Inclusive range check. It relies on the five parameter ids, MCID_SEX through
            // MCID_HAIRCOLOR, being consecutive.
            return (MCID_SEX <= infoDialogMode) && (infoDialogMode <= MCID_HAIRCOLOR);
        }

        private void onChangeCreate(int mcid, int idx)
        {
            // Builds the five part values (sex, class, face, hair type, hair colour) for the
            // creation preview from the stored choices plus the one just changed. A class change
            // is handed to onChangeCreateWithClass and returns early.
            m_bDrawNaviArrowOnNextButton = true;

            if (mcid == MCID_CLASS)
            {
                onChangeCreateWithClass(idx);
                m_selectedClassIndex = idx;
                return;
            }

            int[] vIds = new int[5];
            int vidx = 0;
            // For dialog mode 6, an index below 2 sets the sex from that index and randomizes the
            // other four parts. Each random pick is also stored in m_menuCreateValue, so the
            // parameter dialogs later show it.
            if (mcid == 6)
            {
                if (idx < 2)
                {
                    // The seed is the clock in tenths of a second.
                    long time = JavaSystem.currentTimeMillisStatic() / 100;
                    Random random = new Random(time);
                    //	男女
                    vIds[0] = m_menuCreateData[MCID_SEX][idx].m_value;
                    m_menuCreateValue[MCID_SEX] = idx;
                    Utilwl3d.log(2, "parts[0:sex] = " + vIds[0]);
                    //	クラスはランダム
                    m_selectedClassIndex = random.nextInt() % 4 & 1;
                    if (m_selectedClassIndex != 0)
                    {
                        m_selectedClassIndex = 3;
                    }
                    vIds[1] = m_menuCreateData[MCID_CLASS][m_selectedClassIndex].m_value;
                    m_menuCreateValue[MCID_CLASS] = m_selectedClassIndex;
                    Utilwl3d.log(2, "parts[1:class] = " + vIds[1]);
                    //	顔はランダム
                    int randomIndex = random.nextInt(9);
                    vIds[2] = m_menuCreateData[MCID_FACE][randomIndex].m_value;
                    m_menuCreateValue[MCID_FACE] = randomIndex;
                    Utilwl3d.log(2, "parts[2:face] = " + vIds[2]);
                    //	髪タイプはランダム
                    randomIndex = random.nextInt(12);
                    vIds[3] = m_menuCreateData[MCID_HAIRTYPE][randomIndex].m_value;
                    m_menuCreateValue[MCID_HAIRTYPE] = randomIndex;
                    Utilwl3d.log(2, "parts[3:hair] = " + vIds[3]);
                    //	髪の毛の色はランダム
                    randomIndex = random.nextInt(9);
                    vIds[4] = m_menuCreateData[MCID_HAIRCOLOR][randomIndex].m_value;
                    m_menuCreateValue[MCID_HAIRCOLOR] = randomIndex;
                    Utilwl3d.log(2, "parts[4:color] = " + vIds[4]);
                }
            }
            else
            {
                // Walks the five consecutive parameter ids in order, so vidx runs 0 to 4. The
                // changed parameter uses the new idx and the others keep their stored values.
                for (int i = MCID_SEX; i <= MCID_HAIRCOLOR; i++)
                {
                    if (i == mcid)
                    {
                        vIds[vidx] = m_menuCreateData[i][idx].m_value;
                    }
                    else
                    {
                        vIds[vidx] = m_menuCreateData[i][m_menuCreateValue[i]].m_value;
                    }
                    vidx++;
                }
            }

            // The preview model is rebuilt from the five values, with null as the final argument.
            renewCharaViewModel(m_modelCharaCreate, vIds[0], vIds[1], vIds[2], vIds[3], vIds[4], null);
        }

        private void proceedOfCharacterCreateConnectMode()
        {
            // The gsId for creation is reset through the CREATE rule with id -1. The mode then
            // moves to the connect wait in the same frame.
            adjustGsId(ADJUST_GSID_TYPE.CREATE, -1);
            if (!m_ac.isConnected())
            {
                m_clm.startAutoConnect("CREATE");
            }
            setModeChrsel(CHRSEL_MODE.CREATE_CONNECT_WAIT);
            setCharaViewBattleMotion();
            proceedCharaView();
        }

        /// <summary>
        /// Creation failures share this path. It builds a failed result (code -1, the create error
        /// message, character id -1) and passes it to onCharacterCreateResult.
        /// </summary>
        void CharacterCreateErrorProc(string from)
        {
            Utilwl3d.log(2, from + ": isError");
            m_clm.detachAutoConnect();
            m_iGDS.setContinueGame(false);
            m_iGDS.m_autoGreeting.deleteObject();
            m_iGDS.m_opening.cleanup();
            m_charaCreateData = new CharaCreateData();
            m_charaCreateData.m_resultCode = -1;
            m_charaCreateData.m_message = getNetGetErrorMessage(MessageData.EMG_G1566_CREATE_ERROR);
            m_charaCreateData.m_createdCharacterId = -1;
            onCharacterCreateResult();
        }

        private void proceedOfCharacterCreateConnectWaitMode()
        {
            //計測は通信終了時点から行うので、ここでは初期化のみ
            if (m_clm.isAutoConnectError())
            {
                CharacterCreateErrorProc("proceedOfCharacterCreateConnectWaitMode");
            }
            else if (m_ac.isConnected())
            {
                setModeChrsel(CHRSEL_MODE.CREATE_WAIT, true);
                // The request sends the typed name and the m_value of each stored parameter
                // choice. The send time then starts the 30 second timeout checked in
                // proceedOfCharacterCreateWaitMode.
                m_sendMessage.clientCharacterCreateRequest(
                    m_menuCreateName,
                    m_menuCreateData[MCID_SEX][m_menuCreateValue[MCID_SEX]].m_value,
                    m_menuCreateData[MCID_CLASS][m_menuCreateValue[MCID_CLASS]].m_value,
                    m_menuCreateData[MCID_FACE][m_menuCreateValue[MCID_FACE]].m_value,
                    m_menuCreateData[MCID_HAIRTYPE][m_menuCreateValue[MCID_HAIRTYPE]].m_value,
                    m_menuCreateData[MCID_HAIRCOLOR][m_menuCreateValue[MCID_HAIRCOLOR]].m_value
                );
                m_sendTimer = JavaSystem.currentTimeMillisStatic();
            }

            setCharaViewBattleMotion();

            proceedCharaView();
        }

        private void proceedOfCharacterCreateWaitMode()
        {
            long ct = JavaSystem.currentTimeMillisStatic();
            long t = ct - m_sendTimer;
            // Here the limit is greater than or equal. Example: sent at 1000 ms, now 31000 gives
            // exactly 30000, which already counts as failure.
            if (m_ac.isError() || t >= 30000)		// 30 sec
            {
                CharacterCreateErrorProc("proceedOfCharacterCreateWaitMode");
            }

            setCharaViewBattleMotion();

            proceedCharaView();
        }

        private void proceedOfCharacterCreateResultMode()
        {
            // Acts once after the result dialog has been shown and closed. A non-negative
            // m_result.m_resultCode records the new character id and may start the game; otherwise
            // creation is entered again.
            if ((m_msInfoDialogMode != 0) && (!m_msInfoDialog.IsOpen()))
            {
                if (m_result.m_resultCode >= 0)
                {
                    m_lastSelectCharacterId = m_result.m_characterId;

                    if (checkStartGame())
                    {
                        // The create rows give way to the list's menu again, as the membership
                        // prompt does in checkStartGame, before the list screen is drawn.
                        backMenu("proceedOfCharacterCreateResultMode");
                        //	初めて作ったときは「最初の街」だよ。
                        startBySelectCharacterPrev();
                    }
                }
                else
                {
                    // With m_newCharCase non-zero, the full creation flow restarts. Otherwise the
                    // mode drops back to CREATE and the BGM flag is cleared so checkCharaSelectBGM
                    // checks again.
                    if (m_newCharCase != 0)
                    {
                        gotoModeCreate();
                    }
                    else
                    {
                        setModeChrsel(CHRSEL_MODE.CREATE);
                        m_startCharaSelectBGM = false;
                    }
                    // The creation menu cursor returns to its first row after a failure.
                    m_menuCreatePos = 0;
                }
                m_msInfoDialogMode = 0;
            }
            setCharaViewBattleMotion();
            proceedCharaView();
        }

        private void setCharaViewBattleMotion()
        {
            if ((m_charaView != null) && (m_charaView.m_viewModel != null))
            {
                // The result of findWeaponType(10) is passed on as the sword flag.
                bool hasSwordWeapon = m_charaView.m_viewModel.findWeaponType(10);
                // m_animIndex 0 to 5 sets one motion flag: 0 the first argument, 1 to 5 the third
                // to seventh (the second is always false). Example: m_animIndex 2 makes only the
                // fourth argument true. Any other value leaves all six false.
                m_charaView.m_viewModel.setActionForm((m_animIndex == 0), false, (m_animIndex == 1), (m_animIndex == 2), (m_animIndex == 3), (m_animIndex == 4), (m_animIndex == 5), hasSwordWeapon, false);
            }
        }

        private void proceedOfCharacterDeleteConfirm1Mode()
        {
            // Acts once after the first delete confirmation closes. Choice 0 looks up the
            // character whose id equals m_selParam for the second confirmation.
            if ((m_msInfoDialogMode != 0) && (!m_msInfoDialog.IsOpen()))
            {
                m_msInfoDialogMode = 0;
                if (m_msInfoDialog.GetSelectIndex() == 0)
                {
                    setModeChrsel(CHRSEL_MODE.DELETE_CONFIRM2);

                    String name = new String(string.Empty);
                    String occupation = new String(string.Empty);
                    int level = 0;
                    int selParam = m_selParam;
                    int idx = -1;
                    if (m_charaSelData.m_charaSelList != null)
                    {
                        for (int i = 0; i < m_charaSelData.m_charaSelList.Length; i++)
                        {
                            if (m_charaSelData.m_charaSelList[i].m_characterId == selParam)
                            {
                                idx = i;
                                name = m_charaSelData.m_charaSelList[i].m_name;
                                occupation = GameDataSet.getClassName(m_charaSelData.m_charaSelList[i].m_classId, true);
                                level = m_charaSelData.m_charaSelList[i].m_level;
                                break;
                            }
                        }
                    }

                    // If no list entry matches, the screen returns to selection without asking
                    // again.
                    if (idx < 0)
                    {
                        gotoModeSelect(false);
                        backMenu("proceedOfCharacterDeleteConfirm1Mode:YES");
                    }
                    else
                    {
                        //	破壊確認ダイアログ2
                        String eMsg = Util.getGameMessage(MessageData.GMG_1578_CONFDELETE2);
                        // The placeholders in the second confirmation text are replaced with the
                        // entry's name, class name and level. Example: level 12 turns "<LEVEL>"
                        // into "12".
                        eMsg = Utilwl3d.replaceString(eMsg, "<NAME>", name);
                        eMsg = Utilwl3d.replaceString(eMsg, "<CLASS>", occupation);
                        eMsg = Utilwl3d.replaceString(eMsg, "<LEVEL>", string.Empty + level);

                        startDialogMenuDeleteConfirm2(201, new String(eMsg));
                        setModeChrsel(CHRSEL_MODE.DELETE_CONFIRM2);
                    }
                }
                else
                {
                    // Any choice other than 0 cancels the deletion and returns to the selection
                    // menu.
                    gotoModeSelect(false);
                    backMenu("proceedOfCharacterDeleteConfirm1Mode");
                }
            }
            // The preview keeps animating while the delete dialogs are shown.
            proceedCharaView();
        }
    }
}

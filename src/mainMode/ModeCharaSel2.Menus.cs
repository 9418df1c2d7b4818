/*
 * Drives the character-select screen's menus and the step from choosing a character to entering a
 * zone. makeMenu dispatches on m_menuId to builders that fill m_menuData, while openMenu and
 * backMenu save and restore the menu id, cursor, selected item and parameter on m_menuStack.
 * Picking a character runs checkStartGame, then startBySelectCharacterPrev and
 * startBySelectCharacter, which copy the chosen character's zone into m_iGDS and save the list
 * data. The reply arrives in onCharacterSelectResult, which either moves toward zone login or
 * shows a dialog. setModeChrsel is the only place in this file that changes m_mode, and it enables
 * the character buttons only in SELECT.
 */
using System;
using wrap;

namespace mainMode
{
    public partial class ModeCharaSel2 : IMainMode, observer.IInputTextObserver, util.IResourceManagerObserver
    {
        /// <summary>
        /// Handles the reply stored in m_charaSelectData once character selection finishes. With no
        /// reply it goes back to SELECT and moves the cursor to the chosen character when one is
        /// known. With a reply it copies the destination into m_iGDS and updates and saves the
        /// stored character list. It then branches on the result code: negative codes show a
        /// dialog, 1 enters zone login on the current connection and 0 logs out first.
        /// </summary>
        public void onCharacterSelectResult()
        {
            this.m_result = null;
            this.m_result = new ModeCharaSel2.ResultData();
            if (this.m_charaSelectData != null)
            {
                this.m_result.m_resultCode = this.m_charaSelectData.m_resultCode;
                this.m_result.m_message = this.m_charaSelectData.m_message;
                // A selected id of -1 skips the destination and list updates, but the result code
                // is still handled below.
                if (this.m_charaSelectData.m_selectedCharacterId != -1)
                {
                    // The retry test compares against m_myCharacterId before it is overwritten
                    // below. It matches only when the same character is chosen again while the
                    // retry flag is set. The earlier destination is then kept, and only the game
                    // server id is taken from the retry value.
                    if (this.m_iGDS.m_serverErrorRetryFlagToZoneLogin && this.m_iGDS.m_myCharacterId == this.m_charaSelectData.m_selectedCharacterId)
                    {
                        this.m_iGDS.m_gsId = this.m_iGDS.m_serverErrorRetryFlagToZoneLoginGsId;
                        wl3d.Utilwl3d.log(2, string.Concat(new object[]
                        {
                            "RetryFlagToZoneLogin: characterId=",
                            this.m_iGDS.m_myCharacterId,
                            " areaWarpId=",
                            this.m_iGDS.m_areaWarpId,
                            " zoneChangeName="
                        }) + this.m_iGDS.m_zoneChangeName + " toZoneId=" + this.m_iGDS.m_toZoneId + " toMapName=" + this.m_iGDS.m_toMapName + " gsId=" + this.m_iGDS.m_gsId);
                    }
                    else
                    {
                        // Normal path: the destination zone, map name and game server all come
                        // from the reply.
                        this.m_iGDS.m_areaWarpId = this.m_charaSelectData.m_areaWarpId;
                        this.m_iGDS.m_zoneChangeName = this.m_charaSelectData.m_zoneName;
                        this.m_iGDS.m_toZoneId = this.m_charaSelectData.m_zoneId;
                        this.m_iGDS.m_toMapName = this.m_charaSelectData.m_zoneName;
                        this.m_iGDS.m_toZoneImageId = this.m_charaSelectData.m_zoneImageId;
                        // A zone image id of zero or less falls back to the zone id, e.g. zone 12
                        // with image 0 shows image 12. startBySelectCharacter and onChangeSelect
                        // use the same fallback.
                        if (this.m_iGDS.m_toZoneImageId <= 0)
                        {
                            this.m_iGDS.m_toZoneImageId = this.m_iGDS.m_toZoneId;
                        }
                        this.m_iGDS.m_gsId = this.m_charaSelectData.m_gsId;
                    }
                    this.m_iGDS.m_myCharacterId = this.m_charaSelectData.m_selectedCharacterId;
                    this.m_iGDS.setEnableDirectQuickLogin(false);
                    if (this.m_iGDS.m_autoGreeting.isStarted())
                    {
                        this.m_iGDS.m_autoGreeting.settingBG();
                    }
                    if (this.m_charaSelData != null)
                    {
                        // A missing hash on either side counts as a mismatch, so the character
                        // list is flagged for download again.
                        if (this.m_charaSelData.m_hash == null || this.m_charaSelectData.m_hash == null || !this.m_charaSelData.m_hash.Equals(this.m_charaSelectData.m_hash))
                        {
                            wl3d.Utilwl3d.log(2, "CharacterList hash is defferent!");
                            this.m_iGDS.setNeedDownloadCharacter(true);
                        }
                        this.m_charaSelData.m_lastPlayerCharacterId = this.m_charaSelectData.m_selectedCharacterId;
                        // The stored entry keeps separate zone fields for challenge-map play and
                        // normal play, and only the set matching the reply's mode is updated. The
                        // change is pushed to m_clm and saved only when the character is found in
                        // the list.
                        misaRex.CharacterListManager.CharaSelOne one = this.m_charaSelData.findCharaSelOne(this.m_charaSelectData.m_selectedCharacterId);
                        if (one != null)
                        {
                            if (this.m_charaSelectData.m_isChallengeMap)
                            {
                                one.m_zoneIdCM = this.m_charaSelectData.m_zoneId;
                                one.m_zoneNameCM = this.m_charaSelectData.m_zoneName;
                                one.m_gsIdCM = this.m_charaSelectData.m_gsId;
                                one.m_zoneImageIdCM = this.m_charaSelectData.m_zoneImageId;
                            }
                            else
                            {
                                one.m_zoneId = this.m_charaSelectData.m_zoneId;
                                one.m_zoneName = this.m_charaSelectData.m_zoneName;
                                one.m_gsId = this.m_charaSelectData.m_gsId;
                                one.m_zoneImageId = this.m_charaSelectData.m_zoneImageId;
                            }
                            this.m_charaSelData.m_lastPlayChallengeMapMode = this.m_charaSelectData.m_isChallengeMap;
                            this.m_iGDS.setChallengeMapMode(this.m_charaSelectData.m_isChallengeMap);
                            this.m_clm.changeCharaSelData(this.m_charaSelData);
                            misaRex.CharacterListManager.saveStorageCharaSelData(this.m_charaSelData);
                        }
                    }
                }
                // Negative codes end the wait dialog and stay on this screen. Both branches move
                // the cursor back to the selected character and clear continue-game.
                if (this.m_result.m_resultCode < 0)
                {
                    this.endWaitDialog();
                    // Codes -3 and -6 lead to the name-change warning. A non-empty server message
                    // is shown if present; otherwise -6 and -3 each pick their own fixed game
                    // message.
                    if (this.m_result.m_resultCode == -3 || this.m_result.m_resultCode == -6)
                    {
                        wrap.String message;
                        if (this.m_result.m_message != null && this.m_result.m_message.length > 0)
                        {
                            message = this.m_result.m_message;
                        }
                        else if (this.m_result.m_resultCode == -6)
                        {
                            message = util.Util.getGameMessage(1576);
                        }
                        else
                        {
                            message = util.Util.getGameMessage(1530);
                        }
                        this.startDialogChangeNameWarn(message);
                        this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.CHANGE_NAME_WARN);
                        // The warning path also deletes the auto greeting object and cleans up the
                        // opening before the cursor is restored.
                        this.m_iGDS.m_autoGreeting.deleteObject();
                        this.m_iGDS.m_opening.cleanup();
                        this.m_lastSelectCharacterId = this.m_charaSelData.m_charaSelList[this.m_selItem].m_characterId;
                        this.setLastSelectMenuPos();
                        this.m_iGDS.setContinueGame(false);
                    }
                    else
                    {
                        // Codes -4 and -5 also flag the character list for download before the
                        // result dialog shows the server's message.
                        if (this.m_result.m_resultCode == -4 || this.m_result.m_resultCode == -5)
                        {
                            this.m_iGDS.setNeedDownloadCharacter(true);
                        }
                        this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.SELECT_RESULT);
                        this.m_iGDS.setContinueGame(false);
                        this.m_iGDS.m_autoGreeting.deleteObject();
                        this.m_iGDS.m_opening.cleanup();
                        this.m_lastSelectCharacterId = this.m_charaSelData.m_charaSelList[this.m_selItem].m_characterId;
                        this.setLastSelectMenuPos();
                        this.startDialogMenuOkWide(this.m_result.m_message);
                    }
                    return;
                }
                // Code 1 keeps the current connection. It clears the client error log and enables
                // direct quick login again, which the block above turns off whenever a character
                // id was returned. It then switches the game mode straight to ZONELOGIN.
                if (this.m_result.m_resultCode == 1)
                {
                    wl3d.Utilwl3d.log(2, "OK_SAME_GS: 切断なしで遷移する");
                    TJL.ITJL itjl = (TJL.ITJL)this.m_im.getInstance(misaRex.INSTANCEID.TJL);
                    itjl.setWriteOkMode(true);
                    this.m_iGDS.clearClientErrorLogAtZoneLoginFromCharaSel();
                    this.m_iGDS.setEnableDirectQuickLogin(true);
                    this.m_iGDS.setGameMode(misaRex.GameDataSet.GAMEMODE.ZONELOGIN, "ModeCharaSel2.onCharacterSelectResult()");
                }
                // Code 0 means another game server: the connection is dropped by a logout, and
                // once the server closes it the zone login connects afresh to m_gsId.
                else if (this.m_result.m_resultCode == 0)
                {
                    this.m_iGDS.setGameModeNext(misaRex.GameDataSet.GAMEMODE.ZONELOGIN, "ModeCharaSel2.onCharacterSelectResult()");
                    this.m_sendMessage.logoutRequest();
                    this.m_ac.UseConnect = misaRex.AutoConnect.USE_CONNECT.DETACH;
                }
            }
            else
            {
                // No reply: the character id is remembered and the cursor moved only when
                // m_selItem points at an existing entry; otherwise the remembered id is cleared to
                // -1.
                if (this.m_selItem >= 0 && this.m_charaSelData != null && this.m_charaSelData.m_charaSelList != null && this.m_charaSelData.m_charaSelList[this.m_selItem] != null)
                {
                    this.m_lastSelectCharacterId = this.m_charaSelData.m_charaSelList[this.m_selItem].m_characterId;
                    this.setLastSelectMenuPos();
                }
                else
                {
                    this.m_lastSelectCharacterId = -1;
                }
                this.gotoModeSelect(false);
                this.endWaitDialog();
            }
        }

        /// <summary>
        /// Returns to the character-select state; with toLogin it instead starts the auto connect
        /// and waits in CONNECT_LOGIN. Either way the select BGM flag is cleared, and enter buttons
        /// 4 to 6 are disabled when present.
        /// </summary>
        private void gotoModeSelect(bool toLogin)
        {
            if (toLogin)
            {
                this.m_clm.startAutoConnect("gotoModeSelect");
                this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.CONNECT_LOGIN);
            }
            else
            {
                this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.SELECT);
            }
            this.m_startCharaSelectBGM = false;
            if (this.m_buttonEnter[4] != null)
            {
                this.m_buttonEnter[4].setEnable(false);
            }
            if (this.m_buttonEnter[5] != null)
            {
                this.m_buttonEnter[5].setEnable(false);
            }
            if (this.m_buttonEnter[6] != null)
            {
                this.m_buttonEnter[6].setEnable(false);
            }
        }

        public ModeCharaSel2.CHRSEL_MODE getModeChrsel()
        {
            return this.m_mode;
        }

        /// <summary>
        /// The one-argument overload always passes true, so each mode change through it also calls
        /// setConnectedConnectFailTrapMode(true).
        /// </summary>
        private void setModeChrsel(ModeCharaSel2.CHRSEL_MODE mode)
        {
            this.setModeChrsel(mode, true);
        }

        /// <summary>
        /// Records the new mode, logs the transition and applies its side effects. A false flag
        /// does not turn the trap mode off; it only skips the call and leaves the earlier setting
        /// in place. ERROR detaches the auto connect, sets UseConnect to DETACH, clears the trap
        /// mode and cleans up the TJL instance; SELECT turns the app footer back on.
        /// </summary>
        private void setModeChrsel(ModeCharaSel2.CHRSEL_MODE mode, bool connectedConnectFailTrapMode)
        {
            ModeCharaSel2.CHRSEL_MODE prevMode = this.m_mode;
            this.m_mode = mode;
            wl3d.Utilwl3d.log(2, "ModeCharaSel2.SetMode: " + prevMode + " -> " + mode + " connectedConnectFailTrapMode=" + connectedConnectFailTrapMode);
            if (connectedConnectFailTrapMode)
            {
                this.m_ac.setConnectedConnectFailTrapMode(connectedConnectFailTrapMode);
            }
            if (this.m_mode == ModeCharaSel2.CHRSEL_MODE.ERROR)
            {
                this.m_clm.detachAutoConnect();
                this.m_ac.UseConnect = misaRex.AutoConnect.USE_CONNECT.DETACH;
                this.m_ac.proceed();
                this.m_ac.setConnectedConnectFailTrapMode(false);
                TJL.ITJL itjl = (TJL.ITJL)this.m_im.getInstance(misaRex.INSTANCEID.TJL);
                itjl.cleanup();
            }
            else if (this.m_mode == ModeCharaSel2.CHRSEL_MODE.SELECT)
            {
                this.ButtonEnterSetPotion(false);
                misaRex.GameMain.getInstance().setAppFooter(true);
            }
            // The character buttons are enabled only in SELECT; every other mode, including waits
            // and dialogs, disables them.
            if (this.m_buttonChar != null)
            {
                bool selectEnabled = (this.m_mode == ModeCharaSel2.CHRSEL_MODE.SELECT) ? true : false;
                for (int i = 0; i < this.m_buttonChar.Length; i++)
                {
                    if (this.m_buttonChar[i] != null)
                    {
                        this.m_buttonChar[i].setEnable(selectEnabled);
                    }
                }
            }
        }

        /// <summary>
        /// Parses the rename reply only while in CHANGE_NAME_WAIT and only for a non-empty buffer.
        /// Any other input is dropped without leaving the wait. The fields are read in sequence as
        /// a 32-bit result code, a string and another 32-bit value, so this order must match the
        /// sent layout.
        /// </summary>
        public void recvCharacterChangeNameResult(byte[] bytes, int bytesLength)
        {
            if (this.m_mode != ModeCharaSel2.CHRSEL_MODE.CHANGE_NAME_WAIT)
            {
                return;
            }
            if (bytes == null || bytesLength <= 0)
            {
                return;
            }
            util.BinaryAdapter binaryAdapter = new util.BinaryAdapter(bytes, 0, bytesLength);
            this.m_resultCode = binaryAdapter.readInt32();
            wrap.String message = null;
            message = binaryAdapter.readString();
            int num = binaryAdapter.readInt32();
            this.endWaitDialog();
            this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.CHANGE_NAME_RESULT);
            wrap.String resultMessage;
            // A result of zero or more builds the success text by placing m_createCharacterName
            // between two game messages. Any negative code shows one fixed failure message, not
            // the string read from the reply.
            if (this.m_resultCode >= 0)
            {
                resultMessage = util.Util.getGameMessage(1523) + this.m_createCharacterName + util.Util.getGameMessage(1524);
            }
            else
            {
                resultMessage = util.Util.getGameMessage(1525);
            }
            this.startDialogMenuOkWide(resultMessage);
        }

        /// <summary>
        /// Opens a submenu. The current menu id, cursor, selected item and parameter are pushed so
        /// backMenu can restore them, unless no menu is open yet (id 0). The cursor resets to the
        /// top except for the delete-select and character-select menus, which keep the current
        /// position.
        /// </summary>
        private void openMenu(int menuId, string from)
        {
            if (this.m_menuId != 0)
            {
                ModeCharaSel2.MenuPushData data = new ModeCharaSel2.MenuPushData(this.m_menuId, this.m_menuPos, this.m_selItem, this.m_selParam);
                this.m_menuStack.push(data);
            }
            if (menuId != ModeCharaSel2.MID_DELETE_SELECT && menuId != 200)
            {
                this.m_menuPos = 0;
            }
            this.makeMenu(menuId, "opneMenu:" + from);
        }

        /// <summary>
        /// Restores the previous menu state from the stack and rebuilds that menu. With an empty
        /// stack it rebuilds the current menu with its current cursor.
        /// </summary>
        private void backMenu(string from)
        {
            if (!this.m_menuStack.empty())
            {
                ModeCharaSel2.MenuPushData menuPushData = (ModeCharaSel2.MenuPushData)this.m_menuStack.pop();
                this.m_menuId = menuPushData.m_menuId;
                this.m_menuPos = menuPushData.m_menuPos;
                this.m_selItem = menuPushData.m_selItem;
                this.m_selParam = menuPushData.m_selParam;
            }
            this.makeMenu(this.m_menuId, "backMenu:" + from);
        }

        /// <summary>
        /// Sets m_menuId and clears m_noSelect before dispatching. Ids 201 and 3, and any id
        /// without a case, build nothing and leave m_menuData as it was.
        /// </summary>
        private void makeMenu(int menuId, string from)
        {
            wl3d.Utilwl3d.log(2, "makeMenu(" + menuId + ") from=" + from);
            this.m_menuId = menuId;
            this.m_noSelect = false;
            switch (this.m_menuId)
            {
                case 1:
                    this.makeTopMenu();
                    break;
                case 200:
                    this.makeCharacterSelectMenu();
                    break;
                case 201:
                    break;
                case 2:
                    wl3d.Utilwl3d.log(2, "makeMenu.MID_TITLE: backToTitle");
                    this.makeBackToTitleMenu(false);
                    break;
                case 3:
                    break;
                case 300:
                    this.makeDeleteListMenu();
                    break;
                case ModeCharaSel2.MID_DELETE_SELECT:
                    this.makeDeleteSelectMenu();
                    break;
                case 400:
                    this.makeCreateMenu();
                    break;
                case 500:
                    this.makeSelectNewGameMenu();
                    break;
            }
        }

        /// <summary>
        /// Builds the top menu from m_charaSelData in this order: one entry per character, one per
        /// empty slot, a separator, a delete entry when there are characters and the user is not a
        /// free member, and a back-to-title entry. It also rebuilds one cached view model per
        /// character and places the cursor on the last selected character.
        /// </summary>
        private void makeTopMenu()
        {
            wl3d.Utilwl3d.log(2, "makeTopMenu start");
            this.m_menuData = null;
            if (this.m_charaSelData != null)
            {
                this.createCharaView();
                // The view model's Y rotation is offset by 45, and auto-rotation restarts with a
                // zero stop time.
                this.m_charaView.m_rotModelY -= 45f;
                this.m_3DCharaRotateStopTime = 0L;
                this.m_3DCharaAutoRotateEnable = true;
                // Worked count: slotMax 4 with 2 characters for a non-free member gives 2
                // characters + 2 empty slots + 1 separator + 1 delete + 1 title = 7 entries. When
                // the list already holds slotMax or more characters, no empty slots are added.
                int menuCount = 0;
                int charaCount = 0;
                if (this.m_charaSelData.m_charaSelList != null)
                {
                    charaCount = this.m_charaSelData.m_charaSelList.Length;
                    menuCount += charaCount;
                }
                int emptySlotCount = 0;
                if (charaCount < this.m_charaSelData.m_slotMax)
                {
                    emptySlotCount = this.m_charaSelData.m_slotMax - charaCount;
                    menuCount += emptySlotCount;
                }
                if (charaCount > 0 || emptySlotCount > 0)
                {
                    menuCount++;
                }
                if (charaCount > 0 && !this.m_iGDS.isWLFreeMember())
                {
                    menuCount++;
                }
                menuCount++;
                this.m_Button = null;
                // m_Button is sized by slotMax, not by the number of menu entries.
                this.m_Button = new ModeCharaSel2.DrawButton[this.m_charaSelData.m_slotMax];
                for (int i = 0; i < this.m_charaSelData.m_slotMax; i++)
                {
                    this.m_Button[i] = new ModeCharaSel2.DrawButton();
                }
                this.m_menuData = new ModeCharaSel2.MenuData[menuCount];
                int menuIndex = 0;
                if (this.m_charaSelData.m_charaSelList != null)
                {
                    // Old models are destroyed before the array is rebuilt, so each rebuild holds
                    // one model per character, indexed like m_charaSelList. onChangeSelect relies
                    // on that index matching m_menuPos.
                    this.cleanUpModelCharaSelect();
                    this.m_modelCharaSelect = new elriRix.IXSAVIOPlayerCharacter[charaCount];
                    for (int j = 0; j < charaCount; j++)
                    {
                        int characterId = this.m_charaSelData.m_charaSelList[j].m_characterId;
                        // Characters come first in the menu, so the menu index equals the list
                        // index here. The cursor lands on the character whose id matches
                        // m_lastSelectCharacterId.
                        if (characterId == this.m_lastSelectCharacterId)
                        {
                            this.m_menuPos = menuIndex;
                        }
                        // The second MenuData value matches a makeMenu case id: 200 here, 400 for
                        // empty slots, 300 for the delete list and 2 for back to title, with -3
                        // marking a separator. The third value is the character id, or -1.
                        this.m_menuData[menuIndex++] = new ModeCharaSel2.MenuData(this.m_charaSelData.m_charaSelList[j].m_name, 200, characterId);
                        this.m_modelCharaSelect[j] = new elriRix.IXSAVIOPlayerCharacter();
                        this.m_modelCharaSelect[j].setSaveCache(true);
                        this.renewCharaViewModel(this.m_modelCharaSelect[j], this.m_charaSelData.m_charaSelList[j].m_sex, this.m_charaSelData.m_charaSelList[j].m_classId, this.m_charaSelData.m_charaSelList[j].m_face, this.m_charaSelData.m_charaSelList[j].m_hairType, this.m_charaSelData.m_charaSelList[j].m_hairColor, this.m_charaSelData.m_charaSelList[j].m_equip);
                        wl3d.Utilwl3d.systemGC("ModeCharaSel:2");
                    }
                }
                if (emptySlotCount > 0)
                {
                    for (int k = 0; k < emptySlotCount; k++)
                    {
                        this.m_menuData[menuIndex++] = new ModeCharaSel2.MenuData(util.Util.getGameMessage(1574), 400, -1);
                    }
                }
                if (charaCount > 0 || emptySlotCount > 0)
                {
                    this.m_menuData[menuIndex++] = new ModeCharaSel2.MenuData("--------", -3, -1);
                }
                if (charaCount > 0 && !this.m_iGDS.isWLFreeMember())
                {
                    this.m_menuData[menuIndex++] = new ModeCharaSel2.MenuData(util.Util.getGameMessage(1527), 300, -1);
                }
                this.m_menuData[menuIndex++] = new ModeCharaSel2.MenuData(util.Util.getGameMessage(1528), 2, -1);
                // The remembered id is used up here: it is reset to -1 once the cursor is placed,
                // and onChangeSelect then shows the model and info text for that position.
                this.m_lastSelectCharacterId = -1;
                this.onChangeSelect();
            }
            this.m_stTitle = util.Util.getGameMessage(1529);
            wl3d.Utilwl3d.log(2, "makeTopMenu end");
        }

        /// <summary>
        /// Destroys every cached character model, drops the array and calls systemGC. It does
        /// nothing when no models exist.
        /// </summary>
        private void cleanUpModelCharaSelect()
        {
            if (this.m_modelCharaSelect != null)
            {
                for (int i = 0; i < this.m_modelCharaSelect.Length; i++)
                {
                    if (this.m_modelCharaSelect[i] != null)
                    {
                        this.m_modelCharaSelect[i].destroy();
                        this.m_modelCharaSelect[i] = null;
                    }
                }
                this.m_modelCharaSelect = null;
                wl3d.Utilwl3d.systemGC("ModeCharaSel:1");
            }
        }

        /// <summary>
        /// Starts the game for the selected character only when checkStartGame opened no dialog,
        /// then plays character motion 0.
        /// </summary>
        private void makeCharacterSelectMenu()
        {
            if (this.checkStartGame())
            {
                this.startBySelectCharacterPrev();
                this.changeCharaMotion(0);
            }
        }

        /// <summary>
        /// Decides whether the selected character may enter the game, checking in order for a
        /// pending name change, an ended trial, a free-member account and a challenge-map mismatch.
        /// The first match opens its dialog, switches mode and returns false. The per-character
        /// checks are skipped for a newly created character. They read m_charaSelList[m_selItem],
        /// so m_selItem must be a valid index whenever the list exists.
        /// </summary>
        private bool checkStartGame()
        {
            if (this.m_charaSelData != null && this.m_charaSelData.m_charaSelList != null && !this.m_isCharacterCreated && (this.m_charaSelData.m_charaSelList[this.m_selItem].m_isNeedChangeName || this.m_charaSelData.m_charaSelList[this.m_selItem].m_needChangeName != 0))
            {
                wrap.String message;
                // An m_needChangeName value of 2 picks the other warning text; these are the same
                // two message ids used for codes -6 and -3 in onCharacterSelectResult.
                if (this.m_charaSelData.m_charaSelList[this.m_selItem].m_needChangeName == 2)
                {
                    message = util.Util.getGameMessage(1576);
                }
                else
                {
                    message = util.Util.getGameMessage(1530);
                }
                this.startDialogChangeNameWarn(message);
                this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.CHANGE_NAME_WARN);
                this.m_lastSelectCharacterId = this.m_charaSelData.m_charaSelList[this.m_selItem].m_characterId;
                this.setLastSelectMenuPos();
                this.m_iGDS.setContinueGame(false);
                return false;
            }
            if (this.m_charaSelData != null && this.m_charaSelData.m_charaSelList != null && !this.m_isCharacterCreated && this.m_charaSelData.m_charaSelList[this.m_selItem].m_isEndTrial)
            {
                this.startDialogEndTrial(300);
                this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.END_TRIAL);
                return false;
            }
            // Free members get a two-button info dialog instead of a game start, and the menu
            // steps back to the state saved before the character was picked.
            if (this.m_iGDS.isWLFreeMember())
            {
                this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.NOMEMBER_INDUCEMENT);
                this.m_msInfoDialog.Clear(13);
                this.m_msInfoDialog.SetButtonText(0, util.Util.getGameMessage(1531));
                this.m_msInfoDialog.SetButtonText(1, util.Util.getGameMessage(1532));
                this.m_msInfoDialog.SetString(util.Util.getGameMessage(1533));
                this.m_msInfoDialog.SetCenteringMode(true);
                this.m_msInfoDialog.SetCustomSelect(true);
                this.m_msInfoDialog.SetCalcSize(null, 0, 0);
                this.m_msInfoDialog.setCenterPos();
                this.m_msInfoDialog.Open();
                this.backMenu("checkStartGame");
                return false;
            }
            // While challenge-map mode is on, a character not flagged for challenge maps cannot
            // start.
            if (this.m_charaSelData != null && this.m_charaSelData.m_charaSelList != null && !this.m_isCharacterCreated && this.m_iGDS.isChallengeMapMode() && !this.m_charaSelData.m_charaSelList[this.m_selItem].m_isChallengeMap)
            {
                this.startDialogChallengeMap(misaRex.GameDataSet.CHALLENGEMAP_PRECONDITION_STR);
                this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.WARN_CHALLENGEMAP);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Moves the cursor to the list index of m_lastSelectCharacterId and refreshes the preview.
        /// A list index works as a menu position because character entries come first in both the
        /// top menu and the delete menu. If no character matches, the cursor is left unchanged.
        /// </summary>
        private void setLastSelectMenuPos()
        {
            if (this.m_charaSelData != null && this.m_charaSelData.m_charaSelList != null)
            {
                for (int i = 0; i < this.m_charaSelData.m_charaSelList.Length; i++)
                {
                    int characterId = this.m_charaSelData.m_charaSelList[i].m_characterId;
                    if (characterId == this.m_lastSelectCharacterId)
                    {
                        this.m_menuPos = i;
                        this.onChangeSelect();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Proceeds only when the download info is finished and the selected model is loaded.
        /// Otherwise it waits in DLINFO_WAIT2 behind a wait dialog.
        /// </summary>
        private void startBySelectCharacterPrev()
        {
            if (this.isDlinfoFinished() && this.isLoadedSelectedCharaModel())
            {
                this.startBySelectCharacter();
            }
            else
            {
                this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.DLINFO_WAIT2);
                this.startWaitDialog(util.Util.getGameMessage(1534));
            }
        }

        private bool isDlinfoFinished()
        {
            return !this.m_dmim.isDownloadingInfo();
        }

        /// <summary>
        /// Prepares the zone login for the selected character. It fills m_charaSelectData and the
        /// destination fields of m_iGDS, starts the client error log, and saves the list with this
        /// character as last played. The connect itself is left to the SELECT_CONNECT or
        /// OPENINGRESGET_CONNECT mode it sets.
        /// </summary>
        private void startBySelectCharacter()
        {
            misaRex.GameMain.getInstance().setAppFooter(false);
            this.m_menuPos = this.m_selItem;
            // On a server-error retry the character cleanup is skipped.
            if (!this.m_iGDS.m_serverErrorRetryFlagToZoneLogin)
            {
                this.m_iGDS.startCharacterCleanUp();
            }
            this.m_charaSelectData = new ModeCharaSel2.CharaSelectData();
            // A newly created character replaces m_selParam with its new id, so the rest of the
            // method and the saved last-played id use it.
            if (this.m_isCharacterCreated)
            {
                this.m_selParam = this.m_createCharacterId;
            }
            this.m_charaSelectData.m_selectCharacterId = this.m_selParam;
            this.m_iGDS.m_selectMyCharId = this.m_charaSelectData.m_selectCharacterId;
            this.m_tipsDrawFlag = false;
            wrap.String charaName = new wrap.String(string.Empty);
            int classId = 0;
            int level = 0;
            int zoneId = -1;
            int zoneImageId = 0;
            wrap.String mapName = new wrap.String(string.Empty);
            wrap.String progressLabel = new wrap.String(string.Empty);
            // A new character has no list entry to read, so only its name and class are known, its
            // level is taken as 1, zoneId stays -1 and the progress label stays empty.
            if (this.m_isCharacterCreated)
            {
                charaName = this.m_createCharacterName;
                classId = this.m_createCharacterClassId;
                level = 1;
            }
            else
            {
                // Looks up the selected id. If it is not found, the defaults above remain,
                // including zone -1 and an empty label.
                for (int i = 0; i < this.m_charaSelData.m_charaSelList.Length; i++)
                {
                    if (this.m_charaSelData.m_charaSelList[i].m_characterId == this.m_selParam)
                    {
                        charaName = this.m_charaSelData.m_charaSelList[i].m_name;
                        classId = this.m_charaSelData.m_charaSelList[i].m_classId;
                        level = this.m_charaSelData.m_charaSelList[i].m_level;
                        if (this.m_iGDS.isChallengeMapMode())
                        {
                            zoneId = this.m_charaSelData.m_charaSelList[i].m_zoneIdCM;
                            mapName = this.m_charaSelData.m_charaSelList[i].m_zoneNameCM;
                            zoneImageId = this.m_charaSelData.m_charaSelList[i].m_zoneImageIdCM;
                        }
                        else
                        {
                            zoneId = this.m_charaSelData.m_charaSelList[i].m_zoneId;
                            mapName = this.m_charaSelData.m_charaSelList[i].m_zoneName;
                            zoneImageId = this.m_charaSelData.m_charaSelList[i].m_zoneImageId;
                        }
                        // The progress bar label is a game message with <MAP_NAME> replaced by the
                        // map name; with no map name the label stays empty.
                        if (mapName != null && mapName.Length() > 0)
                        {
                            progressLabel = util.Util.getGameMessage(1636);
                            progressLabel = wl3d.Utilwl3d.replaceString(progressLabel, new wrap.String("<MAP_NAME>"), mapName);
                        }
                        break;
                    }
                }
                // A pending retry overrides the looked-up destination with the one already held in
                // m_iGDS.
                if (this.m_iGDS.m_serverErrorRetryFlagToZoneLogin)
                {
                    zoneId = this.m_iGDS.m_toZoneId;
                    mapName = this.m_iGDS.m_toMapName;
                    zoneImageId = this.m_iGDS.m_toZoneImageId;
                    if (mapName != null && mapName.Length() > 0)
                    {
                        progressLabel = util.Util.getGameMessage(1636);
                        progressLabel = wl3d.Utilwl3d.replaceString(progressLabel, new wrap.String("<MAP_NAME>"), mapName);
                    }
                }
            }
            // Tips are drawn for characters of level 5 or lower, which includes every new
            // character.
            if (level <= 5)
            {
                this.m_tipsDrawFlag = true;
            }
            this.clientAccountActionNotify(misaRex.GameDataSet.ACCOUNT_ACTION_TYPE_GAME_START, this.m_selParam, charaName, 0, 0, 0, new wrap.String(), new wrap.String());
            // With the opening enabled, the normal connect starts here only when the opening is
            // not yet recorded for this character and either the class id lies in [CLASS_GUARDIAN,
            // CLASS_MAX) or the level is above 1. The opening is then marked as played and saved
            // first. Every other case waits in OPENINGRESGET_CONNECT and keeps the name in
            // m_openingCharaName.
            if (this.m_iGDS.m_opening.isOpeningEnable(this.m_iGDS.m_selectMyCharId))
            {
                bool openingPlayed = this.m_iGDS.m_opening.isOpeningPlayedCharacter(this.m_iGDS.m_selectMyCharId);
                if (!openingPlayed && (classId >= misaRex.GameDataSet.CLASS_GUARDIAN && classId < misaRex.GameDataSet.CLASS_MAX || level > 1))
                {
                    this.m_iGDS.m_opening.setOpeningPlayedCharacter(this.m_iGDS.m_selectMyCharId);
                    this.m_iGDS.m_opening.saveCharacterIds();
                    // This block repeats the setup in the else branch below step for step, so a
                    // change to one must be made to the other.
                    this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.SELECT_CONNECT);
                    this.m_iGDS.m_toZoneId = zoneId;
                    this.m_iGDS.m_toMapName = mapName;
                    this.m_iGDS.m_toZoneImageId = zoneImageId;
                    if (this.m_iGDS.m_toZoneImageId <= 0)
                    {
                        this.m_iGDS.m_toZoneImageId = this.m_iGDS.m_toZoneId;
                    }
                    // The previous error log is recorded, then a new one starts with from-zone 0
                    // and to-zone set to the destination.
                    this.m_iGDS.m_skipInitAutoGreeing = true;
                    this.m_iGDS.m_progBar.setLabel(progressLabel);
                    this.m_iGDS.recordPrevClientErrorLog(false);
                    this.m_iGDS.m_errLogFromZoneId = 0;
                    this.m_iGDS.m_errLogToZoneId = this.m_iGDS.m_toZoneId;
                    this.m_iGDS.m_errLogCharacterId = this.m_iGDS.m_selectMyCharId;
                    this.m_iGDS.startClientErrorLog();
                    // A fresh start initialises the auto greeting task; a continued game only sets
                    // its background.
                    if (!this.m_iGDS.isContinueGame())
                    {
                        this.m_iGDS.m_autoGreeting.initTask(0);
                    }
                    else
                    {
                        this.m_iGDS.m_autoGreeting.settingBG();
                    }
                    this.m_charaSelectData.m_isChallengeMap = this.m_iGDS.isChallengeMapMode();
                    this.m_charaSelData.m_lastPlayerCharacterId = this.m_iGDS.m_selectMyCharId;
                    this.m_charaSelData.m_lastPlayChallengeMapMode = this.m_iGDS.isChallengeMapMode();
                    this.m_clm.changeCharaSelData(this.m_charaSelData);
                    misaRex.CharacterListManager.saveStorageCharaSelData(this.m_charaSelData);
                    // Outside a continued game the retry flag is set and the retry-to-zone-login
                    // flag is cleared, so onCharacterSelectResult takes the normal destination
                    // path.
                    if (!this.m_iGDS.isContinueGame())
                    {
                        this.m_iGDS.m_serverErrorRetryFlag = true;
                        this.m_iGDS.m_serverErrorRetryFlagToZoneLogin = false;
                    }
                    return;
                }
                this.startWaitDialog(util.Util.getGameMessage(1534));
                this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.OPENINGRESGET_CONNECT);
                this.m_openingCharaName = charaName;
            }
            else
            {
                // Opening disabled: the same connect setup as above, without recording an opening.
                this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.SELECT_CONNECT);
                this.m_iGDS.m_toZoneId = zoneId;
                this.m_iGDS.m_toMapName = mapName;
                this.m_iGDS.m_toZoneImageId = zoneImageId;
                if (this.m_iGDS.m_toZoneImageId <= 0)
                {
                    this.m_iGDS.m_toZoneImageId = this.m_iGDS.m_toZoneId;
                }
                this.m_iGDS.m_skipInitAutoGreeing = true;
                this.m_iGDS.m_progBar.setLabel(progressLabel);
                this.m_iGDS.recordPrevClientErrorLog(false);
                this.m_iGDS.m_errLogFromZoneId = 0;
                this.m_iGDS.m_errLogToZoneId = this.m_iGDS.m_toZoneId;
                this.m_iGDS.m_errLogCharacterId = this.m_iGDS.m_selectMyCharId;
                this.m_iGDS.startClientErrorLog();
                if (!this.m_iGDS.isContinueGame())
                {
                    this.m_iGDS.m_autoGreeting.initTask(0);
                }
                else
                {
                    this.m_iGDS.m_autoGreeting.settingBG();
                }
                this.m_charaSelectData.m_isChallengeMap = this.m_iGDS.isChallengeMapMode();
                this.m_charaSelData.m_lastPlayerCharacterId = this.m_iGDS.m_selectMyCharId;
                this.m_charaSelData.m_lastPlayChallengeMapMode = this.m_iGDS.isChallengeMapMode();
                this.m_clm.changeCharaSelData(this.m_charaSelData);
                misaRex.CharacterListManager.saveStorageCharaSelData(this.m_charaSelData);
                if (!this.m_iGDS.isContinueGame())
                {
                    this.m_iGDS.m_serverErrorRetryFlag = true;
                    this.m_iGDS.m_serverErrorRetryFlagToZoneLogin = false;
                }
            }
        }

        /// <summary>
        /// Leaves the character screen toward the title. With force it detaches, cleans up and
        /// switches to GRAPHICTITLE at once. While connected it sends a logout and detaches without
        /// changing the game mode here. With no connection it turns UseConnect off and switches to
        /// GRAPHICTITLE immediately.
        /// </summary>
        private void makeBackToTitleMenu(bool force)
        {
            this.m_menuData = null;
            // Menu id 3 has no builder in makeMenu, so the menu stays empty while the wait dialog
            // is shown.
            this.m_menuId = 3;
            this.m_stTitle = new wrap.String(string.Empty);
            this.startWaitDialog(util.Util.getGameMessage(1535));
            this.m_clm.detachAutoConnect();
            this.m_ac.setConnectedConnectFailTrapMode(false);
            if (force)
            {
                this.m_iGDS.m_errMessageNoWaitMode = true;
                this.m_ac.UseConnect = misaRex.AutoConnect.USE_CONNECT.DETACH;
                this.m_ac.proceed();
                TJL.ITJL itjl = (TJL.ITJL)this.m_im.getInstance(misaRex.INSTANCEID.TJL);
                itjl.cleanup();
                this.m_ac.cleanup();
                this.m_iGDS.setGameMode(misaRex.GameDataSet.GAMEMODE.GRAPHICTITLE, "ModeCharaSel2.makeBackToTitleMenu(force)");
            }
            else if (this.m_ac.isConnected())
            {
                this.m_iGDS.m_errMessageNoWaitMode = true;
                this.m_sendMessage.logoutRequest();
                this.m_ac.UseConnect = misaRex.AutoConnect.USE_CONNECT.DETACH;
                this.m_ac.proceed();
            }
            else
            {
                this.m_ac.UseConnect = misaRex.AutoConnect.USE_CONNECT.OFF;
                this.m_ac.proceed();
                this.m_iGDS.setGameMode(misaRex.GameDataSet.GAMEMODE.GRAPHICTITLE, "ModeCharaSel2.makeBackToTitleMenu()");
            }
        }

        /// <summary>
        /// Opens the news screen, but only from SELECT, SELECT_RESULT or ERROR; any other mode
        /// ignores the call.
        /// </summary>
        public void gotoNews()
        {
            switch (this.m_mode)
            {
                case CHRSEL_MODE.SELECT:
                case CHRSEL_MODE.SELECT_RESULT:
                case CHRSEL_MODE.ERROR:
                    break;
                default:
                    return;
            }
            // The BGM volume is set to 0 before the screen is left.
            SoundManager.GetInstance().SetBgmVolume(0f, 0.1f);
            this.m_menuData = null;
            this.m_menuId = 3;
            this.m_stTitle = new wrap.String(string.Empty);
            this.startWaitDialog(util.Util.getGameMessage(1535));
            this.m_clm.detachAutoConnect();
            // When connected, NEWS is set as the next game mode, a logout is sent and the screen
            // waits in GOTO_NEWS. Without a connection NEWS is entered at once.
            if (this.m_ac.isConnected())
            {
                this.m_iGDS.m_errMessageNoWaitMode = true;
                this.m_iGDS.setGameModeNext(misaRex.GameDataSet.GAMEMODE.NEWS, "ModeCharaSel2.gotoNews()");
                this.m_sendMessage.logoutRequest();
                this.m_ac.UseConnect = misaRex.AutoConnect.USE_CONNECT.DETACH;
                this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.GOTO_NEWS);
            }
            else
            {
                this.m_ac.UseConnect = misaRex.AutoConnect.USE_CONNECT.OFF;
                this.m_iGDS.setGameMode(misaRex.GameDataSet.GAMEMODE.NEWS, "ModeCharaSel2.gotoNews()");
            }
        }

        /// <summary>
        /// Builds the delete list from character names that open the delete-select menu, one
        /// separator per empty slot, one more separator and a final entry with value -1. Example:
        /// slotMax 4 and 2 characters give 1 + 4 + 1 = 6 entries: 2 names, 2 slot separators, a
        /// separator and the final entry.
        /// </summary>
        private void makeDeleteListMenu()
        {
            this.m_menuData = null;
            if (this.m_charaSelData != null)
            {
                int menuCount = 1;
                int charaCount = 0;
                if (this.m_charaSelData.m_charaSelList != null)
                {
                    charaCount = this.m_charaSelData.m_charaSelList.Length;
                    menuCount += this.m_charaSelData.m_slotMax;
                }
                menuCount++;
                this.m_menuData = new ModeCharaSel2.MenuData[menuCount];
                int menuIndex = 0;
                if (this.m_charaSelData.m_charaSelList != null)
                {
                    for (int i = 0; i < charaCount; i++)
                    {
                        wrap.String name = this.m_charaSelData.m_charaSelList[i].m_name;
                        this.m_menuData[menuIndex++] = new ModeCharaSel2.MenuData(name, ModeCharaSel2.MID_DELETE_SELECT, this.m_charaSelData.m_charaSelList[i].m_characterId);
                    }
                }
                for (int j = 0; j < this.m_charaSelData.m_slotMax - charaCount; j++)
                {
                    this.m_menuData[menuIndex++] = new ModeCharaSel2.MenuData("--------", -3, -1);
                }
                this.m_menuData[menuIndex++] = new ModeCharaSel2.MenuData("--------", -3, -1);
                this.m_menuData[menuIndex++] = new ModeCharaSel2.MenuData(util.Util.getGameMessage(1536), -1, -1);
                this.onChangeSelect();
            }
            this.m_stTitle = util.Util.getGameMessage(1527);
        }

        /// <summary>
        /// Refreshes the preview for the cursor on the top menu (1) or the delete list (300) and
        /// ignores other menus. Positions past the characters, such as empty slots or separators,
        /// remove the model and show the menu's default info text. A character position attaches
        /// its cached model, loads its background and records m_currentSelCharaId.
        /// </summary>
        private void onChangeSelect()
        {
            if (this.m_menuId != 1 && this.m_menuId != 300)
            {
                return;
            }
            if (this.m_charaSelData == null)
            {
                return;
            }
            // The current id is cleared first, so it stays -1 for any position that is not a
            // character.
            this.m_currentSelCharaId = -1;
            if (this.m_charaSelData.m_charaSelList == null)
            {
                this.m_msUnderDialog.SetString(util.Util.getGameMessage(this.m_infoDialog[0]));
                this.deleteCharaViewModel();
                return;
            }
            if (this.m_menuPos >= this.m_charaSelData.m_charaSelList.Length)
            {
                if (this.m_menuId == 1)
                {
                    this.m_msUnderDialog.SetString(util.Util.getGameMessage(this.m_infoDialog[0]));
                }
                else
                {
                    this.m_msUnderDialog.SetString(util.Util.getGameMessage(this.m_infoDialog[2]));
                }
                this.deleteCharaViewModel();
                return;
            }
            // m_modelCharaSelect is indexed by m_menuPos, which relies on makeTopMenu having built
            // one model per list entry in list order.
            this.attachCharaViewModel(this.m_modelCharaSelect[this.m_menuPos]);
            int menuPos = this.m_menuPos;
            // Same image-or-zone fallback as in onCharacterSelectResult, e.g. zone 7 with image 0
            // loads background 7.
            int bgZoneId = this.m_charaSelData.m_charaSelList[menuPos].m_zoneImageId;
            if (bgZoneId <= 0)
            {
                bgZoneId = this.m_charaSelData.m_charaSelList[menuPos].m_zoneId;
            }
            this.loadBgImage(menuPos, bgZoneId);
            this.m_currentSelCharaId = this.m_charaSelData.m_charaSelList[menuPos].m_characterId;
            // An ended trial shows its own info text in both menus instead of the menu's default.
            if (this.m_charaSelData.m_charaSelList[this.m_menuPos].m_isEndTrial)
            {
                this.m_msUnderDialog.SetString(util.Util.getGameMessage(this.m_infoDialog[3]));
                return;
            }
            if (this.m_menuId == 1)
            {
                this.m_msUnderDialog.SetString(util.Util.getGameMessage(this.m_infoDialog[0]));
            }
            else
            {
                this.m_msUnderDialog.SetString(util.Util.getGameMessage(this.m_infoDialog[2]));
            }
        }

        /// <summary>
        /// Per-frame preview update: the model's action form is set using the result of
        /// findWeaponType(10), then the view advances by m_oneFlameSpeed. It does nothing without a
        /// view or m_iGDS.
        /// </summary>
        private void proceedCharacterSelect()
        {
            if (this.m_charaView != null && this.m_iGDS != null)
            {
                if (this.m_charaView.m_viewModel != null)
                {
                    bool weaponType = this.m_charaView.m_viewModel.findWeaponType(10);
                    this.m_charaView.m_viewModel.setActionForm(false, false, true, false, false, false, false, weaponType, false);
                }
                this.m_charaView.proceed(this.m_iGDS.m_oneFlameSpeed);
            }
        }

        /// <summary>
        /// Detaches the model from the view without destroying it; the cached models are freed only
        /// in cleanUpModelCharaSelect.
        /// </summary>
        private void deleteCharaViewModel()
        {
            if (this.m_charaView == null)
            {
                return;
            }
            this.m_charaView.detachModel();
        }
    }
}

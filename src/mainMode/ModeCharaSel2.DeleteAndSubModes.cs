/*
 * Runs the character-select screen's per-frame work for deleting a character, downloading opening
 * resources and handling key input, as handlers called once per frame for the current CHRSEL_MODE.
 * Each handler checks dialog state, connection state or a timer and then calls setModeChrsel,
 * which makes another handler run on the next frame. Deletion goes DELETE_CONFIRM2,
 * DELETE_CONFIRM3, a timed DELETE_CONFIRM4, DELETE_CONNECT, DELETE_CONNECT_WAIT, DELETE_WAIT and
 * then the result mode. The handlers share m_selParam (the chosen character id), m_msInfoDialog
 * with its m_msInfoDialogMode flag, m_charaDeleteData, and m_menuPos over m_menuData. Most
 * handlers end with proceedCharaView so the character model keeps animating while dialogs and
 * waits run.
 */
using System;
using System.Linq;
using drawLib;
using util;

namespace mainMode
{
	public partial class ModeCharaSel2 : mainMode.IMainMode , observer.IInputTextObserver , util.IResourceManagerObserver
	{
		/// <summary>
		/// Acts only after the dialog has closed while m_msInfoDialogMode is non-zero. Choice index
		/// 0 moves on to the third confirmation; any other choice returns to the select menu.
		/// </summary>
		private void proceedOfCharacterDeleteConfirm2Mode()
		{
			if (m_msInfoDialogMode != 0)
			{
				if (!m_msInfoDialog.IsOpen())
				{
					if (m_msInfoDialog.GetSelectIndex() == 0)
					{
						wrap.String pushString = new wrap.String(string.Empty);
						wrap.String typeString = new wrap.String(string.Empty);
						int level = 0;
						int param = m_selParam;
						int foundIndex = -1;
						// Looks the character up by id in m_selParam rather than by list position.
						// If the list is null or has no match, foundIndex stays -1.
						if (m_charaSelData.m_charaSelList != null)
						{
							for (int j = 0; j < m_charaSelData.m_charaSelList.Length; j++)
							{
								if (m_charaSelData.m_charaSelList[j].m_characterId == param)
								{
									foundIndex = j;
									pushString = m_charaSelData.m_charaSelList[j].m_name;
									typeString = misaRex.GameDataSet.getClassName(m_charaSelData.m_charaSelList[j].m_classId, true);
									level = m_charaSelData.m_charaSelList[j].m_level;
									break;
								}
							}
						}
						// The character is no longer listed, so the flow goes back to selection
						// instead of showing a dialog with empty name, class and level.
						if (foundIndex < 0)
						{
							gotoModeSelect(false);
							backMenu("proceedOfCharacterDeleteConfirm2Mode:YES");
						}
						else
						{
							// The message template holds <NAME>, <CLASS> and <LEVEL> placeholders,
							// replaced one after another; a level of 35 is turned into the text
							// "35" by concatenation.
							wrap.String message = util.Util.getGameMessage(1579);
							message = wl3d.Utilwl3d.replaceString(message, "<NAME>", pushString);
							message = wl3d.Utilwl3d.replaceString(message, "<CLASS>", typeString);
							message = wl3d.Utilwl3d.replaceString(message, "<LEVEL>", "" + level);
							// The dialog and the mode are switched together so that on the next
							// frame the confirm-3 handler reads this dialog's choice.
							startDialogMenuDeleteConfirm3(MDID_DELETE_CONFIRM3, new wrap.String(message));
							setModeChrsel(CHRSEL_MODE.DELETE_CONFIRM3);
						}
					}
					else
					{
						gotoModeSelect(false);
						backMenu("proceedOfCharacterDeleteConfirm2Mode");
					}
				}
			}
			proceedCharaView();
		}

		/// <summary>
		/// Third confirmation step. It does the same id lookup and fallback as the second step, but
		/// shows a different message and hands over to the timed DELETE_CONFIRM4 dialog.
		/// </summary>
		private void proceedOfCharacterDeleteConfirm3Mode()
		{
			if (m_msInfoDialogMode != 0)
			{
				if (!m_msInfoDialog.IsOpen())
				{
					if (m_msInfoDialog.GetSelectIndex() == 0)
					{
						wrap.String pushString = new wrap.String(string.Empty);
						wrap.String typeString = new wrap.String(string.Empty);
						int level = 0;
						int param = m_selParam;
						int foundIndex = -1;
						if (m_charaSelData.m_charaSelList != null)
						{
							for (int j = 0; j < m_charaSelData.m_charaSelList.Length; j++)
							{
								if (m_charaSelData.m_charaSelList[j].m_characterId == param)
								{
									foundIndex = j;
									pushString = m_charaSelData.m_charaSelList[j].m_name;
									typeString = misaRex.GameDataSet.getClassName(m_charaSelData.m_charaSelList[j].m_classId, true);
									level = m_charaSelData.m_charaSelList[j].m_level;
									break;
								}
							}
						}
						if (foundIndex < 0)
						{
							gotoModeSelect(false);
							backMenu("proceedOfCharacterDeleteConfirm3Mode:YES");
						}
						else
						{
							wrap.String message = util.Util.getGameMessage(1581);
							message = wl3d.Utilwl3d.replaceString(message, "<NAME>", pushString);
							message = wl3d.Utilwl3d.replaceString(message, "<CLASS>", typeString);
							message = wl3d.Utilwl3d.replaceString(message, "<LEVEL>", "" + level);
							startDialogMenuDeleteConfirm4(MDID_DELETE_CONFIRM4, new wrap.String(message));
							setModeChrsel(CHRSEL_MODE.DELETE_CONFIRM4);
						}
					}
					else
					{
						gotoModeSelect(false);
						backMenu("proceedOfCharacterDeleteConfirm3Mode");
					}
				}
			}
			proceedCharaView();
		}

		/// <summary>
		/// Final, timed confirmation. Unlike the earlier steps, a non-zero selection here starts
		/// the deletion and index 0 cancels it.
		/// </summary>
		private void proceedOfCharacterDeleteConfirm4Mode()
		{
			if (m_msInfoDialogMode != 0)
			{
				if (!m_msInfoDialog.IsOpen())
				{
					if (m_msInfoDialog.GetSelectIndex() != 0)
					{
						// Prepares the request: a fresh CharaDeleteData holds the target id, and
						// m_result is cleared so the result mode sees only the reply to this
						// request.
						setModeChrsel(CHRSEL_MODE.DELETE_CONNECT);
						startWaitDialog(util.Util.getGameMessage(1506));
						m_charaDeleteData = null;
						m_charaDeleteData = new CharaDeleteData();
						m_charaDeleteData.m_deleteCharacterId = m_selParam;
						m_result = null;
						m_iGDS.m_preServerCheckTime = 0L;
					}
					else
					{
						gotoModeSelect(false);
						backMenu("proceedOfCharacterDeleteConfirm3Mode");
					}
					// Clearing the flag after either choice makes the closed-dialog branch run
					// only once.
					m_msInfoDialogMode = 0;
				}
				else
				{
					// While the dialog stays open, 15 seconds are counted from
					// m_deleteConfirmTimer. For example, with the timer at 100000 ms and now
					// 115000 ms, the difference 15000 reaches the limit and the dialog is closed;
					// the next frame then takes the closed-dialog branch.
					int timeLimit = 15;
					long currentTime = wrap.JavaSystem.currentTimeMillisStatic();
					if (currentTime - m_deleteConfirmTimer >= timeLimit * 1000)
					{
						m_msInfoDialog.Close();
					}
					else
					{
						updateDialogMenuDeleteConfirm4(timeLimit);
					}
				}
			}
			proceedCharaView();
		}

		/// <summary>
		/// Runs for a single frame: it picks the game server for deletion, starts auto-connect only
		/// when no connection exists, and moves straight to the wait mode, which checks the
		/// outcome.
		/// </summary>
		private void proceedOfCharacterDeleteConnectMode()
		{
			adjustGsId(ADJUST_GSID_TYPE.DELETE, -1);
			if (!m_ac.isConnected())
			{
				m_clm.startAutoConnect("DELETE");
			}
			setModeChrsel(CHRSEL_MODE.DELETE_CONNECT_WAIT);
			proceedCharaView();
		}

		/// <summary>
		/// Shared failure path for the connect and wait stages. It stops auto-connect and the
		/// continue-game state, then builds CharaDeleteData with every id and the result code set
		/// to -1 plus an error message, and passes it to onCharacterDeleteResult, so the normal
		/// result path also reports errors.
		/// </summary>
		private void CharacterDeleteErrorProc(string from)
		{
			wl3d.Utilwl3d.log(2, from + ": isError");
			m_clm.detachAutoConnect();
			m_iGDS.setContinueGame(false);
			m_iGDS.m_autoGreeting.deleteObject();
			m_iGDS.m_opening.cleanup();
			m_charaDeleteData = new CharaDeleteData();
			m_charaDeleteData.m_deleteCharacterId = -1;
			m_charaDeleteData.m_deletedCharacterId = -1;
			m_charaDeleteData.m_resultCode = -1;
			m_charaDeleteData.m_message = getNetGetErrorMessage(1567);
			onCharacterDeleteResult();
		}

		private void proceedOfCharacterDeleteConnectWaitMode()
		{
			// An auto-connect error is checked before the connected state, so a failed connect
			// never sends a request.
			if (m_clm.isAutoConnectError())
			{
				CharacterDeleteErrorProc("proceedOfCharacterDeleteConnectWaitMode");
			}
			else if (m_ac.isConnected())
			{
				// The mode changes before the request is sent, so the request goes out once;
				// m_sendTimer starts the 30-second clock used by the wait mode.
				setModeChrsel(CHRSEL_MODE.DELETE_WAIT, true);
				m_sendMessage.clientCharacterDeleteRequest(m_charaDeleteData.m_deleteCharacterId);
				m_sendTimer = wrap.JavaSystem.currentTimeMillisStatic();
			}
			proceedCharaView();
		}

		/// <summary>
		/// Handles only failure: a connection error, or 30000 ms since the request. For example,
		/// sent at 50000 ms and now 80000 ms gives a delta of 30000, which takes the error path.
		/// </summary>
		private void proceedOfCharacterDeleteWaitMode()
		{
			long currentTimeMillis = wrap.JavaSystem.currentTimeMillisStatic();
			long deltaTime = currentTimeMillis - m_sendTimer;
			if (m_ac.isError() || deltaTime >= 30000L)
			{
				CharacterDeleteErrorProc("proceedOfCharacterDeleteWaitMode");
			}
			proceedCharaView();
		}

		/// <summary>
		/// Once the result dialog closes, a result code of 0 or more forces the info download and
		/// goes back to the title, and a negative code returns to selection. m_result is
		/// dereferenced here, so it must be set before this mode is entered.
		/// </summary>
		private void proceedOfCharacterDeleteResultMode()
		{
			if (m_msInfoDialogMode != 0)
			{
				if (!m_msInfoDialog.IsOpen())
				{
					if (m_result.m_resultCode >= 0)
					{
						m_forceDownloadInfo = true;
						m_iGDS.m_serverErrorRetryFlag = false;
						wl3d.Utilwl3d.log(2, "proceedOfCharacterDeleteResultMode: backToTitle");
						setModeChrsel(CHRSEL_MODE.NONE);
						makeBackToTitleMenu(true);
					}
					else
					{
						gotoModeSelect(true);
						backMenu("proceedOfCharacterDeleteResultMode");
					}
					m_msInfoDialogMode = 0;
				}
			}
			proceedCharaView();
		}

		/// <summary>
		/// Rebuilds the select screen from scratch. It disposes of the old model view, repositions
		/// the layout, recreates the slider objects, drops every cached data object, resets the
		/// menu stack to menu 1, shows a wait dialog and requests the character list.
		/// </summary>
		private void renewCharacterSelectMenu(bool needLogin)
		{
			if (m_charaView != null)
			{
				m_charaView.delLinkCharaView();
				m_charaView.deleteModel();
			}
			m_charaView = null;
			if (!miveVan.ResolutionSetting.RotateONOFFCheck())
			{
				// With rotation off, the layout is centred on a 480×800 design area; otherwise
				// baseSetPosition places it.
				int x = (int)miveVan.LayoutObject.getCenterPositionX(480, true);
				int y = (int)miveVan.LayoutObject.getCenterPositionY(800, true);
				m_baseObject.setPosition(x, y);
				m_baseSlideObject.setPosition(x, y);
			}
			else
			{
				baseSetPosition();
			}
			m_windowPosX = 0;
			m_windowPosY = 0;
			buttonInit();
			m_listSlider = new drawLib.ListSlide();
			m_listSlider.m_MoveToAlphaZeroType = 1;
			GuiManager.cameraPrioity(0f);
			m_charTurn = new drawLib.ScrollSlider();
			charViewTurnSetPosition();
			// Clearing these keeps later handlers from reading the previous list or results before
			// the new list reply arrives.
			m_charaSelData = null;
			m_charaCreateData = null;
			m_charaDeleteData = null;
			m_charaSelectData = null;
			m_result = null;
			// The mode is chosen by its raw value: 2 when needLogin is true, else 3.
			setModeChrsel((CHRSEL_MODE)(needLogin ? 2 : 3));
			m_menuId = 0;
			m_menuStack.removeAllElements();
			openMenu(1, "renewCharacterSelectMenu");
			startWaitDialog(util.Util.getGameMessage(1507));
			m_sendMessage.clientCharacterListRequest2(m_iGDS.isChallengeMapMode());
			// The rotation buttons persist across renewals and are created only when missing.
			if (m_rotLeftModelButton == null)
			{
				m_rotLeftModelButton = new drawLib.ConfirmButton(m_baseObject, GuiImageIndex.IMAGE_NO.CHRMAKE_ROT_LEFT, GuiImageIndex.IMAGE_NO.CHRMAKE_ROTATE_LEFT_SEL);
			}
			if (m_rotRightModelButton == null)
			{
				m_rotRightModelButton = new drawLib.ConfirmButton(m_baseObject, GuiImageIndex.IMAGE_NO.CHRMAKE_ROT_RIGHT, GuiImageIndex.IMAGE_NO.CHRMAKE_ROTATE_RIGHT_SEL);
			}
		}

		/// <summary>
		/// Advances the model animation by this frame's speed; it does nothing when no model view
		/// exists.
		/// </summary>
		private void proceedCharaView()
		{
			if (m_charaView != null)
			{
				m_charaView.proceed(m_iGDS.m_oneFlameSpeed);
			}
		}

		/// <summary>
		/// Like the delete connect stage, but it targets the server for m_selParam with the CREATE
		/// type, and the model keeps its battle motion while connecting.
		/// </summary>
		private void proceedOfOpeningResGetConnectMode()
		{
			adjustGsId(ADJUST_GSID_TYPE.CREATE, m_selParam);
			if (!m_ac.isConnected())
			{
				m_clm.startAutoConnect("OPENINGRESGET");
			}
			setModeChrsel(CHRSEL_MODE.OPENINGRESGET_CONNECT_WAIT);
			setCharaViewBattleMotion();
			proceedCharaView();
		}

		private void proceedOfOpeningResGetConnectWaitMode()
		{
			// On a connect error, it leaves the wait mode for SELECT_RESULT with result code -1
			// and shows an error dialog in place of the opening.
			if (m_clm.isAutoConnectError())
			{
				wl3d.Utilwl3d.log(2, "proceedOfOpeningResGetConnectWaitMode: isError");
				m_clm.detachAutoConnect();
				m_resultCode = -1;
				endWaitDialog();
				m_iGDS.setContinueGame(false);
				m_iGDS.m_autoGreeting.deleteObject();
				m_iGDS.m_opening.cleanup();
				setModeChrsel(CHRSEL_MODE.SELECT_RESULT);
				wrap.String s = getNetGetErrorMessage(1564);
				startDialogMenuOkWide(s);
			}
			else if (m_ac.isConnected())
			{
				// Once connected, the opening gets the character name, starts playing and begins
				// downloading resources, and the mode moves to the wait stage.
				setModeChrsel(CHRSEL_MODE.OPENINGRESGET_WAIT);
				m_iGDS.m_opening.setName(m_openingCharaName);
				m_iGDS.m_opening.play();
				m_iGDS.m_opening.startResourceGet();
			}
			setCharaViewBattleMotion();
			proceedCharaView();
		}

		/// <summary>
		/// Leaves the wait stage when the download has finished or the user skipped the opening.
		/// This handler does not animate the model view.
		/// </summary>
		private void proceedOfOpeningResGetWaitMode()
		{
			if (!m_iGDS.m_opening.isResourceDownloading() || m_iGDS.m_opening.isSkipOpening())
			{
				setModeChrsel(CHRSEL_MODE.SELECT_CONNECT);
				m_iGDS.setCreateCharaChangeZone(true);
				m_iGDS.m_miniGame.setVisible(false);
			}
		}

		/// <summary>
		/// In this mode and in the app-exit, chat-type and server-list modes, input goes through
		/// dispatchKeyEvent, so the per-frame work only animates the model.
		/// </summary>
		private void proceedOfOptionMode()
		{
			proceedCharaView();
		}

		/// <summary>
		/// Drives the transfer window only while it exists; the connect-login handler below works
		/// the same way.
		/// </summary>
		private void proceedOfAccountDataTransfer()
		{
			if (m_iGDS.m_accountDataTransferWindow != null)
			{
				m_iGDS.m_accountDataTransferWindow.proceed(m_iGDS.m_oneFlameSpeed);
			}
		}

		private void proceedOfConnectLogin()
		{
			if (m_iGDS.m_connectLoginWindow != null)
			{
				m_iGDS.m_connectLoginWindow.proceed(m_iGDS.m_oneFlameSpeed);
			}
		}

		private void proceedOfAppExitConfirmMode()
		{
			proceedCharaView();
		}

		private void proceedOfChatTypeSelectMode()
		{
			proceedCharaView();
		}

		private void proceedOfServerListSelectMode()
		{
			proceedCharaView();
		}

		/// <summary>
		/// Per-frame input entry. Outside continue-game it checks the sound soft key, then the
		/// opening skip, then the mode dispatch, and last an emulator-only shortcut back to the
		/// title.
		/// </summary>
		public void keyEventProceed()
		{
			if (!m_iGDS.isContinueGame())
			{
				// The soft-key label reflects the current BGM state; when checkAndSet_SoftKey2
				// returns true, the state is toggled.
				int POP_UP_BUTTON_OFF = m_gods.isEnableBgm() ? misaRex.GameDataSet.SOFTKEY_LABEL_SOUNDON : misaRex.GameDataSet.SOFTKEY_LABEL_SOUNDOFF;
				if (m_iGDS.checkAndSet_SoftKey2(m_multiKeyInput, POP_UP_BUTTON_OFF))
				{
					setEnableBgm(!m_gods.isEnableBgm());
				}
			}
			m_iGDS.m_opening.checkUserSkipOpening_Soft1OrSelect(m_multiKeyInput);
			dispatchKeyEvent();
			if (m_multiKeyInput.oneCheckKey(InputManager.KeyCode.NONCONVERT) && m_iGDS.m_emuratorFlag)
			{
				wl3d.Utilwl3d.log(2, "KEY_9: backToTitle");
				m_iGDS.m_serverErrorRetryFlag = false;
				makeBackToTitleMenu(false);
			}
		}

		/// <summary>
		/// Sound effects first follow the BGM flag. When enabling, they are then reset from the
		/// saved SE setting, so turning BGM on does not turn on sound effects that were disabled.
		/// Disabling turns both off, and the setting is saved.
		/// </summary>
		private bool setEnableBgm(bool enable)
		{
			m_mm.SetFlag(enable);
			m_seman.SetFlag(enable);
			m_gods.setEnableBgm(enable);
			m_gods.save();
			if (enable)
			{
				m_seman.SetFlag(m_gods.isSeEnable());
			}
			return enable;
		}

		/// <summary>
		/// Routes keys to the handler for the current mode. The loading and waiting modes listed
		/// first get no input; modes that are not listed, such as the delete connect stages, fall
		/// to the default and ignore keys.
		/// </summary>
		private void dispatchKeyEvent()
		{
			switch (m_mode)
			{
				case CHRSEL_MODE.CONNECT_LOGIN:
				case CHRSEL_MODE.LOAD:
				case CHRSEL_MODE.DLINFO_WAIT:
				case CHRSEL_MODE.DLRES_WAIT:
				case CHRSEL_MODE.DLINFO_WAIT2:
					break;
				case CHRSEL_MODE.SELECT:
					keyEventCharacterSelect();
					break;
				// The result, warning and name-change dialog modes share keyEventEndTrial, which
				// only forwards keys to the open dialog.
				case CHRSEL_MODE.SELECT_RESULT:
				case CHRSEL_MODE.WARN_CHALLENGEMAP:
				case CHRSEL_MODE.END_TRIAL:
				case CHRSEL_MODE.CHANGE_NAME_WARN:
				case CHRSEL_MODE.CHANGE_NAME_CONFIRM:
				case CHRSEL_MODE.CHANGE_NAME_WAIT:
				case CHRSEL_MODE.CHANGE_NAME_RESULT:
				case CHRSEL_MODE.ERROR:
					keyEventEndTrial();
					break;
				case CHRSEL_MODE.CHANGE_NAME_INPUT:
					keyEventChangeNameInput();
					break;
				case CHRSEL_MODE.CREATE_BLK_BEGIN:
				case CHRSEL_MODE.CREATE:
				case CHRSEL_MODE.CREATE_RESULT:
					keyEventCharacterCreate();
					break;
				case CHRSEL_MODE.DELETE_CONFIRM1:
				case CHRSEL_MODE.DELETE_CONFIRM2:
				case CHRSEL_MODE.DELETE_CONFIRM3:
				case CHRSEL_MODE.DELETE_CONFIRM4:
				case CHRSEL_MODE.DELETE_RESULT:
					keyEventCharacterDelete();
					break;
				case CHRSEL_MODE.NOMEMBER_INDUCEMENT:
					keyEventNoMemberInducementDlg();
					break;
				case CHRSEL_MODE.OPTION:
					keyEventOption();
					break;
				case CHRSEL_MODE.ACCOUNT_DATA_TRANSFER:
					keyEventAccountDataTransfer();
					break;
				case CHRSEL_MODE.CONNECT_RELOGIN:
					keyEventConnectLogin();
					break;
				case CHRSEL_MODE.APP_EXIT_CONFIRM:
					keyEventAppExitConfirm();
					break;
				case CHRSEL_MODE.CHAT_TYPE_SELECT:
					keyEventChatTypeSelect();
					break;
				case CHRSEL_MODE.SERVER_LIST_SELECT:
					keyEventServerListSelect();
					break;
				case CHRSEL_MODE.SELECT_NEWGAME:
					keyEventSelectNewGame();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// When a character download is needed, it stops auto-connect, cleans up the connection
		/// object if it is still connecting, clears the session id and switches to RECONNECT_WAIT.
		/// Returning true tells the caller to stop handling input for this frame.
		/// </summary>
		private bool checkStartNeedDownloadCharacter()
		{
			if (m_iGDS.isNeedDownloadCharacter())
			{
				m_clm.detachAutoConnect();
				TJL.ITJL tjl = (TJL.ITJL)m_im.getInstance(misaRex.INSTANCEID.TJL);
				if (tjl.getState() == TJL.ITJL.STATE.CONNECTING)
				{
					tjl.cleanup();
				}
				m_iGDS.setRpgKingdomSessionId(null, 0L);
				setModeChrsel(CHRSEL_MODE.RECONNECT_WAIT);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Input for the main select screen. It is ignored while a dialog is open, or, outside dev
		/// builds, while the native popup status is 1 or 2.
		/// </summary>
		private void keyEventCharacterSelect()
		{
			if (m_msInfoDialog.IsOpen())
			{
				return;
			}
			if (util.AppInfo.buildSetting != util.AppInfo.BUILD_TYPE.BUILD_UNITY_DEV)
			{
				int statusPopup = 3;
				statusPopup = wrap.JavaNativeInterface.getStatusPopup();
				if (statusPopup == 1 || statusPopup == 2)
				{
					return;
				}
			}
			// Touching a character button turns off model turning so the tap does not rotate the
			// model. A hitCheck of 1 selects that slot, detaching particles from the previously
			// selected model first; any exception there is only logged.
			for (int i = 0; i < m_buttonChar.Length; i++)
			{
				if (m_buttonChar[i].isHitTouch() && m_charTurn != null)
				{
					m_charTurn.EnableTouch = false;
				}
				if (m_buttonChar[i].hitCheck() == 1)
				{
					try
					{
						if (m_menuPos >= 0 && m_menuPos < m_modelCharaSelect.Length)
						{
							zalbeRo.LinkModel linkModel = zalbeRo.UnityLink.getCommon().find(m_modelCharaSelect[m_menuPos].getLinkKey()) as zalbeRo.LinkModel;
							if (linkModel != null)
							{
								linkModel.detachParticle();
							}
						}
					}
					catch (Exception e)
					{
						wl3d.Utilwl3d.log(4, "ModeCharaSel2:KeyEventCharacterSelect():" + e);
					}
					m_menuPos = i;
					onChangeSelect();
				}
			}
			// Model turning is turned back on once no touch points remain.
			if (miveVan.InputUnity.CountPoint == 0 && m_charTurn != null)
			{
				m_charTurn.EnableTouch = true;
			}
			charViewTurn();
			// SELECT stores the highlighted index and parameter, which later modes read as
			// m_selItem and m_selParam, then opens that entry's exec id.
			if (m_multiKeyInput.oneCheckKey(InputManager.KeyCode.SELECT))
			{
				if (checkStartNeedDownloadCharacter())
				{
					return;
				}
				int execId = m_menuData[m_menuPos].m_execId;
				m_selItem = m_menuPos;
				m_selParam = m_menuData[m_menuPos].m_param;
				openMenu(execId, "keyEventCharacterSelect: KEY_SELECT");
			}
			else
			{
				// The cursor wraps over the model count; for example, up from 0 with 4 models goes
				// to 3.
				if (m_multiKeyInput.oneCheckKey(InputManager.KeyCode.UPARROW))
				{
					m_menuPos--;
					if (m_menuPos < 0)
					{
						m_menuPos = m_modelCharaSelect.Length - 1;
					}
					onChangeSelect();
				}
				else if (m_multiKeyInput.oneCheckKey(InputManager.KeyCode.DOWNARROW))
				{
					m_menuPos++;
					if (m_menuPos >= m_modelCharaSelect.Length)
					{
						m_menuPos = 0;
					}
					onChangeSelect();
				}
				// An enter button counts as pressed when hitCheck returns 4. Cases that clear
				// changeModeFlag or return handle the button themselves; the others (0, 2, and 13
				// outside Korean) open the highlighted entry's menu below.
				for (int j = 0; j < ENTERBUTTON_MAX; j++)
				{
					if (m_buttonEnter[j] != null && m_buttonEnter[j].hitCheck() == 4)
					{
						bool changeModeFlag = true;
						switch (j)
						{
							case 17:
								m_forceDownloadInfo = true;
								m_iGDS.m_serverErrorRetryFlag = false;
								makeBackToTitleMenu(false);
								return;
							case 0:
								if (checkStartNeedDownloadCharacter())
								{
									return;
								}
								break;
							// Moves the highlight to the first entry with exec id 500 so the
							// shared code below opens it; if none exists, the current entry stays
							// selected.
							case 2:
								for (int k = 0; k < m_menuData.Length; k++)
								{
									if (m_menuData[k].m_execId == 500)
									{
										m_menuPos = k;
										break;
									}
								}
								break;
							// When the highlighted entry has exec id 400, nothing is started.
							// Otherwise deletion begins by recording the selection and opening the
							// delete selection menu.
							case 3:
								if (m_menuData[m_menuPos].m_execId == 400)
								{
									changeModeFlag = false;
									return;
								}
								clientAccountActionNotify(misaRex.GameDataSet.ACCOUNT_ACTION_TYPE_CHARACTER_DELETE_START, 0, 0, 0, new wrap.String(), new wrap.String());
								m_selItem = m_menuPos;
								m_selParam = m_menuData[m_menuPos].m_param;
								openMenu(MID_DELETE_SELECT, "keyEventCharacterSelect:ENTERBUTTON_CASE_DELETE");
								changeModeFlag = false;
								return;
							case 7:
								m_iGDS.m_OpWindows.cleanup();
								m_iGDS.m_OpWindows.initMenu(false);
								m_iGDS.m_OpWindows.openLayer(0);
								setModeChrsel(CHRSEL_MODE.OPTION);
								changeModeFlag = false;
								break;
							case 8:
								{
									wrap.String exitMessage = util.Util.getGameMessage(224);
									startDialogMenuYesNo(400, exitMessage, 1);
									setModeChrsel(CHRSEL_MODE.APP_EXIT_CONFIRM);
									changeModeFlag = false;
									break;
								}
							case 9:
								clientAccountActionNotify(misaRex.GameDataSet.ACCOUNT_ACTION_TYPE_INFORMATION, 0, 0, 0, new wrap.String(), new wrap.String());
								if (m_iGDS.strPopupURL != null)
								{
									if (util.AppInfo.buildSetting != util.AppInfo.BUILD_TYPE.BUILD_UNITY_DEV)
									{
										// The app id is appended to the popup URL as a query
										// parameter. In dev builds no popup opens, but the screen
										// rotation check still runs.
										wrap.String popupUrl = new wrap.String(m_iGDS.strPopupURL + "&connect_app_id=" + util.AppInfo.appId);
										wrap.JavaNativeInterface.startPopup(popupUrl, util.AppInfo.appVersionEscape);
									}
									miveVan.ResolutionSetting.RotateScreenCheck();
								}
								changeModeFlag = false;
								break;
							case 10:
								clientAccountActionNotify(misaRex.GameDataSet.ACCOUNT_ACTION_TYPE_DRAGON_TOWER, 0, 0, 0, new wrap.String(), new wrap.String());
								m_iGDS.setChallengeMapMode(!m_iGDS.isChallengeMapMode());
								changeModeFlag = false;
								break;
							case 11:
								clientAccountActionNotify(misaRex.GameDataSet.ACCOUNT_ACTION_TYPE_SERVER_SELECT, 1, 0, 0, new wrap.String(), new wrap.String());
								makeServerListWindow();
								setModeChrsel(CHRSEL_MODE.SERVER_LIST_SELECT);
								changeModeFlag = false;
								break;
							case 14:
								clientAccountActionNotify(misaRex.GameDataSet.ACCOUNT_ACTION_TYPE_SERVER_OPTIMUS, 0, 0, 0, new wrap.String(), new wrap.String());
								// When the server selection changes, the scale animation restarts,
								// m_serverListOpenCount is raised from 0 to 1 only, and
								// m_optimusServer is recomputed.
								if (updateSelectServer(m_optimusServer))
								{
									m_animScaleTime = 0f;
									if (m_serverListOpenCount == 0)
									{
										m_serverListOpenCount++;
									}
									m_optimusServer = getOptimusServer();
								}
								changeModeFlag = false;
								break;
							case 12:
								wl3d.Utilwl3d.log(2, "ENTERBUTTON_CASE_DATA_TRANSFER");
								clientAccountActionNotify(misaRex.GameDataSet.ACCOUNT_ACTION_TYPE_DATA_TRANSFER, 0, 0, 0, new wrap.String(), new wrap.String());
								// The in-app transfer window is used when available, with the
								// current mode saved in m_accountTransferMode; otherwise the
								// migration URL opens if one is set.
								if (misaRex.CAccountDataTransferWindow.useAccountDataTransfer())
								{
									m_accountTransferMode = m_mode;
									m_iGDS.m_accountDataTransferWindow.initialize();
									m_iGDS.m_accountDataTransferWindow.openLayer(1);
									setModeChrsel(CHRSEL_MODE.ACCOUNT_DATA_TRANSFER);
								}
								else if (m_iGDS.strMigrationURL != null)
								{
									m_iGDS.openWebString(m_iGDS.strMigrationURL, 1000003);
								}
								changeModeFlag = false;
								break;
							case 15:
								clientAccountActionNotify(misaRex.GameDataSet.ACCOUNT_ACTION_TYPE_GAME_LINK, 0, 0, 0, new wrap.String(), new wrap.String());
								m_iGDS.openWebIndex(42);
								changeModeFlag = false;
								break;
							case 16:
								clientAccountActionNotify(misaRex.GameDataSet.ACCOUNT_ACTION_TYPE_PAD_RECOMMENDETION, 0, 0, 0, new wrap.String(), new wrap.String());
								m_iGDS.openWebIndex(43);
								changeModeFlag = false;
								break;
							// Outside Korean, changeModeFlag stays true, so the highlighted
							// entry's menu opens instead.
							case 13:
								if (util.AppInfo.language == util.AppInfo.LANGUAGE.KOREAN)
								{
									m_iGDS.openTstoreWindow();
									changeModeFlag = false;
								}
								break;
							case 18:
								clientAccountActionNotify(misaRex.GameDataSet.ACCOUNT_ACTION_TYPE_RECOMMEND_APP, 0, 0, 0, new wrap.String(), new wrap.String());
								if (m_iGDS.strRecommendAppURL != null)
								{
									wl3d.Utilwl3d.log(2, "RECOMMEND APP URL:" + m_iGDS.strRecommendAppURL);
									m_iGDS.openWebString(m_iGDS.strRecommendAppURL, 1000003);
								}
								changeModeFlag = false;
								break;
							// Opens the page only when the URL is non-null and non-empty.
							case 19:
								if (m_iGDS.strAuGuidanceURL != null && m_iGDS.strAuGuidanceURL.Length() != 0)
								{
									m_iGDS.openWebString(m_iGDS.strAuGuidanceURL, 1000008);
								}
								changeModeFlag = false;
								break;
							default:
								changeModeFlag = false;
								break;
						}
						if (changeModeFlag)
						{
							int execId = m_menuData[m_menuPos].m_execId;
							m_selItem = m_menuPos;
							m_selParam = m_menuData[m_menuPos].m_param;
							openMenu(execId, "keyEventCharacterSelect: i=" + j);
							return;
						}
					}
				}
				// Emulator dev-build shortcut: ESC opens the first menu entry with exec id 2, as
				// if it had been selected.
				if (m_iGDS.m_emuratorFlag && util.AppInfo.buildSetting == util.AppInfo.BUILD_TYPE.BUILD_UNITY_DEV && m_multiKeyInput != null && m_multiKeyInput.oneCheckKey(InputManager.KeyCode.ESCAPE) && m_mode == CHRSEL_MODE.SELECT)
				{
					for (int i = 0; i < m_menuData.Length; i++)
					{
						if (m_menuData[i].m_execId == 2)
						{
							m_menuPos = i;
							int execId = m_menuData[m_menuPos].m_execId;
							m_selItem = m_menuPos;
							m_selParam = m_menuData[m_menuPos].m_param;
							openMenu(execId, "keyEventCharacterSelect: key=ESCAPE j=" + i);
							return;
						}
					}
				}
				if (m_multiKeyInput.oneCheckKey(InputManager.KeyCode.HENKAN) && m_iGDS.m_emuratorFlag)
				{
					NextEmuUid();
				}
				// Keys not used above go to the model view.
				if (m_charaView != null)
				{
					m_charaView.keyEventProceed(m_multiKeyInput, 0);
				}
			}
		}

		/// <summary>
		/// Cycles m_uimCount through 0..EMU_UID_MAX, where the maximum is 19, or 9 for that base
		/// uid; for example, 19 becomes 20, which exceeds the maximum and wraps to 0. In dev
		/// builds, the emulator ids are rebuilt from the base uid plus the count, and a character
		/// download is flagged.
		/// </summary>
		public void NextEmuUid()
		{
			int EMU_UID_MAX = 19;
			if (util.Util.DEBUG_TEST_SERVER_UID == 123400000)
			{
				EMU_UID_MAX = 9;
			}
			m_uimCount++;
			if (m_uimCount > EMU_UID_MAX)
			{
				m_uimCount = 0;
			}
			if (util.AppInfo.buildSetting == util.AppInfo.BUILD_TYPE.BUILD_UNITY_DEV)
			{
				global::misaRex.GameDataSet.m_nullGWDocomoId = new wrap.String("0" + (util.Util.DEBUG_TEST_SERVER_UID + m_uimCount));
				m_iGDS.setGameUid(misaRex.GameDataSet.m_nullGWDocomoId, false);
				misaRex.GameDataSet.m_uid = new wrap.String("EQM?uid=0" + (util.Util.DEBUG_TEST_SERVER_UID + m_uimCount));
				m_iGDS.setNeedDownloadCharacter(true);
				misaRex.GameDataSet.m_emuDCMGUID = new wrap.String("DCM0" + (120 + m_uimCount));
			}
		}

		/// <summary>
		/// Generic menu input. An out-of-range cursor ignores SELECT, and exec id -1 means go back.
		/// Only menus 1 and 300 record the selection before opening. Arrow keys use repeatCheckKey,
		/// so holding a key keeps the cursor moving.
		/// </summary>
		private void dispatchKeyEventToMenu()
		{
			if (m_multiKeyInput.oneCheckKey(InputManager.KeyCode.SELECT))
			{
				if (m_menuPos >= m_menuData.Length)
				{
					return;
				}
				int execId = m_menuData[m_menuPos].m_execId;
				if (execId == -1)
				{
					backMenu("dispatchKeyEventToMenu");
					return;
				}
				if (m_menuId == 1 || m_menuId == 300)
				{
					m_selItem = m_menuPos;
					m_selParam = m_menuData[m_menuPos].m_param;
				}
				openMenu(execId, "dispachKeyEventToMenu:KEY_SELECT");
			}
			else if (m_multiKeyInput.repeatCheckKey(InputManager.KeyCode.DOWNARROW))
			{
				moveMenuCursorDown();
				onChangeSelect();
			}
			else if (m_multiKeyInput.repeatCheckKey(InputManager.KeyCode.UPARROW))
			{
				moveMenuCursorUp();
				onChangeSelect();
			}
		}

		/// <summary>
		/// Steps the cursor forward with wrap-around, skipping entries whose exec id is -3. For
		/// example, with 5 entries at position 4 it wraps to 0, and moves on to 1 if entry 0 is -3.
		/// The loop is limited to one full cycle, and a null entry stops it.
		/// </summary>
		private void moveMenuCursorDown()
		{
			for (int i = 0; i < m_menuData.Length; i++)
			{
				m_menuPos++;
				if (m_menuPos >= m_menuData.Length)
				{
					m_menuPos = 0;
				}
				if (m_menuData[m_menuPos] == null || m_menuData[m_menuPos].m_execId != -3)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Mirror of the downward move: stepping back from 0 wraps to the last entry, and the same
		/// -3 skip and one-cycle limit apply.
		/// </summary>
		private void moveMenuCursorUp()
		{
			for (int i = 0; i < m_menuData.Length; i++)
			{
				m_menuPos--;
				if (m_menuPos < 0)
				{
					m_menuPos = m_menuData.Length - 1;
				}
				if (m_menuData[m_menuPos] == null || m_menuData[m_menuPos].m_execId != -3)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Dialog-driven modes only forward keys to the open dialog, but model turning is always
		/// processed.
		/// </summary>
		private void keyEventEndTrial()
		{
			if (m_msInfoDialog.IsOpen())
			{
				m_msInfoDialog.KeyInput(m_multiKeyInput);
			}
			charViewTurn();
		}

		/// <summary>
		/// Acts once text input has ended. Cancel returns to menu 1. An empty name, or one equal to
		/// the entry's m_oldName, shows an error in CHANGE_NAME_RESULT with result code -1.
		/// Otherwise the name is placed between two game messages for confirmation.
		/// </summary>
		private void keyEventChangeNameInput()
		{
			if (!isTextInputActive())
			{
				if (isTextInputCancel())
				{
					gotoModeSelect(false);
					openMenu(1, "keyEventChangeNameInput");
				}
				else
				{
					wrap.String name = getTextInputText();
					m_createCharacterName = m_menuCreateName;
					if (m_createCharacterName.Length() == 0)
					{
						startDialogMenuOkWide(util.Util.getGameMessage(1508));
						setModeChrsel(CHRSEL_MODE.CHANGE_NAME_RESULT);
						m_resultCode = -1;
						return;
					}
					else if (m_charaSelData.m_charaSelList[m_selItem].m_oldName != null && m_createCharacterName.equals(m_charaSelData.m_charaSelList[m_selItem].m_oldName))
					{
						startDialogMenuOkWide(util.Util.getGameMessage(1509));
						setModeChrsel(CHRSEL_MODE.CHANGE_NAME_RESULT);
						m_resultCode = -1;
						return;
					}
					setModeChrsel(CHRSEL_MODE.CHANGE_NAME_CONFIRM);
					wrap.String message = util.Util.getGameMessage(1510) + m_createCharacterName + util.Util.getGameMessage(1511);
					startDialogChangeNameWarn(message);
				}
			}
		}

		/// <summary>
		/// Reports the text-input flag; getTextInputText below returns the same m_menuCreateName
		/// buffer that the name check reads.
		/// </summary>
		private bool isTextInputActive()
		{
			return m_TextInputActive;
		}

		private bool isTextInputCancel()
		{
			return m_TextInputCancel;
		}

		private wrap.String getTextInputText()
		{
			return m_menuCreateName;
		}
	}
}

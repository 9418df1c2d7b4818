/*
 * Draws the character-select screen each frame and handles the server's replies to character
 * create, delete and select requests. drawCharacterSelect draws the background frame, the 3D
 * character view and one name button per menu entry with its level and class. It then draws the
 * action buttons for the current mode, the server-select block and an optional delete-confirm
 * overlay on the info dialog. animScale and animUpdate keep their own timers in m_animScaleTime
 * and m_animTime, advanced by the frame delta. onRenewCharacterList rebuilds the menus from the
 * character list and may resume the last played character. The recv methods parse a binary reply
 * into the matching data object, and the on handlers copy it into m_result, switch mode and open a
 * result dialog.
 */
namespace mainMode
{
	using System;
	using System.Collections;
	using System.Runtime.CompilerServices;
	using AppDomain = wrap.AppDomain;
	using Array = wrap.Array;
	using Exception = System.Exception;
	using Math = wrap.Math;
	using Object = System.Object;
	using String = wrap.String;
	using ArrayList = wrap.ArrayList;
	using ResIter = wrap.Iterator;
	using misaRex;
	using drawLib;
	using wl3d;
	using observer;
	using seqCommunication;
	using util;
	using webview;
	using drawLib;
	using mainLoop;
	using effect;
	
	public partial class ModeCharaSel2 : IMainMode, IInputTextObserver, IResourceManagerObserver
    {
		/// <summary>
		/// キャラクター選択画面を描画する
		/// </summary>
		private void drawCharacterSelect(String title)
		{
			int offsetX = Utilwl3d.DISPLAY_COFS_X;
			int offsetY = Utilwl3d.DISPLAY_COFS_Y;
			
			int baseOX = offsetX;
			int baseOY = offsetY;
			
			int p2 = 0;
			int p3 = 0;
			
			if(IsRotateScreenNormal() == true)
			{
				p2 = 0;
				p3 = 0;
			}
			else
			{
				p2 = 100 + 0;
				p3 = -24 - 0;
			}
			
			// When the continue-game flag is set nothing on this screen is drawn.
			// onRenewCharacterList clears that flag on every path where it cannot resume a
			// character, so the screen appears again in those cases.
			if (m_iGDS.isContinueGame())
			{
				return;
			}
			
			// Any exception while drawing is logged at level 4 and swallowed. The rest of that
			// frame is left undrawn, but the mode keeps running.
			try
			{
				unity_drawSelectFrame(m_iGraphics, GuiImageIndex.IMAGE_NO.CHRMAKE_CHARA_SELECT, m_windowPosX, m_windowPosY, true);
				
				int pri = 17;
				
				if(m_charaView != null)
				{
					// The 3D view is skipped while menu 3 is active. The base priority is raised
					// by 6 only around its draw call and then lowered again, so later GUI items
					// keep their usual priority.
					if(m_menuId != 3)
					{
						// The flag passed in is true unless the info dialog is in face mode.
						preDrawProceedCharaView(m_msInfoDialogMode != MCID_FACE);
						
						GuiManager.addBasePriority(6);
						m_charaView.draw(m_iGraphics, 0, Utilwl3d.DISPLAY_COFS_X, Utilwl3d.DISPLAY_COFS_Y, 0);
						GuiManager.addBasePriority(-6);
					}
				}
				int i;
				
				// The same index i is used for m_buttonChar, m_menuData and m_charaSelList, so
				// both data arrays need at least as many entries as there are name buttons.
				for(i = 0;i < m_buttonChar.Length;i++)
				{
					if(m_menuData != null)
					{
						int color;
						GuiImageIndex.IMAGE_NO charButtonBase;
						
						// execId 400 marks the new-character slot. It gets a red base and tan
						// text, and the continue below skips its level and class text.
						if(m_menuData[i].m_execId == 400)
						{
							charButtonBase = GuiImageIndex.IMAGE_NO.CHARASEL_NAME_BASE_RED; // new char button
							color = Graphics.getColorOfRGB(220,167,105);
						}
						else
						{
							charButtonBase = GuiImageIndex.IMAGE_NO.CHARASEL_NAME_BASE_BLACK;
							color = Graphics.getColorOfRGB(128, 128, 128);
						}


                        // The entry under the cursor turns yellow, whichever color was chosen
                        // above.
                        if(m_menuPos == i)
                        {
                            color = Graphics.getColorOfRGB(255,255,0);
                        }
                        
                        m_buttonChar[i].imageDrawButton(charButtonBase, 0, 0, 10);
                        
                        // Character Name
                        m_buttonChar[i].msgDraw(m_menuData[i].m_name,
                                                color,
                                                25, 15,
                                                12);
                        
                        if(m_menuData[i].m_execId == 400)
                        {
                            continue;
                        }
                        
                        // Level defaults to 0 and the class to "unknown" when this slot has no
                        // list data.
                        int charaLevel = 0;
                        String job = new String("unknown");
                        
                        if(m_charaSelData != null && m_charaSelData.m_charaSelList[i] != null)
                        {
                            charaLevel = m_charaSelData.m_charaSelList[i].m_level;
                            job = m_iGDS.m_myStatus.GetClassName(m_charaSelData.m_charaSelList[i].m_classId, true);
                        }
                        
                        // Draw Level and Job
                        Font fnt = Utilwl3d.FONT_TINY;
                        
                        int bx = 0;
                        int by = 0;
                        int bw = 0;
                        int bh = 0;
                        m_buttonChar[i].getPos(ref bx, ref by, ref bw, ref bh);

                        String levText = new String("LV");
                        string stat = "";
                        stat += charaLevel;
                        String lv = new String(stat);
                        // lvW right-aligns the level digits. Their x offset of -lvW - 50 puts
                        // their right end 50 px inside the button's right edge: with bw 300 and
                        // lvW 12 they start at 238 and end at 250.
                        int lvW = fnt.getBBoxWidth(lv);

                        int clToX1/*Job*/, clTo1Y, clToXLv/*Lv*/, clToYLv, clToXLvNum/*Lv数字*/, clToYnum;
                        float n7SizeShrink;
                        // Offsets are relative to the button's right edge and vertical middle.
                        // Under the global font system, zh-tw shows the class at scale 0.8 at y 10
                        // and other locales at 0.6 at y 16. The legacy path uses 0.6 and shifts
                        // the LV label and digits up.
                        if (Util.GLOBAL_FONT_SYSTEM)
                        {
                            if (!BootOption.getLocale().equals(new String("zh-tw")))
                            {
                                n7SizeShrink = 0.6f;    //ジョブ文字縮小率
                                clTo1Y = 16;
                            }
                            else
                            {
                                n7SizeShrink = 0.8f;    //ジョブ文字縮小率
                                clTo1Y = 10;
                            }

                            clToX1 = -84 - 16;
                            clToXLv = -84;
                            clToYLv = 14;
                            clToXLvNum = -lvW - 50;
                            clToYnum = 0;
                        }
                        else
                        {
                            n7SizeShrink = 0.6f;
                            clToX1 = -84 - 16;
                            clTo1Y = 10;
                            clToXLv = -84;
                            clToYLv = 3;
                            clToXLvNum = -lvW - 50;
                            clToYnum = -3;
                        }

                        m_buttonChar[i].msgDraw(levText,
                                                color,
                                                bw + clToXLv,
                                                bh / 2 + clToYLv,
                                                0, 12,
                                                0.5f);
                        m_buttonChar[i].msgDraw(job,
                                                color,
                                                bw + clToX1,
                                                clTo1Y,
                                                0, 12,
                                                n7SizeShrink);
                        m_buttonChar[i].msgDraw(lv,
                                                color,
                                                bw + clToXLvNum,
                                                bh / 2 + clToYnum,
                                                0, 12,
                                                0.9f);
                            
                    }// m_menuData != null
				}

				// All enter buttons are disabled here, and each one below is enabled only in the
				// branch that draws it. A button therefore stops responding in the same frame its
				// drawing condition fails.
				for(i = 0;i < m_buttonEnter.Length;i++)
				{
					m_buttonEnter[i].setEnable(false);
				}
				int pri2 = 17;
				if(m_menuData != null)
				{
					// In SELECT mode button 0 is always active. For an existing character it
					// starts the game, and the delete (3) and map-switch (10) buttons are added.
					// For the new-character slot it becomes the create button.
					if(m_mode == CHRSEL_MODE.SELECT)
					{
						m_buttonEnter[0].setEnable(true);
						// m_menuPos indexes m_menuData directly here, so it must be inside that
						// array's range.
						if(m_menuData[m_menuPos].m_execId != 400)
						{
							// game start
							m_buttonEnter[0].imageDrawButton(GuiImageIndex.IMAGE_NO.BTN_GAMESTART, 0, 0, pri2);

                            // delete
                            m_buttonEnter[3].imageDrawButton(GuiImageIndex.IMAGE_NO.BTN_DELETE, 0, 0, 12);

                            GuiImageIndex.IMAGE_NO n2;
                            // The switch button names the map type the player would move to:
                            // adventure while in challenge-map mode, the dragon tower otherwise.
                            if (m_iGDS.isChallengeMapMode())
                            {
                                n2 = GuiImageIndex.IMAGE_NO.BTN_CHANGE_TO_ADVENTURE;
                            }
                            else
                            {
                                n2 = GuiImageIndex.IMAGE_NO.BTN_CHANGE_TO_DRAGONTOWER;
                            }
                            m_buttonEnter[10].imageDrawButton(n2, 0, 0, 12);

                            m_buttonEnter[3].setEnable(true);
                            m_buttonEnter[10].setEnable(true);

                        }
                        else
                        {
                            m_buttonEnter[0].imageDrawButton(GuiImageIndex.IMAGE_NO.BTN_CHARA_CREATE, 0, 0, pri2);
                         }

                    }// SELECT end

                    if (checkDrawBackButtonMode())
                    {                
                        m_buttonEnter[2].imageDrawButton(GuiImageIndex.IMAGE_NO.CHRMAKE_BACK, 0, 0, pri2);
                           m_buttonEnter[2].setEnable(true);
                    }
                }// m_menuData != null end

                if (m_mode == mainMode.ModeCharaSel2.CHRSEL_MODE.SELECT)
                {


                    // The reload button appears when there is no character list at all or the list
                    // download reported an error.
                    if ((m_charaSelData == null) || m_errDlInfo)
                    {
                        m_buttonEnter[17].imageDrawButton(GuiImageIndex.IMAGE_NO.BTN_CHARA_RELOAD, 0, 0, pri2);

                        m_buttonEnter[17].setEnable(true);
                    }
                    // The settings icon drawn here is enabled a few lines below, together with the
                    // information icon.
                    m_buttonEnter[7].imageDrawButton(GuiImageIndex.IMAGE_NO.TITLE_ICON_SETTING, 0, 0, pri2);
                    m_buttonEnter[8].imageDrawButton(GuiImageIndex.IMAGE_NO.TITLE_ICON_MYPAGE, 0, 0, pri2);
                    m_buttonEnter[8].setEnable(true);
                    
					if(AppInfo.language == AppInfo.LANGUAGE.KOREAN)
					{
						m_buttonEnter[13].imageDrawBut(GuiImageIndex.IMAGE_NO.MENU_TSTORE, GuiImageIndex.IMAGE_NO.MENU_TSTORE, 0, 0, pri2);
						
						m_buttonEnter[13].setEnable(true);
					}
					// お知らせアイコン
					m_buttonEnter[9].imageDrawButton(GuiImageIndex.IMAGE_NO.BTN_INFORMATION, 0, 0, pri2);

					m_buttonEnter[7].setEnable(true);
                    m_buttonEnter[9].setEnable(true);
                    
                    // data transfer ...引き継ぎアイコン
			        if(BootOption.getAppliLanguage().CompareTo("ja") == 0 && m_iGDS.strMigrationURL != null)
			        {
				        m_buttonEnter[12].imageDrawButton(GuiImageIndex.IMAGE_NO.BTN_DATA_TRANSFER, 0, 0, 12);
				        m_buttonEnter[12].setEnable(true);
			        }
			        
			        if(m_iGDS.strRecommendAppURL != null)
			        {
				        if(BootOption.getAppliLanguage().CompareTo("ja") == 0 || BootOption.getAppliLanguage().CompareTo("en") == 0)
				        {
					        m_buttonEnter[18].imageDrawButton(GuiImageIndex.IMAGE_NO.BTN_RECOMMEND_APP, 0, 0, pri2);
					        m_buttonEnter[18].setEnable(true);
				        }
			        }
			        
			        // au guidance...auガイダンス
			        if(BootOption.getAppliLanguage().CompareTo("ja") == 0 && 
			           m_iGDS.strAuGuidanceURL != null && 
			           m_iGDS.strAuGuidanceURL.Length() != 0)
			        {
						
				        m_buttonEnter[19].imageDrawButton(GuiImageIndex.IMAGE_NO.AU_GUIDANCE_BUTTON, 0, 0, 12);
						// The mark sprite drawn over the button takes its alpha from animUpdate,
						// which makes it fade in and restart in a loop.
						miveVan.SpriteObject nf = m_buttonEnter[19].imageDrawButton(GuiImageIndex.IMAGE_NO.AU_GUIDANCE_MARK, 8, 10, 13);
				        nf.alpha = animUpdate(1.5f, true);
				        m_buttonEnter[19].setEnable(true);
			        }
			        
			        // collabo...コラボーション
			        if(BootOption.getAppliLanguage().CompareTo("ja") == 0 || BootOption.getAppliLanguage().CompareTo("en") == 0)
			        {
				        m_buttonEnter[15].imageDrawButton(GuiImageIndex.IMAGE_NO.GAME_LINK_ICON, 0, 0, 12);
				        m_buttonEnter[15].setEnable(true);
				        // The pad recommendation icon shows only when the guidance button was not
				        // enabled in this frame. This depends on the disable loop above and on the
				        // guidance block running before this check.
				        if (!m_buttonEnter[19].isEnable()) 
				        {
					        m_buttonEnter[16].imageDrawButton(GuiImageIndex.IMAGE_NO.PAD_RECOMMENDETION_ICON, 0, 0, 12);
					        m_buttonEnter[16].setEnable(true);
				        }
			        }
				}
				
				// select server...サーバー選択
		        if (m_mode > mainMode.ModeCharaSel2.CHRSEL_MODE.OPTIMUS_ASK_RESULT && m_mode <= mainMode.ModeCharaSel2.CHRSEL_MODE.OPTIMUS_RESULT)
		        {
		            // these modes could not use ServerSelectButton
		        }
		        else
		        {
                    // ServerSelectボタンは鯖情報通信エラー時も押せるように無条件で有効化する
                    m_buttonEnter[11].imageDrawButton(GuiImageIndex.IMAGE_NO.BTN_SERVER_SELECT, 0, 0, pri ++);
			        m_buttonEnter[11].setEnable(true);
		
			        // The load bar maps a percentage, capped at 100, onto 200 px starting 100 px
			        // left of the button's center, 2 px tall. For example, 45 gives 90 px and 150
			        // gives the full 200 px.
			        if (m_selectedServerPnumPct > 0)
			        {
				        GuiImageIndex.IMAGE_NO pnumBarMax = GuiImageIndex.IMAGE_NO.ACCESS_PCT_BAR;
				        int pbarx = m_serverSelectRectX + m_serverSelectRectW / 2 - 100;
				        int pbary = m_serverSelectRectY + m_serverSelectRectH / 2 + 14;
				        int pnum = m_selectedServerPnumPct;
				        if (pnum > 100) pnum = 100;
				        int pbarW = 200 * pnum / 100;
				        if (pbarW > 0)
				        {
					        GuiManager.drawScaledImage(pnumBarMax, pbarx, pbary, pbarW, 2, pri);
				        }
			        }
			
			        // NOSUBSTANCE_START means there is no icon to draw. Otherwise the icon is
			        // right-aligned 56 px inside the button and vertically centered, less 1 px.
			        GuiImageIndex.IMAGE_NO serverStat = getServerConditionImageNo(m_selectedServerCondition, 1);
			
			       if (serverStat != GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START)
			        {
				        int ssx = m_serverSelectRectX + m_serverSelectRectW - GuiImage.getW(serverStat) - 56;
				        int ssy = m_serverSelectRectY + (m_serverSelectRectH - GuiImage.getH(serverStat)) / 2 - 1;
				        GuiManager.drawImage(serverStat, ssx, ssy, pri);
			        }
			
			        if(m_optimusServer != null)
			        {
				        m_buttonEnter[14].imageDrawButton(GuiImageIndex.IMAGE_NO.SERVER_OPTIMUS_BASE, 
													      0, 0, 
													      pri);
				        m_buttonEnter[14].setEnable(true);
			        }
		        }
				
			    // Dialog mode 201 adds a checkbox and its label on top of the info dialog.
			    if (m_msInfoDialog.IsOpen())
                {
                    m_msInfoDialog.Draw(m_iGraphics, false, Utilwl3d.DISPLAY_COFS_X, Utilwl3d.DISPLAY_COFS_Y);
                    if	(m_msInfoDialogMode == 201)
					{
						// Drawing is parented to the dialog's base object at priority 4500 plus
						// the dialog's offset. popSetting below restores the previous setting, so
						// nothing between them may return early.
						GuiManPushData save1 = GuiManager.pushSetting("drawLib", 4500 + m_msInfoDialog.GetPriorityOffset(), m_msInfoDialog.getBaseObject());
						int x = m_msInfoDialog.GetPosX();
						int y = m_msInfoDialog.GetPosY();
						int w = m_msInfoDialog.GetSizeWidth();
						int cw = GuiImage.getW(GuiImageIndex.IMAGE_NO.CHECKBOX_ON);
						int ch = GuiImage.getH(GuiImageIndex.IMAGE_NO.CHECKBOX_ON);
						// The checkbox and its text form a block 400 px wide with the box at its
						// right end. A narrower dialog shrinks the block to the dialog width.
						// Example: w 600 and cw 40 give txad 360 and x = 100 + 360 = 460, relative
						// to the dialog.
						int tw = 400;
						int txad = tw - cw;
						if (w < tw) { txad = w - cw; tw = w; }
						x = (w - tw) / 2 + txad; // relative to base
						// The box sits 140 px plus its own height above the dialog's bottom edge.
						y = m_msInfoDialog.GetSizeHeight() - (100 + 40 + ch);
						if (m_deleteConfirmCheckBox != null)
						{
							m_deleteConfirmCheckBox.setParent(m_msInfoDialog.getBaseObject());
							m_deleteConfirmCheckBox.setPos(x, y, cw, ch);
							if (m_deleteConfirmChecked)
							{m_deleteConfirmCheckBox.imageDraw(GuiImageIndex.IMAGE_NO.CHECKBOX_CHECK,     0, 0, 30);}
							else
							{m_deleteConfirmCheckBox.imageDraw(GuiImageIndex.IMAGE_NO.CHECKBOX_ON, 0, 0, 30);}
						}
						if (m_deleteConfirmCheckBoxText != null)
						{
							int tx = (w - tw) / 2;
							int ty = y + 15 - 5;
							int col;
							// The label is red while checked and cyan otherwise.
							if (m_deleteConfirmChecked)
							{ col = Graphics.getColorOfRGB(255, 64, 64); }
							else
							{ col = Graphics.getColorOfRGB(0, 255, 255); }
							m_deleteConfirmCheckBoxText.draw(GuiManager.defaultFont, col, tx, ty, txad, -1, 1, 0, 1.0f, 0, 0, -1, false, false, false, false, 30);
						}
						GuiManager.popSetting(save1);
					}
				}
				
				// The area plate is drawn only for the current entry, and only when menu 3 is
				// inactive and m_menuPos is a valid index into the list.
				if(m_menuData != null)
				{
					if(m_menuData.Length > 0)
					{
						if(m_menuId != 3)
						{
							if(m_charaSelData != null)
							{
								if(m_charaSelData.m_charaSelList != null)
								{
									if(m_menuPos >= 0)
									{
										if(m_menuPos < m_charaSelData.m_charaSelList.Length)
										{
											drawCharacterState(m_charaSelData.m_charaSelList[m_menuPos], 10);
										}
									}
								}
							}
						}
					}
				}
				
				GuiManager.setColor(Graphics.getColorOfRGB(255, 255, 255));
				// Each call advances the pop animation. The resulting scale s0 is applied to the
				// server name below.
				float s0 = animScale((1.0f));

                int OffsetToServerState = 0;

                //
                // select server...サーバー選択
                //
                if (m_selectedServerCondition == 0 ||
                    m_selectedServerCondition == 1 ||
                    m_selectedServerCondition == 2 ||
                    m_selectedServerCondition == 3)
                {
                    // For conditions 0 to 3 the server name moves 45 px left of center, toward the
                    // side opposite the condition icon.
                    OffsetToServerState = - 45;
                }
                m_buttonEnter[11].msgCenterDraw(GameDataSet.m_GameServerName, Graphics.getColorOfRGB(255, 255, 255),OffsetToServerState, -2, pri + 1, s0);
			    if(m_optimusServer != null)
			    {
				        m_buttonEnter[14].msgDraw(m_optimusServer.m_serverName, 
						      Graphics.getColorOfRGB(255, 255, 255), 60, 21, 0, pri + 1, 0.7f);
			            GuiImageIndex.IMAGE_NO optimusStat = getServerConditionImageNo(m_optimusServer.m_state, 0);
			            if (optimusStat != GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START)
			            {
                            // The optimus state icon is right-aligned 10 px inside the base image
                            // and placed 18 px down. The server icon goes 20 px to the left of the
                            // button.
                            int ooStateX = GuiImage.getW(GuiImageIndex.IMAGE_NO.SERVER_OPTIMUS_BASE) - GuiImage.getW(optimusStat) - 10;
						    GuiManager.drawImage(optimusStat, 
											     m_buttonEnter[14].m_posx + ooStateX , 
											     m_buttonEnter[14].m_posy + 18, pri + 1);
			            }
			            GuiManager.drawImage(GuiImageIndex.IMAGE_NO.SERVER_OPTIMUS_ICON, 
								             m_buttonEnter[14].m_posx - 20, 
								             m_buttonEnter[14].m_posy + 17, pri + 1);

                }
				int strShowPosX = 0;
				int strShowPosY = 0;
				int strShowPri = 0;
				
				// Debug text is shown only with the emulator flag and in the two dev build types.
				// It goes above the area plate in normal rotation and just below button 7
				// otherwise, at priority 33.
				if(m_iGDS.m_emuratorFlag)
				{
					String strShow = null;
                    if (AppInfo.buildSetting == AppInfo.BUILD_TYPE.BUILD_UNITY_DEV)
                        strShow = "UID:" + this.m_uimCount + "(" + GameDataSet.m_nullGWDocomoId + ")";
                    else if (AppInfo.buildSetting == AppInfo.BUILD_TYPE.BUILD_UNITY_DEV_HTTPCONNECT)
                        strShow = "CONNECT DEV";
					if(strShow != null && strShow.length != 0)
					{
						if(IsRotateScreenNormal())
						{
							if(m_buttonEnter != null && m_buttonEnter[0] != null)
							{
								strShowPosY = m_areaPlateY - 20;
							}
							else
							{
								strShowPosY = 0;
							}
						}
						else
						{
							if(m_buttonEnter != null && m_buttonEnter[7] != null)
							{
								strShowPosY = m_buttonEnter[7].m_posy + m_buttonEnter[7].m_posh - 6;
							}
							else
							{
								strShowPosY = 0;
							}
						}
						
						GuiManager.setColor(Graphics.getColorOfRGB(255, 255, 0));
						GuiManager.drawString(strShow, strShowPosX + 4, strShowPosY, 33);
					}
				}
			}
			catch(Exception e)
			{
				Utilwl3d.log(4, "draw: " + e);
			}
		}
		
		/// <summary>
		/// Produces a one-shot pop, and a negative timer means idle. While running, the scale moves
		/// linearly from maxScale - 0.2 to maxScale + 0.2 over 0.2 s. Example: maxScale 1.0 after
		/// 0.1 s gives 2 * 0.1 + 0.8 = 1.0.
		/// </summary>
		private float animScale(float maxScale)
		{
			float sc = maxScale;
			
			if(m_animScaleTime < 0.0f)
			{
				return sc;
			}
			
			m_animScaleTime += UnityEngine.Time.deltaTime;
			
			float s = 0.0f;
			float e = 0.2f;
			
			float min = maxScale - 0.2f;
			float max = maxScale + 0.2f;
			
			/**
			 * x = (rmax - rmin) / (e - s) * (p - s) + rmin が正規変換の式
			 */
			
			sc = (max - min) / (e - s) * (m_animScaleTime - s) + min;
			
			// Once the top is reached the timer parks at -1 and maxScale is returned. The
			// animation stays idle until something sets the timer to zero or above.
			if(sc >= max)
			{
				m_animScaleTime = -1.0f;
				sc = maxScale;
			}
			
			return sc;
		}
		
		/// <summary>
		/// Returns a looping fade-in alpha. With updateFlag false the timer does not advance, so
		/// the value stays frozen.
		/// </summary>
		private float animUpdate(float speed, bool updateFlag)
		{
			float alpha = 1.0f;
			float alphaMax = 1.0f;
			
			if(updateFlag)
			{
				m_animTime += UnityEngine.Time.deltaTime;
			}
			
			float s = 0.0f;
			float e = 0.1f;
			float min = 2;
			
			/**
			 * x = (rmax - rmin) / (e - s) * (p - s) + rmin が正規変換の式
			 */
			
			alpha = (min - e) / (speed - s) * (m_animTime - s) + e;
			
			if(alpha >= min)
			{
				// On wrap the timer resets to zero and this frame still returns full alpha, so the
				// jump back to 0.1 happens on the next call.
				m_animTime = 0.0f;
				alpha = 1.0f;
			}
			
			if(alpha > alphaMax)
			{
				alpha = alphaMax;
			}
			
			return alpha;
		}
		
		private void unity_drawSelectFrame(Graphics g, GuiImageIndex.IMAGE_NO title, int baseOfsX, int baseOfsY, bool back)
		{
			unity_drawBG(g, title, baseOfsX, baseOfsY, back);
		}
		
		/// <summary>
		/// Picks the challenge-map zone name in challenge-map mode and the normal zone name
		/// otherwise. If the text at scale 0.7, plus 30 px, is wider than the plate image, the
		/// plate is stretched to that width. Example: a 200 px name scales to 140 and needs 170 px.
		/// </summary>
		private void drawCharacterState(CharacterListManager.CharaSelOne target, int pri)
		{
			String areaName;
			if(m_iGDS.isChallengeMapMode())
			{
				areaName = target.m_zoneNameCM;
			}
			else
			{
				areaName = target.m_zoneName;
			}
			
			Font font = Utilwl3d.FONT_TINY;
			float fscale = 0.7f;
			int rw = (int)(font.getBBoxWidth(areaName) * fscale);
			GuiImageIndex.IMAGE_NO img = GuiImageIndex.IMAGE_NO.CHARASEL_AREA_NAME_BASE;
			
			if(rw + 30 > GuiImage.getW(img))
			{
				DrawUtility.drawLineHW(img, m_areaPlateX, m_areaPlateY, rw + 30, GuiImage.getH(img), pri);
			}
			else
			{
				GuiManager.drawImage(img, m_areaPlateX, m_areaPlateY, pri);
			}
			
			int ofsX;
			int ofsY;
			
			if(Util.GLOBAL_FONT_SYSTEM)
			{
				ofsX = 10;
				ofsY = 12;
				
				// Under the global font system, Taiwan lifts the text 5 px.
				if(AppInfo.language == AppInfo.LANGUAGE.TAIWAN)
				{
					ofsY -= 5;
				}
			}
			else
			{
				ofsX = 10;
				ofsY = 6;
			}
			
			miveVan.Text t = GuiManager.drawString(areaName, m_areaPlateX + ofsX, m_areaPlateY + ofsY, pri+1);
			t.setScale(fscale, fscale);
			// The name is drawn one priority above the plate, in dark red at scale 0.7.
			t.setColor(0.3f, 0.0f, 0.0f);
		} 
		
		/// <summary>
		/// Measures the widest entry against the title for a modal size of at least 48 px on each
		/// side. It returns when the parts holder has no image or there is no menu data.
		/// </summary>
		private void drawMenu(int baseX, int baseY, String stTitle, int menuPos, bool noSelect)
		{
			Font fnt = Utilwl3d.FONT_TINY;
			int mfh = Utilwl3d.FONT_TINY_HEIGHT;
			int baseLine = Utilwl3d.FONT_TINY_ASCENT;
			
			int titlelen = fnt.getBBoxWidth(stTitle);
			
			int mh = 0;
			int pad = 8;
			
			MenuData[] mdt = m_menuData;
			
			if(mdt != null)
			{
				mh = mfh * mdt.Length;
				for(int i = 0;i < mdt.Length;i++)
				{
					int ml = fnt.getBBoxWidth(mdt[i].m_name);
					if(titlelen < ml)
					{
						titlelen = ml;
					}
				}
			}
			
			int mChrNum = 0;
			
			if(mdt != null)
			{
				mChrNum = mdt.Length;
			}
			
			int modalw = titlelen + pad * 2;
			int modalh = mfh * (mChrNum + 1) + pad * 3;
			
			if(modalw < 48) modalw = 48;
			if(modalh < 48) modalh = 48;
			
			wrap.Image imgParts = null;
			
			if(m_CharSelParts != null)
			{
				imgParts = m_CharSelParts.getImage();
				if(imgParts == null) return;
			}
			
			if(mdt == null)
			{
				return;
			}
			
			int modalCenter = baseX;
			int mY = baseY + 10;
			
			for(int i = 0;i < mdt.Length;i++)
			{
				// Entries with execId -3 are skipped, but rows are still placed at i * 14, so they
				// leave a gap.
				if(mdt[i].m_execId == -3) continue;
				
				if(m_Button != null)
				{
					if(i < m_Button.Length && m_Button[i] != null)
					{
						// Each row's hit button is moved to the row each call with a fixed size of
						// 98 by 13.
						m_Button[i].setPos(modalCenter + 28, mY + 1 + i*14);
						m_Button[i].setSize(98, 13);
					}
				}
				
				// The selected row uses the marker at x 72 of the parts image with black text.
				// Other rows use x 88 with olive text.
				if(noSelect == false && menuPos == i)
				{
					// 選択中
					m_iGraphics.drawImage(imgParts,
							modalCenter + 17,
							mY + 4 + i*14, 
							72, 0, 10, 10);
					
					m_iGraphics.setColor(Graphics.getColorOfRGB(0, 0, 0));
				}
				else
				{
					m_iGraphics.drawImage(imgParts,                              
							modalCenter + 17,
							mY + 4 + i*14,
							88, 0, 10, 10);
					
					m_iGraphics.setColor(Graphics.getColorOfRGB(0xa7, 0x95, 0x53));
				}
							m_iGraphics.drawString(m_menuData[i].m_name, 
							modalCenter + 29,
							mY + 1 + baseLine + 14*i);
			}
		}
		
		/// <summary>
		/// Draws the title centered 120 px in and copies the same 64 by 16 ornament to four corners
		/// using flip modes 3, 4 and 5. m_CharSelParts must be non-null.
		/// </summary>
		private void drawTitle(String title, int ofsX, int ofsY)
		{
			wrap.Image imgParts = m_CharSelParts.getImage();
			if(imgParts != null)
			{
				m_iGraphics.setColor(Graphics.getColorOfRGB(100,82,54));
				
				Util.centerlingDrawString(m_iGraphics, title, ofsX + 120, ofsY + 22);
				
				m_iGraphics.drawImage(imgParts, ofsX +  8, ofsY +  8, 0, 0, 64, 16);
				m_iGraphics.setFlipMode(3);
				m_iGraphics.drawImage(imgParts, ofsX + 167, ofsY +  8, 0, 0, 64, 16);
				m_iGraphics.setFlipMode(4);
				m_iGraphics.drawImage(imgParts, ofsX +  8, ofsY + 20, 0, 0, 64, 16);
				m_iGraphics.setFlipMode(5);
				m_iGraphics.drawImage(imgParts, ofsX + 167, ofsY + 20, 0, 0, 64, 16);
				// The flip mode is reset so later draws on this Graphics are not mirrored.
				m_iGraphics.setFlipMode(0);
			}
		}
		
		private void drawWaitDialog(Graphics g)
		{
			if(m_msWaitDialog.IsOpen())
			{
				m_waitAnimCount++;
				String nowMessage = m_waitMessage;
				// The dots cycle from 0 to 4, changing every 10 calls. For example, a count of 37
				// gives 3 dots.
				int numDots = ((m_waitAnimCount / 10) % 5);
				
				for(int i = 0;i < numDots;i++)
				{
					nowMessage = nowMessage + ".";
				}
				
				// While the auto greeting is showing, the wait dialog is not drawn, but its
				// counter still advances.
				if (!m_iGDS.m_autoGreeting.isDraw())
				{
					// The priority offset is lowered by 650 before drawing.
					m_msWaitDialog.SetPriorityOffset(-650);
					m_msWaitDialog.SetString(nowMessage);
					m_msWaitDialog.Draw(g, false, Utilwl3d.DISPLAY_COFS_X, Utilwl3d.DISPLAY_COFS_Y);
				}
			}
		}
		
		public void renewCharaSelList(byte[] bytes, int bytesLength)
		{
		}
		
		/// <summary>
		/// Writes the slot count both to the local select data, which must exist, and to the game
		/// data set.
		/// </summary>
		private void setSlotMax(int slotMax)
		{
			m_charaSelData.m_slotMax = slotMax;
			m_iGDS.setMyCharacterSlotMax(slotMax);
		}
		
		private void checkNoticeChallengeMap()
		{
			// The challenge-map flag is saved the first time this mode reports it while the stored
			// setting is still false.
			if(m_gods.isChallengeMap() == false)
			{
				if(m_isChallengeMap == true)
				{
					m_gods.setChallengeMap(true);
					m_gods.save();
				}
			}
			
			// Both branches set DLINFO_WAIT.
			if(m_iGDS.getMyCharacterNum() > 0)
			{
                setModeChrsel(CHRSEL_MODE.DLINFO_WAIT);
			}
			else
			{
				setModeChrsel(CHRSEL_MODE.DLINFO_WAIT);
			}
		} // end of checkNoticeChallengeMap()
		
		public void onRenewCharacterList()
		{
			onRenewCharacterList(true);
		} // end of onRenewCharacterList()
		
		/// <summary>
		/// Resets the menu stack to top menu 1. With characters present it goes to selection.
		/// </summary>
		public void onRenewCharacterList(bool make_menu)
		{
			Utilwl3d.log(2, "onRenewCharacterList start");
			
			m_menuId = 0;
			m_menuStack.removeAllElements();
			
			if(make_menu == true)
			{
				openMenu(1, "onRenewCharacterList(1)");
			}
			
			if(m_iGDS.getMyCharacterNum() > 0)
			{
				gotoModeSelect(false);
			}
			else
			{
				// With no characters, continuing is cancelled and empty select data with the
				// default slot count is created. Menu 1 is then rebuilt, new-game selection starts
				// and menu 500 opens.
				m_iGDS.setContinueGame(false);
				
				// キャラが居ないので空データを作る
				m_clm.createNewCharaSelData();
				m_charaSelData = m_clm.getCharaSelData();
				
				setSlotMax(GameDataSet.CHARACTER_SLOTMAX);
				
				m_menuStack.removeAllElements();
				gotoModeSelect(false);
				m_menuId = 0;
				openMenu(1, "onRenewCharacterList(2)");
				gotoModeSelectNewGame();
				
				openMenu(500, "onRenewCharacterList(3)");
			}
			
			/* 全てメニューが出来上がったら表示 */
			endWaitDialog();
			m_msUnderDialog.Open();

			if(m_iGDS.isContinueGame())
			{
				Utilwl3d.log(2, "isContinueGame: true");
				
				int selectCharacterId = m_iGDS.getLastPlayedCharacter();
				int selectItem = -1;

                // The list is searched for the last played character. If the ID appears more than
                // once, the last match wins.
                if (selectCharacterId != -1 && m_charaSelData != null && m_charaSelData.m_charaSelList != null)
                {
                    for (int i = 0; i < m_charaSelData.m_charaSelList.Length; i++)
                    {
                        if ((m_charaSelData.m_charaSelList)[i] != null && (m_charaSelData.m_charaSelList)[i].m_characterId == selectCharacterId)
                        {
                            selectItem = i;
                        }
                    }
                }
				
				if(selectItem == -1)
				{
					// When no match is found, an account with a single slot and a single character
					// still resumes that character. Any other case cancels continuing and leaves
					// the selection screen in place.
					if(m_charaSelData.m_slotMax == 1 && m_iGDS.getMyCharacterNum() == 1)
					{
						selectItem = 0;
						selectCharacterId = m_charaSelData.m_charaSelList[selectItem].m_characterId;
					}
					else
					{
						m_iGDS.setContinueGame(false);
                        Utilwl3d.log(2, "isContinueGame: false. toSELECT");
                        Utilwl3d.log(2, "onRenewCharacterList end(1)");
                               
                        return;
					}
				}
				
				// Resuming a character that is not on the challenge map, while in challenge-map
				// mode and without a freshly created character, shows the precondition warning
				// instead.
				if((m_iGDS.isChallengeMapMode())
				   &&(m_iGDS.isContinueGame())
				   &&(m_charaSelData.m_charaSelList != null)
				   &&(m_isCharacterCreated == false)
				   &&(m_charaSelData.m_charaSelList[selectItem].m_isChallengeMap == false))
				{
					m_menuId = 0;
					
					m_iGDS.setContinueGame(false);
					Utilwl3d.log(2, "isContinueGame: false. toWARN_CHALLENGEMAP");
					
					m_menuId = 0;
					openMenu(1, "onRenewCharacterList(4)");
                    startDialogChallengeMap(GameDataSet.CHALLENGEMAP_PRECONDITION_STR);
                    setModeChrsel(CHRSEL_MODE.WARN_CHALLENGEMAP);
                    Utilwl3d.log(2, "onRenewCharacterList end(2)");
                       
                    return;
				}
				
				//
				//自動開始情報を上書きする
				//
				m_selParam = selectCharacterId;
				// The automatic pick overrides any manual selection before checkStartGame
				// validates it.
				m_selItem = selectItem;
				
				if(checkStartGame() == false)
				{
					m_iGDS.setContinueGame(false);
					Utilwl3d.log(2, "isContinueGame: false. checkStartGame. toSELECT");
					Utilwl3d.log(2, "onRenewCharacterList end(4)");

                    return;
                }

                startBySelectCharacterPrev();
				Utilwl3d.log(2, "isContinueGame: true. startBySelectCharacterPrev");
			}
			
			Utilwl3d.log(2, "onRenewCharacterList end");
		}
		
		public void recvCharacterCreateResult(byte[] bytes, int bytesLength)
		{
			// A null or empty reply is ignored completely, with no mode change and no dialog.
			if(bytes == null || bytesLength <= 0)
			{
				return;
			}
			
			// Without a pending create object the handler still runs, using a default result.
			if(m_charaCreateData == null)
			{
				onCharacterCreateResult();
				return;
			}
			
			// Reply layout: int32 result code, a string message, then an int32 ID of the new
			// character.
			BinaryAdapter istr = new BinaryAdapter(bytes, 0, bytesLength);
			m_charaCreateData.m_resultCode = istr.readInt32();
			m_charaCreateData.m_message = istr.readString();
			m_charaCreateData.m_createdCharacterId = istr.readInt32();
			onCharacterCreateResult();
		}
		
		private void onCharacterCreateResult()
		{
			// A fresh result replaces the previous one, so fields not copied keep their defaults.
			m_result = null;
			m_result = new ResultData();
			
			if(m_charaCreateData != null)
			{
				m_result.m_resultCode = m_charaCreateData.m_resultCode;
				m_result.m_message = m_charaCreateData.m_message;
				m_result.m_characterId = m_charaCreateData.m_createdCharacterId;
			}
			
			m_lastSelectCharacterId = -1;
			
			setModeChrsel(CHRSEL_MODE.CREATE_RESULT);
			
			// A non-negative code counts as success: the new ID is kept for later auto-selection
			// and the stored character-list cache is deleted.
			if(m_result.m_resultCode >= 0) // success
			{
				m_isCharacterCreated = true;
				m_createCharacterId = m_result.m_characterId;
				CharacterListManager.deleteStorageCharaSelData();
			}
			else // fail
			{
				m_isCharacterCreated = false;
				m_createCharacterId = -1;
				// Among failures, only code -4 also deletes the stored cache.
				if(m_result.m_resultCode == -4)
				{
					CharacterListManager.deleteStorageCharaSelData();
				}
			}
			
			endWaitDialog();
			// The dialog opened with ID 100 shows the server's message whether the request
			// succeeded or failed.
			startDialogMenuOk(100, m_result.m_message);
		}
		
		public void recvCharacterDeleteResult(byte[] bytes, int bytesLength)
		{
			if(bytes == null || bytesLength <= 0)
			{
				return;
			}
			
			if(m_charaDeleteData == null)
			{
				onCharacterDeleteResult();
				return;
			}
			
			// Same layout as the create reply, but the deleted ID is read without being copied
			// into m_result.
			BinaryAdapter istr = new BinaryAdapter(bytes, 0, bytesLength);
			m_charaDeleteData.m_resultCode = istr.readInt32();
			m_charaDeleteData.m_message = istr.readString();
			m_charaDeleteData.m_deletedCharacterId = istr.readInt32();
			onCharacterDeleteResult();
		}
		
		private void onCharacterDeleteResult()
		{
			m_result = null;
			m_result = new ResultData();
			
			if(m_charaDeleteData != null)
			{
				m_result.m_resultCode = m_charaDeleteData.m_resultCode;
				m_result.m_message = m_charaDeleteData.m_message;
			}
			
			m_lastSelectCharacterId = -1;
			
			setModeChrsel(CHRSEL_MODE.DELETE_RESULT);
			
			endWaitDialog();
			startDialogMenuOk(MDID_DELETE_RESULT, m_result.m_message);
		}
		
		public void recvCharacterSelectResult(byte[] bytes, int bytesLength)
		{
			if(bytes == null || bytesLength <= 0)
			{
				return;
			}
			
			if(m_charaSelectData == null)
			{
				onCharacterSelectResult();
				return;
			}
			
			// The fixed part is read in order: code, message, character ID, gs ID, area warp ID,
			// zone ID and zone name.
			BinaryAdapter istr = new BinaryAdapter(bytes, 0, bytesLength);
			
			m_charaSelectData.m_resultCode = istr.readInt32();
			m_charaSelectData.m_message = istr.readString();
			m_charaSelectData.m_selectedCharacterId = istr.readInt32();
			m_charaSelectData.m_gsId = istr.readInt32();
			m_charaSelectData.m_areaWarpId = istr.readInt32();
			m_charaSelectData.m_zoneId = istr.readInt32();
			m_charaSelectData.m_zoneName = istr.readString();
			
			// The trailing fields are optional and read only while bytes remain, in this order. A
			// missing challenge flag keeps its previous value, a missing image ID becomes 0 and a
			// missing hash becomes an empty string.
			if(istr.leftSize() > 0)
			{
				m_charaSelectData.m_isChallengeMap = istr.readInt8() == 1;
			}
			
			if(istr.leftSize() > 0)
			{
				m_charaSelectData.m_zoneImageId = istr.readInt32();
			}
			else 
			{
				m_charaSelectData.m_zoneImageId = 0;
			}
			
			if (istr.leftSize() > 0) 
			{
				m_charaSelectData.m_hash = istr.readString8();
			}
			else 
			{
				m_charaSelectData.m_hash = new String("");
			}
			
			onCharacterSelectResult();
		}
    }
}

/*
 * Draws the character-selection backgrounds and the new-game menu, handles the name-entry text
 * input handshake, registers downloaded common resources, lays out the character-creation list
 * slider, spins the 3D character preview, and runs the chat-type and server-list sub-windows. Text
 * input is a two-step exchange: checkInputText consumes the one-shot m_requestInputKey flag to
 * start entry, and resultInputText later stores the name or sets the cancel flag. Server choice
 * starts in makeChatTypeListWindow, which fills m_subWindowMenu and m_subWindow;
 * chatTypeSelectProceed then runs each frame and either applies a chat type or opens
 * makeServerListWindow, whose window serverSelectListProceed drives. loadServerInfo copies a
 * chosen server's connection data into m_iGDS and static GameDataSet fields. Orientation changes
 * go through rotateSetting to baseSetPosition, which re-runs every layout routine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using drawLib;
namespace mainMode
{
	public partial class ModeCharaSel2 : IMainMode, observer.IInputTextObserver, util.IResourceManagerObserver
	{
        /// <summary>
		/// 新規ゲーム開始ボタンだけを表示するメニューを作る
		/// </summary>
        private void drawOfSelectNewGameMode()
        {
            drawLib.Graphics iGraphics = m_iGraphics;
            // Adds 3 to the GuiManager base priority before any sprite of this menu is queued.
            priAdd();
            GuiManager.setColor(drawLib.Graphics.getColorOfRGB(55, 35, 8));
            int screenWidth = miveVan.LayoutObject.ScreenWidth;
			int screenHeight = miveVan.LayoutObject.ScreenHeight;
            wrap.Image image = null;
            int bgIndex = 0;
            // image starts null and bgIndex is fixed at 0, so this always takes m_bgImage[0] when
            // that slot is loaded; m_bgImage is indexed without a null check, so the array itself
            // must exist.
            if (image == null && m_bgImage[bgIndex] != null)
            {
                image = m_bgImage[bgIndex].getImage();
            }
            if (image != null)
            {
                int width = image.getWidth();
                int height = image.getHeight();
                int drawWidth = screenWidth;
                int drawHeight = screenHeight;
                float scale = 1f;
                // In portrait only the height is matched, so the image width may end up narrower
                // than the screen. In landscape the width is matched first, and the height is used
                // instead if that leaves a gap. Example at 1280x720 with a 2000x500 image: scale
                // 0.64 gives height 320 < 720, so scale becomes 1.44.
                if (drawWidth < drawHeight)
                {
                    scale = (float)drawHeight / height;
                }
                else
                {
                    scale = (float)drawWidth / width;
                    int fitHeight = (int)Math.Ceiling(height * scale);
                    if (fitHeight < drawHeight)
                    {
                        scale = (float)drawHeight / height;
                    }
                }
                // Ceiling keeps the drawn size from rounding below the screen edge; continuing the
                // 2000x500 example, this gives 2880x720.
                drawWidth = (int)Math.Ceiling(width * scale);
                drawHeight = (int)Math.Ceiling(height * scale);
                // Centers the image. Negative offsets crop both sides evenly, e.g. (1280 - 2880) /
                // 2 = -800.
                int drawX = (screenWidth - drawWidth) / 2;
                int drawY = (screenHeight - drawHeight) / 2;
                // The whole source image is drawn at priority 1, below the buttons drawn after it.
                miveVan.SpriteObject spriteObject = GuiManager.drawScaledImageDirect(image, drawX, drawY, drawWidth, drawHeight, 0, 0, image.getWidth(), image.getHeight(), 1);
                // All three colour channels are set to 0.9 instead of 1, so the background is
                // drawn slightly dimmer than its source.
                spriteObject.col_r = 0.9f;
                spriteObject.col_g = 0.9f;
                spriteObject.col_b = 0.9f;
            }
            // The new-game button is always enabled here; the other two buttons are enabled only
            // inside the checks below.
            m_buttonEnter[ENTERBUTTON_SELECT_NEWGAME].setEnable(true);
            // Centers message 1869 on the button base image width; see getCenteringOffsetX.
            int textOfsX = getCenteringOffsetX(util.Util.getGameMessage(1869), GuiImageIndex.IMAGE_NO.CHARAMAKE_BUTTON_BASE);
            m_buttonEnter[ENTERBUTTON_SELECT_NEWGAME].msgDraw(util.Util.getGameMessage(1869), drawLib.Graphics.getColorOfRGB(255, 255, 128), textOfsX, 15, 12);
            m_buttonEnter[ENTERBUTTON_SELECT_NEWGAME].imageDrawButton(GuiImageIndex.IMAGE_NO.CHARAMAKE_BUTTON_BASE, 0, 0, 9);
            // The transfer and login buttons exist only when account data transfer is in use.
            if (misaRex.CAccountDataTransferWindow.useAccountDataTransfer())
            {
                // The transfer button also needs a migration URL and the app language to be
                // exactly "ja". The login button below depends only on the outer check.
                if (m_iGDS.strMigrationURL != null && util.BootOption.getAppliLanguage().CompareTo("ja") == 0)
                {
                    // データ引き継ぎボタン(日本語限定)
                    textOfsX = getCenteringOffsetX(util.Util.getGameMessage(1862), GuiImageIndex.IMAGE_NO.CHARAMAKE_BUTTON_BASE);
                    m_buttonEnter[ENTERBUTTON_CASE_DATA_TRANSFER2].msgDraw(util.Util.getGameMessage(1862), drawLib.Graphics.getColorOfRGB(255, 255, 255), textOfsX, 15, 12);
                    m_buttonEnter[ENTERBUTTON_CASE_DATA_TRANSFER2].imageDrawButton(GuiImageIndex.IMAGE_NO.CHARAMAKE_BUTTON_BASE, 0, 0, 9);
                    m_buttonEnter[ENTERBUTTON_CASE_DATA_TRANSFER2].setEnable(true);
                }
                //「おひさしぶり」ボタン
                textOfsX = getCenteringOffsetX(util.Util.getGameMessage(1868), GuiImageIndex.IMAGE_NO.CHARAMAKE_BUTTON_BASE);
                m_buttonEnter[ENTERBUTTON_CASE_LOGIN].msgDraw(util.Util.getGameMessage(1868), drawLib.Graphics.getColorOfRGB(255, 255, 255), textOfsX, 15, 12);
                m_buttonEnter[ENTERBUTTON_CASE_LOGIN].imageDrawButton(GuiImageIndex.IMAGE_NO.CHARAMAKE_BUTTON_BASE, 0, 0, 9);
                m_buttonEnter[ENTERBUTTON_CASE_LOGIN].setEnable(true);
            }
        }

		/// <summary>
		/// ボタンにメッセージを表示する
		/// </summary>
		private void drawMessageButton(int buttonNumber, int msgIdx)
		{
			// Builds a three-part button around x = 0: left cap, stretched centre, right cap. The
			// centre width follows the message measured in FONT_TINY.
			drawLib.Font font = wl3d.Utilwl3d.FONT_TINY;
			int drawX = 0;
            int drawY = 0;
			// isOn is never set to true, so the non-ON images are always chosen.
			bool isOn = false;
            wrap.String msg = util.Util.getGameMessage(msgIdx);
            int textWidth = font.getBBoxWidth(msg);
			// The left cap is drawn at minus its own width, so its right edge meets x = 0 where
			// the centre starts.
			drawX = -GuiImage.getW(GuiImageIndex.IMAGE_NO.BTN_CREATE_ACCOUNT_LEFT);
			m_buttonEnter[buttonNumber].imageDraw(isOn ? GuiImageIndex.IMAGE_NO.BTN_CREATE_ACCOUNT_LEFT_ON : GuiImageIndex.IMAGE_NO.BTN_CREATE_ACCOUNT_LEFT, drawX, drawY, 17);
			drawX += GuiImage.getW(GuiImageIndex.IMAGE_NO.BTN_CREATE_ACCOUNT_LEFT);
			m_buttonEnter[buttonNumber].msgCenterDraw(msg, drawLib.Graphics.getColorOfRGB(255, 255, 255), drawX, drawY, 18, 1f);
			m_buttonEnter[buttonNumber].drawScaledImage(isOn ? GuiImageIndex.IMAGE_NO.BTN_CREATE_ACCOUNT_CENTER_ON : GuiImageIndex.IMAGE_NO.BTN_CREATE_ACCOUNT_CENTER, drawX, drawY, 17);
			// The right cap starts where the text ends. Example: left cap 20 px and text 100 px
			// put the caps at -20 and 100.
			drawX += textWidth;
			m_buttonEnter[buttonNumber].imageDraw(isOn ? GuiImageIndex.IMAGE_NO.BTN_CREATE_ACCOUNT_RIGHT_ON : GuiImageIndex.IMAGE_NO.BTN_CREATE_ACCOUNT_RIGHT, drawX, drawY, 17);
		}

		/// <summary>
		/// 右矢印表示
		/// </summary>
		private void drawNaviArrow(int x, int y, int pri)
		{
			// m_ofsNaviArrow counts in thousandths of a pixel and climbs toward 16000, then snaps
			// to 0, so the arrow slides about 16 px to the right and jumps back.
			if (this.m_ofsNaviArrow < 16000)
			{
				// The cast truncates before doubling. At 60 fps, (int)(16000 / 60) = 266, so the
				// step is 532; after 31 frames the value reaches 16492, and the next call resets
				// it.
				this.m_ofsNaviArrow += (int)(16000f * Time.deltaTime) * 2;
			}
			else
			{
				this.m_ofsNaviArrow = 0;
			}
			// Dividing by 1000 turns the accumulated value into a pixel offset of 0 to about 16.
			GuiManager.drawImage(GuiImageIndex.IMAGE_NO.MAIN_ARROW_RIGHT, x + this.m_ofsNaviArrow / 1000, y, pri);
		}

		/// <summary>
		/// 名前入力処理終了
		/// </summary>
		public void clearInputRequest()
		{
			// Once the flag is cleared, checkInputText stops answering input requests until
			// something sets it again.
			m_requestInputKey = false;
		}

		/// <summary>
		/// テキスト入力要求がきたときの処理を行います 
		/// </summary>
		/// <param name="imeParam">入力データ</param>
		/// <returns>テキスト入力要求処理を行ったかどうか</returns>
		public bool checkInputText(util.ImeParam imeParam)
		{
			// Requests are only answered while the game mode is CHARASEL2 and m_iGDS exists;
			// otherwise false lets other observers handle the request.
			if (this.m_iGDS == null || this.m_iGDS.getGameMode() != misaRex.GameDataSet.GAMEMODE.CHARASEL2)
			{
				return false;
			}
			// m_requestInputKey is a one-shot request flag. Clearing it below keeps the same
			// request from opening input twice.
			if (m_requestInputKey)
			{
				wrap.String defStrDef = util.Util.getGameMessage(1573);
				// CREATENAME_INPUT_TEXT_ID is passed here so resultInputText can recognise the
				// reply. The current m_menuCreateName is the starting text and message 1573 is the
				// default string.
				imeParam.initParam(CREATENAME_INPUT_TEXT_ID, 0, 8, false, 0, 0, m_menuCreateName, defStrDef, false);
				clearInputRequest();
				return true;
			}
			return false;
		}

		/// <summary>
		/// テキスト入力処理結果を受け取る関数。入力要求を出した後にコールされます。
		/// </summary>
		/// <param name="result">テキスト入力結果</param>
		/// <param name="id">テキスト入力時に渡したid</param>
		/// <param name="param">テキスト入力時に渡したparam</param>
		/// <param name="text">入力した文字列のString</param>
		public void resultInputText(bool result, int id, int param, wrap.String text)
		{
			// Results for any other id are ignored, so unrelated input sessions never change the
			// name.
			if (id == CREATENAME_INPUT_TEXT_ID)
			{
				if (result)
				{
					// The text is copied into a new wrap.String, so m_menuCreateName holds its own
					// instance of the entered name.
					m_menuCreateName = new wrap.String(text);
				}
				else
				{
					// On cancel the previous name is kept and only m_TextInputCancel records the
					// cancellation.
					m_TextInputCancel = true;
				}
				// Both success and cancel end the input session.
				m_TextInputActive = false;
			}
		}

		/// <summary>
		/// リソース準備完了の通知
		/// </summary>
		/// <param name="id">id</param>
		/// <param name="idList">id</param>
		/// <param name="datas">調整済みデータ</param>
		public void resourcesReady(int id, util.ResourceIdDataSet[] idList, miveVan.IDownloadResource[] datas)
		{
			util.CommonResourceManager commonResourceManager = util.CommonResourceManager.getInstance();
			// Only the DLREQID_COMMON batch is processed; other ids are only logged.
			if (id == DLREQID_COMMON)
			{
				List<util.ResourceIdDataSet> errorIdList = new List<util.ResourceIdDataSet>();
				// idList and datas are read as parallel arrays, so datas must be at least as long
				// as idList. A null entry counts as a failed download.
				for (int i = 0; i < idList.Length; i++)
				{
					if (datas[i] == null)
					{
						errorIdList.Add(idList[i]);
						wl3d.Utilwl3d.log(4, "download error " + idList[i].getId());
					}
					else
					{
						try
						{
							util.ResourceIdDataSet resourceIdDataSet = idList[i];
							// A resource flagged as an asset bundle but carrying no bundle is
							// treated as failed and is not registered.
							if (datas[i].isAssetBundle && datas[i].assetBundle == null)
							{
								wl3d.Utilwl3d.log(4, "ModeCharaSel2.resourcesReady: id=" + resourceIdDataSet.getId() + " assetBundle is null");
                                errorIdList.Add(idList[i]);
                            }
                            else
                            {
								// Each good resource is registered first. It is then written to
								// the cache keyed by its id string, except when it is already a
								// CacheResourceInfo.
								commonResourceManager.registerCommonResource(datas[i]);
								if (!(datas[i] is miveVan.CacheResourceInfo))
								{
									miveVan.CacheLib.caching(datas[i].getbyte, resourceIdDataSet.getId().ToString(), true);
								}
							}
                        }
                        catch (Exception ex)
						{
							// Any exception during registration or caching marks the id as failed
							// and removes whatever was registered for it, so the common resource
							// set does not keep a half-added entry.
							errorIdList.Add(idList[i]);
							commonResourceManager.removeCommonResources(new util.ResourceIdDataSet[] { idList[i] }, "ModeCharaSel2.resourcesReady");
							wl3d.Utilwl3d.log(4, "download error " + idList[i].getId() + " e=" + ex);
						}
					}
				}
				// m_errorCommonIdSet is replaced by this call's failures, and is an empty array
				// when every item succeeded.
				this.m_errorCommonIdSet = errorIdList.ToArray();
            }
			else
			{
				wl3d.Utilwl3d.log(4, "ModeCharaSel.resourcesReady() id=" + id);
			}
		}

		/// <summary>
		/// 外部から削除要求されたときの処理
		/// </summary>
		/// <param name="id">id</param>
		/// <param name="idList">削除対象データ</param>
		public void requestDeleted(int id, util.ResourceIdDataSet[] idList)
		{
		}

		/// <summary>
		/// unity側から呼ばれた時に使用するドローしなきゃいけない順序が変わるので専用にパラメータとか調整して作っています
		/// </summary>
		private void unity_drawBG(drawLib.Graphics g, GuiImageIndex.IMAGE_NO title, int baseOfsX, int baseOfsY, bool back)
		{
			// priorityOffset is 0, so it adds nothing to the priorities below. The title, red
			// strip and text still stack at 15, 17 and 18 above the background at 1.
			int priorityOffset = 0;
			GuiManager.setColor(drawLib.Graphics.getColorOfRGB(55, 35, 8));
			int scrWF;
			int fWinOfsY;
			int sldWinY;
			int scrHF;

			//（背景の）画面サイズを取得する
			int screenWidth = miveVan.LayoutObject.ScreenWidth;
			int screenHeight = miveVan.LayoutObject.ScreenHeight;
			// Portrait and landscape use different offsets for the preview touch area. In both
			// orientations scrWF and scrHF come from the layout anchors, with scrHF one pixel
			// higher.
			if (IsRotateScreenNormal())
			{
				fWinOfsY = 0;
				sldWinY = 10;
                scrWF = miveVan.LayoutObject.AnchorOfsLeft;
				scrHF = -1 + miveVan.LayoutObject.AnchorOfsTop;
				if (m_3DCharaTouchRect != null)
				{
					// Portrait touch area: x = nPosX - 20 and y = nPosY + 50, with 1.5 times the
					// image width. The landscape branch instead uses x = nPosX + 153 and y = nPosY
					// - 76. m_challengeMapMode1 is used only when m_3DCharaTouchRect exists.
					m_3DCharaTouchRect.setPos(m_challengeMapMode1.nPosX + fWinOfsY - 20, m_challengeMapMode1.nPosY + sldWinY + 40, (int)(GuiImage.getW(m_challengeMapMode1.imageNb) * 1.5), GuiImage.getH(m_challengeMapMode1.imageNb));
				}
			}
			else
			{
				fWinOfsY = 103;
				sldWinY = -76;
				scrWF = miveVan.LayoutObject.AnchorOfsLeft;
				scrHF = -1 + miveVan.LayoutObject.AnchorOfsTop;
				if (m_3DCharaTouchRect != null)
				{
					m_3DCharaTouchRect.setPos(m_challengeMapMode1.nPosX + fWinOfsY + 50, m_challengeMapMode1.nPosY + sldWinY, (int)(GuiImage.getW(m_challengeMapMode1.imageNb) * 1.5), GuiImage.getH(m_challengeMapMode1.imageNb));
				}
			}

			int bgIndex;
			wrap.Image image = null;
			// Challenge-map mode always uses m_bgImage[1]. Otherwise the selected character's own
			// background is preferred, with m_bgImage[0] as the fallback.
			if (m_iGDS.isChallengeMapMode())
			{
				bgIndex = 1;
			}
			else
			{
				bgIndex = 0;
				int charaIndex = -1;
				if (m_charaSelData != null && m_charaSelData.m_charaSelList != null)
				{
					for (int j = 0; j < m_charaSelData.m_charaSelList.Length; j++)
					{
						// Takes the first list entry whose character id matches. charaIndex stays
						// -1 when there is no match or no list, which forces the fallback.
						if (m_currentSelCharaId == m_charaSelData.m_charaSelList[j].m_characterId)
						{
							charaIndex = j;
							break;
						}
					}
				}
				// The bounds check keeps a character list longer than m_charaBgImage from indexing
				// past it.
				if (m_charaBgImage != null && (charaIndex >= 0 && charaIndex < m_charaBgImage.Length) && m_charaBgImage[charaIndex] != null)
				{
					image = m_charaBgImage[charaIndex].getImage();
				}
			}
			// The fallback also covers a character background slot that exists but is not loaded
			// yet.
			if (image == null && m_bgImage[bgIndex] != null)
			{
				image = m_bgImage[bgIndex].getImage();
			}
			if (image != null)
			{
				
				int width = image.getWidth();
				int height = image.getHeight();
				int drawWidth = screenWidth;
				int drawHeight = screenHeight;
				float scale = 1f;
				// Uses the same cover-and-center scaling as the new-game menu: fit the height in
				// portrait, and in landscape fit the width unless that leaves a vertical gap.
				if (drawWidth < drawHeight)
				{
					scale = (float)drawHeight / height;
				}
				else
				{
					scale = (float)drawWidth / width;
					int fitHeight = (int)Math.Ceiling(height * scale);
					if (fitHeight < drawHeight)
					{
						scale = (float)drawHeight / height;
					}
				}
				drawWidth = (int)Math.Ceiling(width * scale);
				drawHeight = (int)Math.Ceiling(height * scale);
				int drawX = (screenWidth - drawWidth) / 2;
				int drawY = (screenHeight - drawHeight) / 2;
				miveVan.SpriteObject spriteObject = GuiManager.drawScaledImageDirect(image, drawX, drawY, drawWidth, drawHeight, 0, 0, image.getWidth(), image.getHeight(), priorityOffset + 1);
				spriteObject.col_r = 0.9f;
				spriteObject.col_g = 0.9f;
				spriteObject.col_b = 0.9f;
			}

			//上部タイトル画像: 「キャラクター作成」
			if (title == GuiImageIndex.IMAGE_NO.CHRMAKE_CHARA_MAKE)
			{
                GuiImageIndex.IMAGE_NO tImage = GuiImageIndex.IMAGE_NO.CHARAMAKE_TITLE_BASE;
				int titleH = GuiImage.getH(tImage);
                // The band spans the virtual width plus the left anchor offset on both sides, plus
                // 2 px. Example: width 480 with scrWF = -40 gives 562 px starting at x = -40.
                int titleW = miveVan.LayoutObject.VirtualScrWidth + -scrWF * 2 + 2;
                int titleScrH = titleH;
				if (IsRotateScreenNormal())
				{
					// In portrait the band is taller by one slider interval.
					titleScrH += SLIDER_LIST_INTERVAL;
				}
                GuiManager.drawScaledImage(tImage, scrWF, scrHF, titleW, titleScrH, priorityOffset + 15);

				if (IsRotateScreenNormal())
				{
					int imgH = GuiImage.getH(GuiImageIndex.IMAGE_NO.CHARASEL_NAME_BASE_RED);
                    // In portrait the red name strip is stretched to 80 px wider than the band; in
                    // landscape it is drawn at its natural size.
                    drawLib.DrawUtility.drawLineHW(GuiImageIndex.IMAGE_NO.CHARASEL_NAME_BASE_RED, scrWF, scrHF, titleW + 80, imgH, priorityOffset + 16 + 1);
                }
                else
                {
                    GuiManager.drawImage(GuiImageIndex.IMAGE_NO.CHARASEL_NAME_BASE_RED, scrWF, scrHF, priorityOffset + 16 + 1);
                }
                GuiManager.setColor(drawLib.Graphics.getColorOfRGB(255, 255, 0));
                // Message 1574 is drawn in yellow, inset 30 px right and 15 px down from the band
                // origin.
                GuiManager.drawString(util.Util.getGameMessage(1574), scrWF + 30, scrHF + 15, priorityOffset + 16 + 2);
			}
		}

		/// <summary>
		/// シンプルマップスタート確認後、ゲームを開始する処理
		/// </summary>
		private void simpleMapAskCheckAndStartGame()
		{
			// The game starts only if checkStartGame agrees; otherwise nothing happens this call.
			if (checkStartGame())
			{
				startBySelectCharacterPrev();
			}
		}

		/// <summary>
		/// キャラクター作成画面の項目を切り替え、リストスライダーを設定
		/// </summary>
		/// <param name="num"></param>
		private void newCharCaseChangea(int num)
		{
			// The order matters. The slide object is rebuilt first, so setup binds to the new one.
			// m_newCharCase is set before listSliderSetPotion, because that method picks its
			// layout from it.
			clrBaseSlideObject();
			m_newCharCase = num;
			listSliderSetPotion();
            m_listSlider.clickSet(40, 20);
			// The third setup argument depends on the case: 1 for case 0, 2 for case 1, and 4 for
			// case 2 and above. Case 0 always has exactly one item. Other cases take their count
			// from m_menuCreateData[num], which must exist for that index.
			switch (num)
			{
			case 0:
                m_listSlider.setup(m_baseSlideObject, 1, 1);
                break;
			case 1:
                m_listSlider.setup(m_baseSlideObject, m_menuCreateData[num].Length, 2);
                break;
			case 2:
                m_listSlider.setup(m_baseSlideObject, m_menuCreateData[num].Length, 4);
                break;
			default:
                m_listSlider.setup(m_baseSlideObject, m_menuCreateData[num].Length, 4);
                break;
			}
			// Arrow positions are set last, after setup has created the slider layout.
			listSliderButtonSetPotion();
		}

		/// <summary>
		/// キャラクター作成画面で性別選択する画面に移動する事前処理
		/// </summary>
		private void newCharCaseSexSelect()
		{
			// Same sequence as case 1 of newCharCaseChangea, but the item count comes from the
			// MCID_SEX row and listSliderButtonSetPotion is not called.
			clrBaseSlideObject();
			this.m_newCharCase = 1;
			this.listSliderSetPotion();
			this.m_listSlider.clickSet(40, 20);
            m_listSlider.setup(m_baseSlideObject, m_menuCreateData[MCID_SEX].Length, 2);
        }

        /// <summary>
        /// キャラクター作成画面でプリセット選択する画面に移動する事前処理
        /// </summary>
        private void newCharCasePresetSelect()
        {
            clrBaseSlideObject();
            // The preset screen uses case 6 with 5 as the third setup argument, and also skips the
            // arrow repositioning.
            m_newCharCase = 6;
            listSliderSetPotion();
            m_listSlider.clickSet(40, 20);
            m_listSlider.setup(m_baseSlideObject, m_menuCreateData[6].Length, 5);
        }

        /// <summary>
		/// リストビュー表示場所設定
		/// </summary>
		private void listSliderSetPotion()
		{
			// Does nothing before the slider exists, so it is harmless when called from
			// baseSetPosition at any time.
			if (this.m_listSlider == null)
			{
				return;
			}
			int ofsX;
			int ofsY;
			int extraOfsY;
			int rowSpacing;
			// Portrait uses no shifts and the standard interval. Landscape moves the list 20 px
			// right and 90 px up, with a further 30 px up for cases 0 and 1 and 12 px spacing
			// elsewhere.
			if (IsRotateScreenNormal())
			{
				ofsX = 0;
				ofsY = 0;
				extraOfsY = 0;
				rowSpacing = SLIDER_LIST_INTERVAL;
			}
			else
			{
				ofsX = 20;
				ofsY = -90;
				extraOfsY = -30;
				rowSpacing = 12;
			}
			// The visible height grows with the spacing: 302 px in landscape, and 290 plus
			// SLIDER_LIST_INTERVAL in portrait.
			int sliderHeight = 290 + rowSpacing;
            // Cases 1 and 0 sit 82 and 100 px lower and always keep SLIDER_LIST_INTERVAL spacing.
            // Example, landscape case 0: y = m_windowPosY + SLIDER_OFFSET_Y + 100 - 90 - 30.
            if (this.m_newCharCase == 1)
			{
				m_listSlider.areaSet(m_windowPosX + ofsX, m_windowPosY + SLIDER_OFFSET_Y + 82 + ofsY + extraOfsY,
                    CHARCREATEBUTTON_SIZE_X, sliderHeight, CHARCREATEBUTTON_SIZE_X, 50);
                m_listSlider.spaceSet(SLIDER_LIST_INTERVAL);
            }
			else if (m_newCharCase == 0)
			{
				this.m_listSlider.areaSet(this.m_windowPosX + ofsX, this.m_windowPosY + ModeCharaSel2.SLIDER_OFFSET_Y + 100 + ofsY + extraOfsY, CHARCREATEBUTTON_SIZE_X, sliderHeight, CHARCREATEBUTTON_SIZE_X, 50);
                this.m_listSlider.spaceSet(SLIDER_LIST_INTERVAL);
            }
            else
			{
				m_listSlider.areaSet(m_windowPosX + ofsX, m_windowPosY + SLIDER_OFFSET_Y + ofsY, CHARCREATEBUTTON_SIZE_X, sliderHeight, CHARCREATEBUTTON_SIZE_X, 50);
                m_listSlider.spaceSet(rowSpacing);
            }
		}

		/// <summary>
		/// 左右矢印のオフセット設定
		/// </summary>
		private void listSliderButtonSetPotion()
		{
			if (m_listSlider == null)
			{
				return;
			}
			// Arrow 0 is placed the same in both orientations. Only arrow 1's third value changes:
			// 345 in portrait, 285 in landscape.
			if (IsRotateScreenNormal())
			{
				m_listSlider.buttonSetPos(0, 147, -10, true, true);
				m_listSlider.buttonSetPos(1, 147, 345, true, true);
			}
			else
			{
				m_listSlider.buttonSetPos(0, 147, -10, true, true);
				m_listSlider.buttonSetPos(1, 147, 285, true, true);
			}
		}

		/// <summary>
		/// ベースオブジェクトの初期化
		/// </summary>
		private void clrBaseSlideObject()
		{
			// Nothing is created when m_baseSlideObject is null, so the slider setup that follows
			// gets null in that case.
			if (this.m_baseSlideObject != null)
			{
				// Children are released before the object is hidden and released itself; the field
				// is then replaced with a fresh LayoutObject.
				this.m_baseSlideObject.releaseWithChild();
				this.m_baseSlideObject.setDispFlag(0, false, false);
				this.m_baseSlideObject.release();
				this.m_baseSlideObject = null;
				this.m_baseSlideObject = new miveVan.LayoutObject();
				// With rotation off the object is centered for a fixed 480x800 layout. With
				// rotation on, baseSetPosition places it and also re-lays out every other piece.
				if (!miveVan.ResolutionSetting.RotateONOFFCheck())
				{
					int x = (int)miveVan.LayoutObject.getCenterPositionX(480, true);
					int y = (int)miveVan.LayoutObject.getCenterPositionY(800, true);
					this.m_baseSlideObject.setPosition(x, y);
				}
				else
				{
					this.baseSetPosition();
				}
            }
		}

		/// <summary>
		/// priority追加
		/// </summary>
		private void priAdd()
		{
			GuiManager.addBasePriority(3);
		}

		/// <summary>
		/// 背景描画
		/// </summary>
		private void fillRectBack(int posx, int posy, int posw, int posh)
		{
			// The rectangle is queued at priority 0, and fastDraw is turned off on its sprite.
			miveVan.SpriteObject spriteObject = GuiManager.fillRect(posx, posy, posw, posh, 0);
			spriteObject.fastDraw = false;
		}

		/// <summary>
		/// 平均値計算
		/// </summary>
		/// <returns>計算結果</returns>
		private float averageF(float[] src)
		{
			// Null or empty input returns 0 instead of dividing by zero. Example: {1, 2, 6} sums
			// to 9 and returns 3.
			if (src == null || src.Length <= 0)
			{
				return 0f;
			}
			float sum = 0f;
			for (int i = 0; i < src.Length; i++)
			{
				sum += src[i];
			}
			return sum / src.Length;
		}

		/// <summary>
		/// 3Dキャラ表示、ドラッグ(左右ルーレット)での回転処理
		/// </summary>
		private void charViewTurn()
		{
			if (this.m_charaView != null)
			{
                // playRL2 gives this frame's drag rotation; 0 means no drag movement this frame.
                float speed = this.m_charTurn.playRL2(true);

                // ドラッグ終了直前の角速度を逃し、ドラッグ終了直後の角速度に反映させる
                if (m_charTurn.m_SlidFlag)
                {
                    // ドラッグ中は都度記録を更新し、ドラッグ終了直後に値を反映させる
                    m_3DCharaRotateStopTime = wrap.JavaSystem.currentTimeMillisStatic();
                    // While sliding, the latest time and eight times the drag delta are stored, so
                    // the last drag before release becomes the spin speed in degrees per second.
                    m_3DCharaRotateSpd = speed * 8;
                }


                if (speed != 0f)
                {
                    // ドラッグ中は指の移動速度に合わせて角度変化(投げ上げるための速度を記録)
                    float tmp = speed;
                    // The larger of the drag delta and one frame of stored spin is applied.
                    // Example: speed 2 with spin 16 at dt 0.016 gives 0.256, so 2 is used.
                    float newRotModelY = m_3DCharaRotateSpd * Time.deltaTime;

                    if (Math.Abs(tmp) < Math.Abs(newRotModelY))
                    {
                        tmp = newRotModelY;
                    }
                    // The C# remainder keeps the sign, so the angle stays between -360 and 360
                    // rather than in 0 to 360.
                    this.m_charaView.m_rotModelY = (this.m_charaView.m_rotModelY + tmp) % 360f;
                }
                else
                {
                    //プレビューをタッチしていたらアイドルモーション開始する
                    if (this.m_charTurn.Touched)
					{
                        // A touch that does not move the model starts motion 0.
                        changeCharaMotion(0);
                    }
                    //ドラッグ終了後に角速度(回転速度)の値が残っていたなら、適用する。
                    if (!m_charTurn.m_SlidFlag)
                    {
                        if (Math.Abs(m_3DCharaRotateSpd) > 0)
                        {
                            // After release the stored spin keeps turning the model, capped at 180
                            // degrees per second. Example: spin 400 at dt 0.02 gives 8, clamped to
                            // 3.6.
                            this.m_charaView.m_rotModelY += Mathf.Clamp(m_3DCharaRotateSpd * Time.deltaTime, -Time.deltaTime * 180f, Time.deltaTime * 180f);
                            this.m_charaView.m_rotModelY %= 360f;
                        }
                        else if (m_3DCharaAutoRotateEnable && wrap.JavaSystem.currentTimeMillisStatic() - m_3DCharaRotateStopTime >= CHARA_ROTATE_STOP_INTERVAL)
                        {
                            m_3DCharaRotateSpd = 36f;
                        }
                        //一定時間何もなければ自動回転に切り替える。
                    }
                }
                // The matrix is rebuilt every call, even when the angle did not change.
                this.m_charaView.updateMatrix();
            }
		}

		/// <summary>
		/// 中央表示のずれ修正計算
		/// </summary>
		/// <returns>ずれ修正数値</returns>
		public int getCenteringOffsetX(wrap.String str, GuiImageIndex.IMAGE_NO imgNum)
		{
			drawLib.Font font = wl3d.Utilwl3d.FONT_TINY;
			int offsetX = 0;
            // Returns half the free space of the image width. Example: a 200 px image with 120 px
            // text gives 40. Integer division rounds toward zero, and the result is negative when
            // the text is wider than the image.
            offsetX = GuiImage.getW(imgNum);
			int textWidth = font.getBBoxWidth(str);
			offsetX = (offsetX - textWidth) / 2;
			return offsetX;
		}

		/// <summary>
		/// チップ描画フラグのの取得
		/// </summary>
		public bool getTipsDrawFlag()
		{
			return m_tipsDrawFlag;
		}


		/// <summary>
		/// 縦長画面か判定します
		/// </summary>
		/// <returns>縦長画面判定結果</returns>
		public bool IsRotateScreenNormal()
		{
			return miveVan.ResolutionSetting.RotateScreenNormal();
		}

		/// <summary>
		/// 座標設定
		/// </summary>
		public void baseSetPosition()
		{
			int x = 0;
			int y = 0;
			float scale = 1f;
			// Centers a 480x800 virtual layout in portrait and 800x480 in landscape. The scale is
			// always 1.
			if (IsRotateScreenNormal())
			{
				x = (int)miveVan.LayoutObject.getCenterPositionX(480, true);
				y = (int)miveVan.LayoutObject.getCenterPositionY(800, true);
			}
			else
			{
				x = (int)miveVan.LayoutObject.getCenterPositionX(800, true);
				y = (int)miveVan.LayoutObject.getCenterPositionY(480, true);
			}
			if (this.m_baseObject != null)
			{
				this.m_baseObject.setScale(scale, scale);
				this.m_baseObject.setPosition(x, y);
            }
			if (this.m_baseSlideObject != null)
			{
				this.m_baseSlideObject.setScale(scale, scale);
				this.m_baseSlideObject.setPosition(x, y);
			}
			// Each dependent layout routine is re-run, so buttons, slider, arrows and preview all
			// pick up the current orientation.
			this.ButtonCharaSetPotion();
			this.ButtonEnterSetPotion(false);
			this.listSliderSetPotion();
			this.listSliderButtonSetPotion();
			this.charViewTurnSetPosition();
			if (this.m_menuBaseObj != null)
			{
				//右側設定のサブウィンドウを縦持ちにした場合の表示領域中心に持ってくる
				this.m_menuBaseObj.setPosition(miveVan.LayoutObject.VirtualScrWidth / 2, miveVan.LayoutObject.VirtualScrHeight / 2);
			}
			// Only open dialogs are rotated and re-centered; closed ones are left alone.
			if (this.m_msInfoDialog != null && this.m_msInfoDialog.IsOpen())
			{
				this.m_msInfoDialog.rotateSetting(0, 0);
				this.m_msInfoDialog.SetCalcSize(null, 0, 0);
				this.m_msInfoDialog.setCenterPos();
			}
			if (this.m_iGDS != null && this.m_iGDS.m_OpWindows.IsOpen())
			{
				this.m_iGDS.m_OpWindows.rotateSetting();
			}
		}

		/// <summary>
		/// アプリケーションの向き設定
		/// </summary>
		public void rotateSetting()
		{
			this.baseSetPosition();
		}

		/// <summary>
		/// モード切り替え時に消す
		/// </summary>
        private void releaseSubWindow()
		{
			if (this.m_subWindow != null)
			{
				this.m_subWindow.release();
				this.m_subWindow = null;
			}
            // m_menuBaseObj is released without a null check, so it must exist whenever a
            // sub-window is rebuilt or closed.
            m_menuBaseObj.releaseWithChild();
		}

		/// <summary>
		/// チャット設定Select
		/// </summary>
		private void makeChatTypeListWindow()
		{
			// Counts servers per chat mode and keeps the first hint found for each mode. Servers
			// whose mode is outside 0 to CHAT_MODE_MAX - 1 are skipped.
			int[] chatModeCounts = new int[misaRex.GameDataSet.CHAT_MODE_MAX];
			wrap.String[] chatModeHints = new wrap.String[misaRex.GameDataSet.CHAT_MODE_MAX];
			misaRex.ServerStateGetter serverStateGetter = this.m_iGDS.getServerStateGetter();
			if (serverStateGetter != null)
			{
				for (int i = 0; i < serverStateGetter.getServerTotal(); i++)
				{
					misaRex.ServerStateGetter.ServerInfo serverInfo = serverStateGetter.getServerInfo(i);
					if (serverInfo != null && serverInfo.m_chatMode >= 0 && serverInfo.m_chatMode < chatModeCounts.Length)
					{
						chatModeCounts[serverInfo.m_chatMode]++;
						if (chatModeHints[serverInfo.m_chatMode] == null)
						{
							chatModeHints[serverInfo.m_chatMode] = serverInfo.m_hint;
						}
					}
				}
			}
			int rowCount = 0;
			for (int j = 0; j < chatModeCounts.Length; j++)
			{
				if (chatModeCounts[j] > 0)
				{
					rowCount++;
				}
			}
			// One extra row is reserved for the server-select entry whenever at least one mode has
			// servers. Example: servers in modes 0 and 2 give 3 rows.
			if (rowCount > 0)
			{
				rowCount++;
			}
			int visibleRows = rowCount;
			// At most 4 rows are shown at once; the menu array still holds every row.
			if (visibleRows > 4)
			{
				visibleRows = 4;
			}
			this.m_subWindowMenu = new ModeCharaSel2.ListMenuParam[rowCount];
			float scaleX = miveVan.ResolutionSetting.ROTATE_SCALE_DEF;
			float scaleY = miveVan.ResolutionSetting.ROTATE_SCALE_DEF;
			// Any previous window is released before the new one is built on m_menuBaseObj.
			this.releaseSubWindow();
			this.m_subWindow = new ModeCharaSel2.SubWindow(this.m_menuBaseObj, visibleRows, scaleX, scaleY);
			// 右側設定のサブウィンドウを横持ちにした場合の中心を取る
			m_menuBaseObj.setPosition(miveVan.LayoutObject.VirtualScrWidth / 2, miveVan.LayoutObject.VirtualScrHeight / 2);
			this.m_subWindowSelectedIndex = -1;
			int rowIndex = 0;
			// Entries follow the order of m_chatType. Each is mapped through m_convertToChatMode
			// and added only if that mode has servers. Its param is the mapped chat mode and its
			// hint is that mode's first hint.
			for (int k = 0; k < this.m_chatType.Length; k++)
			{
				int chatSelMode = this.m_chatType[k];
				if (chatSelMode < 0 || chatSelMode >= this.m_convertToChatMode.Length)
				{
					wl3d.Utilwl3d.log(4, "unknown chatSelMode=" + chatSelMode);
				}
				else
				{
					int chatMode = this.m_convertToChatMode[chatSelMode];
					if (chatModeCounts[chatMode] > 0)
					{
						this.m_subWindowMenu[rowIndex] = new ModeCharaSel2.ListMenuParam(util.Util.getGameMessage(this.m_ChatTypeName[k]), chatMode, chatModeHints[chatMode]);
						this.m_subWindow.Add(this.m_subWindowMenu[rowIndex].m_name.ToString(), 0, -1);
						rowIndex++;
					}
				}
			}
			if (rowCount > 0)
			{
				// Entries for selection mode 3 are appended last, with param 3 and message 232 as
				// their hint. When no mode has servers they are left out.
				for (int l = 0; l < this.m_chatType.Length; l++)
				{
					int chatSelMode = this.m_chatType[l];
					if (chatSelMode == 3)
					{
						// "サーバー選択で"
						this.m_subWindowMenu[rowIndex] = new ModeCharaSel2.ListMenuParam(util.Util.getGameMessage(this.m_ChatTypeName[l]), 3, util.Util.getGameMessage(232));
						this.m_subWindow.Add(this.m_subWindowMenu[rowIndex].m_name.ToString(), 0, -1);
						rowIndex++;
					}
				}
			}
		}

		/// <summary>
		/// チャット選択モードをサーバー種別に変換
		/// </summary>
		/// <param name="selChatMode"></param>
		/// <returns></returns>
		private int convertToServerType(int selChatMode)
		{
			int result = misaRex.GameDataSet.SERVER_SELECT_TYPE_NONE;
			// Selection modes 0, 1, 2 and 4 map to server select types. Any other value, including
			// 3, is logged and returns SERVER_SELECT_TYPE_NONE.
			switch (selChatMode)
			{
			case 0:
				result = misaRex.GameDataSet.SERVER_SELECT_TYPE_FIXED_CHAT;
				break;
			case 2:
				result = misaRex.GameDataSet.SERVER_SELECT_TYPE_NO_CHAT;
				break;
			case 1:
				result = misaRex.GameDataSet.SERVER_SELECT_TYPE_FREE_CHAT;
				break;
			case 4:
				result = misaRex.GameDataSet.SERVER_SELECT_TYPE_BEGINNER;
				break;
			default:
				wl3d.Utilwl3d.log(4, "チャット選択でありえない選択がされた selChatMode=" + selChatMode);
				break;
			}
			return result;
		}

		/// <summary>
		/// サーバ選択jump先変更(NET_GET EUC)
		/// </summary>
		private void chatTypeSelectProceed()
		{
			if (this.m_subWindow == null)
			{
				return;
			}
			// Called every frame while this window is active: it runs input, then updates the hint
			// and reacts to back or a decision.
			this.m_subWindow.enable = true;
			this.m_subWindow.Run();
			int decideItem = this.m_subWindow.GetDecideItem();
			// 選択されたボタンに対して説明文を表示する。
			this.m_subWindowSelectedIndex = ((decideItem < 0) ? this.m_subWindow.GetSelectingItem() : decideItem);
			if (this.m_subWindowSelectedIndex < 0)
			{
				this.m_subWindow.SetText(string.Empty);
				this.m_subWindow.SetDisp();
            }
            else
            {
				this.m_subWindow.SetText((this.m_subWindowSelectedIndex < 0) ? string.Empty : this.m_subWindowMenu[this.m_subWindowSelectedIndex].m_info.ToString());
				this.m_subWindow.SetDisp();
			}
			if (this.m_subWindow.IsPushedBackButton())
			{
				// Back closes the window and returns to mode select without saving anything.
				releaseSubWindow();
				gotoModeSelect(false);
				return;
			}
			if (decideItem >= 0)
			{
				int param = this.m_subWindowMenu[this.m_subWindowSelectedIndex].m_param;
				int newServChatMode = 0;
				// Param 3 opens the server list and switches mode; the chat type and saved
				// settings are left unchanged.
				if (param == 3)
				{
					// サーバー選択
					this.makeServerListWindow();
					this.setModeChrsel(ModeCharaSel2.CHRSEL_MODE.SERVER_LIST_SELECT);
					return;
				}
				{
					// The chosen chat type is stored. A server id is picked for it and loaded, and
					// is remembered only if loading succeeded.
					this.m_selChatType = param;
					newServChatMode = this.convertToServerType(this.m_selChatType);
					wrap.String svId = this.mostPlayerSelectServerId(param);
					if (svId != null && this.loadServerInfo(svId))
					{
						this.m_lastSelServerID = svId;
					}
				}
				bool settingsChanged = false;
				// Saved settings are written only when the select type or the last server id
				// actually changed, and then with a single save.
				if (this.m_gods.getGameServerSelectType() != newServChatMode)
				{
					this.m_gods.setGameServerSelectType((byte)newServChatMode);
					settingsChanged = true;
				}
				if (this.m_lastSelServerID != null && !this.m_lastSelServerID.equals(this.m_gods.getLastServerSeleted()))
				{
					this.m_gods.setLastServerSelected(this.m_lastSelServerID);
					settingsChanged = true;
				}
				if (settingsChanged)
				{
					this.m_gods.save();
				}
				this.releaseSubWindow();
				this.gotoModeSelect(false);
			}
		}

		/// <summary>
		/// サーバーListボタン作成
		/// </summary>
        private void makeServerListWindow()
		{
			// Only non-null server entries are counted, so the menu has exactly one row per listed
			// server.
			int serverCount = 0;
			misaRex.ServerStateGetter serverStateGetter = this.m_iGDS.getServerStateGetter();
			if (serverStateGetter != null)
			{
				for (int i = 0; i < serverStateGetter.getServerTotal(); i++)
				{
					misaRex.ServerStateGetter.ServerInfo serverInfo = serverStateGetter.getServerInfo(i);
					if (serverInfo != null)
					{
						serverCount++;
					}
				}
			}
			int visibleRows = serverCount;
			if (visibleRows > 4)
			{
				visibleRows = 4;
			}
			this.m_subWindowMenu = new ModeCharaSel2.ListMenuParam[serverCount];
			float scaleX = miveVan.ResolutionSetting.ROTATE_SCALE_DEF;
			float scaleY = miveVan.ResolutionSetting.ROTATE_SCALE_DEF;
			this.releaseSubWindow();
            this.m_subWindow = new ModeCharaSel2.SubWindow(this.m_menuBaseObj, visibleRows, scaleX, scaleY);
			int rowIndex = 0;
			this.m_serverSelectedIndex = -1;
			if (serverStateGetter != null)
			{
				for (int j = 0; j < serverStateGetter.getServerTotal(); j++)
				{
					misaRex.ServerStateGetter.ServerInfo serverInfo = serverStateGetter.getServerInfo(j);
					if (serverInfo != null)
					{
						// The row param is the server's index in ServerStateGetter, not the row
						// index, because null entries are skipped. Example: servers [A, null, B]
						// give rows 0 and 1 with params 0 and 2.
						this.m_subWindowMenu[rowIndex] = new ModeCharaSel2.ListMenuParam(serverInfo.m_serverName, j, serverInfo.m_hint);
						this.m_subWindow.Add(serverInfo.m_serverName.ToString(), serverInfo.m_ppct, serverInfo.m_state);
						// The row for m_lastSelServerID is preselected; m_serverSelectedIndex
						// stays -1 when no row matches.
						if (serverInfo.m_serverId.compareTo(this.m_lastSelServerID) == 0)
						{
							m_serverSelectedIndex = rowIndex;
						}
						rowIndex++;
					}
				}
			}
			this.m_serverListOpenCount++;
		}

		/// <summary>
		/// サーバ選択jump先変更
		/// </summary>
        private void serverSelectListProceed()
		{
			if (this.m_subWindow == null)
			{
				return;
			}
			// Each arrow press sets a scroll speed of five times lineGet, clamped to ±300. The
			// arrow is reset so one press scrolls once.
			int scrollSpeed = this.m_subWindow.lineGet() * 5;
			if (this.m_subWindow.m_ArrowUp.isSelected())
			{
				this.m_subWindow.speedSet(Mathf.Clamp(-scrollSpeed, -300, 300));
				this.m_subWindow.m_ArrowUp.reset();
			}
			if (this.m_subWindow.m_ArrowDown.isSelected())
			{
				this.m_subWindow.speedSet(Mathf.Clamp(scrollSpeed, -300, 300));
				this.m_subWindow.m_ArrowDown.reset();
			}
			this.m_subWindow.enable = true;
			this.m_subWindow.Run();
			int decideItem = this.m_subWindow.GetDecideItem();
			// Guide message 1571 is shown whether or not a row is selected. SetDisp is called only
			// when one is.
			string guideText = util.Util.getGameMessage(1571).ToString();
			// 選択されたボタンに対して説明文を表示する。
			this.m_serverSelectedIndex = ((decideItem < 0) ? this.m_subWindow.GetSelectingItem() : decideItem);
			if (this.m_serverSelectedIndex < 0)
			{
				this.m_subWindow.SetText(guideText);
   
            }
            else
            {
				this.m_subWindow.SetText(guideText);
				this.m_subWindow.SetDisp();
			}
			if (this.m_subWindow.IsPushedBackButton())
			{
				releaseSubWindow();
				gotoModeSelect(false);
				return;
			}
			if (decideItem >= 0)
			{
				misaRex.ServerStateGetter serverStateGetter = this.m_iGDS.getServerStateGetter();
				if (serverStateGetter != null)
				{
					// The param maps the chosen row back to its server index.
					int param = this.m_subWindowMenu[decideItem].m_param;
					misaRex.ServerStateGetter.ServerInfo serverInfo = serverStateGetter.getServerInfo(param);
					// The window closes only if updateSelectServer accepts the server. It then
					// resets m_animScaleTime and recomputes m_optimusServer; otherwise the list
					// stays open.
					if (updateSelectServer(serverInfo))
					{
						this.releaseSubWindow();
						this.gotoModeSelect(false);
						this.m_animScaleTime = 0f;
						this.m_optimusServer = this.getOptimusServer();
					}
				}
            }
		}

		/// <summary>
		/// サーバーを選択した
		/// </summary>
        private bool loadServerInfo(wrap.String svId)
        {
			// Null or empty ids return false before any lookup.
			if (svId == null || svId.Length() == 0)
			{
				return false;
			}
            misaRex.ServerStateGetter serverStateGetter = m_iGDS.getServerStateGetter();
			if (serverStateGetter != null)
			{
				for (int i = 0; i < serverStateGetter.getServerTotal(); i++)
				{
					misaRex.ServerStateGetter.ServerInfo serverInfo = serverStateGetter.getServerInfo(i);
					// The first server with an equal id wins. Its chat mode, URI, name, load,
					// state, world, channel, gs id and token are copied. The URI and name go into
					// static GameDataSet fields shared beyond this mode.
					if ((serverInfo != null) && serverInfo.m_serverId.equals(svId))
					{
						m_iGDS.setChatMode(serverInfo.m_chatMode);
						misaRex.GameDataSet.m_GameServerURI = serverInfo.m_base_uri;
						misaRex.GameDataSet.m_GameServerName = serverInfo.m_serverName;
						m_selectedServerPnumPct = serverInfo.m_ppct;
						m_selectedServerCondition = serverInfo.m_state;
						m_iGDS.m_worldId = serverInfo.m_worldId;
						m_iGDS.m_channelId = serverInfo.m_channelId;
						m_iGDS.m_gsId = serverInfo.m_connectGsId;
						// A non-null static m_ServerGsId replaces the server's gs id after being
						// parsed as an integer.
						if (misaRex.GameDataSet.m_ServerGsId != null) {
							wl3d.Utilwl3d.log(2, "gsId override: "+m_iGDS.m_gsId+" -> "+misaRex.GameDataSet.m_ServerGsId);
							m_iGDS.m_gsId = wrap.Integer.parseInt(misaRex.GameDataSet.m_ServerGsId);
						}
						m_iGDS.m_tokken = serverInfo.m_tokken;
						return true;
					}
					continue;
				}
			}
			// False also covers a missing ServerStateGetter and an id that matches no listed
			// server.
			return false;
		}

		/// <summary>
		/// 指定チャットモードのいずれかのサーバーを探して返す
		/// </summary>
		/// <param name="selChatMode">指定チャットモード</param>
		/// <returns>サーバーID（null=指定モードのサーバー無し）</returns>
		private wrap.String randomSelectServerId(int selChatMode)
		{
			// Selection mode 3 stands for choosing a server by hand, so there is no server to
			// pick.
			if (selChatMode == 3) {
				return null;
			}
			int serverChatMode;
			try {
				// An index outside m_convertToChatMode throws, and the exception is caught and
				// turned into a logged null.
				serverChatMode = m_convertToChatMode[selChatMode];
			} catch (Exception e) {
				wl3d.Utilwl3d.log(4, "randomSelectServerId: unknonw selChatMode=" + selChatMode+" e="+e);
				return null;
			}
			misaRex.ServerStateGetter ssg = m_iGDS.getServerStateGetter();
			if (ssg != null) {
				// Returns the first server in list order whose chat mode matches, or null when
				// none does.
				for (int i = 0; i < ssg.getServerTotal(); i++) {
					misaRex.ServerStateGetter.ServerInfo sv = ssg.getServerInfo(i);
					if (sv != null && sv.m_chatMode == serverChatMode) {
						return sv.m_serverId;
					}
				}
			}
			return null;
		}
	}
}

/*
 * Draws the item window's list screens and keeps item shortcut cells pointing at an item that
 * still exists. Each draw method walks the visible slider rows from m_listSliderUD.counter up to
 * disp_end. It pairs m_menuData with m_categoryItemList by the same index to draw each row's
 * background, name, icons and shortcut marks. It then draws the overlays, footer frames, scroll
 * arrows, close buttons and the dialog last. Which screen and which marks appear depends on shared
 * state: m_itemCase, m_menuId and m_openParam. itemShortcutDelete rebinds or clears a shortcut
 * cell, and getItemMenuTiite and getBrokenRateColor supply the title image and the text colour
 * used while drawing.
 */
using System;

using wl3d;
using miveVan;
using wrap;
using util;
using drawLib;
using controlLib;
using misaRex.scene.main;

namespace misaRex
{
    public partial class CItemWindow : IExclusiveLayer, observer.ISyncItemManagerObserver
    {
        /// <summary>
        /// Draws the item list for the current category. Each visible row reads m_menuData and
        /// m_categoryItemList at the same index, so the two lists must line up row for row. A row
        /// gets its background, a name coloured by equip check, up to two extra text lines or a
        /// broken rate, an icon and, in item cases 1, 2 and 10, a shortcut mark. After the rows
        /// come the shortcut register window, the footer frames, the shop button, the arrows, the
        /// close buttons and the dialog.
        /// </summary>
        public void itemDraw(Graphics g)
        {
            // The title is set again on every frame, so a change of category or item case shows up
            // without any extra call.
            m_baseMenuWindow.setTitle(getItemMenuTiite());

            // A priAdd call comes before each group of draw calls (rows, overlays, arrows, close
            // buttons), so the layering between groups follows this order; moving a call across a
            // priAdd changes the layer it lands in.
            wl3d.Utilwl3d.priAdd();
            if (m_menuData != null)
            {
                // Only the rows inside the slider's visible window are drawn; counter is the first
                // visible index and disp_end is one past the last.
                for (int counter = m_itemSlider.m_listSliderUD.counter; counter < m_itemSlider.m_listSliderUD.disp_end; counter++)
                {
                    // y starts at 0 for the button image and is raised to 1 before any text or
                    // icon call, so every later call in this row receives 1.
                    int y = 0;

                    m_itemSlider.buttonImage(counter, GuiImageIndex.IMAGE_NO.JOBCHANGE_BASE, GuiImageIndex.IMAGE_NO.SHOP_ITEM_BACKGROUND, 0, 0, 0);

                    y++;

                    // 12 is the default vertical offset of
                    // the name. Rows with a second text line move the name up to 6 so that the
                    // line at directTextPosY + 22 still fits on the button.
                    int directTextPosY = 12;

                    // A row shifts its name up if either extra line has text, even when only one
                    // of the two is filled.
                    if (m_menuData[counter].m_extName.Length() > 0 || m_menuData[counter].m_extName2.Length() > 0)
                    {
                        directTextPosY = 6;
                    }

                    // itemDataSet may be null, so every use below checks it first; the row still
                    // draws its name from m_menuData.
                    ItemDataSet itemDataSet = (ItemDataSet)m_categoryItemList.elementAt(counter);

                    wrap.String itemName = m_menuData[counter].m_name;
                    // The name is white by default and turns red only for equipment that fails
                    // equipCheck.
                    int rgb = Graphics.getColorOfRGB(255, 255, 255);

                    if (itemDataSet != null && itemDataSet.isCategoryEquip())
                    {
                        if (!this.equipCheck(itemDataSet))
                        {
                            rgb = Graphics.getColorOfRGB(255, 0, 0);
                        }
                    }

                    drawSliderButtonName(m_itemSlider, counter, itemName, rgb, 10, directTextPosY, y,m_menuData[counter].m_EquipFlag);

                    if (m_menuData[counter].m_extName.Length() > 0)
                    {
                        int buttonX = 0, buttonY = 0, buttonW = 0, buttonH = 0;
                        // The first extra line is right-aligned with a 10 px margin: fixPosX =
                        // buttonW - textWidth - 10. For example, a 250 px button with 80 px of
                        // text gives 160. Text wider than buttonW - 10 would give a negative
                        // value, which is clamped to 0 so it starts at the left edge.
                        int extNameWidhth = m_itemSlider.getButtonMsgBBoxWidth(counter, m_menuData[counter].m_extName);

                        m_itemSlider.getButtonRect(counter, ref buttonX, ref buttonY, ref buttonW, ref buttonH);

                        int fixPosX = buttonW - extNameWidhth - 10;
                        if (fixPosX < 0)
                        {
                            fixPosX = 0;
                        }

                        // The extra line sits 22 px below the name, so at y 28 when the name is at
                        // 6.
                        m_itemSlider.buttonMsg(counter, m_menuData[counter].m_extName, Graphics.getColorOfRGB(255, 255, 255), fixPosX, directTextPosY + 22, y);
                    }

                    if( m_menuData[counter].m_extName2.Length() > 0 ){
                        // The second extra line starts at x 20. When m_isExtName2DUN is set, a
                        // mark is drawn there first and the text moves 22 px right, to x 42.
                        int nTextPosX = 20;
                        if(m_menuData[counter].m_isExtName2DUN == true){
                            m_itemSlider.imageDraw( counter, GuiImageIndex.IMAGE_NO.TRAINING_MARK_X, nTextPosX, directTextPosY + 22 + 1, y );
                            nTextPosX += 22;
                        }
                        // The line is drawn at 0.8 scale, 26 px below the name, in the colour
                        // stored on the row.
                        m_itemSlider.buttonMsg( counter, m_menuData[counter].m_extName2, m_menuData[counter].m_extName2Color, nTextPosX, directTextPosY + 22 + 4, 0, y, 0.8f );
                    }

                    if (itemDataSet != null && itemDataSet.isRing())
                    {
                        // Rings show message 886, a colon and nBrokenRate with a percent sign. Its
                        // colour comes from getBrokenRateColor, so 85 draws red.
                        m_itemSlider.buttonMsg(counter, util.Util.getGameMessage(886) + ":" + itemDataSet.nBrokenRate + "%", getBrokenRateColor(itemDataSet.nBrokenRate), 10, directTextPosY + 22 + 4, 0, y, 0.8f);
                    }

                    // Icons are skipped when m_itemCase is 0 or the category list is empty.
                    if (itemDataSet != null && m_itemCase != 0 && m_categoryItemList.size() > 0)
                    {
                        itemIconDraw(counter, itemDataSet , y );
                    }

                    // Only item cases 1, 2 and 10 draw shortcut marks. A registered item shows its
                    // palette position, and an unregistered item that passes itemUseCheck shows
                    // the register badge instead.
                    switch (m_itemCase)
                    {
                        case 1:
                        case 2:
                        case 10:
                            if (!m_flagNoItem && itemDataSet != null)
                            {
                                bool flagShortcutItem = false;
                                // getShortcutItem returns null when the source id is not
                                // registered; otherwise the first two entries are the two digits
                                // drawn below.
                                int[] pos = m_iGDS.m_MainUI.m_shortcutManager2.getShortcutItem(itemDataSet.nItemSrcId);
                                if (pos != null)
                                {
                                    m_itemSlider.subImageDraw(counter, GuiImageIndex.IMAGE_NO.SHORTCUT_REGISTER_BASE, 0, 0, 0);
                                    int startPos_X = 5;
                                    int startPos_Y = 18;
                                    // Each digit picks a glyph by adding its value to
                                    // NUMERIC_FONT_12_YELLOW. With pos {2, 5}, digit 2 is drawn at
                                    // x 5, the hyphen at 17 and digit 5 at 29, all at y 18.
                                    m_itemSlider.subImageDraw(counter, (GuiImageIndex.IMAGE_NO)(GuiImageIndex.IMAGE_NO.NUMERIC_FONT_12_YELLOW + pos[0]), startPos_X, startPos_Y, 2);
                                    startPos_X += 12;
                                    m_itemSlider.subImageDraw(counter, GuiImageIndex.IMAGE_NO.SHORTCUT_REGISTER_HYPHEN, startPos_X, startPos_Y, 2);
                                    startPos_X += 12;
                                    m_itemSlider.subImageDraw(counter, (GuiImageIndex.IMAGE_NO)(GuiImageIndex.IMAGE_NO.NUMERIC_FONT_12_YELLOW + pos[1]), startPos_X, startPos_Y, 2);
                                    flagShortcutItem = true;
                                }

                                // The flag makes the position mark and the register badge
                                // exclusive for a row.
                                if (!flagShortcutItem && itemUseCheck(counter))
                                {
                                    m_itemSlider.subImageDraw(counter, GuiImageIndex.IMAGE_NO.SHORTCUT_REGISTER_BASE, 0, 0, 0);
                                    m_itemSlider.subImageDraw(counter, GuiImageIndex.IMAGE_NO.SHORTCUT_FONT_REGISTER_SEL, 0, 0, 1);
                                }
                            }
                            break;
                    }
                }
				// Runs once after the row loop, for the whole slider.
				downloadDispThumnail(m_itemSlider);
            }

            wl3d.Utilwl3d.priAdd(20);

            switch (m_itemCase)
            {
                case 2: 
                    // Only case 2 shows the shortcut register window, for the palette in
                    // m_shortcutPalletNo, layered above the rows.
                    m_iGDS.m_MainUI.m_shortcutManager2.drawShortcutRegisterWindow(m_shortcutPalletNo);
                    break;
            }
            // 数値日枠
            numFrameDraw(0, 304, 452);
            // These footer frame positions match menuTopDraw; itemCtgDraw draws the same frames 30
            // px further right.
            numFrameDraw(1, 304, 482);
            numFrameDraw(2, 172, 469);

            // Button 12 is re-enabled on every frame before it is drawn as the shop button.
            m_itemButton[12].setEnable(true);
            m_itemButton[12].imageDrawButton(GuiImageIndex.IMAGE_NO.BUTTON_ITEM_SHOP, 0, 0, 1);

            wl3d.Utilwl3d.priAdd();
            if (m_menuData != null)
            {
                // Arrows are drawn only when there is row data, one layer above the overlays.
                m_itemSlider.drawArrowUD(0, 0, 0);
            }

            wl3d.Utilwl3d.priAdd(10);

            // The two close buttons are drawn with layer arguments 0 and 1.
            m_itemClose[0].draw(0);
            m_itemClose[1].draw(1);

            // 嫶小dialog
            itemDialogDraw(g);
        }

        /// <summary>
        /// Draws the top item list. Names sit at a fixed y of 12 with no extra lines. Icons are
        /// skipped for case 0 and for the short boost list. Shortcut marks compare each row's
        /// m_lItemId with the ids held in shortcut cells 0 and 1. Below the list it draws the boost
        /// button with its own shortcut mark, and then the same footer, arrows, close buttons and
        /// dialog as itemDraw.
        /// </summary>
        public void menuTopDraw(Graphics g)
        {
            m_baseMenuWindow.setTitle(getItemMenuTiite());

            wl3d.Utilwl3d.priAdd();
            if (m_menuData != null)
            {
                for (int counter = m_itemSlider.m_listSliderUD.counter; counter < m_itemSlider.m_listSliderUD.disp_end; counter++)
                {
                    m_itemSlider.buttonImage(counter, GuiImageIndex.IMAGE_NO.JOBCHANGE_BASE, GuiImageIndex.IMAGE_NO.SHOP_ITEM_BACKGROUND, 0, 0, 0);

                    drawSliderButtonName(m_itemSlider, counter, m_menuData[counter].m_name, Graphics.getColorOfRGB(255, 255, 255), 10, 12 , 0, m_menuData[counter].m_EquipFlag);

                    if (m_itemCase != 0 && m_itemCase != ITEMSCREEN_CASE_BOOSTLISTSHORT && m_categoryItemList.size() > 0)
                    {
                        ItemDataSet itemDataSet = (ItemDataSet)m_categoryItemList.elementAt(counter);

                        itemIconDraw(counter, itemDataSet , 0);

                        // A book icon marks items for which isOtherClassEquiped is true.
                        if (itemDataSet != null && itemDataSet.isOtherClassEquiped())
                        {
                            m_itemSlider.imageDraw(counter, GuiImageIndex.IMAGE_NO.ADV_ICON_BOOK, 10, 11, 1);
                        }
                    }

                    switch (m_itemCase)
                    {
                        case 1:
                        case 2:
                        case 10:
                            if (!m_flagNoItem)
                            {
                                // These cell ids are read again for every row; they do not depend
                                // on counter.
                                long cellAItemId = m_iGDS.m_itemShortCutWindow.UnityItemIdGet(0);
                                long cellBItemId = m_iGDS.m_itemShortCutWindow.UnityItemIdGet(1);

                                // The register badge, the A1 mark and the A2 mark are not
                                // exclusive here; a usable item held in cell 0 shows both the
                                // badge and the A1 mark.
                                if (itemUseCheck(counter))
                                {
                                    m_itemSlider.subImageDraw(counter, GuiImageIndex.IMAGE_NO.ITEM_SHORTCUT_REGIST, 0, 0, 0);
                                }

                                if (cellAItemId == m_menuData[counter].m_lItemId)
                                {
                                    m_itemSlider.subImageDraw(counter, GuiImageIndex.IMAGE_NO.ITEM_SHORTCUT_REGIST_A1, 0, 0, 1);
                                }

                                if (cellBItemId == m_menuData[counter].m_lItemId)
                                {
                                    m_itemSlider.subImageDraw(counter, GuiImageIndex.IMAGE_NO.ITEM_SHORTCUT_REGIST_A2, 0, 0, 1);
                                }
                            }
                            break;
                    }
                }
				downloadDispThumnail(m_itemSlider);
            }

            wl3d.Utilwl3d.priAdd(20);

            // This dark band and the light band drawn later separate the list from the boost
            // button.
            GuiManager.setColor(Graphics.getColorOfRGB(57, 40, 8));
            GuiManager.fillRect(6, 135, 367, 10, 0);

            wrap.String boostLabel = util.Util.getGameMessage(879);
            m_boostButton.drawScaledImage(GuiImageIndex.IMAGE_NO.CHATMODE_TEXT, 0, 0, 1);
            m_boostButton.drawScaledImageBut(GuiImageIndex.IMAGE_NO.JOBCHANGE_BASE, GuiImageIndex.IMAGE_NO.SHOP_ITEM_BACKGROUND, 0, 0, CHATRECT_SIZE_X, CHATRECT_SIZE_Y, 2);
            int width = GuiImage.getW(GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME);
            // The label uses the width of COMBINE_ITEM_FRAME, not of the button, for centring: x =
            // (frameWidth - textWidth) / 2. For example, a 200 px frame and 60 px of text give 70.
            m_boostButton.msgDraw(boostLabel, Graphics.getColorOfRGB(255, 255, 255), (width - Utilwl3d.FONT_TINY.getBBoxWidth(boostLabel)) / 2, 29, 3);
            m_boostButton.imageDraw(GuiImageIndex.IMAGE_NO.ICON_OTHER_BASE2, 5, 3, 5);
            m_boostButton.imageDraw(GuiImageIndex.IMAGE_NO.ICON_OTHER_BASE2_COVER, 11, 9, 6);
            m_boostButton.imageDraw(GuiImageIndex.IMAGE_NO.MENU_ICON_ITEM, 6, 8, 7);

            m_shortcutBoostButton.imageDraw(GuiImageIndex.IMAGE_NO.SHORTCUT_REGISTER_BASE, 0, 8, 0);

            bool flagShortcutItem = false;
            // The boost button looks up its shortcut with the constant 3 rather than an item
            // source id; the digits are drawn as in itemDraw, but at y 25.
            int[] pos = m_iGDS.m_MainUI.m_shortcutManager2.getShortcutItem(3);
            if (pos != null)
            {
                int startPos_X = 5;
                int startPos_Y = 25;
                m_shortcutBoostButton.imageDraw((GuiImageIndex.IMAGE_NO)(GuiImageIndex.IMAGE_NO.NUMERIC_FONT_12_YELLOW + pos[0]), startPos_X, startPos_Y, 2);
                startPos_X += 12;
                m_shortcutBoostButton.imageDraw(GuiImageIndex.IMAGE_NO.SHORTCUT_REGISTER_HYPHEN, startPos_X, startPos_Y, 2);
                startPos_X += 12;
                m_shortcutBoostButton.imageDraw((GuiImageIndex.IMAGE_NO)(GuiImageIndex.IMAGE_NO.NUMERIC_FONT_12_YELLOW + pos[1]), startPos_X, startPos_Y, 2);
                flagShortcutItem = true;
            }

            if (!flagShortcutItem)
            {
                m_shortcutBoostButton.imageDraw(GuiImageIndex.IMAGE_NO.SHORTCUT_FONT_REGISTER_SEL, 0, 8, 1);
            }

            switch (m_itemCase)
            {
                // The shortcut register window appears here only for the short boost list case,
                // not for cases 1, 2 and 10 as in itemDraw.
                case ITEMSCREEN_CASE_BOOSTLISTSHORT:
                    m_iGDS.m_MainUI.m_shortcutManager2.drawShortcutRegisterWindow(m_shortcutPalletNo);
                    break;
            }

            GuiManager.setColor(Graphics.getColorOfRGB(228, 190, 115));
            GuiManager.fillRect(3, 145, 374, 3, 8);

            // 数値日枠
            numFrameDraw(0, 304, 452);
            numFrameDraw(1, 304, 482);
            numFrameDraw(2, 172, 469);

            m_itemButton[12].setEnable(true);
            m_itemButton[12].imageDrawButton(GuiImageIndex.IMAGE_NO.BUTTON_ITEM_SHOP, 0, 0, 1);

            wl3d.Utilwl3d.priAdd();
            if (m_menuData != null)
            {
                // The arrows here use layer argument 7, while the other two draw methods use 0.
                m_itemSlider.drawArrowUD(0, 0, 7);
            }

            wl3d.Utilwl3d.priAdd(10);

            m_itemClose[0].draw(0);
            m_itemClose[1].draw(1);

            // 嫶小dialog
            itemDialogDraw(g);

        }
        /// <summary>
        /// Draws the category list and the dress-up combine and separate screens. m_openParam 5 and
        /// 6 choose the combine and release titles and the kit counters. m_menuId chooses the row
        /// icons and any confirm panel: the chosen item frames, names and message. OK and NG are
        /// shown on confirm panels. When no kit counter applies, the footer frames are drawn
        /// instead.
        /// </summary>
        public void itemCtgDraw(Graphics g)
        {
            // titleId is reused as the row icon image and is reset for every row before the
            // menu-specific switch.
            GuiImageIndex.IMAGE_NO titleId = GuiImageIndex.IMAGE_NO.MENU_ICON_POTION;

            switch (m_openParam)
            {
                case 5:
                    m_baseMenuWindow.setTitle(GuiImageIndex.IMAGE_NO.SUBWIN_TITLE_COMBINE);
                    break;
                case 6:
                    m_baseMenuWindow.setTitle(GuiImageIndex.IMAGE_NO.SUBWIN_TITLE_RELEASE);
                    break;
                default:
                    m_baseMenuWindow.setTitle(getItemMenuTiite());
                    break;
            }

            wl3d.Utilwl3d.priAdd();
            if (m_menuData != null)
            {
                for (int counter = m_itemSlider.m_listSliderUD.counter; counter < m_itemSlider.m_listSliderUD.disp_end; counter++)
                {

                    // Rows here use a fixed 250 x 62 button size, and names sit at y 17.
                    m_itemSlider.buttonImage(counter, GuiImageIndex.IMAGE_NO.JOBCHANGE_BASE, GuiImageIndex.IMAGE_NO.SHOP_ITEM_BACKGROUND, 0, 0, 250, 62, 0);

                    int directTextPosY = 17;

                    // On the separation select list the name moves up to 5, so the dress-up name
                    // line at y 33 fits below it.
                    if (m_menuId == MID_CTG_DU_SEP_ITEM_SELECT_SP)
                    {
                        directTextPosY = 5;
                    }

                    int rgb = Graphics.getColorOfRGB(255, 255, 255);

                    // The colour check runs only when the category list is non-empty, and it reads
                    // the entry at counter.
                    if (this.m_categoryItemList.size() > 0)
                    {
                        ItemDataSet itemDataSet = (ItemDataSet)m_categoryItemList.elementAt(counter);

                        if (itemDataSet != null)
                        {
                            if (itemDataSet.isCategoryEquip())
                            {
                                if (!this.equipCheck(itemDataSet))
                                {
                                    rgb = Graphics.getColorOfRGB(255, 0, 0);
                                }
                            }
                        }
                    }

                    // Asterisks are removed from the name before it is drawn.
                    drawSliderButtonName(m_itemSlider, counter, m_menuData[counter].m_name.Replace("*",string.Empty), rgb, 10, directTextPosY, 0,m_menuData[counter].m_EquipFlag);

                    if (m_itemCase != 0)
                    {
                        titleId = GuiImageIndex.IMAGE_NO.MENU_ICON_POTION;
                        switch (m_menuId)
                        {
                            // Combine category A rows draw the equip point icon and the smart item
                            // icon, but only when the category list reaches this row.
                            case MID_CTG_DU_COMP_ITEM_CATEGORY_A:
                                titleId = GuiImageIndex.IMAGE_NO.MENU_ICON_SMARTITEM;
                                if (m_categoryItemList.size() > counter)
                                {
                                    ItemDataSet itemDataSet = (ItemDataSet)m_categoryItemList.elementAt(counter);
                                    drawEquipPointIcon(counter, itemDataSet);
                                    othersIconDraw(counter, titleId);
                                }
                                break;
                            case MID_CTG_DU_COMP_ITEM_SELECT2_SP:
                                titleId = GuiImageIndex.IMAGE_NO.MENU_ICON_EQUIP;
                                // Combine select rows draw the equip icon without checking the
                                // category list.
                                othersIconDraw(counter, titleId);
                                break;
                            case MID_CTG_DU_SEP_ITEM_SELECT_SP:
							{
								titleId = GuiImageIndex.IMAGE_NO.MENU_ICON_EQUIP;

								if (m_categoryItemList.size() > counter)
								{
									ItemDataSet itemDataSet = (ItemDataSet)m_categoryItemList.elementAt(counter);

									drawEquipPointIcon(counter, itemDataSet);

									int iconBaseWidth = GuiImage.getW(GuiImageIndex.IMAGE_NO.ICON_OTHER_BASE2);
									int iconBaseHeight = GuiImage.getH(GuiImageIndex.IMAGE_NO.ICON_OTHER_BASE2);

									int itemIconWidth = GuiImage.getW(titleId);
									int itemIconHeight = GuiImage.getH(titleId);

									// The thumbnail is centred in ICON_OTHER_BASE2 and nudged 4 px
									// right: posX = (baseW - iconW) / 2 + 4 and posY = (baseH -
									// iconH) / 2. A 48 px base with a 40 px icon gives posX 8 and
									// posY 4.
									int posX = (iconBaseWidth - itemIconWidth) / 2 + 4;
									
									int posY = (iconBaseHeight - itemIconHeight) / 2;
									
									// If a thumbnail is drawn, an info marker goes 2 px left and
									// 39 px below it; otherwise the generic equip icon is used.
									if (this.drawThumbnailImage(itemDataSet, m_itemSlider, counter, posX, posY))
									{
										m_itemSlider.subImageDraw(1, counter, GuiImageIndex.IMAGE_NO.MENU_NAME_INFO, posX - 2, posY + 39, 4);
									}
									else{
										othersIconDraw(counter, titleId);
									}
								}
								
                                // A dress-up name is shown with a mark, in yellow at 0.8 scale;
                                // rows without one show nothing here.
                                if (m_menuData[counter].m_DressUpItemName != null)
                                {
                                    m_itemSlider.imageDraw(counter, GuiImageIndex.IMAGE_NO.TRAINING_MARK_X, 28, 31, 1);
                                    m_itemSlider.buttonMsg(counter, m_menuData[counter].m_DressUpItemName, Graphics.getColorOfRGB(255, 255, 0), 52, 33, 0, 0, 0.8f);
                                }
                            }
                                break;
                            default:
                                // Other menus draw icons whenever the list is non-empty, without
                                // the size > counter check used above.
                                if (m_categoryItemList.size() > 0)
                                {
                                    ItemDataSet itemDataSet = (ItemDataSet)m_categoryItemList.elementAt(counter);
                                    itemIconDraw(counter, itemDataSet, 0);
                                }
                                break;
                        }
                    }

                    // shortcut関係の印をつける
                    switch (m_itemCase)
                    {
                        case 1:
                        case 2:
                        case 10:
                            if (!m_flagNoItem)
                            {
                                long cellAItemId = m_iGDS.m_itemShortCutWindow.UnityItemIdGet(0);
                                long cellBItemId = m_iGDS.m_itemShortCutWindow.UnityItemIdGet(1);

                                if (itemUseCheck(counter))
                                {
                                    m_itemSlider.subImageDraw(counter, GuiImageIndex.IMAGE_NO.ITEM_SHORTCUT_REGIST, 0, 0, 0);
                                }

                                if (cellAItemId == m_menuData[counter].m_lItemId)
                                {
                                    m_itemSlider.subImageDraw(counter, GuiImageIndex.IMAGE_NO.ITEM_SHORTCUT_REGIST_A1, 0, 0, 1);
                                }

                                if (cellBItemId == m_menuData[counter].m_lItemId)
                                {
                                    m_itemSlider.subImageDraw(counter, GuiImageIndex.IMAGE_NO.ITEM_SHORTCUT_REGIST_A2, 0, 0, 1);
                                }
                            }
                            break;

                    }

                }
                downloadDispThumnail(m_itemSlider);
            }

            wl3d.Utilwl3d.priAdd(20);

            // As in itemDraw, the shortcut register window is shown only in case 2.
            if (m_itemCase == 2)
            {
                m_iGDS.m_MainUI.m_shortcutManager2.drawShortcutRegisterWindow(m_shortcutPalletNo);
            }

            // コンバインアイテム
            if (m_menuId == MID_CTG_DU_COMP_ITEM_SELECT2_SP)
            {
                // All panel images are centred in a 380 px width: x = (380 - imageWidth) / 2. The
                // two equip marks sit 30 px inside each edge of the frame.
                GuiManager.drawImage(GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME, (380 - GuiImage.getW(GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME)) / 2, 65, 1);

                GuiManager.drawImage(GuiImageIndex.IMAGE_NO.EQUIP_MARK_LEFT, (380 - GuiImage.getW(GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME)) / 2 + 30, 95, 2);
                GuiManager.drawImage(GuiImageIndex.IMAGE_NO.EQUIP_MARK_RIGHT, (380 + GuiImage.getW(GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME)) / 2 - 30 - GuiImage.getW(GuiImageIndex.IMAGE_NO.EQUIP_MARK_RIGHT), 95, 2);

                GuiManager.setColor(Graphics.getColorOfRGB(255, 255, 255, 255));
                // drawString returns the Text, so its x can be set after its width is known; this
                // name is centred and then moved 12 px left.
                Text itemText = GuiManager.drawString(m_selItemDataSetDressUpCompSP1.getName(), 0, 100, 9);
                itemText.x = (380 - itemText.stringWidth()) / 2;
                itemText.x -= 12;
            }

			// The combine confirm panel shows the first item in a frame at y 65 and the second in
			// one at y 160, with a combine mark at y 120 between them. The two priAdd calls put
			// the icon base on a layer apart from the icon and then return to the previous level.
			if (m_menuId == MID_CTG_DU_COMP_ITEM_CONFIRM_SP)
			{
				GuiManager.drawImage(GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME, (380-GuiImage.getW(GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME))/2 , 65, 1);

				Utilwl3d.priAdd(2);
				BaseFrame.iconBaseDraw(iconSP1.m_posx - 2, iconSP1.m_posy - 2, 0);
				Utilwl3d.priAdd(-2);
				GuiManager.drawScaledNumImage(GuiImageIndex.IMAGE_NO.MENU_ICON_EQUIP , iconSP1.m_posx - 2, iconSP1.m_posy, ICON_SCALE,4);

				GuiManager.setColor(Graphics.getColorOfRGB(255, 255, 255, 255));
				Text itemText = GuiManager.drawString(m_selItemDataSetDressUpCompSP1.getName(), 0, 100, 9);
				itemText.x = (380 - itemText.stringWidth())/2;

				GuiManager.drawImage(GuiImageIndex.IMAGE_NO.COMBINE_MARK_X, (380 - GuiImage.getW(GuiImageIndex.IMAGE_NO.COMBINE_MARK_X))/2, 120, 3);

				GuiManager.drawImage(GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME, (380-GuiImage.getW(GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME))/2 , 160, 1);

				Utilwl3d.priAdd(2);
				BaseFrame.iconBaseDraw(iconSP2.m_posx - 2, iconSP2.m_posy - 2, 0);
				Utilwl3d.priAdd(-2);
				GuiManager.drawScaledNumImage(GuiImageIndex.IMAGE_NO.MENU_ICON_SMARTITEM , iconSP2.m_posx - 2, iconSP2.m_posy, ICON_SCALE,4);

				GuiManager.setColor(Graphics.getColorOfRGB(255, 255, 255, 255));
				itemText = GuiManager.drawString(m_selItemDataSetDressUpCompSP2.getName(), 0, 195, 9);
				itemText.x = (380 - itemText.stringWidth())/2;

				wrap.String str = new wrap.String();
				// The message fills ITEM_NAME1 and ITEM_NAME2 in message 845 with the two chosen
				// items, then appends message 846 with the result name from getDUCompItemName.
				str = Utilwl3d.replaceString(Util.getGameMessage(845), "<ITEM_NAME1>", m_selItemDataSetDressUpCompSP1.getName());
				str = Utilwl3d.replaceString(str, "<ITEM_NAME2>", m_selItemDataSetDressUpCompSP2.getName());
				str += Utilwl3d.replaceString(Util.getGameMessage(846), "<ITEM_NAME>", getDUCompItemName());

				itemText = GuiManager.drawString(str, 10, 246, 9);
				// OK and NG are made visible only if they already exist.
				if (buttonOK != null){
					buttonOK.setDispFlag(0,true,false);
				}
				if (buttonNG != null){
					buttonNG.setDispFlag(0,true,false);
				}
			}
			
			// The separation confirm panel shows the chosen item on top and its dress-up item
			// below. Both slots use m_selItemDataSetDressUpCompSP1; the lower slot tries the
			// item's thumbnail 5 px to the right and otherwise falls back to the smart item icon.
			if (m_menuId == MID_CTG_DU_SEP_ITEM_CONFIRM_SP)
            {
                GuiManager.drawImage(GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME, (380 - GuiImage.getW(GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME)) / 2, 65, 1);

				// The detailed icon is used only when a first item is chosen and detailed icons
				// are enabled; otherwise the plain base and the equip icon are drawn.
				if (m_selItemDataSetDressUpCompSP1 !=null && m_iGDS.isEnableItemIconDetail()){
					drawLib.DrawItemUtility.itemIconDraw(m_iGDS, m_selItemDataSetDressUpCompSP1, true, 28, 73, m_iGOP.isThumbnail(), 4);
				}
				else{
					Utilwl3d.priAdd(2);
					BaseFrame.iconBaseDraw(iconSP1.m_posx - 2, iconSP1.m_posy - 2, 0);
					Utilwl3d.priAdd(-2);
					GuiManager.drawScaledNumImage(GuiImageIndex.IMAGE_NO.MENU_ICON_EQUIP , iconSP1.m_posx - 2, iconSP1.m_posy, ICON_SCALE,4);

				}

                GuiManager.setColor(Graphics.getColorOfRGB(255, 255, 255, 255));
                Text itemText = GuiManager.drawString(m_selItemDataSetDressUpCompSP1.getName(), 90, 100, 9);
                itemText.x = (380 - itemText.stringWidth()) / 2;

                GuiManager.drawImage(GuiImageIndex.IMAGE_NO.COMBINE_MARK_X, (380 - GuiImage.getW(GuiImageIndex.IMAGE_NO.COMBINE_MARK_X)) / 2, 120, 3);

                GuiManager.drawImage(GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME, (380 - GuiImage.getW(GuiImageIndex.IMAGE_NO.COMBINE_ITEM_FRAME)) / 2, 160, 1);
                
                if (!drawLib.DrawItemUtility.drawThumbnailImage(m_iGDS, this.m_selItemDataSetDressUpCompSP1, false, null, -1, 0, iconSP2.m_posx - 2 + 5, iconSP2.m_posy - 2, m_iGOP.isThumbnail(), 4))
                {
                    Utilwl3d.priAdd(2);
                    BaseFrame.iconBaseDraw(iconSP2.m_posx - 2, iconSP2.m_posy - 2, 0);
                    Utilwl3d.priAdd(-2);
                    GuiManager.drawScaledNumImage(GuiImageIndex.IMAGE_NO.MENU_ICON_SMARTITEM, iconSP2.m_posx - 2, iconSP2.m_posy, ICON_SCALE, 4);
                }

                GuiManager.setColor(Graphics.getColorOfRGB(255, 255, 255, 255));
                itemText = GuiManager.drawString(m_selItemDataSetDressUpCompSP1.getDressUpItemName(), 90, 195, 9);
				itemText.x = (380-itemText.stringWidth())/2 ;

                // Message 847 is followed by message 848 with both names. The kit cost line from
                // message 849 is added only when isFuseFree is false.
                wrap.String str = util.Util.getGameMessage(847);
                wrap.String itemNamesMessage = Utilwl3d.replaceString(util.Util.getGameMessage(848), "<ITEM_NAME1>", m_selItemDataSetDressUpCompSP1.getName());
                itemNamesMessage = Utilwl3d.replaceString(itemNamesMessage, "<ITEM_NAME2>", m_selItemDataSetDressUpCompSP1.getDressUpItemName());
                str += itemNamesMessage;
                if (!m_iGDS.isFuseFree())
				{
					str += Utilwl3d.replaceString(util.Util.getGameMessage(849), "<ITEM_NAME>", getDUSepItemName());
				}
                itemText = GuiManager.drawString(str, 10, 246, 9);
				if (buttonOK != null){
					buttonOK.setDispFlag(0, true, false);
				}
				if (buttonNG != null){
					buttonNG.setDispFlag(0, true, false);
				}
			}

            // The kit counter image is centred, and its count text ends FONT_TINY_HEIGHT px left
            // of the image's right edge: text.x = x + w - textWidth - FONT_TINY_HEIGHT. With x
            // 150, w 80, a 30 px text and a height of 12, that is 188. When fusing is free,
            // m_openParam 5 and 6 fall through to the footer frames.
            if (this.m_openParam == 5 && !m_iGDS.isFuseFree())
			{
				int w, x;
				w = GuiImage.getW(GuiImageIndex.IMAGE_NO.COMBINE_TUBO);
				x = (380 - w) / 2;
				GuiManager.drawImage(GuiImageIndex.IMAGE_NO.COMBINE_TUBO, x, 465, 9);
				GuiManager.setColor(Graphics.getColorOfRGB(255, 255, 255, 255));
				wrap.String str = new wrap.String("x" + m_iGDS.getItemDressUpCompKitCountTotal());
				int width = x + w;
				Text text = GuiManager.drawString(str, width, 471, 10);
				text.x -= (text.stringWidth() + Utilwl3d.FONT_TINY_HEIGHT);
			}
			else if (this.m_openParam == 6 && !m_iGDS.isFuseFree())
			{
				int w, x;
				w = GuiImage.getW(GuiImageIndex.IMAGE_NO.COMBINE_RELEASE_TUBO);
				x = (380 - w) / 2;
				GuiManager.drawImage(GuiImageIndex.IMAGE_NO.COMBINE_RELEASE_TUBO, x, 465, 9);
				GuiManager.setColor(Graphics.getColorOfRGB(255, 255, 255, 255));
				wrap.String str = new wrap.String("x" + m_iGDS.getItemDressUpSepKitCountTotal());
				int width = x + w;
				Text text = GuiManager.drawString(str, width, 471, 10);
				text.x -= (text.stringWidth() + Utilwl3d.FONT_TINY_HEIGHT);
			}
			else
			{
				// 数値日枠
				numFrameDraw(0, 334, 452);
				numFrameDraw(1, 334, 482);
				numFrameDraw(2, 202, 469);
			}

			// On every screen except the two confirm panels one extra priAdd is applied here, so
			// the arrows and close buttons end up one step higher there.
			if (m_menuId != MID_CTG_DU_COMP_ITEM_CONFIRM_SP &&
				m_menuId != MID_CTG_DU_SEP_ITEM_CONFIRM_SP){
				Utilwl3d.priAdd();
			}

			Utilwl3d.priAdd();
			if(m_menuData != null ){
				m_itemSlider.drawArrowUD(0,0,0);
			}

			Utilwl3d.priAdd(10);

			m_itemClose[0].draw(0);
			m_itemClose[1].draw(1);

			// 嫶小dialog
			itemDialogDraw(g);
		}

        /// <summary>
        /// Keeps a shortcut cell valid for an item id. It does nothing unless the item exists and
        /// both its stack count and item number are 1. It takes the first other entry in m_itemList
        /// with the same nItemSrcId and a different lItemId. The first of the eight cells holding
        /// itemID is rebound to that entry, or cleared to 0 when there is none, and the change is
        /// stored for m_myCharacterId.
        /// </summary>
        public void itemShortcutDelete(long itemID)
        {
            ItemDataSet itemDataSet = m_iGDS.findItemDataSet(itemID);
            if (itemDataSet == null)
            {
                return;
            }

            if (itemDataSet.getStackCnt() != 1)
            {
                return;
            }

            if (itemDataSet.getItemNum() != 1)
            {
                return;
            }

            ItemDataSet newItemDataSet = null;

            if (m_iGDS.m_itemList != null)
            {
                for (int i = 0; i < m_iGDS.m_itemList.Length; i++)
                {
                    if (m_iGDS.m_itemList[i] == null)
                    {
                        continue;
                    }
                    if (m_iGDS.m_itemList[i].nItemSrcId != itemDataSet.nItemSrcId)
                    {
                        continue;
                    }
                    // The item itself is skipped, so only another entry of the same source can
                    // take over the cell.
                    if (m_iGDS.m_itemList[i].lItemId == itemID)
                    {
                        continue;
                    }
                    newItemDataSet = m_iGDS.m_itemList[i];
                    break;
                }
            }

            if (newItemDataSet != null)
            {
                // Only the first matching cell among 0 to 7 is changed; the loop stops there, so a
                // second cell holding the same id keeps it.
                for (int i = 0; i < 8; i++)
                {
                    if (m_iGDS.m_itemShortCutWindow.UnityItemIdGet(i) == itemID)
                    {
                        m_iGDS.m_itemShortCutWindow.UnityItemSet(i, newItemDataSet.lItemId, newItemDataSet.nItemSrcId);
                        m_iGDS.setItemShortcutDataEx(m_iGDS.m_myCharacterId, i, newItemDataSet.lItemId);
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < 8; i++)
                {
                    if (m_iGDS.m_itemShortCutWindow.UnityItemIdGet(i) == itemID)
                    {
                        m_iGDS.m_itemShortCutWindow.UnityItemSet(i, 0, 0);
                        m_iGDS.setItemShortcutDataEx(m_iGDS.m_myCharacterId, i, 0);
                        break;
                    }
                }
            }

            return;
        }
        /// <summary>
        /// Maps a broken rate percentage to a text colour: 80 and above is red, 50 to 79 is yellow
        /// and anything lower is white. For example, 65 gives yellow, and negative values give
        /// white.
        /// </summary>
        private int getBrokenRateColor(int rate)
        {
            int rgb = Graphics.getColorOfRGB(255, 255, 255);
            if (rate >= 80)
            {
                rgb = Graphics.getColorOfRGB(255, 0, 0);
            }
            else if (rate >= 50)
            {
                rgb = Graphics.getColorOfRGB(255, 255, 0);
            }
            return rgb;
        }
        /// <summary>
        /// Picks the title image. Item case 0 and the short boost list always use the held item
        /// title. Other cases read the category code of m_categoryList[m_selCategory], so
        /// m_selCategory must be a valid index there. Codes 0x101 to 0x108 map to equip part
        /// images, and unknown codes fall back to the potion title.
        /// </summary>
        public GuiImageIndex.IMAGE_NO getItemMenuTiite()
        {
            GuiImageIndex.IMAGE_NO titleId = GuiImageIndex.IMAGE_NO.SUBWIN_TITLE_POTION;

            if (m_itemCase == 0 || m_itemCase == ITEMSCREEN_CASE_BOOSTLISTSHORT)
            {
                titleId = GuiImageIndex.IMAGE_NO.SUBWIN_TITLE_HAVEITEM;
            }
            else
            {
                switch (m_categoryList[m_selCategory].m_category)
                {
                    case 0x200:
                        titleId = GuiImageIndex.IMAGE_NO.SUBWIN_TITLE_POTION;
                        break;

                    case 0:
                        titleId = GuiImageIndex.IMAGE_NO.SUBWIN_TITLE_NORMAL_ITEM;
                        break;

                    case 0x1FF:
                        titleId = GuiImageIndex.IMAGE_NO.SUBWIN_TITLE_PRITY_ITEM;
                        break;

                    case 0x2FF:
                        titleId = GuiImageIndex.IMAGE_NO.SUBWIN_TITLE_USEFUL_ITEM;
                        break;

                    case 0x100:
                        titleId = GuiImageIndex.IMAGE_NO.SUBWIN_TITLE_EQUIP;
                        break;

                    case 0x101:
                        titleId = GuiImageIndex.IMAGE_NO.EQUIP_PARTS_R_HAND;
                        break;

                    case 0x102:
                        titleId = GuiImageIndex.IMAGE_NO.EQUIP_PARTS_L_HAND;
                        break;

                    case 0x103:
                        titleId = GuiImageIndex.IMAGE_NO.EQUIP_PARTS_HEAD;
                        break;

                    case 0x104:
                        titleId = GuiImageIndex.IMAGE_NO.EQUIP_PARTS_BODY;
                        break;

                    case 0x105:
                        titleId = GuiImageIndex.IMAGE_NO.EQUIP_PARTS_LEG;
                        break;

                    case 0x106:
                        titleId = GuiImageIndex.IMAGE_NO.EQUIP_PARTS_BACK;
                        break;

                    case 0x107:
                        titleId = GuiImageIndex.IMAGE_NO.EQUIP_PARTS_SHOULDER;
                        break;

                    case 0x108:
                        titleId = GuiImageIndex.IMAGE_NO.EQUIP_PARTS_RING;
                        break;

                    default:
                        titleId = GuiImageIndex.IMAGE_NO.SUBWIN_TITLE_POTION;
                        break;
                }
            }
            return titleId;
        }
    }
}

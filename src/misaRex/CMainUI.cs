/*
 * Draws parts of the main game UI for CMainUI and answers its touch queries. The status-up effect
 * has two steps: startStatusUpEffect zeroes the GuiManager singleton's animated scale fields and
 * plays the "status_up" clip, and drawStatusUpEffect reads those fields every frame while that
 * clip runs. The experience-style bars resize child sprites of their layout objects from the
 * ratios in m_drawData, and the other gauges and party panels draw fresh sprites or rectangles
 * through GuiManager each call. Blinking states compare m_chargeFlashTime with
 * CHARGE_FLASH_INTERVAL, and touchCheck, isPushing and isIgnoreTargetCancel report press and
 * cancel state to callers.
 */
using UnityEngine;

using zalbeRo;
using drawLib;
using drawLib_enum;
using eq;
using observer;
using ObserverSystem;
using wrap;
using miveVan;
using wl3d;
using Graphics = drawLib.Graphics;

namespace misaRex {
public partial class CMainUI:ITouchCheckMessage, IBattleEffectObserver, IModeGameMainObserver
{
	public void drawStatusUpEffect()
	{
		GuiManager	gman;
		
		gman = GuiManager.guiManagerInstance();
		// Draws nothing unless the clip is running and both experience values are positive; this
		// guard also keeps the division by m_myExpMax further down from seeing zero.
		if(!gman.animation.IsPlaying("status_up")
			||
				(m_drawData.m_myExpMax <= 0
				|| m_drawData.m_myExp <= 0)){
			return;
		}
//	非508対応用の処理。アニメーション終了後の1frame目かつ、ステータスウィンドウ表示不可モードの場合だけ、この時点で何も描画しない。
		if(m_ExpBaseObj.alpha == 0.0f){
			// With the base window fully transparent, stopping here ends the clip, so later frames
			// return at the first check.
			gman.animation.Stop();
			return;
		}
		
		GuiImageIndex.IMAGE_NO[] number_id = {
			GuiImageIndex.IMAGE_NO.STATUS_UP_S,
			GuiImageIndex.IMAGE_NO.STATUS_UP_T,
			GuiImageIndex.IMAGE_NO.STATUS_UP_A,
			GuiImageIndex.IMAGE_NO.STATUS_UP_T,
			GuiImageIndex.IMAGE_NO.STATUS_UP_SMALL_U,
			GuiImageIndex.IMAGE_NO.STATUS_UP_SMALL_S,
			GuiImageIndex.IMAGE_NO.STATUS_UP_U,
			GuiImageIndex.IMAGE_NO.STATUS_UP_P
		};
		float[] scale = {
			gman.animStatusUpScale1_s,
			gman.animStatusUpScale2_t,
			gman.animStatusUpScale3_a,
			gman.animStatusUpScale4_t,
			gman.animStatusUpScale5_u,
			gman.animStatusUpScale6_s,
			gman.animStatusUpScale7_u,
			gman.animStatusUpScale8_p
		};
		
		GuiManPushData	gman_push_data;
		// Every path that reaches this push also reaches the matching popSetting at the end,
		// because the only early returns come before it.
		gman_push_data = GuiManager.pushSetting("drawLib", m_ExpBaseObj.priority, m_ExpBaseObj.parent);
		SpriteObject sprite;
		int tempx;
		int tempy;

		tempx = ((int)m_ExpBarObj.x) + 10;
		tempy = ((int)m_ExpBarObj.y) - 20;
		float focus_scale = gman.animStatusUpScale1_s;

		// The eight letter sprites are drawn only while the fifth effect value is exactly 0. Each
		// one is placed after the previous letter's width times the bar's x scale, minus 2 pixels
		// so neighbours overlap slightly.
		if( 0==gman.animStatusUpEffect5 )
		{
			for (int i=0; i<number_id.Length; i++) {
				sprite = GuiManager.drawImage(number_id[i], tempx, tempy, 1);
				sprite.setScale(m_ExpBarObj.scale_x * scale[i], m_ExpBarObj.scale_y * scale[i]);
				tempx += (int)( GuiImage.getW(number_id[i])*m_ExpBarObj.scale_x )-2;
			}
		}
				
		tempx = ((int)m_ExpBarObj.x) + m_partyW;
		tempy = ((int)m_ExpBarObj.y) - 30;
		sprite = GuiManager.drawImage(GuiImageIndex.IMAGE_NO.STATUS_UP_EFFECT1, tempx, tempy, 2);
		sprite.setScale(m_ExpBarObj.scale_x * gman.animStatusUpEffect1, m_ExpBarObj.scale_y * gman.animStatusUpEffect1);

		tempx = ((int)m_ExpBarObj.x) + 55;
		tempy = ((int)m_ExpBarObj.y) - 32;
		sprite = GuiManager.drawImage(GuiImageIndex.IMAGE_NO.STATUS_UP_EFFECT1, tempx, tempy, 2);
		sprite.setScale(m_ExpBarObj.scale_x * gman.animStatusUpEffect2, m_ExpBarObj.scale_y * gman.animStatusUpEffect2);

		tempx = ((int)m_ExpBarObj.x) + 50;
		tempy = ((int)m_ExpBarObj.y) - 20;
		sprite = GuiManager.drawImage(GuiImageIndex.IMAGE_NO.STATUS_UP_EFFECT1, tempx, tempy, 2);
		sprite.setScale(m_ExpBarObj.scale_x * gman.animStatusUpEffect3, m_ExpBarObj.scale_y * gman.animStatusUpEffect3);

		GuiImageIndex.IMAGE_NO image_cursor = GuiImageIndex.IMAGE_NO.STATUS_UP_CURSOR;
		int barbase_w = GuiImage.getW(GuiImageIndex.IMAGE_NO.MAINUI_HEIGHT_COL_BAR_G) - 5;
		// Gives the current fill in pixels. For example, with barbase_w 100 and 37 of 100
		// experience, new_ex_w is 37 and onestep_w is 10.
		int new_ex_w = (m_drawData.m_myExp * barbase_w) / m_drawData.m_myExpMax;
		int onestep_w = barbase_w / 10;
		int barbase_x = miveVan.ResolutionSetting.RotateScreenNormal() ? BAR_XOFFSET : BAR_XOFFSET;
		// Rounds the fill up to the next tenth of the bar and centres the cursor on it:
		// (37+10)/10*10 = 40. A fill of exactly 40 moves to 50, so the cursor is always strictly
		// ahead of the current fill.
		tempx = barbase_x + ((new_ex_w+onestep_w)/onestep_w * onestep_w) - (GuiImage.getW(image_cursor)>>1);
		tempy = -GuiImage.getH(image_cursor);
		sprite = GuiManager.drawImage(image_cursor, tempx, tempy, 3);
		// Making the bar the parent means tempx and tempy are relative to the bar, and the
		// negative tempy puts the cursor one cursor-height above it.
		sprite.parent = m_ExpBarObj;
		sprite.scale_x = gman.animStatusUpEffect4;

		// Centres the NEXT image over the cursor by moving left half the width difference, and
		// stacks it directly above the cursor.
		tempx -= ( GuiImage.getW(GuiImageIndex.IMAGE_NO.STATUS_UP_NEXT)-GuiImage.getW(image_cursor) ) >> 1;
		tempy -= GuiImage.getH(GuiImageIndex.IMAGE_NO.STATUS_UP_NEXT);
		sprite = GuiManager.drawImage(GuiImageIndex.IMAGE_NO.STATUS_UP_NEXT, tempx, tempy, 3);
		sprite.parent = m_ExpBarObj;
		sprite.setScale(gman.animStatusUpEffect5, gman.animStatusUpEffect5);

		GuiManager.popSetting(gman_push_data);
	}
	
	/// <summary>
	/// Resets and starts the clip only when it is not already playing, so calling this during the
	/// effect neither restarts nor rewinds it. Zeroing every value first means the first frame
	/// draws all sprites at scale 0.
	/// </summary>
	public void startStatusUpEffect()
	{
		GuiManager	gman;
		
		gman = GuiManager.guiManagerInstance();
		if(!gman.animation.IsPlaying("status_up")){
			gman.animStatusUpScale1_s = 0.0f;
			gman.animStatusUpScale2_t = 0.0f;
			gman.animStatusUpScale3_a = 0.0f;
			gman.animStatusUpScale4_t = 0.0f;
			gman.animStatusUpScale5_u = 0.0f;
			gman.animStatusUpScale6_s = 0.0f;
			gman.animStatusUpScale7_u = 0.0f;
			gman.animStatusUpScale8_p = 0.0f;
			gman.animStatusUpEffect1 = 0.0f;
			gman.animStatusUpEffect2 = 0.0f;
			gman.animStatusUpEffect3 = 0.0f;
			gman.animStatusUpEffect4 = 0.0f;
			gman.animStatusUpEffect5 = 0.0f;

			gman.animation.Play("status_up");
			return;
		}
	}
	
	private void drawMyStatusSkillExpBar(Graphics g, int baseX, int baseY)
	{
		// Makes the base visible, then copies position and scale from the bar layout object every
		// call.
		if(m_SkillExpBaseObj.hidden != 0) m_SkillExpBaseObj.setDispFlag(0, true, true);
		int min_x = (int) miveVan.LayoutObject.getAdjustPositionX(m_ExeBarLengthW + (GuiImage.getW(GuiImageIndex.IMAGE_NO.MAIN_AUTOSKILL_SEL) - 45));
		int min_y = (int) miveVan.LayoutObject.getAdjustPositionY(16);
		m_SkillExpBaseObj.setPosition(m_SkillExpBarObj.x, m_SkillExpBarObj.y);
		m_SkillExpBaseObj.setScale(m_SkillExpBarObj.scale_x, m_SkillExpBarObj.scale_y);
			
		// When the maximum is not positive, the fill sprite keeps whatever width it had on the
		// previous call. Setting x to half the width plus BAR_XOFFSET holds the left edge in place
		// as the width changes, if x is the sprite's centre.
		if (m_drawData.m_mySkillExpMax > 0) {
			SpriteObject sprite;
			int barMaxW = GuiImage.getW(GuiImageIndex.IMAGE_NO.MAINUI_HEIGHT_COL_BAR_R) - 5;

			sprite = (SpriteObject)m_SkillExpBaseObj.GetChild(BAR_SPRITE_NAME_TBL[1]);
			sprite.w = (int)( m_drawData.m_mySkillExp * barMaxW / m_drawData.m_mySkillExpMax);
			sprite.x = (sprite.w>>1)+BAR_XOFFSET;
		}
	}
	private void drawMyStatusBossExpBar(Graphics g, int baseX, int baseY)
	{
		if(m_BossExpBaseObj.hidden != 0) m_BossExpBaseObj.setDispFlag(0, true, true);
		int min_x = (int) miveVan.LayoutObject.getAdjustPositionX(m_ExeBarLengthW + (GuiImage.getW(GuiImageIndex.IMAGE_NO.MAIN_AUTOSKILL_SEL) - 45));
		int min_y = (int) miveVan.LayoutObject.getAdjustPositionY(16);
		m_BossExpBaseObj.setPosition(m_BossExpBarObj.x, m_BossExpBarObj.y);
		m_BossExpBaseObj.setScale(m_BossExpBarObj.scale_x, m_BossExpBarObj.scale_y);
		SpriteObject sprite;
		int barMaxW = GuiImage.getW(GuiImageIndex.IMAGE_NO.MAINUI_HEIGHT_COL_BAR_Y) - 5;
		sprite = (SpriteObject)m_BossExpBaseObj.GetChild(BAR_SPRITE_NAME_TBL[2]);
		// A full bar blinks: alpha drops to 0.2 only while the bar is at or above its maximum and
		// m_chargeFlashTime has reached CHARGE_FLASH_INTERVAL. A non-positive maximum empties the
		// bar.
		if (m_drawData.m_bossExpMax > 0) {
			if(m_chargeFlashTime < CHARGE_FLASH_INTERVAL
					||m_drawData.m_bossExpNow<m_drawData.m_bossExpMax) {
				sprite.alpha = 1.0f;
			}
			else {
				sprite.alpha = 0.2f;
			}
			sprite.w = (int)( m_drawData.m_bossExpNow * barMaxW / m_drawData.m_bossExpMax);
			sprite.x = (sprite.w>>1)+BAR_XOFFSET;
		} else {
			sprite.w = 0;
		}
	}

	private void drawElementalChargeBar(Graphics g, int baseX, int baseY)
	{
		g.setColor(Graphics.getColorOfRGB(0x17, 0x22, 0x0b));
		g.fillRect(baseX+1, baseY, 238, 5);
		
		int color0 = DEF_COLOR_HP0;
		int color1 = DEF_COLOR_HP1;
		int colorBack = DEF_COLOR_BACK;
		int maxValue = m_drawData.m_myElementalCharge;
		// At exactly 10000 the bar switches to flash colours and its length follows
		// m_myElementalChargeTimer instead of the charge, which shows a countdown on the full
		// gauge.
		if (m_drawData.m_myElementalCharge == 10000) {
			color0 = DEF_COLOR_CHARGE_FLASH0;
			color1 = DEF_COLOR_CHARGE_FLASH1;
			colorBack = DEF_COLOR_HP0;
			maxValue = m_drawData.m_myElementalChargeTimer;
		}
		DrawUtility.drawBar(g, baseX+2, baseY, 236, 3,
			maxValue, 10000,
			color0, color1, colorBack, 22, 24);
		if(m_chargeFlashDisp) {
			m_Icons.drawIcon(g, 238-22, baseY-8, -1, -1, 1);
		}
	}
	
	private void drawTargetStatusBar(Graphics g, int ofsX, int ofsY, int nowHP, int maxHP, HpColorAnim hpColAnim)
	{
		GuiManager.drawImage(GuiImageIndex.IMAGE_NO.ENEMY_HP_FRAME, ofsX, ofsY, 1);

		if (maxHP > 0) {
			GuiManager.setColor(Graphics.getColorOfRGB(15, 175, 243));
			// Fill is a fixed 100 pixels at full health, so 250 of 1000 HP gives 25 pixels;
			// nothing is filled when maxHP is not positive.
			int w = 100 * nowHP / maxHP;
			GuiManager.fillRect(ofsX + 4, ofsY + 5, w, 10, 2);
		}
	}
	
	private void drawEffectTargetStatusBar(int ofsX, int ofsY, DrawData.StatusBarAnimData data)
	{
		if(data.m_Max<=0) return;
		GuiManager.setColor(Graphics.getColorOfRGB(0xFF,0xFF,0xFF));
		// Draws a white segment of aw pixels next to the current fill. Take 40 of 100 with Width()
		// 0.1: w is 40 and aw is 10. Rising covers 30..40 inside the fill, falling covers 40..50
		// just past it.
		int w = 100 * data.m_Now / data.m_Max;
		int aw;
		aw = (int)(100f * data.Width());
		if(data.IsUp())
		{
			GuiManager.fillRect(ofsX + 4 + w - aw, ofsY + 5, aw, 10, 2);
		}
		else if(data.IsDown())
		{
			GuiManager.fillRect(ofsX + 4 + w, ofsY + 5, aw, 10, 2);
		}
	}

	private void drawBurstComboGauge(Graphics g, int ofsX, int ofsY, polygonLib.DrawObjectManagerObject dob)
	{
		if (dob.m_burstComboLimitSec > 0) {
			// The red gauge empties from the top. For example, 5 of 10 seconds left gives ratio 50
			// and w 9 of 18, drawn starting 9 pixels down.
			int ratio = 100 * dob.m_burstComboLeftSec / dob.m_burstComboLimitSec;
			if(ratio>0) {
				GuiManager.setColor(Graphics.getColorOfRGB(0xFF,0x00,0x00));
				int h = 18;
				int w = h * ratio / 100;
				GuiManager.fillRect(ofsX + 4, ofsY + 4 + h - w, 20, w, 0);
			}
		}
	}

	/// <summary>
	/// Draws one party member's name row and status panel at the given scale. It returns the
	/// rectangle they cover, including the reference-target count text, so the caller can lay out
	/// or hit-test the panel.
	/// </summary>
	private UnityEngine.Rect drawPartyStatusBar(Graphics g, int ofsX, int ofsY, int partyIdx, float scale)
	{
		int startY = ofsY;
		
		SpriteObject sprite;
		
		// Members outside the reward range get every sprite drawn at 0.45 alpha.
		float alpha = (m_drawData.m_ptyData[partyIdx].m_outOfRewardRange == 1) ?
			0.45f : 1.0f;

		int mark_w = 0;
		if (m_drawData.m_ptyData[partyIdx].m_isSubTarget) {
			mark_w = (int)(4 * scale);
			drawSubTargetMark(g, ofsX, ofsY, scale);
			// The name is moved right by this width so it does not overlap the sub-target mark.
			mark_w = (int)(22 * scale);
		}
		if (m_iGDS.isOpenSubTargetWindow() && m_iGDS.isSubTargetGroupPlayer()) {
			/* サブターゲット選択中カーソル */
			GuiImageIndex.IMAGE_NO image_id = GuiImageIndex.IMAGE_NO.BUTTON_TARGET_SELECT_PARTY;
			int cursor_w = (int)(GuiImage.getW(image_id) * scale);
			int cursor_h = (int)(GuiImage.getH(image_id) * scale);
			GuiManager.drawScaledImage(image_id,
				ofsX - (int)(6*scale), ofsY - (int)(3* scale), cursor_w, cursor_h, 0);
		}

		if (m_drawData.m_ptyData[partyIdx].m_name != null) {
			GuiManager.setColor(Graphics.getColorOfRGB(255, 255, 255));
			miveVan.Text name_text = GuiManager.drawString(
				m_drawData.m_ptyData[partyIdx].m_name,
				ofsX + mark_w, ofsY, 2);
			name_text.setScale(scale, scale);
			name_text.alpha = alpha;
		}
		if (m_drawData.m_ptyData[partyIdx].m_isLeader) {
			int mark_x;
			// The leader icon goes directly after the name, using the tiny font's box width times
			// scale.
			int name_w = (int)Utilwl3d.FONT_TINY.getBBoxWidth(m_drawData.m_ptyData[partyIdx].m_name);
			mark_x = ofsX + mark_w + (int)(name_w * scale);
			m_Icons.drawIcon(g, mark_x-2, ofsY+1, -1, -1, 0);
		}
		// Everything below the name row is offset by one scaled tiny-font line height.
		ofsY += (int)(Utilwl3d.FONT_TINY_HEIGHT * scale);
		
		int w = (int)(GuiImage.getW(GuiImageIndex.IMAGE_NO.PARTY_STATUS) * scale);
		int h = (int)(GuiImage.getH(GuiImageIndex.IMAGE_NO.PARTY_STATUS) * scale);
		sprite = GuiManager.drawScaledImage(GuiImageIndex.IMAGE_NO.PARTY_STATUS, ofsX, ofsY, w, h, 1);
		sprite.alpha = alpha;

		if (m_drawData.m_ptyData[partyIdx].m_name != null && m_drawData.m_ptyData[partyIdx].m_lv > 0) {
			int lv = m_drawData.m_ptyData[partyIdx].m_lv;
			int lv_w = (int)(10 * 8 * scale);
			int draw_ofs_x = 0;
			int draw_ofs_y = 6;
			if(scale > 1.0f){
				draw_ofs_y += 1;
				draw_ofs_x += 3;
			}
			// Levels of 10 and up draw tens and units digits 10 units apart. A single digit is
			// shifted 4 units right so it sits between those two positions.
			if(lv >= 10){
				sprite = GuiManager.drawScaledNumImage(GuiImageIndex.IMAGE_NO.LV_NUM_0 + lv / 10,
								ofsX+(int)(draw_ofs_x * scale), ofsY+(int)(draw_ofs_y * scale), lv_w, 2);
				sprite.alpha = alpha;
				sprite = GuiManager.drawScaledNumImage(GuiImageIndex.IMAGE_NO.LV_NUM_0 + lv % 10,
								ofsX+(int)((draw_ofs_x+10) * scale), ofsY+(int)(draw_ofs_y * scale), lv_w, 2);
				sprite.alpha = alpha;
			} else {
				sprite = GuiManager.drawScaledNumImage(GuiImageIndex.IMAGE_NO.LV_NUM_0 + lv,
								ofsX+(int)((draw_ofs_x+4) * scale), ofsY+(int)(draw_ofs_y * scale), lv_w, 2);
				sprite.alpha = alpha;
			}
		}
		
		if (m_drawData.m_ptyData[partyIdx].m_hpMax > 0) {
			GuiManager.setColor( Graphics.getColorOfRGB(84, 190, 255, 255));
			// HP and MP bars are 57 units long, and the rest is filled black. For example, 30 of
			// 60 HP gives 28, and at scale 1.5 that becomes 42, leaving (int)85.5 - 42 = 43 black.
			int line_w = 57 * m_drawData.m_ptyData[partyIdx].m_hp / m_drawData.m_ptyData[partyIdx].m_hpMax;
			line_w = (int)(line_w * scale);
			sprite = GuiManager.fillRect(ofsX + (int)(25*scale), ofsY + (int)(6*scale), line_w, (int)(4*scale), 0);
			sprite.alpha = alpha;
			int black_w = (int)(57 * scale) - line_w;
			if (black_w > 0) {
				GuiManager.setColor( Graphics.getColorOfRGB(0, 0, 0, 255));
				sprite = GuiManager.fillRect(ofsX + (int)(25*scale) + line_w, ofsY + (int)(6*scale), black_w, (int)(4*scale), 0);
				sprite.alpha = alpha;
			}
		}
		
		if (m_drawData.m_ptyData[partyIdx].m_mpMax > 0) {
			GuiManager.setColor( Graphics.getColorOfRGB(125, 223, 72, 255));
			int line_w = 57 * m_drawData.m_ptyData[partyIdx].m_mp / m_drawData.m_ptyData[partyIdx].m_mpMax;
			line_w = (int)(line_w * scale);
			sprite = GuiManager.fillRect(ofsX + (int)(25*scale), ofsY + (int)(14*scale), line_w, (int)(4*scale), 0);
			sprite.alpha = alpha;
			int black_w = (int)(57 * scale) - line_w;
			if (black_w > 0) {
				GuiManager.setColor( Graphics.getColorOfRGB(0, 0, 0, 255));
				sprite = GuiManager.fillRect(ofsX + (int)(25*scale) + line_w, ofsY + (int)(14*scale), black_w, (int)(4*scale), 0);
				sprite.alpha = alpha;
			}
		}
		
		int elmC = m_drawData.m_ptyData[partyIdx].m_elementalCharge;
		bool isElementalChargeMax = (elmC >= 10000);
		if (elmC > 0) {
			// Charge above 10000 is clamped so the bar never exceeds 57 units, but
			// isElementalChargeMax was taken before clamping and stays true.
			if (elmC > 10000) {
				elmC = 10000;
			}
			int red = 255;
			int green = 0;
			int blue = 0;
			// At full charge the bar alternates between yellow and cyan depending on the flash
			// timer, and the overlay image follows the same choice.
			if (isElementalChargeMax) {
				if(m_chargeFlashTime < CHARGE_FLASH_INTERVAL) {
					red = 255;
					green = 255;
					blue = 0;
				}
				else {
					red = 0;
					green = 255;
					blue = 255;
				}
			}
			GuiManager.setColor(Graphics.getColorOfRGB(red, green, blue, 255));
			int line_w = 57 * elmC / 10000;
			line_w = (int)(line_w * scale);
			sprite = GuiManager.fillRect(ofsX + (int)(25*scale), ofsY + (int)(22*scale), line_w, (int)(4*scale), 0);
			sprite.alpha = alpha;
			
			if (isElementalChargeMax) {
				/* エレメンタルチャージMAXゲージの覆いかぶせ */
				GuiImageIndex.IMAGE_NO image_id = (GuiImageIndex.IMAGE_NO)(
						(m_chargeFlashTime < CHARGE_FLASH_INTERVAL) ? 
							GuiImageIndex.IMAGE_NO.BAR_ELEM_MAX_Y : GuiImageIndex.IMAGE_NO.BAR_ELEM_MAX_B);
				int coverW = (int)(GuiImage.getW(image_id) * scale);
				int coverH = (int)(GuiImage.getH(image_id) * scale);
				sprite = GuiManager.drawScaledImage(image_id, 
					ofsX + (int)(32*scale), ofsY + (int)(18*scale), coverW, coverH, 2);
				sprite.alpha = alpha;
				/* エレメンタルチャージMAXになるとヘッドアイコンが表示される */
				image_id = GuiImageIndex.IMAGE_NO.BURST_PARTY_EFFECT;
				coverW = (int)(GuiImage.getW(image_id) * scale);
				coverH = (int)(GuiImage.getH(image_id) * scale);
				SpriteObject so_burstEffect = GuiManager.drawScaledImage(image_id, 
					ofsX - (int)(8*scale), ofsY - (int)(6*scale), coverW, coverH, 0);
				if (so_burstEffect != null) {
					// Rotates the head icon at 400 degrees per second in the negative direction.
					// C# % keeps the sign, so degree ranges from -359 to 0.
					int degree = (int)(UnityEngine.Time.realtimeSinceStartup*-400) % 360;
					so_burstEffect.rotate = degree;
					so_burstEffect.alpha = alpha;
				}
			}
		}

		int refTarget_w = 0;
		// A positive count draws an emotion icon followed by "x" and the count, and widens the
		// returned rectangle by 28 plus the text width.
		int num = m_drawData.m_ptyData[partyIdx].m_refTargetNum;
		if (num > 0) {
			int posX = ofsX + (int)( ( GuiImage.getW(GuiImageIndex.IMAGE_NO.PARTY_STATUS) + 4 ) * scale );
			int posY = ofsY + (int)( 4 * scale );
			m_urm.drawEmotionIcon(g, posX, posY, 4);
			
			GuiManager.setColor(Graphics.getColorOfRGB(255, 255, 255));
			String tmpStr = new String("x") + num;
			miveVan.Text text = GuiManager.drawString(tmpStr, posX + 24, posY + 2, 0);
			text.alpha = alpha;
			refTarget_w = 28 + (int)Utilwl3d.FONT_TINY.getBBoxWidth(tmpStr);
		}
		
		return new UnityEngine.Rect(ofsX, startY, (int)((GuiImage.getW(GuiImageIndex.IMAGE_NO.PARTY_STATUS) + refTarget_w) * scale), (GuiImage.getH(GuiImageIndex.IMAGE_NO.PARTY_STATUS) + Utilwl3d.FONT_TINY_HEIGHT) * scale);
	}

	private void drawSubTargetMark(Graphics g, int ofsX, int ofsY, float scale)
	{
		// The mark is skipped entirely when image 128 is not available from m_urm.
		Image image = m_urm.GetImage(128);
		if (image == null) {
			return;
		}

		GuiImageIndex.IMAGE_NO image_id = GuiImageIndex.IMAGE_NO.TARGET_SELECT_CURSOR;
		int w0 = (int)(GuiImage.getW(image_id) * scale);
		// Cosine of the frame count maps to a 0..1 factor, so the width pulses between 0 and w0.
		// ox keeps the shrinking image centred on the full-width slot.
		int w = (int)(w0 * (FloatMath.cos(UnityEngine.Time.frameCount*0.4f) + 1.0f) / 2.0f);
		int h = (int)(GuiImage.getH(image_id) * scale);
		int ox = (w0-w)/2;
		GuiManager.drawScaledImage(image_id, ofsX + ox, ofsY, w, h, 0);
	}

	public void exit()
	{
		unuse();
	}

	public bool touchCheck()
	{
		// A press already in progress counts as a hit in any control mode.
		if (m_pushedRect != null) {
			return true;
		}

		// Buttons are hit-tested only in the sub-target window's control mode; in any other mode, this returns false
		// unless a press is in progress.
		if (m_iGDS.getControlMode() == GameDataSet.CTRLMODE_SUBTARGET_WINDOW) {
			if (m_targetButton != null && m_targetButton.hitCheck() == 1) {
				return true;
			}
			if (m_changeTargetMenuButton != null && m_changeTargetMenuButton.hitCheck() == 1) {
				return true;
			}
			if (m_changeTargetButton != null) {
				for (int i = 0; i < m_changeTargetButton.Length; i++) {
					if (m_changeTargetButton[i] != null && m_changeTargetButton[i].hitCheck() == 1) {
						return true;
					}
				}
			}
			if (m_partyButton != null) {
				for (int i = 0; i < m_partyButton.Length; i++) {
					// Any party button that reports 1 makes the touch count as handled.
					if(m_partyButton[i].hitCheck()==1) {
						return true;
					}
				}
			}
		}
		return false;
	}

	public bool isPushing()
	{
		if (m_pushedRect != null) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Target cancel is ignored in battle mode, after a sub-target has been selected, or while
	/// m_ignoreTargetCancelTime is still positive.
	/// </summary>
	public bool isIgnoreTargetCancel()
	{
		if (m_iGDS.isBattleMode()) {
			return true;
		}
		if (m_subTargetSelected) {
			return true;
		}
		return (m_ignoreTargetCancelTime > 0f);
	}
}
}

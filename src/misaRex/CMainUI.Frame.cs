/*
 * Runs the main in-game HUD: three experience bars, the elemental charge flash, the current
 * target's HP bar, up to three party bars and the shortcut bar. The constructor builds the bar
 * layout objects under one status object and sets up the shortcut manager singleton, and
 * loadShortcut follows once character data is ready. Each frame, proceed copies values from the
 * GameDataSet into a DrawData snapshot and advances timers; draw then reads that snapshot to size
 * the bars and place the touch rects that keyEventProceed hit-tests. unuse deletes the shortcut
 * singleton and releases the layout tree.
 */
using UnityEngine;

using drawLib;
using miveVan;
using util;
using Graphics = drawLib.Graphics;
using String = wrap.String;

namespace misaRex {
// メイン UI: 経験値とゲージ、相手の HP、パーティー、ショートカットバー. ゲームメインモードが毎フレーム回す.
public partial class CMainUI
{
	private const int BAR_XOFFSET = 4;
	/// <summary>
	/// The two tables are parallel: index 0 is the player bar, 1 the skill bar and 2 the boss bar,
	/// matching the constructor loop and draw.
	/// </summary>
	private static readonly string[] BAR_SPRITE_NAME_TBL = { "EXP_BAR", "SKILL_EXP_BAR", "BOSS_EXP_BAR" };
	private static readonly GuiImageIndex.IMAGE_NO[] BAR_IMAGE_TBL = {
		GuiImageIndex.IMAGE_NO.MAINUI_HEIGHT_COL_BAR_G, GuiImageIndex.IMAGE_NO.MAINUI_HEIGHT_COL_BAR_R, GuiImageIndex.IMAGE_NO.MAINUI_HEIGHT_COL_BAR_Y
	};
	private const float CHARGE_FLASH_INTERVAL = 0.25f;	// 秒. 満タンの点滅はこの 2 倍で一巡
	private const float IGNORE_TARGET_CANCEL_TIME = 0.5f;
	private const int PARTY_MAX = 3;
	private static readonly int DEF_COLOR_HP0 = Graphics.getColorOfRGB(84, 190, 255);
	private static readonly int DEF_COLOR_HP1 = Graphics.getColorOfRGB(15, 120, 200);
	private static readonly int DEF_COLOR_BACK = Graphics.getColorOfRGB(0, 0, 0);
	private static readonly int DEF_COLOR_CHARGE_FLASH0 = Graphics.getColorOfRGB(255, 255, 0);
	private static readonly int DEF_COLOR_CHARGE_FLASH1 = Graphics.getColorOfRGB(0, 255, 255);

	private GameDataSet m_iGDS;
	private DrawData m_drawData = new DrawData();
	private LayoutObject m_StatusObj;
	private LayoutObject m_ExpBaseObj, m_ExpBarObj, m_SkillExpBaseObj, m_SkillExpBarObj, m_BossExpBaseObj, m_BossExpBarObj;
	private int m_partyW;
	private int m_ExeBarLengthW;
	private float m_chargeFlashTime;
	private bool m_chargeFlashDisp;
	private MarkIcons m_Icons = new MarkIcons();
	private UI_ResourceManager m_urm = new UI_ResourceManager();
	/// <summary>
	/// The rect currently held; while it is set, no other rect is hit-tested.
	/// </summary>
	private TouchRect m_pushedRect;
	private TouchRect m_targetButton = new TouchRect("MUTG");
	private TouchRect m_changeTargetMenuButton = new TouchRect("MUTM");
	private TouchRect[] m_changeTargetButton = { new TouchRect("MUTC0"), new TouchRect("MUTC1") };
	private TouchRect[] m_partyButton = new TouchRect[PARTY_MAX];
	private bool m_subTargetSelected;
	/// <summary>
	/// Reset to IGNORE_TARGET_CANCEL_TIME on a code-4 hit and counted down in proceed until it is
	/// zero or below.
	/// </summary>
	private float m_ignoreTargetCancelTime;
	public ShortcutManager2 m_shortcutManager2;

	// 画面の部品を作り、ショートカットバーを攻撃ボタンの下に作って今のキャラの登録を読む
	public CMainUI(GameDataSet gds)
	{
		m_iGDS = gds;
		m_StatusObj = new LayoutObject("MAINUI_STATUS");
		m_StatusObj.setPosition(10, 10);
		GuiManager.instance().addObj(m_StatusObj);
		// The green bar image's width sets the length of all three backdrops and the party width.
		m_ExeBarLengthW = GuiImage.getW(GuiImageIndex.IMAGE_NO.MAINUI_HEIGHT_COL_BAR_G);
		m_partyW = m_ExeBarLengthW;
		LayoutObject[] bars = new LayoutObject[6];
		// Objects go in pairs: even index "_FRAME" with a black backdrop, odd index "_BASE" at
		// priority 1 holding the bar sprite. Rows sit at y 20, 34 and 48.
		for (int i = 0; i < 3; i++) {
			bars[i * 2] = new LayoutObject(BAR_SPRITE_NAME_TBL[i] + "_FRAME");
			bars[i * 2].parent = m_StatusObj;
			bars[i * 2].setPosition(0, 20 + i * 14);
			GuiManager.setColor(Graphics.getColorOfRGB(0, 0, 0));
			GuiManager.fillRect(0, 0, m_ExeBarLengthW, 8, 0).parent = bars[i * 2];
			bars[i * 2 + 1] = new LayoutObject(BAR_SPRITE_NAME_TBL[i] + "_BASE");
			bars[i * 2 + 1].parent = m_StatusObj;
			bars[i * 2 + 1].priority = 1;
			SpriteObject bar = GuiManager.drawImage(BAR_IMAGE_TBL[i], 0, 0, 1);
			bar.name = BAR_SPRITE_NAME_TBL[i];
			bar.parent = bars[i * 2 + 1];
			bar.setPosition(BAR_XOFFSET, 4);
			// Starts empty; draw sets the real width once a maximum is known.
			bar.w = 0;
		}
		// The "_FRAME" objects go into the *BarObj fields and the "_BASE" objects into the
		// *BaseObj fields.
		m_ExpBarObj = bars[0]; m_ExpBaseObj = bars[1];
		m_SkillExpBarObj = bars[2]; m_SkillExpBaseObj = bars[3];
		m_BossExpBarObj = bars[4]; m_BossExpBaseObj = bars[5];
		for (int i = 0; i < PARTY_MAX; i++) {
			m_partyButton[i] = new TouchRect("MUPT" + i);
		}
		m_shortcutManager2 = ShortcutManager2.getInstance();
		m_shortcutManager2.create();
	}

	// 自キャラの状態とスキルが揃ったら呼ぶ. 登録が何も無ければ (初めてのキャラ) 回復の既定を置いて true
	public bool loadShortcut()
	{
		m_shortcutManager2.loadShortcutOne();
		// Returns false when a saved shortcut was loaded, so the default is written only for an
		// empty bar.
		if (!isShortcutEmpty()) return false;
		m_shortcutManager2.setDefaultShortcut();
		return true;
	}

	private bool isShortcutEmpty()
	{
		// Empty means every pallet, slots 0 to 7, still shows NOSUBSTANCE_START; any other icon
		// ends the scan at once.
		for (int i = 0; i < ShortcutManager2.PALLET_MAX; i++) {
			for (int j = 0; j < 8; j++) {
				if (m_shortcutManager2.getShortcutIcon(i, j) != GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START) return false;
			}
		}
		return true;
	}

	public void keyEventProceed(MultiKeyInput mkey)
	{
		// The shortcut bar gets input first, even while a HUD rect is held.
		m_shortcutManager2.keyEventProceed(mkey);
		if (m_pushedRect != null) {
			int st = m_pushedRect.hitCheck();
			// A code-4 hit on a party button while the sub-target window is open marks a
			// sub-target as chosen. Any code-4 hit starts the ignore timer.
			if (st == 4) {
				for (int i = 0; i < PARTY_MAX; i++) {
					if (m_pushedRect == m_partyButton[i] && m_iGDS.isOpenSubTargetWindow()) {
						m_subTargetSelected = true;
					}
				}
				m_ignoreTargetCancelTime = IGNORE_TARGET_CANCEL_TIME;
			}
			// Codes 1 and 2 keep the rect held; any other code releases it.
			if (st != 1 && st != 2) m_pushedRect = null;
			return;
		}
		// Scan order is priority: the target button wins over the menu, change and party buttons
		// when they overlap.
		TouchRect[] all = { m_targetButton, m_changeTargetMenuButton, m_changeTargetButton[0], m_changeTargetButton[1], m_partyButton[0], m_partyButton[1], m_partyButton[2] };
		foreach (TouchRect r in all) {
			if (r.hitCheck() == 1) {
				m_pushedRect = r;
				// Clears the character controller's touch events so the same touch doesn't also
				// steer the character.
				GameMenu.characterController_touchEventclear();
				break;
			}
		}
	}

	public void proceed(float frameTime, bool enable)
	{
		// Wraps every 0.5 s. With 0.1 s frames it runs 0.1, 0.2, 0.3, 0.4, then 0.5 % 0.5 = 0.
		m_chargeFlashTime = (m_chargeFlashTime + frameTime) % (CHARGE_FLASH_INTERVAL * 2);
		if (m_ignoreTargetCancelTime > 0f) m_ignoreTargetCancelTime -= frameTime;
		if (!m_iGDS.isOpenSubTargetWindow()) m_subTargetSelected = false;
		DrawData d = m_drawData;
		d.m_myExp = m_iGDS.m_myExp;
		d.m_myExpMax = m_iGDS.m_myExpMax;
		d.m_mySkillExp = m_iGDS.m_mySkillExp;
		d.m_mySkillExpMax = m_iGDS.m_mySkillExpMax;
		d.m_bossExpNow = m_iGDS.m_bossExpNow;
		d.m_bossExpMax = m_iGDS.m_bossExpMax;
		d.m_myElementalCharge = m_iGDS.getElementalCharge();
		// Phase scaled to 0..9999, e.g. 0.125 s gives 10000 * 0.125 / 0.5 = 2500.
		d.m_myElementalChargeTimer = (int)(10000 * m_chargeFlashTime / (CHARGE_FLASH_INTERVAL * 2));
		// Shown only in the first 0.25 s of each cycle, and only while the charge is full.
		m_chargeFlashDisp = m_iGDS.isElementalChargeFull() && m_chargeFlashTime < CHARGE_FLASH_INTERVAL;
		d.m_targetAnim.set(m_iGDS.m_nowTargetNowHP, m_iGDS.m_nowTargetMaxHP, frameTime);
		for (int i = 0; i < PARTY_MAX; i++) {
			// A null list, or one shorter than three, leaves the remaining slots null.
			PlayerDataSet p = (m_iGDS.m_partyMemberInfo != null && i < m_iGDS.m_partyMemberInfo.Length) ? m_iGDS.m_partyMemberInfo[i] : null;
			DrawData.PartyData pd = d.m_ptyData[i];
			// A null name marks an empty slot for draw; the other fields keep their old values.
			pd.m_name = (p == null) ? null : p.m_name;
			if (p == null) continue;
			pd.m_lv = p.m_level;
			pd.m_hp = p.m_hp;
			pd.m_hpMax = p.m_hpMax;
			pd.m_mp = p.m_mp;
			pd.m_mpMax = p.m_mpMax;
			pd.m_elementalCharge = p.m_elementalCharge;
			pd.m_isLeader = p.m_isLeader;
		}
		m_shortcutManager2.enable(enable);
		m_shortcutManager2.update(frameTime);
	}

	public void draw(Graphics g)
	{
		DrawData d = m_drawData;
		// The base object copies the frame object's position and scale so the two stay aligned.
		m_ExpBaseObj.setPosition(m_ExpBarObj.x, m_ExpBarObj.y);
		m_ExpBaseObj.setScale(m_ExpBarObj.scale_x, m_ExpBarObj.scale_y);
		// A maximum of 0 skips the division, and the bar keeps its last width.
		if (d.m_myExpMax > 0) {
			SpriteObject bar = (SpriteObject)m_ExpBaseObj.GetChild(BAR_SPRITE_NAME_TBL[0]);
			// The long cast keeps exp times width from overflowing int. Example: exp 50, max 200,
			// image width 105 gives 50 * 100 / 200 = 25, so x = 12 + 4 = 16, since the sprite is
			// placed by its center.
			bar.w = (int)((long)Mathf.Clamp(d.m_myExp, 0, d.m_myExpMax) * (GuiImage.getW(BAR_IMAGE_TBL[0]) - 5) / d.m_myExpMax);
			bar.x = (bar.w >> 1) + BAR_XOFFSET;
		}
		drawMyStatusSkillExpBar(g, 0, 0);
		if (d.m_bossExpMax > 0) drawMyStatusBossExpBar(g, 0, 0);
		else m_BossExpBaseObj.setDispFlag(0, false, true);
		drawElementalChargeBar(g, 10, 80);
		drawStatusUpEffect();
		// Zeroed each frame so that without a target the button can't be hit.
		m_targetButton.setPos(0, 0, 0, 0);
		if (m_iGDS.m_nowTargetId != 0) {
			// The x that centers the enemy HP frame horizontally.
			int x = (int)LayoutObject.getCenterPositionX(GuiImage.getW(GuiImageIndex.IMAGE_NO.ENEMY_HP_FRAME), true);
			drawTargetStatusBar(g, x, 10, m_iGDS.m_nowTargetNowHP, m_iGDS.m_nowTargetMaxHP, null);
			drawEffectTargetStatusBar(x, 10, d.m_targetAnim);
			m_targetButton.setPos(x, 10, GuiImage.getW(GuiImageIndex.IMAGE_NO.ENEMY_HP_FRAME), GuiImage.getH(GuiImageIndex.IMAGE_NO.ENEMY_HP_FRAME));
			polygonLib.DrawObjectManager dom = (polygonLib.DrawObjectManager)InstanceManager.getInstance().getInstance(INSTANCEID.DRAWOBJECT_MANAGER);
			if (dom != null && dom.getSelect() != null) drawBurstComboGauge(g, x - 28, 6, dom.getSelect());
		}
		// Party bars stack down from y 96, with a 4-pixel gap after each bar's height.
		int y = 96;
		for (int i = 0; i < PARTY_MAX; i++) {
			// Empty slots keep a zero-size rect.
			m_partyButton[i].setPos(0, 0, 0, 0);
			if (d.m_ptyData[i].m_name == null) continue;
			Rect r = drawPartyStatusBar(g, 10, y, i, 1.0f);
			m_partyButton[i].setPos((int)r.x, (int)r.y, (int)r.width, (int)r.height);
			y += (int)r.height + 4;
		}
		m_shortcutManager2.draw();
		// エラーの知らせ (使えないアイテムなど) は m_errMessageKeepTime の間出す
		if (m_iGDS.m_errMessage1 != null && wrap.JavaSystem.currentTimeMillisStatic() - m_iGDS.m_errMessageStartTime < GameDataSet.m_errMessageKeepTime) {
			GuiManager.drawString(m_iGDS.m_errMessage1, LayoutObject.VirtualScrWidth / 2, 150, 10, GuiManager.ANC_CC);
		}
	}

	public void unuse()
	{
		ShortcutManager2.deleteInstance();
		m_shortcutManager2 = null;
		// Releases the status object with its children, which include every bar built in the
		// constructor.
		if (m_StatusObj != null) m_StatusObj.releaseWithChild();
		m_StatusObj = null;
		m_pushedRect = null;
	}

	public void onStatusUp()
	{
		startStatusUpEffect();
	}

	// 使ったスキルの枠に再使用待ちを出す
	public void onUseSkill(int skillId)
	{
		// A null result means the skill is on no shortcut, so no recast is shown; otherwise the
		// two values give the slot passed to setShortcutSkillRecast.
		int[] pos = m_shortcutManager2.getShortcutSkill(skillId);
		if (pos != null) m_shortcutManager2.setShortcutSkillRecast(pos[0], pos[1]);
	}

	// HP バーの色の変化 (今は色を変えない)
	public class HpColorAnim
	{
	}

	// 描く値 (毎フレーム GameDataSet から写す)
	public class DrawData
	{
		public int m_myExp, m_myExpMax, m_mySkillExp, m_mySkillExpMax, m_bossExpNow, m_bossExpMax;
		public int m_myElementalCharge, m_myElementalChargeTimer;
		public PartyData[] m_ptyData = { new PartyData(), new PartyData(), new PartyData() };
		public StatusBarAnimData m_targetAnim = new StatusBarAnimData();

		public class PartyData
		{
			public String m_name;
			public int m_outOfRewardRange, m_lv, m_hp, m_hpMax, m_mp, m_mpMax, m_elementalCharge, m_refTargetNum;
			public bool m_isSubTarget, m_isLeader;
		}

		// 値が変わった分を白く光らせる (ANIM_TIME 秒で消える)
		public class StatusBarAnimData
		{
			private const float ANIM_TIME = 0.5f;
			public int m_Now, m_Max;
			private int m_from;
			private float m_time;

			public void set(int now, int max, float dt)
			{
				// A change in max restarts with no flash; a change in now flashes from the old
				// value for the full ANIM_TIME; otherwise the timer runs down by dt and stops at
				// 0.
				if (max != m_Max) { m_from = now; m_time = 0f; }
				else if (now != m_Now) { m_from = m_Now; m_time = ANIM_TIME; }
				else if (m_time > 0f) m_time = Mathf.Max(0f, m_time - dt);
				m_Now = now;
				m_Max = max;
			}

			public float Width()
			{
				// Flash width as a fraction of max, shrinking linearly. Example: max 100, from 80,
				// now 60, with 0.25 s left gives 20 * 0.5 / 100 = 0.1.
				return (m_Max <= 0) ? 0f : Mathf.Abs(m_Now - m_from) * (m_time / ANIM_TIME) / m_Max;
			}

			/// <summary>
			/// Up and down only while the timer runs; an equal value is neither.
			/// </summary>
			public bool IsUp() { return m_time > 0f && m_Now > m_from; }
			public bool IsDown() { return m_time > 0f && m_Now < m_from; }
		}
	}

	// 印の画像 (0: リーダー, 1: チャージ満タン). w, h が負なら画像の大きさ
	private class MarkIcons
	{
		private static readonly GuiImageIndex.IMAGE_NO[] ICON_TBL = { GuiImageIndex.IMAGE_NO.SERVER_OPTIMUS_ICON, GuiImageIndex.IMAGE_NO.BURST_PARTY_EFFECT };

		public void drawIcon(Graphics g, int x, int y, int w, int h, int idx)
		{
			GuiImageIndex.IMAGE_NO no = ICON_TBL[idx];
			// Drawn at priority 2.
			GuiManager.drawScaledImage(no, x, y, (w < 0) ? GuiImage.getW(no) : w, (h < 0) ? GuiImage.getH(no) : h, 2);
		}
	}
}
}

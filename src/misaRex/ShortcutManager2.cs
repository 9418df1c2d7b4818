/*
 * Keeps two pallets of eight shortcut slots, each holding an item or a skill, and shows the active
 * pallet as sprites beside the attack button. create builds the slot data and sprites. Each frame,
 * update refreshes usability, counts, recast bars and timers, keyEventProceed turns touches into
 * pallet switches, info popups, skill commands or item use, and draw places and redraws the icons
 * and overlays. A separate registration window built from TouchRect grids lets slots be assigned.
 * Slot contents are kept per character and class in one of four int-buffer records: load picks the
 * record and setLoadData rebuilds the slots from it, while save writes only when a word has
 * changed.
 */
using System;
using polygonLib;
using drawLib;
using miveVan;
using wrap;
using util;
using GuiManager = drawLib.GuiManager;
using Graphics = drawLib.Graphics;
using String = wrap.String;
using wl3d;
using UnityEngine;

namespace misaRex
{
public class ShortcutManager2
{
    /// <summary>
    /// Slots per pallet. draw and the registration window split them into two rows of
    /// SHORTCUT_MAX/2 = 4.
    /// </summary>
    private const int	SHORTCUT_MAX = 8;	
	/// <summary>
	/// Number of pallets. The pallet button cycles through them as 0, 1, 0, and so on.
	/// </summary>
	public const int	PALLET_MAX= 2;	

	/// <summary>
	/// Slot type codes, stored in ShortcutData.m_type and written into the save buffer, so changing
	/// their values changes the meaning of existing records.
	/// </summary>
	private const int	SHORTCUT_TYPE_NOP = 0;	
	private const int	SHORTCUT_TYPE_ITEM = 1;	
	private const int	SHORTCUT_TYPE_SKILL = 2;	

	/// <summary>
	/// Seconds, compared against accumulated Time.deltaTime in updateInfoDispTimer, that a slot's
	/// name label stays visible after setInfoDispFlag.
	/// </summary>
	private const int	INFO_DISP_TIME = 2;		
	/// <summary>
	/// Length in seconds of each half of the pallet-switch squash animation, passed as speed to
	/// updateChangeAnim.
	/// </summary>
	private const float CHANGE_ANIM_TIME = 0.05f;
	/// <summary>
	/// Milliseconds, compared against a currentTimeMillisStatic difference in updateShortcutInfo,
	/// after which a timed info popup is cleared.
	/// </summary>
	private const int	SKILL_INFO_DISP_TIME = 2000;		

	private const int	REGISTER_BUTTON_MAX = 8;
	/// <summary>
	/// Header words 0 and 1 of every record. load deletes any record whose values differ, so
	/// changing either one discards all stored shortcuts.
	/// </summary>
	private const int	SHORTCUT_SAVE_MAGIC_NUMBER = 0x45671234;
	private const int	SHORTCUT_SAVE_VERSION = 2;
	/// <summary>
	/// Base record key. The real keys are this name plus "_" and a record index from 0 to
	/// SHORTCUT_SAVE_NUM-1.
	/// </summary>
	private const string	SHORTCUT_SAVE_NAME = "shortcut_data";
	/// <summary>
	/// Number of record slots. load falls back to the last one when no slot is free or matching.
	/// </summary>
	private const int	SHORTCUT_SAVE_NUM = 4;

	/// <summary>
	/// Number of class sections in a record. save and setLoadData refuse any m_myClass outside
	/// 0..13.
	/// </summary>
	private const int	SHORTCUT_SAVE_JOB_MAX = 14;		
	/// <summary>
	/// Header words: magic number, version, character id.
	/// </summary>
	private const int	SHORTCUT_SAVE_HEADER_SIZE = 3;	
	/// <summary>
	/// Words per class: 2 pallets × 8 slots × 2 ints (type, id) = 32.
	/// </summary>
	private const int	SHORTCUT_SAVE_DATA_ONE_SIZE = (PALLET_MAX * 2 * SHORTCUT_MAX);
	private const int	SHORTCUT_SAVE_DATA_ALL_SIZE = (SHORTCUT_SAVE_DATA_ONE_SIZE * SHORTCUT_SAVE_JOB_MAX);

	/// <summary>
	/// 3 + 32 × 14 = 451 ints, so one record holds every class section for one character.
	/// </summary>
	private const int	SAVE_DATA_SIZE = SHORTCUT_SAVE_HEADER_SIZE + SHORTCUT_SAVE_DATA_ALL_SIZE;	

	/// <summary>
	/// -1 means no pallet-switch animation is running. Otherwise it holds the seconds elapsed in
	/// the current half.
	/// </summary>
	private float		m_changeAnimTimer = -1;	
	/// <summary>
	/// Horizontal scale applied to the slot buttons during a switch. It is 1 when idle.
	/// </summary>
	private float		m_changeAnimScale;		
	/// <summary>
	/// 0 during the shrinking half of the switch animation, 1 during the growing half.
	/// </summary>
	private int			m_changeAnimCount;		
	/// <summary>
	/// Millisecond timestamp when the popup text was set. 0 means no timeout, so the popup stays
	/// until a touch clears it.
	/// </summary>
	private long		m_fmtExpositionTimer;	
	/// <summary>
	/// drawShortcutInfo draws the popup only while this is true. It is set by a long press or by
	/// holding a slot for more than 0.2 s.
	/// </summary>
	private bool		m_fmtExpositionEnable;	
 	/// <summary>
 	/// Rotation angle in degrees, advanced at 500 degrees per second in update and applied to the
 	/// casting and use-effect sprites.
 	/// </summary>
 	public	float		m_animDir;				

	private SpriteObject		m_palletButton;
	private int					m_palletNo;
	/// <summary>
	/// Counts frames the pallet button has been held, so only the first frame of a press switches
	/// the pallet.
	/// </summary>
	private int					m_palletButtonKeyCount;
	private SpriteObject[]		m_shortcutButton;	
	private bool				m_updateFlag;	

	/// <summary>
	/// Touch areas of the registration window, REGISTER_BUTTON_MAX entries, created by
	/// initShortcutRegister.
	/// </summary>
	private TouchRect[]			m_registerButton;		
	/// <summary>
	/// Origin given to initShortcutRegister. drawShortcutRegisterWindow uses it to place the window
	/// sprite.
	/// </summary>
	private int					m_registerXpos;			
	private int					m_registerYpos;			
	private TouchRect[]			m_registerPalletButton;	

	/// <summary>
	/// Info popup text. An empty text means no popup, and several checks test empty() for that
	/// reason.
	/// </summary>
	private FormatText m_fmtExposition = new FormatText();	
	private PalletData[]		m_palletData = new PalletData[PALLET_MAX];
	/// <summary>
	/// Fallback icons indexed by the category from getItemCategoryFromShortcut. updateNum also uses
	/// entries 5, 6 and 7 for the special item ids 1, 2 and 3.
	/// </summary>
	private readonly GuiImageIndex.IMAGE_NO[] SHORTCUT_ICON_TBL = {
		GuiImageIndex.IMAGE_NO.MENU_ICON_POTION,
		GuiImageIndex.IMAGE_NO.MENU_ICON_NORMALITEM,
		GuiImageIndex.IMAGE_NO.MENU_ICON_SMARTITEM,
		GuiImageIndex.IMAGE_NO.MENU_ICON_USEFULITEM,
		GuiImageIndex.IMAGE_NO.MENU_ICON_EQUIP,
		GuiImageIndex.IMAGE_NO.SKILL_ICON_68,
		GuiImageIndex.IMAGE_NO.SKILL_ICON_70,
		GuiImageIndex.IMAGE_NO.MENU_ICON_BOOST
	};

	/// <summary>
	/// Cached copy of the whole record. save compares each word against it to decide whether a
	/// write is needed.
	/// </summary>
	private int[]				m_saveData = new int[SAVE_DATA_SIZE];	
	/// <summary>
	/// Index of the record in use, or -1 until load succeeds. While it is -1, update, draw and save
	/// do nothing.
	/// </summary>
	private int					m_saveId = -1;	
	/// <summary>
	/// Class whose section setLoadData last applied. loadShortcutClassChange reapplies slots when
	/// m_myClass differs from it.
	/// </summary>
	private int					m_classId = -1;	

	/// <summary>
	/// Only resets references. Pallet data and sprites are built by create.
	/// </summary>
	public ShortcutManager2()
	{
		m_palletButton = null;
		m_palletNo = 0;
		m_shortcutButton = null;
	}

	private static ShortcutManager2 m_instance = null;

	/// <summary>
	/// Creates the shared instance on first use. create must still be called before update, draw or
	/// keyEventProceed.
	/// </summary>
	public static ShortcutManager2 getInstance()
	{
		if (m_instance == null) {
			m_instance = new ShortcutManager2 ();
		}
		return m_instance;
	}

	/// <summary>
	/// Frees the instance's data and sprites through delete, then drops the reference so the next
	/// getInstance builds a fresh object.
	/// </summary>
	public static void deleteInstance()
	{
		if (m_instance != null) {
			m_instance.delete ();
			m_instance = null;
		}
	}

	/// <summary>
	/// Allocates empty pallets, discarding any slot contents. Sprites are built only if they do not
	/// exist yet. m_saveId is reset to -1, so the bar stays inactive until loadShortcutOne or
	/// loadShortcutClassChange runs load.
	/// </summary>
	public void create()
	{
		GameDataSet iGDS = (GameDataSet)InstanceManager.getInstance ().getInstance (INSTANCEID.GAMEDATASET);

		
		// The pallets must be filled before the setPalletNo call below, because it reads every
		// slot of the chosen pallet.
		m_palletNo = 0;
		for(int i=0; i<PALLET_MAX; i++){
			m_palletData[i] = new PalletData();
			for(int j=0; j<SHORTCUT_MAX; j++){
				m_palletData[i].m_shortcutData[j] = new ShortcutData();
			}
		}

		GuiImageIndex.IMAGE_NO imgNo;
		
		
		// The sprite is built only once, so a repeated create keeps the existing button and its
		// child.
		if(m_palletButton == null){
			m_palletButton = new SpriteObject("SCMSW");
			m_palletButton.parent = iGDS.m_gameMenu.m_attackButtonLayoutObj;
			imgNo = GuiImageIndex.IMAGE_NO.SHORTCUT_CH_BUTTON;
			m_palletButton.setUV(GuiImage.getX(imgNo), GuiImage.getY(imgNo));
			m_palletButton.setWH(GuiImage.getW(imgNo), GuiImage.getH(imgNo));
			m_palletButton.renderer = GuiManager.GetUiImage (GuiImage.getImageFileNo (imgNo)).renderer;
			m_palletButton.priority = (int)iGDS.m_gameMenu.m_guiAttackButton.priority+100;
			m_palletButton.hidden = 0;

			
			// The button is placed left of the attack button's origin and near its bottom edge.
			// draw overwrites this position every frame anyway.
			int posX = -((GuiImage.getW(imgNo)>>1) + 25);
			int posY = iGDS.m_gameMenu.m_guiAttackButton.h - (GuiImage.getH(imgNo)>>1) - 10;
			m_palletButton.setPosition (posX, posY);

			// The hit-check animation supplies the selecting and selected flags that
			// keyEventProceed reads, and tints the sprite gray (128) while it is pressed.
			miveVan.LayoutAnimation_HitCheck anm = new miveVan.LayoutAnimation_HitCheck(0);
			anm.setPushedColor(drawLib.Graphics.getColorOfRGB(255, 255, 255), drawLib.Graphics.getColorOfRGB(128, 128, 128), drawLib.Graphics.getColorOfRGB(255, 255, 255));
			m_palletButton.AddAnimation(anm);

			GuiManager.instance ().addObj (m_palletButton);

			// Attaches the pallet-number child sprite. It needs m_palletButton assigned and
			// m_palletData filled, which is why it comes last in this block.
			setPalletNo(m_palletNo);
		}

		
		if(m_shortcutButton == null){
			m_shortcutButton = new SpriteObject[SHORTCUT_MAX];
			imgNo = GuiImageIndex.IMAGE_NO.SHORTCUT_REGISTER_BASE_WINDOW;

			for(int i=0; i<SHORTCUT_MAX; i++){
				// Sprites are named SCBT0 to SCBT7. Icons and overlays are parented to them each
				// frame in draw.
				m_shortcutButton[i] = new SpriteObject("SCBT"+i);
				m_shortcutButton[i].parent = iGDS.m_gameMenu.m_attackButtonLayoutObj;
				m_shortcutButton[i].setUV(GuiImage.getX(imgNo), GuiImage.getY(imgNo));
				m_shortcutButton[i].setWH(GuiImage.getW(imgNo), GuiImage.getH(imgNo));
				m_shortcutButton[i].renderer = GuiManager.GetUiImage (GuiImage.getImageFileNo (imgNo)).renderer;
				m_shortcutButton[i].priority = (int)iGDS.m_gameMenu.m_guiAttackButton.priority+100;
				m_shortcutButton[i].hidden = 0;

				miveVan.LayoutAnimation_HitCheck anm = new miveVan.LayoutAnimation_HitCheck(0);
				anm.setPushedColor(drawLib.Graphics.getColorOfRGB(255, 255, 255), drawLib.Graphics.getColorOfRGB(128, 128, 128), drawLib.Graphics.getColorOfRGB(255, 255, 255));
				m_shortcutButton[i].AddAnimation(anm);

				GuiManager.instance ().addObj (m_shortcutButton[i]);
			}
		}

		// Forces the next loadShortcutOne or loadShortcutClassChange to run load, so a new session
		// picks its record again.
		m_saveId = -1;

		initChangeAnim();
		m_palletButtonKeyCount = 0;

		// Clears any leftover popup text, timeout and visibility.
		initShortcutInfo();
	}

	/// <summary>
	/// Drops the slot data and releases the sprites together with their children, which includes
	/// the icons parented each frame. The registration touch areas are released by
	/// deleteShortcutRegister instead.
	/// </summary>
	public void delete()
	{
		for(int i=0; i<PALLET_MAX; i++){
			if(m_palletData[i] != null){
				for(int j=0; j<SHORTCUT_MAX; j++){
					if(m_palletData[i].m_shortcutData[j] != null){
						m_palletData[i].m_shortcutData[j] = null;
					}
				}
				m_palletData[i] = null;
			}
		}

		
		if(m_palletButton != null){
			m_palletButton.releaseWithChild ();
			m_palletButton = null;
		}
		if(m_shortcutButton != null){
			for(int i=0; i<SHORTCUT_MAX; i++){
				if(m_shortcutButton[i] != null){
					m_shortcutButton[i].releaseWithChild ();
					m_shortcutButton[i] = null;
				}
			}
			m_shortcutButton = null;
		}
	}

	/// <summary>
	/// The requested flag is forced to false when either menu-limit check hits, when the game menu
	/// or attack button is missing, or when the attack button is hidden (display flag 0) or
	/// disabled. The result is applied as display flag 0, which update and draw test before working
	/// on a slot.
	/// </summary>
	public void enable(bool enable)
	{
		
		GameDataSet iGDS = (GameDataSet)InstanceManager.getInstance ().getInstance (INSTANCEID.GAMEDATASET);
		if(iGDS.isMenuLimit(0x10000103) || iGDS.isMenuLimit(0x10000102)){
			enable = false;
		}
		// This check is separate so the block below can safely dereference the attack button.
		if(iGDS.m_gameMenu == null || iGDS.m_gameMenu.m_guiAttackButton == null){
			enable = false;
		}
		if(iGDS.m_gameMenu != null && iGDS.m_gameMenu.m_guiAttackButton != null){
			if(iGDS.m_gameMenu.m_guiAttackButton.getDispFlag(0) == false){
				enable = false;
			}

			if(iGDS.m_gameMenu.m_guiAttackButton.enable == false){
				enable = false;
			}
		}

		if(m_palletButton != null){
			m_palletButton.setDispFlag (0, enable, true);
		}
		if(m_shortcutButton != null){
			for(int i=0; i<SHORTCUT_MAX; i++){
				if(m_shortcutButton[i] != null){
					m_shortcutButton[i].setDispFlag (0, enable, true);
				}
			}
		}

	}

	/// <summary>
	/// The order is: spinner angle, pallet-switch animation, popup timeout, per-slot status for the
	/// visible pallet, then sending a queued skill.
	/// </summary>
	public void update(float flameTime)
	{
		
		// Example: at 60 fps, flameTime ≈ 0.0167 adds about 8.3 degrees, wrapping at 360.
		m_animDir = (m_animDir + flameTime * 500) % 360;
		if(m_shortcutButton == null || m_saveId == -1){
			return;
		}

		GameDataSet iGDS = (GameDataSet)InstanceManager.getInstance ().getInstance (INSTANCEID.GAMEDATASET);

		
		// updateChangeAnim ramps from 0.1 to 1 over 0.05 s. In half 0 the scale is 1 - progress,
		// shrinking from 0.9 to 0. In half 1 it grows from 0.1 to 1. When progress hits 1, half 0
		// restarts the timer for half 1, and half 1 ends the animation.
		if(m_changeAnimTimer != -1){
			float animProgress = updateChangeAnim(CHANGE_ANIM_TIME, true);
			m_changeAnimScale = (m_changeAnimCount==0)? 1-animProgress: animProgress;
			if(animProgress >= 1){
				if(m_changeAnimCount == 0){
					m_changeAnimTimer = 0;	
					m_changeAnimCount++;
				}
				else{
					initChangeAnim();	
				}
			}
		}

		
		updateShortcutInfo();

		
		for(int i=0; i<SHORTCUT_MAX; i++){
			if(m_shortcutButton[i] == null){
				continue;
			}

			// Only the visible pallet is refreshed, so slots on the other pallet keep stale counts
			// until it is shown.
			ShortcutData ssd = m_palletData[m_palletNo].m_shortcutData[i];
			if(ssd == null || ssd.m_icon == GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START){
				continue;
			}
			// The use effect keeps running even when the button is hidden, so it finishes on time.
			if(ssd.m_useAnimFalg == true){
				ssd.updateUseAnim();
			}
			if(m_shortcutButton[i].getDispFlag(0) == false){
				continue;
			}
			if(ssd.m_type == SHORTCUT_TYPE_SKILL){	
				// NULL means the skill can no longer be found, so the slot is emptied.
				GameDataSet.SkillEnableResult useResult = checkUseSkill(ssd.m_id);
				if(useResult == GameDataSet.SkillEnableResult.NULL){
					ssd.reset ();	
				}
				else{
					// Only a result with numeric value 0 marks the slot usable. Every other reason
					// greys it in draw.
					ssd.m_enable = ((int)useResult == 0)? true: false;
					if(ssd.m_recastAnimTimer != 0){
						int diffTime = (int)(JavaSystem.currentTimeMillisStatic() - ssd.m_recastAnimTimer);
						if(diffTime >= ssd.m_recastTime){
							ssd.m_recastAnimTimer = 0;
						}
						else{
							// Remaining recast as a percent done. Example: m_recastTime 3000 ms
							// with 1200 ms elapsed gives 100 - 1800×100/3000 = 40.
							ssd.m_recastBar = 100 - (ssd.m_recastTime - diffTime) * 100 / ssd.m_recastTime;
						}
						// The bar is kept only while the reason is DOWNTIME. Otherwise it is
						// zeroed, and draw hides the bar because it requires a value above 0.
						if(useResult != GameDataSet.SkillEnableResult.DOWNTIME){
							ssd.m_recastBar = 0;
						}
					}
				}
			}
			else if(ssd.m_type == SHORTCUT_TYPE_ITEM){
				// Item counts, icons and usability are read again from the inventory on every
				// frame.
				ssd.updateNum(SHORTCUT_ICON_TBL, (GameOptionDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEOPTIONDATASET));
			}
			ssd.updateInfoDispTimer();
		}

		
		// Sends the queued skill once no cast is in progress, a skill is queued and the
		// character's action is not 17.
		if(iGDS.isCasting() == false && iGDS.m_gameMenu.getSkillStackId() != -1 && iGDS.m_myCharacter.getAction() != 17){
			iGDS.m_gameMenu.sendSkillStack();
		}
	}

	/// <summary>
	/// Handles the pallet button first, then each slot of the visible pallet. The pallet button and
	/// slot sprites are dereferenced without checks, so create must have run.
	/// </summary>
	public void keyEventProceed(MultiKeyInput mkeyInp)
	{
		miveVan.LayoutAnimation_HitCheck ani = (miveVan.LayoutAnimation_HitCheck)m_palletButton.GetAnimation(typeof(miveVan.LayoutAnimation_HitCheck));
		bool bKey = mkeyInp.oneCheckKey(60);

		
		// selecting stays true while the button is held. The counter lets only the first frame of
		// a press advance the pallet. Example: from pallet 1, PALLET_MAX-1 = 1, so it wraps to 0.
		if(ani.selecting == true ||  bKey == true){
			if(m_palletButtonKeyCount <= 0){
				setPalletNo(m_palletNo>=PALLET_MAX-1? 0: m_palletNo+1);
				// Clearing and then setting the timer to 0 starts the squash animation at its
				// shrinking half.
				initChangeAnim();
				m_changeAnimTimer = 0;
			}
			m_palletButtonKeyCount++;
			// Clears the character controller's touch events so this press is consumed here.
			GameMenu.characterController_touchEventclear();
		}
		// Release resets the hit state and the press counter. Key 60 both switches and resets
		// within one frame.
		if(ani.selected == true || bKey == true){
			ani.reset();
			m_palletButtonKeyCount = 0;
			GameMenu.characterController_touchEventclear();
		}

		
		GameDataSet	iGDS = (GameDataSet)InstanceManager.getInstance ().getInstance (INSTANCEID.GAMEDATASET);
		SendMessage iSM = (SendMessage)InstanceManager.getInstance ().getInstance (INSTANCEID.SENDMESSAGE);
		// The pallet switch above still applies when the game data or message sender is missing.
		// Only slot handling stops.
		if(iGDS == null || iSM == null){
			return;
		}

		for(int i=0; i<SHORTCUT_MAX; i++){
			ShortcutData ssd = m_palletData[m_palletNo].m_shortcutData[i];
			ani = (miveVan.LayoutAnimation_HitCheck)m_shortcutButton[i].GetAnimation(typeof(miveVan.LayoutAnimation_HitCheck));

			
			// While a slot is held, an empty slot cancels the press. With no popup yet, the name
			// is shown and a timed popup is set but kept invisible. Once that popup exists and the
			// hold passes 0.2 s, it becomes visible.
			if(ani.selecting == true){
				if(m_palletData[m_palletNo].m_shortcutData[i].m_icon == GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START){
					ani.reset();
					continue;
				}
				else if(m_fmtExposition.empty() == true){
					
					m_palletData[m_palletNo].m_shortcutData[i].setInfoDispFlag();
					GameMenu.characterController_touchEventclear();

					
					if(ssd.m_type == SHORTCUT_TYPE_SKILL){	
						SkillDataSet skillData = iGDS.m_skillShortCutWindow.getSkillDataSetFromSkillId (ssd.m_id);
						if(skillData != null){
							setShortcutInfo(skillData.getSkillInfo(), JavaSystem.currentTimeMillisStatic());
						}
					}
					else{	
						ItemDataSet itemData = iGDS.findItemDataSet(ssd.m_id);
						if(itemData != null){
							String comment = itemData.getComment(0);
							if(comment != null && comment.Length() != 0){
								setShortcutInfo(comment, JavaSystem.currentTimeMillisStatic());
							}
						}
					}
				}
				else if(ani.pushingTime > 0.2f){	
					m_fmtExpositionEnable = true;
				}
			}
			// A long press shows the popup at once, with no timeout (time 0). If there is no skill
			// data, item or comment to show, the press is cancelled so no activation follows.
			if(ani.longselecting == true){
				if(m_palletData[m_palletNo].m_shortcutData[i].m_icon == GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START){
					ani.reset();
					continue;
				}
				else{
					
					m_palletData[m_palletNo].m_shortcutData[i].setInfoDispFlag();
					GameMenu.characterController_touchEventclear();

					
					if(ssd.m_type == SHORTCUT_TYPE_SKILL){	
						SkillDataSet skillData = iGDS.m_skillShortCutWindow.getSkillDataSetFromSkillId (ssd.m_id);
						if(skillData != null){
							setShortcutInfo(skillData.getSkillInfo(), 0);
							m_fmtExpositionEnable = true;
						}
						else{
							ani.reset();
							continue;
						}
					}
					else{	
						ItemDataSet itemData = iGDS.findItemDataSet(ssd.m_id);
						if(itemData != null){
							String comment = itemData.getComment(0);
							if(comment != null && comment.Length() != 0){
								setShortcutInfo(comment, 0);
								m_fmtExpositionEnable = true;
							}
							else{
								ani.reset();
								continue;
							}
						}
						else{
							ani.reset();
							continue;
						}
					}
				}
			}
			// Handles a completed tap, which activates the slot.
			if(ani.selected == true){	
				ani.reset();
				GameMenu.characterController_touchEventclear();

				
				// An untimed popup comes from a long press, so releasing that press does not also
				// activate the slot.
				if(m_fmtExposition.empty() == false && m_fmtExpositionTimer == 0){
					continue;
				}

				
				if(m_palletData[m_palletNo].m_shortcutData[i].m_icon == GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START){
					continue;
				}
				else {
					// A disabled slot still tries to activate below, but its name label is not
					// shown.
					if (m_palletData [m_palletNo].m_shortcutData [i].m_enable == true) {
						m_palletData [m_palletNo].m_shortcutData [i].setInfoDispFlag ();
					}
				}

				
				int id = m_palletData[m_palletNo].m_shortcutData[i].m_id;
				if(m_palletData[m_palletNo].m_shortcutData[i].m_type == SHORTCUT_TYPE_SKILL){	
					SkillDataSet skillData = iGDS.m_skillShortCutWindow.getSkillDataSetFromSkillId (id);
					if(skillData != null){
						// Tapping the skill that is both being cast and queued clears the queue.
						// Any other tap sends the action command with the skill's id, target type
						// and name.
						if(iGDS.isCasting() == true && iGDS.m_gameMenu.getSkillStackId() == skillData.m_id){
							iGDS.m_gameMenu.initSkillStackData();
						}
						else{
							iSM.clientActionCommandNotify (iGDS.m_myPos,  
								iGDS.getJumpCounter (),  
								65542,  
								skillData.m_id,  
								skillData.m_targetType,  
								skillData.m_name);  
						}
					}
				}
				else if(m_palletData[m_palletNo].m_shortcutData[i].m_type == SHORTCUT_TYPE_ITEM){
					ItemDataSet itemData = null;
					// Special item ids: 3 opens item window 7 and resolves no item. 1 and 2
					// resolve through hpHealItemSrcId and mpHealItemSrcId. Any other id is looked
					// up directly.
					if(m_palletData[m_palletNo].m_shortcutData[i].m_id == 3){
						iGDS.openItemWindow(7);
					}
					else if(m_palletData[m_palletNo].m_shortcutData[i].m_id == 1){
						itemData = iGDS.findItemDataSet(iGDS.hpHealItemSrcId);
					}
					else if(m_palletData[m_palletNo].m_shortcutData[i].m_id == 2){
						itemData = iGDS.findItemDataSet(iGDS.mpHealItemSrcId);
					}
					else{
						itemData = iGDS.findItemDataSet(m_palletData[m_palletNo].m_shortcutData[i].m_id);
					}
					// The use effect starts only when an item was resolved, so id 3 and missing
					// items play nothing.
					if(itemData != null){
						iGDS.m_itemShortCutWindow.checkShortCutItem(itemData);
						m_palletData[m_palletNo].m_shortcutData[i].initUseAnim();
						m_palletData[m_palletNo].m_shortcutData[i].m_useAnimFalg = true;
					}
				}
			}
			// Once this slot is no longer held, the popup is cleared if it shows this slot's text.
			// The comparison uses the converted text because that is the form setShortcutInfo
			// stored.
			if(ani.selecting == false && m_fmtExposition.empty() == false){
				
				if(ssd.m_type == SHORTCUT_TYPE_SKILL){	
					SkillDataSet skillData = iGDS.m_skillShortCutWindow.getSkillDataSetFromSkillId (ssd.m_id);
					if(skillData != null && m_fmtExposition.getText().Equals(convShortcutInfo(skillData.getSkillInfo()))){
						initShortcutInfo();
					}
				}
				else{	
					ItemDataSet itemData = iGDS.findItemDataSet(ssd.m_id);
					if(itemData != null){
						String comment = itemData.getComment(0);
						if(comment != null && comment.Length() != 0 && m_fmtExposition.getText().Equals(convShortcutInfo(comment))){
							initShortcutInfo();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Out-of-range numbers, or a call before the pallet button exists, are ignored. The number
	/// image is computed from the pallet index.
	/// </summary>
	private void setPalletNo(int no)
	{
		if(m_palletButton == null || no >= PALLET_MAX || no < 0){
			return;
		}
        GuiImageIndex.IMAGE_NO imgNo = (GuiImageIndex.IMAGE_NO)(938 + no);
		m_palletNo = no;

		
		// The old number sprite is found by name and released before a new one is attached, so
		// switching never stacks two labels.
		SpriteObject spr = (SpriteObject)m_palletButton.GetChild("palletButtonChild");
		if(spr != null){
			spr.releaseWithChild ();
		}
		spr = GuiManager.drawImage(imgNo, 0, 0, 1, GuiManager.ANC_CC);
		spr.parent = m_palletButton;
		spr.hidden = m_palletButton.hidden;
		spr.name = "palletButtonChild";

		// Every slot of the new pallet shows its name and stops any running use effect. This needs
		// all slots allocated, which create ensures.
		for(int i=0; i<SHORTCUT_MAX; i++){
			ShortcutData ssd = m_palletData[m_palletNo].m_shortcutData[i];
			ssd.setInfoDispFlag();
			ssd.initUseAnim();
		}
	}

	/// <summary>
	/// Returns early until a record is loaded. Every frame it places the pallet button and slots,
	/// draws icons and overlays under each slot sprite, and finally draws the popup.
	/// </summary>
	public void draw()
	{
		if(m_shortcutButton == null || m_saveId == -1){
			return;
		}
	
		// Base scale clamped to 0.6..0.95. Examples: AdjustBaseScale 1.0 gives 0.8, 1.5 gives 1.2
		// which becomes 0.95, and 0.5 gives 0.4 which becomes 0.6.
		float invScale = 0.8f*LayoutObject.AdjustBaseScale;
		if(invScale > 0.95f)			invScale = 0.95f;
		else if(invScale < 0.6f)		invScale = 0.6f;

		// Upper row at 170 minus the frame height, lower row one scaled frame height below it.
		// Example: height 60 and scale 0.8 give rows at 110 and 62.
		int lineUpY = 170 - GuiImage.getH ( GuiImageIndex.IMAGE_NO.SHORTCUT_REGISTER_BASE_WINDOW );
		int lineBottomY = (int)(lineUpY - GuiImage.getH ( GuiImageIndex.IMAGE_NO.SHORTCUT_REGISTER_BASE_WINDOW ) * invScale);

		GameDataSet iGDS = (GameDataSet)InstanceManager.getInstance ().getInstance (INSTANCEID.GAMEDATASET);
		DrawObjectManager partsMgr = (DrawObjectManager)InstanceManager.getInstance ().getInstance (INSTANCEID.DRAWOBJECT_MANAGER);

		
		// Applied only to x in setScale below, so a pallet switch squashes the slots horizontally.
		float	mag = (m_changeAnimTimer != -1)? m_changeAnimScale: 1;
		
		// Adds 16 to every y when the screen is not in its normal rotation.
		int resolRank = ResolutionSetting.RotateScreenNormal()? 0: 16;

		
		if(m_palletButton != null){
			
			GuiImageIndex.IMAGE_NO imgNo = GuiImageIndex.IMAGE_NO.SHORTCUT_CH_BUTTON;
			// This overrides the position set in create on every frame, with x scaled by invScale.
			int posHorizontal = -((GuiImage.getW(imgNo)>>1)+15);

			
			int posY = lineUpY;
			posY += resolRank;
			m_palletButton.setPosition (posHorizontal*invScale, posY);
			m_palletButton.setScale(invScale, invScale);
		}

		
		// Slots 0–3 form the lower row at x -340, -260, -180, -100. Slots 4–7 form the upper row
		// shifted 40 left, at -380, -300, -220, -140. Every x is then multiplied by invScale.
		for(int i=0; i<SHORTCUT_MAX; i++){
			
			float posX = -340;
			float posY= resolRank;
			if(i >= SHORTCUT_MAX/2){
				posX += (i-(SHORTCUT_MAX/2))*80-40;
				posY += lineUpY;
			}
			else{
				posX += i*80;
				posY += lineBottomY;
			}
			m_shortcutButton[i].setPosition (posX*invScale, posY);
			m_shortcutButton[i].setScale(mag*invScale, invScale);

			
			// Hidden slots are still positioned above, so they appear in place when shown again.
			if(m_shortcutButton[i].getDispFlag(0) == false){
				continue;
			}

			
			ShortcutData ssd = m_palletData[m_palletNo].m_shortcutData[i];
			bool castFlag = false;
			// Marks the slot whose skill is the one currently being cast. This drives the bright
			// colour and the rotating cast overlay.
			if(ssd.m_type == SHORTCUT_TYPE_SKILL && iGDS.m_skillCastFlag == true && ssd.m_id == iGDS.m_skillCastId){
				castFlag = true;
			}

			
			// Each pushSetting here is matched by the popSetting at the end of this loop body,
			// because nothing between them leaves the iteration early.
			GuiManPushData iubTagbak = GuiManager.pushSetting("drawLib", m_shortcutButton[i].priority, m_shortcutButton[i]);
			SpriteObject spr = null;
			int drawPriority = 2;
			GuiImageIndex.IMAGE_NO iIcon = ssd.m_icon;

			
			// A thumbnail is used only when icon detail is enabled and the slot was given
			// IMAGE_USE_THUMBNAIL. A null result falls back to the image below.
			if(iGDS.isEnableItemIconDetail() == true && iIcon == GuiImageIndex.IMAGE_NO.IMAGE_USE_THUMBNAIL){
				spr = DrawItemUtility.drawThumbnailItemIconSprite (iGDS, ssd.m_id, 0, 0, drawPriority);
			}

			
			if(spr == null){
				// Empty slots, and thumbnails that could not be drawn, show a per-position
				// placeholder image offset by the slot index.
				if(iIcon == GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START || iIcon == GuiImageIndex.IMAGE_NO.IMAGE_USE_THUMBNAIL){
					iIcon = (GuiImageIndex.IMAGE_NO)(1075 + i);
				}
				spr = GuiManager.drawImage(iIcon, -(GuiImage.getW(iIcon)>>1), -(GuiImage.getH(iIcon)>>1), drawPriority);
			}
			spr.parent = m_shortcutButton[i];

			
			// Usable, empty or casting slots are drawn at full brightness, or at 0.6 if the target
			// check fails. Any other unusable slot is drawn at 0.4.
			if(ssd.m_enable == true || ssd.m_icon == GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START || castFlag == true){
				bool disableFlag = false;	
				
				if(ssd.m_type == SHORTCUT_TYPE_SKILL){	
					SkillDataSet skillData = iGDS.getSkillDataSetFromAll(ssd.m_id);
					// The target check runs only for target type other than 3, a non-zero
					// sub-target and a range of 0 or more. It dims the slot with no selection, a
					// wrong target type, or a truncated distance above range. Example: range 10
					// and distance 10.9 truncate to 10, which is not greater, so the slot stays
					// bright.
					if(skillData != null && skillData.m_targetType != 3 && skillData.m_subTargetType != 0){
						DrawObjectManagerObject target = partsMgr.getSelect ();
						if(skillData.m_targetRange >= 0){
							if(target == null){
								disableFlag = true;
							}
							else if(target.okTargetType(skillData.m_targetType) == false){
								disableFlag = true;
							}
							else{
								float dist = target.calcDist(iGDS.m_myPos, 0);
								if(((int)dist) > skillData.m_targetRange){
									disableFlag = true;
								}
							}
						}
					}
				}
				else if(ssd.m_type == SHORTCUT_TYPE_ITEM){	
					ItemDataSet itemData = null;
					// Id 3 resolves no item, so it never gets a target check.
					if(m_palletData[m_palletNo].m_shortcutData[i].m_id == 3){
					}
					else if(m_palletData[m_palletNo].m_shortcutData[i].m_id == 1){
						itemData = iGDS.findItemDataSet(iGDS.hpHealItemSrcId);
					}
					else if(m_palletData[m_palletNo].m_shortcutData[i].m_id == 2){
						itemData = iGDS.findItemDataSet(iGDS.mpHealItemSrcId);
					}
					else{
						itemData = iGDS.findItemDataSet(m_palletData[m_palletNo].m_shortcutData[i].m_id);
					}
					if(itemData != null && itemData.nUseTargetType != 3 && itemData.nUseSubTargetType != 0){
						DrawObjectManagerObject target = partsMgr.getSelect ();
						if(itemData.nUseTargetRange >= 0){
							if(target == null){
								disableFlag = true;
							}
							else if(target.okTargetType(itemData.nUseTargetType) == false){
								disableFlag = true;
							}
							else{
								float dist = target.calcDist(iGDS.m_myPos, 0);
								if(((int)dist) > itemData.nUseTargetRange){
									disableFlag = true;
								}
							}
						}
					}
				}

				
				if(disableFlag == true){
					spr.setColor(0.6f, 0.6f, 0.6f);
				}
				else{
					spr.setColor(1.0f, 1.0f, 1.0f);
				}
			}
			else{
				spr.setColor(0.4f, 0.4f, 0.4f);
			}

			
			// The name is shown only during its display window. It is centred on the slot using
			// the tiny font's width scaled by 0.7.
			if(ssd.m_name != null && ssd.m_infoDispFlag == true){
				GuiManager.setColor (drawLib.Graphics.getColorOfRGB(255, 255, 255));
				Text iText = GuiManager.drawString(ssd.m_name, 0,0, drawPriority+3);
				iText.parent = m_shortcutButton[i];
				float iScale = 0.7f;
				float textPosX = -(Utilwl3d.FONT_TINY.getBBoxWidth(ssd.m_name)>>1) * iScale;
				float textPosY = 10 * 2 * iScale;
				iText.setScale(iScale, iScale);
				iText.setPosition (textPosX, textPosY);
			}

			
			// drawShortcutNum skips values of 0 or less, so counts and heal amounts appear only
			// when positive.
			drawShortcutNum(i, ssd.m_num, -2, -3, GuiImageIndex.IMAGE_NO.NUM_MARK_MUL);

			
			drawShortcutNum(i, ssd.m_healHp, -28, -15, GuiImageIndex.IMAGE_NO.NUM_MARK_PLUS);
			
			drawShortcutNum(i, ssd.m_healMp, -28, -27, GuiImageIndex.IMAGE_NO.NUM_MARK_PLUS);

			
			// The bar is drawn only while the slot is unusable, its recast timer is set and the
			// bar is in 1..100.
			if(ssd.m_enable == false && ssd.m_recastAnimTimer > 0 && ssd.m_recastBar > 0 && ssd.m_recastBar <= 100){
				int barW = 40;
				int barH = 8;
				int barX = -(barW>>1);
				int barY = 10 * 1;	
				drawPriority += 1;
				
				GuiManager.setColor (drawLib.Graphics.getColorOfRGB(0, 0, 0));
				spr = GuiManager.fillRect(barX, barY, barW, barH, drawPriority);
				spr.parent = m_shortcutButton[i];	
				
				// The inner fill is 38 px wide at most and is drawn 10 points ahead of progress.
				// Examples: bar 50 gives 38×60/100 = 22, and bar 95 gives 39, clamped to 38.
				int barLen = (barW-2) * (ssd.m_recastBar + 10) / 100;
				if(barLen > barW-2){
					barLen = barW-2;
				}
				if(ssd.m_recastBar >= 80){	
					
					GuiManager.setColor (ssd.m_recastBarColor);
					spr = GuiManager.fillRect(barX+1, barY+1, barLen, barH-2, drawPriority + 1);
					spr.parent = m_shortcutButton[i];	
					
					// From 80 on, a white layer flickers. Its alpha is 100 when bar & 3 equals 3
					// (for example 83) and 255 otherwise (for example 84).
					int alpha = ((ssd.m_recastBar & 0x03) > 2)? 100: 255;
					GuiManager.setColor (drawLib.Graphics.getColorOfRGB(255, 255, 255, alpha));
					spr = GuiManager.fillRect(barX+1, barY+1, barLen, barH-2, drawPriority + 2);
					spr.parent = m_shortcutButton[i];	
				}
				else{	
					
					GuiManager.setColor (ssd.m_recastBarColor);
					spr = GuiManager.fillRect(barX+1, barY+1, barLen, barH-2, drawPriority + 1);
					spr.parent = m_shortcutButton[i];	
				}
			}

			
			if(castFlag == true){
				int remumTime = 0;
				SkillDataSet skillDataSet = iGDS.m_skillShortCutWindow.getSkillDataSetFromSkillId (ssd.m_id);
				if(skillDataSet != null){
					remumTime = (int)(JavaSystem.currentTimeMillisStatic() - iGDS.m_skillCastAnimTimer);
					remumTime = skillDataSet.m_castingTime - remumTime;
				}

				// A dimmed spinner drawn one priority below the icon, enlarged by 0.3 over
				// invScale and rotated by the shared angle.
				spr = GuiManager.drawImage(GuiImageIndex.IMAGE_NO.SHORTCUT_ANIM_ICON1, -(GuiImage.getW(GuiImageIndex.IMAGE_NO.SHORTCUT_ANIM_ICON1)>>1), -(GuiImage.getH(GuiImageIndex.IMAGE_NO.SHORTCUT_ANIM_ICON1)>>1), drawPriority-1, true);
                spr.col_r = 0.6f;
                spr.col_g = 0.6f;
                spr.col_b = 0.6f;
				spr.parent = m_shortcutButton[i];	
				spr.setScale (invScale+0.3f, invScale+0.3f);
				spr.rotate = (int)m_animDir;
			}

			
			// Scale and brightness of this burst come from ShortcutData.updateUseAnim, which
			// update advances each frame.
			if(ssd.m_useAnimFalg == true){
				float animScale = ssd.m_useAnimScale;
				spr = GuiManager.drawImage(GuiImageIndex.IMAGE_NO.SHORTCUT_ANIM_ZOOM_ICON1, -(GuiImage.getW(GuiImageIndex.IMAGE_NO.SHORTCUT_ANIM_ZOOM_ICON1)>>1), -(GuiImage.getH(GuiImageIndex.IMAGE_NO.SHORTCUT_ANIM_ZOOM_ICON1)>>1), drawPriority+10, true);
				spr.parent = m_shortcutButton[i];
				spr.setScale(animScale, animScale);
                spr.col_r = ssd.m_useAnimColor;
                spr.col_g = ssd.m_useAnimColor;
                spr.col_b = ssd.m_useAnimColor;
				spr.rotate = (int)m_animDir;
			}

			
			// A marker is drawn on the slot whose skill is waiting in the game menu's skill queue,
			// raised by 8 (2<<2).
			if(ssd.m_type == SHORTCUT_TYPE_SKILL && ssd.m_id == iGDS.m_gameMenu.getSkillStackId()){
				SpriteObject imgNext = GuiManager.drawImage(GuiImageIndex.IMAGE_NO.TITLE_NEXT, 0, -(2<<2), drawPriority+5);
				imgNext.parent = m_shortcutButton[i];
				imgNext.setScale(0.8f, 0.8f);
			}

			GuiManager.popSetting(iubTagbak);
		}

		
		// The popup is drawn after all slots, under its own draw setting at priority 7000.
		drawShortcutInfo();
	}

	/// <summary>
	/// Resets the popup to its no-popup state: empty text, no timeout and not visible.
	/// </summary>
	private void initShortcutInfo()
	{
		m_fmtExposition.clear();
		m_fmtExpositionTimer = 0;
		m_fmtExpositionEnable = false;
	}

	/// <summary>
	/// Empty or null messages leave the current popup as it is. A time of 0 means the popup never
	/// times out. Visibility is set separately through m_fmtExpositionEnable.
	/// </summary>
	private void setShortcutInfo(String msg, long time)
	{
		if(msg == null || msg.Length() == 0){
			return;
		}

		m_fmtExposition.clear();
		m_fmtExposition.setText(convShortcutInfo(msg));
		m_fmtExpositionTimer = time;
	}

	private String convShortcutInfo(String msg)
	{
		return Utilwl3d.replaceString(msg, "@n", "");
	}

	/// <summary>
	/// Clears a timed popup once more than 2000 ms have passed. Example: set at 10000 and checked
	/// at 12001, the difference is 2001, so it clears.
	/// </summary>
	private void updateShortcutInfo()
	{
		if(m_fmtExposition.empty() == false && m_fmtExpositionTimer != 0){
			int diffTime = (int)(JavaSystem.currentTimeMillisStatic() - m_fmtExpositionTimer);
			if(diffTime > SKILL_INFO_DISP_TIME){
				initShortcutInfo();
			}
		}
	}

	/// <summary>
	/// Draws a box from a left cap, a centre stretched to 320 minus twice the left cap's width, and
	/// a right cap, with the text inset by 8. Example: with a 16 px cap, the centre is 288 px wide
	/// at orgX+16 and the right cap sits at orgX+304.
	/// </summary>
	private void drawShortcutInfo()
	{
		if(m_fmtExposition == null || m_fmtExposition.empty() == true || m_fmtExpositionEnable == false){
			return;
		}

		GameDataSet iGDS = (GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET);
		
		GuiManPushData settingTagbak = GuiManager.pushSetting("drawLib", 7000, iGDS.m_gameMenu.m_attackButtonLayoutObj);
		
		// The box is moved 80 further left when the screen is not in its normal rotation.
		int orgX = ResolutionSetting.RotateScreenNormal()? -200: -280;
		int orgY = -80;
		int fmtWidth = 320;
		GuiManager.drawImage(GuiImageIndex.IMAGE_NO.SHORTCUT_INFO_LEFT, orgX, orgY, 48);
		int ImageWidth_l = GuiImage.getW(GuiImageIndex.IMAGE_NO.SHORTCUT_INFO_LEFT);
		
		int[] _imageXYWH = GuiImage.getXYWH( GuiImageIndex.IMAGE_NO.SHORTCUT_INFO_CENTER );
		SpriteObject spr = GuiManager.drawScaledImage(GuiManager.GetUiImage(GuiImage.getImageFileNo( GuiImageIndex.IMAGE_NO.SHORTCUT_INFO_CENTER )),
		orgX+GuiImage.getW(GuiImageIndex.IMAGE_NO.SHORTCUT_INFO_LEFT), orgY, (fmtWidth - ImageWidth_l*2), GuiImage.getH(GuiImageIndex.IMAGE_NO.SHORTCUT_INFO_CENTER),
		_imageXYWH[0], _imageXYWH[1], _imageXYWH[2], _imageXYWH[3], 48);
		GuiManager.drawImage(GuiImageIndex.IMAGE_NO.SHORTCUT_INFO_RIGHT, orgX+fmtWidth-ImageWidth_l, orgY, 48);

		m_fmtExposition.draw(
			GuiManager.defaultFont,
			Graphics.getColorOfRGB(255, 255, 255),
			orgX+8, orgY+8, fmtWidth-(8+2), 63, 1, 0, 0.85f,
			0, 0, -1, false, false, false, false, 50);

		GuiManager.popSetting (settingTagbak);
	}

	/// <summary>
	/// Draws a mark image followed by the number, scaled 0.8 and clamped to 999, under the slot's
	/// draw setting.
	/// </summary>
	private void drawShortcutNum(int index, int num, int xofs, int yofs, GuiImageIndex.IMAGE_NO imgMark)
	{
		if(num <= 0 || m_shortcutButton[index] == null){
			return;
		}

		GuiManPushData settingTagbak = GuiManager.pushSetting ("drawLib", (int)m_shortcutButton[index].priority, m_shortcutButton[index]);

		if(num > 999){
			num = 999;
		}

		float imgScale = 0.8f;
		SpriteObject sprit;
		sprit = GuiManager.drawImage(imgMark, xofs, yofs+3, imgScale, 5, GuiManager.ANC_LT);
		// The digits start 5 px before the end of the scaled mark. Example: a 20 px mark moves x
		// by 20×0.8-5 = 11.
		xofs += (int)(sprit.w * imgScale - 5);

		GuiManager.drawNum(num, GuiImageIndex.IMAGE_NO.NUM_QUICK_BTN_0, xofs, yofs, imgScale, -1, 5, GuiManager.ANC_LT);

		GuiManager.popSetting (settingTagbak);
	}
	
	/// <summary>
	/// Returns the first reason that blocks the skill, checked in this order: missing data, mana,
	/// HP, elemental charge, cooldown on its buff line, casting, target range. OK is returned only
	/// when all checks pass.
	/// </summary>
	private GameDataSet.SkillEnableResult checkUseSkill(long skillId)
	{
		GameDataSet	iGDS = (GameDataSet)InstanceManager.getInstance ().getInstance (INSTANCEID.GAMEDATASET);
		
		
		SkillDataSet skillData = iGDS.getSkillDataSetFromAll((int)skillId);
		if(skillData == null){
			return GameDataSet.SkillEnableResult.NULL;
		}

		
		if(iGDS.getMyMana() < skillData.m_needMana){
			return GameDataSet.SkillEnableResult.MP;
		}

		
		if(iGDS.getMyHp() < skillData.m_needHp){
			return GameDataSet.SkillEnableResult.HP;
		}

		
		if(skillData.isElementalCharge() && !iGDS.isElementalChargeFull()){
			return GameDataSet.SkillEnableResult.CHARGE;
		}

		
		if(iGDS.m_skillStatus != null){
			for(int i=0; i<iGDS.m_skillStatus.Length; i++){
				SkillStatusSet skillStatus = iGDS.m_skillStatus[i];
				if(skillStatus.getLineId() == skillData.getBuffLine()){
					
					int time = skillStatus.getUpdateTime();
					// A status on the same buff line counts as cooldown when its base downtime or
					// update time is above 1.
					if(skillStatus.getBaseDownTime() > 0 + 1 || time > 0 + 1){
						return GameDataSet.SkillEnableResult.DOWNTIME;
					}
				}
			}
		}

		
		// Casting is reported either while the flagged cast has a casting time of at least 1, or
		// while the cast animation timer for that skill is running.
		if(iGDS.m_skillCastId == skillData.getId() && skillData.m_castingTime >= 1 && iGDS.m_skillCastFlag){
			return GameDataSet.SkillEnableResult.CASTING;
		}

		
		if(iGDS.m_skillCastId == skillData.getId() && iGDS.m_skillCastAnimTimer != 0){
			return GameDataSet.SkillEnableResult.CASTING;
		}

		
		GameDataSet.SkillEnableResult rangeResult = iGDS.checkSkillTargetRange((int)skillId);
		if(rangeResult != GameDataSet.SkillEnableResult.OK){
			return rangeResult;
		}

		return GameDataSet.SkillEnableResult.OK;
	}

	/// <summary>
	/// Acts as a toggle. Assigning a skill to the slot that already holds it empties that slot. If
	/// it sits in another slot, that slot is emptied and the skill moves here. skillData must be
	/// non-null.
	/// </summary>
	public void setShortcutSkill(int palletNo, int no, SkillDataSet skillData)
	{
		
		int[] palletNoShortcutNo = getShortcutSkill(skillData.m_id);
		if(palletNoShortcutNo != null){
			if(palletNoShortcutNo[0] == palletNo && palletNoShortcutNo[1] == no){
				
				m_palletData[palletNo].m_shortcutData[no].reset();
				return;
			}
			else{
				
				m_palletData[palletNoShortcutNo[0]].m_shortcutData[palletNoShortcutNo[1]].reset();
			}
		}
		
		ShortcutData ssd = m_palletData[palletNo].m_shortcutData[no];
		ssd.reset();
		ssd.m_id = skillData.m_id;
		ssd.m_type = SHORTCUT_TYPE_SKILL;
		ssd.setName(skillData.getName());
		ssd.m_recastTime = skillData.m_downTime;
		ssd.m_recastBarColor = Graphics.getColorOfRGB(255, 255, 255);
		
		// Recast-bar colour chosen by effect type 0..4. Any other value keeps the white set just
		// above.
		switch(skillData.m_skillEffectType){
		case 0:
			ssd.m_recastBarColor = Graphics.getColorOfRGB(224, 255, 249);
			break;
		case 1:
			ssd.m_recastBarColor = Graphics.getColorOfRGB(101, 255, 53);
			break;
		case 2:
			ssd.m_recastBarColor = Graphics.getColorOfRGB(255, 150, 0);
			break;
		case 3:
			ssd.m_recastBarColor = Graphics.getColorOfRGB(255, 141, 221);
			break;
		case 4:
			ssd.m_recastBarColor = Graphics.getColorOfRGB(63, 189, 255);
			break;
		}
		
		// Icon ids start at 1, so 1 maps to SKILL_ICON_START. Example: id 5 gives START+4. Ids of
		// 0 or below map to START, and results outside START..END fall back to START.
		int imageNo = skillData.m_iconId - 1;
		if(imageNo < 0){
			imageNo = 0;
		}
		imageNo += (int)GuiImageIndex.IMAGE_NO.SKILL_ICON_START;
		if(imageNo < (int)GuiImageIndex.IMAGE_NO.SKILL_ICON_START || imageNo >= (int)GuiImageIndex.IMAGE_NO.SKILL_ICON_END){
			imageNo = (int)GuiImageIndex.IMAGE_NO.SKILL_ICON_START;
		}
		ssd.m_icon = (GuiImageIndex.IMAGE_NO)imageNo;

		
		// The name label is shown only when the slot is on the visible pallet.
		if(m_palletNo == palletNo){
			ssd.setInfoDispFlag();
		}
	}

	/// <summary>
	/// Puts special items 1 and 2 into slots 6 and 7 of pallet 0 when those slots are empty.
	/// setShortcutItem moves an item already placed elsewhere into these slots.
	/// </summary>
	public void setDefaultShortcut()
	{	
		int palletNo = 0;
		int no = 6;
		if(getShortcutIcon(palletNo, no) == GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START){
			setShortcutItem(palletNo, no, 1);
		}
		no = 7;
		if(getShortcutIcon(palletNo, no) == GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START){
			setShortcutItem(palletNo, no, 2);
		}
	}
	
	/// <summary>
	/// Puts the skill into the first empty slot, scanning pallet 0 before pallet 1. Nothing happens
	/// when all 16 slots are full. A skill already on the bar is moved to that empty slot.
	/// </summary>
	public void setAutoShortcutSkill(int skillId)
	{
		GameDataSet	iGDS = (GameDataSet)InstanceManager.getInstance ().getInstance (INSTANCEID.GAMEDATASET);
		
		SkillDataSet skillData = iGDS.getSkillDataSetFromAll(skillId);
		if(skillData == null){
			return;
		}
		
		for(int i=0; i<PALLET_MAX; i++){
			for(int j=0; j<SHORTCUT_MAX; j++){
				if(getShortcutIcon(i, j) == GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START){
					setShortcutSkill(i, j, skillData);
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Starts recast timing only when the slot has a recast time of at least 1 ms. The use effect
	/// always starts.
	/// </summary>
	public void setShortcutSkillRecast(int palletNo, int no)
	{
		ShortcutData ssd = m_palletData[palletNo].m_shortcutData[no];
		if(ssd == null){
			return;
		}

		if(ssd.m_recastTime >= 1){
			ssd.m_recastAnimTimer = JavaSystem.currentTimeMillisStatic ();
			ssd.m_recastBar = 0;
		}

		ssd.initUseAnim();
		ssd.m_useAnimFalg = true;
	}
	
	public void setShortcutItem(int palletNo, int no, int nItemSrcId)
	{
		GameDataSet iGDS = (GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET);
		GameOptionDataSet iGOP = (GameOptionDataSet)InstanceManager.getInstance ().getInstance (INSTANCEID.GAMEOPTIONDATASET);

		ItemDataSet itemData;
		// Ids 1, 2 and 3 get a placeholder ItemDataSet carrying only the id, so they can be placed
		// without owning an item. Any other id must be found in the inventory, or nothing happens.
		if(nItemSrcId == 1 ||
			nItemSrcId == 2 ||
			nItemSrcId == 3){
			itemData = new ItemDataSet();
			itemData.nItemSrcId = nItemSrcId;
			itemData.lItemId = nItemSrcId;
		}
		else{
			
			itemData = iGDS.findItemDataSet(nItemSrcId);
		}
		if(itemData == null){
			return;
		}

		
		// Same toggle as for skills: reassigning to the same slot empties it, and a match in
		// another slot is moved here.
		int[] palletNoShortcutNo = getShortcutItem(nItemSrcId);
		if(palletNoShortcutNo != null){
			if(palletNoShortcutNo[0] == palletNo && palletNoShortcutNo[1] == no){
				
				m_palletData[palletNo].m_shortcutData[no].reset();
				return;
			}
			else{
				
				m_palletData[palletNoShortcutNo[0]].m_shortcutData[palletNoShortcutNo[1]].reset();
			}
		}
		
		ShortcutData ssd = m_palletData[palletNo].m_shortcutData[no];
		ssd.reset();
		
		
		
		// Category -1 leaves the icon empty, so the block below skips filling the slot and it
		// stays empty. Categories 0 and 3 use the buff icon, with nUseBuffIcon 0 or 1 both mapping
		// to SKILL_ICON_START. Other categories use SHORTCUT_ICON_TBL.
		int category = iGDS.getItemCategoryFromShortcut(itemData);
		if(category != -1){
			GuiImageIndex.IMAGE_NO imgNo = GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START;

			
			if(iGDS.isEnableItemIconDetail() == true){
				imgNo = DrawItemUtility.getItemIconNo (iGDS, itemData, false, iGOP.isThumbnail ());
			}
			if(imgNo == GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START){
				
				if(category == 0 || category == 3){
					int buffIconIndex = itemData.nUseBuffIcon-1;
					if(buffIconIndex < 0)			buffIconIndex = 0;
					imgNo = (GuiImageIndex.IMAGE_NO)(GuiImageIndex.IMAGE_NO.SKILL_ICON_START + buffIconIndex);
				}
				else{
					imgNo = SHORTCUT_ICON_TBL[category];
				}
			}
			
			ssd.m_icon = imgNo;
		}

		
		if(ssd.m_icon != GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START){
			ssd.m_id = itemData.nItemSrcId;
			ssd.m_type = SHORTCUT_TYPE_ITEM;
			// Count is stack count times item count. update recomputes it every frame through
			// updateNum.
			ssd.m_num = itemData.getStackCnt()*itemData.getItemNum();
			ssd.m_healHp = itemData.nUseHealHp;
			ssd.m_healMp = itemData.nUseHealMp;
			ssd.m_recastTime = itemData.nDownTime;
			ssd.setName(itemData.getName());
			
			if(m_palletNo == palletNo){
				ssd.setInfoDispFlag();
			}
		}
	}
	
	public int[] getShortcutSkill(int skillId)
	{
		return getShortcutIndex(SHORTCUT_TYPE_SKILL, skillId);
	}
	
	public int[] getShortcutItem(int itemId)
	{
		return getShortcutIndex(SHORTCUT_TYPE_ITEM, itemId);
	}
	
	/// <summary>
	/// Returns a new {pallet, slot} pair for the first slot matching type and id, scanning pallet 0
	/// first, or null when there is none.
	/// </summary>
	public int[] getShortcutIndex(int type, int id)
	{
		int[] index = new int[2];
		for(int i=0; i<PALLET_MAX; i++){
			for(int j=0; j<SHORTCUT_MAX; j++){
				if(m_palletData[i].m_shortcutData[j].m_type == type && m_palletData[i].m_shortcutData[j].m_id == id){
					
					index[0] = i;
					index[1] = j;
					return index;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// No range check is made, so callers must pass a pallet below PALLET_MAX and a slot below
	/// SHORTCUT_MAX.
	/// </summary>
	public GuiImageIndex.IMAGE_NO getShortcutIcon(int palletNo, int no)
	{
		return m_palletData[palletNo].m_shortcutData[no].m_icon;
	}

	/// <summary>
	/// A timer of -1 is the idle state that update and draw test for.
	/// </summary>
	private void initChangeAnim()
	{
		m_changeAnimTimer = -1;
		m_changeAnimScale = 1;
		m_changeAnimCount = 0;
	}

	
	
	/// <summary>
	/// Linear ramp from 0.1 at timer 0 to 1 at timer = speed. Example: speed 0.05 and timer 0.025
	/// give 18×0.025+0.1 = 0.55. When it reaches 1, the timer is reset to 0 and 1 is returned.
	/// </summary>
	private float updateChangeAnim(float speed, bool updateFlag)
	{
		float val = 1;
		float max = 1;

		
		if(updateFlag == true){
			m_changeAnimTimer += Time.deltaTime;
		}

		
		float t1, f1;
		float f2;
		t1 = 0.0f;
		f1 = 0.1f;
		f2 = 1;
		val = (f2 - f1) / (speed - t1) * (m_changeAnimTimer - t1) + f1;
		
		if(val >= f2){
			m_changeAnimTimer = 0;
			val = 1;
		}
		
		if(val > max){
			val = max;
		}
		
		return val;
	}
	
	/// <summary>
	/// Lays out two rows of four touch areas 68 px apart, at baseY+12 and baseY+70, plus the pallet
	/// buttons stacked at baseX+280. All of them start disabled. drawShortcutRegisterWindow later
	/// re-parents and repositions them relative to the window sprite.
	/// </summary>
	public void initShortcutRegister(LayoutObject parent, int baseX, int baseY)
	{
		m_registerXpos = baseX;
		m_registerYpos = baseY;

		if(m_registerButton == null){
			m_registerButton = new TouchRect[REGISTER_BUTTON_MAX];
		}
		GuiImageIndex.IMAGE_NO image = GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_BUTTON;
		
		for(int i=0; i<m_registerButton.Length; i++){
			if(m_registerButton[i] == null){
				m_registerButton[i] = new TouchRect("SCRT"+i);
			}
			m_registerButton[i].setParent (parent);
			int posX = baseX + 12;
			int posY = baseY;
			if(i >= m_registerButton.Length/2){
				posX += (i-m_registerButton.Length/2)*68;
				posY += 70;
			}
			else{
				posX += i*68;
				posY += 12; 
			}
			
			m_registerButton[i].setPos(posX, posY,
				GuiImage.getW(image), GuiImage.getH(image));
		}

		if(m_registerPalletButton == null){
			m_registerPalletButton = new TouchRect[PALLET_MAX];
		}
		image = GuiImageIndex.IMAGE_NO.SHORTCUT_CH_REGISTER_BASE;
		for(int i=0; i<m_registerPalletButton.Length; i++){
			if(m_registerPalletButton[i] == null){
				m_registerPalletButton[i] = new TouchRect("SCTP"+i);
			}
			m_registerPalletButton[i].setParent (parent);
			m_registerPalletButton[i].setPos(baseX+280, baseY+20+i*(GuiImage.getH(image)+10), 
				GuiImage.getW(image), GuiImage.getH(image));
		}

		shortcutRegisterEnable(false);
	}

	/// <summary>
	/// Releasing the registration window also calls save, so assignments are written when it
	/// closes.
	/// </summary>
	public void deleteShortcutRegister()
	{
		
		if(m_registerButton != null){
			m_registerButton = Delete.delete_TouchRect(m_registerButton, m_registerButton.Length);
		}
		if(m_registerPalletButton != null){
			m_registerPalletButton = Delete.delete_TouchRect(m_registerPalletButton, m_registerPalletButton.Length);
		}

		
		save();
	}

	public void shortcutRegisterEnable(bool flag)
	{
		
		if(m_registerButton != null){
			for(int i=0; i<m_registerButton.Length; i++){
				if(m_registerButton[i] != null){
					m_registerButton[i].setEnable (flag);
				}
			}
		}
		if(m_registerPalletButton != null){
			for(int i=0; i<m_registerPalletButton.Length; i++){
				if(m_registerPalletButton[i] != null){
					m_registerPalletButton[i].setEnable (flag);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the index of the first pallet button whose hitCheck reports 4, or -1.
	/// </summary>
	public int touchRegisterPalletButton()
	{
		for(int i=0; i<m_registerPalletButton.Length; i++){
			if(m_registerPalletButton[i].hitCheck() == 4){
				return i;
			}                                                           
		}
		return -1;
	}
	
	/// <summary>
	/// Loops SHORTCUT_MAX times over an array sized REGISTER_BUTTON_MAX. The two constants are
	/// equal (8).
	/// </summary>
	public int touchRegisterShortcutButton()
	{
		for(int i=0; i<SHORTCUT_MAX; i++){
			if(m_registerButton[i].hitCheck() == 4){
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// True while any registration touch area reports non-zero touch info.
	/// </summary>
	public bool touchCheckRegisterShortcutButton()
	{
		for(int i=0; i<m_registerButton.Length; i++){
			if(m_registerButton[i].nowTouchInfo () != 0){
				return true;
			}
		}
		for(int i=0; i<m_registerPalletButton.Length; i++){
			if(m_registerPalletButton[i].nowTouchInfo () != 0){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// In normal rotation the window is scaled to 0.85 and shifted to stay centred. Example: width
	/// 400 scales to 340, giving an offset of 30.
	/// </summary>
	public void drawShortcutRegisterWindow(int palletNo)
	{
		if(m_registerButton == null){
			return;
		}

		int zureValue = 50;
		
		float scale = ResolutionSetting.RotateScreenNormal()? 0.85f: 1;
		int scaledWidth = (int)(GuiImage.getW(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_WINDOW) * scale);
		int scaledHeight = (int)(GuiImage.getH(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_WINDOW) * scale);
		int offsetX = (GuiImage.getW(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_WINDOW) - scaledWidth) >> 1;
		int offsetY = (GuiImage.getH(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_WINDOW) - scaledHeight) >> 1;
		SpriteObject spr = GuiManager.drawImage(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_WINDOW, m_registerXpos+offsetX, m_registerYpos+offsetY, zureValue);
		spr.setScale (scale, scale);

		
		// Buttons are parented to the window sprite and placed from its centre, using the same
		// grid as initShortcutRegister.
		for(int i=0; i<m_registerButton.Length; i++){
			GuiImageIndex.IMAGE_NO imgNo = getShortcutIcon(palletNo, i);

			m_registerButton[i].setParent (spr);
			int posX = -(GuiImage.getW(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_WINDOW)>>1) + 12;
			int posY = -(GuiImage.getH(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_WINDOW)>>1);
			if(i >= m_registerButton.Length/2){
				posX += (i-m_registerButton.Length/2)*68;
				posY += 70;
			}
			else{
				posX += i*68;
				posY += 12; 
			}
			m_registerButton[i].setPos(posX, posY, 
				GuiImage.getW(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_BUTTON), GuiImage.getH(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_BUTTON));

			
			m_registerButton[i].imageDraw(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_BUTTON, 0, 0, zureValue+1);
			
			// Empty slots show a per-position placeholder image offset by the slot index, drawn 8
			// px inset.
			if(imgNo == GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START){
				m_registerButton[i].imageDraw((GuiImageIndex.IMAGE_NO)(1088 + i), 8, 8, zureValue+2);
			}
			else{
				m_registerButton[i].imageDraw(imgNo, 0, 0, zureValue+2);
			}
		}
		
		int posHorizontal = (GuiImage.getW(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_WINDOW)>>1) - 102;
		int palletPosY = -(GuiImage.getH(GuiImageIndex.IMAGE_NO.SHORTCUT_SELECT_WINDOW)>>1) + 20;
		for(int i=0; i<m_registerPalletButton.Length; i++){
			m_registerPalletButton[i].setParent (spr);
			m_registerPalletButton[i].setPos(posHorizontal, palletPosY+(i*(GuiImage.getH(GuiImageIndex.IMAGE_NO.SHORTCUT_CH_REGISTER_BASE)+10)), 
				GuiImage.getW(GuiImageIndex.IMAGE_NO.SHORTCUT_CH_REGISTER_BASE), GuiImage.getH(GuiImageIndex.IMAGE_NO.SHORTCUT_CH_REGISTER_BASE));
			SpriteObject imageBack = m_registerPalletButton[i].imageDraw(GuiImageIndex.IMAGE_NO.SHORTCUT_CH_REGISTER_BASE, 0, 0, zureValue+1);
			// Every pallet except the one being edited is dimmed to gray 128.
			if(imageBack != null && i != palletNo){
				imageBack.setColor(drawLib.Graphics.getColorOfRGB(128, 128, 128));
			}
			int numX = ((GuiImage.getW(GuiImageIndex.IMAGE_NO.SHORTCUT_CH_REGISTER_BASE) - GuiImage.getW(GuiImageIndex.IMAGE_NO.SHORTCUT_CH_REGISTER_NUM_1))>>1);
			int numY = 4;
			m_registerPalletButton[i].imageDraw(GuiImageIndex.IMAGE_NO.SHORTCUT_CH_REGISTER_NUM_1+i, numX, numY, zureValue+2);
		}
	}

	
	/// <summary>
	/// Copies the header and the current class's 32 words into the cached buffer and writes the
	/// record only if any word changed. An invalid class aborts the save. An exception sets
	/// m_saveId to -1, which also stops update, draw and later saves.
	/// </summary>
	public void save()
	{
		if(m_saveId == -1){
			return;
		}

		GameDataSet iGDS = (GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET);
		bool saveFlag = false;
		try{
			if(iGDS.m_myClass < 0 || iGDS.m_myClass >= SHORTCUT_SAVE_JOB_MAX){
				Utilwl3d.log (4, "shortcut save error:job error");
				return;
			}
			
			m_saveData[0] = SHORTCUT_SAVE_MAGIC_NUMBER;
			m_saveData[1] = SHORTCUT_SAVE_VERSION;
			if(m_saveData[2] != iGDS.m_myCharacterId){
				m_saveData[2] = iGDS.m_myCharacterId;
				saveFlag = true;
			}

			
			// Start of the class section. Example: class 2 gives 2×32+3 = 67, covering words
			// 67..98 as type/id pairs.
			int index = iGDS.m_myClass * SHORTCUT_SAVE_DATA_ONE_SIZE + SHORTCUT_SAVE_HEADER_SIZE;
			for(int i=0; i<PALLET_MAX; i++){
				for(int j=0; j<SHORTCUT_MAX; j++){
					if(m_saveData[index] != m_palletData[i].m_shortcutData[j].m_type){
						m_saveData[index] = m_palletData[i].m_shortcutData[j].m_type;
						saveFlag = true;
					}
					index++;
					if(m_saveData[index] != m_palletData[i].m_shortcutData[j].m_id){
						m_saveData[index] = m_palletData[i].m_shortcutData[j].m_id;
						saveFlag = true;
					}
					index++;
				}
			}
			
			if(saveFlag == false){
				return;
			}
			
			RecordStore.saveIntBuffer(SHORTCUT_SAVE_NAME + "_" + m_saveId, m_saveData);
			Utilwl3d.log (2, "shortcut save size =" + m_saveData.Length * 4);
		}
		catch(Exception e){
			
			m_saveId = -1;
			Utilwl3d.log (4, "shortcut save error:" + e.ToString());
		}
	}
	
	
	/// <summary>
	/// Scans the four records. The first missing or invalid one is remembered as free, and invalid
	/// headers are deleted. Records of other characters are kept unless the character list no
	/// longer has that id, in which case they are deleted and offered as free. A record for this
	/// character is copied in and applied.
	/// </summary>
	private void load()
	{
		try {
			GameDataSet iGDS = (GameDataSet)InstanceManager.getInstance ().getInstance (INSTANCEID.GAMEDATASET);
			CharacterListManager iCL = (CharacterListManager)InstanceManager.getInstance ().getInstance (INSTANCEID.CHARACTER_LIST_MANAGER);
			CharacterListManager.CharaSelData iCharaSelData = iCL.getCharaSelData ();

			m_saveId = -1;
			// Example: record 0 belongs to a listed character, record 1 is missing and record 2 is
			// this character's. m_saveId is first set to 1, then replaced by 2 when the match is
			// found.
			for(int i=0; i<SHORTCUT_SAVE_NUM; i++){
				int[] saveData = RecordStore.loadIntBuffer(SHORTCUT_SAVE_NAME + "_" + i);
				if(saveData == null){
					if(m_saveId == -1){
						m_saveId = i;
					}
					continue;
				}

				
				if(saveData[0] != SHORTCUT_SAVE_MAGIC_NUMBER || saveData[1] != SHORTCUT_SAVE_VERSION){
					RecordStore.deleteIntBuffer(SHORTCUT_SAVE_NAME + "_" + i);
					if(m_saveId == -1){
						m_saveId = i;
					}
					continue;
				}
				
				else if(saveData[2] != iGDS.m_myCharacterId){
					
					if(iCharaSelData != null){
						CharacterListManager.CharaSelOne charaSelOne = iCharaSelData.findCharaSelOne(saveData[2]);
						if(charaSelOne == null){
							RecordStore.deleteIntBuffer(SHORTCUT_SAVE_NAME + "_" + i);
							if(m_saveId == -1){
								m_saveId = i;
							}
						}
					}
					continue;
				}
				
				else{
					m_saveId = i;
					// A stored buffer shorter than 451 ints throws here. The catch below then
					// resets m_saveId to -1.
					for(int j=0; j<SAVE_DATA_SIZE; j++){
						m_saveData[j] = saveData[j];
					}
					setLoadData();
					return;
				}
			}

			
			// With no free record the last one (index 3) is overwritten. The zeroed buffer makes
			// every slot type 0 and differs in word 2 from any non-zero character id, so the next
			// save writes it.
			if(m_saveId == -1 && m_saveId == -1){
				m_saveId = (SHORTCUT_SAVE_NUM-1);
				Utilwl3d.log(3, "shortcut deta full");
			}
			for(int i=0; i<SAVE_DATA_SIZE; i++){
				m_saveData[i] = 0;
			}
		}
		catch(Exception e) {
			m_saveId = -1;
			Utilwl3d.log (4, "shortcut load error:" + e.ToString());
		}
	}
	/// <summary>
	/// Applies the current class's section to both pallets. Each slot is emptied, then rebuilt
	/// through setShortcutItem or setShortcutSkill. Skills that can no longer be found stay empty.
	/// m_classId is recorded so class changes can be detected.
	/// </summary>
	private void setLoadData()
	{
		GameDataSet	iGDS = (GameDataSet)InstanceManager.getInstance ().getInstance (INSTANCEID.GAMEDATASET);

		if(m_saveId == -1 || m_saveData[2] != iGDS.m_myCharacterId){
			return;
		}
		if(iGDS.m_myClass < 0 || iGDS.m_myClass >= SHORTCUT_SAVE_JOB_MAX){
			Utilwl3d.log (4, "shortcut save error:job error");
			return;
		}

		
		int index = iGDS.m_myClass * SHORTCUT_SAVE_DATA_ONE_SIZE + SHORTCUT_SAVE_HEADER_SIZE;
		for(int i=0; i<PALLET_MAX; i++){
			for(int j=0; j<SHORTCUT_MAX; j++){
				
				ShortcutData ssd = m_palletData[i].m_shortcutData[j];
				if(ssd != null){
					ssd.reset();
				}
				
				// Slots are read as a type word followed by an id word, the same order save writes
				// them.
				int type = m_saveData[index];
				index++;
				int id = m_saveData[index];
				index++;
				if(type == SHORTCUT_TYPE_ITEM){
					setShortcutItem(i, j, id);
				}
				else if(type == SHORTCUT_TYPE_SKILL){	
					SkillDataSet skillData = iGDS.getSkillDataSetFromAll(id);
					if(skillData != null){
						setShortcutSkill(i, j, skillData);
					}
				}
			}
		}
		m_classId = iGDS.m_myClass;
	}
	/// <summary>
	/// Loads only while no record has been chosen. Later calls do nothing.
	/// </summary>
	public void loadShortcutOne()
	{
		GameDataSet iGDS = (GameDataSet)InstanceManager.getInstance ().getInstance (INSTANCEID.GAMEDATASET);
		
		if(m_saveId == -1){
			
			load();
			return;
		}
	}
	/// <summary>
	/// Loads when no record is chosen yet. Otherwise it rebuilds the slots only if the class
	/// differs from the one last applied.
	/// </summary>
	public void loadShortcutClassChange()
	{
		GameDataSet iGDS = (GameDataSet)InstanceManager.getInstance ().getInstance (INSTANCEID.GAMEDATASET);
		if(m_saveId == -1){
			
			load();
			return;
		}

		
		if(m_classId != iGDS.m_myClass){
			setLoadData();
		}
	}


	/// <summary>
	/// State of one slot: what it holds, how to draw it, and its name-label, recast and use-effect
	/// timers.
	/// </summary>
	private class ShortcutData
	{
		public int	m_type;					
		/// <summary>
		/// Skill id or item source id. For items, 1, 2 and 3 are special ids handled in updateNum
		/// and keyEventProceed.
		/// </summary>
		public int	m_id;					
		public String	m_name;				
		/// <summary>
		/// NOSUBSTANCE_START marks an empty slot. Most emptiness checks test this field rather than
		/// m_type.
		/// </summary>
		public GuiImageIndex.IMAGE_NO	m_icon;	
		public bool	m_enable;				
		public int		m_num;					
		public int		m_healHp;				
		public int		m_healMp;				
		public bool	m_infoDispFlag;			
		/// <summary>
		/// Seconds since setInfoDispFlag, advanced by updateInfoDispTimer.
		/// </summary>
		private float	m_infoDispTimer;		
		public int		m_recastTime;			
		/// <summary>
		/// For skills, a millisecond timestamp set by setShortcutSkillRecast. For unusable items,
		/// updateNum stores the status update time here.
		/// </summary>
		public long		m_recastAnimTimer;		
		/// <summary>
		/// Recast progress in percent (0..100). draw shows the bar only for values 1..100.
		/// </summary>
		public int		m_recastBar;			
		public int		m_recastBarColor;		
		public bool	m_useAnimFalg;			
		public float	m_useAnimTimer;			
		public float	m_useAnimScale;			
		public float	m_useAnimColor;			
		/// <summary>
		/// Last heal item resolved for ids 1 or 2. A change refreshes the name in updateNum.
		/// </summary>
		private int		m_healItemId;

		public ShortcutData()
		{
			reset();
		}
		/// <summary>
		/// Returns the slot to empty and also stops any use effect.
		/// </summary>
		public void reset()
		{
			m_type = SHORTCUT_TYPE_NOP;
			m_name = null;
			m_icon = GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START;
			m_id = 0;
			m_enable = false;
			m_num = 0;
			m_healHp = 0;
			m_healMp = 0;
			m_infoDispFlag = false;
			m_infoDispTimer = 0;
			m_recastTime = 0;
			m_recastAnimTimer = 0;
			m_recastBar = 0;
			m_recastBarColor = Graphics.getColorOfRGB(255, 255, 255);
			initUseAnim();
		}
		
		/// <summary>
		/// Cuts the name to 120 px in the tiny font. If anything was cut, it cuts again to 120
		/// minus the width of "..." and appends "...". A null name is stored as null.
		/// </summary>
		public void setName(String name)
		{
			if(name != null){
				int nameMaxW = 120;
				String omit = new String("...");
				int omitW = Utilwl3d.FONT_TINY.getBBoxWidth(omit);
				int nameLen = name.Length();
				name = Utilwl3d.FONT_TINY.getBBoxSubString (name, nameMaxW);
				if(name.Length() != nameLen){
					name = Utilwl3d.FONT_TINY.getBBoxSubString (name, nameMaxW - omitW);	
					name += omit;	
				}
			}
			m_name = name;
		}

		/// <summary>
		/// Refreshes an item slot every frame. Id 3 is always enabled. Ids 1 and 2 follow the
		/// current heal items and keep the slot even when none is owned. Other items whose data is
		/// missing or whose count is 0 empty the slot.
		/// </summary>
		public void updateNum(GuiImageIndex.IMAGE_NO[] SHORTCUT_ICON_TBL, GameOptionDataSet iGOP)
		{
			GameDataSet	iGDS = (GameDataSet)InstanceManager.getInstance ().getInstance (INSTANCEID.GAMEDATASET);
			m_num = 0;
			m_healHp = 0;
			m_healMp = 0;
			if(m_type == SHORTCUT_TYPE_SKILL){	
				return;
			}

			if(m_type == SHORTCUT_TYPE_ITEM){
				
				
				int itemID = m_id;
				bool isHealPlaceholder = false;
				switch(m_id){
				case 1:
					itemID = iGDS.hpHealItemSrcId;
					isHealPlaceholder = true;
					m_icon = SHORTCUT_ICON_TBL[5];
					break;
				case 2:
					itemID = iGDS.mpHealItemSrcId;
					isHealPlaceholder = true;
					m_icon = SHORTCUT_ICON_TBL[6];
					break;
				case 3:
					
					m_enable = true;
					m_icon = SHORTCUT_ICON_TBL[7];
					return;
				}

				int itemCount = 0;
				ItemDataSet itemData = iGDS.findItemDataSet(itemID);
				if(itemData == null){
					if(isHealPlaceholder == true){
						m_name = null;
						m_enable = false;
						m_recastTime = 0;
						m_recastAnimTimer = 0;
					}
					else{
						reset(); 
					}
					return;
				}
				
				
				if(isHealPlaceholder == true){
					int category = iGDS.getItemCategoryFromShortcut(itemData);
					if(category != -1){
						GuiImageIndex.IMAGE_NO imgNo = GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START;
						
						if(iGDS.isEnableItemIconDetail() == true){
							imgNo = DrawItemUtility.getItemIconNo (iGDS, itemData, false, iGOP.isThumbnail ());
						}
						if(imgNo == GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START){
							if(category == 0 || category == 3){
								int buffIconIndex = itemData.nUseBuffIcon-1;
								if(buffIconIndex < 0)			buffIconIndex = 0;
								imgNo = (GuiImageIndex.IMAGE_NO)(GuiImageIndex.IMAGE_NO.SKILL_ICON_START + buffIconIndex);
							}
							else{
								imgNo = SHORTCUT_ICON_TBL[category];
							}
						}
						
						m_icon = imgNo;
					}
				}
				
				itemCount = itemData.getStackCnt()*itemData.getItemNum();
				// Heal placeholders stay at count 0, so the slot remains with its icon while no
				// heal item is owned.
				if(itemCount == 0 && isHealPlaceholder == false){
					reset(); 
					return;
				}
				
				m_num = itemCount;
				m_healHp = itemData.nUseHealHp;
				m_healMp = itemData.nUseHealMp;
				// An unusable item takes its bar from the matching status. Example: base downtime
				// 10000 and update time 2500 give 100 - 25 = 75. Missing or non-positive values
				// show a full bar.
				m_enable = iGDS.checkUseItemLimit(itemData, false);
				if(m_enable == false){
					SkillStatusSet ssSetItem = iGDS.getSkillStatusSet(itemData);
					if(ssSetItem != null){	
						m_recastAnimTimer = ssSetItem.getUpdateTime();
						if(ssSetItem.getDownTime() <= 0 || ssSetItem.getBaseDownTime() <= 0 || ssSetItem.getUpdateTime() <= 0){
							m_recastBar = 100;
						}
						else{
							m_recastBar = 100 - ssSetItem.getUpdateTime() * 100 / ssSetItem.getBaseDownTime();
						}
						m_recastBarColor = Graphics.getColorOfRGB(101, 255, 53);
					}
					else{
						m_recastTime = 0;
						m_recastAnimTimer = 0;
					}
				}
				
				// When the resolved heal item changes, or no name is set yet, the name is set and
				// shown again.
				if(isHealPlaceholder == true){
					if(m_name == null || m_healItemId != itemID){
						m_healItemId = itemID;
						setName(itemData.getName());
						setInfoDispFlag();
					}
				}
			}
		}

		
		/// <summary>
		/// Shows the name label and restarts its 2-second window.
		/// </summary>
		public void setInfoDispFlag()
		{
			m_infoDispFlag = true;
			m_infoDispTimer = 0;
		}
		
		/// <summary>
		/// Uses Time.deltaTime, so the label's display time is counted in game frames' real
		/// seconds.
		/// </summary>
		public void updateInfoDispTimer()
		{
			if(m_infoDispFlag == false){
				return;
			}
			
			m_infoDispTimer += Time.deltaTime;
			
			if(m_infoDispTimer > INFO_DISP_TIME){
				m_infoDispTimer = 0;
				m_infoDispFlag = false;
			}
			
		}

		
		/// <summary>
		/// Resets the use effect to its idle state: no scale and full brightness.
		/// </summary>
		public void initUseAnim()
		{
			m_useAnimFalg = false;
			m_useAnimTimer = 0;
			m_useAnimScale = 0;
			m_useAnimColor = 1;
		}

		
		/// <summary>
		/// The scale follows sin(t/0.15) over 0.5..3.5, clamped to 0.5..3.0. Example: t = 0.075
		/// gives sin(0.5) ≈ 0.479 and a scale of about 1.94, while t ≥ 0.15 gives 3.0. Brightness
		/// fades from 1 toward 0, and the effect ends after 0.225 s.
		/// </summary>
		public void updateUseAnim()
		{
			if(m_useAnimFalg == false){
				return;
			}

			
			m_useAnimTimer += Time.deltaTime;

			
			float animScaleMin = 0.5f;
			float animScaleMax = 3.5f;
			float animTimeMax = 0.15f;
			
			float val = Mathf.Clamp01(m_useAnimTimer / animTimeMax);
			m_useAnimScale = Mathf.Clamp(Mathf.Sin(val) * (animScaleMax-animScaleMin) + animScaleMin, 0.5f, 3.0f);

			if(m_useAnimTimer > animTimeMax*1.5f){
				initUseAnim();
			}
			else{
				m_useAnimColor = Mathf.Clamp01(1.0f - (m_useAnimTimer / (animTimeMax*1.5f)));
			}
		}
	}
	/// <summary>
	/// Holds one pallet's slots. The array starts with null entries, which create fills.
	/// </summary>
	private class PalletData
	{
		
		public ShortcutData[] m_shortcutData = new ShortcutData[SHORTCUT_MAX];

		public PalletData()
		{
		}
	}
}
}

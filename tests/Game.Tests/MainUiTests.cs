// The game-main mode with its main UI and shortcut bar, entered through GameMain after the stand-in's account was made
// a member by the test; the character's status and skills come from the game server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using drawLib;
using misaRex;
using miveVan;
using UnityEngine;
using util;
using Xunit;

namespace Game.Tests
{
	public class MainUiTests : ServerTest
	{
		private const float FRAME = 1f / 30f;
		private const int SLASH = 101, FIRE = 102, POTION = 5001;
		private readonly GameServer.Account m_account;
		/// <summary>
		/// This stays null until enterGame and is replaced by each enterGame, including the second
		/// one after endSession.
		/// </summary>
		private GameDataSet m_gds;

		public MainUiTests()
		{
			m_account = m_server.getAccount();
			lock (m_account)
				m_account.setCourseFlags(GameDataSet.COURSE_FLAG_315);
		}


		// Ends the game as closing the app does: the engine and the connection go, the saved records stay.
		private void endSession()
		{
			((TJL.ITJL)InstanceManager.getInstance().getInstance(INSTANCEID.TJL))?.cleanup();
			// Clearing the InstanceManager makes the next StartTests.Boot build every instance
			// anew, so a second enterGame in the same test begins from nothing but the RecordStore
			// records.
			EngineHost.Reset();
			InstanceManager.getInstance().clear();
		}

		// Runs frames (pumping the connection while the test's character select stands in) until done or 5 s.
		private bool run(Func<bool> done, bool pump = false)
		{
			// The deadline is 5 s, with 5 ms between frames. On timeout this returns false rather
			// than throwing, so every caller wraps it in Assert.True.
			for (DateTime end = DateTime.Now.AddSeconds(5); DateTime.Now < end; Thread.Sleep(5))
			{
				EngineHost.Step(FRAME);
				// enterGame passes true only for its two waits before the zone login; every other
				// wait just steps the engine.
				if (pump)
				{
					((AutoConnect)InstanceManager.getInstance().getInstance(INSTANCEID.AUTO_CONNECT)).proceed();
					((CharacterListManager)InstanceManager.getInstance().getInstance(INSTANCEID.CHARACTER_LIST_MANAGER)).proceed(1f);
				}
				if (done())
					return true;
			}
			return false;
		}

		// Logs in, selects the account's first character and goes through the zone login into the game-main mode.
		private GameDataSet enterGame()
		{
			m_gds = StartTests.Boot(new StartTests.RecordingMode());
			InstanceManager im = InstanceManager.getInstance();
			AutoConnect ac = (AutoConnect)im.getInstance(INSTANCEID.AUTO_CONNECT);
			((CharacterListManager)im.getInstance(INSTANCEID.CHARACTER_LIST_MANAGER)).startAutoConnect("test");
			Assert.True(run(ac.isConnected, true));
			// The constructor's course flag is already on the account at login, and the game must
			// not count it as a free member.
			Assert.False(m_gds.isWLFreeMember());
			int id;
			lock (m_account)
				id = m_account.characters[0].id;
			((SendMessage)im.getInstance(INSTANCEID.SENDMESSAGE)).clientCharacterSelectRequest(id, false, false, false);
			Assert.True(run(() => { lock (m_account) return m_account.lastPlayedCharacterId == id; }, true));
			// The zone login starts only after the select has landed. The wait covers MAIN mode,
			// SLASH being known and the item list, so tests can read skills and items at once.
			m_gds.setGameMode(GameDataSet.GAMEMODE.ZONELOGIN, "test");
			Assert.True(run(() => m_gds.getGameMode() == GameDataSet.GAMEMODE.MAIN && m_gds.getSkillDataSetFromAll(SLASH) != null && m_gds.m_itemList != null));
			Assert.Equal(id, m_gds.m_myCharacterId);
			return m_gds;
		}

		private ShortcutManager2 bar()
		{
			return m_gds.m_MainUI.m_shortcutManager2;
		}

		private void holdPotions(int count)
		{
			ItemDataSet potion = new ItemDataSet { lItemId = 77, nItemSrcId = POTION, nCategory = GameDataSet.ITEM_CATEGORY_USE, nItemNum = count, nUseHealHp = 40, nUseBuffIcon = 5 };
			potion.stName = new wrap.String("ポーション");
			m_gds.m_itemList = count > 0 ? new[] { potion } : new ItemDataSet[0];
		}

		private static bool drawn(string name)
		{
			// A match is either a sprite's name or a drawn text.
			return EngineHost.DrawList.Any(c => c.name == name || c.text == name);
		}

		/// <summary>
		/// The result is the parent's world position plus this object's offset times the product of
		/// all ancestors' scales; the object's own scale is not included. For example, a root at
		/// (100, 50) with scale_x 2 and a child at x 10 gives a world x of 100 + 10 * 2 = 120.
		/// </summary>
		private static Vector2 world(LayoutObject o)
		{
			if (o.parent == null)
				return new Vector2(o.x, o.y);
			Vector2 p = world(o.parent);
			float sx = 1f, sy = 1f;
			for (LayoutObject q = o.parent; q != null; q = q.parent)
			{
				sx *= q.scale_x;
				sy *= q.scale_y;
			}
			return new Vector2(p.x + o.x * sx, p.y + o.y * sy);
		}

		// A tap (down one frame, up the next) at the centre of a drawn object, in virtual screen coordinates.
		private static void tap(LayoutObject o)
		{
			Vector2 v = world(o);
			tapAt(v.x, v.y);
		}

		private static void tapAt(float vx, float vy)
		{
			// Virtual coordinates are scaled by screen width over layout width after the anchor
			// offsets are subtracted. y is then flipped, because the mouse counts from the bottom.
			// For example, at 960 px wide over a layout of 480 with no anchor offset, vx 100
			// becomes px 200.
			float scale = Screen.width / (float)LayoutObject.ScreenWidth;
			float px = (vx - LayoutObject.AnchorOfsLeft) * scale, py = (vy - LayoutObject.AnchorOfsTop) * scale;
			EngineHost.SetMouse(px, Screen.height - py, true);
			EngineHost.Step(FRAME);
			EngineHost.SetMouse(px, Screen.height - py, false);
			EngineHost.Step(FRAME);
		}

		private LayoutObject slot(string name)
		{
			// The bar's buttons are children of the attack button object: SCBT0 onward for slots
			// and SCMSW for the pallet switch.
			return m_gds.m_gameMenu.m_attackButtonLayoutObj.GetChild(name);
		}

		private GameServer.GameMainCommands.Action[] sent()
		{
			lock (m_account)
				return m_account.actionCommands.ToArray();
		}

		private static void key(KeyCode k)
		{
			EngineHost.SetKey(k, true);
			EngineHost.Step(FRAME);
			EngineHost.SetKey(k, false);
			EngineHost.Step(FRAME);
		}

		// The item window from the game menu, on the list of its first category (the stand-in's potions first).
		private void openPotionList()
		{
			// This is the game menu's item button, 210 in from the right edge. Return then opens
			// the first category.
			tapAt(LayoutObject.VirtualScrWidth - 210, 12);
			Assert.IsType<CItemWindow>(m_gds.getExclusiveLayer());
			key(KeyCode.Return);
		}

		[Fact]
		public void TheItemWindowsRegisterPanelIsOnTheScreenAndPlacesTheListedItem()
		{
			enterGame();
			openPotionList();
			DrawCommand panel = EngineHost.DrawList.Find(c => c.name == "SHORTCUT_SELECT_WINDOW");
			// The register panel must end inside the virtual screen; its draw command is printed
			// on failure.
			Assert.True(panel.y + panel.h <= LayoutObject.VirtualScrHeight && panel.x + panel.w <= LayoutObject.VirtualScrWidth, panel.ToString());
			DrawCommand first = EngineHost.DrawList.Find(c => c.name == "SHORTCUT_SELECT_BUTTON");
			// The first register button puts item 101 at pallet 0, slot 0.
			tapAt(first.x + first.w / 2, first.y + first.h / 2);
			Assert.Equal(new[] { 0, 0 }, bar().getShortcutItem(101));
		}

		[Fact]
		public void AnItemRegisteredInTheItemWindowIsStillOnTheBarAfterARestart()
		{
			enterGame();
			openPotionList();
			DrawCommand third = EngineHost.DrawList.FindAll(c => c.name == "SHORTCUT_SELECT_BUTTON")[2];
			// The third button means slot 2. F2 closes the window, and since the restart keeps
			// only records, {0, 2} afterwards proves the registration was written.
			tapAt(third.x + third.w / 2, third.y + third.h / 2);
			key(KeyCode.F2);
			Assert.Null(m_gds.getExclusiveLayer());
			endSession();
			enterGame();
			Assert.Equal(new[] { 0, 2 }, bar().getShortcutItem(101));
		}

		[Fact]
		public void TheDefaultHpHealSlotUsesTheHeldPotion()
		{
			enterGame();
			EngineHost.Step(FRAME);
			Assert.True(drawn("ポーション"));
			tap(slot("SCBT6"));
			Assert.True(run(() => { lock (m_account) return m_account.items.items[0].stack == 4; }));
		}

		[Fact]
		public void ANewCharactersSkillsStandOnTheBar()
		{
			enterGame();
			Assert.Equal(new[] { 0, 0 }, bar().getShortcutSkill(SLASH));
			Assert.Equal(new[] { 0, 1 }, bar().getShortcutSkill(FIRE));
		}

		[Fact]
		public void ThePartyPanelShowsTheMembersTheFindersMatchingJoined()
		{
			enterGame();
			Assert.False(drawn("PARTY_STATUS"));
			m_gds.m_finderWindow.sendMatchingRequest(0, 1);
			Assert.True(run(() => drawn("ガルド") && drawn("ミナ")));
			Assert.True(drawn("LV_NUM_1") && drawn("LV_NUM_2") && drawn("LV_NUM_9"));	// Lv 12 and 9
			Assert.Equal(4, EngineHost.DrawList.Count(c => c.kind == "fill" && c.w == 57));	// full HP and MP bars
		}

		[Fact]
		public void BarShowsRegisteredSkillAndItemWithDefaultHealSlots()
		{
			enterGame();
			holdPotions(3);
			// Pallet 0, slot 1. The three held potions are what the count digits below show.
			bar().setShortcutItem(0, 1, POTION);
			EngineHost.Step(FRAME);
			Assert.True(drawn("SKILL_ICON_START"));		// skill icon 1
			Assert.True(drawn("スラッシュ") && drawn("ポーション"));
			Assert.True(drawn("SKILL_ICON_5") && drawn("NUM_MARK_MUL") && drawn("NUM_QUICK_BTN_3"));	// buff icon 5, "x3"
			Assert.True(drawn("SKILL_ICON_68") && drawn("SKILL_ICON_70"));	// a new character gets the HP and MP heal slots
			Assert.True(drawn("SHORTCUT_SLOT_EMPTY_3") && drawn("SHORTCUT_PALLET_NUM_1"));
			// A menu limit hides the whole bar.
			m_gds.setMenuLimit(0x10000102, true);
			EngineHost.Step(FRAME);
			EngineHost.Step(FRAME);
			Assert.False(drawn("スラッシュ") || drawn("SHORTCUT_SLOT_EMPTY_3") || drawn("SHORTCUT_PALLET_NUM_1"));
		}

		[Fact]
		public void TappingASkillSlotSendsTheActionCommandAndTheAnswerStartsTheUseEffectAndTheRecast()
		{
			enterGame();
			EngineHost.Step(FRAME);
			tap(slot("SCBT0"));
			// The wait is for a plain (non-ex) action with the skill-use command. param1 carries
			// the skill id, param2 its target type and memo its name.
			Assert.True(run(() => sent().Any(a => !a.ex && a.command == 0x10006)));
			GameServer.GameMainCommands.Action use = sent().First(a => !a.ex && a.command == 0x10006);
			Assert.Equal(SLASH, use.param1);
			Assert.Equal(m_gds.getSkillDataSetFromAll(SLASH).m_targetType, use.param2);
			Assert.Equal("スラッシュ", use.memo);
			Assert.True(run(() => drawn("SHORTCUT_ANIM_ZOOM_ICON1")));
			// The server's skill status keeps the skill's line waiting: the slot draws its recast bar (40x8).
			Assert.True(run(() => EngineHost.DrawList.Any(c => c.kind == "fill" && c.w == 5 * c.h)), "no recast bar");
		}

		[Fact]
		public void TouchesOnTheBarOrTheMenuStayOffTheWorldWhileOthersClearTheTarget()
		{
			enterGame();
			// Target 5 must survive a tap on a bar slot, and 6 a tap on a menu button. A tap at
			// (300, 300), on neither, clears it to 0 once the guild window is closed.
			m_gds.m_nowTargetId = 5;
			EngineHost.Step(FRAME);
			tap(slot("SCBT0"));
			Assert.Equal(5, m_gds.m_nowTargetId);
			m_gds.m_nowTargetId = 6;
			tapAt(LayoutObject.VirtualScrWidth - 110, 10 + 46 + 20);		// the menu's guild list button
			Assert.IsType<CGuildListWindow>(m_gds.getExclusiveLayer());
			Assert.Equal(GameDataSet.CTRLMODE_GUILD_LIST_WINDOW, m_gds.getControlMode());
			Assert.Equal(6, m_gds.m_nowTargetId);
			m_gds.closeExclusiveLayer();
			tapAt(300, 300);
			Assert.Equal(0, m_gds.m_nowTargetId);
		}

		[Fact]
		public void PalletButtonSwitchesBetweenTheTwoPallets()
		{
			enterGame();
			// FIRE goes to pallet 1, slot 0, so after the switch SCBT0 must send FIRE, and
			// switching back shows pallet 1's icons again.
			bar().setShortcutSkill(1, 0, m_gds.getSkillDataSetFromAll(FIRE));
			EngineHost.Step(FRAME);
			Assert.True(drawn("SHORTCUT_PALLET_NUM_1") && drawn("SKILL_ICON_START") && !drawn("SKILL_ICON_2"));
			tap(slot("SCMSW"));
			EngineHost.Step(FRAME);
			Assert.True(drawn("SHORTCUT_PALLET_NUM_2") && drawn("SKILL_ICON_2") && !drawn("SKILL_ICON_START"));
			tap(slot("SCBT0"));
			Assert.True(run(() => sent().Any(a => a.command == 0x10006 && a.param1 == FIRE)));
			tap(slot("SCMSW"));
			EngineHost.Step(FRAME);
			Assert.True(drawn("SHORTCUT_PALLET_NUM_1") && drawn("SKILL_ICON_START"));
		}

		[Fact]
		public void AShortcutSetInOneSessionIsLoadedInTheNext()
		{
			enterGame();
			ShortcutManager2 sm2 = bar();
			sm2.initShortcutRegister(m_gds.m_gameMenu.m_attackButtonLayoutObj, 0, 0);
			sm2.setShortcutSkill(1, 3, m_gds.getSkillDataSetFromAll(FIRE));
			// Closing the register writes the record at once, before any endSession; the second
			// half writes with save() instead.
			sm2.deleteShortcutRegister();
			Assert.NotNull(RecordStore.loadIntBuffer("shortcut_data_0"));
			endSession();
			enterGame();
			Assert.Equal(new[] { 1, 3 }, bar().getShortcutSkill(FIRE));
			// The default HP heal slot also comes back from the record at {0, 6}.
			Assert.Equal(new[] { 0, 6 }, bar().getShortcutItem(1));
			// Setting it again on its own slot clears it (a toggle), and the next session sees that.
			bar().setShortcutSkill(1, 3, m_gds.getSkillDataSetFromAll(FIRE));
			bar().save();
			endSession();
			enterGame();
			Assert.Null(bar().getShortcutSkill(FIRE));
		}

		[Fact]
		public void ShortcutRecordsOfOtherVersionsAreDeletedAndTheirSlotReused()
		{
			// This record's second int is 1, where this build's save writes 2, and enterGame must
			// delete it.
			int[] old = new int[451];
			old[0] = 0x45671234;
			old[1] = 1;
			RecordStore.saveIntBuffer("shortcut_data_0", old);
			enterGame();
			Assert.Null(RecordStore.loadIntBuffer("shortcut_data_0"));
			bar().setShortcutSkill(0, 2, m_gds.getSkillDataSetFromAll(SLASH));
			bar().save();
			int[] saved = RecordStore.loadIntBuffer("shortcut_data_0");
			// The header is the kept first int, 2 and the character id. Slots follow at two ints
			// each from index 3, so pallet 0 slot 2 sits at ints 7 and 8.
			Assert.Equal(new[] { 0x45671234, 2, m_gds.m_myCharacterId }, saved.Take(3));
			Assert.Equal(new[] { 2, SLASH }, saved.Skip(3 + 2 * 2).Take(2));
		}

		[Fact]
		public void TheStatusNoticeFillsBothExpBarsInTheirFramesAndGivesTheItemWindowTheAccountsMoney()
		{
			// Fills are 5 narrower than the image, and their frames are barW + 5 wide and 8 high.
			// The expected widths use integer division: with barW 100, exp 30 and a max of 120,
			// the width is 25.
			int barW = GuiImage.getW(GuiImageIndex.IMAGE_NO.MAINUI_HEIGHT_COL_BAR_G) - 5, expW, skillW;
			lock (m_account)
			{
				m_account.money = 1234;
				GameServer.Character c = m_account.characters[0];
				expW = c.exp * barW / GameServer.GameMainCommands.expMax(c.level);
				skillW = c.skillExp * barW / GameServer.GameMainCommands.skillExpMax(c.level);
			}
			enterGame();
			EngineHost.Step(FRAME);
			// The black frames of the exp and skill exp bars, each holding its fill from the left.
			DrawCommand[] frames = EngineHost.DrawList.FindAll(c => c.kind == "fill" && c.w == barW + 5 && c.h == 8).ToArray();
			DrawCommand exp = EngineHost.DrawList.Find(c => c.name == "MAINUI_HEIGHT_COL_BAR_G"), skill = EngineHost.DrawList.Find(c => c.name == "MAINUI_HEIGHT_COL_BAR_R");
			// The draw order puts the exp frame first and the skill exp frame second; each fill
			// starts 4 right of its frame.
			Assert.Equal((frames[0].x + 4, frames[0].y, (float)expW), (exp.x, exp.y, exp.w));
			Assert.Equal((frames[1].x + 4, frames[1].y, (float)skillW), (skill.x, skill.y, skill.w));
			// The item window's money on its first open, the digits beside its label.
			tapAt(LayoutObject.VirtualScrWidth - 210, 12);
			DrawCommand label = EngineHost.DrawList.Find(c => c.name == "SHOP_HAVERONDO");
			Assert.Equal("1234", string.Concat(EngineHost.DrawList.Where(c => c.name?.StartsWith("NUM_PLATE_") == true && c.y == label.y + 4).OrderBy(c => c.x).Select(c => c.name.Substring(10))));
		}

		[Fact]
		public void StatusUpEffectDrawsItsLettersWhileTheAnimationPlays()
		{
			// A non-zero exp gives the effect something to show; with 0 the next test expects
			// nothing drawn.
			lock (m_account)
				m_account.characters[0].exp = 30;
			enterGame();
			EngineHost.Step(FRAME);
			Assert.False(drawn("STATUS_UP_S"));
			m_gds.m_MainUI.startStatusUpEffect();
			EngineHost.Step(FRAME);
			EngineHost.Step(FRAME);
			Assert.True(drawn("STATUS_UP_S") && drawn("STATUS_UP_P") && drawn("STATUS_UP_EFFECT1"));
			// With the two earlier steps this makes 57 frames, about 1.9 s, past the 1.6 s switch.
			// The 30 further frames end the whole effect.
			for (int i = 0; i < 55; i++)
				EngineHost.Step(FRAME);
			// After 1.6 s the letters give way to the cursor and NEXT at the next tenth of the bar.
			Assert.False(drawn("STATUS_UP_S"));
			Assert.True(drawn("STATUS_UP_NEXT") && drawn("STATUS_UP_CURSOR"));
			for (int i = 0; i < 30; i++)
				EngineHost.Step(FRAME);
			Assert.False(drawn("STATUS_UP_NEXT") || drawn("STATUS_UP_EFFECT1"));
		}

		[Fact]
		public void StatusUpEffectDrawsNothingWithoutExp()
		{
			lock (m_account)
				m_account.characters[0].exp = 0;
			enterGame();
			m_gds.m_MainUI.startStatusUpEffect();
			EngineHost.Step(FRAME);
			EngineHost.Step(FRAME);
			Assert.False(drawn("STATUS_UP_S") || drawn("STATUS_UP_EFFECT1"));
		}

		[Theory]
		[InlineData(1, true)]
		[InlineData(7, false)]
		public void UserActionsAreSentOnlyInTheTutorialStageExceptThePaidShop(int level, bool sentAtLevel)
		{
			lock (m_account)
				m_account.characters[0].level = level;
			enterGame();
			m_gds.m_userActionLog.addUserActionLog(UserActionLog.ActionType.SHOP_OPEN, 1000002, 0, 0, "shop");
			m_gds.m_userActionLog.addUserActionLog(UserActionLog.ActionType.SHOP_OPEN, 1000001, 0, 0, "paid shop");
			Assert.True(run(() => sent().Any(a => a.ex && a.param2 == 1000001)));
			GameServer.GameMainCommands.Action shop = sent().First(a => a.ex && a.param2 == 1000001);
			Assert.Equal(0x400000, shop.command);
			Assert.Equal("memo=paid shop actionType(SHOP_OPEN)", shop.memo);
			Assert.Equal(sentAtLevel, sent().Any(a => a.param2 == 1000002));
			Assert.Equal(sentAtLevel, sent().Any(a => a.ex && a.actionType == (int)UserActionLog.ActionType.MAPIN));
		}

		[Fact]
		public void AShortcutToAnItemNoLongerHeldIsClearedAndUsesNothing()
		{
			enterGame();
			holdPotions(2);
			bar().setShortcutItem(0, 0, POTION);
			EngineHost.Step(FRAME);
			Assert.Equal(new[] { 0, 0 }, bar().getShortcutItem(POTION));
			// The potion leaves the client's list only; two frames later the bar must have dropped
			// its shortcut.
			holdPotions(0);
			EngineHost.Step(FRAME);
			EngineHost.Step(FRAME);
			Assert.Null(bar().getShortcutItem(POTION));
			Assert.True(drawn("SHORTCUT_SLOT_EMPTY_1"));
			// The HP heal slot stays in place, empty, while no heal item is held.
			Assert.Equal(new[] { 0, 6 }, bar().getShortcutItem(1));
			tap(slot("SCBT0"));
			EngineHost.Step(FRAME);
			// Only plain actions are checked, since user-action log entries are ex actions and may
			// still go out.
			Assert.DoesNotContain(sent(), a => !a.ex);
		}
	}
}

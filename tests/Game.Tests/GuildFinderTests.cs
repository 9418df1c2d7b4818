// The guild list window and the party finder, run in the booted game against the game server stand-in: the guild
// list arrives after login, the finder's requests go over the transport and its replies come back through RecvMessage.
// The finder's windows are its NGUI prefabs, loaded by the game; the tests tap their buttons.
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading;
using misaRex;
using UnityEngine;
using util;
using Xunit;

namespace Game.Tests
{
	public class GuildFinderTests : ServerTest
	{
		private const float FRAME = 1f / 30f;
		private GameDataSet m_gds;

		// Boots the game (with a recording stand-in for the character select), logs in to the stand-in and waits for the guild list.
		private void boot()
		{
			m_gds = StartTests.Boot(new StartTests.RecordingMode());
			drawLib.GuiManager.instance();
			new GameObject("Main Camera").AddComponent<UICamera>();
			new GameObject("UI Root");
			InstanceManager im = InstanceManager.getInstance();
			((CharacterListManager)im.getInstance(INSTANCEID.CHARACTER_LIST_MANAGER)).startAutoConnect("test");
			Assert.True(run(() => m_gds.m_guildList.getListSize() > 0), "no guild list");
		}

		// Steps frames, each followed by the connection's turn (as a mode's proceed takes it), until done or 5 s.
		private bool run(Func<bool> done)
		{
			AutoConnect ac = (AutoConnect)InstanceManager.getInstance().getInstance(INSTANCEID.AUTO_CONNECT);
			for (DateTime end = DateTime.Now.AddSeconds(5); DateTime.Now < end; Thread.Sleep(5))
			{
				EngineHost.Step(FRAME);
				ac.proceed();
				if (done())
				{
					return true;
				}
			}
			return false;
		}

		private static List<string> texts()
		{
			return EngineHost.DrawList.FindAll(c => c.kind == "text").ConvertAll(c => c.text);
		}

		// A tap (down one frame, up the next) on the text or image drawn last frame; the window reads the decided row a frame later.
		private static void tapText(string text)
		{
			DrawCommand c = EngineHost.DrawList.FindLast(d => d.kind == "text" ? d.text == text : d.name == text);
			Assert.True(c != null, "not drawn: " + text);
			// Drawn in virtual coordinates; the touch is in screen pixels (y up).
			float scale = Screen.width / (float)miveVan.LayoutObject.ScreenWidth;
			float x = (c.x + c.w / 2 - miveVan.LayoutObject.AnchorOfsLeft) * scale;
			float y = Screen.height - (c.y + c.h / 2 - miveVan.LayoutObject.AnchorOfsTop) * scale;
			EngineHost.SetMouse(x, y, true);
			EngineHost.Step(FRAME);
			EngineHost.SetMouse(x, y, false);
			EngineHost.Step(FRAME);
			EngineHost.Step(FRAME);
		}

		private static void press(KeyCode key)
		{
			EngineHost.SetKey(key, true);
			EngineHost.Step(FRAME);
			EngineHost.SetKey(key, false);
			EngineHost.Step(FRAME);
		}

		private static string msg(int id)
		{
			return Util.getGameMessage(id).ToString();
		}

		// Opened as the game menu opens it (the menu keeps its window).
		private CGuildListWindow openGuildList(CGuildListWindow win = null)
		{
			win = win ?? new CGuildListWindow();
			m_gds.changeExclusiveLayer(win, GameDataSet.CTRLMODE_GUILD_LIST_WINDOW, true, CGuildListWindow.MODE_LIST);
			EngineHost.Step(FRAME);
			return win;
		}

		[Fact]
		public void GuildListShowsAccountGuildsAndRowMenuOpensChatLogAndPage()
		{
			boot();
			Assert.Equal(12, m_gds.m_guildList.getListSize());
			CGuildListWindow win = openGuildList();
			Assert.Same(win, m_gds.getExclusiveLayer());
			Assert.Contains("星降る騎士団", texts());
			Assert.Contains("のんびり釣り部", texts());

			// Chat: the message window turns to the guild's tab and the window gives way to the chat.
			tapText("星降る騎士団");
			Assert.Contains(msg(1823), texts());
			Assert.DoesNotContain(msg(1824), texts());
			press(KeyCode.Return);
			Assert.Null(m_gds.getExclusiveLayer());
			Assert.Equal(1, m_gds.m_MessageUI.getVisibleMode());

			// Chat log: shown once the guild has messages, with the unread count; choosing it marks them read.
			m_gds.m_MessageWindow.setCurrentTabFromChannel(0);
			m_gds.m_MessageWindow.addMessage(CMessageWindow.CHANNEL_GUILD, new wrap.String("c1001"), new wrap.String("こんにちは"));
			openGuildList();
			tapText("星降る騎士団");
			Assert.Contains(msg(1824) + "[1]", texts());
			press(KeyCode.DownArrow);
			press(KeyCode.Return);
			Assert.Null(m_gds.getExclusiveLayer());
			Assert.Equal(0, m_gds.m_MessageWindow.getUnreadMessageNum(CMessageWindow.CHANNEL_GUILD, new wrap.String("c1001")));
			Assert.Equal(new[] { "こんにちは" }, m_gds.m_MessageUI.getLines().ConvertAll(s => s.ToString()));

			// Guild page: confirmed, the web view gets the page with the guild's id.
			openGuildList();
			tapText("星降る騎士団");
			press(KeyCode.DownArrow);
			press(KeyCode.DownArrow);
			press(KeyCode.Return);
			Assert.Contains(msg(1822), texts());
			press(KeyCode.LeftArrow);
			press(KeyCode.Return);
			Assert.EndsWith("&cirId=c1001", wrap.JavaNativeInterface.browserURL.ToString());
			Assert.NotNull(m_gds.getExclusiveLayer() as CGuildListWindow);
		}

		[Fact]
		public void GuildRowMenuLeavesOutWhatTheGuildDoesNotAllow()
		{
			boot();
			openGuildList();
			// No guild chat: only the page and return rows, then the name.
			tapText("のんびり釣り部");
			Assert.DoesNotContain(msg(1823), texts());
			Assert.Contains(msg(1825), texts());
			Assert.Contains(msg(1826), texts());
			// The page confirmation, declined (the default button), goes back to the list without a page.
			wrap.String before = wrap.JavaNativeInterface.browserURL;
			press(KeyCode.Return);
			Assert.Contains(msg(1822), texts());
			press(KeyCode.Return);
			Assert.Same(before, wrap.JavaNativeInterface.browserURL);
			Assert.DoesNotContain(msg(1822), texts());
			// In a chat-none world the chat rows stay only for a GM, marked "[GM]".
			m_gds.setChatMode(GameDataSet.CHAT_MODE_NONE);
			m_gds.m_tokken = 1;
			tapText("星降る騎士団");
			Assert.Contains(msg(1823) + "[GM]", texts());
		}

		[Fact]
		public void BackLeavesTheListAndAReopenedListStays()
		{
			boot();
			CGuildListWindow win = openGuildList();
			tapText("SUBWIN_BACK");
			Assert.Null(m_gds.getExclusiveLayer());
			Assert.True(win.isReturnMenu());
			openGuildList(win);
			EngineHost.Step(FRAME);
			Assert.Same(win, m_gds.getExclusiveLayer());
			Assert.False(win.isReturnMenu());
		}

		// ---- finder -------------------------------------------------------------------------------------------

		// Inactive objects too.
		private static GameObject find(string path)
		{
			Transform t = GameObject.Find("UI Root").transform.Find(path);
			return t == null ? null : t.gameObject;
		}

		// A tap (down one frame, up the next) on the middle of the object's widget (UI Root sits at the screen's centre); the layer sees it a frame later.
		internal static void click(GameObject go)
		{
			Assert.True(go != null && go.activeInHierarchy, "no button");
			Vector3[] c = go.GetComponent<UIWidget>().worldCorners;
			float x = Screen.width / 2f + (c[0].x + c[2].x) / 2f, y = Screen.height / 2f + (c[0].y + c[2].y) / 2f;
			EngineHost.SetMouse(x, y, true);
			EngineHost.Step(FRAME);
			EngineHost.SetMouse(x, y, false);
			EngineHost.Step(FRAME);
			EngineHost.Step(FRAME);
		}

		private static string label(string path)
		{
			return find(path).GetComponent<UILabel>().text;
		}

		// The layout in use (as FinderController picks it) and the list panels in it.
		private static string layout()
		{
			return miveVan.ResolutionSetting.RotateScreenNormal() ? "FinderWindow(Clone)/Portrait/" : "FinderWindow(Clone)/Landscape/";
		}

		private static List<FinderPanelController> panels()
		{
			List<FinderPanelController> list = new List<FinderPanelController>(find(layout() + "List/Scroll View/Grid").GetComponentsInChildren<FinderPanelController>());
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
			return list;
		}

		private void openFinderList()
		{
			m_gds.m_finderWindow.requestFinder(0);
			Assert.True(find("FinderWindow(Clone)") != null);
			Assert.True(run(() => panels().Count > 0), "no offers");
		}

		private void selectAndJoin(string offer)
		{
			click(panels().Find(p => p.NameLabel.text == offer).gameObject);
			click(find(layout() + "BtnStart"));
			Assert.Equal(offer + "に参加しますか？", label("MessageBox2/Message"));
			click(find("MessageBox2/BtnOK"));
		}

		[Fact]
		public void FinderListShowsOpenOffersAndSelectionFillsInfo()
		{
			boot();
			openFinderList();
			Assert.Equal(GameDataSet.CTRLMODE_FINDER_WINDOW, m_gds.getControlMode());
			// Open offers only, in the stand-in's order; the full (state 2) and closed ones are left out.
			Assert.Equal(new[] { "森の巨人討伐", "古代遺跡の探索", "はじまりの町の案内" }, panels().ConvertAll(p => p.NameLabel.text));
			Assert.Equal("Lv25", panels()[1].LevelLabel.text);
			Assert.True(panels()[1].ClearBadge.activeSelf);
			Assert.False(panels()[0].ClearBadge.activeSelf);
			Assert.False(find(layout() + "List/Message").activeSelf);
			Assert.False(find(layout() + "BtnStart").GetComponent<UIButton>().isEnabled);

			click(panels()[0].gameObject);
			Assert.Equal("森の巨人討伐", label(layout() + "Info/Parts/NameFrame/NameLabel"));
			Assert.Equal("巨人を一緒に倒してください\n回復役を歓迎します", label(layout() + "Info/Parts/Scroll View/InfoText"));
			Assert.Equal(Color.yellow, panels()[0].NameLabel.color);
			Assert.True(find(layout() + "BtnStart").GetComponent<UIButton>().isEnabled);
			// Another selection turns the first back to white.
			click(panels()[2].gameObject);
			Assert.Equal(Color.white, panels()[0].NameLabel.color);
			Assert.Equal("はじまりの町の案内", label(layout() + "Info/Parts/NameFrame/NameLabel"));

			click(find(layout() + "BtnClose"));
			Assert.Null(m_gds.getExclusiveLayer());
			Assert.True(find("FinderWindow(Clone)") == null);
		}

		[Fact]
		public void JoinRequestSucceedsThenASecondIsRefused()
		{
			boot();
			openFinderList();
			selectAndJoin("古代遺跡の探索");
			closeMatchedNotice();
			Assert.Equal(2, m_gds.m_finderInfo.id);
			Assert.True(find("MessageBox4") == null);
			Assert.InRange(wrap.JavaSystem.currentTimeMillisStatic() - m_gds.m_finderMatchingElapsedTime, 0, 5000);

			// Registered already: the stand-in refuses, the box turns into the error and OK drops the stored offer.
			openFinderList();
			selectAndJoin("森の巨人討伐");
			Assert.True(run(() => label("MessageBox4/Message") == msg(1939)), "no error");
			Assert.Equal(msg(1446), label("MessageBox4/Title"));
			Assert.NotNull(m_gds.getExclusiveLayer());
			click(find("MessageBox4/BtnOK"));
			Assert.Null(m_gds.getExclusiveLayer());
			Assert.Equal(-1, m_gds.m_finderInfo.id);
		}

		[Fact]
		public void CancelWithdrawsTheRegistrationAndAnUnregisteredCancelFails()
		{
			boot();
			openFinderList();
			selectAndJoin("森の巨人討伐");
			closeMatchedNotice();

			// The status window shows the registered offer and the time since the request.
			m_gds.m_finderWindow.requestFinder(1);
			Assert.Equal("森の巨人討伐", label("FinderResultWindow(Clone)/Info/Parts/NameFrame/NameLabel"));
			EngineHost.Step(FRAME);
			Assert.StartsWith(msg(1931) + "\n00'00\"0", label("FinderResultWindow(Clone)/Info/Parts/MatchingFrame/MatchingLabel"));
			click(find("FinderResultWindow(Clone)/BtnCancel"));
			Assert.Equal(msg(1933), label("MessageBox2/Message"));
			click(find("MessageBox2/BtnOK"));
			Assert.True(run(() => m_gds.getExclusiveLayer() == null), "cancel not answered");
			Assert.Equal(-1, m_gds.m_finderInfo.id);

			// Nothing registered now: the stand-in refuses, the error box's OK closes the window and keeps the id.
			m_gds.m_finderInfo.id = 1;
			m_gds.m_finderWindow.requestFinder(1);
			click(find("FinderResultWindow(Clone)/BtnCancel"));
			click(find("MessageBox2/BtnOK"));
			Assert.True(run(() => label("MessageBox4/Message") == msg(1941)), "no error");
			click(find("MessageBox4/BtnOK"));
			Assert.Null(m_gds.getExclusiveLayer());
			Assert.Equal(1, m_gds.m_finderInfo.id);
		}

		[Fact]
		public void TimeoutsShowTheListErrorAndTurnTheWaitIntoAnError()
		{
			boot();
			// No list reply (the stand-in is gone) and the request's 30 s clock wound back past its end.
			m_server.close();
			m_gds.m_finderWindow.requestFinder(0);
			typeof(CFinderWindow).GetField("m_waitTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(m_gds.m_finderWindow, wrap.JavaSystem.currentTimeMillisStatic() - 30001);
			EngineHost.Step(FRAME);
			EngineHost.Step(FRAME);
			Assert.Equal(msg(1936), label(layout() + "List/Message"));
			Assert.False(find(layout() + "List/Message").transform.Find("KuruKuru").gameObject.activeSelf);

			// A join that gets no answer: after 30 s the waiting box turns into the error, and OK closes the window.
			FinderController fc = find("FinderWindow(Clone)").GetComponent<FinderController>();
			fc.addList(7, "湖の主", 30, 4001, true, false, "釣り上げよう");
			EngineHost.Step(FRAME);
			selectAndJoin("湖の主");
			Assert.Equal(msg(1938), label("MessageBox4/Message"));
			EngineHost.Step(29f);
			Assert.Equal(msg(1938), label("MessageBox4/Message"));
			EngineHost.Step(1.5f);
			Assert.Equal(msg(1939), label("MessageBox4/Message"));
			click(find("MessageBox4/BtnOK"));
			Assert.Null(m_gds.getExclusiveLayer());
			Assert.Equal(-1, m_gds.m_finderInfo.id);
		}

		// The matching's notice follows an accepted join; OK closes it.
		private void closeMatchedNotice()
		{
			Assert.True(run(() => find("MessageBox3(Clone)") != null), "no matching notice");
			EngineHost.Step(FRAME);
			Assert.Equal(msg(1937), label("MessageBox3(Clone)/Message"));
			Assert.True(find("FinderWindow(Clone)") == null);
			click(find("MessageBox3(Clone)/BtnOK"));
			Assert.Null(m_gds.getExclusiveLayer());
		}
	}
}

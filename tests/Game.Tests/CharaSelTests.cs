// The character select screen (mainMode.ModeCharaSel2) through GameMain against the game server stand-in: the list,
// creating, deleting and renaming a character, choosing a server, starting the game and a refused login;
// the scrolling lists' state (the server list's back button, the guild list's arrows after the start).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using mainMode;
using misaRex;
using UnityEngine;
using util;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so this constructor and its account lookup run
	/// before each test.
	/// </summary>
	public class CharaSelTests : ServerTest
	{
		/// <summary>
		/// Game time per step: 30 steps make one second, so the ten steps in the server-list test
		/// cover about 0.33 s.
		/// </summary>
		private const float FRAME = 1f / 30f;
		private readonly GameServer.Account m_account;
		private GameDataSet m_gds;
		private ModeCharaSel2 m_mode;

		public CharaSelTests()
		{
			// The account is fetched here, before any boot, so a test can set course flags or
			// remove characters before the game logs in.
			m_account = m_server.getAccount();
		}


		// Starts the game as the Player does (camera, GameMain, 800x480); server: the saved last server, or none.
		private void boot(string server = null)
		{
			// Resetting the engine and clearing the instance registry comes first, so a second
			// boot in one test starts from nothing and GameMain registers fresh instances.
			EngineHost.Reset();
			InstanceManager.getInstance().clear();
			// Every tap coordinate in these tests is in this 800x480 space.
			Screen.SetResolution(800, 480, false);
			if (server != null)
			{
				// Written and saved before GameMain is created, so startup already finds the
				// stored last server.
				PlayerPrefs.SetString("option.lastServerSelected", server);
				PlayerPrefs.Save();
			}
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			new GameObject("GameMain").AddComponent<GameMain>();
			// These lookups come after AddComponent<GameMain>() returns and rely on the instances
			// it registered; a second boot replaces both fields.
			m_gds = (GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET);
			m_mode = (ModeCharaSel2)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEMODE_CHARASEL2);
		}

		// Runs frames until done or 10 s (the stand-in answers on its own threads).
		private static bool run(Func<bool> done)
		{
			for (DateTime end = DateTime.Now.AddSeconds(10); DateTime.Now < end; Thread.Sleep(2))
			{
				EngineHost.Step(FRAME);
				if (done())
					return true;
			}
			return false;
		}

		private static void key(KeyCode k, int times = 1)
		{
			// Each press takes two frames, down then up, so the game sees one separate press each
			// time; key(k, 7) runs 14 frames.
			for (int i = 0; i < times; i++)
			{
				EngineHost.SetKey(k, true);
				EngineHost.Step(FRAME);
				EngineHost.SetKey(k, false);
				EngineHost.Step(FRAME);
			}
		}

		private static void tap(float x, float y)
		{
			// Tests give y from the top, and the mouse is set from the bottom: tap(640, 438) on
			// the 480-pixel screen sends y 42.
			EngineHost.SetMouse(x, Screen.height - y, true);
			EngineHost.Step(FRAME);
			EngineHost.SetMouse(x, Screen.height - y, false);
			EngineHost.Step(FRAME);
		}

		private static bool drawn(string text)
		{
			// Matches text lines and drawings by name, such as CHECKBOX_ON, but only in the last
			// rendered frame.
			return EngineHost.DrawList.Any(c => c.text == text || c.name == text);
		}

		private bool shown(string text)
		{
			return run(() => drawn(text));
		}

		private void waitList(string name)
		{
			// Both checks are needed: the name can be drawn while the screen is in another mode.
			Assert.True(run(() => m_mode.getModeChrsel() == ModeCharaSel2.CHRSEL_MODE.SELECT && drawn(name)), "list with " + name);
		}

		[Fact]
		public void ListIsLoadedAndShownAndAFreeAccountStopsAtTheMembershipPrompt()
		{
			boot();
			waitList("リオ");
			Assert.True(drawn("ファイター") && drawn("はじまりの町") && drawn("CHARASEL_NAME_BASE_BLACK"));
			Assert.Equal(2, EngineHost.DrawList.Count(c => c.text == "キャラクター作成"));
			Assert.Contains(EngineHost.DrawList, c => c.kind == "model" && c.name == "sex 0 class 0 face 0 hair 0/0 equip -");
			key(KeyCode.Return);
			Assert.True(shown("続けて遊ぶには会員登録が必要です"));
			Assert.Equal(ModeCharaSel2.CHRSEL_MODE.NOMEMBER_INDUCEMENT, m_mode.getModeChrsel());
			// RightArrow moves to the prompt's second button; choosing it returns to the list, and
			// the game mode stays CHARASEL2.
			key(KeyCode.RightArrow);
			key(KeyCode.Return);
			waitList("リオ");
			Assert.Equal(GameDataSet.GAMEMODE.CHARASEL2, m_gds.getGameMode());
		}

		[Fact]
		public void CreateWithATypedNameAfterAnEmptyNameIsRefused()
		{
			boot();
			waitList("リオ");
			// The first tap picks the first free slot and the second the button that opens its
			// create screen, as enterNewName does.
			tap(630, 324);
			tap(640, 438);
			Assert.True(shown("名前 : "));
			key(KeyCode.Return);
			Assert.True(shown("男性"));
			key(KeyCode.DownArrow);
			// The preview model changes to sex 1 as soon as the cursor moves, before Return
			// confirms it.
			Assert.Contains(EngineHost.DrawList, c => c.kind == "model" && c.name.StartsWith("sex 1 "));
			key(KeyCode.Return);
			Assert.True(shown("性別 : 女性"));
			// Going on with an empty name is refused with a prompt to enter one.
			key(KeyCode.DownArrow, 7);
			key(KeyCode.Return);
			Assert.True(shown("名前を入力してください"));
			key(KeyCode.Return);
			// Two rows up from the refusal is the name row, and Return there opens the on-screen
			// keyboard.
			key(KeyCode.UpArrow, 2);
			key(KeyCode.Return);
			// Answers the open keyboard as done and not cancelled, so TouchScreenKeyboard.Answer
			// stores the text and closes it.
			EngineHost.SetKeyboardText("リク", true, false);
			Assert.True(shown("名前 : リク"));
			key(KeyCode.DownArrow, 2);
			key(KeyCode.Return);
			Assert.True(shown("「リク」を作成しますか？"));
			key(KeyCode.Return);
			Assert.True(shown("「リク」を作成しました"));
			lock (m_account)
				Assert.Contains(m_account.characters, c => c.name == "リク" && c.sex == 1);
			key(KeyCode.Return);
			// A free account meets the membership prompt after creating, as after selecting in the
			// first test.
			Assert.True(shown("続けて遊ぶには会員登録が必要です"));
			key(KeyCode.RightArrow);
			key(KeyCode.Return);
			waitList("リク");
		}

		// From the list, the first free slot's create screen, its name row and the name typed.
		private void enterNewName(string name)
		{
			boot();
			waitList("リオ");
			tap(630, 324);
			tap(640, 438);
			key(KeyCode.DownArrow, 5);
			key(KeyCode.Return);
			EngineHost.SetKeyboardText(name, true, false);
		}

		[Fact]
		public void AMemberStartsWithTheCharacterJustCreatedOverTheList()
		{
			// COURSE_FLAG_315 is set before boot so the login sees a member, and the membership
			// prompt does not come up.
			lock (m_account)
				m_account.setCourseFlags(GameDataSet.COURSE_FLAG_315);
			enterNewName("リク");
			Assert.True(shown("名前 : リク"));
			key(KeyCode.DownArrow, 2);
			// The first Return presses the create button, the second confirms the question.
			key(KeyCode.Return, 2);
			Assert.True(shown("「リク」を作成しました"));
			key(KeyCode.Return);
			// A member goes straight on to start the new character, while the server name stays
			// drawn.
			Assert.True(run(() => m_mode.getModeChrsel() == ModeCharaSel2.CHRSEL_MODE.SELECT_WAIT));
			Assert.True(drawn("ワールド2"));
		}

		[Fact]
		public void ALongNameIsCutWithoutSplittingACharacter()
		{
			// Seven kana and an emoji, which is a surrogate pair in UTF-16; the expected name
			// keeps the kana and drops the emoji whole.
			enterNewName("あいうえおかき😀");
			Assert.True(shown("名前 : あいうえおかき"));
		}

		[Fact]
		public void DeleteGoesThroughFourConfirmations()
		{
			lock (m_account)
				m_account.characters.RemoveAt(1);
			boot();
			waitList("リオ");
			// The bottom-left button starts deletion of the selected character.
			tap(80, 440);
			Assert.True(shown("リオ(ファイター Lv1)を削除します。よろしいですか？"));
			key(KeyCode.LeftArrow);
			key(KeyCode.Return);
			Assert.True(shown("リオ(ファイター Lv1)を削除しますか？"));
			// 同意の印が無い間は「はい」でも先へ進まない
			key(KeyCode.LeftArrow);
			key(KeyCode.Return);
			Assert.Equal(ModeCharaSel2.CHRSEL_MODE.DELETE_CONFIRM2, m_mode.getModeChrsel());
			Assert.True(drawn("CHECKBOX_ON"));
			// After UpArrow the check mark is drawn, and Return then goes on to the third
			// question.
			key(KeyCode.UpArrow);
			Assert.True(shown("CHECKBOX_CHECK"));
			key(KeyCode.Return);
			Assert.True(shown("本当にリオ(ファイター Lv1)を削除しますか？"));
			key(KeyCode.LeftArrow);
			key(KeyCode.Return);
			// The character is still on the account here (asserted next); it goes only after the
			// choice below.
			Assert.True(shown("あと15秒で閉じます") || drawn("あと14秒で閉じます"));
			lock (m_account)
				Assert.Single(m_account.characters);
			// RightArrow and Return pick the second button here, and only that choice removes the
			// character on the server.
			key(KeyCode.RightArrow);
			key(KeyCode.Return);
			Assert.True(shown("「リオ」を削除しました"));
			lock (m_account)
				Assert.Empty(m_account.characters);
			key(KeyCode.Return);
			// 一覧を取り直すとキャラがいないので新規ゲーム画面
			Assert.True(run(() => m_mode.getModeChrsel() == ModeCharaSel2.CHRSEL_MODE.SELECT_NEWGAME && drawn("はじめから")));
		}

		[Fact]
		public void TheSecondCharacterMustBeRenamedAndATakenNameIsRefused()
		{
			boot();
			// The first name belongs to the other character and is refused; the second is
			// accepted, and the loop comes back to the list for each.
			foreach (string name in new[] { "リオ", "ミオ" })
			{
				waitList("ミナ");
				// The second row is the character that has to be renamed before it can be used.
				tap(630, 272);
				tap(640, 438);
				Assert.True(shown("名前の変更が必要です。新しい名前を入力してください"));
				key(KeyCode.Return);
				EngineHost.SetKeyboardText(name, true, false);
				Assert.True(shown("「" + name + "」に名前を変更しますか？"));
				key(KeyCode.Return);
				Assert.True(shown(name == "リオ" ? "名前を変更できませんでした" : "「ミオ」に名前を変更しました"));
				key(KeyCode.Return);
			}
			waitList("ミオ");
			lock (m_account)
				Assert.Equal("ミオ", m_account.characters[1].name);
		}

		[Fact]
		public void AMemberSelectsACharacterAndReachesTheZoneLogin()
		{
			int id;
			lock (m_account)
			{
				m_account.setCourseFlags(GameDataSet.COURSE_FLAG_315);
				// The id is read under the lock before boot, so the later asserts compare against
				// the account as it was.
				id = m_account.characters[0].id;
			}
			// With "s01" stored as the last server, the member stays on it and reaches the zone
			// login for zone 2001.
			boot("s01");
			waitList("リオ");
			key(KeyCode.Return);
			// Either mode is accepted, since frames keep running and the game may be past the zone
			// login when checked.
			Assert.True(run(() => m_gds.getGameMode() == GameDataSet.GAMEMODE.ZONELOGIN || m_gds.getGameMode() == GameDataSet.GAMEMODE.MAIN));
			Assert.Equal(id, m_gds.m_myCharacterId);
			Assert.Equal(2001, m_gds.m_toZoneId);
			lock (m_account)
				Assert.Equal(id, m_account.lastPlayedCharacterId);
		}

		[Fact]
		public void AMemberOnAnotherGameServerLogsInThereAndReachesTheGameMain()
		{
			lock (m_account)
				m_account.setCourseFlags(GameDataSet.COURSE_FLAG_315);
			boot();
			waitList("リオ");
			key(KeyCode.Return);
			Assert.True(run(() => m_gds.getGameMode() == GameDataSet.GAMEMODE.MAIN && drawn("アイテム")));
			// Without a stored server the member goes to game server 2 and the automatic
			// connection is up.
			Assert.Equal(2, m_gds.m_gsId);
			Assert.True(((AutoConnect)InstanceManager.getInstance().getInstance(INSTANCEID.AUTO_CONNECT)).isConnected());
		}

		[Fact]
		public void AMemberRestartedWithTheStoredDataStartsTheGame()
		{
			lock (m_account)
				m_account.setCourseFlags(GameDataSet.COURSE_FLAG_315);
			boot();
			waitList("リオ");
			// The second boot resets the engine and registry and starts again with the data stored
			// by the first.
			boot();
			waitList("リオ");
			key(KeyCode.Return);
			Assert.True(run(() => m_gds.getGameMode() == GameDataSet.GAMEMODE.MAIN));
		}

		[Fact]
		public void ServerIsChosenFromTheList()
		{
			boot();
			waitList("ワールド2");
			// The tap at the top right opens the server list; one row down and Return choose the
			// first world.
			tap(630, 98);
			Assert.True(shown("ワールド1"));
			Assert.Equal(ModeCharaSel2.CHRSEL_MODE.SERVER_LIST_SELECT, m_mode.getModeChrsel());
			key(KeyCode.DownArrow);
			key(KeyCode.Return);
			waitList("ワールド1");
			Assert.Equal("ワールド1", GameDataSet.m_GameServerName.ToString());
			// Choosing a server saves it as the last server and records a server-select action on
			// the account.
			Assert.Equal("s01", PlayerPrefs.GetString("option.lastServerSelected"));
			lock (m_account)
				Assert.Contains(m_account.actions, a => a.type == GameDataSet.ACCOUNT_ACTION_TYPE_SERVER_SELECT);
		}

		[Fact]
		public void TheServerListClosesWithNoRowChosenAndTheGuildListsArrowsFollowItsScroll()
		{
			lock (m_account)
				m_account.setCourseFlags(GameDataSet.COURSE_FLAG_315);
			boot();
			waitList("ワールド2");
			tap(630, 98);
			Assert.True(shown("ワールド1"));
			for (int i = 0; i < 10; i++)
				EngineHost.Step(FRAME);		// the window's opening (0.25 s)
			// A tap away from the rows closes the list, and the server drawn afterwards is still
			// the second world.
			tap(400, 333);
			waitList("ワールド2");
			key(KeyCode.Return);
			Assert.True(run(() => m_gds.getGameMode() == GameDataSet.GAMEMODE.MAIN && drawn("アイテム")));
			// Opens the guild list; at the top only the down arrow is drawn, and after twelve
			// downs only the up arrow.
			tap(690, 76);
			Assert.True(shown("星降る騎士団"));
			Assert.True(drawn("MAIN_ARROW_DOWN") && !drawn("MAIN_ARROW_UP"));
			key(KeyCode.DownArrow, 12);
			Assert.True(drawn("MAIN_ARROW_UP") && !drawn("MAIN_ARROW_DOWN"));
		}

		[Fact]
		public void ARefusedLoginShowsTheAccountErrorAndGoesBackToTheSelectScreen()
		{
			m_server.setCommand(GameServer.Protocol.CL_LOGIN_REQUEST, (s, r) => {
				s.send(GameServer.Protocol.SV_LOGIN_REQUEST_RESULT_OK, new GameServer.WireWriter().writeInt32(-1).writeString("refused").writeString("").writeInt32(0).writeInt32(0));
				s.close();
			});
			boot();
			Assert.True(shown("このアカウントは使えません"));
			Assert.Equal(ModeCharaSel2.CHRSEL_MODE.ERROR, m_mode.getModeChrsel());
			key(KeyCode.Return);
			// After the error the select screen comes back with the reload button drawn.
			Assert.True(run(() => m_mode.getModeChrsel() == ModeCharaSel2.CHRSEL_MODE.SELECT && drawn("BTN_CHARA_RELOAD")));
		}
	}
}

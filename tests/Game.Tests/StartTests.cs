using System.Collections.Generic;
using mainMode;
using misaRex;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		internal class RecordingMode : IMainMode
		{
			public readonly List<string> calls = new List<string>();
			public void cleanUp() { calls.Add("cleanUp"); }
			public void start() { calls.Add("start"); }
			public void keyEventProceed() { calls.Add("key"); }
			public void proceed() { calls.Add("proceed"); }
			public void draw() { calls.Add("draw"); }
		}

		private class RecordingLayer : IExclusiveLayer
		{
			public readonly List<string> calls = new List<string>();
			public bool open;
			public bool stayOpen = true;
			public void cleanup() { calls.Add("cleanup"); }
			public wrap.String getTypeName() { return new wrap.String("test"); }
			public bool isOpenLayer() { return open; }
			public bool openLayer(int param) { calls.Add("open " + param); open = true; return true; }
			public void closeLayer() { calls.Add("close"); open = false; }
			public void exitLayer() { calls.Add("exit"); }
			public bool keyEventProceed(util.MultiKeyInput mkeyInput) { calls.Add("key"); return open; }
			public bool proceed(float oneFrameSpeed) { calls.Add("proceed"); return stayOpen; }
			public bool isReturnMenu() { return false; }
			public void draw(drawLib.Graphics g) { calls.Add("draw"); }
			public void rotateSetting() { }
		}

		internal static GameDataSet Boot(IMainMode charaSel)
		{
			EngineHost.Reset();
			InstanceManager.getInstance().clear();
			new GameObject("GameMain").AddComponent<GameMain>();
			InstanceManager.getInstance().setInstance(INSTANCEID.GAMEMODE_CHARASEL2, charaSel);
			return (GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET);
		}

		[Fact]
		public void GameMainEntersCharacterSelectThenRunsItEachFrame()
		{
			RecordingMode mode = new RecordingMode();
			GameDataSet gds = Boot(mode);
			EngineHost.Step(1f / 30f);
			EngineHost.Step(1f / 30f);
			Assert.Equal(new[] { "cleanUp", "start", "key", "proceed", "draw", "key", "proceed", "draw" }, mode.calls);
			Assert.Equal(GameDataSet.GAMEMODE.CHARASEL2, gds.getGameMode());
		}

		[Fact]
		public void TitleModeLeadsBackIntoCharacterSelect()
		{
			RecordingMode mode = new RecordingMode();
			GameDataSet gds = Boot(mode);
			EngineHost.Step(1f / 30f);
			gds.setGameMode(GameDataSet.GAMEMODE.GRAPHICTITLE, "test");
			mode.calls.Clear();
			EngineHost.Step(1f / 30f);
			Assert.Equal(GameDataSet.GAMEMODE.GRAPHICTITLE, gds.getGameMode());
			Assert.Empty(mode.calls);
			EngineHost.Step(1f / 30f);
			Assert.Equal(GameDataSet.GAMEMODE.CHARASEL2, gds.getGameMode());
			Assert.Equal(new[] { "cleanUp", "start", "key", "proceed", "draw" }, mode.calls);
		}

		[Fact]
		public void ExclusiveLayerRunsUntilItClosesItself()
		{
			GameDataSet gds = Boot(new RecordingMode());
			RecordingLayer layer = new RecordingLayer();
			gds.changeExclusiveLayer(layer, GameDataSet.CTRLMODE_ITEM_WINDOW, true, 5);
			Assert.Equal(GameDataSet.CTRLMODE_ITEM_WINDOW, gds.getControlMode());
			EngineHost.Step(1f / 30f);
			Assert.Same(layer, gds.getExclusiveLayer());
			layer.stayOpen = false;
			EngineHost.Step(1f / 30f);
			Assert.Null(gds.getExclusiveLayer());
			Assert.Equal(GameDataSet.CTRLMODE_NORMAL, gds.getControlMode());
			Assert.Equal(new[] { "cleanup", "open 5", "key", "proceed", "draw", "key", "proceed", "close", "exit" }, layer.calls);
		}

		[Fact]
		public void KeysFireOnceOnPressAndRepeatWhileHeld()
		{
			GameDataSet gds = Boot(new RecordingMode());
			util.MultiKeyInput mki = gds.m_multiKeyInput;
			EngineHost.SetKey(KeyCode.DownArrow, true);
			EngineHost.Step(1f / 30f);
			Assert.True(mki.oneCheckKey(util.InputManager.KeyCode.DOWNARROW));
			Assert.True(mki.repeatCheckKey(util.InputManager.KeyCode.DOWN));
			int repeats = 0;
			for (int i = 0; i < 30; i++)
			{
				EngineHost.Step(1f / 30f);
				Assert.False(mki.oneCheckKey(util.InputManager.KeyCode.DOWN));
				repeats += mki.repeatCheckKey(util.InputManager.KeyCode.DOWN) ? 1 : 0;
			}
			Assert.InRange(repeats, 2, 5);
			EngineHost.SetKey(KeyCode.DownArrow, false);
			EngineHost.Step(1f / 30f);
			Assert.False(mki.repeatCheckKey(util.InputManager.KeyCode.DOWN));
		}
	}
}

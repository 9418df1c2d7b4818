using System.Collections.Generic;
using drawLib;
using miveVan;
using UnityEngine;
using util;
using Xunit;
using WString = wrap.String;

namespace Game.Tests
{
	// The 2D UI layer on a 480x800 screen (virtual and screen pixels coincide), driven frame by frame through the engine stand-in.
	public class DrawLibTests
	{
		readonly MultiKeyInput m_key = new MultiKeyInput();

		public DrawLibTests()
		{
			EngineHost.Reset();
			Screen.SetResolution(480, 800, false);
			ResolutionSetting.RotateScreenCheck();
			GuiManager.instance();
			Frame();
		}

		// One frame: the engine applies queued input and renders, then the game's input layer reads it.
		void Frame()
		{
			EngineHost.Step(1f / 60f);
			m_key.update();
		}

		void Touch(float x, float y, bool down)
		{
			EngineHost.SetMouse(x, Screen.height - y, down);
			Frame();
		}

		// Presses a key for one frame, in which the dialog reads its input.
		void Press(UI_MessageDialog dlg, KeyCode key)
		{
			EngineHost.SetKey(key, true);
			Frame();
			dlg.KeyInput(m_key);
			EngineHost.SetKey(key, false);
			Frame();
		}

		static List<DrawCommand> Texts()
		{
			return EngineHost.DrawList.FindAll(c => c.kind == "text");
		}

		static UI_MessageDialog YesNo(string question)
		{
			var dlg = new UI_MessageDialog();
			dlg.Clear((int)UI_MessageDialog.Attribute.PLAIN);
			dlg.SetCustomSelect(true);
			dlg.SetButtonText(0, new WString("Yes"));
			dlg.SetButtonText(1, new WString("No"));
			dlg.SetString(new WString(question));
			dlg.SetSelectIndex(0);
			dlg.SetCalcSize(null, 0, 0);
			dlg.setCenterPos();
			dlg.Open();
			return dlg;
		}

		// Draws the dialog for one frame and returns where the engine saw its texts.
		DrawCommand[] DrawDialog(UI_MessageDialog dlg, params string[] texts)
		{
			dlg.Draw(new drawLib.Graphics(), false, wl3d.Utilwl3d.DISPLAY_COFS_X, wl3d.Utilwl3d.DISPLAY_COFS_Y);
			EngineHost.Step(1f / 60f);
			return System.Array.ConvertAll(texts, t => Texts().Find(c => c.text == t));
		}

		[Fact]
		public void DialogDrawsItsFrameTextAndButtonsIntoTheEngine()
		{
			UI_MessageDialog dlg = YesNo("Save the game?");
			DrawCommand[] seen = DrawDialog(dlg, "Save the game?", "Yes", "No");

			foreach (DrawCommand c in seen) Assert.NotNull(c);
			int frame = EngineHost.DrawList.FindIndex(c => c.kind == "fill");
			Assert.True(frame >= 0 && frame < EngineHost.DrawList.IndexOf(seen[0]), "the frame is drawn under the text");
			// Centred on the 480x800 screen, text above the buttons, buttons left to right.
			Assert.Equal(dlg.GetPosX(), (480 - dlg.GetSizeWidth()) / 2);
			foreach (DrawCommand c in seen) {
				Assert.InRange(c.x, dlg.GetPosX(), dlg.GetPosX() + dlg.GetSizeWidth());
				Assert.InRange(c.y, dlg.GetPosY(), dlg.GetPosY() + dlg.GetSizeHeight());
			}
			Assert.True(seen[0].y < seen[1].y);
			Assert.True(seen[1].x < seen[2].x);
			Assert.Equal(seen[1].y, seen[2].y);

			// Drawn things last one frame; a closed dialog draws nothing.
			dlg.Close();
			Assert.All(DrawDialog(dlg, "Save the game?", "Yes", "No"), Assert.Null);
		}

		[Fact]
		public void DialogButtonsAreChosenByTouchAndByKeys()
		{
			// Touch: pressing selects the button under the finger, releasing on it decides and closes.
			UI_MessageDialog dlg = YesNo("Quit?");
			DrawCommand no = DrawDialog(dlg, "No")[0];
			Touch(no.x + no.w / 2, no.y + no.h / 2, true);
			dlg.KeyInput(m_key);
			Assert.True(dlg.IsOpen());
			Assert.Equal(1, dlg.GetSelectIndex());
			Touch(no.x + no.w / 2, no.y + no.h / 2, false);
			dlg.KeyInput(m_key);
			Assert.False(dlg.IsOpen());
			Assert.Equal(1, dlg.GetSelectIndex());

			// A release elsewhere than where the touch began decides nothing.
			dlg = YesNo("Quit?");
			DrawCommand yes = DrawDialog(dlg, "Yes")[0];
			Touch(yes.x + yes.w / 2, yes.y + yes.h / 2, true);
			Touch(yes.x + yes.w / 2, yes.y + 300, true);
			Touch(yes.x + yes.w / 2, yes.y + 300, false);
			dlg.KeyInput(m_key);
			Assert.True(dlg.IsOpen());

			// Keys: right moves to the second button, left back, select decides.
			Press(dlg, KeyCode.RightArrow);
			Assert.Equal(1, dlg.GetSelectIndex());
			Press(dlg, KeyCode.LeftArrow);
			Assert.Equal(0, dlg.GetSelectIndex());
			Assert.True(dlg.IsOpen());
			Press(dlg, KeyCode.Return);
			Assert.False(dlg.IsOpen());
			Assert.Equal(0, dlg.GetSelectIndex());

			// Back chooses the last button.
			dlg = YesNo("Quit?");
			Press(dlg, KeyCode.Escape);
			Assert.False(dlg.IsOpen());
			Assert.Equal(1, dlg.GetSelectIndex());
		}

		[Fact]
		public void DialogSelectListMovesVerticallyAndBackCancels()
		{
			var dlg = new UI_MessageDialog();
			dlg.Clear((int)UI_MessageDialog.Attribute.PLAIN);
			dlg.SetSelectValue(new WString[] { new WString("Chat"), new WString("Log"), new WString("Guild A") }, true, 0);
			dlg.Open();
			DrawCommand[] seen = DrawDialog(dlg, "Guild A", "Chat", "Log");
			Assert.True(seen[0].y < seen[1].y && seen[1].y < seen[2].y, "title, then the rows from top to bottom");

			Press(dlg, KeyCode.DownArrow);
			Press(dlg, KeyCode.DownArrow);
			Assert.Equal(1, dlg.GetSelectIndex());
			Press(dlg, KeyCode.UpArrow);
			Assert.Equal(0, dlg.GetSelectIndex());
			Press(dlg, KeyCode.Escape);
			Assert.False(dlg.IsOpen());
			Assert.Equal(-1, dlg.GetSelectIndex());
		}

		static ListSlide List(int rows)
		{
			// Rows of 50 px with 10 px between them in a 300 px high area at y 100: five rows fit.
			var list = new ListSlide();
			list.setup(new LayoutObject(), rows, 1);
			list.areaSet(0, 100, 300, 300, 300, 50);
			list.spaceSet(10);
			list.clickSet(10, 0);
			return list;
		}

		void Drag(ListSlide list, params int[] ys)
		{
			foreach (int y in ys) {
				Touch(150, y, true);
				list.drawArrowUD(0, 0, 0);
			}
		}

		[Fact]
		public void ListSliderShowsTheRowsInsideItsAreaWhileScrolling()
		{
			ListSlide list = List(20);
			list.drawArrowUD(0, 0, 0);
			Assert.Equal(0, list.m_listSliderUD.counter);
			Assert.Equal(5, list.m_listSliderUD.disp_end);

			// Dragging up by 30 px brings the top of row 5 in while row 0 is still partly visible.
			Drag(list, 300, 285, 270);
			Assert.Equal(0, list.m_listSliderUD.counter);
			Assert.Equal(6, list.m_listSliderUD.disp_end);

			// At 50 px row 0 has left; released there, the list settles on row 1 at the top.
			Drag(list, 250, 250);
			Assert.Equal(1, list.m_listSliderUD.counter);
			Assert.Equal(6, list.m_listSliderUD.disp_end);
			Touch(150, 250, false);
			for (int i = 0; i < 60; i++) {
				Frame();
				list.drawArrowUD(0, 0, 0);
			}
			Assert.Equal(1, list.m_listSliderUD.counter);
			Assert.Equal(5 + 1, list.m_listSliderUD.disp_end);

			// Dragging far past the end of an 8-row list stops at its last five rows.
			list = List(8);
			Drag(list, 380, 340, 300, 260, 220, 180, 140, 110);
			Assert.Equal(3, list.m_listSliderUD.counter);
			Assert.Equal(8, list.m_listSliderUD.disp_end);
		}

		[Fact]
		public void FormatTextColoursAndBreaksLines()
		{
			var ft = new FormatText();
			Assert.True(ft.empty());
			ft.setText(new WString("@cE5BE71Level:@cdefault 12@nSex:@cff0000 male"));
			int white = drawLib.Graphics.getColorOfRGB(255, 255, 255);
			ft.draw(GuiManager.defaultFont, white, 10, 20, 400, 200, 1, 0, 1f, 0, 0, -1, false, false, false, false, 0);
			EngineHost.Step(1f / 60f);

			string[] parts = { "Level:", " 12", "Sex:", " male" };
			List<DrawCommand> t = Texts().FindAll(c => System.Array.IndexOf(parts, c.text) >= 0);
			Assert.Equal(parts, t.ConvertAll(c => c.text).ToArray());
			Assert.Equal(new Color(0xE5 / 255f, 0xBE / 255f, 0x71 / 255f, 1f), t[0].color);
			Assert.Equal(Color.white, t[1].color);
			Assert.Equal(Color.white, t[2].color);
			Assert.Equal(new Color(1f, 0f, 0f, 1f), t[3].color);
			// "Level:" is six half-width letters of 10 px; the second line starts one line (20 px + 1) lower.
			Assert.Equal(10f, t[0].x);
			Assert.Equal(70f, t[1].x);
			Assert.Equal(t[0].y, t[1].y);
			Assert.Equal(10f, t[2].x);
			Assert.Equal(t[0].y + 21f, t[2].y);

			// A line wider than the box wraps, and empty() follows clear().
			ft.setText(new WString("abcdefghij"));
			ft.draw(GuiManager.defaultFont, white, 0, 0, 50, -1, 0, 0, 1f, 0, 0, -1, false, false, false, false, 0);
			EngineHost.Step(1f / 60f);
			Assert.Equal(new[] { "abcde", "fghij" }, Texts().FindAll(c => c.text.StartsWith("abc") || c.text.StartsWith("fgh")).ConvertAll(c => c.text).ToArray());
			ft.clear();
			Assert.True(ft.empty());
		}

		[Fact]
		public void ReplaceStringFillsEveryPlaceholder()
		{
			WString msg = new WString("<NAME>(<CLASS> Lv<LEVEL>) <NAME>");
			msg = wl3d.Utilwl3d.replaceString(msg, "<NAME>", "Aki");
			msg = wl3d.Utilwl3d.replaceString(msg, new WString("<CLASS>"), new WString("Mage"));
			msg = wl3d.Utilwl3d.replaceString(msg, "<LEVEL>", "" + 12);
			Assert.Equal("Aki(Mage Lv12) Aki", msg.ToString());
			Assert.Equal("Aki", wl3d.Utilwl3d.replaceString(new WString("Aki"), "<X>", "y").ToString());
			Assert.Equal("ab", wl3d.Utilwl3d.replaceString(new WString("a<X>b"), "<X>", null).ToString());
		}
	}
}

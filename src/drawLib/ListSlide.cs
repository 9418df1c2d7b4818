/*
 * Runs a vertically scrolling grid list. setup, areaSet and spaceSet fix the item count, columns,
 * area and cell size. Each draw call first runs update, at most once per input frame. update reads
 * the touch on the area, scrolls by drag, coasts and then snaps to a row boundary after release,
 * clamps the scroll, and recomputes the visible index range. The draw helpers place images and
 * text relative to a cell's top-left through rowPos, with the parent pushed and m_pri added as
 * base priority. When m_MoveToAlphaZeroType is nonzero, cells crossing the area edge fade. A
 * release without a drag selects the cell under the point.
 */
using miveVan;
using UnityEngine;

namespace drawLib
{
	/// <summary>
	/// 縦にスクロールする升目のリスト. setup の親の中の矩形 (areaSet) に、幅 ow 高さ oh の升を columns 列で並べる.
	/// </summary>
	// ドラッグでスクロールし (離すと滑って行にそろう)、タップで行を選ぶ. m_listSliderUD は今見えている範囲.
	// 描画関数は行の左上からの位置で描き、範囲外の行は描かない.
	public class ListSlide
	{
		public class SliderUD
		{
			public int counter;		// 見えている最初の升
			public int disp_end;	// 見えている最後の升の次
		}

		/// <summary>
		/// Coasting deceleration in virtual units per second per second. For example, a 600 units/s
		/// flick stops after 0.5 s.
		/// </summary>
		private const float DECEL = 1200f;
		/// <summary>
		/// Offset added to the pri of the subImageDraw calls.
		/// </summary>
		private const int SUB_PRIORITY = 50;

		public int m_MoveToAlphaZeroType;	// 1: 範囲の端で薄くする
		public SliderUD m_listSliderUD = new SliderUD();
		private LayoutObject m_parent;
		private int m_count;
		private int m_columns = 1;
		private int m_ax, m_ay, m_aw = 300, m_ah = 300, m_ow = 300, m_oh = 50;
		private int m_space;
		private int m_clickRange = 40;
		private int m_pri;
		private int[] m_btnX = new int[2];
		private int[] m_btnY = new int[2];
		private bool[] m_btnShow = { false, false };
		/// <summary>
		/// How far, in the parent's units, the content is shifted up. After each update it is kept
		/// within 0 to maxScroll().
		/// </summary>
		private float m_scroll;
		/// <summary>
		/// Scroll speed in units per second. It is set from the last drag step and drives coasting
		/// after release.
		/// </summary>
		private float m_speed;
		private bool m_drag;
		private float m_lastY;
		/// <summary>
		/// Index of the last tapped cell. It is -1 after setup or after a tap that hits no visible
		/// cell.
		/// </summary>
		private int m_select = -1;
		/// <summary>
		/// InputUnity.Frame of the last update, so several draw calls in one frame scroll only
		/// once.
		/// </summary>
		private int m_frame = -1;
		public bool m_touchLock;	// 上に持ち主の知らせがある間はタッチを見ない (選択もスクロールも変えない)

		// タップとみなす動きの幅と、描画の priority
		public void clickSet(int range, int pri)
		{
			m_clickRange = range;
			m_pri = pri;
		}

		public void setup(LayoutObject parent, int count, int columns)
		{
			m_parent = parent;
			m_count = count;
			// A column count below 1 is raised to 1, keeping the divisions in maxScroll and rowPos
			// nonzero.
			m_columns = Mathf.Max(1, columns);
			m_scroll = 0f;
			m_speed = 0f;
			m_select = -1;
			updateRange();
		}

		// リストの矩形 (x, y, w, h) と升の大きさ (ow, oh)
		public void areaSet(int x, int y, int w, int h, int ow, int oh)
		{
			m_ax = x; m_ay = y; m_aw = w; m_ah = h; m_ow = ow; m_oh = oh;
			updateRange();
		}

		public void spaceSet(int space)
		{
			m_space = space;
			updateRange();
		}

		// 上 (0) / 下 (1) の矢印の位置 (リストの左上から)
		public void buttonSetPos(int idx, int x, int y, bool show, bool enable)
		{
			m_btnX[idx] = x;
			m_btnY[idx] = y;
			m_btnShow[idx] = show && enable;
		}

		public int objectNum()
		{
			return m_count;
		}

		//----------------------------------------------------------------
		// スクロール

		private float lineH() { return m_oh + m_space; }

		private float maxScroll()
		{
			// Rows are rounded up, so 7 items in 3 columns make 3 rows. With oh 50, space 10, ah
			// 300 and 10 rows, the limit is 10*60-10-300 = 290. A list that fits gives 0.
			int lines = (m_count + m_columns - 1) / m_columns;
			return Mathf.Max(0f, lines * lineH() - m_space - m_ah);
		}

		private void updateRange()
		{
			// 行 i は [i * lh, i * lh + oh) にあり、[scroll, scroll + ah) と重なれば見える
			float lh = Mathf.Max(1f, lineH());
			// Example with lh 60, oh 50, scroll 70 and ah 300: first = floor(20/60)+1 = 1 and end
			// = ceil(370/60) = 7. So rows 1 to 6 show, as cells 1*columns up to 7*columns, capped
			// at the count.
			int first = Mathf.Max(0, Mathf.FloorToInt((m_scroll - m_oh) / lh) + 1);
			int end = Mathf.CeilToInt((m_scroll + m_ah) / lh);
			m_listSliderUD.counter = Mathf.Min(m_count, first * m_columns);
			m_listSliderUD.disp_end = Mathf.Min(m_count, end * m_columns);
		}

		private void world(out float x, out float y, out float sx, out float sy)
		{
			x = 0f; y = 0f; sx = 1f; sy = 1f;
			// Without a parent the identity transform is used, so the area rectangle stays in
			// virtual-screen units.
			if (m_parent != null) m_parent.world(out x, out y, out sx, out sy);
		}

		// 1 回の入力につき 1 度、タッチとスクロールを進める
		private void update()
		{
			if (m_frame == InputUnity.Frame) return;
			m_frame = InputUnity.Frame;
			float px, py, sx, sy;
			world(out px, out py, out sx, out sy);
			// When locked, state 0 ends any drag through the last branch. Coasting and snapping
			// still run below.
			int st = m_touchLock ? 0 : TouchRect.hitState(px + m_ax * sx, py + m_ay * sy, m_aw * sx, m_ah * sy);
			// The touch Y is converted into the parent's local units so it compares with m_ay and
			// the row positions.
			float ty = (LayoutObject.toVirtualY(InputUnity.PointY) - py) / sy;
			float dt = Time.deltaTime;
			if (st == 1) {
				m_lastY = ty;
				m_speed = 0f;
				m_drag = false;
			} else if (st == 2 || st == 3) {
				// A drag begins only once the point is more than m_clickRange from the press.
				// Before that, movement does not scroll, and a release counts as a tap.
				if (!m_drag && Mathf.Abs(ty - (LayoutObject.toVirtualY(InputUnity.StartY) - py) / sy) > m_clickRange) m_drag = true;
				if (m_drag) {
					// The content follows the finger: moving up 20 units raises m_scroll by 20.
					// The speed becomes that step divided by the frame time.
					m_scroll -= ty - m_lastY;
					m_speed = (dt > 0f) ? -(ty - m_lastY) / dt : 0f;
				}
				m_lastY = ty;
			} else if (st == 4) {
				if (!m_drag) {
					float tx = (LayoutObject.toVirtualX(InputUnity.PointX) - px) / sx;
					m_select = objectAt(tx, ty);
				}
				m_drag = false;
			} else {
				m_drag = false;
			}
			if (!m_drag) {
				// Above 1 unit/s the list coasts and slows by DECEL*dt. Otherwise it eases toward
				// the nearest row boundary by 12*dt of the gap per frame (all of it once dt
				// reaches 1/12) and jumps there within half a unit.
				if (Mathf.Abs(m_speed) > 1f) {
					m_scroll += m_speed * dt;
					float dec = DECEL * dt;
					m_speed = (Mathf.Abs(m_speed) <= dec) ? 0f : m_speed - Mathf.Sign(m_speed) * dec;
				} else {
					m_speed = 0f;
					// Example: with lh 60 and scroll 100, the target is round(1.67)*60 = 120.
					float target = Mathf.Round(m_scroll / Mathf.Max(1f, lineH())) * lineH();
					m_scroll += (target - m_scroll) * Mathf.Min(1f, dt * 12f);
					if (Mathf.Abs(target - m_scroll) < 0.5f) m_scroll = target;
				}
			}
			// The range is recomputed after clamping, so counter and disp_end match the final
			// position.
			m_scroll = Mathf.Clamp(m_scroll, 0f, maxScroll());
			updateRange();
		}

		// 親の座標 (x, y) にある升. 無ければ -1
		private int objectAt(float x, float y)
		{
			for (int i = m_listSliderUD.counter; i < m_listSliderUD.disp_end; i++) {
				float rx, ry;
				rowPos(i, out rx, out ry);
				// Only visible cells are tested, and the point must also be inside the list area,
				// so a partly hidden cell is hit only on its shown part.
				if (x >= rx && x < rx + m_ow && y >= ry && y < ry + m_oh && y >= m_ay && y < m_ay + m_ah) return i;
			}
			return -1;
		}

		private void rowPos(int i, out float x, out float y)
		{
			// Cell i sits at column i % columns and row i / columns. For example, with 2 columns,
			// ow 100 and space 10, cell 3 is at m_ax+110 in row 1.
			x = m_ax + (i % m_columns) * (m_ow + m_space);
			y = m_ay + (i / m_columns) * lineH() - m_scroll;
		}

		// 升 row の透明度. 範囲外は 0
		private float rowAlpha(int row)
		{
			if (row < 0 || row >= m_count) return 0f;
			float x, y;
			rowPos(row, out x, out y);
			// over is how far the cell sticks past the top or bottom edge. For example, with oh
			// 50, a cell 20 past the bottom gets alpha 0.6 when fading is on, and 50 or more gives
			// 0.
			float over = Mathf.Max(m_ay - y, y + m_oh - (m_ay + m_ah));
			if (over >= m_oh) return 0f;
			if (over <= 0f || m_MoveToAlphaZeroType == 0) return 1f;
			return 1f - over / m_oh;
		}

		//----------------------------------------------------------------
		// 描画 (升の左上から)

		private T put<T>(int row, T o) where T : LayoutObject
		{
			// Multiplies the alpha the object already has rather than replacing it.
			o.alpha *= rowAlpha(row);
			return o;
		}

		private GuiManPushData begin()
		{
			// update runs before drawing so this frame's scroll is used. Callers must hand the
			// returned data to popSetting.
			update();
			GuiManPushData d = GuiManager.pushParent(m_parent);
			GuiManager.addBasePriority(m_pri);
			return d;
		}

		private SpriteObject image(int row, GuiImageIndex.IMAGE_NO no, int x, int y, int pri)
		{
			float rx, ry;
			rowPos(row, out rx, out ry);
			GuiManPushData d = begin();
			SpriteObject s = put(row, GuiManager.image(no, rx + x, ry + y, 1f, pri, GuiManager.ANC_LT));
			GuiManager.popSetting(d);
			return s;
		}

		public void imageDraw(int row, GuiImageIndex.IMAGE_NO no, int x, int y, int pri)
		{
			image(row, no, x, y, pri);
		}

		// 升の上に重ねる画像
		public void subImageDraw(int row, GuiImageIndex.IMAGE_NO no, int x, int y, int pri)
		{
			image(row, no, x, y, SUB_PRIORITY + pri);
		}

		public void subImageDraw(int sub, int row, GuiImageIndex.IMAGE_NO no, int x, int y, int pri)
		{
			image(row, no, x, y, SUB_PRIORITY + sub + pri);
		}

		// 升のボタン. 選ばれている升は selected の画像
		public void buttonImage(int row, GuiImageIndex.IMAGE_NO normal, GuiImageIndex.IMAGE_NO selected, int x, int y, int pri)
		{
			// Updating before the comparison lets a tap from this frame show the selected image at
			// once.
			update();
			image(row, (row == m_select) ? selected : normal, x, y, pri);
		}

		public void buttonImage(int row, GuiImageIndex.IMAGE_NO normal, GuiImageIndex.IMAGE_NO selected, int x, int y, int w, int h, int pri)
		{
			update();
			float rx, ry;
			rowPos(row, out rx, out ry);
			SpriteObject s = image(row, (row == m_select) ? selected : normal, x, y, pri);
			// The stretch uses the same cell-relative position the image was placed at.
			GuiManager.stretch(s, rx + x, ry + y, w, h);
		}

		public void buttonMsg(int row, wrap.String str, int color, int x, int y, int pri)
		{
			buttonMsg(row, str, color, x, y, GuiManager.ANC_LT, pri, 1f);
		}

		public void buttonMsg(int row, wrap.String str, int color, int x, int y, int anchor, int pri, float scale)
		{
			float rx, ry;
			rowPos(row, out rx, out ry);
			GuiManPushData d = begin();
			put(row, GuiManager.text(str, rx + x, ry + y, scale, pri, anchor, color));
			GuiManager.popSetting(d);
		}

		public int getButtonMsgBBoxWidth(int row, wrap.String str)
		{
			return wl3d.Utilwl3d.FONT_TINY.getBBoxWidth(str);
		}

		public void getButtonRect(int row, ref int x, ref int y, ref int w, ref int h)
		{
			float rx, ry;
			rowPos(row, out rx, out ry);
			// The position is in the parent's units, includes the scroll and is truncated to ints.
			// The size is always the cell size.
			x = (int)rx;
			y = (int)ry;
			w = m_ow;
			h = m_oh;
		}

		// スクロールできる向きの矢印を出す
		public void drawArrowUD(int x, int y, int pri)
		{
			GuiManPushData d = begin();
			float cx = m_ax + m_aw / 2f;
			// The up arrow shows only when scrolled more than half a unit, and the down arrow only
			// when more than half a unit remains. Without buttonSetPos they are centred above and
			// below the area.
			if (m_scroll > 0.5f) {
				GuiImageIndex.IMAGE_NO up = GuiImageIndex.IMAGE_NO.MAIN_ARROW_UP;
				GuiManager.image(up, m_btnShow[0] ? m_ax + m_btnX[0] + x : cx + x, m_btnShow[0] ? m_ay + m_btnY[0] + y : m_ay - GuiImage.getH(up) + y, 1f, pri, m_btnShow[0] ? GuiManager.ANC_LT : GuiManager.ANC_CT);
			}
			if (m_scroll < maxScroll() - 0.5f) {
				GuiImageIndex.IMAGE_NO down = GuiImageIndex.IMAGE_NO.MAIN_ARROW_DOWN;
				GuiManager.image(down, m_btnShow[1] ? m_ax + m_btnX[1] + x : cx + x, m_btnShow[1] ? m_ay + m_btnY[1] + y : m_ay + m_ah + y, 1f, pri, m_btnShow[1] ? GuiManager.ANC_LT : GuiManager.ANC_CT);
			}
			GuiManager.popSetting(d);
		}

		// リストの右 / 左の外側の矢印の所で離したか
		public bool touchArrowR()
		{
			return arrowHit(m_ax + m_aw);
		}

		public bool touchArrowL()
		{
			return arrowHit(m_ax - GuiImage.getW(GuiImageIndex.IMAGE_NO.MAIN_ARROW_RIGHT));
		}

		private bool arrowHit(float ax)
		{
			float px, py, sx, sy;
			world(out px, out py, out sx, out sy);
			int w = GuiImage.getW(GuiImageIndex.IMAGE_NO.MAIN_ARROW_RIGHT);
			int h = GuiImage.getH(GuiImageIndex.IMAGE_NO.MAIN_ARROW_RIGHT);
			// The arrow box is arrow-sized and vertically centred on the area. Only a release
			// inside it (state 4) counts.
			return TouchRect.hitState(px + ax * sx, py + (m_ay + (m_ah - h) / 2f) * sy, w * sx, h * sy) == 4;
		}
	}
}

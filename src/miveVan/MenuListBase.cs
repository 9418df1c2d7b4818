/*
 * Builds a vertical list of RectObject rows under m_Base and scrolls it by a pixel offset
 * m_scroll, where 0 puts row 0 at the top of a window of disp_count rows. Run handles touch (a tap
 * decides, a drag scrolls with inertia) and keys, clamps the offset, snaps it to whole rows when
 * slow and repositions the rows. m_DecideItem is cleared at the start of every Run, so a decision
 * holds until the next Run only.
 */
using System.Collections.Generic;
using UnityEngine;
using util;

namespace miveVan
{
	/// <summary>
	/// 縦スクロールする選択リスト. 行は m_Base の子の RectObject で、m_Base の位置がリストの中心.
	/// </summary>
	// Run を毎フレーム呼ぶと、タッチ (タップで決定・ドラッグでスクロール) とキーを処理する.
	public class MenuListBase
	{
		public class Slider
		{
			public bool canSlide;
			public int count;		// 行数
			public int counter;		// 先頭に見えている行
			public int disp_count;	// 表示行数
		}

		private const float DRAG_START = 10f;
		private const float DECEL = 600f;		// スクロール速度の減り (px/s^2)

		public bool enable = true;
		public LayoutObject m_Base;
		public Slider m_Slider = new Slider();
		public List<object> m_MeuItem = new List<object>();
		public int m_DecideItem = -1;
		public int m_SelectItem = -1;
		public bool m_EnableCheck;
		public int m_RectHeight = 40;	// 行の間隔
		private int m_rectH = 40;		// 行の当たりの高さ
		private int m_width = 200;
		private List<RectObject> m_rows = new List<RectObject>();
		private float m_scroll;			// スクロール量 (px)
		private float m_speed;
		private bool m_drag;
		private float m_lastY;

		public virtual void Reset()
		{
			if (m_Base == null) {
				m_Base = new LayoutObject();
			}
			foreach (RectObject r in m_rows) r.releaseWithChild();
			m_rows.Clear();
			m_MeuItem.Clear();
			m_Slider.count = 0;
			m_Slider.counter = 0;
			m_Slider.canSlide = false;
			m_scroll = 0f;
			m_speed = 0f;
			m_DecideItem = -1;
			m_SelectItem = -1;
		}

		public void SetLayout(drawLib.GuiManager gm)
		{
			gm.addObj(m_Base);
		}

		public void SetPosition(int x, int y)
		{
			m_Base.setPosition(x, y);
		}

		public void SetPriority(int pri)
		{
			m_Base.priority = pri;
		}

		public void SetWidth(int w)
		{
			m_width = w;
		}

		public void SetDispCount(int n)
		{
			m_Slider.disp_count = n;
		}

		// 行の間隔, 行の当たりの高さ, 行間
		public void SetLineHeight(int line, int rect, int space)
		{
			m_RectHeight = line + space;
			m_rectH = rect;
		}

		/// <summary>
		/// Width, hit height and disp_count are read now, so set them before adding rows.
		/// </summary>
		public RectObject AddItem(object item)
		{
			RectObject r = new RectObject();
			r.parent = m_Base;
			r.w = m_width;
			r.h = m_rectH;
			r.m_item = item;
			m_rows.Add(r);
			m_MeuItem.Add(item);
			m_Slider.count = m_MeuItem.Count;
			m_Slider.canSlide = m_Slider.count > m_Slider.disp_count;
			layoutRows();
			return r;
		}

		public virtual void SetDisp()
		{
		}

		public int GetDecideItem()
		{
			return m_DecideItem;
		}

		public int GetSelectingItem()
		{
			return m_SelectItem;
		}

		public int lineGet()
		{
			return m_RectHeight;
		}

		// 速度 (px/s) を与えて滑らせる. 正で下の行へ
		public void speedSet(int speed)
		{
			m_speed = speed;
		}

		public void release()
		{
			if (m_Base != null) m_Base.releaseWithChild();
			m_rows.Clear();
			m_MeuItem.Clear();
		}

		private float maxScroll()
		{
			// Ten rows, four shown and 40 apart give 240.
			return Mathf.Max(0, m_Slider.count - m_Slider.disp_count) * m_RectHeight;
		}

		public void Run()
		{
			float dt = Time.deltaTime;
			m_DecideItem = -1;
			m_EnableCheck = enable;
			if (enable) {
				touchInput();
				keyInput(drawLib.GuiManager.keyInput());
			}
			if (!m_drag) {
				// Slows linearly: speed 900 at dt 0.02 loses 12 and becomes 888; once at or below
				// 1 the list starts snapping.
				if (Mathf.Abs(m_speed) > 1f) {
					m_scroll += m_speed * dt;
					float dec = DECEL * dt;
					m_speed = (Mathf.Abs(m_speed) <= dec) ? 0f : m_speed - Mathf.Sign(m_speed) * dec;
				} else {
					// 止まったら近い行にそろえる
					m_speed = 0f;
					// Eases toward the nearest row: scroll 70 with rows 40 apart targets 80 and
					// closes a fraction 12*dt of the gap each frame, landing exactly once within
					// 0.5.
					float target = Mathf.Round(m_scroll / m_RectHeight) * m_RectHeight;
					m_scroll += (target - m_scroll) * Mathf.Min(1f, dt * 12f);
					if (Mathf.Abs(target - m_scroll) < 0.5f) m_scroll = target;
				}
			}
			float max = maxScroll();
			if (m_scroll < 0f || m_scroll > max) {
				m_scroll = Mathf.Clamp(m_scroll, 0f, max);
				m_speed = 0f;
			}
			layoutRows();
			// 派生クラスの表示 (ボタン・矢印) を今の状態に合わせる
			SetDisp();
		}

		private void touchInput()
		{
			// The hit area is disp_count rows centered on m_Base, using its last drawn world
			// position and scale.
			int st = drawLib.TouchRect.hitState(areaLeft(), areaTop(), m_width * m_Base.m_wsx, m_Slider.disp_count * m_RectHeight * m_Base.m_wsy);
			float ty = LayoutObject.toVirtualY(InputUnity.PointY);
			if (st == 1) {
				m_drag = false;
				m_lastY = ty;
				m_speed = 0f;
			}
			if (st == 2 || st == 3) {
				// A press becomes a drag once the finger has moved more than DRAG_START virtual
				// units from where it went down; until then the row under it is the selection.
				if (!m_drag && Mathf.Abs(ty - LayoutObject.toVirtualY(InputUnity.StartY)) > DRAG_START) {
					m_drag = true;
					m_SelectItem = -1;
				}
				if (m_drag) {
					// Finger movement is divided by the base scale to get list pixels; moving up
					// raises m_scroll, and the per-second speed feeds inertia after release.
					float dy = (ty - m_lastY) / Mathf.Max(0.01f, m_Base.m_wsy);
					m_scroll -= dy;
					m_speed = (Time.deltaTime > 0f) ? -dy / Time.deltaTime : 0f;
				} else {
					m_SelectItem = rowAt(ty);
				}
				m_lastY = ty;
			}
			// A release without a drag decides the row under the finger.
			if (st == 4 && !m_drag) {
				int row = rowAt(ty);
				if (row >= 0) {
					m_SelectItem = row;
					m_DecideItem = row;
				}
			}
			// A drag also ends when the hit state drops to 0, and the kept speed is limited to
			// 1500 per second in either direction.
			if (st == 4 || (st == 0 && m_drag)) {
				m_drag = false;
				m_speed = Mathf.Clamp(m_speed, -1500f, 1500f);
			}
		}

		private void keyInput(MultiKeyInput key)
		{
			if (key == null || m_Slider.count == 0) return;
			int sel = m_SelectItem;
			// With nothing selected, either key selects row 0.
			if (key.repeatCheckKey(InputManager.KeyCode.UP)) sel = (sel <= 0) ? 0 : sel - 1;
			if (key.repeatCheckKey(InputManager.KeyCode.DOWN)) sel = (sel < 0) ? 0 : Mathf.Min(sel + 1, m_Slider.count - 1);
			if (sel != m_SelectItem) {
				m_SelectItem = sel;
				// 選んだ行が見える所までスクロールする
				float top = sel * m_RectHeight;
				// Example: row 6, four shown, 40 apart keeps m_scroll between 120 and 240.
				float bottom = (sel - m_Slider.disp_count + 1) * m_RectHeight;
				if (m_scroll > top) m_scroll = top;
				if (m_scroll < bottom) m_scroll = bottom;
				m_speed = 0f;
			}
			if (key.oneCheckKey(InputManager.KeyCode.SELECT) && m_SelectItem >= 0) {
				m_DecideItem = m_SelectItem;
			}
		}

		private float areaLeft()
		{
			return m_Base.m_wx - m_width * m_Base.m_wsx / 2;
		}

		private float areaTop()
		{
			return m_Base.m_wy - m_Slider.disp_count * m_RectHeight * m_Base.m_wsy / 2;
		}

		// 仮想座標 y にある行. 無ければ -1
		private int rowAt(float vy)
		{
			// Example: base y 400, four rows of 40 and scale 1 put the top at 320; y 370 with
			// scroll 40 gives 90, which is row 2.
			float ly = (vy - areaTop()) / Mathf.Max(0.01f, m_Base.m_wsy) + m_scroll;
			int row = Mathf.FloorToInt(ly / m_RectHeight);
			return (row >= 0 && row < m_Slider.count) ? row : -1;
		}

		// 行を並べ、表示範囲の外の行を隠す (表示ビット 1)
		private void layoutRows()
		{
			float top = -m_Slider.disp_count * m_RectHeight / 2f;
			m_Slider.counter = Mathf.Clamp(Mathf.RoundToInt(m_scroll / m_RectHeight), 0, Mathf.Max(0, m_Slider.count - m_Slider.disp_count));
			for (int i = 0; i < m_rows.Count; i++) {
				// Example: four rows of 40 give top -80; at scroll 0, row 0 sits at -60 and row 4
				// at 100, beyond the 81 limit, so row 4 is hidden.
				float ry = top + (i + 0.5f) * m_RectHeight - m_scroll;
				m_rows[i].setPosition(0, ry);
				bool inside = ry > top - 1f && ry < -top + 1f;
				m_rows[i].setDispFlag(1, inside, false);
			}
		}
	}
}

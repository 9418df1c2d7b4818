/*
 * Forms a tree of 2D nodes whose world position and scale come from composing each parent's,
 * together with the static mapping from the real screen to a fixed-size virtual screen. Every new
 * node starts in the static root list and leaves it when given a parent or released. Animations
 * attached to a node are stepped by runAnimation and drop out when their update returns false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace miveVan
{
	/// <summary>
	/// 2D レイアウトの節点. 座標・scale・priority は親からの相対で、仮想画面 (左上原点) に描く.
	/// </summary>
	// 親の無い生きたオブジェクトは全て描画の根になる.
	public class LayoutObject
	{
		// 仮想画面 (縦 480x800 / 横 800x480) と、実画面を仮想座標で見た大きさ・左上のずれ
		public static int VirtualScrWidth = 480;
		public static int VirtualScrHeight = 800;
		public static int ScreenWidth = 480;
		public static int ScreenHeight = 800;
		public static int AnchorOfsLeft;
		public static int AnchorOfsTop;
		public static float AdjustBaseScale = 1f;
		public static float ScreenScaleY = 1f;
		// 実画面ピクセル / 仮想座標
		internal static float s_pixelScale = 1f;
		/// <summary>
		/// Nodes without a parent; a released node is kept out of it.
		/// </summary>
		internal static List<LayoutObject> s_roots = new List<LayoutObject>();

		public string name = string.Empty;
		public int hidden;			// 0 で表示. setDispFlag のビット
		public float priority;
		public float alpha = 1f;
		public float x;
		public float y;
		public float scale_x = 1f;
		public float scale_y = 1f;

		private LayoutObject m_parent;
		internal List<LayoutObject> m_child = new List<LayoutObject>();
		private List<LayoutAnimation> m_anim;
		internal bool m_frame;		// このフレーム限り ("drawLib" 設定中に描いたもの)
		internal bool m_auto;		// 既定設定で描いたもの. 常駐する親に付くまではこのフレーム限り
		internal bool m_released;
		// 最後に描いた時のワールド座標と倍率
		internal float m_wx, m_wy, m_wsx = 1f, m_wsy = 1f;

		public LayoutObject()
		{
			s_roots.Add(this);
		}

		public LayoutObject(string name) : this()
		{
			this.name = name ?? string.Empty;
		}

		public LayoutObject parent
		{
			get { return m_parent; }
			set {
				// Leaving a parent takes the node off that parent's child list; leaving the root
				// level takes it off the roots.
				if (value == m_parent) return;
				if (m_parent != null) m_parent.m_child.Remove(this); else s_roots.Remove(this);
				m_parent = value;
				if (value != null) {
					value.m_child.Add(this);
					// Attaching to a parent whose chain is not transient makes an automatically
					// drawn node persistent.
					if (m_auto && !value.isTransient()) m_auto = false;
				} else if (!m_released) {
					s_roots.Add(this);
				}
			}
		}

		internal bool isTransient()
		{
			// True if this node or any ancestor is per-frame, auto or released.
			for (LayoutObject o = this; o != null; o = o.m_parent) {
				if (o.m_frame || o.m_auto || o.m_released) return true;
			}
			return false;
		}

		// 画面の向きと大きさから仮想画面を決め直す
		internal static void updateScreen()
		{
			// Example: 1080x1920 portrait gives pixel scale min(2.25, 2.4) = 2.25, ScreenHeight
			// 853 and AnchorOfsTop -(53)/2 = -26, centering the virtual area with 26 spare units
			// above it.
			int sw = Math.Max(1, Screen.width);
			int sh = Math.Max(1, Screen.height);
			bool portrait = sh >= sw;
			VirtualScrWidth = portrait ? 480 : 800;
			VirtualScrHeight = portrait ? 800 : 480;
			s_pixelScale = Math.Min((float)sw / VirtualScrWidth, (float)sh / VirtualScrHeight);
			ScreenWidth = (int)(sw / s_pixelScale);
			ScreenHeight = (int)(sh / s_pixelScale);
			AnchorOfsLeft = -(ScreenWidth - VirtualScrWidth) / 2;
			AnchorOfsTop = -(ScreenHeight - VirtualScrHeight) / 2;
		}

		// 実画面ピクセル (左上原点) → 仮想座標
		internal static float toVirtualX(int px) { return px / s_pixelScale + AnchorOfsLeft; }
		/// <summary>
		/// With that setup, real pixel y 0 maps to virtual y -26.
		/// </summary>
		internal static float toVirtualY(int py) { return py / s_pixelScale + AnchorOfsTop; }

		public static float getCenterPositionX(int w, bool inVirtual) { return (VirtualScrWidth - w) / 2f; }
		public static float getCenterPositionY(int h, bool inVirtual) { return (VirtualScrHeight - h) / 2f; }
		public static float getAdjustPositionX(int x) { return x * AdjustBaseScale; }
		public static float getAdjustPositionY(int y) { return y * AdjustBaseScale; }

		public void setPosition(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public void setScale(float sx, float sy)
		{
			scale_x = sx;
			scale_y = sy;
		}

		// flag 番目の表示ビットを変える. child なら子孫にも
		public void setDispFlag(int flag, bool disp, bool child)
		{
			// Flag 1 is bit 2: hiding sets it and showing clears it, leaving the other bits
			// untouched.
			int bit = 1 << flag;
			hidden = disp ? (hidden & ~bit) : (hidden | bit);
			if (child) {
				foreach (LayoutObject c in m_child.ToArray()) c.setDispFlag(flag, disp, true);
			}
		}

		public bool getDispFlag(int flag)
		{
			return (hidden & (1 << flag)) == 0;
		}

		// 名前で子孫を探す (近い順)
		public LayoutObject GetChild(string name)
		{
			// Direct children are checked first, then each child's subtree in turn; null if none
			// match.
			foreach (LayoutObject c in m_child) {
				if (c.name == name) return c;
			}
			foreach (LayoutObject c in m_child) {
				LayoutObject r = c.GetChild(name);
				if (r != null) return r;
			}
			return null;
		}

		public void release()
		{
			// m_released is set before detaching so the setter does not re-add the node to the
			// roots; the explicit Remove covers a node that was already a root, where the setter
			// returns early.
			m_released = true;
			parent = null;
			s_roots.Remove(this);
		}

		public void releaseWithChild()
		{
			releaseOnlyChild();
			release();
		}

		public void releaseOnlyChild()
		{
			// Walks a copy because each child's release removes it from m_child.
			foreach (LayoutObject c in m_child.ToArray()) c.releaseWithChild();
		}

		public void AddAnimation(LayoutAnimation anim)
		{
			if (m_anim == null) m_anim = new List<LayoutAnimation>();
			anim.m_target = this;
			m_anim.Add(anim);
		}

		public LayoutAnimation GetAnimation(Type type)
		{
			if (m_anim != null) {
				foreach (LayoutAnimation a in m_anim) {
					if (type.IsInstanceOfType(a)) return a;
				}
			}
			return null;
		}

		internal void runAnimation(float dt)
		{
			if (m_anim == null) return;
			// A copy is iterated so finished animations can be removed inside the loop.
			foreach (LayoutAnimation a in m_anim.ToArray()) {
				if (!a.update(dt)) m_anim.Remove(a);
			}
		}

		// 親をたどったワールド座標と倍率
		internal void world(out float wx, out float wy, out float sx, out float sy)
		{
			// Composes from the root down: a parent at (100,50) with scale 2 and a child at (10,5)
			// with scale 1 give world (120,60) and scale 2.
			if (m_parent == null) {
				wx = x; wy = y; sx = scale_x; sy = scale_y;
				return;
			}
			m_parent.world(out wx, out wy, out sx, out sy);
			wx += x * sx;
			wy += y * sy;
			sx *= scale_x;
			sy *= scale_y;
		}
	}
}

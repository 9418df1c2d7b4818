/*
 * Static drawing state plus a per-frame renderer for a tree of LayoutObjects. The draw calls
 * create SpriteObject or Text nodes through place. place stamps each node with the current base
 * priority and parent and, depending on push depth and library name, marks it as lasting one
 * frame. pushSetting and popSetting save and restore that state, and the caller holds the saved
 * data. Each LateUpdate advances the status_up values, then render walks every root and draws by
 * priority. After drawing, it releases the one-frame objects and resets the settings.
 */
using System;
using System.Collections.Generic;
using miveVan;
using UnityEngine;

namespace drawLib
{
	/// <summary>
	/// 2D UI の描画管理. draw 系は呼んだ時の設定 (pushSetting の priority と親) で SpriteObject / Text を作る.
	/// </summary>
	// "drawLib" 設定中に作ったもの、設定なしで作って常駐する親に付けなかったものは、そのフレーム限り.
	// LateUpdate でアニメーションとタッチ判定を進め、priority 順にエンジンへ描き、フレーム限りのものを捨てる.
	public class GuiManager : MonoBehaviour
	{
		// 基準点 (横: 左/中/右, 縦: 上/中/下)
		public const int ANC_LT = 0;
		/// <summary>
		/// An anchor encodes its column as anchor % 3 and its row as anchor / 3; see ancX and ancY.
		/// </summary>
		internal const int ANC_CT = 1;
		public const int ANC_RT = 2;
		public const int ANC_LC = 3;
		public const int ANC_CC = 4;
		public const int ANC_RC = 5;
		private const string LIB_FRAME = "drawLib";
		private const float STATUS_UP_LENGTH = 2.5f;

		public static FontObject defaultFont = wl3d.Utilwl3d.FONT_TINY;
		public Animation animation;
		// "status_up" の間に動く値 (文字ごとの拡大率と効果)
		public float animStatusUpScale1_s, animStatusUpScale2_t, animStatusUpScale3_a, animStatusUpScale4_t;
		public float animStatusUpScale5_u, animStatusUpScale6_s, animStatusUpScale7_u, animStatusUpScale8_p;
		public float animStatusUpEffect1, animStatusUpEffect2, animStatusUpEffect3, animStatusUpEffect4, animStatusUpEffect5;

		private static GuiManager s_instance;
		private static int s_color = -1;
		private static string s_lib = string.Empty;
		private static float s_basePri;
		private static LayoutObject s_parent;
		private static int s_depth;
		private static float s_cameraPri;
		/// <summary>
		/// Objects to release at the end of the current render; cleared every frame.
		/// </summary>
		private static List<LayoutObject> s_transient = new List<LayoutObject>();
		/// <summary>
		/// Cached per atlas file, so GetUiImage returns the same object for the same file.
		/// </summary>
		private static Dictionary<int, SpriteObject> s_uiImage = new Dictionary<int, SpriteObject>();
		/// <summary>
		/// Time.time when the current status_up play was first seen; -1 while it is not playing.
		/// </summary>
		private float m_statusUpStart = -1f;

		public static GuiManager instance()
		{
			if (s_instance == null) {
				// AddComponent runs Awake, which also stores the new component in s_instance, so
				// both assignments agree.
				s_instance = new GameObject("GuiManager").AddComponent<GuiManager>();
			}
			return s_instance;
		}

		public static GuiManager guiManagerInstance()
		{
			return instance();
		}

		private void Awake()
		{
			s_instance = this;
			// A new instance drops all roots and transient objects left over from an earlier one.
			LayoutObject.s_roots.Clear();
			s_transient.Clear();
			resetSetting();
			LayoutObject.updateScreen();
			animation = gameObject.AddComponent<Animation>();
			AnimationClip clip = new AnimationClip();
			clip.name = "status_up";
			clip.length = STATUS_UP_LENGTH;
			// The clip has a length but no curves; the animated values are computed in
			// proceedStatusUp while it plays.
			animation.AddClip(clip, clip.name);
		}

		private void LateUpdate()
		{
			proceedStatusUp();
			render(Time.deltaTime);
		}

		// 常駐する描画物として登録する
		public void addObj(LayoutObject obj)
		{
			obj.m_released = false;
			// Only parentless objects become roots; children are reached through their parents in
			// render.
			if (obj.parent == null && !LayoutObject.s_roots.Contains(obj)) LayoutObject.s_roots.Add(obj);
		}

		//----------------------------------------------------------------
		// 設定

		public static GuiManPushData pushSetting(string lib, float pri, LayoutObject parent)
		{
			// pushParent saves all five fields before anything changes, so the returned data
			// restores the state from before this push.
			GuiManPushData d = pushParent(parent);
			s_lib = lib ?? string.Empty;
			s_basePri = pri;
			// Depth above 0 stops place from marking new objects as auto; whether they last one
			// frame then depends on lib.
			s_depth++;
			return d;
		}

		// 親だけを替える (popSetting で戻す)
		internal static GuiManPushData pushParent(LayoutObject parent)
		{
			GuiManPushData d = new GuiManPushData();
			d.m_lib = s_lib;
			d.m_basePri = s_basePri;
			d.m_parent = s_parent;
			d.m_color = s_color;
			d.m_depth = s_depth;
			// Unlike pushSetting, this leaves depth, lib and priority unchanged.
			s_parent = parent;
			return d;
		}

		public static GuiManPushData pushSetting(string lib, FORM_INDEX form, LayoutObject parent)
		{
			// The enum value becomes the base priority; VIEW_CENTER gives 3000.
			return pushSetting(lib, (float)(int)form, parent);
		}

		public static void popSetting(GuiManPushData d)
		{
			s_lib = d.m_lib;
			s_basePri = d.m_basePri;
			s_parent = d.m_parent;
			// The colour is restored too, so any setColor made inside the push is undone.
			s_color = d.m_color;
			s_depth = d.m_depth;
		}

		public static void addBasePriority(int add)
		{
			// Accumulates until popSetting or the end-of-frame reset.
			s_basePri += add;
		}

		public static int getBasePriority()
		{
			return (int)s_basePri;
		}

		// 3D 表示を差し込む priority (この UI 層では使わない)
		public static void cameraPrioity(float pri)
		{
			s_cameraPri = pri;
		}

		// Graphics.getColorOfRGB の値. 文字・塗りの色
		public static void setColor(int argb)
		{
			s_color = argb;
		}

		private static void resetSetting()
		{
			s_lib = string.Empty;
			s_basePri = 0f;
			s_parent = null;
			s_depth = 0;
			s_color = -1;
		}

		//----------------------------------------------------------------
		// 描画

		public static SpriteObject drawImage(GuiImageIndex.IMAGE_NO no, int x, int y, int pri)
		{
			return image(no, x, y, 1f, pri, ANC_LT);
		}

		// add: 加算合成 (この UI 層では通常と同じ)
		public static SpriteObject drawImage(GuiImageIndex.IMAGE_NO no, int x, int y, int pri, bool add)
		{
			return image(no, x, y, 1f, pri, ANC_LT);
		}

		public static SpriteObject drawImage(GuiImageIndex.IMAGE_NO no, int x, int y, int pri, int anchor)
		{
			return image(no, x, y, 1f, pri, anchor);
		}

		public static SpriteObject drawImage(GuiImageIndex.IMAGE_NO no, int x, int y, float scale, int pri, int anchor)
		{
			return image(no, x, y, scale, pri, anchor);
		}

		public static SpriteObject drawImageCenter(GuiImageIndex.IMAGE_NO no, int x, int y, int pri)
		{
			return image(no, x, y, 1f, pri, ANC_CC);
		}

		// percent / 100 倍で描く
		public static SpriteObject drawScaledNumImage(GuiImageIndex.IMAGE_NO no, int x, int y, int percent, int pri)
		{
			// Percent 150 gives scale 1.5.
			return image(no, x, y, percent / 100f, pri, ANC_LT);
		}

		// 画像を w x h に引き伸ばす
		public static SpriteObject drawScaledImage(GuiImageIndex.IMAGE_NO no, int x, int y, int w, int h, int pri)
		{
			SpriteObject s = image(no, x, y, 1f, pri, ANC_LT);
			// stretch resets the scale to 1 and replaces the size, so the table size only serves
			// up to here.
			return stretch(s, x, y, w, h);
		}

		// アトラス uiImage の (sx, sy) にある画像を w x h に引き伸ばす
		public static SpriteObject drawScaledImage(SpriteObject uiImage, int x, int y, int w, int h, int sx, int sy, int sw, int sh, int pri)
		{
			int no = GuiImage.imageAt(uiImage.renderer, sx, sy);
			// If uiImage's renderer is an atlas page, the cell at (sx, sy) is drawn as its own
			// IMAGE_NO; otherwise the raw texture is used.
			SpriteObject s = (no >= 0) ? image((GuiImageIndex.IMAGE_NO)no, x, y, 1f, pri, ANC_LT) : sprite(uiImage.renderer, sx, sy, pri);
			return stretch(s, x, y, w, h);
		}

		// 読み込んだ画像の (sx, sy, sw, sh) を w x h で描く
		public static SpriteObject drawScaledImageDirect(wrap.Image img, int x, int y, int w, int h, int sx, int sy, int sw, int sh, int pri)
		{
			// The texture comes from ImageHolder.textureOf. It is not an atlas page, so imageAt
			// returns -1 for it and emit draws it directly.
			return stretch(sprite(ImageHolder.textureOf(img), sx, sy, pri), x, y, w, h);
		}

		// 数字 value を digit0 からの続き番号の画像で描く. anchor は数字全体の基準点
		public static void drawNum(int value, GuiImageIndex.IMAGE_NO digit0, int x, int y, int pri, int anchor)
		{
			drawNum(value, digit0, x, y, 1f, 0, pri, anchor);
		}

		public static void drawNum(int value, GuiImageIndex.IMAGE_NO digit0, int x, int y, float scale, int space, int pri, int anchor)
		{
			// The sign is dropped; -42 is drawn as 42.
			string s = Math.Abs(value).ToString();
			float total = -space;
			// total starts at -space so that n digits get n - 1 gaps; "42" with 14-wide digits and
			// space 2 gives -2 + 16 + 16 = 30.
			foreach (char c in s) total += GuiImage.getW(digit0 + (c - '0')) * scale + space;
			// ANC_CC with a total of 30 shifts left by 15; the height comes from digit0's image
			// alone.
			float left = x - total * ancX(anchor);
			float top = y - GuiImage.getH(digit0) * scale * ancY(anchor);
			foreach (char c in s) {
				GuiImageIndex.IMAGE_NO no = digit0 + (c - '0');
				image(no, (int)left, (int)top, scale, pri, ANC_LT);
				left += GuiImage.getW(no) * scale + space;
			}
		}

		public static Text drawString(wrap.String str, int x, int y, int pri)
		{
			return drawString(str, x, y, 1f, pri, ANC_LT);
		}

		// 数を文字で描く
		public static Text drawString(int num, int x, int y, int pri, int anchor)
		{
			return drawString(new wrap.String(num.ToString()), x, y, 1f, pri, anchor);
		}

		public static Text drawString(wrap.String str, int x, int y, int pri, int anchor)
		{
			return drawString(str, x, y, 1f, pri, anchor);
		}

		public static Text drawString(wrap.String str, int x, int y, float scale, int pri, int anchor)
		{
			return text(str, x, y, scale, pri, anchor, s_color);
		}

		internal static Text text(wrap.String str, float x, float y, float scale, int pri, int anchor, int argb)
		{
			Text t = new Text();
			t.text = (str == null) ? string.Empty : str.ToString();
			t.font = defaultFont;
			t.setScale(scale, scale);
			// Alpha is taken from the top byte; the default colour -1 is opaque white.
			t.setColor(((argb >> 16) & 0xff) / 255f, ((argb >> 8) & 0xff) / 255f, (argb & 0xff) / 255f);
			t.alpha = ((argb >> 24) & 0xff) / 255f;
			// The anchor offset uses the Text's own measured width and height.
			t.setPosition(x - t.stringWidth() * ancX(anchor), y - t.stringHeight() * ancY(anchor));
			return place(t, pri, true);
		}

		public static SpriteObject fillRect(int x, int y, int w, int h, int pri)
		{
			return fill(x, y, w, h, pri, s_color);
		}

		internal static SpriteObject fill(float x, float y, float w, float h, int pri, int argb)
		{
			SpriteObject s = new SpriteObject();
			s.m_kind = SpriteObject.KIND_FILL;
			s.m_color = color(argb);
			s.setWH((int)w, (int)h);
			// Stored at the rect's centre, matching how emit rebuilds the rect from centre and
			// size.
			s.setPosition(x + w / 2f, y + h / 2f);
			return place(s, pri, true);
		}

		// 線 (Graphics.drawLine 用)
		internal static SpriteObject drawLine(int x1, int y1, int x2, int y2, int argb)
		{
			SpriteObject s = new SpriteObject();
			s.m_kind = SpriteObject.KIND_LINE;
			s.m_color = color(argb);
			s.setPosition(x1, y1);
			// The end point is stored relative to the start, so emit can scale it by the world
			// scale.
			s.m_x2 = x2 - x1;
			s.m_y2 = y2 - y1;
			return place(s, 0, true);
		}

		// アトラス fileNo (renderer を持つ)
		public static SpriteObject GetUiImage(int fileNo)
		{
			SpriteObject s;
			if (!s_uiImage.TryGetValue(fileNo, out s)) {
				s = new SpriteObject("gui_atlas_" + fileNo);
				// Released at once; it is kept only as a holder of the page texture, for the
				// drawScaledImage overload.
				s.release();
				s.renderer = GuiImage.page(fileNo);
				s_uiImage[fileNo] = s;
			}
			return s;
		}

		/// <summary>
		/// ANC_RC (5) gives ancX 1.0 and ancY 0.5.
		/// </summary>
		private static float ancX(int anchor) { return (anchor % 3) * 0.5f; }
		private static float ancY(int anchor) { return (anchor / 3) * 0.5f; }

		internal static Color color(int argb)
		{
			return new Color(((argb >> 16) & 0xff) / 255f, ((argb >> 8) & 0xff) / 255f, (argb & 0xff) / 255f, ((argb >> 24) & 0xff) / 255f);
		}

		internal static SpriteObject image(GuiImageIndex.IMAGE_NO no, float x, float y, float scale, int pri, int anchor)
		{
			SpriteObject s = new SpriteObject();
			// These two marker values get a size from the table, but no atlas texture or UV.
			if (no != GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START && no != GuiImageIndex.IMAGE_NO.IMAGE_USE_THUMBNAIL) {
				s.renderer = GuiImage.page(GuiImage.getImageFileNo(no));
				s.setUV(GuiImage.getX(no), GuiImage.getY(no));
			}
			s.setWH(GuiImage.getW(no), GuiImage.getH(no));
			s.setScale(scale, scale);
			// Converts the anchored point to a centre: with ANC_LT, a 48-wide image at x = 10 is
			// centred at 34.
			s.setPosition(x + (0.5f - ancX(anchor)) * s.w * scale, y + (0.5f - ancY(anchor)) * s.h * scale);
			return place(s, pri, true);
		}

		internal static SpriteObject sprite(Texture tex, int u, int v, int pri)
		{
			SpriteObject s = new SpriteObject();
			s.renderer = tex;
			s.setUV(u, v);
			return place(s, pri, true);
		}

		internal static SpriteObject stretch(SpriteObject s, float x, float y, float w, float h)
		{
			s.setScale(1f, 1f);
			s.setWH((int)w, (int)h);
			s.setPosition(x + w / 2f, y + h / 2f);
			return s;
		}

		// 今の設定の親と priority を付ける. transient ならこのフレーム限りにできる
		internal static T place<T>(T o, float pri, bool transient) where T : LayoutObject
		{
			if (s_instance == null) instance();
			o.priority = s_basePri + pri;
			o.parent = s_parent;
			if (transient) {
				// Depth 0 means no push is active, so the object is marked auto. Inside a push,
				// only the "drawLib" library marks it as frame. render releases whatever still
				// carries either flag.
				if (s_depth == 0) o.m_auto = true;
				else if (s_lib == LIB_FRAME) o.m_frame = true;
				if (o.m_auto || o.m_frame) s_transient.Add(o);
			}
			return o;
		}

		// 今の MultiKeyInput (GameDataSet が持つ)
		internal static util.MultiKeyInput keyInput()
		{
			misaRex.GameDataSet gds = misaRex.InstanceManager.getInstance().getInstance(misaRex.INSTANCEID.GAMEDATASET) as misaRex.GameDataSet;
			// Null when there is no registered instance or it is not a GameDataSet.
			return (gds == null) ? null : gds.m_multiKeyInput;
		}

		//----------------------------------------------------------------
		// フレーム処理

		// "status_up" 再生中: 文字が 0.1 秒ずつ遅れて弾み、光が瞬き、最後にカーソルと NEXT が出る
		private void proceedStatusUp()
		{
			if (animation == null || !animation.IsPlaying("status_up")) {
				// Reset so that the next play times itself from zero.
				m_statusUpStart = -1f;
				return;
			}
			if (m_statusUpStart < 0f) m_statusUpStart = Time.time;
			float t = Time.time - m_statusUpStart;
			float[] s = new float[8];
			for (int i = 0; i < 8; i++) {
				// Letter i starts 0.1 s after the previous one and grows over 0.2 s, overshooting
				// to 1.2 before snapping to 1. At t = 0.25, letter 1 has r = 0.75 and scale 0.9.
				float r = Mathf.Clamp01((t - 0.1f * i) / 0.2f);
				s[i] = (r < 1f) ? r * 1.2f : 1f;
			}
			animStatusUpScale1_s = s[0]; animStatusUpScale2_t = s[1]; animStatusUpScale3_a = s[2]; animStatusUpScale4_t = s[3];
			animStatusUpScale5_u = s[4]; animStatusUpScale6_s = s[5]; animStatusUpScale7_u = s[6]; animStatusUpScale8_p = s[7];
			// The three blink values are the same sine, a phase apart; effects 4 and 5 fade in
			// over 0.2 s, from 1.2 s and from 1.6 s.
			animStatusUpEffect1 = Mathf.Abs(Mathf.Sin(t * 6f));
			animStatusUpEffect2 = Mathf.Abs(Mathf.Sin(t * 6f + 1f));
			animStatusUpEffect3 = Mathf.Abs(Mathf.Sin(t * 6f + 2f));
			animStatusUpEffect4 = Mathf.Clamp01((t - 1.2f) / 0.2f);
			animStatusUpEffect5 = Mathf.Clamp01((t - 1.6f) / 0.2f);
		}

		private struct Entry
		{
			public LayoutObject obj;
			public float pri;
			public float alpha;
			/// <summary>
			/// Visit order, used to break priority ties, because List.Sort is not stable.
			/// </summary>
			public int order;
		}

		// 描画木をたどってエンジンへ描き、フレーム限りのものを捨てる
		private void render(float dt)
		{
			LayoutObject.updateScreen();
			List<Entry> list = new List<Entry>();
			// ToArray takes a copy, so roots added or removed during the walk do not break the
			// enumeration.
			foreach (LayoutObject root in LayoutObject.s_roots.ToArray()) {
				visit(root, null, 0f, 1f, dt, list);
			}
			// Lower priority draws first, so higher priority ends up on top.
			list.Sort((a, b) => (a.pri != b.pri) ? a.pri.CompareTo(b.pri) : a.order.CompareTo(b.order));
			foreach (Entry e in list) emit(e.obj, e.alpha);
			// This runs only after drawing, so a one-frame object is shown once before it is
			// released.
			foreach (LayoutObject o in s_transient) {
				if (o.m_frame || o.m_auto) o.release();
			}
			s_transient.Clear();
			// Settings still pushed at the end of the frame are dropped, so each frame starts at
			// depth 0.
			resetSetting();
		}

		private static void visit(LayoutObject o, LayoutObject p, float pri, float alpha, float dt, List<Entry> list)
		{
			if (p == null) {
				o.m_wx = o.x; o.m_wy = o.y; o.m_wsx = o.scale_x; o.m_wsy = o.scale_y;
			} else {
				// The child's offset is scaled by the parent's world scale; a parent at 100 with
				// scale 2 and a child at x 10 gives 120.
				o.m_wx = p.m_wx + o.x * p.m_wsx;
				o.m_wy = p.m_wy + o.y * p.m_wsy;
				o.m_wsx = p.m_wsx * o.scale_x;
				o.m_wsy = p.m_wsy * o.scale_y;
			}
			// World values are set even for a hidden node, but its whole subtree is skipped.
			if (o.hidden != 0) return;
			o.runAnimation(dt);
			GuiButton b = o as GuiButton;
			if (b != null) b.checkHit();
			Entry e = new Entry();
			e.obj = o;
			// Priorities add up down the tree, so a child's priority is relative to its parent's.
			e.pri = pri + o.priority;
			e.alpha = alpha * o.alpha;
			e.order = list.Count;
			list.Add(e);
			foreach (LayoutObject c in o.m_child.ToArray()) visit(c, o, e.pri, e.alpha, dt, list);
		}

		private static void emit(LayoutObject o, float alpha)
		{
			// Fully transparent objects still took part in sorting but draw nothing.
			if (alpha <= 0f) return;
			SpriteObject s = o as SpriteObject;
			if (s != null) {
				float w = s.w * Mathf.Abs(s.m_wsx);
				float h = s.h * Mathf.Abs(s.m_wsy);
				Rect r = new Rect(s.m_wx - w / 2, s.m_wy - h / 2, w, h);
				Color c = s.m_color;
				if (s.m_kind == SpriteObject.KIND_IMAGE) {
					if (s.renderer == null) return;
					int no = GuiImage.imageAt(s.renderer, s.m_u, s.m_v);
					// An atlas cell is drawn from its own per-image texture, so the full 0..1 UV
					// covers the whole image.
					Texture tex = (no >= 0) ? GuiImage.texture((GuiImageIndex.IMAGE_NO)no) : s.renderer;
					// Images are tinted by the sprite's col values; m_color is used only for fills
					// and lines.
					c = new Color(s.col_r, s.col_g, s.col_b, alpha);
					UnityEngine.Graphics.DrawTexture(r, tex, new Rect(0, 0, 1, 1), 0, 0, 0, 0, c);
				} else if (s.m_kind == SpriteObject.KIND_FILL) {
					c.a *= alpha;
					EngineHost.Record(new DrawCommand("fill", null, null, r, c));
				} else {
					c.a *= alpha;
					EngineHost.Record(new DrawCommand("line", null, null, new Rect(s.m_wx, s.m_wy, s.m_x2 * s.m_wsx, s.m_y2 * s.m_wsy), c));
				}
				return;
			}
			Text t = o as Text;
			if (t != null && t.text.Length > 0) {
				// Divides out the Text's own scale, so the label rect applies only the ancestors'
				// scaling.
				float sx = t.m_wsx / Mathf.Max(0.0001f, t.scale_x);
				float sy = t.m_wsy / Mathf.Max(0.0001f, t.scale_y);
				GUI.color = new Color(t.col_r, t.col_g, t.col_b, alpha);
				GUI.Label(new Rect(t.m_wx, t.m_wy, t.stringWidth() * sx, t.stringHeight() * sy), t.text);
				// Reset so that later GUI calls are not tinted.
				GUI.color = Color.white;
			}
		}
	}
}

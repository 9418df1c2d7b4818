/*
 * Chooses and draws an item's picture: either an atlas icon picked by item category, or a 48x48
 * thumbnail loaded by the item's source id. itemIconDraw tries drawThumbnailImage first. It falls
 * back to the atlas icon from getItemIconNo when thumbnails are off, the item is null or no image
 * comes back. Thumbnails go through a static ImageHolder cache keyed by source id, so each id is
 * loaded once and later calls reuse its holder, even when that holder's image came back null.
 */
using miveVan;
using misaRex;

namespace drawLib
{
	/// <summary>
	/// アイテムのアイコン. アイコンは種類ごとの画像 (ITEM_ICON_START + 種類)、
	/// </summary>
	// サムネイルは Resources の thumbnail/item_元番号 の画像.
	public class DrawItemUtility
	{
		/// <summary>
		/// Shared by every caller and never pruned here, so it grows by one entry per distinct
		/// source id drawn.
		/// </summary>
		private static System.Collections.Generic.Dictionary<int, ImageHolder> s_thumb = new System.Collections.Generic.Dictionary<int, ImageHolder>();

		// thumbnail ならサムネイルを使う印を返す
		public static GuiImageIndex.IMAGE_NO getItemIconNo(GameDataSet gds, ItemDataSet item, bool equiped, bool thumbnail)
		{
			if (item == null) return GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START;
			if (thumbnail) return GuiImageIndex.IMAGE_NO.IMAGE_USE_THUMBNAIL;
			// A negative category is clamped to 0 and maps to ITEM_ICON_START itself; category 5
			// gives ITEM_ICON_START + 5.
			return GuiImageIndex.IMAGE_NO.ITEM_ICON_START + System.Math.Max(0, item.getCategory());
		}

		// サムネイルが描ければ描き、描けなければアイコンを描く
		public static void itemIconDraw(GameDataSet gds, ItemDataSet item, bool equiped, int x, int y, bool thumbnail, int pri)
		{
			// A false return means nothing was drawn, so the atlas icon is drawn instead, with
			// thumbnail forced off.
			if (thumbnail && drawThumbnailImage(gds, item, equiped, null, -1, 0, x, y, true, pri)) return;
			GuiManager.drawImage(getItemIconNo(gds, item, equiped, false), x, y, pri);
		}

		// サムネイルを描く. 使わない設定か描けない時は false. slider を渡すとその升 row の位置に描く
		public static bool drawThumbnailImage(GameDataSet gds, ItemDataSet item, bool equiped, ListSlide slider, int row, int sub, int x, int y, bool thumbnail, int pri)
		{
			if (!thumbnail || item == null) return false;
			wrap.Image img = thumbnailImage(item.getItemSrcId());
			if (img == null) return false;
			// Adding the row's button rect makes x, y relative to that slider row; with no slider
			// or a negative row they are absolute.
			if (slider != null && row >= 0) {
				int rx = 0, ry = 0, rw = 0, rh = 0;
				slider.getButtonRect(row, ref rx, ref ry, ref rw, ref rh);
				x += rx;
				y += ry;
			}
			// The whole source image is squeezed into a fixed 48x48 box, whatever its real size.
			GuiManager.drawScaledImageDirect(img, x, y, 48, 48, 0, 0, img.getWidth(), img.getHeight(), pri);
			return true;
		}

		// 元番号 srcId のサムネイルを中心 (x, y) に描く. 無ければ null
		public static SpriteObject drawThumbnailItemIconSprite(GameDataSet gds, int srcId, int x, int y, int pri)
		{
			wrap.Image img = thumbnailImage(srcId);
			if (img == null) return null;
			// Subtracting 24 turns the given centre into the top-left corner of the 48x48 box.
			return GuiManager.drawScaledImageDirect(img, x - 24, y - 24, 48, 48, 0, 0, img.getWidth(), img.getHeight(), pri);
		}

		private static wrap.Image thumbnailImage(int srcId)
		{
			ImageHolder h;
			if (!s_thumb.TryGetValue(srcId, out h)) {
				h = new ImageHolder();
				h.loadImage(new wrap.String("thumbnail/item_" + srcId + ".png"));
				s_thumb[srcId] = h;
			}
			return h.getImage();
		}
	}
}

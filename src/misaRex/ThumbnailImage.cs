/*
 * Fetches item thumbnails through the GetContentManager and keeps one entry per item source id.
 * downloadRequest stores an entry with the returned request key, and the manager's later
 * getContent callback turns the bytes into a texture on that entry's renderer. delete cancels
 * pending requests and destroys loaded textures.
 */
namespace misaRex
{
	using System.Collections.Generic;
	using UnityEngine;
	using util;

	/// <summary>
	/// アイテムのサムネイル画像. 元番号ごとに thumbnail/item_元番号_性別.png を GetContentManager で取って持つ.
	/// </summary>
	public class ThumbnailImage : IGetContentManagerObserver
	{
		public class Renderer
		{
			public Texture texture;
			public bool isTexture { get { return texture != null; } }
		}

		public class ImageData
		{
			public int m_key;	// 取得中の鍵. 終わったら 0
			public Renderer renderer = new Renderer();
		}

		/// <summary>
		/// Keyed by item source id alone, so a request for the same id with another sex value is
		/// ignored while the entry exists.
		/// </summary>
		private Dictionary<int, ImageData> m_images = new Dictionary<int, ImageData>();

		private static GetContentManager getContentManager()
		{
			return (GetContentManager)InstanceManager.getInstance().getInstance(INSTANCEID.GETCONTENT_MANAGER);
		}

		// 取得を始める. 取得中か取得済みなら何もしない
		public void downloadRequest(int itemSrcId, int sex)
		{
			if (m_images.ContainsKey(itemSrcId)) return;
			ImageData data = new ImageData();
			data.m_key = getContentManager().getContent(new wrap.String("thumbnail/item_" + itemSrcId + "_" + sex + ".png"), 1, itemSrcId, sex, this);
			// A zero key means no fetch was started, so nothing is stored and a later call tries
			// again.
			if (data.m_key != 0) m_images[itemSrcId] = data;
		}

		// 取得を始めた画像. 無ければ null
		public ImageData getImageData(int itemSrcId)
		{
			ImageData data;
			return m_images.TryGetValue(itemSrcId, out data) ? data : null;
		}

		// 全て捨てる. 取得中のものは取り消す
		public void delete()
		{
			foreach (ImageData data in m_images.Values)
			{
				if (data.m_key != 0) getContentManager().cancelContent(data.m_key);
				if (data.renderer.texture != null) Object.Destroy(data.renderer.texture);
			}
			m_images.Clear();
		}

		public void getContent(int key, int resultCode, int type, int id, int param, wrap.String uri, int mimeType, byte[] data)
		{
			ImageData image = getImageData(id);
			// Callbacks whose key no longer matches the stored one, such as for fetches cancelled
			// by delete, are dropped.
			if (image == null || image.m_key != key) return;
			image.m_key = 0;
			Texture2D tex = new Texture2D(0, 0);
			if (resultCode == 0 && mimeType == GetContentManager.MIME_IMAGE && tex.LoadImage(data))
			{
				tex.name = uri;
				image.renderer.texture = tex;
			}
			else
			{
				wl3d.Utilwl3d.log(4, "ThumbnailImage: failed " + uri + " result=" + resultCode);
			}
		}
	}
}

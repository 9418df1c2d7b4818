/// <summary>
/// GameData/IconManager で管理されているアイテムアイコンをダウンロードして表示するスクリプトです
/// 
/// </summary>
using UnityEngine;

using misaRex;
using wl3d;
using drawLib;

public class DownloadItemIcon : MonoBehaviour
{
	[SerializeField] UITexture m_uiTexture;
	[SerializeField] UISprite m_uiIcon;
	[SerializeField] UISprite m_uiNoImage;

	[SerializeField] int m_itemSrcId;
	[SerializeField] int m_sex;
	[SerializeField] int m_iconNo;

	/// <summary>
	/// True until the icon display is settled. Once it is false, loadIcon returns at once until
	/// SetItemSrcId changes a value.
	/// </summary>
	bool m_loading = true;
	/// <summary>
	/// Makes sure the thumbnail download is asked for only once per set of values.
	/// </summary>
	bool m_requested = false;

	GameDataSet				m_iGDS = null;
	GameOptionDataSet		m_iGOP = null;

	/// <summary>
	/// Fetches the shared data sets only once. Update repeats the call because loadIcon does
	/// nothing until m_iGDS is set.
	/// </summary>
	private void SetupIxsavio()
	{
		if (m_iGDS != null) return;
		var iIM = InstanceManager.getInstance();
		m_iGDS = (GameDataSet)iIM.getInstance(INSTANCEID.GAMEDATASET);
		m_iGOP = (GameOptionDataSet)iIM.getInstance(INSTANCEID.GAMEOPTIONDATASET);
	}

	/// <summary>
	/// All three views start hidden. loadIcon then shows the one that matches m_iconNo.
	/// </summary>
	void Start () {
		SetupIxsavio();
		if (m_uiTexture) m_uiTexture.gameObject.SetActive(false);
		if (m_uiIcon) m_uiIcon.gameObject.SetActive(false);
		if (m_uiNoImage) m_uiNoImage.gameObject.SetActive(false);
	}

	void Update () {
		SetupIxsavio();
		loadIcon ();
	}

	/// <summary>
	/// ダウンロードする画像を設定します
	/// </summary>
	/// <param name="itemSrcId"></param>
	/// <param name="sex"></param>
	/// <param name="iconNo"></param>
	public void SetItemSrcId(int itemSrcId, int sex, int iconNo)
	{
		var changed = (
				m_itemSrcId != itemSrcId 
			||	m_sex != sex
			||	m_iconNo != iconNo);
		m_itemSrcId = itemSrcId;
		m_sex = sex;
		m_iconNo = iconNo;

		// Unchanged values leave an icon that is already shown as it is.
		if (changed)
		{
			m_loading = true;
			m_requested = false;
		}
	}

	void loadIcon()
	{
		if (m_iGDS == null) return;

		if (m_uiTexture == null) return;
		if (m_uiIcon == null) return;

		if (!m_loading) return;

		// In image mode, the texture is shown with the no-image sprite over it until the thumbnail
		// arrives.
		if (m_iconNo == (int) ITEM_ICON_TYPE.IMAGE)
		{
			if (m_uiIcon.gameObject.activeSelf)
			{
				m_uiIcon.gameObject.SetActive(false);
			}
			if (!m_uiNoImage.gameObject.activeSelf)
			{
				m_uiNoImage.gameObject.SetActive(true);
			}
			if (!m_uiTexture.gameObject.activeSelf)
			{
				m_uiTexture.gameObject.SetActive(true);
			}

			// The first frame only sends the request. Later frames poll getImageData until an item
			// whose renderer has a texture appears.
			if (!m_requested)
			{
				m_iGDS.m_thumbnailImage.downloadRequest(m_itemSrcId, m_sex);
				m_requested = true;
				return;
			}

			var item = m_iGDS.m_thumbnailImage.getImageData(m_itemSrcId);
			if (item == null)
			{
				return;
			}

			if (!item.renderer.isTexture)
				return;

			m_uiTexture.mainTexture = item.renderer.texture;

			if (m_uiNoImage.gameObject.activeSelf)
			{
				m_uiNoImage.gameObject.SetActive(false);
			}
			
			m_loading = false;
		}
		else if (m_iconNo != (int)ITEM_ICON_TYPE.NO_IMAGE)
		{
			if (m_uiTexture.gameObject.activeSelf)
			{
				m_uiTexture.gameObject.SetActive(false);
			}
			if (m_uiNoImage.gameObject.activeSelf)
			{
				m_uiNoImage.gameObject.SetActive(false);
			}
			if (!m_uiIcon.gameObject.activeSelf)
			{
				m_uiIcon.gameObject.SetActive(true);
			}

			// UISpriteの変更
			var spriteName = GuiImage.getItemIconSpriteName(m_iconNo);
			m_uiIcon.spriteName = spriteName;

			m_loading = false;	// ロード処理はここで終了
		}
		else
		{
			// NO_IMAGE shows only the placeholder.
			m_uiTexture.gameObject.SetActive(false);
			m_uiIcon.gameObject.SetActive(false);
			m_uiNoImage.gameObject.SetActive(true);
			m_loading = false;
		}

	}


}

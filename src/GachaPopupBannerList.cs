/*
 * Relays a banner list to its owner: on Start and on each enable it sends itself to the owner as
 * OnEnablePopupBannerList. A click on an entry copies that entry's texture into the current banner
 * texture and forwards the entry's m_id as OnPopupBannerClick, and OnUpdateTexture keeps the
 * current banner in step with the entry whose m_index is 1.
 */
using UnityEngine;
using ixsavioGacha;

/// ガチャポップアッププライズリスト
public class GachaPopupBannerList : MonoBehaviour
{
	/// 現在選択中のバナーのボタンオブジェクト
	public GameObject m_btnCurrentBanner = null;
	
	/// 現在のガチャバナーの背景テクスチャ
	public UITexture m_gachaCurrentBannerTex = null;
	
	/// オーナー
	public GameObject m_owner = null;
	
	/// Start is called once before any Update method is called
	void Start ()
	{
		// Unity calls OnEnable before Start on first activation, so the owner is notified twice at
		// that point.
		OnEnable ();
	}

	/// Update is called once per frame
	void Update ()
	{
	}

	/// OnEnableです
	public void OnEnable()
	{
		if (m_owner != null)
		{
			m_owner.SendMessage("OnEnablePopupBannerList", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// リストをクリックした
	/// @param gmobj リスト（GachaBannerElement）の GameObject
	public void OnListClick(GameObject gmobj)
	{
		// The texture swap and the ID forwarding are independent, so an entry with a UITexture but
		// no GachaBannerElement still changes the picture.
		UITexture gachaTexture = gmobj.GetComponent<UITexture>();
		if( gachaTexture != null && m_gachaCurrentBannerTex != null )
		{
			// 現在選択中のバナー画像を切り替え
			m_gachaCurrentBannerTex.mainTexture = gachaTexture.mainTexture;
		}
		
		GachaBannerElement gachaID = gmobj.GetComponent<GachaBannerElement>();
		
		if ( gachaID != null )
		{
			int id = gachaID.m_id;
		  if (m_owner != null)
		  {
			  m_owner.SendMessage("OnPopupBannerClick", id, SendMessageOptions.DontRequireReceiver);
		  }
		}
	}

	/// リスト外をクリックした
	public void OnListOuterClick()
	{
		if (m_btnCurrentBanner != null)
		{
		}
	}
	
	/// ガチャバナーの更新を通知を受けた.
	public void OnUpdateTexture(GachaBannerControl bc)
	{
		GachaBannerElement gbe = bc.gameObject.GetComponent<GachaBannerElement>();
		// Texture updates from entries whose m_index is not 1 leave the current banner unchanged.
		if( gbe != null && gbe.m_index == 1 )
		{
			UITexture gachaTexture = bc.gameObject.GetComponent<UITexture>();
			if( gachaTexture != null && m_gachaCurrentBannerTex != null )
			{
				// 現在選択中のバナー画像を切り替え
				m_gachaCurrentBannerTex.mainTexture = gachaTexture.mainTexture;
			}
		}
	}
}

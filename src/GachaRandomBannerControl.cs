/*
 * Fills one random-gacha banner through Init: the gacha type and id go to both the banner control
 * and the info element, the image path goes to the banner control, and the name and recommendation
 * texts go to their labels. Any target left unassigned is skipped.
 */
using UnityEngine;

/// ランダムガチャのバナーの表示。
public class GachaRandomBannerControl : MonoBehaviour
{
	/// おすすめ度ラベル
	[SerializeField]
	private UILabel m_recommendedLabel = null;
	/// ガチャ名ラベル
	[SerializeField]
	private UILabel m_gachaNameLabel = null;
	/// バナーコントローラ
	[SerializeField]
	private GachaBannerControl m_bannerControl = null;
	/// ガチャ情報
	[SerializeField]
	private GachaInfoElement m_gachaInfo = null;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// 初期化
	public void Init(ixsavioGacha.ItemGachaManager.GachaType type, string gachaId, string gachaName, string imagePath, string recommendMessage)
	{
		if (m_bannerControl != null)
		{
			m_bannerControl.m_gachaType = type;
			m_bannerControl.m_gachaId = gachaId;
			m_bannerControl.SetImagePath(imagePath);
		}

		if (m_gachaInfo != null)
		{
			m_gachaInfo.m_type = type;
			m_gachaInfo.m_gachaId = gachaId;
		}

		if (m_gachaNameLabel != null)
		{
			m_gachaNameLabel.text = gachaName;
		}
		
		if (m_recommendedLabel != null)
		{
			m_recommendedLabel.text = recommendMessage;
		}
	}
}

//
// ガチャ一覧画面コントロールクラス
//
using ixsavioGacha;
using misaRex;
using UnityEngine;

/// <summary>
/// ガチャ一覧画面コントロールクラス.
/// </summary>
public class DressUpGachaOtherGachaListControl : DressUpGachaBaseControl
{
	/// <summary>ガチャ情報バナーリスト.</summary>
	[SerializeField]
	private GachaInfoBannerList	m_infoBannerList;

	/// <summary>
	/// Enabling announces this screen to the owner; the owner may ignore it because the message
	/// does not require a receiver.
	/// </summary>
	void OnEnable()
	{
		if (m_owner != null) {
			m_owner.SendMessage("OnEnableDressUpGachaOtherGachaListControl", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnDisable()
	{
		// Banners are destroyed on disable, so the owner must rebuild the list each time the
		// screen is shown again.
		if (m_infoBannerList != null) {
			m_infoBannerList.ClearBannerList();
		}
	}

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>ガチャ情報バナーリスト.</summary>
	public GachaInfoBannerList GetGachaInfoBannerList { get { return m_infoBannerList; } }
}

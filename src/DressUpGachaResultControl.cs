//
// DressUpGacha - 結果画面コントロールクラス
//
using ixsavioGacha;
using UnityEngine;

/// <summary>
/// DressUpGacha - 結果画面コントロールクラス.
/// </summary>
public class DressUpGachaResultControl : DressUpGachaBaseControl
{
	/// <summary>獲得アイテムリスト.</summary>
	[SerializeField]
	private GachaGetItemList	m_getItemList;

	/// <summary>ランダムバナー.</summary>
	[SerializeField]
	private GachaRandomBannerControl	m_randomBanner;

	/// <summary>アクティブになったら.</summary>
	void OnEnable()
	{
		// The owner receives this control on every enable and may fill the item list and banner
		// from it.
		if (m_owner != null) {
			m_owner.SendMessage("OnEnableDressUpGachaResultControl", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>非アクティブになったら.</summary>
	void OnDisable()
	{
		// Collected icons are destroyed when the screen hides, so stale entries never survive a
		// second draw.
		if (CollectionControl != null) {
			CollectionControl.ClearCollectionList ();
		}
	}

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start ()
	{

	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update ()
	{
	
	}

	/// <summary>獲得アイテムリスト.</summary>
	public GachaGetItemList	GetItemList { get { return m_getItemList; } }

	/// <summary>ランダムバナー取得.</summary>
	public GachaRandomBannerControl GetRandomBanner { get { return m_randomBanner; } }

	/// <summary>ランダムバナー表示OFF.</summary>
	public void SetDisableRandomBanner()
	{
		// The active check avoids a redundant SetActive call when the banner is already hidden.
		if (m_randomBanner != null) {
			if (m_randomBanner.gameObject.activeSelf) {
				m_randomBanner.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>ランダムガチャバナー設定.</summary>
	/// <param name="type">バナー種類</param>
	/// <param name="gachaId">ガチャID</param>
	/// <param name="gachaName">ガチャ名</param>
	/// <param name="imagePath">画像URL</param>
	/// <param name="recommendMessage">おすすめメッセージ</param>
	public void SetRandomBanner(ItemGachaManager.GachaType type, string gachaId, string gachaName, string imagePath, string recommendMessage)
	{
		// Nothing happens without an assigned banner. The banner is shown before Init so that it
		// runs on an active object.
		if (m_randomBanner != null) {
			if (!m_randomBanner.gameObject.activeSelf) {
				m_randomBanner.gameObject.SetActive (true);
			}

			m_randomBanner.Init (type, gachaId, gachaName, imagePath, recommendMessage);
		}
	}
}

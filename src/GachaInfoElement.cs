//
// ガチャ情報要素コントロールクラス.
//
using UnityEngine;
using ixsavioGacha;

/// <summary>
/// ガチャ情報要素コントロールクラス.
/// </summary>
public class GachaInfoElement : MonoBehaviour
{
	/// <summary>オーナーとなるゲームオブジェクト.</summary>
	public GameObject	m_owner = null;

	/// <summary>
	/// ガチャ名ウィジェット.
	/// </summary>
	[SerializeField]
	private UILabel		m_gachaNameLabel;

	/// <summary>
	/// ガチャ期限ウィジェット.
	/// </summary>
	[SerializeField]
	private UILabel		m_gachaExpireLabel;

	/// <summary>種別.</summary>
	public ItemGachaManager.GachaType	m_type = ItemGachaManager.GachaType.NONE;
	/// <summary>ガチャＩＤ.</summary>
	public string		m_gachaId = string.Empty;

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// ガチャ名ウィトジェットに名前を設定する.
	/// </summary>
	/// <param name="gachaName">ガチャ名</param>
	/// <param name="gachaExpire">ガチャ期限</param>
	public void Init(string gachaName, string gachaExpire)
	{
		// ガチャ名を設定.
		if (m_gachaNameLabel != null) {
			// Each label is optional; unassigned labels are skipped.
			m_gachaNameLabel.text = gachaName;
		}

		// ガチャ期限を設定.
		if (m_gachaExpireLabel != null) {
			m_gachaExpireLabel.text = gachaExpire;
		}
	}

	/// <summary>ボタンがクリックされた時.</summary>
	public void OnBannerClick()
	{
		if (m_owner != null) {
			// The owner receives this element and can read its type and ID from it.
			m_owner.SendMessage ("OnGachaInfoBannerClick", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}

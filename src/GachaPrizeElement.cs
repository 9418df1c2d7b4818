/*
 * Backs one prize entry with a UIToggle: Init stores its IDs and texts, starts the icon download
 * and fills the child label, and a change made by the user forwards this object to the parent
 * GachaPopupPrizeList's OnListClick. Changes made through Checked, or before the first Update, are
 * not forwarded, so checks set in code and the toggle's own setup do not count as clicks.
 */
using UnityEngine;
using ixsavioGacha;

/// ガチャポップアッププライズ詳細の項目
public class GachaPrizeElement : MonoBehaviour
{
	/// ガチャアイテムID
	public string m_gachaItemId = string.Empty;
	
	/// 名前
	public string m_itemName = string.Empty;

	/// 説明
	public string m_description = string.Empty;

	/// ID
	public int m_id = 0;
	
	/// トグルボタン
	private UIToggle m_toggle = null;
	
	/// ボタンが押された事を処理するか
	private bool m_started = false;
	
	/// ValueChangeの処理を無効にするか
	private bool m_disableValueChanged = false;
	
	/// ポップアップウィンドウのキャッシュ
	private GachaPopupPrizeList m_popupPrizeList = null;

	/// ポップアップウィンドウを取得する
	public GachaPopupPrizeList GetPopupPrizeList()
	{
		return m_popupPrizeList;
	}

	/// キャッシュをセットアップします
	private void SetupCache()
	{
		if (m_popupPrizeList != null)
		{
			return;
		}
		// Searched for on the first forwarded change and then cached; a null result is searched
		// for again next time.
		m_popupPrizeList = NGUITools.FindInParents<GachaPopupPrizeList>(gameObject);
	}

	/// Awake is called when the script instance is being loaded.
	private void Awake()
	{
		m_toggle = GetComponent<UIToggle>();
	}

	/// Use this for initialization
	void Start ()
	{

	}
	
	/// Update is called once per frame
	void Update ()
	{
		// Set on the first frame, so value changes fired while components initialise are dropped
		// by OnValueChanged.
		if (!m_started)
		{
			m_started = true;
		}
	}
	
	/// ボタンにチュックを入れる
	public bool Checked
	{
		get
		{
			if (m_toggle != null)
			{
				return m_toggle.value;
			}
			return false;
		}
		set
		{
			if (m_toggle != null)
			{
				// The flag is raised only around the assignment, so an OnValueChanged that the
				// toggle fires synchronously from it returns early.
				m_disableValueChanged = true;
				m_toggle.value = value;
				m_disableValueChanged = false;
			}
		}
	}
	
	/// ボタンがクリックされたときに呼ばれるメソッド
	public void OnValueChanged()
	{
		if (!m_started)
		{
			return;
		}
		if (m_disableValueChanged)
		{
			return;
		}
		
		SetupCache ();
		if (m_popupPrizeList != null)
		{
			m_popupPrizeList.OnListClick (gameObject);
		}
	}

	/// 設定値指定で初期化処理
	public void Init(string gachaItemId, string itemName, string description, int id, int itemSrcId, int sex, int iconNo)
	{
		m_gachaItemId = gachaItemId;
		m_id = id;
		m_itemName = itemName;
		m_description = description;
		DownloadItemIcon tex = GetComponent<DownloadItemIcon>();
		if (tex != null)
		{
			tex.SetItemSrcId(itemSrcId, sex, iconNo);
		}
		UILabel label = GetComponentInChildren<UILabel>();
		if (label != null )
		{
			label.text = itemName;
		}
	}
}

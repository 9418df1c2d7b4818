//
// ガチャアイテム獲得要素
//
using UnityEngine;

/// <summary>
/// ガチャアイテム獲得要素.
/// </summary>
public class GachaGetItemElement : MonoBehaviour
{
	/// <summary>ＩＤ(UI上見なくてすむようにメモリ確保してある).</summary>
	public int	m_id = 0;
	/// <summary>アイテム名.</summary>
	public string	m_itemName = string.Empty;
	/// <summary>概要.</summary>
	public string	m_description = string.Empty;

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>初期化.</summary>
	/// <param name="itemName">アイテム名</param>
	/// <param name="description">概要</param>
	/// <param name="id">ＩＤ</param>
	/// <param name="itemSrcId">アイテムのソースＩＤ</param>
	/// <param name="sex">性別</param>
	/// <param name="iconNo">アイコンの番号</param>
	public void Init(string itemName, string description, int id, int itemSrcId, int sex, int iconNo)
	{
		// IＤ初期化.
		m_id = id;
		// アイテム名初期化.
		m_itemName = itemName;
		// 概要初期化.
		m_description = description;

		// イメージを設定.
		DownloadItemIcon itemIcon = this.GetComponent<DownloadItemIcon>() as DownloadItemIcon;
		// The icon is set only when a DownloadItemIcon sits on the same object.
		if(itemIcon != null){
			itemIcon.SetItemSrcId(itemSrcId, sex, iconNo);
		}

		// ラベルを設定.
		UILabel label = this.GetComponentInChildren<UILabel> ();
		// The first child label shows the description, not the item name.
		if (label != null) {
			label.text = description;
		}
	}


}

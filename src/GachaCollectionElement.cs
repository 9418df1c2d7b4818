//
// GachaCollectionElement プラグイン.
//
using UnityEngine;

/// <summary>
/// プラグイン.
/// </summary>
public class GachaCollectionElement : MonoBehaviour
{
	/// <summary>ロード用UIイメージ.</summary>
	[SerializeField]
	private UITexture m_loadIcon = null;

	/// <summary>固定UIイメージ.</summary>
	[SerializeField]
	private UISprite m_fixedIcon = null;


	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>初期化.</summary>
	/// <param name="itemSrcId">アイテムのソースＩＤ</param>
	/// <param name="sex">性別</param>
	/// <param name="iconNo">アイコンの番号</param>
	/// <param name="isCollected">パーツを獲得ずみかどうか</param>
	public void Init(int itemSrcId,int sex,int iconNo, bool isCollected)
	{
		// イメージを設定.
		DownloadItemIcon itemIcon = this.GetComponent<DownloadItemIcon>() as DownloadItemIcon;
		// Without a DownloadItemIcon the icon is not set, but the tint below is still applied.
		if (itemIcon != null) {
			itemIcon.SetItemSrcId (itemSrcId, sex, iconNo);
		}
		// 獲得ずみかどうかでアイコンのカラーを作る.
		if (!isCollected) {
			// Items not yet collected are dimmed to half grey. Collected items keep the colour
			// they already had; it is never reset here.
			Color nonColor = new Color(0.5f, 0.5f, 0.5f);
			if (m_loadIcon != null) {
				m_loadIcon.color = nonColor;
			}
			if (m_fixedIcon != null) {
				m_fixedIcon.color = nonColor;
			}
		}
	}
}

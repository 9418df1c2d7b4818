//
// ガチャボーナス選択操作コントロールクラス
//
using UnityEngine;

/// <summary>
/// ガチャボーナス選択操作コントロールクラス.
/// </summary>
public class GachaBonusSelectControl : MonoBehaviour
{
	/// <summary>オーナーとなるゲームオブジェクト.</summary>
	public GameObject	m_owner = null;

	/// <summary>金箱で選択されたプレビューの景品リスト.</summary>
	[SerializeField]
	private GachaPopupPrizeList		m_popupPrizeList;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>ポップアップの景品リストが有効になった時.</summary>
	/// <param name="ppl">景品リスト</param>
	public void OnEnablePopupPrizeList(GachaPopupPrizeList ppl)
	{
		// The list itself is passed as the argument so the owner can act on it. With no owner the
		// event is dropped.
		if (m_owner != null) {
			// 景品リストのイベントであるため、引数付きで親に通知する.
			m_owner.SendMessage ("OnEnableBonusSelectPrizeItemList", ppl, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>ポップアップ景品がクリックされた時.</summary>
	/// <param name="elm">景品要素</param>
	public void OnPopupPrizeClick(GachaPrizeElement elm)
	{
		if (m_owner != null) {
			// 景品要素のイベントであるため、引数付きで親に通知する.
			m_owner.SendMessage ("OnBonusSelectPopupPrizeClick", elm, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>選択されているガチャアイテムＩＤを取得する.</summary>
	public string GetSelectedGachaItemId()
	{
		if (m_popupPrizeList != null) {
			// Every call rescans the prize elements under the list.
			GachaPrizeElement[] prizeElmArray = m_popupPrizeList.GetComponentsInChildren<GachaPrizeElement>();
			if (prizeElmArray != null) {
				foreach (GachaPrizeElement elm in prizeElmArray) {
					if (elm.Checked) {
						// The first checked element in hierarchy order wins, so at most one id is
						// reported.
						return elm.m_gachaItemId;
					}
				}
			}
		}

		// This is returned when no element is checked or no list is set. GachaBonusGetButton polls
		// it every frame and treats the empty result as nothing selected.
		return string.Empty;
	}
}

/*
 * Holds a prize list and mirrors the chosen entry: a click sends the GachaPrizeElement to the
 * owner as OnPopupPrizeClick and copies its name and description into two status labels. The check
 * helpers walk the GachaPrizeElements under this object and set their toggles by int m_id or by
 * string m_gachaItemId, either for one element or exclusively. They write through Checked, which
 * suppresses the element's own forwarding, so setting checks here does not loop back into
 * OnListClick.
 */
using UnityEngine;
using ixsavioGacha;

/// ガチャポップアッププライズリスト
public class GachaPopupPrizeList : MonoBehaviour
{
	/// オーナー
	public GameObject m_owner = null;
	
	/// タイトル（名前）
	public UILabel m_statusName = null;
	
	/// ステータス（説明文）
	public UILabel m_statusText = null;

	/// Start is called once before any Update method is called
	void Start ()
	{
		// OnEnable has already run before Start on first activation, so the owner receives
		// OnEnablePopupPrizeList twice then.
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
			m_owner.SendMessage("OnEnablePopupPrizeList", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// リストをクリックした
	/// @param gmobj リスト（GachaPrizeElement）の GameObject
	public void OnListClick(GameObject gmobj)
	{
		// A GameObject without a GachaPrizeElement is ignored entirely, including the labels.
		GachaPrizeElement element = gmobj.GetComponent<GachaPrizeElement>();
		if (element != null)
		{
			if (m_owner != null)
			{
				m_owner.SendMessage ("OnPopupPrizeClick", element, SendMessageOptions.DontRequireReceiver);
			}
			if (m_statusName != null)
			{
				m_statusName.text = element.m_itemName;
			}
			if (m_statusText != null)
			{
				m_statusText.text = element.m_description;
			}
		}
	}
	
	/// 全てのチェックを外す
	public void ClearCheckedElementAll()
	{
		// GetComponentsInChildren also includes this object and, by default, only active children,
		// so inactive elements keep their check state.
		GachaPrizeElement[] prizeElements = gameObject.GetComponentsInChildren<GachaPrizeElement>();
		if (prizeElements != null)
		{
			foreach(GachaPrizeElement element in prizeElements)
			{
				element.Checked = false;
			}
		}
	}
	/// 指定のアイテムのチェックを入れて、他のチェックを外す
	/// @param id アイテムのID
	/// @param isChecked チェックをいれるか
	public void SingelCheckedElement(int id, bool isChecked)
	{
		GachaPrizeElement[] prizeElements = gameObject.GetComponentsInChildren<GachaPrizeElement>();
		if (prizeElements != null)
		{
			foreach(GachaPrizeElement element in prizeElements)
			{
				// Every element with a matching id gets isChecked and all others are cleared, so
				// passing false leaves every toggle off.
				if (element.m_id == id)
				{
					element.Checked = isChecked;
				}
				else
				{
					element.Checked = false;
				}
			}
		}
	}
	/// 指定のアイテムのチェックを入れる
	/// @param id アイテムのID
	/// @param isChecked チェックをいれるか
	public void CheckedElement(int id, bool isChecked)
	{
		GachaPrizeElement[] prizeElements = gameObject.GetComponentsInChildren<GachaPrizeElement>();
		if (prizeElements != null)
		{
			foreach(GachaPrizeElement element in prizeElements)
			{
				if (element.m_id == id)
				{
					element.Checked = isChecked;
					// Stops at the first match, so when ids repeat only the first element found
					// changes.
					break;
				}
			}
		}
	}
	/// 指定のアイテムのチェックを入れて、他のチェックを外す
	/// @param gachaItemId アイテムのID
	/// @param isChecked チェックをいれるか
	public void SingelCheckedElement(string gachaItemId, bool isChecked)
	{
		GachaPrizeElement[] prizeElements = gameObject.GetComponentsInChildren<GachaPrizeElement>();
		if (prizeElements != null)
		{
			foreach(GachaPrizeElement element in prizeElements)
			{
				// Same exclusive rule as the int overload, matched by item ID string instead of
				// m_id.
				if (element.m_gachaItemId.Equals(gachaItemId))
				{
					element.Checked = isChecked;
				}
				else
				{
					element.Checked = false;
				}
			}
		}
	}
	/// 指定のアイテムのチェックを入れる
	/// @param gachaItemId アイテムのID
	/// @param isChecked チェックをいれるか
	public void CheckedElement(string gachaItemId, bool isChecked)
	{
		GachaPrizeElement[] prizeElements = gameObject.GetComponentsInChildren<GachaPrizeElement>();
		if (prizeElements != null)
		{
			foreach(GachaPrizeElement element in prizeElements)
			{
				if (element.m_gachaItemId.Equals(gachaItemId))
				{
					element.Checked = isChecked;
					// As with the int overload, only the first matching element is changed.
					break;
				}
			}
		}
	}
}

//
// 景品一覧画面コントロールクラス
//
using UnityEngine;

/// <summary>
/// 景品一覧画面コントロールクラス.
/// </summary>
public class DressUpGachaPrizeListControl : DressUpGachaBaseControl
{
	void OnEnable()
	{
		// The owner learns of this screen only through this message, so the prize list depends on
		// the owner to fill it.
		if (m_owner != null) {
			m_owner.SendMessage ("OnEnableDressUpGachaPrizeListControl", this, SendMessageOptions.DontRequireReceiver);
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
}

//
// ガチャボーナス獲得ボタンコントロールクラス
//
using UnityEngine;

/// <summary>
/// ガチャボーナス獲得ボタンコントロールクラス.
/// </summary>
public class GachaBonusGetButton : MonoBehaviour
{
	/// <summary>ガチャボーナス選択コントローラ.</summary>
	[SerializeField]
	private GachaBonusSelectControl m_bonusSelectControl;

	/// <summary>UIボタン.</summary>
	[SerializeField]
	private UIButton	m_uiButton;

	// Use this for initialization
	void Start ()
	{
		// 初期化は選択無しと見なして非アクティブにしておく.
		if (m_uiButton != null) {
			// The button starts disabled until Update sees a selected prize.
			m_uiButton.isEnabled = false;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (m_uiButton != null && m_bonusSelectControl != null) {
			// The enabled state follows the selection every frame. It is only written when it
			// changes.
			if (m_bonusSelectControl.GetSelectedGachaItemId().Length > 0) {
				if (!m_uiButton.isEnabled) {
					m_uiButton.isEnabled = true;
				}
			} else {
				if (m_uiButton.isEnabled) {
					m_uiButton.isEnabled = false;
				}
			}
		}
	}
}

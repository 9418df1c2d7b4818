using UnityEngine;

/// ガチャ選択ウィンドウの背景の画像設定
public class GachaTitleBGContorl : MonoBehaviour {
	/// オーナー
	[SerializeField]
	private GameObject m_owner = null;

	/// ラベル
	[SerializeField]
	private UILabel m_label = null;

	/// ラベルを設定する
	public void SetLabel(string text)
	{
		if (m_label != null)
		{
			m_label.text = text;
		}
	}

	/// ウィンドウタイトルの設定.
	private void setupTitleBGLabel()
	{
		if (m_owner != null)
		{
			// The owner is expected to call SetLabel back; without a receiver the label keeps its
			// scene text.
			m_owner.SendMessage("OnSetupWindowTitleLabel", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// Startです
	void Start ()
	{
		setupTitleBGLabel();
	}

	/// Update is called once per frame
	void Update ()
	{

	}
}

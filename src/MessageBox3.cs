using UnityEngine;

/// <summary>
/// OK だけの箱 (プレハブ MessageBox3 の部品). 子の "Message" に文を出し, 子の "BtnOK" で callback を呼ぶ.
/// </summary>
public class MessageBox3 : MonoBehaviour
{
	public delegate void Callback();

	public Callback callback;
	private UILabel m_message;

	public void Init()
	{
		Transform label = transform.Find("Message");
		m_message = label != null ? label.GetComponent<UILabel>() : null;
		Transform ok = transform.Find("BtnOK");
		if (ok != null && ok.GetComponent<UIButton>() != null)
		{
			EventDelegate.Add(ok.GetComponent<UIButton>().onClick, () => { if (callback != null) callback(); });
		}
	}

	public void Show(string message)
	{
		if (m_message != null)
		{
			m_message.text = message;
		}
		gameObject.SetActive(true);
	}
}

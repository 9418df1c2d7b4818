/*
 * Builds a yes/no confirm box from MessageBox4's shared builders. Init creates the hidden frame,
 * the labels and two buttons, and Show sets the texts and reveals the box. Each button hands its
 * RESULT to callback through press. Init must run first, because Show and Release use the objects
 * it creates.
 */
using UnityEngine;

/// <summary>
/// はい/いいえの確認の箱. Init で "UI Root" の下に作り, ボタンで callback を呼ぶ. Release で消す.
/// </summary>
public class MessageBox2
{
	public enum RESULT
	{
		YES,
		NO,
	}

	public delegate void Callback(RESULT result);

	public Callback callback;
	private GameObject m_root;
	private UILabel m_title;
	private UILabel m_message;
	private UILabel m_okLabel;

	public void Init()
	{
		m_root = MessageBox4.makeRoot("MessageBox2");
		m_title = MessageBox4.addLabel(m_root, "Title", 70f, 380);
		m_message = MessageBox4.addLabel(m_root, "Message", 20f, 380);
		// Only the OK label is kept, so Show can retitle it while the cancel text stays fixed.
		m_okLabel = MessageBox4.addLabel(MessageBox4.addButton(m_root, "BtnOK", -90f, () => press(RESULT.YES)), "Label", 0f, 150);
		MessageBox4.addLabel(MessageBox4.addButton(m_root, "BtnCancel", 90f, () => press(RESULT.NO)), "Label", 0f, 150).text = "キャンセル";
	}

	public void Show(string title, string okLabel, string message)
	{
		m_title.text = title;
		m_okLabel.text = okLabel;
		m_message.text = message;
		m_root.SetActive(true);
	}

	private void press(RESULT result)
	{
		if (callback != null)
		{
			callback(result);
		}
	}

	public void Release()
	{
		Object.Destroy(m_root);
	}
}

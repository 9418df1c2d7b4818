/*
 * Holds a dialog's message label, its buttons and the chosen ResultCode. Each OnClick handler
 * stores its code in Result, runs every onFinished delegate, then destroys the dialog's
 * GameObject, so listeners must read Result inside the callback. Both OnClickClose and
 * OnClickCancel report Cancel, which is also the starting value.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ダイアログボタン.
/// </summary>
[AddComponentMenu("WLUI/Interaction/Dialog Result")]
public class WLDialogResult : MonoBehaviour {
	[SerializeField]
	private UILabel m_messageLabel;
	
	[SerializeField]
	private GameObject[] m_buttons;

	/// <summary>
	/// Run by every OnClick handler, after Result has been set.
	/// </summary>
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[SerializeField]
	private ResultCode m_result = ResultCode.Cancel;
	public ResultCode Result {
		get {
			return m_result;
		}
		set {
			m_result = value;
		}
	}

	public enum ResultCode
	{
		Cancel,
		Yes,
		No,
		Ok
	}

	/// <summary>
	/// メッセージを設定します。
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetMessage(string text)
	{
		// Does nothing when no label is assigned.
		if (!m_messageLabel) return;

		m_messageLabel.text = text;
	}

	/// <summary>
	/// ボタンテキストを設定します。
	/// </summary>
	/// <param name="index"></param>
	/// <param name="text"></param>
	public void SetButtonLabel(int index, string text)
	{
		// A missing array or an out-of-range index is ignored. The first UILabel found on the
		// button or its children receives the text.
		if (m_buttons == null) return;
		if (index < 0) return;
		if (index >= m_buttons.Length) return;

		UILabel	label = m_buttons[index].GetComponentInChildren<UILabel>();
		if (label) {
			label.text = text;
		}
	}
	/// <summary>
	/// ボタンの有効状態を設定します。
	/// </summary>
	/// <param name="index"></param>
	/// <param name="enabled"></param>
	public void SetButtonEnable(int index, bool enabled)
	{
		if (m_buttons == null) return;
		if (index < 0) return;
		if (index >= m_buttons.Length) return;

		// Only a UIButton on the button object itself is affected, not one on its children.
		UIButton button = m_buttons[index].GetComponent<UIButton>();
		if (button) {
			button.isEnabled = enabled;
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The GameObject argument isn't read.
	/// </summary>
	public void OnClickClose(GameObject tmp)
	{
		Result = ResultCode.Cancel;

		// Destroy is deferred by Unity until the end of the frame, so the dialog and its Result
		// are still readable while these delegates run.
		EventDelegate.Execute(onFinished);

		DestroyObject(gameObject);
	}
	
	public void OnClickYes(GameObject tmp)
	{
		Result = ResultCode.Yes;

		EventDelegate.Execute(onFinished);

		DestroyObject(gameObject);
	}
	
	public void OnClickNo(GameObject tmp)
	{
		Result = ResultCode.No;

		EventDelegate.Execute(onFinished);

		DestroyObject(gameObject);
	}
	
	public void OnClickOk(GameObject tmp)
	{
		Result = ResultCode.Ok;

		EventDelegate.Execute(onFinished);

		DestroyObject(gameObject);
	}
	
	public void OnClickCancel(GameObject tmp)
	{
		Result = ResultCode.Cancel;

		EventDelegate.Execute(onFinished);

		DestroyObject(gameObject);
	}

}

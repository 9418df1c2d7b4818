using UnityEngine;

/// <summary>
/// お知らせと待ちの箱 (くるくる付き). callback が null の間は OK を押しても閉じない. Release で消す.
/// </summary>
public class MessageBox4
{
	public delegate void Callback();

	public Callback callback;
	private GameObject m_root;
	private UILabel m_title;
	private UILabel m_message;
	private GameObject m_kuruKuru;

	public void Init()
	{
		m_root = makeRoot("MessageBox4");
		m_title = addLabel(m_root, "Title");
		m_message = addLabel(m_root, "Message");
		m_kuruKuru = new GameObject("KuruKuru");
		m_kuruKuru.AddComponent<UISprite>().spriteName = "KuruKuru";
		m_kuruKuru.transform.parent = m_root.transform;
		m_kuruKuru.SetActive(false);
		addButton(m_root, "BtnOK", () => { if (callback != null) callback(); });
	}

	/// <summary>title は null なら出さない.</summary>
	public void Show(string title, string message)
	{
		SetParam(title, message);
		m_root.SetActive(true);
	}

	public void SetParam(string title, string message)
	{
		m_title.text = title;
		m_title.gameObject.SetActive(title != null);
		m_message.text = message;
	}

	public void ShowKuruKuru(bool show)
	{
		m_kuruKuru.SetActive(show);
	}

	public void Release()
	{
		Object.Destroy(m_root);
	}

	/// <summary>"UI Root" の下の, 閉じた箱.</summary>
	internal static GameObject makeRoot(string name)
	{
		GameObject root = new GameObject(name);
		GameObject uiRoot = GameObject.Find("UI Root");
		if (uiRoot != null)
		{
			root.transform.parent = uiRoot.transform;
		}
		root.SetActive(false);
		return root;
	}

	internal static UILabel addLabel(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<UILabel>();
	}

	internal static GameObject addButton(GameObject parent, string name, EventDelegate.Callback onClick)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		EventDelegate.Add(go.AddComponent<UIButton>().onClick, onClick);
		return go;
	}
}

/*
 * Builds a notice/wait box at runtime and supplies the static builders that MessageBox2 also uses.
 * makeRoot makes a hidden framed root under "UI Root", and addLabel and addButton hang children on
 * a parent. Init uses them to assemble the title, the message, a hidden spinner and one OK button
 * whose click goes to callback. Show fills the texts through SetParam and reveals the box, and
 * Release destroys the root together with its children.
 */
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
		m_title = addLabel(m_root, "Title", 70f, 380);
		m_message = addLabel(m_root, "Message", 20f, 380);
		m_kuruKuru = new GameObject("KuruKuru");
		m_kuruKuru.AddComponent<UISprite>().spriteName = "KuruKuru";
		m_kuruKuru.transform.parent = m_root.transform;
		m_kuruKuru.SetActive(false);
		addLabel(addButton(m_root, "BtnOK", 0f, () => { if (callback != null) callback(); }), "Label", 0f, 150).text = "OK";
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
		// A null title hides the title label; any non-null title, an empty one included, shows it.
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

	/// <summary>"UI Root" の下の, 閉じた箱 (画面の中ほど, 奥の窓より手前).</summary>
	internal static GameObject makeRoot(string name)
	{
		GameObject root = new GameObject(name);
		UISprite frame = root.AddComponent<UISprite>();
		frame.spriteName = "message_box";
		frame.width = 420;
		frame.height = 200;
		frame.depth = 20;
		GameObject uiRoot = GameObject.Find("UI Root");
		// If no "UI Root" exists, the box is left unparented.
		if (uiRoot != null)
		{
			root.transform.parent = uiRoot.transform;
		}
		// Boxes start hidden until Show turns them on.
		root.SetActive(false);
		return root;
	}

	/// <summary>y: 親の中ほどからの高さ. width: 幅.</summary>
	internal static UILabel addLabel(GameObject parent, string name, float y, int width)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(0f, y, 0f);
		UILabel label = go.AddComponent<UILabel>();
		label.width = width;
		label.height = 40;
		label.depth = 22;
		return label;
	}

	/// <summary>箱の下の段, 中ほどから x の所のボタン.</summary>
	internal static GameObject addButton(GameObject parent, string name, float x, EventDelegate.Callback onClick)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		// Buttons sit 55 units below the centre, and their depth 21 lies between the frame (20)
		// and labels (22), so a label on a button draws over the button's sprite.
		go.transform.localPosition = new Vector3(x, -55f, 0f);
		UISprite sprite = go.AddComponent<UISprite>();
		sprite.spriteName = "button";
		sprite.width = 160;
		sprite.height = 44;
		sprite.depth = 21;
		EventDelegate.Add(go.AddComponent<UIButton>().onClick, onClick);
		return go;
	}
}

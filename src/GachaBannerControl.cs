//
// ガチャバナー表示コントロール.
//
using ixsavioGacha;
using misaRex;
using UnityEngine;

/// <summary>
/// ガチャバナー表示コントロール.
/// </summary>
public class GachaBannerControl : MonoBehaviour
{
	/// <summary>オーナーとなるゲームオブジェクト.</summary>
	public GameObject	m_owner = null;

	/// <summary>UI</summary>
	[SerializeField]
	private UITexture	m_uiTexture;
	
	/// <summary>テクスチャ.</summary>
	[SerializeField]
	private Texture	m_texture;

	/// <summary>取得する画像へのファイルモード.</summary>
	public FilterMode	m_filterMode;
	/// <summary>サイズ自動調整.</summary>
	public bool		m_snap;
	/// <summary>ガチャ管理.</summary>
	private ItemGachaManager	m_itemGachaMan;
	/// <summary>ガチャ種別名.</summary>
	public string	m_typeName = string.Empty;
	/// <summary>ガチャ種別.</summary>
	public ItemGachaManager.GachaType	m_gachaType = ItemGachaManager.GachaType.NONE;
	/// <summary>ガチャID.</summary>
	public string	m_gachaId = string.Empty;
	/// <summary>画像パス.</summary>
	[SerializeField]
	private string	m_imagePath = string.Empty;

	/// <summary>次のFrameで画像をリロードするかどうか.</summary>
	public bool		m_reload = true;

	/// <summary>読み込み中かどうか.</summary>
	bool		m_loading = true;
	/// <summary>要求済みの画像へのファイルパス.</summary>
	string		m_requestedImagePath = string.Empty;
	/// <summary>Texture初期値の横幅.</summary>
	int			m_initTexW = 1;
	/// <summary>Texture初期値の縦幅.</summary>
	int			m_initTexH = 1;

	/// <summary>
	/// Ekoの準備.
	/// </summary>
	private void SetupIxsavio()
	{
		// The lookup is cached: once the manager is found, later calls return at once. While the
		// lookup keeps returning null, Update retries it every frame.
		if (m_itemGachaMan != null) return;
		m_itemGachaMan = ( ItemGachaManager)InstanceManager.getInstance().getInstance(INSTANCEID.ITEMGACHA_MANAGER);		
	}

	/// <summary>
	/// ガチャ種別設定.
	/// </summary>
	private void setupGachaType()
	{
		if (m_owner != null)
		{
			// The owner receives this banner's GameObject. OnSetGachaType below is a SendMessage
			// target on this object that stores whatever type it is given.
			m_owner.SendMessage("OnSetupGachaType",
			                    this.gameObject,
			                    SendMessageOptions.DontRequireReceiver);
		}	
	}

	// ガチャ種別設定.
	private void OnSetGachaType(ItemGachaManager.GachaType type)
	{
		m_gachaType = type;
	}

	/// <summary>
	/// アクティブになったら.
	/// </summary>
	void OnEnable()
	{
		if (m_owner != null)
		{
			m_owner.SendMessage("OnEnableGachaBannerControl",
			                    this,
			                    SendMessageOptions.DontRequireReceiver);
		}
	}
	/// <summary>画像パスを設定する.</summary>
	/// <param name="imagePath">画像パス</param>
	public void SetImagePath(string imagePath)
	{
		// Setting m_reload makes the next Update cancel any outstanding request and start loading
		// the new path from scratch.
		m_imagePath   = imagePath;
		m_reload 	  = true;
	}

	/// <summary>テクスチャを設定.</summary>
	/// <param name="texture">テクスチャ</param>
	private void setTexture(Texture texture)
	{
		m_texture 	 = texture;
		
		if (m_uiTexture != null)
		{
			// テクスチャをサイズ.
			m_uiTexture.mainTexture = texture;
			
			// With m_snap the widget takes the texture's pixel size. Otherwise it is scaled to fit
			// inside the size captured in Start, keeping the texture's aspect.
			if (m_snap)
			{
				m_uiTexture.width  = texture.width;
				m_uiTexture.height = texture.height;
			}
			else
			{
				// テクスチャのアスペクト比を計算する.
				float imgAspect = 1f;
				if (texture.width != 0 && texture.height != 0)
				{
					imgAspect = (float)texture.width / (float)(texture.height);
				}
				// Textureの幅と、元々設定されている幅を比べる.
				// 大きい場合は幅、高さの調整比率を取得する.
				float ratioWidth  = (float)texture.width  / (float)m_initTexW;
				float ratioHeight = (float)texture.height / (float)m_initTexH;

				int width  = 1;
				int height = 1;
				// The axis with the larger ratio is pinned to the initial size. Example: an
				// initial 200x100 box and a 400x100 texture give ratios 2 and 1, so the widget
				// becomes 200x50. Smaller textures are scaled up the same way.
				if(ratioWidth > ratioHeight) 
				{
					width  = m_initTexW;
					height = (int)(texture.height / ratioWidth);
				} 
				else
				{
					width  = (int)(texture.width  / ratioHeight);
					height = m_initTexH;
				}
				m_uiTexture.width  = width;
				m_uiTexture.height = height;
			}
		}
	}

	// 破棄（主にpopから呼ばれる）.
	void OnDestroy()
	{
		if (m_uiTexture != null)
		{
			m_uiTexture.mainTexture = null;
		}

		if (m_texture != null)
		{
			m_texture = null;
		}
		
		// An outstanding request is released through the manager so it is not left pending after
		// this banner is destroyed.
		if (m_requestedImagePath.Length > 0)
		{
			if (m_itemGachaMan != null)
			{
				m_itemGachaMan.cancelImage(m_requestedImagePath);
			}
			
			m_requestedImagePath = string.Empty;
		}
		
		m_loading = false;
		m_reload  = false;
	}

	// Use this for initialization
	void Start ()
	{
		if(m_uiTexture != null)
		{
			// The designer-set widget size is read before any texture is assigned, and setTexture
			// uses it as the bounding box. Until then the defaults of 1 keep those divisions from
			// dividing by zero.
			m_initTexW = m_uiTexture.width;
			m_initTexH = m_uiTexture.height;

			m_uiTexture.mainTexture = null;
		}

		// The owner is only asked for a type when none was set on the component.
		if (m_gachaType == ItemGachaManager.GachaType.NONE)
		{
			setupGachaType();
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		SetupIxsavio();

		// Nothing runs until the manager exists. A pending m_reload stays set, so a path given
		// early is still loaded once the manager appears.
		if (m_itemGachaMan == null) return;
		
		// 画像パスに変化があった場合、とりなおし.
		// @note
		//  今読み込んでいる画像パスを一度Cancelして読み込ませる.
		//  本来は最初に呼ばれていた画像同士であることが確定している場合、
		//  ここだけ取り消すのはどうかと思うが、今のところ呼ばれたらアウトで、
		//  読み込んでいる画像が最後に呼ばれた画像の場合擬似的に判断。
		if (m_reload)
		{
			// The previous request is cancelled so a changed path always starts a fresh request
			// instead of reusing the old one.
			if (m_requestedImagePath.Length > 0)
			{
				m_itemGachaMan.cancelImage(m_requestedImagePath);
				m_requestedImagePath = string.Empty;
			}

			m_reload  = false;
			m_loading = true;
		}

		// 画像の読み込み.
		if (m_loading)
		{
			// 画像パスが不正な場合は読み込まない.
			if (m_imagePath.Length == 0)
			{
				m_loading = false;
			}

			// まだ読み込んでいない場合は読み込むリクエストを発行.
			if (m_requestedImagePath.Length == 0)
			{
				// A false return ends loading. On success the path is recorded, so later frames
				// poll getImage rather than requesting again.
				if (!m_itemGachaMan.requestImage(m_imagePath, m_filterMode, false))
				{
					m_loading = false;
				}
				else
				{
					m_requestedImagePath = m_imagePath;
				}
			}

			// 画像の読み込みが完了したらＧＵＩに設定して終了.
			if (m_requestedImagePath.Length > 0)
			{
				// getImage is polled each frame until it returns a texture.
				Texture texture = m_itemGachaMan.getImage(m_requestedImagePath);
				if (texture != null)
				{
					// テクスチャを設定.
					setTexture(texture);

					// 親に通知.
					if (m_owner != null)
					{
						// The owner is notified only after the texture and widget size are
						// applied, so it sees the final dimensions.
						m_owner.SendMessage("OnUpdateTexture", this, SendMessageOptions.DontRequireReceiver);
					}

					m_loading = false;
				}
				else
				{
					// ロード中かどうか.
					GachaImageCache.LoadState loadState = m_itemGachaMan.getImageLoadState(m_requestedImagePath);
					// Any state other than LOADING without a texture stops polling. Only another
					// SetImagePath restarts it.
					if (loadState != GachaImageCache.LoadState.LOADING)
					{
						// ロード中でなければ何かがおかしい.
						m_loading = false;
					}
				}
			}
		}
	}
}

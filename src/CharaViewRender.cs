/*
 * Renders one character model into an offscreen square texture that a UI element displays. Init
 * sizes a power-of-two texture from a base width, height and resolution scale, then builds a pivot
 * object with a prefab camera child. Each Update advances a self-created model, applies any
 * requested camera refresh and calls Draw. Draw positions the model from m_rotModel, m_posModel
 * and m_offset and renders the camera into the texture. The model is either owned here
 * (CreateModel/DeleteModel) or attached from outside (AttachModel/DetachModel), as tracked by
 * m_created. Zoom and orbit change the camera distance and the pivot rotation.
 */
using UnityEngine;
using wl3d;
using wrap;
using zalbeRo;
using elriRix;

/// <summary>
/// AR表示用/描画
/// </summary>
public class CharaViewRender : MonoBehaviour {
	/// <summary>
	/// 解像度設定
	/// </summary>
	private WLResolutionSettings m_wlResoSettings = null;
	
	/// <summary>
	/// モデル描画用カメラのプレハブ
	/// </summary>
	[SerializeField]
	private GameObject m_model2DCameraPrefab = null;

	public RenderTexture renderTexture {
		get;
		private set;
	}

	private GameObject m_cameraObj = null;
	private Camera m_camera = null;
	/// <summary>
	/// Pivot that RotateCamera turns. The camera is its child, pushed out along local z by
	/// UpdateCameraMatrix.
	/// </summary>
	private GameObject m_cameraAxis = null;

	private misaRex.CharaChangeMotion m_charaChangeMotion;

	/// <summary>
	/// Set from outside to request one UpdateCameraMatrix call on the next Update; it is cleared
	/// once applied.
	/// </summary>
	public bool m_updateCamera = false;

	// 画面表示用らしい.
	public enum ScreenMode
	{
		NONE,
		PORTRAIT,
		LANDSCAPE,
		AUTO,
	}
	public ScreenMode m_screenMode;

	/// <summary>
	/// 基準となる幅
	/// </summary>
	public float m_baseW = 0.0f;

	/// <summary>
	/// 基準となる高さ.
	/// </summary>
	public float m_baseH = 0.0f;

	/// <summary>
	/// AR表示用/視線とキャラ足元の距離限界値
	/// </summary>
	public Vector2 m_clampDistance = new Vector2( 40, 110 );

	/// <summary>
	/// AR表示用/ビュー縦方向回転限界値
	/// </summary>
	public Vector2 m_clampRotateX = new Vector2( -30, 15 );
	
	public int	m_texW = 0;
	public int	m_texH = 0;
	private float m_distance = 75.0f;
	public float m_defaultDistance = 75.0f;
	/// <summary>
	/// Resolution scale used by the last rebuild. Because this and m_baseW/m_baseH start at zero,
	/// the first Init rebuilds unless its inputs are also zero.
	/// </summary>
	public float m_resoScale = 0;
	public Color m_bgColor = new Color( 0.0f, 0.0f, 0.0f, 0.0f );
	/// <summary>
	/// Draw adds this to the model position with x negated, and CreateCamera places the pivot at
	/// m_cameraAxisOffset plus this value.
	/// </summary>
	public Vector3 m_offset = new Vector3( -10000.0f, -10000.0f, 0.0f );
	/// <summary>
	/// Part of the texture that holds the w by h image. CreateCamera sets it and CharaViewControl
	/// copies it to the UI.
	/// </summary>
	public Rect m_uvRect = new Rect( 0, 0, 1, 1 );
	public Vector3 m_cameraAxisOffset = new Vector3( 0, 25, 0 );
	/// <summary>
	/// Image height over texture height, set by Init and floored at 0.1. UpdateCameraMatrix
	/// enlarges the camera distance from it.
	/// </summary>
	public float m_cameraScale = 1.0f;

	Matrix m_world = new Matrix();
	
	public Vector3 m_posModel = new Vector3( 0, 0, 0 );
	/// <summary>
	/// Model Euler angles in degrees, read by Draw. CharaViewControl adds yaw to it and ResetCamera
	/// zeroes it.
	/// </summary>
	public Vector3 m_rotModel = new Vector3( 0, 0, 0 );
	public bool m_disableAmbient = true;
	
	/// <summary>
	/// モデルビューオブジェクト.
	/// </summary>
	private IXSAVIOPlayerCharacter m_viewModel;
	public IXSAVIOPlayerCharacter getViewModel()
	{
		return m_viewModel;
	}
	/// <summary>
	/// DetachModel releases a previously attached model, while DeleteModel destroys one made by
	/// CreateModel, which DetachModel refuses to release. Returns false when given null.
	/// </summary>
	public bool AttachModel( IXSAVIOPlayerCharacter viewModel )		// 自分で作成したキャラではなく、外部から参照するキャラを登録。
	{
		Debug.Log ("AttachModel!");
		DetachModel();
		// すでに作っちゃったモデルがあれば破棄
		DeleteModel();
		
		m_viewModel = viewModel;
		return (m_viewModel != null);
	}
	public IXSAVIOPlayerCharacter DetachModel()
	{
		// Models made by CreateModel stay owned here, so the caller gets null and only DeleteModel
		// removes them.
		if (m_created) {
			// 自分で作成した場合、Detachは禁止.
			return null;
		}
		
		Debug.Log ("DetachModel!");
		// Clearing the cached target lets Draw pick up the next model's link object and restart
		// its particles.
		m_renderTarget = null;
		IXSAVIOPlayerCharacter ret = m_viewModel;
		m_viewModel = null;
		return ret;
	}
	
	/// <summary>
	/// True while m_viewModel came from CreateModel and must be destroyed here. Update, OnEnable
	/// and OnDisable act on the model only in that case.
	/// </summary>
	private bool m_created = false;
	/// <summary>
	/// モデル/作成 → DeleteModel() で削除.
	/// </summary>
	public bool CreateModel(int modelType,string label)		// 外部から参照せず、作ったキャラ。
	{
		// A previous owned model is destroyed, while an attached one is only unreferenced.
		if( m_viewModel != null ){
			if (m_created) {
				m_viewModel.destroy();
			}
			m_viewModel = null;
			Utilwl3d.systemGC("CCharacterView.createModel");
		}
		m_viewModel = new IXSAVIOPlayerCharacter();
		m_viewModel.create();
		// Loading is asynchronous, so Draw waits for isModelCreated before drawing.
		m_viewModel.setAsync(true);
		m_viewModel.setModel(modelType, null, new String(label), 1.0f, 1.0f);
		m_created = true;
		return true;
	}
	/// <summary>
	/// モデル/削除
	/// </summary>
	public void DeleteModel()
	{
		// RotateCamera also stops until Draw finds a new target.
		m_renderTarget = null;
		if( m_viewModel != null ){
			if (m_created) {
				m_viewModel.destroy();
				m_created = false;
			}
			m_viewModel = null;
			Utilwl3d.systemGC("CCharacterView.deleteModel");
		}
	}

	/// <summary>
	/// モデルビュー/描画処理
	/// </summary>
	private void Draw()
	{
		SetupIxsavio();

		if (m_viewModel != null && m_viewModel.isModelCreated()) {
			if( !m_viewModel.isVisible() ){
				m_viewModel.setVisible( true );
			}

			// リンクの親を引っ張ってくる
			LinkModel linkModel = UnityLink.getCommon().find(m_viewModel.getLinkKey()) as LinkModel;
			if (linkModel != null && linkModel.gameObject != null) {
				// The link object is cached on the first successful lookup, and its stopped
				// particle systems are restarted only at that moment.
				if (m_renderTarget == null) {
					m_renderTarget = linkModel.gameObject;
					
					ParticleSystem[] particles = linkModel.gameObject.GetComponentsInChildren< ParticleSystem >();
					foreach( ParticleSystem particle in particles )
					{
						if(particle.isStopped)
							particle.Play();
					}
				}
				
				// 環境光無効化するかどうかのソレ..
				if( linkModel.gameObject.GetComponent< ModelBehaviour >() != null ){
					if ( linkModel.gameObject.GetComponent< ModelBehaviour >().GetParam< CharacterParam >() != null ) {
						// Reapplied every Draw, so a change to m_disableAmbient takes effect on
						// the next frame.
						linkModel.gameObject.GetComponent< ModelBehaviour >().GetParam< CharacterParam >().disableAmbient = m_disableAmbient;
					}
				}
			}

			m_world.setIdentity();
			m_world.setRotationZXY( m_rotModel.x, m_rotModel.y, m_rotModel.z );
			
			// The x parts of the position and the offset are negated. With the defaults this gives
			// (10000, -10000, 0).
			Vector3 p = new Vector3(-m_posModel.x, m_posModel.y, m_posModel.z ) + new Vector3(-m_offset.x, m_offset.y, m_offset.z );
			m_world.setTranslation(p.x, p.y, p.z );
			
			//モデルに直接転送している
			m_viewModel.getTransform().copyFrom(m_world);

			m_viewModel.draw();
		}

		// テクスチャに関してはここ.
        if ((m_camera != null) && (m_camera.targetTexture != null)) 
		{
            // The camera is rendered by hand into the texture once per Draw, but only after Init
            // has built it.
            RenderTexture.active = renderTexture; 
            m_camera.Render(); 
        }
	}
	

	/// <summary>
	/// AR表示用/カメラ行列更新
	/// </summary>
	public void UpdateCameraMatrix() 
	{
		// カメラスケールより、移動制限を実行.
		float scale = m_cameraScale;
		float dist = m_distance;
		
		// The factor 1/scale - 1, floored at 0.1, is added to the distance. A scale of 0.9375
		// gives 0.0667, floored to 0.1, so 75 becomes 82.5; a scale of 0.5 gives 1 and doubles it.
		// Any scale above 1 also ends at the floor.
		if( scale != 1.0f ){
			scale = 1.0f / scale;
			scale -= 1;
			if( scale < 0.1f ){
				scale = 0.1f;
			}
			
			float distScale = dist * scale;
			dist += distScale;
		}
		
		// Requires the camera that Init builds. Only local z changes, along the pivot direction
		// that RotateCamera sets.
		Vector3 localPosition = m_camera.transform.localPosition;
		m_camera.transform.localPosition = new Vector3( localPosition.x, localPosition.y, dist );
	}

	/// <summary>
	/// AR表示用/アップ・ダウン
	/// </summary>
	/// <param name="zoom">Zoom.</param>
	public void ZoomCamera(float zoom)
	{
		// The stored distance is clamped before UpdateCameraMatrix enlarges it, so the applied z
		// can exceed m_clampDistance.y.
		m_distance = Mathf.Clamp( m_distance + zoom, m_clampDistance.x, m_clampDistance.y );
		UpdateCameraMatrix();
	}

	/// <summary>
	/// AR表示用/角度を-180～180の範囲に収める
	/// </summary>
	/// <returns>The angle180.</returns>
	/// <param name="deg">Deg.</param>
	float AdjustAngle180( float deg)
	{
		// Wraps by whole turns: 350 becomes -10 and -190 becomes 170, while 180 and -180 are kept
		// as they are.
		if (deg > 0)
		{
			while (deg > 180) deg -= 360;
		}
		else if (deg < 0 )
		{
			while (deg < -180) deg += 360;
		}
		
		return deg;
	}
	
	/// <summary>
	/// AR表示用/ビューの回転
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void RotateCamera(float x, float y)
	{
		// No orbit until Draw has found the model's link object.
		if (!m_renderTarget) return;
		
		// eulerAngles reports 0 to 360, so the sum is mapped to -180..180 before clamping. A pitch
		// of 350 plus 5 becomes -5, inside the default -30 to 15.
		float valueX = m_cameraAxis.transform.localRotation.eulerAngles.x + x;
		valueX = AdjustAngle180(valueX);
		valueX = Mathf.Clamp( valueX, m_clampRotateX.x, m_clampRotateX.y );	// X回転制限値限定

		float valueY = m_cameraAxis.transform.localRotation.eulerAngles.y + y;
		valueY = AdjustAngle180(valueY);

		m_cameraAxis.transform.localRotation = Quaternion.Euler(valueX , valueY, 0);
	}

	/// <summary>
	/// AR表示用/ビュー初期化
	/// </summary>
	public void ResetCamera()
	{
		// Only the stored distance changes here. The camera moves on the next UpdateCameraMatrix
		// call, for example through ZoomCamera or m_updateCamera.
		m_distance = m_defaultDistance;
		m_cameraAxis.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		m_rotModel = new Vector3(0,0,0);
	}
	
	/// <summary>
	/// AR表示用/ビュー作成
	/// </summary>
	/// <param name="baseW">基準となる幅.</param>
	/// <param name="baseH">基準となる高さ.</param>
	/// <param name="screenMode">画面モード.</param>
	/// <param name="force">強制的に作り直すかどうか.</param>
	public void Init( float baseW, float baseH, ScreenMode screenMode, bool force )
	{
		float resoScale = m_wlResoSettings.ResoScale;

		// Rebuilds only on a change or when forced, because CharaViewControl calls this every
		// frame.
		if( !force && m_baseW == baseW && m_baseH == baseH && m_resoScale == resoScale && m_screenMode == screenMode ){
			return;
		}

		DestroyCamera();
		
		m_screenMode = screenMode;
		m_baseW = baseW;
		m_baseH = baseH;
		m_resoScale = resoScale;

		//レンダーテクスチャ(baseWとbaseHのスケーリング)
		int w = (int)System.Math.Ceiling( m_baseW * m_resoScale);
		int h = (int)System.Math.Ceiling( m_baseH * m_resoScale);
		
		// テクスチャ作れるサイズに調整するよ!! ゆとり対応.
		int texW = 256;
		int texH = 256;
		
		// With base 640 by 960 and scale 1, w is 640 and h is 960, so this branch runs. texW
		// doubles 256 to 512 to 1024 and stops once both bases fit, and texH takes that value.
		if (w >= m_baseW || h >= m_baseH)
		{
			while((m_baseW > texW || m_baseH > texW) && texW < 2048)
			{
				texW *= 2;
			}
			texH = texW;
		}
		
		// Grows both sides until the scaled size fits, capped at 2048. At scale 0.5 the sizes 320
		// and 480 skip the branch above and end at 512.
		while((texH < h || texW < w) && texW < 2048)		// サンプリングしていくためにもっとでかいテクスチャ見るんか.
		{
			texW *= 2;
			texH *= 2;
		}
		
		// The texture is square, matching the camera aspect of 1 set in CreateCamera.
		texH = texW;
		
		m_texW = texW;
		m_texH = texH;//テクスチャサイズ
		
		// カメラSCALE　Window Sizeから
		m_cameraScale = (float)h / (float)texH;

		// For 960 in 1024 the scale is 0.9375.
		if (m_cameraScale < 0.1f) {
			m_cameraScale = 0.1f;
		}

		// カメラ作成
		CreateCamera( texW, texH, (float)w/(float)texW, (float)h/(float)texH );
		
		UpdateCameraMatrix();
	}

	/// <summary>
	/// AR表示用/カメラ作成
	/// </summary>
	/// <returns><c>true</c>, if camera was created, <c>false</c> otherwise.</returns>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="uw">U.</param>
	/// <param name="vh">V.</param>
	private bool CreateCamera( int width, int height, float uw, float vh)
	{
		renderTexture = new RenderTexture(width, height, 32, RenderTextureFormat.ARGB32);
		renderTexture.name = "RenderingModelTexture";
		// Point filtering samples texels without blending.
		renderTexture.filterMode = FilterMode.Point; 
		

		m_cameraAxis = new GameObject();
		m_cameraAxis.name = "CameraAxis";
		m_cameraAxis.transform.position = m_cameraAxisOffset + m_offset;
		m_cameraAxis.transform.localRotation = new Quaternion(0f, 0f, 0f, 1f);
		m_cameraAxis.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		// CameraObjはPrefabから作る
		m_cameraObj = (GameObject)Instantiate(m_model2DCameraPrefab);
		m_cameraObj.transform.parent = m_cameraAxis.transform;
		m_cameraObj.transform.localPosition = new Vector3(0f, 0f, m_distance);
		m_cameraObj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));	// LookAtの裏になるのでY軸180度回しておく.
		m_cameraObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		// Prefabから作った物はタグ等変わっているので取り出し直し
		m_camera = m_cameraObj.GetComponent< Camera >();
		m_camera.backgroundColor = m_bgColor;
		m_camera.aspect = 1;
		m_camera.targetTexture = renderTexture;
		m_camera.clearFlags = CameraClearFlags.SolidColor;
		m_camera.nearClipPlane = 1f;
		m_camera.farClipPlane = 1000f;
		// Centres the image in the square texture: 640 by 960 in 1024 gives origin (0.1875,
		// 0.03125) and size (0.625, 0.9375).
		m_uvRect = new Rect((1.0f-uw)*0.5f, (1.0f-vh)*0.5f, uw, vh);
		return true;
	}
	/// <summary>
	/// AR表示用/カメラ破棄
	/// </summary>
	private void DestroyCamera()
	{
		// After this, Draw and RecreateTexture do nothing until Init builds a new camera.
		if (m_cameraObj != null) {
			m_camera = null;
			DestroyObject( m_cameraObj );
			m_cameraObj = null;
		}
		if (m_cameraAxis != null) {
			DestroyObject( m_cameraAxis );
			m_cameraAxis = null;
		}
		if (renderTexture != null) {
			DestroyObject( renderTexture );
			renderTexture = null;
		}
	}
	/// <summary>
	/// Destroys the texture.
	/// </summary>
	private void DestroyTexture()
	{
		if (m_camera != null) {
			m_camera.targetTexture = null;
		}
		if (renderTexture != null) {
			// Unbinds the active target first, since Draw leaves this texture active after
			// rendering.
			if (RenderTexture.active == renderTexture) {
				RenderTexture.active = null;
			}
			DestroyObject (renderTexture);
			renderTexture = null;
		}
	}
	/// <summary>
	/// Recreates the texture.
	/// </summary>
	private void RecreateTexture()
	{
		// Rebuilds the texture at the size Init last chose. Before Init there is no camera, so the
		// first OnEnable does nothing.
		if (m_camera != null) {
			renderTexture = new RenderTexture(m_texW, m_texH, 32, RenderTextureFormat.ARGB32);
			
			renderTexture.name = "RenderingModelTexture";
			renderTexture.filterMode = FilterMode.Point; 
			m_camera.targetTexture = renderTexture;
		}
	}
	/// <summary>
	/// モデルビューモーションチェンジ
	/// </summary>
	/// <param name="dir">Dir.</param>
	public void ChangeCharaMotion( int dir )
	{
		m_charaChangeMotion.changeCharaMotion( m_viewModel, dir );
	}
	
	/// <summary>
	/// マイフレーム更新処理
	/// </summary>
	void Update () 
	{
		SetupIxsavio();

		if (Application.loadedLevelName.Equals ("TestKagami"))
			return;

		//AR表示用/モデルが存在する場合のみ更新
		if (m_viewModel != null && m_created) {
			// Only self-created models are advanced here, using real-time delta.
			bool isHaveWeapon = m_viewModel.findWeaponType(10);
			m_viewModel.setActionForm(false, false, true, false, false, false,false,isHaveWeapon, false);
			m_viewModel.proceed(RealTime.deltaTime, 100, JavaSystem.currentTimeMillisStatic(), true );
		}
		
		if (m_updateCamera) {
			UpdateCameraMatrix();
			m_updateCamera = false;
		}
		
		// AR表示用/描画
		Draw ();
	}

	private GameObject m_renderTarget = null;
	private misaRex.GameDataSet m_iGDS;
	private misaRex.InstanceManager m_im = misaRex.InstanceManager.getInstance();
	/// <summary>
	/// Same one-time lookup as in CharaViewControl, skipped in the TestKagami scene.
	/// </summary>
	void SetupIxsavio()
	{
		if (m_iGDS != null)
		{
			return;
		}
		if (Application.loadedLevelName.Equals("TestKagami"))
		{
			return;
		}
		//	ゲーム用データセット.
		m_iGDS = (misaRex.GameDataSet)m_im.getInstance(misaRex.INSTANCEID.GAMEDATASET);
	}

	/// <summary>
	/// モデルビューサイクル
	/// </summary>
	private void Awake()
	{
		// Awake sets the starting distance before any Init, so the first camera sits at
		// m_defaultDistance.
		m_wlResoSettings = WLUITools.FindResolutionSettings();

		// キャラ変更用.
		m_charaChangeMotion = new misaRex.CharaChangeMotion();

		// カメラの距離
		m_distance = m_defaultDistance;
	}
	private void Start()
	{
		SetupIxsavio();
	}
	
	/// <summary>
	/// モデルビュー/表示処理
	/// </summary>
	private void OnEnable()
	{
		// Pairs with OnDisable: the texture is released while disabled and rebuilt here, so
		// holders must re-read renderTexture, as CharaViewControl does every frame.
		RecreateTexture();
		if (m_created && m_renderTarget != null && m_renderTarget.activeSelf==false) {
			m_renderTarget.SetActive(true);
		}
	}
	/// <summary>
	/// モデルビュー/非表示処理
	/// </summary>
	private void OnDisable()
	{
		// Only owned models are hidden, and attached ones keep their active state.
		if (m_created && m_renderTarget != null && m_renderTarget.activeSelf == true ) {
			m_renderTarget.SetActive( false );
		}
		DestroyTexture();
	}
	/// <summary>
	/// モデルビュー破棄
	/// </summary>
	private void OnDestroy()
	{
		Debug.Log ("OnDestroy!");
		// Destroys an owned model and only unreferences an attached one, then frees the camera,
		// pivot and texture.
		DeleteModel();
		DestroyCamera ();		// カメラのレン+は-する奴を破棄.
	}
}

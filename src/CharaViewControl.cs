/*
 * Routes touch gestures to a CharaViewRender and shows that renderer's offscreen texture on the
 * UITexture of this object. Each Update passes the widget's width and height to
 * CharaViewRender.Init, which rebuilds only when something changed. It then copies the renderer's
 * current texture and UV rectangle onto the UITexture and applies the coasting model spin that a
 * swipe starts. Tap, pinch and slide act on the renderer at once. In the TestKagami scene the
 * texture hookup and cleanup are skipped, and only rotation runs.
 */
using UnityEngine;

/// <summary>
/// AR表示用/キャラビューコントロール
/// </summary>
public class CharaViewControl : MonoBehaviour
{
    /// <summary>
    /// AR表示用/キャラビューコントロール
    /// スケール値：ピンチイン/アウト・移動速度
    /// </summary>
    [SerializeField]
    private float m_pinchScale = 0.1f;
    /// <summary>
    /// Scales slide deltas before they reach RotateCamera, and scales swipe x before it is clamped
    /// to plus or minus m_clampAutoRotateSpeed to become the auto-rotate speed.
    /// </summary>
    [SerializeField]
    private float m_slideScale = 1.0f;

    /// <summary>
    /// AR表示用/自動回転速度
    /// </summary>
    [SerializeField]
    private float m_autoRotateSpeed;

    /// <summary>
    /// AR表示用/スワイプ時の減速度
    /// </summary>
    [SerializeField]
    private float m_reduceSpeed = 20.0f;

    /// <summary>
    /// AR表示用/回転速度最大値
    /// </summary>
    [SerializeField]
    private float m_clampAutoRotateSpeed = 50.0f;

    [SerializeField]
    private UITexture m_uiTexture;

    [SerializeField]
    private CharaViewRender m_charaViewRender;
    /// <summary>
    /// 画面モード
    /// </summary>
    [SerializeField]
    private CharaViewRender.ScreenMode m_screenMode = CharaViewRender.ScreenMode.AUTO;
    [SerializeField]
    private Vector2 m_clampCameraZ = new Vector2( 40, 110 );

    private UIWidget m_uiWidget;

    /// <summary>
    /// ゲームデータセット.
    /// </summary>
    private misaRex.GameDataSet m_iGDS;
    private misaRex.InstanceManager m_im = misaRex.InstanceManager.getInstance();

    // Use this for initialization
    private void Awake()
    {
        m_uiWidget = this.GetComponent<UIWidget>();
        // Replaces any inspector-assigned texture with this object's own UITexture, which Update
        // and OnDestroy require to exist.
        m_uiTexture = GetComponent<UITexture>();
    }

    // Use this for initialization
    void Start()
    {
        SetupIxsavio();
    }

    /// <summary>
    /// Fetches the game data set once and returns early once it is held. Nothing is fetched in the
    /// TestKagami scene, and a null result is retried on the next call.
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
    /// デストラクタ + 終了処理
    /// </summary>
    void OnDestroy()
    {
        if (!Application.loadedLevelName.Equals("TestKagami"))
        {
            // Drops the UI's reference to the renderer's texture.
            m_uiTexture.mainTexture = null;
        }
    }

    // Update is called once per frame
    void Update()
    {
        SetupIxsavio();

        float width = m_uiWidget.width;
        float height = m_uiWidget.height;

        if (!Application.loadedLevelName.Equals("TestKagami"))
        {
            // This is called every frame with force false, so the renderer rebuilds its camera and
            // texture only when the size, resolution scale or screen mode changes. The texture and
            // UV rect are re-read afterwards because a rebuild, or the renderer being disabled and
            // re-enabled, replaces the texture object.
            m_charaViewRender.Init(width, height, m_screenMode, false);
            RenderTexture rt = m_charaViewRender.renderTexture;
            m_uiTexture.mainTexture = rt;
            m_uiTexture.uvRect = m_charaViewRender.m_uvRect;
        }

        AutoRotate();
    }

    /// <summary>
    /// AR表示用/自動ローテート
    /// </summary>
    void AutoRotate()
    {
        if (m_autoRotateSpeed == 0) return;

        // Decay per frame. With the default 20, a speed of 50 reaches zero after 50 / 20 = 2.5
        // seconds.
        float dt = m_reduceSpeed * RealTime.deltaTime;

        // The speed is added as degrees once per frame and is not scaled by deltaTime.
        RotateModel(m_autoRotateSpeed);

        if (m_autoRotateSpeed > 0)
        {
            // slow
            m_autoRotateSpeed -= dt;
            // Clamped at zero so the decay cannot overshoot and reverse the spin.
            if (m_autoRotateSpeed < 0)
            {
                m_autoRotateSpeed = 0;
            }
        }
        else
        {
            // slow
            m_autoRotateSpeed += dt;
            if (m_autoRotateSpeed > 0)
            {
                m_autoRotateSpeed = 0;
            }
        }
    }

    /// <summary>
    /// Adds delta degrees to the renderer's model yaw, which Draw reads, and wraps the result into
    /// -360 to 360. For example, 350 + 20 = 370 becomes 10.
    /// </summary>
    void RotateModel(float delta)
    {
        m_charaViewRender.m_rotModel.y += delta;

        while (m_charaViewRender.m_rotModel.y < -360.0f)
        {
            m_charaViewRender.m_rotModel.y += 360.0f;
        }
        while (m_charaViewRender.m_rotModel.y > 360.0f)
        {
            m_charaViewRender.m_rotModel.y -= 360.0f;
        }
    }

    // Event: Tap
    void OnTap()
    {
        //AR表示用/モーション変更
        m_charaViewRender.ChangeCharaMotion(0);
        // A tap also stops any coasting spin.
        m_autoRotateSpeed = 0;
    }

    // Event: DoubleTap
    void OnDoubleTap()
    {
    }

    // Event: Pinch Zoom
    void OnPinch(float delta)
    {
        // Zero deltas are ignored. Otherwise a positive delta shortens the camera distance: a
        // delta of 50 times 0.1 moves 5 units closer, within the renderer's distance clamp.
        if (delta == 0)
        {
            return;
        }

        //AR表示用/アップ・ダウン
        m_charaViewRender.ZoomCamera(-delta * m_pinchScale);
    }

    // Event: Swipe Rotate
    void OnSlide(Vector2 delta)
    {
        // Vertical drag becomes the pitch change and horizontal drag the yaw change, both in
        // degrees scaled by m_slideScale.
        if (delta.x == 0 && delta.y == 0)
        {
            return;
        }

        //AR表示用/ビューの回転
        m_charaViewRender.RotateCamera(delta.y * m_slideScale, delta.x * m_slideScale);
    }

    // Event: Swipe Rotate
    void OnSwipe(Vector2 delta)
    {
        //AR表示用/ビューの回転
        m_autoRotateSpeed = Mathf.Clamp(delta.x * m_slideScale, -m_clampAutoRotateSpeed, m_clampAutoRotateSpeed);
    }
}

/*
 * Works out a UI main scale and a resolution scale from the current orientation and screen size,
 * and reads the device DPI once so it can be turned into a ratio against a reference DPI. On each
 * Update it reads the device and screen orientation, and CheckOrientaion picks the orientation the
 * layout should use. OnChangedOrientaion recomputes the scales only when the screen size or that
 * chosen orientation differs from the last one stored. The generic singleton base beside it finds
 * its instance lazily and lets duplicate instances remove themselves.
 */
using UnityEngine;
//-------------------------------------------------------------------
public class WLSingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Cached result of the first successful scene search; it stays null until an instance is
    /// found, so every read of Instance searches again until then.
    /// </summary>
    private static T m_instance = null;

    public static T Instance
    {
        get
        {
            // The scene is searched only while nothing is cached, and an error is logged each time
            // that search finds nothing.
            if (m_instance == null)
            {
                m_instance = (T)FindObjectOfType(typeof(T));
                if(m_instance == null)
                {
                    Debug.LogError(typeof(T) + " is nothing");
                }
            }

            return m_instance;
        }
    }
   
    /// <summary>
    /// Returns true only for the object that Instance resolves to; any other copy destroys its
    /// whole GameObject, not just this component.
    /// </summary>
    protected bool CheckInstance()
    {
        if (this == Instance)
        {
            return true;
        }

        Destroy(this.gameObject);
        return false;
    }
}

/// <summary>
/// ExecuteInEditMode makes Start and Update run in the editor too, so the scales stay current while
/// editing.
/// </summary>
[ExecuteInEditMode]
public class WLResolutionSettings : MonoBehaviour
{
    [System.Serializable]
    public class Config
    {
        public float m_portraitMainScale = 1.0f;
        public float m_landscapeMainScale = 0.85f;
        public int m_portaiteResoWidth = 480;
        public int m_portaiteResoHeight = 800;
        public int m_landscapeResoWidth = 800;
        public int m_landscapeResoHeight = 480;
        /// <summary>
        /// Reference DPI that ScreenDpiRate divides by; ScreenDpi may overwrite it with the
        /// measured value when the two are almost equal.
        /// </summary>
        public float m_screenDpiOrg = 235.3703f;
    }

    [SerializeField] private bool m_enableRotation = false;

    private float m_screenWidth;
    private float m_screenHeight;
    
    [SerializeField] private float m_mainScale = 1.0f;
    [SerializeField] private float m_resoScale = 1.0f;

    /// <summary>
    /// A negative value means the rate has not been computed yet; once it is non-negative it is
    /// cached and never recomputed.
    /// </summary>
    [SerializeField] private float m_screenDpiRate = -1.0f;
    [SerializeField] private float m_screenDpi = -1.0f;
    [SerializeField] Config m_config = new Config();

    [SerializeField] private ScreenOrientation m_nowOrientation = ScreenOrientation.LandscapeLeft;
    [SerializeField] private ScreenOrientation m_screenOrientation = ScreenOrientation.LandscapeLeft;
    [SerializeField] private DeviceOrientation m_deviceOrientation = DeviceOrientation.LandscapeLeft;
    [SerializeField] private ScreenOrientation m_debugOrientation = ScreenOrientation.AutoRotation;

    public enum ScaleType
    {
        LOCAL,
        MAIN_SCALE,
        RESO_SCALE
    };

    public float MainScale { get { return m_mainScale; } }
    public float ResoScale { get { return m_resoScale; } }
    public float ScreenDpiRate
    {
        get
        {
            if(m_screenDpiRate < 0)
            {
                float dpi = ScreenDpi;
                float org = ScreenDpiOrg;
                // Example: a Screen.dpi of 470.7406 against the default reference of 235.3703
                // gives a rate of 2.0.
                m_screenDpiRate = dpi / org;

                //デバイスからDPI値が取れなかった場合
                if(m_screenDpi == 0.0f)
                {
                    m_screenDpiRate = 1.0f;
                }
                else if(dpi == org)
                {
                    //リセットした場合
                    m_screenDpiRate = 1.0f;
                }
            }
            return m_screenDpiRate;
        }
    }
    public float ScreenDpi
    {
        get
        {
            // -1 marks the value as unread, so Screen.dpi is queried only once.
            if(m_screenDpi < 0)
            {
                m_screenDpi = Screen.dpi;
                // Unity reports 0 when the DPI is unknown, so the reference DPI is used instead.
                if (m_screenDpi == 0.0f)
                {
                    m_screenDpi = m_config.m_screenDpiOrg;
                }
                else if (m_screenDpi > m_config.m_screenDpiOrg - 0.0001f &&
                    m_screenDpi < m_config.m_screenDpiOrg + 0.0001f)
                {
                    // Snapping the reference to the measured value makes the later dpi == org test
                    // in ScreenDpiRate exact, so the rate becomes 1.0.
                    m_config.m_screenDpiOrg = m_screenDpi;
                }
            }
            return m_screenDpi;
        }
    }
    public float ScreenDpiOrg { get { return m_config.m_screenDpiOrg; } }

    public float GetScale(ScaleType scaleType)
    {
        switch(scaleType)
        {
            // LOCAL always means no extra scaling, and so does any value outside the enum.
            case ScaleType.LOCAL: return 1.0f;
            case ScaleType.MAIN_SCALE: return MainScale;
            case ScaleType.RESO_SCALE: return ResoScale;
        }
        return 1.0f;
    }

    void Start()
    {
        //初期値を変更し、Update内で強制的に切り替え
        m_nowOrientation = ScreenOrientation.Unknown;
        // Update is called directly so the scales are set in the very first frame instead of
        // waiting for the engine's first Update.
        Update();
    }
    
    void Update()
    {
        // Both orientations are cached in fields before CheckOrientaion reads them.
        m_deviceOrientation = Input.deviceOrientation;
        m_screenOrientation = Screen.orientation;

        CheckOrientaion();
    }
    
    private void CheckOrientaion()
    {
        int w = Screen.width;
        int h = Screen.height;

        bool bChangedScreenSize = false;
        // Screen.width and Screen.height are compared each frame; the first call always counts as
        // a change because the stored sizes start at 0.
        if (m_screenWidth != w || m_screenHeight != h)
        {
            bChangedScreenSize = true;
            m_screenWidth = w;
            m_screenHeight = h;
        }

        ScreenOrientation newOrientaion = m_nowOrientation;
        // On iOS and Android the physical device orientation drives the choice.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||//Unity5.1.1先だとこの2つ定義名前違うので注意
            Application.platform == RuntimePlatform.Android)
        {
            // FaceUp, FaceDown and Unknown have no case, so the last orientation in use is kept.
            switch (m_deviceOrientation)
            {
                case DeviceOrientation.Portrait:
                   newOrientaion = ScreenOrientation.Portrait;
                break;
                case DeviceOrientation.PortraitUpsideDown:
                    newOrientaion = ScreenOrientation.PortraitUpsideDown;
                break;
                case DeviceOrientation.LandscapeLeft:
                    newOrientaion = ScreenOrientation.LandscapeLeft;
                break;
                case DeviceOrientation.LandscapeRight:
                    newOrientaion = ScreenOrientation.LandscapeRight;
                break;
            }
            // With rotation enabled the screen is turned to match the device; otherwise the
            // current screen orientation wins, whatever the device reports.
            if (m_enableRotation)
            {
                if (newOrientaion != m_screenOrientation)
                {
                    Screen.orientation = newOrientaion;
                }
            }
            else
            {
                //回転が殺されている場合は元に戻しとく
                newOrientaion = m_screenOrientation;
            }
        }
        else
        {
            //Frame renderなどで回転が起せないプラットホームの場合はWidthで判定
            //良いかどうかはケースバイケース
            if (w > h)
            {
                // Any other platform decides from the aspect ratio; a square screen keeps the
                // current orientation.
                newOrientaion = ScreenOrientation.LandscapeLeft;
            }
            else if (w < h)
            {
                newOrientaion = ScreenOrientation.Portrait;
            }

            if (m_enableRotation)
            {
                if (newOrientaion != m_screenOrientation)
                {
                    Screen.orientation = newOrientaion;
                }
            }
        }

        // The scales are recomputed when either the size or the orientation changed, so resizing a
        // window without rotating still updates them.
        if (bChangedScreenSize || newOrientaion != m_nowOrientation)
        {
            OnChangedOrientaion(newOrientaion);
        }
    }

    private void OnChangedOrientaion(ScreenOrientation newOrientaion)
    {
        m_nowOrientation = newOrientaion;

        // Orientations with no case here, such as Unknown, are still stored but leave both scales
        // unchanged.
        switch (m_nowOrientation)
        {
            case ScreenOrientation.LandscapeLeft:
            case ScreenOrientation.LandscapeRight:
                {
                    m_mainScale = m_config.m_landscapeMainScale;
                    // Example: a 1600x900 landscape screen against the 800x480 reference gives 2.0
                    // and 1.875, so the resolution scale is 1.875 and the layout fits both axes.
                    float w = (float)Screen.width / (float)m_config.m_landscapeResoWidth;
                    float h = (float)Screen.height / (float)m_config.m_landscapeResoHeight;
                    m_resoScale = Mathf.Min(w, h);//小さい方を選ぶ
                }
                break;
            case ScreenOrientation.Portrait:
            case ScreenOrientation.PortraitUpsideDown:
                {
                    m_mainScale = m_config.m_portraitMainScale;
                    float w = (float)Screen.width / (float)m_config.m_portaiteResoWidth;
                    float h = (float)Screen.height / (float)m_config.m_portaiteResoHeight;
                    m_resoScale = Mathf.Min(w, h);//小さい方を選ぶ
                }
                break;
        }
    }

    public bool IsPortrait
    {
        get
        {
            // Only the two landscape values count as landscape; Unknown and every other value
            // report portrait.
            switch (m_nowOrientation)
            {
                case ScreenOrientation.LandscapeLeft:
                case ScreenOrientation.LandscapeRight:
                    return false;
            }
            return true;
        }
    }
}

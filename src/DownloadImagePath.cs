/*
 * Downloads an image from a path through the shared GetContentManager and puts it on a UITexture,
 * then either sizes the widget to the image or fits the image inside the widget's starting size.
 * Start records that starting size, clears the old texture and issues the first request. Setting
 * ImagePath marks a reload and re-enables the component, so Update starts a new request once none
 * is outstanding. The manager reports the result through getContent, matched by m_loadKey. The
 * component disables itself when no request is running and no reload is pending.
 */
using System;
using UnityEngine;

using misaRex;
using wl3d;
using wrap;
using util;

// ダウンロードする画像を切り替える
public class DownloadImagePath : MonoBehaviour, IGetContentManagerObserver
{
    public UITexture m_uiTexture;
    public bool m_snap;     // trueなら、画像のサイズにコンポーネントを収める
    public bool m_reload;   // trueなら、リロードする
    /// <summary>
    /// Together with m_nowLoadingPath, lets loadStart reattach the last loaded texture instead of
    /// downloading the same path again.
    /// </summary>
    public Texture m_texture;   // キャッシュとして使用

    public FilterMode m_filterMode; // ダウンロードする画像のフィルタモード

    [SerializeField]
    private string m_imagePath = string.Empty;  // ダウンロードする画像へのパス
    public string ImagePath
    {
        get { return m_imagePath; }
        set
        {
            m_imagePath = value;
            m_reload = true;    // リロードを指示
            // Re-enabling is needed because the component disables itself when idle, and Update
            // must run for loadProceed to see m_reload.
            enabled = true;
        }
    }

    /// <summary>
    /// Kept after a successful load and cleared on timeout or failure, so a non-empty value with
    /// m_texture set means "already loaded".
    /// </summary>
    private string m_nowLoadingPath;    // 現在読み込み中のURL

    /// <summary>
    /// 0 means no request is outstanding, and every method checks it that way.
    /// </summary>
    private int m_loadKey;      // コンテンツ取得用ID
    private long m_loadStartTime;

    /// <summary>
    /// Start replaces these with the widget's size, which attachTexture uses as the box to fit the
    /// image into.
    /// </summary>
    private int m_initTexW = 1;
    private int m_initTexH = 1;


    void Start()
    {
        if (m_uiTexture != null)
        {
            m_initTexW = m_uiTexture.width;
            m_initTexH = m_uiTexture.height;

            m_uiTexture.mainTexture = null;
        }

        // Stays enabled only if a request was actually issued.
        enabled = loadStart();
    }


    void Update()
    {
        loadProceed();
    }


    void OnDestroy()
    {
        if (m_loadKey != 0)
        {
            // ロードをキャンセルする
            var iM = InstanceManager.getInstance();
            var iGCM = (GetContentManager)iM.getInstance(INSTANCEID.GETCONTENT_MANAGER);
            iGCM.cancelContent(m_loadKey);
            m_loadKey = 0;
        }
    }



    // 画像ダウンロード開始
    bool loadStart()
    {
        // Returns true only when a new request was issued, and false when there is nothing to
        // load, the same path is already loading, the cached texture was reattached, or the
        // request failed.
        if (m_uiTexture == null) return false;

        if (m_imagePath.Length == 0) return false;
        var iM = InstanceManager.getInstance();
        var iGCM = (GetContentManager)iM.getInstance(INSTANCEID.GETCONTENT_MANAGER);

        if (m_loadKey != 0)
        {
            // 画像ダウンロード中の場合
            if (m_imagePath.Equals(m_nowLoadingPath)) return false; // 同じならリロード不要

            // ロードをキャンセルして新しくロードを開始する
            iGCM.cancelContent(m_loadKey);
            m_loadKey = 0;
        }
        else if (m_texture != null && m_imagePath.Equals(m_nowLoadingPath))
        {
            attachTexture();
            return false;
        }

        // Dropped before the new request, so a failed load leaves no texture and getContent then
        // clears m_nowLoadingPath.
        m_texture = null;

        // ロード開始
        m_loadKey = iGCM.getContent(new wrap.String(m_imagePath), 
                                    1,
                                    0, 0, this);
        if (m_loadKey == 0)
        {
            Utilwl3d.log(4, "DownloadImagePath start failed! imagePath=" + m_imagePath);
            return false;
        }

        m_nowLoadingPath = m_imagePath;
        // Start time that loadProceed measures the 30-second timeout from.
        m_loadStartTime = JavaSystem.currentTimeMillisStatic();

        return true;
    }


    void loadProceed()
    {
        if (m_loadKey != 0)
        {
            var loadEndTime = JavaSystem.currentTimeMillisStatic();
            // Any request outstanding for more than 30 seconds is abandoned. The component then
            // stays disabled unless a reload is pending.
            if (loadEndTime - m_loadStartTime > 30 * 1000)
            {
                // ロード中の場合
                // タイムアウトチェック (30秒)
                var iM = InstanceManager.getInstance();
                var iGCM = (GetContentManager)iM.getInstance(INSTANCEID.GETCONTENT_MANAGER);
                // ロードをキャンセルする
                iGCM.cancelContent(m_loadKey);

                m_loadKey = 0;
                m_nowLoadingPath = string.Empty;
                Utilwl3d.log(4, "DownloadImagePath timeout. imagePath=" + m_imagePath);

                enabled = m_reload;
            }
        }
        else
        {
            if (m_reload)
            {
                // リロードが指示された
                loadStart();
                // Cleared whether or not loadStart issued a request.
                m_reload = false;
            }
        }

    }


    // コンテンツのダウンロードが終了
    public void getContent(int key, int resultCode, int type, int id, int param, wrap.String uri, int mimeType, byte[] data)
    {
        // The key is cleared, the path kept only with a loaded texture (so a reload of it uses the cache), and
        // the component stays enabled only for a pending reload. Data that is not mimeType 3 is dropped without a log entry.
        if (resultCode == 0)
        {
            // ダウンロードに成功
            if (mimeType == 3)
            {
                // Created at 0×0 because LoadImage resizes the texture to the decoded image.
                Texture2D tex = new Texture2D(0, 0, TextureFormat.ARGB4444, false);
                tex.LoadImage(data);
                tex.filterMode = m_filterMode;
                tex.name = uri.ToString();

                // The image shown until now was made here too, so it is freed as it is replaced.
                if (m_uiTexture != null && m_uiTexture.mainTexture != null) Destroy(m_uiTexture.mainTexture);
                m_texture = tex;

                attachTexture();
            }
        }
        else
        {
            Utilwl3d.log(4, "DownloadImagePath failed. rspc=" + resultCode + " imagePath='" + uri + "'");
        }

        m_loadKey = 0;
        if (m_texture == null) m_nowLoadingPath = string.Empty;

        enabled = m_reload;
    }


    void attachTexture()
    {
        if (m_uiTexture == null) return;
        if (m_texture == null) return;

        m_uiTexture.mainTexture = m_texture;

        if (m_snap)
        {
            m_uiTexture.width = m_texture.width;
            m_uiTexture.height = m_texture.height;
        }
        else
        {
            // Fits the image by its larger scale and keeps the aspect ratio. For example, a
            // 100×100 start and a 200×100 image give scaleX 2 and scaleY 1, so the widget becomes
            // 100×50.
            var scaleX = (float)m_texture.width / (float)m_initTexW;
            var scaleY = (float)m_texture.height / (float)m_initTexH;

            int uiTexW;
            int uiTexH;
            if (scaleX > scaleY)
            {
                uiTexW = m_initTexW;
                uiTexH = (int)((float)m_texture.height / scaleX);
            }
            else
            {
                // Guards the division when the image has zero height, which makes the widget 0
                // wide.
                uiTexW = (scaleY > 0f) ? (int)((float)m_texture.width / scaleY) : 0;
                uiTexH = m_initTexH;
            }

            m_uiTexture.width = uiTexW;
            m_uiTexture.height = uiTexH;
        }
    }

}

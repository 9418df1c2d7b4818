/*
 * Runs a matching flow and a gacha panel layout. FinderController keeps two parallel copies of its
 * window, one per screen orientation. It fills both with list entries, lets a
 * FinderPanelController toggle select one, confirms through a dialog, then sends a matching
 * request and shows a waiting box that turns into an error after a 30-second timer.
 * FinderResultController shows the chosen entry and the elapsed matching time, and runs a similar
 * confirm, cancel and timeout sequence. FinderMessageBox shows a single MessageBox3.
 * DressUpGachaBaseControl toggles optional labels and sizes a scroll widget to its children, and
 * its subclass hands itself to an owner object when enabled.
 */
using misaRex;

using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Every per-view array holds two slots matching ObjLandScapePortrait[0] and [1]. Index 1 is shown
/// when RotateScreenNormal() returns true and index 0 otherwise. Methods write both copies, so an
/// orientation switch shows the same state.
/// </summary>
public class FinderController : MonoBehaviour
{
    // 読み込みに失敗した時用のデフォルト背景
    private const string DEFAULT_BG = "map2d/map_7005";

    // 通信時間制限（秒）
    private const float TIMEOUT = 30.0f;

    /// <summary>
    /// Filled in Start from fixed child paths under each ObjLandScapePortrait element, so that
    /// array needs at least two elements with those children.
    /// </summary>
    private GameObject[] BtnStart = new GameObject[2];
    private GameObject[] FinderList = new GameObject[2];
    private GameObject[] ContentsInfo = new GameObject[2];
    private UIGrid[] listGrid = new UIGrid[2];
    private UIScrollView[] sview = new UIScrollView[2];
    private UIScrollView[] sview2 = new UIScrollView[2];

    /// <summary>
    /// Polled from outside through isClose(); set by tapCloseButton and CloseRegistering.
    /// </summary>
    private bool m_isClose = false;
    public GameObject[] ObjLandScapePortrait;
    private bool lastRotatePortrait;
    /// <summary>
    /// -1 means no entry is selected (Start sets it). It gates tapStartButton and the re-selection
    /// in UpdateOrientation.
    /// </summary>
    private int m_selectId = 0;

    private MessageBox2 m_mbDefault = null;
    private MessageBox4 m_mbRegist = null;

    /// <summary>
    /// Seconds since the waiting dialog opened; -1 means no timer is running. ShowRegistering sets
    /// it to 0 and Update advances it.
    /// </summary>
    private float m_time = -1.0f;

    /// <summary>
    /// Keyed by entry id. It blocks duplicate panels in addList and supplies the name and details
    /// used by the confirm dialog and changePanel.
    /// </summary>
    private Dictionary<int, FinderInfo> finderDic = new Dictionary<int, FinderInfo>();


    // Use this for initialization
    private void Start()
    {
        m_selectId = -1;
        finderDic.Clear();
        for (int i = 0; i < 2; i++) {
            // Find returns null on a wrong path, so a renamed child in the prefab surfaces here as
            // a NullReferenceException.
            BtnStart[i] = ObjLandScapePortrait[i].transform.Find("BtnStart").gameObject;
            FinderList[i] = ObjLandScapePortrait[i].transform.Find("List").gameObject;
            ContentsInfo[i] = ObjLandScapePortrait[i].transform.Find("Info/Parts").gameObject;
            listGrid[i] = ObjLandScapePortrait[i].transform.FindChild("List/Scroll View/Grid").gameObject.GetComponent<UIGrid>();			
			// The start button stays disabled until changePanel runs for a selected entry.
			BtnStart[i].GetComponent<UIButton>().isEnabled = false;
			BtnStart[i].transform.Find("Label").GetComponent<UILabel>().text = util.Util.getGameMessage( 1929 ).ToString();
			// The message and its KuruKuru child stay visible until the first addList hides them,
			// or setListMessage replaces them.
			FinderList[i].transform.FindChild("Message").gameObject.SetActive(true);
			FinderList[i].transform.FindChild("Message/KuruKuru").gameObject.SetActive(true);
			FinderList[i].transform.FindChild("Message").GetComponent<UILabel>().text = util.Util.getGameMessage( 1935 ).ToString();
			FinderList[i].transform.parent.FindChild("TitleFrame/Label").GetComponent<UILabel>().text = util.Util.getGameMessage( 1925 ).ToString();
			ContentsInfo[i].transform.parent.FindChild("Message").gameObject.SetActive(true);
			// The two copies get different message ids here: index 1 uses 1927 and index 0 uses
			// 1928.
			ContentsInfo[i].transform.parent.FindChild("Message").GetComponent<UILabel>().text = util.Util.getGameMessage( i==1?1927:1928 ).ToString();
	        sview[i] = FinderList[i].transform.Find("Scroll View").GetComponent<UIScrollView>();
			sview2[i] = ContentsInfo[i].transform.FindChild("Scroll View").GetComponent<UIScrollView>();
        }

		// Must follow the loop, because UpdateOrientation reads sview and sview2 of both indices.
		UpdateOrientation();
    }

    // Update is called once per frame
    private void Update()
    {

		// The orientation is compared every frame, but the views are switched only when the result
		// differs from the last applied one.
		if((miveVan.ResolutionSetting.RotateScreenNormal() != lastRotatePortrait)){
			UpdateOrientation();
		}

		// Both grids are repositioned and both scroll views pinned to the top every frame,
		// including the hidden copy.
		for (int i=0; i<2; i++) {
			listGrid[i].Reposition();
	        sview[i].contentPivot = UIWidget.Pivot.Top;
	        sview[i].UpdatePosition();
	        sview[i].UpdateScrollbars();
		}

        // Example: at 60 fps deltaTime is about 0.0167, so m_time reaches 30 after about 1800
        // frames. It is reset to -1 before ShowRegistError, so the error fires once.
        if (m_time >= 0.0f)
        {
            m_time += Time.deltaTime;
            if (m_time >= TIMEOUT)
            {
                m_time = -1.0f;
                ShowRegistError();
            }
        }
    }

    /// <summary>
    /// Applies the same text and KuruKuru visibility to both list copies.
    /// </summary>
    public void setListMessage( string str , bool kurukuru )
	{
		for (int i = 0; i < 2; i++) {
			FinderList[i].transform.FindChild ("Message").GetComponent<UILabel> ().text = str;
			FinderList[i].transform.FindChild ("Message/KuruKuru").gameObject.SetActive (kurukuru);
		}
	}

	private void UpdateOrientation(){
		// Stored first, so the comparison in Update stops triggering once this switch is applied.
		lastRotatePortrait = miveVan.ResolutionSetting.RotateScreenNormal();
		int target = (lastRotatePortrait ? 1 : 0);
		// Gives the other index: target 0 gives (0+1)&1 = 1, and target 1 gives (1+1)&1 = 0.
		int base_ = (target + 1) & 1 ;

		ObjLandScapePortrait[target].SetActive(true);
		ObjLandScapePortrait[base_].SetActive(false);
		// Finds the panel with the same id in the newly shown copy and turns its toggle on, so
		// that copy marks the same entry.
		if (m_selectId != -1) {
            var toggles = ObjLandScapePortrait[target].GetComponentsInChildren<FinderPanelController>();
			foreach(var toggle in toggles){
				if(toggle.id == m_selectId){
					toggle.gameObject.GetComponent<UIToggle>().value = true;
					break;
				}
			}
		}
		
		// Copies the scrollbar values from the copy being hidden, so the scroll position carries
		// over to the shown copy.
		sview[target].verticalScrollBar.value = sview[base_].verticalScrollBar.value;
		sview2[target].verticalScrollBar.value = sview2[base_].verticalScrollBar.value;
	}

    //閉じるボタン
    public void tapCloseButton()
    {
        m_isClose = true;
    }

    public bool isClose()
    {
        return m_isClose;
    }

    //救援要請ボタン
    public void tapStartButton()
    {
        
        // Does nothing until changePanel has set a selection.
        if (m_selectId >= 0)
        {
            m_mbDefault = new MessageBox2();
            m_mbDefault.Init();
            string title = string.Empty;
            string ok = string.Empty;
            string message = string.Empty;

            // Lookup failures are only logged. The dialog still opens with whatever strings were
            // built before the exception, possibly empty ones.
            try
            {
                title = util.Util.getGameMessage(691).ToString();
                ok = util.Util.getGameMessage(692).ToString();
                message = util.Util.getGameMessage(1934).ToString();
                message = message.Replace("@n", "\n");
                message = message.Replace("<TARGET_NAME>", finderDic[m_selectId].name);
            }
            catch(System.Exception e )
            {
                wl3d.Utilwl3d.log(4, string.Empty + e);
            }
            
            m_mbDefault.Show(title, ok, message);

            // The callback is attached after Show. It releases the box first. On YES it copies the
            // selected info into the shared GameDataSet, sends the request with the selected id
            // and opens the waiting box.
            m_mbDefault.callback = ((MessageBox2.RESULT r) =>
            {
                m_mbDefault.Release();
                m_mbDefault = null;

                if (MessageBox2.RESULT.YES == r)
                {
                    //GameDataSetのインスタンス取得
                    InstanceManager im = InstanceManager.getInstance();
                    GameDataSet gds = (GameDataSet)im.getInstance(INSTANCEID.GAMEDATASET);

                    gds.m_finderInfo.setInfo(finderDic[m_selectId]);

                    //救援要請する
                    gds.m_finderWindow.sendMatchingRequest(0, m_selectId);

                    ShowRegistering();
                }
            }
            );
        }
    }

    /// <summary>
    /// Opens a MessageBox4 with no callback, turns on its KuruKuru and starts the timeout timer by
    /// setting m_time to 0.
    /// </summary>
    public void ShowRegistering()
    {
        m_mbRegist = new MessageBox4();
        m_mbRegist.Init();
        string message = string.Empty;
        try
        {
            message = util.Util.getGameMessage(1938).ToString();
            message = message.Replace("@n", "\n");
        }
        catch (System.Exception e)
        {
            wl3d.Utilwl3d.log(4, string.Empty + e);
        }

        m_mbRegist.callback = null;
        m_mbRegist.Show(null, message);
        m_mbRegist.ShowKuruKuru(true);
        m_time = 0.0f;
    }

    /// <summary>
    /// Reuses the box created by ShowRegistering, so it must run after it while m_mbRegist is still
    /// set. It swaps in the error text, stops KuruKuru and routes dismissal to
    /// CloseRegistering(false).
    /// </summary>
    public void ShowRegistError()
    {
        m_time = -1.0f;
        string title = string.Empty;
        string message = string.Empty;
        try
        {
            title = util.Util.getGameMessage(1446).ToString();
            message = util.Util.getGameMessage(1939).ToString();
            message = message.Replace("@n", "\n");
        }
        catch (System.Exception e)
        {
            wl3d.Utilwl3d.log(4, string.Empty + e);
        }

        m_mbRegist.SetParam(title, message);
        m_mbRegist.ShowKuruKuru(false);

        m_mbRegist.callback = ((MessageBox4.Callback)(() =>
            {
                CloseRegistering(false);
                
            }
        ));
    }

    /// <summary>
    /// Stops the timer, releases the waiting box and marks the window closed. Passing false also
    /// sets the shared m_finderInfo id to -1, after tapStartButton had filled it; passing true
    /// leaves it as is.
    /// </summary>
    public void CloseRegistering(bool f)
    {
        m_time = -1.0f;

        m_mbRegist.Release();
        m_mbRegist = null;

        m_isClose = true;

        if (!f)
        {
            //GameDataSetのインスタンス取得
            InstanceManager im = InstanceManager.getInstance();
            GameDataSet gds = (GameDataSet)im.getInstance(INSTANCEID.GAMEDATASET);

            gds.m_finderInfo.id = -1;
        }
    }

    public void addList(int id, string name, int level, int mapid, bool available, bool cleared, string infoText)
    {
        // A repeated id is ignored, so each id gets one info entry and one panel per copy.
        if (finderDic.ContainsKey(id))
            return;

        GameObject[] obj = new GameObject[2];

        UnityEngine.Object prefab = Resources.Load("prefabs/ixsavioNGUI/FinderPanel");
        FinderInfo fi = new FinderInfo();

        fi.id = id;
        fi.name = name;
        fi.level = level;
        fi.mapid = mapid;
        fi.message = infoText;
        fi.cleared = cleared;
        fi.available = available;
        // Added before the panels are built, so the name suffix below counts this entry too.
        finderDic.Add(id, fi);
        for (int i = 0; i < 2; i++)
        {
            obj[i] = (GameObject)Instantiate(prefab);
            if (obj[i] == null)
            {
                return;
            }
            // The running count is zero-padded to three digits: count 7 gives suffix "007", 42
            // gives "042", and 150 gives "150". With the Alphabetic sorting below, list order then
            // follows insertion order while the count stays below 1000.
            obj[i].name = obj[i].name + ((finderDic.Count < 100) ? "0" : string.Empty) + ((finderDic.Count < 10) ? "0" : string.Empty) + (finderDic.Count.ToString());
            obj[i].transform.parent = listGrid[i].transform;
            obj[i].transform.localPosition = Vector3.zero;
            obj[i].transform.localScale = Vector3.one;

            obj[i].GetComponent<FinderPanelController>().setString(id, name, level, cleared);

            listGrid[i].enabled = true;
            listGrid[i].AddChild(obj[i].transform);
            listGrid[i].sorting = UIGrid.Sorting.Alphabetic;
            listGrid[i].Reposition();
            // The first added entry hides the loading message in both copies.
            FinderList[i].transform.FindChild("Message").gameObject.SetActive(false);

            sview2[i].contentPivot = UIWidget.Pivot.Top;
            sview2[i].UpdatePosition();
        }
    }

    /// <summary>
    /// Called from FinderPanelController.onChangeValue when a panel's toggle turns on. It fills the
    /// info area of both copies from finderDic.
    /// </summary>
    public void changePanel(FinderPanelController fpc)
    {
        m_selectId = fpc.id;
        FinderInfo fi = finderDic[fpc.id];

        for (int i = 0; i < 2; i++)
        {
            UITexture ot = ContentsInfo[i].transform.FindChild("TextureOld").GetComponent<UITexture>();
            UITexture t = ContentsInfo[i].transform.FindChild("Texture").GetComponent<UITexture>();
            // The previously shown map texture moves into TextureOld. If nothing has been loaded
            // yet, both textures stay hidden until the new one is set.
            if (t.mainTexture == null)
            {
                t.gameObject.SetActive(false);
                ot.gameObject.SetActive(false);
            }
            else
            {
                ot.mainTexture = t.mainTexture;
                ot.gameObject.SetActive(true);
            }
            ContentsInfo[i].SetActive(true);
            ContentsInfo[i].transform.parent.FindChild("Message").gameObject.SetActive(false);
            // The path is built from the map id: mapid 12 loads "map2d/map_12". A missing resource
            // gives null, which falls back to DEFAULT_BG.
            t.mainTexture = Resources.Load("map2d/map_" + fi.mapid) as Texture2D;

            if (t.mainTexture == null)
            {
                t.mainTexture = Resources.Load(DEFAULT_BG) as Texture2D;
            }

            ContentsInfo[i].transform.FindChild("NameFrame/NameLabel").GetComponent<UILabel>().text = fi.name;
            ContentsInfo[i].transform.FindChild("Scroll View/InfoText").GetComponent<UILabel>().text = fi.message;

            t.gameObject.SetActive(true);
            sview2[i].contentPivot = UIWidget.Pivot.Top;
            sview2[i].ResetPosition();

            // Only the currently visible copy fades in: its alpha is set to 0 at once, then
            // tweened to 1 over 0.2 seconds.
            int target = (miveVan.ResolutionSetting.RotateScreenNormal() ? 1 : 0);
            if(target == i){    
			    TweenAlpha.Begin(ContentsInfo[i], 0.0f, 0);
			    TweenAlpha.Begin(ContentsInfo[i], 0.2f, 1);
            }

            // Enables start in both copies, so tapStartButton can proceed from either orientation.
            BtnStart[i].GetComponent<UIButton>().isEnabled = true;
        }
    }

    /// <summary>
    /// Counts distinct ids added through addList; repeated ids are not counted.
    /// </summary>
    public int GetContentsCount()
    {
        if (finderDic != null)
        {
            return finderDic.Count;
        }
        else
        {
            return 0;
        }
    }

}

/// <summary>
/// Shows a MessageBox3 found on its own GameObject as soon as it starts. It reports closed once the
/// box's callback runs or OK is tapped, and its owner polls isClose.
/// </summary>
public class FinderMessageBox : MonoBehaviour
{
    private bool m_isClose = false;
    //OKボタンの参照
    public GameObject BtnOK;

    MessageBox3 m_mbDefault = null;

    //GameDataSet参照用
    private GameDataSet gds = null;

    private void Start()
    {
        InstanceManager im = InstanceManager.getInstance();
        gds = (GameDataSet)im.getInstance(INSTANCEID.GAMEDATASET);

        Init();
    }

    void Init()
    {
        // Needs a MessageBox3 component on this same GameObject; the box is not created here.
        m_mbDefault = this.gameObject.GetComponent<MessageBox3>();
        m_mbDefault.Init();
        string message = string.Empty;
        try
        {
            message = util.Util.getGameMessage(1937).ToString();
            message = message.Replace("@n", "\n");
        }
        catch (System.Exception e)
        {
            wl3d.Utilwl3d.log(4, string.Empty + e);
        }
        m_mbDefault.Show(message);

        // Attached after Show, so the close flag is set only when the box invokes this callback.
        m_mbDefault.callback = ((MessageBox3.Callback)(() =>
            {
                m_isClose = true;
            }
        ));
    }

    private void Update()
    {

    }

    public void tapOKButton()
    {
        m_isClose = true;
    }

    public bool isClose()
    {
        return m_isClose;
    }
}

/// <summary>
/// A single list entry. It holds the id FinderController uses to look the entry up, and it reports
/// toggle changes back to the window.
/// </summary>
public class FinderPanelController : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public GameObject ClearBadge;
    public int id;

    /// <summary>
    /// Awake runs during Instantiate for an active prefab, so the labels are found before addList
    /// calls setString.
    /// </summary>
    private void Awake()
    {
        NameLabel = this.transform.Find("NameLabel").GetComponent<UILabel>();
        LevelLabel = this.transform.Find("LevelLabel").GetComponent<UILabel>();
        ClearBadge = this.transform.Find("ClearBadge").gameObject;
    }

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void setString(int _id, string name, int level, bool cleared)
    {
        id = _id;
        NameLabel.text = name;
        // Produces text such as "Lv5" for level 5.
        LevelLabel.text = "Lv" + level;
        if (cleared)
        {
            ClearBadge.SetActive(true);
        }
        else
        {
            ClearBadge.SetActive(false);
        }
    }

    public void onChangeValue()
    {
        // Returns early if the toggle fires before Awake has found the labels.
        if (NameLabel == null || LevelLabel == null)
        {
            return;
        }

        if (this.gameObject.GetComponent<UIToggle>().value)
        {
            NameLabel.color = Color.yellow;
            LevelLabel.color = Color.yellow;
            // Finds the window by a fixed scene path, so the window must be an active clone named
            // FinderWindow(Clone) directly under UI Root.
            GameObject.Find("UI Root/FinderWindow(Clone)").GetComponent<FinderController>().changePanel(this);
        }
        else
        {
            NameLabel.color = Color.white;
            LevelLabel.color = Color.white;
        }
    }
}

/// <summary>
/// Shows the entry being matched and a live elapsed-time label. Cancelling goes through a confirm
/// dialog, then a waiting box that turns into an error after TIMEOUT seconds.
/// </summary>
public class FinderResultController : MonoBehaviour
{
    // 読み込みに失敗した時用のデフォルト背景
    private const string DEFAULT_BG = "map2d/map_7005";

    // 通信時間制限（秒）
    private const float TIMEOUT = 30.0f;

    // マッチング時間制限（秒） 「99時間59分59秒」
    private const long MATCHING_TIME_LIMIT = 359999L;

    private const int HOUR_DIV = 60 * 60;

    private const int MIN_DIV = 60;

    public GameObject BtnCancel;
    public GameObject ContentsInfo;
    public UILabel m_waitLabel;

    private UIScrollView sview;
    private bool m_isClose = false;
    private int selectId = 0;

    private MessageBox2 m_mbDefault = null;

    //GameDataSet参照用
    private GameDataSet gds = null;
    private MessageBox4 m_mbCancel = null;

    private FinderInfo fi = new FinderInfo();
    // 通信開始からの時間
    private float m_time = -1.0f;

    /// <summary>
    /// Runs Init first, so sview is assigned before it is used below. The given info is copied into
    /// this controller's own fi.
    /// </summary>
    public void setFinderInfo(FinderInfo f)
    {
        Init();
        fi.setInfo(f);

        UITexture t = ContentsInfo.transform.Find("Parts/Texture").GetComponent<UITexture>();
        // Same lookup and DEFAULT_BG fallback as FinderController.changePanel.
        t.mainTexture = Resources.Load("map2d/map_" + fi.mapid) as Texture2D;

        if (t.mainTexture == null)
        {
            t.mainTexture = Resources.Load(DEFAULT_BG) as Texture2D;
        }

        ContentsInfo.transform.FindChild("Parts/NameFrame/NameLabel").GetComponent<UILabel>().text = fi.name;
        ContentsInfo.transform.FindChild("Parts/Scroll View/InfoText").GetComponent<UILabel>().text = fi.message;
        sview.contentPivot = UIWidget.Pivot.Top;
        sview.ResetPosition();

        BtnCancel.GetComponent<UIButton>().isEnabled = true;
    }

    private void Start()
    {
        InstanceManager im = InstanceManager.getInstance();
        gds = (GameDataSet)im.getInstance(INSTANCEID.GAMEDATASET);

        // Init also runs here, and setFinderInfo calls it again, so it only sets labels and the
        // sview reference.
        Init();
    }


    private void Init()
    {
        selectId = -1;
        BtnCancel.transform.Find("Label").GetComponent<UILabel>().text = util.Util.getGameMessage(1932).ToString();
        this.transform.FindChild("Matching/TitleFrame/Label").GetComponent<UILabel>().text = util.Util.getGameMessage(1925).ToString();
        sview = ContentsInfo.transform.FindChild("Parts/Scroll View").GetComponent<UIScrollView>();
        // Starting text with a zero time until Update writes the real elapsed time.
        ContentsInfo.transform.FindChild("Parts/MatchingFrame/MatchingLabel").GetComponent<UILabel>().text = util.Util.getGameMessage(1931).ToString() + "\n00'00\"00";
        m_waitLabel.text = util.Util.getGameMessage(1942).ToString();
    }

    // Update is called once per frame
    private void Update()
    {
        // The elapsed time is taken in whole seconds from the millisecond start stamp in
        // GameDataSet. Start sets gds before the first Update.
        long m_timeSpan = (wrap.JavaSystem.currentTimeMillisStatic() - gds.m_finderMatchingElapsedTime) / 1000L;
        if (m_timeSpan > MATCHING_TIME_LIMIT)
        {
            m_timeSpan = MATCHING_TIME_LIMIT;
        }
        // Example: 3725 seconds gives h = 1 ("01"). The remainder of 125 gives m = 2 ("02") and s
        // = 5 ("05"), so the label ends in 01'02"05.
        long h = m_timeSpan / HOUR_DIV;
        string SpanString = "\n" + ((h < 10) ? "0" : string.Empty) + ((int)h);

        m_timeSpan = m_timeSpan % HOUR_DIV;
        long m = m_timeSpan / MIN_DIV;

        SpanString = SpanString + "'" + ((m < 10) ? "0" : string.Empty) + ((int)m);

        long s = m_timeSpan % MIN_DIV;

        SpanString = SpanString + "\"" + ((s < 10) ? "0" : string.Empty) + ((int)s);

        ContentsInfo.transform.FindChild("Parts/MatchingFrame/MatchingLabel").GetComponent<UILabel>().text = util.Util.getGameMessage(1931).ToString() + SpanString;

        // Same one-shot timeout as FinderController: reset to -1, then show the cancel error once.
        if (m_time >= 0.0f)
        {
            m_time += Time.deltaTime;
            if (m_time >= TIMEOUT)
            {
                m_time = -1.0f;
                ShowCancelError();
            }
        }
    }

    //閉じるボタン
    public void tapCloseButton()
    {
        m_isClose = true;
    }

    public bool isClose()
    {
        return m_isClose;
    }

    /// <summary>
    /// Asks for confirmation. On YES it sends the cancel request through the shared finder window
    /// and opens the cancel waiting box.
    /// </summary>
    public void tapCancelButton()
    {
        m_mbDefault = new MessageBox2();
        m_mbDefault.Init();
        string title = string.Empty;
        string ok = string.Empty;
        string message = string.Empty;
        try
        {
            title = util.Util.getGameMessage(691).ToString();
            ok = util.Util.getGameMessage(692).ToString();
            message = util.Util.getGameMessage(1933).ToString();
            message = message.Replace("@n", "\n");
        }
        catch (System.Exception e)
        {
            wl3d.Utilwl3d.log(4, string.Empty + e);
        }

        m_mbDefault.Show(title, ok, message);

        // Releases the dialog before acting on the result, so a second confirm can create a new
        // one.
        m_mbDefault.callback = ((MessageBox2.RESULT r) =>
            {
            m_mbDefault.Release();
            m_mbDefault = null;

            if (MessageBox2.RESULT.YES == r)
            {
                gds.m_finderWindow.sendMatchingCancelRequest();

                ShowCancel();
            }
            }
        );
    }

    /// <summary>
    /// Mirrors ShowRegistering: no callback, KuruKuru on, and the timer started at 0.
    /// </summary>
    public void ShowCancel()
    {
        m_mbCancel = new MessageBox4();
        m_mbCancel.Init();
        string message = string.Empty;
        try
        {
            message = util.Util.getGameMessage(1940).ToString();
            message = message.Replace("@n", "\n");
        }
        catch (System.Exception e)
        {
            wl3d.Utilwl3d.log(4, string.Empty + e);
        }

        m_mbCancel.callback = null;
        m_mbCancel.Show(null, message);
        m_mbCancel.ShowKuruKuru(true);
        m_time = 0.0f;
    }

    /// <summary>
    /// Reuses m_mbCancel from ShowCancel, so it must run after it. Dismissal goes to
    /// CloseCancel(false).
    /// </summary>
    public void ShowCancelError()
    {
        m_time = -1.0f;
        string title = string.Empty;
        string message = string.Empty;
        try
        {
            title = util.Util.getGameMessage(1446).ToString();
            message = util.Util.getGameMessage(1941).ToString();
            message = message.Replace("@n", "\n");
        }
        catch (System.Exception e)
        {
            wl3d.Utilwl3d.log(4, string.Empty + e);
        }

        m_mbCancel.SetParam(title, message);
        m_mbCancel.ShowKuruKuru(false);

        m_mbCancel.callback = ((MessageBox4.Callback)(() =>
            {
                CloseCancel(false);
            }
        ));
    }

    /// <summary>
    /// Stops the timer, releases the box and marks the window closed. It clears the shared
    /// m_finderInfo id only when f is true, which is the opposite condition from CloseRegistering.
    /// </summary>
    public void CloseCancel(bool f)
    {
        m_time = -1.0f;

        m_mbCancel.Release();
        m_mbCancel = null;

        m_isClose = true;

        if (f)
        {
            //GameDataSetのインスタンス取得
            InstanceManager im = InstanceManager.getInstance();
            GameDataSet gds = (GameDataSet)im.getInstance(INSTANCEID.GAMEDATASET);

            gds.m_finderInfo.id = -1;
        }
    }
}

/// <summary>
/// Each serialized reference is optional. Every Set method checks for null, activates its target
/// only when it is inactive and then writes to it, and the SetDisable methods only deactivate.
/// </summary>
public class DressUpGachaBaseControl : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    protected UnityEngine.GameObject m_owner;

    [UnityEngine.SerializeField]
    protected UIWidget m_scrollWidget;

    [UnityEngine.SerializeField]
    protected UILabel m_gachaTitleLabel;
    [UnityEngine.SerializeField]
    protected UILabel m_expireLabel;
    [UnityEngine.SerializeField]
    protected UILabel m_giftTextLabel;
    [UnityEngine.SerializeField]
    protected GachaSilverStarControl m_silverStarControl;
    [UnityEngine.SerializeField]
    protected UILabel m_pointLabel;

    [UnityEngine.SerializeField]
    protected UILabel m_collectionLabel;
    [UnityEngine.SerializeField]
    protected GachaCollectionControl m_collectionControl;

    public void SetGachaTitle(string text)
    {
        if (m_gachaTitleLabel != null)
        {
            m_gachaTitleLabel.text = text;
        }
    }

    public void SetDisableExpire()
    {
        // The activeSelf check skips SetActive when the label is already hidden.
        if (m_expireLabel != null && m_expireLabel.gameObject.activeSelf)
        {
            m_expireLabel.gameObject.SetActive(false);
        }
    }

    public void SetExpireText(string expireText)
    {
        if ((m_expireLabel != null))
        {
            if(!m_expireLabel.gameObject.activeSelf)
            {
                m_expireLabel.gameObject.SetActive(true);
            }
            m_expireLabel.text = expireText;
        }
    }

    public void SetDisableGift()
    {
        if (m_giftTextLabel != null && m_giftTextLabel.gameObject.activeSelf)
        {
            m_giftTextLabel.gameObject.SetActive(false);
        }
    }

    public void SetGiftText(string text)
    {
        if (m_giftTextLabel != null)
        {
            if(!m_giftTextLabel.gameObject.activeSelf)
            {
                m_giftTextLabel.gameObject.SetActive(true);
            }
            m_giftTextLabel.text = text;
        }
    }

    public void SetDisableSliverStar()
    {
        if (m_silverStarControl != null && m_silverStarControl.gameObject.activeSelf)
        {
            m_silverStarControl.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the star control if it is hidden, then passes both values on to
    /// GachaSilverStarControl.SetStarNum.
    /// </summary>
    public void SetSilverStarNum(int num, int canBonusExchange)
    {
        if (m_silverStarControl != null)
        {
            if(!m_silverStarControl.gameObject.activeSelf)
            {
                m_silverStarControl.gameObject.SetActive(true);
            }
            m_silverStarControl.SetStarNum(num, canBonusExchange);
        }
    }

    public void SetDisablePoint()
    {
        if (m_pointLabel != null && m_pointLabel.gameObject.activeSelf)
        {
            m_pointLabel.gameObject.SetActive(false);
        }
    }

    public void SetPoint(string pointText)
    {
        if (m_pointLabel != null)
        {
            if(!m_pointLabel.gameObject.activeSelf)
            {
                m_pointLabel.gameObject.SetActive(true);
            }
            m_pointLabel.text = pointText;
        }
    }

    /// <summary>
    /// Hides both the collection label and the collection control. SetEnableCollection shows only
    /// the control; SetCollectionText shows the label.
    /// </summary>
    public void SetDisableCollection()
    {
        if (m_collectionLabel != null && m_collectionLabel.gameObject.activeSelf)
        {
            m_collectionLabel.gameObject.SetActive(false);
        }
        if (m_collectionControl != null && m_collectionControl.gameObject.activeSelf)
        {
            m_collectionControl.gameObject.SetActive(false);
        }
    }

    public void SetEnableCollection()
    {
        if (m_collectionControl != null)
        {
            if(!m_collectionControl.gameObject.activeSelf)
            {
                m_collectionControl.gameObject.SetActive(true);
            }
        }
    }

    public void SetCollectionText(string text)
    {
        if (m_collectionLabel != null)
        {
            if(!m_collectionLabel.gameObject.activeSelf)
            {
                m_collectionLabel.gameObject.SetActive(true);
            }
            m_collectionLabel.text = text;
        }
    }


    public GachaCollectionControl CollectionControl
    {
        get { return m_collectionControl; }
    }

    /// <summary>
    /// Sets m_scrollWidget's height to the vertical extent of all child widget corners, measured in
    /// its own local space. The height is raised to the enclosing panel's clip height when one is
    /// found, then the scroll view is reset.
    /// </summary>
    public void ResizeScrollWidget()
    {
        if (m_scrollWidget == null)
        {
            return;
        }

        // GetComponentsInChildren includes m_scrollWidget itself, which is why the loop skips it.
        UIWidget[] children = m_scrollWidget.gameObject.GetComponentsInChildren<UIWidget>();
        if(children == null)
        {
            return;
        }
        
        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(m_scrollWidget.gameObject);

        int lowerLimit = 0;
        if (scrollView != null)
        {
            // ScrollView親 の高さの範囲以下にはしない
            
            UIPanel panel = scrollView.gameObject. GetComponent<UIPanel>();
            if (panel != null)
            {
                // baseClipRegion.w is the clip height of the scroll view's panel. It stays 0
                // without a panel, and then no floor applies.
                lowerLimit = (int)panel.baseClipRegion.w;
            }
        }

        var parentTransform = m_scrollWidget.gameObject.transform;
        // Starting at the extreme values lets the first corner set both bounds.
        var minPos = new UnityEngine.Vector3(float.MaxValue, float.MaxValue, 0);
        var maxPos = new UnityEngine.Vector3(float.MinValue, float.MinValue, 0);
        for (int i=0; i<children.Length; ++i)
        {
            var widget = children[i];
            if(widget == m_scrollWidget)
            {
                // 自分をpivot位置で使うと画面左下+-0を含めて拡大が出来なくなるので、無視
                continue;
            }

            var corners = widget.worldCorners;
            for (int j=0; j<4; ++j)
            {
                // parentTransform毎に計算しておかないと位置と大きさがずれるので自前で計算
                var pos = corners[j];
                // Each corner is converted from world space into m_scrollWidget's local space, so
                // the size is measured in that widget's own units.
                pos = parentTransform.InverseTransformPoint(pos);    // ローカル座標へ変換
                corners[j] = pos;

                if(minPos.x > pos.x)
                {
                    minPos.x = pos.x;
                }
                if(maxPos.x < pos.x)
                {
                    maxPos.x = pos.x;
                }
                if(minPos.y > pos.y)
                {
                    minPos.y = pos.y;
                }
                if(maxPos.y < pos.y)
                {
                    maxPos.y = pos.y;
                }
            }
        }
        
        // Example: corners spanning y from -350.4 to 20 give a size of 370.4, which rounds up to
        // 371. With a clip height of 500 the height becomes 500.
        var size = maxPos - minPos;
        int height = (int)UnityEngine.Mathf.Ceil(size.y);
        if(lowerLimit > 0 && height < lowerLimit)
        {
            height = lowerLimit;
        }
        m_scrollWidget.height = height;

        if(scrollView != null)
        {
            // Reset after the height change, so the scroll view recomputes its bounds from the new
            // size.
            scrollView.ResetPosition();
        }
    }
}
/// <summary>
/// When enabled, it passes itself to m_owner. When disabled, it empties the collection list.
/// </summary>
public class DressUpGachaBonusGetItemResultControl : DressUpGachaBaseControl
{
    [UnityEngine.SerializeField]
    private GachaGetItemList m_getItemList;

    private void OnEnable()
    {
        if (m_owner != null)
        {
            // 親 の OnEnableDressUpGachaBonusGetItemResultControl に自分を渡す
            m_owner.SendMessage("OnEnableDressUpGachaBonusGetItemResultControl", this, UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnDisable()
    {
        if (CollectionControl != null)
        {
            // Clears the list on each disable, so entries do not carry over to the next time it is
            // enabled.
            CollectionControl.ClearCollectionList();
        }
    }

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

    public GachaGetItemList GetItemList
    {
        get { return m_getItemList; }
    }
}

/*
 * Shows a silver-star count as a row of toggles: Awake replaces the grid's children with STAR_NUM
 * copies of the star prefab, and SetStarNum checks the first num stars, rewrites both texts and
 * shows or hides the bonus button. SetStarNum depends on Awake having found both a prefab and a
 * UIGrid; otherwise m_starList or m_gridObj is null or unfilled, and only the texts and the button
 * change.
 */
using UnityEngine;

/// 銀のスターの表示。
public class GachaSilverStarControl : MonoBehaviour
{
  /// スターの個数
  private const int STAR_NUM = 10;
	
  /// スター
  [SerializeField]
  private GameObject m_prefabStar = null;
	
  /// 上のテキスト
  [SerializeField]
  private UILabel m_starTopText = null;
	
  /// 下のテキスト
  [SerializeField]
  private UILabel m_starBottomText = null;

  /// ボーナス交換ボタン
  [SerializeField]
  private GameObject m_getBonusButton = null;

  /// <summary>
  /// Filled in grid order by Awake; the star at index i is checked when i is less than num.
  /// </summary>
  private GameObject[] m_starList = null;

  private GameObject m_gridObj = null;
	
  // Use this for initialization
  void Awake ()
  {
    // スターのオブジェクトを生成する
    if( m_prefabStar != null )
    {
      // 配列初期化
      m_starList = new GameObject[STAR_NUM];
      
      // グリッドオブジェクトにオブジェクトを格納する
      UIGrid grid = GetComponentInChildren<UIGrid>();
      
      if( grid != null )
      {
        // グリッドオブジェクトを格納しておく
        m_gridObj = grid.gameObject;
        
        // 子供を削除
        WLUITools.DestroyAllChild(grid.gameObject);
        
        // Each star is named Star01 to Star10 and reset to the local origin and unit scale after
        // reparenting; grid.Reposition then lays them out.
        for( int i = 0; i < m_starList.Length; ++i )
        {
          // プレハブからインスタンスを生成
          GameObject star = Instantiate(m_prefabStar);
          
          // 名称を決める
          star.name = "Star" + string.Format("{0:D2}", i + 1);
          
          // 親となるオブジェクトを設定
          star.transform.parent = grid.gameObject.transform;
          
          // 座標を設定
          star.transform.localPosition = new Vector3(0, 0, 0);
          
          // スケールを調整
          star.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
          
          // 格納する
          m_starList[i] = star;
        }
        
        // リポジションで並び替えを行う
        grid.Reposition();
      }
    }
  }

  // Use this for initialization
  void Start ()
  {
  }

  // Update is called once per frame
  void Update ()
  {
  }

  /// スターの数を設定する
  public void SetStarNum(int num, int canBonusExchange)
  {
    int remaindNum = num % STAR_NUM; // 余剰分を計算
    
    // ボーナス交換が可能かどうか
    if( canBonusExchange > 0 )
    {
      // The button is changed only when its state differs; any positive canBonusExchange shows it,
      // and zero or a negative value hides it.
      if (m_getBonusButton && m_getBonusButton.activeSelf == false)
      {
        // generate receive-reward-button
        m_getBonusButton.SetActive(true);
      }
    }
    else
    {
      if (m_getBonusButton &&  m_getBonusButton.activeSelf == true)
      {
        // delete receive-reward-button
        m_getBonusButton.SetActive(false);
      }
    }
	
    // テキストを設定する
    string topText = string.Format("銀のスター所持数({0}個)", num);
    SetStarTopText(topText);
    // Example: num 7 gives 3 remaining; num 12 gives -2, which is clamped to 0.
    int textNum = STAR_NUM - num;
    if( textNum < 0 )
    {
      // 終了
      textNum = 0;
    }
    string bottomText = string.Format("あと{0}個でレアアイテムGET!!", textNum);
    SetStarBottomText(bottomText);
      
    // 銀のスターを置くためにグリッドを有効状態にする
    if( m_gridObj != null )
    {
      if( !m_gridObj.activeSelf )
      {
        m_gridObj.SetActive(true);
      }
    }
      
    // 銀のスターの個数分、チェックを入れる
    if( m_starList != null )
    {
      // 星の数分繰り返す
      for( int i = 0; i < m_starList.Length; ++i )
      {
        GameObject star = m_starList[i];
        if( star == null )
        {
          continue;
        }
          
        // The toggle value is i < num, so num 0 clears every star and num 10 or more checks all
        // ten; stars without a UIToggle are skipped.
        UIToggle toggle = star.GetComponent<UIToggle>();
        if( toggle == null )
        {
          continue;
        }
          
        // チェックを入れる
        toggle.value = (i < num); 
      }
    }
  }

  /// シルバースタートップテキストの设定
  /// @param text テキスト
  public void SetStarTopText(string text)
  {
    if( m_starTopText != null )
    {
      m_starTopText.text = text;
    }
  }

  /// シルバースタートップテキストの设定
  /// @param text テキスト
  public void SetStarBottomText(string text)
  {
    if( m_starBottomText != null )
    {
      m_starBottomText.text = text;
    }
  }
}

/*
 * Reveals m_text in m_label one character at a time, at m_speed characters per second of real
 * time. Enabling the component, setting ResetDisp or calling setText flags a reset, which the next
 * Update performs instead of advancing, clearing the label. Later Updates compute the visible
 * count and rewrite the label only when the text changes. Normal shows only the revealed prefix,
 * while GrayToLight shows the whole text with the unrevealed tail in gray.
 */
using UnityEngine;

/// <summary>
/// 文字送りアニメーションスクリプト.
/// テキストが表示されていく
/// </summary>
[AddComponentMenu("WLUI/Interaction/UI Display Char Tween")]
public class WLUIDispCharTween : MonoBehaviour
{
	[SerializeField]
	private UILabel m_label = null;

	/// <summary>
	/// 表示をリセットするか
	/// </summary>
	[SerializeField]
	private bool m_reset = false;
	/// <summary>
	/// The assigned value isn't read: any assignment, true or false, schedules a reset.
	/// </summary>
	public bool ResetDisp {
		set {
			m_reset = true;
		}
	}

	///< アニメーション表示させるテキスト
	public string m_text = string.Empty;
	///< 表示速度
	public float m_speed = 4.0f;
	/// <summary>
	/// 表示タイプ
	/// 通常/グレー
	/// </summary>
	public Type m_type = Type.Normal;
	public enum Type
	{
		Normal,			// 通常
		GrayToLight,	// グレーからライト
	}

	///< 表示したテキストの文字列
	string m_dispedText = string.Empty;
	///< アニメーションを続けるか
	bool m_tween = true;

	/// <summary>
	/// In loop mode the count wraps by modulo, so it never equals the text length and the animation
	/// never stops.
	/// </summary>
	public bool m_loop = false;

	int m_dispCount = 0;
	float m_elapsedTime = 0;

	void OnEnable()
	{
		m_reset = true;
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (m_reset) {
			m_reset = false;
			// 表示がリセットされていたら初期化
			m_tween = true;
			m_dispedText = string.Empty;
			m_dispCount = 0;
			m_elapsedTime = 0;
			
			if(m_label != null)
			{
				m_label.text = m_dispedText;
			}
		} else {
			if (m_tween)
			{	// アニメーション中
				// RealTime keeps the reveal running while the game's time scale is 0.
				m_elapsedTime += RealTime.deltaTime;

				// 経過表示文字割割り出し
				if(m_text.Length == 0)
				{
					m_dispCount = 0;
				}
				else
				{
					// For example, after 1.3 s at speed 4 the count is 5. With a 3-character text
					// it is clamped to 3, or wrapped to 2 in loop mode.
					m_dispCount = (int)(m_elapsedTime * m_speed);
					if(m_loop)
					{
						m_dispCount %= m_text.Length;
					}
					else
					{
						if (m_dispCount > m_text.Length)
						{	// 全テキストが表示された
							m_dispCount = m_text.Length;
						}
					}
				}
				// 表示テキスト作成
				string currntDest = makeDispText (m_type);

				// Skips the label write on frames where no new character appeared.
				if (!currntDest.Equals (m_dispedText)) {
					m_dispedText = currntDest;

					if(m_label != null)
					{
						m_label.text = m_dispedText;
					}
				}

				// Stops advancing until the next reset. An empty text stops on its first Update,
				// since 0 equals its length.
				if (m_dispCount == m_text.Length)
				{	// アニメーション終了
					m_tween = false;
				}
			}
		}
	}

	/// <summary>
	/// 表示テキストを作成します
	/// </summary>
	/// <returns></returns>
	private string makeDispText(Type type)
	{
		switch(type)
		{
		case Type.Normal:
			{
				return m_text.Substring(0, m_dispCount);
			}
		case Type.GrayToLight:
			{
				string disp = m_text.Substring(0, m_dispCount);
				
				string hide = m_text.Substring(m_dispCount);
				
				// [808080] starts an NGUI color and [-] ends it. For example, "abc" with a count
				// of 1 becomes a[808080]bc[-].
				string add = disp + "[808080]" + hide + "[-]";

				return add;
			}
		default:
			{
				return m_text;
			}
		}
	}

	/// <summary>
	/// Takes effect on the next Update, which clears the label before revealing the new text.
	/// </summary>
	public void setText(string text)
	{
		m_text = text;
		m_reset = true;
	}
}

//
// ダミーデータコントロール.
//
using ixsavioGacha;
using UnityEngine;

/// <summary>
/// ダミーデータコントロール.
/// </summary>
public class GachaDummyContorl : MonoBehaviour
{
	/// <summary>
	/// ガチャ管理.
	/// </summary>
	private static ItemGachaManager m_itemGachaManager  = null;

	/// <summary>
	/// A manager filled with dummy data is created on first access and shared as a static value by
	/// all users.
	/// </summary>
	public static ItemGachaManager InstanceItemGachaManager
	{
		get{
			if(m_itemGachaManager == null){
				m_itemGachaManager = new ItemGachaManager();
				m_itemGachaManager.cleanup();
				m_itemGachaManager.makeDummyData();
			}
			return m_itemGachaManager;
		}
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// The static manager advances only while some instance of this component runs Update,
		// using real time.
		if(m_itemGachaManager != null){
			m_itemGachaManager.proceed(RealTime.deltaTime);
		}
	}
}

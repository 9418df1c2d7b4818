//
// ガチャアイテム獲得リスト
//
using UnityEngine;

/// <summary>
/// ガチャアイテム獲得リスト.
/// </summary>
public class GachaGetItemList : MonoBehaviour
{
	/// <summary>オーナーとなるゲームオブジェクト.</summary>
	public GameObject	m_owner = null;

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}

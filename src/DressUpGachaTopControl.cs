//
// TOP画面コントロールクラス
//
using ixsavioGacha;
using misaRex;
using UnityEngine;

/// <summary>
/// TOP画面コントロールクラス.
/// </summary>
public class DressUpGachaTopControl : DressUpGachaBaseControl
{
	void OnEnable()
	{
		// The owner is told of each enable and may set up the top screen then.
		if (m_owner != null) {
			m_owner.SendMessage("OnEnableDressUpGachaTopControl", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnDisable()
	{
		// The collection list is emptied on hide; it must be refilled on the next enable.
		if (CollectionControl != null) {
			CollectionControl.ClearCollectionList();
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
}

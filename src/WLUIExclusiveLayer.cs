using UnityEngine;

/// <summary>
/// 排他的UIレイヤーコンポーネント.
/// </summary>
[AddComponentMenu("WLUI/Interaction/WLUI Exclusive Layer")]
public class WLUIExclusiveLayer : MonoBehaviour {
	/// <summary>
	/// Only stores the layer id and name. This component neither compares nor enforces them.
	/// </summary>
	[SerializeField]
	private int m_layerId;
    public int ExclusiveLayerId
    {
        get { return m_layerId; }
        set { m_layerId = value; }
    }
	[SerializeField]
	private string m_layerName;
    public string ExlusiveLayerName
    {
        get { return m_layerName; }
        set { m_layerName = value; }
    }

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

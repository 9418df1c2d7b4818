/*
 * Notifies m_owner with OnSimpleReturn, then deactivates m_disableObj and reactivates
 * m_returnEnableObj. The hidden object is only deactivated, so it can be shown again with its
 * state intact.
 */
using UnityEngine;

[AddComponentMenu("WLUI/Interaction/Simple Return")]
public class WLSimpleReturn : MonoBehaviour {
	[SerializeField]
	private GameObject m_disableObj;
	public GameObject m_returnEnableObj;
	public GameObject m_owner;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void OnSimpleReturn()
	{
		if(m_owner != null)
			m_owner.SendMessage("OnSimpleReturn", null, SendMessageOptions.DontRequireReceiver);

		if(m_disableObj != null)
		{
			m_disableObj.SetActive(false);
		}
		if(m_returnEnableObj != null)
		{
			m_returnEnableObj.SetActive(true);
		}
	}
}

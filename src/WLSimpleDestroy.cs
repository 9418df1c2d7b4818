/*
 * Closes a screen by destroying m_destroyObj and reactivating m_returnEnableObj. It first sends
 * m_owner a message named after the method called, and m_owner need not have a receiver for it.
 * The two public methods differ only in that message name.
 */
using UnityEngine;

[AddComponentMenu("WLUI/Interaction/Simple Destroy")]
public class WLSimpleDestroy : MonoBehaviour {
	[SerializeField]
	private GameObject m_destroyObj;
	public GameObject m_returnEnableObj;
	public GameObject m_owner;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnSimpleDestroy()
	{
		if(m_owner != null)
			m_owner.SendMessage("OnSimpleDestroy", null, SendMessageOptions.DontRequireReceiver);

		if(m_destroyObj != null)
		{
			Destroy(m_destroyObj);
			// Clearing the field makes a repeated call skip the destroy, while still notifying
			// m_owner and reactivating m_returnEnableObj.
			m_destroyObj = null;
		}
		if(m_returnEnableObj != null)
		{
			m_returnEnableObj.SetActive(true);
		}
	}
	public void OnSimpleDestroyReturn()
	{
		if(m_owner != null)
			m_owner.SendMessage("OnSimpleDestroyReturn", null, SendMessageOptions.DontRequireReceiver);
		
		if(m_destroyObj != null)
		{
			Destroy(m_destroyObj);
			m_destroyObj = null;
		}
		if(m_returnEnableObj != null)
		{
			m_returnEnableObj.SetActive(true);
		}
	}
}

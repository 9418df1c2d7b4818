//
// ダミー背景コントロール.
//
using System;
using ixsavioGacha;
using misaRex;
using UnityEngine;

/// <summary>
/// ダミー背景コントロール.
/// </summary>
public class GachaDummyBG : MonoBehaviour
{
	/// <summary>
	/// ダミー背景オブジェクト.
	/// </summary>
	[SerializeField]
	private	GameObject	m_dummyBG;

	private GameDataSet	m_iGDS;

	private InstanceManager m_im = InstanceManager.getInstance();

	/// <summary>
	/// Ekoの準備.
	/// </summary>
	private void SetupIxsavio()
	{
		if (m_iGDS != null) return;
		// In the TestKagami scene the data set is never fetched.
		if (Application.loadedLevelName.Equals("TestKagami"))
		{
			return;
		}
		m_iGDS = (GameDataSet) m_im.getInstance(INSTANCEID.GAMEDATASET);
	}

	// Use this for initialization
	void Start ()
	{
		SetupIxsavio();
	}

	// Update is called once per frame
	void Update ()
	{
		SetupIxsavio();

		// In TestKagami the dummy background stays visible; in every other scene it is hidden each
		// frame.
		if (Application.loadedLevelName.Equals("TestKagami"))
		{
			return;
		}

		// The bool cast is Unity's null check, so it also catches a destroyed object.
		if ((bool) m_dummyBG && m_dummyBG.activeSelf)
		{
			m_dummyBG.SetActive (false);
		}
	}
}

using UnityEngine;

using wrap;

using util;
using drawLib;
using wl3d;
using Graphics = drawLib.Graphics;

namespace misaRex
{
	/// <summary>
	/// 抽選ガシャ系 ウィンドウ.
	/// </summary>
	public class CLotteryGachaWindow : IExclusiveLayer
	{
		// prefab.
		private const string GACHA_PREFAB = "prefabs/ixsavioNGUI/Gacha/SimpleGachaWindow";

		// GameDataSet.
		private GameDataSet m_iGDS;

		// ガシャ管理.
		private ixsavioGacha.ItemGachaManager m_itemGachaMan;

		// Prefab.
		private GameObject m_lotteryGachaWindowPrefab;

		// ウィンドウ.
		private GameObject m_lotteryGachaWindow = null;

		// 開閉中フラグ.
		private bool m_bOpen = false;

		// 戻るフラグ.
		private bool m_bReturn = false;

		// 開くガシャID
		private string m_openGachaId = string.Empty;

		// InstanceManager.
		private InstanceManager m_im = InstanceManager.getInstance();

		/// <summary>
		/// Initializes a new instance of the CLotteryGachaWindow class.
		/// </summary>
		public CLotteryGachaWindow()
		{
		}
		
		/// <summary>
		/// 初期化.
		/// </summary>
		public void cleanup()
		{
			// Called before openLayer; it resets m_bOpen but not m_bReturn.
			m_iGDS = (GameDataSet)m_im.getInstance(INSTANCEID.GAMEDATASET);

			// ガシャ管理.
			m_itemGachaMan = (ixsavioGacha.ItemGachaManager)m_im.getInstance(INSTANCEID.ITEMGACHA_MANAGER);

			// Prefabロード.
			m_lotteryGachaWindowPrefab = (GameObject)Resources.Load(GACHA_PREFAB);

			// フラグ.
			m_bOpen = false;
		}
		
		/// <summary>
		/// layer情報取得.
		/// </summary>
		/// <returns>The type.</returns>
		public int getType()
		{
			return(GameDataSet.CTRLMODE_LOTTERY_GACHA_WINDOW);
		}
		
		/// <summary>
		/// layer情報取得.
		/// </summary>
		/// <returns>The type name.</returns>
		public String getTypeName()
		{
			return(new String("LotteryGachaWindow"));
		}

		/// <summary>
		/// 開いてるかどうか.
		/// </summary>
		/// <returns>true or false</returns>
		public bool isOpenLayer()
		{
			return(m_bOpen);
		}

		/// <summary>
		/// 開くガシャIDの設定.
		/// </summary>
		/// <param name="openGachaId">Open gacha identifier.</param>
		public void setOpenGachaId(int openGachaId)
		{
			// Any positive id picks "free_ticket_1"; zero and negative ids both pick
			// "free_ticket_0".
			if( openGachaId > 0 )
			{
				m_openGachaId = "free_ticket_1";
			}
			else
			{
				m_openGachaId = "free_ticket_0";
			}
		}

		/// <summary>
		/// 有効化.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public bool openLayer(int param)
		{
			// 非開放中.
			if( m_bOpen == false )
			{
				// フラグ制御.
				m_bOpen = true;
				// Cleared on every open so a return request from an earlier session does not carry
				// over into this one.
				m_bReturn = false;

				// リロード指定.
				bool bReload = ((param & 0x01) == 0) ? false : true;			
				// The draw id comes from setOpenGachaId; if that was never called it is still the
				// empty string set at construction.
				m_itemGachaMan.loadStart(ixsavioGacha.ItemGachaManager.GachaType.LOTTERY, m_openGachaId, true, bReload); 

				// Prefabから生成.
				m_lotteryGachaWindow = m_lotteryGachaWindowPrefab ? WLUITools.OpenPrefab(null, m_lotteryGachaWindowPrefab, false, false, 100) : null;
				// If the prefab fails to open, the layer still counts as open, and proceed closes
				// it on the next frame.
				if( m_lotteryGachaWindow != null )
				{
					DressUpGachaControl dressUpGachaControl = m_lotteryGachaWindow.GetComponent<DressUpGachaControl>();
					if( dressUpGachaControl != null )
					{
						dressUpGachaControl.m_type = ixsavioGacha.ItemGachaManager.GachaType.LOTTERY;
						dressUpGachaControl.m_onEventReturn = OnEventReturn;
						// The destroy callback only logs; closing is detected by proceed instead.
						dressUpGachaControl.m_onEventDestroy = OnEventClose;
					}
				}
			}

			return true;
		}
		
		/// <summary>
		/// 無効化.
		/// </summary>
		public void closeLayer()
		{
			// 開放中.
			if( m_bOpen == true )
			{
				// フラグ制御.
				m_bOpen = false;

				// prefab削除.
				if( m_lotteryGachaWindow )
				{
					GameObject.DestroyObject(m_lotteryGachaWindow);
					m_lotteryGachaWindow = null;
				}
			}
		}
		
		/// <summary>
		/// 画面から外れた.
		/// </summary>
		public void exitLayer()
		{
			// nop.
		}
		
		/// <summary>
		/// キー情報処理.
		/// </summary>
		/// <param name="mkeyInput">Mkey input.</param>
		public bool keyEventProceed(MultiKeyInput mkeyInput)
		{ 
			// While open, every key event is reported as handled, even though none is acted on.
			if( !m_bOpen )
			{
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// メインループ処理.
		/// </summary>
		/// <param name="oneFrameSpeed">One frame speed.</param>
		public bool proceed(float oneFrameSpeed)
		{
			if( !m_bOpen )
			{
				return false;
			}

			// Unity's overloaded bool treats a destroyed window as false, so when the window
			// destroys itself the layer drops its open flag here and reports false.
			if( !m_lotteryGachaWindow )
			{
				// 閉じる.
				closeLayer();
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// 前の画面に戻るかどうか.
		/// </summary>
		/// <returns><c>true</c>, if return menu was ised, <c>false</c> otherwise.</returns>
		public bool isReturnMenu()
		{
			return m_bReturn;
		}
		
		/// <summary>
		/// 描画.
		/// </summary>
		/// <param name="g">drawLib.Graphics.</param>
		public void draw(Graphics g)
		{
			// nop.
		}

		/// <summary>
		/// 一定秒ごとの呼び出し用処理
		/// </summary>
		public void rotateSetting()
		{
			// nop.
		}

		/// <summary>
		///	メニューに戻るイベント. 
		/// </summary>
		private void OnEventReturn()
		{
			Utilwl3d.log(2, "OnEventReturn");

			// Only records the request; the caller reads it through isReturnMenu and the window
			// stays open.
			m_bReturn = true;
		}

		/// <summary>
		///	閉じるイベント. 
		/// </summary>
		private void OnEventClose()
		{
			Utilwl3d.log(2, "OnEventClose");
		}
	}
}

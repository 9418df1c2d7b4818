/*
 * Runs the dress-up gacha window as an exclusive layer. cleanup must run before openLayer: it
 * fetches the shared data set, the item gacha manager and the window prefab, and openLayer calls
 * the manager without a null check. openLayer starts loading gacha data for the id stored by
 * setOpenGachaId, instantiates the prefab and connects its return and destroy callbacks to this
 * layer. proceed keeps the layer alive only while the instantiated window still exists.
 * isReturnMenu reports the flag that the return callback sets.
 */
namespace misaRex
{
	using System;

	public class CDressUpGachaWindow : IExclusiveLayer
	{
		private const string GACHA_PREFAB = "prefabs/ixsavioNGUI/Gacha/SimpleGachaWindow";
		private GameDataSet m_iGDS;
		private ixsavioGacha.ItemGachaManager m_itemGachaMan;
		private UnityEngine.GameObject m_dressUpGachaWindowPrefab = null;
		private UnityEngine.GameObject m_dressUpGachaWindow = null;
		private bool m_bOpen = false;
		private bool m_bReturn = false;

		private InstanceManager m_im = InstanceManager.getInstance();
		/// <summary>
		/// An empty string means no particular gacha and is passed to loadStart as it is.
		/// </summary>
		private string m_openGachaId = string.Empty;

		public CDressUpGachaWindow() {
		}

		public void cleanup() {
			m_iGDS = (GameDataSet)m_im.getInstance(INSTANCEID.GAMEDATASET);
			m_itemGachaMan = (ixsavioGacha.ItemGachaManager)m_im.getInstance(INSTANCEID.ITEMGACHA_MANAGER);
			m_dressUpGachaWindowPrefab = (UnityEngine.GameObject)UnityEngine.Resources.Load(GACHA_PREFAB);
			m_bOpen = false;
		}

		public int getType() {
			return GameDataSet.CTRLMODE_DRESSUP_GACHA_WINDOW;
		}

		public wrap.String getTypeName() {
			return new wrap.String("DressUpGachaWindow");
		}

		public bool isOpenLayer() {
			return m_bOpen;
		}

		public void setOpenGachaId(int openGachaId) {
			// Positive ids become their decimal text, so 12 gives "12". Zero or negative ids, such
			// as 0 or -3, clear it to empty.
			if (openGachaId > 0) {
				this.m_openGachaId = string.Empty + openGachaId;
			} else {
				this.m_openGachaId = string.Empty;
			}	// if
		}
		
		public bool openLayer(int param) {
			// Opening again while already open does nothing and still returns true.
			if (m_bOpen == false) {
				m_bOpen = true;
				m_bReturn = false;

				// Bit 0 of param alone decides the running flag, so param 3 gives true and param 2
				// gives false.
				bool running = ((param & 1) != 0);
				m_itemGachaMan.loadStart(ixsavioGacha.ItemGachaManager.GachaType.DRESSUP, m_openGachaId, true, running);

				// If the prefab failed to load, the window stays null and the next proceed call
				// closes the layer.
				m_dressUpGachaWindow = m_dressUpGachaWindowPrefab ? WLUITools.OpenPrefab(null, m_dressUpGachaWindowPrefab, false, false, 100) : null;
				if (m_dressUpGachaWindow != null) {
					DressUpGachaControl control = m_dressUpGachaWindow.GetComponent<DressUpGachaControl>();
					if (control != null) {
						control.m_type = ixsavioGacha.ItemGachaManager.GachaType.DRESSUP;
						control.m_onEventReturn = new DressUpGachaControl.OnEventReturn(this.OnEventReturn);
						control.m_onEventDestroy = new DressUpGachaControl.OnEventDestroy(this.OnEventClose);
					}
				}
			}
			return true;
		}

		public void closeLayer() {
			if (m_bOpen == true) {
				m_bOpen = false;
				
				if (m_dressUpGachaWindow) {
					UnityEngine.Object.DestroyObject(m_dressUpGachaWindow);
					m_dressUpGachaWindow = null;
				}
			}
		}

		public void exitLayer() {
		}
		
		/// <summary>
		/// Consumes all key input while the layer is open.
		/// </summary>
		public bool keyEventProceed(util.MultiKeyInput mkeyInput) {
			if (m_bOpen == false) {
				return false;
			}
			return true;
		}
		
		public bool proceed(float oneFrameSpeed) {
			if (m_bOpen == false) {
				return false;
			}
			// A destroyed Unity object compares equal to null, so destroying the window elsewhere
			// closes this layer on the next frame.
			if (m_dressUpGachaWindow == null) {
				closeLayer();
				return false;
			}
			return true;
		}

		public bool isReturnMenu() {
			return m_bReturn;
		} 

		public void draw(drawLib.Graphics g) {
		}
		
		public void rotateSetting() {
		}

		/// <summary>
		/// Only sets the flag read by isReturnMenu. The layer stays open.
		/// </summary>
		private void OnEventReturn() {
			wl3d.Utilwl3d.log(2, "OnEventReturn");
			m_bReturn = true;
		}

		/// <summary>
		/// Only logs. The layer closes once proceed sees that the window is gone.
		/// </summary>
		private void OnEventClose() {
			wl3d.Utilwl3d.log(2, "OnEventClose");
		}
	}
}

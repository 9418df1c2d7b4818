/*
 * Unity entry component that builds the game's shared services once and drives the frame loop.
 * Awake creates GameDataSet, registers it and the other managers in InstanceManager, wires the
 * guild and finder handlers and queues the character-select mode. Update advances input, network
 * receive and resource loading, then switches modes. It then runs the current mode's input and
 * logic and the exclusive layer, and finally draws the mode with the layer on top.
 */
namespace misaRex
{
	using UnityEngine;
	using util;

	/// <summary>
	/// 起動コンポーネント. Awake でシングルトンを作って InstanceManager に登録し、
	/// 毎フレーム現在のゲームモードと排他レイヤーを回す.
	/// </summary>
	public class GameMain : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so if more than one component awakes, the last one wins.
		/// </summary>
		private static GameMain ms_instance;
		private GameDataSet m_iGDS;
		private drawLib.Graphics m_graphics;
		private RecvMessage m_recvMessage;
		private ResourceManager m_resourceManager = new ResourceManager();
		private GetContentManager m_getContentManager = new GetContentManager();
		private bool m_appFooter;
		private bool m_appFooterEnable;

		public static GameMain getInstance()
		{
			return ms_instance;
		}

		private void Awake()
		{
			ms_instance = this;
			InstanceManager im = InstanceManager.getInstance();
			m_iGDS = new GameDataSet();
			m_iGDS.m_multiKeyInput = new MultiKeyInput();
			im.setInstance(INSTANCEID.GAMEDATASET, m_iGDS);
			m_graphics = new drawLib.Graphics();
			im.setInstance(INSTANCEID.GRAPHICS, m_graphics);
			im.setInstance(INSTANCEID.UI_RESOURCEMANAGER, new drawLib.UI_ResourceManager());
			im.setInstance(INSTANCEID.GAMEOPTIONDATASET, new GameOptionDataSet());
			TJL.ITJL tjl = new TJL.TJLClient();
			tjl.initialize(0x10000, 0x10000, 0x10000);
			im.setInstance(INSTANCEID.TJL, tjl);
			im.setInstance(INSTANCEID.SENDMESSAGE, new SendMessage());
			m_recvMessage = new RecvMessage();
			im.setInstance(INSTANCEID.RECV_MESSAGE, m_recvMessage);
			im.setInstance(INSTANCEID.AUTO_CONNECT, new AutoConnect());
			im.setInstance(INSTANCEID.CHARACTER_LIST_MANAGER, new CharacterListManager());
			im.setInstance(INSTANCEID.RESOURCE_MANAGER, m_resourceManager);
			im.setInstance(INSTANCEID.DOWNLOADMODELINFO_MANAGER, new DownloadModelInfoManager2());
			im.setInstance(INSTANCEID.GETCONTENT_MANAGER, m_getContentManager);
			im.setInstance(INSTANCEID.DRAWOBJECT_MANAGER, new polygonLib.DrawObjectManager());
			im.setInstance(INSTANCEID.ITEMGACHA_MANAGER, new ixsavioGacha.ItemGachaManager());
			// Must follow the RECV_MESSAGE registration above, because initGuildFinder fetches
			// RecvMessage from InstanceManager to set its handlers.
			m_iGDS.initGuildFinder();
			// PC (エディタ, コンソール) はエミュレータ扱い (開発用のキーが効く)
			m_iGDS.m_emuratorFlag = !Util.isNativeSmartPhonePlayer();
			im.setInstance(INSTANCEID.MUSIC_MANAGER, new mldUtil.MusicManager());
			im.setInstance(INSTANCEID.SE_MANAGER, new mldUtil.CSEManager());
			gameObject.AddComponent<TextInputManager>();
			im.setInstance(INSTANCEID.GAMEMODE_CHARASEL2, new mainMode.ModeCharaSel2());
			// This only queues CHARASEL2. The mode is built in the first Update, through
			// changeMainMode.
			m_iGDS.setGameMode(GameDataSet.GAMEMODE.CHARASEL2, "GameMain.Awake()");
		}

		private void Update()
		{
			// 1.0f が 60FPS の 1 フレーム.
			m_iGDS.m_oneFlameSpeed = Time.deltaTime * 60f;
			m_iGDS.m_multiKeyInput.update();
			m_recvMessage.proceed();
			m_resourceManager.proceed();
			m_getContentManager.proceed();
			miveVan.ResPoolUnity.getCommonPool().proceed(m_iGDS.m_oneFlameSpeed);
			miveVan.TextureArrayUnity.getCommon().proceed(m_iGDS.m_oneFlameSpeed);
			// Modes switch before the mode runs, so a request made during the previous frame takes
			// effect in this frame.
			m_iGDS.changeMainMode();
			mainMode.IMainMode mode = m_iGDS.getMainMode();
			if (mode != null)
			{
				mode.keyEventProceed();
				mode.proceed();
			}
			// Runs after the mode's logic and before drawing, so a layer closed this frame is not
			// drawn.
			m_iGDS.proceedExclusiveLayer(m_iGDS.m_oneFlameSpeed);
			if (mode != null)
			{
				mode.draw();
			}
			IExclusiveLayer layer = m_iGDS.getExclusiveLayer();
			if (layer != null)
			{
				// Drawn after the mode, so the window appears over the scene.
				layer.draw(m_graphics);
			}
		}

		public void setAppFooter(bool on)
		{
			m_appFooter = on;
		}

		public void setAppFooterEnable(bool enable)
		{
			m_appFooterEnable = enable;
		}
	}
}

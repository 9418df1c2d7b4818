/*
 * Drives game-mode changes and the single exclusive layer (modal window) of GameDataSet.
 * setGameMode only records a request, and changeMainMode, called every frame, builds the requested
 * mode and runs cleanUp and then start. At most one exclusive layer is open, tracked together with
 * its control mode, and changeExclusiveLayer always closes the current one first.
 * proceedExclusiveLayer runs the layer each frame, removes it when it ends and lets
 * returnIntactLayer restore a parked item window.
 */
namespace misaRex
{
	using mainMode;
	using util;
	using wl3d;

	/// <summary>
	/// GameDataSet のゲームモードと排他レイヤーの切り替え.
	/// </summary>
	public partial class GameDataSet
	{
		public enum GAMEMODE
		{
			NONE,
			GRAPHICTITLE,
			NEWS,
			CHARASEL2,
			ZONELOGIN,
			MAIN,
		}

		public enum ResumePhase
		{
			NONE,
			OPEN_WEB,
		}

		public MultiKeyInput m_multiKeyInput;

		public GAMEMODE getGameMode()
		{
			return m_nowGameMode;
		}

		public void setGameMode(GAMEMODE mode, string from)
		{
			Utilwl3d.log(2, "setGameMode " + mode + " : " + from);
			// Takes effect at the next changeMainMode, not immediately. A second call before then
			// replaces the first.
			m_nextGameMode = mode;
		}

		// 現在の処理（ログアウト等）が終わった後に移るモード.
		public void setGameModeNext(GAMEMODE mode, string from)
		{
			Utilwl3d.log(2, "setGameModeNext " + mode + " : " + from);
			m_gameModeNext = mode;
		}

		public GAMEMODE getGameModeNext()
		{
			return m_gameModeNext;
		}

		public IMainMode getMainMode()
		{
			return iMainMode;
		}

		public void setResumePhase(ResumePhase phase)
		{
			m_resumePhase = phase;
		}

		/// <summary>
		/// 要求されたモードへ切り替える. 新しいモードは cleanUp, start の順に呼ぶ.
		/// </summary>
		public void changeMainMode()
		{
			// A request for the mode already running is dropped once that mode has started. A mode
			// whose creation gave null can be requested again.
			if (m_nextGameMode == GAMEMODE.NONE || (m_nextGameMode == m_nowGameMode && iMainModeStarted))
			{
				return;
			}
			GAMEMODE mode = m_nextGameMode;
			// The request is consumed before the mode is built, so a setGameMode call made inside
			// cleanUp or start queues a new switch for the next call.
			m_nextGameMode = GAMEMODE.NONE;
			m_nowGameMode = mode;
			iMainMode = createMainMode(mode);
			iMainModeStarted = false;
			if (iMainMode != null)
			{
				iMainMode.cleanUp();
				iMainMode.start();
				iMainModeStarted = true;
			}
		}

		/// <summary>
		/// CHARASEL2 reuses the instance registered in InstanceManager, while the other modes get a
		/// fresh object on every switch.
		/// </summary>
		private IMainMode createMainMode(GAMEMODE mode)
		{
			switch (mode)
			{
			case GAMEMODE.CHARASEL2:
				return (IMainMode)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEMODE_CHARASEL2);
			case GAMEMODE.GRAPHICTITLE:
			case GAMEMODE.NEWS:
				return new ModeTitle(this);
			case GAMEMODE.ZONELOGIN:
				return new ModeZoneLogin(this);
			case GAMEMODE.MAIN:
				return new ModeGameMain(this);
			}
			// NONE and any unlisted mode give null, which leaves no main mode running.
			return null;
		}

		public IExclusiveLayer getExclusiveLayer()
		{
			return m_exclusiveLayer;
		}

		public int getControlMode()
		{
			return m_controlMode;
		}

		/// <summary>
		/// 排他レイヤーを切り替える. 開いているレイヤーは閉じ、layer があれば ctrlMode で開く.
		/// </summary>
		public void changeExclusiveLayer(IExclusiveLayer layer, int ctrlMode, bool cleanup, int param)
		{
			// Because the current layer is closed first, passing null simply closes it and resets
			// the control mode to CTRLMODE_NORMAL.
			closeExclusiveLayer();
			if (layer == null)
			{
				return;
			}
			if (cleanup)
			{
				layer.cleanup();
			}
			// If openLayer refuses, the old layer is already closed and the control mode stays
			// CTRLMODE_NORMAL.
			if (layer.openLayer(param))
			{
				m_exclusiveLayer = layer;
				m_controlMode = ctrlMode;
			}
		}

		public void closeExclusiveLayer()
		{
			if (m_exclusiveLayer != null)
			{
				IExclusiveLayer layer = m_exclusiveLayer;
				// The field is cleared before the callbacks run, so closeLayer and exitLayer see
				// no exclusive layer open.
				m_exclusiveLayer = null;
				layer.closeLayer();
				layer.exitLayer();
			}
			m_controlMode = CTRLMODE_NORMAL;
		}

		/// <summary>
		/// 排他レイヤーの毎フレーム処理. 閉じたか戻るが押されたらレイヤーを外し, 下に残した窓があればそこへ戻す.
		/// </summary>
		public void proceedExclusiveLayer(float oneFrameSpeed)
		{
			IExclusiveLayer layer = m_exclusiveLayer;
			if (layer == null)
			{
				return;
			}
			// keyEventProceed が別のレイヤーを開いたら (持ち物ウィンドウから店へ) それは閉じない
			bool open = layer.keyEventProceed(m_multiKeyInput) && (m_exclusiveLayer != layer || layer.proceed(oneFrameSpeed) && !layer.isReturnMenu() && layer.isOpenLayer());
			// When another layer has taken over, nothing is closed here even if open is false.
			if (!open && m_exclusiveLayer == layer)
			{
				closeExclusiveLayer();
				returnIntactLayer();
			}
		}
	}
}

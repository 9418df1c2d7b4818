/*
 * Runs one gacha window as a screen state machine: one of eight child views is shown for the
 * current Mode, and requests to the item gacha manager move the window between loading, top,
 * lineup, waiting and result screens. Update runs every frame. It re-resolves the game data set
 * and manager, lets AdjustState advance any pending load, play or bonus request, reads m_mode back
 * from whichever view is active, and then either tries the one-time Setup or keeps the character
 * preview on the right model. Dialog answers come back through method names passed to
 * WLUITools.OpenDialog, and handlers that receive a child control fill it from the
 * ItemGachaDataSet for m_type. Error dialogs store the mode to return to in
 * m_errorFinishedNextMode, and Mode.END there destroys the window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ixsavioGacha;

/// <summary>
/// おしゃれガチャコントローラ
/// </summary>
public class DressUpGachaControl : MonoBehaviour
{
	/// <summary>
	/// Each value up to OTHER_GACHA_LIST matches one view field. END has no view, so
	/// SetViewActive(Mode.END) turns every view off.
	/// </summary>
	public enum Mode
	{
		LOADING 			= 0,
		TOP					= 1,
		LINEUP				= 2,
		PLAY_REQUEST_WAIT	= 3,
		BONUS_REQUEST_WAIT	= 4,
		PLAY_RESULT			= 5,
		BONUS_RESULT		= 6,
		OTHER_GACHA_LIST	= 7,
		/// <summary>
		/// As the target of an error dialog, END means the whole GameObject is destroyed when the
		/// dialog closes instead of another view being shown.
		/// </summary>
		END					= 8
	}
	
	/// <summary>
	/// Picks the ItemGachaDataSet used by every lookup in this class, the window title, and the
	/// LOTTERY branches that hide the point, gift and collection parts.
	/// </summary>
	public ItemGachaManager.GachaType	m_type;
	
	/// <summary>
	/// Start overwrites this, and Update resyncs it from the active view every frame, so a value
	/// set in the inspector does not survive into play.
	/// </summary>
	[SerializeField]
	private Mode	m_mode;

	/// <summary>
	/// Two-button confirmation dialog; callers label button 0 as the action and button 1 as the way
	/// back.
	/// </summary>
	[SerializeField]
	private GameObject	m_prefabMsgBox;
	
	/// <summary>
	/// One-message dialog used for request errors and for the missing lottery stone notice.
	/// </summary>
	[SerializeField]
	private GameObject	m_prefabErrorMsgBox;

	/// <summary>
	/// Window expected to carry a GachaBonusSelectControl, whose selected gacha item id is read
	/// when its Yes result arrives.
	/// </summary>
	[SerializeField]
	private GameObject	m_prefabBonusSelectWindow;
	
	/// <summary>
	/// Shown only in Mode.LOADING, while AdjustState waits for the manager to report LOADED, ERROR
	/// or MAINTENANCE.
	/// </summary>
	[SerializeField]
	private GameObject	m_londingView;

	/// <summary>
	/// Together with the six views below it, these are switched as a set by SetViewActive(Mode),
	/// and getCurrentView scans them in the same order.
	/// </summary>
	[SerializeField]
	private GameObject	m_topView;
	
	/// <summary>
	/// The lineup screen gets the top view as its return target when opened through
	/// OnOpenPrizeList.
	/// </summary>
	[SerializeField]
	private GameObject	m_lineupView;
	
	[SerializeField]
	private GameObject	m_playRequestWaitView;
	
	[SerializeField]
	private GameObject	m_bonusRequestWaitView;
	
	[SerializeField]
	private GameObject	m_playResultView;
	
	[SerializeField]
	private GameObject	m_bonusResultView;

	/// <summary>
	/// Opened over whichever view is active, which is stored as its return target.
	/// </summary>
	[SerializeField]
	private GameObject	m_otherGachaListView;
	
	/// <summary>
	/// 3D preview that the changeViewModel methods hand a view model to through AttachModel.
	/// </summary>
	[SerializeField]
	private CharaViewRender	m_charaViewRender;
	
	/// <summary>
	/// Row prefab shared by the bonus prize list and the full prize list; it is expected to carry a
	/// GachaPrizeElement.
	/// </summary>
	[SerializeField]
	private GameObject	m_prefabLineupElement;
	
	[SerializeField]
	private GameObject	m_prefabBannerElement;
	
	/// <summary>
	/// Row prefab shared by the play result list and the bonus result list; it is expected to carry
	/// a GachaGetItemElement.
	/// </summary>
	[SerializeField]
	private GameObject	m_prefabGetItemElement;
	
	/// <summary>
	/// Row prefab for the other-gacha list, read for both a GachaInfoElement and a
	/// GachaBannerControl.
	/// </summary>
	[SerializeField]
	private GameObject	m_prefabGachaInfoElement;
	
	/// <summary>
	/// Icon prefab placed at computed positions by SetCollection rather than laid out by the grid
	/// alone.
	/// </summary>
	[SerializeField]
	private GameObject	m_prefabCollectionElement;
	
    /// <summary>
    /// Resolved once, when the component is constructed; every other service reference is looked up
    /// again in SetupIxsavio.
    /// </summary>
    private misaRex.InstanceManager	m_im = misaRex.InstanceManager.getInstance();

    /// <summary>
    /// Source of account points, the player's sex for icons, the current game mode, and the calls
    /// that open other windows or web pages.
    /// </summary>
    private misaRex.GameDataSet		m_iGDS;
	
	/// <summary>
	/// Holds the data set and the load, play and bonus request states for each gacha type; it is
	/// null until the instance manager can supply it.
	/// </summary>
	private ItemGachaManager			m_itemGachaMan;

	/// <summary>
	/// Set only at the end of a Setup that found the manager and was not in LOADING; while false,
	/// Update keeps retrying setup every frame.
	/// </summary>
	private bool						m_setuped = false;
	
	/// <summary>
	/// Handed to play buttons by OnSetupGachaPlayButtonPlayMode; the free-play handlers record ONE,
	/// so only ONE, BULK or LOTTERY are ever stored here.
	/// </summary>
	private ItemGachaManager.PlayMode	m_lastPlayMode = ItemGachaManager.PlayMode.ONE;
	
	/// <summary>
	/// Invoked by OnSimpleReturn and OnSimpleDestroyReturn; left null, both do nothing.
	/// </summary>
	public OnEventReturn				m_onEventReturn;
	public OnEventDestroy				m_onEventDestroy;

	/// <summary>
	/// Written by openErrorDialog before the dialog opens and read once the dialog closes, so only
	/// the most recent error's target is kept.
	/// </summary>
	private Mode						m_errorFinishedNextMode	= Mode.END;

	/// <summary>
	/// Called from Start and from every Update, so both references always reflect what the instance
	/// manager returns on the current frame.
	/// </summary>
	private void SetupIxsavio()
	{
		m_iGDS = (misaRex.GameDataSet)m_im.getInstance(misaRex.INSTANCEID.GAMEDATASET);

		// In the scene with this name the manager comes from GachaDummyContorl instead of the
		// instance manager, so the window can run without the game's service setup.
		if (Application.loadedLevelName.Equals("TestKagami"))
		{
			m_itemGachaMan = GachaDummyContorl.InstanceItemGachaManager;
		}
		else
		{
			m_itemGachaMan = (ItemGachaManager)m_im.getInstance(misaRex.INSTANCEID.ITEMGACHA_MANAGER);
		}
	}
	
	/// <summary>
	/// Null views are ignored, and SetActive is skipped when the state already matches, so a view's
	/// enable and disable callbacks run only on a real change.
	/// </summary>
	private void SetViewActive(GameObject gmobj, bool isActive)
	{
		if (gmobj == null)
		{
			return;
		}
		
		if (gmobj.activeSelf == isActive)
		{
			return;
		}
		
		gmobj.SetActive(isActive);
	}
	
	/// <summary>
	/// The calls go in enum order. Moving to a lower-numbered mode therefore turns the new view on
	/// before the old one off; for example, PLAY_RESULT to TOP briefly has both views active.
	/// </summary>
	private void SetViewActive(Mode mode)
	{
		SetViewActive(m_londingView, mode == Mode.LOADING);
		
		SetViewActive(m_topView, mode == Mode.TOP);
		
		SetViewActive(m_lineupView, mode == Mode.LINEUP);
		
		SetViewActive(m_playRequestWaitView, mode == Mode.PLAY_REQUEST_WAIT);
		
		SetViewActive(m_bonusRequestWaitView, mode == Mode.BONUS_REQUEST_WAIT);
		
		SetViewActive(m_playResultView, mode == Mode.PLAY_RESULT);
		
		SetViewActive(m_bonusResultView, mode == Mode.BONUS_RESULT);
		
		SetViewActive(m_otherGachaListView, mode == Mode.OTHER_GACHA_LIST);
	}
	
	/// <summary>
	/// Returns the first assigned, active view in the order LOADING through OTHER_GACHA_LIST, or
	/// null if none is active. OnOpenOtherGachaList uses it to know which view to restore.
	/// </summary>
	private GameObject getCurrentView()
	{
		GameObject[] views = new GameObject[] { m_londingView,
											m_topView, m_lineupView, 
											m_playRequestWaitView, m_bonusRequestWaitView, 
											m_playResultView, m_bonusResultView, 
											m_otherGachaListView };
	
		for (int i = 0; i < views.Length; i ++)
		{
			if (views[i] == null)
			{
				continue;
			}
			
			if (views[i].activeSelf == false)
			{
				continue;
			}
			
			return views[i];
		}
		
		return null;
	}
	
	/// <summary>
	/// Leaves every assigned view active; Start then chooses the one that stays on.
	/// </summary>
	private void Awake()
	{
		SetViewActive(m_londingView, true);
		
		SetViewActive(m_topView, true);
		
		SetViewActive(m_lineupView, true);
		
		SetViewActive(m_playRequestWaitView, true);
		
		SetViewActive(m_bonusRequestWaitView, true);
		
		SetViewActive(m_playResultView, true);
		
		SetViewActive(m_bonusResultView, true);

		SetViewActive(m_otherGachaListView, true);
	}
	
	/// <summary>
	/// If m_type's data is already LOADED the window opens straight on TOP; otherwise it opens on
	/// LOADING and AdjustState moves it on later.
	/// </summary>
	private void Start()
	{
		SetupIxsavio();
		
		if (m_itemGachaMan != null && m_itemGachaMan.getLoadState(m_type) == ItemGachaManager.LoadState.LOADED)
		{
			m_mode = Mode.TOP;
		}
		else
		{
			m_mode = Mode.LOADING;
		}
		
		// The views' OnEnable in Awake came before the manager was set up; re-enable to fill them.
		SetViewActive(Mode.END);
		// After all views were turned off, only the chosen one comes back on, so its enable
		// handler fills it now that the manager is resolved.
		SetViewActive(m_mode);
	}
	
	/// <summary>
	/// The order matters. AdjustState may switch views first, then m_mode is re-read from the
	/// views, so views switched by other components are reflected before setup or the preview
	/// update uses m_mode.
	/// </summary>
	private void Update()
	{
		SetupIxsavio();

		AdjustState();

		// Checked from TOP down to OTHER_GACHA_LIST, so the first active view wins. LOADING is not
		// checked, so when only the loading view or no view is active, m_mode keeps its previous
		// value.
		if (m_topView != null && m_topView.activeSelf)
		{
			m_mode = Mode.TOP;
		}
		else if (m_lineupView != null && m_lineupView.activeSelf)
		{
			m_mode = Mode.LINEUP;
		}
		else if (m_playRequestWaitView != null && m_playRequestWaitView.activeSelf)
		{
			m_mode = Mode.PLAY_REQUEST_WAIT;
		}
		else if (m_bonusRequestWaitView != null && m_bonusRequestWaitView.activeSelf)
		{
			m_mode = Mode.BONUS_REQUEST_WAIT;
		}
		else if (m_playResultView != null && m_playResultView.activeSelf)
		{
			m_mode = Mode.PLAY_RESULT;
		}
		else if (m_bonusResultView != null && m_bonusResultView.activeSelf)
		{
			m_mode = Mode.BONUS_RESULT;
		}
		else if (m_otherGachaListView != null && m_otherGachaListView.activeSelf)
		{
			m_mode = Mode.OTHER_GACHA_LIST;
		}
						
		if (m_setuped == false)
		{
			if (m_iGDS != null)
			{
				bool isSetup = false;
				// In CHARASEL2, setup happens only while the character-select sub-mode is SELECT.
				// Every such frame also calls loadStart, because Setup returns early while m_mode
				// is LOADING and leaves m_setuped false.
				if (m_iGDS.getGameMode() == misaRex.GameDataSet.GAMEMODE.CHARASEL2)
				{
					mainMode.ModeCharaSel2 mode = (mainMode.ModeCharaSel2)m_im.getInstance(misaRex.INSTANCEID.GAMEMODE_CHARASEL2);
					if (mode.getModeChrsel() == mainMode.ModeCharaSel2.CHRSEL_MODE.SELECT)
					{
						isSetup = true;
						if (m_itemGachaMan != null)
						{
							m_itemGachaMan.loadStart(m_type, string.Empty, false, true);				
						}
					}
				}
				else if (m_iGDS.getGameMode() == misaRex.GameDataSet.GAMEMODE.MAIN)
				{
					// In MAIN the data is not requested here; Setup runs directly and still waits
					// for a mode other than LOADING.
					isSetup = true;
				}
			
				if (isSetup == true)
				{
					Setup();
				}
			}
		}
		else
		{
			// After setup the preview is only kept in sync on TOP and LINEUP: TOP shows the
			// manager's current model and LINEUP shows the player's own model. Other modes leave
			// the preview as it was.
			if (m_mode == Mode.TOP)
			{
				changeViewModelTop();
			}
			else if (m_mode == Mode.LINEUP)
			{
				changeViewModelMine();
			}
		}
	}

	/// <summary>
	/// Hides every view model held by the manager whenever this component stops being active, which
	/// includes its destruction.
	/// </summary>
	public void OnDisable()
	{
		if (m_itemGachaMan != null)
		{
			m_itemGachaMan.hideViewModelAll();
		}
	}
	
	/// <summary>
	/// Builds a confirmation dialog from the button's play mode and the data set's prices. It stops
	/// on an unhandled mode, reports a zero play count (only for LOTTERY, other types just return),
	/// offers to buy points when the price exceeds the balance, and otherwise opens a dialog whose
	/// Yes answer reaches the handler named in click.
	/// </summary>
	public void OnPlayButton(GameObject gmobj)
	{
		Debug.Log ("OnPlayButton");
		
		GachaPlayButton plyBtn = gmobj.GetComponent<GachaPlayButton>();
		if (plyBtn != null)
		{
			// Stays null when the manager is missing, and the cases below read it without a check.
			ItemGachaDataSet	itemGachaDataSet = null;
			if (m_itemGachaMan != null)
			{
				itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(m_type);
			}
			
			// This dereferences m_iGDS without a null check, so it assumes SetupIxsavio has already
			// resolved it.
			int		myPoint 		= m_iGDS.m_myStatus.GetAccountPoint();
			string  pointName		= m_iGDS.getAccountPointName().ToString();
			string	pointUnitName 	= m_iGDS.getAccountPointUnitName().ToString();
			
			int		price = 0;
			int		playCount = 0;
			string	message = null;
			string	click = null;
			
			// Default OK label; only the LOTTERY case replaces it.
			string	btnOk = "プレイする";
			
			switch (plyBtn.mode)
			{
			// Single plays cost m_price. For example, with 300 the template becomes the question
			// with "[300 <unit>]", the unit being the account point unit name.
			case ItemGachaManager.PlayMode.ONE:
			case ItemGachaManager.PlayMode.POINT_ONE:
				price = itemGachaDataSet.m_price;
				playCount = 1;
				
				wrap.String mesOneTmpl = new wrap.String("1回ガチャをプレイしますか？\n[<PRICE> <UNIT>]");
				mesOneTmpl = wl3d.Utilwl3d.replaceString(mesOneTmpl, "<PRICE>", 			"" + price);
				mesOneTmpl = wl3d.Utilwl3d.replaceString(mesOneTmpl, "<UNIT>", 			pointUnitName);

				message = mesOneTmpl.ToString();						
				click = "OnConfirmResult_ModeOnePlay";
				break;
			// Count and price both come from the data set. For example, a bulk count of 11 and
			// price of 3000 fill <COUNT> and <PRICE> in the same template, with the price shown in
			// color.
			case ItemGachaManager.PlayMode.BULK:
			case ItemGachaManager.PlayMode.POINT_BULK:
				price = itemGachaDataSet.getBulkPrice();
				playCount = itemGachaDataSet.getBulkCount();

				wrap.String mesBlkTmpl = new wrap.String("お得な<COUNT>回ガチャをプレイしますか？\n[[ffc000]<PRICE>[-] <UNIT>]");
				mesBlkTmpl = wl3d.Utilwl3d.replaceString(mesBlkTmpl, "<COUNT>", 			"" + playCount);
				mesBlkTmpl = wl3d.Utilwl3d.replaceString(mesBlkTmpl, "<PRICE>", 			"" + price);
				mesBlkTmpl = wl3d.Utilwl3d.replaceString(mesBlkTmpl, "<UNIT>", 			pointUnitName);

				message = mesBlkTmpl.ToString();						
				click = "OnConfirmResult_ModeBulkPlay";
				break;
			// Price stays 0, so the balance check further down never stops a free play.
			case ItemGachaManager.PlayMode.FREE:
				playCount = 1;
				
				message = "無料ガチャをプレイしますか？\n[0EKOpt]";						
				click = "OnConfirmResult_ModeFreePlay";
				break;
			case ItemGachaManager.PlayMode.FIRST_FREE:
				playCount = 1;
				
				message = "無料ガチャをプレイしますか？\n[0EKOpt]";						
				click = "OnConfirmResult_ModeFirstFreePlay";
				break;
			// Price is 0 and the count is how many lottery plays the data set reports. The rare
			// flag switches both the message wording and the OK button label.
			case ItemGachaManager.PlayMode.LOTTERY:
				price = 0;
				playCount = itemGachaDataSet.getLotteryPlayCount();
				
				string name = itemGachaDataSet.isRareLottery() ? "レア宝具召喚" : "宝具召喚";
				
				wrap.String mesLotTmpl = new wrap.String("<COUNT>回" + name + "します");
				mesLotTmpl = wl3d.Utilwl3d.replaceString(mesLotTmpl, "<COUNT>", 			"" + playCount);

				message = mesLotTmpl.ToString();						
				click = "OnConfirmResult_ModeLotteryPlay";
				
				btnOk = name + "する";
				break;
			}
			
			// Null only when plyBtn.mode matched none of the cases above.
			if (message == null)
			{
				return;
			}
			
			// Only the BULK and LOTTERY cases can leave the count at 0, since the others set 1.
			// For non-LOTTERY types the method returns silently with no dialog.
			if (playCount == 0)
			{
				if (m_type == ItemGachaManager.GachaType.LOTTERY)
				{
					string lotName = itemGachaDataSet.isRareLottery() ? "レア宝具召喚石" : "宝具召喚石";

					wrap.String lmesTmpl = new wrap.String("<ITEM>がありません。");
					lmesTmpl = wl3d.Utilwl3d.replaceString(lmesTmpl, "<ITEM>", 			lotName);

					message = lmesTmpl.ToString();						
					click = "OnConfirmResult_ErrorOk";
			
					//------ 確認ダイアログ表示 ------/
					GameObject	dlg = WLUITools.OpenDialog(gameObject, m_prefabErrorMsgBox, 100, this, click);
					WLDialogResult result = dlg.GetComponent<WLDialogResult>();
					result.SetMessage(message);
				}
				return;
			}
			
			// A price of 0 skips this check. For example, price 300 with a balance of 120 gives
			// shortPoint 180 in the buy prompt.
			if (price > 0 && price > myPoint)
			{
				int	shortPoint = (price - myPoint);
				
				wrap.String mesPntTmpl = new wrap.String("<POINT_NAME>が <POINT> <UNIT>足りません。\n購入しますか？");
				mesPntTmpl = wl3d.Utilwl3d.replaceString(mesPntTmpl, "<POINT_NAME>", 	pointName);
				mesPntTmpl = wl3d.Utilwl3d.replaceString(mesPntTmpl, "<UNIT>", pointUnitName);
				mesPntTmpl = wl3d.Utilwl3d.replaceString(mesPntTmpl, "<POINT>", 		"" + shortPoint);

				message = mesPntTmpl.ToString();
				click = "OnConfirmResult_BuyPoint";
				
				//------ 確認ダイアログ表示 ------/
				GameObject dlg = WLUITools.OpenDialog(gameObject, m_prefabMsgBox, 100, this, click);
				WLDialogResult result = dlg.GetComponent<WLDialogResult>();
				result.SetMessage(message);
				result.SetButtonLabel(0, "購入する");
				result.SetButtonLabel(1, "戻る");
								
				return;
			}

			//------ 確認ダイアログ表示 ------/
			GameObject	dlg2 = WLUITools.OpenDialog(gameObject, m_prefabMsgBox, 100, this, click);
			WLDialogResult result2 = dlg2.GetComponent<WLDialogResult>();
			result2.SetMessage(message);
			result2.SetButtonLabel(0, btnOk);
			result2.SetButtonLabel(1, "戻る");
		}
	}
	
	/// <summary>
	/// Target for the lottery stone notice; closing that dialog needs no follow-up.
	/// </summary>
	private void OnConfirmResult_ErrorOk(GameObject dlg)
	{
	}
		
	/// <summary>
	/// Uses fixed text rather than data set values, but Yes goes to the same bulk handler as
	/// OnPlayButton.
	/// </summary>
	public void OnMode11Play()
	{		
		GameObject	dlg = WLUITools.OpenDialog(gameObject, m_prefabMsgBox, 100, this, "OnConfirmResult_ModeBulkPlay");
		WLDialogResult result = dlg.GetComponent<WLDialogResult>();
		result.SetMessage("お得な11回ガチャをプレイしますか？\n[3000EKOpt]");
		result.SetButtonLabel(0, "プレイする");
		result.SetButtonLabel(1, "戻る");
	}

	/// <summary>
	/// Only a Yes answer acts. If the manager refuses through isEnablePlayGacha or playStart,
	/// nothing changes and no message is shown. On success the mode becomes PLAY_REQUEST_WAIT,
	/// where AdjustState polls getPlayState each frame.
	/// </summary>
	public void OnConfirmResult_ModeBulkPlay(GameObject dlg)
	{
		WLDialogResult.ResultCode	result = dlg.GetComponent<WLDialogResult>().Result;
		if (result == WLDialogResult.ResultCode.Yes)
		{
			Debug.Log ("OnConfirmResult_Mode11Play.Yes");
						
			if (m_itemGachaMan != null)
			{
				if (!m_itemGachaMan.isEnablePlayGacha(m_type))
				{
					return;
				}
				
				if (!m_itemGachaMan.playStart(m_type, ItemGachaManager.PlayMode.BULK))
				{
					return;
				}
				
				m_lastPlayMode = ItemGachaManager.PlayMode.BULK;
				
				m_mode = Mode.PLAY_REQUEST_WAIT;
				SetViewActive(m_mode);
			}
		}
	}

	/// <summary>
	/// Same flow as the bulk handler with PlayMode.LOTTERY. Like the bulk handler, it does not
	/// require m_playResultView to be assigned.
	/// </summary>
	public void OnConfirmResult_ModeLotteryPlay(GameObject dlg)
	{
		WLDialogResult.ResultCode	result = dlg.GetComponent<WLDialogResult>().Result;
		if (result == WLDialogResult.ResultCode.Yes)
		{
			Debug.Log ("OnConfirmResult_ModeLotteryPlay.Yes");
						
			if (m_itemGachaMan != null)
			{
				if (!m_itemGachaMan.isEnablePlayGacha(m_type))
				{
					return;
				}
				
				if (!m_itemGachaMan.playStart(m_type, ItemGachaManager.PlayMode.LOTTERY))
				{
					return;
				}
				
				m_lastPlayMode = ItemGachaManager.PlayMode.LOTTERY;
				
				m_mode = Mode.PLAY_REQUEST_WAIT;
				SetViewActive(m_mode);
			}
		}
	}
	
	/// <summary>
	/// Fixed-text single-play prompt whose Yes answer goes to OnConfirmResult_ModeOnePlay.
	/// </summary>
	public void OnModeOnePlay()
	{
		GameObject	dlg = WLUITools.OpenDialog(gameObject, m_prefabMsgBox, 100, this, "OnConfirmResult_ModeOnePlay");
		WLDialogResult result = dlg.GetComponent<WLDialogResult>();
		result.SetMessage("1回ガチャをプレイしますか？\n[300EKOpt]");
		result.SetButtonLabel(0, "プレイする");
		result.SetButtonLabel(1, "戻る");
	}
	
	/// <summary>
	/// Unlike the bulk and lottery handlers, nothing is sent unless m_playResultView is assigned.
	/// </summary>
	public void OnConfirmResult_ModeOnePlay(GameObject dlg)
	{
		WLDialogResult.ResultCode	result = dlg.GetComponent<WLDialogResult>().Result;
		if (result == WLDialogResult.ResultCode.Yes)
		{
			Debug.Log ("OnConfirmResult_ModeOnePlay.Yes");
		
			if (m_playResultView != null && m_itemGachaMan != null)
			{
				if (!m_itemGachaMan.isEnablePlayGacha(m_type))
				{
					return;
				}
				
				if (!m_itemGachaMan.playStart(m_type, ItemGachaManager.PlayMode.ONE))
				{
					return;
				}
				
				m_lastPlayMode = ItemGachaManager.PlayMode.ONE;
				
				m_mode = Mode.PLAY_REQUEST_WAIT;
				SetViewActive(m_mode);
			}
		}
	}
	
	/// <summary>
	/// The request uses PlayMode.FREE, but m_lastPlayMode records ONE, so play buttons set up later
	/// show the single-play mode.
	/// </summary>
	public void OnConfirmResult_ModeFreePlay(GameObject dlg)
	{
		WLDialogResult.ResultCode	result = dlg.GetComponent<WLDialogResult>().Result;
		if (result == WLDialogResult.ResultCode.Yes)
		{
			Debug.Log ("OnConfirmResult_ModeFreePlay.Yes");
		
			if (m_playResultView != null && m_itemGachaMan != null)
			{
				if (!m_itemGachaMan.isEnablePlayGacha(m_type))
				{
					return;
				}
				
				if (!m_itemGachaMan.playStart(m_type, ItemGachaManager.PlayMode.FREE))
				{
					return;
				}
				
				m_lastPlayMode = ItemGachaManager.PlayMode.ONE;
				
				m_mode = Mode.PLAY_REQUEST_WAIT;
				SetViewActive(m_mode);
			}
		}
	}
	
	/// <summary>
	/// Same as the free handler with PlayMode.FIRST_FREE, also recording ONE as the last play mode.
	/// </summary>
	public void OnConfirmResult_ModeFirstFreePlay(GameObject dlg)
	{
		WLDialogResult.ResultCode	result = dlg.GetComponent<WLDialogResult>().Result;
		if (result == WLDialogResult.ResultCode.Yes)
		{
			Debug.Log ("OnConfirmResult_ModeFirstFreePlay.Yes");
			
			if (m_playResultView != null && m_itemGachaMan != null)
			{
				if (!m_itemGachaMan.isEnablePlayGacha(m_type))
				{
					return;
				}
				
				if (!m_itemGachaMan.playStart(m_type, ItemGachaManager.PlayMode.FIRST_FREE))
				{
					return;
				}
				
				m_lastPlayMode = ItemGachaManager.PlayMode.ONE;
				
				m_mode = Mode.PLAY_REQUEST_WAIT;
				SetViewActive(m_mode);
			}
		}
	}
	
	/// <summary>
	/// Yes opens the web page with index 23 through the game data set; the window's mode does not
	/// change.
	/// </summary>
	public void OnConfirmResult_BuyPoint(GameObject dlg)
	{
		WLDialogResult.ResultCode	result = dlg.GetComponent<WLDialogResult>().Result;
		if (result == WLDialogResult.ResultCode.Yes)
		{
			Debug.Log ("OnConfirmResult_BuyPoint.Yes");

			m_iGDS.openWebIndex(23);
		}
	}

	/// <summary>
	/// Opens the bonus selection window and gives its GachaBonusSelectControl this object as owner.
	/// The Yes answer is handled by OnBonusSelectResult.
	/// </summary>
	public void OnBonusSelectButton(GameObject gmobj)
	{
		Debug.Log ("OnBonusSelectButton");

		GameObject	dlg = WLUITools.OpenDialog(gameObject, m_prefabBonusSelectWindow, 120, this, "OnBonusSelectResult");
		WLDialogResult result = dlg.GetComponent<WLDialogResult>();
		result.SetButtonLabel(0, "受取る");
		
		GachaBonusSelectControl ctrl = dlg.GetComponent<GachaBonusSelectControl>();
		if (ctrl != null)
		{
			ctrl.m_owner = gameObject;
		}
	}

	/// <summary>
	/// When an element becomes checked, all other elements in its list are unchecked, so only one
	/// bonus is selected at a time; unchecking an element does nothing here.
	/// </summary>
	public void OnBonusSelectPopupPrizeClick(GachaPrizeElement elm)
	{
		Debug.Log ("OnPopupPrizeClick!: gachaItemId=" + elm.m_gachaItemId + " isChecked=" + elm.Checked);
		
		if (elm.GetPopupPrizeList() != null && elm.Checked)
		{
			elm.GetPopupPrizeList().SingelCheckedElement(elm.m_gachaItemId, true);		
		}
	}

	/// <summary>
	/// The list is rebuilt every time it is enabled.
	/// </summary>
	public void OnEnableBonusSelectPrizeItemList(GachaPopupPrizeList ppl)
	{
		InitBonusPrizeList(ppl.gameObject);
	}

	/// <summary>
	/// Lists only STAR_REL lineup prizes with a non-empty gacha item id. The grid is emptied first
	/// so rebuilding never duplicates rows; an early return after that leaves the list empty.
	/// </summary>
	void InitBonusPrizeList(GameObject gmobj)
	{
		UIGrid grid = gmobj.GetComponentInChildren<UIGrid>();
		if (grid == null)
		{
			return;
		}

		WLUITools.DestroyAllChild(grid.gameObject);

		if (m_itemGachaMan == null)
		{
			return;
		}
		
		if (m_prefabLineupElement == null)
		{
			return;
		}
		
		//グループリストの作成
		ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(m_type);
		if (itemGachaDataSet == null)
		{
			return;
		}
		
		if (itemGachaDataSet.m_lineupItemList != null)
		{
			int	idx = 1;
			
			foreach (ItemGachaDataSet.PrizeData prize in itemGachaDataSet.m_lineupItemList)
			{
				//ファインダーがスター交換対象でない時は、スキップ
				if (prize.m_type != ItemGachaDataSet.PrizeItemType.STAR_REL)
				{
					continue;
				}
				
				if (prize.m_gachaItemId.Length == 0)
				{
					continue;
				}
				
				GameObject	element = (GameObject) Instantiate(m_prefabLineupElement);
				
				if (element == null)
				{
					continue;
				}
				
				element.transform.parent 		= grid.gameObject.transform;
				element.transform.localPosition = new Vector3(0f, 0f, 0f);
				element.transform.localScale 	= new Vector3(1f, 1f, 1f);
					
				GachaPrizeElement prizeElement = element.GetComponent<GachaPrizeElement>();
				if (prizeElement != null)
				{
					// The number counts created rows only, zero-padded to three digits; the
					// seventh row, for example, is named "Prize 007".
					prizeElement.name = "Prize " + string.Format("{0:D3}", idx);
					prizeElement.Init(	prize.m_gachaItemId, 
										prize.m_name, 
										prize.m_description, 
										prize.m_payItemId, 
										prize.getItemSrcId(), 
										m_iGDS.m_mySex, 
										prize.getIconNo(m_iGDS));
				}
				
				idx ++;
			}
		}
		
		grid.Reposition();

		UIScrollView scroll = gmobj.GetComponent<UIScrollView>();
		if (scroll != null)
		{
			scroll.ResetPosition();
		}
	}

	/// <summary>
	/// Sends the bonus request only after all of these hold: a Yes answer, an assigned bonus view,
	/// the manager's permission, a data set, and a non-empty selected id. On success the mode
	/// becomes BONUS_REQUEST_WAIT, which AdjustState polls.
	/// </summary>
	public void OnBonusSelectResult(GameObject dlg)
	{
		WLDialogResult.ResultCode	result = dlg.GetComponent<WLDialogResult>().Result;
		if (result == WLDialogResult.ResultCode.Yes)
		{
			Debug.Log ("OnBonusSelectResult.Yes");
		
			if (m_bonusResultView != null && m_itemGachaMan != null)
			{
				if (!m_itemGachaMan.isEnableBonusGetItem(m_type))
				{
					return;
				}
				
				ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(m_type);
				if (itemGachaDataSet == null)
				{
					return;
				}
				
				GachaBonusSelectControl	ctrl = dlg.GetComponent<GachaBonusSelectControl>();
				if (ctrl == null)
				{
					return;
				}
				
				string	gachaItemId = ctrl.GetSelectedGachaItemId();
				if (gachaItemId.Length == 0)
				{
					return;
				}
				
				if (!m_itemGachaMan.bonusGetItemStart(m_type, gachaItemId))
				{
					return;
				}
				
				m_mode = Mode.BONUS_REQUEST_WAIT;
				SetViewActive(m_mode);
			}
		}
	}

	//----- リストスクロールビュー ----//
	public void OnOpenPrizeList()
	{
		// m_mode is set directly instead of through SetViewActive(Mode), so only the top and
		// lineup views change. If the lineup view has no WLSimpleReturn, the top view stays active
		// and Update's view check sets m_mode back to TOP.
		if (m_lineupView != null)
		{
			m_mode = Mode.LINEUP;

			WLSimpleReturn ret = m_lineupView.GetComponent<WLSimpleReturn>();
			if (ret != null && m_topView != null)
			{
				ret.m_returnEnableObj = m_topView;										
				m_topView.SetActive(false);
			}
			
			m_lineupView.SetActive(true);
		}
	}

	/// <summary>
	/// The id is a banner's m_id, the count of model entries before it, used as the view model
	/// index.
	/// </summary>
	public void OnPopupBannerClick(int id)
	{
		Debug.Log ("OnPopupBannerClick!: " + id);
		
		changeViewModel(id);
	}
	
	/// <summary>
	/// The banner list is rebuilt every time it is enabled.
	/// </summary>
	public void OnEnablePopupBannerList(GachaPopupBannerList pbl)
	{
		Debug.Log ("OnEnablePopupBannerList!");
		
		InitBannerList(pbl.gameObject);
	}
	
	/// <summary>
	/// Entries without an image are skipped but still advance idx, so m_index is the 1-based
	/// position in the full list. m_id counts model entries before the banner: for [model,
	/// non-model, model], the ids are 0, 1, 1 and the indexes 1, 2, 3.
	/// </summary>
	public void InitBannerList(GameObject gmobj)
	{
		UIGrid	grid = gmobj.GetComponentInChildren<UIGrid>();
		if (grid == null)
		{
			return;
		}
		
		WLUITools.DestroyAllChild(grid.gameObject);
		
		if (m_itemGachaMan == null)
		{
			return;
		}
				
		if (m_prefabBannerElement == null)
		{
			return;
		}

		ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(m_type);
		if (itemGachaDataSet == null)
		{
			return;
		}

		if (itemGachaDataSet.m_appExtDataList != null)
		{
			int	modelCount = 0;
			int idx = 1;
			
			foreach (ItemGachaDataSet.AppExtData ext in itemGachaDataSet.m_appExtDataList)
			{
				if (ext.m_imagePath.Length == 0)
				{
					idx ++;
					continue;
				}
				
				GameObject	element = (GameObject) Instantiate(m_prefabBannerElement);
				if (element == null)
				{
					idx ++;
					continue;
				}
				
				element.transform.parent 		= grid.gameObject.transform;
				element.transform.localPosition = new Vector3(0f, 0f, 0f);
				element.transform.localScale 	= new Vector3(1f, 1f, 1f);
				
				GachaBannerElement bannerElement = element.GetComponent<GachaBannerElement>();
				if (bannerElement != null)
				{
					bannerElement.m_id = modelCount;
					bannerElement.m_index = idx;
				}
				
				GachaBannerControl bannerCtrl = element.GetComponent<GachaBannerControl>();
				if (bannerCtrl != null)
				{
					// The banner's owner is the list object, not this controller, unlike the
					// other-gacha banners which get this GameObject.
					bannerCtrl.m_owner = gmobj;
					bannerCtrl.SetImagePath(ext.m_imagePath);
				}
				
				if (ext.isModel())
				{
					modelCount ++;
				}
				
				idx ++;
			}
		}
		
		grid.Reposition();
		
		// ベストポジションに移動
		UIScrollView scroll = gmobj.GetComponent<UIScrollView>();
		if (scroll != null)
		{
			scroll.ResetPosition();
		}
	}
	
    /// <summary>
    /// For DRESSUP, toggling a prize changes what the player's own preview model wears. A nonzero
    /// return is a pay item id whose element is then unchecked in the list. Other types keep a
    /// single checked element by gacha item id.
    /// </summary>
    public void OnPopupPrizeClick(GachaPrizeElement elm)
	{
		Debug.Log ("OnPopupPrizeClick!: gachaItemId=" + elm.m_gachaItemId + " id=" + elm.m_id + " isChecked=" + elm.Checked);
	
		if (m_itemGachaMan != null)		
		{
			if (m_type == ItemGachaManager.GachaType.DRESSUP)
			{
				int	changePayId = m_itemGachaMan.changeViewModelMineEquip(elm.m_id, elm.Checked);
				if (changePayId != 0)
				{
					if (elm.GetPopupPrizeList() != null)
					{
						elm.GetPopupPrizeList().CheckedElement(changePayId, false);
					}
				}
			}
			else
			{
				if (elm.GetPopupPrizeList() != null)
				{
					elm.GetPopupPrizeList().SingelCheckedElement(elm.m_gachaItemId, elm.Checked);
				}
			}
		}
	}
	
    /// <summary>
    /// The list is rebuilt, cleared of checks, and then checked for every pay item id the manager
    /// reports as equipped on the player's own model, so the checks match the preview.
    /// </summary>
    public void OnEnablePopupPrizeList(GachaPopupPrizeList ppl)
	{
		Debug.Log ("OnEnablePopupPrizeList!");
	
		InitPrizeList(ppl.gameObject);
	
		ppl.ClearCheckedElementAll();
		
		if (m_itemGachaMan != null)
		{	
			int[]	payIdList = m_itemGachaMan.getViewModelMineEquipPayItemIdList();
			if (payIdList != null)
			{
				foreach (int payId in payIdList)
				{
					ppl.CheckedElement(payId, true);
				}
			}
		}
	}

	/// <summary>
	/// Same build as the bonus list, but NORMAL and COMPLETE prizes are listed as well as STAR_REL.
	/// </summary>
	void InitPrizeList(GameObject gmobj)
	{
		UIGrid grid = gmobj.GetComponentInChildren<UIGrid>();
		if (grid == null)
		{
			return;
		}

		WLUITools.DestroyAllChild(grid.gameObject);

		if (m_itemGachaMan == null)
		{
			return;
		}
		
		if (m_prefabLineupElement == null)
		{
			return;
		}
		
		//グループリストの作成
		ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(m_type);
		if (itemGachaDataSet == null)
		{
			return;
		}
		
		if (itemGachaDataSet.m_lineupItemList != null)
		{
			int	idx = 1;
			
			foreach (ItemGachaDataSet.PrizeData prize in itemGachaDataSet.m_lineupItemList)
			{
				//ファインダーが表示対象でない時は、スキップ
				if (prize.m_type != ItemGachaDataSet.PrizeItemType.NORMAL 
					&& prize.m_type != ItemGachaDataSet.PrizeItemType.COMPLETE
					&& prize.m_type != ItemGachaDataSet.PrizeItemType.STAR_REL)
				{
					continue;
				}
				
				if (prize.m_gachaItemId.Length == 0)
				{
					continue;
				}
				
				GameObject	element = (GameObject) Instantiate(m_prefabLineupElement);
				
				if (element == null)
				{
					continue;
				}
				
				element.transform.parent 		= grid.gameObject.transform;
				element.transform.localPosition = new Vector3(0f, 0f, 0f);
				element.transform.localScale 	= new Vector3(1f, 1f, 1f);
					
				GachaPrizeElement prizeElement = element.GetComponent<GachaPrizeElement>();
				if (prizeElement != null)
				{
					prizeElement.name = "Prize " + string.Format("{0:D3}", idx);
					prizeElement.Init(	prize.m_gachaItemId, 
										prize.m_name, 
										prize.m_description, 
										prize.m_payItemId, 
										prize.getItemSrcId(), 
										m_iGDS.m_mySex, 
										prize.getIconNo(m_iGDS));
				}
				
				idx ++;
			}
		}
		
		grid.Reposition();

		UIScrollView scroll = gmobj.GetComponent<UIScrollView>();
		if (scroll != null)
		{
			scroll.ResetPosition();
		}
	}
	
	/// <summary>
	/// With a balance of 1500 the text is the label, then "1500", a space, and the point unit name.
	/// </summary>
	private string makePointText()
	{
		string pointText = "所持ポイント: " ;
		int myPoint = 0;
		if (m_iGDS != null) {
			myPoint = m_iGDS.m_myStatus.GetAccountPoint ();
		}
		pointText += myPoint;
		pointText += (" " + m_iGDS.getAccountPointUnitName ().ToString ());
		return pointText;
	}

	/// <summary>
	/// The expiry is shown only when m_publicTo falls within three days of the current UTC time. An
	/// end date ten days away gives an empty string; one two days away gives the data set's expiry
	/// text plus "まで!".
	/// </summary>
	private string makeExpireDateText(ItemGachaDataSet itemGachaDataSet, ItemGachaManager.GachaType type)
	{
		//実質有効ではないとき
		DateTime	today = DateTime.UtcNow.AddDays(3);

		if (today < itemGachaDataSet.m_publicTo)
		{
			return string.Empty;
		}
		
		string expireDateText = itemGachaDataSet.getExpireDateText();
		expireDateText += "まで!";
		
		return expireDateText;
	}

	/// <summary>
	/// For example, 12 collected out of 40 gives "アイテム取得状況: 12種類 / 40種類".
	/// </summary>
	private string makeCollectionText(int num, int max)
	{
		string text = "アイテム取得状況: " + num + "種類 / " + max + "種類";
		
		return text;
	}

	/// <summary>
	/// Fills the top screen header. LOTTERY hides the gift, star, point, expiry and collection
	/// parts; other types fill them from the data set, building the collection grid before enabling
	/// and labelling it. ResizeScrollWidget runs after all content is set.
	/// </summary>
	private void OnEnableDressUpGachaTopControl(DressUpGachaTopControl ctrl)
	{
		Debug.Log ("OnEnableDressUpGachaTopControl");
	
		if (m_itemGachaMan == null)
		{
			return;
		}
		
		ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(m_type);
		if (itemGachaDataSet == null)
		{
			return;
		}
		
		ctrl.SetGachaTitle(itemGachaDataSet.m_gachaName);
		
		if (m_type == ItemGachaManager.GachaType.LOTTERY)
		{
			ctrl.SetDisableGift();			
			ctrl.SetDisableSliverStar();
			ctrl.SetDisablePoint();			
			ctrl.SetDisableExpire();		
			ctrl.SetDisableCollection();			
		}
		else
		{
			ctrl.SetGiftText(itemGachaDataSet.m_giftText);	
			
			ctrl.SetSilverStarNum(itemGachaDataSet.m_userData.m_silverStarNum, itemGachaDataSet.m_userData.m_canBonusExchange);
			
			ctrl.SetPoint(makePointText());
			ctrl.SetExpireText(makeExpireDateText(itemGachaDataSet, m_type));
			
			SetCollection(ctrl.CollectionControl);
			ctrl.SetEnableCollection();
			ctrl.SetCollectionText(makeCollectionText(itemGachaDataSet.m_userData.getCollectionNum(), itemGachaDataSet.getCollectionMax()));			
		}
		
		ctrl.ResizeScrollWidget();
	}
		
	/// <summary>
	/// Fills the same header parts as the top screen, without the collection grid or a scroll
	/// resize.
	/// </summary>
	private void OnEnableDressUpGachaPrizeListControl(DressUpGachaPrizeListControl ctrl)
	{
		Debug.Log ("OnEnableDressUpGachaPrizeListControl");
	
		if (m_itemGachaMan == null)
		{
			return;
		}
		
		ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(m_type);
		if (itemGachaDataSet == null)
		{
			return;
		}
		
		ctrl.SetGachaTitle(itemGachaDataSet.m_gachaName);
		
		if (m_type == ItemGachaManager.GachaType.LOTTERY)
		{
			ctrl.SetDisableGift();			
			ctrl.SetDisableSliverStar();
			ctrl.SetDisablePoint();			
			ctrl.SetDisableExpire();	
		}
		else
		{
			ctrl.SetGiftText(itemGachaDataSet.m_giftText);	
			
			ctrl.SetSilverStarNum(itemGachaDataSet.m_userData.m_silverStarNum, itemGachaDataSet.m_userData.m_canBonusExchange);
			
			ctrl.SetPoint(makePointText());
			ctrl.SetExpireText(makeExpireDateText(itemGachaDataSet, m_type));
		}		
	}

	/// <summary>
	/// If no play result data exists, only the title is set. LOTTERY hides the header parts and
	/// shows a random DRESSUP gacha as a recommendation. Other types take gift text and star counts
	/// from the play result, while the collection still comes from the data set's own user data.
	/// </summary>
	private void OnEnableDressUpGachaResultControl(DressUpGachaResultControl ctrl)
	{
		Debug.Log ("OnEnableDressUpGachaResultControl");
		
		if (m_itemGachaMan == null)
		{
			return;
		}
		
		ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(m_type);
		if (itemGachaDataSet == null)
		{
			return;
		}
		
		ctrl.SetGachaTitle(itemGachaDataSet.m_gachaName);
		
		ItemGachaDataSet.PlayResultData	playResultData = itemGachaDataSet.m_playResultData;
		if (playResultData == null)
		{
			return;
		}
		
		if (m_type == ItemGachaManager.GachaType.LOTTERY)
		{
			ctrl.SetDisableGift();			
			ctrl.SetDisableSliverStar();
			ctrl.SetDisablePoint();			
			ctrl.SetDisableExpire();
			
			ctrl.SetDisableCollection();
			
			//残っている通常ガチャリコメンド
			ItemGachaDataSet	itemGachaDataSet2 = m_itemGachaMan.getItemGachaDataSet(ItemGachaManager.GachaType.DRESSUP);
			ItemGachaDataSet.GachaListInfoData randomGachaInfo = null;
			if (itemGachaDataSet2 != null)
			{
				randomGachaInfo = itemGachaDataSet2.getRandomGachaInfo();
			}
			
			// The recommendation banner is hidden when the DRESSUP data set is missing or offers
			// no random gacha.
			if (randomGachaInfo == null)
			{
				ctrl.SetDisableRandomBanner();
			}
			else
			{
				string recommendGachaPath = randomGachaInfo.getSmallImagePath();

				ctrl.SetRandomBanner(randomGachaInfo.m_gachaType, 
									 randomGachaInfo.m_gachaId, 
									 randomGachaInfo.m_gachaName, 
									 randomGachaInfo.getSmallImagePath(), 
									 "おすすめガチャ！");
			}
		}
		else
		{
			ctrl.SetGiftText(playResultData.m_giftText);	

			ctrl.SetSilverStarNum(playResultData.m_userData.m_silverStarNum, playResultData.m_userData.m_canBonusExchange);

			ctrl.SetDisableRandomBanner();
			ctrl.SetPoint(makePointText());
			ctrl.SetExpireText(makeExpireDateText(itemGachaDataSet, m_type));

			SetCollection(ctrl.CollectionControl);
			ctrl.SetEnableCollection();
			ctrl.SetCollectionText(makeCollectionText(itemGachaDataSet.m_userData.getCollectionNum(), itemGachaDataSet.getCollectionMax()));			
		}
		
		if (ctrl.GetItemList != null)
		{
			InitGetItemList(ctrl.GetItemList.gameObject);
		}
		
		ctrl.ResizeScrollWidget();
	}
	
	/// <summary>
	/// Adds one row for each obtained item of type NORMAL, STAR_REL or COMPLETE; other item types
	/// are skipped without using a number.
	/// </summary>
	void InitGetItemList(GameObject gmobj)
	{
		UIGrid grid = gmobj.GetComponentInChildren<UIGrid>();
		if (grid == null)
		{
			return;
		}

		WLUITools.DestroyAllChild(grid.gameObject);

		if (m_itemGachaMan == null)
		{
			return;
		}
		
		if (m_prefabGetItemElement == null)
		{
			return;
		}
		
		//グループリストの作成
		ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(m_type);
		if (itemGachaDataSet == null)
		{
			return;
		}
		
		if (itemGachaDataSet.m_playResultData == null)
		{
			return;
		}
			
		if (itemGachaDataSet.m_playResultData.m_getItemList != null)
		{
			int	idx = 1;
			
			foreach (ItemGachaDataSet.GetItemData prize in itemGachaDataSet.m_playResultData.m_getItemList)
			{
				//ファインダーが表示対象でない時は、スキップ
				switch (prize.getItemType())
				{
				case ItemGachaDataSet.PrizeItemType.NORMAL:
				case ItemGachaDataSet.PrizeItemType.STAR_REL:
				case ItemGachaDataSet.PrizeItemType.COMPLETE:
					break;
				default:
					continue;
				}
				
				GameObject	element = (GameObject) Instantiate(m_prefabGetItemElement);
				
				if (element == null)
				{
					continue;
				}
				
				element.transform.parent 		= grid.gameObject.transform;
				element.transform.localPosition = new Vector3(0f, 0f, 0f);
				element.transform.localScale 	= new Vector3(1f, 1f, 1f);
					
				GachaGetItemElement prizeElement = element.GetComponent<GachaGetItemElement>();
				if (prizeElement != null)
				{
					prizeElement.name = "Item " + string.Format("{0:D3}", idx);
					prizeElement.Init(	prize.m_name, 
										prize.m_description, 
										prize.getPayItemId(), 
										prize.getItemSrcId(), 
										m_iGDS.m_mySex, 
										prize.getIconNo(m_iGDS));
				}
				
				idx ++;
			}						
		}
		
		grid.Reposition();

		UIScrollView scroll = gmobj.GetComponent<UIScrollView>();
		if (scroll != null)
		{
			scroll.ResetPosition();
		}
	}

	/// <summary>
	/// If no bonus result exists, only the title is set. The gift part is always hidden here, and
	/// the star counts come from the bonus result rather than the data set.
	/// </summary>
	private void OnEnableDressUpGachaBonusGetItemResultControl(DressUpGachaBonusGetItemResultControl ctrl)
	{
		Debug.Log ("OnEnableDressUpGachaBonusGetItemResultControl");
		
		if (m_itemGachaMan == null)
		{
			return;
		}
		
		ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(m_type);
		if (itemGachaDataSet == null)
		{
			return;
		}
		
		ctrl.SetGachaTitle(itemGachaDataSet.m_gachaName);
		
		ItemGachaDataSet.BonusGetItemResultData	bonusGetItemResultData = itemGachaDataSet.m_bonusGetItemResultData;
		if (bonusGetItemResultData == null)
		{
			return;
		}
			
		ctrl.SetDisableGift();
			
		ctrl.SetSilverStarNum(bonusGetItemResultData.m_userData.m_silverStarNum, bonusGetItemResultData.m_userData.m_canBonusExchange);
		
		ctrl.SetPoint(makePointText());
			
		if (ctrl.GetItemList != null)
		{
			InitBonusGetItemList(ctrl.GetItemList.gameObject);
		}
		
		SetCollection(ctrl.CollectionControl);
		ctrl.SetEnableCollection();
		ctrl.SetCollectionText(makeCollectionText(itemGachaDataSet.m_userData.getCollectionNum(), itemGachaDataSet.getCollectionMax()));			

		ctrl.ResizeScrollWidget();
	}
	
	/// <summary>
	/// A bonus result carries a single item, so at most one row is made and it is always named
	/// "Item 001".
	/// </summary>
	void InitBonusGetItemList(GameObject gmobj)
	{
		UIGrid grid = gmobj.GetComponentInChildren<UIGrid>();
		if (grid == null)
		{
			return;
		}

		WLUITools.DestroyAllChild(grid.gameObject);

		if (m_itemGachaMan == null)
		{
			return;
		}
		
		if (m_prefabGetItemElement == null)
		{
			return;
		}
		
		//グループリストの作成
		ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(m_type);
		if (itemGachaDataSet == null)
		{
			return;
		}
		
		if (itemGachaDataSet.m_bonusGetItemResultData == null)
		{
			return;
		}
			
		if (itemGachaDataSet.m_bonusGetItemResultData.m_getItem != null)
		{
			int	idx = 1;
			
			ItemGachaDataSet.GetItemData prize = itemGachaDataSet.m_bonusGetItemResultData.m_getItem;
			GameObject	element = (GameObject) Instantiate(m_prefabGetItemElement);
			
			if (element == null)
			{
				return;
			}
			
			element.transform.parent 		= grid.gameObject.transform;
			element.transform.localPosition = new Vector3(0f, 0f, 0f);
			element.transform.localScale 	= new Vector3(1f, 1f, 1f);
				
			GachaGetItemElement prizeElement = element.GetComponent<GachaGetItemElement>();
			if (prizeElement != null)
			{
				prizeElement.name = "Item " + string.Format("{0:D3}", idx);
				prizeElement.Init(	prize.m_name, 
									prize.m_description, 
									prize.getPayItemId(), 
									prize.getItemSrcId(), 
									m_iGDS.m_mySex, 
									prize.getIconNo(m_iGDS));
			}
				
			idx ++;
		}
		
		grid.Reposition();

		UIScrollView scroll = gmobj.GetComponent<UIScrollView>();
		if (scroll != null)
		{
			scroll.ResetPosition();
		}
	}

	/// <summary>
	/// A banner with GachaType.NONE falls back to this window's type. Only the type names
	/// "MainBanner" and "SmallBanner" get an image, and a small banner with an empty path uses the
	/// main banner image instead.
	/// </summary>
	private void OnEnableGachaBannerControl(GachaBannerControl bc)
	{
		if (m_itemGachaMan == null)
		{
			return;
		}
			
		ItemGachaManager.GachaType type = bc.m_gachaType;
		if (type == ItemGachaManager.GachaType.NONE)
		{
			type = m_type;
		}
		
		ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(type);
		if (itemGachaDataSet == null)
		{
			return;
		}
		
		if (bc.m_typeName.Equals("MainBanner"))
		{
			string imagePath = itemGachaDataSet.getMainBannerImagePath(bc.m_gachaId);
			bc.SetImagePath(imagePath);
		}
		else if (bc.m_typeName.Equals("SmallBanner"))
		{
			string imagePath = itemGachaDataSet.getSmallBannerImagePath(bc.m_gachaId);
			
			//画像がない時はメインバナーにする
			if (imagePath.Length == 0)
			{
				imagePath = itemGachaDataSet.getMainBannerImagePath(bc.m_gachaId);
			}

			bc.SetImagePath(imagePath);
		}
	}
	
    // "その他のガチャ"一覧
    public void OnOpenOtherGachaList()
    {
    	// The active view is captured before anything changes, registered as the return target,
    	// and hidden. If the list has no WLSimpleReturn, that view stays visible under the list.
    	if (m_otherGachaListView != null)
    	{
			GameObject	returnViewObj = getCurrentView();
			
			m_mode = Mode.OTHER_GACHA_LIST;
	
			WLSimpleReturn ret = m_otherGachaListView.GetComponent<WLSimpleReturn>();
			if (ret != null && returnViewObj != null)
			{
				ret.m_returnEnableObj = returnViewObj;										
				returnViewObj.SetActive(false);
			}
			
		    m_otherGachaListView.SetActive(true);
    	}
    }
    
	/// <summary>
	/// The list always comes from the DRESSUP data set's other-gacha entries, whatever m_type is,
	/// and leaves out the gacha this window shows.
	/// </summary>
	private void OnEnableDressUpGachaOtherGachaListControl(DressUpGachaOtherGachaListControl ctrl)
	{
		Debug.Log ("OnEnableDressUpGachaOtherGachaListControl");
	
		if (m_itemGachaMan == null)
		{
			return;
		}
		
		//自分自身を除外する設定
		string	excludeGachaId = string.Empty;
		ItemGachaDataSet	itemGachaDataSet0 = m_itemGachaMan.getItemGachaDataSet(m_type);
		if (itemGachaDataSet0 != null)
		{
			excludeGachaId = itemGachaDataSet0.m_gachaId;
		}
			
		//リストの作成
		ItemGachaManager.GachaType type = ItemGachaManager.GachaType.DRESSUP;
		ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(type);
		if (itemGachaDataSet == null)
		{
			return;
		}
		
		if (itemGachaDataSet.m_otherGachaInfoList == null)
		{
			return;
		}
		
		if (ctrl.GetGachaInfoBannerList != null)
		{
			InitOtherGachaBannarList(itemGachaDataSet, ctrl.GetGachaInfoBannerList.gameObject, excludeGachaId);
		}
	}

	void InitOtherGachaBannarList(ItemGachaDataSet itemGachaDataSet, GameObject gmobj, string excludeGachaId)
	{
		UIGrid grid = gmobj.GetComponentInChildren<UIGrid>();
		if (grid == null)
		{
			return;
		}

		WLUITools.DestroyAllChild(grid.gameObject);

		if (m_prefabGachaInfoElement == null)
		{
			return;
		}
		
		//グループリストの作成
		if (itemGachaDataSet.m_otherGachaInfoList == null)
		{
			return;
		}
		
		int	idx = 1;
		
		for (int i = 0; i < itemGachaDataSet.m_otherGachaInfoList.Length; i ++)
		{
			ItemGachaDataSet.GachaListInfoData	info = itemGachaDataSet.m_otherGachaInfoList[i];
			
			//自分自身は除外する
			if (info.m_gachaId.Equals (excludeGachaId) == true)
			{
				continue;
			}
						
			GameObject	element = (GameObject) Instantiate(m_prefabGachaInfoElement);
				
			if (element == null)
			{
				return;
			}
				
			element.transform.parent 		= grid.gameObject.transform;
			element.transform.localPosition = new Vector3(0f, 0f, 0f);
			element.transform.localScale 	= new Vector3(1f, 1f, 1f);
				
			GachaInfoElement infoElement = element.GetComponent<GachaInfoElement>();
			if (infoElement != null)
			{
				infoElement.m_owner = gameObject;
				
				infoElement.m_type = info.m_gachaType;

				infoElement.m_gachaId = info.m_gachaId;
				
				infoElement.name = "Item " + string.Format("{0:D3}", idx);
				
				// The suffix is added only when there is expiry text, so gachas without an end
				// date show nothing.
				string expireDateText = info.getExpireDateText();
				if (expireDateText.Length > 0)
				{
					expireDateText += "まで!";
				}
				infoElement.Init(info.m_gachaName, expireDateText);
			}	
			
			GachaBannerControl bannerControl = element.GetComponent<GachaBannerControl>();
			if (bannerControl != null)
			{
				bannerControl.m_owner = gameObject;				
				bannerControl.m_gachaId = info.m_gachaId;
				bannerControl.m_gachaType = info.m_gachaType;

				//バナー画像
				string imagePath = info.getSmallImagePath();

				bannerControl.SetImagePath(imagePath);
			}
			
			idx ++;
		}
		
		grid.Reposition();

		UIScrollView scroll = gmobj.GetComponent<UIScrollView>();
		if (scroll != null)
		{
			scroll.ResetPosition();
		}
	}

	/// <summary>
	/// DRESSUP and SPECIAL ids must parse as a positive integer; a parse failure leaves 0 and
	/// nothing opens. LOTTERY always opens, with 1 for "free_ticket_1" and 0 for any other id.
	/// </summary>
	public void OnGachaInfoBannerClick(GachaInfoElement elm)
	{
		Debug.Log ("OnGachaInfoBannerClick: gachaType=" + elm.m_type + " gachaId=" + elm.m_gachaId);
		if (m_iGDS != null)
		{
			switch (elm.m_type)
			{
			case ItemGachaManager.GachaType.DRESSUP:
				int gachaId1 = 0;
				try
				{
					gachaId1 = int.Parse(elm.m_gachaId);
				}
				catch (Exception)
				{}
				
				if (gachaId1 > 0)
				{
					m_iGDS.openDressUpGachaWindow(gachaId1);
				}
				break;
				
			case ItemGachaManager.GachaType.SPECIAL:
				int gachaId2 = 0;
				try
				{
					gachaId2 = int.Parse(elm.m_gachaId);
				}
				catch (Exception)
				{}
				
				if (gachaId2 > 0)
				{
					m_iGDS.openSpecialGachaWindow(gachaId2);
				}
				break;
				
			case ItemGachaManager.GachaType.LOTTERY:
				int gachaId3 = 0;
				if (elm.m_gachaId.Equals("free_ticket_1"))
				{
					gachaId3 = 1;
				}
				m_iGDS.openLotteryGachaWindow(gachaId3);
				break;
			}
		}
	}

	/// <summary>
	/// Positions come from the caller's grid math; the name uses the 0-based idx, so the first icon
	/// is "Collection 000".
	/// </summary>
	void AddCollectionElement(int idx, GameObject parent, ItemGachaDataSet.PrizeData prize, bool isCollected, 
											   float x, float y)
	{
		GameObject	element = (GameObject)Instantiate(m_prefabCollectionElement);
		
		if (element == null)
		{
			return;
		}
		
		element.transform.parent 		= parent.transform;
		element.transform.localPosition = new Vector3(x, y, 0f);
		element.transform.localScale 	= new Vector3(1f, 1f, 1f);
			
		element.name = "Collection " + string.Format("{0:D3}", idx);
			
		GachaCollectionElement	collectionElm = element.GetComponent<GachaCollectionElement>();
		if (collectionElm != null)
		{
			collectionElm.Init(prize.getItemSrcId(), m_iGDS.m_mySex, prize.getIconNo(m_iGDS), isCollected);
		}
	}

	/// <summary>
	/// Lays out the collection icons and resizes the clipping panel to fit them. The row length is
	/// the panel clip width divided by the cell width, and the row count is rounded up. For
	/// example, a 500-wide clip with 100-wide cells gives 5 per row, and 12 items give (12+4)/5 = 3
	/// rows, so the panel height is 3 cell heights.
	/// </summary>
	private void SetCollection(GachaCollectionControl ctrl)
	{
		if (ctrl == null)
		{
			return;
		}
		
		GameObject	gmobj = ctrl.gameObject;
		
		UIGrid grid = gmobj.GetComponentInChildren<UIGrid>();
		if (grid == null)
		{
			return;
		}
		
		// Both cell sizes are clamped to at least 1, so working out the row length never divides
		// by zero.
		int cell_w = (int)grid.cellWidth;
		int cell_h = (int)grid.cellHeight;
		
		if (cell_w <= 0)
		{
			cell_w = 1;
		}
		
		if (cell_h <= 0)
		{
			cell_h = 1;
		}
		
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gmobj); 
		if (panel == null)
		{
			return;
		}
				
		Vector3 gridPos = grid.transform.localPosition;

		Vector3 topPos = ctrl.TopPos;
		
		// 要素の削除
		WLUITools.DestroyAllChild(grid.gameObject);

		if (m_itemGachaMan == null)
		{
			return;
		}
		
		if (m_prefabCollectionElement == null)
		{
			return;
		}
		
		// グループリストの作成
		ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(m_type);
		if (itemGachaDataSet == null)
		{
			return;
		}
		
		if (itemGachaDataSet.m_lineupItemList == null)
		{
			return;
		}

		int idx = 0;
		
		// Despite its name this list takes NORMAL prizes; COMPLETE prizes are not shown in the
		// collection. NORMAL icons come first, then STAR_REL.
		List<ItemGachaDataSet.PrizeData>  completeList = new List<ItemGachaDataSet.PrizeData>();
		List<ItemGachaDataSet.PrizeData>  starList = new List<ItemGachaDataSet.PrizeData>();

		for (int i = 0; i < itemGachaDataSet.m_lineupItemList.Length; i ++)
		{
			ItemGachaDataSet.PrizeData prize = itemGachaDataSet.m_lineupItemList[i];
			if (prize.m_type == ItemGachaDataSet.PrizeItemType.NORMAL)
			{
				completeList.Add(prize);
			}
			else if (prize.m_type == ItemGachaDataSet.PrizeItemType.STAR_REL)
			{
				starList.Add(prize);
			}
		}
		
		int collectItemNum = completeList.Count + starList.Count;
					
		// 一行の数
		int line = 5;

		// 行数
		int lineX = 1;

		// With nothing to collect, the panel and grid keep their size and position and the loops
		// add nothing.
		if (collectItemNum > 0)
		{
			line = (int)(panel.baseClipRegion.z / cell_w);

			if (line <= 0)
			{
				line = 1;
			}
				
			lineX = (collectItemNum + line - 1) / line;
			
			if (lineX <= 0)
			{
				lineX = 1;
			}
					
			int panelH = (cell_h * lineX);
	
			// パネル調整
			panel.baseClipRegion = new Vector4(
							panel.baseClipRegion.x, panel.baseClipRegion.y, 
							panel.baseClipRegion.z, panelH);

			//表示域補正
			Vector3 panPos = new Vector3(topPos.x, topPos.y - panelH / 2, 0f);
			// The panel's center is placed half its height below ctrl.TopPos, so its top edge sits
			// at TopPos. Integer division drops an odd pixel.
			panel.transform.localPosition = panPos;
			
			//中央に持ってくる
			Vector3 gridPos2 = new Vector3(gridPos.x, (panelH / 2) - (cell_h / 2), 0f);
			// Shifts the grid up by half the panel minus half a cell, so row 0 sits against the
			// panel's top edge.
			grid.transform.localPosition = gridPos2;
		}

		int x, y;
		
		// idx starts at 0, so the first icon goes in column 0 of row 0. With 5 per
		// row, idx 5 wraps to row 1, column 0.
		for (int i = 0; i < completeList.Count; i ++)
		{
			ItemGachaDataSet.PrizeData prize = completeList[i];

			// Icons are centered in their column. With 5 per row and 100-wide cells, idx 7 gives x
			// = 2*100 + 50 = 250 and y = -1 * cell_h.
			x = (idx % line) * cell_w + cell_w / 2;
			y = -(idx / line) * cell_h;

			AddCollectionElement(idx, grid.gameObject, prize, itemGachaDataSet.m_userData.isCollected(prize.m_gachaItemId), x, y);
			
			idx ++;
		}
		
		for (int i = 0; i < starList.Count; i ++)
		{
			ItemGachaDataSet.PrizeData prize = starList[i];

			x = (idx % line) * cell_w + cell_w / 2;
			y = -(idx / line) * cell_h;

			AddCollectionElement(idx, grid.gameObject, prize, itemGachaDataSet.m_userData.isCollected(prize.m_gachaItemId), x, y);
			
			idx ++;
		}
				
		grid.Reposition();		
	}

	/// <summary>
	/// Returns without marking setup when the manager is missing or the data is still loading, so
	/// Update retries. TOP creates the view models and shows index 0; LINEUP attaches the player's
	/// own model.
	/// </summary>
	private void Setup()
	{
		if (m_itemGachaMan == null)
		{
			return;
		}
		
		if (m_mode == Mode.LOADING)
		{
			return;
		}
		
		Debug.Log ("DressUpGachaContorl.Setup!: Mode=" + m_mode);
		
		if (m_mode == Mode.TOP)
		{
			m_itemGachaMan.createViewModel("DressUpGachaContorl.Setup");
			
			changeViewModel(0);
		}
		else if (m_mode == Mode.LINEUP)
		{
			changeViewModelMine();
		}
		
		m_setuped = true;
	}

	/// <summary>
	/// Does nothing until the manager reports its view models created. It then moves the manager's
	/// current index before attaching, so later changeViewModelTop calls keep the same model.
	/// </summary>
	private void changeViewModel(int index)
	{
		if (m_itemGachaMan == null)
		{
			return;
		}
		
		if (m_itemGachaMan.isCreatedViewMode() == false)
		{
			return;
		}
		
		m_itemGachaMan.setCurrentViewModelIndex(index);

		if (m_charaViewRender != null)
		{
			m_charaViewRender.AttachModel(m_itemGachaMan.getCurrentViewModel());
		}
	}
	
	/// <summary>
	/// Attaches only when the preview holds a different model, so calling this every frame does not
	/// reattach.
	/// </summary>
	private void changeViewModelTop()
	{
		if (m_itemGachaMan == null)
		{
			return;
		}
		
		if (m_itemGachaMan.isCreatedViewMode() == false)
		{
			return;
		}
		
		if (m_charaViewRender != null)
		{
			if (m_charaViewRender.getViewModel() != m_itemGachaMan.getCurrentViewModel())
			{
				m_charaViewRender.AttachModel(m_itemGachaMan.getCurrentViewModel());
			}
		}
	}
	
	/// <summary>
	/// Same per-frame check as changeViewModelTop, but for the model that shows the player's own
	/// equipment.
	/// </summary>
	private void changeViewModelMine()
	{
		if (m_itemGachaMan == null)
		{
			return;
		}
		
		if (m_itemGachaMan.isCreatedViewMode() == false)
		{
			return;
		}
		
		if (m_charaViewRender != null)
		{
			if (m_charaViewRender.getViewModel() != m_itemGachaMan.getViewModelMine())
			{
				m_charaViewRender.AttachModel(m_itemGachaMan.getViewModelMine());
			}
		}
	}
	
	/// <summary>
	/// Reloads the view models only while the top screen is showing.
	/// </summary>
	public void OnReload()
	{
		if (m_mode == Mode.TOP && m_itemGachaMan != null)
		{
			m_itemGachaMan.reloadViewModel();
		}
	}
	
	public delegate void OnEventReturn();
	
	// 戻るボタン押したとき呼ばれる
    public void OnSimpleReturn()
    {
    	if (m_onEventReturn != null)
    	{
    		m_onEventReturn();
    	}
    }
	
	public delegate void OnEventDestroy();
	
	//　ガチャ獲得情報ダイアログで、「閉じる」を押したとき呼ばれる
    public void OnSimpleDestroy()
    {
    	if (m_onEventDestroy != null)
    	{
    		m_onEventDestroy();
    	}
    }
	
	// レア宝具召喚ガチャ戻るボタン押したとき呼ばれる
    public void OnSimpleDestroyReturn()
    {
    	if (m_onEventReturn != null)
    	{
    		m_onEventReturn();
    	}
    }

	/// <summary>
	/// DontRequireReceiver keeps SendMessage from raising an error when the object has no
	/// OnSetGachaType handler.
	/// </summary>
	public void OnSetupGachaType(GameObject gmobj)
	{

		gmobj.SendMessage("OnSetGachaType", m_type, SendMessageOptions.DontRequireReceiver);

	}

	/// <summary>
	/// The default title is kept for types other than DRESSUP, SPECIAL and LOTTERY. LOTTERY reads
	/// the data set to choose between the normal and rare summon titles.
	/// </summary>
	public void OnSetupWindowTitleLabel(GachaTitleBGContorl ttl)
	{
		// タイトル
		string tilteLabel = "ガチャ";
								
		switch (m_type)
		{
		case ItemGachaManager.GachaType.DRESSUP: 
			tilteLabel = "おしゃれガチャ";			
			break;
		
		case ItemGachaManager.GachaType.SPECIAL: 
			tilteLabel = "便利ガチャ";
			break;
			
		case ItemGachaManager.GachaType.LOTTERY: 
			
			tilteLabel = "宝具召喚"; 

			//レア宝具
			if (m_itemGachaMan != null)
			{
				ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet (m_type);
				if (itemGachaDataSet.isRareLottery ())
				{				
					tilteLabel = "レア宝具召喚";
				}
			}
			
			break;

		}
		
		ttl.SetLabel(tilteLabel);		
	}

	/// <summary>
	/// Gives the button the mode of the last successful play request, which is ONE until a play
	/// starts.
	/// </summary>
	public void OnSetupGachaPlayButtonPlayMode(GachaPlayButton plyBtn)
	{
		plyBtn.SetPlayMode(m_lastPlayMode);
	}
	
	/// <summary>
	/// Opens the data set's detail page URL with the fixed code 1000020. It does nothing when the
	/// manager, data set, URL or game data set is missing, or when the URL is empty.
	/// </summary>
	public void OnSiteDetail()
	{
		if (m_itemGachaMan == null)
		{
			return;
		}

		// "ガチャの仕組み"
		ItemGachaDataSet	itemGachaDataSet = m_itemGachaMan.getItemGachaDataSet(m_type);
		if (itemGachaDataSet == null)
		{
			return;
		}
		
		string url = itemGachaDataSet.m_siteDetailPageUrl;
		
		if (url.Length == 0)
		{
			return;
		}
		
		if (m_iGDS == null)
		{
			return;			
		}

		m_iGDS.openWebString(new wrap.String(url), 1000020);
	}

	/// <summary>
	/// Advances the window once per frame from the manager's request states. The two wait modes go
	/// to their result view on RESULT, stay put while requesting or waiting, open an error dialog
	/// on ERROR or MAINTENANCE, and fall back to TOP on any other state.
	/// </summary>
	void AdjustState()
	{
		if (m_itemGachaMan == null)
		{
			return;
		}
		
		// ガチャデータ読み込み終了待ち
		if (m_mode == Mode.LOADING)
		{
			if (m_itemGachaMan.getLoadState(m_type) == ItemGachaManager.LoadState.LOADED)
			{
				m_mode = Mode.TOP;
				
				SetViewActive(m_mode);
			}
			else if (m_itemGachaMan.getLoadState(m_type) == ItemGachaManager.LoadState.ERROR)
			{
				// Load errors use Mode.END, so closing the dialog destroys the window instead of
				// showing a view.
				openErrorDialog("ガチャデータの読み込みができませんでした。\nしばらく時間をおいて再度お試しください。", Mode.END);				
			}
			else if (m_itemGachaMan.getLoadState(m_type) == ItemGachaManager.LoadState.MAINTENANCE)
			{
				openErrorDialog("ただいまメンテナンス中です。\nしばらく時間をおいて再度お試しください。", Mode.END);				
			}
		}
		//通常プレイリクエスト-
		else if (m_mode == Mode.PLAY_REQUEST_WAIT)
		{
			if (m_itemGachaMan.getPlayState(m_type) == ItemGachaManager.PlayState.RESULT)
			{
				// The result view returns to the top view when closed.
				if (m_playResultView != null)
				{
					WLSimpleReturn ret = m_playResultView.GetComponent<WLSimpleReturn>();
					if (ret != null && m_topView != null)
					{
						ret.m_returnEnableObj = m_topView;										
					}					
				}
				
				m_mode = Mode.PLAY_RESULT;
				SetViewActive(m_mode);
			}
			else if (m_itemGachaMan.getPlayState(m_type) == ItemGachaManager.PlayState.RESULT_WAITING || 
					 m_itemGachaMan.getPlayState(m_type) == ItemGachaManager.PlayState.REQUESTING)
			{
				//更新中
			}
			else if (m_itemGachaMan.getPlayState(m_type) == ItemGachaManager.PlayState.ERROR)
			{
				string	message = getPlayErrorMessageFromResultCode(m_itemGachaMan.getLastResultCode(m_type));	
				openErrorDialog(message, Mode.TOP);				
			}
			else if (m_itemGachaMan.getPlayState(m_type) == ItemGachaManager.PlayState.MAINTENANCE)
			{
				openErrorDialog("ただいまメンテナンス中です。\nしばらく時間をおいて再度お試しください。", Mode.TOP);				
			}
			else
			{
				// Any other play state, for example one where no request is active, sends the
				// window back to TOP.
				m_mode = Mode.TOP;
				SetViewActive(m_mode);		
			}
		}
		//レアガチャ（交換）プレイリクエスト-
		else if (m_mode == Mode.BONUS_REQUEST_WAIT)
		{
			// Mirrors the play branch, using the bonus request state and the bonus result view.
			if (m_itemGachaMan.getBonusState(m_type) == ItemGachaManager.BonusState.RESULT)
			{
				if (m_bonusResultView != null)
				{
					WLSimpleReturn ret = m_bonusResultView.GetComponent<WLSimpleReturn>();
					if (ret != null && m_topView != null)
					{
						ret.m_returnEnableObj = m_topView;										
					}					
				}
				
				m_mode = Mode.BONUS_RESULT;
				SetViewActive(m_mode);
			}
			else if (m_itemGachaMan.getBonusState(m_type) == ItemGachaManager.BonusState.RESULT_WAITING || 
					 m_itemGachaMan.getBonusState(m_type) == ItemGachaManager.BonusState.REQUESTING)
			{
				//更新中
			}
			else if (m_itemGachaMan.getBonusState(m_type) == ItemGachaManager.BonusState.ERROR)
			{
				string	message = getBonusGetItemErrorMessageFromResultCode(m_itemGachaMan.getLastResultCode(m_type));	
				openErrorDialog(message, Mode.TOP);				
			}
			else if (m_itemGachaMan.getBonusState(m_type) == ItemGachaManager.BonusState.MAINTENANCE)
			{
				openErrorDialog("ただいまメンテナンス中です。\nしばらく時間をおいて再度お試しください。", Mode.TOP);				
			}
			else
			{
				m_mode = Mode.TOP;
				SetViewActive(m_mode);		
			}
		}
		//ガチャ情報リロード
		else if (m_itemGachaMan.getLoadState(m_type) == ItemGachaManager.LoadState.LOAD_WAITING)
		{
			m_mode = Mode.LOADING;
			
			SetViewActive(m_mode);		
		}
	}
	
	/// <summary>
	/// Stores the next mode before opening, so the close handler knows where to go.
	/// </summary>
	void openErrorDialog(string message, Mode errorFinishedNextMode)
	{
		m_errorFinishedNextMode = errorFinishedNextMode;
		
		GameObject	dlg = WLUITools.OpenDialog(gameObject, m_prefabErrorMsgBox, 100, this, "OnConfirmResult_ErrorDialog");
		WLDialogResult result = dlg.GetComponent<WLDialogResult>();
		result.SetMessage(message);
	}

	/// <summary>
	/// Any answer, not just Yes, closes the error. The manager's error status for m_type is cleared
	/// first so AdjustState does not see the same error again, then the window is destroyed or
	/// switched to the stored mode.
	/// </summary>
	void OnConfirmResult_ErrorDialog(GameObject dlg)
	{
		WLDialogResult.ResultCode	result = dlg.GetComponent<WLDialogResult>().Result;
		
		if (m_itemGachaMan != null)
		{
			m_itemGachaMan.clearErrorStatus(m_type);
		}
	
		if (m_errorFinishedNextMode == Mode.END)
		{
			//エラーの時はクローズ
			UnityEngine.Object.DestroyObject(gameObject);
		}
		else
		{
			m_mode = m_errorFinishedNextMode;
			
			SetViewActive(m_mode);							
		}
	}	
	
	//通常プレイ
	private string getPlayErrorMessageFromResultCode(int resultCode)
	{
		// Casts the manager's int code to GachaPlayResult. Unlisted codes keep the generic
		// message, and ERROR_PLAYED and ERROR_PROCESSING share the "in progress" text.
		string message = "ガチャプレイできませんでした。";
		
		switch ((ItemGachaManager.GachaPlayResult)resultCode)
		{
		case ItemGachaManager.GachaPlayResult.ERROR_BOSS:
			message = "魔王戦参加中のため、ガチャをプレイすることはできませんでした。";
			break;
		case ItemGachaManager.GachaPlayResult.ERROR_AREAWARP:
			message = "マップ移動待機中のため、ガチャをプレイすることはできませんでした。";
			break;
		case ItemGachaManager.GachaPlayResult.ERROR_DEAD:
			message = "戦闘不能状態のため、ガチャをプレイすることはできませんでした。";
			break;
		case ItemGachaManager.GachaPlayResult.ERROR_POINT:
			message = "ポイント不足のため、ガチャをプレイすることはできませんでした。";
			break;
		case ItemGachaManager.GachaPlayResult.ERROR_TICKET:
			message = "チケット不足のため、ガチャをプレイすることはできませんでした。";
			break;
		case ItemGachaManager.GachaPlayResult.ERROR_PLAYED:
		case ItemGachaManager.GachaPlayResult.ERROR_PROCESSING:
			message = "現在ガチャプレイの処理中です。";
			break;
		case ItemGachaManager.GachaPlayResult.ERROR_ENDED:
			message = "リクエストはすでに処理されました。";
			break;
		}
	
		return message;
	}
	
	//コレクションリクエスト
	private string getBonusGetItemErrorMessageFromResultCode(int resultCode)
	{
		// Same mapping as the play errors, with ERROR_STAR in place of the point and ticket
		// shortages and a bonus-item message for unlisted codes.
		string message = "ボーナスアイテムの取得ができませんでした。";
		
		switch ((ItemGachaManager.GachaPlayResult)resultCode)
		{
		case ItemGachaManager.GachaPlayResult.ERROR_BOSS:
			message = "魔王戦参加中のため、ボーナスアイテムの取得ができませんでした。";
			break;
		case ItemGachaManager.GachaPlayResult.ERROR_AREAWARP:
			message = "マップ移動待機中のため、ボーナスアイテムの取得ができませんでした。";
			break;
		case ItemGachaManager.GachaPlayResult.ERROR_DEAD:
			message = "戦闘不能状態のため、ボーナスアイテムの取得ができませんでした。";
			break;
		case ItemGachaManager.GachaPlayResult.ERROR_STAR:
			message = "スター不足のため、ボーナスアイテムの取得ができませんでした。";
			break;
		case ItemGachaManager.GachaPlayResult.ERROR_PROCESSING:
		case ItemGachaManager.GachaPlayResult.ERROR_PLAYED:
			message = "現在ガチャプレイの処理中です。";
			break;
		case ItemGachaManager.GachaPlayResult.ERROR_ENDED:
			message = "リクエストはすでに処理されました。";
			break;
		}
	
		return message;
	}
}

/*
 * Drives a gacha play button: every frame it enables or disables the UIButton from
 * ItemGachaManager.isEnablePlayGacha, picks a play mode from the user's gacha data and points, and
 * repaints the colours and four labels for that mode. Its data comes from two instances that
 * setupIxsavio fetches lazily from InstanceManager, and every entry point calls it first. On Start
 * the owner is asked by SendMessage for the gacha type, and on enable and Start for the play mode;
 * the answers come back through OnSetGachaType and SetPlayMode. updatePlayMode repaints only on a
 * real change, while changePlayMode always repaints and records the lottery maximum it showed.
 */
using UnityEngine;
using misaRex;
using ixsavioGacha;

/// ガチャプレイボタン.
public class GachaPlayButton : MonoBehaviour
{	
	/// ボタンの色.
	[System.Serializable]
	public class ButtonColor
	{
		/// <summary>
		/// Every state defaults to opaque white except disabled, which defaults to opaque mid grey,
		/// so a colour block left unset still dims a disabled button.
		/// </summary>
		public Color normal = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		public Color hover = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		public Color pressed = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		public Color disabled = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	}
	
	
	/// オーナー.
	[SerializeField]
	private GameObject m_owner = null;
	
	/// UIボタン.
	[SerializeField]
	private UIButton m_uiButton = null;
	
	/// ラベル1.
	[SerializeField]
	private UILabel m_label1 = null;

	/// ラベル2.
	[SerializeField]
	private UILabel m_label2 = null;

	/// ラベル3.
	[SerializeField]
	private UILabel m_label3 = null;

	/// ラベル4.
	[SerializeField]
	private UILabel m_label4 = null;

	/// プレイモード:1回の色.
	[SerializeField]
	private ButtonColor m_modeOneColor;
	
	/// プレイモード:複数回の色.
	[SerializeField]
	private ButtonColor m_modeBulkColor;

	/// プレイモード:無料の色.
	[SerializeField]
	private ButtonColor m_modeFreeColor;

	/// プレイモード:最初の1回無料の色.
	[SerializeField]
	private ButtonColor m_modeFirstFreeColor;

	/// プレイモード:くじ引きの色.
	[SerializeField]
	private ButtonColor m_modeLotteryColor;

	/// ガチャ種類.
	[SerializeField]
	private ItemGachaManager.GachaType m_type;
	
	/// 再描画フラグ（通常は外部から値を設定すると自動で立つようになっているが
	/// プロパティ経由で外部から値が設定されると、立たないケースがあるので、外部から手動で立てることを許容するために追加）
	public bool m_reload = false;

	/// スイッチボタン.
	[SerializeField]
	private GameObject m_switchButton = null;

	/// ゲームデータセット.
	private GameDataSet m_iGDS = null;

	/// アイテムガチャマネージャ.
	private ItemGachaManager m_itemGachaMan = null;

	/// 最後に表示したくじ引きの回数.
	private int m_lastLotteryPlayCount = 0;

	/// プレイモード.
	/// [SerializeField]はプロパティに設定できません。
	/// また、プロパティを使うとinspectorの表示が出来なくなってしまうので
	/// 下記に対応します。
	[SerializeField]
	private ItemGachaManager.PlayMode m_playMode = ItemGachaManager.PlayMode.ONE;
	
	/// プレイモードの検証を行うか.
	[SerializeField]
	private bool m_validatePlayMode = true;

	/// プロパティ:プレイモード.
	public ItemGachaManager.PlayMode mode
	{
		get{ return m_playMode; }
		set{
			// Assigning the same value leaves m_reload untouched, so Update repaints only after a
			// real change; the field itself is written either way.
			if (m_playMode != value)
			{
				m_reload = true;
			}
			m_playMode = value;
		}
	}

	/// ekomobileのセットアップ.
	private void setupIxsavio()
	{
		// The cached manager serves as the done flag: once it is non-null neither lookup runs
		// again, while a null result is looked up again on the next call.
		if (m_itemGachaMan != null)
		{
			return;
		}
		InstanceManager instMan = InstanceManager.getInstance();
		
		m_iGDS = (GameDataSet)instMan.getInstance( INSTANCEID.GAMEDATASET );
		m_itemGachaMan = (ItemGachaManager)instMan.getInstance( INSTANCEID.ITEMGACHA_MANAGER );
	}

	/// ガチャ種類のセットアップ.
	private void setupGachaType()
	{
		if (m_owner != null)
		{
			// OnSetGachaType below is a SendMessage-style receiver that stores a type into m_type;
			// DontRequireReceiver means an owner without the handler raises no error.
			m_owner.SendMessage("OnSetupGachaType", gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
	private void OnSetGachaType(ixsavioGacha.ItemGachaManager.GachaType type)
	{
		m_type = type;
	}
	
	/// プレイモードのセットアップ.
	private void setupPlayMode()
	{
		if (m_owner != null)
		{
			// This component is passed so the receiver can call SetPlayMode on it; with no owner
			// or no handler the mode keeps its serialized value.
			m_owner.SendMessage("OnSetupGachaPlayButtonPlayMode", this, SendMessageOptions.DontRequireReceiver);
		}
	}
	/// プレイモードのセット.
	/// OnSetupGachaPlayButtonPlayModeで呼ばれる.
	public void SetPlayMode(ItemGachaManager.PlayMode playMode)
	{
		setupIxsavio();

		// A LOTTERY type overrides whatever mode is requested, so a requested BULK, for example,
		// is painted as LOTTERY.
		if (m_type == ItemGachaManager.GachaType.LOTTERY)
		{
			// くじを引くガチャのときは強制的にくじを引く
			playMode = ItemGachaManager.PlayMode.LOTTERY;
		}

		// Calls changePlayMode directly, so the labels repaint even when the mode equals the
		// current one.
		changePlayMode(playMode);
	}

	/// OnEnableです
	private void OnEnable()
	{
		// On first activation Unity calls OnEnable before Start, so this pass uses the serialized
		// m_type; later re-enables refresh the mode and enabling without asking the owner for the
		// type again.
		setupIxsavio();
		setupPlayMode();
		checkPlayEnable();
		checkPlayMode();
	}

	/// Startです
	private void Start()
	{
		// The type is fetched first because SetPlayMode and checkPlayMode both branch on m_type.
		setupGachaType();

		setupIxsavio();
		setupPlayMode();
		checkPlayEnable();
		checkPlayMode();
	}
	
	/// 更新です
	private void Update()
	{
		// The enabled state follows the manager every frame. m_reload repaints after an outside
		// change to mode, and validation may then switch the mode again in the same frame.
		setupIxsavio();
		checkPlayEnable();
		if (m_reload)
		{
			// プレイモードの再描画
			changePlayMode(m_playMode);
			// Cleared after the repaint; changePlayMode never sets it, so the repaint does not
			// repeat on the next frame.
			m_reload = false;
		}
		// With m_validatePlayMode off, the mode shown stays whatever SetPlayMode or the mode
		// property last set.
		if (m_validatePlayMode)
		{
			// プレイモードの検証
			checkPlayMode();
		}
	}
	
	/// プレイモードの表示を変更する
	/// @param newPlayMode プレイモード
	private void updatePlayMode(ItemGachaManager.PlayMode newPlayMode)
	{
		// LOTTERY is redrawn even when the mode is unchanged if the max count differs from the last
		// one recorded.
		if (m_playMode != newPlayMode ||
			((m_playMode == ItemGachaManager.PlayMode.LOTTERY) && (m_lastLotteryPlayCount != getLotteryPlayCountMax())))
		{
			// Example: the mode is already LOTTERY and the last shown max is 5; if the data now
			// reports 4, this repaints although the mode is unchanged.
			changePlayMode(newPlayMode);
		}
	}
	
	/// なにが出るかな 取得
	private string getNanigaderukanaString()
	{
		return "なにが出るかな？";
	}

	/// プレイモードを変更します
	/// @param newPlayMode プレイモード
	private void changePlayMode(ItemGachaManager.PlayMode newPlayMode)
	{
		// The mode is stored before any labels are built because getFreeTicketExpireText, used by
		// FREE and FIRST_FREE, switches on m_playMode to choose which expiry date to read.
		m_playMode = newPlayMode;
		string accountPointUnitName = getAccountPointUnitName();
		switch (m_playMode)
		{
		case ItemGachaManager.PlayMode.NONE:
			// メンテナンス中の表示にします
			m_uiButton.defaultColor = m_modeOneColor.normal;
			m_uiButton.hover = m_modeOneColor.hover;
			m_uiButton.pressed = m_modeOneColor.pressed;
			m_uiButton.disabledColor = m_modeOneColor.disabled;
			m_label1.text = "メンテナンス中";
			m_label2.text = string.Empty;
			m_label3.text = string.Empty;
			m_label4.text = string.Empty;

			if (m_switchButton != null)
			{
				m_switchButton.SetActive(false);
			}
			break;

		case ItemGachaManager.PlayMode.ONE:
		// default catches every mode that has no case of its own, such as SECOND_HALF, and paints
		// it as single play.
		default:
			// 1回の表示にします
			m_uiButton.defaultColor = m_modeOneColor.normal;
			m_uiButton.hover = m_modeOneColor.hover;
			m_uiButton.pressed = m_modeOneColor.pressed;
			m_uiButton.disabledColor = m_modeOneColor.disabled;
			{
				int price = getPrice();
				m_label1.text = "ガチャる";
				// NGUI colour markup: [ffc000] starts a colour and [-] ends it. The outer [ and ]
				// are literal, so a price of 300 shows as the number in colour inside brackets,
				// followed by the unit name.
				m_label2.text = "[[ffc000]"+ price + "[-] "+ accountPointUnitName + "]";
				m_label3.text = string.Empty;
				m_label4.text = getNanigaderukanaString();
			}
			if (m_switchButton != null)
			{
				m_switchButton.SetActive(true);
			}
			break;

		case ItemGachaManager.PlayMode.BULK:
			// 複数回の表示にします
			m_uiButton.defaultColor = m_modeBulkColor.normal;
			m_uiButton.hover = m_modeBulkColor.hover;
			m_uiButton.pressed = m_modeBulkColor.pressed;
			m_uiButton.disabledColor = m_modeBulkColor.disabled;
			{
				// Count and price come from the data set's bulk getters; with no data set they
				// fall back to 1 and 300 * 10.
				int count = getBulkCount();
				int price = getBulkPrice();
				m_label1.text = string.Empty + count + "回ガチャる!!";
				m_label2.text = "[[ffc000]"+ price + "[-] "+ accountPointUnitName + "]";
			}
			m_label3.text = string.Empty;
			m_label4.text = getNanigaderukanaString();

			if (m_switchButton != null)
			{
				m_switchButton.SetActive(true);
			}
			break;
			
		case ItemGachaManager.PlayMode.FREE:
			// 無料の表示にします
			m_uiButton.defaultColor = m_modeFreeColor.normal;
			m_uiButton.hover = m_modeFreeColor.hover;
			m_uiButton.pressed = m_modeFreeColor.pressed;
			m_uiButton.disabledColor = m_modeFreeColor.disabled;
			m_label1.text = "ガチャ無料券を使う";
			// m_playMode is already FREE here, so the expiry text comes from
			// getFreeTicketFastExpireDateText, and the count shown is m_grandTotal.
			m_label2.text = getFreeTicketExpireText() + "まで有効";
			m_label3.text = "あと " + getFreeTicketCount() + " 枚";
			m_label4.text = getNanigaderukanaString();

			if (m_switchButton != null)
			{
				m_switchButton.SetActive(false);
			}
			break;

		case ItemGachaManager.PlayMode.FIRST_FREE:
			// 初めての表示にします
			m_uiButton.defaultColor = m_modeFirstFreeColor.normal;
			m_uiButton.hover = m_modeFirstFreeColor.hover;
			m_uiButton.pressed = m_modeFirstFreeColor.pressed;
			m_uiButton.disabledColor = m_modeFirstFreeColor.disabled;
			m_label1.text = "ガチャ無料券を使う";
			m_label2.text = "<使用期限:" + getFreeTicketExpireText() + "まで>";
			// Shows the normal price going to zero; for example, a price of 300 reads 300 then the
			// unit, an arrow, and 0 then the unit.
			m_label3.text = "[" + getPrice() + " "+ accountPointUnitName + " → 0 " + accountPointUnitName + "]";
			m_label4.text = getNanigaderukanaString();

			if (m_switchButton != null)
			{
				m_switchButton.SetActive(false);
			}
			break;

		case ItemGachaManager.PlayMode.LOTTERY:
			// くじ引きの表示にします
			m_uiButton.defaultColor = m_modeLotteryColor.normal;
			m_uiButton.hover = m_modeLotteryColor.hover;
			m_uiButton.pressed = m_modeLotteryColor.pressed;
			m_uiButton.disabledColor = m_modeLotteryColor.disabled;
			{
				int playCount = getLotteryPlayCount();
				int playCountMax = getLotteryPlayCountMax();
				int price = getBulkPrice();
				
				// Recording the maximum shown here lets updatePlayMode notice a later change in
				// the maximum and repaint while staying in LOTTERY.
				m_lastLotteryPlayCount = playCountMax;
				
				string playText = isRareLottery() ? "レア宝具召喚" : "宝具召喚";
				m_label1.text = playText + "[" + playCount + "回]";
				m_label2.text = "あと" + playCountMax + "回可能";
				m_label3.text = string.Empty;
				m_label4.text = getNanigaderukanaString();
			}
			if (m_switchButton != null)
			{
				m_switchButton.SetActive(false);
			}
			break;

		case ItemGachaManager.PlayMode.POINT_ONE:
			// ポイントが足りない状態の表示にします
			m_uiButton.defaultColor = m_modeOneColor.normal;
			m_uiButton.hover = m_modeOneColor.hover;
			m_uiButton.pressed = m_modeOneColor.pressed;
			m_uiButton.disabledColor = m_modeOneColor.disabled;
			{
				int price = getPrice();
				m_label1.text = "ガチャる";
				m_label2.text = "ポイント不足 [[ff0000]" + price + "[-] "+ accountPointUnitName + "]";
				m_label3.text = string.Empty;
				m_label4.text = getNanigaderukanaString();
			}
			if (m_switchButton != null)
			{
				m_switchButton.SetActive(true);
			}
			break;
			
		case ItemGachaManager.PlayMode.POINT_BULK:
			// ポイントが足りない状態の表示にします
			m_uiButton.defaultColor = m_modeBulkColor.normal;
			m_uiButton.hover = m_modeBulkColor.hover;
			m_uiButton.pressed = m_modeBulkColor.pressed;
			m_uiButton.disabledColor = m_modeBulkColor.disabled;
			{
				int count = getBulkCount();
				int price = getBulkPrice();
				m_label1.text = string.Empty + count + "回ガチャる!!";
				m_label2.text = "ポイント不足 [[0080ff]" + price + "[-] "+ accountPointUnitName + "]";
				m_label3.text = string.Empty;
				m_label4.text = getNanigaderukanaString();
			}
			if (m_switchButton != null)
			{
				m_switchButton.SetActive(true);
			}
			break;
		}
	}

	/// ガチャプレイボタンを有効/無効にする.
	private void checkPlayEnable()
	{
		if (m_itemGachaMan == null)
		{
			return;
		}
		bool canPlay = m_itemGachaMan.isEnablePlayGacha(m_type);
		// isEnabled is written only when it differs, so an unchanged state is not reassigned every
		// frame.
		if (canPlay != m_uiButton.isEnabled)
		{
			m_uiButton.isEnabled = canPlay;
		}
	}

	/// プレイモードの検証
	private void checkPlayMode()
	{
		// Order of precedence: a FIRST_FREE status wins, then any positive free total (LOTTERY or
		// FREE, depending on the type), and only when the total is zero or less do the bulk and
		// point checks run.
		ItemGachaDataSet itemGachaData = getItemGachaDataSet();
		if (itemGachaData == null)
		{
			return;
		}
		if (itemGachaData.m_userData == null)
		{
			return;
		}

		if (itemGachaData.m_userData.m_freePlayStatus == ItemGachaDataSet.FreePlayStatus.FIRST_FREE)
		{
			// 最初に無料で引ける
			updatePlayMode(ItemGachaManager.PlayMode.FIRST_FREE);
		}
		else if (itemGachaData.m_userData.m_grandTotal > 0)
		{
			// くじ引きタイプだったら
			if (m_type == ItemGachaManager.GachaType.LOTTERY)
			{
				updatePlayMode(ItemGachaManager.PlayMode.LOTTERY);
			}
			else
			{
				updatePlayMode(ItemGachaManager.PlayMode.FREE);
			}
		}
		else
		{
			switch (m_playMode)
			{
			case ItemGachaManager.PlayMode.FREE:
			case ItemGachaManager.PlayMode.FIRST_FREE:
			case ItemGachaManager.PlayMode.SECOND_HALF:
				// This branch is reached only when m_grandTotal is at most 0, so this test passes
				// and these modes always fall back to ONE.
				if (itemGachaData.m_userData.m_grandTotal <= 0)
				{
					// 無料の合計が０以下になった場合は強制で１回に
					updatePlayMode(ItemGachaManager.PlayMode.ONE);
				}
				break;
			default:
				// BULK without bulk permission drops to ONE; the point check for ONE runs on a
				// later call, not in this one.
				if (m_playMode == ItemGachaManager.PlayMode.BULK && itemGachaData.isEnablePlayModeBulk() == false)
				{
					// 複数回プレイ不可の場合は１回プレイに変更
					updatePlayMode(ItemGachaManager.PlayMode.ONE);
				}
				else if (m_playMode == ItemGachaManager.PlayMode.ONE)
				{
					// ポイントが足りているか確認する
					int accountPoint = getAccountPoint();
					// Example: 250 points against a price of 300 turns ONE into POINT_ONE; the
					// POINT_ONE branch below turns back to ONE at 300, so both switch at the same
					// threshold.
					if (accountPoint < getPrice())
					{
						updatePlayMode(ItemGachaManager.PlayMode.POINT_ONE);
					}
				}
				else if (m_playMode == ItemGachaManager.PlayMode.BULK)
				{
					// ポイントが足りているか確認する
					int accountPoint = getAccountPoint();
					if (accountPoint < getBulkPrice())
					{
						updatePlayMode(ItemGachaManager.PlayMode.POINT_BULK);
					}
				}
				else if (m_playMode == ItemGachaManager.PlayMode.POINT_ONE)
				{
					// ポイントが足りているか確認する
					int accountPoint = getAccountPoint();
					// The threshold is the same as the ONE check above, so the two modes cannot
					// alternate while points stay the same.
					if (accountPoint >= getPrice())
					{
						updatePlayMode(ItemGachaManager.PlayMode.ONE);
					}
				}
				else if (m_playMode == ItemGachaManager.PlayMode.POINT_BULK)
				{
					// ポイントが足りているか確認する
					int accountPoint = getAccountPoint();
					// Mirrors the single-play pair with the bulk price: BULK becomes POINT_BULK
					// below the price and returns to BULK at or above it.
					if (accountPoint >= getBulkPrice())
					{
						updatePlayMode(ItemGachaManager.PlayMode.BULK);
					}
				}
				break;
			}
		}
	}

	/// ガチャ情報のデータを取得
	private ItemGachaDataSet getItemGachaDataSet()
	{
		if (m_itemGachaMan == null)
		{
			return null;
		}
		// Every data getter below goes through this lookup keyed by m_type, so when the type
		// changes, every label source changes with it.
		return m_itemGachaMan.getItemGachaDataSet(m_type);
	}
	
	/// ポイントを取得する
	private int getAccountPoint()
	{
		if (m_iGDS == null)
		{
			return 0;
		}
		// Returns 0 when there is no data set, so checkPlayMode then treats any positive price as
		// a shortage.
		return m_iGDS.m_myStatus.GetAccountPoint();
	}

	/// アカウント単位
	private string getAccountPointUnitName()
	{
		if (m_iGDS == null)
		{
			return string.Empty;
		}
		// Empty when there is no data set, so the price labels then show the number with no unit.
		return m_iGDS.getAccountPointUnitName().ToString();
	}


	/// 金額を取得
	private int getPrice()
	{
		ItemGachaDataSet itemGachaData = getItemGachaDataSet();
		if (itemGachaData == null)
		{
			// 仮値
			return 300;
		}
		return itemGachaData.m_price;
	}
	
	/// まとめ引きの金額を取得
	private int getBulkPrice()
	{
		ItemGachaDataSet itemGachaData = getItemGachaDataSet();
		if (itemGachaData == null)
		{
			// 仮値
			return 300 * 10;
		}
		return itemGachaData.getBulkPrice();
	}
	/// 複数回プレイの引く数を取得
	private int getBulkCount()
	{
		ItemGachaDataSet itemGachaData = getItemGachaDataSet();
		if (itemGachaData == null)
		{
			// 仮値
			return 1;
		}
		return itemGachaData.getBulkCount();
	}
	/// くじ引きの残っている残数をを取得
	private int getLotteryPlayCount()
	{
		ItemGachaDataSet itemGachaData = getItemGachaDataSet();
		if (itemGachaData == null)
		{
			// 仮値
			return 0;
		}
		return itemGachaData.getLotteryPlayCount();
	}
	/// くじ引きの最大回数を取得
	private int getLotteryPlayCountMax()
	{
		ItemGachaDataSet itemGachaData = getItemGachaDataSet();
		if (itemGachaData == null)
		{
			// 仮値
			return 0;
		}
		return itemGachaData.getLotteryPlayCountMax();
	}
	/// レアクジを引くかどうか
	private bool isRareLottery()
	{
		ItemGachaDataSet itemGachaData = getItemGachaDataSet();
		if (itemGachaData == null)
		{
			// 仮値
			return false;
		}
		return itemGachaData.isRareLottery();
	}
	/// 無料券の枚数を取得
	private int getFreeTicketCount()
	{
		ItemGachaDataSet itemGachaData = getItemGachaDataSet();
		if (itemGachaData == null)
		{
			// 仮値
			return 0;
		}
		// This is the same m_grandTotal that checkPlayMode uses to enter FREE, so the count shown
		// matches the value that chose the mode.
		return itemGachaData.m_userData.m_grandTotal;
	}
	/// 無料券のお期限を取得
	private string getFreeTicketExpireText()
	{
		ItemGachaDataSet itemGachaData = getItemGachaDataSet();
		if (itemGachaData == null)
		{
			// 仮値
			return string.Empty;
		}

		string dateText = string.Empty;
		// Depends on m_playMode, which changePlayMode sets before it builds the labels; any other
		// mode yields an empty string.
		switch (m_playMode)
		{
		case ItemGachaManager.PlayMode.FIRST_FREE:
			dateText = itemGachaData.getFreePlayExpireDateText();
			break;

		case ItemGachaManager.PlayMode.FREE:
			dateText = itemGachaData.getFreeTicketFastExpireDateText();
			break;
		}
		return dateText;
	}
}

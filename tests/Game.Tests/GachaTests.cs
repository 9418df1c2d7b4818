// The item (lottery) gacha and the dress-up gacha against the game server stand-in: the windows open as exclusive
// layers, ItemGachaManager loads and plays through SendMessage/RecvMessage, and DressUpGachaControl drives the
// GameObjects that the (unwritten) prefab SimpleGachaWindow would hold, built here.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using ixsavioGacha;
using misaRex;
using UnityEngine;
using util;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class GachaTests : ServerTest
	{
		private GameDataSet m_gds;
		private ItemGachaManager m_man;
		private Prefab m_prefab;
		private GameObject m_root;
		private DressUpGachaControl m_ctrl;

		public GachaTests()
		{
			m_gds = StartTests.Boot(new StartTests.RecordingMode());
			m_man = (ItemGachaManager)InstanceManager.getInstance().getInstance(INSTANCEID.ITEMGACHA_MANAGER);
			new GameObject("UI Root");
			EngineHost.Step(1f / 30f);
			((CharacterListManager)InstanceManager.getInstance().getInstance(INSTANCEID.CHARACTER_LIST_MANAGER)).startAutoConnect("test");
			AutoConnect ac = (AutoConnect)InstanceManager.getInstance().getInstance(INSTANCEID.AUTO_CONNECT);
			Assert.True(run(ac.isConnected), "login: " + ac.getLastErrorState());
			m_gds.setGameMode(GameDataSet.GAMEMODE.MAIN, "test");
			m_prefab = new Prefab();
		}


		// Runs frames (the auto-connect pumps the transport, GameMain the dispatcher and the layer) until done or 5 s.
		private bool run(Func<bool> done)
		{
			AutoConnect ac = (AutoConnect)InstanceManager.getInstance().getInstance(INSTANCEID.AUTO_CONNECT);
			CharacterListManager clm = (CharacterListManager)InstanceManager.getInstance().getInstance(INSTANCEID.CHARACTER_LIST_MANAGER);
			for (DateTime end = DateTime.Now.AddSeconds(5); DateTime.Now < end; Thread.Sleep(5))
			{
				ac.proceed();
				clm.proceed(1f);
				EngineHost.Step(1f / 30f);
				if (done())
					return true;
			}
			return false;
		}

		private GameServer.GachaService.Gacha gacha(string id)
		{
			return GameServer.GachaService.of(m_server).find(id == "free_ticket_0" || id == "free_ticket_1" ? 3 : 1, id);
		}

		internal static void set(object o, string field, object value)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null)
				{
					f.SetValue(o, value);
					return;
				}
			}
			throw new ArgumentException(field);
		}

		internal static T get<T>(object o, string field)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null)
					return (T)f.GetValue(o);
			}
			throw new ArgumentException(field);
		}

		/// <summary>Opens a window as the game menu does, with the built prefab in place of the missing asset, and waits for TOP.</summary>
		private IExclusiveLayer open(bool lottery, int id)
		{
			IExclusiveLayer w;
			if (lottery)
			{
				CLotteryGachaWindow l = new CLotteryGachaWindow();
				l.cleanup();
				set(l, "m_lotteryGachaWindowPrefab", m_prefab.root);
				l.setOpenGachaId(id);
				w = l;
			}
			else
			{
				CDressUpGachaWindow d = new CDressUpGachaWindow();
				d.cleanup();
				set(d, "m_dressUpGachaWindowPrefab", m_prefab.root);
				d.setOpenGachaId(id);
				w = d;
			}
			m_gds.changeExclusiveLayer(w, lottery ? GameDataSet.CTRLMODE_LOTTERY_GACHA_WINDOW : GameDataSet.CTRLMODE_DRESSUP_GACHA_WINDOW, false, 0);
			m_root = get<GameObject>(w, lottery ? "m_lotteryGachaWindow" : "m_dressUpGachaWindow");
			m_ctrl = m_root.GetComponent<DressUpGachaControl>();
			return w;
		}

		private GameObject view(string name) { return m_root.transform.Find(name).gameObject; }

		private string text(string path) { return m_root.transform.Find(path).GetComponent<UILabel>().text; }

		private bool showing(string name) { return view(name).activeSelf; }

		/// <summary>The open dialog (a WLDialogResult under UI Root other than the window).</summary>
		private WLDialogResult dialog()
		{
			foreach (WLDialogResult d in GameObject.Find("UI Root").GetComponentsInChildren<WLDialogResult>())
				if (d)
					return d;
			return null;
		}

		private void play(GameObject button, bool yes)
		{
			m_root.SendMessage("OnPlayButton", button);
			WLDialogResult d = dialog();
			Assert.NotNull(d);
			if (yes)
				d.OnClickYes(null);
			else
				d.OnClickNo(null);
		}

		[Fact]
		public void TopViewFillsFromTheStandInsData()
		{
			open(false, 0);
			Assert.True(run(() => showing("Top")));
			Assert.Equal("春のおしゃれガチャ", text("Top/Title"));
			Assert.Equal("1回ごとに銀のスター1個", text("Top/Gift"));
			Assert.Equal("所持ポイント: 0 EKOpt", text("Top/Point"));
			Assert.Equal("", text("Top/Expire"));
			Assert.Equal("銀のスター所持数(0個)", text("Top/Stars/Top"));
			Assert.Equal("アイテム取得状況: 0種類 / 6種類", text("Top/CollectionText"));
			Assert.True(run(() => text("Top/WindowTitle/Label") == "おしゃれガチャ"));
			// The first play is free: the button shows it with the gacha's real price.
			Assert.True(run(() => text("Top/PlayButton/L1") == "ガチャ無料券を使う"));
			Assert.Equal("[300 EKOpt → 0 EKOpt]", text("Top/PlayButton/L3"));
			Assert.False(view("Loading").activeSelf);
		}

		[Fact]
		public void ExpiryShowsOnlyWithinThreeDays()
		{
			open(false, 102);
			Assert.True(run(() => showing("Top")));
			Assert.Equal("夏のおしゃれガチャ", text("Top/Title"));
			Assert.EndsWith("まで!", text("Top/Expire"));
			Assert.True(run(() => text("Top/PlayButton/L2") == "ポイント不足 [[ff0000]500[-] EKOpt]"));
			Assert.Equal("ガチャる", text("Top/PlayButton/L1"));
		}

		[Fact]
		public void BannersShowTheirImages()
		{
			open(false, 0);
			UITexture main = view("Top/MainBanner").GetComponent<UITexture>();
			Assert.True(run(() => main.mainTexture != null));
			Assert.Equal("gacha/101_l.png", main.mainTexture.name);
			// Fitted into the banner's box (200x100) by its aspect: the placeholder is 16x8.
			Assert.Equal(200, main.width);
			Assert.Equal(100, main.height);
			// The picker lists the model banners; the first one becomes the current banner.
			GameObject grid = view("Top/BannerList/Grid");
			Assert.True(run(() => grid.transform.childCount == 2 && m_prefab.currentBanner(m_root).mainTexture != null));
			Assert.Equal("gacha/101_model0.png", m_prefab.currentBanner(m_root).mainTexture.name);
		}

		[Fact]
		public void PreviewModelsFollowTheBannerPickAndTheTryOn()
		{
			open(false, 0);
			Assert.True(run(() => showing("Top") && m_man.isCreatedViewMode()));
			CharaViewRender render = m_root.GetComponentInChildren<CharaViewRender>(true);
			elriRix.IXSAVIOPlayerCharacter first = m_man.getCurrentViewModel();
			Assert.Same(first, render.getViewModel());
			m_root.SendMessage("OnPopupBannerClick", 1);
			Assert.True(run(() => render.getViewModel() == m_man.getCurrentViewModel()));
			Assert.NotSame(first, render.getViewModel());
			// On the lineup the player's own model wears what is checked; a second item for the same place displaces the first.
			m_root.SendMessage("OnOpenPrizeList");
			Assert.True(run(() => showing("Lineup") && render.getViewModel() == m_man.getViewModelMine()));
			Assert.Equal(0, m_man.changeViewModelMineEquip(5002, true));
			Assert.Equal(5002, m_man.changeViewModelMineEquip(5004, true));
			Assert.Equal(new[] { 5004 }, m_man.getViewModelMineEquipPayItemIdList());
		}

		[Fact]
		public void PrizeListShowsTheLineupAndTheSelectedText()
		{
			open(false, 0);
			Assert.True(run(() => showing("Top")));
			m_root.SendMessage("OnOpenPrizeList");
			Assert.True(showing("Lineup"));
			Assert.False(showing("Top"));
			GameObject grid = view("Lineup/PrizeList/Grid");
			Assert.True(run(() => grid.GetComponentsInChildren<GachaPrizeElement>().Length == 7));
			EngineHost.Step(1f / 30f);
			GachaPrizeElement[] rows = grid.GetComponentsInChildren<GachaPrizeElement>();
			Assert.Equal("さくらのドレス", rows[0].GetComponentInChildren<UILabel>().text);
			// A click reaches the list's labels and checks the row.
			rows[2].GetComponent<UIToggle>().value = true;
			Assert.Equal("春風のくつ", text("Lineup/PrizeList/Name"));
			Assert.Equal("春風のくつ（レア度2）", text("Lineup/PrizeList/Text"));
			Assert.Contains(5003, m_man.getViewModelMineEquipPayItemIdList());
			// Return goes back to the top.
			view("Lineup").GetComponent<WLSimpleReturn>().OnSimpleReturn();
			Assert.True(showing("Top"));
			Assert.False(showing("Lineup"));
		}

		[Fact]
		public void FreePlayThenTicketPlayWithTheirResults()
		{
			open(false, 0);
			GameObject button = view("Top/PlayButton");
			Assert.True(run(() => text("Top/PlayButton/L1") == "ガチャ無料券を使う"));
			play(button, true);
			Assert.True(run(() => showing("PlayResult")));
			Assert.Single(view("PlayResult/GetItems/Grid").GetComponentsInChildren<GachaGetItemElement>());
			Assert.Equal("銀のスター所持数(1個)", text("PlayResult/Stars/Top"));
			Assert.Equal("アイテム取得状況: 1種類 / 6種類", text("PlayResult/CollectionText"));
			Assert.Equal(GameServer.GachaService.NO_FREE_STATUS, gacha("101").freeStatus);
			// Back on top the button offers the free ticket with its count.
			view("PlayResult").GetComponent<WLSimpleReturn>().OnSimpleReturn();
			Assert.True(run(() => text("Top/PlayButton/L3") == "あと 1 枚"));
			play(button, true);
			Assert.True(run(() => showing("PlayResult")));
			Assert.Equal(0, gacha("101").tickets);
			Assert.Equal(2, m_man.getItemGachaDataSet(ItemGachaManager.GachaType.DRESSUP).m_userData.m_silverStarNum);
			Assert.Equal(0, m_server.getAccount().getPaidPoints());
		}

		[Fact]
		public void PaidPlayRefusedWithoutPointsThenChargedAfterTheTestGivesPoints()
		{
			GameServer.GachaService.Gacha g = gacha("101");
			g.freeStatus = GameServer.GachaService.NO_FREE_STATUS;
			g.tickets = 0;
			open(false, 0);
			GameObject button = view("Top/PlayButton");
			Assert.True(run(() => button.GetComponent<GachaPlayButton>().mode == ItemGachaManager.PlayMode.POINT_ONE));
			// The client offers to buy points instead of playing; buying opens the purchase page.
			m_root.SendMessage("OnPlayButton", button);
			WLDialogResult buy = dialog();
			Assert.Equal("EKOポイントが 300 EKOpt足りません。\n購入しますか？", get<UILabel>(buy, "m_messageLabel").text);
			buy.OnClickYes(null);
			Assert.Equal(ItemGachaManager.PlayState.NONE, PlayState());
			// The server refuses a paid play sent anyway.
			Assert.True(m_man.playStart(ItemGachaManager.GachaType.DRESSUP, ItemGachaManager.PlayMode.ONE));
			Assert.True(run(() => PlayState() == ItemGachaManager.PlayState.ERROR));
			Assert.Equal((int)ItemGachaManager.GachaPlayResult.ERROR_POINT, m_man.getLastResultCode(ItemGachaManager.GachaType.DRESSUP));
			m_man.clearErrorStatus(ItemGachaManager.GachaType.DRESSUP);
			// The test gives points: a reload shows them and the bulk play is charged 300 * 11 - 300.
			m_server.getAccount().setPaidPoints(5000);
			m_man.loadStart(ItemGachaManager.GachaType.DRESSUP, "", true, true);
			Assert.True(run(() => showing("Top") && m_gds.m_myStatus.GetAccountPoint() == 5000));
			button.GetComponent<GachaPlayButton>().mode = ItemGachaManager.PlayMode.BULK;
			Assert.True(run(() => text("Top/PlayButton/L1") == "11回ガチャる!!"));
			play(button, true);
			Assert.True(run(() => showing("PlayResult")));
			Assert.Equal(2000, m_server.getAccount().getPaidPoints());
			Assert.Equal(2000, m_gds.m_myStatus.GetAccountPoint());
			Assert.True(view("PlayResult/GetItems/Grid").GetComponentsInChildren<GachaGetItemElement>().Length >= 11);
			Assert.Equal("所持ポイント: 2000 EKOpt", text("PlayResult/Point"));
		}

		private ItemGachaManager.PlayState PlayState() { return m_man.getPlayState(ItemGachaManager.GachaType.DRESSUP); }

		[Fact]
		public void SilverStarBonusPickAndReceipt()
		{
			gacha("101").silverStars = 10;
			open(false, 0);
			Assert.True(run(() => showing("Top") && view("Top/Stars/BonusButton").activeSelf));
			Assert.Equal("あと0個でレアアイテムGET!!", text("Top/Stars/Bottom"));
			m_root.SendMessage("OnBonusSelectButton", view("Top/Stars/BonusButton"));
			WLDialogResult d = dialog();
			GachaBonusGetButton get = d.GetComponentInChildren<GachaBonusGetButton>();
			Assert.True(run(() => d.GetComponentsInChildren<GachaPrizeElement>().Length == 2 && !get.GetComponent<UIButton>().isEnabled));
			EngineHost.Step(1f / 30f);
			GachaPrizeElement[] rows = d.GetComponentsInChildren<GachaPrizeElement>();
			rows[0].GetComponent<UIToggle>().value = true;
			rows[1].GetComponent<UIToggle>().value = true;
			// One pick only: the second unchecks the first.
			Assert.False(rows[0].Checked);
			Assert.True(run(() => get.GetComponent<UIButton>().isEnabled));
			d.OnClickYes(null);
			Assert.True(run(() => showing("BonusResult")));
			Assert.Equal("花びらの羽（レア度4）", view("BonusResult/GetItems/Grid").GetComponentInChildren<GachaGetItemElement>().m_description);
			Assert.Equal("銀のスター所持数(0個)", text("BonusResult/Stars/Top"));
			Assert.Equal(0, gacha("101").silverStars);
			Assert.Contains("g101_s2", gacha("101").collected);
		}

		[Fact]
		public void BonusWithoutStarsIsRefusedByTheServer()
		{
			open(false, 0);
			Assert.True(run(() => showing("Top")));
			Assert.False(m_man.isEnableBonusGetItem(ItemGachaManager.GachaType.DRESSUP));
			Assert.False(m_man.bonusGetItemStart(ItemGachaManager.GachaType.DRESSUP, "g101_s1"));
			// A stale state the client still believes: the server checks its own star count.
			m_man.getItemGachaDataSet(ItemGachaManager.GachaType.DRESSUP).m_userData.m_canBonusExchange = 1;
			m_root.SendMessage("OnBonusSelectButton", view("Top/Stars/BonusButton"));
			WLDialogResult d = dialog();
			Assert.True(run(() => d.GetComponentsInChildren<GachaPrizeElement>().Length == 2));
			EngineHost.Step(1f / 30f);
			d.GetComponentsInChildren<GachaPrizeElement>()[0].GetComponent<UIToggle>().value = true;
			d.OnClickYes(null);
			Assert.True(run(() => dialog() != null && dialog() != d));
			Assert.Equal("スター不足のため、ボーナスアイテムの取得ができませんでした。", get<UILabel>(dialog(), "m_messageLabel").text);
			dialog().OnClickOk(null);
			Assert.True(run(() => showing("Top")));
			Assert.Equal(ItemGachaManager.BonusState.NONE, m_man.getBonusState(ItemGachaManager.GachaType.DRESSUP));
		}

		[Fact]
		public void CollectionGridTintsWhatIsNotCollectedAndFitsTheRows()
		{
			GameServer.GachaService.Gacha g = gacha("101");
			g.collected.Add("g101_1");
			g.collected.Add("g101_s1");
			open(false, 0);
			Assert.True(run(() => showing("Top") && view("Top/Collection/Grid").transform.childCount == 6));
			GachaCollectionElement[] icons = view("Top/Collection/Grid").GetComponentsInChildren<GachaCollectionElement>();
			Assert.Equal(new[] { "Collection 001", "Collection 002", "Collection 003", "Collection 004", "Collection 005", "Collection 006" },
				Array.ConvertAll(icons, i => i.name));
			Color grey = new Color(0.5f, 0.5f, 0.5f);
			Assert.NotEqual(grey, icons[0].GetComponent<UITexture>().color);
			Assert.Equal(grey, icons[1].GetComponent<UITexture>().color);
			Assert.NotEqual(grey, icons[4].GetComponent<UITexture>().color);
			Assert.Equal("アイテム取得状況: 2種類 / 6種類", text("Top/CollectionText"));
			// 5 per row (clip 500 / cell 100): two rows of 100.
			Assert.Equal(200f, view("Top/Collection").GetComponent<UIPanel>().baseClipRegion.w);
		}

		[Fact]
		public void OtherGachaListJumpsToTheChosenGacha()
		{
			IExclusiveLayer first = open(false, 0);
			Assert.True(run(() => showing("Top")));
			m_root.SendMessage("OnOpenOtherGachaList");
			Assert.True(showing("Other"));
			GameObject grid = view("Other/InfoList/Grid");
			Assert.True(run(() => grid.GetComponentsInChildren<GachaInfoElement>().Length == 3));
			GachaInfoElement[] items = grid.GetComponentsInChildren<GachaInfoElement>();
			Assert.Equal(new[] { "102", "free_ticket_0", "free_ticket_1" }, Array.ConvertAll(items, i => i.m_gachaId));
			Assert.EndsWith("まで!", items[0].transform.Find("Expire").GetComponent<UILabel>().text);
			// The jump goes through GameDataSet.openLotteryGachaWindow: the prefab asset is missing, so that window opens and closes.
			items[2].OnBannerClick();
			Assert.IsType<CLotteryGachaWindow>(m_gds.getExclusiveLayer());
			Assert.Equal(GameDataSet.CTRLMODE_LOTTERY_GACHA_WINDOW, m_gds.getControlMode());
			Assert.False(first.isOpenLayer());
			Assert.True(run(() => m_gds.getExclusiveLayer() == null));
			Assert.True(run(() => m_man.getLoadState(ItemGachaManager.GachaType.LOTTERY) == ItemGachaManager.LoadState.LOADED));
			Assert.Equal("free_ticket_1", m_man.getItemGachaDataSet(ItemGachaManager.GachaType.LOTTERY).m_gachaId);
		}

		[Fact]
		public void LotteryPlaysTheStonesAndRecommendsAGacha()
		{
			open(false, 0);
			Assert.True(run(() => showing("Top")));
			open(true, 0);
			Assert.True(run(() => showing("Top")));
			Assert.True(run(() => text("Top/WindowTitle/Label") == "宝具召喚"));
			Assert.False(view("Top/Gift").activeSelf);
			GameObject button = view("Top/PlayButton");
			Assert.True(run(() => text("Top/PlayButton/L1") == "宝具召喚[3回]"));
			Assert.Equal("あと3回可能", text("Top/PlayButton/L2"));
			play(button, true);
			Assert.True(run(() => showing("PlayResult")));
			Assert.Equal(3, view("PlayResult/GetItems/Grid").GetComponentsInChildren<GachaGetItemElement>().Length);
			Assert.Equal(0, gacha("free_ticket_0").tickets);
			Assert.True(view("PlayResult/Random").activeSelf);
			Assert.Equal("おすすめガチャ！", text("PlayResult/Random/Recommend"));
			// No stones left: the play button says so instead of asking.
			view("PlayResult").GetComponent<WLSimpleReturn>().OnSimpleReturn();
			Assert.True(run(() => text("Top/PlayButton/L2") == "あと0回可能"));
			m_root.SendMessage("OnPlayButton", button);
			Assert.Equal("宝具召喚石がありません。", get<UILabel>(dialog(), "m_messageLabel").text);
		}

		[Fact]
		public void RulesPageOpensTheServersUrl()
		{
			open(false, 0);
			Assert.True(run(() => showing("Top")));
			EngineHost.OpenedUrls.Clear();
			m_root.SendMessage("OnSiteDetail");
			Assert.Contains(EngineHost.OpenedUrls, u => u.EndsWith(":" + m_server.getPort() + "/gacha/101/rule"));
		}

		[Fact]
		public void ReturnAndCloseEndTheLayer()
		{
			IExclusiveLayer w = open(false, 0);
			Assert.True(run(() => showing("Top")));
			view("Back").GetComponent<WLSimpleReturn>().OnSimpleReturn();
			Assert.True(w.isReturnMenu());
			EngineHost.Step(1f / 30f);
			Assert.Null(m_gds.getExclusiveLayer());
			Assert.False(m_root);
			// Close: the window destroys itself and the layer notices.
			w = open(false, 0);
			Assert.True(run(() => showing("Top")));
			Object.Destroy(m_root);
			Assert.True(run(() => m_gds.getExclusiveLayer() == null));
			Assert.False(w.isOpenLayer());
			Assert.False(w.isReturnMenu());
		}

		[Fact]
		public void UnknownGachaShowsTheLoadErrorAndCloses()
		{
			IExclusiveLayer w = open(false, 999);
			Assert.True(run(() => dialog() != null));
			Assert.True(showing("Loading"));
			Assert.StartsWith("ガチャデータの読み込みができませんでした。", get<UILabel>(dialog(), "m_messageLabel").text);
			dialog().OnClickOk(null);
			Assert.True(run(() => m_gds.getExclusiveLayer() == null));
			Assert.False(w.isOpenLayer());
			Assert.Equal(ItemGachaManager.LoadState.NONE, m_man.getLoadState(ItemGachaManager.GachaType.DRESSUP));
		}

		[Fact]
		public void MenuOpensWindowsWhoseMissingPrefabClosesWithoutAThrow()
		{
			m_gds.openDressUpGachaWindow(0);
			Assert.IsType<CDressUpGachaWindow>(m_gds.getExclusiveLayer());
			Assert.Equal(ItemGachaManager.LoadState.LOAD_WAITING, m_man.getLoadState(ItemGachaManager.GachaType.DRESSUP));
			EngineHost.Step(1f / 30f);
			Assert.Null(m_gds.getExclusiveLayer());
			m_gds.openLotteryGachaWindow(1);
			Assert.IsType<CLotteryGachaWindow>(m_gds.getExclusiveLayer());
			Assert.True(run(() => m_gds.getExclusiveLayer() == null
				&& m_man.getLoadState(ItemGachaManager.GachaType.LOTTERY) == ItemGachaManager.LoadState.LOADED));
			Assert.True(m_man.getItemGachaDataSet(ItemGachaManager.GachaType.LOTTERY).isRareLottery());
		}

		[Fact]
		public void WindowReopenedOnCachedDataFillsTheTop()
		{
			open(false, 0);
			Assert.True(run(() => showing("Top")));
			m_root.SendMessage("OnSimpleReturn");
			EngineHost.Step(1f / 30f);
			// Loaded and cached: the new window starts on TOP and still fills it.
			open(false, 0);
			Assert.Equal(ItemGachaManager.LoadState.LOADED, m_man.getLoadState(ItemGachaManager.GachaType.DRESSUP));
			EngineHost.Step(1f / 30f);
			Assert.True(showing("Top"));
			Assert.Equal("春のおしゃれガチャ", text("Top/Title"));
		}

		[Fact]
		public void DummyManagerPlaysWithoutAServer()
		{
			ItemGachaManager dummy = new ItemGachaManager();
			dummy.cleanup();
			dummy.makeDummyData();
			Assert.True(dummy.playStart(ItemGachaManager.GachaType.LOTTERY, ItemGachaManager.PlayMode.LOTTERY));
			Assert.False(dummy.isEnablePlayGacha(ItemGachaManager.GachaType.LOTTERY));
			dummy.proceed(1f);
			Assert.Equal(ItemGachaManager.PlayState.RESULT, dummy.getPlayState(ItemGachaManager.GachaType.LOTTERY));
			ItemGachaDataSet ds = dummy.getItemGachaDataSet(ItemGachaManager.GachaType.LOTTERY);
			Assert.Equal(3, ds.m_playResultData.m_getItemList.Length);
			Assert.Equal(0, ds.m_userData.m_grandTotal);
		}

		/// <summary>
		/// What the prefab SimpleGachaWindow would hold, built under an inactive holder (as an asset, nothing runs until
		/// it is instantiated): the controller with its eight views and the element and dialog prefabs.
		/// </summary>
		internal class Prefab
		{
			public readonly GameObject holder = new GameObject("Prefabs");
			public readonly GameObject root;

			private static GameObject child(GameObject parent, string name)
			{
				GameObject g = new GameObject(name);
				g.transform.parent = parent.transform;
				return g;
			}

			private static UILabel label(GameObject parent, string name) { return child(parent, name).AddComponent<UILabel>(); }

			private GameObject asset(string name)
			{
				return child(holder, name);
			}

			public UITexture currentBanner(GameObject root) { return root.transform.Find("Top/CurrentBanner").GetComponent<UITexture>(); }

			private T baseView<T>(GameObject owner, string name, GameObject star) where T : DressUpGachaBaseControl
			{
				GameObject v = child(owner, name);
				T c = v.AddComponent<T>();
				set(c, "m_owner", owner);
				set(c, "m_gachaTitleLabel", label(v, "Title"));
				set(c, "m_expireLabel", label(v, "Expire"));
				set(c, "m_giftTextLabel", label(v, "Gift"));
				set(c, "m_pointLabel", label(v, "Point"));
				set(c, "m_collectionLabel", label(v, "CollectionText"));
				GameObject stars = child(v, "Stars");
				child(stars, "Grid").AddComponent<UIGrid>();
				GachaSilverStarControl ssc = stars.AddComponent<GachaSilverStarControl>();
				set(ssc, "m_prefabStar", star);
				set(ssc, "m_starTopText", label(stars, "Top"));
				set(ssc, "m_starBottomText", label(stars, "Bottom"));
				set(ssc, "m_getBonusButton", child(stars, "BonusButton"));
				set(c, "m_silverStarControl", ssc);
				GameObject col = child(v, "Collection");
				col.AddComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0f, 500f, 100f);
				UIGrid grid = child(col, "Grid").AddComponent<UIGrid>();
				grid.cellWidth = 100f;
				grid.cellHeight = 100f;
				grid.maxPerLine = 5;
				set(c, "m_collectionControl", col.AddComponent<GachaCollectionControl>());
				set(v.AddComponent<WLSimpleReturn>(), "m_disableObj", v);
				return c;
			}

			private GachaPlayButton playButton(GameObject owner, GameObject parent)
			{
				GameObject b = child(parent, "PlayButton");
				GachaPlayButton pb = b.AddComponent<GachaPlayButton>();
				set(pb, "m_owner", owner);
				set(pb, "m_uiButton", b.AddComponent<UIButton>());
				for (int i = 1; i <= 4; i++)
					set(pb, "m_label" + i, label(b, "L" + i));
				foreach (string c in new[] { "m_modeOneColor", "m_modeBulkColor", "m_modeFreeColor", "m_modeFirstFreeColor", "m_modeLotteryColor" })
					set(pb, c, new GachaPlayButton.ButtonColor());
				return pb;
			}

			private GameObject dialogPrefab(string name)
			{
				GameObject d = asset(name);
				WLDialogResult r = d.AddComponent<WLDialogResult>();
				set(r, "m_messageLabel", label(d, "Message"));
				GameObject yes = child(d, "Yes"), no = child(d, "No");
				label(yes, "Label");
				label(no, "Label");
				set(r, "m_buttons", new[] { yes, no });
				return d;
			}

			private GameObject prizeList(GameObject parent, string name, GameObject owner)
			{
				GameObject l = child(parent, name);
				child(l, "Grid").AddComponent<UIGrid>();
				GachaPopupPrizeList ppl = l.AddComponent<GachaPopupPrizeList>();
				ppl.m_owner = owner;
				ppl.m_statusName = label(l, "Name");
				ppl.m_statusText = label(l, "Text");
				return l;
			}

			public Prefab()
			{
				holder.SetActive(false);
				// Element prefabs.
				GameObject star = asset("Star");
				star.AddComponent<UIToggle>();
				GameObject lineup = asset("LineupElement");
				label(lineup, "Label");
				lineup.AddComponent<DownloadItemIcon>();
				UIToggle toggle = lineup.AddComponent<UIToggle>();
				GachaPrizeElement pe = lineup.AddComponent<GachaPrizeElement>();
				toggle.onChange.Add(new EventDelegate(pe, "OnValueChanged"));
				GameObject banner = asset("BannerElement");
				UITexture bt = banner.AddComponent<UITexture>();
				bt.width = 100;
				bt.height = 50;
				banner.AddComponent<GachaBannerElement>();
				set(banner.AddComponent<GachaBannerControl>(), "m_uiTexture", bt);
				GameObject getItem = asset("GetItemElement");
				label(getItem, "Label");
				getItem.AddComponent<DownloadItemIcon>();
				getItem.AddComponent<GachaGetItemElement>();
				GameObject info = asset("InfoElement");
				GachaInfoElement ie = info.AddComponent<GachaInfoElement>();
				set(ie, "m_gachaNameLabel", label(info, "Name"));
				set(ie, "m_gachaExpireLabel", label(info, "Expire"));
				set(info.AddComponent<GachaBannerControl>(), "m_uiTexture", info.AddComponent<UITexture>());
				GameObject collection = asset("CollectionElement");
				collection.AddComponent<DownloadItemIcon>();
				set(collection.AddComponent<GachaCollectionElement>(), "m_loadIcon", collection.AddComponent<UITexture>());
				GameObject msgBox = dialogPrefab("MsgBox"), errBox = dialogPrefab("ErrorMsgBox");
				GameObject bonus = dialogPrefab("BonusSelectWindow");
				GachaBonusSelectControl bsc = bonus.AddComponent<GachaBonusSelectControl>();
				set(bsc, "m_popupPrizeList", prizeList(bonus, "PrizeList", bonus).GetComponent<GachaPopupPrizeList>());
				GameObject getBtn = child(bonus, "Get");
				GachaBonusGetButton gb = getBtn.AddComponent<GachaBonusGetButton>();
				set(gb, "m_bonusSelectControl", bsc);
				set(gb, "m_uiButton", getBtn.AddComponent<UIButton>());

				// The window.
				root = asset("SimpleGachaWindow");
				DressUpGachaControl c = root.AddComponent<DressUpGachaControl>();
				set(c, "m_prefabMsgBox", msgBox);
				set(c, "m_prefabErrorMsgBox", errBox);
				set(c, "m_prefabBonusSelectWindow", bonus);
				set(c, "m_prefabLineupElement", lineup);
				set(c, "m_prefabBannerElement", banner);
				set(c, "m_prefabGetItemElement", getItem);
				set(c, "m_prefabGachaInfoElement", info);
				set(c, "m_prefabCollectionElement", collection);
				set(c, "m_charaViewRender", child(root, "CharaView").AddComponent<CharaViewRender>());
				set(c, "m_londingView", child(root, "Loading"));
				set(c, "m_playRequestWaitView", child(root, "PlayWait"));
				set(c, "m_bonusRequestWaitView", child(root, "BonusWait"));
				child(root, "Back").AddComponent<WLSimpleReturn>().m_owner = root;

				DressUpGachaTopControl top = baseView<DressUpGachaTopControl>(root, "Top", star);
				set(c, "m_topView", top.gameObject);
				GameObject title = child(top.gameObject, "WindowTitle");
				GachaTitleBGContorl tc = title.AddComponent<GachaTitleBGContorl>();
				set(tc, "m_owner", root);
				set(tc, "m_label", label(title, "Label"));
				GameObject main = child(top.gameObject, "MainBanner");
				UITexture mt = main.AddComponent<UITexture>();
				mt.width = 200;
				mt.height = 100;
				GachaBannerControl mb = main.AddComponent<GachaBannerControl>();
				mb.m_owner = root;
				mb.m_typeName = "MainBanner";
				set(mb, "m_uiTexture", mt);
				UITexture current = child(top.gameObject, "CurrentBanner").AddComponent<UITexture>();
				GameObject bl = child(top.gameObject, "BannerList");
				child(bl, "Grid").AddComponent<UIGrid>();
				GachaPopupBannerList pbl = bl.AddComponent<GachaPopupBannerList>();
				pbl.m_owner = root;
				pbl.m_gachaCurrentBannerTex = current;
				playButton(root, top.gameObject);

				DressUpGachaPrizeListControl lc = baseView<DressUpGachaPrizeListControl>(root, "Lineup", star);
				set(c, "m_lineupView", lc.gameObject);
				prizeList(lc.gameObject, "PrizeList", root);

				DressUpGachaResultControl rc = baseView<DressUpGachaResultControl>(root, "PlayResult", star);
				set(c, "m_playResultView", rc.gameObject);
				GameObject items = child(rc.gameObject, "GetItems");
				child(items, "Grid").AddComponent<UIGrid>();
				set(rc, "m_getItemList", items.AddComponent<GachaGetItemList>());
				GameObject random = child(rc.gameObject, "Random");
				GachaRandomBannerControl rbc = random.AddComponent<GachaRandomBannerControl>();
				set(rbc, "m_recommendedLabel", label(random, "Recommend"));
				set(rbc, "m_gachaNameLabel", label(random, "Name"));
				GachaBannerControl rb = random.AddComponent<GachaBannerControl>();
				rb.m_owner = root;
				set(rbc, "m_bannerControl", rb);
				set(rbc, "m_gachaInfo", random.AddComponent<GachaInfoElement>());
				set(rc, "m_randomBanner", rbc);
				playButton(root, rc.gameObject);

				DressUpGachaBonusGetItemResultControl bc = baseView<DressUpGachaBonusGetItemResultControl>(root, "BonusResult", star);
				set(c, "m_bonusResultView", bc.gameObject);
				GameObject bitems = child(bc.gameObject, "GetItems");
				child(bitems, "Grid").AddComponent<UIGrid>();
				set(bc, "m_getItemList", bitems.AddComponent<GachaGetItemList>());

				DressUpGachaOtherGachaListControl oc = baseView<DressUpGachaOtherGachaListControl>(root, "Other", star);
				set(c, "m_otherGachaListView", oc.gameObject);
				GameObject il = child(oc.gameObject, "InfoList");
				child(il, "Grid").AddComponent<UIGrid>();
				set(oc, "m_infoBannerList", il.AddComponent<GachaInfoBannerList>());
			}
		}
	}
}

// The item (lottery) gacha and the dress-up gacha against the game server stand-in: the windows open as exclusive
// layers with their prefab SimpleGachaWindow, ItemGachaManager loads and plays through SendMessage/RecvMessage, and the
// tests tap the window's buttons.
using System;
using System.Threading;
using ixsavioGacha;
using misaRex;
using UnityEngine;
using util;
using Xunit;

namespace Game.Tests
{
	public class GachaTests : ServerTest
	{
		private GameDataSet m_gds;
		private ItemGachaManager m_man;
		private GameObject m_root;

		public GachaTests()
		{
			m_gds = StartTests.Boot(new StartTests.RecordingMode());
			m_man = (ItemGachaManager)InstanceManager.getInstance().getInstance(INSTANCEID.ITEMGACHA_MANAGER);
			new GameObject("Main Camera").AddComponent<UICamera>();
			new GameObject("UI Root");
			new GameObject("WLResolutionSettings").AddComponent<WLResolutionSettings>();
			EngineHost.Step(1f / 30f);
			((CharacterListManager)InstanceManager.getInstance().getInstance(INSTANCEID.CHARACTER_LIST_MANAGER)).startAutoConnect("test");
			AutoConnect ac = (AutoConnect)InstanceManager.getInstance().getInstance(INSTANCEID.AUTO_CONNECT);
			Assert.True(run(ac.isConnected), "login: " + ac.getLastErrorState());
			m_gds.setGameMode(GameDataSet.GAMEMODE.MAIN, "test");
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

		/// <summary>Opens a window as the game menu does; its prefab opens as the last child of UI Root.</summary>
		private IExclusiveLayer open(bool lottery, int id)
		{
			if (lottery)
				m_gds.openLotteryGachaWindow(id);
			else
				m_gds.openDressUpGachaWindow(id);
			Transform ui = GameObject.Find("UI Root").transform;
			m_root = ui.GetChild(ui.childCount - 1).gameObject;
			Assert.Equal("SimpleGachaWindow(Clone)", m_root.name);
			return m_gds.getExclusiveLayer();
		}

		private GameObject view(string name) { return m_root.transform.Find(name).gameObject; }

		private string text(string path) { return m_root.transform.Find(path).GetComponent<UILabel>().text; }

		private bool showing(string name) { return view(name).activeSelf; }

		private void tap(string path) { GuildFinderTests.click(view(path)); }

		/// <summary>The open dialog (a WLDialogResult under UI Root).</summary>
		private WLDialogResult dialog()
		{
			foreach (WLDialogResult d in GameObject.Find("UI Root").GetComponentsInChildren<WLDialogResult>())
				if (d)
					return d;
			return null;
		}

		private static string message(WLDialogResult d) { return d.transform.Find("Message").GetComponent<UILabel>().text; }

		private static void answer(WLDialogResult d, string button) { GuildFinderTests.click(d.transform.Find(button).gameObject); }

		/// <summary>The play button, then the confirmation's answer.</summary>
		private void play(string button, string answer)
		{
			tap(button);
			WLDialogResult d = dialog();
			Assert.NotNull(d);
			GachaTests.answer(d, answer);
		}

		private ItemGachaManager.PlayState PlayState() { return m_man.getPlayState(ItemGachaManager.GachaType.DRESSUP); }

		/// <summary>How many of the client's items the item window lists under that category (0x1FF dress-up, 0x1nn equipment place nn).</summary>
		private int listed(int category) { return m_gds.m_itemList == null ? 0 : Array.FindAll(m_gds.m_itemList, d => m_gds.isItemInCategory(d, category)).Length; }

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
			// Fitted into the banner's box (320x60) by its aspect: the placeholder is 16x8.
			Assert.Equal(119, main.width);
			Assert.Equal(60, main.height);
			// The picker lists the model banners; the first one becomes the current banner.
			GameObject grid = view("Top/BannerList/Grid");
			UITexture current = view("Top/CurrentBanner").GetComponent<UITexture>();
			Assert.True(run(() => grid.transform.childCount == 2 && current.mainTexture != null));
			Assert.Equal("gacha/101_model0.png", current.mainTexture.name);
		}

		[Fact]
		public void PreviewModelsFollowTheBannerPickAndTheTryOn()
		{
			open(false, 0);
			Transform banners = view("Top/BannerList/Grid").transform;
			Assert.True(run(() => showing("Top") && m_man.isCreatedViewMode() && banners.childCount == 2 && banners.GetChild(1).GetComponent<UITexture>().mainTexture != null));
			CharaViewRender render = m_root.GetComponentInChildren<CharaViewRender>(true);
			elriRix.IXSAVIOPlayerCharacter first = m_man.getCurrentViewModel();
			Assert.Same(first, render.getViewModel());
			// The preview's texture shows what the render draws.
			Assert.True(run(() => view("CharaView/Texture").GetComponent<UITexture>().mainTexture == render.renderTexture && render.renderTexture != null));
			GuildFinderTests.click(banners.GetChild(1).gameObject);
			Assert.True(run(() => render.getViewModel() == m_man.getCurrentViewModel()));
			Assert.NotSame(first, render.getViewModel());
			// On the lineup the player's own model wears what is checked; a second item for the same place displaces the first.
			tap("Top/PrizeListButton");
			GameObject grid = view("Lineup/PrizeList/Grid");
			Assert.True(run(() => render.getViewModel() == m_man.getViewModelMine() && grid.GetComponentsInChildren<GachaPrizeElement>().Length == 7));
			EngineHost.Step(1f / 30f);
			GachaPrizeElement[] rows = grid.GetComponentsInChildren<GachaPrizeElement>();
			GuildFinderTests.click(rows[1].gameObject);
			GuildFinderTests.click(rows[3].gameObject);
			Assert.Equal(new[] { 5004 }, m_man.getViewModelMineEquipPayItemIdList());
			Assert.False(rows[1].Checked);
		}

		[Fact]
		public void PrizeListShowsTheLineupAndTheSelectedText()
		{
			open(false, 0);
			Assert.True(run(() => showing("Top")));
			tap("Top/PrizeListButton");
			Assert.True(showing("Lineup"));
			Assert.False(showing("Top"));
			GameObject grid = view("Lineup/PrizeList/Grid");
			Assert.True(run(() => grid.GetComponentsInChildren<GachaPrizeElement>().Length == 7));
			EngineHost.Step(1f / 30f);
			GachaPrizeElement[] rows = grid.GetComponentsInChildren<GachaPrizeElement>();
			Assert.Equal("さくらのドレス", rows[0].GetComponentInChildren<UILabel>().text);
			// A tap checks the row and reaches the list's labels.
			GuildFinderTests.click(rows[2].gameObject);
			Assert.Equal("春風のくつ", text("Lineup/PrizeList/Name"));
			Assert.Equal("春風のくつ（レア度2）", text("Lineup/PrizeList/Text"));
			Assert.Contains(5003, m_man.getViewModelMineEquipPayItemIdList());
			// Return goes back to the top.
			tap("Lineup/Return");
			Assert.True(showing("Top"));
			Assert.False(showing("Lineup"));
		}

		[Fact]
		public void FreePlayThenTicketPlayWithTheirResults()
		{
			open(false, 0);
			Assert.True(run(() => text("Top/PlayButton/L1") == "ガチャ無料券を使う"));
			play("Top/PlayButton", "Yes");
			Assert.True(run(() => showing("PlayResult")));
			Assert.Single(view("PlayResult/GetItems/Grid").GetComponentsInChildren<GachaGetItemElement>());
			Assert.Equal("銀のスター所持数(1個)", text("PlayResult/Stars/Top"));
			Assert.Equal("アイテム取得状況: 1種類 / 6種類", text("PlayResult/CollectionText"));
			Assert.Equal(GameServer.GachaService.NO_FREE_STATUS, gacha("101").freeStatus);
			// Back on top the button offers the free ticket with its count.
			tap("PlayResult/Return");
			Assert.True(run(() => text("Top/PlayButton/L3") == "あと 1 枚"));
			play("Top/PlayButton", "Yes");
			Assert.True(run(() => showing("PlayResult")));
			Assert.Equal(0, gacha("101").tickets);
			Assert.Equal(2, m_man.getItemGachaDataSet(ItemGachaManager.GachaType.DRESSUP).m_userData.m_silverStarNum);
			Assert.Equal(0, m_server.getAccount().getPaidPoints());
			// Both prizes reach the item window's dress-up list, beside the account's two dress-up pieces.
			Assert.True(run(() => listed(0x1FF) == 4));
			// ...and under their own places (head, body, leg), not under the hands with the account's two swords.
			Assert.Equal(4, listed(0x103) + listed(0x104) + listed(0x105));
			Assert.Equal(2, listed(0x101) + listed(0x102));
		}

		[Fact]
		public void PaidPlayRefusedWithoutPointsThenChargedAfterTheTestGivesPoints()
		{
			GameServer.GachaService.Gacha g = gacha("101");
			g.freeStatus = GameServer.GachaService.NO_FREE_STATUS;
			g.tickets = 0;
			open(false, 0);
			Assert.True(run(() => text("Top/PlayButton/L2").StartsWith("ポイント不足")));
			// The client offers to buy points instead of playing; buying opens the purchase page.
			tap("Top/PlayButton");
			Assert.Equal("EKOポイントが 300 EKOpt足りません。\n購入しますか？", message(dialog()));
			answer(dialog(), "Yes");
			Assert.Equal(ItemGachaManager.PlayState.NONE, PlayState());
			// The 11-play button asks without a check; the server refuses the play.
			play("Top/BulkButton", "Yes");
			Assert.True(run(() => dialog() != null));
			Assert.Equal("ポイント不足のため、ガチャをプレイすることはできませんでした。", message(dialog()));
			answer(dialog(), "Ok");
			Assert.True(run(() => showing("Top")));
			// The test gives points: the 11 plays are charged 300 * 11 - 300 and the result shows what is left.
			m_server.getAccount().setPaidPoints(5000);
			play("Top/BulkButton", "Yes");
			Assert.True(run(() => showing("PlayResult")));
			Assert.Equal(2000, m_server.getAccount().getPaidPoints());
			Assert.True(view("PlayResult/GetItems/Grid").GetComponentsInChildren<GachaGetItemElement>().Length >= 11);
			Assert.Equal("所持ポイント: 2000 EKOpt", text("PlayResult/Point"));
			// More prizes than the 10 free slots: the inventory fills up and the rest wait in the delivery box.
			Assert.Equal(20, m_server.getAccount().items.items.Count);
			Assert.True(GameServer.ShopService.of(m_server).deliveryBox.Count > 2);
		}

		[Fact]
		public void SilverStarBonusPickAndReceipt()
		{
			gacha("101").silverStars = 10;
			open(false, 0);
			Assert.True(run(() => showing("Top") && view("Top/Stars/BonusButton").activeSelf));
			Assert.Equal("あと0個でレアアイテムGET!!", text("Top/Stars/Bottom"));
			tap("Top/Stars/BonusButton");
			WLDialogResult d = dialog();
			GameObject get = d.transform.Find("Get").gameObject;
			Assert.True(run(() => d.GetComponentsInChildren<GachaPrizeElement>().Length == 2 && !get.GetComponent<UIButton>().isEnabled));
			EngineHost.Step(1f / 30f);
			GachaPrizeElement[] rows = d.GetComponentsInChildren<GachaPrizeElement>();
			GuildFinderTests.click(rows[0].gameObject);
			GuildFinderTests.click(rows[1].gameObject);
			// One pick only: the second unchecks the first.
			Assert.False(rows[0].Checked);
			Assert.True(run(() => get.GetComponent<UIButton>().isEnabled));
			GuildFinderTests.click(get);
			Assert.True(run(() => showing("BonusResult")));
			Assert.Equal("花びらの羽（レア度4）", view("BonusResult/GetItems/Grid").GetComponentInChildren<GachaGetItemElement>().m_description);
			Assert.Equal("銀のスター所持数(0個)", text("BonusResult/Stars/Top"));
			Assert.Equal(0, gacha("101").silverStars);
			Assert.Contains("g101_s2", gacha("101").collected);
			Assert.True(run(() => m_gds.m_itemList != null && Array.Exists(m_gds.m_itemList, d => d.getName().ToString() == "花びらの羽")));
		}

		[Fact]
		public void BonusOnStarsTheServerNoLongerHoldsIsRefused()
		{
			gacha("101").silverStars = 10;
			open(false, 0);
			Assert.True(run(() => showing("Top") && view("Top/Stars/BonusButton").activeSelf));
			// The client still believes in its stars: the server checks its own count.
			gacha("101").silverStars = 0;
			tap("Top/Stars/BonusButton");
			WLDialogResult d = dialog();
			Assert.True(run(() => d.GetComponentsInChildren<GachaPrizeElement>().Length == 2));
			EngineHost.Step(1f / 30f);
			GuildFinderTests.click(d.GetComponentsInChildren<GachaPrizeElement>()[0].gameObject);
			Assert.True(run(() => d.transform.Find("Get").GetComponent<UIButton>().isEnabled));
			answer(d, "Get");
			Assert.True(run(() => dialog() != null && dialog() != d));
			Assert.Equal("スター不足のため、ボーナスアイテムの取得ができませんでした。", message(dialog()));
			answer(dialog(), "Ok");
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
			Assert.Equal(new[] { "Collection 000", "Collection 001", "Collection 002", "Collection 003", "Collection 004", "Collection 005" },
				Array.ConvertAll(icons, i => i.name));
			Color grey = new Color(0.5f, 0.5f, 0.5f);
			Func<int, Color> tint = i => icons[i].transform.Find("Texture").GetComponent<UITexture>().color;
			Assert.NotEqual(grey, tint(0));
			Assert.Equal(grey, tint(1));
			Assert.NotEqual(grey, tint(4));
			Assert.Equal("アイテム取得状況: 2種類 / 6種類", text("Top/CollectionText"));
			// 10 per row (clip 400 / cell 40): one row of 40.
			Assert.Equal(40f, view("Top/Collection").GetComponent<UIPanel>().baseClipRegion.w);
		}

		[Fact]
		public void OtherGachaListJumpsToTheChosenGacha()
		{
			IExclusiveLayer first = open(false, 0);
			Assert.True(run(() => showing("Top")));
			tap("Top/OtherButton");
			Assert.True(showing("Other"));
			GameObject grid = view("Other/InfoList/Grid");
			Assert.True(run(() => grid.GetComponentsInChildren<GachaInfoElement>().Length == 3));
			EngineHost.Step(1f / 30f);
			GachaInfoElement[] items = grid.GetComponentsInChildren<GachaInfoElement>();
			Assert.Equal(new[] { "102", "free_ticket_0", "free_ticket_1" }, Array.ConvertAll(items, i => i.m_gachaId));
			Assert.EndsWith("まで!", items[0].transform.Find("Expire").GetComponent<UILabel>().text);
			// The jump goes through GameDataSet.openLotteryGachaWindow: that window takes the place of this one.
			GuildFinderTests.click(items[2].gameObject);
			Assert.IsType<CLotteryGachaWindow>(m_gds.getExclusiveLayer());
			Assert.Equal(GameDataSet.CTRLMODE_LOTTERY_GACHA_WINDOW, m_gds.getControlMode());
			Assert.False(first.isOpenLayer());
			Assert.True(run(() => m_man.getLoadState(ItemGachaManager.GachaType.LOTTERY) == ItemGachaManager.LoadState.LOADED));
			Assert.Equal("free_ticket_1", m_man.getItemGachaDataSet(ItemGachaManager.GachaType.LOTTERY).m_gachaId);
			m_root = GameObject.Find("UI Root/SimpleGachaWindow(Clone)");
			Assert.True(run(() => text("Top/WindowTitle/Label") == "レア宝具召喚"));
		}

		[Fact]
		public void LotteryPlaysTheStonesAndRecommendsAGacha()
		{
			// The first gacha opened: its own load brings the other gachas' list.
			open(true, 0);
			Assert.True(run(() => showing("Top")));
			tap("Top/OtherButton");
			GameObject grid = view("Other/InfoList/Grid");
			Assert.True(run(() => grid.GetComponentsInChildren<GachaInfoElement>().Length == 3));
			EngineHost.Step(1f / 30f);
			Assert.Equal(new[] { "101", "102", "free_ticket_1" }, Array.ConvertAll(grid.GetComponentsInChildren<GachaInfoElement>(), i => i.m_gachaId));
			tap("Other/Return");
			Assert.True(run(() => text("Top/WindowTitle/Label") == "宝具召喚"));
			Assert.False(view("Top/Gift").activeSelf);
			Assert.True(run(() => text("Top/PlayButton/L1") == "宝具召喚[3回]"));
			Assert.Equal("あと3回可能", text("Top/PlayButton/L2"));
			play("Top/PlayButton", "Yes");
			Assert.True(run(() => showing("PlayResult")));
			Assert.Equal(3, view("PlayResult/GetItems/Grid").GetComponentsInChildren<GachaGetItemElement>().Length);
			Assert.Equal(0, gacha("free_ticket_0").tickets);
			// The swords go to the right hand's list, the shields to the left hand's, beside the account's two swords.
			Assert.True(run(() => listed(0x101) + listed(0x102) == 5));
			Assert.True(view("PlayResult/Random").activeSelf);
			Assert.Equal("おすすめガチャ！", text("PlayResult/Random/Recommend"));
			// No stones left: the play button says so instead of asking.
			tap("PlayResult/Return");
			Assert.True(run(() => text("Top/PlayButton/L2") == "あと0回可能"));
			tap("Top/PlayButton");
			Assert.Equal("宝具召喚石がありません。", message(dialog()));
		}

		[Fact]
		public void RulesPageOpensTheServersUrl()
		{
			open(false, 0);
			Assert.True(run(() => showing("Top")));
			EngineHost.OpenedUrls.Clear();
			tap("Top/SiteButton");
			Assert.Contains(EngineHost.OpenedUrls, u => u.EndsWith(":" + m_server.getPort() + "/gacha/101/rule"));
		}

		[Fact]
		public void ReturnEndsTheLayerAndAReopenedWindowFillsTheTopFromTheCache()
		{
			IExclusiveLayer w = open(false, 0);
			Assert.True(run(() => showing("Top")));
			GameObject closed = m_root;
			tap("Back");
			Assert.Null(m_gds.getExclusiveLayer());
			Assert.False(w.isOpenLayer());
			Assert.False(closed);
			// Loaded and cached: the new window starts on TOP and still fills it.
			open(false, 0);
			Assert.Equal(ItemGachaManager.LoadState.LOADED, m_man.getLoadState(ItemGachaManager.GachaType.DRESSUP));
			EngineHost.Step(1f / 30f);
			Assert.True(showing("Top"));
			Assert.Equal("春のおしゃれガチャ", text("Top/Title"));
		}

		[Fact]
		public void UnknownGachaShowsTheLoadErrorAndCloses()
		{
			IExclusiveLayer w = open(false, 999);
			Assert.True(run(() => dialog() != null));
			Assert.True(showing("Loading"));
			Assert.StartsWith("ガチャデータの読み込みができませんでした。", message(dialog()));
			answer(dialog(), "Ok");
			Assert.True(run(() => m_gds.getExclusiveLayer() == null));
			Assert.False(w.isOpenLayer());
			Assert.Equal(ItemGachaManager.LoadState.NONE, m_man.getLoadState(ItemGachaManager.GachaType.DRESSUP));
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
	}
}

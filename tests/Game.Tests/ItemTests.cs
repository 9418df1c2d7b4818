// The item window and the item dialogs against the game server stand-in: the window opens as an exclusive layer the way
// the game menu (openItemWindow(0)) and the shortcut bar (openItemWindow(7)) open it, is driven by keys and taps, and
// its commands go out through SendMessage; the stand-in changes its inventory and the sync notifies come back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using drawLib;
using misaRex;
using UnityEngine;
using util;
using Xunit;

namespace Game.Tests
{
	public class ItemTests : ServerTest
	{
		internal readonly GameDataSet m_gds;
		private readonly GameServer.ItemService m_inv;

		public ItemTests()
		{
			m_inv = m_server.getAccount().items;
			m_gds = StartTests.Boot(new StartTests.RecordingMode());
			Screen.SetResolution(480, 800, false);
			miveVan.ResolutionSetting.RotateScreenCheck();
			GuiManager.instance();
			EngineHost.Step(1f / 30f);
			((CharacterListManager)InstanceManager.getInstance().getInstance(INSTANCEID.CHARACTER_LIST_MANAGER)).startAutoConnect("test");
			AutoConnect ac = (AutoConnect)InstanceManager.getInstance().getInstance(INSTANCEID.AUTO_CONNECT);
			Assert.True(run(ac.isConnected), "login: " + ac.getLastErrorState());
			m_gds.setGameMode(GameDataSet.GAMEMODE.MAIN, "test");
			// The game main with the list its mode asks for on entry: no list answer is still on its way when a test starts.
			Assert.True(run(() => m_gds.m_MainUI != null && m_gds.m_itemList != null), "game main");
		}


		// Runs frames (the auto-connect pumps the transport, GameMain the dispatcher and the layer) until done or the time is up.
		internal bool run(Func<bool> done, double seconds = 5)
		{
			AutoConnect ac = (AutoConnect)InstanceManager.getInstance().getInstance(INSTANCEID.AUTO_CONNECT);
			for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(5))
			{
				ac.proceed();
				EngineHost.Step(1f / 30f);
				if (done())
					return true;
			}
			return false;
		}

		internal void key(KeyCode k)
		{
			EngineHost.SetKey(k, true);
			EngineHost.Step(1f / 30f);
			EngineHost.SetKey(k, false);
			EngineHost.Step(1f / 30f);
		}

		private void down(int n) { for (int i = 0; i < n; i++) key(KeyCode.Alpha0); }

		private List<string> texts()
		{
			EngineHost.Step(1f / 30f);
			return EngineHost.DrawList.FindAll(c => c.kind == "text").ConvertAll(c => c.text);
		}

		internal bool shows(string text) { return texts().Exists(t => t != null && t.Contains(text)); }

		// Asserts that text is on the screen now (a dialog may wrap it over lines), naming what is there when it is not.
		internal void seen(string text)
		{
			List<string> now = texts();
			Assert.True(string.Join("", now).Contains(text), text + " not in: " + string.Join(" | ", now));
		}

		internal ItemDataSet item(string name) { return Array.Find(m_gds.m_itemList, d => d.getName().ToString() == name); }

		private GameServer.ItemService.Item served(string name)
		{
			lock (m_server.getAccount()) return m_inv.items.Find(i => i.name == name);
		}

		// Asks the stand-in for the item list again and waits for its answer, as the server's list update comes.
		private void relist()
		{
			ItemDataSet[] was = m_gds.m_itemList;
			((SendMessage)InstanceManager.getInstance().getInstance(INSTANCEID.SENDMESSAGE)).clientItemListRequest();
			Assert.True(run(() => m_gds.m_itemList != was), "item list");
		}

		// Opens the window with the game menu's item button and waits for the stand-in's list.
		internal void open()
		{
			tap(miveVan.LayoutObject.VirtualScrWidth - 210, 12);
			Assert.True(run(() => m_gds.m_itemList != null), "item list");
			Assert.Same(m_gds.m_itemWindow, m_gds.getExclusiveLayer());
		}

		// Categories of the first menu: potion, normal, useful, dress-up, then right hand .. ring.
		internal void openCategory(int row) { down(row); key(KeyCode.Return); }

		// In a list: the row, then the command of the item's menu.
		internal void command(int row, int commandRow) { down(row); key(KeyCode.Return); down(commandRow); key(KeyCode.Return); }

		[Fact]
		public void BrowseCategoriesAndTheirList()
		{
			open();
			Assert.True(shows("回復薬") && shows("右手"), "category rows");
			openCategory(4);
			seen("[右手]");
			Assert.True(shows("ショートソード") && shows("グレートソード"), "right-hand items");
			Assert.False(shows("ポーション"));
			key(KeyCode.F1);
			seen("回復薬");
		}

		[Fact]
		public void EquipThenUnequip()
		{
			open();
			openCategory(4);
			command(0, 0);
			seen("装備しますか？");
			key(KeyCode.Return);
			Assert.True(run(() => item("ショートソード").nEquipPoint == GameDataSet.ITEM_EQUIP_SLOT_RIGHTHAND), "equipped");
			Assert.Equal(1, served("ショートソード").equipPoint);
			key(KeyCode.Return);
			seen("ショートソードを外しますか？");
			key(KeyCode.Return);
			Assert.True(run(() => item("ショートソード").nEquipPoint == 0), "unequipped");
		}

		[Fact]
		public void EquippingWhatTheLevelForbidsShowsWhyAndReturnsToTheCommands()
		{
			open();
			openCategory(4);
			command(1, 0);
			seen("グレートソードは装備できません");
			key(KeyCode.Return);
			seen("詳細");
			Assert.Equal(0, served("グレートソード").equipPoint);
		}

		internal void tap(float x, float y)
		{
			EngineHost.SetMouse(x, Screen.height - y, true);
			EngineHost.Step(1f / 30f);
			EngineHost.SetMouse(x, Screen.height - y, false);
			EngineHost.Step(1f / 30f);
		}

		[Fact]
		public void UseAPotionSendsTheUseAndClosesTheWindow()
		{
			open();
			openCategory(0);
			command(0, 0);
			seen("使用しますか？");
			key(KeyCode.Return);
			Assert.True(run(() => item("ポーション").nStackCnt == 4), "one potion used");
			Assert.Null(m_gds.getExclusiveLayer());
		}

		[Fact]
		public void UsingAnItemWhoseLevelLimitForbidsItSendsNothingAndSaysWhy()
		{
			open();
			openCategory(0);
			command(2, 0);
			seen("使用しますか？");
			key(KeyCode.Return);
			Assert.Null(m_gds.getExclusiveLayer());
			seen("エリクサーは今のキャラクターでは使えません");
			Assert.False(run(() => served("エリクサー") == null, 0.5), "no use reached the stand-in");
			Assert.NotNull(served("エリクサー"));
			Assert.NotNull(item("エリクサー"));
		}

		[Fact]
		public void DropAskedQuantityOfAStack()
		{
			open();
			openCategory(0);
			command(0, 1);
			key(KeyCode.UpArrow);
			key(KeyCode.UpArrow);
			key(KeyCode.Return);
			seen("ポーション x3を捨てますか？");
			key(KeyCode.Return);
			Assert.True(run(() => item("ポーション").nStackCnt == 2), "three of five dropped");
			Assert.Null(m_gds.getExclusiveLayer());
		}

		[Fact]
		public void BoostListFromTheShortcutUsesTheCheckedItemsAtOnce()
		{
			m_gds.openItemWindow(7);
			Assert.True(run(() => m_gds.m_itemList != null && shows("ブーストの実")), "boost list");
			tap(100, 95);
			relist();		// a list update after the tap keeps the check
			key(KeyCode.Return);
			seen("使用しますか？");
			key(KeyCode.Return);
			Assert.True(run(() => item("ブーストの実").nStackCnt == 1), "boost used");
			Assert.Null(m_gds.getExclusiveLayer());
		}

		[Fact]
		public void DressUpCombineThenSeparate()
		{
			open();
			openCategory(3);
			Assert.True(shows("レザーアーマー") && shows("ドレスローブ"));
			command(0, 0);
			seen("ドレスローブ");
			key(KeyCode.Return);
			key(KeyCode.Return);
			seen("レザーアーマーをドレスローブとドレス");
			key(KeyCode.LeftArrow);
			key(KeyCode.Return);
			Assert.True(run(() => item("レザーアーマー").getDressUpItemName().ToString() == "ドレスローブ"), "combined");
			Assert.Null(item("ドレスローブ"));
			Assert.Equal(2, m_gds.getItemDressUpCompKitCountTotal());
			seen("レザーアーマーをドレスローブにドレスアップ！");
			key(KeyCode.Return);
			openCategory(3);
			command(0, 0);
			seen("ドレスアップしますか？");
			key(KeyCode.LeftArrow);
			key(KeyCode.Return);
			Assert.True(run(() => item("ドレスローブ") != null), "separated");
			Assert.Equal("", item("レザーアーマー").getDressUpItemName().ToString());
			Assert.Null(served("セパレート輝石"));
		}

		[Fact]
		public void ExchangeATicket()
		{
			open();
			openCategory(1);
			command(0, 2);
			seen("交換チケットを交換しますか？");
			key(KeyCode.LeftArrow);
			key(KeyCode.Return);
			Assert.True(run(() => Array.Exists(m_gds.m_itemList, d => d.nItemSrcId == 502)), "exchanged");
			seen("交換品502に交換しました");
		}

		[Fact]
		public void DetailsShowTheItemTexts()
		{
			open();
			openCategory(4);
			command(1, 2);
			List<string> t = texts();
			Assert.Contains(t, x => x.Contains("グレートソード"));
			Assert.Contains(t, x => x.Contains("重い剣"));
			Assert.Contains(t, x => x.Contains("60"));
		}

		[Fact]
		public void RegisterAListedItemOnTheShortcutBar()
		{
			open();
			openCategory(0);
			Assert.Null(m_gds.m_MainUI.m_shortcutManager2.getShortcutItem(101));
			seen("ポーション");
			tap(112, 577);
			int[] pos = m_gds.m_MainUI.m_shortcutManager2.getShortcutItem(101);
			Assert.Equal(new[] { 0, 0 }, pos);
		}

		[Fact]
		public void NameColoursComeFromTheTableAndFallBackToTheFirstPair()
		{
			Assert.Equal(drawLib.Graphics.getColorOfRGB(255, 0, 0), DrawNameColorUtility.getColor(DrawNameColorUtility.INDEX_COLOR_MONSTER_HATE));
			Assert.Equal(drawLib.Graphics.getColorOfRGB(128, 0, 0), DrawNameColorUtility.getShadowColor(DrawNameColorUtility.INDEX_COLOR_MONSTER_HATE_OTHER));
			Assert.Equal(DrawNameColorUtility.getColor(DrawNameColorUtility.INDEX_COLOR_PC_NORMAL), DrawNameColorUtility.getColor(24));
			Assert.Equal(DrawNameColorUtility.getShadowColor(0), DrawNameColorUtility.getShadowColor(-1));
		}

		// The list dialog as a shop/storage window owns it: Proceed, keyTouchDecido and Draw each frame.
		private int m_decision = -1;

		private UI_ItemListDialog listDialog(int mode, ItemDataSet[] items, ItemDataSet[] storage, int storageSlots)
		{
			relist();
			UI_ItemListDialog d = new UI_ItemListDialog();
			d.Clear();
			d.setListMode(mode, items, storage, storageSlots);
			d.Open();
			frame(d);
			return d;
		}

		private void frame(UI_ItemListDialog d)
		{
			EngineHost.Step(1f / 30f);
			d.Proceed(1f, false);
			int r = d.keyTouchDecido(m_gds.m_multiKeyInput);
			if (r >= 0) m_decision = r;
			d.Draw(new drawLib.Graphics(), 10);
		}

		private void dialogTap(UI_ItemListDialog d, float x, float y)
		{
			EngineHost.SetMouse(x, Screen.height - y, true);
			frame(d);
			EngineHost.SetMouse(x, Screen.height - y, false);
			frame(d);
		}

		private void dialogKey(UI_ItemListDialog d, KeyCode k)
		{
			EngineHost.SetKey(k, true);
			frame(d);
			EngineHost.SetKey(k, false);
			frame(d);
		}

		private string dialogTexts(UI_ItemListDialog d)
		{
			frame(d);
			return string.Join("", EngineHost.DrawList.FindAll(c => c.kind == "text").ConvertAll(c => c.text));
		}

		// Row n of the list, then the decide button, then the picker moved down n times (down from 1 wraps to the limit).
		private void pick(UI_ItemListDialog d, int row, int downs)
		{
			dialogTap(d, 140, 120 + row * 56);
			dialogTap(d, 240, 670);
			for (int i = 0; i < downs; i++) dialogKey(d, KeyCode.DownArrow);
			dialogKey(d, KeyCode.Return);
		}

		private static ItemDataSet vendorItem(int src, string name, int category, int maxStack, int price)
		{
			return new ItemDataSet { nItemSrcId = src, stName = new wrap.String(name), nCategory = category, nMaxStackCnt = maxStack, nBuyPrice = price, lItemId = -1 };
		}

		[Fact]
		public void BuyIsCappedByTheStackRoomAndRefusedWithAFullBag()
		{
			lock (m_server.getAccount()) m_inv.slotMax = m_inv.items.Count;
			ItemDataSet[] vendor = { vendorItem(101, "ポーション", GameDataSet.ITEM_CATEGORY_USE, 99, 30), vendorItem(203, "ロングソード", GameDataSet.ITEM_CATEGORY_EQUIP, 1, 500) };
			UI_ItemListDialog d = listDialog(UI_ItemListDialog.LIST_MODE_BUY, vendor, null, 0);
			pick(d, 0, 1);
			string text = dialogTexts(d);
			Assert.Contains("ポーション 94個", text);
			Assert.Contains("合計金額: 2820", text);
			dialogKey(d, KeyCode.Return);
			Assert.Equal(2, m_decision);
			Assert.Equal(94, d.getSelectNum());
			dialogTap(d, 400, 20);
			d.changeDispMode(UI_ItemListDialog.DISP_MODE_ITEM_LIST);
			dialogTap(d, 140, 120 + 56);
			dialogTap(d, 240, 670);
			Assert.Contains("持ち物がいっぱいで受け取れません", dialogTexts(d));
		}

		[Fact]
		public void SellOffersAllThatIsHeldAtTheSellPrice()
		{
			UI_ItemListDialog d = listDialog(UI_ItemListDialog.LIST_MODE_SELL, null, null, 0);
			pick(d, 0, 1);
			string text = dialogTexts(d);
			Assert.Contains("ポーション 5個", text);
			Assert.Contains("売却額: 25", text);
			dialogKey(d, KeyCode.Return);
			Assert.Equal(2, m_decision);
			Assert.Equal(5, d.getSelectNum());
		}

		[Fact]
		public void StoringIsCappedByTheRoomLeftOnTheStoredStack()
		{
			ItemDataSet stored = vendorItem(101, "ポーション", GameDataSet.ITEM_CATEGORY_USE, 99, 0);
			stored.nStackCnt = 97;
			UI_ItemListDialog d = listDialog(UI_ItemListDialog.LIST_MODE_STORAGE_IN, null, new[] { stored }, 10);
			pick(d, 0, 1);
			dialogKey(d, KeyCode.Return);
			Assert.Equal(2, m_decision);
			Assert.Equal(2, d.getSelectNum());
		}
	}
}

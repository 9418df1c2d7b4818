// The windows that the item window hands off to (item vendor, delivery box, paid-item vendor, repair), reached through
// the item window's own buttons and rows and answered by the game server stand-in; the set-up and helpers are ItemTests'.
using System;
using misaRex;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ItemShopTests : IDisposable
	{
		private readonly ItemTests t = new ItemTests();

		public void Dispose() { t.Dispose(); }

		// The list dialog's row n, its decide button, then the number picker's decision.
		private void pick(int row)
		{
			t.tap(140, 128 + row * 56);
			t.tap(240, 670);
			t.key(KeyCode.Return);
		}

		// The item window's 回復薬 list, then its shop button: the item vendor.
		private void openVendor()
		{
			t.open();
			t.openCategory(0);
			t.tap(410, 40);
			Assert.True(t.run(() => t.shows("ロングソード")), "vendor goods");
		}

		[Fact]
		public void ShopButtonOpensTheVendorThatSellsAndBuys()
		{
			openVendor();
			t.seen("所持金: 1000ロンド");
			pick(0);
			t.key(KeyCode.Return);
			Assert.True(t.run(() => t.item("ポーション").nStackCnt == 6), "bought");
			t.seen("ポーションを1個買いました");
			t.seen("所持金: 970ロンド");
			t.key(KeyCode.Return);
			t.tap(330, 72);
			pick(0);
			t.key(KeyCode.Return);
			Assert.True(t.run(() => t.item("ポーション").nStackCnt == 5), "sold");
			t.seen("所持金: 975ロンド");
			// OK of the result message lies over the sixth row: the list stays, ポーション (row 0) still selected
			t.tap(240, 407);
			Assert.Equal(100f, EngineHost.DrawList.Find(c => c.name == "SHOP_ITEM_BACKGROUND").y);
		}

		[Fact]
		public void BackFromTheItemViewTheListHasNoDecideButton()
		{
			openVendor();
			t.tap(140, 128);
			t.seen("HPを回復する");
			t.tap(350, 20);
			Assert.True(t.run(() => !t.shows("HPを回復する")), "list view");
			// where the item view's decide button was: no number picker opens
			t.tap(240, 670);
			Assert.False(t.shows("個数を選んでください"));
		}

		[Fact]
		public void DeliveryRowOpensTheBoxAndTakingMovesTheItemToTheInventory()
		{
			t.open();
			t.openCategory(12);
			Assert.True(t.run(() => t.shows("記念の指輪")), "box items");
			t.tap(140, 128 + 56);
			t.tap(240, 670);
			t.seen("記念の指輪を1個受け取りますか？");
			t.key(KeyCode.Return);
			Assert.True(t.run(() => t.item("記念の指輪") != null), "taken");
			t.seen("記念の指輪を受け取りました");
			Assert.Single(GameServer.ShopService.of(t.m_server).deliveryBox);
		}

		[Fact]
		public void StonesFromTheShopPromptAreBoughtOnlyWithPaidPoints()
		{
			GameServer.Account account = t.m_server.getAccount();
			t.open();
			t.openCategory(2);
			t.command(0, 0);
			t.key(KeyCode.UpArrow);
			t.key(KeyCode.UpArrow);
			t.key(KeyCode.Return);
			t.key(KeyCode.Return);
			Assert.True(t.run(() => t.item("コンプライ輝石") == null), "all three kits dropped");
			t.open();
			t.openCategory(3);
			t.command(0, 0);
			t.key(KeyCode.Return);
			t.key(KeyCode.Return);
			t.seen("アイテム屋で購入しますか？");
			t.key(KeyCode.LeftArrow);
			t.key(KeyCode.Return);
			Assert.True(t.run(() => t.shows("コンプライ輝石")), "stone vendor");
			pick(0);
			Assert.True(t.run(() => t.shows("EKOポイントが足りません")), "refused");
			Assert.Null(t.item("コンプライ輝石"));
			t.key(KeyCode.Return);
			account.setPaidPoints(300);
			pick(0);
			Assert.True(t.run(() => t.item("コンプライ輝石") != null), "bought");
			Assert.Equal(200, account.getPaidPoints());
			t.key(KeyCode.Return);
			t.tap(350, 20);
			Assert.True(t.run(() => t.m_gds.getExclusiveLayer() == t.m_gds.m_itemWindow), "back to the item window");
			t.key(KeyCode.Return);
			t.key(KeyCode.LeftArrow);
			t.key(KeyCode.Return);
			Assert.True(t.run(() => t.item("レザーアーマー").getDressUpItemName().ToString() == "ドレスローブ"), "combined");
		}

		[Fact]
		public void RepairShowsTheCostAndRepairsTheItem()
		{
			t.open();
			t.openCategory(4);
			t.command(0, 3);
			Assert.True(t.run(() => t.shows("修理費: 50ロンド")), "cost");
			t.key(KeyCode.Return);
			Assert.True(t.run(() => t.item("ショートソード").getDurability() == 50), "repaired");
			t.seen("ショートソードを修理しました (修理費 50ロンド)");
			t.key(KeyCode.Return);
			Assert.Same(t.m_gds.m_itemWindow, t.m_gds.getExclusiveLayer());
		}
	}
}

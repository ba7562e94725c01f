/*
 * Exercises the rune screen from the town through taps on a server-backed session. Each test
 * reaches the shop tab through Runes and buys coin boxes with Buy. It then drives the info,
 * inventory, enchant or mix view and checks the client's rune data, coin and labels against table
 * rows. The helpers read inventory rows by index from UIRuneInven's scroll list, so the tests rely
 * on that list's order after each refresh.
 */
using System.Linq;
using StubServer;
using UnityEngine;
using Xunit;
using static TestGame;

// The rune screen's jobs, started by taps from the town. Runes come from the rune shop's coin box.
public class RuneTests
{
	/// <summary>
	/// Only valid while a UIRuneInven is up; the index is the row's place in its scroll list.
	/// </summary>
	static UIRuneInvenListItem Item(int i) { return (UIRuneInvenListItem)Find<UIRuneInven>().scrInven.GetItem(i); }
	/// <summary>
	/// An enchant can change _TableIndex, so the row must be read again after one.
	/// </summary>
	static ItemTableRow Row(WebRuneData r) { return TableManager._ITEM.GetRow(r._TableIndex); }
	static string Name(WebRuneData r) { return M2String.ToName_SingleLine(Row(r)); }

	/// <summary>The rune screen from the town on its shop tab.</summary>
	static ScreenRune Runes()
	{
		// Every test starts here, so each begins on the shop tab.
		Tap(Find<ScreenTown>().btnRune);
		var screen = Find<ScreenRune>();
		Tap(screen.btnRuneShop);
		return screen;
	}

	/// <summary>n coin boxes bought in the shop tab, each opening tapped away.</summary>
	static ScreenRune Buy(ScreenRune screen, int n)
	{
		// With n of 0 nothing is bought; the bare Tap() dismisses each box's opening before the
		// next purchase.
		for (int i = 0; i < n; i++) {
			Tap(screen.mainRuneShop.btnOpenBox1);
			Tap();
		}
		return screen;
	}

	[Fact]
	public void InfoShowsTheHerosRuneSlotsAndATapOnOneUnequipsIt()
	{
		using (GameServer server = TestGame.Town()) {
			ScreenRune screen = Buy(Runes(), 1);
			Tap(screen.btnRuneInfo);
			var info = Find<UIRuneInfo>();
			Assert.Equal(M2String.ToName(TableManager._CARD.GetRow(WebCardData._HeroCard._TableIndex)), info.txtHeroName.Text);
			// The row is selected first; the rune is read from it afterwards.
			Tap(Item(0).imgBG);
			WebRuneData rune = Item(0)._RuneData;
			Tap(Find<UIRuneInven>().btnEquip);

			// The first child of trEquipPosition is taken as the slot the equipped rune lands in,
			// which the next assert confirms.
			UIRuneSlot slot = info.trEquipPosition.GetChild(0).GetComponent<UIRuneSlot>();
			Assert.Same(rune, slot._RuneData);
			// The label is "+" followed by the row's m_Enchant, so an m_Enchant of 3 shows "+3".
			Assert.Equal("+" + Row(rune).m_Enchant, slot.txtEnchant.Text);
			Assert.Equal(M2String.To(Row(rune)), info.txtStat.Text);
			// Tapping the frame unequips the rune: it goes back to INVEN, the slot empties and the
			// stat text clears.
			Tap(slot.btnFrame);
			Assert.Equal(WebRuneData.eLocation.INVEN, rune._Location);
			Assert.Null(slot._RuneData);
			Assert.Equal("", info.txtStat.Text);
		}
	}

	[Fact]
	public void InventoryEquipsUnequipsAndSellsARuneForItsCoin()
	{
		using (GameServer server = TestGame.Town()) {
			Tap(Buy(Runes(), 1).btnRuneInfo);
			var inven = Find<UIRuneInven>();
			int count = inven.scrInven.Count;
			Tap(Item(0).imgBG);
			WebRuneData rune = Item(0)._RuneData;
			Assert.Equal(Name(rune), inven.txtSelectName.Text);
			Tap(inven.btnEquip);
			Assert.True(rune._IsEquip);
			Assert.Equal(M2String.To("TXT_UI_EQUIPMENT"), Item(0).txtState.Text);

			Tap(Item(0).imgBG);
			Tap(inven.btnUnEquip);
			Assert.Equal(WebRuneData.eLocation.INVEN, rune._Location);
			Assert.Equal("", Item(0).txtState.Text);

			long coin = M2Web_User._Coin;
			Tap(Item(0).imgBG);
			Tap(inven.btnSell);
			// The price is formatted with N0 under the current culture, so 1500 reads "1,500" in
			// en-US.
			Assert.Contains(Row(rune).m_Sell.ToString("N0"), UIMessagePopup.instance.txtMessage.Text);
			Tap(UIMessagePopup.instance.btnYes);
			Assert.Equal(coin + Row(rune).m_Sell, M2Web_User._Coin);
			Assert.DoesNotContain(rune, WebRuneData._Datas.Values);
			Assert.Equal(count - 1, inven.scrInven.Count);
			// The counter reads "held/max" after the sale.
			Assert.Equal(count - 1 + "/" + M2Web_User._RuneInvenMax, inven.txtInvenCount.Text);
		}
	}

	[Fact]
	public void ShopBoxOpensARuneIntoTheInventoryAndIsRefusedWithoutTheCoin()
	{
		using (GameServer server = TestGame.Town()) {
			ScreenRune screen = Runes();
			UIRuneShop shop = screen.mainRuneShop;
			// Coin is compared against the price of the billing row RUNE_BOX_1_DIA.
			long coin = M2Web_User._Coin, price = TableManager._BILLING.GetRow((int)BILLING_INDEX.RUNE_BOX_1_DIA).m_Price;
			// This snapshot lets the new rune be found as the one missing from it. Single fails if
			// no rune or more than one appears.
			var held = WebRuneData._Datas.Values.ToList();
			Tap(shop.btnOpenBox1);
			WebRuneData got = WebRuneData._Datas.Values.Single(r => !held.Contains(r));
			var open = Find<DirectionRuneOpen>();
			Assert.Equal(Name(got), open.txtName.Text);
			Assert.Equal(coin - price, M2Web_User._Coin);
			Tap();
			Assert.False(open.gameObject.activeSelf);
			Tap(screen.btnRuneInfo);
			Assert.Contains(got, Enumerable.Range(0, Find<UIRuneInven>().scrInven.Count).Select(i => Item(i)._RuneData));
			Tap(screen.btnRuneShop);

			// Integer division buys as many boxes as the coin allows. With a coin of 2500 and a
			// price of 1000, two boxes leave 500, which is below the price.
			Buy(screen, (int)(M2Web_User._Coin / price));
			Assert.True(M2Web_User._Coin < price);
			int count = WebRuneData._Count;
			Tap(shop.btnOpenBox1);
			Assert.Equal(TableManager._MESSAGEBOX.GetRow("MSG_NOT_ENOUGH_GOLD").m_MessageJp, UIMessageBox.instance.txtMessage.Text);
			Assert.Equal(count, WebRuneData._Count);
		}
	}

	// Coin, then Kina set by the test on the server's member: each try's direction shows the outcome the server
	// reported, which the game keeps as the rune's new table row (its EnchantNext) or its old one.
	[Fact]
	public void EnchantWithCoinAndKinaShowsTheOutcomeAndGoesBack()
	{
		using (GameServer server = TestGame.Town()) {
			Tap(Buy(Runes(), 2).btnRuneEnchant);
			var enchant = Find<UIRuneEnchant>();
			// Two passes, rune 0 with coin and rune 1 with Kina, which is why two boxes are
			// bought.
			foreach (var (i, kina) in new[] { (0, false), (1, true) }) {
				Tap(Item(i).imgBG);
				WebRuneData rune = Item(i)._RuneData;
				ItemTableRow row = Row(rune);
				long coin = M2Web_User._Coin;
				Assert.Equal(row.m_EnchantPriceCoin.ToString("N0"), enchant.txtCoin.Text);
				// Kina is set to exactly the price, so a paid try leaves _MCoin at 0.
				if (kina) server.Pages.Members[930001].Kina = row.m_EnchantPriceCash;
				Tap(kina ? enchant.btnCash : enchant.btnCoin, 60);
				Assert.Equal(kina ? 0 : coin - row.m_EnchantPriceCoin, kina ? M2Web_User._MCoin : M2Web_User._Coin);
				var dir = Find<DirectionRuneEnchant>();
				// A success moves the rune to m_EnchantNext; a failure keeps m_UniqueIndex.
				Assert.Contains(rune._TableIndex, new[] { row.m_UniqueIndex, row.m_EnchantNext });
				// The result image shows state 1 on success and 0 on failure.
				Assert.Equal(rune._TableIndex == row.m_EnchantNext ? 1 : 0, dir.imgResult.StateNum);
				Assert.Equal(Name(rune), dir.txtName.Text);
				Tap();
				Assert.False(dir.gameObject.activeSelf);
				// The list's name is read from the rune's current row, after any change.
				Assert.Equal(M2String.ToName(Row(rune)), Item(i).txtName.Text);
			}
		}
	}

	[Fact]
	public void MixTurnsTheRunesInItsSlotsIntoANewOne()
	{
		using (GameServer server = TestGame.Town()) {
			ScreenRune screen = Runes();
			UIRuneMix mix = screen.mainRuneMix;
			// One rune is bought for each mix slot.
			int slots = mix.trMixSlot.Length;
			Tap(Buy(screen, slots).btnRuneMix);
			var inven = Find<UIRuneInven>();
			int count = inven.scrInven.Count;
			var held = WebRuneData._Datas.Values.ToList();
			// The first rows, one per slot, become the materials.
			var used = Enumerable.Range(0, slots).Select(i => Item(i)._RuneData).ToList();
			for (int i = 0; i < slots; i++) {
				Tap(Item(i).imgBG);
				Tap(inven.btnSelect);
				Assert.Equal(M2String.To("TXT_UI_USING"), Item(i).txtState.Text);
			}
			Tap(mix.btnMix, 150);
			WebRuneData made = WebRuneData._Datas.Values.Single(r => !held.Contains(r));
			var dir = Find<DirectionRuneMix>();
			Assert.Equal(Name(made), dir.txtName.Text);
			Tap();
			Assert.False(dir.gameObject.activeSelf);
			// Slots are consumed and one rune is made: 5 runes with 3 slots leave 3.
			Assert.Equal(count - slots + 1, inven.scrInven.Count);
			Assert.Empty(used.Intersect(WebRuneData._Datas.Values));
		}
	}

	// A member without Kina: the server refuses the Kina box and the Kina enchant, and the screen shows its message
	// with the loading popup gone; a mix with a slot left empty is refused before anything is sent, and a rune
	// selected twice comes out of its slot.
	[Fact]
	public void RefusalsShowTheirMessageAndChangeNothing()
	{
		using (GameServer server = TestGame.Town()) {
			// With no Kina, both Kina requests below are refused by the server.
			server.Pages.Members[930001].Kina = 0;
			ScreenRune screen = Buy(Runes(), 2);
			int count = WebRuneData._Count;
			foreach (System.Action refused in new System.Action[] {
				() => Tap(screen.mainRuneShop.btnOpenBox0),
				() => { Tap(screen.btnRuneEnchant); Tap(Item(0).imgBG); Tap(screen.mainRuneEnchant.btnCash); } }) {
				// Table indices are snapshotted, so a new rune or an enchant would show up as a
				// difference.
				var rows = WebRuneData._Datas.Values.Select(r => r._TableIndex).ToList();
				// The message is cleared so a stale one cannot pass the NotEqual.
				UIMessageBox.instance.txtMessage.Text = "";
				refused();
				Assert.NotEqual("", UIMessageBox.instance.txtMessage.Text);
				Assert.False(UIPopupLoading.instance.gameObject.activeSelf);
				Assert.Equal(rows, WebRuneData._Datas.Values.Select(r => r._TableIndex));
			}
			Assert.Equal(0, M2Web_User._MCoin);

			Tap(screen.btnRuneMix);
			var inven = screen.mainRuneInfo.runeInven;
			Tap(Item(0).imgBG);
			Tap(inven.btnSelect);
			// A second select on the same rune takes it back out of its slot.
			Tap(inven.btnSelect);
			Assert.Equal("", Item(0).txtState.Text);
			// The third select puts it back, leaving the other slots empty, so the mix is refused
			// before sending.
			Tap(inven.btnSelect);
			Tap(screen.mainRuneMix.btnMix);
			Assert.Equal(TableManager._MESSAGEBOX.GetRow("MSG_RUNE_MIX_NOMATERIAL").m_MessageJp, UIMessageBox.instance.txtMessage.Text);
			// The refused mix leaves the rune count unchanged.
			Assert.Equal(count, WebRuneData._Count);
		}
	}
}

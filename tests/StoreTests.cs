/*
 * Tests the real-money store opened from the main menu's top bar and found under its clone name.
 * SoomlaStore.SetAnswerPaid decides whether a started purchase comes back paid; the base
 * constructor sets it to unpaid, and a two-second wait lets the answer arrive before balances and
 * labels are checked.
 */
using Soomla.Store;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
	const string Store = "RealMoneyMenuNew(Clone)";

	[Fact]
	public void StoreShowsBalancesAndPricesAndMovesBetweenPages()
	{
		Run("load MainMenuNew", "send TopBar/ShopButton ShopButton", "wait 1");
		// The start balance of 2000 is shown spaced, and pack 1 offers 5000 points for $0.99.
		Assert.Equal("2 000", Text(Store + "/CpCount"));
		Assert.Equal(GameSettings.startDogTags.ToString(), Text(Store + "/MedalCount"));
		Assert.Equal("$0.99", Text(Store + "/CpPage/Cp1Button/CpPackPrice1"));
		Assert.Equal("5 000", Text(Store + "/CpPage/Cp1Button/CpPackCp1"));

		Run("send " + Store + "/MainPage/CpButton CpForward", "wait 1");
		// CpForward raises the points page above the main page, BackAction reverses that, and a
		// second BackAction closes the store.
		Assert.True(Host.Find(Store + "/CpPage").transform.position.y > Host.Find(Store + "/MainPage").transform.position.y);
		Run("send " + Store + "/BackButton BackAction", "wait 1");
		Assert.True(Host.Find(Store + "/MainPage").transform.position.y > Host.Find(Store + "/CpPage").transform.position.y);
		Run("send " + Store + "/BackButton BackAction", "wait 1");
		Assert.True(Object.FindObjectOfType<RealMoneyMenuNew>() == null);
	}

	[Fact]
	public void PurchaseIsAnsweredUnpaidUnlessTheTestMakesTheStorePay()
	{
		Run("load MainMenuNew", "send TopBar/ShopButton ShopButton", "wait 1",
			"send " + Store + "/CpPage/Cp1Button StartPurchase CpPackage1");
		// The purchase stays pending until the answer arrives; answered unpaid, it adds nothing.
		Assert.True(IAPagent.IsPurchaseHappening());
		Run("wait 2");
		Assert.False(IAPagent.IsPurchaseHappening());
		Assert.Equal(GameSettings.startCommandPoints, CommandPoints.GetCommandPoints());

		SoomlaStore.SetAnswerPaid(true);
		Run("send " + Store + "/CpPage/Cp1Button StartPurchase CpPackage1", "wait 2");
		// Answered paid, pack 1 adds realMoneyMenuCommandPoints1, so 2000 plus 5000 gives the 7
		// 000 label.
		Assert.Equal(GameSettings.startCommandPoints + GameSettings.realMoneyMenuCommandPoints1, CommandPoints.GetCommandPoints());
		Assert.Equal("7 000", Text(Store + "/CpCount"));

		Run("send " + Store + "/MedalsPage/Medal2Button StartPurchase MedalsPackage2", "wait 2",
			"send " + Store + "/SpecialsPage/List/Mover/ItemContainer2 StartPurchase ValuePack", "wait 2");
		// The value pack grants the medal and point amounts of its listed price, on top of medal
		// pack 2.
		ShopItem.ShopPrice pack = ShopInventory.GetItem(ItemBase.ItemName.ValuePack).GetPrice();
		Assert.Equal(GameSettings.startDogTags + GameSettings.realMoneyMenuMedals2 + pack.medalPrice, DogTags.GetDogTags());
		Assert.Equal(GameSettings.startCommandPoints + GameSettings.realMoneyMenuCommandPoints1 + pack.cpPrice, CommandPoints.GetCommandPoints());
	}

	[Fact]
	public void PaidPermanentItemIsOwnedAndMarkedBought()
	{
		SoomlaStore.SetAnswerPaid(true);
		Run("load MainMenuNew", "send TopBar/ShopButton ShopButton", "wait 1",
			"send " + Store + "/SpecialsPage/List/Mover/ItemContainer4 StartPurchase CPx2", "wait 2");
		Assert.True(PlayerInventory.DoesPlayerHave(ItemBase.ItemName.CPx2));
		// Owning CPx2 shows its purchased marker and disables its button.
		Assert.True(Host.Find(Store + "/SpecialsPage/List/Mover/ItemContainer4/CpDoublePurchasedSpecialsPage").GetComponent<Renderer>().enabled);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Find<UIActionBtn>(Store + "/SpecialsPage/List/Mover/ItemContainer4").controlState);
	}
}

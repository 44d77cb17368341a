/*
 * Tests the in-mission shop and air support: prices against the command point balance, drop
 * positions, cart limits and popups, the intel pack's stock, the squad limit, tutorial and mission
 * locks, aborting to the menu, and presses the host refuses. Most tests load a level, open the
 * store with ChangeStateTo Store and a one-second wait, then send SelectItem and BuySelectedItem
 * to named buttons and check labels, popups, balances and the resulting drop.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	[Fact]
	public void BuyingSpendsThePriceAndAPurchasePastTheBalanceSpendsNothing()
	{
		// The balance starts at GameSettings.startCommandPoints from the base constructor, so one
		// grenade leaves that value minus its price.
		Assert.True(UseCommandPoints.buyItem(ItemBase.ItemName.Grenade, true));
		Assert.Equal(GameSettings.startCommandPoints - UseCommandPoints.getPrice(ItemBase.ItemName.Grenade), CommandPoints.GetCommandPoints());

		// At a balance of 100 the grenade is refused and nothing is deducted.
		CommandPoints.SetCommandPoints(100);
		Assert.False(UseCommandPoints.buyItem(ItemBase.ItemName.Grenade, true));
		Assert.Equal(100, CommandPoints.GetCommandPoints());
	}

	[Fact]
	public void DropsLandAboveTheSoldierCarryTheCartAndStopWhileDisabled()
	{
		Run("load Level1");
		Airsupport airsupport = Find<Airsupport>("Features");
		Vector3 soldier = GameObject.FindGameObjectWithTag("Soldier").transform.position;

		// With these arguments the drop lands directly above the soldier, raised by airDropYValue.
		airsupport.CallBazookaDrop(false, Vector3.zero, 0);
		Assert.Equal(soldier + new Vector3(0, GameSettings.airDropYValue, 0), Object.FindObjectOfType<Airdrop>().transform.position);

		Dictionary<ItemBase.ItemName, int> cart = new Dictionary<ItemBase.ItemName, int> { { ItemBase.ItemName.Grenade, 2 } };
		airsupport.CallCombinationDrop(cart);
		// The drop holds the very dictionary passed in, and its 2 grenades are counted as
		// purchased.
		Assert.Same(cart, Object.FindObjectOfType<AirdropItem>().shoppingCart);
		Assert.Equal(2, PlayerPurchasedStuff.GetAmount(ItemBase.ItemName.Grenade));

		// After DisableAirsupport the grenade call adds no drop, so the count stays at the two
		// drops made before.
		airsupport.DisableAirsupport();
		airsupport.CallGranadeDrop(false, Vector3.zero, 0);
		Assert.Equal(2, Engine.Roots.Count(root => root.GetComponent<Airdrop>() != null));
	}

	[Fact]
	public void HqStoreBuysTheCartAsOneDropAndRefusesOverLimitsAndBalance()
	{
		Run("load Level1", "send InGameButtons ChangeStateTo Store", "wait 1",
			"send InGameButtons/InGameMenu/GrenadeButton SelectItem Grenade",
			"send InGameButtons/InGameMenu/GrenadeButton SelectItem Grenade",
			"send InGameButtons/InGameMenu/MedipackButton SelectItem Medipack");
		// Two grenades and one medipack total 650 on the price label.
		Assert.Equal("650", Text("InGameButtons/InGameMenu/TotalPriceText"));

		// A second medipack is refused with the sorry popup and its count stays at 1, so each item
		// has a cart limit.
		Run("send InGameButtons/InGameMenu/MedipackButton SelectItem Medipack");
		Assert.Equal(TextManager.GetText("INGAME_SHOP_SORRY"), PopupHeader());
		Assert.Equal("1", Text("InGameButtons/InGameMenu/MedipackButton/MedipackNumberText"));

		Run("send InGameButtons/InGameMenu/BuyButton BuySelectedItem");
		// Buying deducts the full 650, delivers one drop whose cart holds both items, logs an
		// ITEM_BOUGHT event and returns the buttons to ButtonsOnly.
		Assert.Equal(GameSettings.startCommandPoints - 650, CommandPoints.GetCommandPoints());
		AirdropItem drop = Object.FindObjectOfType<AirdropItem>();
		Assert.Equal(2, drop.shoppingCart[ItemBase.ItemName.Grenade]);
		Assert.Equal(1, drop.shoppingCart[ItemBase.ItemName.Medipack]);
		Assert.Contains(FlurryAgent.loggedEvents, loggedEvent => loggedEvent.Contains("ITEM_BOUGHT=MEDIPACK"));
		Assert.Equal(InGameButtonsNew.InGameButtonState.ButtonsOnly, Find<InGameButtonsNew>("InGameButtons").GetState());

		// At 100 points even one grenade is unaffordable: the no-points popup appears and the
		// count stays 0.
		CommandPoints.SetCommandPoints(100);
		Run("send InGameButtons ChangeStateTo Store", "wait 1", "send InGameButtons/InGameMenu/GrenadeButton SelectItem Grenade");
		Assert.Equal(TextManager.GetText("POPUP_NO_CP_TITLE"), PopupHeader());
		Assert.Equal("0", Text("InGameButtons/InGameMenu/GrenadeButton/GrenadeNumberText"));
	}

	[Fact]
	public void IntelPackIsOneACartThenSoldOutUntilRestock()
	{
		// A large balance keeps price out of the way, so only the stock limit applies.
		CommandPoints.SetCommandPoints(100000);
		Run("load Level1", "send InGameButtons ChangeStateTo Store", "wait 1",
			"send InGameButtons/InGameMenu/IntelpackButton SelectItem Intelpack",
			"send InGameButtons/InGameMenu/IntelpackButton SelectItem Intelpack");
		Assert.Equal("1", Text("InGameButtons/InGameMenu/IntelpackButton/IntelpackNumberText"));
		// The second select is refused, which shows exactly one popup.
		Assert.Single(Popups());

		Run("send InGameButtons/InGameMenu/BuyButton BuySelectedItem", "send InGameButtons ChangeStateTo Store", "wait 1",
			"send InGameButtons/InGameMenu/IntelpackButton SelectItem Intelpack");
		// Buying the pack turns on showAllEnemies on the map; the pack is then sold out, so
		// another select adds a second popup and leaves the count at 0.
		Assert.True(Find<Map>("Features").showAllEnemies);
		Assert.Equal("0", Text("InGameButtons/InGameMenu/IntelpackButton/IntelpackNumberText"));
		Assert.Equal(2, Popups().Length);

		// Restock makes the pack selectable again in the store that is still open.
		ShopInventory.Restock();
		Run("send InGameButtons/InGameMenu/IntelpackButton SelectItem Intelpack");
		Assert.Equal("1", Text("InGameButtons/InGameMenu/IntelpackButton/IntelpackNumberText"));
	}

	[Fact]
	public void ParatroopersAreAllowedOnlyBelowTheMaximumSquad()
	{
		CommandPoints.SetCommandPoints(100000);
		Run("load Level1", "send InGameButtons ChangeStateTo Store", "wait 1");
		for (int i = 0; i < 3; i++)
		{
			Run("send InGameButtons/InGameMenu/ParatrooperButton SelectItem Paratrooper");
		}
		// The count settles at maxSoldierCount - 3 and the last popup carries the paratrooper
		// sorry text; after buying, the soldiers total exactly maxSoldierCount, so selects stop
		// where the squad would be full.
		Assert.Equal((GameSettings.maxSoldierCount - 3).ToString(), Text("InGameButtons/InGameMenu/ParatrooperButton/ParatrooperNumberText"));
		Assert.Equal(TextManager.GetText("INGAME_SHOP_SORRY_PARATROOPER"), Popups().Last().transform.Find("BodyText").GetComponent<SpriteText>().Text);

		Run("send InGameButtons/InGameMenu/BuyButton BuySelectedItem");
		Assert.Equal(GameSettings.maxSoldierCount, GameObject.FindGameObjectsWithTag("Soldier").Length);
	}

	[Fact]
	public void BootCampOpensTheBazookaWithItsTutorialStepAndDriveMissionsLockTheStore()
	{
		Run("load BootCamp", "send InGameButtons ChangeStateTo Store", "wait 1", "send InGameButtons/InGameMenu/BazookaButton SelectItem Bazooka");
		// Before its tutorial step, BootCamp refuses the bazooka select, which the host writes to
		// output as refused, and the store has no real-money button.
		Assert.Contains("refused", output.ToString());
		Assert.True(Host.Find("InGameButtons/InGameMenu/TopBar/RealMoneyButtonParent/RealMoneyButton") == null);

		// NextTask advances the tutorial so the same select is accepted, and buying moves the
		// tutorial on to CloseStore.
		Run("send LevelEnd NextTask", "send InGameButtons/InGameMenu/BazookaButton SelectItem Bazooka", "send InGameButtons/InGameMenu/BuyButton BuySelectedItem");
		Assert.Equal(BootCamp.TutorialTasks.CloseStore, Find<BootCamp>("LevelEnd").GetTutorialTask());

		// Level4 loads with the shop's buy and grenade buttons disabled.
		Run("load Level4");
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Find<UIActionBtn>("InGameButtons/InGameMenu/BuyButton").controlState);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Find<UIActionBtn>("InGameButtons/InGameMenu/GrenadeButton").controlState);
	}

	[Fact]
	public void AbortReturnsTheSquadToTheLivingAndTheMenuAndClearsTheMissionsItems()
	{
		// Going from the main menu through the squad screen to Loading takes the squad out of
		// livingSoldiers, which stays empty during the mission.
		Run("load MainMenuNew", "send TopBar SetState SquadScreen", "send TopBar SetState Loading", "wait 1");
		Assert.Empty(SoldierStorage.livingSoldiers);
		Run("send InGameButtons ChangeStateTo Store", "wait 1", "send InGameButtons/InGameMenu/IntelpackButton SelectItem Intelpack",
			"send InGameButtons/InGameMenu/BuyButton BuySelectedItem");

		// Confirming the abort dialog with the popup's right button loads the main menu scene,
		// returns the three soldiers to livingSoldiers, clears activeSoldiers and drops the bought
		// intel pack.
		Run("send InGameButtons ChangeStateTo Store", "wait 1", "send InGameButtons/InGameMenu/AbortButton ShowAbortDialog",
			"send Popup/RightButton RightButton", "wait 1");
		Assert.Equal(GameSettings.mainMenuSceneName, Application.loadedLevelName);
		Assert.Equal(3, SoldierStorage.livingSoldiers.Count);
		Assert.Null(SoldierStorage.activeSoldiers);
		Assert.Equal(0, PlayerPurchasedStuff.GetAmount(ItemBase.ItemName.Intelpack));

		// The aborted mission's purchase does not carry over, so the intel pack can be picked
		// again on the next level.
		Run("load Level1", "send InGameButtons ChangeStateTo Store", "wait 1", "send InGameButtons/InGameMenu/IntelpackButton SelectItem Intelpack");
		Assert.Equal("1", Text("InGameButtons/InGameMenu/IntelpackButton/IntelpackNumberText"));
	}

	[Fact]
	public void PressesAreRefusedUnderADisabledButtonOnHiddenObjectsAndOnAnEmptyCountsMinusButton()
	{
		// Presses sent to a label under the disabled grenade button and to the buy button's text
		// are refused, so the balance stays at its start value.
		Run("load Level4", "send InGameButtons ChangeStateTo Store", "wait 1",
			"send InGameButtons/InGameMenu/GrenadeButton/GrenadeNumberText SelectItem Grenade",
			"send InGameButtons/InGameMenu/BuyButton/BuyText BuySelectedItem");
		Assert.Equal(GameSettings.startCommandPoints, CommandPoints.GetCommandPoints());

		// Deselecting from an empty count is refused and the label stays at 0.
		Run("load MainMenuNew", "send TopBar SetState SquadScreen", "send TopBar SetState Loading", "wait 1",
			"send InGameButtons ChangeStateTo Store", "wait 1", "send InGameButtons/InGameMenu/GrenadeMinusButton DeselectItem Grenade");
		Assert.Equal("0", Text("InGameButtons/InGameMenu/GrenadeButton/GrenadeNumberText"));

		// The resurrect press is refused as well and opens no popup.
		Run("spawn Debrief", "wait 1", "send Debrief(Clone)/FG/Soldier1Bar/ButtonResurrect Resurrect1");
		Assert.Empty(Popups());
		// Four refusals in all: the two Level4 presses, the minus press and the resurrect press;
		// Split returns one more piece than there are matches.
		Assert.Equal(4, output.ToString().Split("refused").Length - 1);
	}
}

/*
 * Connects the game's real-money shop items with the Soomla store. The static constructor
 * registers one market item per real-money ShopItem and subscribes to the purchase events before
 * any member runs. StartPurchase raises a purchase-in-progress flag that the purchase and cancel
 * handlers clear. A completed purchase is traced back to its ShopItem by product id, credited
 * according to the item's kind, and then the game is saved.
 */
using System.Linq;
using Soomla.Store;

/// <summary>The game's side of in-app purchases: registers the real-money catalogue with the store and credits paid purchases.</summary>
public static class IAPagent
{
	private static bool purchaseHappening;

	static IAPagent()
	{
		// The product id comes from GetDLClink and the price from GetRealPrice. The same id is how
		// purchases are matched back later.
		SoomlaStore.Initialize(ShopInventory.GetRealMoneyItems().Select(item => new MarketItem(item.GetDLClink(), item.GetRealPrice())).ToList());
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
	}

	public static bool ArePurchasesAllowed()
	{
		return SoomlaStore.Initialized;
	}

	/// <summary>True when the store serves every real-money product of the catalogue.</summary>
	public static bool DidProductListFetchSucceed()
	{
		// Also true for an empty catalogue, since All has nothing to fail on.
		return ShopInventory.GetRealMoneyItems().All(item => SoomlaStore.GetMarketItem(item.GetDLClink()) != null);
	}

	/// <summary>The store's price text for the item's product.</summary>
	public static string GetPrice(ItemBase.ItemName item)
	{
		return SoomlaStore.GetMarketItem(ShopInventory.GetItem(item).GetDLClink()).marketPriceAndCurrency;
	}

	public static void StartPurchase(string productId)
	{
		// Set before the purchase starts, so IsPurchaseHappening reports true at once.
		purchaseHappening = true;
		SoomlaStore.BuyMarketItem(productId);
	}

	public static bool IsPurchaseHappening()
	{
		return purchaseHappening;
	}

	public static void RestorePurchasedPermanents()
	{
		SoomlaStore.RestoreTransactions();
	}

	private static void OnMarketPurchase(string productId)
	{
		// First throws if the id matches no catalogue item.
		ShopItem item = ShopInventory.GetRealMoneyItems().First(realMoneyItem => realMoneyItem.GetDLClink() == productId);
		ItemBase.ItemName name = item.GetItemName();
		if (name >= ItemBase.ItemName.CpPackage1 && name <= ItemBase.ItemName.CpPackage5)
		{
			// Relies on CpPackage1 to CpPackage5 being consecutive in the enum: CpPackage3 gives
			// index 2, which is realMoneyMenuCommandPoints3, 30000 points.
			CommandPoints.AddCommandPoints(new[] { GameSettings.realMoneyMenuCommandPoints1, GameSettings.realMoneyMenuCommandPoints2, GameSettings.realMoneyMenuCommandPoints3, GameSettings.realMoneyMenuCommandPoints4, GameSettings.realMoneyMenuCommandPoints5 }[name - ItemBase.ItemName.CpPackage1]);
		}
		else if (name >= ItemBase.ItemName.MedalsPackage1 && name <= ItemBase.ItemName.MedalsPackage5)
		{
			// Same scheme: MedalsPackage2 gives index 1 and 12 medals.
			DogTags.AddDogTags(new[] { GameSettings.realMoneyMenuMedals1, GameSettings.realMoneyMenuMedals2, GameSettings.realMoneyMenuMedals3, GameSettings.realMoneyMenuMedals4, GameSettings.realMoneyMenuMedals5 }[name - ItemBase.ItemName.MedalsPackage1]);
		}
		else if (name == ItemBase.ItemName.RookiePack || name == ItemBase.ItemName.ValuePack)
		{
			// These packs credit the CP and medal amounts stored as the item's own price.
			CommandPoints.AddCommandPoints(item.GetPrice().cpPrice);
			DogTags.AddDogTags(item.GetPrice().medalPrice);
		}
		else
		{
			// A permanent item.
			PlayerInventory.IncreaseAmountByOne(name);
			if (name == ItemBase.ItemName.RemoveAds)
			{
				RealMoneyMenuNew.DisableRemoveAd();
			}
		}
		// Saving after crediting keeps the reward.
		SaveSystem.Save(true);
		purchaseHappening = false;
	}

	private static void OnMarketPurchaseCancelled(string productId)
	{
		// A cancel only clears the flag; nothing is credited.
		purchaseHappening = false;
	}
}

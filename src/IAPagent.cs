using System.Linq;
using Soomla.Store;

/// <summary>The game's side of in-app purchases: registers the real-money catalogue with the store and credits paid purchases.</summary>
public static class IAPagent
{
	private static bool purchaseHappening;

	static IAPagent()
	{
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
		return ShopInventory.GetRealMoneyItems().All(item => SoomlaStore.GetMarketItem(item.GetDLClink()) != null);
	}

	/// <summary>The store's price text for the item's product.</summary>
	public static string GetPrice(ItemBase.ItemName item)
	{
		return SoomlaStore.GetMarketItem(ShopInventory.GetItem(item).GetDLClink()).marketPriceAndCurrency;
	}

	public static void StartPurchase(string productId)
	{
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
		ShopItem item = ShopInventory.GetRealMoneyItems().First(realMoneyItem => realMoneyItem.GetDLClink() == productId);
		switch (item.GetItemName())
		{
			case ItemBase.ItemName.CpPackage1:
				CommandPoints.AddCommandPoints(GameSettings.realMoneyMenuCommandPoints1);
				break;
			case ItemBase.ItemName.CpPackage2:
				CommandPoints.AddCommandPoints(GameSettings.realMoneyMenuCommandPoints2);
				break;
			case ItemBase.ItemName.CpPackage3:
				CommandPoints.AddCommandPoints(GameSettings.realMoneyMenuCommandPoints3);
				break;
			case ItemBase.ItemName.CpPackage4:
				CommandPoints.AddCommandPoints(GameSettings.realMoneyMenuCommandPoints4);
				break;
			case ItemBase.ItemName.CpPackage5:
				CommandPoints.AddCommandPoints(GameSettings.realMoneyMenuCommandPoints5);
				break;
			case ItemBase.ItemName.MedalsPackage1:
				DogTags.AddDogTags(GameSettings.realMoneyMenuMedals1);
				break;
			case ItemBase.ItemName.MedalsPackage2:
				DogTags.AddDogTags(GameSettings.realMoneyMenuMedals2);
				break;
			case ItemBase.ItemName.MedalsPackage3:
				DogTags.AddDogTags(GameSettings.realMoneyMenuMedals3);
				break;
			case ItemBase.ItemName.MedalsPackage4:
				DogTags.AddDogTags(GameSettings.realMoneyMenuMedals4);
				break;
			case ItemBase.ItemName.MedalsPackage5:
				DogTags.AddDogTags(GameSettings.realMoneyMenuMedals5);
				break;
			case ItemBase.ItemName.RookiePack:
			case ItemBase.ItemName.ValuePack:
				CommandPoints.AddCommandPoints(item.GetPrice().cpPrice);
				DogTags.AddDogTags(item.GetPrice().medalPrice);
				break;
			default:
				// A permanent item.
				PlayerInventory.IncreaseAmountByOne(item.GetItemName());
				if (item.GetItemName() == ItemBase.ItemName.RemoveAds)
				{
					RealMoneyMenuNew.DisableRemoveAd();
				}
				break;
		}

		SaveSystem.Save(true);
		purchaseHappening = false;
	}

	private static void OnMarketPurchaseCancelled(string productId)
	{
		purchaseHappening = false;
	}
}

/*
 * Builds the item catalogue once in the static constructor and tracks which items are sold out for
 * the mission. In-game items get only a command-point price and no product id, while real-money
 * items get both prices, a product id made from their name and a real price. That null or set
 * product id is what GetRealMoneyItems filters on, and Restock empties the sold-out set.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>The catalogue of every item with its prices, and which items are sold out for this mission.</summary>
public static class ShopInventory
{
	private static readonly Dictionary<ItemBase.ItemName, ShopItem> catalogue = new Dictionary<ItemBase.ItemName, ShopItem>();
	private static readonly HashSet<ItemBase.ItemName> soldOut = new HashSet<ItemBase.ItemName>();

	static ShopInventory()
	{
		// Every one of the 25 item names is added here, so GetItem finds an entry for any name.
		AddInGameItem(ItemBase.ItemName.Armor1, 400);
		AddInGameItem(ItemBase.ItemName.AirStrike, 800);
		AddInGameItem(ItemBase.ItemName.Bazooka, 300);
		AddInGameItem(ItemBase.ItemName.Grenade, 200);
		AddInGameItem(ItemBase.ItemName.Medipack, 250);
		AddInGameItem(ItemBase.ItemName.Intelpack, 500);
		AddInGameItem(ItemBase.ItemName.Paratrooper, 600);
		AddInGameItem(ItemBase.ItemName.SpeedBoost, 150);

		// The packs' prices are what they give.
		AddRealMoneyItem(ItemBase.ItemName.RookiePack, 20000, 5, 1.99);
		AddRealMoneyItem(ItemBase.ItemName.ValuePack, 100000, 30, 9.99);
		AddRealMoneyItem(ItemBase.ItemName.CPx2, 0, 0, 2.99);
		AddRealMoneyItem(ItemBase.ItemName.XPx2, 0, 0, 2.99);
		AddRealMoneyItem(ItemBase.ItemName.UnlockSpecialists, 0, 0, 3.99);
		AddRealMoneyItem(ItemBase.ItemName.ZombieUnlock, 0, 0, 1.99);
		AddRealMoneyItem(ItemBase.ItemName.RemoveAds, 0, 0, 1.99);
		AddRealMoneyItem(ItemBase.ItemName.CpPackage1, 0, 0, 0.99);
		AddRealMoneyItem(ItemBase.ItemName.CpPackage2, 0, 0, 1.99);
		AddRealMoneyItem(ItemBase.ItemName.CpPackage3, 0, 0, 4.99);
		AddRealMoneyItem(ItemBase.ItemName.CpPackage4, 0, 0, 9.99);
		AddRealMoneyItem(ItemBase.ItemName.CpPackage5, 0, 0, 19.99);
		AddRealMoneyItem(ItemBase.ItemName.MedalsPackage1, 0, 0, 0.99);
		AddRealMoneyItem(ItemBase.ItemName.MedalsPackage2, 0, 0, 1.99);
		AddRealMoneyItem(ItemBase.ItemName.MedalsPackage3, 0, 0, 4.99);
		AddRealMoneyItem(ItemBase.ItemName.MedalsPackage4, 0, 0, 9.99);
		AddRealMoneyItem(ItemBase.ItemName.MedalsPackage5, 0, 0, 19.99);
	}

	private static void AddInGameItem(ItemBase.ItemName name, int cpPrice)
	{
		// The null product id marks the item as bought in game; GetRealMoneyItems leaves it out.
		catalogue[name] = new ShopItem(name, cpPrice, 0, null, 0);
	}

	private static void AddRealMoneyItem(ItemBase.ItemName name, int cpPrice, int medalPrice, double realPrice)
	{
		// The product id is "game." plus the lower-cased name, e.g. RookiePack gives
		// "game.rookiepack".
		catalogue[name] = new ShopItem(name, cpPrice, medalPrice, "game." + name.ToString().ToLowerInvariant(), realPrice);
	}

	public static ShopItem GetItem(ItemBase.ItemName name)
	{
		// Returns the same ShopItem on every call, since the catalogue holds one per name.
		return catalogue[name];
	}

	public static bool IsItemBuyable(ItemBase.ItemName name)
	{
		// True for every item not marked sold out since the last Restock.
		return !soldOut.Contains(name);
	}

	public static void SetToSoldOut(ItemBase.ItemName name)
	{
		// The set ignores a second mark for the same item.
		soldOut.Add(name);
	}

	public static void Restock()
	{
		soldOut.Clear();
	}

	public static bool IsItemBought(ItemBase.ItemName name)
	{
		// Goes by owned count rather than the sold-out marks: any count above 0 reads as bought.
		return PlayerInventory.DoesPlayerHave(name);
	}

	public static IEnumerable<ShopItem> GetRealMoneyItems()
	{
		// The filter runs lazily, each time the result is enumerated.
		return catalogue.Values.Where(item => item.GetDLClink() != null);
	}
}

/*
 * Adds the cart's item counts to the spendables held for the mission. Clearing them empties the
 * whole store at once, as the abort path does.
 */
using System.Collections.Generic;

/// <summary>The spendables bought for the current mission.</summary>
public static class PlayerPurchasedStuff
{
	private static readonly Dictionary<ItemBase.ItemName, int> spendables = new Dictionary<ItemBase.ItemName, int>();

	public static void AddCart(Dictionary<ItemBase.ItemName, int> cart)
	{
		foreach (KeyValuePair<ItemBase.ItemName, int> entry in cart)
		{
			// Adds to what is already held rather than replacing it: 2 grenades held plus a cart
			// of 3 gives 5.
			spendables[entry.Key] = GetAmount(entry.Key) + entry.Value;
		}
	}

	public static int GetAmount(ItemBase.ItemName name)
	{
		// Items never bought read as 0.
		return spendables.GetValueOrDefault(name);
	}

	public static void clearSpendables()
	{
		spendables.Clear();
	}
}

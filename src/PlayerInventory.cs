using System.Collections.Generic;

/// <summary>How many of each item the player owns.</summary>
public static class PlayerInventory
{
	private static readonly Dictionary<ItemBase.ItemName, int> amounts = new Dictionary<ItemBase.ItemName, int>();

	public static bool DoesPlayerHave(ItemBase.ItemName name)
	{
		return GetAmount(name) > 0;
	}

	public static void IncreaseAmountByOne(ItemBase.ItemName name)
	{
		SetAmount(name, GetAmount(name) + 1);
	}

	/// <summary>The mission items (the intel pack) last one mission only.</summary>
	public static void ResetMissionItemsToDefault()
	{
		SetAmount(ItemBase.ItemName.Intelpack, 0);
	}

	public static int GetAmount(ItemBase.ItemName name)
	{
		return amounts.GetValueOrDefault(name);
	}

	public static void SetAmount(ItemBase.ItemName name, int amount)
	{
		amounts[name] = amount;
	}
}

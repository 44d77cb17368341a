/*
 * Looks up an item's command point price and buys it by deducting that price only when the balance
 * covers it, returning whether it did.
 */
using UnityEngine;

public static class UseCommandPoints
{
	public static int getPrice( ItemBase.ItemName itemToCheck )
	{
		return ShopInventory.GetItem( itemToCheck ).GetPrice().cpPrice;
	}
	
	public static bool enougCP(ItemBase.ItemName itemToCheck)
	{
		// An exact match counts as enough: price 500 with balance 500 is true.
		return getPrice(itemToCheck) <= CommandPoints.GetCommandPoints();
	}
	 
	public static bool buyItem( ItemBase.ItemName item, bool isInGamePurchase )
	{
		if( enougCP( item ) == true )
		{
			CommandPoints.ReduceCommandPoints( getPrice( item ) );
			
			return true;
		}
		else
		{
			return false;
		}
	}
}

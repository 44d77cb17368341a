using UnityEngine;
using System.Collections.Generic;

/// <summary>On the combination drop's child; carries the bought cart and hands it to the mission's purchases.</summary>
public class AirdropItem : MonoBehaviour
{
	public Dictionary<ItemBase.ItemName, int> shoppingCart;

	public void SetShoppingCart(Dictionary<ItemBase.ItemName, int> cart)
	{
		shoppingCart = cart;
		PlayerPurchasedStuff.AddCart(cart);
	}
}

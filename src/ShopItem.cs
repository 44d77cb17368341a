/// <summary>One catalogue entry: its prices and, for real-money items, the store product id.</summary>
public class ShopItem
{
	/// <summary>
	/// GetPrice hands out this same object, so writing to its fields changes the item's price for
	/// every later caller.
	/// </summary>
	public class ShopPrice
	{
		public int cpPrice;
		public int medalPrice;
	}

	private readonly ItemBase.ItemName itemName;
	private readonly ShopPrice price;
	/// <summary>
	/// Null for in-game items; ShopInventory uses that to tell real-money items apart.
	/// </summary>
	private readonly string dlcLink;
	/// <summary>
	/// 0 for in-game items, which have no real-money price.
	/// </summary>
	private readonly double realPrice;

	public ShopItem(ItemBase.ItemName name, int cpPrice, int medalPrice, string dlcLink, double realPrice)
	{
		itemName = name;
		price = new ShopPrice { cpPrice = cpPrice, medalPrice = medalPrice };
		this.dlcLink = dlcLink;
		this.realPrice = realPrice;
	}

	public ItemBase.ItemName GetItemName()
	{
		return itemName;
	}

	public ShopPrice GetPrice()
	{
		return price;
	}

	public string GetDLClink()
	{
		return dlcLink;
	}

	public double GetRealPrice()
	{
		return realPrice;
	}
}

/*
 * Runs the in-game headquarters store, where the player fills a cart of items priced in command
 * points and then pays for them. The shoppingCart dictionary is the shared state. SelectItem and
 * DeselectItem change it and refresh the count labels, minus buttons, total and buy button.
 * BuySelectedItem then charges each unit and sends the goods: one combined air drop, paratroopers,
 * or the intel map reveal. ShowAllElements zeroes the cart and slides the panel in, and
 * HideAllElements slides it out. Start must run first: it finds the Features and LevelEnd objects,
 * fills labels and prices, and disables controls on boot camp and drive missions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InGameMenuNew : MonoBehaviour
{
	public Transform buyButtonGO;
	
	/// <summary>
	/// Seconds the slide tween takes; the same value is used for both showing and hiding the panel.
	/// </summary>
	const float elementsHideTime = 0.35f;
	/// <summary>
	/// Added to the position on hide and subtracted on show, so hide and show calls must alternate
	/// or the panel drifts 250 units per unpaired call.
	/// </summary>
	readonly Vector3 hidePos = new Vector3(0, -250, 0);
	/// <summary>
	/// Set true when an item enters the cart, and false when the cart empties or the panel hides.
	/// </summary>
	bool isSomethingSelected = false;
	readonly float cartErrorCooldown = 1.0f;
	float nextPossibleCartActionTime = 0.0f;
	readonly float hqCloseCooldown = 1.0f;
	/// <summary>
	/// These handles are filled in Start only when an object with the matching tag exists in the
	/// scene.
	/// </summary>
	Paratroopers paraHandle;
	Airsupport airsHandle;
	LevelEndCheck levelEndCheck;
	
	/// <summary>
	/// Each count label's parent carries the UIActionBtn that adds that item, which is how
	/// BootCampDisable and DriveMissionDisable reach the item buttons.
	/// </summary>
	public Transform airstrikeNumberText;
	public Transform bazookaNumberText;
	public Transform grenadeNumberText;
	public Transform medipackNumberText;
	public Transform intelpackNumberText;
	public Transform paratrooperNumberText;
	public Transform speedboostNumberText;
	
	/// <summary>
	/// A minus button is enabled and visible only while its item's cart count is above zero.
	/// </summary>
	public Transform airstrikeMinusButton;
	public Transform bazookaMinusButton;
	public Transform grenadeMinusButton;
	public Transform medipackMinusButton;
	public Transform intelpackMinusButton;
	public Transform paratrooperMinusButton;
	public Transform speedboostMinusButton;
	
	/// <summary>
	/// Price labels are written once in Start from ShopInventory's command point price.
	/// </summary>
	public Transform airstrikePrice;
	public Transform bazookaPrice;
	public Transform grenadePrice;
	public Transform medipackPrice;
	public Transform intelpackPrice;
	public Transform paratrooperPrice;
	public Transform speedboostPrice;
	
	public Transform hqStoreText;
	public Transform ammunitionText;
	public Transform suppliesText;
	public Transform totalText;
	public Transform buyText;
	public Transform abortText;
	
	/// <summary>
	/// The total shows the cart's cost, while the CP and medal labels show the player's current
	/// balances.
	/// </summary>
	public Transform totalPriceText;
	public Transform cpAmountText;
	public Transform medalAmountText;
	
	public AudioClip planeFlybyAudio = null;
	/// <summary>
	/// Multiplied by GameSettings.audioEffectVolume when the flyby clip plays.
	/// </summary>
	public float planeFlybyVolume = 1.0f;
	public AudioClip soundCashier = null;

	/// <summary>
	/// Tutorial highlight overlays that pulse in boot camp; intelPackPurchased is the icon shown
	/// once the intel pack is owned.
	/// </summary>
	public Transform bazookaHighLight;
	public Transform buyHighLight;
	public Transform backHighLight;
	public Transform intelPackPurchased;
	
	/// <summary>
	/// White at alpha 0, set in Start; each highlight is reset to it so the pulse starts fully
	/// transparent.
	/// </summary>
	Color highLightColor;
	/// <summary>
	/// These flags stop a pulse from being started twice and let the Stop methods do nothing when
	/// no pulse runs.
	/// </summary>
	bool isBazookaHighLightOn = false;
	bool isBuyHighLightOn = false;
	bool isBackHighLightOn = false;

	/// <summary>
	/// Holds one entry per sellable item with its count in the cart. Every key must be present,
	/// because AddToCart, RemoveFromCart and DoesCartHave index it directly, and ResetAmounts keeps
	/// the same keys.
	/// </summary>
	Dictionary<ItemBase.ItemName,int> shoppingCart = new Dictionary<ItemBase.ItemName,int> {
		{ItemBase.ItemName.AirStrike,0},
		{ItemBase.ItemName.Bazooka,0},
		{ItemBase.ItemName.Grenade,0},
		{ItemBase.ItemName.Medipack,0},
		{ItemBase.ItemName.Intelpack,0},
		{ItemBase.ItemName.Paratrooper,0},
		{ItemBase.ItemName.SpeedBoost,0}
	};

	/// <summary>
	/// Non-null while the options overlay opened by OpenOptions is up. Hiding the store or opening
	/// the real money menu closes it.
	/// </summary>
	OptionsLiteLogic optionsLiteLogic = null;

	/// <summary>
	/// Non-null while a real money menu instance exists; CloseHqButton sends its back action there
	/// instead of closing the store.
	/// </summary>
	private RealMoneyMenuNew realMoneyMenu;
	
	private bool isBootCampLevel = false;
	/// <summary>
	/// Ensures the boot camp tutorial is advanced only once by a bazooka purchase.
	/// </summary>
	private bool isBootCampNextTaskDone = false;
	/// <summary>
	/// Receives the bazooka button's own color in BootCampDisable so BootCampEnableButtons can
	/// restore it; it stays white if that capture never ran.
	/// </summary>
	private Color normalColor = Color.white;
	private readonly Color disableColor = new Color(0.3f, 0.3f, 0.3f, 1f);
	
	void Start()
	{
		// The cart starts empty, so buying is off until SelectItem adds something.
		DisableBuyButton();

		GameObject features = GameObject.FindGameObjectWithTag("Features");
		if (features != null)
		{
			paraHandle = features.GetComponent<Paratroopers>();
			airsHandle = features.GetComponent<Airsupport>();
		}
		GameObject levelEnd = GameObject.FindGameObjectWithTag("LevelEnd");
		if (levelEnd != null)
		{
			levelEndCheck = levelEnd.GetComponent<LevelEndCheck>();
		}

		// Labels are localized before prices are written.
		LocalizeAndStyleText();
		UpdateItemPrices();
		
		// Boot camp greys out every item button. The three named scenes also lock the buy button,
		// so nothing can be added or bought there.
		if(Application.loadedLevelName == GameSettings.bootCampSceneName)
		{
			isBootCampLevel = true;
			BootCampDisable();
		}
		else if(Application.loadedLevelName == "Level4" || Application.loadedLevelName == "Level12" || Application.loadedLevelName == "Level29")
		{
			DriveMissionDisable();
		}
		
		// Read by the Start*Animation methods, so those should run only after Start.
		highLightColor = new Color(1f,1f,1f,0f);
	}

	void Update()
	{

	}

	/// <summary>
	/// For the four listed language files the section headers are plain uppercase text; every other
	/// language gets a "&gt;&gt;" prefix. The total label always ends with a colon.
	/// </summary>
	void LocalizeAndStyleText()
	{
		hqStoreText.GetComponent<SpriteText>().Text = TextManager.GetText("INGAME_STORE_HEADER").ToUpper();
		
		if(LanguageDetect.getLanguageFileFromAutoDetect() == LanguageDetect.chineseFile
		   || LanguageDetect.getLanguageFileFromAutoDetect() == LanguageDetect.japaneseFile
		   || LanguageDetect.getLanguageFileFromAutoDetect() == LanguageDetect.koreanFile
		   || LanguageDetect.getLanguageFileFromAutoDetect() == LanguageDetect.traditionalFile)
		{
			ammunitionText.GetComponent<SpriteText>().Text = TextManager.GetText("INGAME_STORE_AMMUNITION").ToUpper();
			suppliesText.GetComponent<SpriteText>().Text = TextManager.GetText("INGAME_STORE_SUPPLIES").ToUpper();
		}
		else
		{
			ammunitionText.GetComponent<SpriteText>().Text = ">>" + TextManager.GetText("INGAME_STORE_AMMUNITION").ToUpper();
			suppliesText.GetComponent<SpriteText>().Text = ">>" + TextManager.GetText("INGAME_STORE_SUPPLIES").ToUpper();
		}
		totalText.GetComponent<SpriteText>().Text = TextManager.GetText("INGAME_STORE_TOTAL").ToUpper() + ":";
		
		buyText.GetComponent<SpriteText>().Text = TextManager.GetText("INGAME_SHOP_BUY").ToUpper();
		abortText.GetComponent<SpriteText>().Text = TextManager.GetText("ABORT_MISSION").ToUpper();
	}

	/// <summary>
	/// Each price label shows only the item's cpPrice, passed through Functions.GetSpaceToCPAmount
	/// for display.
	/// </summary>
	void UpdateItemPrices()
	{
		UpdateSingleItemPrice(airstrikePrice, ItemBase.ItemName.AirStrike);
		UpdateSingleItemPrice(bazookaPrice, ItemBase.ItemName.Bazooka);
		UpdateSingleItemPrice(grenadePrice, ItemBase.ItemName.Grenade);
		UpdateSingleItemPrice(medipackPrice, ItemBase.ItemName.Medipack);
		UpdateSingleItemPrice(intelpackPrice, ItemBase.ItemName.Intelpack);
		UpdateSingleItemPrice (paratrooperPrice, ItemBase.ItemName.Paratrooper);
		UpdateSingleItemPrice (speedboostPrice, ItemBase.ItemName.SpeedBoost);
	}

	void UpdateSingleItemPrice(Transform priceTransform, ItemBase.ItemName checkItem)
	{
		SpriteText priceText = priceTransform.GetComponent<SpriteText>();
		ShopItem.ShopPrice price = ShopInventory.GetItem(checkItem).GetPrice();
		priceText.Text = Functions.GetSpaceToCPAmount(price.cpPrice.ToString());
	}
	
	/// <summary>
	/// Refreshed on every ShowAllElements, so the icon reflects an intel pack bought earlier.
	/// </summary>
	void ShowIntelPackPurchasedIconIfNeeded()
	{
		if(PlayerInventory.DoesPlayerHave(ItemBase.ItemName.Intelpack))
		{
			intelPackPurchased.renderer.enabled = true;
		}
		else
		{
			intelPackPurchased.renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Disables and dims all seven item buttons, then removes the real money button from the top
	/// bar.
	/// </summary>
	void BootCampDisable()
	{
		airstrikeNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		airstrikeNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
		grenadeNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		grenadeNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
		// The bazooka color must be read before it is dimmed two lines below, or normalColor would
		// capture the grey.
		normalColor = bazookaNumberText.parent.GetComponent<UIActionBtn>().Color;
		bazookaNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		bazookaNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
		medipackNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		medipackNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
		intelpackNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		intelpackNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
		paratrooperNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		paratrooperNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
		speedboostNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		speedboostNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
		
		GameObject RealMoneyButton = base.transform.FindChild("TopBar/RealMoneyButtonParent/RealMoneyButton").gameObject;
		if(RealMoneyButton != null)
		{
			Destroy(RealMoneyButton);
		}
	}
	
	/// <summary>
	/// Re-enables only the bazooka button, so the tutorial can unlock buying it alone.
	/// </summary>
	public void BootCampEnableButtons()
	{
		bazookaNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
		bazookaNumberText.parent.GetComponent<UIActionBtn>().Color = normalColor;
	}

	/// <summary>
	/// Like BootCampDisable, but it also locks the buy button and keeps the real money button.
	/// </summary>
	void DriveMissionDisable()
	{
		buyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		buyButtonGO.GetComponent<UIActionBtn>().Color = disableColor;
		buyButtonGO.Find("BuyText").GetComponent<SpriteText>().Color = disableColor;

		airstrikeNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		airstrikeNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
		bazookaNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		bazookaNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
		grenadeNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		grenadeNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
		medipackNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		medipackNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
		intelpackNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		intelpackNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
		paratrooperNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		paratrooperNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
		speedboostNumberText.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		speedboostNumberText.parent.GetComponent<UIActionBtn>().Color = disableColor;
	}

	/// <summary>
	/// The animated path tweens from the current position, and the instant path shifts at once;
	/// both move by hidePos. The tween ignores time scale, so it still runs while the game is
	/// paused. Cart counts are not cleared here, only the total label and buy button;
	/// ShowAllElements clears the counts.
	/// </summary>
	public void HideAllElements(bool useAnimation)
	{
		if(useAnimation)
			iTween.MoveTo(gameObject, iTween.Hash("position", transform.position + hidePos, "time", elementsHideTime, "ignoretimescale", true));
		else
			transform.position += hidePos;

		// Also closes the options overlay, if it is open.
		isSomethingSelected = false;
		DisableBuyButton();
		UpdateTotalPrice(0);
		if (optionsLiteLogic != null) {
			optionsLiteLogic.ResetToHiddenState();
			optionsLiteLogic = null;
		}
	}

	/// <summary>
	/// Zeroes the cart, refreshes the balances and intel icon, and shows every count as 0 with its
	/// minus button hidden before the panel slides in.
	/// </summary>
	public void ShowAllElements(bool useAnimation)
	{
		ResetAmounts();
		UpdateCPamount();
		UpdateMedalamount();
		ShowIntelPackPurchasedIconIfNeeded();

		// After ResetAmounts every count is zero, so passing 0 matches the cart.
		foreach(KeyValuePair<ItemBase.ItemName,int> entry in shoppingCart)
			UpdateNumberAndMinusButton(entry.Key, 0);
		
		if(useAnimation)
			StartCoroutine (StartShowElements());
		else
			transform.position -= hidePos;
	}
	
	/// <summary>
	/// Waits about 0.1 s of real time, polling each frame so time scale does not affect it, then
	/// tweens up from wherever the panel is at that moment.
	/// </summary>
	IEnumerator StartShowElements()
	{
		float endTime = Time.realtimeSinceStartup + 0.1f;
		while (Time.realtimeSinceStartup < endTime)
			yield return 0;
		
		iTween.MoveTo(gameObject, iTween.Hash("position", transform.position - hidePos, "time", elementsHideTime, "ignoretimescale", true));
	}

	/// <summary>
	/// The child named "BuyText" must exist, because its label is dimmed together with the button.
	/// </summary>
	void DisableBuyButton()
	{
		buyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		buyButtonGO.GetComponent<UIActionBtn>().SetColor(disableColor);
		buyButtonGO.Find("BuyText").GetComponent<SpriteText>().SetColor(disableColor);
	}

	void EnableBuyButton()
	{
		buyButtonGO.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
		buyButtonGO.GetComponent<UIActionBtn>().SetColor(Color.white);
		buyButtonGO.Find("BuyText").GetComponent<SpriteText>().SetColor(Color.white);
	}

	/// <summary>
	/// Writing into shoppingCart while enumerating it would invalidate the enumerator. The zeros
	/// therefore go into a new dictionary with the same keys, which then replaces the old one.
	/// </summary>
	void ResetAmounts()
	{
		Dictionary<ItemBase.ItemName,int> tempDict = new Dictionary<ItemBase.ItemName,int>();
		
		foreach(KeyValuePair<ItemBase.ItemName,int> entry in shoppingCart)
			tempDict[entry.Key] = 0;
		
		shoppingCart = tempDict;
	}

	/// <summary>
	/// Sums count times cpPrice over all items. For example, 2 grenades at 100 plus 1 medipack at
	/// 250 gives 450.
	/// </summary>
	int CalculateCartTotal()
	{
		int tempTotal = 0;
		foreach(KeyValuePair<ItemBase.ItemName,int> entry in shoppingCart)
			tempTotal += entry.Value * ShopInventory.GetItem(entry.Key).GetPrice().cpPrice;

		return tempTotal;
	}

	/// <summary>
	/// Public so other code can refresh the balance after command points change.
	/// </summary>
	public void UpdateCPamount()
	{
		cpAmountText.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(CommandPoints.GetCommandPoints().ToString());
	}

	public void UpdateMedalamount()
	{
		medalAmountText.GetComponent<SpriteText>().Text = DogTags.GetDogTags().ToString();
	}

	void UpdateTotalPrice(int newTotalPrice)
	{
		totalPriceText.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(newTotalPrice.ToString());
	}

	/// <summary>
	/// The key must already be in the dictionary, or += throws.
	/// </summary>
	void AddToCart(ItemBase.ItemName itemName)
	{
		shoppingCart[itemName] += 1;
	}

	/// <summary>
	/// This method has no lower bound itself. At zero, UpdateNumberAndMinusButton disables and
	/// hides the minus button, so the count cannot be lowered further through it.
	/// </summary>
	void RemoveFromCart(ItemBase.ItemName itemName)
	{
		shoppingCart[itemName] -= 1;
	}

	/// <summary>
	/// True only when the item's count is above zero.
	/// </summary>
	bool DoesCartHave(ItemBase.ItemName itemName)
	{
		if(shoppingCart[itemName] > 0)
			return true;

		return false;
	}

	/// <summary>
	/// Both the control state and the renderer change, so a hidden button cannot be tapped either.
	/// </summary>
	void ShowMinusButton(Transform buttonTransform)
	{
		buttonTransform.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
		buttonTransform.renderer.enabled = true;
	}

	void HideMinusButton(Transform buttonTransform)
	{
		buttonTransform.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		buttonTransform.renderer.enabled = false;
	}

	/// <summary>
	/// One case per item writes the count label and shows or hides that item's minus button. An
	/// item without a case here updates nothing.
	/// </summary>
	void UpdateNumberAndMinusButton (ItemBase.ItemName itemName, int amount)
	{
		string amountText = amount.ToString();

		switch (itemName)
		{
		case ItemBase.ItemName.AirStrike:
			airstrikeNumberText.GetComponent<SpriteText>().Text = amountText;
			if (amount > 0)
				ShowMinusButton(airstrikeMinusButton);
			else
				HideMinusButton(airstrikeMinusButton);
			break;
		case ItemBase.ItemName.Bazooka:
			bazookaNumberText.GetComponent<SpriteText>().Text = amountText;
			if(amount > 0)
				ShowMinusButton(bazookaMinusButton);
			else
				HideMinusButton(bazookaMinusButton);
			break;
		case ItemBase.ItemName.Grenade:
			grenadeNumberText.GetComponent<SpriteText>().Text = amountText;
			if(amount > 0)
				ShowMinusButton(grenadeMinusButton);
			else
				HideMinusButton(grenadeMinusButton);
			break;
		case ItemBase.ItemName.Intelpack:
			intelpackNumberText.GetComponent<SpriteText>().Text = amountText;
			if(amount > 0)
				ShowMinusButton(intelpackMinusButton);
			else
				HideMinusButton(intelpackMinusButton);
			break;
		case ItemBase.ItemName.Medipack:
			medipackNumberText.GetComponent<SpriteText>().Text = amountText;
			if(amount > 0)
				ShowMinusButton(medipackMinusButton);
			else
				HideMinusButton(medipackMinusButton);
			break;
		case ItemBase.ItemName.Paratrooper:
			paratrooperNumberText.GetComponent<SpriteText>().Text = amountText;
			if (amount > 0)
				ShowMinusButton (paratrooperMinusButton);
			else
				HideMinusButton (paratrooperMinusButton);
			break;
		case ItemBase.ItemName.SpeedBoost:
			speedboostNumberText.GetComponent<SpriteText>().Text = amountText;
			if (amount > 0)
				ShowMinusButton (speedboostMinusButton);
			else
				HideMinusButton (speedboostMinusButton);
			break;
		}
	}

	/// <summary>
	/// Applies the per-item limits before the command point check, and shows a popup on refusal.
	/// Intel pack: at most one in the cart, and only while the shop still lists it as buyable.
	/// Medipack and speed boost: one each per purchase. Air strike, bazooka and grenade have no
	/// limit here.
	/// </summary>
	bool IsAllowedBuy(ItemBase.ItemName itemName)
	{
		bool isAllowed = true;

		switch (itemName)
		{
		case ItemBase.ItemName.Intelpack:
			if(shoppingCart[ItemBase.ItemName.Intelpack] > 0 || !ShopInventory.IsItemBuyable(itemName))
			{
				PopupFactory.CreateSingleButton(
					PopupController.PopupImage.IntelPack,
					TextManager.GetText("INGAME_SHOP_SORRY"),
					TextManager.GetText("INGAME_SHOP_SORRY_INTELPACK"),
					TextManager.GetText("OK")
				);
				isAllowed = false;
			}
			break;
		case ItemBase.ItemName.Medipack:
			if(shoppingCart[ItemBase.ItemName.Medipack] > 0)
			{
				PopupFactory.CreateSingleButton(
					PopupController.PopupImage.Medipack,
					TextManager.GetText("INGAME_SHOP_SORRY"),
					TextManager.GetText("INGAME_SHOP_SORRY_MEDIPACK"),
					TextManager.GetText("OK")
				);
				isAllowed = false;
			}
			break;
		case ItemBase.ItemName.SpeedBoost:
			if(shoppingCart[ItemBase.ItemName.SpeedBoost] > 0)
			{
				PopupFactory.CreateSingleButton(
					PopupController.PopupImage.SpeedBoost,
					TextManager.GetText("INGAME_SHOP_SORRY"),
					TextManager.GetText("INGAME_SHOP_SORRY_SPEED"),
					TextManager.GetText("OK")
				);
				isAllowed = false;
			}
			break;
		case ItemBase.ItemName.Paratrooper:
			// Needs at least one soldier already present, and present plus carted below the
			// maximum. With a max of 4 and 2 present, 1 in the cart passes (3<4), but 2 in the
			// cart fails (4<4 is false).
			if (paraHandle.GetSoldierCount () > 0 && paraHandle.GetSoldierCount () + shoppingCart [ItemBase.ItemName.Paratrooper] < paraHandle.GetMaxSoldierCount ()) {
			} else {
				PopupFactory.CreateSingleButton(
					PopupController.PopupImage.Airborne,
					TextManager.GetText("INGAME_SHOP_SORRY"),
					TextManager.GetText("INGAME_SHOP_SORRY_PARATROOPER"),
					TextManager.GetText("OK")
				);
				isAllowed = false;
			}
			break;
		}
		return isAllowed;
	}

	/// <summary>
	/// Checks the limits first, then the affordability, then adds one unit. Command points are only
	/// compared here; nothing is charged until BuySelectedItem.
	/// </summary>
	public void SelectItem (ItemBase.ItemName itemName)
	{
		ShopItem item = ShopInventory.GetItem(itemName);
		ShopItem.ShopPrice price = item.GetPrice ();
		
		if (!IsAllowedBuy (itemName))
			return;
		
		// The cart total plus this one price must not exceed the balance. For example, a balance
		// of 500, a cart of 450 and a price of 100 gives 550, so the not-enough-CP popup opens.
		if ((this.CalculateCartTotal () + price.cpPrice) > CommandPoints.GetCommandPoints ())
		{
			ShowNotEnoughCPPopup ();
		} else
		{
			// In boot camp, picking a bazooka stops its highlight. During the BuyBazookas task it
			// then pulses the buy button to point at the next step.
			if(isBootCampLevel && itemName == ItemBase.ItemName.Bazooka)
			{
				StopBazookaAnimation();
				
				BootCamp bootCamp = GameObject.FindGameObjectWithTag ("LevelEnd").transform.GetComponent<BootCamp> ();
				if(bootCamp.GetTutorialTask() == BootCamp.TutorialTasks.BuyBazookas)
				{
					StartBuyAnimation();
				}
			}
			
			AddToCart (itemName);
			UpdateNumberAndMinusButton (itemName, shoppingCart [itemName]);
			UpdateTotalPrice (CalculateCartTotal ());
			isSomethingSelected = true;
			EnableBuyButton ();
		}
	}
	
	/// <summary>
	/// Removes one unit and refreshes the label and total. Once the total reaches 0, the buy button
	/// is disabled and the selection flag cleared.
	/// </summary>
	public void DeselectItem (ItemBase.ItemName itemName)
	{
		RemoveFromCart (itemName);
		UpdateNumberAndMinusButton (itemName, shoppingCart [itemName]);
		UpdateTotalPrice (CalculateCartTotal ());
		
		if (CalculateCartTotal () > 0)
		{
		} else {
			DisableBuyButton ();
			isSomethingSelected = false;
		}
	}
	
	/// <summary>
	/// Shows a one-button popup with the item's localized name and description.
	/// </summary>
	public void ShowItemInfo (ItemBase.ItemName itemName)
	{
		switch (itemName)
		{
		case ItemBase.ItemName.AirStrike:
			PopupFactory.CreateSingleButton(
				PopupController.PopupImage.AirStrike,
				TextManager.GetText("AIRSTRIKE"),
				TextManager.GetText("INGAME_SHOP_AIRSTRIKE_DESCRIPTION"),
				TextManager.GetText("OK")
			);
			break;
		case ItemBase.ItemName.Bazooka:
			PopupFactory.CreateSingleButton(
				PopupController.PopupImage.Bazooka,
				TextManager.GetText("BAZOOKA"),
				TextManager.GetText("INGAME_SHOP_BAZOOKA_DESCRIPTION"),
				TextManager.GetText("OK")
			);
			break;
		case ItemBase.ItemName.Grenade:
			PopupFactory.CreateSingleButton(
				PopupController.PopupImage.Grenade,
				TextManager.GetText("GRENADE"),
				TextManager.GetText("INGAME_SHOP_GRENADE_DESCRIPTION"),
				TextManager.GetText("OK")
			);
			break;
		case ItemBase.ItemName.Intelpack:
			PopupFactory.CreateSingleButton(
				PopupController.PopupImage.IntelPack,
				TextManager.GetText("INTEL_PACK"),
				TextManager.GetText("INGAME_SHOP_INTEL_PACK_DESCRIPTION"),
				TextManager.GetText("OK")
			);
			break;
		case ItemBase.ItemName.Medipack:
			PopupFactory.CreateSingleButton(
				PopupController.PopupImage.Medipack,
				TextManager.GetText("MEDIPACK"),
				TextManager.GetText("INGAME_SHOP_MEDIPACK_DESCRIPTION"),
				TextManager.GetText("OK")
			);
			break;
		case ItemBase.ItemName.Paratrooper:
			PopupFactory.CreateSingleButton(
				PopupController.PopupImage.Airborne,
				TextManager.GetText("PARATROOPER"),
				TextManager.GetText("INGAME_SHOP_PARATROOPER_DESCRIPTION"),
				TextManager.GetText("OK")
			);
			break;
		case ItemBase.ItemName.SpeedBoost:
			PopupFactory.CreateSingleButton(
				PopupController.PopupImage.SpeedBoost,
				TextManager.GetText("SPEED_BOOST"),
				TextManager.GetText("INGAME_SHOP_SPEED_DESCRIPTION"),
				TextManager.GetText("OK")
			);
			break;
		}
	}
	
	/// <summary>
	/// Charges and delivers the whole cart one unit at a time, then plays the sounds, logs the
	/// event and closes the store.
	/// </summary>
	public void BuySelectedItem()
	{
		Dictionary<ItemBase.ItemName,int> supportDict = new Dictionary<ItemBase.ItemName,int>();
		bool playFlybySound = false;
		bool needToRemoveSoldiersFromCalling = false;
		
		GameObject soldierObject = GameObject.FindGameObjectWithTag ("Soldier");
		int firstParatrooperFactor = 0;
		// firstParatrooperFactor becomes 1 when the cart holds any item other than paratroopers or intel.
		// The inner break only leaves the loop over units; the outer loop keeps scanning.
		foreach(KeyValuePair<ItemBase.ItemName,int> entry in shoppingCart)
		{
			for(int i=0; i<entry.Value; i++)
			{
				if(entry.Key != ItemBase.ItemName.Paratrooper && entry.Key != ItemBase.ItemName.Intelpack)
				{
					firstParatrooperFactor = 1;
					break;
				}
			}
		}
		
		// Units are bought only when at least one Soldier-tagged object exists. Each unit is
		// charged separately through UseCommandPoints.buyItem, so a failed charge skips just that
		// unit.
		if (soldierObject != null) {
			foreach (KeyValuePair<ItemBase.ItemName,int> entry in shoppingCart) {
				for (int i=0; i<entry.Value; i++) {
					switch (entry.Key) {
					case ItemBase.ItemName.AirStrike:
						// Each successfully charged supply item is counted into supportDict so
						// that all of them arrive in one combined drop.
						if (BuyAirStrike()) {
							if (supportDict.ContainsKey(ItemBase.ItemName.AirStrike))
							{
								supportDict[ItemBase.ItemName.AirStrike] += 1;
							} else {
								supportDict.Add (ItemBase.ItemName.AirStrike, 1);
							}
							playFlybySound = true;
							needToRemoveSoldiersFromCalling = true;
						}
						break;
					case ItemBase.ItemName.Bazooka:
						if (BuyBazooka()) {
							if (supportDict.ContainsKey(ItemBase.ItemName.Bazooka))
							{
								supportDict[ItemBase.ItemName.Bazooka] += 1;
							} else {
								supportDict.Add (ItemBase.ItemName.Bazooka, 1);
							}
							playFlybySound = true;
							needToRemoveSoldiersFromCalling = true;
						}
						break;
					case ItemBase.ItemName.Grenade:
						if (BuyGrenades()) {
							if (supportDict.ContainsKey(ItemBase.ItemName.Grenade))
							{
								supportDict[ItemBase.ItemName.Grenade] += 1;
							} else {
								supportDict.Add (ItemBase.ItemName.Grenade, 1);
							}
							playFlybySound = true;
							needToRemoveSoldiersFromCalling = true;
						}
						break;
					// The intel pack adds nothing to the drop and does not trigger the flyby
					// sound.
					case ItemBase.ItemName.Intelpack:
						if (BuyIntelpack()) {
						}
						break;
					case ItemBase.ItemName.Medipack:
						if (BuyMedipack()) {
							if (supportDict.ContainsKey(ItemBase.ItemName.Medipack))
							{
								supportDict[ItemBase.ItemName.Medipack] += 1;
							} else {
								supportDict.Add (ItemBase.ItemName.Medipack, 1);
							}
							playFlybySound = true;
							needToRemoveSoldiersFromCalling = true;
						}
						break;
					case ItemBase.ItemName.SpeedBoost:
						if (BuySpeedBoost()) {
							if (supportDict.ContainsKey(ItemBase.ItemName.SpeedBoost))
							{
								supportDict[ItemBase.ItemName.SpeedBoost] += 1;
							} else {
								supportDict.Add (ItemBase.ItemName.SpeedBoost, 1);
							}
							playFlybySound = true;
							needToRemoveSoldiersFromCalling = true;
						}
						break;
					case ItemBase.ItemName.Paratrooper:
						// The offset is the first factor plus the unit index. With a grenade also
						// in the cart, three paratroopers get 1, 2 and 3; without one, they get 0,
						// 1 and 2.
						if(BuyParatrooper(firstParatrooperFactor+i))
						{
							playFlybySound = true;
						}
						break;
					}
				}
			}
		}
		
		// One combined drop and one achievement increment per purchase, however many supply units
		// were bought.
		if(supportDict.Count > 0) 
		{
			airsHandle.CallCombinationDrop (supportDict);
			AchievementAgent.IncreaseAndCheck(AchievementAgent.AchievementType.AIR_SUPPORT);
		}
		if(playFlybySound)
		{
			PlayPlaneFlyby();		
		}
		
		// Outside boot camp, the first in-game purchase ever is logged once, with the level from
		// MenuProperties.nextLevel.
		if(!isBootCampLevel)
		{
			if(MenuProperties.isFirstTimeInGameShopPurchased == false)
			{
				MenuProperties.isFirstTimeInGameShopPurchased = true;
				Dictionary<string, string> firstTimeFlurryData = new Dictionary<string, string>();
				firstTimeFlurryData.Add("FIRST_TIME_PURCHASED", "Level_" + MenuProperties.nextLevel);
				FlurryAgent.LogEventWithParameters("In_Game_Purchases_v2", firstTimeFlurryData);
			}
		}
		
		// Plays whenever a cashier clip is assigned.
		if(soundCashier != null)
		{
			AudioSource.PlayClipAtPoint(soundCashier, Vector3.zero, GameSettings.audioEffectVolume);
		}
		
		// Soldiers are halted only after a supply drop and when no paratroopers are in the cart.
		// The cart is not cleared by this method, so its counts are still readable here.
		if(needToRemoveSoldiersFromCalling)
		{
			if(!shoppingCart.ContainsKey(ItemBase.ItemName.Paratrooper) || shoppingCart[ItemBase.ItemName.Paratrooper] <= 0)
			{
				StopSoldiers();
			}
		}
		
		CloseHqButton();
	}
	
	/// <summary>
	/// Sets isMoving to false on the CharacterBase of every object tagged Soldier.
	/// </summary>
	void StopSoldiers()
	{
		GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		if(soldiers != null)
		{
			for(int i=0; i<soldiers.Length; i++)
			{
				CharacterBase character = soldiers[i].transform.GetComponent<CharacterBase>();
				character.isMoving = false;
			}
		}
	}
	
	/// <summary>
	/// Skipped entirely when effect volume is 0. Otherwise the clip volume is the product of the
	/// two settings; for example, 0.8 and 0.5 give 0.4.
	/// </summary>
	public void PlayPlaneFlyby()
	{
		if (GameSettings.audioEffectVolume > 0)
		{
			AudioSource.PlayClipAtPoint(planeFlybyAudio, Vector3.zero, planeFlybyVolume * GameSettings.audioEffectVolume);
		}
	}

	/// <summary>
	/// Passes the item's enum name in uppercase to LevelEndCheck.
	/// </summary>
	void AddBoughtToFlurryData(ItemBase.ItemName itemBought)
	{
		levelEndCheck.AddInGameBoughtToFlurry (itemBought.ToString ().ToUpper ());
	}

	/// <summary>
	/// The offset is passed on to CallParatrooper for this drop, and is applied only after the
	/// charge succeeds.
	/// </summary>
	bool BuyParatrooper(int yIncreaseFactor)
	{
		if (UseCommandPoints.buyItem (ItemBase.ItemName.Paratrooper, true))
		{
			paraHandle.CallParatrooper(yIncreaseFactor);
			AddBoughtToFlurryData (ItemBase.ItemName.Paratrooper);
			return true;
		}
		return false;
	}

	bool BuyMedipack()
	{
		if (UseCommandPoints.buyItem (ItemBase.ItemName.Medipack, true))
		{
			AddBoughtToFlurryData (ItemBase.ItemName.Medipack);
			return true;
		}
		return false;
	}

	bool BuySpeedBoost()
	{
		if (UseCommandPoints.buyItem (ItemBase.ItemName.SpeedBoost, true))
		{
			AddBoughtToFlurryData (ItemBase.ItemName.SpeedBoost);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Reveals all enemies on the Map, records ownership, and marks the item sold out, which makes
	/// IsAllowedBuy refuse later intel packs.
	/// </summary>
	bool BuyIntelpack()
	{
		if (UseCommandPoints.buyItem (ItemBase.ItemName.Intelpack, true))
		{
			GameObject.FindGameObjectWithTag ("Features").transform.GetComponent<Map> ().SetShowAllEnemies ();
			PlayerInventory.IncreaseAmountByOne (ItemBase.ItemName.Intelpack);
			ShopInventory.SetToSoldOut (ItemBase.ItemName.Intelpack);
			AddBoughtToFlurryData (ItemBase.ItemName.Intelpack);
			return true;
		}
		return false;
	}

	bool BuyGrenades()
	{
		if (UseCommandPoints.buyItem (ItemBase.ItemName.Grenade, true))
		{
			AddBoughtToFlurryData (ItemBase.ItemName.Grenade);
			return true;
		}
		return false;
	}

	/// <summary>
	/// In boot camp, the first successful bazooka bought during the BuyBazookas task advances the
	/// tutorial. The flag keeps further bazookas in the same or later purchases from calling
	/// NextTask again.
	/// </summary>
	bool BuyBazooka()
	{
		if (UseCommandPoints.buyItem (ItemBase.ItemName.Bazooka, true))
		{
			AddBoughtToFlurryData (ItemBase.ItemName.Bazooka);
			if(!isBootCampNextTaskDone && isBootCampLevel)
			{
				BootCamp bootCamp = GameObject.FindGameObjectWithTag ("LevelEnd").transform.GetComponent<BootCamp> ();
				
				if(bootCamp != null && bootCamp.GetTutorialTask() == BootCamp.TutorialTasks.BuyBazookas)
				{
					isBootCampNextTaskDone = true;
					
					bootCamp.NextTask();
				}
			}
			return true;
		}
		return false;
	}
	
	bool BuyAirStrike()
	{
		if (UseCommandPoints.buyItem (ItemBase.ItemName.AirStrike, true))
		{
			AddBoughtToFlurryData (ItemBase.ItemName.AirStrike);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Suppressed in boot camp. The real money page is set to the CP page before the popup opens,
	/// so choosing Yes lands there.
	/// </summary>
	void ShowNotEnoughCPPopup()
	{
		if(isBootCampLevel)
			return;
		
		MenuProperties.realMoneyPageToShow = RealMoneyMenuNew.RealMoneyState.CpPage;
		PopupFactory.CreateTwoButton(
			PopupController.PopupImage.CommandPoint,
			TextManager.GetText("POPUP_NO_CP_TITLE"),
			TextManager.GetText("POPUP_NO_CP_BODY"),
			TextManager.GetText("NO"),
			TextManager.GetText("YES"),
			PopupController.ButtonActionType.Close,
			PopupController.ButtonActionType.OpenRealMoneyMenu
		);
	}
	
	/// <summary>
	/// Acts as a toggle: it creates the real money menu, or closes the existing one. The options
	/// overlay is closed first. Low-generation devices load the prefab variant whose path ends in
	/// "Low".
	/// </summary>
	void ShowRealMoneyMenu()
	{
		if (optionsLiteLogic != null) {
			optionsLiteLogic.ResetToHiddenState();
			optionsLiteLogic = null;
		}
		if(realMoneyMenu == null)
		{
			string loadPath = "RealMoney/RealMoneyMenuNew";
			if (GameSettings.IsLowiPhoneGeneration())
				loadPath += "Low";
			
			GameObject rmmObject = Instantiate(Resources.Load(loadPath, typeof(GameObject)), new Vector3(0f, 0f, -1470f), Quaternion.identity) as GameObject;
			realMoneyMenu = rmmObject.GetComponent<RealMoneyMenuNew>();
		}
		else
		{
			realMoneyMenu.Close();
			realMoneyMenu = null;
		}
	}

	public void ShowAbortDialog() {
		PopupFactory.CreateTwoButton(
			PopupController.PopupImage.Basic,
			TextManager.GetText("ABORT_WARNING"),
			TextManager.GetText("ABORT_DESCRIPTION"),
			TextManager.GetText("NO"),
			TextManager.GetText("YES"),
			PopupController.ButtonActionType.Close,
			PopupController.ButtonActionType.AbortMission
		);
	}
	
	/// <summary>
	/// Acts as a toggle: it creates the options overlay from its prefab, or hides and forgets the
	/// current one.
	/// </summary>
	public void OpenOptions()
	{
		if (optionsLiteLogic == null) {
			GameObject optionsObject = Instantiate (Resources.Load ("options/OptionsLitePrefab", typeof(GameObject))) as GameObject;
			optionsLiteLogic = optionsObject.GetComponent<OptionsLiteLogic> ();
		} else {
			optionsLiteLogic.ResetToHiddenState();
			optionsLiteLogic = null;
		}
	}

	public void OpenRealMoney()
	{
		ShowRealMoneyMenu();
	}
	
	/// <summary>
	/// While the real money menu is open, this backs out of that menu and leaves the store open.
	/// Otherwise it stops any tutorial highlights, shows 0 on every count label and returns the
	/// parent InGameButtonsNew to ButtonsOnly. The cart dictionary keeps its counts until the next
	/// ShowAllElements.
	/// </summary>
	public void CloseHqButton()
	{
		if(realMoneyMenu != null)
		{
			realMoneyMenu.BackAction();
		}
		else
		{
			if(isBootCampLevel)
			{
				StopBazookaAnimation();
				StopBuyAnimation();
				StopBackAnimation();
			}
			
			airstrikeNumberText.GetComponent<SpriteText>().Text = "0";
			bazookaNumberText.GetComponent<SpriteText>().Text = "0";
			grenadeNumberText.GetComponent<SpriteText>().Text = "0";
			medipackNumberText.GetComponent<SpriteText>().Text = "0";
			intelpackNumberText.GetComponent<SpriteText>().Text = "0";
			paratrooperNumberText.GetComponent<SpriteText>().Text = "0";
			speedboostNumberText.GetComponent<SpriteText>().Text = "0";
			transform.parent.GetComponent<InGameButtonsNew>().ChangeStateTo(InGameButtonsNew.InGameButtonState.ButtonsOnly);
		}
	}
	
	/// <summary>
	/// Fades the highlight to full alpha over 0.5 s of real time, then calls HighLightAnimation2 by
	/// name, which fades it back out and calls this method again. The loop runs until a Stop method
	/// destroys the iTween component. Renaming either method breaks the callback chain.
	/// </summary>
	void HighLightAnimation(Transform highLight)
	{
		iTween.FadeTo(highLight.gameObject, iTween.Hash(
			"alpha", 1f,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInSine,
			"ignoretimescale", true,
			"looptype", iTween.LoopType.none,
			"oncomplete", "HighLightAnimation2",
			"oncompletetarget", transform.gameObject,
			"oncompleteparams", highLight
			)
		);
	}
	
	void HighLightAnimation2(Transform highLight)
	{
		iTween.FadeTo(highLight.gameObject, iTween.Hash(
			"alpha", 0,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInSine,
			"ignoretimescale", true,
			"looptype", iTween.LoopType.none,
			"oncomplete", "HighLightAnimation",
			"oncompletetarget", transform.gameObject,
			"oncompleteparams", highLight
			)
		);
	}
	
	/// <summary>
	/// Resets the alpha to 0 before the first fade-in, so the pulse does not start from the
	/// previous alpha.
	/// </summary>
	public void StartBazookaAnimation()
	{
		if(isBazookaHighLightOn == false)
		{
			isBazookaHighLightOn = true;
			bazookaHighLight.renderer.enabled = true;
			bazookaHighLight.renderer.material.color = highLightColor;
			HighLightAnimation(bazookaHighLight);
		}
	}
	
	/// <summary>
	/// Hides the overlay and destroys its iTween component, which ends the fade callback loop.
	/// </summary>
	public void StopBazookaAnimation()
	{
		if(isBazookaHighLightOn)
		{
			isBazookaHighLightOn = false;
			bazookaHighLight.renderer.enabled = false;
			if(bazookaHighLight.GetComponent<iTween>() != null)
				Destroy(bazookaHighLight.GetComponent<iTween>());
		}
	}
	
	public void StartBuyAnimation()
	{
		if(isBuyHighLightOn == false)
		{
			isBuyHighLightOn = true;
			buyHighLight.renderer.enabled = true;
			buyHighLight.renderer.material.color = highLightColor;
			HighLightAnimation(buyHighLight);
		}
	}
	
	public void StopBuyAnimation()
	{
		if(isBuyHighLightOn)
		{
			isBuyHighLightOn = false;
			buyHighLight.renderer.enabled = false;
			if(buyHighLight.GetComponent<iTween>() != null)
				Destroy(buyHighLight.GetComponent<iTween>());
		}
	}
	
	public void StartBackAnimation()
	{
		if(isBackHighLightOn == false)
		{
			isBackHighLightOn = true;
			
			backHighLight.renderer.enabled = true;
			backHighLight.renderer.material.color = highLightColor;
			HighLightAnimation(backHighLight);
		}
	}
	
	public void StopBackAnimation()
	{
		if(isBackHighLightOn)
		{
			isBackHighLightOn = false;
			
			backHighLight.renderer.enabled = false;
			if(backHighLight.GetComponent<iTween>() != null)
				Destroy(backHighLight.GetComponent<iTween>());
		}
	}
	
	/// <summary>
	/// Reading renderer.material gives each highlight its own material instance, so those instances
	/// are destroyed here along with the menu.
	/// </summary>
	void OnDestroy()
	{
		if(bazookaHighLight != null && bazookaHighLight.renderer != null && bazookaHighLight.renderer.material != null)
		{
			Destroy(bazookaHighLight.renderer.material);
		}
		
		if(buyHighLight != null && buyHighLight.renderer != null && buyHighLight.renderer.material != null)
		{
			Destroy(buyHighLight.renderer.material);
		}
		
		if(backHighLight != null && backHighLight.renderer != null && backHighLight.renderer.material != null)
		{
			Destroy(backHighLight.renderer.material);
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

public class RealMoneyMenuNew : MonoBehaviour
{
	private static bool enableAdRemove = true;
	
	public enum RealMoneyState
	{
		MainPage, CpPage, MedalsPage, SpecialsPage
	}

	private RealMoneyState currentState;
	public Transform mainPage;
	public Transform cpPage;
	public Transform medalsPage;
	public Transform specialsPage;
	public Transform purchaseAnimationGo;
	
	public Transform storeTopic;
	
	public Transform firstBlockTopic;
	public Transform firstBlockDescription;
	public Transform firstBlockGetIt;
	public Transform secondBlockTopic;
	public Transform secondBlockDescription;
	public Transform secondBlockGetIt;
	
	public Transform commandPointsMainPage;
	public Transform medalsMainPage;
	public Transform specialsMainPage;
	
	public Transform commandPointsCpPage;
	public Transform cpPack1;
	public Transform cpPack2;
	public Transform cpPack3;
	public Transform cpPack4;
	public Transform cpPack5;
	
	public Transform medalsMedalsPage;
	public Transform medalsPack1;
	public Transform medalsPack2;
	public Transform medalsPack3;
	public Transform medalsPack4;
	public Transform medalsPack5;
	
	public Transform specialsSpecialsPage;
	public Transform rookiePackSpecialsPage;
	public Transform valuePackSpecialsPage;
	public Transform specialistUnlockSpecialsPage;
	public Transform specialistUnlockDescriptionSpecialsPage;
	public Transform cpDoubleDescriptionSpecialsPage;
	public Transform xpDoubleDescriptionSpecialsPage;
	public Transform zombieUnlockSpecialsPage;
	public Transform zombieUnlockDescriptionSpecialsPage;
	public Transform removeAdsUnlockSpecialsPage;
	public Transform removeAdsUnlockDescriptionSpecialsPage;
	
	public Transform firstBlockPackCp;
	public Transform secondBlockPackCp;
	public Transform cpPackCp1;
	public Transform cpPackCp2;
	public Transform cpPackCp3;
	public Transform cpPackCp4;
	public Transform cpPackCp5;
	public Transform rookiePackCpSpecialsPage;
	public Transform valuePackCpSpecialsPage;
	
	public Transform firstBlockMedals;
	public Transform secondBlockMedals;
	public Transform medalsPackMedals1;
	public Transform medalsPackMedals2;
	public Transform medalsPackMedals3;
	public Transform medalsPackMedals4;
	public Transform medalsPackMedals5;
	public Transform rookiePackMedalsSpecialsPage;
	public Transform valuePackMedalsSpecialsPage;
	
	public Transform firstBlockPrice;
	public Transform secondBlockPrice;
	public Transform cpPackPrice1;
	public Transform cpPackPrice2;
	public Transform cpPackPrice3;
	public Transform cpPackPrice4;
	public Transform cpPackPrice5;
	public Transform medalsPackPrice1;
	public Transform medalsPackPrice2;
	public Transform medalsPackPrice3;
	public Transform medalsPackPrice4;
	public Transform medalsPackPrice5;
	public Transform rookiePackPriceSpecialsPage;
	public Transform valuePackPriceSpecialsPage;
	public Transform specialistPriceSpecialsPage;
	public Transform cpDoublePriceSpecialsPage;
	public Transform xpDoublePriceSpecialsPage;
	public Transform removeAdsPriceSpecialsPage;
	public Transform zombieUnlockPriceSpecialsPage;
	
	public Transform firstBlockPurchased;
	public Transform secondBlockPurchased;
	public Transform specialistPurchasedSpecialsPage;
	public Transform cpDoublePurchasedSpecialsPage;
	public Transform xpDoublePurchasedSpecialsPage;
	public Transform zombieUnlockPurchasedSpecialsPage;
	public Transform removeAdsPurchasedSpecialsPage;
	
	public Transform firstBlockIcon;
	public Transform secondBlockIcon;
	
	public Material rookiePackMaterial;
	public Material valuePackMaterial;
	public Material CPx2Material;
	public Material XPx2Material;
	public Material removeAdsMaterial;
	public Material specialistUnlockMaterial;
	public Material zombieUnlockMaterial;
	
	public Transform cpCount;
	public Transform medalCount;
	
	private readonly Color disableColor = new Color(0.2f, 0.2f, 0.2f, 1f);

	private bool shouldWeDoAfterPurchaseCheck;
	private ItemBase.ItemName lastTriedPurchase;

	private readonly float menuHideTime = 0.35f;
	private readonly float menuShowTime = 0.35f;
	
	private ItemBase.ItemName firstItem = ItemBase.ItemName.Armor1;
	private ItemBase.ItemName secondItem = ItemBase.ItemName.Armor1;

	private readonly string priceErrorString = "---";
	
	private readonly Vector3 hidePos = new Vector3(0f, -300f, 0f);
	private readonly Vector3 hidePosMain = new Vector3(0f, -300f, 0f);
	private readonly Vector3 hidePosCp = new Vector3(0f, -300f, 0f);
	private readonly Vector3 hidePosMedal = new Vector3(0f, -300f, 0f);
	private readonly Vector3 hidePosSpecials = new Vector3(0f, -300f, 0f);

	private GameObject features;
	private bool showingPurchaseAnimation;

	private readonly float _delay = 0.5f;
	private float _currentDelay;

	void Start()
	{
#if UNITY_ANDROID
		enableAdRemove = false;
#endif
		SoomlaStore.StartIabServiceInBg();
		if(!MenuProperties.isFirstTimeRealMenuShown)
		{
			MenuProperties.isFirstTimeRealMenuShown = true;

			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("FIRST_TIME_SHOWN", "Level_" + MenuProperties.nextLevel);
			FlurryAgent.LogEventWithParameters("Real_Money_Menu_v2", param);
		}

		if(!enableAdRemove)
		{
			this.specialsPage.Find("List/Mover/ItemContainer7").localScale = Vector3.zero;
		}

		FillRandomMainPageEntries();
		LocalizeTexts();
		AdjustCPandMedals();
		AdjustRealPrices();
		UpdateCPandMedals();
		CheckForBoughtIcons();

		HideCpPage(false);
		HideMedalsPage(false);
		HideSpecialsPage(false);

		HideAllElements(false);

		features = GameObject.FindGameObjectWithTag("Features");
		
		this.purchaseAnimationGo.gameObject.SetActiveRecursively(false);
		
		StartCoroutine(ShowAfterStart());
	}

	void Update()
	{
		if(IAPagent.IsPurchaseHappening())
		{
			ShowPurchaseAnimation();
			shouldWeDoAfterPurchaseCheck = true;
		}
		else
		{
			HidePurchaseAnimation();
			
			if(shouldWeDoAfterPurchaseCheck)
			{
				CheckForBoughtIcon(lastTriedPurchase);
				UpdateCPandMedals();
				shouldWeDoAfterPurchaseCheck = false;
			}
		}
	}

	private void HidePurchaseAnimation()
	{
		if(showingPurchaseAnimation)
		{
			this.purchaseAnimationGo.gameObject.SetActiveRecursively(false);
			showingPurchaseAnimation = false;
		}
	}

	private void ShowPurchaseAnimation()
	{
		if(!showingPurchaseAnimation)
		{
			this.purchaseAnimationGo.gameObject.SetActiveRecursively(true);
			showingPurchaseAnimation = true;
		}
	}

	private IEnumerator ShowAfterStart()
	{
		const float delay = 0.1f;
		var endTime = Time.realtimeSinceStartup + delay;
		while(Time.realtimeSinceStartup < endTime) yield return 0;
		
		ShowAllElements(true);
	}
	
	private void ShowAllElements(bool useAnimation)
	{
		if(useAnimation)
		{
			iTween.MoveTo(this.gameObject, iTween.Hash("position",
			                                    transform.position - hidePos, "time", 
			                                    menuShowTime, "ignoretimescale", true, "oncomplete", "ShowSubSectionIfNeeded", "oncompletetarget", transform.gameObject));
		}
		else
		{
			transform.position -= hidePos;
		}
	}

	private void ShowSubSectionIfNeeded()
	{
		if(!IAPagent.ArePurchasesAllowed())
		{
			StartCoroutine(ShowPurchasesNotAllowedPopup());
		}
		else if(!IAPagent.DidProductListFetchSucceed())
		{
			StartCoroutine(ShowProductListFailedPopup());
		}
		else if(MenuProperties.realMoneyPageToShow != RealMoneyState.MainPage)
		{
			StartCoroutine(ShowSubSection());
		}
	}

	private IEnumerator ShowSubSection()
	{
		const float delay = 0.2f;
		var endTime = Time.realtimeSinceStartup + delay;
		while(Time.realtimeSinceStartup < endTime) yield return 0;
		
		ChangeStateTo(MenuProperties.realMoneyPageToShow);
	}

	private IEnumerator ShowPurchasesNotAllowedPopup()
	{
		const float delay = 0.2f;
		var endTime = Time.realtimeSinceStartup + delay;
		while(Time.realtimeSinceStartup < endTime) yield return 0;
		
		PopupFactory.CreateSingleButton(PopupController.PopupImage.Basic, TextManager.GetText("REAL_MONEY_STORE"), TextManager.GetText("IAP_PURCHASE_NOT_ALLOWED_ANDROID"), TextManager.GetText("OK"));
	}

	private IEnumerator ShowProductListFailedPopup()
	{
		const float delay = 0.2f;
		var endTime = Time.realtimeSinceStartup + delay;
		while(Time.realtimeSinceStartup < endTime) yield return 0;
		
		PopupFactory.CreateSingleButton(PopupController.PopupImage.Basic, TextManager.GetText("REAL_MONEY_STORE"), TextManager.GetText("IAP_CANNOT_FETCH_PRODUCT_LIST_ANDROID"), TextManager.GetText("OK"));
	}

	private void HideAllElements(bool useAnimation)
	{
		if(useAnimation)
		{
			iTween.MoveTo(this.gameObject, iTween.Hash("position",
			                                    transform.position + hidePos, "time", 
			                                    menuHideTime, "ignoretimescale", true));
		}
		else
		{
			this.transform.position += hidePos;
		}

		ShowIngameMapStuff();
	}

	private void ShowMainPage(bool useAnimation)
	{
		if(useAnimation)
		{
			iTween.MoveTo(this.mainPage.gameObject, iTween.Hash("position", this.mainPage.position - hidePosMain, "time", 
			                               menuShowTime, "ignoretimescale", true));
		}
		else
		{
			this.mainPage.position -= hidePosMain;
		}
	}

	private void HideIngameMapStuff()
	{
		if(this.features != null)
		{
			features.transform.GetComponent<Map>().SetMapInactive();
		}
	}

	private void ShowIngameMapStuff()
	{
		if(this.features != null)
		{
			features.transform.GetComponent<Map>().SetMapActive(false);
		}
	}

	private void HideMainPage(bool useAnimation)
	{
		if(useAnimation)
		{
			iTween.MoveTo(this.mainPage.gameObject, iTween.Hash("position", this.mainPage.position + hidePosMain, "time", 
			                               menuHideTime, "ignoretimescale", true));
		}
		else
		{
			this.mainPage.position += hidePosMain;
		}
	}

	private void ShowCpPage(bool useAnimation)
	{
		if(useAnimation)
		{
			iTween.MoveTo(this.cpPage.gameObject, iTween.Hash("position", this.cpPage.position - hidePosCp, "time", 
			                               menuShowTime, "ignoretimescale", true));
		}
		else
		{
			this.cpPage.position -= hidePosCp;
		}
	}

	private void HideCpPage(bool useAnimation)
	{
		if(useAnimation)
		{
			iTween.MoveTo(this.cpPage.gameObject, iTween.Hash("position", this.cpPage.position + hidePosCp, "time", 
			                               menuHideTime, "ignoretimescale", true));
		}
		else
		{
			this.cpPage.position += hidePosCp;
		}
	}

	private void ShowMedalsPage(bool useAnimation)
	{
		if(useAnimation)
		{
			iTween.MoveTo(this.medalsPage.gameObject, iTween.Hash("position", this.medalsPage.position - hidePosMedal, "time", 
			                               menuShowTime, "ignoretimescale", true));
		}
		else
		{
			this.medalsPage.position -= hidePosMedal;
		}
	}

	private void HideMedalsPage(bool useAnimation)
	{
		if(useAnimation)
		{
			iTween.MoveTo(this.medalsPage.gameObject, iTween.Hash("position", this.medalsPage.position + hidePosMedal, "time", 
			                               menuHideTime, "ignoretimescale", true));
		}
		else
		{
			this.medalsPage.position += hidePosMedal;
		}
	}

	private void ShowSpecialsPage(bool useAnimation)
	{
		if(useAnimation)
		{
			iTween.MoveTo(this.specialsPage.gameObject, iTween.Hash("position", this.specialsPage.position - hidePosSpecials, "time", 
			                               menuShowTime, "ignoretimescale", true));
		}
		else
		{
			this.specialsPage.position -= hidePosSpecials;
		}
	}

	private void HideSpecialsPage(bool useAnimation)
	{
		if(useAnimation)
		{
			iTween.MoveTo(this.specialsPage.gameObject, iTween.Hash("position", this.specialsPage.position + hidePosSpecials, "time", 
			                               menuHideTime, "ignoretimescale", true));
		}
		else
		{
			this.specialsPage.position += hidePosSpecials;
		}
	}

	private void ChangeStateTo(RealMoneyState newState)
	{
		if(Time.realtimeSinceStartup < _currentDelay)
		{
			return;
		}
		
		_currentDelay = Time.realtimeSinceStartup + _delay;

		switch (currentState)
		{
			case RealMoneyState.CpPage:
				HideCpPage(true);
				break;
			case RealMoneyState.MainPage:
				HideMainPage(true);
				break;
			case RealMoneyState.MedalsPage:
				HideMedalsPage(true);
				break;
			case RealMoneyState.SpecialsPage:
				HideSpecialsPage(true);
				break;
		}
		
		switch (newState)
		{
			case RealMoneyState.CpPage:
				ShowCpPage(true);
				break;
			case RealMoneyState.MainPage:
				ShowMainPage(true);
				break;
			case RealMoneyState.MedalsPage:
				ShowMedalsPage(true);
				break;
			case RealMoneyState.SpecialsPage:
				ShowSpecialsPage(true);
				break;
		}
		
		currentState = newState;
	}

	public void StartPurchase(ItemBase.ItemName itemToBuy)
	{
		if(!IAPagent.ArePurchasesAllowed())
		{
			StartCoroutine(ShowPurchasesNotAllowedPopup());
			return;
		}
		else if(!IAPagent.DidProductListFetchSucceed())
		{
			StartCoroutine(ShowProductListFailedPopup());
			return;
		}
		
		lastTriedPurchase = ShopInventory.GetItem(itemToBuy).GetItemName();
		IAPagent.StartPurchase(ShopInventory.GetItem(itemToBuy).GetDLClink());
	}

	public void StartRestore()
	{
		IAPagent.RestorePurchasedPermanents();
	}

	private void FillRandomMainPageEntries()
	{
		var possibilities = new List<ItemBase.ItemName>();
		possibilities.Add(ItemBase.ItemName.RookiePack);
		
		if(!PlayerInventory.DoesPlayerHave(ItemBase.ItemName.UnlockSpecialists))
			possibilities.Add(ItemBase.ItemName.UnlockSpecialists);
		
		if(!PlayerInventory.DoesPlayerHave(ItemBase.ItemName.ZombieUnlock))
			possibilities.Add(ItemBase.ItemName.ZombieUnlock);
		
		if(!PlayerInventory.DoesPlayerHave(ItemBase.ItemName.CPx2))
			possibilities.Add(ItemBase.ItemName.CPx2);
		
		if(!PlayerInventory.DoesPlayerHave(ItemBase.ItemName.XPx2))
			possibilities.Add(ItemBase.ItemName.XPx2);
		
		if(!PlayerInventory.DoesPlayerHave(ItemBase.ItemName.RemoveAds) && enableAdRemove)
			possibilities.Add(ItemBase.ItemName.RemoveAds);

		secondItem = ItemBase.ItemName.ValuePack;
		if(possibilities.Count == 1)
		{
			firstItem = possibilities[0];
		}
		else
		{
			var randomResult = Random.Range(0, possibilities.Count);
			firstItem = possibilities[randomResult];
		}
		
		switch(firstItem)
		{
			case ItemBase.ItemName.RookiePack:
			{
				this.firstBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_ROOKIE").ToUpper();
				this.firstBlockDescription.renderer.enabled = false;
				this.firstBlockIcon.renderer.material = this.rookiePackMaterial;
				this.firstBlockIcon.localScale = new Vector3(12.8f, 10.07874f, 1f);
				this.firstBlockPurchased.renderer.enabled = false;
				break;
			}
			case ItemBase.ItemName.ValuePack:
			{
				this.firstBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_VALUE").ToUpper();
				this.firstBlockDescription.renderer.enabled = false;
				this.firstBlockIcon.renderer.material = this.valuePackMaterial;
				this.firstBlockIcon.localScale = new Vector3(12.8f, 12.8f, 1f);
				this.firstBlockPurchased.renderer.enabled = false;
				break;
			}
			case ItemBase.ItemName.UnlockSpecialists:
			{
				this.firstBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_TOPIC_UNLOCK").ToUpper();
				this.firstBlockDescription.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_TAG_UNLOCK").ToUpper();
				this.firstBlockIcon.renderer.material = this.specialistUnlockMaterial;
				this.firstBlockIcon.localScale = new Vector3(12.8f, 8.101266f, 1f);
				
				this.firstBlockPackCp.renderer.enabled = false;
				this.firstBlockPackCp.GetChild(0).renderer.enabled = false;
				this.firstBlockMedals.renderer.enabled = false;
				this.firstBlockMedals.GetChild(0).renderer.enabled = false;
				break;
			}
			case ItemBase.ItemName.ZombieUnlock:
			{
				this.firstBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_ZUNLOCK").ToUpper();
				this.firstBlockDescription.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_DESCRIPTION_ZUNLOCK").ToUpper();
				this.firstBlockIcon.renderer.material = this.zombieUnlockMaterial;
				this.firstBlockIcon.localScale = new Vector3(12.8f, 12.8f, 1f);
				
				this.firstBlockPackCp.renderer.enabled = false;
				this.firstBlockPackCp.GetChild(0).renderer.enabled = false;
				this.firstBlockMedals.renderer.enabled = false;
				this.firstBlockMedals.GetChild(0).renderer.enabled = false;
				break;
			}
			case ItemBase.ItemName.CPx2:
			{
				this.firstBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_CP_DOUBLER").ToUpper();
				this.firstBlockDescription.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_DESCRIPTION_CP_DOUBLER").ToUpper();
				this.firstBlockIcon.renderer.material = this.CPx2Material;
				this.firstBlockIcon.localScale = new Vector3(12.8f, 6.9945354f, 1f);
				
				this.firstBlockPackCp.renderer.enabled = false;
				this.firstBlockPackCp.GetChild(0).renderer.enabled = false;
				this.firstBlockMedals.renderer.enabled = false;
				this.firstBlockMedals.GetChild(0).renderer.enabled = false;
				break;
			}
			case ItemBase.ItemName.XPx2:
			{
				this.firstBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_EXP_DOUBLER").ToUpper();
				this.firstBlockDescription.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_DESCRIPTION_EXP_DOUBLER").ToUpper();
				this.firstBlockIcon.renderer.material = this.XPx2Material;
				this.firstBlockIcon.localScale = new Vector3(12.8f, 5.663717f, 1f);
				
				this.firstBlockPackCp.renderer.enabled = false;
				this.firstBlockPackCp.GetChild(0).renderer.enabled = false;
				this.firstBlockMedals.renderer.enabled = false;
				this.firstBlockMedals.GetChild(0).renderer.enabled = false;
				break;
			}
			case ItemBase.ItemName.RemoveAds:
			{
				this.firstBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_REMOVE_ADS").ToUpper();
				this.firstBlockDescription.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_DESCRIPTION_REMOVE_ADS").ToUpper();
				this.firstBlockIcon.renderer.material = this.removeAdsMaterial;
				this.firstBlockIcon.localScale = new Vector3(12.8f, 5.663717f, 1f);
				
				this.firstBlockPackCp.renderer.enabled = false;
				this.firstBlockPackCp.GetChild(0).renderer.enabled = false;
				this.firstBlockMedals.renderer.enabled = false;
				this.firstBlockMedals.GetChild(0).renderer.enabled = false;
				break;
			}
		}
		
		switch(secondItem)
		{
			case ItemBase.ItemName.RookiePack:
			{
				this.secondBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_ROOKIE").ToUpper();
				this.secondBlockDescription.renderer.enabled = false;
				this.secondBlockIcon.renderer.material = this.rookiePackMaterial;
				this.secondBlockIcon.localScale = new Vector3(12.8f, 10.07874f, 1f);
				this.secondBlockPurchased.renderer.enabled = false;
				break;
			}
			case ItemBase.ItemName.ValuePack:
			{
				this.secondBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_VALUE").ToUpper();
				this.secondBlockDescription.renderer.enabled = false;
				this.secondBlockIcon.renderer.material = this.valuePackMaterial;
				this.secondBlockIcon.localScale = new Vector3(12.8f, 12.8f, 1f);
				this.secondBlockPurchased.renderer.enabled = false;
				break;
			}
			case ItemBase.ItemName.UnlockSpecialists:
			{
				this.secondBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_TOPIC_UNLOCK").ToUpper();
				this.secondBlockDescription.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_TAG_UNLOCK").ToUpper();
				this.secondBlockIcon.renderer.material = this.specialistUnlockMaterial;
				this.secondBlockIcon.localScale = new Vector3(12.8f, 8.101266f, 1f);
				
				this.secondBlockPackCp.renderer.enabled = false;
				this.secondBlockPackCp.GetChild(0).renderer.enabled = false;
				this.secondBlockMedals.renderer.enabled = false;
				this.secondBlockMedals.GetChild(0).renderer.enabled = false;
				break;
			}
			case ItemBase.ItemName.ZombieUnlock:
			{
				this.secondBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_ZUNLOCK").ToUpper();
				this.secondBlockDescription.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_DESCRIPTION_ZUNLOCK").ToUpper();
				this.secondBlockIcon.renderer.material = this.zombieUnlockMaterial;
				this.secondBlockIcon.localScale = new Vector3(12.8f, 12.8f, 1f);
				
				this.secondBlockPackCp.renderer.enabled = false;
				this.secondBlockPackCp.GetChild(0).renderer.enabled = false;
				this.secondBlockMedals.renderer.enabled = false;
				this.secondBlockMedals.GetChild(0).renderer.enabled = false;
				break;
			}
			case ItemBase.ItemName.CPx2:
			{
				this.secondBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_CP_DOUBLER").ToUpper();
				this.secondBlockDescription.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_DESCRIPTION_CP_DOUBLER").ToUpper();
				this.secondBlockIcon.renderer.material = this.CPx2Material;
				this.secondBlockIcon.localScale = new Vector3(12.8f, 6.9945354f, 1f);
				
				this.secondBlockPackCp.renderer.enabled = false;
				this.secondBlockPackCp.GetChild(0).renderer.enabled = false;
				this.secondBlockMedals.renderer.enabled = false;
				this.secondBlockMedals.GetChild(0).renderer.enabled = false;
				break;
			}
			case ItemBase.ItemName.XPx2:
			{
				this.secondBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_EXP_DOUBLER").ToUpper();
				this.secondBlockDescription.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_DESCRIPTION_EXP_DOUBLER").ToUpper();
				this.secondBlockIcon.renderer.material = this.XPx2Material;
				this.secondBlockIcon.localScale = new Vector3(12.8f, 5.663717f, 1f);
				
				this.secondBlockPackCp.renderer.enabled = false;
				this.secondBlockPackCp.GetChild(0).renderer.enabled = false;
				this.secondBlockMedals.renderer.enabled = false;
				this.secondBlockMedals.GetChild(0).renderer.enabled = false;
				break;
			}
			case ItemBase.ItemName.RemoveAds:
			{
				this.secondBlockTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_REMOVE_ADS").ToUpper();
				this.secondBlockDescription.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_DESCRIPTION_REMOVE_ADS").ToUpper();
				this.secondBlockIcon.renderer.material = this.removeAdsMaterial;
				this.secondBlockIcon.localScale = new Vector3(12.8f, 5.663717f, 1f);
				
				this.secondBlockPackCp.renderer.enabled = false;
				this.secondBlockPackCp.GetChild(0).renderer.enabled = false;
				this.secondBlockMedals.renderer.enabled = false;
				this.secondBlockMedals.GetChild(0).renderer.enabled = false;
				break;
			}
		}
	}

	private void LocalizeTexts()
	{
		this.storeTopic.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_STORE").ToUpper();
		
		this.firstBlockGetIt.GetComponent<SpriteText>().Text = TextManager.GetText("SHOP_GETIT").ToUpper();
		this.secondBlockGetIt.GetComponent<SpriteText>().Text = TextManager.GetText("SHOP_GETIT").ToUpper();
		
		this.commandPointsMainPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_CP").ToUpper();
		this.medalsMainPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MEDALS").ToUpper();
		this.specialsMainPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_SPECIALS").ToUpper();
		
		this.commandPointsCpPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_CP").ToUpper();
		this.cpPack1.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_CP1").ToUpper();
		this.cpPack2.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_CP2").ToUpper();
		this.cpPack3.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_CP3").ToUpper();
		this.cpPack4.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_CP4").ToUpper();
		this.cpPack5.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_CP5").ToUpper();
		
		this.medalsMedalsPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MEDALS").ToUpper();
		this.medalsPack1.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MEDAL1").ToUpper();
		this.medalsPack2.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MEDAL2").ToUpper();
		this.medalsPack3.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MEDAL3").ToUpper();
		this.medalsPack4.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MEDAL4").ToUpper();
		this.medalsPack5.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_MEDAL5").ToUpper();
		
		this.specialsSpecialsPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_SPECIALS").ToUpper();
		this.rookiePackSpecialsPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_ROOKIE").ToUpper();
		this.valuePackSpecialsPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_VALUE").ToUpper();
		this.specialistUnlockSpecialsPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_TOPIC_UNLOCK").ToUpper();
		this.specialistUnlockDescriptionSpecialsPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_DESCRIPTION_UNLOCK").ToUpper();
		this.cpDoubleDescriptionSpecialsPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_DESCRIPTION_CP_DOUBLER").ToUpper();
		this.xpDoubleDescriptionSpecialsPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_DESCRIPTION_EXP_DOUBLER").ToUpper();
		this.zombieUnlockSpecialsPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_ZUNLOCK").ToUpper();
		this.zombieUnlockDescriptionSpecialsPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_DESCRIPTION_ZUNLOCK").ToUpper();
		this.removeAdsUnlockSpecialsPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_REMOVE_ADS").ToUpper();
		this.removeAdsUnlockDescriptionSpecialsPage.GetComponent<SpriteText>().Text = TextManager.GetText("REAL_MONEY_DESCRIPTION_REMOVE_ADS").ToUpper();
	}

	private void AdjustCPandMedals()
	{
		this.firstBlockPackCp.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(ShopInventory.GetItem(firstItem).GetPrice().cpPrice.ToString());
		this.secondBlockPackCp.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(ShopInventory.GetItem(secondItem).GetPrice().cpPrice.ToString());

		this.cpPackCp1.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(GameSettings.realMoneyMenuCommandPoints1.ToString());
		this.cpPackCp2.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(GameSettings.realMoneyMenuCommandPoints2.ToString());
		this.cpPackCp3.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(GameSettings.realMoneyMenuCommandPoints3.ToString());
		this.cpPackCp4.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(GameSettings.realMoneyMenuCommandPoints4.ToString());
		this.cpPackCp5.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(GameSettings.realMoneyMenuCommandPoints5.ToString());

		this.rookiePackCpSpecialsPage.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(ShopInventory.GetItem(ItemBase.ItemName.RookiePack).GetPrice().cpPrice.ToString());
		this.valuePackCpSpecialsPage.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(ShopInventory.GetItem(ItemBase.ItemName.ValuePack).GetPrice().cpPrice.ToString());

		this.firstBlockMedals.GetComponent<SpriteText>().Text = ShopInventory.GetItem(firstItem).GetPrice().medalPrice.ToString();
		this.secondBlockMedals.GetComponent<SpriteText>().Text = ShopInventory.GetItem(secondItem).GetPrice().medalPrice.ToString();
		
		this.medalsPackMedals1.GetComponent<SpriteText>().Text = GameSettings.realMoneyMenuMedals1.ToString();
		this.medalsPackMedals2.GetComponent<SpriteText>().Text = GameSettings.realMoneyMenuMedals2.ToString();
		this.medalsPackMedals3.GetComponent<SpriteText>().Text = GameSettings.realMoneyMenuMedals3.ToString();
		this.medalsPackMedals4.GetComponent<SpriteText>().Text = GameSettings.realMoneyMenuMedals4.ToString();
		this.medalsPackMedals5.GetComponent<SpriteText>().Text = GameSettings.realMoneyMenuMedals5.ToString();

		this.rookiePackMedalsSpecialsPage.GetComponent<SpriteText>().Text = ShopInventory.GetItem(ItemBase.ItemName.RookiePack).GetPrice().medalPrice.ToString();
		this.valuePackMedalsSpecialsPage.GetComponent<SpriteText>().Text = ShopInventory.GetItem(ItemBase.ItemName.ValuePack).GetPrice().medalPrice.ToString();
	}

	private void AdjustRealPrices()
	{
		if(!IAPagent.DidProductListFetchSucceed())
		{
			this.firstBlockPrice.GetComponent<SpriteText>().Text = priceErrorString;
			this.secondBlockPrice.GetComponent<SpriteText>().Text = priceErrorString;
			
			this.cpPackPrice1.GetComponent<SpriteText>().Text = priceErrorString;
			this.cpPackPrice2.GetComponent<SpriteText>().Text = priceErrorString;
			this.cpPackPrice3.GetComponent<SpriteText>().Text = priceErrorString;
			this.cpPackPrice4.GetComponent<SpriteText>().Text = priceErrorString;
			this.cpPackPrice5.GetComponent<SpriteText>().Text = priceErrorString;
			
			this.medalsPackPrice1.GetComponent<SpriteText>().Text = priceErrorString;
			this.medalsPackPrice2.GetComponent<SpriteText>().Text = priceErrorString;
			this.medalsPackPrice3.GetComponent<SpriteText>().Text = priceErrorString;
			this.medalsPackPrice4.GetComponent<SpriteText>().Text = priceErrorString;
			this.medalsPackPrice5.GetComponent<SpriteText>().Text = priceErrorString;
			
			this.rookiePackPriceSpecialsPage.GetComponent<SpriteText>().Text = priceErrorString;
			this.valuePackPriceSpecialsPage.GetComponent<SpriteText>().Text = priceErrorString;
			this.specialistPriceSpecialsPage.GetComponent<SpriteText>().Text = priceErrorString;
			this.cpDoublePriceSpecialsPage.GetComponent<SpriteText>().Text = priceErrorString;
			this.xpDoublePriceSpecialsPage.GetComponent<SpriteText>().Text = priceErrorString;
			this.zombieUnlockPriceSpecialsPage.GetComponent<SpriteText>().Text = priceErrorString;
			this.removeAdsPriceSpecialsPage.GetComponent<SpriteText>().Text = priceErrorString;
		}
		else
		{
			this.firstBlockPrice.GetComponent<SpriteText>().Text = IAPagent.GetPrice(firstItem);
			this.secondBlockPrice.GetComponent<SpriteText>().Text = IAPagent.GetPrice(secondItem);
			
			this.cpPackPrice1.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.CpPackage1);
			this.cpPackPrice2.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.CpPackage2);
			this.cpPackPrice3.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.CpPackage3);
			this.cpPackPrice4.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.CpPackage4);
			this.cpPackPrice5.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.CpPackage5);
			
			this.medalsPackPrice1.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.MedalsPackage1);
			this.medalsPackPrice2.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.MedalsPackage2);
			this.medalsPackPrice3.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.MedalsPackage3);
			this.medalsPackPrice4.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.MedalsPackage4);
			this.medalsPackPrice5.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.MedalsPackage5);
			
			this.rookiePackPriceSpecialsPage.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.RookiePack);
			this.valuePackPriceSpecialsPage.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.ValuePack);
			this.specialistPriceSpecialsPage.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.UnlockSpecialists);
			this.cpDoublePriceSpecialsPage.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.CPx2);
			this.xpDoublePriceSpecialsPage.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.XPx2);
			this.zombieUnlockPriceSpecialsPage.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.ZombieUnlock);
			this.removeAdsPriceSpecialsPage.GetComponent<SpriteText>().Text = IAPagent.GetPrice(ItemBase.ItemName.RemoveAds);
		}
	}

	private void UpdateCPandMedals()
	{
		this.cpCount.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(CommandPoints.GetCommandPoints().ToString());
		this.medalCount.GetComponent<SpriteText>().Text = DogTags.GetDogTags().ToString();
	}
	
	private void CheckForBoughtIcon(ItemBase.ItemName itemToCheck)
	{
		bool isBought = ShopInventory.IsItemBought(itemToCheck);
		if(firstItem == itemToCheck)
		{
			firstBlockPurchased.renderer.enabled = isBought;
			if(isBought)
			{
				this.firstBlockGetIt.GetComponent<SpriteText>().Color = disableColor;
				this.firstBlockGetIt.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
		}
		
		if(secondItem == itemToCheck)
		{
			secondBlockPurchased.renderer.enabled = isBought;
			if(isBought)
			{
				this.secondBlockGetIt.GetComponent<SpriteText>().Color = disableColor;
				this.secondBlockGetIt.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
		}
		
		switch (itemToCheck)
		{
			case ItemBase.ItemName.CPx2:
			{
				cpDoublePurchasedSpecialsPage.renderer.enabled = isBought;
				if(isBought)
				{
					this.cpDoublePurchasedSpecialsPage.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
				}
				break;
			}
			case ItemBase.ItemName.XPx2:
			{
				xpDoublePurchasedSpecialsPage.renderer.enabled = isBought;
				if(isBought)
				{
					this.xpDoublePurchasedSpecialsPage.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
				}
				break;
			}
			case ItemBase.ItemName.UnlockSpecialists:
			{
				specialistPurchasedSpecialsPage.renderer.enabled = isBought;
				if(isBought)
				{
					this.specialistPurchasedSpecialsPage.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
				}
				break;
			}
			case ItemBase.ItemName.ZombieUnlock:
			{
				zombieUnlockPurchasedSpecialsPage.renderer.enabled = isBought;
				if(isBought)
				{
					this.zombieUnlockPurchasedSpecialsPage.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
				}
				break;
			}
			case ItemBase.ItemName.RemoveAds:
			{
				removeAdsPurchasedSpecialsPage.renderer.enabled = isBought;
				if(isBought)
				{
					this.removeAdsPurchasedSpecialsPage.parent.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
				}
				break;
			}
		}
	}
	
	private void CheckForBoughtIcons()
	{
		CheckForBoughtIcon(ItemBase.ItemName.CPx2);
		CheckForBoughtIcon(ItemBase.ItemName.XPx2);
		CheckForBoughtIcon(ItemBase.ItemName.UnlockSpecialists);
		CheckForBoughtIcon(ItemBase.ItemName.ZombieUnlock);
		CheckForBoughtIcon(ItemBase.ItemName.RemoveAds);
	}

	public void Close()
	{
		ShowIngameMapStuff();
		SoomlaStore.StopIabServiceInBg();

		UpdateCPandMedalsOfInGameMenus();

		this.purchaseAnimationGo.gameObject.SetActiveRecursively(false);
		MenuProperties.realMoneyPageToShow = RealMoneyState.MainPage;
		HideAllElements(true);
		StartCoroutine(RemoveAfterDelay(menuHideTime + 0.1f));
	}

	private void UpdateCPandMedalsOfInGameMenus()
	{
		GameObject inGameButtons = GameObject.FindGameObjectWithTag("InGameButtons");
		if(inGameButtons != null)
		{
			InGameMapMenu inGameMapMenu = inGameButtons.GetComponentInChildren<InGameMapMenu>();
			if(inGameMapMenu != null)
			{
				inGameMapMenu.UpdateCPamount();
				inGameMapMenu.UpdateMedalamount();
			}
			InGameMenuNew inGameMenu = inGameButtons.GetComponentInChildren<InGameMenuNew>();
			if(inGameMenu != null)
			{
				inGameMenu.UpdateCPamount();
				inGameMenu.UpdateMedalamount();
			}
		}
	}

	private IEnumerator RemoveAfterDelay(float delay)
	{
		
		var endTime = Time.realtimeSinceStartup + delay;
		while(Time.realtimeSinceStartup < endTime) yield return 0;

		Destroy(this.gameObject);
	}
	
	public void CpForward()
	{
		ChangeStateTo(RealMoneyState.CpPage);
	}
	
	public void MedalForward()
	{
		ChangeStateTo(RealMoneyState.MedalsPage);
	}

	public void SpecialsForward()
	{
		ChangeStateTo(RealMoneyState.SpecialsPage);
	}
	
	public void BackAction()
	{
		switch(currentState)
		{
			case RealMoneyState.CpPage:			
			case RealMoneyState.MedalsPage:
			case RealMoneyState.SpecialsPage:
				ChangeStateTo(RealMoneyState.MainPage);
				break;
			case RealMoneyState.MainPage:
				Close();
				break;
		}
	}

	public void RookieButton()
	{
		StartPurchase(firstItem);
	}

	public void SpecialistButton()
	{
		StartPurchase(secondItem);
	}

	public static void DisableRemoveAd()
	{
		enableAdRemove = false;
	}
}

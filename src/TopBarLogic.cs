/*
 * Drives the menu's top bar: it shows command point and medal totals, periodically pulses the plus
 * highlight with a particle burst, and routes back, shop and options presses according to
 * currentState. SetState records the new state and shows the matching screen through the main, map
 * and squad logic objects, using the state being left to skip re-showing a screen when returning
 * from Options. The options panel and the real-money menu are each loaded from Resources on one
 * press and closed on the next, so optionsLogic and realMoneyMenu are non-null while their menu is
 * open. Start parks the bar 35 units above its resting place; AnimateIn and AnimateOut tween
 * between the two positions. OnGUI draws debug buttons only when showDebugButtons is set and
 * showReset has been toggled on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TopBarLogic : MonoBehaviour
{
	public enum TopBarState
	{
		MainScreen,
		MapScreen,
		SquadScreen,
		Options,
		Loading
	}
	
	public SpriteText CPAmount;
	public SpriteText MedalAmount;
	
	/// <summary>
	/// currentState picks the branch in BackButton, ShopButton and SetState; lastState holds the
	/// state that was active when options opened and is restored when options closes.
	/// </summary>
	private TopBarState currentState;
	private TopBarState lastState;
	
	public MainScreenLogic mainScreenLogic;
	public MapScreenLogic mapScreenLogic;
	public SquadLogic squadLogic;
	
	private OptionsLogic optionsLogic;
	private RealMoneyMenuNew realMoneyMenu;
	
	/// <summary>
	/// Start at -1 so the first UpdateCurrency call differs from any non-negative total and writes
	/// both labels.
	/// </summary>
	private int lastCPAmount = -1;
	private int lastMedalAmount = -1;
	public float flashInterval = 3.0f;
	/// <summary>
	/// Seconds since the last pulse, compared with flashInterval in Update.
	/// </summary>
	private float flashIntervalCounter;
	
	public GameObject plusHilight;
	public GameObject plusParticles;
	/// <summary>
	/// Only the latest burst is kept here; each burst gets its own DestroyPlusParticles coroutine,
	/// so overwriting this reference leaves none behind.
	/// </summary>
	private Transform plusParticlesTemp;
	
	private Transform mTransform;
	private Vector3 orgPos;
	private Vector3 hidePos;
	
	/// <summary>
	/// Set for 0.5 s after a back press so that further taps in that window are ignored.
	/// </summary>
	private bool backButtonLocked;
	/// <summary>
	/// Toggled by every OptionsButton call made outside the main screen; together with
	/// showDebugButtons it gates the OnGUI debug buttons.
	/// </summary>
	private bool showReset;
	/// <summary>
	/// True while the Yes/No reset confirmation is shown instead of the Reset button.
	/// </summary>
	private bool canReset;
	
	public bool showDebugButtons;
	
	// Use this for initialization
	void Start () {
		UpdateCurrency();
	
		mTransform = transform;
		// Captures the resting local position before hiding; AnimateIn and AnimateOut read
		// mTransform, orgPos and hidePos, so they need Start to have run first.
		hidePos = orgPos = mTransform.localPosition;
		hidePos.y += 35f;
		mTransform.localPosition = hidePos;
	}

	private IEnumerator UnlockBackButton()
	{
		yield return new WaitForSeconds(0.5f);
		backButtonLocked = false;
	}	

	// Update is called once per frame
	void Update ()
	{
		UpdateCurrency();
		
		// With the default 3 s, a pulse fires on the first frame the counter passes 3; the counter
		// is reset to 0 and then this frame's deltaTime is added, so the period is the interval
		// plus about one frame.
		if( flashIntervalCounter > flashInterval )
		{
			FlashPlusHilight( 0.250f );
			flashIntervalCounter = 0;
			
			plusParticlesTemp = ((GameObject)GameObject.Instantiate( plusParticles )).transform;
			// Parented to the highlight at its local origin so the burst sits on the highlight.
			plusParticlesTemp.parent = plusHilight.transform;
			plusParticlesTemp.localPosition = new Vector3( 0, 0,0);
			
			StartCoroutine( DestroyPlusParticles( plusParticlesTemp ) );
		}
		
		flashIntervalCounter += Time.deltaTime;
	}
	
	/// <summary>
	/// Destroys the given burst after two seconds, so each burst goes even when a new one spawns
	/// first (a flashInterval under 2).
	/// </summary>
	private IEnumerator DestroyPlusParticles( Transform particles )
	{
		yield return new WaitForSeconds( 2f );
		GameObject.Destroy(particles.gameObject);
	}
	
	private void FlashPlusHilight( float speed )
	{
		// Two tweens on alpha: fade up to 1 over speed seconds, then after a delay of speed fade
		// back to 0; with 0.25 one pulse takes 0.5 s.
		iTween.ColorTo( plusHilight, iTween.Hash("a", 1.0, "time", speed)  );
		iTween.ColorTo( plusHilight, iTween.Hash("a", 0.0, "time", speed, "delay", speed)  );
	}
	
	public void BackButton()
	{
		if( backButtonLocked )
		{
			return;
		}
		
		backButtonLocked = true;
		StartCoroutine(UnlockBackButton());

		// While options is open, back only closes it; OptionsButton's close branch restores
		// lastState, and the state switch is skipped.
		if(optionsLogic != null)
		{
			OptionsButton();
			return;
		}

		switch(currentState)
		{
			case TopBarState.MainScreen:
				Debug.Log("Back pressed in" + TopBarState.MainScreen.ToString());
				break;
			
			case TopBarState.MapScreen:
				Debug.Log("Back pressed in" + TopBarState.MapScreen.ToString());

				// The main screen is reactivated before SetState calls Show3Dand2DObjects on it;
				// then the map is hidden and the bar slides out.
				mainScreenLogic.transform.gameObject.SetActiveRecursively(true);
				SetState( TopBarState.MainScreen );	
				mapScreenLogic.ResetToHiddenState();
				AnimateOut();
				break;
				
			case TopBarState.SquadScreen:
				Debug.Log("Back pressed in" + TopBarState.SquadScreen.ToString());

				// The squad logic decides whether leaving is allowed; only on true does the state
				// return to the map, and since the previous state is SquadScreen, SetState calls
				// ShowMap.
				if( squadLogic.BackButton() )
				{
					SetState( TopBarState.MapScreen );
					squadLogic.ResetToHiddenState( false );
				}
				
				break;
				
			case TopBarState.Loading:
				Debug.Log("Back pressed in" + TopBarState.Loading.ToString());
				//Nu far vi gå tillbaks! Vi är ju på väg till att spela ett spel
				break;
				
			default:
				Debug.Log("no back button code for this state!");
				break;
		}
	}
	
	public void ShopButton()
	{
		// Open options are closed first, but unlike BackButton execution continues, so the shop
		// still toggles; the switch below only logs.
		if(optionsLogic != null)
		{
			OptionsButton();
		}

		switch(currentState)
		{
			case TopBarState.MainScreen:
				Debug.Log("Shop pressed in" + TopBarState.MainScreen.ToString());
				break;
			
			case TopBarState.MapScreen:
				Debug.Log("Shop pressed in" + TopBarState.MapScreen.ToString());
				break;
				
			case TopBarState.SquadScreen:
				Debug.Log("Shop pressed in" + TopBarState.SquadScreen.ToString());
				break;
				
			case TopBarState.Options:
				Debug.Log("Shop pressed in" + TopBarState.Options.ToString());
				break;
				
			default:
				Debug.Log("no Shop button code for this state!");
				break;
		}
		
		// Logs the analytics event only on the first shop press as recorded by the MenuProperties
		// flag, tagged with the next level.
		if (MenuProperties.isFirstTimeShopCartButtonPressed == false)
		{
			MenuProperties.isFirstTimeShopCartButtonPressed = true;
			
			FlurryAgent.LogEventWithParameters("Real_Money_Menu_v2", new Dictionary<string, string>(){{"FIRST_TIME_SHOPPING_CART_BUTTON_PRESSED", "Level_" + MenuProperties.nextLevel}});	
		}
		
		// Acts as a toggle: the first press loads the menu prefab at z 30, using the "Low" variant
		// on low-end devices; the next press calls Close and drops the reference.
		if( realMoneyMenu == null) 
		{ 	
			string prefabPath = "RealMoney/RealMoneyMenuNew";
			
			if (GameSettings.IsLowiPhoneGeneration()) 
			{
				prefabPath = prefabPath + "Low";
			}
			
			GameObject realMoneyMenuObject = Instantiate( Resources.Load(prefabPath, typeof(GameObject)),
						 new Vector3( 0, 0, 30 ), Quaternion.identity ) as GameObject;	
			realMoneyMenu = realMoneyMenuObject.GetComponent< RealMoneyMenuNew >();	 
		} 
		else   
		{   
			realMoneyMenu.Close();
			realMoneyMenu = null;
		}
	}
	
	/// <summary>
	/// Changes the state without any of the show or hide calls that SetState makes.
	/// </summary>
	public void SetStatePlain( TopBarState newState )
	{
		currentState = newState;	
	}
	
	public void SetState( TopBarState newState )
	{
		// Kept so that MapScreen and SquadScreen skip re-showing their screens when coming back
		// from Options.
		TopBarState previousState = currentState;
		
		currentState = newState;
		
		switch(currentState)
		{
			case TopBarState.MainScreen: 
				Debug.Log("Menu changed to" + TopBarState.MainScreen.ToString());
				mainScreenLogic.Show3Dand2DObjects();
				break;
			
			case TopBarState.MapScreen: 
				Debug.Log("Menu changed to" + TopBarState.MapScreen.ToString());
				if( previousState != TopBarState.Options )
				{
					mapScreenLogic.ShowMap( false );
				}
				break;
				
			case TopBarState.SquadScreen:
				Debug.Log("Menu changed to" + TopBarState.SquadScreen.ToString() + " - " + previousState);
				if( previousState != TopBarState.Options )
				{
					mainScreenLogic.Hide2DObjects();
					squadLogic.ReInitSquadMenuData();
					squadLogic.Show3Dand2DObjects();
				}
				break;
				
			case TopBarState.Options:
				// Nothing is shown here; OptionsButton instantiates the panel itself.
				break;
				
			case TopBarState.Loading:
			
				Debug.Log("Menu changed to" + TopBarState.Loading.ToString());

				// Entering Loading leaves the menu by loading the level loading scene.
				Application.LoadLevel("LevelLoadingScene");
				break;
				
			default:
				Debug.Log("no back button code for this state!");
				break;
		}
	}
	
	public TopBarState GetState()
	{
		return currentState;	
	}
	
	public void OptionsButton()
	{
		// On the main screen the press is ignored entirely: showReset is not toggled and no panel
		// opens.
		if( currentState == TopBarState.MainScreen )
		{
			return;
		}
		
		if( showReset == true )
		{
			showReset = false;
		}
		else
		{
			showReset = true;
		}
		
		// The first press loads the panel, remembers the current state and enters Options; the
		// next press restores lastState through SetState, hides the panel and clears the
		// reference.
		if(optionsLogic == null)
		{
			GameObject optionsPrefab = Instantiate(Resources.Load("options/OptionsPrefab", typeof(GameObject))) as GameObject;
			optionsLogic = optionsPrefab.GetComponent<OptionsLogic>();
			
			lastState = currentState;
			SetState(TopBarState.Options);
		}
		else
		{
			SetState(lastState);
			optionsLogic.ResetToHiddenState(); 
			optionsLogic = null;
		}
	}
	
	public void UpdateCurrency()
	{		
		// Labels are rewritten only when either total differs from the last written value; if only
		// medals change, both labels are still rewritten.
		if(lastCPAmount != CommandPoints.GetCommandPoints() || lastMedalAmount != DogTags.GetDogTags())
		{
			lastCPAmount = CommandPoints.GetCommandPoints();
			lastMedalAmount = DogTags.GetDogTags();
			
			CPAmount.Text = Functions.GetSpaceToCPAmount( lastCPAmount.ToString() );
			MedalAmount.Text = Functions.GetSpaceToCPAmount( lastMedalAmount.ToString());
		}
	}
	
	void OnGUI()
	{
		// custom resetting
	    if( showDebugButtons == true &&  showReset == true )
		{	
				// Two-step confirmation: Reset sets canReset, then Yes wipes the save and
				// soldiers, and either Yes or No returns to the Reset button.
				if(canReset == false)
       			 {
					 if (GUI.Button(new Rect(Screen.width * 0.3f,Screen.height*0.6f ,Screen.width * 0.3f,Screen.height * 0.1f), 
           			 "Reset"))
					 {
						canReset = true;
					 }
				 }
           		else
				{
					GUI.Label(new Rect(Screen.width * 0.4f,Screen.height*0.6f ,Screen.width * 0.3f,Screen.height * 0.08f), 
					"Reset?");
						
					if (GUI.Button(new Rect(Screen.width * 0.3f,Screen.height*0.6f ,Screen.width * 0.1f,Screen.height * 0.1f), 
					"Yes"))
					{
					   SaveSystem.Reset();
					   SaveSystem.ResetSoldiers();

					   canReset = false;
					}
					if (GUI.Button(new Rect(Screen.width * 0.5f,Screen.height*0.6f ,Screen.width * 0.1f,Screen.height * 0.1f), 
					"No"))
					{
						canReset = false;
					}
				
        		}  

			// The unlock buttons set fixed campaignProgress values and reload the main menu scene
			// so it picks them up.
			if (GUI.Button(new Rect(Screen.width * 0.3f,Screen.height*0.3f ,Screen.width * 0.3f,Screen.height * 0.1f), 
	       			"Unlock OP 1,2,3"))
			{
					MenuProperties.campaignProgress = 25;
	
					Application.LoadLevel("MainMenuNew");
			}
			if (GUI.Button(new Rect(Screen.width * 0.7f,Screen.height*0.3f ,Screen.width * 0.3f,Screen.height * 0.1f), 
	       			"Unlock levels"))
			{
					MenuProperties.campaignProgress = 31;
	
					Application.LoadLevel("MainMenuNew");
			}
			if (GUI.Button(new Rect(Screen.width * 0.7f,Screen.height*0.45f ,Screen.width * 0.3f,Screen.height * 0.1f), 
	       			"Increase"))
			{
					MenuProperties.campaignProgress++;
			}	
	
			if (GUI.Button(new Rect(Screen.width * 0.7f,Screen.height * 0.6f ,Screen.width * 0.3f,Screen.height * 0.1f), 
	       			"save"))
			{
					SaveSystem.Save(true);
			}
			if (GUI.Button(new Rect(Screen.width * 0.3f,Screen.height*0.75f ,Screen.width * 0.3f,Screen.height * 0.1f), 
	       			"CP"))
			{
					// The added points and tags show up through UpdateCurrency on the next frame.
					CommandPoints.AddCommandPoints(1000000);
			}
			if (GUI.Button(new Rect(Screen.width * 0.7f ,Screen.height*0.75f ,Screen.width * 0.3f,Screen.height * 0.1f), 
	       			"Medal"))
			{
					DogTags.AddDogTags(2);
			}
			
		}
	}
	
	public bool IsRealMoneyMenuActive()
	{
		// True while a real-money menu opened by ShopButton has not been closed by it.
		return realMoneyMenu != null ? true : false;
	}
	
	public void AnimateIn()
	{
		gameObject.active = true;
		// The bar is activated with its children, snapped to hidePos and tweened to orgPos over
		// 0.3 s; ignoring time scale keeps the slide moving even when Time.timeScale is 0.
		gameObject.SetActiveRecursively(true);
		
		mTransform.localPosition = hidePos;
				
		iTween.MoveTo(gameObject, iTween.Hash("position", orgPos, "time", 0.30f, "ignoretimescale", true, "islocal", true, "easetype", "linear") );
	}	

	public void AnimateOut()
	{
		// Snaps to orgPos and slides to hidePos over 0.2 s; the object stays active.
		mTransform.localPosition = orgPos;
				
		iTween.MoveTo(gameObject, iTween.Hash("position", hidePos, "time", 0.20f, "ignoretimescale", true, "islocal", true, "easetype", "linear") );
	}
}

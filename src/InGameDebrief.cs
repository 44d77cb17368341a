/*
 * Runs the post-mission debrief screen. On Start it computes the command-point rewards and credits
 * them, advances campaign progress on success, moves the active soldiers to the living list and
 * saves, then slides the panel in and animates the numbers. After a 0.1 s delay, DoScoreUpdate is
 * invoked every 0.05 s and counts the four score lines up one after another, while UpdateBullets
 * lights one star bullet per interval. Once all four counts finish, queued rank promotions are
 * revealed. The forward button can skip the count through ForceTempScoreUpdate and then picks the
 * next scene, either a chapter intro or the main menu; dead soldiers' bars offer resurrection paid
 * with dog tags, and a share button captures a screenshot for a sharing popup.
 */
using UnityEngine;

public class InGameDebrief : MonoBehaviour
{
	#region Value declarations

	// Inspector class value omissions
	public Transform bullet1;
	public Transform bullet2;
	public Transform bullet3;
	public Transform missionSuccessText;
	public Transform mainMissionText;
	public Transform bonusMissionText;
	public Transform levelSuccessText;
	public Transform camoBonusText;
	public Transform missionTotalText;
	public Transform mainMissionScoreText;
	public Transform bonusMissionScoreText;
	public Transform levelSuccessScoreText;
	public Transform camoBonusScoreText;
	public Transform missionTotalScoreText;
	public Transform combatQuotesText;
	public Transform combatActualQuote;
	public Transform combatQuoteButton;
	public Transform soldier1Bar;
	public Transform soldier2Bar;
	public Transform soldier3Bar;
	public Transform promoteRankParticle;
	public AudioClip bulletSound;
	public AudioClip promotionEffectAudio;
	public AudioSource counterAudio;
	public AudioClip resurrectSound;
	public AudioClip socialSound;

	// Other value declarations
	private SoldierStorage.SoldierData[] soldierDatas;
	/// <summary>
	/// Ranks the soldiers had when the level started, indexed in parallel with soldierDatas; the
	/// bars first show these and switch to the current rank only in DoPromotionEffects.
	/// </summary>
	private SoldierStorage.SoldierRanks[] oldRanks;
	/// <summary>
	/// 1-based soldier slot chosen by Resurrect and read later by ResurrectSelectedSoldier.
	/// </summary>
	private int resurrectSoldierNumber;
	/// <summary>
	/// Seconds used for the slide tween and for both background colour fades.
	/// </summary>
	private const float elementHideTime = 0.35f;
	/// <summary>
	/// Per-step count increments are drawn between 3% and 6% of the target score; for a target of
	/// 1000 that is 30 to 59 points each tick, because the upper bound is exclusive.
	/// </summary>
	private readonly float lowIntFactor = 0.03f;
	private readonly float highIntFactor = 0.06f;
	/// <summary>
	/// Interval in seconds between DoScoreUpdate ticks, and also its first delay.
	/// </summary>
	private readonly float scoreUpdateDelay = 0.05f;
	/// <summary>
	/// Total seconds over which the star bullets appear; it is divided by the star count, so 3
	/// stars light one every third of a second.
	/// </summary>
	private readonly float bulletsShowTimeFrame = 1.0f;
	private int mainMissionScore;
	private int bonusMissionScore;
	private int levelSuccessScore;
	private int camoBonusScore;
	private int missionTotalScore;
	/// <summary>
	/// Currently displayed values of the counting animation; each climbs toward its matching score
	/// above, and the total mirrors their sum.
	/// </summary>
	private int tempMainMissionScore;
	private int tempBonusMissionScore;
	private int tempLevelSuccessScore;
	private int tempCamoBonusScore;
	private int tempMissionTotalScore;
	/// <summary>
	/// Number of bullets lit so far; UpdateBullets stops once it equals the level's star count.
	/// </summary>
	private int bulletCounter;
	private bool isBulletShowStarted;
	/// <summary>
	/// Set once all four counters reach their targets; while it is false, ForwardButtonClicked
	/// jumps straight to the final values.
	/// </summary>
	private bool isCountAnimationDone;
	private int levelNumber;
	private Transform forwardButton;
	/// <summary>
	/// Latches the first forward click so repeated taps start only one level load.
	/// </summary>
	private bool isForwardButtonClicked;
	private readonly string facebookImageURL = "http://studio.example/game/images/screenshot_7.jpg";
	private readonly string tinyTroopersURL = "https://social.example/game";
	/// <summary>
	/// Bars whose soldier's rank changed, each with the new rank to show; filled during Start and
	/// emptied when the count ends.
	/// </summary>
	private System.Collections.Generic.Dictionary<Transform, SoldierStorage.SoldierRanks> promoDict = new System.Collections.Generic.Dictionary<Transform, SoldierStorage.SoldierRanks>();
	/// <summary>
	/// A single double-quote character, wrapped around the shared quote text.
	/// </summary>
	private readonly string quoteStr = "\"";
	/// <summary>
	/// Offset of 250 units down, used to park the panel out of view before it slides in.
	/// </summary>
	private readonly Vector3 hidePos = new Vector3(0, -250F, 0);
	private readonly float murphyShowTime = 1.5f;

	#endregion

	#region Core methods

	void Start()
	{
		// The level number must be set before UpdateAllText, which uses it to look up the level's
		// collected quote.
		levelNumber = GameObject.FindGameObjectWithTag("Settings").GetComponent<LevelSettings>().levelNumber;
		UpdateAllText();

		// Scores are computed before the campaign counters below change, because the first-time
		// bonus is keyed on the current MenuProperties.nextLevel, and before AddScoreToPlayer,
		// which credits the resulting total.
		CalculateScores();

		// soldierDatas and oldRanks must both be filled before UpdateBars, which reads them and
		// queues a promotion for any soldier whose rank from current XP differs from the start
		// rank.
		soldierDatas = SoldierStorage.activeSoldiers;
		oldRanks = LevelStatics.GetSoldierRanksInLevelStart();
		SetAllBulletsToDisabled();
		UpdateBars();

		counterAudio.volume = GameSettings.audioEffectVolume;
		forwardButton = transform.FindChild("FG/ButtonForward");

		if (ZalrizoStuff.telemeryAllowed == false)
		{
			combatQuoteButton.localScale = Vector3.zero;
		}
		else
		{
			combatQuoteButton.localScale = Vector3.zero;
		}

		PlayerPurchasedStuff.clearSpendables();

		// The panel is parked instantly here, so the slide-in started by ShowAfterStart begins
		// from the hidden position.
		HideAllElements(false);
		StartCoroutine(ShowAfterStart());

		// Runs after UpdateBars has read the squad, so the bars show the mission's soldiers before
		// SoldierStorage moves them to the living list.
		CleanSoldiers();

		// Points are credited now and in full; the counting animation that follows only changes
		// what is displayed.
		AddScoreToPlayer(missionTotalScore);

		PlayerInventory.ResetMissionItemsToDefault();
		ShopInventory.Restock();

		if (LevelStatics.isMissionPlayedSuccessfully)
		{
			// Stars are stored at index levelNumber - 1, so level numbers are treated as 1-based
			// here.
			MenuProperties.SetLevelStars(levelNumber - 1, LevelStatics.GetLevelStars());

			// Progress advances only when this is the furthest level reached; with both counters
			// at 7, both become 8.
			if (MenuProperties.campaignProgress <= MenuProperties.nextLevel)
			{
				MenuProperties.nextLevel++;
				MenuProperties.campaignProgress++;
			}

			// This handles the separator levels.
			if (MenuProperties.campaignProgress % 8 == 0)
			{
				// Continuing the example, campaignProgress 8 is a multiple of 8, so both counters
				// move on again to 9 and the separator slot is passed over.
				MenuProperties.nextLevel++;
				MenuProperties.campaignProgress++;
			}

			// If the progress gets too high, we reset it back.
			if (MenuProperties.nextLevel > 31)
			{
				// Both counters are capped at 31, the highest value allowed here.
				MenuProperties.nextLevel = 31;
				MenuProperties.campaignProgress = 31;
			}

			MenuProperties.levelSuccessForRating++;
		}

		// Debrief after the mission (even if it was failed).
		BuyNotificator.EndOfLevel();

		// Save
		SaveSystem.Save(true);
		SaveSystem.SaveSoldiers(true);
	}

	/// <summary>
	/// Called every 0.05 s through InvokeRepeating. The &amp;&amp; chain short-circuits, so each
	/// tick advances only the first counter that still differs: main, then bonus, then level
	/// success, then camo. When none changed, the counter sound stops, the count is marked done and
	/// promotions are revealed. This branch keeps running on later ticks, but DoPromotionEffects
	/// does nothing once its dictionary is empty.
	/// </summary>
	private void DoScoreUpdate()
	{
		if (UpdateMainMissionScoreText() == false && UpdateBonusMissionScoreText() == false && UpdateLevelSuccessScoreText() == false && UpdateCamoBonusScoreText() == false)
		{
			if (counterAudio.isPlaying)
			{
				counterAudio.Stop();
			}

			isCountAnimationDone = true;
			DoPromotionEffects();
		}

        // The total is recomputed on every tick, whichever counter moved, so it rises along with
        // each line.
        if(UpdateMissionTotalScoreText()==false)
        {
			;
        }
    }

	/// <summary>
	/// Waits 0.1 s, then slides the panel in and starts the repeating score count; the counter
	/// sound plays only for a successful mission.
	/// </summary>
	private System.Collections.IEnumerator ShowAfterStart()
	{
		// Just a waitforsecond for conf
		yield return new WaitForSeconds(0.1f);

		ShowAllElements(true);

		InvokeRepeating("DoScoreUpdate", scoreUpdateDelay, scoreUpdateDelay);
		if (LevelStatics.isMissionPlayedSuccessfully)
		{
			counterAudio.Play();
		}
		if (isBulletShowStarted == false && LevelStatics.GetLevelStars() > 0)
		{
			// The interval spreads the bullets over bulletsShowTimeFrame: with 2 stars, one lights
			// every 0.5 s after a 0.1 s start delay. The star check above also keeps the divisor
			// non-zero.
			InvokeRepeating("UpdateBullets", 0.1f, bulletsShowTimeFrame / LevelStatics.GetLevelStars());

			// Update the variable so that we won't run the InvokeRepeating method again-
			isBulletShowStarted = true;
		}
	}

	#endregion

	#region Start methods

	/// <summary>
	/// Fills the static labels with localized, upper-cased text. When the auto-detected language
	/// file is one of the four listed, each label's children are also shifted down by a fraction of
	/// that label's character size.
	/// </summary>
	private void UpdateAllText()
	{
		if (LevelStatics.isMissionPlayedSuccessfully)
		{
			missionSuccessText.GetComponent<SpriteText>().Text = TextManager.GetText("MISSION_SUCCESS").ToUpper();
		}
		else
		{
			missionSuccessText.GetComponent<SpriteText>().Text = TextManager.GetText("MISSION_FAILED").ToUpper();
		}

		mainMissionText.GetComponent<SpriteText>().Text = TextManager.GetText("INGAME_DEBRIEF_MAIN_MISSION").ToUpper();
		bonusMissionText.GetComponent<SpriteText>().Text = TextManager.GetText("INGAME_DEBRIEF_BONUS_MISSION").ToUpper();
		// The Bluefade children of the bonus and camo rows are set to half-transparent white; the
		// total row's Bluefade is fully transparent.
		bonusMissionText.Find("Bluefade").renderer.material.color = new Vector4(1, 1, 1, 0.5f);
		levelSuccessText.GetComponent<SpriteText>().Text = TextManager.GetText("INGAME_DEBRIEF_LEVEL_SUCCESS").ToUpper();
		camoBonusText.GetComponent<SpriteText>().Text = TextManager.GetText("INGAME_DEBRIEF_CAMO_BONUS").ToUpper();
		camoBonusText.Find("Bluefade").renderer.material.color = new Vector4(1, 1, 1, 0.5f);
		missionTotalText.GetComponent<SpriteText>().Text = TextManager.GetText("INGAME_DEBRIEF_MISSION_TOTAL").ToUpper();
		missionTotalText.Find("Bluefade").renderer.material.color = new Vector4(1, 1, 1, 0f);

		if (MurphyCombatQuotes.IsCollectedMurphyCombatQuote(levelNumber) == true)
		{
			combatQuotesText.GetComponent<SpriteText>().Text = TextManager.GetText("INGAME_DEBRIEF_COMBAT_QUOTE").ToUpper();
			combatActualQuote.GetComponent<SpriteText>().Text = MurphyCombatQuotes.GetLevelMurphyCombatQuoteText(levelNumber).ToUpper();
		}
		else
		{
			combatQuotesText.GetComponent<SpriteText>().Text = TextManager.GetText("INGAME_DEBRIEF_COMBAT_QUOTE").ToUpper();
			combatActualQuote.GetComponent<SpriteText>().Text = TextManager.GetText("MURPHY_COMBAT_QUOTE_NOT_COLLECTED").ToUpper();
			// An uncollected quote shows placeholder text in grey and is moved to the heading's x
			// position.
			combatActualQuote.GetComponent<SpriteText>().Color = new Color(0.65F, 0.65F, 0.65F);

			combatActualQuote.position = new Vector3(combatQuotesText.position.x, combatActualQuote.position.y, combatActualQuote.position.z);
		}

		if (LanguageDetect.getLanguageFileFromAutoDetect() == LanguageDetect.chineseFile ||
			LanguageDetect.getLanguageFileFromAutoDetect() == LanguageDetect.japaneseFile ||
			LanguageDetect.getLanguageFileFromAutoDetect() == LanguageDetect.koreanFile ||
			LanguageDetect.getLanguageFileFromAutoDetect() == LanguageDetect.traditionalFile)
		{
			Vector3 pos = Vector3.zero;
			for (int i = 0; i < mainMissionText.childCount; ++i)
			{
				pos = mainMissionText.GetChild(i).transform.localPosition;
				// Each child moves down by characterSize / 2.65 in local space; a character size
				// of 10 gives about 3.77 units.
				pos.y -= mainMissionText.GetComponent<SpriteText>().characterSize / 2.65f;
				mainMissionText.GetChild(i).transform.localPosition = pos;
			}

			for (int i = 0; i < bonusMissionText.childCount; ++i)
			{
				pos = bonusMissionText.GetChild(i).transform.localPosition;
				pos.y -= bonusMissionText.GetComponent<SpriteText>().characterSize / 2.65f;
				bonusMissionText.GetChild(i).transform.localPosition = pos;
			}

			for (int i = 0; i < levelSuccessText.childCount; ++i)
			{
				pos = levelSuccessText.GetChild(i).transform.localPosition;
				pos.y -= levelSuccessText.GetComponent<SpriteText>().characterSize / 2.65f;
				levelSuccessText.GetChild(i).transform.localPosition = pos;
			}

			for (int i = 0; i < camoBonusText.childCount; ++i)
			{
				pos = camoBonusText.GetChild(i).transform.localPosition;
				pos.y -= camoBonusText.GetComponent<SpriteText>().characterSize / 2.65f;
				camoBonusText.GetChild(i).transform.localPosition = pos;
			}

			for (int i = 0; i < missionTotalText.childCount; ++i)
			{
				pos = missionTotalText.GetChild(i).transform.localPosition;
				pos.y -= missionTotalText.GetComponent<SpriteText>().characterSize / 2.65f;
				missionTotalText.GetChild(i).transform.localPosition = pos;
			}

			for (int i = 0; i < combatQuotesText.childCount; ++i)
			{
				pos = combatQuotesText.GetChild(i).transform.localPosition;
				pos.y -= combatQuotesText.GetComponent<SpriteText>().characterSize / 2.65f;
				combatQuotesText.GetChild(i).transform.localPosition = pos;
			}
		}
	}

	/// <summary>
	/// Fills up to three bars from soldierDatas and oldRanks and hides unused bars by scaling them
	/// to zero. When soldierDatas is null, three fixed sample bars are drawn instead. A squad
	/// length of 0 or above 3 matches no case and leaves the bars untouched.
	/// </summary>
	private void UpdateBars()
	{
		if (soldierDatas == null)
		{
			UpdateSoldierBar(soldier1Bar, SoldierStorage.SoldierRanks.Rookie, SoldierStorage.SoldierRanks.Rookie, "TEST GUY", true);
			UpdateSoldierBar(soldier2Bar, SoldierStorage.SoldierRanks.Lieutenant, SoldierStorage.SoldierRanks.Captain, "America", false);
			UpdateSoldierBar(soldier3Bar, SoldierStorage.SoldierRanks.General, SoldierStorage.SoldierRanks.General, "Lee", false);
		}
		else
		{
			switch (soldierDatas.Length)
			{
				case 1:
					UpdateSoldierBar(soldier1Bar, oldRanks[0], SoldierStorage.GetRank(soldierDatas[0].xp), soldierDatas[0].name, soldierDatas[0].isDead);

					soldier2Bar.localScale = Vector3.zero;
					soldier3Bar.localScale = Vector3.zero;

					break;
				case 2:
					UpdateSoldierBar(soldier1Bar, oldRanks[0], SoldierStorage.GetRank(soldierDatas[0].xp), soldierDatas[0].name, soldierDatas[0].isDead);
					UpdateSoldierBar(soldier2Bar, oldRanks[1], SoldierStorage.GetRank(soldierDatas[1].xp), soldierDatas[1].name, soldierDatas[1].isDead);

					soldier3Bar.localScale = Vector3.zero;

					break;
				case 3:
					UpdateSoldierBar(soldier1Bar, oldRanks[0], SoldierStorage.GetRank(soldierDatas[0].xp), soldierDatas[0].name, soldierDatas[0].isDead);
					UpdateSoldierBar(soldier2Bar, oldRanks[1], SoldierStorage.GetRank(soldierDatas[1].xp), soldierDatas[1].name, soldierDatas[1].isDead);
					UpdateSoldierBar(soldier3Bar, oldRanks[2], SoldierStorage.GetRank(soldierDatas[2].xp), soldierDatas[2].name, soldierDatas[2].isDead);
					break;
			}
		}
	}

	/// <summary>
	/// Shows the old rank texture and the name; if the rank differs, DoPromotionEffects applies the
	/// new rank later. A living soldier has the KIA icon and resurrect button scaled to zero, and
	/// any direct child named redGlow is destroyed. A dead soldier gets a red glow under the
	/// resurrect button, whose alpha pulses ping-pong between full and zero over one second,
	/// unaffected by time scale.
	/// </summary>
	private void UpdateSoldierBar(Transform bar, SoldierStorage.SoldierRanks oldRank, SoldierStorage.SoldierRanks newRank, string name, bool isDead)
	{
		bar.Find("Rank").renderer.material.SetTexture("_MainTex", RankTextureFetcher.GetTexture(oldRank, false));
		bar.Find("SoldierNameText").GetComponent<SpriteText>().Text = name;

		if (isDead == false)
		{
			bar.Find("KIAicon").localScale = Vector3.zero;
			bar.Find("ButtonResurrect").localScale = Vector3.zero;
			if (bar.Find("redGlow") != null)
			{
				Destroy(bar.Find("redGlow").gameObject);
			}

		}
		else
		{
			GameObject redGlow = Instantiate(Resources.Load("Menu/RedGlow", typeof(GameObject))) as GameObject;
			redGlow.name = "redGlow";
			redGlow.transform.parent = bar.Find("ButtonResurrect");
			redGlow.transform.localPosition = new Vector3(0, 0, 4);
			iTween.FadeTo(redGlow, iTween.Hash("alpha", 0f, "time", 1.0f, "easetype", iTween.EaseType.easeInSine, "ignoretimescale", true, "looptype", iTween.LoopType.pingPong));
		}

		if (oldRank != newRank)
		{
			AddPromotionEffectToList(bar, newRank);
		}
	}

	/// <summary>
	/// Dictionary.Add throws if the bar is already queued; each bar is queued at most once, because
	/// Start calls UpdateBars a single time.
	/// </summary>
	private void AddPromotionEffectToList(Transform bar, SoldierStorage.SoldierRanks newRank)
	{
		promoDict.Add(bar, newRank);
	}

	/// <summary>
	/// Spawns the promotion particle 2 units along negative z from each queued rank icon and swaps
	/// the icon to the new rank. It then clears the queue, so later DoScoreUpdate ticks return
	/// early, and plays the promotion sound 0.05 s later.
	/// </summary>
	private void DoPromotionEffects()
	{
		if (promoDict.Count < 1)
		{
			return;
		}

		foreach (System.Collections.Generic.KeyValuePair<Transform, SoldierStorage.SoldierRanks> dictEntry in promoDict)
		{
			Transform rank = dictEntry.Key.Find("Rank");

			Instantiate(promoteRankParticle, rank.position + new Vector3(0, 0, -2), promoteRankParticle.rotation);
			rank.renderer.material.SetTexture("_MainTex", RankTextureFetcher.GetTexture(dictEntry.Value, false));
		}

		promoDict.Clear();
		StartCoroutine(WaitToPlayPromotionEffectAudio());
	}

	#endregion

	#region Bullet code

	/// <summary>
	/// Lights the next star bullet on each call until bulletCounter reaches the level's star count;
	/// failed missions light none. Counter values 0, 1 and 2 map to bullet1 to bullet3, each set to
	/// its normal state with its ShowParticle effect played, and every call that gets this far
	/// starts a bullet sound.
	/// </summary>
	private void UpdateBullets()
	{
		if (LevelStatics.isMissionPlayedSuccessfully == false)
		{
			return;
		}

		int levelStars = LevelStatics.GetLevelStars();
		if (bulletCounter == levelStars)
		{
			return;
		}

		StartCoroutine("PlayBulletSound");

		if (bulletCounter == 0)
		{
			bullet1.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
			bullet1.Find("ShowParticle").GetComponent<ParticleSystem>().Play();
		}
		else if (bulletCounter == 1)
		{
			bullet2.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
			bullet2.Find("ShowParticle").GetComponent<ParticleSystem>().Play();
		}
		else if (bulletCounter == 2)
		{
			bullet3.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
			bullet3.Find("ShowParticle").GetComponent<ParticleSystem>().Play();
		}

		// Increment the counter.
		bulletCounter++;
	}

	/// <summary>
	/// Starts every bullet greyed out; UpdateBullets re-enables them one by one.
	/// </summary>
	private void SetAllBulletsToDisabled()
	{
		bullet1.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		bullet2.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		bullet3.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
	}

	/// <summary>
	/// Plays the bullet clip at the world origin at the effect volume, only if a clip is assigned.
	/// </summary>
	private System.Collections.IEnumerator PlayBulletSound()
	{
		yield return new WaitForSeconds(0);

		if (bulletSound != null)
		{
			AudioSource.PlayClipAtPoint(bulletSound, Vector3.zero, GameSettings.audioEffectVolume);
		}
	}

	#endregion

	#region Sound tools

	/// <summary>
	/// Short 0.05 s delay before the promotion sound, which is skipped when no clip is assigned.
	/// </summary>
	private System.Collections.IEnumerator WaitToPlayPromotionEffectAudio()
	{
		yield return new WaitForSeconds(0.05f);

		if (promotionEffectAudio != null)
		{
			AudioSource.PlayClipAtPoint(promotionEffectAudio, Vector3.zero, GameSettings.audioEffectVolume);
		}
	}

	/// <summary>
	/// The 0.3 s delay matches the delay of the KIA fade in
	/// RemoveKiaAndResurrectionButtonWithAnimation.
	/// </summary>
	private System.Collections.IEnumerator PlayResurrectSound()
	{
		yield return new WaitForSeconds(0.3f);

		if (resurrectSound != null)
		{
			AudioSource.PlayClipAtPoint(resurrectSound, Vector3.zero, GameSettings.audioEffectVolume);
		}
	}

	/// <summary>
	/// Plays the social clip after 0.1 s when one is assigned.
	/// </summary>
	private System.Collections.IEnumerator PlaySocialSound()
	{
		yield return new WaitForSeconds(0.1f);

		if (socialSound != null)
		{
			AudioSource.PlayClipAtPoint(socialSound, Vector3.zero, GameSettings.audioEffectVolume);
		}
	}

	#endregion

	#region Score tools

	/// <summary>
	/// Computes the four reward lines and their sum. Main and bonus are a per-objective value times
	/// the number of completed objectives; for example, 100 per primary objective with two done
	/// gives 200. The level success bonus is paid only on the first successful clear of the slot at
	/// nextLevel - 1, and that slot is marked collected here so a replay pays nothing. This bonus
	/// and the camo bonus are doubled when the player owns CPx2, and a failed mission leaves both
	/// at zero.
	/// </summary>
	private void CalculateScores()
	{
		mainMissionScore = GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.PrimaryMission) * LevelStatics.GetSuccessfulPrimaryMissionCount();
		bonusMissionScore = GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.SecondaryMission) * LevelStatics.GetSuccessfulSecondaryMissionCount();

		// Calculate level success bonus
		if (MenuProperties.nextLevel > 0 && MenuProperties.isFirstTimeBonusCollected[MenuProperties.nextLevel - 1] == false && LevelStatics.isMissionPlayedSuccessfully == true)
		{
			MenuProperties.isFirstTimeBonusCollected[MenuProperties.nextLevel - 1] = true;
			levelSuccessScore = GameSettings.firstTimeBonus;

			if (PlayerInventory.DoesPlayerHave(ItemBase.ItemName.CPx2))
			{
				levelSuccessScore *= 2;
			}
		}

		// Calculate camo bonus
		if (LevelStatics.isMissionPlayedSuccessfully)
		{
			camoBonusScore = GameSettings.camoCommandPointsBonusValue;
			if (PlayerInventory.DoesPlayerHave(ItemBase.ItemName.CPx2))
			{
				camoBonusScore *= 2;
			}
		}

		// Calculate total score
		missionTotalScore = mainMissionScore + bonusMissionScore + levelSuccessScore + camoBonusScore;
	}

	private void AddScoreToPlayer(int amount)
	{
		CommandPoints.AddCommandPoints(amount);
	}

	/// <summary>
	/// Jumps the four counters straight to their final values for the skip. The total text is not
	/// set here; the next DoScoreUpdate tick sums the now-final values and, finding all four
	/// counters equal, marks the count done and shows the promotions.
	/// </summary>
	private void ForceTempScoreUpdate()
	{
		tempMainMissionScore = mainMissionScore;
		mainMissionScoreText.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(tempMainMissionScore.ToString());

		tempBonusMissionScore = bonusMissionScore;
		bonusMissionScoreText.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(tempBonusMissionScore.ToString());

		tempLevelSuccessScore = levelSuccessScore;
		levelSuccessScoreText.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(tempLevelSuccessScore.ToString());

		tempCamoBonusScore = camoBonusScore;
		camoBonusScoreText.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(tempCamoBonusScore.ToString());

		// Show the bullets too.

		UpdateBullets();
		// Each call lights at most one more bullet and stops at the star count, so the three calls
		// finish the display; with 3 stars and one bullet already lit, two calls light bullets and
		// the third returns.
		UpdateBullets();
		UpdateBullets();
	}

	/// <summary>
	/// Random.Range with ints excludes maxRandomAdd. Each step adds at least 1, so a small score
	/// whose bounds truncate to zero still counts up. The result is clamped so it never goes past
	/// maxValue.
	/// </summary>
	private int CalculateNextTempValue(int startValue, int minRandomAdd, int maxRandomAdd, int maxValue)
	{
		// Calculate the next value.
		int newValue = startValue + System.Math.Max(1, Random.Range(minRandomAdd, maxRandomAdd));

		// If the new value is more than the maximum then set it to maxValue.
		if (newValue > maxValue)
		{
			// Example: a displayed 980 counting toward 1000 with a step of 45 gives 1025, which is
			// clamped to 1000, so the caller's inequality is false on the next tick.
			newValue = maxValue;
		}

		return newValue;
	}

	/// <summary>
	/// Advances the main counter one random step toward mainMissionScore, redraws it through
	/// Functions.GetSpaceToCPAmount and returns true while a step was taken. A score of 20 gives
	/// bounds of 0 and 1, so each step is exactly 1 and the count takes 20 ticks, about one second.
	/// </summary>
	private bool UpdateMainMissionScoreText()
	{
        if(mainMissionScore!=tempMainMissionScore)
        {
			// Calculate new temp value for score.
			tempMainMissionScore = CalculateNextTempValue(tempMainMissionScore, (int)(lowIntFactor * mainMissionScore), (int)(highIntFactor * mainMissionScore), mainMissionScore);

			// Update the text mesh
			mainMissionScoreText.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(tempMainMissionScore.ToString());

			// Return true if the change has occoured
            return true;
        }

        // Return false if the value is the same as it should be (= no change has occoured)
        return false;
    }

	/// <summary>
	/// Same stepping as the main counter, for the bonus line; because of the short-circuit in
	/// DoScoreUpdate, it runs only after the main counter has finished.
	/// </summary>
	private bool UpdateBonusMissionScoreText()
	{
        if(bonusMissionScore!=tempBonusMissionScore)
        {
			// Calculate new temp value for score.
			tempBonusMissionScore = CalculateNextTempValue(tempBonusMissionScore, (int)(lowIntFactor * bonusMissionScore), (int)(highIntFactor * bonusMissionScore), bonusMissionScore);

			// Update the text mesh
			bonusMissionScoreText.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(tempBonusMissionScore.ToString());

			// Return true if the change has occoured
            return true;
        }

        // Return false if the value is the same as it should be (= no change has occoured)
        return false;
    }

	/// <summary>
	/// Level success line; it stays at zero and returns false at once when no first-time bonus was
	/// paid.
	/// </summary>
	private bool UpdateLevelSuccessScoreText()
	{
		if (levelSuccessScore != tempLevelSuccessScore)
		{
			// Calculate new temp value for score.
			tempLevelSuccessScore = CalculateNextTempValue(tempLevelSuccessScore, (int)(lowIntFactor * levelSuccessScore), (int)(highIntFactor * levelSuccessScore), levelSuccessScore);

			// Update the text mesh
			levelSuccessScoreText.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(tempLevelSuccessScore.ToString());

			// Return true if the change has occoured
			return true;
		}

		// Return false if the value is the same as it should be (= no change has occoured)
		return false;
	}

	/// <summary>
	/// Camo line, the last counter in the DoScoreUpdate chain; on a failed mission it is zero, so
	/// it returns false immediately.
	/// </summary>
	private bool UpdateCamoBonusScoreText()
	{
        if(camoBonusScore!=tempCamoBonusScore)
        {
			// Calculate new temp value for score.
			tempCamoBonusScore = CalculateNextTempValue(tempCamoBonusScore, (int)(lowIntFactor * camoBonusScore), (int)(highIntFactor * camoBonusScore), camoBonusScore);

			// Update the text mesh
			camoBonusScoreText.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(tempCamoBonusScore.ToString());

			// Return true if the change has occoured
            return true;
        }

        // Return false if the value is the same as it should be (= no change has occoured)
        return false;
    }

	/// <summary>
	/// Unlike the other lines, it takes no random step: it shows the sum of the four displayed
	/// values, so it reaches missionTotalScore exactly when all four counters do.
	/// </summary>
	private bool UpdateMissionTotalScoreText()
	{
		if (missionTotalScore != tempMissionTotalScore)
		{
			// Calculate new temp value for score.
			tempMissionTotalScore = tempMainMissionScore + tempBonusMissionScore + tempLevelSuccessScore + tempCamoBonusScore;

			// Update the text mesh
			missionTotalScoreText.GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(tempMissionTotalScore.ToString());

			// Return true if the change has occoured
			return true;
		}

		// Return false if the value is the same as it should be (= no change has occoured)
		return false;
	}

	#endregion

	#region SoldierStorage

	private void CleanSoldiers()
	{
		SoldierStorage.MoveActiveSoldiersToLiving();
	}
	#endregion

	#region GUI Funcs

	/// <summary>
	/// Parks the panel 250 units down, either instantly or with a tween lasting elementHideTime
	/// that ignores time scale; Start uses the instant form.
	/// </summary>
	private void HideAllElements(bool useAnimation)
	{
		if (useAnimation)
		{
			iTween.MoveTo(gameObject, iTween.Hash("position", (transform.position + hidePos),
												"time", elementHideTime,
												"ignoretimescale", true));
		}
		else
		{
			transform.position += hidePos;
		}
	}

	/// <summary>
	/// Reverses the parking. The animated form tweens only the FG child to the root's position plus
	/// 250 up, which is where the panel was before parking, and leaves the root itself displaced.
	/// BG is then placed 250 up in local space, so it is back in place at once.
	/// </summary>
	private void ShowAllElements(bool useAnimation)
	{
		if (useAnimation)
		{
			iTween.MoveTo(transform.FindChild("FG").gameObject, iTween.Hash("position", (transform.position - hidePos),
																			"time", elementHideTime,
																			"ignoretimescale", true));
		}
		else
		{
			transform.position -= hidePos;
		}

		Transform whiteScreen = transform.FindChild("BG/BlackPlane");
		Transform cockpit = transform.FindChild("BG/BG");

		transform.FindChild("BG").localPosition = -hidePos;
		Color newColor = new Vector4(1, 1, 1, 0.5f);
		Color oldColor = cockpit.renderer.material.color;
		// Both backgrounds start transparent; over elementHideTime, the black plane fades to
		// half-alpha white and the cockpit fades back to the colour it had.
		whiteScreen.renderer.material.color = new Vector4(1, 1, 1, 0);
		cockpit.renderer.material.color = new Vector4(1, 1, 1, 0);

		iTween.ColorTo(whiteScreen.gameObject, iTween.Hash("Color", newColor, "time", elementHideTime, "easeType", "linear", "ignoretimescale", true));
		iTween.ColorTo(cockpit.gameObject, iTween.Hash("Color", oldColor, "time", elementHideTime, "easeType", "linear", "ignoretimescale", true));
	}

	/// <summary>
	/// Routes through LevelLoadingScene, with the main menu scene stored in
	/// MenuProperties.nextLevelStr.
	/// </summary>
	private void LoadBriefing()
	{
		MenuProperties.nextLevelStr = GameSettings.mainMenuSceneName;
		Application.LoadLevel("LevelLoadingScene");
	}

	private void LoadChapterIntro(int number)
	{
		// Builds names such as chapter2_intro for 2; number 5 is used for the outro after Level31.
		string newLevel = "chapter" + number + "_intro";

		MenuProperties.nextLevelStr = newLevel;
		Application.LoadLevel("LevelLoadingScene");
	}

	#endregion

	/// <summary>
	/// Waits 0.2 s on Time.realtimeSinceStartup, which time scale does not affect, then chooses the
	/// next scene. On a successful first clear of Level7, Level15 or Level23, it marks that
	/// chapter's intro as shown (indices 1 to 3 for chapters 2 to 4), sets chapterChange and loads
	/// the intro. A successful Level31 leads once to the outro, and every other case, including
	/// failures, returns to the main menu.
	/// </summary>
	private System.Collections.IEnumerator StartLevelLoad()
	{
		// Wait a moment before proceding.
		float endTime = Time.realtimeSinceStartup + 0.20f;
		while (Time.realtimeSinceStartup < endTime)
		{
			yield return 0;
		}

		string currentLevelName = Application.loadedLevelName;
		if (LevelStatics.isMissionPlayedSuccessfully && MenuProperties.isChapterIntroShown[1] == false && currentLevelName == "Level7")
		{
			MenuProperties.chapterChange = 2;
			MenuProperties.isChapterIntroShown[1] = true;
			LoadChapterIntro(2);
		}
		else if (LevelStatics.isMissionPlayedSuccessfully && MenuProperties.isChapterIntroShown[2] == false && currentLevelName == "Level15")
		{
			MenuProperties.chapterChange = 3;
			MenuProperties.isChapterIntroShown[2] = true;
			LoadChapterIntro(3);
		}
		else if (LevelStatics.isMissionPlayedSuccessfully && MenuProperties.isChapterIntroShown[3] == false && currentLevelName == "Level23")
		{
			MenuProperties.chapterChange = 4;
			MenuProperties.isChapterIntroShown[3] = true;
			LoadChapterIntro(4);
		}
		else if (LevelStatics.isMissionPlayedSuccessfully && MenuProperties.isOutroShown == false && currentLevelName == "Level31")
		{
			MenuProperties.isOutroShown = true;
			LoadChapterIntro(5);
		}
		else
		{
			LoadBriefing();
		}
	}

	#region Button Func

	/// <summary>
	/// Handles only the first forward click. It keeps the button's blue glow, completes the count
	/// instantly if it is still running, and starts the delayed scene load.
	/// </summary>
	public void ForwardButtonClicked()
	{
		if (isForwardButtonClicked)
		{
			return;
		}
		else
		{
			isForwardButtonClicked = true;
		}

		if (forwardButton != null && forwardButton.GetComponent<ButtonAnimations>() != null)
		{
			forwardButton.GetComponent<ButtonAnimations>().DoNotDestroyBlueGlow();
		}

		if (isCountAnimationDone == false)
		{
			ForceTempScoreUpdate();
		}

		StartCoroutine(StartLevelLoad());
	}

	/// <summary>
	/// Button entry points for the three bars, passing 1-based slots.
	/// </summary>
	public void Resurrect1()
	{
		Resurrect(1);
	}

	public void Resurrect2()
	{
		Resurrect(2);
	}

	public void Resurrect3()
	{
		Resurrect(3);
	}

	/// <summary>
	/// Remembers the slot and asks for confirmation; the question text is formatted with the
	/// soldier's name as {0} and the current dog tag count as {1}. soldierDatas[soldierNumber - 1]
	/// must exist, so the call is valid only for a shown bar.
	/// </summary>
	private void Resurrect(int soldierNumber)
	{
		resurrectSoldierNumber = soldierNumber;
		PopupFactory.CreateTwoButton(PopupController.PopupImage.Revive,
									TextManager.GetText("INGAME_DEBRIEF_RESURRECT_TOPIC"),
									string.Format(TextManager.GetText("INGAME_DEBRIEF_RESURRECT_QUESTION"), soldierDatas[soldierNumber - 1].name, DogTags.GetDogTags()),
									TextManager.GetText("NO"),
									TextManager.GetText("YES"),
									PopupController.ButtonActionType.Close,
									PopupController.ButtonActionType.ResurrectSoldier);
	}

	/// <summary>
	/// Charges resurrectionPriceInMedals dog tags and revives the soldier in
	/// resurrectSoldierNumber's slot: it clears isDead on the shown data, tells SoldierStorage by
	/// id, animates the bar and saves. With too few tags nothing is charged; the medals page is
	/// preselected and a popup offers to open the real money menu.
	/// </summary>
	public void ResurrectSelectedSoldier()
	{
		if (DogTags.GetDogTags() < GameSettings.resurrectionPriceInMedals)
		{
			MenuProperties.realMoneyPageToShow = RealMoneyMenuNew.RealMoneyState.MedalsPage;

			PopupFactory.CreateTwoButton(PopupController.PopupImage.Medal,
				TextManager.GetText("NOT_ENOUGH_MEDALS_TOPIC"),
				TextManager.GetText("INGAME_DEBRIEF_RESURRECT_NOT_ENOUGH"),
				TextManager.GetText("NO"),
				TextManager.GetText("YES"),
				PopupController.ButtonActionType.Close,
				PopupController.ButtonActionType.OpenRealMoneyMenu);
		}
		else
		{
			DogTags.ReduceDogTags(GameSettings.resurrectionPriceInMedals);

			if (resurrectSoldierNumber == 1)
			{
				soldierDatas[0].isDead = false;
				SoldierStorage.ResurrectEvacuatedSoldier(soldierDatas[0].id);
				RemoveKiaAndResurrectionButtonWithAnimation(soldier1Bar);
			}
			else if (resurrectSoldierNumber == 2)
			{
				soldierDatas[1].isDead = false;
				SoldierStorage.ResurrectEvacuatedSoldier(soldierDatas[1].id);
				RemoveKiaAndResurrectionButtonWithAnimation(soldier2Bar);
			}
			else if (resurrectSoldierNumber == 3)
			{
				soldierDatas[2].isDead = false;
				SoldierStorage.ResurrectEvacuatedSoldier(soldierDatas[2].id);
				RemoveKiaAndResurrectionButtonWithAnimation(soldier3Bar);
			}

			// Save
			SaveSystem.Save(true);
			SaveSystem.SaveSoldiers(true);
		}
	}

	/// <summary>
	/// The red glow is looked up under ButtonResurrect, where UpdateSoldierBar placed it. The KIA
	/// icon grows to three times its scale while fading out, and the resurrect button is disabled,
	/// so it cannot be pressed again, and fades to clear; both take 0.7 s after a 0.3 s delay, and
	/// the resurrect sound uses the same 0.3 s delay.
	/// </summary>
	private void RemoveKiaAndResurrectionButtonWithAnimation(Transform soldierBar)
	{
		// Remove red glow animation
		Transform redGlow = soldierBar.Find("ButtonResurrect/redGlow");
		if (redGlow != null)
		{
			Destroy(redGlow.gameObject);
		}

		// Remove the kia from sight.
		Transform kiaIcon = soldierBar.Find("KIAicon");
		Transform resurrectButton = soldierBar.Find("ButtonResurrect");
		if (kiaIcon != null)
		{
			iTween.ScaleTo(kiaIcon.gameObject, iTween.Hash("scale", 3 * kiaIcon.localScale,
												"time", 0.7f,
												"delay", 0.3f));
			iTween.FadeTo(kiaIcon.gameObject, iTween.Hash("alpha", 0f,
														"time", 0.7f,
														"delay", 0.3f));
		}
		if (resurrectButton != null)
		{
			resurrectButton.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
			FadeSprite.Do(resurrectButton.GetComponent<UIActionBtn>(), EZAnimation.ANIM_MODE.FromTo, Color.white, Color.clear, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExpoEaseIn), 0.7f, 0.3f, null, null);
		}

		StartCoroutine("PlayResurrectSound");
	}

	/// <summary>
	/// The popup is raised from a coroutine that waits past the end of the frame, after the
	/// screenshot has been written.
	/// </summary>
	public void ShareButton()
	{
		Application.CaptureScreenshot(SocialNetworking.screenshotFilename);

		StartCoroutine(ShareImageRoutine());
	}

	private System.Collections.IEnumerator ShareImageRoutine()
	{
		// Wait for the screenshot to be taken.
		yield return new WaitForEndOfFrame();

		yield return 0;

		// Offer sharing with the quote from a murphy.
		PopupFactory.CreateTwoButton(PopupController.PopupImage.Basic,
										TextManager.GetText("SHARE_SCORE_VIA_FACERBOOK_TWITTER_POPUP_TITLE"),
										TextManager.GetText("SHARE_SCORE_VIA_FACERBOOK_TWITTER_POPUP_BODY"),
										"FACEBOOK",
										"TWITTER",
										PopupController.ButtonActionType.PostFacebook,
										PopupController.ButtonActionType.PostTwitter,
										(quoteStr + MurphyCombatQuotes.GetLevelMurphyCombatQuoteText(levelNumber) + quoteStr) + " " + TextManager.GetText("TWITTER_HASHTAG"));
	}

	#endregion
}

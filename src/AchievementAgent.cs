/*
 * Tracks achievement progress and leaderboard requests for Google Play Games and sends them once
 * the player is signed in. Gameplay code reports progress through IncreaseAndCheck,
 * CheckAgainstValue or CheckUniformAchievement, and each of these ends in SubmitAchievement. An
 * earned achievement is marked INQUEUE and posted right away if posting is allowed; otherwise it
 * waits until playerAuthenticated calls HandleAchievementsInQueue, and a successful report marks
 * it DONE. Score and leaderboard requests made while signed out are stored as one pending action
 * and replayed after sign-in succeeds. Init must run before any submission, and GetData/SetData
 * carry the progress arrays to and from the save system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi;
using System.Collections;

public static class AchievementAgent
{
  /// <summary>
  /// Filled by InitAchievementStringID and indexed by the integer value of AchievementType, so the
  /// order must match the enum.
  /// </summary>
  private static string[] achievementStringID;
  /// <summary>
  /// Four entries; ReportScore and ShowLeaderboards index it with the level number minus one.
  /// </summary>
  private static string[] leaderboardStringID;

  public enum AchievementType : int { DEATH_FROM_ABOVE, DECKED_OUT, DIVERSE_TACTICS, GRENADIER, SPOTTER, ROCKETMAN, ARE_YOU_TRYING, MOBA_MASTER, BOOT_CAMP, TANK_HUNTER, MEDAL_OF_HONOR, WATCH_YOUR_STEP, WAR_BONDS, TAG_COLLECTOR, AIR_SUPPORT, MOW_EM_DOWN, SPEC_OPS, INTO_THE_FREY, OVER_THE_HILL, COMING_HOME, GATE_CRASHER, CHICKEN_KILLER, STRENGTH_IN_NUMBERS, BF_TRIAGE, LAZARUS, UPDATE01ACHIEVEMENT, UPDATE02ACHIEVEMENT, UPDATE03ACHIEVEMENT, UPDATE04ACHIEVEMENT, UPDATE05ACHIEVEMENT };

  /// <summary>
  /// A single pending request is kept, so a later request made while signed out replaces an earlier
  /// one.
  /// </summary>
  private enum laterActions:int { None, ShowLeaderboards, ShowAchievements, ReportScore };

  public static bool declinedSocialGameLogin = false;
  public static bool acceptedSocialGameLogin = false;

  private static laterActions laterAction = laterActions.None;
  private static int lateractionLeaderboard;
  private static long lateractionScore;

  private enum AchievementSituation : int { LOCKED, INQUEUE, DONE };
  /// <summary>
  /// One slot per AchievementType: LOCKED until earned, INQUEUE once earned but not confirmed by
  /// the server, DONE after a successful report.
  /// </summary>
  private static AchievementSituation[] achievementQueue = new AchievementSituation[Enum.GetValues(typeof(AchievementType)).Length];

  /// <summary>
  /// Progress counters indexed by AchievementType; the UPDATE01ACHIEVEMENT slot holds a bitmask,
  /// not a count (see CheckUniformAchievement).
  /// </summary>
  private static int[] currentNumberCount = new int[30];
  /// <summary>
  /// Thresholds in AchievementType order; a counter that reaches its value triggers submission, and
  /// the one-per-line comments must stay aligned with the enum.
  /// </summary>
  private static readonly int[] maxNumberCount = new int[]
  {
    1, // DEATH_FROM_ABOVE
    1, // DECKED_OUT
    1, // DIVERSE_TACTICS
    50, // GRENADIER
    50, // SPOTTER
    50, // ROCKETMAN
    1, // ARE_YOU_TRYING
    10, // MOBA_MASTER
    1, // BOOT_CAMP
    10, // TANK_HUNTER
    100, // MEDAL_OF_HONOR
    5, // WATCH_YOUR_STEP
    500000, // WAR_BONDS
    20, // TAG_COLLECTOR
    10, // AIR_SUPPORT
    50, // MOW_EM_DOWN
    50, // SPEC_OPS
    1, // INTO_THE_FREY
    1, // OVER_THE_HILL
    1, // COMING_HOME
    1, // GATE_CRASHER
    100, // CHICKEN_KILLER
    1, // STRENGTH_IN_NUMBERS
    10, // BF_TRIAGE
    10, // LAZARUS
    1, // UPDATE01ACHIEVEMENT
    1, // UPDATE02ACHIEVEMENT
    1, // UPDATE03ACHIEVEMENT
    1, // UPDATE04ACHIEVEMENT
    1, // UPDATE05ACHIEVEMENT
  };

  private static bool isInited = false;
  private static bool canPostAchievements = false;
  private static bool isAuthenticating = false;

  private static Action<bool> po;
	private static Action<bool> pp;


  public static bool IsAuthenticating()
  {
    return isAuthenticating;
  }

  /* Authenticate user FOR REAL */
  private static void AuthenticateActualUser()
  {
    // authenticate user:
    if (!PlayGamesPlatform.Instance.localUser.authenticated)
    {

		  Debug.Log("acceptedSocialGameLogin " + acceptedSocialGameLogin);

        // The callback may fire later; it either completes sign-in through playerAuthenticated or
        // reports the failure, with a message chosen by whether the player had accepted login
        // before.
        PlayGamesPlatform.Instance.Authenticate(
          success =>
          {
            if (success)
            {
              Debug.Log("Player authenticate");
              playerAuthenticated();
            }
            else
            {
            Debug.Log("acceptedSocialGameLogin " + acceptedSocialGameLogin);
            playerFailedToAuthenticate(acceptedSocialGameLogin ? "No information available" : "Player choosed not to connect with social gaming services.");
            }
          });
    }

    // Runs straight after Authenticate is called, and the callback may not have fired yet, so
    // posting is enabled here only for a user who is already signed in.
    if (PlayGamesPlatform.Instance.localUser.authenticated)
    {
      // Queued achievements are flushed before posting is enabled, so anything earned while signed
      // out is sent here.
      HandleAchievementsInQueue();
      canPostAchievements = true;
    }
  }


  public static bool IsGPGS()
  {
    return true;
  }
  public static bool IsROW()
  {
    return true;
  }

  public static void AuthenticateUser()
  {
    // Does nothing if already signed in or if ZalrizoStuff.telemeryAllowed is false, so a pending
    // laterAction stays unreplayed in that case.
    if (!PlayGamesPlatform.Instance.localUser.authenticated && ZalrizoStuff.telemeryAllowed)
    {
      isAuthenticating = true;
      // if player has logged in before let him automatically:
      if (acceptedSocialGameLogin)
      {
		Debug.Log("acceptedSocialGameLogin");
        AuthenticateActualUser();
      }
      else
      {
		Debug.Log("NOT acceptedSocialGameLogin");
        // let user decide if he wants to login or not:
        PopupFactory.CreateTwoButton(
          PopupController.PopupImage.GPGScontroller,
          TextManager.GetText("SOCIAL_GAMING_GOOGLE_HEADER"),
          TextManager.GetText("SOCIAL_GAMING_GOOGLE_TEXT"),
          TextManager.GetText("CODE_CANCEL"),
          TextManager.GetText("YES"),
          PopupController.ButtonActionType.RejectedSocialGamingPrompt,
          PopupController.ButtonActionType.LogInSocialGaming);
      }
    }
  }


  public static bool WillShowPopup()
  {
    // True only while the player has neither accepted nor declined, which is when AuthenticateUser
    // shows its prompt.
    return (!declinedSocialGameLogin && !acceptedSocialGameLogin);
  }

  public static void DeauthenticateUser()
  {
    if (PlayGamesPlatform.Instance.IsAuthenticated())
    {
      PlayGamesPlatform.Instance.SignOut();
      SaveSystem.GetGoogleCloudInstance().setLoadFalse();
      MenuProperties.isAuthenticatedInGoogle = false;
    }
      // Both flags are cleared even when no one was signed in, so the next AuthenticateUser shows
      // the prompt again; the change is saved at once.
      acceptedSocialGameLogin = false;
      declinedSocialGameLogin = false;
      SaveSystem.Save(true);
  }

  public static void RejectedAuthentication()
  {
    acceptedSocialGameLogin = false;
    declinedSocialGameLogin = true;
    SaveSystem.Save(true);
  }

#region SaveSystem2.0
  /// <summary>
  /// Layout of the 60 ints: indices 0–29 hold each achievement's situation as an int, and indices
  /// 30–59 hold its counter.
  /// </summary>
  public static int[] GetData()
  {
    int[] newData = new int[60];
    for (int i = 0; i < Enum.GetValues(typeof(AchievementType)).Length; ++i)
    {
      newData[i] = (int)achievementQueue[i];
    }
    for (int i = 0; i < Enum.GetValues(typeof(AchievementType)).Length; ++i)
    {
      newData[i + 30] = currentNumberCount[i];
    }

    return newData;

  }

  public static void SetData(int[] newData)
  {
    // A wrong length is only logged; the loops below still read indices 0 to 59.
    if (newData.Length != 60)
    {
      Debug.LogError("We got wrong amount of data from SaveSystem");
    }
    for (int i = 0; i < Enum.GetValues(typeof(AchievementType)).Length; ++i)
    {
      achievementQueue[i] = (AchievementSituation)newData[i];
    }

    for (int i = 0; i < Enum.GetValues(typeof(AchievementType)).Length; ++i)
    {
      currentNumberCount[i] = newData[i + 30];
    }

  }

  /// <summary>
  /// Every achievement returns to LOCKED with a zero counter, so all can be earned and submitted
  /// again.
  /// </summary>
  public static void ResetData()
  {
    for (int i = 0; i < Enum.GetValues(typeof(AchievementType)).Length; ++i)
    {
      achievementQueue[i] = AchievementSituation.LOCKED;
      currentNumberCount[i] = 0;
    }
  }

#endregion

  // Google play games stuffs

  private static void InitAchievementStringID()
  {
    // Achievements

    achievementStringID = new string[30];
    
    leaderboardStringID = new string[4];


    achievementStringID[0] = "YOUR_GPGS_ACHIEVEMENT_ID_00"; //"DEATH_FROM_ABOVE";
    achievementStringID[1] = "YOUR_GPGS_ACHIEVEMENT_ID_01"; //"DECKED_OUT";
    achievementStringID[2] = "YOUR_GPGS_ACHIEVEMENT_ID_02"; //"DIVERSE_TACTICS";
    achievementStringID[3] = "YOUR_GPGS_ACHIEVEMENT_ID_03"; //"GRENADIER";
    achievementStringID[4] = "YOUR_GPGS_ACHIEVEMENT_ID_04"; //"SPOTTER";
    achievementStringID[5] = "YOUR_GPGS_ACHIEVEMENT_ID_05"; //"ROCKETMAN";
    achievementStringID[6] = "YOUR_GPGS_ACHIEVEMENT_ID_06"; //"ARE_YOU_TRYING";
    achievementStringID[7] = "YOUR_GPGS_ACHIEVEMENT_ID_07"; //"MOBA_MASTER";
    achievementStringID[8] = "YOUR_GPGS_ACHIEVEMENT_ID_08"; //"BOOT_CAMP";
    achievementStringID[9] = "YOUR_GPGS_ACHIEVEMENT_ID_09"; //"TANK_HUNTER";
    achievementStringID[10] = "YOUR_GPGS_ACHIEVEMENT_ID_10"; //"MEDAL_OF_HONOR";
    achievementStringID[11] = "YOUR_GPGS_ACHIEVEMENT_ID_11"; //"WATCH_YOUR_STEP";
    achievementStringID[12] = "YOUR_GPGS_ACHIEVEMENT_ID_12"; //"WAR_BONDS";
    achievementStringID[13] = "YOUR_GPGS_ACHIEVEMENT_ID_13"; //"TAG_COLLECTOR";
    achievementStringID[14] = "YOUR_GPGS_ACHIEVEMENT_ID_14"; //"AIR_SUPPORT";
    achievementStringID[15] = "YOUR_GPGS_ACHIEVEMENT_ID_15"; //"MOW_EM_DOWN";
    achievementStringID[16] = "YOUR_GPGS_ACHIEVEMENT_ID_16"; //"SPEC_OPS";
    achievementStringID[17] = "YOUR_GPGS_ACHIEVEMENT_ID_17"; //"INTO_THE_FREY";
    achievementStringID[18] = "YOUR_GPGS_ACHIEVEMENT_ID_18"; //"OVER_THE_HILL";
    achievementStringID[19] = "YOUR_GPGS_ACHIEVEMENT_ID_19"; //"COMING_HOME";
    achievementStringID[20] = "YOUR_GPGS_ACHIEVEMENT_ID_20"; //"GATE_CRASHER";
    achievementStringID[21] = "YOUR_GPGS_ACHIEVEMENT_ID_21"; //"CHICKEN_KILLER";
    achievementStringID[22] = "YOUR_GPGS_ACHIEVEMENT_ID_22"; //"STRENGTH_IN_NUMBERS";
    achievementStringID[23] = "YOUR_GPGS_ACHIEVEMENT_ID_23"; //"BF_TRIAGE";
    achievementStringID[24] = "YOUR_GPGS_ACHIEVEMENT_ID_24"; //"LAZARUS";
    achievementStringID[25] = "YOUR_GPGS_ACHIEVEMENT_ID_25"; //"UPDATE01ACHIEVEMENT";
    achievementStringID[26] = string.Empty; //"UPDATE02ACHIEVEMENT";
    achievementStringID[27] = string.Empty; //"UPDATE03ACHIEVEMENT";
    achievementStringID[28] = string.Empty; //"UPDATE04ACHIEVEMENT";
    achievementStringID[29] = string.Empty; //"UPDATE05ACHIEVEMENT";

    leaderboardStringID[0] = "YOUR_GPGS_LEADERBOARD_ID_1"; //"Level 1 Leaderboard";
    leaderboardStringID[1] = "YOUR_GPGS_LEADERBOARD_ID_2"; //"Level 2 Leaderboard";
    leaderboardStringID[2] = "YOUR_GPGS_LEADERBOARD_ID_3"; //"Level 3 Leaderboard";
    leaderboardStringID[3] = "YOUR_GPGS_LEADERBOARD_ID_4"; //"Level 4 Leaderboard";
  }

  private static string GetAchievementRelatedStringID(AchievementType achievement)
  {
    return achievementStringID[(int)achievement];
  }


  /// <summary>
  /// Guarded so repeated calls are harmless; the ID tables are built before the platform is
  /// activated, and SubmitAchievement refuses to run until this flag is set.
  /// </summary>
  public static void Init()
  {
    // only init once:
    if (isInited)
    {
      return;
    }

    isInited = true;
    InitAchievementStringID();

    if (PlayGamesPlatform.Instance == null)
    {
      PlayGamesPlatform.Activate();
    }

    PlayGamesPlatform.DebugLogEnabled = false;
  }


  #region authentication

  /// <summary>
  /// Sign-in success: posting is enabled and the queue is flushed before the pending action is
  /// replayed. The action is then cleared, a confirmation popup is shown, and the cloud save for
  /// the current slot is loaded.
  /// </summary>
  private static void playerAuthenticated()
  {
    MenuProperties.isAuthenticatedInGoogle = true;
    isAuthenticating = false;
    canPostAchievements = true;
    HandleAchievementsInQueue();

    acceptedSocialGameLogin = true;
    declinedSocialGameLogin = false;

    switch (laterAction)
    {
      case laterActions.ReportScore:
        ReportScore(lateractionScore, lateractionLeaderboard);
        break;

      case laterActions.ShowAchievements:
        ShowAchievements();
        break;

      case laterActions.ShowLeaderboards:
        ShowLeaderboards(lateractionLeaderboard);
        break;

      default:
        break;
    }
    laterAction = laterActions.None;
    PopupFactory.CreateSingleButton(PopupController.PopupImage.GPGScontroller, TextManager.GetText("ACHIEVEMENTS_SCORE_SENT_GPGS_HEADER"), TextManager.GetText("GOOGLE_PLUS_UPLOADING_INFO"), TextManager.GetText("OK"));
    SaveSystem.GetGoogleCloudInstance().LoadState(SaveSystem.saveSlotNumber);
  }

  /// <summary>
  /// Sign-in failure: the pending action is dropped and posting is disabled, so earned achievements
  /// stay INQUEUE for a later sign-in.
  /// </summary>
  private static void playerFailedToAuthenticate(string error)
  {
    laterAction = laterActions.None;
    isAuthenticating = false;
    Debug.Log("playerFailedToAuthenticate: " + error);

	acceptedSocialGameLogin = true;
    declinedSocialGameLogin = false;
      SaveSystem.Save(true);
    canPostAchievements = false;
  }

  private static void playerLoggedOut()
  {
    Debug.Log("playerLoggedOut");
    canPostAchievements = false;
    laterAction = laterActions.None;
    acceptedSocialGameLogin = false;
    declinedSocialGameLogin = false;
      SaveSystem.Save(true);
  }

  /// <summary>
  /// Finds the achievement by comparing its ID string against the table and marks every match DONE.
  /// </summary>
  private static void reportAchievementFinished(string identifier)
  {
    Debug.Log("reportAchievementFinished: " + identifier);

    for (int i = 0; i < Enum.GetValues(typeof(AchievementType)).Length; ++i)
    {
      if (achievementStringID[i] == identifier)
      {
        achievementQueue[i] = AchievementSituation.DONE;
      }

    }
  }

  /// <summary>
  /// Re-reports every INQUEUE achievement at 100 percent; a failed report leaves it INQUEUE, so it
  /// is retried on the next flush.
  /// </summary>
  private static void HandleAchievementsInQueue()
  {
    for (int i = 0; i < Enum.GetValues(typeof(AchievementType)).Length; ++i)
		{
			if (AchievementAgent.achievementQueue[i] == AchievementAgent.AchievementSituation.INQUEUE)
			{
				// Copied to a per-iteration local because the lambda runs later and must capture
				// this iteration's value, not the shared loop variable.
				int index = i;
				PlayGamesPlatform.Instance.ReportProgress(
				GetAchievementRelatedStringID((AchievementAgent.AchievementType)index),
				100.0d,
				success => { if (success) { reportAchievementFinished(GetAchievementRelatedStringID((AchievementAgent.AchievementType)index)); } }
				);
			}
    }
  }

  #endregion

  private static void AddAchievementToQueue(AchievementType achievement)
  {
    achievementQueue[(int)achievement] = AchievementSituation.INQUEUE;
  }

  /// <summary>
  /// INQUEUE counts as submitted as well as DONE, so an achievement is queued at most once.
  /// </summary>
  private static bool IsAlreadySubmitted(AchievementType achievement)
  {
    if (achievementQueue[(int)achievement] == AchievementSituation.LOCKED)
    {
      return false;
    }

    return true;
  }

  public static void IncreaseAndCheck(AchievementType achievement)
  {
	IncreaseAndCheck(achievement, 1);
  }
  /// <summary>
  /// Counting stops once the threshold is reached, but one call can overshoot. Example: GRENADIER
  /// at 48 with increaseAmount 5 becomes 53 (at least 50), so it submits, and later calls change
  /// nothing.
  /// </summary>
  public static void IncreaseAndCheck(AchievementType achievement, int increaseAmount)
  {
    if (currentNumberCount[(int)achievement] < maxNumberCount[(int)achievement])
    {
		currentNumberCount[(int)achievement] += increaseAmount;
		// if max is matched then go ahead
		if (currentNumberCount[(int)achievement] >= maxNumberCount[(int)achievement])
		{
			SubmitAchievement(achievement);
		}
    }
  }

  /// <summary>
  /// Keeps a bitmask of uniforms seen in the UPDATE01ACHIEVEMENT counter and submits that
  /// achievement once more than four distinct bits are set. Example: mask 15 (bits 0–3) plus
  /// uniform 4 gives 31 with five bits set, so it submits. numberOfUniform must be 0–31, the bit
  /// range of one Int32.
  /// </summary>
  public static void CheckUniformAchievement(int numberOfUniform)
  {
    int uniformNumber = currentNumberCount[(int)AchievementType.UPDATE01ACHIEVEMENT];

    BitArray binary = ToBinary(uniformNumber);
    binary.Set(numberOfUniform, true);

    if (CountBitArray(binary) > 4)
    {
      SubmitAchievement(AchievementType.UPDATE01ACHIEVEMENT);
    }
    // The updated mask is stored even after submission; setting a bit that is already set leaves
    // the mask unchanged.
    currentNumberCount[(int)AchievementType.UPDATE01ACHIEVEMENT] = ToNumeral(binary);
  }

  /// <summary>
  /// Wraps one Int32 in a 32-bit BitArray, with bit 0 as the least significant bit.
  /// </summary>
  static BitArray ToBinary(Int32 numeral)
  {
    return new BitArray(new Int32[] { numeral });
  }
  static Int32 ToNumeral(BitArray binary)
  {
    Int32[] array = new Int32[1];
    binary.CopyTo(array, 0);
    return array[0];
  }

  private static int CountBitArray(BitArray bitArray)
  {
    int c = 0;
    foreach (bool b in bitArray)
    {
      if (b)
        c++;
    }

    return c;
  }

  /// <summary>
  /// Compares an absolute value against the threshold instead of accumulating, so the caller owns
  /// the running total.
  /// </summary>
  public static void CheckAgainstValue(AchievementType achievement, int currentValue)
  {
    if (currentValue >= maxNumberCount[(int)achievement])
    {
      SubmitAchievement(achievement);
    }
  }
  
  /// <summary>
  /// Order matters: the init check comes first, then the duplicate check, then queueing, and only
  /// then the network report. While posting is disabled the achievement stays INQUEUE.
  /// </summary>
  private static void SubmitAchievement(AchievementType achievement)
  {
    if (!isInited)
    {
      Debug.Log("You tried to submit achievement without INIT!!!");
      return;
    }

    string achievementIdString = GetAchievementRelatedStringID(achievement);

    // only submit achievement once:
    if (IsAlreadySubmitted(achievement))
    {
      return;
    }

    AddAchievementToQueue(achievement);

    if (!canPostAchievements)
    {
      return;
    }

    PlayGamesPlatform.Instance.ReportProgress(
      achievementIdString,
      100.0d,
      success => { if (success) { reportAchievementFinished(achievementIdString); } }
      );
  }

	
  public static void ShowAchievements()
	{
		// When signed out this only starts sign-in; no pending action is stored, so the
		// achievements UI is not opened after sign-in succeeds.
		if (!PlayGamesPlatform.Instance.IsAuthenticated())
		{
	    	AuthenticateUser();
		}
		else
		{
			PlayGamesPlatform.Instance.ShowAchievementsUI();
		}
  }

  /**
   * Report a high score to the server. Shows a dialog telling whether the score was sent.
   */
  public static void ReportScore(long newScore, int zombieLevelNumber)
  {
    // A signed-out request is stored and sign-in is started, unless the player has declined and
    // not since accepted, in which case the score is dropped.
    if (!PlayGamesPlatform.Instance.localUser.authenticated)
    {
      //Notify the player to log in
      if (!declinedSocialGameLogin || acceptedSocialGameLogin)
      {
        laterAction = laterActions.ReportScore;
        lateractionLeaderboard = zombieLevelNumber;
        lateractionScore = newScore;
        AuthenticateUser();
      }
    }
    else
    {
      // If the user has logged in, submit the score to google play game services.
      PlayGamesPlatform.Instance.ReportScore(newScore, leaderboardStringID[zombieLevelNumber - 1],
        success =>
        {
          if (success)
          {
            string message = TextManager.GetText("ACHIEVEMENTS_SCORE_SENT_GPGS_TEXT");

            PopupFactory.CreateSingleButton(
            PopupController.PopupImage.GPGScontroller,
            TextManager.GetText("ACHIEVEMENTS_SCORE_SENT_GPGS_HEADER"),
            message,
            TextManager.GetText("OK"));
          }
          else
          {
            PopupFactory.CreateSingleButton(
            PopupController.PopupImage.Congratulations,
            TextManager.GetText("ACHIEVEMENTS_SCORE_FAILED_SEND"),
            TextManager.GetText("OK"));
          }
        });
    }
  }

  public static bool IsAuthenticated()
  {
      return PlayGamesPlatform.Instance.IsAuthenticated();
  }

  public static void ShowLeaderboards(int zombieLevelNumber)
  {
    // Signed out: the level is stored as the pending leaderboard and sign-in is started, and
    // playerAuthenticated opens it on success.
    if (!PlayGamesPlatform.Instance.localUser.authenticated)
    {
      laterAction = laterActions.ShowLeaderboards;
      lateractionLeaderboard = zombieLevelNumber;
      AuthenticateUser();
    }
    else
    {
      PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardStringID[zombieLevelNumber - 1]);
    }
  }
}

// One test per job of the game, driven through the commands a player types.
using System.Linq;
using OHM.UnityToolkit.Vibration;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using Xunit;
using State = CoreController.GameState;

/// <summary>
/// Each test builds its own TestGame and drives it with typed commands, checking the text Run
/// returns together with controllers, shared materials, saved data and the log.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Checks the game as constructed, before any command: level 1 shown, skin 0's colour on the
	/// Canon's shared material, and a warm-up section already holding targets.
	/// </summary>
	[Fact]
	public void Launch_ShowsLevelOne_AppliesDefaultSkins_WarmsUpTheLevel()
	{
		var t = new TestGame();
		Assert.Contains("Level 1, BestScore 0", t.G.Screen());
		Assert.Equal(t.Skin(0).canonColor, TestGame.Amb.CanonMatRef.color);
		Assert.Same(TestGame.Amb.CanonMatRef, TestGame.Obj("Canon").GetComponent<MeshRenderer>().sharedMaterial);
		// The wall may carry either Ambiance(0, 0) or Ambiance(0, 1), so both colours are
		// accepted.
		Assert.Contains(TestGame.Amb.WallMat.color, new[] { t.Ambiance(0, 0).wallColor, t.Ambiance(0, 1).wallColor });
		Assert.Equal(State.WARMUP, t.Core.CurrentState);
		Assert.NotEmpty(t.Core.CurrentSection.GetComponentsInChildren<HitTarget>());
	}

	[Fact]
	public void Play_ClearsSections_BossAndBonusEndTheLevel_LevelSavedAndScoreReported()
	{
		// This cohort gives a three-section level of Tutorial, Boss_Glass and Bonus_Rain, so two
		// ClearSection calls lead to the bonus stage.
		var t = new TestGame(cohort: "Progressive_Leveling");
		t.Run("click Start");
		t.ClearSection();
		Assert.Equal(State.SECTION_TRANSITION_OUT, t.Core.CurrentState);
		Assert.Equal(1, t.Core.LastBonusScore); // 1 ball left x level 1
		t.ClearSection();
		Assert.True(t.Core.CurrentSection.Boss.IsDefeated());
		Assert.True(t.Until(() => t.Core.CurrentSection.name == "Bonus_Rain"));
		// The level is not raised when the boss falls: it stays 0 while the bonus runs and becomes
		// 1 only afterwards.
		Assert.Equal(0, t.App.GetPlayerLevel());
		Assert.True(t.Until(() => t.App.GetPlayerLevel() == 1, 8)); // the bonus stage ends on time
		// LocalSocialPlatform keeps the highest score per board, which here is this run's score as
		// no earlier run reported one.
		Assert.Equal(t.Core.Score, ((LocalSocialPlatform)Social.Active).Scores["leaderboard_best_score"]);
		Assert.Contains("LEVEL CLEARED!", t.Run("wait 0.1"));
		Assert.Equal(1, TestGame.Saved().inventory.GetCount(SavedDataTUType.LEVEL_IDX));
		Assert.False(t.Logged("Error:")); // the game screen's end-game mask among them
	}

	[Fact]
	public void OutOfBalls_GameOverAfterDelay_ContinueOnce_RetryToMenu()
	{
		var t = new TestGame();
		t.Run("click Start");
		t.Waste();
		// After the balls are wasted the core is still STARTED at 2 seconds and in GAME_OVER by
		// 2.6, so the game-over delay lies between those bounds.
		t.Run("wait 2");
		Assert.Equal(State.STARTED, t.Core.CurrentState);
		var over = t.Run("wait 0.6");
		Assert.Contains("GAME OVER", over);
		Assert.Contains("[Continue]", over);
		Assert.Equal(State.GAME_OVER, t.Core.CurrentState);
		Assert.DoesNotContain("GAME OVER", t.Run("click Continue"));
		Assert.Equal(t.G.CoreDef.continueBallCount, t.Core.RemainingBallCount);
		t.Waste();
		// Wasting the refilled balls ends on a game-over screen with no Continue button, as
		// continue is offered once.
		var screen = t.Run("wait 3");
		Assert.DoesNotContain("[Continue]", screen);
		Assert.Contains("== MainMenu ==", t.Run("click Retry"));
		Assert.Equal(State.WARMUP, t.Core.CurrentState);
	}

	[Fact]
	public void Fireball_PickupScoresLevelBonus_NextShotExplodesAndPushesTargets()
	{
		// With fireballChance at 1 the test expects exactly one live BombBallPickup; Single throws
		// if there is none or more than one.
		var t = new TestGame(cohort: "Progressive_Leveling", fireballChance: 1);
		t.Run("click Start");
		t.Started();
		t.Core.CheatInfiniteBalls = true; // the pickup moves: retries cost no ball
		// Up to ten taps, each followed by up to 1 second of waiting, stop once the next shot is
		// loaded as explosive.
		for (int i = 0; i < 10 && !t.Core.NextIsExplosing; i++)
		{
			t.Tap(TestGame.Live<BombBallPickup>().Single());
			t.Until(() => t.Core.NextIsExplosing, 1);
		}
		Assert.Contains("fireball loaded", t.G.Screen());
		Assert.Equal(2, t.Core.Score); // base 1 + 1 x level 1
		var targets = TestGame.Live<HitTarget>();
		t.Tap(targets[0]);
		Assert.False(t.Core.NextIsExplosing);
		Assert.True(t.Until(() => !targets[1].GetComponent<Rigidbody>().IsSleeping(), 1)); // the other target, 2 units away, is blown off
	}

	[Fact]
	public void Achievements_TenBallsUnlockGoldenCanon_WithNotification()
	{
		var t = new TestGame();
		t.Run("click Start");
		t.Started();
		t.Core.CheatInfiniteBalls = true;
		// Nine sky throws leave the golden skin locked; the tenth reaches the ten-ball target,
		// unlocks it and shows the notice.
		for (int i = 0; i < 9; i++)
			t.TapSky();
		Assert.False(t.App.IsSkinUnlocked(t.Skin(1)));
		Assert.Contains("NEW CANON SKIN UNLOCKED", t.TapSky());
		Assert.True(t.App.IsSkinUnlocked(t.Skin(1)));
		Assert.True(t.App.HasNewCanonSkin());
	}

	[Fact]
	public void SkinsMenu_LockedShowsProgress_UnlockedIsSelectedAndSaved_RandomSlot()
	{
		var t = new TestGame();
		t.Run("click Skins");
		var popup = t.Run("click Golden");
		Assert.Contains("Unlock: Throw 10 balls, Progress: 0/10", popup);
		Assert.Contains("[Golden (locked)]", popup);
		t.Run("click Close");
		// UnlockAllAchievements unlocks the golden skin without play, so clicking it now selects
		// and saves it.
		t.App.UnlockAllAchievements();
		Assert.Contains("[Golden (current)", t.Run("click Golden"));
		Assert.Equal("Golden", TestGame.Saved().canonSkin);
		t.Run("click Ambiances");
		t.Run("click Midnight");
		Assert.Equal("Midnight", TestGame.Saved().ambianceSkin);
		// Random is stored as an empty ambiance name in the saved data.
		Assert.Contains("[Random (current)]", t.Run("click Random"));
		Assert.Equal("", TestGame.Saved().ambianceSkin);
	}

	[Fact]
	public void Ambiance_FollowsLevel_ColoursSharedMaterials_CanonSkinColoursCanonAndBalls()
	{
		var t = new TestGame();
		var amb = TestGame.Amb;
		// With ambiance 0 set, level 1 shows Ambiance(0, 0) and level 2, after NextLevel,
		// Ambiance(0, 1), whose colours the checks below find.
		t.App.SetAmbianceSkin(t.G.MetaDef.ambiancesSkins[0]);
		Assert.Equal(t.Ambiance(0, 0).wallColor, amb.WallMat.color);
		t.Run("click Debug");
		t.Run("click NextLevel");
		var candy = t.Ambiance(0, 1);
		Assert.Equal(candy.wallColor, amb.WallMat.color);
		Assert.Equal(candy.horizonColor, t.G.Cam.backgroundColor);
		Assert.Equal(candy.glassTargetsColor, amb.GlassTargetsMat.color);
		// The material for target index 9 takes the gradient's end colour, Evaluate(1).
		Assert.Equal(candy.targetsColorGradient.Evaluate(1), amb.GetTargetMat(9).color);
		Assert.Equal(candy.ambiantColor, RenderSettings.ambientLight);
		// Every target in the section must use one of the first five shared target materials
		// rather than a copy of its own.
		var mats = Enumerable.Range(0, 5).Select(h => amb.GetTargetMat(h)).ToList();
		Assert.All(t.Core.CurrentSection.GetComponentsInChildren<HitTarget>(), h => Assert.Contains(h.GetComponent<MeshRenderer>().sharedMaterial, mats));
		t.App.UnlockAllAchievements();
		t.App.SetCanonSkin(t.Skin(1));
		Assert.Equal(t.Skin(1).canonColor, amb.CanonMatRef.color);
		Assert.Equal(t.Skin(1).ballsColor, amb.BallMat.color);
		Assert.Same(t.Skin(1).ballsTexture, amb.BallMat.mainTexture);
		// After Restart a thrown ball renders with BallMat itself, so the skin's colour and
		// texture set on it reach every ball.
		t.Run("click Restart");
		t.Started();
		t.TapSky();
		Assert.Same(amb.BallMat, TestGame.Live<ThrowedObject>().Single().GetComponent<Renderer>().sharedMaterial);
	}

	[Fact]
	public void Settings_VibrationToggleIsSavedAndApplied()
	{
		var t = new TestGame();
		t.Run("click Settings");
		Assert.Contains("Vibration:off", t.Run("toggle Vibration off"));
		Assert.False(TestGame.Saved().vibrationEnabled);
		t.Run("click Start");
		t.Started();
		// Clearing the log limits the check to the tap; VibrationManager logs a Vibrate line only
		// while Enabled is true, so no such line and a false flag both show the saved off setting.
		t.Log.Clear();
		t.TapSky();
		Assert.DoesNotContain(t.Log, l => l.StartsWith("Vibrate"));
		Assert.False(VibrationManager.Enabled);
	}

	[Fact]
	public void Store_PurchaseAnswersUnpaid_PremiumStaysOff_IapFailedRaised()
	{
		var t = new TestGame();
		PurchaseFailureReason? failed = null;
		t.App.onIapFailed.AddListener(r => failed = r);
		// The NoAds purchase is declined: the button is still offered, the reason is
		// PaymentDeclined and premium stays off.
		Assert.Contains("[NoAds]", t.Run("click NoAds"));
		Assert.Equal(PurchaseFailureReason.PaymentDeclined, failed);
		Assert.False(VoodooSauce.IsPremium());
	}

	[Fact]
	public void Leaderboard_SignedIn_BestScoreReported_Shown()
	{
		var t = new TestGame(cohort: "Progressive_Leveling");
		Assert.True(t.App.socialController.IsAuthenticated);
		t.Run("click Start");
		t.ClearSection(); // 2 targets + 1 ball left = 3
		t.Waste();
		t.Run("wait 3");
		t.Run("wait 5.1"); // the continue offer runs out
		t.Run("click Retry");
		// Clearing the log leaves only the leaderboard lines, which LocalSocialPlatform prints one
		// per board with its best score, here 3.
		t.Log.Clear();
		Assert.Contains("BestScore 3", t.Run("click Leaderboard"));
		Assert.Contains("Leaderboard leaderboard_best_score: 3", t.Log);
	}

	[Fact]
	public void Achievements_SignedIn_ProgressReachesThePlatform()
	{
		var t = new TestGame();
		t.App.socialController.ReportAchievement("ach_first_ball", 100);
		Assert.Equal(100, ((LocalSocialPlatform)Social.Active).Progress["ach_first_ball"]);
	}

	[Fact]
	public void Analytics_Start_SectionSuccessAndFailure_LevelWon()
	{
		var t = new TestGame(cohort: "Progressive_Leveling");
		t.Run("click Start");
		t.ClearSection();
		t.ClearSection();
		// Waiting until level 1 is reached puts the failure below in the next level, so both
		// Level:0:Won and Level:1:Failed are logged.
		t.Until(() => t.App.GetPlayerLevel() == 1);
		t.Waste();
		t.Run("wait 3");
		// Each event is looked for on its own, so their order is not checked; the failed section's
		// name is read from the section current after the failure.
		foreach (var e in new[] { "OnGameStarted", "Level:0:Started", "SectionStarted:Tutorial", "SectionSucceed:Tutorial", "SectionSucceed:Boss_Glass",
			"SectionSucceed:Bonus_Rain", "OnGameFinished", "SectionFailed:" + t.Core.CurrentSection.name, "SectionFailedIndex:0", "Level:1:Failed", "Level:0:Won" })
			Assert.True(t.Logged(e), e);
	}

	[Fact]
	public void DebugPanel_Cohort_TestSection_Background_InfiniteBalls_Currencies_NextLevel_Restart()
	{
		var t = new TestGame();
		t.Run("click Debug");
		// The cohort sets the level's section count: 3 under Progressive_Leveling, 4 with no
		// cohort.
		Assert.Contains("A/B Cohort : Progressive_Leveling", t.Run("click Progressive_Leveling"));
		Assert.Equal(3, t.Core.GetLevelSectionCount());
		t.Run("click NoCohort");
		Assert.Equal(4, t.Core.GetLevelSectionCount());
		t.Run("type SectionName Basic_Towers");
		t.Run("click TestSection");
		Assert.Equal("Basic_Towers", t.Core.CurrentSection.name);
		t.Run("type BgColor #FF0000");
		Assert.Equal(new Color(1, 0, 0, 1), t.G.Cam.backgroundColor);
		t.Run("toggle InfiniteBalls on");
		t.Started();
		t.TapSky();
		Assert.Equal(5, t.Core.RemainingBallCount);
		t.Run("click Rich");
		Assert.Equal(100000, t.App.GetCurrencies());
		t.Run("click Poor");
		Assert.Equal(0, t.App.GetCurrencies());
		// NextLevel raises the player level from 0 to 1, which the screen shows as Level 2 once
		// Restart opens the core game.
		t.Run("click NextLevel");
		Assert.Equal(1, t.App.GetPlayerLevel());
		var screen = t.Run("click Restart");
		Assert.Contains("== CoreGame ==", screen);
		Assert.Contains("Level 2", screen);
	}

	[Fact]
	public void Persistence_SecondLaunchKeepsProgress_ResetDataWipesIt()
	{
		var t = new TestGame();
		foreach (var c in new[] { "click Debug", "click UnlockAll", "click NextLevel", "click TestRewarded", "click Close",
			"click Skins", "click Golden", "click Ambiances", "click Midnight", "click Close", "click Settings", "toggle Vibration off" })
			t.Run(c);
		// Building a new TestGame on the same t.Prefs acts as a second launch over the saved data.
		var again = new TestGame(t.Prefs);
		Assert.Contains("Level 2, BestScore 1", again.G.Screen());
		Assert.Equal(again.Skin(1).canonColor, TestGame.Amb.CanonMatRef.color);
		Assert.Equal(again.Ambiance(1, 0).wallColor, TestGame.Amb.WallMat.color);
		Assert.False(VibrationManager.Enabled);
		again.Run("click Debug");
		Assert.Contains("Level 1, BestScore 0", again.Run("click ResetData"));
		// A third launch on the same prefs shows the reset was saved: skin 0's colour, golden
		// locked again and vibration back on.
		var third = new TestGame(t.Prefs);
		Assert.Contains("Level 1, BestScore 0", third.G.Screen());
		Assert.Equal(third.Skin(0).canonColor, TestGame.Amb.CanonMatRef.color);
		Assert.False(third.App.IsSkinUnlocked(third.Skin(1)));
		Assert.True(VibrationManager.Enabled);
	}

	[Fact]
	public void ContextMenus_TrySkinsAndAmbiance_SectionTest_ResetLevelAndSection()
	{
		var t = new TestGame(cohort: "Progressive_Leveling");
		t.Run("click Skins");
		Assert.DoesNotContain("No menu item", t.Run("menu Skins Awake")); // the skins menu, not the main menu's button of that name
		Assert.False(t.Logged("Error:"));
		t.Run("click Close");
		// Try applies a skin or ambiance straight from its context menu; Midnight is the
		// Ambiance(1, 0) entry and Candy the Ambiance(0, 1) one.
		t.Run("menu Golden Try");
		Assert.Equal(t.Skin(1).canonColor, TestGame.Amb.CanonMatRef.color);
		t.Run("menu Midnight Try");
		Assert.Equal(t.Ambiance(1, 0).wallColor, TestGame.Amb.WallMat.color);
		t.Run("menu Candy Try");
		Assert.Equal(t.Ambiance(0, 1).wallColor, TestGame.Amb.WallMat.color);
		t.Run("menu Basic_Towers TEST");
		Assert.Equal("Basic_Towers", t.Core.CurrentSection.name);
		// After the balls are wasted, RESET SECTION reloads Basic_Towers with 5 balls.
		t.Waste();
		t.Run("menu CoreController RESET SECTION");
		Assert.Equal("Basic_Towers", t.Core.CurrentSection.name);
		Assert.Equal(5, t.Core.RemainingBallCount);
		Assert.Contains("== CoreGame ==", t.Run("menu CoreController RESET LEVEL"));
		Assert.Equal("Tutorial", t.Core.CurrentSection.name);
	}
}

// The rules the jobs rest on, related cases grouped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using State = CoreController.GameState;

public class RuleTests
{
	/// <summary>
	/// Each case sets the clock to the given number of days plus 23.9 hours after a stored day
	/// start with a three-day streak. One day later extends it to 4. Zero days changes nothing. A
	/// three-day gap or a clock one day earlier resets the streak to 1.
	/// </summary>
	[Theory]
	[InlineData(0, false, 3)]  // same day, later on
	[InlineData(1, true, 4)]   // next day
	[InlineData(3, true, 1)]   // streak broken
	[InlineData(-1, true, 1)]  // clock moved back
	public void DaysOfPlay_RefreshData(int days, bool changed, int inRow)
	{
		var last = new DateTime(2024, 3, 10);
		var data = new ConsecutiveDaysOfPlayData { lastDayStartTime = last.Ticks, daysInRow = 3 };
		Assert.Equal(changed, ConsecutiveDaysOfPlayController.RefreshData(last.AddDays(days).AddHours(23.9), data));
		Assert.Equal(inRow, data.daysInRow);
		Assert.Equal(last.AddDays(days).Ticks, data.lastDayStartTime);
	}

	/// <summary>
	/// The first case is a two-slot level with a bonus section, where the boss slot comes before
	/// the bonus slot. The second is a one-slot level without a bonus, where the only slot is the
	/// boss.
	/// </summary>
	[Theory]
	[InlineData(true, 2, "sections [>B oS]")]
	[InlineData(false, 1, "sections [>B]")]
	public void Core_BossSlotPrecedesTheBonusSlot(bool hasBonus, int count, string pips)
	{
		var t = new TestGame();
		t.G.CoreDef.hasBonusSection = hasBonus;
		t.Level0(count);
		Assert.NotNull(t.Core.CurrentSection.Boss);
		Assert.Contains(pips, t.Run("click Start"));
	}

	[Fact]
	public void Core_ForcedSectionTakesItsSlot_RestIsDrawn()
	{
		var t = new TestGame();
		// The forced Tutorial takes slot 0, which a two-slot level treats as the boss slot. The
		// remaining slot is drawn and is expected to be Bonus_Rain.
		t.Level0(2, t.Prefab("Tutorial"));
		Assert.True(t.Core.IsBossSection);
		Assert.Equal("Tutorial", t.Core.CurrentSection.name);
		t.Run("click Start");
		t.ClearSection();
		// Until gives up after 20 seconds and returns false, so a section that never advances
		// fails the assertion instead of hanging the test.
		Assert.True(t.Until(() => t.Core.CurrentSectionIdx == 1));
		Assert.Equal("Bonus_Rain", t.Core.CurrentSection.name);
	}

	[Fact]
	public void Core_EachBasicSectionDrawnOncePerLevel()
	{
		var t = new TestGame();
		var pool = t.G.CoreDef.basicSections;
		pool.Skip(1).ToList().ForEach(e => e.weight = 0.001f); // a draw that doesn't leave used sections out repeats the first
		t.Level0(pool.Count + 2); // basic slots, then the boss and the bonus
		var drawn = new List<string> { t.Core.CurrentSection.name };
		for (int i = 1; i < pool.Count; i++)
		{
			t.Core.StartNextSection();
			drawn.Add(t.Core.CurrentSection.name);
		}
		// Both name lists are sorted before comparing, so draw order doesn't matter. With one
		// weight dominating, equality holds only if every pool entry was drawn exactly once.
		Assert.Equal(pool.Select(e => e.element.name).OrderBy(n => n), drawn.OrderBy(n => n));
	}

	[Fact]
	public void Core_BallsLeftCarryOverAsExtraBalls_FiredWithTheNextShots()
	{
		var t = new TestGame(cohort: "Progressive_Leveling");
		t.Run("click Start");
		t.ClearSection(); // tutorial: 1 of 3 balls left
		t.Until(() => t.Core.CurrentSectionIdx == 1);
		Assert.Equal(1, t.Core.ExtraBallCount);
		t.Started();
		t.TapSky();
		// A single tap fires the new shot together with the carried extra ball, so two thrown
		// objects are live.
		Assert.Equal(2, TestGame.Live<ThrowedObject>().Length);
		Assert.Equal(0, t.Core.ExtraBallCount);
		Assert.Equal(4, t.Core.RemainingBallCount);
	}

	[Fact]
	public void Core_ContinueComesBackAtTheNextLevel()
	{
		var t = new TestGame(cohort: "Progressive_Leveling");
		t.Run("click Start");
		t.Waste();
		// Wasting every ball in level 0 makes Continue available, and the continue is spent there.
		t.Until(() => t.Core.CanContinue());
		t.Run("click Continue");
		t.ClearSection();
		t.ClearSection();
		Assert.True(t.Until(() => t.App.GetPlayerLevel() == 1));
		t.Waste();
		// After two cleared sections the player reaches level 1, and running out again offers
		// Continue within 3 seconds, so the offer is back at the next level.
		Assert.Contains("[Continue]", t.Run("wait 3"));
	}

	[Fact]
	public void Core_UnlimitedBalls_NoGameOver()
	{
		var t = new TestGame();
		var bonus = t.Prefab("Bonus_Rain");
		// A durationMax of -1 makes the forced bonus section unlimited: eight shots stay live, and
		// the game remains STARTED after 5 seconds instead of ending.
		bonus.durationMax = -1;
		t.Level0(4, bonus);
		t.Run("click Start");
		t.Started();
		for (int i = 0; i < 8; i++)
			t.TapSky();
		var screen = t.Run("wait 5");
		Assert.Equal(8, TestGame.Live<ThrowedObject>().Length);
		Assert.Equal(State.STARTED, t.Core.CurrentState);
		Assert.Contains("unlimited balls", screen);
	}

	[Fact]
	public void Core_DurationMaxEndsTheSectionOnTime()
	{
		var t = new TestGame();
		var tuto = t.Prefab("Tutorial");
		tuto.durationMax = 1;
		t.Level0(4, tuto);
		t.Run("click Start");
		t.Started();
		// With durationMax 1, the timer reads 0.5 s halfway through. After 1.05 s in total the
		// section leaves on time, even though two targets still stand.
		Assert.Contains("Timer: 0.5s", t.Run("wait 0.5"));
		t.Run("wait 0.55");
		Assert.Equal(State.SECTION_TRANSITION_OUT, t.Core.CurrentState);
		Assert.Equal(2, TestGame.Live<HitTarget>().Count(TestGame.Standing));
	}

	/// <summary>
	/// With a best of 0, a score of 1 raises the best to 1. With a best of 5, the same score leaves
	/// it at 5. The leaderboard receives 1 in both cases.
	/// </summary>
	[Theory]
	[InlineData(0, 1)]
	[InlineData(5, 5)]
	public void App_BestScoreOnlyRaised_EveryScoreReported(int best, int expected)
	{
		var t = new TestGame(cohort: "Progressive_Leveling");
		t.App.savedDataController.SavedData.inventory.SetCount(SavedDataTUType.BEST_SCORE_DEFAULT, best);
		t.Run("click Start");
		t.Started();
		t.Tap(TestGame.Live<HitTarget>()[0]);
		t.Until(() => t.Core.Score == 1);
		t.Waste();
		t.Until(() => t.Core.CurrentState == State.GAME_OVER);
		Assert.Equal(expected, t.App.GetBestScore());
		Assert.Equal(1, ((LocalSocialPlatform)Social.Active).Scores["leaderboard_best_score"]);
	}

	[Fact]
	public void App_LockedSkinIsNotSet()
	{
		var t = new TestGame();
		// Skin 1 is locked on a fresh save, so the cannon material keeps skin 0's colour and skin
		// 1 isn't current.
		t.App.SetCanonSkin(t.Skin(1));
		Assert.Equal(t.Skin(0).canonColor, TestGame.Amb.CanonMatRef.color);
		Assert.False(t.App.IsCurrentCanonSkin(t.Skin(1)));
	}

	[Fact]
	public void App_SkinOfAnUndefinedAchievementStaysLocked()
	{
		var t = new TestGame();
		t.Skin(1).unlockAchievementId = "missing";
		// Even unlocking every achievement leaves a skin tied to an unknown id locked. A log line
		// names the skin and the id, and its detail screen shows 0/0 progress.
		t.App.UnlockAllAchievements();
		Assert.False(t.App.IsSkinUnlocked(t.Skin(1)));
		Assert.True(t.Logged("Skin Golden is linked to undefined achievement id missing"));
		t.Run("click Skins");
		Assert.Contains("Progress: 0/0", t.Run("click Golden"));
	}

	[Fact]
	public void Achievements_SetReplacesProgress_IncrementAdds_DoneStaysDone()
	{
		var t = new TestGame();
		var ach = t.App.achievementsController;
		var days = t.App.savedDataController.SavedData.consecutiveDays;
		days.lastDayStartTime = DateTime.Today.AddDays(-1).Ticks;
		t.Run("click Start"); // the first section refreshes the streak: 2 days
		// A start from yesterday makes today the second day in a row, so days_2 is done.
		var state = ach.GetState(ach.GetAchievementDef("days_2"), false);
		Assert.True(state.done);
		days.lastDayStartTime = DateTime.Today.AddDays(-5).Ticks;
		t.App.Restart();
		// A five-day gap resets the streak, which sets days_2's progress back to 1 instead of
		// adding to it, yet done stays true. The state object read earlier is reused here.
		Assert.Equal(1, state.progress);
		Assert.True(state.done);
		t.Started();
		t.TapSky();
		t.TapSky();
		// Each fired ball increments balls_10 by one, so two sky taps give 2.
		Assert.Equal(2, ach.GetState(ach.GetAchievementDef("balls_10"), false).progress);
	}

	[Fact]
	public void HitTarget_Breakable_BreaksOnItsLastHitIntoShards()
	{
		var t = new TestGame();
		t.Run("click Debug");
		t.Run("click Boss_Glass");
		t.Started();
		var boss = t.Core.CurrentSection.Boss.HitTarget;
		var mass = boss.GetComponent<Rigidbody>().mass;
		t.Tap(boss);
		t.Run("wait 0.6");
		// One tap leaves 2 of the glass boss's hits, with its mass unchanged and the boss alive.
		// Two more taps break it.
		Assert.Equal(2, boss.RemainingHitCount);
		Assert.Equal(mass, boss.GetComponent<Rigidbody>().mass);
		Assert.False(boss.Dead);
		t.Tap(boss);
		t.Tap(boss);
		t.Run("wait 0.6");
		Assert.True(boss.Dead);
		Assert.False(boss.GetComponent<MeshRenderer>().enabled);
		var shards = TestGame.Live<BrokenElem>();
		// The mesh is hidden and four shards are spawned, each already moving. Assert.True(boss)
		// uses the object's bool conversion, so the boss object itself hasn't been destroyed.
		Assert.Equal(4, shards.Length);
		Assert.All(shards, s => Assert.NotEqual(Vector3.zero, s.GetComponent<Rigidbody>().velocity));
		Assert.True(boss);
	}

	[Fact]
	public void HitTarget_Unbreakable_SurvivesHits_DiesByFalling_ThenGoes()
	{
		var t = new TestGame(cohort: "Progressive_Leveling");
		t.Run("click Start");
		t.Started();
		var target = TestGame.Live<HitTarget>()[0];
		t.Tap(target);
		// The tap knocks the target over within a second, using up its hits without killing it.
		t.Until(() => !TestGame.Standing(target), 1);
		Assert.Equal(0, target.RemainingHitCount);
		Assert.False(target.Dead);
		// Death comes only from falling, within 3 seconds, with the target between y = -10 and -6.
		// The object is then destroyed within 2.5 seconds.
		Assert.True(t.Until(() => target.Dead, 3));
		Assert.InRange(target.transform.position.y, -10, -6); // in the fall zone
		Assert.True(t.Until(() => !target, 2.5f));
	}
}

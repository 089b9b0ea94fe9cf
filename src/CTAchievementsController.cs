/*
 * Feeds game progress into the toolkit's achievement system, reading achievement state from the
 * app's saved data and saving through the same controller. ListenToEvents subscribes to core game,
 * app and daily-streak events. Counters for games, balls, extra balls and continues are
 * incremented, while best level, best score and consecutive days are set to current values. Those
 * three values are also pushed once at subscription, so achievements reflect data loaded before
 * any event fires.
 */
using OHM.UnityToolkit.Achievements;
using UnityEngine;

public class CTAchievementsController : AchievementsControllerBase<CTAchievementsDef, CTAchievementDef, CTAchievementType>
{
    [SerializeField]
    private AppController appController;

    [SerializeField]
    private ConsecutiveDaysOfPlayController daysOfPlayController;

    protected override AchievementsData GetAchievementsData()
    {
        return appController.savedDataController.SavedData.achievements;
    }

    protected override void SaveAchievementsData()
    {
        appController.savedDataController.SaveData();
    }

    protected override void ListenToEvents()
    {
        // section
        appController.coreGame.onSectionStarted.AddListener(OnSectionStarted);
        appController.coreGame.onSectionEnded.AddListener(OnSectionEnded);

        // game over
        appController.coreGame.onGameOver.AddListener(OnGameOver);

        // throw ball | extra ball
        appController.coreGame.onThrowBall.AddListener(OnThrowBall);
        appController.coreGame.onThrowExtraBall.AddListener(OnThrowExtraBall);

        // continue
        appController.coreGame.onGameContinued.AddListener(OnGameContinued);

        // app
        appController.onLevelChanged.AddListener(OnLevelChanged);
        appController.onBestScoreChanged.AddListener(OnBestScoreChanged);

        // days of play
        daysOfPlayController.onConsecutivesDaysUpdated.AddListener(OnConsecutivesDaysUpdated);

        OnConsecutivesDaysUpdated();
        OnBestScoreChanged();
        OnLevelChanged();
    }

    private void OnConsecutivesDaysUpdated()
    {
        // The streak length comes from the daily controller, which raises its update event only
        // when the streak data changes.
        SetType(CTAchievementType.CONSECUTIVE_DAYS_OF_PLAY, daysOfPlayController.GetCurrentDaysInRow());
    }

    private void OnGameContinued()
    {
        IncrementType(CTAchievementType.SECOND_CHANCES_USED, 1);
    }

    private void OnBestScoreChanged()
    {
        SetType(CTAchievementType.BEST_SCORE, appController.GetBestScore());
    }

    private void OnLevelChanged()
    {
        // The stored level count is reported plus one: a count of 2 sets BEST_LEVEL to 3.
        SetType(CTAchievementType.BEST_LEVEL, appController.GetPlayerLevel() + 1);
    }

    private void OnThrowExtraBall()
    {
        IncrementType(CTAchievementType.TOTAL_EXTRA_BALLS_LAUNCHED, 1);
    }

    private void OnThrowBall()
    {
        IncrementType(CTAchievementType.TOTAL_BALLS_LAUNCHED, 1);
    }

    private void OnSectionStarted()
    {
        if (appController.coreGame.CurrentSectionIdx == 0)
        {
            // first section started => update daily
            daysOfPlayController.RefreshNow();
        }
    }

    private void OnGameOver()
    {
        IncrementType(CTAchievementType.TOTAL_GAME_COUNT, 1);
    }

    /// <summary>
    /// A game counts once, whether it ends by game over or by finishing the last section.
    /// </summary>
    private void OnSectionEnded()
    {
        if (appController.coreGame.IsLastSection)
        {
            IncrementType(CTAchievementType.TOTAL_GAME_COUNT, 1);
        }
    }
}

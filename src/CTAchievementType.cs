/*
 * Achievement kinds as bit flags. Each kind has its own bit, and the kinds the controller
 * increments also carry the toolkit's TOTAL_COUNT flag.
 */
using System;
using OHM.UnityToolkit.Achievements;

[Flags]
public enum CTAchievementType
{
    NONE = AchievementTypes.NONE,

    BEST_LEVEL = 1 << 4,

    TOTAL_GAME_COUNT = 1 << 6 | AchievementTypes.TOTAL_COUNT,

    BEST_SCORE = 1 << 5,

    TOTAL_BALLS_LAUNCHED = 1 << 8 | AchievementTypes.TOTAL_COUNT,

    SECOND_CHANCES_USED = 1 << 9 | AchievementTypes.TOTAL_COUNT,

    TOTAL_EXTRA_BALLS_LAUNCHED = 1 << 10 | AchievementTypes.TOTAL_COUNT,

    CONSECUTIVE_DAYS_OF_PLAY = 1 << 11,
}

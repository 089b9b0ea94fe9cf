using UnityEngine;

[System.Serializable]
public enum CTAchievementType
{
	/// <summary>
	/// Unity saves enum fields as integers, so append new kinds; never reorder.
	/// </summary>
	TOTAL_GAME_COUNT,
	TOTAL_BALLS_LAUNCHED,
	TOTAL_EXTRA_BALLS_LAUNCHED,
	BEST_LEVEL,
	SECOND_CHANCES_USED,
	CONSECUTIVE_DAYS_OF_PLAY,
	BEST_SCORE
}

/*
 * Tracks how many calendar days in a row the game has been played. Start gives empty data today's
 * date and a streak of one, then refreshes. RefreshNow compares today's local midnight with the
 * stored day start. Only when the streak data changes does it save and raise
 * onConsecutivesDaysUpdated.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

[System.Serializable]
public class ConsecutiveDaysOfPlayData
{
    /// <summary>
    /// Ticks of local midnight for the last day counted; 0 means not yet set.
    /// </summary>
    public long lastDayStartTime;
    public int daysInRow;
}

public class ConsecutiveDaysOfPlayController : MonoBehaviour
{

    [SerializeField] private SavedDataController savedDataController;
    [SerializeField] public UnityEvent onConsecutivesDaysUpdated;

    public void Start()
    {
        var data = savedDataController.SavedData.consecutiveDays;
        InitData(DateTime.Now, data);
        RefreshNow();
    }

    public void RefreshNow()
    {
        if (RefreshData(DateTime.Now, savedDataController.SavedData.consecutiveDays))
        {
            savedDataController.SaveData();
            onConsecutivesDaysUpdated.Invoke();
        }
    }

    public int GetCurrentDaysInRow()
    {
        return savedDataController.SavedData.consecutiveDays.daysInRow;
    }

    public static void InitData(DateTime now, ConsecutiveDaysOfPlayData data)
    {
        if (data.lastDayStartTime == 0L)
        {
            data.lastDayStartTime = GetDayStartTime(now).Ticks;
            data.daysInRow = 1;
        }
    }

    // Returns true if data has been changed
    public static bool RefreshData(DateTime now, ConsecutiveDaysOfPlayData data)
    {
        var nowTime = GetDayStartTime(now);
        var lastTime = new DateTime(data.lastDayStartTime);
        var delta = nowTime - lastTime;

        // Same day
        if (delta.TotalMilliseconds >= 0 && delta.TotalDays < 1D)
            return false;

        // New day
        if (delta.TotalDays >= 1D && delta.TotalDays < 2D)
        {
            data.lastDayStartTime = nowTime.Ticks;
            data.daysInRow++;
            return true;
        }

        // Streak broken (more than one day, or clock moved back)
        data.lastDayStartTime = nowTime.Ticks;
        data.daysInRow = 1;
        return true;
    }

    private static DateTime GetDayStartTime(DateTime now)
    {
        return new DateTime(now.Year, now.Month, now.Day);
    }
}

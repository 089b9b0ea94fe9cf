/*
 * Plain holder for a level change: both levels, rewards and doubling flag.
 */
using UnityEngine;

public class LevelUp
{
    public int prevLevel;
    public int newLevel;
    public SavedDataTU rewards;
    public bool doubled;

    public LevelUp()
    {

    }
}

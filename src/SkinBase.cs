/*
 * Base asset for skins, holding an achievement id for unlocking and a thumbnail sprite.
 */
using UnityEngine;

public class SkinBase : ScriptableObject
{
    [Space]
    public string unlockAchievementId;
    [Space]
    public Sprite thumbnail;
}

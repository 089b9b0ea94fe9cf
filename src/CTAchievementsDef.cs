/*
 * Achievement definition and asset types that bind the toolkit generics to CTAchievementType, with
 * a menu entry for creating the asset.
 */
using System;
using OHM.UnityToolkit.Achievements;
using UnityEngine;

[CreateAssetMenu(fileName = "Achievements", menuName = "ChambouleTout/New Achievements Def")]
public class CTAchievementsDef : AchievementsDef<CTAchievementDef, CTAchievementType> { }

[Serializable]
public class CTAchievementDef : AchievementDef<CTAchievementType> { }

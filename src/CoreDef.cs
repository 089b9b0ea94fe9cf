/*
 * Tuning asset read by CoreController: transition delays, throw physics, bomb pickup chance,
 * continue size, score multipliers, two level lists chosen by player cohort, and the basic, boss
 * and bonus section pools. LevelDef gives a level's section count and any sections forced at its
 * first indices.
 */
using System.Collections.Generic;
using UnityEngine;
using OHM.UnityToolkit;

[CreateAssetMenu(fileName = "CoreGameDef", menuName = "ChambouleTout/New Core Game Def")]
public class CoreDef : ScriptableObject
{
    public static readonly string       SectionBaseDir = "Assets/Prefabs/Sections/";
    public static readonly string       SectionDefaultDir = SectionBaseDir + "Default";
    public static readonly string       SectionBossDir   = SectionBaseDir + "Boss";
    public static readonly string       SectionBonusDir   = SectionBaseDir + "Bonus";

    [Space]
    public int  levelSectionCount;
    public bool hasBonusSection;

    [Space]
    
    public float            lastBallDelay;
    public float            delayPreSection;
    public float            delayPostSection;
    public float            delayPostLevel;

    [Space]
    public ThrowedObject    throwedObjPrefab;

    /// <summary>
    /// The chance is compared against System.Random.NextDouble, so 0 means never and 1 means
    /// always; some cohorts override it.
    /// </summary>
    [Space] 
    public float             bombBallSpawnChanceDefault;
    public BombBallPickup    bombBallPickup;

    [Header("Launch physic")]
    public float            throwSpeed;
    /// <summary>
    /// Euler angles applied to the aim direction; extraBallDeltaRot is applied on top of it for the
    /// extra ball.
    /// </summary>
    public Vector3          ballDeltaRot;
    public Vector3          extraBallDeltaRot;

    [Header("Continue")]
    public int              continueBallCount;
    public float            continueDuration;

    [Header("Levels")]
    public List<LevelDef>      oldLevels;
    public List<LevelDef>      newLevels;

    [Header("Sections")]
    [Header("DO NOT MANNUALY EDIT ")]
    [Header("Right click / refresh section")]
    public List<SectionPoolElem>      basicSections;
    public List<SectionPoolElem>      bossSections;
    public List<SectionPoolElem>      bonusSections;

    [Header("Mass / Colors")]
    public float            targetsMassModifier = 1f;

    [Header("Transitions")]
    public float            groupEntryDuration = 0.25f;

    [Header("Scoring")]
    public int              targetScore = 1;
    /// <summary>
    /// Pickup points are pickupScoreBase + pickupScoreLevelMul * (level index + 1); leftover balls
    /// score count * extraBallScoreLevelMul * (level index + 1).
    /// </summary>
    public int              pickupScoreLevelMul = 1;
    public int              pickupScoreBase = 1;
    public int              extraBallScoreLevelMul = 1;
}



[System.Serializable]
public class SectionPoolElem : RandomPoolElement<Section>
{
}

[System.Serializable]
public class LevelDef
{
    public int                  sectionCount;

    /// <summary>
    /// Entry i replaces the drawn section at index i; indices past the list are drawn from the
    /// pools.
    /// </summary>
    public List<Section>        forcedSections;
}

[System.Serializable]
public class ForcedLevelDef
{
    public List<Section>        forcedSections;
}

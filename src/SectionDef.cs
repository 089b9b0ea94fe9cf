/*
 * Asset pairing a section prefab with a minimum and maximum target-hit count.
 */
using UnityEngine;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;

[CreateAssetMenu(fileName = "LevelDef", menuName = "ChambouleTout/New Level Def")]
public class SectionDef : ScriptableObject
{   
    public Section    levelPrefab;

    public int        targetHitsMin;
    public int        targetHitsMax;
}

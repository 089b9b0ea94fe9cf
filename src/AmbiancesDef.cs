/*
 * Asset listing ambiance definitions together with a list of cohort names, plus a serializable
 * record pairing an id with a color and a texture.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AmbiancesDef", menuName = "ChambouleTout/New Ambiances Def")]
public class AmbiancesDef : ScriptableObject
{
    public List<AmbianceDef> ambiances;

    public List<string>      abTestCohortOnly;
}



[System.Serializable]
public class SpecialColorDef
{
    public string           id;
    public Color            color;
    public Texture          texture;
}

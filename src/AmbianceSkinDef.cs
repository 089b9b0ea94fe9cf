/*
 * Skin asset holding a list of ambiance definitions; its Try context-menu command forces the skin
 * onto the single AmbianceController instance.
 */
using System.Collections.Generic;
using UnityEngine;
using OHM.UnityToolkit;

[CreateAssetMenu(fileName = "CanonSkinDef", menuName = "ChambouleTout/New Ambiances Skin Def")]
public class AmbianceSkinDef : SkinBase
{
    [Space]
    public List<AmbianceDef> ambiancesList;

    [ContextMenu("Try")]
    private void Try()
    {
        UniqueInstance<AmbianceController>.Instance.ForceAmbiancesSkin(this);
    }
}

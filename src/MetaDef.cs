/*
 * Asset listing the available canon and ambiance skins, plus the in-app purchase id for the
 * premium offer.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute( fileName = "MetaDef", menuName = "ChambouleTout/New Meta Game Def" )]
public class MetaDef : ScriptableObject
{
    public List<CanonSkinDef>       canonSkins;
    public List<AmbianceSkinDef>    ambiancesSkins;

    [Header( "IAP" )]
    public  string                  premiumIapId;
}

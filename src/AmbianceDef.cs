/*
 * Holds the colours, target gradient, skybox tints, special colours, default canon skin and
 * prefabs that make up one ambiance, as an asset created from the editor menu. Its context-menu
 * command sends the asset to the shared AmbianceController to preview it.
 */
using System.Collections.Generic;
using UnityEngine;
using OHM.UnityToolkit;

/// <summary>
/// Ambiance definition.
/// </summary>
[CreateAssetMenu(fileName = "AmbianceDef", menuName = "ChambouleTout/New Ambiance Def")]
public class AmbianceDef : ScriptableObject
{
    public CanonSkinDef defaultCanonSkin;

    public Color targetsColor;
    public Gradient targetsColorGradient;
    public Color glassTargetsColor;

    public Color groundColor;
    public Color wallColor;
    public Color horizonColor;

    [Header("Lighting")]
    public Color dirLightColor;
    public Color ambiantColor;

    [Header("Skybox")]
    public Color skyColor1;
    public Color skyColor2;
    public Color skyColor3;

    [Header("Special Color")]
    public List<SpecialColorDef> specialColors;

    [Header("Prefabs")]
    public List<Transform> prefabs;

    #region Editor

    /// <summary>
    /// Right-clicking the asset in the Inspector runs Try, which hands this asset to TryAmbiance.
    /// </summary>
    [ContextMenu("Try")]
    void Try()
    {
        UniqueInstance<AmbianceController>.Instance.TryAmbiance(this);
    }

    #endregion
}

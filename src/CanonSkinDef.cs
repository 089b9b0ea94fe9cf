/*
 * Asset giving the canon and its balls each a color and a texture, alongside the unlock
 * achievement id and thumbnail it inherits.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CanonSkinDef", menuName = "ChambouleTout/New Canon Skin Def")]
public class CanonSkinDef : SkinBase
{
    [Space]
    public Color    canonColor;
    public Texture  canonTexture;
    [Space]
    public Color    ballsColor;
    public Texture  ballsTexture;

    /// <summary>
    /// Inspector context menu entry that passes this asset to ForceCanonSkin on the
    /// AmbianceController instance.
    /// </summary>
    [ContextMenu("Try")]
    void Try()
    {
        OHM.UnityToolkit.UniqueInstance<AmbianceController>.Instance.ForceCanonSkin( this );
    }
}

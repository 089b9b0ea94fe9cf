/*
 * Skin slot for canon skins that asks AppController whether its skinDef is the active canon skin
 * or a new one.
 */
using UnityEngine;

public class UICanonSkinSlot : UISkinSlot<CanonSkinDef>
{
    protected override bool IsCurrent(AppController app)
    {
        return app.IsCurrentCanonSkin(skinDef);
    }

    protected override bool IsNew(AppController app)
    {
        return app.IsNew(skinDef);
    }
}

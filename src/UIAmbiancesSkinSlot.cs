/*
 * Skin slot for ambiance skins that asks AppController whether its skinDef is the active ambiance
 * skin or a new one.
 */
using UnityEngine;

public class UIAmbiancesSkinSlot : UISkinSlot<AmbianceSkinDef>
{
    protected override bool IsCurrent(AppController app)
    {
        return app.IsCurrentAmbianceSkin(skinDef);
    }

    protected override bool IsNew(AppController app)
    {
        return app.IsNew(skinDef);
    }
}

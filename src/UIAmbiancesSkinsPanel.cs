/*
 * Ambiance-skin sub-panel that lists app.metaDef.ambiancesSkins and applies a chosen skin through
 * SetAmbianceSkin. It reports a notification while a new ambiance skin exists and clears the new
 * flags when shown.
 */
using System.Collections.Generic;

public class UIAmbiancesSkinsPanel : UISkinsSubPanel<AmbianceSkinDef, UIAmbiancesSkinSlot>
{
    public override bool HasNotif(AppController app)
    {
        return app.HasNewAmbianceSkin();
    }

    public override void OnShow()
    {
        base.OnShow();
        app.ClearNewAmbiancesSkins();
    }

    protected override List<AmbianceSkinDef> GetSkinList(AppController app)
    {
        return app.metaDef.ambiancesSkins;
    }

    protected override void OnSelectSkin(AmbianceSkinDef skin)
    {
        app.SetAmbianceSkin(skin);
    }
}

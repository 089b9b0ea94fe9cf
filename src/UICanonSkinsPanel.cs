/*
 * Canon-skin sub-panel that lists app.metaDef.canonSkins and applies a chosen skin through
 * SetCanonSkin. It reports a notification while a new canon skin exists and clears the new flags
 * when shown.
 */
using System.Collections.Generic;

public class UICanonSkinsPanel : UISkinsSubPanel<CanonSkinDef, UICanonSkinSlot>
{
    public override bool HasNotif(AppController app)
    {
        return app.HasNewCanonSkin();
    }

    public override void OnShow()
    {
        base.OnShow();
        app.ClearNewCanonSkins();
    }

    protected override List<CanonSkinDef> GetSkinList(AppController app)
    {
        return app.metaDef.canonSkins;
    }

    protected override void OnSelectSkin(CanonSkinDef skin)
    {
        app.SetCanonSkin(skin);
    }
}

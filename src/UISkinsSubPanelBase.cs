/*
 * Non-generic contract for skins sub-panels, letting UISkinsSelection set up, refresh, show and
 * hide any panel and query its notifications.
 */
using OHM.UnityToolkit;
using UnityEngine;

public abstract class UISkinsSubPanelBase : MonoBehaviour
{
    public abstract void Setup(AppController app);
    public abstract void Refresh(AppController app);
    public abstract void OnShow();
    public abstract void OnHide();
    public abstract bool HasNotif(AppController app);
}

/*
 * Skins menu that shows one child sub-panel at a time. Whenever the menu is shown, it reopens the
 * panel that was shown last.
 */
using UnityEngine;
using OHM.UnityToolkit;

public class UISkinsSelection : UIMenu
{
    private UISkinsSubPanelBase[] allPanels;
    private UISkinsSubPanelBase lastPanel;

    [ContextMenu("Awake")]
    void Awake()
    {
        // Sub-panels are collected and set up once. The first one found becomes the default, so at
        // least one child panel must exist.
        allPanels = GetComponentsInChildren<UISkinsSubPanelBase>();

        foreach (var panel in allPanels)
            panel.Setup(appController);

        lastPanel = allPanels[0];
    }

    public override void Show()
    {
        base.Show();
        OpenPanel(lastPanel);

        VoodooSauce.HideCrossPromo();
    }

    public void OpenPanel(UISkinsSubPanelBase panel)
    {
        foreach (var p in allPanels)
        {
            // Every panel is deactivated, but only the other panels get OnHide. The chosen panel
            // is then reactivated, refreshed and sent OnShow, in that order.
            p.gameObject.SetActive(false);

            if (p != panel)
                p.OnHide();
        }

        panel.gameObject.SetActive(true);
        panel.Refresh(appController);
        panel.OnShow();

        lastPanel = panel;
    }
}

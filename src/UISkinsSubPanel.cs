/*
 * Base for one skin panel tab. Subclasses supply the skin list and what selecting a skin does.
 * Setup rebuilds the slot grid and subscribes to skin changes, Refresh recounts and relabels, and
 * a click either selects a skin or opens the locked popup. Setup must run before Refresh, OnHide
 * or any click, since those read slots and app.
 */
using System.Collections.Generic;

using OHM.UnityToolkit;
using OHM.UnityToolkit.Localization;
using OHM.UnityToolkit.Pooling;

using UnityEngine;

public abstract class UISkinsSubPanel<SkinDefType, SlotType> : UISkinsSubPanelBase 
    where SkinDefType : SkinBase
    where SlotType : UISkinSlot<SkinDefType>
{
    [SerializeField] private SlotType slotPrefab = null;
    [SerializeField] private Transform cont = null;
    [SerializeField] private UILockedSkin lockedSkinPopup = null;

    [SerializeField] private GameObject buttonNotif = null;
    [SerializeField] private Animator buttonAnim = null;

    [SerializeField] private TextWrapper countText = null;
    [SerializeField] private string countLocKey;


    [SerializeField] private bool addRandomSlot;
    [SerializeField] private int addEmptySlots = 0;

    protected AppController app;

    protected List<SlotType> slots;

    #region LOGIC

    protected abstract List<SkinDefType> GetSkinList(AppController app);

    protected abstract void OnSelectSkin(SkinDefType skin);

    public override void Setup(AppController app)
    {
        this.app = app;

        // Clean Old Slot.

        foreach (Transform t in cont)
        {
            // Destroy is deferred to the end of the frame, so the old children still exist while
            // new slots are added.
            Destroy(t.gameObject);
        }

        var allSkins = GetSkinList(app);

        // Create Slots. 

        slots = new List<SlotType>();

        if (addRandomSlot)
        {
            // The random slot is created first with a null definition, so it heads the list and
            // counts toward maxCount.
            CreateSlot(null);
        }

        foreach (var skin in allSkins)
        {
            CreateSlot(skin);
        }

        for (int i = 0; i < addEmptySlots; ++i)
        {
            // These bare RectTransform objects only fill layout space; they are not in slots and
            // are not counted.
            var gO = new GameObject();
            gO.AddComponent<RectTransform>();
            gO.transform.SetParent(cont);
        }

        app.onSkinChanged.AddListener(() =>
        {
            Refresh(app);
        });
    }

    private void CreateSlot(SkinDefType skinDef)
    {
        var slot = PoolsManager.InstantiatePrefab<SlotType>(slotPrefab, cont);
        slot.gameObject.SetActive(true);
        slot.Setup(app, skinDef, OnSlotClick);

        slots.Add(slot);
    }

    public override void Refresh(AppController app)
    {
        int count = 0;
        int maxCount = 0;

        // count tallies slots whose Refresh returned true, and maxCount tallies all slots; with 3
        // of 10, the label is formatted with 3 and 10.
        foreach (var slot in slots)
        {
            var added = slot.Refresh(app);
            if (added)
            {
                ++count;
            }
            maxCount++;
        }

        buttonNotif.SetActive(HasNotif(app));

        try
        {
            // The localized text is used as a format string taking count and then maxCount; a bad
            // format throws, and the exception is logged so the notification state above is kept.
            countText.text = string.Format(UniqueInstance<LocalizationManager>.Instance.Localize(countLocKey), count, maxCount);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    public override void OnShow()
    {
        buttonAnim.SetBool("On", true);
    }

    public override void OnHide()
    {
        buttonNotif.SetActive(HasNotif(app));
        buttonAnim.SetBool("On", false);
    }

    protected void OnSlotClick(SkinDefType skin)
    {
        // A locked skin opens the popup instead of being selected.
        if (app.IsSkinUnlocked(skin))
        {
            OnSelectSkin(skin);
        }
        else
        {
            lockedSkinPopup.ShowSkin(skin);
        }
    }

    #endregion
}

/*
 * Base for one button in a skin list. Setup binds the slot to a skin definition and a click
 * callback. Refresh then updates animator flags, a progress gauge and a new-skin marker from
 * AppController, and returns true only for an unlocked skin. UISkinSlotBase gives the generic
 * slots a common non-generic type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISkinSlotBase : MonoBehaviour
{ }

public abstract class UISkinSlot<SkinDefType> : UISkinSlotBase where SkinDefType : SkinBase
{
    [SerializeField]
    Image[] thumbnails;

    [SerializeField]
    Animator animator;

    [SerializeField]
    RectTransform gauge;

    [SerializeField]
    GameObject notif;

    [HideInInspector]
    public SkinDefType skinDef;

    public void Setup(AppController app, SkinDefType def, Action<SkinDefType> onClick)
    {
        skinDef = def;

        // A null def is accepted and leaves the thumbnails unchanged; Refresh then treats the slot
        // as always unlocked.
        if (skinDef != null)
            foreach (var thumb in thumbnails)
                thumb.sprite = def.thumbnail;

        var button = GetComponent<Button>();
        if (button != null)
            button.onClick.AddListener(() => onClick(skinDef));
    }

    public bool Refresh(AppController app)
    {
        // A slot with no skin shows as unlocked with its current state, hides the marker and
        // returns false.
        if (skinDef == null)
        {
            var isCurrent = IsCurrent(app);

            animator.SetBool("Current", isCurrent);
            animator.SetBool("Unlocked", true);
            notif.SetActive(false);

            return false;
        }

        var unlocked = app.IsSkinUnlocked(skinDef);
        animator.SetBool("Unlocked", unlocked);

        // A locked slot leaves the Current flag untouched and shows progress on the gauge instead.
        if (!unlocked)
        {
            int current, target;
            app.GetSkinUnlockCompletionData(skinDef, out current, out target);

            // Fill fraction for the gauge; for example, 3 of 12 gives 0.25, which puts the gauge's
            // top anchor at a quarter of its height.
            var value = (float)current / (float)target;

            gauge.anchorMax = new Vector2(1f, value);
            notif.SetActive(false);

            return false;
        }
        else
        {
            var isCurrent = IsCurrent(app);

            animator.SetBool("Current", isCurrent);
            // The new-skin marker appears only on unlocked slots.
            notif.SetActive(IsNew(app));

            return true;
        }
    }

    protected abstract bool IsNew(AppController app);
    protected abstract bool IsCurrent(AppController app);
}

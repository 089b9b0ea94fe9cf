/*
 * Menu that explains how to unlock a locked skin. It shows the skin thumbnail and a localized
 * description chosen by the unlocking achievement's condition type and filled with the target
 * count. It also shows a current/target progress ratio, then opens itself.
 */
using System;
using System.Collections.Generic;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Localization;
using UnityEngine;
using UnityEngine.UI;

public class UILockedSkin : UIMenu
{
    /// <summary>
    /// Maps an achievement condition type to the localization key of its description text.
    /// </summary>
    [Serializable]
    public class DescriptionByAchievementType
    {
        public CTAchievementType type;
        public string locKey;
    }

    [SerializeField]
    Image thumb;

    [SerializeField]
    TextWrapper caption;

    [SerializeField]
    TextWrapper ratio;

    [SerializeField]
    List<DescriptionByAchievementType> descByType;

    public void ShowSkin(SkinBase skin)
    {
        thumb.sprite = skin.thumbnail;

        int current, target;
        appController.GetSkinUnlockCompletionData(skin, out current, out target);

        var description = GetDescription(skin);
        // With no description, the caption keeps whatever text it had before.
        if (description != null)
        {
            try
            {
                // The localized text is used as a format string with the target count as argument
                // {0}. If the string is malformed, the exception is logged and the caption stays
                // unchanged.
                caption.text = string.Format(description, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        ratio.text = string.Format("{0}/{1}", current, target);

        Show();
    }

    private string GetDescription(SkinBase skin)
    {
        var acDef = appController.achievementsController.GetAchievementDef(skin.unlockAchievementId);
        if (acDef == null)
            return null;

        // Find returns the first entry with a matching type, or null when there is none, so
        // unmapped types get no description.
        var md = descByType.Find(d => d.type == acDef.conditionType);
        if (md == null)
            return null;

        return UniqueInstance<LocalizationManager>.Instance.Localize(md.locKey);
    }
}

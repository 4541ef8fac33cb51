/*
 * Fills a confirmation panel with a localized modifier count and one icon per modifier flag, then
 * passes the title and confirmation text to the base panel with yes and no buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CatQuest.GameInstance;

public class MewConfirmationPanel : ConfirmationPanel
{
    #region FIELDS

    [SerializeField] private TextMeshProUGUI modifierCount;
    /// <summary>
    /// Element i shows the modifier whose flag is bit i, so the array length sets how many flags
    /// are checked.
    /// </summary>
    [SerializeField] private Image[] modifierIcons;
    [SerializeField] private GameObject modifierIconGroup;

    #endregion

    #region METHODS

    public void SetData(string title, MewGameModifiers modifiers, string confirmation)
    {
        var numberOfModifiers = MewGameManager.Instance.GetNumberOfEnabledModifiers(modifiers);
        modifierCount.font = LocalizationManager.instance.GetPrimaryFont(LocalizationManager.instance.currentLanguage);

        #region FIXFORTMPRO

        // For these five languages the count is wrapped in a size tag; other languages get the
        // same text without it.
        if (string.Equals(LocalizationManager.instance.currentLanguage, LanguageCode.English) ||
            string.Equals(LocalizationManager.instance.currentLanguage, LanguageCode.French) ||
            string.Equals(LocalizationManager.instance.currentLanguage, LanguageCode.Italian) ||
            string.Equals(LocalizationManager.instance.currentLanguage, LanguageCode.German) ||
            string.Equals(LocalizationManager.instance.currentLanguage, LanguageCode.Spanish))

        {
            modifierCount.text = string.Format("{0} x <size=60>{1}</size>", LocalizationManager.instance.GetString(StringKey.MEW_PANEL_TITLE), numberOfModifiers);
        }
        else
        {
            modifierCount.text = string.Format("{0} x {1}", LocalizationManager.instance.GetString(StringKey.MEW_PANEL_TITLE), numberOfModifiers);
        }

        #endregion

        // With zero enabled modifiers the whole icon group is hidden.
        modifierIconGroup.SetActive(numberOfModifiers > 0);

        for (int i = 0; i < modifierIcons.Length; i++)
        {
            // For example, i = 3 gives 1 << 3 = 8, the fourth flag, shown only when
            // IsModifierEnabled reports it set in modifiers.
            MewGameModifiers modifier = (MewGameModifiers)(1 << i);
            modifierIcons[i].sprite = MewGameManager.Instance.GetModifierIcon(modifier);
            modifierIcons[i].gameObject.SetActive(MewGameManager.Instance.IsModifierEnabled(modifiers, modifier));
        }

        SetData(title, confirmation, ConfirmationPanel.Buttons.YES_NO);
    }

    #endregion
}

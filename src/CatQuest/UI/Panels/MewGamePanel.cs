/*
 * Builds the mew-game setup panel: one row per modifier bit, a running bit mask of the checked
 * rows, and a reward preview and modifier count that refresh on every toggle. Rows report hover
 * and click back to the panel, which tracks a highlighted index and toggles rows on click. The
 * start button opens a confirmation dialog on the title script, and only a confirmed choice passes
 * the mask to MewGameManager.StartMewGame. Show clears the mask and every checkbox, so each
 * opening starts empty.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using CatQuest.GameInstance;
using Rewired;

namespace CatQuest.UI.Panels
{
    public class MewGamePanel : UIPanel
    {
        [SerializeField]
        private RectTransform scaleTransform;

        [SerializeField]
        private ScrollRect scrollRect;

        [SerializeField]
        private Transform contentTransform;

        [SerializeField]
        private GameObject modifierListItemPrefab;

        [SerializeField]
        private Button startButton;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Image rewardIcon;

        [SerializeField]
        private TextMeshProUGUI rewardName;

        [SerializeField]
        private Title titleScript;

        /// <summary>
        /// started and pendingConfirmation guard against starting twice and stacking dialogs;
        /// vIndex is the highlighted row, or -1 for none.
        /// </summary>
        private bool started = false;
        private List<ModifierScrollListItem> listItems = new List<ModifierScrollListItem>();
        private int vIndex = -1;

        private bool pendingConfirmation = false;
        /// <summary>
        /// The chosen flags, kept in step with the checkboxes by ToggleListItem and cleared by
        /// Show.
        /// </summary>
        private MewGameModifiers modifiers = MewGameModifiers.None;

        #region Mew Game
        [SerializeField]
        private TextMeshProUGUI modCountRewardLabel;

        #endregion

#region MonoBehaviour Methods

        void Start()
        {
            // Truncated log2 of 31 is 4, so five rows are created for bits 0 to 4 (values 1, 2, 4,
            // 8, 16). They follow the same order MewGameManager uses for icons and text.
            int n = (int)Mathf.Log(31f, 2f);
            for (int i = 0; i <= n; i++)
            {
                ModifierScrollListItem item = Instantiate(modifierListItemPrefab, contentTransform).GetComponent<ModifierScrollListItem>();
                item.OnMouseOver += ListItem_OnMouseOver;
                item.OnMouseOut += ListItem_OnMouseOut;
                item.OnMouseClick += ListItem_OnMouseClick;

                MewGameModifiers mod = (MewGameModifiers)(1 << i);
                item.SetData(mod);
                listItems.Add(item);
            }

            startButton.OnClickAsObservable()
                .Subscribe(e =>
                {
                    ShowStartGameConfirmation();
                    Game.instance.audioManager.PlayButtonPress();
                })
                .AddTo(this);

            closeButton.OnClickAsObservable()
                .Subscribe(e =>
                {
                    Hide();
                    Game.instance.audioManager.PlayButtonPress();
                })
                .AddTo(this);

            // The panel and close button are scaled by the global UI scale, except on small
            // devices.
            if (!Game.instance.gameData.system.IsSmallDevice)
            {
                scaleTransform.localScale *= Game.instance.uiScale;
                closeButton.transform.localScale *= Game.instance.uiScale;
            }
        }

#endregion

        private void ListItem_OnMouseOver(ModifierScrollListItem obj)
        {
            // With a controller connected and the cursor hidden, pointer hover is ignored, so it
            // cannot move the highlight.
            if (Game.instance.input.HasController.Value && !Cursor.visible)
            {
                return;
            }

            vIndex = listItems.IndexOf(obj);
            UpdateSelection();

            Game.instance.audioManager.PlayButtonSelect();
        }

        private void ListItem_OnMouseOut(ModifierScrollListItem obj)
        {
            if (Game.instance.input.HasController.Value && !Cursor.visible)
            {
                return;
            }

            // Leaving a row clears the highlight entirely rather than keeping the last one.
            vIndex = -1;
            UpdateSelection();

            Game.instance.audioManager.PlayButtonSelect();
        }

        /// <summary>
        /// Clicks skip the controller check, so a click always highlights and toggles the row.
        /// </summary>
        private void ListItem_OnMouseClick(ModifierScrollListItem obj)
        {
            vIndex = listItems.IndexOf(obj);
            UpdateSelection();

            Game.instance.audioManager.PlayButtonPress();
            ToggleListItem(obj);
        }

        /// <summary>
        /// Highlights the row at vIndex, then moves the content so that row is in view, but only
        /// when scroll is true. Row offsets are the summed heights of the rows above, and content
        /// anchoredPosition.y is treated as the distance scrolled from the top. Example: rows 100
        /// high, vIndex 3, view 250, content at 0. The row spans 300 to 400, past the visible
        /// bottom of 250, so the content moves to 300+100-250 = 150.
        /// </summary>
        private void UpdateSelection(bool scroll = false)
        {
            int itemCount = listItems.Count;

            for (int i = 0; i < itemCount; i++)
            {
                listItems[i].SetSelected(i == vIndex);
            }

            if (vIndex == -1)
            {
                return;
            }

            // Usable viewport height is the viewport rect height minus its sizeDelta height.
            float viewHeight = scrollRect.viewport.rect.height - scrollRect.viewport.sizeDelta.y;

            float contentHeight = 0f;
            Vector2 contentAnchoredPosition = scrollRect.content.anchoredPosition;

            float itemHeight = 0;
            float itemPositionY = 0;

            for (int i = 0; i < itemCount; i++)
            {
                float listItemHeight = listItems[i].GetSizeDelta().y;

                if (i < vIndex)
                {
                    itemPositionY += listItemHeight;
                }

                if (i == vIndex)
                {
                    itemHeight = listItemHeight;
                }

                contentHeight += listItemHeight;
            }

            if (scroll)
            {
                // Item is at top
                if (itemPositionY <= contentAnchoredPosition.y)
                {
                    // A row starting above the current offset is aligned to the top edge.
                    scrollRect.content.anchoredPosition = new Vector2(contentAnchoredPosition.x, itemPositionY);
                }
                else
                {
                    // Item anchored position Y axis
                    float y = itemPositionY + itemHeight;

                    // Item within content's view
                    if (y <= contentAnchoredPosition.y + viewHeight)
                    {
                        return;
                    }

                    // Item is at the bottom
                    if (y > viewHeight)
                    {
                        // Scrolls just far enough to align the row's bottom with the view's bottom
                        // edge.
                        scrollRect.content.anchoredPosition = new Vector2(contentAnchoredPosition.x, itemPositionY + itemHeight - viewHeight);
                    }
                }
            }
        }

        /// <summary>
        /// No reward is shown for an empty mask or when FurryArmored is checked, even if reward
        /// modifiers are also on; otherwise the item comes from GetReward. The count label counts
        /// every checked flag, so FurryArmored|NakedCat shows 2 beside no reward.
        /// </summary>
        private void UpdateReward()
        {
            if (modifiers == MewGameModifiers.None || MewGameManager.Instance.IsModifierEnabled(modifiers, MewGameModifiers.FurryArmored))
            {
                rewardIcon.sprite = null;
                rewardName.text = LocalizationManager.instance.GetString(StringKey.MEW_NO_REWARDS);
            }
            else
            {
                Sprite sprite = null;
                string itemName = null;
                MewGameManager.Instance.GetReward(modifiers, ref sprite, ref itemName);
                rewardIcon.sprite = sprite;
                rewardName.text = itemName;
            }

            int modCount = MewGameManager.Instance.GetNumberOfEnabledModifiers(modifiers);
            modCountRewardLabel.font = LocalizationManager.instance.GetPrimaryFont(LocalizationManager.instance.currentLanguage);
            if (string.Equals(LocalizationManager.instance.currentLanguage, LanguageCode.English) ||
                string.Equals(LocalizationManager.instance.currentLanguage, LanguageCode.French) ||
                string.Equals(LocalizationManager.instance.currentLanguage, LanguageCode.Italian) ||
                string.Equals(LocalizationManager.instance.currentLanguage, LanguageCode.German) ||
                string.Equals(LocalizationManager.instance.currentLanguage, LanguageCode.Spanish)
            )
            {
                //  Format string for these Google noto supported fonts as famiprocompact doesnt support the x symbol
                modCountRewardLabel.text = string.Format("{0} x <size=60>{1}</size>", LocalizationManager.instance.GetString(StringKey.MEW_PANEL_TITLE), modCount);
            }
            else
            {
                modCountRewardLabel.text = string.Format("{0} x {1}", LocalizationManager.instance.GetString(StringKey.MEW_PANEL_TITLE), modCount);
            }
        }

        /// <summary>
        /// Flips the checkbox first, then sets or clears the row's bit from the resulting state, so
        /// the mask follows the checkbox rather than inverting on its own.
        /// </summary>
        private void ToggleListItem(ModifierScrollListItem item)
        {
            item.ToggleCheckbox();
            if (item.IsChecked())
            {
                modifiers |= item.modifier;
            }
            else
            {
                modifiers &= ~item.modifier;
            }

            UpdateReward();
        }

        /// <summary>
        /// Once started is set, later calls return, so one panel instance hands a mask to
        /// StartMewGame at most once.
        /// </summary>
        private void StartGame()
        {
            if (started)
            {
                return;
            }
            started = true;

            MewGameManager.Instance.StartMewGame(modifiers);

            titleScript.StartGame(true);
        }

        /// <summary>
        /// Resets the panel before showing it: the mask is cleared, and each row re-runs SetData,
        /// which reloads localized text and fonts for the current language and unchecks the row.
        /// UpdateReward runs last so the preview matches the empty mask.
        /// </summary>
        public void Show()
        {
            // Clear modifiers
            modifiers = MewGameModifiers.None;
            int n = listItems.Count;
            for (int i = 0; i < n; i++)
            {
                ModifierScrollListItem item = listItems[i];
                item.SetData(item.modifier);
                if (item.IsChecked())
                {
                    item.ToggleCheckbox();
                }
            }

            base.Show();

            UpdateReward();
        }

        public void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// The flag stays set after confirming, so later start presses are ignored; only cancelling
        /// clears it and lets the dialog open again.
        /// </summary>
        private void ShowStartGameConfirmation()
        {
            if (pendingConfirmation)
            {
                return;
            }

            pendingConfirmation = true;

            titleScript.ShowMewConfirmationPanel(
                LocalizationManager.instance.GetString(StringKey.MEW_TITLE),
                modifiers,
                LocalizationManager.instance.GetString(StringKey.GNR_CONFIRMATION),
                () =>
                {
                    StartGame();
                },
                () =>
                {
                    pendingConfirmation = false;
                    Game.instance.audioManager.PlayButtonPress();
                });
        }
    }
}

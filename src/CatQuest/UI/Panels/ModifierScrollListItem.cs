/*
 * Presents one modifier as a list row with an icon, a localized name and description, and a
 * checkbox. Pointer events on the row's panel image are forwarded as C# events carrying the row,
 * which the owning panel uses for highlight and toggle. The panel image is fully opaque only while
 * pressed, and the cached RectTransform supplies row heights for the owner's scroll math.
 */
using UnityEngine;
using CatQuest.GameInstance;
using TMPro;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace CatQuest.UI.Panels
{
    public class ModifierScrollListItem : MonoBehaviour
    {
        [SerializeField]
        private Image panel;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private TextMeshProUGUI nameText;

        [SerializeField]
        private TextMeshProUGUI descriptionText;

        [SerializeField]
        private Toggle checkbox;

        [SerializeField]
        private GamepadButton hint;

        /// <summary>
        /// Filled in Awake, which runs during Instantiate for an active prefab, so GetSizeDelta can
        /// be used before this row's Start.
        /// </summary>
        private RectTransform cachedTransform;

        /*
         * UIListScrollPanel Events
         */
        public event Action<ModifierScrollListItem> OnMouseOver;

        public event Action<ModifierScrollListItem> OnMouseOut;

        public event Action<ModifierScrollListItem> OnMouseClick;

        /// <summary>
        /// Raised on every change of checkbox.isOn, including changes from ToggleCheckbox and
        /// SetData. Assigning Toggle.isOn notifies value-changed listeners whenever the value
        /// differs.
        /// </summary>
        public event Action<ModifierScrollListItem> OnCheckboxValueChanged;

        public MewGameModifiers modifier
        {
            get;
            private set;
        }

#region MonoBehaviour Methods

        private void Awake()
        {
            cachedTransform = GetComponent<RectTransform>();
        }

        private void Start()
        {
            panel.OnPointerClickAsObservable()
                .Subscribe(e =>
                {
                    OnMouseClick?.Invoke(this);
                });

            panel.OnPointerEnterAsObservable()
                .Subscribe(e =>
                {
                    OnMouseOver?.Invoke(this);
                });

            panel.OnPointerExitAsObservable()
                .Subscribe(e =>
                {
                    OnMouseOut?.Invoke(this);
                });

            panel.OnPointerDownAsObservable()
                .Subscribe(e =>
                {
                    // Panel alpha goes to 1 on press and back to 0 on release, giving a
                    // pressed-state flash.
                    panel.SetAlpha(1);
                });

            panel.OnPointerUpAsObservable()
                .Subscribe(e =>
                {
                    panel.SetAlpha(0);
                });

            checkbox.OnValueChangedAsObservable()
                .Subscribe(v =>
                {
                    OnCheckboxValueChanged?.Invoke(this);
                });
        }

#endregion

        /// <summary>
        /// Icon, name and description are looked up through MewGameManager from the flag, so mod
        /// must be a single bit. The checkbox is reset to unchecked.
        /// </summary>
        public void SetData(MewGameModifiers mod)
        {
            modifier = mod;

            icon.sprite = MewGameManager.Instance.GetModifierIcon(mod);
            nameText.text = MewGameManager.Instance.GetModifierName(mod);
            descriptionText.text = MewGameManager.Instance.GetModifierDesc(mod);

            nameText.font = LocalizationManager.instance.GetPrimaryFont(LocalizationManager.instance.currentLanguage);
            descriptionText.font = LocalizationManager.instance.GetPrimaryFont(LocalizationManager.instance.currentLanguage);

            checkbox.isOn = false;
        }

        public void SetSelected(bool selected)
        {
        }

        public void ToggleCheckbox()
        {
            checkbox.isOn = !checkbox.isOn;
        }

        public bool IsChecked()
        {
            return checkbox.isOn;
        }

        public Vector2 GetSizeDelta()
        {
            return cachedTransform.sizeDelta;
        }
    }
}

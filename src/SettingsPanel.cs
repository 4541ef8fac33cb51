/*
 * Drives the settings menu: a vertical list of option labels navigated by player actions from the
 * game stream or by the pointer, plus volume sliders bound to the audio manager and to the saved
 * settings. vIndex points into options, and the enter handler maps its value to a fixed case, so
 * the order of labels under optionsContainer must match cases 0 to 7. Pointer clicks republish
 * UI_SYSTEM_ENTER instead of acting directly, so mouse and controller share one handler. Awake
 * must run before Start, since Start's subscriptions use the options list that Awake builds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;
using UniRx.Triggers;

public class SettingsPanel : MonoBehaviour {
    public void Show() {
        gameObject.SetActive(true);
        UpdateMenu();
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Restyles every label and then marks the one at vIndex; reversing the order would let
    /// ResetSelection undo the highlight.
    /// </summary>
    private void UpdateMenu() {
        ResetSelection();
        HighlightSelection();
        UpdateOptions();
    }

    private void ResetSelection() {
        for(int i = 0; i < options.Count; i++) {
            options[i].color = Color.white;
            options[i].fontSize = 55f;
        }
    }

    private void HighlightSelection() {
        // The selected label is gold at size 65, against white at size 55 for the rest.
        options[vIndex].color = Game.instance.staticGameData.values.typography.goldTextColor;
        options[vIndex].fontSize = 65f;
    }

    private void UpdateOptions() {
    }

    // Use this for initialization
    void Awake () {
        settings = Game.instance.settings;
        // Labels are taken in hierarchy order, and that order defines the menu indices.
        options = new List<TextMeshProUGUI>(optionsContainer.GetComponentsInChildren<TextMeshProUGUI>());

        // Sliders are set from saved values before subscribing; UniRx emits the slider's current
        // value on subscribe, so the audio manager receives the loaded volumes straight away.
        bgmSlider.normalizedValue = settings.MusicVolume;
        sfxSlider.normalizedValue = settings.SFXVolume;

        bgmSlider.OnValueChangedAsObservable().Subscribe(f => {
            Game.instance.audioManager.musicVolume.Value = f;
            settings.MusicVolume = f;
        }).AddTo(this);

        sfxSlider.OnValueChangedAsObservable().Subscribe(f => {
            Game.instance.audioManager.effectsVolume.Value = f;
            settings.SFXVolume = f;
        }).AddTo(this);
    }

    private void Start () {
        closeButton.OnButtonPress += delegate () {
            Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPress);
            CloseCredits();
        };
        
        // The navigation handlers act only while the panel is shown, and not while the credits page is open.
        Game.gameStream.EventsOfType<PlayerAction>().
            Where(a => a.type == PlayerAction.ActionType.UI_SYSTEM_UP && this.gameObject.activeInHierarchy && !creditsPage.activeInHierarchy).
            Subscribe(a => {
                // Movement stops at the first and last option instead of wrapping, and the select
                // sound plays only when the index actually moves.
                if(vIndex > 0) {
                    vIndex--;
                    Game.instance.audioManager.PlayEffect(SoundEffect.ButtonSelect);
                }

                UpdateMenu();
            }).
            AddTo(this);

        Game.gameStream.EventsOfType<PlayerAction>().
            Where(a => a.type == PlayerAction.ActionType.UI_SYSTEM_DOWN && this.gameObject.activeInHierarchy && !creditsPage.activeInHierarchy).
            Subscribe(a => {
                if(vIndex < options.Count - 1) {
                    vIndex++;
                    Game.instance.audioManager.PlayEffect(SoundEffect.ButtonSelect);
                }

                UpdateMenu();
            }).
            AddTo(this);
        
        Game.gameStream.EventsOfType<PlayerAction>().
            Where(a => a.type == PlayerAction.ActionType.UI_SYSTEM_ENTER && this.gameObject.activeInHierarchy && !creditsPage.activeInHierarchy).
            Subscribe(a => {
                Game.instance.audioManager.PlayButtonPress(false);
                switch(vIndex) {
                    case 0: // window mode
                        settings.IsFullScreen = !settings.IsFullScreen;
                        UpdateOptions();
                        break;
                    case 1: // resolution
                        // Finds the saved resolution in the supported list and steps to the next
                        // one, wrapping to the start; if it is absent the index stays -1 and
                        // becomes 0. With four resolutions and the current one at index 3, (3 + 1)
                        // % 4 selects index 0.
                        int currentResolutionIndex = -1;
                        for(int i = 0; i < Screen.resolutions.Length; i++) {
                            Resolution r = Screen.resolutions[i];
                            if(r.width == settings.Resolution.width && r.height == settings.Resolution.height) {
                                currentResolutionIndex = i;
                                break;
                            }
                        }

                        currentResolutionIndex = (currentResolutionIndex + 1) % Screen.resolutions.Length;
                        settings.Resolution = Screen.resolutions[currentResolutionIndex];
                        UpdateOptions();
                        break;
                    case 2: // bgm
                        break;
                    case 3: // sfx
                        break;
                    case 4: // language
                        languageSelectPanel.Show();
                        break;
                    case 5: // credits
                        OpenCredits();
                        break;
                    // Settings are saved before quitting so that they persist.
                    case 6: // exit
                        settings.SaveSettings();
                        Application.Quit();
                        break;
                    // Back saves and applies the settings, then hides the panel.
                    case 7: // back
                        UpdateOptions();
                        settings.SaveSettings();
                        settings.ApplySettings();
                        Hide();
                        break;
                }
            }).AddTo(this);
        
        // Pause closes the panel even while credits are open, saving the settings without applying
        // them.
        Game.gameStream.EventsOfType<PlayerAction>().
            Where(a => a.type == PlayerAction.ActionType.UI_SYSTEM_PAUSE && this.gameObject.activeInHierarchy).
            Subscribe(a => {
                settings.SaveSettings();
                Hide();
                Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPress);
            }).AddTo(this);

        // Closes only the credits page and leaves the panel itself shown.
        Game.gameStream.EventsOfType<PlayerAction>().
            Where(a => a.type == PlayerAction.ActionType.UI_CLOSE && creditsPage.activeInHierarchy).
            Subscribe(a => {
                CloseCredits();
                Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPress);
            }).AddTo(this);

        // Hovering moves vIndex to the hovered label and highlights it; leaving only clears the
        // styling, so vIndex keeps the last hovered option.
        for(int i = 0, count = options.Count; i < count; i++) {
            TextMeshProUGUI option = options[i];
            option.OnPointerExitAsObservable().Subscribe(e => {
                ResetSelection();
            }).AddTo(this);
            option.OnPointerEnterAsObservable().Subscribe(e => {
                ResetSelection();
                vIndex = options.IndexOf(option);
                HighlightSelection();
                Game.instance.audioManager.PlayEffect(SoundEffect.ButtonSelect);
            }).AddTo(this);
            option.OnPointerClickAsObservable().Subscribe(e => {
                vIndex = options.IndexOf(option);
                Game.gameStream.Publish(new PlayerAction {type = PlayerAction.ActionType.UI_SYSTEM_ENTER});
            }).AddTo(this);
        }

        // With a controller the current option is highlighted from the start; otherwise no label
        // is highlighted until the pointer hovers one.
        if(Game.instance.input.HasController.Value) {
            UpdateMenu();
        }
        else {
            UpdateOptions();
        }

        languageSelectPanel.OnLanguageSelected += OnLanguageSelected;
    }

    private void OnLanguageSelected(string langCode) {
        UpdateOptions();
    }

   private void OpenCredits() {
        creditsPage.gameObject.SetActive(true);
    }

    private void CloseCredits() {
        creditsPage.gameObject.SetActive(false);
    }

    [SerializeField]
    private GameObject optionsContainer = null;
    private List<TextMeshProUGUI> options = null;
    
    [SerializeField]
    private LanguageSelectPanel languageSelectPanel = null;

    [SerializeField]
    private GameObject creditsPage = null;

    [SerializeField]
    private IconButton closeButton = null;

    [SerializeField]
    private Slider bgmSlider = null;

    [SerializeField]
    private Slider sfxSlider = null;

    private SystemSettings settings = null;
    /// <summary>
    /// Index into options of the current entry; it starts at the first label.
    /// </summary>
    private int vIndex = 0;
}

using System;
using UnityEngine;
using UniRx;
using DG.Tweening;
using CatQuest.UI.Panels;

public class Title : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Image   title;
    [SerializeField] private TMPro.TextMeshProUGUI  copyright;

    [SerializeField] private LanguageSelectButton   selectLanguageButton;
    [SerializeField] private LanguageSelectPanel    languageSelectPanel;
    [SerializeField] private SettingsPanel          settingsPanel;
    [SerializeField] private ConfirmationPanel      confirmationPanel;
    [SerializeField] private MewConfirmationPanel   mewConfirmationPanel;
    [SerializeField] private MessagePanel           messagePanel;
    private bool                                    started             = false;

    [SerializeField] private TitleCloudPanel    titleCloudPanel;

    [SerializeField] private MewGamePanel       mewGamePanel;

    [SerializeField] private Title_Menu_Console consoleMenu;
    [SerializeField] private Title_Menu_Mobile  mobileMenu;

    private UniRx.CompositeDisposable           confirmationSubs    = new UniRx.CompositeDisposable();
    private UniRx.CompositeDisposable           messagePanelSubs    = new UniRx.CompositeDisposable();

    void Start ()
    {
        title.sprite        = LocalizationManager.instance.GetTitleSprite(LocalizationManager.instance.currentLanguage);

        LocalizedTextMeshProUGUI    localizedCopyright  = copyright.gameObject.AddComponent<LocalizedTextMeshProUGUI>();
        localizedCopyright.id                           = StringKey.TITLESCENE_03;

        Game.instance.audioManager.PlayMusic(SoundEffect.OverworldMusic);
        selectLanguageButton.SetCountrySprite(LocalizationManager.instance.currentLanguageGlyph);
        selectLanguageButton.OnButtonPress  += OnSelectLanguage;
        languageSelectPanel.OnLanguageSelected  += OnLanguageSelected;
        settingsPanel.Hide();
        languageSelectPanel.Hide();

        Game.gameStream
            .EventsOfType<AndroidAction>()
            .Where(a => a.type == AndroidAction.ActionType.BACK && !started && confirmationSubs.Count == 0 && messagePanelSubs.Count == 0)
            .Subscribe(a =>
            {
                if (languageSelectPanel.gameObject.activeInHierarchy)
                {
                    languageSelectPanel.Hide();
                }
                else
                {
                    ShowExitConfirmation();
                }
            })
            .AddTo(this);

        consoleMenu.gameObject.SetActive(false);
        mobileMenu.gameObject.SetActive(true);

        mobileMenu.Init();
        mobileMenu.OnNormalNewGameSelect    += Menu_OnNormalNewGameSelect;
        mobileMenu.OnNormalContinueSelect   += Menu_OnNormalContinueSelect;
        mobileMenu.OnMewNewGameSelect       += Menu_OnMewNewGameSelect;
        mobileMenu.OnMewContinueSelect      += Menu_OnMewContinueSelect;
        mobileMenu.OnSettingsSelect         += Menu_OnSettingsSelect;
        
        if (string.Equals(Game.instance.saveManager.playerSaveObject.lastSave, SaveManager.SAVE_FILE_NAME, System.StringComparison.Ordinal))
        {
            consoleMenu.SetPageIndex(0);
            mobileMenu.SetPageIndex(0);
        }
        if (string.Equals(Game.instance.saveManager.playerSaveObject.lastSave, SaveManager.MEW_SAVE_FILE_NAME, System.StringComparison.Ordinal))
        {
            consoleMenu.SetPageIndex(1);
            mobileMenu.SetPageIndex(1);
        }        

        Game.instance.gameData.mew.isUnlocked.Subscribe(v =>
        {
            if (v && Game.instance.gameData.mew.isFirstUnlocked)
            {
                ShowMessagePanel(LocalizationManager.instance.GetString(StringKey.MEW_UNLOCKED));                
                Game.instance.gameData.mew.isFirstUnlocked = false;
            }
        })
        .AddTo(this);

        consoleMenu.OnMenuChange    += Menu_OnMenuChange;
        mobileMenu.OnMenuChange     += Menu_OnMenuChange;
    }

    private void StartNewGame()
    {
        Game.instance.saveManager.Reset();
        SaveUtil.Backup(SaveManager.SAVE_FILE_NAME);

        if (Game.instance.gameData.mew.isUnlocked.Value)
        {          
            SaveUtil.Load
            (
                SaveManager.SAVE_FILE_NAME,
                (SaveObject so) =>
                {
                    Game.instance.gameData.player.progression.lastLevel = so.level;
                    Game.instance.gameData.player.progression.level.Value = so.level;
                    Game.instance.gameData.player.progression.xp.Value = so.xp;
                    Game.instance.gameData.player.currency.gold.Value = so.gold;

                    // unequip all
                    for(byte i = 0; i < EquipmentManager.PART_COUNT; i++)
                    {
                        Game.instance.equipmentManager.UnEquip((CatQuest.Data.Static.EquipData.PartType)i);
                    }

                    // remove normal saved equipments
                    Game.instance.gameData.player.equipment.obtained.Clear();

                    // add saved equipments
                    foreach(EquipmentSaveObject eqo in so.equipmentObtained)
                    {
                        Equipment eq    = new Equipment(eqo.id, eqo.level);
                        Game.instance.gameData.player.equipment.obtained.Add(eqo.id, eq);                    
                    }

                    // equip saved gear
                    for(int i = 0; i < so.equipmentEquipped.Length; i++)
                    {
                        int eid     = so.equipmentEquipped[i];
                        if (eid != -1)
                        {
                            Game.instance.equipmentManager.Equip(eid, (CatQuest.Data.Static.EquipData.PartType)i);
                        }
                    }

                    //reset skills
                    Game.instance.skillManager.ResetSkills();
                    Game.instance.gameData.player.skills.obtained.Clear();
                    for(int i = 0; i < 4; i++)
                    {
                        Game.instance.gameData.player.skills.equipped[i]    = null;
                    }

                    //load skills
                    for(int i = 0; i < so.skillsObtained.Length; i++)
                    {
                        SkillSaveObject so_skill    = so.skillsObtained[i];
                        Skill s                     = Game.instance.skillManager.GetSkill(so_skill.id);
                        s.level                     = so_skill.level;
                        Game.instance.gameData.player.skills.obtained.Add(s);
                    }
                    for(int i = 0; i < so.skillsEquipped.Length; i++)
                    {
                        string skillId  = so.skillsEquipped[i];
                        if (!string.IsNullOrEmpty(skillId))
                        {
                            Game.instance.skillManager.Equip(Game.instance.skillManager.GetSkill(skillId), i);
                        }
                    }

                    Game.instance.gameData.player.combat.currentHealth.Value = Game.instance.gameData.player.combat.hp.Value;
                    Game.instance.gameData.player.combat.currentMana.Value = Game.instance.gameData.player.combat.maxMana.Value;
                    Game.instance.gameData.player.combat.currentDefence.Value = Game.instance.gameData.player.combat.defence.Value;
                },
                (SaveUtil.LoadError err) =>
                {
                    switch(err.type)
                    {
                        case SaveUtil.LoadError.ErrorType.InvalidFileError:
                        case SaveUtil.LoadError.ErrorType.ValidationError:
                            Debug.LogError("Title::StartNewGame - error in starting New Game +");
                            break;
                    }
                }
            );
        }

        StartGame(false);
    }

    public void StartGame(bool mewGame)
    {
        if (started) return;

        started     = true;
        Game.instance.DisableCursor();
        Game.instance.audioManager.StopMusic();

        Game.instance.audioManager.PlayEffect("sfx_start_game");

        if (Game.instance.saveManager.IsSavedGame)
        {
            if (mewGame) Game.instance.sceneManager.ChangeScene(GardaroConstants.MainWorldMap_MewGame, Color.white); else Game.instance.sceneManager.ChangeScene(GardaroConstants.MainWorldMap, Color.white);
        }
        else
        {
            if (mewGame) Game.instance.sceneManager.ChangeScene(GardaroConstants.MainWorldMap_MewGame, Color.white); else Game.instance.sceneManager.ChangeScene("Cutscene_Intro", Color.white);
        }
        
        consoleMenu.Dispose();
        mobileMenu.Dispose();
        confirmationSubs.Dispose();        
        titleCloudPanel.Dispose();
    }

    public void OnTitleAppeared()
    {
    }

    public void UpdateMenu()
    {
        consoleMenu.UpdateMenu();
        mobileMenu.UpdateMenu();
    }
    
    /*
     * Language functions
     */
    void OnSelectLanguage(LanguageSelectButton btn)
    {
        languageSelectPanel.ShowCloseButton(true);
        languageSelectPanel.Show();
        Game.instance.audioManager.PlayButtonPress(false);
    }
    void OnLanguageSelected(string languageCode)
    {
        Game.instance.audioManager.PlayButtonPress();

        languageSelectPanel.Hide();
        LocalizationManager.instance.SetLanguage(languageCode);
        selectLanguageButton.SetCountrySprite(LocalizationManager.instance.currentLanguageGlyph);
        title.sprite = LocalizationManager.instance.GetTitleSprite(languageCode);
    }

    void ShowNewGameConfirmation()
    {
        Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPress);

        string title        = LocalizationManager.instance.GetString(StringKey.TITLESCENE_01);
        if (Game.instance.gameData.mew.isUnlocked.Value)
            title = string.Format("{0} +", title);
        ShowConfirmationPanel
        (
            title,
            LocalizationManager.instance.GetString(StringKey.GNR_CONFIRMATION),
            () =>
            {
                StartNewGame();
            },
            () =>
            {
                Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPress);
            }
        );
    }

    void ShowExitConfirmation()
    {
        Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPress);

        ShowConfirmationPanel
        (
            LocalizationManager.instance.GetString(StringKey.SYS_QUIT_GAME),
            LocalizationManager.instance.GetString(StringKey.GNR_CONFIRMATION),
            () =>
            {
                Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPress);
                
                #if (UNITY_EDITOR)
                Game.instance.sceneManager.LoadSystemScene();
                #endif

                Application.Quit();
            },
            () =>
            {
                Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPress);
            }
        );
    }

    public void ShowConfirmationPanel(string title, string confirmation, System.Action onYes, System.Action onNo)
    {
        confirmationPanel.SetData(title, confirmation, ConfirmationPanel.Buttons.YES_NO);
        confirmationPanel.Show();
        
        IObservable<PlayerAction> YesStream = Game
            .gameStream.EventsOfType<PlayerAction>()
            .Where(a => a.type == PlayerAction.ActionType.UI_YES);
        IObservable<Unit>         NoStream = Observable.Merge(
            Game
            .gameStream.EventsOfType<PlayerAction>()
            .Where(pa => pa.type == PlayerAction.ActionType.UI_NO)
            .AsUnitObservable(),
            Game.gameStream.EventsOfType<AndroidAction>().Where(a2 => a2.type == AndroidAction.ActionType.BACK).AsUnitObservable()
        );

        confirmationSubs.Clear();
        YesStream
            .Subscribe(a =>
            {
                confirmationPanel.Hide();
                confirmationSubs.Clear();
                
                if (onYes != null)
                {
                    onYes();
                }
            })
            .AddTo(confirmationSubs);
        NoStream
            .Subscribe(a =>
            {
                confirmationPanel.Hide();
                confirmationSubs.Clear();

                if (onNo != null)
                {
                    onNo();
                }
            })
            .AddTo(confirmationSubs);
    }
    public void ShowMewConfirmationPanel(string title, MewGameModifiers modifiers, string confirmation, System.Action onYes, System.Action onNo)
    {
        mewConfirmationPanel.SetData(title, modifiers, confirmation);
        mewConfirmationPanel.Show();
        
        IObservable<PlayerAction> YesStream = Game
            .gameStream.EventsOfType<PlayerAction>()
            .Where(a => a.type == PlayerAction.ActionType.UI_YES);
        IObservable<Unit>         NoStream = Observable.Merge(
            Game
            .gameStream.EventsOfType<PlayerAction>()
            .Where(pa => pa.type == PlayerAction.ActionType.UI_NO)
            .AsUnitObservable(),
            Game.gameStream.EventsOfType<AndroidAction>().Where(a2 => a2.type == AndroidAction.ActionType.BACK).AsUnitObservable()
        );

        confirmationSubs.Clear();
        YesStream
            .Subscribe(a =>
            {
                mewConfirmationPanel.Hide();
                confirmationSubs.Clear();
                
                if (onYes != null)
                {
                    onYes();
                }
            })
            .AddTo(confirmationSubs);
        NoStream
            .Subscribe(a =>
            {
                mewConfirmationPanel.Hide();
                confirmationSubs.Clear();

                if (onNo != null)
                {
                    onNo();
                }
            })
            .AddTo(confirmationSubs);
    }

    public void ShowMessagePanel(string message)
    {
        messagePanel.SetString(message);
        messagePanel.gameObject.SetActive(true);
        messagePanel.GetComponent<CanvasGroup>().DOFade(1f, 0.25f);
        messagePanel.Show();

        IObservable<Unit> NextStream = Observable.Merge
        (
            Game
            .gameStream.EventsOfType<PlayerAction>()
            .Where(pa => pa.type == PlayerAction.ActionType.UI_NEXT)
            .AsUnitObservable(),
            Game.gameStream.EventsOfType<AndroidAction>().Where(a2 => a2.type == AndroidAction.ActionType.BACK).AsUnitObservable()
        );

        messagePanelSubs.Clear();
        NextStream
            .Where(e => messagePanel.gameObject.activeInHierarchy)
            .Subscribe(a =>
            {
                messagePanel.Hide();
                messagePanel.GetComponent<CanvasGroup>().DOFade(0f, 0.35f).OnComplete(()=>
                {
                    messagePanel.gameObject.SetActive(false);
                });

                messagePanelSubs.Clear();
            })
            .AddTo(messagePanelSubs);
    }
    
    void Menu_OnNormalNewGameSelect()
    {
        if (started) return;

        if (Game.instance.saveManager.HasSavedGame())
        {
            ShowNewGameConfirmation();
        }
        else
        {
            StartNewGame();
        }
    }

    void Menu_OnNormalContinueSelect()
    {
        if (started) return;

        if (Game.instance.saveManager.HasSavedGame())
        {
            Game.instance.saveManager.LoadSavedGame(SaveManager.SAVE_FILE_NAME);
            StartGame(false);
        }
    }

    void Menu_OnMewNewGameSelect()
    {
        if (started) return;

        mewGamePanel.Show();
        Game.instance.audioManager.PlayButtonPress(false);
    }

    void Menu_OnMewContinueSelect()
    {
        if (started) return;

        if (Game.instance.saveManager.HasSavedMewGame())
        {
            Game.instance.saveManager.LoadSavedGame(SaveManager.MEW_SAVE_FILE_NAME);
            StartGame(true);
        }
    }

    void Menu_OnSettingsSelect()
    {
        if (started) return;

        settingsPanel.Show();
        Game.instance.audioManager.PlayButtonPress(false);
    }

    public int GetMenuPageIndex()
    {
        return mobileMenu.PageIndex;
    }    

    private void Menu_OnMenuChange()
    {
        titleCloudPanel.FetchSavedGame();
    }
}

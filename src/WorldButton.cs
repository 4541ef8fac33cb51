/*
 * Shows an on-screen interaction button over a game trigger in the world, picking its sprite,
 * label and sound from the trigger's kind and from whether it can be entered. ShowButton records
 * the trigger and configures everything. ShowButtonAnimated wraps ShowButton with a pop-in scale
 * tween followed by an endless pulse, while HideButtonAnimated and HideButton take the button
 * away. LateUpdate projects the trigger's world position onto the canvas every frame, so a trigger
 * must be set through ShowButton before the object runs active. Start wires reactive subscriptions
 * that fade the button while paused, tint it on hover, publish an ENTER player action on
 * press-and-release, and refresh it when combat state changes or an altar skill is obtained or
 * upgraded.
 */
using System;
using CatQuest.UI;
using DG.Tweening;
using Rewired;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WorldButton : MonoBehaviour
{
    
    /// <summary>
    /// Its RectTransform is moved, scaled and re-pivoted, and its image sprite is swapped for each
    /// trigger kind.
    /// </summary>
    public Button button;

    public GamepadButton hint;

    /// <summary>
    /// Set by ShowButton only for message, chest, altar and catnap triggers; it stays null for
    /// towns, caves and locked buttons, so PlayButtonSound is silent for them.
    /// </summary>
    private string soundId;

    [SerializeField]
    private IconText iconText;

    private Sprite goldIcon;

    [SerializeField]
    private LayoutElement layoutElement;

    private Sprite enterSprite;

    private Sprite buySprite;

    private Sprite talkSprite;

    private Sprite inspectSprite;

    private Sprite catnapSprite;

    private Sprite noKeySprite;

    private Sprite noEnterSprite;

    private RectTransform rectTransform;

    [SerializeField]
    private CanvasGroup cg;

    /// <summary>
    /// The last trigger given to ShowButton; it is read every frame for positioning and by the
    /// skill-event filter.
    /// </summary>
    public GameTrigger trigger { get; private set; }

    private bool canClick;

    /// <summary>
    /// Target scale of the pop-in and base of the pulse; on small devices it is 1.3, so the pulse
    /// runs between 1.3 and 1.43.
    /// </summary>
    private float desiredScale = 1f;

    public event System.Action OnButtonPress;

    private void Awake() {
        rectTransform = button.transform as RectTransform;
        if (Game.instance.gameData.system.IsSmallDevice) {
            desiredScale = 1.3f;
        }
        hint.gameObject.SetActive(false);
        goldIcon = SpriteLoader.Get("Sprites/ui", "UI_iconGold");
        enterSprite = SpriteLoader.Get("Sprites/ui", "UI_enter_button");
        buySprite = SpriteLoader.Get("Sprites/ui", "UI_buy_button");
        talkSprite = SpriteLoader.Get("Sprites/ui", "UI_talk_button");
        inspectSprite = SpriteLoader.Get("Sprites/ui", "UI_inspect_button");
        catnapSprite = SpriteLoader.Get("Sprites/ui", "UI_catnap_button");
        noKeySprite = SpriteLoader.Get("Sprites/ui", "UI_no_key_button");
        noEnterSprite = SpriteLoader.Get("Sprites/ui", "UI_enter_not_button");
        button.image.material = Game.instance.staticGameData.values.materials.enemyBodySpriteMaterial;
    }

    private void Start() {
        // While paused the group fades to zero over 0.3s and stops taking input and raycasts;
        // unpausing reverses both.
        Game.instance.gameData.system.IsPaused.Subscribe(v => {
            cg.interactable = !v;
            cg.blocksRaycasts = !v;
            cg.DOFade(v ? 0f : 1f, 0.3f);
        }).AddTo(this);

        button.OnPointerEnterAsObservable().Subscribe(e => {
            // Keeps the image's current alpha so hovering changes only the colour.
            var color = Game.instance.staticGameData.values.tints.buttonHighlightTint;
            color.a = button.image.GetAlpha();
            button.image.color = color;
        }).AddTo(this);

        button.OnPointerExitAsObservable().Subscribe(e => {
            var color = Color.black;
            color.a = button.image.GetAlpha();
            button.image.color = color;
        }).AddTo(this);

        button.OnPointerDownAsObservable().Subscribe(e => {
            
        }).AddTo(this);

        button.OnPointerUpAsObservable().Subscribe(e => {
            var color = Color.black;
            color.a = button.image.GetAlpha();
            button.image.color = color;
        }).AddTo(this);

        // Each press arms a one-shot listener for the next release, so one full press-and-release
        // publishes one ENTER action, and Take(1) ends that listener after its first release.
        button.OnPointerDownAsObservable()
            .SubscribeWithState(button, (_, wb) => {
                button.OnPointerUpAsObservable().Take(1).Subscribe(__ => {
                    Game.gameStream.Publish(new PlayerAction {
                        type = PlayerAction.ActionType.ENTER
                    });
                });
            });
        
        // Only an active altar button refreshes after a skill is obtained or upgraded, so its cost
        // label or MAX state stays current.
        Game.gameStream.EventsOfType<SkillEvent>()
            .Where(e => gameObject.activeInHierarchy && trigger != null && trigger is ArcaneAltarTrigger)
            .Where(e => e.type == SkillEvent.EventType.OBTAINED || e.type == SkillEvent.EventType.UPGRADED)
            .SubscribeWithState(this, (e, wb) => {
                // The same enter rule as the combat subscription: triggers must be enabled and the
                // player must be out of combat.
                var canEnter = Game.instance.HasFeatureControlFlag(FeatureControls.Triggers) && !Game.instance.gameData.player.combat.isInCombat.Value;
                wb.ShowButton(trigger, canEnter);
            }).AddTo(this);
        
        Game.instance.gameData.player.combat.isInCombat.Subscribe(v => {
            if (gameObject.activeInHierarchy) {
                // Entering combat shows the locked sprite; leaving it restores the normal one
                // when triggers are enabled.
                ShowButton(trigger, v == false && Game.instance.HasFeatureControlFlag(FeatureControls.Triggers));
            }
        }).AddTo(this);
    }

    /// <summary>
    /// Configures first and then activates; DOKill stops a running hide tween so its OnComplete
    /// cannot deactivate the button again. It scales from 0 to desiredScale over 0.25s with
    /// overshoot, then pulses to 1.1 times that forever until killed.
    /// </summary>
    public void ShowButtonAnimated(GameTrigger trigger, bool canEnter)
    {
        ShowButton(trigger, canEnter);
        gameObject.SetActive(true);
        rectTransform.DOKill();
        rectTransform.localScale = Vector3.zero;
        rectTransform.DOScale(desiredScale, 0.25f).SetEase(Ease.OutBack).OnComplete(() => {
            // Snaps to the exact scale so the overshoot does not shift the pulse's base.
            rectTransform.localScale = Vector3.one * desiredScale;
            rectTransform.DOScale(1.1f * desiredScale, 0.5f).SetLoops(-1, LoopType.Yoyo);
        });
    }

    public void HideButtonAnimated()
    {
        // An inactive button is left as is; an active one shrinks over 0.25s and deactivates at
        // the end.
        if (gameObject.activeInHierarchy) {
            rectTransform.DOKill();
            rectTransform.DOScale(0f, 0.25f).SetEase(Ease.InExpo).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }

    public void HideButton() {
        rectTransform.DOKill();
        // Zero scale means a later animated show starts from nothing.
        rectTransform.localScale = Vector3.zero;
        gameObject.SetActive(false);
    }

    static readonly string string_Interact = "Interact";
    public void ShowButton(GameTrigger trigger, bool canEnter)
    {
        // Text, icon, sound and layout are reset before branching so nothing from the previous
        // trigger carries over.
        this.trigger = trigger;
        UpdateButtonPosition();
        soundId = null;
        iconText.SetIcon(null);
        layoutElement.enabled = false;
        iconText.SetText(string.Empty);
        var chestTrigger = trigger as ChestTrigger;
        bool showPadlock = false;
        // Outside the KitCat and MewGameEnd scenes, a gold chest stays locked until GoldChest is
        // unlocked and shows the no-key sprite.
        if (chestTrigger != null && Game.instance.sceneManager.currentScene.type != SceneType.KitCat && Game.instance.sceneManager.currentScene.type != SceneType.MewGameEnd && chestTrigger.type == ChestType.Gold && !Game.instance.IsUnlocked(Unlockables.GoldChest))
        {
            canEnter = false;
            showPadlock = true;
        }
        var arcaneAltarTrigger = trigger as ArcaneAltarTrigger;
        if (arcaneAltarTrigger != null) {
            var skill = Game.instance.skillManager.GetSkill(arcaneAltarTrigger.skillId);
            // A maxed skill keeps its MAX label, because the locked branch below only changes the
            // sprite and pivot.
            if (skill.level >= skill.data.maxLevel)
            {
                iconText.SetIcon(null);
                layoutElement.enabled = false;
                iconText.SetText(LocalizationManager.instance.GetString(StringKey.GNR_MAX));
                canEnter = false;
            }
        }
        TownTrigger town = trigger as TownTrigger;
        CaveTrigger cave = trigger as CaveTrigger;
        CatnapTrigger catnap = trigger as CatnapTrigger;
        // Branches are checked in order: message, chest, altar, town, catnap, then everything else
        // (caves included) gets the enter sprite.
        if (canEnter)
        {
            MessageTrigger msgTrigger = trigger as MessageTrigger;
            if (msgTrigger != null)
            {
                if(msgTrigger.metaType == MetaType.Monument)
                {
                    button.image.sprite = inspectSprite;
                }                
                else
                {
                    button.image.sprite = talkSprite;
                }

                soundId = SoundEffect.InteractGeneral;
            }
            else if(chestTrigger != null)
            {
                // In the KitCat scene chests are bought, so the buy sprite is shown with the
                // chest's gold cost.
                bool isKitCatScene = Game.instance.sceneManager.currentScene.type == SceneType.KitCat;
                button.image.sprite = isKitCatScene ? buySprite : inspectSprite;
                soundId = SoundEffect.InteractChestTrigger;

                if(isKitCatScene)
                {
                    iconText.SetIcon(goldIcon);
                    layoutElement.enabled = true;
                    iconText.SetText(Game.instance.chestManager.GetChestCost(chestTrigger.type));
                }
            }
            else if(arcaneAltarTrigger != null)
            {
                button.image.sprite = buySprite;
                var skill = Game.instance.skillManager.GetSkill(arcaneAltarTrigger.skillId);
                iconText.SetIcon(goldIcon);
                layoutElement.enabled = true;
                iconText.SetText(Game.instance.skillManager.GetSkillUpgradeCost(skill));
                soundId = SoundEffect.InteractGeneral;
            }
            else if(town != null)
            {
                button.image.sprite = inspectSprite;
            }
            else if(catnap != null)
            {
                button.image.sprite = catnapSprite;
                soundId = SoundEffect.InteractGeneral;
            }
            else
            {
                if(cave != null)
                {
                    // Caves show their scene level through the localized level format.
                    iconText.SetText(string.Format(LocalizationManager.instance.GetString(StringKey.GNR_LEVEL_FORMAT), Game.instance.sceneManager.GetSceneInfo(cave.caveId).level));
                }
                button.image.sprite = enterSprite;
            }

            // The bottom-centre pivot makes an enterable button extend upward from the projected
            // point and grow upward as it scales; locked buttons use the centre.
            rectTransform.pivot = new Vector2(0.5f, 0f);
        }
        else
        {
            button.image.sprite = showPadlock ? noKeySprite : noEnterSprite;
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
        }
        // A locked button takes no pointer hits, so the press-and-release handler cannot publish
        // ENTER.
        button.image.raycastTarget = canEnter;
        button.interactable = canEnter;
        hint.gameObject.SetActive(false);
    }

    public void PlayButtonSound() {
        if (!string.IsNullOrEmpty(soundId)) {
            Game.instance.audioManager.PlayEffect(soundId);
        }
    }

    private void UpdateButtonPosition()
    {
        var pos = Game.instance.guiSystem.WorldToCanvasPoint(trigger.transform.position);
        // Lifts the button 0.55 in canvas space so it sits above the trigger's origin.
        pos.y += 0.55f;
        rectTransform.position = pos;
    }

    private void LateUpdate()
    {
        // Running in LateUpdate tracks the trigger after movement done during Update.
        UpdateButtonPosition();
    }
}

using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using TMPro;
using UniRx.Triggers;
using DG.Tweening;

/// <summary>
/// One row on the quest board. SetData paints a Quest's title, level requirement, rewards and
/// status, and the row turns pointer input into events. Clicks on the panel or its button publish a
/// SELECT_QUEST TownAction, but only for quests that are unlocked and not complete. Pointer enter,
/// exit, down and up are re-raised as C# events carrying the item itself, which TownPanel uses for
/// its press highlight. SetData must run before any click, because the click handler reads quest.
/// </summary>
public class QuestListItem2 : MonoBehaviour
{
    public Quest quest { get; private set; }

    /// <summary>
    /// Each event passes this item, so one handler can serve many rows. Each event is null-checked
    /// before it is raised, so having no subscribers is fine.
    /// </summary>
    public event Action<QuestListItem2> OnMouseOver;
    public event Action<QuestListItem2> OnMouseOut;
    public event Action<QuestListItem2> OnMouseDown;
    public event Action<QuestListItem2> OnMouseUp;

    [SerializeField]
    private Image panel;

    [SerializeField]
    private Button button;

    [SerializeField]
    private TextMeshProUGUI questLevelLabel;

    [SerializeField]
    private TextMeshProUGUI title;

    [SerializeField]
    private TextMeshProUGUI rewardLevelLabel;

    [SerializeField]
    private GameObject rewardGroup;

    [SerializeField]
    private GameObject goldGroup;

    [SerializeField]
    private GameObject expGroup;

    [SerializeField]
    private TextMeshProUGUI gold;

    [SerializeField]
    private TextMeshProUGUI exp;

    [SerializeField]
    private TextMeshProUGUI questLevel;

    [SerializeField]
    private TextMeshProUGUI questLevelLocked;

    [SerializeField]
    private Image underlay;

    [SerializeField]
    private Image overlay;

    [SerializeField]
    private Image notice;

    [SerializeField]
    private GamepadButton gamepadHint;
    
    /// <summary>
    /// The paper sprites and text colors are looked up once in Awake and reused by every SetData
    /// call.
    /// </summary>
    private Sprite completedSprite;
    private Sprite lockedSprite;
    private Sprite availableSprite;
    private Color greenTextColor;
    private Color redTextColor;
    private Color brownTextColor;

    void Awake()
    {
        this.completedSprite = SpriteLoader.Get("Sprites/ui", "UI_questboard_paper_05");
        this.lockedSprite = SpriteLoader.Get("Sprites/ui", "UI_questboard_paper_04");
        this.availableSprite = SpriteLoader.Get("Sprites/ui", "UI_questboard_paper_03");

        greenTextColor = Game.instance.staticGameData.values.typography.mediumGreenTextColor;
        redTextColor = Game.instance.staticGameData.values.typography.redTextColor;
        brownTextColor = Game.instance.staticGameData.values.typography.brownTextColor;

        questLevelLabel.BindText(StringKey.QST_LEVEL_LABEL, FontType.Primary);
        rewardLevelLabel.BindText(StringKey.QST_REWARD_LABEL, FontType.Primary);
    }

    void Start()
    {
        // The panel's pointer click and the button's click are merged into one Unit stream, so
        // both paths run the same selection logic.
        var onClick = panel.OnPointerClickAsObservable()
            .AsUnitObservable()
            .Merge(button.OnClickAsObservable());

        onClick.Subscribe(_ =>
        {
            // Locked or finished quests ignore clicks entirely: no button sound and no TownAction.
            if (!quest.isUnlocked || quest.isComplete)
                return;

            Game.instance.audioManager.PlayButtonPress(false);
            Game.gameStream.Publish(new TownAction()
            {
                type = TownAction.ActionType.SELECT_QUEST,
                questId = quest.questId,
            });
        }).AddTo(this);

        panel.OnPointerEnterAsObservable()
        .Subscribe((e) =>
        {
            if (this.OnMouseOver != null)
            {
                this.OnMouseOver(this);
            }
        });

        panel.OnPointerDownAsObservable()
        .Subscribe((e) =>
        {
            if (this.OnMouseDown != null)
            {
                this.OnMouseDown(this);
            }

            // Each press subscribes to the next pointer-up on the panel. Take(1) ends that
            // subscription after one release, so a press raises OnMouseUp at most once.
            var pointerUp = this.panel.OnPointerUpAsObservable().Take(1);
            pointerUp.SubscribeWithState(this, (e2, state) =>
            {
                if (this.OnMouseUp != null)
                {
                    this.OnMouseUp(state);
                }
            });
        });

        panel.OnPointerExitAsObservable()
        .Subscribe((e) =>
        {
            if (this.OnMouseOut != null)
            {
                this.OnMouseOut(this);
            }
        });
    }

    public void SetData(Quest quest)
    {
        this.quest = quest;
        gold.text = quest.reward.gold.ToString();
        goldGroup.SetActive(quest.reward.gold > 0);

        exp.text = quest.reward.exp.ToString();
        expGroup.SetActive(quest.reward.exp > 0);

        // The level requirement turns red when the player's level is too low. For complete quests,
        // the Complete label further down overwrites both the color and the text.
        questLevel.color = (quest.isLevelPrereqMet) ?
            brownTextColor :
            redTextColor;
        questLevel.text = quest.prereq.level.ToString();

        // Completed quests hide their reward group.
        rewardGroup.SetActive(!quest.isComplete);

        // Pooled rows get SetData again on each rebuild. Killing the pulse tween and restoring the
        // scale stops tweens from stacking and stops a row from keeping a mid-pulse size.
        notice.transform.DOKill();
        notice.transform.localScale = Vector3.one;
        // Every refresh clears the selection highlight.
        SetSelected(false);

        if (quest.isComplete)
        {
            notice.sprite = this.completedSprite;
            title.text = quest.title.ToString();
            questLevel.color = greenTextColor;
            questLevel.text = LocalizationManager.instance.GetString(StringKey.GNR_COMPLETE);
            this.button.interactable = false;
        }
        else
        {
            notice.sprite = (quest.isLevelPrereqMet) ?
                this.availableSprite :
                this.lockedSprite;
            title.text = quest.title.ToString();

            this.button.interactable = true;

            if (!quest.isComplete)
            {
                // Incomplete quests pulse the notice between scale 1 and 1.05, half a second each
                // way. It loops forever (-1, Yoyo) until the next DOKill.
                notice.transform.DOScale(1.05f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
        }        

        // The overlay covers the same rows the click guard rejects: locked or complete.
        overlay.gameObject.SetActive(!quest.isUnlocked || quest.isComplete);            
    }

    public void SetSelected(bool selected)
    {
        // A selected row gets a bright yellow-orange underlay; otherwise it gets a pale beige one.
        this.underlay.color = selected ?
            new Color32(255, 199, 0, 255) :
            new Color32(235, 211, 156, 255);
    }

    /// <summary>
    /// TownPanel sums the y of this sizeDelta to measure the list's content height.
    /// </summary>
    public Vector2 GetSizeDelta()
    {        
        return GetComponent<RectTransform>().sizeDelta;
    }
}

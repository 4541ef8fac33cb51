using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using TMPro;

/// <summary>
/// Runs the town's quest board. SetData rebuilds the list from a town's quest ids using pooled
/// QuestListItem2 rows and skips locked quests. UpdatePanel then switches between the list and a
/// background message. During a side quest, the list is hidden and the abandon prompt and button
/// show. With no unlocked quests, a completed-quests message shows instead. Otherwise, the scroll
/// view moves so the last available quest sits near the top. Closing, abandoning and quest
/// selection are published to the game stream.
/// </summary>
public class TownPanel : MonoBehaviour
{
    public ScrollRect scrollRect;
    public RectTransform contentTransform;

    [SerializeField]
    private GameObject backgroundLayout;

    [SerializeField]
    private TextMeshProUGUI backgroundText;

    [SerializeField]
    private TextMeshProUGUI backgroundTextParagraph;

    [SerializeField]
    private Button backgroundButton;

    [SerializeField]
    private GameObject foregroundLayout;

    [SerializeField]
    private GameObject questList;

    [SerializeField]
    private GameObject questListItemPrefab;

    [SerializeField]
    private float scrollOffset = 25;

    public Image closeAction;

    private ObjectPool questListItemPool;
    /// <summary>
    /// Rows currently shown, in the town's quest id order. SetData rebuilds it, and UpdatePanel and
    /// ScrollToNextQuest read it.
    /// </summary>
    private List<QuestListItem2> listItems = new List<QuestListItem2>();
    private int selectionIndex = -1;

    void Awake()
    {
        // Eight rows are made up front, and the pool may grow. The press handlers are hooked in
        // OnCreate, not in SetData, so rebuilding the list doesn't add them again.
        this.questListItemPool = ObjectPool.Create(this.questListItemPrefab, new ObjectPool.Settings
        {
            initialSize = 8,
            canGrow = true,
            OnCreate = (obj) =>
            {
                // Passing false keeps the prefab's local layout values when the row is parented
                // under the content.
                obj.transform.SetParent(contentTransform, false);
                obj.SetActive(false);

                var item = obj.GetComponent<QuestListItem2>();
                // A press highlights the row and the release clears it.
                item.OnMouseDown += OnMouseDown;
                item.OnMouseUp += OnMouseUp;
            },
            IsActive = (obj) => obj.activeSelf,
            OnReset = (obj) => obj.SetActive(false)
        });
    }

    void Start()
    {
        var stream = Game.gameStream;

        closeAction.OnPointerClickAsObservable().Subscribe(_ =>
        {
            stream.Publish(new PlayerAction
            {
                type = PlayerAction.ActionType.UI_CLOSE
            });
        });

        // The panel redraws whenever the side-quest flag changes. AddTo ties this subscription to
        // the object's lifetime.
        Game.instance.gameData.player.quest.isOnSideQuest.Subscribe(isOnSideQuest =>
        {
            UpdatePanel(isOnSideQuest);
        }).AddTo(this);

        backgroundButton.OnClickAsObservable().Subscribe(_ =>
        {
            AbandonQuest();
        });

        stream
            .EventsOfType<SystemEvent>()
            .Where(e => e.type == SystemEvent.EventType.CONFIRMATION_WINDOW_OPENED)
            .Subscribe(e =>
            {
                // Opening a confirmation window restores the abandon button to normal scale;
                // closing one does the same.
                backgroundButton.gameObject.transform.localScale = Vector3.one;
            }).AddTo(this);

        stream
            .EventsOfType<SystemEvent>()
            .Where(e => e.type == SystemEvent.EventType.CONFIRMATION_WINDOW_CLOSED)
            .Subscribe(e =>
            {
                backgroundButton.gameObject.transform.localScale = Vector3.one;
            }).AddTo(this);
    }

    public void SetData(StaticTownData data)
    {
        // The row list is emptied and the view scrolled to the top before repopulating.
        listItems.Clear();        
        contentTransform.anchoredPosition = Vector2.zero;

        // The pool is reset so its rows can be handed out again; OnReset deactivates them.
        questListItemPool.Reset();
        for (var i = 0; i < data.questIds.Length; i += 1)
        {
            string questId = data.questIds[i];
            Quest quest = Game.instance.questManager.GetQuest(questId);
            // Locked quests get no row, so listItems holds only unlocked quests.
            if (!quest.isUnlocked)
            {
                continue;
            }

            GameObject obj = questListItemPool.Get();
            obj.SetActive(true);

            var item = obj.GetComponent<QuestListItem2>();
            item.SetData(quest);

            listItems.Add(item);
        }

        // The current flag is read directly, so the panel is right without waiting for the
        // subscription to fire.
        bool isOnSideQuest = Game.instance.gameData.player.quest.isOnSideQuest.Value;

        UpdatePanel(isOnSideQuest);
    }

    private void UpdatePanel(bool isOnSideQuest)
    {
        // The abandon texts are set first as the default; the no-quests branch below overwrites
        // them.
        backgroundText.text = LocalizationManager.instance.GetString(StringKey.QST_ABANDON_QUEST);
        backgroundTextParagraph.text = LocalizationManager.instance.GetString(StringKey.QST_ABANDON_QUEST_NOTICE);
        foregroundLayout.SetActive(!isOnSideQuest);
        backgroundLayout.SetActive(isOnSideQuest);
        questList.SetActive(!isOnSideQuest);
        backgroundButton.gameObject.SetActive(isOnSideQuest);

        if (isOnSideQuest)
        {
            return;
        }

        // With no unlocked quests in this town, the background layout shows the all-completed
        // message instead, with the abandon button hidden.
        if (listItems.Count == 0)
        {
            backgroundText.text = LocalizationManager.instance.GetString(StringKey.QST_QUESTS_COMPLETED);
            backgroundTextParagraph.text = LocalizationManager.instance.GetString(StringKey.QST_QUESTS_COMPLETED_NOTICE);

            foregroundLayout.SetActive(false);
            backgroundLayout.SetActive(true);
            questList.SetActive(false);
            backgroundButton.gameObject.SetActive(false);
        }
        else
        {
            ScrollToNextQuest();
        }
    }

    private void AbandonQuest() {
        Game.gameStream.Publish(new TownAction
        {
            type = TownAction.ActionType.ABANDON_QUEST,
        });
    }

    private void OnMouseDown(QuestListItem2 item) {
        item.SetSelected(true);
    }

    private void OnMouseUp(QuestListItem2 item) {
        item.SetSelected(false);
    }

    private void ScrollToNextQuest()
    {
        // A forced layout pass makes each row's sizeDelta current before the heights are summed.
        Canvas.ForceUpdateCanvases();

        float contentHeight = 0;
        float nextQuestHeight = 0;

        // Offsets accumulate row heights. nextQuestHeight ends as the top offset of the last row
        // that is unlocked and not complete, or 0 if there is none.
        for (var i = 0; i < listItems.Count; i += 1)
        {
            QuestListItem2 item = listItems[i];
            if (item.quest.isUnlocked && !item.quest.isComplete)
            {
                nextQuestHeight = contentHeight;
            }
            
            contentHeight += item.GetSizeDelta().y;
        }

        float viewportHeight = scrollRect.viewport.rect.height - scrollRect.viewport.sizeDelta.y;

        // The view scrolls only when the content overflows the viewport and the target row is at
        // least scrollOffset down; otherwise it stays at the top.
        if (contentHeight > viewportHeight && nextQuestHeight >= scrollOffset)
        {
            // Prevent scrolling past the end of the content
            if ((contentHeight - viewportHeight) < nextQuestHeight)
            {
                // Clamp to the end of the content. For example, content 600 and viewport 400 allow
                // at most 200, so a target at 500 scrolls to 200.
                scrollRect.content.anchoredPosition = new Vector2(
                    scrollRect.content.anchoredPosition.x,
                    contentHeight - viewportHeight
                );
            }
            else
            {
                // This leaves scrollOffset of space above the target row. With the default of 25,
                // a target at 150 scrolls to 125.
                scrollRect.content.anchoredPosition = new Vector2(
                    scrollRect.content.anchoredPosition.x,
                    nextQuestHeight - scrollOffset
                );
            }
        }
        else
        {
            // This case covers content that fits the viewport, or a target row within scrollOffset
            // of the top, such as the first row.
            scrollRect.content.anchoredPosition = new Vector2(
                scrollRect.content.anchoredPosition.x,
                0
            );
        }
    }
}

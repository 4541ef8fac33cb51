/*
 * Shows a reward banner with a title and up to three amounts. Clicking its button publishes UI_YES
 * on the game stream.
 */
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class RewardPanel : MonoBehaviour
{
    [SerializeField]
    private Image bannerIcon;

    [SerializeField]
    private TextMeshProUGUI title;

    [SerializeField]
    private List<IconText> iconTexts;

    [SerializeField]
    private Button button;

    private Sprite[] icons;

    void Awake()
    {
        // This order matches the amounts in SetData: gold first, then the attack icon for
        // experience, then gems. The two arrays are paired by index.
        icons = new Sprite[] {
      SpriteLoader.Get("Sprites/ui", "UI_iconGold"),
      SpriteLoader.Get("Sprites/ui", "UI_iconAttack"),
      SpriteLoader.Get("Sprites/ui", "UI_iconGem")
    };
    }

    void Start()
    {
        button.OnClickAsObservable().Subscribe((_) =>
        {
            Game.gameStream.Publish(new PlayerAction
            {
                type = PlayerAction.ActionType.UI_YES
            });
        });
    }

    public void SetBannerIcon(Sprite icon)
    {
        this.bannerIcon.sprite = icon;
    }

    public void SetTitle(string title)
    {
        this.title.text = title;
    }

    public void SetData(int gold, int exp, int gem)
    {
        int[] amounts = new int[] { gold, exp, gem };

        // The loop always runs three times, so iconTexts needs at least three entries, matched to
        // icons and amounts by position.
        for (int i = 0; i < 3; i += 1)
        {
            IconText iconText = iconTexts[i];
            // An amount of zero or less hides its entry; its icon and text are still set.
            iconText.gameObject.SetActive(amounts[i] > 0);
            iconText.Set(icons[i], amounts[i].ToString());
        }
    }
}

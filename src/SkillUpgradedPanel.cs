/*
 * Announces a skill upgrade. SetData shows the skill's name and icon and bobs an arrow. It also
 * animates the level label from the previous level to the new one, shifting the color from brown
 * to green. Any left mouse press while the panel updates publishes UI_NEXT on the game stream.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SkillUpgradedPanel : MonoBehaviour
{
    [SerializeField]
    private Image panel;

    [SerializeField]
    private Image icon;

    [FormerlySerializedAs("name")]
    [SerializeField]
    private TextMeshProUGUI skillName;

    [SerializeField]
    private TextMeshProUGUI level;

    [SerializeField]
    private Image arrow;

    [SerializeField]
    private TextMeshProUGUI hint;

    private string equipSkillHintText;

    private Vector2 cachedArrowPosition;

    void Awake()
    {
        equipSkillHintText = LocalizationManager.instance.GetString(StringKey.GNR_EQUIP_SKILL_HINT);

        // The arrow's starting position is cached so each SetData can restore it before restarting
        // the bob.
        cachedArrowPosition = arrow.rectTransform.anchoredPosition;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Game.gameStream.Publish(new PlayerAction
            {
                type = PlayerAction.ActionType.UI_NEXT,
            });
        }
    }

    public void SetData(Skill skill)
    {
        // Killing the old tween and restoring the cached position stops repeated calls from
        // stacking loops or drifting.
        arrow.rectTransform.DOKill();
        arrow.rectTransform.anchoredPosition = cachedArrowPosition;
        // The arrow bobs between its start and local Y -15, 0.2 seconds each way, forever.
        arrow.rectTransform.DOLocalMoveY(-15, 0.2f).SetLoops(-1, LoopType.Yoyo);

        skillName.text = skill.data.name.ToString();
        icon.sprite = Game.instance.skillManager.GetSkillIcon(skill.data.skillId);

        Color fromColor = Game.instance.staticGameData.values.typography.brownTextColor;
        Color toColor = Game.instance.staticGameData.values.typography.mediumGreenTextColor;

        // The label starts at the previous level, for example 2 for a skill now at level 3.
        // AnimateText is then given the new level and the brown and green colors.
        level.text = (skill.level - 1).ToString();

        AnimationUtils.AnimateText(ref level, skill.level, 0.5f, 0.5f, fromColor, toColor);
    }
}

/*
 * Shows one skill's icon and rage cost, greyed when the player's current mana is below that cost.
 * The mana subscription re-tints the icon on every mana change once a skill is set, and SetSkill
 * with null hides the orb.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using UniRx;

public class SkillOrb3 : MonoBehaviour {
    [SerializeField]
    private SpriteRenderer skillSprite = null;

    [SerializeField]
    private SpriteRenderer ringSprite = null;

    [SerializeField]
    private TextMeshPro costText = null;

    Color enabledColor = Color.white;
    /// <summary>
    /// Dimmed tint with each colour channel at 0.4, fully opaque.
    /// </summary>
    Color disabledColor = new Color(0.4f, 0.4f, 0.4f, 1f);

    private Skill skill = null;

    void Start() {
        Game.instance.gameData.player.combat.currentMana.Subscribe(v => {
            if(skill != null) {
                if(HasEnoughResource())
                    skillSprite.color = enabledColor;
                else
                    skillSprite.color = disabledColor;
            }
        }).AddTo(this);
    }
    
	public void SetSkill(Skill skill) {
        this.skill = skill;

        if(skill == null) {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(true);

        skillSprite.sprite = Game.instance.skillManager.GetSkillIcon(skill.data.iconId);
        if(HasEnoughResource())
            skillSprite.color = enabledColor;
        else
            skillSprite.color = disabledColor;
        costText.text = skill.data.rageCost.ToString();
    }

    public void SetSelected(bool selected) {
        // The selection ring never shows on an empty orb.
        ringSprite.gameObject.SetActive( skill == null ? false : selected);
    }

    /// <summary>
    /// Compares current mana with the skill's rage cost; callers check skill for null first.
    /// </summary>
    private bool HasEnoughResource() {
        return Game.instance.gameData.player.combat.currentMana.Value >= skill.data.rageCost;
    }
}

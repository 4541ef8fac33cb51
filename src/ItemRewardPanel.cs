/*
 * Shows an equipment reward: its sprite, name, level and four stat badges for defense, health,
 * attack and magic, each from Formula.GetStatValue with the stat, a shared multiplier and a level.
 * When the level equals prevLevel the values are shown plainly in brown. Otherwise the badges and
 * the level label start at the previous level's values and animate to the current ones. Left
 * clicks publish UI_NEXT.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ItemRewardPanel : MonoBehaviour
{
	#region Serialized Fields

	[SerializeField]
  private TextMeshProUGUI itemName;
  [SerializeField]
  private Image itemImage;
  [SerializeField]
  private TextMeshProUGUI itemLevel;
  [SerializeField]
  private Image panel;
  [SerializeField]
  private Image arrow;
  [SerializeField]
  private List<IconText> iconTexts;

  #endregion

  /// <summary>
  /// Order matches the badge arrays and the iconTexts indexes: defense, health, attack, magic;
  /// iconTexts needs at least four entries.
  /// </summary>
  private Sprite[] icons;
  private Equipment equipment;

  /// <summary>
  /// Read once in Awake and used for every stat value.
  /// </summary>
  private float equipmentStatMultiplier;

  [SerializeField]
  private TextMeshProUGUI hint;

  private void Awake()
	{
    icons = new Sprite[]
    {
      SpriteLoader.Get("Sprites/ui", "UI_statDef"),
      SpriteLoader.Get("Sprites/ui", "UI_statHeart"),
      SpriteLoader.Get("Sprites/ui", "UI_statDamage"),

      SpriteLoader.Get("Sprites/ui", "UI_statMagic"),
    };

    equipmentStatMultiplier = Game.instance.staticGameData.values.playerStats.equipmentStatMultiplier;
  }

	private void Start()
  {
		// The arrow bobs in an endless loop started here; nothing in this panel stops it.
		arrow.rectTransform.DOLocalMoveY(-15, 0.2f).SetLoops(-1, LoopType.Yoyo);
	}

  private void Update()
  {
    if (Input.GetMouseButtonDown(0))
    {
      Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_NEXT });
    }
  }

  #region Public Methods

  public void SetData(Equipment equipment)
  {
    // Equal levels mean a plain display; for prevLevel 2 and level 3 the badges instead start at
    // level-2 values and move to level-3 values.
    if (equipment.level.Value == equipment.prevLevel)
    {
      var data = equipment.staticData;

      itemImage.sprite = SpriteLoader.Get("Sprites/player",data.GetFirstSpriteName());
      itemName.text = data.name;

      itemImage.SetAlpha(0f);
      itemImage.DOFade(1f, 0.5f);
      itemName.alpha = 0f;
      itemName.DOFade(1f, 0.5f);

      int[] badges = new int[] {
        Formula.GetStatValue(data.stats.defense, equipmentStatMultiplier, equipment.level.Value),
        Formula.GetStatValue(data.stats.health, equipmentStatMultiplier, equipment.level.Value),
        Formula.GetStatValue(data.stats.attack, equipmentStatMultiplier, equipment.level.Value),
        Formula.GetStatValue(data.stats.magic, equipmentStatMultiplier, equipment.level.Value)
      };

      var brownColor = Game.instance.staticGameData.values.typography.brownTextColor;
      itemLevel.color = brownColor;
      itemLevel.text = equipment.level.Value.ToString();

      for(int i = 0; i < 4; i++)
			{
        var badge = iconTexts[i];
        // A badge whose value at the current level is zero is hidden.
        badge.gameObject.SetActive(badges[i] != 0);
        badge.SetIcon(icons[i]);
        badge.SetTextColor(brownColor);
        badge.SetText(badges[i].ToString());
      }
    }
    else
		{
      var data = equipment.staticData;

      itemImage.sprite = SpriteLoader.Get("Sprites/player", data.GetFirstSpriteName());
      itemName.text = data.name;

      itemImage.SetAlpha(0f);
      itemImage.DOFade(1f, 0.5f);
      itemName.alpha = 0f;
      itemName.DOFade(1f, 0.5f);

      int[] prevBadges = new int[] {
        Formula.GetStatValue(data.stats.defense, equipmentStatMultiplier, equipment.prevLevel),
        Formula.GetStatValue(data.stats.health, equipmentStatMultiplier, equipment.prevLevel),
        Formula.GetStatValue(data.stats.attack, equipmentStatMultiplier, equipment.prevLevel),
        Formula.GetStatValue(data.stats.magic, equipmentStatMultiplier, equipment.prevLevel)
      };

      int[] badges = new int[] {
        Formula.GetStatValue(data.stats.defense, equipmentStatMultiplier, equipment.level.Value),
        Formula.GetStatValue(data.stats.health, equipmentStatMultiplier, equipment.level.Value),
        Formula.GetStatValue(data.stats.attack, equipmentStatMultiplier, equipment.level.Value),
        Formula.GetStatValue(data.stats.magic, equipmentStatMultiplier, equipment.level.Value)
      };

      var brownColor = Game.instance.staticGameData.values.typography.brownTextColor;
      var greenColor = Game.instance.staticGameData.values.typography.mediumGreenTextColor;
      var redColor = Game.instance.staticGameData.values.typography.redTextColor;

      for (int i = 0; i < 4; i++)
      {
        var badge = iconTexts[i];
        // Visibility follows the current-level value even when the previous one was nonzero.
        badge.gameObject.SetActive(badges[i] != 0);
        badge.SetIcon(icons[i]);
        // The badge first shows the previous value, then SetTextAnimated moves it to the current
        // one with brown and either green (zero or more) or red (below zero).
        badge.SetText(prevBadges[i].ToString());
        badge.SetTextAnimated(badges[i].ToString(), 
          0.5f, 
          brownColor,
          (badges[i] < 0) ? redColor : greenColor);
      }

      // The label starts at prevLevel and AnimationUtils.AnimateText takes it to the current level
      // using brown and green.
      itemLevel.text = equipment.prevLevel.ToString();
      AnimationUtils.AnimateText<int>(ref itemLevel, equipment.level.Value, 0.5f, 0.5f,
        brownColor, greenColor);
    }
  }

  #endregion
}

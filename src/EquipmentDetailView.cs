/*
 * Shows how a selected piece of equipment would change health, attack, defense and magic compared
 * with whatever is equipped in the same part slot, as green plus or red minus labels. Awake fixes
 * the label order and colors, Start keeps the lives counter bound to livesLeft, and SetData is
 * called for each selection.
 */
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using CatQuest.GameInstance;

public class EquipmentDetailView : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI hp;
    [SerializeField] private TextMeshProUGUI atk;
    [SerializeField] private TextMeshProUGUI def;
    [SerializeField] private TextMeshProUGUI mag;
    private Color textColorPos;
    private Color textColorNeg;
    private TextMeshProUGUI[] texts;

    [SerializeField] private CanvasGroup nineLivesGroup;
    [SerializeField] private TextMeshProUGUI lifeCounter;

    void Awake()
    {
        // This order matches indices 0 to 3 of calculatedStats in SetData.
        texts = new TextMeshProUGUI[] { hp, atk, def, mag };

        textColorPos = Game.instance.staticGameData.values.typography.mediumGreenTextColor;
        textColorNeg = Game.instance.staticGameData.values.typography.redTextColor;
    }

    void Start()
    {
        Game.instance.gameData.mew.livesLeft.Subscribe(v => lifeCounter.text = v.ToString()).AddTo(this);
    }

    public void SetData(Equipment selectedEquip)
    {
        // The lives group is visible only while the NineLives modifier is active. It is set before
        // the null check, so it also applies when nothing is selected.
        nineLivesGroup.alpha = MewGameManager.Instance.IsModifierActive(MewGameModifiers.NineLives)
            ? 1
            : 0;
        
        if (selectedEquip == null)
        {
            for (int i = 0; i < 4; i++)
            {
                texts[i].gameObject.SetActive(false);
            }
            return;
        }

        int[] calculatedStats = new int[4];
        int[] equippedIndices = Game.instance.gameData.player.equipment.equipped;
        // The equipped array is indexed by part type, and -1 marks an empty slot.
        int equippedIdx = equippedIndices[(int)selectedEquip.staticData.partType];
        if (equippedIdx != -1) // Compare
        {
            var equippedItem = Game.instance.equipmentManager.GetEquipment(equippedIdx);

            // For example, a selected attack of 7 against an equipped 4 gives +3 in green, and
            // against an equipped 9 it gives -2 in red.
            calculatedStats[0] = selectedEquip.health - equippedItem.health;
            calculatedStats[1] = selectedEquip.attack - equippedItem.attack;
            calculatedStats[2] = selectedEquip.defense - equippedItem.defense;
            calculatedStats[3] = selectedEquip.magic - equippedItem.magic;
        }
        else // Nothing equipped for this part
        {
            calculatedStats[0] = selectedEquip.health;
            calculatedStats[1] = selectedEquip.attack;
            calculatedStats[2] = selectedEquip.defense;
            calculatedStats[3] = selectedEquip.magic;                      
        }
        
        for (int i = 0; i < 4; i++)
        {
            int statDiff = calculatedStats[i];
            var tmp = texts[i];
                
            // Labels whose difference is zero are hidden, so only the stats that change are shown.
            // For negative values the number already carries its minus sign.
            tmp.gameObject.SetActive(statDiff != 0);

            if (statDiff > 0)
            {
                tmp.color = textColorPos;
                tmp.text = string.Format("+{0}", statDiff);
            }
            else if (statDiff < 0)
            {
                tmp.color = textColorNeg;
                tmp.text = string.Format("{0}", statDiff);
            }
        }
    }
}

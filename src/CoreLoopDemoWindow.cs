/*
 * Runs a turn-based demo battle in which the cat fights a series of generated enemies in waves,
 * while the window keeps HP, XP, level, wave and stat-point labels up to date. Initialize wires
 * the buttons and finds the cat's controller. The dungeon button either starts
 * StartBattleCoroutine from NotStarted or sets m_Exiting during Battle. The battle coroutine
 * spawns each enemy through CreateNextEnemyCoroutine, alternates enemy and cat attacks, and
 * advances the wave on each kill. It ends through EndBattleCoroutine when the cat dies or an exit
 * was requested. m_State, m_Exiting and m_BattleCoroutine are shared by the click handler and the
 * coroutines, and EndBattleCoroutine resets them together.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CoreLoopDemoWindow : CatQuest.UI.Window
{
    /// <summary>
    /// OnClickDungeonButton switches on this value: NotStarted starts a run and Battle requests an
    /// exit.
    /// </summary>
    public enum State
    {
        NotStarted = 0,
        Battle,

        Max
    }

    [SerializeField] private Button m_DungeonButton = null;
    [SerializeField] private Text m_DungeonButtonText = null;
    [SerializeField] private Text m_StatusText = null;
    [SerializeField] private Text m_PointsText = null;

    [SerializeField] private Text m_LevelText = null;
    [SerializeField] private Text m_HpText = null;
    [SerializeField] private Text m_DmgText = null;
    [SerializeField] private Button m_AddHpButton = null;
    [SerializeField] private Button m_AddDmgButton = null;

    [SerializeField] private Text m_WaveText = null;
    /// <summary>
    /// 2 items, 0 = player text, 1 = enemy text
    /// </summary>
    [SerializeField] private Text[] m_CharHpTexts = new Text[2];
    [SerializeField] private Image m_XpProgressBar = null;
    [SerializeField] private Text m_XpProgressText = null;
    [SerializeField] private Text m_MaxWaveText = null;

    /// <summary>
    /// Each new enemy is derived from m_PrevEnemyData, so enemy stats climb by one per wave until
    /// EndBattleCoroutine resets both fields to default.
    /// </summary>
    private Persistent.EnemyData m_CurrEnemyData = default;
    private Persistent.EnemyData m_PrevEnemyData = default;

    private CatEntity m_CatEntity = null;
    private EnemyEntity m_EnemyEntity = null;
    /// <summary>
    /// Index 0 is the cat's controller, found once in Initialize. Index 1 is the enemy controller,
    /// spawned for each wave and destroyed between waves.
    /// </summary>
    private CharController[] m_CharControllers = new CharController[2];
    /// <summary>
    /// The battle loop reads this flag only at the end of a full round, so an exit request waits
    /// for the current exchange to finish.
    /// </summary>
    private bool m_Exiting = false;

    private Game m_Game = null;
    private Text m_DamageTextPrefab = null;
    private int m_Wave = 1;
    private State m_State = State.NotStarted;
    private Coroutine m_BattleCoroutine = null;
    /// <summary>
    /// m_Wave goes back to 1 on every exit, while m_MaxWave keeps the highest wave reached for the
    /// lifetime of this window.
    /// </summary>
    private int m_MaxWave = 0;    

    public override void Initialize(Game game)
    {
        m_Game = game;
        m_DamageTextPrefab = Resources.Load<Text>("Prefabs/UI/DamageFeedbackText");
        m_CatEntity = new CatEntity();

        // Both HP labels start at 10/10. The cat's label is overwritten by RefreshCharHpTexts once
        // the controller is found, and the enemy's label stays hidden until an enemy exists.
        m_CharHpTexts[0].text = string.Format("Hp: {0}/{1}", 10, 10);
        m_CharHpTexts[1].text = string.Format("Hp: {0}/{1}", 10, 10);

        m_MaxWave = m_Wave = 1;

        RefreshStats();
        m_StatusText.text = string.Empty;
        m_CharHpTexts[1].gameObject.SetActive(false);

        // The index picks the stat in HandleClickAddStat: 0 for HP, 1 for damage.
        m_AddHpButton.onClick.AddListener(() => { HandleClickAddStat(0); });
        m_AddDmgButton.onClick.AddListener(() => { HandleClickAddStat(1); });

        var playerTransform = m_Game.transform.Find("Cat");
        if (playerTransform)
        {
            m_CharControllers[0] = playerTransform.GetComponent<CharController>();
        }

        // Without a CharController on the "Cat" child, Initialize returns before the dungeon
        // button is wired, so no battle can start, although the stat buttons stay wired.
        if (null == m_CharControllers[0])
        {
            Debug.LogWarning("Can't start battle, char controller is missing.");
            return;
        }

        RefreshCharHpTexts();

        m_DungeonButtonText.text = "Start\nDungeon";
        m_DungeonButton.onClick.AddListener(() => { OnClickDungeonButton(); });
    }

    private void HandleClickAddStat(int index)
    {
        if (null == m_CatEntity)
            return;

        switch(index)
        {
            case 0:
                m_CatEntity.AddHp(1);
                // Outside a run, HP is also refilled after the increase so the next battle starts
                // at full health. During a battle, current HP is left to the fight.
                if (State.NotStarted == m_State)
                    m_CatEntity.RestoreHp();
                RefreshCharHpTexts();
                break;
            case 1:
                m_CatEntity.AddPDmg(1);
                break;
            default: break;
        }

        // RefreshStats hides both stat buttons again once extraStatPoints reaches zero or below.
        RefreshStats();
    }

    private void RefreshStats()
    {
        m_WaveText.text = "Wave: " + m_Wave;
        m_MaxWaveText.text = "Max Wave: " + m_MaxWave;

        if (null == m_CatEntity)
            return;

        m_LevelText.text = "Lv: " + m_CatEntity.data.stats.level;
        m_HpText.text = "Hp: " + m_CatEntity.data.stats.maxhp;
        m_DmgText.text = "Dmg: " + m_CatEntity.data.stats.pdmg;
        m_PointsText.text = "Points: " + m_CatEntity.extraStatPoints;

        int catXp = m_CatEntity.data.stats.xp;
        int levelXp = m_CatEntity.currentLevelData.nextXp;
        // The XP bar fills in proportion to progress; for example, 3 XP with nextXp 10 fills it to
        // 0.3.
        m_XpProgressBar.fillAmount = (float)catXp / (float)levelXp;
        m_XpProgressText.text = catXp + "/" + levelXp;

        // The buttons are only hidden here. StartBattleCoroutine shows them again on a level-up.
        if (0 >= m_CatEntity.extraStatPoints)
            SetAddStatPointsEnabled(false);
    }

    private void RefreshCharHpTexts()
    {
        // The null checks let this run before any enemy exists. After an exit the enemy label
        // keeps its last value but is hidden by DestroyEnemyController.
        if (null != m_CatEntity)
            m_CharHpTexts[0].text = "Hp: " + m_CatEntity.data.stats.hp + "/" + m_CatEntity.data.stats.maxhp;

        if (null != m_EnemyEntity)
            m_CharHpTexts[1].text = "Hp: " + m_EnemyEntity.data.stats.hp + "/" + m_EnemyEntity.data.stats.maxhp;
    }    

    public void OnClickDungeonButton()
    {
        switch(m_State)
        {
            case State.NotStarted:
                {
                    // Was already clicked, so ignore
                    if (null != m_BattleCoroutine)
                        return;

                    // StartBattleCoroutine sets m_State to Battle before its first yield, so a
                    // second click during dungeon entry lands in the Battle case instead of
                    // starting a second run.
                    m_BattleCoroutine = StartCoroutine(StartBattleCoroutine());
                }
                break;
            case State.Battle:
                m_Exiting = true;
                break;
            default: break;
        }
    }



    /// <summary>
    /// The previous enemy's data is copied, then level, xp, hp and pdmg are each raised by one,
    /// maxhp is set to the new hp, and the result is stored back as the previous data. From a
    /// reset, wave 1 gives an enemy with every one of these values at 1, and wave 3 gives 3.
    /// </summary>
    private void GetNextEnemyData(ref Persistent.EnemyData data)
    {
        data = m_PrevEnemyData;

        data.stats.level++;
        data.stats.xp++;
        data.stats.hp++;
        data.stats.pdmg++;

        data.stats.maxhp = data.stats.hp;

        m_PrevEnemyData = data;
    }

    /// <summary>
    /// This can be called when no enemy exists, and it always hides the enemy HP label.
    /// </summary>
    private void DestroyEnemyController()
    {
        if (null != m_CharControllers[1])
        {
            Destroy(m_CharControllers[1].gameObject);
            m_CharControllers[1] = null;
        }

        m_CharHpTexts[1].gameObject.SetActive(false);
    }

    /// <summary>
    /// The world position becomes screen coordinates through the world camera, and
    /// InstantiateElement then maps them onto the canvas. The label rises 20 units over 1.5 s and,
    /// after a 0.5 s delay, fades out over 1 s, so both tweens finish at 1.5 s, when the label is
    /// destroyed.
    /// </summary>
    private void CreateDamageText(Vector3 worldPosition, int amount)
    {
        var screenPosition = m_Game.worldCamera.WorldToScreenPoint(worldPosition);
        var label = m_Game.guiSystem.InstantiateElement(m_DamageTextPrefab, screenPosition);
        label.text = "-" + amount;
        label.rectTransform.DOAnchorPosY(label.rectTransform.anchoredPosition.y + 20, 1.5f);
        label.DOFade(0, 1).SetDelay(0.5f).OnComplete(() => { Destroy(label.gameObject); });
    }

    private void SetAddStatPointsEnabled(bool value)
    {
        m_AddHpButton.gameObject.SetActive(value);
        m_AddDmgButton.gameObject.SetActive(value);
    }

    private IEnumerator CreateNextEnemyCoroutine()
    {
        DestroyEnemyController();

        Debug.Log("Creating next enemy..");
        GetNextEnemyData(ref m_CurrEnemyData);

        // The entity is created before the prefab loads, so the HP texts have values as soon as
        // the label is shown.
        m_EnemyEntity = new EnemyEntity();
        m_EnemyEntity.Initialize(m_CurrEnemyData);

        var request = Resources.LoadAsync<CharController>("Prefabs/Entity/Monster");
        yield return request;
        var prefab = request.asset as CharController;
        m_CharControllers[1] = GameObject.Instantiate(prefab);
        m_CharControllers[1].transform.SetParent(m_Game.transform);
        // The controller starts fully transparent so the enemy does not pop in before
        // FadeInCoroutine runs; the caller waits for the whole fade.
        m_CharControllers[1].SetColorAlpha(0f);

        m_CharHpTexts[1].gameObject.SetActive(true);

        RefreshCharHpTexts();

        yield return StartCoroutine(m_CharControllers[1].FadeInCoroutine());

        Debug.Log("Creating next enemy.. DONE.");
    }

    /// <summary>
    /// After a 1.5 s pause, this returns every run field to its starting state while keeping
    /// m_MaxWave. Clearing m_BattleCoroutine lets the next click start a new run, and resetting the
    /// enemy data makes that run begin at first-wave stats.
    /// </summary>
    private IEnumerator EndBattleCoroutine()
    {
        m_StatusText.text = "Exiting Dungeon..";
        yield return new WaitForSeconds(1.5f);

        DestroyEnemyController();
        m_CatEntity.RestoreHp();
        RefreshCharHpTexts();        

        m_Wave = 1;
        RefreshStats();
        m_StatusText.text = string.Empty;

        m_State = State.NotStarted;
        m_DungeonButtonText.text = "Start\nDungeon";
        m_Exiting = false;
        m_BattleCoroutine = null;
        m_CurrEnemyData = m_PrevEnemyData = default;
    }

    private IEnumerator StartBattleCoroutine()
    {
        m_State = State.Battle;
        m_StatusText.text = "Entering Dungeon..";
        m_DungeonButtonText.text = "Exit\nDungeon";
        yield return StartCoroutine(CreateNextEnemyCoroutine());
        yield return new WaitForSeconds(1.5f);

        m_StatusText.text = "Battle..";
        while(true)
        {
            // The enemy strikes first in each round, so the cat can die before it gets to attack.
            yield return StartCoroutine(m_CharControllers[1].AttackCoroutine());

            int damageAmount = m_EnemyEntity.data.stats.pdmg;
            m_CatEntity.TakeDamage(damageAmount);
            RefreshCharHpTexts();
            CreateDamageText(m_CharControllers[0].transform.position + new Vector3(0.1f, 0.1f), damageAmount);            

            // A dead cat ends the run at once, without checking m_Exiting, and EndBattleCoroutine
            // restores its HP.
            if (!m_CatEntity.IsAlive())
                break;

            yield return new WaitForSeconds(1.5f);

            yield return StartCoroutine(m_CharControllers[0].AttackCoroutine());

            damageAmount = m_CatEntity.data.stats.pdmg;
            m_EnemyEntity.TakeDamage(damageAmount);
            RefreshCharHpTexts();
            CreateDamageText(m_CharControllers[1].transform.position + new Vector3(-0.1f, 0.1f), damageAmount);            

            if (!m_EnemyEntity.IsAlive())
            {
                // The XP awarded is the enemy's xp stat, which equals its wave number within a
                // run; for example, the wave 3 enemy gives 3 XP.
                m_CatEntity.AddXp(m_EnemyEntity.data.stats.xp);
                
                if (m_CatEntity.wasLeveledUp)
                {                    
                    // The stat buttons are shown here, and RefreshStats hides them again if no
                    // points are left.
                    SetAddStatPointsEnabled(true);

                    m_StatusText.text = "Level Up!!!";
                    yield return new WaitForSeconds(1f);
                }

                yield return StartCoroutine(m_CharControllers[1].FadeOutCoroutine());

                m_Wave++;
                if(m_MaxWave < m_Wave)
                {
                    m_MaxWave = m_Wave;
                }

                RefreshStats();
                m_StatusText.text = "Next Wave..";

                yield return new WaitForSeconds(1.5f);

                yield return StartCoroutine(CreateNextEnemyCoroutine());

                RefreshCharHpTexts();
                m_StatusText.text = "Battle..";

                yield return new WaitForSeconds(1.5f);
            }
            else
            {
                yield return new WaitForSeconds(1.5f);
            }

            // Because the exit check comes after the kill branch, an exit requested mid-round
            // still waits for the next enemy to spawn and for the following pause.
            if (m_Exiting)
                break;
        }

        yield return StartCoroutine(EndBattleCoroutine());
    }
}

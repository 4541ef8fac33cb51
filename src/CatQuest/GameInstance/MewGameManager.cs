/*
 * Runs the mew game mode, a replay started with a bit-flag set of modifiers. StartMewGame resets
 * the save manager and initialises it for the chosen flags. Start wires listeners on the shared
 * game stream that spend a life per death under NineLives, end the run when lives run out or a
 * questline completes, unlock the mode after a normal-game questline, and keep a real-time play
 * clock. The run's flags, lives, clock and outcome live in Game.instance.gameData.mew, which
 * LateReset clears. The UI helpers map single flags to icons, names, descriptions and an equipment
 * reward.
 */
using CatQuest.Data.Global;
using CatQuest.Data.Json;
using CatQuest.Data.Static;
using CatQuest.EventSystem;
using System;
using UniRx;
using UnityEngine;

namespace CatQuest.GameInstance
{
    public class MewGameManager : MonoBehaviour
    {
        /// <summary>
        /// Indexed by the bit position of a single modifier flag, as computed in GetModifierIcon;
        /// modifierNameKeys and modifierDescKeys use the same order.
        /// </summary>
        [SerializeField]
        private Sprite[] modifierIcons;

        [SerializeField]
        private string[] modifierNameKeys;

        [SerializeField]
        private string[] modifierDescKeys;

        /// <summary>
        /// Clock state: while isTimerStarted is set, the interval in Start writes timePlayed plus
        /// the real seconds elapsed since timeStarted into the saved play time.
        /// </summary>
        private bool isTimerStarted;
        private float timeStarted;
        private float timePlayed;

        /// <summary>
        /// Exposed read-only through RewardItemLevel; the inspector limits it to 1 to 99.
        /// </summary>
        [SerializeField]
        [Range(1, 99)]
        private int rewardItemLevel = 1;

        /// <summary>
        /// Holds no static field of its own; each access reads the mewManager field of
        /// Game.instance.
        /// </summary>
        public static MewGameManager Instance
        {
            get
            {
                return Game.instance.mewManager;
            }
        }

        public int RewardItemLevel
        {
            get
            {
                return rewardItemLevel;
            }
        }

#region MonoBehaviour Methods

        private void Start()
        {
            // DIE handler: runs only when NineLives is active in a running mew game, and only if
            // the player is dead at that moment. It spends one life and forces a progress save so
            // the lower count is stored.
            Game.gameStream.EventsOfType<PlayerEvent>()
                .Where(e => IsModifierActive(MewGameModifiers.NineLives))
                .Where(e => e.type == PlayerEvent.EventType.DIE)
                .Subscribe(e =>
                {
                    // Remove one life
                    if (Game.instance.player.IsDead)
                    {
                        Game.instance.gameData.mew.livesLeft.Value--;
                        Game.gameStream.Publish(new SaveEvent()
                        {
                            type = SaveEvent.EventType.FORCE_PLAYER_PROGRESS
                        });
                    }
                });

            // DIED handler: arms a one-shot listener for the next panel HIDDEN event, so the
            // game-over check waits until a panel closes after the death. With lives at zero or
            // below, it resets player state and ends the run as a failure. Each death arms its own
            // listener.
            Game.gameStream.EventsOfType<PlayerEvent>()
                .Where(e => IsModifierActive(MewGameModifiers.NineLives))
                .Where(e => e.type == PlayerEvent.EventType.DIED)
                .Subscribe(e =>
                {
                    Game.gameStream.EventsOfType<PanelSystemEvent>()
                        .Where(e2 => e2.type == PanelSystemEvent.EventType.HIDDEN)
                        .Take(1)
                        .Subscribe(e2 =>
                        {
                            // If no lives left, show Game Over message
                            if (Game.instance.gameData.mew.livesLeft.Value <= 0)
                            {
                                Game.instance.playerManager.Reset();
                                Game.instance.player.Reset();

                                EndMewGame(false);
                            }
                        });
                });

            // Questline completion ends a mew run as a success. In a normal game it unlocks the
            // mode the first time, showing a two-line notice and calling Game.UnlockMewGame, and
            // does nothing once isUnlocked is already true.
            Game.gameStream.EventsOfType<QuestEvent>()
                .Where(e => e.type == QuestEvent.EventType.QUESTLINE_COMPLETE)
                .Subscribe(e =>
                {
                    if (Game.instance.gameData.mew.isMewGame)
                    {
                        EndMewGame(true);

                    }
                    else
                    {
                        if (!Game.instance.gameData.mew.isUnlocked.Value)
                        {
                            MMessageBlock block = new MMessageBlock()
                            {
                                lines = new LocalizedString[] { new LocalizedString(LocalizationManager.instance.GetString(StringKey.MEW_UNLOCKED)),
                                                        new LocalizedString(LocalizationManager.instance.GetString(StringKey.MEW_MAINMENU_NOTICE)) },
                            };
                            Game.gameStream.Publish(new MessageEvent()
                            {
                                type = MessageEvent.EventType.SHOW_MESSAGE,
                                block = block
                            });

                            Game.instance.gameData.mew.isFirstUnlocked = false;
                            Game.instance.UnlockMewGame();
                        }
                    }
                });

            // Starts the clock each time an overworld scene activates during a mew game. It
            // re-bases on the saved play time so earlier time carries forward instead of
            // restarting from zero.
            Game.gameStream.EventsOfType<SystemEvent>()
                .Where(e => Game.instance.gameData.mew.isMewGame)
                .Where(e => e.type == SystemEvent.EventType.SCENE_ACTIVATED && Game.instance.sceneManager.currentScene.type == SceneType.Overworld)
                .Subscribe(e => 
                {
                    isTimerStarted = true;

                    timeStarted = Time.realtimeSinceStartup;
                    timePlayed = Game.instance.gameData.mew.timePlayed.Value;
                });

            // Ticks once a second on the main thread regardless of Time.timeScale, and because it
            // uses realtimeSinceStartup the stored time keeps advancing even when the time scale
            // is zero. Example: timePlayed 100 and 5.2 s since timeStarted writes 105.2.
            Observable.Interval(System.TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                .Where(e => isTimerStarted)
                .Subscribe(e =>
                {
                    Game.instance.gameData.mew.timePlayed.Value = timePlayed + (Time.realtimeSinceStartup - timeStarted);
                });
        }

#endregion

        /// <summary>
        /// The mew fields are set right after the save manager is re-initialised. With
        /// FurryArmored, level and gear are then overwritten from the normal save file: LevelOne
        /// keeps the fresh level and NakedCat keeps an empty inventory.
        /// </summary>
        public void StartMewGame(MewGameModifiers modifiers)
        {
            Game.instance.saveManager.Reset();
            Game.instance.saveManager.InitMewGame(modifiers);
            Game.instance.gameData.mew.isMewGame = true;
            Game.instance.gameData.mew.modifiers = modifiers;

            // Load old character to retain stats and select gear
            if (IsModifierEnabled(modifiers, MewGameModifiers.FurryArmored))
            {
                // The earlier normal save is read only to copy level and gear. If it fails to
                // load, the save is reset and the run starts as a fresh mew game.
                SaveUtil.Load(SaveManager.SAVE_FILE_NAME, (so) =>
                {
                    // Don't load if Level One
                    if (!IsModifierEnabled(modifiers, MewGameModifiers.LevelOne))
                    {
                        Game.instance.gameData.player.progression.level.Value = so.level;
                    }

                    // Every part is unequipped and the obtained list cleared before copying, so
                    // nothing from the fresh mew save survives beside the copied gear, and under
                    // NakedCat the cat starts with nothing.
                    for (int i = 0; i < EquipmentManager.PART_COUNT; i++)
                    {
                        Game.instance.equipmentManager.UnEquip((EquipData.PartType)i);
                    }

                    Game.instance.gameData.player.equipment.obtained.Clear();

                    // Don't load if Naked Cat
                    if (!IsModifierEnabled(modifiers, MewGameModifiers.NakedCat))
                    {
                        // Retain equipment
                        foreach (var item in so.equipmentObtained)
                        {
                            // Each copied item keeps its saved id and level and is stored under
                            // its id.
                            Equipment equip = new Equipment(item.id, item.level);

                            Game.instance.gameData.player.equipment.obtained.Add(item.id, equip);
                        }

                        // Retain equipped
                        for (int i = 0; i < so.equipmentEquipped.Length; i++)
                        {
                            // The equipped array is indexed by part type; -1 marks an empty slot,
                            // which stays unequipped.
                            int equip = so.equipmentEquipped[i];
                            if (equip != -1)
                            {
                                Game.instance.equipmentManager.Equip(equip, (EquipData.PartType)i);
                            }
                        }
                    }

                    // Current health, mana and defence are set to their present maxima once level
                    // and gear are settled.
                    Game.instance.gameData.player.combat.currentHealth.Value = Game.instance.gameData.player.combat.hp.Value;
                    Game.instance.gameData.player.combat.currentMana.Value = Game.instance.gameData.player.combat.maxMana.Value;
                    Game.instance.gameData.player.combat.currentDefence.Value = Game.instance.gameData.player.combat.defence.Value;
                },
                (err) =>
                {
                    Game.instance.saveManager.Reset();
                    Game.instance.saveManager.InitMewGame(modifiers);
                });
            }

            // Initialise lives
            if (IsModifierEnabled(modifiers, MewGameModifiers.NineLives))
            {
                // Lives come from static mew config; the DIE handler counts them down and the
                // game-over check fires at zero or below.
                Game.instance.gameData.mew.livesLeft.Value = Game.instance.staticGameData.values.mewGameConfig.numberOfLives;
            }
        }

        /// <summary>
        /// Stores the outcome, teleports to the mew end subscene and stops the clock; the saved
        /// play time keeps the value from the last one-second tick.
        /// </summary>
        public void EndMewGame(bool success)
        {
            Game.instance.gameData.mew.isComplete.Value = success;

            Game.instance.worldmapManager.EnterSubscene(GardaroConstants.MewGameEnd);
            Game.instance.audioManager.PlayEffect(SoundEffect.Teleport);

            isTimerStarted = false;
        }

        /// <summary>
        /// Returns every mew field and the local clock to idle values, so IsModifierActive reports
        /// false afterwards.
        /// </summary>
        public void LateReset()
        {
            Game.instance.gameData.mew.isMewGame = false;
            Game.instance.gameData.mew.modifiers = MewGameModifiers.None;
            Game.instance.gameData.mew.livesLeft.Value = 0;
            Game.instance.gameData.mew.timePlayed.Value = 0f;
            Game.instance.gameData.mew.isComplete.Value = false;

            isTimerStarted = false;
            timeStarted = 0;
            timePlayed = 0;
        }

        /// <summary>
        /// Checks the stored flags only during a mew game. Every bit of mod must be set, so a
        /// combined mask needs all its flags, and None yields true whenever a mew game is running.
        /// </summary>
        public bool IsModifierActive(MewGameModifiers mod)
        {
            if (!Game.instance.gameData.mew.isMewGame)
            {
                return false;
            }

            return (Game.instance.gameData.mew.modifiers & mod) == mod;
        }

        /// <summary>
        /// Bit test on a supplied mask: true when every bit of flag is in mod. For example,
        /// LevelOne|NakedCat contains NakedCat, and a flag of None is always contained.
        /// </summary>
        public bool IsModifierEnabled(MewGameModifiers mod, MewGameModifiers flag)
        {
            return (mod & flag) == flag;
        }

        /// <summary>
        /// Sets bits in the stored flags; DisableModifier clears them. Neither checks whether a mew
        /// game is running.
        /// </summary>
        public void EnableModifier(MewGameModifiers mod)
        {
            Game.instance.gameData.mew.modifiers |= mod;
        }

        public void DisableModifier(MewGameModifiers mod)
        {
            Game.instance.gameData.mew.modifiers &= ~mod;
        }

        /*
         * UI Methods
         */

        public Sprite GetModifierIcon(MewGameModifiers mod)
        {
            // The slot is the truncated base-2 logarithm of the flag value, so a single flag at
            // bit k maps to slot k. The argument must be one flag, since a combined value such as
            // 3 truncates to slot 1.
            int index = (int)Mathf.Log((int)mod, 2);

            return modifierIcons[index];
        }

        public string GetModifierName(MewGameModifiers mod)
        {
            int index = (int)Mathf.Log((int)mod, 2);

            return LocalizationManager.instance.GetString(modifierNameKeys[index]);
        }

        public string GetModifierDesc(MewGameModifiers mod)
        {
            int index = (int)Mathf.Log((int)mod, 2);

            return LocalizationManager.instance.GetString(modifierDescKeys[index]);
        }

        /// <summary>
        /// Picks the reward by how many reward-bearing modifiers are on: one gives eid 72, two
        /// gives 71, and any other count, including zero, gives 70. For example, LevelOne|NineLives
        /// counts 2 and yields 71. The sprite is the item's first sprite name, loaded from
        /// Sprites/player.
        /// </summary>
        public void GetReward(MewGameModifiers modifiers, ref Sprite sprite, ref string name)
        {
            int numMods = GetNumberOfModifiersWithReward(modifiers);
            int eid = -1;
            if (numMods == 1)
            {
                eid = 72;
            }
            else if (numMods == 2)
            {
                eid = 71;
            }
            else
            {
                eid = 70;
            }
            EquipData equipData = EquipData.Get(eid);
            sprite = SpriteLoader.Get("Sprites/player", equipData.GetFirstSpriteName());
            name = equipData.name;
        }

        public int GetNumberOfEnabledModifiers(MewGameModifiers modifiers)
        {
            // log2 of 31 is about 4.95, truncated to 4, so the loop tests bits 0 to 4 and counts
            // every one of those flags that is set.
            int n = (int)Mathf.Log(31f, 2f);
            int c = 0;

            for (int i = 0; i <= n; i++)
            {
                if (IsModifierEnabled(modifiers, (MewGameModifiers)(1 << i)))
                {
                    c++;
                }
            }

            return c;
        }

        /// <summary>
        /// Counts only LevelOne, NakedCat, NineLives and StrongerEnemies toward the reward tier;
        /// FurryArmored adds nothing.
        /// </summary>
        public int GetNumberOfModifiersWithReward(MewGameModifiers modifiers)
        {
            int c = 0;

            if (IsModifierEnabled(modifiers, MewGameModifiers.LevelOne))
            {
                c++;
            }

            if (IsModifierEnabled(modifiers, MewGameModifiers.NakedCat))
            {
                c++;
            }

            if (IsModifierEnabled(modifiers, MewGameModifiers.NineLives))
            {
                c++;
            }

            if (IsModifierEnabled(modifiers, MewGameModifiers.StrongerEnemies))
            {
                c++;
            }

            return c;
        }
    }
}

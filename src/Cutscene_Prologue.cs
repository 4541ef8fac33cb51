/*
 * Starts the overworld music and records it as the current music, then leaves for the title scene
 * on the first mouse press or on a call to OnCutsceneEnd. The skipped flag makes that scene change
 * happen only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cutscene_Prologue : MonoBehaviour
{
    private bool skipping = false;
    private bool skipped = false;
    private float pressTimeElapsed = 0f;

    [SerializeField] private CanvasGroup bottomCenterGroup;
    [SerializeField] private GamepadButton buttonHint;

    public float pressDuration = 1f;

    void Awake() {
        bottomCenterGroup.alpha = 0f;
    }

    void Start()
    {
        Game.instance.gameData.system.currentMusic = Game.instance.audioManager.PlayMusicImmediate(SoundEffect.OverworldMusic);
    }

    void Update()
    {
        bool pressedDown = Input.GetMouseButtonDown(0);

        if (!skipped && pressedDown)
        {
            // Disabling the component stops Update, so later presses play no further teleport
            // sound.
            this.enabled = false;
            Game.instance.audioManager.PlayEffect(SoundEffect.Teleport);
            OnCutsceneEnd();
        }
    }

    public void OnCutsceneEnd()
    {
        if (skipped) return;

        skipped = true;
        Game.instance.sceneManager.ChangeScene("Title", Color.white);
    }
}

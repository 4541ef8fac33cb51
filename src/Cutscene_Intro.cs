/*
 * Plays music over an intro cutscene and lets the player skip it by holding the left mouse button
 * for pressDuration seconds. The skip hint fades in on press and out on release. A completed hold
 * or a direct call to OnCutsceneEnd stops the music and changes to the world map.
 */
using UnityEngine;
using DG.Tweening;

public class Cutscene_Intro : MonoBehaviour {

    private bool skipping = false;
    private bool skipped = false;
    private float pressTimeElapsed = 0f;

    [SerializeField] private CanvasGroup bottomCenterGroup;
    [SerializeField] private GamepadButton buttonHint;

    public float pressDuration = 1f;
	
    void Awake() {
        Game.instance.audioManager.PlayMusic("drakoth");

        bottomCenterGroup.alpha = 0f;
    }

    void Start()
    {
        buttonHint.gameObject.SetActive(false);
    }
	
	void Update ()
    {
        bool pressedDown = Input.GetMouseButtonDown(0);
        bool releasedUp = Input.GetMouseButtonUp(0);
        bool pressed = Input.GetMouseButton(0);

        if (pressedDown)
        {
            skipping = true;
            pressTimeElapsed = 0f;
            bottomCenterGroup.DOFade(1f, 0.5f);
        }

        if (releasedUp)
        {
            skipping = false;
            // Releasing resets the timer, so a skip needs one unbroken hold.
            pressTimeElapsed = 0f;
            
            bottomCenterGroup.DOFade(0f, 0.5f);
        }
    
        // Once skipped is set, later frames of the same hold no longer call OnCutsceneEnd again
        // while the scene change runs.
        if (skipping && !skipped && pressed)
        {
            pressTimeElapsed += Time.deltaTime;
            
            if (pressTimeElapsed >= pressDuration)
            {
                OnCutsceneEnd();
            }
        }
	}

    public void FadeMusic(float duration) {
        Game.instance.audioManager.StopMusic(duration);
    }

    public void OnCutsceneEnd()
    {
        skipped = true;
        Game.instance.audioManager.StopMusic(0.5f);
        Game.instance.sceneManager.ChangeScene(GardaroConstants.MainWorldMap, Color.white);
    }
}

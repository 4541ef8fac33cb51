/*
 * At the end of the cutscene, goes to language selection if no language is saved in player prefs;
 * otherwise it applies the saved language and goes on to the prologue.
 */
using UnityEngine;

public class Cutscene_Gardaro : MonoBehaviour
{
    void Start ()
    {
    }

    public void OnCutsceneEnd()
    {
        string language = PlayerPrefs.GetString("Language");

        if (string.IsNullOrEmpty(language))
        {
            Game.instance.sceneManager.ChangeScene("LanguageSelect", Color.black);
        }
        else
        {
            LocalizationManager.instance.SetLanguage(language);
            Game.instance.sceneManager.ChangeScene("Cutscene_Prologue", Color.black);
        }
    }
}

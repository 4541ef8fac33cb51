/*
 * On cutscene end, pushes the Felingard entry cutscene scene rather than changing scene.
 */
using UnityEngine;

public class Cutscene_LeaveFoundersIsle : MonoBehaviour
{
    public void OnCutsceneEnd()
    {
        Game.instance.sceneManager.PushScene("Cutscene_EnterFelingard");
    }
}

/*
 * When the cutscene ends, switches to the main world map scene.
 */
using UnityEngine;

public class Cutscene_EnterFelingard : MonoBehaviour
{
    public void OnCutsceneEnd()
    {
        Game.instance.sceneManager.ChangeScene(GardaroConstants.MainWorldMap);
    }
}

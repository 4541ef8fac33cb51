/*
 * Test driver polled every frame: Space publishes a SHOW_MESSAGE quest event carrying three
 * messages, Alpha1 publishes a chest INSPECT action, and UpdatePanel runs when place changes.
 */
using UnityEngine;

using Gardaro;

public class PanelSystemTest : MonoBehaviour
{
    public StaticPlaceData place;
    StaticPlaceData prevPlace;
    private GameStream stream;

    void Start ()
    {
        stream = Game.gameStream;
    }

	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            string[] messages = {"a", "b", "c"};
            Game.gameStream.Publish(new QuestEvent()
            {
                type = QuestEvent.EventType.SHOW_MESSAGE,
                messages = messages
            });
        }

	    // On the first frame prevPlace is null, so the panel updates once; while place itself
	    // stays null, prevPlace stays null and this runs every frame.
	    if (prevPlace == null)
	    {
	        UpdatePanel(place);
        }

        if (prevPlace != null)
        {
            if (place != prevPlace)
            {
                UpdatePanel(place);
            }
        }

        prevPlace = place;

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            stream.Publish(new ChestAction()
            {
                type = ChestAction.ActionType.INSPECT
            });
        }

    }

    private void UpdatePanel(StaticPlaceData place)
    {
    }
}

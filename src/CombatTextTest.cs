/*
 * Each click of the button publishes an ATTACK_RESOLVED combat event on the shared game stream, so
 * reactions to it can be watched by hand.
 */
using UnityEngine;
using UnityEngine.UI;

using UniRx;

using Gardaro;

[IntegrationTest.DynamicTest("Combat Text Test")]
public class CombatTextTest : MonoBehaviour
{
	[SerializeField] private Button button;

	void Start ()
	{
		GameStream stream = Game.gameStream;

	    button.OnClickAsObservable()
	        .Subscribe(e =>
	        {
	            stream.Publish(new CombatEvent()
	            {
	                type = CombatEvent.EventType.ATTACK_RESOLVED
	            });
	        });
	}

	void Update()
	{
	}
}

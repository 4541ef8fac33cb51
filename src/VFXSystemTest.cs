/*
 * Wires every button under the canvas to visual effects. Each button's child Text is parsed as an
 * effect id, and each click plays that effect five times at random points within half a unit of
 * the hero's world map position, each time with a random boolean.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Gardaro;

[IntegrationTest.DynamicTest("VFXSystem")]
public class VFXSystemTest : MonoBehaviour
{
	public Canvas canvas;
	
	void Start ()
	{
		var buttons = canvas.GetComponentsInChildren<Button>();

		Debug.Log(buttons);
		buttons.ToObservable()
			.Subscribe(btn =>
			{
				Debug.Log(btn);
				btn.OnClickAsObservable().Subscribe(_ =>
				{
					// int.Parse throws if the label is not a whole number.
					int id = int.Parse(btn.GetComponentInChildren<Text>().text);

					for (int i = 0; i < 5; i++)
					{
						Vector2 pos = Random.insideUnitCircle * 0.5f;
						Vector3 vec = new Vector3(pos.x, pos.y);

						var heroPos = Game.instance.gameData.player.worldmap.position.Value;
						
						VFXSystem.current.Play(id, heroPos + vec, Random.value < 0.5f);
					}
				});
			});
	}
}

// The start: boots the game as the engine would load its boot scene, runs frames and prints what
// the game holds.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Game game = BootScene.Load();
		Host.Frames(30);

		var system = game.gameData.system;
		Console.WriteLine("state: " + game.state);
		Console.WriteLine(string.Format("device: {0}x{1} at {2} dpi, {3}", Screen.width, Screen.height, Screen.dpi, system.IsSmallDevice ? "small" : "large"));
		var config = system.currentCameraConfig;
		if (config != null) {
			Console.WriteLine(string.Format("camera config: rotation {0}, field of view {1}, offset {2}, ui scale {3}", config.rotation, config.fieldOfView, config.offset, config.uiScale));
		}
		Console.WriteLine("target frame rate: " + Application.targetFrameRate);
		Console.WriteLine("language: " + LocalizationManager.instance.currentLanguage);
		var windows = game.guiSystem.GetComponentsInChildren<Component>(true)
			.Where(c => c is CatQuest.UI.Window || c is PanelSystem)
			.Select(c => c.GetType().Name);
		Console.WriteLine("windows: " + string.Join(", ", windows));
		Console.WriteLine("save found: " + (game.saveManager.HasSavedGame() ? "yes" : "no"));
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using UniRx;
using UnityEngine;

/// <summary>
/// Each test starts a new engine run: a fresh persistent data folder, the engine stand-in reset,
/// then the boot scene as the start builds it.
/// </summary>
public static class TestGame
{
	public static string Fresh()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		Host.Reset();
		return dir;
	}

	public static Game Boot()
	{
		Fresh();
		return BootScene.Load();
	}

	/// <summary>Every event of type T published on the game's stream from now on.</summary>
	public static List<T> Record<T>() where T : IGameStreamEvent
	{
		var list = new List<T>();
		Game.gameStream.EventsOfType<T>().Subscribe(e => list.Add(e));
		return list;
	}
}

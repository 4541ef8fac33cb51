// Stand-in for UnityEngine.Application and RuntimePlatform (engine): platform, data path, player settings, quit and the log event.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		Android = 11,
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static RuntimePlatform s_Platform = RuntimePlatform.Android;

		public static event LogCallback logMessageReceived;

		public static RuntimePlatform platform { get { return s_Platform; } }

		// The env var PERSISTENT_DATA_PATH, else persistent/ in the working directory; created on demand.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// Player settings of the build (the game's assembly is named Game).
		public static string productName { get; internal set; } = "Game";
		public static string version { get; internal set; } = "1.0";

		public static int targetFrameRate { get; set; } = -1;

		public static void Quit() { Host.quitRequested = true; }

		internal static void CallLogCallback(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler == null) return;
			try { handler(condition, stackTrace, type); }
			catch (Exception e) { Console.WriteLine("[Exception] in logMessageReceived: " + e); }
		}

		internal static void Reset()
		{
			s_Platform = RuntimePlatform.Android;
			targetFrameRate = -1;
			logMessageReceived = null;
		}
	}
}

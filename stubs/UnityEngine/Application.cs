// Stand-in for UnityEngine.Application and RuntimePlatform (engine): platform, data path, player settings, quit and the log event.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static RuntimePlatform s_Platform = RuntimePlatform.Android;

		public static event LogCallback logMessageReceived;

		public static RuntimePlatform platform { get { return s_Platform; } }

		public static bool isEditor
		{
			get { return s_Platform == RuntimePlatform.OSXEditor || s_Platform == RuntimePlatform.WindowsEditor || s_Platform == RuntimePlatform.LinuxEditor; }
		}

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

// Stand-in for UnityEngine.Screen, SystemInfo, DeviceType, QualitySettings, Cursor and CursorLockMode (engine):
// settable phone-like device values.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; }
		public static int height { get; set; }
		public static float dpi { get; set; }
		public static bool fullScreen { get; set; }
		public static Resolution[] resolutions { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The new size shows at once here, whereas the engine applies a resolution switch only
			// when the current frame ends.
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		static Screen() { Reset(); }

		internal static void Reset()
		{
			width = 1080;
			height = 1920;
			dpi = 401f;
			fullScreen = true;
			resolutions = new[] { new Resolution { width = 1080, height = 1920, refreshRate = 60 } };
		}
	}

	public enum DeviceType { Handheld = 1 }

	public static class SystemInfo
	{
		public static string deviceModel { get; set; }
		public static string deviceName { get; set; }
		public static DeviceType deviceType { get; set; }
		public static string deviceUniqueIdentifier { get; set; }
		public static string operatingSystem { get; set; }
		public static bool supportsImageEffects { get; set; }

		static SystemInfo() { Reset(); }

		internal static void Reset()
		{
			deviceModel = "Generic Android Phone";
			deviceName = "<unknown>";
			deviceType = DeviceType.Handheld;
			// Stable per machine, as the engine's identifier is per device.
			deviceUniqueIdentifier = new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToString("N");
			operatingSystem = "Android OS 10 / API-29";
			supportsImageEffects = true;
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	public enum CursorLockMode { None = 0, Locked = 1 }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}
}

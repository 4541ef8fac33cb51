// Stand-in for UnityEngine.Debug, ILogger, ILogHandler and LogType (engine): messages go through the logger's handler
// to the console and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity's LogType also has Assert = 1, which this stub leaves out.
	/// </summary>
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public interface ILogHandler
	{
		void LogFormat(LogType logType, Object context, string format, params object[] args);
		void LogException(Exception exception, Object context);
	}

	/// <summary>
	/// Unity's ILogger also carries logEnabled and filterLogType, and its logger drops the messages
	/// they exclude; this one has neither, so every message reaches the handler.
	/// </summary>
	public interface ILogger : ILogHandler
	{
		ILogHandler logHandler { get; set; }
	}

	public static class Debug
	{
		static readonly DebugLogger s_Logger = new DebugLogger();

		public static ILogger logger { get { return s_Logger; } }

		public static void Log(object message) { s_Logger.Log(LogType.Log, message); }
		public static void LogWarning(object message) { s_Logger.Log(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Warning, null, format, args); }
		public static void LogError(object message) { s_Logger.Log(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Error, null, format, args); }
		public static void LogException(Exception exception) { s_Logger.LogException(exception, null); }
		public static void LogException(Exception exception, Object context) { s_Logger.LogException(exception, context); }

		// Lines are drawn in the editor's scene view only; there is no scene view here.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	// The engine's default logger: formats and hands on to its handler (the default one, or whatever replaced it).
	internal sealed class DebugLogger : ILogger
	{
		internal static readonly DefaultLogHandler s_Default = new DefaultLogHandler();

		public ILogHandler logHandler { get; set; } = s_Default;

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public void Log(LogType logType, object message)
		{
			logHandler.LogFormat(logType, null, "{0}", Text(message));
		}

		public void LogFormat(LogType logType, Object context, string format, params object[] args)
		{
			logHandler.LogFormat(logType, context, format, args);
		}

		public void LogException(Exception exception, Object context)
		{
			logHandler.LogException(exception, context);
		}
	}

	internal sealed class DefaultLogHandler : ILogHandler
	{
		public void LogFormat(LogType logType, Object context, string format, params object[] args)
		{
			string message = args == null || args.Length == 0 ? format : string.Format(format, args);
			string stackTrace = new System.Diagnostics.StackTrace(2, false).ToString();
			Write(logType, message);
			Application.CallLogCallback(message, stackTrace, logType);
		}

		public void LogException(Exception exception, Object context)
		{
			string message = exception.GetType().Name + ": " + exception.Message;
			Write(LogType.Exception, exception.ToString());
			Application.CallLogCallback(message, exception.StackTrace ?? "", LogType.Exception);
		}

		static void Write(LogType logType, string message)
		{
			if (logType == LogType.Log) Console.WriteLine(message);
			else Console.WriteLine("[" + logType + "] " + message);
		}
	}
}

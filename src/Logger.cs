/*
 * Replaces Unity's log handler with itself when its private static instance is created, after
 * opening or creating error.log under the persistent data path. The previous handler is captured
 * in a field initializer, which runs before the constructor body swaps handlers, and every message
 * and exception is passed on to it.
 */
using System;
using System.IO;
using UnityEngine;

public class Logger : ILogHandler
{
    private static Logger _instance = new Logger();
    private FileStream m_FileStream;
    private StreamWriter m_StreamWriter;
    private ILogHandler m_DefaultLogger = Debug.logger.logHandler;

    private Logger()
    {
        var filePath = Path.Combine(Application.persistentDataPath, "error.log");
        m_FileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
        m_StreamWriter = new StreamWriter(m_FileStream);

        Debug.logger.logHandler = this;
    }

    public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
    {
        // Forwards to the handler captured before replacement, so messages are not fed back into
        // this handler.
        m_DefaultLogger.LogFormat(logType, context, format, args);
    }

    public void LogException(Exception exception, UnityEngine.Object context)
    {
        m_DefaultLogger.LogException(exception, context);
    }
}

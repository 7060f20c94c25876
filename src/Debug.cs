/*
 * Replaces UnityEngine.Debug for callers in the global namespace. Every method does nothing unless
 * IsDebugBuild is true; otherwise it forwards to Unity's console and also appends the text to
 * log.txt. The first write in a run deletes any older log.txt and opens one shared writer, and
 * later writes reuse it under a lock so entries from different threads do not interleave.
 */
using System;
using System.IO;
using UnityEngine;

public static class Debug
{
    /// <summary>
    /// Defaults to false, so every logging call is a no-op until something sets it.
    /// </summary>
    public static bool IsDebugBuild = false;

    private static readonly object Lock = new object();
    private static StreamWriter _writer;

    public static void Log(object message)
    {
        if (IsDebugBuild)
        {
            UnityEngine.Debug.Log(message);
            Write(message.ToString());
        }
    }

    public static void Log(object message, UnityEngine.Object context)
    {
        if (IsDebugBuild)
        {
            UnityEngine.Debug.Log(message, context);
            Write(message.ToString(), context);
        }
    }

    public static void LogError(object message)
    {
        if (IsDebugBuild)
        {
            if (message.ToString().Contains("Field currentActivity or type signature  not found"))
            {
                // desactivation de ce message, pas de solution trouvée
                return;
            }
            UnityEngine.Debug.LogError(message);
            Write(message.ToString());
        }
    }

    public static void LogError(object message, UnityEngine.Object context)
    {
        if (IsDebugBuild)
        {
            UnityEngine.Debug.LogError(message, context);
            Write(message.ToString(), context);
        }
    }

    public static void LogWarning(object message)
    {
        if (IsDebugBuild)
        {
            UnityEngine.Debug.LogWarning(message.ToString());
            Write(message.ToString());
        }
    }

    public static void LogWarning(object message, UnityEngine.Object context)
    {
        if (IsDebugBuild)
        {
            UnityEngine.Debug.LogWarning(message.ToString(), context);
            Write(message.ToString(), context);
        }
    }

    public static void LogException(Exception exception, UnityEngine.Object context = null)
    {
        if (IsDebugBuild)
        {
            UnityEngine.Debug.LogException(exception, context);
            Write(exception.ToString(), context);
        }
    }

    /// <summary>
    /// Each entry is a blank line, the message, then the context's ToString when a context is
    /// given. Any I/O failure is swallowed so logging never throws into the caller. If opening
    /// failed, _writer stays null and the next call tries the delete and open again.
    /// </summary>
    private static void Write(string message, object context = null)
    {
        lock (Lock)
        {
            try
            {
                if (_writer == null)
                {
                    // Erase previous log file
                    File.Delete("log.txt");

                    _writer = File.AppendText("log.txt");
                }

                _writer.WriteLine("");
                _writer.WriteLine(message);
                if (context != null)
                {
                    _writer.WriteLine(context.ToString());
                }
                // Flushing after every entry keeps the file up to date even though the writer is
                // never closed here.
                _writer.Flush();
            }
            catch (Exception ex)
            {
                // no logging for logs
                return;
            }
        }
    }
}

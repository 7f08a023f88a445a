/*
 * Wraps Unity's Debug.Log, LogError and LogWarning behind one static switch, EnableLog, which
 * starts false, so every message, errors included, is dropped until some code sets it true. Each
 * one-argument overload forwards to its two-argument form with a null context.
 */
using System;
using UnityEngine;

public class DebugLog
{
    public static bool EnableLog = false;

    public static void Log(System.Object message)
    {
        Log(message, null);
    }

    public static void Log(System.Object message, UnityEngine.Object context)
    {
        if (EnableLog == false)
        {
            return;
        }

        Debug.Log(message, context);
    }

    public static void LogError(System.Object message)
    {
        LogError(message, null);
    }

    public static void LogError(System.Object message, UnityEngine.Object context)
    {
        if (EnableLog == false)
        {
            return;
        }

        Debug.LogError(message, context);
    }


    public static void LogWarning(System.Object message)
    {
        LogWarning(message, null);
    }

    public static void LogWarning(System.Object message, UnityEngine.Object context)
    {
        if (EnableLog == false)
        {
            return;
        }

        Debug.LogWarning(message, context);
    }
}

using UnityEngine;

// The launcher's own log; LogDev marks the lines meant for its developers.
public static class Console
{
    public static void Log(string text)
    {
        Debug.Log(text);
    }

    public static void LogDev(string text)
    {
        Debug.Log("[dev] " + text);
    }
}

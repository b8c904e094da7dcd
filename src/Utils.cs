/*
 * Two helpers: the device's system language as its enum name, and the current UTC Unix time in
 * seconds or milliseconds.
 */
using System;
using UnityEngine;

public class Utils
{
    public static string GetSystemLanguge()
    {
        return Application.systemLanguage.ToString();
    }

    public static long GetTimeStamp(bool isMillisecond)
    {
        DateTimeOffset now = DateTimeOffset.UtcNow;
        return isMillisecond ? now.ToUnixTimeMilliseconds() : now.ToUnixTimeSeconds();
    }
}

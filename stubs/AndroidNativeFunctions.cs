// Stand-in for the AndroidNativeFunctions plug-in (an Android device's network check and toasts).
using System;
using UnityEngine;

public static class AndroidNativeFunctions
{
    /// <summary>
    /// Answers from the same network setting as Application.internetReachability.
    /// </summary>
    public static bool isConnectInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static void ShowToast(string message)
    {
        Console.WriteLine("toast: " + message);
    }
}

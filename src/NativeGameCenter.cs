/*
 * Exposes static wrappers over native functions linked into the app binary through "__Internal"
 * for player login, achievement reporting and reset, and opening a web view. Each wrapper forwards
 * its arguments unchanged.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class NativeGameCenter
{
    [DllImport("__Internal")]
    private static extern void _ReportAchievement(string achievementID, float progress, bool showsCompletionBanner);
    [DllImport("__Internal")]
    private static extern void _Login();
    [DllImport("__Internal")]
    private static extern void _ResetAchievements();
    [DllImport("__Internal")]
    private static extern void _ShowWebview(string url);

    public static void Login()
    {
        _Login();
    }

    public static void ResetAchievements()
    {
        _ResetAchievements();
    }

    public static void ShowWebview(string url)
    {
        _ShowWebview(url);
    }

    /// <summary>
    /// Always asks the native side to show a completion banner.
    /// </summary>
    public static void ReportAchievement(string achievementID, float progress)
    {
        _ReportAchievement(achievementID, progress, true);
    }


}

/*
 * Collects the scene names that other scripts compare with the active scene or pass to loaders, so
 * each name is spelled in one place. The fields are static but not readonly, so any code can
 * reassign them.
 */
using UnityEngine;

public static class Scenes
{
    public static string SplashPub          = "00SplashPub";
    public static string SplashDev          = "01SplashDev";
    public static string PreReset           = "02PreReset";
    public static string Reset              = "03Reset";
    public static string CutScene           = "04CutScene";
    public static string MainScreen         = "05MainScreen";
    public static string BoardLoading       = "06Loading";
    public static string SelectCase         = "07SelectChapter";
    public static string InGame             = "08InGame";
    public static string MiniGame           = "09MiniGame";
    public static string GameEnding         = "10GameEnding";
    public static string LeveCutScene       = "11LevelCutScene";
}

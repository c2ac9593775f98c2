using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using I2.Loc;
using MicroUI;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A fresh world for one test: its own StreamingAssets copy and data folder, the host's scenes
/// registered, and the scenes that load recorded.
/// </summary>
public static class HostFixture
{
    public static readonly List<string> Loaded = new List<string>();

    public static string NewWorld()
    {
        string folder = Path.Combine(Path.GetTempPath(), "nonogram-" + Path.GetRandomFileName());
        string assets = Path.Combine(folder, "StreamingAssets");
        CopyFolder(Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), assets);
        EngineHost.ClearWorld();
        Application.streamingAssetsPath = assets;
        Application.persistentDataPath = Path.Combine(folder, "data");
        Directory.CreateDirectory(Application.persistentDataPath);
        SaveSystem.FilePath = Application.persistentDataPath;
        SaveSystem.CreateFile();
        // The language a first start has, not the one an earlier test left.
        LocalizationManager.CurrentLanguage = LocalizationManager.GetAllLanguages()[0];
        Loaded.Clear();
        SceneManager.sceneLoaded -= Record;
        SceneManager.sceneLoaded += Record;
        Game.Setup();
        return assets;
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Game.Execute(command);
        }
    }

    /// <summary>
    /// Saves one active profile made as the game makes a new one, after the test's own edits, as
    /// the save file's game line; the profile manager loads it when the main screen starts.
    /// </summary>
    public static PlayerProfile SaveProfile(string name, Action<PlayerProfile> edit = null)
    {
        MethodInfo generate = typeof(MicroUIProfileManager).GetMethod("GenerateNewPlayer", BindingFlags.NonPublic | BindingFlags.Static);
        var profile = (PlayerProfile)generate.Invoke(null, new object[] { name });
        edit?.Invoke(profile);
        SaveSystem.SaveToDisk(JsonConvert.SerializeObject(new List<PlayerProfile> { profile }));
        return profile;
    }

    /// <summary>The profiles as the save file's first line holds them.</summary>
    public static List<PlayerProfile> SavedProfiles()
    {
        return JsonConvert.DeserializeObject<List<PlayerProfile>>(File.ReadAllLines(SaveSystem.FullFilePath)[0]);
    }

    /// <summary>
    /// A saved profile with the first `done` levels of chapter 1 done (level n: 60 + n seconds, two
    /// stars), then main screen → Play → 07SelectChapter, as a new user comes to it.
    /// </summary>
    public static void OpenChapterScreen(int done, Action<PlayerProfile> edit = null, Action beforePlay = null)
    {
        NewWorld();
        SaveProfile("Ada", p =>
        {
            for (int i = 0; i < done; i++)
            {
                PlayerLevel level = p.ModeNormal[0].Levels[i];
                level.Completed = true;
                level.Seconds = 61 + i;
                level.Stars = 2;
            }
            p.ModeNormal[0].Levels[Math.Min(done, 9)].Locked = false;
            edit?.Invoke(p);
        });
        Game.Start("05MainScreen");
        Run("wait 1");
        beforePlay?.Invoke();
        Run("click PlayButton", "wait 2");
        Assert.Equal("07SelectChapter", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// OpenChapterScreen, then chapter 1's level `slot` (level 1's intro skipped) through the
    /// loading screen into 08InGame.
    /// </summary>
    public static GameManager PlayLevel(int slot, int done, Action<PlayerProfile> edit = null, Action beforePlay = null)
    {
        OpenChapterScreen(done, edit, beforePlay);
        Run("click Chapter_1", "wait 0.5", "click Level" + slot, "wait 2");
        if (slot == 1)
        {
            Run("wait 8", "click Skip/SkipButton");
        }
        Run("wait 4");
        Assert.Equal(Scenes.InGame, SceneManager.GetActiveScene().name);
        return UnityEngine.Object.FindObjectOfType<GameManager>();
    }

    /// <summary>Debug mode: a "debug" file in the run's StreamingAssets.</summary>
    public static void DebugMode()
    {
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "debug"), "");
    }

    private static void Record(Scene scene, LoadSceneMode mode)
    {
        Loaded.Add(scene.name);
    }

    private static void CopyFolder(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from))
        {
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        }
        foreach (string dir in Directory.GetDirectories(from))
        {
            CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }
}

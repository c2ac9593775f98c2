using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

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

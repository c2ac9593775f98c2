using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class SaveSystem
{
    public enum SaveLine
    {
        Game,
        Records,
        InfoBuild,
    }

    public static string FilePath;
    public static string FileName;

    static SaveSystem () {
        FilePath                = Application.persistentDataPath;
        FileName                = "fmrpnzl.txt";
        CreateFile();
    }

    public static string FullFilePath {
        get{
            return Path.Combine(FilePath,FileName);
        }
    }

    public static  void CreateFile() {
        if(!File.Exists(FullFilePath)) {
            using (StreamWriter sw = File.AppendText(FullFilePath))  {
            }
        }
    }

    /// <summary>
    /// Replaces only a line that already exists and never appends a missing one, except that an
    /// empty file gets the Game line. Example: saving Records to a one-line file finds no index 1
    /// and writes the file back unchanged.
    /// </summary>
    public static void SaveToDisk(string content, SaveLine line = SaveLine.Game)
    {
        Debug.Log("SaveToDisk ... ");
        CreateFile();
        List<string> lines = new List<string>(File.ReadAllLines(FullFilePath));
        if (lines.Count > 0)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (i == (int)line)
                {
                    lines[(int)line] = content;
                }
            }
        }
        else
        {
            if (lines.Count == 0 && line == SaveLine.Game) lines.Add(content);
        }
        File.WriteAllLines(FullFilePath, lines.ToArray());
    }

    /// <summary>
    /// Returns null when the file has no line at the requested index, such as Records in a one-line
    /// file.
    /// </summary>
    public static string LoadFromDisk(SaveLine line = SaveLine.Game)
    {
        CreateFile();
        string[] lines = File.ReadAllLines(FullFilePath);
        for (int i = 0; i < lines.Length; i++)
        {
            if (i == (int)line)
            {
                return lines[i];
            }
        }
        return null;
    }

    public static void DeleteFromDisk()
    {
        if (File.Exists(FullFilePath))
        {
            File.Delete(FullFilePath);
        }
    }
}

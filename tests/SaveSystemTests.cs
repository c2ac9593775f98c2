/*
 * Checks SaveSystem's line layout in a fresh folder. The game line comes first and the records
 * line after it, a records write is dropped while no game line exists, and a line that is not
 * there loads as null.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveSystemTests
{
    [Fact]
    public void LinesFollowTheSaveFileRules()
    {
        // A random folder name keeps runs apart, and both persistentDataPath and FilePath point at
        // it.
        string folder = Path.Combine(Path.GetTempPath(), "savesystem-" + Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder;
        SaveSystem.FilePath = folder;
        SaveSystem.DeleteFromDisk();
        SaveSystem.CreateFile();

        SaveSystem.SaveToDisk("records", SaveSystem.SaveLine.Records);
        Assert.Empty(File.ReadAllLines(SaveSystem.FullFilePath));

        SaveSystem.SaveToDisk("game");
        SaveSystem.SaveToDisk("records", SaveSystem.SaveLine.Records);
        Assert.Equal(new[] { "game" }, File.ReadAllLines(SaveSystem.FullFilePath));

        File.WriteAllLines(SaveSystem.FullFilePath, new[] { "game", "old records" });
        // A records write replaces only the second line and leaves the game line intact.
        SaveSystem.SaveToDisk("new records", SaveSystem.SaveLine.Records);
        Assert.Equal("new records", SaveSystem.LoadFromDisk(SaveSystem.SaveLine.Records));
        Assert.Equal("game", SaveSystem.LoadFromDisk());
        Assert.Null(SaveSystem.LoadFromDisk(SaveSystem.SaveLine.InfoBuild));

        SaveSystem.DeleteFromDisk();
        SaveSystem.SaveToDisk("new game");
        Assert.Equal("new game", SaveSystem.LoadFromDisk());
    }
}

/*
 * Plays level 2 (and once level 10) through scripted drags, clicks and keys. It checks tile
 * states, board selection, tools, mistakes, timer, stars and what reaches the profile. Tile builds
 * the scene path of a cell, with x as the column and y as the row. DragRows turns each row-table
 * entry into one left drag along that row. TimerSeconds and Clue read displayed text through
 * Game.Show. Some tests change the level file or the profile through PlayLevel's optional
 * arguments before the scene is built.
 */
using System;
using System.IO;
using System.Linq;
using I2.Loc;
using MicroUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Level 2 (a lighthouse; StreamingAssets/levels/002.txt): board 1 is colour C (rows 2-3), board
/// 2 colour A (rows 4, 5, 7, 9, 11, 13), board 3 colour B (rows 6, 8, 10, 12 and all of row 15).
/// </summary>
public class InGameTests
{
    /// <summary>
    /// Each entry is {row, first column, last column}. For example, {15, 1, 20} spans all 20 cells
    /// of row 15 on board 3.
    /// </summary>
    private static readonly int[][] RowsOfBoard2 = { new[] { 4, 10, 11 }, new[] { 5, 9, 12 }, new[] { 7, 9, 12 }, new[] { 9, 8, 13 }, new[] { 11, 7, 14 }, new[] { 13, 6, 15 } };
    private static readonly int[][] RowsOfBoard3 = { new[] { 6, 9, 12 }, new[] { 8, 8, 13 }, new[] { 10, 8, 13 }, new[] { 12, 7, 14 }, new[] { 15, 1, 20 } };

    private static string Tile(int board, int x, int y) => $"Board{board}/Tiles/Tile_{x}x{y}";

    private static Tile TileAt(int board, int x, int y) => GameObject.Find(Tile(board, x, y)).GetComponent<Tile>();

    private static void DragRows(int board, int[][] rows)
    {
        foreach (int[] r in rows)
        {
            // DragRows passes r[1] and r[2] as x and r[0] as y, so each drag runs left to right
            // along a single row.
            HostFixture.Run($"drag left {Tile(board, r[1], r[0])} {Tile(board, r[2], r[0])}");
        }
    }

    private static int TimerSeconds()
    {
        string[] time = Game.Show("Timer")[0].Split(':');
        // The timer reads m:ss, so 1:05 gives 1 * 60 + 5 = 65 seconds.
        return int.Parse(time[0]) * 60 + int.Parse(time[1]);
    }

    /// <summary>
    /// Game.Show also returns the indicator's empty number slots. Dropping them leaves only the
    /// clue numbers, in order.
    /// </summary>
    private static string[] Clue(int board, string indicator) => Game.Show($"Board{board}/Indicators/{indicator}").Where(t => t != "").ToArray();

    [Fact]
    public void ANewUserPlaysLevelTwoFromTheChapterScreenToTheSummary()
    {
        GameManager gm = HostFixture.PlayLevel(2, 1);
        // Only the last two scene loads are checked: Loading, then InGame.
        Assert.Equal(new[] { "06Loading", "08InGame" }, HostFixture.Loaded.Skip(2));
        Assert.Equal(3, GameManager.NumColors);
        Assert.NotNull(GameObject.Find("Container/BoardDiscovered"));
        // The loading canvas is gone once the level is built. The missing-file test checks that it
        // stays when nothing loads.
        Assert.Null(GameObject.Find("CanvasLoading"));
        // Indicators count lines from 0, so V14 is row 15, which is fully coloured on board 3 and
        // reads 20.
        Assert.Equal(new[] { "20" }, Clue(3, "Indicator_V14"));
        Assert.False(Object.FindObjectOfType<ToolManager>().WandFilled.activeSelf);

        // Row 3 of board 1 runs from column 8 to 13 (its clue is 6). Discovering it also fills the
        // BoardDiscovered copy. Because row 3 holds column 8's only coloured cell, that column's
        // other cells come out BLOCK.
        HostFixture.Run("drag left " + Tile(1, 8, 3) + " " + Tile(1, 13, 3));
        Assert.Equal(TileState.DISCOVERED, GameObject.Find("BoardDiscovered/Tiles/Tile_8x3").GetComponent<Tile>().State);
        Assert.Equal(TileState.BLOCK, TileAt(1, 8, 2).State);
        // Row 2's cells 10-11 finish board 1, and selection moves to board 2 by itself.
        HostFixture.Run("drag left " + Tile(1, 10, 2) + " " + Tile(1, 11, 2));
        Assert.Equal(2, gm.BoardSelected);

        // Row 4 of board 2 is coloured only at 10-11. The click on (9,4) is therefore a MISTAKE
        // counted once, and the right drag over 12-14 marks those cells BLOCK.
        HostFixture.Run("click " + Tile(2, 9, 4), "drag right " + Tile(2, 12, 4) + " " + Tile(2, 14, 4));
        Assert.Equal(TileState.MISTAKE, TileAt(2, 9, 4).State);
        Assert.Equal(1, gm.Mistakes);
        Assert.Equal(TileState.BLOCK, TileAt(2, 14, 4).State);
        HostFixture.Run("click B3");
        Assert.Equal(3, gm.BoardSelected);
        HostFixture.Run("click B1", "click B2");
        Assert.Equal(2, gm.BoardSelected);

        // Completing every row of board 2 moves selection on to board 3.
        DragRows(2, RowsOfBoard2);
        Assert.Equal(3, gm.BoardSelected);
        ToolManager tools = Object.FindObjectOfType<ToolManager>();
        // Each discovered tile that carries a token adds 0.25 to the wand and bomb fills combined,
        // so four such tiles give 1.0 in total.
        Assert.Equal(0.25f * gm.TilesWithToken.Count(t => t.State == TileState.DISCOVERED), tools.WandFill + tools.BombFill);
        // The bomb on (1,15) also discovers its neighbour (2,15), and the wand discovers (20,15).
        // Using them spends fill, so both end below 1, and the click mode returns to PENCIL.
        HostFixture.Run("click BombButton", "click " + Tile(3, 1, 15), "wait 0.1", "click WandButton", "click " + Tile(3, 20, 15));
        Assert.Equal(TileState.DISCOVERED, TileAt(3, 2, 15).State);
        Assert.Equal(TileState.DISCOVERED, TileAt(3, 20, 15).State);
        Assert.True(tools.WandFill < 1 && tools.BombFill < 1);
        Assert.Equal(ClickMode.PENCIL, gm.CurrentClickMode);
        int seconds = TimerSeconds();
        HostFixture.Run("wait 2.5");
        // 2.5 s of waiting adds 2 or 3 whole seconds, depending on where within a second the count
        // started.
        Assert.InRange(TimerSeconds() - seconds, 2, 3);

        DragRows(3, RowsOfBoard3);
        // Three seconds after the last row, the summary shows the level's localized name.
        HostFixture.Run("wait 3");
        Assert.Equal(new[] { LocalizationManager.GetTermTranslation("Levels/Level002") }, Game.Show("CanvasLevelComplete"));
        Assert.Null(GameObject.Find("SummaryWindow/Star3"));
        // Index 1 of chapter 1 is this level. It is saved with 2 stars and the timer's final
        // seconds, index 2 unlocks, and LevelFeedback holds case 1, global level 2, active.
        PlayerLevel level = Toolbox.Instance.ProfileManager.GetLevelsFromChapter(1)[1];
        Assert.True(level.Completed);
        Assert.Equal((2, TimerSeconds()), (level.Stars, level.Seconds));
        Assert.False(Toolbox.Instance.ProfileManager.GetLevelsFromChapter(1)[2].Locked);
        Assert.Equal((1, 2, true), (Toolbox.Instance.LevelFeedback.CaseNumber, Toolbox.Instance.LevelFeedback.GlobalLevel, Toolbox.Instance.LevelFeedback.Active));

        // Back returns to the chapter-select scene, with its level wrapper at alpha 1.
        HostFixture.Run("click BackButton", "wait 1.5");
        Assert.Equal("07SelectChapter", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, GameObject.Find("LevelWrapper").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void TheLevelFileGivesColourOrderClueGroupsAndBlockedEmptyLines()
    {
        // Windows line endings, with a blank line after each line.
        string file = Path.Combine(Application.streamingAssetsPath, "levels", "002.txt");
        GameManager gm = HostFixture.PlayLevel(2, 1, null, () => File.WriteAllText(file, File.ReadAllText(file).Replace("\n", "\r\n\r\n")));
        Color32[] palette = gm.BoardColors;
        // Boards take palette entries in the file's colour order: board 1 uses index 2, board 2
        // index 0 and board 3 index 1.
        Assert.Equal(new[] { palette[2], palette[0], palette[1] }, gm.Board.Select(b => b.BoardColor));
        // Column 10 of colour A: rows 4-5, then 7, 9, 11 and 13.
        Assert.Equal(new[] { "2", "1", "1", "1", "1" }, Clue(2, "Indicator_H9"));
        Assert.Equal(new[] { "6" }, Clue(1, "Indicator_V2"));
        // Row 1 of board 1 has no clue and its cells start BLOCK. The same applies to the empty
        // row 9 of board 3, while (1,15) is coloured and starts NONE.
        Assert.Empty(Clue(1, "Indicator_V0"));
        Assert.Equal(TileState.BLOCK, TileAt(1, 10, 1).State);
        Assert.Equal(TileState.BLOCK, TileAt(3, 1, 9).State);
        Assert.Equal(TileState.NONE, TileAt(3, 1, 15).State);
        // 86 is the sum over the three boards: board 1 has 6 + 2 = 8, board 2 has 2 + 4 + 4 + 6 +
        // 8 + 10 = 34, and board 3 has 4 + 6 + 6 + 8 + 20 = 44.
        Assert.Equal(86, gm.TotalColoredTiles);
    }

    [Fact]
    public void FoundGroupsAreCrossedOneByOneOnlyInSortedMode()
    {
        GameManager gm = HostFixture.PlayLevel(2, 1, p => p.GameMode = GameMode.SORTED);
        // Dragging rows 4-5 of column 10 finds that column's first group, which is 2 long. Only
        // Number1's cross child becomes active.
        HostFixture.Run("click B2", "drag left " + Tile(2, 10, 4) + " " + Tile(2, 10, 5));
        Transform number1 = GameObject.Find("Board2/Indicators/Indicator_H9/Number1").transform;
        Transform number2 = GameObject.Find("Board2/Indicators/Indicator_H9/Number2").transform;
        Assert.True(number1.GetChild(0).gameObject.activeSelf);
        Assert.False(number2.GetChild(0).gameObject.activeSelf);

        // The mode window's choice: in Advanced mode a line's groups are crossed once all are found.
        gm.SetGameMode(true);
        // SetGameMode(true) clears the per-group crosses at once. The crosses stay off through
        // rows 7, 9 and 11, and only the last cell, at row 13, crosses every group.
        Assert.False(number1.GetChild(0).gameObject.activeSelf);
        HostFixture.Run("click " + Tile(2, 10, 7), "click " + Tile(2, 10, 9), "click " + Tile(2, 10, 11));
        Assert.False(number1.GetChild(0).gameObject.activeSelf);
        HostFixture.Run("click " + Tile(2, 10, 13));
        Assert.True(number1.GetChild(0).gameObject.activeSelf && number2.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void InAdvancedModeFiveDiscoveriesGiveAHintThatCostsAStar()
    {
        GameManager gm = HostFixture.PlayLevel(2, 1, p => p.GameMode = GameMode.ADVANCED);
        Hints hints = Object.FindObjectOfType<Hints>();
        HostFixture.Run("drag left " + Tile(1, 8, 3) + " " + Tile(1, 11, 3));
        // Four discoveries give no hint yet; the fifth makes the hint button interactable.
        Assert.Equal(0, hints.Amount);
        HostFixture.Run("click " + Tile(1, 12, 3));
        Assert.True(hints.Button.interactable);

        // The hint spends the banked hint, sets Toolbox's HintUsed, hides the third small star and
        // leaves StarsNumber at 2.
        HostFixture.Run("click HintButton", "wait 2.1");
        Assert.Equal(0, hints.Amount);
        Assert.True(Toolbox.Instance.HintUsed);
        Assert.False(gm.SmallStar3.activeSelf);
        Vector3 spark = gm.HintSpark.transform.position;
        // The spark must sit 16.02 right of and 16.02 below some still-undiscovered coloured tile
        // of board 1, within 0.01.
        Assert.Contains(gm.AllTiles, t => t.Board.BoardNumber == 1 && t.Colored && t.State == TileState.NONE
            && Mathf.Abs(spark.x - t.transform.position.x - 16.02f) < 0.01f && Mathf.Abs(spark.y - t.transform.position.y + 16.02f) < 0.01f);
        Assert.Equal(2, gm.StarsNumber());
    }

    [Fact]
    public void TheLastLifeLostShowsGameOverAndRetryReloadsTheLevel()
    {
        GameManager gm = HostFixture.PlayLevel(2, 1);
        // Mistakes starts at 2 and drops by one per wrong click. Row 4 is coloured only at 10-11,
        // so (9,4), (12,4) and (13,4) take it 2 → 1 → 0 → -1, and only the third wrong click
        // brings game over.
        HostFixture.Run("click B2", "click " + Tile(2, 9, 4), "click " + Tile(2, 12, 4));
        Assert.Null(GameObject.Find("CanvasGameOver"));
        HostFixture.Run("click " + Tile(2, 13, 4), "wait 2.5");
        Assert.Equal(-1, gm.Mistakes);
        Assert.True(GameObject.Find("RetryButton").GetComponent<UnityEngine.UI.Button>().interactable);

        // Retry reloads InGame, restoring Mistakes to 2 and the clicked tile to NONE.
        HostFixture.Run("click RetryButton", "wait 1.5");
        Assert.Equal(2, HostFixture.Loaded.Count(s => s == "08InGame"));
        Assert.Equal(2, Object.FindObjectOfType<GameManager>().Mistakes);
        Assert.Equal(TileState.NONE, TileAt(2, 9, 4).State);
    }

    [Fact]
    public void WinningTheChapterLastLevelKeepsTheBestAndOpensTheNextChapter()
    {
        // Level 10 is index 9 of chapter 1, seeded with a best of 1 second and 3 stars.
        HostFixture.PlayLevel(10, 10, p =>
        {
            p.ModeNormal[0].Levels[9].Seconds = 1;
            p.ModeNormal[0].Levels[9].Stars = 3;
        }, HostFixture.DebugMode);
        // A wrong cell of the ship's first board (colour A: the flag), then every board revealed (W).
        HostFixture.Run("click " + Tile(1, 11, 2), "wait 2", "key W", "wait 0.1");

        PlayerLevel level = Toolbox.Instance.ProfileManager.GetLevelsFromChapter(1)[9];
        // This run has a mistake and lasts over a second, so the saved best of 3 stars and 1
        // second stays. Chapter 2 opens with only its first level unlocked.
        Assert.Equal((true, 3, 1), (level.Completed, level.Stars, level.Seconds));
        PlayerChapter chapter2 = Toolbox.Instance.ProfileManager.GetActivePlayerProfile().ModeNormal[1];
        Assert.Equal(CaseStatus.OPEN, chapter2.Status);
        Assert.False(chapter2.Levels[0].Locked);
        Assert.True(chapter2.Levels[1].Locked);
    }

    [Fact]
    public void AMissingLevelFileIsLoggedAndLoadsNothing()
    {
        var log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured by swapping Console.Out. The finally block restores it even
        // if PlayLevel throws.
        Console.SetOut(log);
        try
        {
            HostFixture.PlayLevel(2, 1, null, () => File.Delete(Path.Combine(Application.streamingAssetsPath, "levels", "002.txt")));
        }
        finally
        {
            Console.SetOut(console);
        }
        // With the file deleted, the loader logs the missing name, builds no Board and leaves the
        // loading canvas up.
        Assert.Contains("Level not found: 002.txt", log.ToString());
        Assert.Empty(Object.FindObjectsOfType<Board>());
        Assert.NotNull(GameObject.Find("CanvasLoading"));
    }
}

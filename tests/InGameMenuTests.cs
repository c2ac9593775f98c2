/*
 * Drives the in-game scene with the host's scripted commands and checks the menus around a level:
 * the first-level tutorial and game-mode window, the Escape pause menu and its confirmations, the
 * debug keys and debug level loader, and hints by mode. Each test starts its own level through
 * HostFixture.PlayLevel. It then alternates Run batches with assertions on objects found by path,
 * and the waits inside a batch give windows time to open or close before their state is read. The
 * helpers read a window's Opened flag, a label's text, an Indicator's non-public GameMode by
 * reflection, and one board's coloured tiles.
 */
using System.Linq;
using System.Reflection;
using MicroUI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class InGameMenuTests
{
    /// <summary>
    /// A path that finds nothing makes GetComponent throw a NullReferenceException, so a wrong path
    /// shows up as an exception and not as a failed assertion.
    /// </summary>
    private static MicroUIWindow Window(string name) => GameObject.Find(name).GetComponent<MicroUIWindow>();

    private static string Text(string path) => GameObject.Find(path).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Indicator keeps its mode in a non-public instance property, so it is read by reflection. If
    /// that property is renamed, GetProperty returns null and this call throws.
    /// </summary>
    private static GameMode ClueMode(Indicator indicator) =>
        (GameMode)typeof(Indicator).GetProperty("GameMode", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(indicator);

    /// <summary>
    /// Only tiles with Colored set are kept, filtered by their board's number, so state checks over
    /// them skip the board's uncoloured cells.
    /// </summary>
    private static Tile[] ColouredTiles(int board) =>
        Object.FindObjectsOfType<Tile>().Where(t => t.Colored && t.Board.BoardNumber == board).ToArray();

    [Fact]
    public void FirstLevelShowsTheTutorialThenTheModeWindowAndSavesTheChoice()
    {
        // Level 1 is the level that brings up the tutorial canvas. The two-second wait lets it
        // appear before its active flag is read.
        HostFixture.PlayLevel(1, 0);
        HostFixture.Run("wait 2");
        Assert.True(GameObject.Find("CanvasFirstLevel/Tutorial").activeSelf);

        HostFixture.Run("click Tutorial/Close", "wait 1");
        // After Close the tutorial is no longer found. The timer still reads 0:00, so it does not
        // run while the mode window is up.
        Assert.Null(GameObject.Find("CanvasFirstLevel/Tutorial"));
        Assert.Equal("0:00", Text("SideBar/Timer"));
        Assert.True(Window("GameModeWindow").Opened);
        // The in-game UI canvas is at alpha 0 while the mode window is open, and it returns to 1
        // once a mode is chosen.
        Assert.Equal(0f, GameObject.Find("CanvasInGameUI").GetComponent<CanvasGroup>().alpha);
        // With no mode chosen yet, the window reports Normal as the current mode.
        Assert.Equal("Current: Normal", Text("GameModeWindow/CurrentMode"));

        HostFixture.Run("click GameModeWindow/Advanced", "wait 1");
        Assert.False(Window("GameModeWindow").Opened);
        Assert.Equal(1f, GameObject.Find("CanvasInGameUI").GetComponent<CanvasGroup>().alpha);
        // Choosing Advanced writes GameModeChoosen and the mode into the first saved profile and
        // also pushes the mode to every Indicator.
        PlayerProfile saved = HostFixture.SavedProfiles()[0];
        Assert.True(saved.GameModeChoosen);
        Assert.Equal(GameMode.ADVANCED, saved.GameMode);
        Assert.All(Object.FindObjectsOfType<Indicator>(), i => Assert.Equal(GameMode.ADVANCED, ClueMode(i)));
        // One second of play after the choice gives 0:01, which confirms the timer started only
        // when the mode window closed.
        Assert.Equal("0:01", Text("SideBar/Timer"));

        // Reopened from GameModeButton, the window's label reflects the saved choice.
        HostFixture.Run("click GameModeButton", "wait 1");
        Assert.Equal("Current: Advanced", Text("GameModeWindow/CurrentMode"));
    }

    [Fact]
    public void EscapePausesAndResumesAndItsButtonsActThroughTheirConfirmations()
    {
        HostFixture.PlayLevel(2, 1);
        // The first Escape opens the pause window and sets Time.timeScale to 0. A second Escape
        // closes it and restores 1.
        HostFixture.Run("key Escape", "wait 0.5");
        Assert.True(Window("EscMenuWindow").Opened);
        Assert.Equal(0f, Time.timeScale);
        HostFixture.Run("key Escape", "wait 0.5");
        Assert.False(Window("EscMenuWindow").Opened);
        Assert.Equal(1f, Time.timeScale);

        // Restart acts only after Yes on its confirm window. It loads the InGame scene a second
        // time and leaves time at scale 1.
        HostFixture.Run("key Escape", "wait 0.5", "click EscMenuWindow/Restart", "wait 0.5", "click RestartConfirm/Yes", "wait 2");
        Assert.Equal(2, HostFixture.Loaded.Count(s => s == Scenes.InGame));
        Assert.Equal(1f, Time.timeScale);
        // Main menu also waits for its own Yes, and it ends with MainScreen as the active scene.
        HostFixture.Run("key Escape", "wait 0.5", "click EscMenuWindow/MainMenu", "wait 0.5", "click MainMenuConfirm/Yes", "wait 4");
        Assert.Equal(Scenes.MainScreen, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DebugKeysRevealBoardsMarkEveryChapterShowTheLevelAndForceALevel()
    {
        // The DebugMode argument is what enables the debug keys and objects used below. The next
        // test runs the same level without it.
        HostFixture.PlayLevel(2, 1, null, HostFixture.DebugMode);
        // The level number is shown zero-padded to three digits, so level 2 reads 002.
        Assert.Equal("002", Text("SideBar/LevelDisplayInterno"));
        // Alpha1 reveals board 1 only: its coloured tiles become DISCOVERED while board 2's stay
        // NONE.
        HostFixture.Run("key Alpha1");
        Assert.All(ColouredTiles(1), t => Assert.Equal(TileState.DISCOVERED, t.State));
        Assert.All(ColouredTiles(2), t => Assert.Equal(TileState.NONE, t.State));
        // W and P together reveal the remaining boards and rewrite the profile. The first 11
        // ModeNormal chapters become SOLVED, and the twelfth stays OPEN with every level completed
        // and unlocked.
        HostFixture.Run("key W", "key P", "wait 3");
        Assert.All(ColouredTiles(3), t => Assert.Equal(TileState.DISCOVERED, t.State));
        Assert.True(GameObject.Find("CanvasLevelComplete").activeSelf);
        PlayerProfile profile = Toolbox.Instance.ProfileManager.GetActivePlayerProfile();
        Assert.All(profile.ModeNormal.Take(11), c => Assert.Equal(CaseStatus.SOLVED, c.Status));
        Assert.Equal(CaseStatus.OPEN, profile.ModeNormal[11].Status);
        Assert.All(profile.ModeNormal[11].Levels, l => Assert.True(l.Completed && !l.Locked));

        // Typing 5 into the debug input and pressing Load reloads InGame, which is its second
        // load. LevelLoader's LoadLevelNumber is then 5 and the display reads 005.
        HostFixture.Run("type DebugLevel/LevelInput 5", "click DebugLevel/Load", "wait 2");
        Assert.Equal(2, HostFixture.Loaded.Count(s => s == Scenes.InGame));
        Assert.Equal("005", Text("SideBar/LevelDisplayInterno"));
        Assert.Equal(5, Object.FindObjectOfType<LevelLoader>().LoadLevelNumber);
    }

    [Fact]
    public void WithoutDebugTheKeysAndDebugObjectsDoNothing()
    {
        // The same level without DebugMode has no debug display or loader objects. W, Alpha1 and P
        // change neither the tiles nor the profile, whose first chapter stays OPEN and second
        // UNAVAILABE.
        HostFixture.PlayLevel(2, 1);
        Assert.Null(GameObject.Find("LevelDisplayInterno"));
        Assert.Null(GameObject.Find("DebugLevel"));
        HostFixture.Run("key W", "key Alpha1", "key P", "wait 1");
        Assert.All(ColouredTiles(1), t => Assert.Equal(TileState.NONE, t.State));
        Assert.Equal(CaseStatus.OPEN, Toolbox.Instance.ProfileManager.GetActivePlayerProfile().ModeNormal[0].Status);
        Assert.Equal(CaseStatus.UNAVAILABE, Toolbox.Instance.ProfileManager.GetActivePlayerProfile().ModeNormal[1].Status);
    }

    [Fact]
    public void EscapeIsIgnoredWhileAPopUpIsOpenOrTheLevelHasEndedAndATileSetChangesTheTiles()
    {
        HostFixture.PlayLevel(2, 1, null, HostFixture.DebugMode);
        // With the options window opened over the pause menu, Escape leaves both windows open.
        HostFixture.Run("key Escape", "wait 0.5", "click EscMenuWindow/Options", "wait 0.5", "key Escape", "wait 0.5");
        Assert.True(Window("EscMenuWindow").Opened);
        Assert.True(Window("OptionsWindow").Opened);
        // A block set chosen in the level changes the tiles at once.
        HostFixture.Run("click OptionsWindow/Block2", "wait 0.1");
        Assert.Equal("BoardTilesBackground_2", GameObject.Find("Board1/Tiles/Tile_1x1/bg").GetComponent<UnityEngine.UI.Image>().sprite.name);
        // Escape also leaves the pause menu open while the main-menu confirmation is up. After
        // answering No, Escape closes it and time returns to scale 1.
        HostFixture.Run("click OptionsWindow/Close", "wait 0.5", "click EscMenuWindow/MainMenu", "wait 0.5", "key Escape", "wait 0.5");
        Assert.True(Window("EscMenuWindow").Opened);
        HostFixture.Run("click MainMenuConfirm/No", "wait 0.5", "key Escape", "wait 0.5");
        Assert.False(Window("EscMenuWindow").Opened);
        Assert.Equal(1f, Time.timeScale);

        // W in debug mode ends the level. After that, Escape opens nothing and time stays at scale
        // 1.
        HostFixture.Run("key W", "wait 1", "key Escape", "wait 0.5");
        Assert.False(Window("EscMenuWindow").Opened);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HintsFollowTheModeAndAChosenModeIsNotAskedAgain()
    {
        // The profile hook sets a chosen mode before the level loads. After the tutorial, the mode
        // window therefore stays closed and the UI canvas is fully visible.
        HostFixture.PlayLevel(1, 0, p =>
        {
            p.GameModeChoosen = true;
            p.GameMode = GameMode.EASY;
        });
        Hints hints = Object.FindObjectOfType<Hints>();
        HostFixture.Run("click Tutorial/Close", "wait 1");
        Assert.False(Window("GameModeWindow").Opened);
        Assert.Equal(1f, GameObject.Find("CanvasInGameUI").GetComponent<CanvasGroup>().alpha);
        Assert.All(Object.FindObjectsOfType<Indicator>(), i => Assert.Equal(GameMode.EASY, ClueMode(i)));
        // A discovery in Easy mode leaves the hint gauge's FillAmount at 0.
        ColouredTiles(1)[0].State = TileState.DISCOVERED;
        Assert.Equal(0f, hints.Item.FillAmount);
    }
}

/*
 * Checks which cut scene each level start leads to and how long it runs. A test starts either from
 * the chapter screen or directly with Game.Start, and moves time on with HostFixture waits.
 * HostFixture.Loaded lists the loaded scenes in order, so a test can check the whole path, such as
 * Reset coming before MainScreen.
 */
using I2.Loc;
using MicroUI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;

public class CutSceneTests
{
    // A profile with chapter 1's first `done` levels done, then the chapter screen as a new user
    // reaches it; the chapter's level slot is clicked once the screen has faded in.
    private static void PlayFromChapterScreen(int done, string chapter, System.Action<PlayerProfile> edit = null)
    {
        HostFixture.OpenChapterScreen(done, edit);
        HostFixture.Run("click " + chapter, "wait 0.5", "click Level1", "wait 1.1");
    }

    private static string Active => SceneManager.GetActiveScene().name;

    [Fact]
    public void LevelOnePlaysTheIntroStoryThenLoadsTheBoard()
    {
        PlayFromChapterScreen(0, "Chapter_1");
        HostFixture.Run("wait 0.4");
        Assert.Equal(Scenes.CutScene, Active);
        Assert.True(Toolbox.Instance.ProfileManager.GetActivePlayerProfile().IntroPlayed);
        CanvasGroup story = GameObject.Find("Story").GetComponent<CanvasGroup>();
        TextMeshProUGUI text = GameObject.Find("StoryText").GetComponent<TextMeshProUGUI>();
        Assert.True(GameObject.Find("Video").GetComponent<VideoPlayer>().isPlaying);

        // The story panel stays hidden for the first four seconds of the scene and is fully shown
        // a second later, on its first page. The second page shows seven seconds after that.
        HostFixture.Run("wait 4");
        Assert.Equal(0f, story.alpha);
        HostFixture.Run("wait 1");
        Assert.Equal(1f, story.alpha);
        Assert.Equal(LocalizationManager.GetTermTranslation("Interface/Cutscene1"), text.text);
        Assert.Equal(1, text.pageToDisplay);

        HostFixture.Run("wait 7");
        Assert.Equal(2, text.pageToDisplay);
        HostFixture.Run("wait 6");
        Assert.Equal(Scenes.CutScene, Active);
        // The scene is still running six seconds after the second page is checked, and has moved
        // to BoardLoading two seconds later.
        HostFixture.Run("wait 2");
        Assert.Equal(Scenes.BoardLoading, Active);
    }

    [Fact]
    public void LevelsOfTheConfigPlayTheirPaperAndOthersGoStraightToTheBoard()
    {
        // Ten done levels plus an open case 2 with its first level unlocked make Level1 of
        // Chapter_2 start LeveCutScene. Two seconds in, the book has turned to paper 1 and the
        // voice clip is voice_0.
        PlayFromChapterScreen(10, "Chapter_2", p =>
        {
            p.ModeNormal[1].Status = CaseStatus.OPEN;
            p.ModeNormal[1].Levels[0].Locked = false;
        });
        Assert.Equal(Scenes.LeveCutScene, Active);
        BookPro book = Object.FindObjectOfType<BookPro>();
        AudioSource voice = GameObject.Find("LevelCutScene").GetComponent<AudioSource>();
        Assert.Equal(0, book.CurrentPaper);
        HostFixture.Run("wait 2");
        Assert.Equal(1, book.CurrentPaper);
        Assert.Equal("voice_0", voice.clip.name);
        HostFixture.Run("wait 8.5");
        Assert.Equal(Scenes.LeveCutScene, Active);
        HostFixture.Run("wait 2");
        Assert.Equal(Scenes.BoardLoading, Active);

        HostFixture.Run("wait 1");
        // Level 71 gets no paper: after InGame the next scene is BoardLoading again. Read from its
        // third entry, Loaded therefore gives the cut scene, board loading, the game, then board
        // loading.
        Toolbox.Instance.ChapterManager.PlaySelectedLevel(71);
        HostFixture.Run("wait 1.1");
        Assert.Equal(new[] { Scenes.LeveCutScene, Scenes.BoardLoading, Scenes.InGame, Scenes.BoardLoading }, HostFixture.Loaded.GetRange(2, 4));
    }

    [Fact]
    public void SkipLeavesEitherCutSceneAtOnce()
    {
        foreach (string scene in new[] { Scenes.CutScene, Scenes.LeveCutScene })
        {
            HostFixture.NewWorld();
            Toolbox.Instance.SelectedLevel = 11;
            Game.Start(scene);
            // In both cut scenes, a Skip click two seconds in leaves the scene running. A click
            // eight seconds in loads BoardLoading within 1.1 seconds.
            HostFixture.Run("wait 2", "click Skip/SkipButton", "wait 1.1");
            Assert.Equal(scene, Active);
            HostFixture.Run("wait 6", "click Skip/SkipButton", "wait 1.1");
            Assert.Equal(Scenes.BoardLoading, Active);
        }
    }

    [Fact]
    public void AfterTheFinalLevelTheBookStaysOnTheEndingPage()
    {
        HostFixture.NewWorld();
        Toolbox.Instance.SelectedChapter = 12;
        Toolbox.Instance.SelectedLevel = 120;
        Toolbox.Instance.GameEnding = true;
        Game.Start(Scenes.LeveCutScene);
        HostFixture.Run("wait 0.1");
        BookPro book = Object.FindObjectOfType<BookPro>();
        // Level 120 with GameEnding set opens the book on paper 10 with no right hot spot, and
        // clears the flag. Thirty seconds later it plays voice_10 and has loaded no other scene.
        Assert.Equal(10, book.CurrentPaper);
        Assert.False(Toolbox.Instance.GameEnding);
        Assert.Null(GameObject.Find("RightHotSpot"));

        HostFixture.Run("wait 30");
        Assert.Equal("voice_10", GameObject.Find("LevelCutScene").GetComponent<AudioSource>().clip.name);
        Assert.Equal(Scenes.LeveCutScene, Active);
        Assert.Equal(new[] { Scenes.LeveCutScene }, HostFixture.Loaded);
    }

    [Fact]
    public void TheEndingStoryPagesOnThenTheButtonReturnsToTheMainScreen()
    {
        HostFixture.NewWorld();
        Game.Start(Scenes.GameEnding);
        // The first NextButton click turns the story to page 2. The second click, like
        // MainScreenButton, leaves through Reset to MainScreen.
        HostFixture.Run("wait 0.5", "click NextButton", "wait 1.1");
        Assert.Equal(2, GameObject.Find("StoryText").GetComponent<TextMeshProUGUI>().pageToDisplay);
        Assert.Equal(Scenes.GameEnding, Active);
        HostFixture.Run("click NextButton", "wait 1.5");
        Assert.Equal(new[] { Scenes.GameEnding, Scenes.Reset, Scenes.MainScreen }, HostFixture.Loaded);

        HostFixture.NewWorld();
        Game.Start(Scenes.GameEnding);
        HostFixture.Run("wait 0.5", "click MainScreenButton", "wait 1.5");
        Assert.Equal(new[] { Scenes.GameEnding, Scenes.Reset, Scenes.MainScreen }, HostFixture.Loaded);
    }
}

/*
 * Drives the chapter and case screens through HostFixture scripts of clicks, hovers and waits. It
 * then checks the texts from Game.Show, which objects are active, and the saved profile. Each test
 * opens the chapter screen with a chosen number of done levels, and optionally a profile edit and
 * an action on Toolbox. The expected stars, curtains, percentages and pages follow from that
 * setup.
 */
using System.Collections.Generic;
using MicroUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class ChapterTests
{
    private static bool Active(string path)
    {
        return GameObject.Find(path) != null;
    }

    [Fact]
    public void ChaptersOpenByProfileAndAChapterShowsItsLevels()
    {
        // With two levels done, chapter 1 is open and its sound plays, and the saved profile
        // records CurtainPlayed. After a return through the main screen, that sound is not
        // playing.
        HostFixture.OpenChapterScreen(2);
        LevelChapter first = GameObject.Find("Chapter_1").GetComponent<LevelChapter>();
        Assert.True(first.Opened);
        Assert.False(GameObject.Find("Chapter_2").GetComponent<LevelChapter>().Opened);
        Assert.True(first.GetComponentInChildren<AudioSource>().isPlaying);
        Assert.True(HostFixture.SavedProfiles()[0].ModeNormal[0].CurtainPlayed);

        HostFixture.Run("wait 1", "click MainScreenBackButton", "wait 4", "click PlayButton", "wait 2");
        Assert.False(GameObject.Find("Chapter_1").GetComponentInChildren<AudioSource>().isPlaying);

        HostFixture.Run("click Chapter_1", "wait 1");
        Assert.Equal(new[] { "Chapter: 1" }, Game.Show("HeaderText"));
        // Two done levels give this layout. Level2 is played with two stars. Level3 is the next to
        // play, with no curtain. Level4 is still curtained, with no play button and an empty
        // display.
        Assert.Equal(new[] { "1 - 2" }, Game.Show("Level2/LevelDisplay"));
        Assert.True(Active("Level2/Played/Star2") && !Active("Level2/Played/Star3"));
        Assert.True(Active("Level3/Play") && !Active("Level3/Played") && !Active("Level3/Curtains/LeftCurtain"));
        Assert.True(Active("Level4/Curtains/LeftCurtain") && !Active("Level4/Play"));
        Assert.Equal(new[] { "" }, Game.Show("Level4/LevelDisplay"));
        HostFixture.Run("hover Level2");
        Assert.Equal(new[] { "Lighthouse", "Best time: 01:02", "1 - 2" }, Game.Show("Level2"));

        HostFixture.Run("click ChapterBackButton", "wait 1");
        Assert.Equal(new[] { "Select the chapter" }, Game.Show("HeaderText"));
        // Leaving the levels turns off raycasts on LevelWrapper and sets the selected chapter back
        // to 0.
        Assert.False(GameObject.Find("LevelWrapper").GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.Equal(0, Toolbox.Instance.SelectedChapter);
    }

    [Fact]
    public void CaseListSolvesReopensAndPlaysACase()
    {
        HostFixture.OpenChapterScreen(3, p =>
        {
            p.ModeNormal[1].Status = CaseStatus.OPEN;
            p.ModeNormal[1].Levels[0].Completed = true;
        });
        // With three levels done, Case001 shows 28%. Case003 was not opened by the edit, so its
        // button is not interactable.
        Assert.Equal(new[] { "Case 1:\nChapter", "28%" }, Game.Show("Case001"));
        Assert.False(GameObject.Find("Case003").GetComponent<Button>().interactable);

        // A right click marks the case solved in the saved profile. A left click on it then asks
        // for confirmation, and confirming sets it back to open without changing its percentage.
        HostFixture.Run("rclick Case001");
        Assert.Equal(CaseStatus.SOLVED, HostFixture.SavedProfiles()[0].ModeNormal[0].Status);
        HostFixture.Run("click Case001", "wait 1", "click ConfirmButton", "wait 1");
        Assert.Equal(CaseStatus.OPEN, HostFixture.SavedProfiles()[0].ModeNormal[0].Status);
        Assert.Equal("28%", Game.Show("Case001")[1]);

        HostFixture.Run("click Case001", "wait 1", "hover Foot2");
        Assert.StartsWith("<color=#7A3B12>Victim: </color>The night watchman\n", Game.Show("Description")[0]);
        Assert.Equal(new[] { "1:02" }, Game.Show("BestTimeTooltip"));
        FootprintLevel[] feet = UnityEngine.Object.FindObjectOfType<CaseDetails>().FootPrintScripts;
        // feet[2] is done and feet[3], global level 4, is not: after three done levels, the fourth
        // is the first left.
        Assert.True(feet[2].Completed && !feet[3].Completed && feet[3].GlobalLevel == 4);
        // Left before its highlight has faded in, an unselected footprint loses it.
        HostFixture.Run("hover Foot1", "wait 0.5");
        Assert.Equal(0f, GameObject.Find("Foot2/Over").GetComponent<CanvasGroup>().alpha);
        HostFixture.Run("click Foot2");
        Assert.Equal(new[] { "1 - 2" }, Game.Show("LevelSelectDisplay"));
        // A replay chosen in case 1 is not kept when case 2 opens: Play starts case 2's next level,
        // its first not done.
        HostFixture.Run("click BackButton", "wait 1", "click Case002", "wait 1");
        Assert.False(Active("LevelSelectDisplay"));
        HostFixture.Run("click PlayButton", "wait 2");
        // Level 12 follows from the edit, which marks only case 2's first level done.
        Assert.Equal(12, Toolbox.Instance.SelectedLevel);
        Assert.Equal("06Loading", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AfterAWonLevelWithFeedbackTheCaseOpensWithTheDialog()
    {
        // The feedback info set through the third argument opens case 1 with the dialog at the
        // centre and Play hidden. The info is marked inactive afterwards.
        HostFixture.OpenChapterScreen(1, null, () => Toolbox.Instance.LevelFeedback = new Toolbox.LevelFeedbackInfo { CaseNumber = 1, GlobalLevel = 1, Active = true });
        HostFixture.Run("wait 3");
        CaseDetails details = UnityEngine.Object.FindObjectOfType<CaseDetails>();
        Assert.Equal(1, Toolbox.Instance.SelectedChapter);
        Assert.Equal(Vector2.zero, details.FeedbackDialog.anchoredPosition);
        Assert.StartsWith("Good work, detective.", Game.Show("FeedbackDialog")[0]);
        Assert.False(details.PlayButton.gameObject.activeSelf);
        Assert.False(Toolbox.Instance.LevelFeedback.Active);
    }

    [Fact]
    public void TheCaseListFacesTheLastOpenCaseOrTheStoredPage()
    {
        // Each key is the number of the only case left open, with every other case set solved.
        // Each value is the page the ScrollSnap must show. Keys 11 and 0 both give page 9.
        var expected = new Dictionary<int, int> { { 2, 0 }, { 5, 4 }, { 11, 9 }, { 0, 9 } };
        foreach (KeyValuePair<int, int> open in expected)
        {
            HostFixture.OpenChapterScreen(0, p => p.ModeNormal.ForEach(c => c.Status = c.Number == open.Key ? CaseStatus.OPEN : CaseStatus.SOLVED));
            Assert.Equal(open.Value, UnityEngine.Object.FindObjectOfType<ScrollSnap>().CurrentPage);
        }
        HostFixture.OpenChapterScreen(0, null, () => Toolbox.Instance.CaseListCurrentPage = 6);
        Assert.Equal(6, UnityEngine.Object.FindObjectOfType<ScrollSnap>().CurrentPage);
    }

    [Fact]
    public void ClueLinesUnlockWithDoneLevels()
    {
        HostFixture.OpenChapterScreen(0);
        List<PlayerLevel> levels = Toolbox.Instance.ChapterManager.GetLevelsFromCase(1);
        foreach (int done in new[] { 1, 2, 5, 10 })
        {
            // The levels are changed in place on the manager's list, so each click on Case001
            // shows the new count.
            levels.ForEach(l => l.Completed = l.Level <= done);
            HostFixture.Run("click Case001");
            // Splitting on " ?" gives one more piece than there are hidden clues: three hidden
            // clues give four pieces.
            int unknown = Game.Show("Description")[0].Split(" ?").Length - 1;
            // Clues unlock at 2, 5 and 10 done levels. For example, 1 done level leaves 3 hidden
            // and 5 done levels leave 1.
            Assert.Equal(done < 2 ? 3 : done < 5 ? 2 : done < 10 ? 1 : 0, unknown);
        }
    }
}

using System;
using System.Linq;
using MicroUI;
using MiniGame;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MiniGameTests
{
    // On the host's board (Node1 and Node3 each joined to Node2, Node4 and Node6; Node5 blocked;
    // player on Node1, killer on Node3): the player blocks Node1, moves to Node2 (the killer flees
    // to Node6), then to Node3, which corners the killer on Node6.
    private static readonly string[] Chase =
    {
        "click Blockage", "click Board/Node2", "wait 1.5",
        "click Board/Node3", "wait 1.5", "click Board/Node6", "wait 4.5"
    };

    // A profile with chapter 1's first `done` levels done, the chapter screen, the case opened
    // in the case list, then the case details' mini-game button.
    private static MiniGameManager Open(int chapter, int done, Action<PlayerProfile> edit = null)
    {
        HostFixture.OpenChapterScreen(done, edit);
        HostFixture.Run("click Case" + chapter.ToString("000"), "wait 1", "click MiniGameButton", "wait 2");
        return Object.FindObjectOfType<MiniGameManager>();
    }

    private static Vector3 At(string node) => GameObject.Find("Board/" + node).transform.position;

    [Fact]
    public void TheCaseMiniGameChasesJailsAndOpensTheNextCase()
    {
        MiniGameManager game = Open(1, 10);
        Assert.Equal("09MiniGame", HostFixture.Loaded.Last());
        Assert.Equal(At("Node1"), game.Player.transform.position);
        Assert.Equal(At("Node3"), game.Killer.transform.position);

        HostFixture.Run("click Board/Node2", "wait 1.5", "click RestartButton", "wait 1");
        game = Object.FindObjectOfType<MiniGameManager>();
        Assert.Equal("Node1", game.Player.CurrentNode.name);
        Assert.Equal("Node3", game.Killer.CurrentNode.name);

        // Node3 is no neighbour of Node1; Node4 is, but the player is still moving.
        HostFixture.Run("click Board/Node3", Chase[0], Chase[1], "click Board/Node4");
        Assert.NotEqual(At("Node1"), game.Player.transform.position);
        Assert.NotEqual(At("Node2"), game.Player.transform.position);
        Assert.True(GameObject.Find("Board/Node1").GetComponent<MiniGameNode>().Blocked);
        Assert.Equal("x0", game.PlaceBlockButtonTextCount.text);
        HostFixture.Run(Chase.Skip(2).ToArray());

        Assert.True(MiniGameManager.KillerJailed);
        Assert.NotNull(GameObject.Find("EffectJail(Clone)"));
        Assert.Equal(Vector2.zero, game.FeedbackDialog.anchoredPosition);
        Assert.Equal(Host.Build.Term("MiniGame/KillerJailed"), game.TextTypeWritter.GetComponent<UnityEngine.UI.Text>().text);
        var saved = HostFixture.SavedProfiles();
        Assert.Equal(CaseStatus.OPEN, saved[0].ModeNormal[1].Status);

        HostFixture.Run("click FeedbackDialog/BackButton", "wait 2");
        Assert.Equal("07SelectChapter", HostFixture.Loaded.Last());
    }

    [Fact]
    public void TheKillerFleesToItsFarthestOpenNeighbourOrStays()
    {
        MiniGameManager game = Open(1, 0);
        HostFixture.Run(Chase.Take(3).ToArray());
        // The killer's open neighbours (not the player's Node2, not the blocked Node5): Node4 and
        // the farther Node6.
        Assert.True(Vector2.Distance(At("Node6"), At("Node2")) > Vector2.Distance(At("Node4"), At("Node2")));
        Assert.Equal("Node6", game.Killer.CurrentNode.name);

        HostFixture.Run(Chase.Skip(3).Take(2).ToArray());
        // Node6's neighbours are the blocked Node1 and the player's Node3: it stays and the turn
        // comes back.
        Assert.Equal("Node6", game.Killer.CurrentNode.name);
        Assert.Equal(MiniGame.Type.PLAYER, game.CurrentTurn);
    }

    [Fact]
    public void JailingTheKillerOfTheLastCaseLeadsToTheEnding()
    {
        Open(12, 0, p =>
        {
            p.ModeNormal[11].Status = CaseStatus.OPEN;
            p.ModeNormal[11].Levels.ForEach(l => l.Completed = true);
        });
        HostFixture.Run(Chase);
        Assert.True(Toolbox.Instance.GameEnding);
        HostFixture.Run("click FeedbackDialog/BackButton", "wait 2");
        Assert.Equal("10GameEnding", HostFixture.Loaded.Last());
    }

    [Theory]
    [InlineData(9, CaseStatus.UNAVAILABE)]
    [InlineData(10, CaseStatus.SOLVED)]
    public void TheNextCaseOpensOnlyWhenEveryLevelIsDoneAndItIsLocked(int levelsDone, CaseStatus next)
    {
        Open(1, levelsDone, p => p.ModeNormal[1].Status = next);
        HostFixture.Run(Chase);
        Assert.True(MiniGameManager.KillerJailed);
        Assert.Equal(next, Toolbox.Instance.ChapterManager.GetPlayerChapter(2).Status);
        Assert.False(Toolbox.Instance.GameEnding);
    }
}

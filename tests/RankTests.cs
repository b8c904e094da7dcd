/*
 * Tests for the rank screen. OpenRank opens it from Start, and Boot.Idle waits for the server's
 * first board. Reply feeds hand-made boards straight to MessageCenter. The checks read labels
 * under UIRoot/Rank and the buttons that exist under AwardButton.
 */
using System.IO;
using System.Linq;
using ProtoCode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankTests
{
    static RankListController OpenRank()
    {
        Boot.Scene();
        UIManager.Instance.OpenUI(EnumUIType.Rank);
        // Idle returns once the loading overlay is gone, that is once the rank reply has arrived.
        Boot.Idle();
        return Boot.Get<RankListController>("UIRoot/Rank");
    }

    static string Text(string path) => Boot.Get<Text>("UIRoot/Rank/" + path).text;

    // Each shown row as name + rank, the rank read from its medal for 1 to 3.
    static string Rows() => string.Join(",", Host.Find("UIRoot/Rank/List").GetComponentsInChildren().Select(c =>
        c._name.text + (c.no1.activeSelf ? "1" : c.no2.activeSelf ? "2" : c.no3.activeSelf ? "3" : c._rank.text)));

    /// <summary>
    /// Row i gets rank i + 1 and score 10 - i. The dispatch runs the handler before it returns, so
    /// tests assert right after it with no step.
    /// </summary>
    static void Reply(int rank, int maxRank, params string[] rows)
    {
        S2CQueryRank msg = new S2CQueryRank { rank = rank, var = 5, maxRank = maxRank, lastRank = rank, awardState = 1, resetTime = 60 };
        for (int i = 0; i < rows.Length; i++) msg.ranksInfos.Add(new RankInfo { rank = i + 1, nickName = rows[i], var = 10 - i });
        MemoryStream body = new MemoryStream();
        ProtoBuf.Serializer.Serialize(body, msg);
        MessageCenter.Instance.Dispatch(ProtocolCommand.protobuf_QueryRank, body.ToArray());
    }

    [Fact]
    public void OpeningRankShowsBoardOneWithOwnRowAwardCountdownAndList()
    {
        OpenRank();
        // The player holds rank 2 with a score of 25. The prize for rank 2 is 600, and the
        // countdown digits are single numerals.
        Assert.Equal(("2", "Tester", "25", "600"), (Text("MyRank/Rank"), Text("MyRank/Name"), Text("MyRank/Score"), Text("MyRank/Prize")));
        Assert.Equal(("No.2", "600"), (Text("AwardImage/Award/Rank"), Text("AwardImage/Award/Gold")));
        Assert.Null(Host.Find("UIRoot/Rank/AwardImage/NoAward"));
        Assert.Single(new[] { "Claim", "CantClaim", "Claimed" }, b => Host.Find("UIRoot/Rank/AwardButton/" + b) != null);
        Assert.All(new[] { "Day0", "Day1", "Hour0", "Hour1", "Min0", "Min1", "Sec0", "Sec1" }, d => Assert.Matches("^[0-9]$", Text("CountDown/" + d)));
        Assert.Equal("Ann1,Tester2,Bo3,Cy4,Di5", Rows());
        RankCell[] cells = Host.Find("UIRoot/Rank/List").GetComponentsInChildren();
        // Rows 1 to 3 show a medal and leave the rank text empty, and only rows 4 and 5 show
        // BGnoOther. Gold drops by rank: 1000, 600, 300, 200, 100.
        Assert.Equal(new[] { "", "", "", "4", "5" }, cells.Select(c => c._rank.text));
        Assert.Equal(new[] { "1000", "600", "300", "200", "100" }, cells.Select(c => c._gold.text));
        Assert.Equal(new[] { false, false, false, true, true }, cells.Select(c => c.BGnoOther.activeSelf));

        Boot.Scene();
        // From Main, the rank button opens Rank and removes Main's title.
        Host.Execute("click UIRoot/Main/Title/RankButton");
        Assert.NotNull(Host.Find("UIRoot/Rank"));
        Assert.Null(Host.Find("UIRoot/Main/Title"));
    }

    [Fact]
    public void OwnRowStandsAtItsCurrentRankWhenTheListLags()
    {
        OpenRank();
        // Traced: the player's own row is put at its current rank, wherever the list has it and
        // even when the list lacks it. Rank 5 with two rows appends "Tester5". With maxRank 3,
        // three rows are shown and C is dropped. Rank 0 shows no own row, "No rank" and prize 0.
        Reply(2, 10, "A", "B", "Tester", "C");
        Assert.Equal("A1,Tester2,B3,C4", Rows());
        Reply(2, 10, "A", "B", "C");
        Assert.Equal("A1,Tester2,B3,C4", Rows());
        Reply(5, 10, "A", "B");
        Assert.Equal("A1,B2,Tester5", Rows());
        Reply(1, 3, "A", "B", "Tester");
        Assert.Equal("Tester1,A2,B3", Rows());
        Reply(2, 3, "A", "B", "C");
        Assert.Equal("A1,Tester2,B3", Rows());
        Reply(0, 3, "A", "B", "C");
        Assert.Equal("A1,B2,C3", Rows());
        Assert.Equal("No rank", Text("MyRank/Rank"));
        Assert.Equal("0", Text("MyRank/Prize"));
    }

    [Fact]
    public void AnotherBoardIsRequestedAndSwitchesHeadersTheShownOneDoesNothing()
    {
        OpenRank();
        // Clicking the board already shown sends no request, so no overlay appears.
        Host.Execute("click UIRoot/Rank/TodayKills");
        Assert.Null(Host.Find("UIRoot/Loading"));
        Host.Execute("click UIRoot/Rank/WeekWins");
        Boot.Idle();
        Assert.Equal("Ann1,Bo2", Rows());
        Assert.Equal("No rank", Text("MyRank/Rank"));
        // Week wins show both the wins and week headers. On that board the player has no rank.
        Assert.Equal(new[] { "WinsHeader", "WeekHeader" }, new[] { "KillsHeader", "WinsHeader", "TodayHeader", "WeekHeader" }.Where(h => Host.Find("UIRoot/Rank/" + h) != null));
        Host.Execute("click UIRoot/Rank/TodayKills");
        Boot.Idle();
        Assert.Equal(new[] { "KillsHeader", "TodayHeader" }, new[] { "KillsHeader", "WinsHeader", "TodayHeader", "WeekHeader" }.Where(h => Host.Find("UIRoot/Rank/" + h) != null));
    }

    [Fact]
    public void ClaimingPaysGoldOnceShowsPopupAndFadesTheGoldBarChange()
    {
        RankListController rank = OpenRank();
        Host.Execute("click UIRoot/Rank/WeekKills");
        Boot.Idle();
        // Claiming the week-kills award pays 5000 once, prints the analytics line and turns the
        // button to Claimed.
        int gold = PlayerData.Instance.gold;
        string printed = Boot.Output(() =>
        {
            Host.Execute("click UIRoot/Rank/AwardButton/Claim");
            Boot.Idle();
        });
        Assert.Contains("Analytics: bonus 5000 from Source9", printed);
        Assert.Equal(gold + 5000, PlayerData.Instance.gold);
        Assert.NotNull(Host.Find("UIRoot/Rank/AwardButton/Claimed"));
        Assert.Null(Host.Find("UIRoot/Rank/AwardButton/Claim"));
        Assert.Equal("X5000", Boot.Get<UILabel>("UIRoot/Popups/UIGetGold(Clone)/Gold").text);
        EngineHost.Step();
        Host.Execute("click UIRoot/Popups/UIGetGold(Clone)/OK");
        Assert.Null(Host.Find("UIRoot/Popups/UIGetGold(Clone)"));

        UILabel total = Boot.Get<UILabel>("UIRoot/GoldBar/Gold"), change = Boot.Get<UILabel>("UIRoot/GoldBar/Change");
        Assert.Equal((gold + 5000 + "", "+5000", 1f), (total.text, change.text, change.alpha));
        // Clearing the total shows that the gold bar writes it again. The "+5000" alpha is between
        // 0.1 and 0.9 at 1.25 s and reaches 0 by 1.75 s.
        total.text = "";
        EngineHost.Run(1.25f);
        Assert.InRange(change.alpha, 0.1f, 0.9f);
        EngineHost.Run(0.5f);
        Assert.Equal((0f, gold + 5000 + ""), (change.alpha, total.text));

        // A second claim pays nothing.
        rank.OnClickAwardButton();
        Boot.Idle();
        Assert.Equal(gold + 5000, PlayerData.Instance.gold);
    }

    [Fact]
    public void AwardImageAndButtonShowOneStateByRankAndAwardState()
    {
        RankListController rank = OpenRank();
        RankAwardImage image = Boot.Get<RankAwardImage>("UIRoot/Rank/AwardImage");
        RankAwardButton button = Boot.Get<RankAwardButton>("UIRoot/Rank/AwardButton");
        // Traced cases: last rank 0 or 11 cannot claim. Ranks 3 and 10 can, showing Claim with
        // award state 1 and Claimed with 0. The last call leaves "No.10" paying 50 and "No.11"
        // paying 0.
        foreach (var (lastRank, state, shown, award) in new[] { (0, 1, "CantClaim", false), (3, 1, "Claim", true), (3, 0, "Claimed", true), (11, 1, "CantClaim", false), (10, 0, "Claimed", true) })
        {
            image.SetRankAwardImage(lastRank, state, 1, 10);
            button.SetRankAwardButton(lastRank, state, 10);
            Assert.Equal(new[] { shown }, new[] { "Claim", "CantClaim", "Claimed" }.Where(b => Host.Find("UIRoot/Rank/AwardButton/" + b) != null));
            Assert.Equal((award, !award, award, !award), (image.AwardImage.activeSelf, image.CantAwardImage.activeSelf, image.hadaward.activeSelf, image.noaward.activeSelf));
        }
        Assert.Equal(("No.10", "50", "No.11", "0"), (image.awardranktext.text, image.awardgoldtext.text, image.cantawardranktext.text, image.cantawardgoldtext.text));
    }

    [Fact]
    public void CountdownShowsTwoDigitsEachCountsDownAndStopsAtZero()
    {
        RankListController rank = OpenRank();
        string Digits() => string.Concat(new[] { "Day0", "Day1", "Hour0", "Hour1", "Min0", "Min1", "Sec0", "Sec1" }.Select(d => Text("CountDown/" + d)));
        // 90061 s is 1 day, 1 h, 1 min and 1 s, so adding 11 days shows 12 d 01 h 01 m 01 s. Each
        // second counts down, with 60 s rolling over to 59. Starting from 1 s, it stops at all
        // zeros.
        rank.rankCountDown.SetCountDownText(90061 + 86400 * 11);
        Assert.Equal("12010101", Digits());
        EngineHost.Run(1f);
        Assert.Equal("12010100", Digits());
        EngineHost.Run(1f);
        Assert.Equal("12010059", Digits());
        rank.rankCountDown.SetCountDownText(1);
        EngineHost.Run(3f);
        Assert.Equal("00000000", Digits());
    }

    [Fact]
    public void ReturnOpensMain()
    {
        OpenRank();
        Host.Execute("click UIRoot/Rank/Return");
        Assert.NotNull(Host.Find("UIRoot/Main"));
        Assert.Null(Host.Find("UIRoot/Rank"));
    }
}

/// <summary>
/// Returns only the active direct children of the list, in child order. Hidden cells are skipped.
/// </summary>
static class CellsExtension
{
    public static RankCell[] GetComponentsInChildren(this GameObject list) =>
        Enumerable.Range(0, list.transform.childCount).Select(i => list.transform.GetChild(i).gameObject)
            .Where(g => g.activeSelf).Select(g => g.GetComponent<RankCell>()).ToArray();
}

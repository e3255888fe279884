/*
 * Checks the hall's leaderboard and the player-profile panel against a scripted server. Friends
 * and Server are SC_RANK_DATA answers for the two boards; Rival and Me are SC_PLAYER_INFO answers
 * for the profile. OpenBoard and OpenFriendsBoard bring a board up, Rows and Labels read the built
 * UI back as string arrays, and AskedNames unpacks the CS_PLAYER_INFO requests the client sent. A
 * profile appears only once both the viewed player's answer and one's own are in, so tests either
 * script both answers or send them in a chosen order.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// J21: the leaderboard (LeaderboardUI, LeaderboardItem, SkillManager's rank data); J22: a player's profile (PlayerInfoModel).
public class LeaderboardTests
{
    /// <summary>
    /// Friends board, first u8 0, rows in unsorted order; the board sorts on each row's last u32,
    /// so 3200, 5400, 1800 and 900 become rival, player1, amy, bob.
    /// </summary>
    const string Friends = "SC_RANK_DATA u8:0 i16:4 str:player1 u32:0 u32:3200 str:rival u32:0 u32:5400 str:amy u32:0 u32:1800 str:bob u32:0 u32:900";
    /// <summary>
    /// Server board, first u8 1, sent already in score order; rival and player1 reappear so their
    /// rows can be checked on both boards.
    /// </summary>
    const string Server = "SC_RANK_DATA u8:1 i16:6 str:ace u32:0 u32:99000 str:zed u32:1 u32:87000 str:kim u32:2 u32:64000 str:lee u32:3 u32:30000 str:rival u32:4 u32:5400 str:player1 u32:5 u32:3200";
    // rival (1002, level 12, female) and player1: games, best score, combo, distance, races, wins, charm,
    // exp/gold/speed/soul bonus, skill combo/speed/gain, rune speed/monsters/exp/gold, speed races, wins, fences, best fence.
    const string Rival = "SC_PLAYER_INFO u32:1002 u8:12 str:rival u8:0 i16:2 u32:40 u32:5400 u32:60 u32:9000 u32:20 u32:15 u32:300 u32:1500 u32:1000 u32:500 u32:0 u32:3000 u32:2000 u32:4000 u32:300 u32:2 u32:5 u32:3 u32:10 u32:4 u32:50 u32:12";
    const string Me = "SC_PLAYER_INFO u32:1001 u8:5 str:player1 u8:1 i16:1 u32:40 u32:3200 u32:80 u32:7000 u32:10 u32:5 u32:300 u32:1000 u32:1000 u32:800 u32:0 u32:2000 u32:2000 u32:5000 u32:0 u32:0 u32:0 u32:0 u32:4 u32:1 u32:60 u32:12";

    const string Board = "LeaderboardUI(Clone)/Camera/Anchor/";
    const string Info = "PlayerInfoUI(Clone)/";

    /// <summary>
    /// Reads one named child of every LeaderboardItem under a board's Grid in hierarchy order;
    /// GetComponentsInChildren without includeInactive returns only active items. An inactive child
    /// reads as "-", PlayerName and PositionNum as label text, and any other child as its sprite
    /// name.
    /// </summary>
    static string[] Rows(GameRun run, string panel, string child)
    {
        return run.Find(Board + panel + "/Grid").GetComponentsInChildren<LeaderboardItem>().Select(i => i.transform.FindChild(child))
            .Select(t => !t.gameObject.activeSelf ? "-" : child == "PlayerName" || child == "PositionNum" ? t.GetComponent<UILabel>().text : t.GetComponent<UISprite>().spriteName).ToArray();
    }

    /// <summary>
    /// Reads a group's labels in index order; the group's children must be named 0, 1, 2 and so on,
    /// up to childCount minus one.
    /// </summary>
    static string[] Labels(GameRun run, string group)
    {
        return Enumerable.Range(0, run.Find(Info + group).transform.childCount).Select(i => run.Get<UILabel>(Info + group + "/" + i).text).ToArray();
    }

    /// <summary>
    /// Unpacks each CS_PLAYER_INFO payload as a u32 at offset 0, a 16-bit byte count at offset 4
    /// and that many UTF-8 bytes from offset 6, giving entries such as 1001:rival.
    /// </summary>
    static string[] AskedNames(GameRun run)
    {
        return run.Sent(PROTOCOL.CS_PLAYER_INFO).Select(p => BitConverter.ToUInt32(p, 0) + ":" + Encoding.UTF8.GetString(p, 6, BitConverter.ToInt16(p, 4))).ToArray();
    }

    /// <summary>
    /// Each SC_RANK_DATA answer fills one grid, so this waits until both have a row, then lets 0.1
    /// s pass before anything is read.
    /// </summary>
    static void OpenBoard(GameRun run)
    {
        run.LoginToHall();
        run.Do("click HallUI(Clone)/ButtonRank");
        run.WaitUntil(() => run.Find(Board + "PlayersScrollPanel/Grid/RankItemPrefab(Clone)") != null
            && run.Find(Board + "FriendsScrollPanel/Grid/RankItemPrefab(Clone)") != null, 5f, "the boards");
        run.Do("wait 0.1");
    }

    [Fact]
    public void TheHallsRankButtonAsksForTheBoardsAndShowsFriendsSortedAndTheServersRanksWithCrowns()
    {
        // Both rank answers are scripted on the one CS_RANK_DATA request.
        using (GameRun run = new GameRun(GameRun.LoginScript + "on CS_RANK_DATA send " + Friends + " send " + Server + "\n"))
        {
            OpenBoard(run);
            // The board asks once, with a four-byte payload.
            Assert.Equal("E9-03-00-00", BitConverter.ToString(run.WaitSent(PROTOCOL.CS_RANK_DATA, 1).Single()));

            // Only one board exists at a time: switching to friends removes the players' panel,
            // and switching back later removes the friends'.
            run.Do("click " + Board + "Panel/FriendLeaderboard");
            Assert.Null(run.Find(Board + "PlayersScrollPanel"));
            Assert.Equal(new[] { "rival", "player1", "amy", "bob" }, Rows(run, "FriendsScrollPanel", "PlayerName"));
            // Positions count from 1 after sorting; the first three rows get crown sprites and the
            // fourth hides its PositionLogo, read as "-".
            Assert.Equal(new[] { "1", "2", "3", "4" }, Rows(run, "FriendsScrollPanel", "PositionNum"));
            Assert.Equal(new[] { "PH-jinguan", "PH-yinguan", "PH-tongkuang", "-" }, Rows(run, "FriendsScrollPanel", "PositionLogo"));
            // Only player1's own row, index 1, has its Button active, so sprite names are reduced
            // to on; that same row has the PH-tiao2 background.
            Assert.Equal(new[] { "-", "on", "-", "-" }, Rows(run, "FriendsScrollPanel", "Button").Select(s => s == "-" ? s : "on").ToArray());
            Assert.Equal("PH-tiao2", Rows(run, "FriendsScrollPanel", "Background")[1]);
            // A row's Button opens LeaderboardIntro, whose own button closes it again.
            run.Do("click " + Board + "FriendsScrollPanel/Grid/RankItemPrefab(Clone)/Button");
            Assert.NotNull(run.Find("LeaderboardIntro(Clone)"));
            run.Do("click LeaderboardIntro(Clone)/button", "wait 0.1");
            Assert.Null(run.Find("LeaderboardIntro(Clone)"));

            run.Do("click " + Board + "Panel/ServerLeaderboard");
            Assert.Null(run.Find(Board + "FriendsScrollPanel"));
            Assert.Equal(new[] { "ace", "zed", "kim", "lee", "rival", "player1" }, Rows(run, "PlayersScrollPanel", "PlayerName"));
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, Rows(run, "PlayersScrollPanel", "PositionNum"));
            Assert.Equal(new[] { "PH-jinguan", "PH-yinguan", "PH-tongkuang", "-", "-", "-" }, Rows(run, "PlayersScrollPanel", "PositionLogo"));
            // On the server board player1's row is index 5 and carries the same background.
            Assert.Equal("PH-tiao2", Rows(run, "PlayersScrollPanel", "Background")[5]);

            run.Do("click " + Board + "Panel/ButtonOK", "wait 0.1");
            Assert.Null(run.Find("LeaderboardUI(Clone)"));
        }
    }

    [Fact]
    public void ARowAsksForThatPlayerAndOneselfAndTheProfileShowsTheirValuesWithOnesOwnColouredAgainstThem()
    {
        // Profiles are answered viewed player first, then one's own; the add request is answered
        // with an SC_ADD_FRIEND for rival.
        string script = GameRun.LoginScript + "on CS_RANK_DATA send " + Friends + " send " + Server + "\n" +
            "on CS_PLAYER_INFO send " + Rival + " send " + Me + "\n" +
            "on CS_ADD_PLAYERFRIEND send SC_ADD_FRIEND i16:1 u32:2 u8:0 str:rival u8:12 str:hi u8:1 u32:0\n";
        using (GameRun run = new GameRun(script))
        {
            OpenBoard(run);
            // rival tops the sorted friends board, so clicking the first row asks for two
            // profiles, both under the asker's id 1001: rival's and one's own.
            run.Do("click " + Board + "FriendsScrollPanel/Grid/RankItemPrefab(Clone)");
            run.WaitFor(Info + "mPlayerName");
            run.WaitUntil(() => AskedNames(run).Length == 2, 5f, "both asks");
            Assert.Equal(new[] { "1001:rival", "1001:player1" }, AskedNames(run));

            Assert.Equal("rival", run.Get<UILabel>(Info + "mPlayerName").text);
            Assert.Equal("12", run.Get<UILabel>(Info + "mPlayerLevel").text);
            Assert.Equal("XX-nv", run.Get<UISprite>(Info + "mPlayerSex").spriteName);
            // Rival's values in panel order; wins over races become a percentage: 15 of 20 races
            // gives 75%, 4 of 10 speed races 40%.
            Assert.Equal(new[] { "40", "5400", "60", "9000", "20", "15", "5", "75%", "10", "50", "12", "4", "40%" }, Labels(run, "mGameInfo0/GameInfoText"));
            // One's own column is coloured against the other player's value: equal gets [DDFF02]
            // (40 against 40), lower [DD0502] (3200 against 5400), higher [00E510] (80 against
            // 60).
            Assert.Equal(new[] { "[DDFF02]40", "[DD0502]3200", "[00E510]80", "[DD0502]7000", "[DD0502]10", "[DD0502]5", "[DDFF02]5", "[DD0502]50%", "[DD0502]4", "[00E510]60", "[DDFF02]12", "[DD0502]1", "[DD0502]25%" }, Labels(run, "mGameInfo0/MyGameInfoText"));
            // After the charm of 300, each bonus shows as 100% plus a hundredth of its value: 1500
            // gives 115%, 0 gives 100%.
            Assert.Equal(new[] { "300", "115%", "110%", "105%", "100%" }, Labels(run, "mGameInfo1/GameInfoText"));
            // Own 800 against rival's 500 gives 108% in the higher colour.
            Assert.Equal(new[] { "[DDFF02]300", "[DD0502]110%", "[DDFF02]110%", "[00E510]108%", "[DDFF02]100%" }, Labels(run, "mGameInfo1/MyGameInfoText"));
            // 3000 shows as 3s, 2000 as Speed +20% and 4000 as 4s; one's own column shows bare
            // values, 2, 20% and 5, coloured by the same rule.
            Assert.Equal(new[] { "3s", "Speed +20%", "4s" }, Labels(run, "mGameInfo2/GameInfoText"));
            Assert.Equal(new[] { "[DD0502]2", "[DDFF02]20%", "[00E510]5" }, Labels(run, "mGameInfo2/MyGameInfoText"));
            // 300 becomes Speed +3% and the other rune values show as sent; no own column is
            // checked for this group.
            Assert.Equal(new[] { "Speed +3%", "Monsters +2", "EXP +5", "Gold +3" }, Labels(run, "mGameInfo3/GameInfoText"));

            // The add button sends one CS_ADD_PLAYERFRIEND, and the scripted SC_ADD_FRIEND answer
            // makes rival a friend of the master character.
            run.Do("click " + Info + "mBtnAddFriend");
            byte[] add = run.WaitSent(PROTOCOL.CS_ADD_PLAYERFRIEND, 1).Single();
            Assert.Equal("E9-03-00-00-05-00-72-69-76-61-6C-EA-03-00-00-00", BitConverter.ToString(add));   // 1001, "rival", 1002, female
            run.WaitUntil(() => CharacterManager.Instance().GetMaster().GetISFriend("rival"), 5f, "rival a friend");

            run.Do("click " + Info + "mBtnClose", "wait 0.1");
            Assert.Null(run.Find("PlayerInfoUI(Clone)"));
        }
    }

    [Fact]
    public void TheProfileWaitsForEveryAnswerAndOnesOwnOrAFriendsShowsNoAddButton()
    {
        using (GameRun run = new GameRun(GameRun.LoginScript))
        {
            run.LoginToHall();
            // The login script has no rank or profile rules, so each answer is sent by hand; only
            // the friends board is filled, player1 first.
            OpenFriendsBoard(run, "str:player1 u32:0 u32:3200 str:rival u32:0 u32:1000");

            // One's own row: only one's own profile, without the comparison column or the add button.
            run.Do("click " + Board + "FriendsScrollPanel/Grid/RankItemPrefab(Clone)");
            run.WaitForPackage(PROTOCOL.CS_PLAYER_INFO);
            // Clicking one's own row asks only for oneself. WaitForPackage ensures at least one
            // ask, since Assert.All passes on an empty list.
            Assert.All(AskedNames(run), n => Assert.Equal("1001:player1", n));
            run.Server.Send(Me);
            run.WaitFor(Info + "mPlayerName");
            Assert.Equal("player1", run.Get<UILabel>(Info + "mPlayerName").text);
            // Sex byte 1 in Me gives XX-nan, where rival's 0 gave XX-nv.
            Assert.Equal("XX-nan", run.Get<UISprite>(Info + "mPlayerSex").spriteName);
            Assert.Equal("3200", run.Get<UILabel>(Info + "mGameInfo0/GameInfoText/1").text);
            // With no second player there is no comparison column and no add button.
            Assert.Null(run.Find(Info + "mGameInfo0/MyGameInfoText"));
            Assert.Null(run.Find(Info + "mBtnAddFriend"));
            // Closing both the profile and the board returns to the hall for the next
            // OpenFriendsBoard.
            run.Do("click " + Info + "mBtnClose", "click " + Board + "Panel/ButtonOK", "wait 0.1");

            // A friend's row: the profile shows only once both answers are in, and with no add button.
            run.Server.Send("SC_ADD_FRIEND i16:1 u32:2 u8:0 str:rival u8:12 str:hi u8:1 u32:0");
            // Rival must already be a friend when the board reopens, so that his profile leaves
            // the add button out.
            run.WaitUntil(() => CharacterManager.Instance().GetMaster().GetISFriend("rival"), 5f, "rival a friend");
            OpenFriendsBoard(run, "str:player1 u32:0 u32:3200 str:rival u32:0 u32:5400");
            run.Do("click " + Board + "FriendsScrollPanel/Grid/RankItemPrefab(Clone)");
            // Rival's answer alone leaves the profile closed through a 0.3 s wait; it opens only
            // after one's own answer, and own 3200 against rival's 5400 is coloured as lower.
            run.WaitUntil(() => AskedNames(run).Contains("1001:rival"), 5f, "the ask for rival");
            run.Server.Send(Rival);
            run.Do("wait 0.3");
            Assert.Null(run.Find("PlayerInfoUI(Clone)"));
            run.Server.Send(Me);
            run.WaitFor(Info + "mPlayerName");
            Assert.Equal("rival", run.Get<UILabel>(Info + "mPlayerName").text);
            Assert.Null(run.Find(Info + "mBtnAddFriend"));
            Assert.Equal("[DD0502]3200", run.Get<UILabel>(Info + "mGameInfo0/MyGameInfoText/1").text);
        }
    }

    /// <summary>
    /// Sends the friends SC_RANK_DATA with a fixed count of 2, so rows must hold exactly two
    /// entries; the server board stays empty, which is why only the friends grid is awaited.
    /// </summary>
    static void OpenFriendsBoard(GameRun run, string rows)
    {
        run.Do("click HallUI(Clone)/ButtonRank");
        run.Server.Send("SC_RANK_DATA u8:0 i16:2 " + rows);
        run.WaitFor(Board + "FriendsScrollPanel/Grid/RankItemPrefab(Clone)", 5f);
        run.Do("wait 0.1");
    }
}

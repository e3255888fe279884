using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J32: the speed race (level RaceGame) from the hall's speed-race button: heads ranked by distance, the gap to
// the leader against the elimination distance, the elimination countdown, spectating, super speed, speed beads
// and arrows, time over and the result screen back to the room or the hall.
public class SpeedRaceTests
{
    // runs/J32-speed.reply: 3 mystic stones used (super speed allowed); beads add 10% each up to 30% for 8 s,
    // elimination 15 s after falling 50 m behind, a race of 180 s, super speed item 90; the role (+10%) on the
    // left track, the robot 500 (+0%) in the middle, the player 2000001 (+60%) on the right.
    static readonly string Script = "http /Login/ {\"res\":0,\"UID\":\"1001\"}\n" +
        "on CS_HEARTBEAT send SC_HEARTBEAT\n" +
        "on CS_LOGIN send SC_RETURN_INFO u8:0 send SC_LOGIN u32:1001 str:player1 u8:1 u8:5 u32:1001 u32:1011 u32:1021 u32:1031 u32:0 u32:0 u32:0 u32:0 u32:0 u32:5000 u32:120 u32:200 i32:0 i32:0 i16:3 u8:0 i16:0 i16:0 u8:0 u32:0 u32:0 u8:0 send SC_SEND_CONFIG u32:1000 u32:3000 u32:8 u32:15 u32:50 u32:0 u32:180 u32:90\n" +
        "on CS_AUTO_MATCH send SC_ENTER_ROOM u8:2 u32:77 u8:0 u32:1000 u32:0 u8:0 u32:1100 u32:0 u32:1 u32:0 u32:0 u32:0 u32:0 send SC_SEND_MAP i16:12" + string.Concat(Enumerable.Repeat(" u32:1101 u32:0", 12)) + "\n" +
        "on CS_ENTER_ROOM send SC_ADD_PLAYER u32:500 str:robot u8:2 u8:3 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u8:1 u32:0 f32:0 f32:-1 f32:0 u32:0 u8:1 u32:0" +
        " send SC_ADD_PLAYER u32:2000001 str:rival u8:1 u8:4 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u8:2 u32:6000 f32:0 f32:-1 f32:0 u32:0 u8:1 u32:0" +
        " send SC_LOAD_GAME_SCENE i16:3 u32:1001 u8:0 u8:0 u32:500 u8:1 u8:1 u32:2000001 u8:2 u8:2\n" +
        "on CS_LODING_READY send SC_GAME_START u32:0 i16:3 u32:1001 u8:1 u32:500 u8:2 u32:2000001 u8:3\n" +
        "on CS_USE_ITEM send SC_USE_ITEM u32:1001 u32:90 u32:1001 u8:0 u32:0\n" +
        "on CS_COMEBACK_ROOM send SC_ENTER_ROOM u8:2 u32:0 u8:0 u32:1000 u32:0 u8:0 u32:1100 u32:0 u32:2 u32:0 u32:0 u32:0 u32:0\n";

    /// <summary>
    /// Award rows are read under this panel; the screen is a clone, so the path starts at its root.
    /// </summary>
    const string UI = "SpeedGameUI(Clone)/";
    const string Award = "GameStatisticsSpeed(Clone)/Camera/Anchor/AwardPanel/";
    /// <summary>
    /// Accounts come in finishing order (rival, robot, then the role), which is the order the award
    /// rows must show. The settlement's i16:2 i16:3 show as 2 passed and 3 in all.
    /// </summary>
    const string Settlement = "SC_SPEED_GAME_SETTLEMENT u32:2000001 u32:0 u32:500 u32:0 u32:1001 u32:0 u32:0 u32:0 u32:120 u32:30 i16:2 i16:3 u32:0 u32:0";

    // The hall's speed-race button through the room to the running race.
    static RaceGameStateManager StartRace(GameRun run)
    {
        // Logs in with the script's reply, so every test starts from the same hall state.
        run.LoginToHall();
        run.Do("click HallUI(Clone)/ButtonStart", "click HallUI(Clone)/ModePanel/ButtonMode3");
        // The wait also requires the state manager to exist and be GAMING, so the cast below never
        // meets a null instance or the loading phase.
        run.WaitUntil(() => Application.loadedLevelName == "RaceGame" && BaseStateManager.Instance() != null
            && BaseStateManager.Instance().m_GameState == GameState.GAMING, 20f, "the race to start");
        return (RaceGameStateManager)BaseStateManager.Instance();
    }

    static void Sim(GameRun run, float seconds, Func<bool> until = null)
    {
        // Uses the same stepping as the other race tests. When until turns true, stepping stops
        // before the time runs out.
        GameRaceTests.Sim(run, seconds, until);
    }

    static uint[] Uints(byte[] payload, int count)
    {
        // Reads count consecutive 4-byte words from the start of the payload. A payload shorter
        // than count*4 bytes throws, which fails the test.
        return Enumerable.Range(0, count).Select(i => BitConverter.ToUInt32(payload, i * 4)).ToArray();
    }

    static string Label(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    static float Gap(RaceGameStateManager race)
    {
        // Rank 0 is the leader, so the result is positive while the role is behind. The
        // elimination rule compares this against the configured 50 m.
        return race.GetRankList()[0].fDistance - CharacterManager.Instance().GetMaster().transform.position.z;
    }

    static bool CountingDown(GameRun run)
    {
        // The countdown object exists only while the countdown runs, so its presence alone is the
        // test.
        return run.Find(UI + "mSkillAniObj/10SecondCountDown") != null;
    }

    [Fact]
    public void TheHallsSpeedRaceRanksTheHeadsEliminatesTheRoleBehindTheLeaderAndSettlesBackToTheRoom()
    {
        using (GameRun run = new GameRun(Script))
        {
            RaceGameStateManager race = StartRace(run);
            Master master = CharacterManager.Instance().GetMaster();
            // Compared as hex, so the whole payload, including its length, must match.
            Assert.Equal("e903000002", Convert.ToHexString(run.WaitSent(PROTOCOL.CS_AUTO_MATCH, 1).Single()).ToLowerInvariant());
            // Room 77 is the one the script's SC_ENTER_ROOM gives.
            Assert.Equal(new uint[] { 1001, 77 }, Uints(run.WaitSent(PROTOCOL.CS_LODING_READY, 1).Single(), 2));

            // The heads in the order of the distances: the rival ahead, the role, the robot behind.
            Sim(run, 4f);
            // Heads follow the load order: the role is 0, the robot 1 and the rival 2. The farther
            // a player has run, the higher its head sits.
            Func<string, float> y = head => run.Find(UI + "mPlayers/" + head).transform.localPosition.y;
            Assert.True(y("Player2") > y("Player0") && y("Player0") > y("Player1"));
            Assert.Equal("YX-2nd-1", run.Get<UISprite>(UI + "mPlayers/Player0/Rank1").spriteName);
            Assert.Equal("[00FF00]rival", Label(run, UI + "mPlayers/Player2/Name"));
            string ahead = Label(run, UI + "mPlayers/Player2/Distance");   // the rival's lead, refreshed each second
            Assert.EndsWith("M", ahead);
            // The label is refreshed only once a second while the rival keeps pulling away, so it
            // may trail the live gap by a few metres.
            Assert.InRange(int.Parse(ahead.TrimEnd('M')), Gap(race) - 4f, Gap(race) + 1f);
            // The gap to the leader against the configured elimination distance, with at most one
            // decimal.
            Assert.Matches(@"^\d+(\.\d)?m/50m$", Label(run, UI + "mTime/Distance"));
            // 180 s configured minus the 4 s run gives 176 s, shown as 02:56.
            Assert.Equal("02:56", Label(run, UI + "mTime/Time"));

            // 50 m behind the leader the countdown starts; its end eliminates the role, who tells the server how far it came.
            Sim(run, 20f, () => CountingDown(run));
            // The configured 15 s countdown reads 14 as soon as its first fraction of a second has
            // passed.
            Assert.Equal("14", Label(run, UI + "mSkillAniObj/10SecondCountDown"));
            Assert.True(Gap(race) >= 50f);
            // Allows a little over the 15 s countdown.
            Sim(run, 16f, () => race.m_GameState == GameState.ELIMINATION);
            Assert.NotNull(run.Find(UI + "mEliminated"));
            byte[] fail = run.WaitSent(PROTOCOL.CS_SPEED_GAME_FAIL, 1).Single();
            Assert.Equal(new uint[] { 1001, 77 }, Uints(fail, 2));
            // The distance goes out as a whole number of metres, so it lies within 1 m below the
            // role's z.
            Assert.InRange(BitConverter.ToUInt32(fail, 8), master.transform.position.z - 1f, master.transform.position.z);

            // 3 s later the role watches the leader; the heads of those still running can be clicked to watch them.
            Sim(run, 3.5f);
            Assert.Equal(GameState.VIEW, race.m_GameState);
            Assert.NotNull(run.Find(UI + "mExitBtn"));
            // Red marks the watched player's name.
            Assert.StartsWith("[FF0000]", Label(run, UI + "mPlayers/Player2/Name"));
            run.Do("click " + UI + "mPlayers/Player1");
            // A little over one of the heads' one-second refreshes, so the colours show the new
            // choice.
            Sim(run, 1.1f);
            Assert.Equal("[FF0000]robot", Label(run, UI + "mPlayers/Player1/Name"));
            Assert.Equal("[00FF00]rival", Label(run, UI + "mPlayers/Player2/Name"));

            // Time over: the role, out since its elimination, reports where it stopped; then the result and its OK back to the room.
            run.Server.Send("SC_SPEED_GAME_TIME_OVER");
            byte[] over = run.WaitSent(PROTOCOL.CS_SPEED_GAME_TIME_OVER, 1).Single();
            // The role has not moved since its elimination, so account, room and distance repeat
            // the fail message.
            Assert.Equal(Uints(fail, 3), Uints(over, 3));
            Assert.Null(run.Find(UI + "mTime/Time"));
            run.Server.Send(Settlement);
            run.WaitFor(Award + "OK", 10f);
            Assert.Equal(new[] { "rival", "robot", "player1" }, new[] { 1, 2, 3 }.Select(i => Label(run, Award + "Player" + i + "/PlayerName")));
            Assert.Null(run.Find(Award + "Player4"));
            Assert.NotNull(run.Find(Award + "Result/Lose"));
            Assert.Null(run.Find(Award + "Result/Win"));
            // Gold and exp come straight from the settlement; its two i16 values land as 3 in all
            // and 2 passed.
            Assert.Equal(new[] { "120", "30", "3", "2" }, new[] { "Gold/GoldNum", "Exp/ExpNum", "Info/AllPassText", "Info/PassText" }.Select(p => Label(run, Award + p)));
            run.Do("click " + Award + "OK");
            Assert.Equal(new uint[] { 1001, 77 }, Uints(run.WaitSent(PROTOCOL.CS_COMEBACK_ROOM, 1).Single(), 2));
            // Both the level name and the scene object must have changed.
            run.WaitUntil(() => Application.loadedLevelName == "Room" && SceneManager.Instance().GetCurScene() is RoomScene, 5f, "the room");
            Assert.Null(run.Find("GameStatisticsSpeed(Clone)"));
        }
    }

    static CharGameController Controller(uint account)
    {
        // The cast holds only for players in the race, which the script adds.
        return (CharGameController)((Player)CharacterManager.Instance().GetCharacter(account)).GetController();
    }

    // The countdown runs the configured 15 s (not a fixed 10): super speed, the item button shown during the
    // countdown, brings the role back within 50 m, which stops it; falling behind again starts it from 15 s.
    // Super speed is used once; with fewer than 3 mystic stones used its button shows but takes no click.
    [Fact]
    public void TheCountdownRunsTheConfiguredTimeAndStartsAgainFullAfterSuperSpeedBringsTheRoleBack()
    {
        using (GameRun run = new GameRun(Script))
        {
            RaceGameStateManager race = StartRace(run);
            CharGameController me = Controller(1001);
            Sim(run, 20f, () => CountingDown(run));
            // With 3 stones used the icon carries no label; with fewer it does.
            Assert.Null(run.Find(UI + "mItemIcon/Label"));
            run.Do("click " + UI + "mItemIcon");
            Assert.Null(run.Find(UI + "mItemIcon"));
            // One click asks for the item first, then uses item 90, the configured super-speed
            // item, on the role itself.
            Assert.Equal(new uint[] { 1001, 77, 111 }, Uints(run.WaitSent(PROTOCOL.CS_GET_ITEM, 1).Single(), 3));
            Assert.Equal(new uint[] { 1001, 77, 90, 1001 }, Uints(run.WaitSent(PROTOCOL.CS_USE_ITEM, 1).Single(), 4));
            run.WaitUntil(() => me.GetCurrentSuperAddSpeed() == 8000, 5f, "the super speed");

            // Super speed brings the role back within 50 m, which ends the countdown without an
            // elimination.
            Sim(run, 3f, () => !CountingDown(run));
            Assert.True(Gap(race) < 50f);
            Assert.Equal(GameState.GAMING, race.m_GameState);
            Sim(run, 10f, () => CountingDown(run));
            // Timed from the second countdown's start to check that it runs the full configured 15
            // s again.
            float start = Time.time;
            Assert.Equal("14", Label(run, UI + "mSkillAniObj/10SecondCountDown"));
            // Super speed is used only once, so the icon does not come back.
            Assert.Null(run.Find(UI + "mItemIcon"));
            Sim(run, 20f, () => race.m_GameState == GameState.ELIMINATION);
            Assert.InRange(Time.time - start, 14.9f, 15.1f);
            Assert.Single(run.WaitSent(PROTOCOL.CS_SPEED_GAME_FAIL, 1));
            // The single use message shows the second countdown offered no more super speed.
            Assert.Single(run.WaitSent(PROTOCOL.CS_USE_ITEM, 1));
        }
        // Only the login reply contains this sequence, so the only change is 2 stones used instead
        // of 3.
        using (GameRun run = new GameRun(Script.Replace("i32:0 i32:0 i16:3", "i32:0 i32:0 i16:2")))
        {
            StartRace(run);
            Sim(run, 20f, () => CountingDown(run));
            Assert.NotNull(run.Find(UI + "mItemIcon/Label"));
            // The click is refused, and nothing is sent.
            Assert.Contains("disabled", run.Do("click " + UI + "mItemIcon"));
            Assert.Empty(run.Sent(PROTOCOL.CS_USE_ITEM));
        }
    }

    // Beads in a row, each within the 8 s of the last, chain 1, 2, 3, 4 (CS_CROSSED_ADD_SPEED) while the speed-up
    // stops at its 30%; after a gap longer than 8 s the chain starts again at 1. The speed arrow in the middle lane
    // asks for its item (CS_ITEM_ADDSPEED); another player's chain from the server is held to the same 30%.
    [Fact]
    public void SpeedBeadsChainUpToTheMostSpeedAndStartAgainAfterAGapAndTheArrowAsksForItsItem()
    {
        using (GameRun run = new GameRun(Script.Replace("u8:2 u32:6000", "u8:2 u32:0")))
        {
            StartRace(run);
            CharGameController me = Controller(1001);
            Func<string> chain = () => run.Find(UI + "mComboObj/ComboNum") == null ? "" : Label(run, UI + "mComboObj/ComboNum");
            Sim(run, 40f, () => chain() == "4");
            // Four beads at 10% each would make 40; the speed-up stops at the configured 30.
            Assert.Equal("30", Label(run, UI + "mSpeedObj/SpeedupNum"));
            Assert.Equal("YX-moji-1", run.Get<UISprite>(UI + "mSpeedObj/Background").spriteName);
            Assert.Equal(30, me.GetCurrentCrossAddSpeed());
            byte[][] beads = run.WaitSent(PROTOCOL.CS_CROSSED_ADD_SPEED, 4);
            // The chain count follows the account and room words, at byte 8.
            Assert.Equal(new short[] { 1, 2, 3, 4 }, beads.Select(b => BitConverter.ToInt16(b, 8)));
            Assert.Equal(new uint[] { 1001, 77 }, Uints(beads[0], 2));

            run.Do("swipe right");
            // Moving to the middle lane puts the role onto a speed arrow.
            Sim(run, 10f, () => me.GetCurrentSpeedTrigerSpeed() > 0);
            Assert.Equal(new uint[] { 1001, 77, 135 }, Uints(run.WaitSent(PROTOCOL.CS_ITEM_ADDSPEED, 1).Single(), 3));
            Assert.Equal(4, run.WaitSent(PROTOCOL.CS_CROSSED_ADD_SPEED, 4).Length);
            Sim(run, 10f, () => me.transform.position.z > 350f);
            run.Do("swipe left");
            // This waits out a gap longer than the 8 s window, so the next bead starts the chain
            // again.
            Sim(run, 15f, () => chain() == "1");
            Assert.Equal("10", Label(run, UI + "mSpeedObj/SpeedupNum"));
            Assert.Equal(1, BitConverter.ToInt16(run.WaitSent(PROTOCOL.CS_CROSSED_ADD_SPEED, 5)[4], 8));
            Assert.Equal(3, run.WaitSent(PROTOCOL.CS_ITEM_ADDSPEED, 3).Length);   // one an arrow passed in the middle lane (z 245, 295, 345)

            run.Server.Send("SC_CROSSED_ADD_SPEED u32:2000001 i16:9");
            // A server chain of 9 would give 90%, but the rival is held to the same 30%.
            run.WaitUntil(() => Controller(2000001).GetCurrentCrossAddSpeed() == 30, 5f, "the rival's speed-up");
        }
    }

    // Heads take clicks only once the role is out; the watched player's elimination turns the view to the leader
    // after 3 s, its leaving at once. The client's own clock running out waits for the server's time over, which is
    // answered with the role's distance.
    [Fact]
    public void SpectatingFollowsTheClickedHeadAndMovesOnWhenTheWatchedPlayerFailsOrLeavesAndTimeOverWaitsForTheServer()
    {
        // Only the config contains this sequence; a 50 s race lets the client's clock run out
        // inside the test.
        using (GameRun run = new GameRun(Script.Replace("u32:180 u32:90", "u32:50 u32:90")))
        {
            RaceGameStateManager race = StartRace(run);
            Sim(run, 1f);
            // Heads refuse clicks while the role is still running.
            Assert.Contains("disabled", run.Do("click " + UI + "mPlayers/Player1"));
            Sim(run, 40f, () => race.m_GameState == GameState.ELIMINATION);
            Sim(run, 3.5f);
            run.Do("click " + UI + "mPlayers/Player1");
            Sim(run, 1.1f);
            Assert.Equal("[FF0000]robot", Label(run, UI + "mPlayers/Player1/Name"));

            run.Server.Send("SC_SPEED_GAME_FAIL u32:500");
            run.WaitUntil(() => race.m_GameState == GameState.ELIMINATION, 5f, "the robot's elimination");
            // Longer than the 3 s after which a watched player's elimination moves the view.
            Sim(run, 4.5f);
            Assert.NotNull(run.Find(UI + "mPlayers/Player1/Eliminate"));
            Assert.Equal(GameState.VIEW, race.m_GameState);
            Assert.Equal("[FF0000]rival", Label(run, UI + "mPlayers/Player2/Name"));
            // An eliminated player's head no longer takes a click.
            Assert.Contains("disabled", run.Do("click " + UI + "mPlayers/Player1"));

            run.Server.Send("SC_DEL_PALYER u32:2000001");
            run.WaitUntil(() => run.Find(UI + "mPlayers/Player2/Offline") != null, 5f, "the rival offline");
            // The player who left is not watched, so its name loses the red.
            Assert.StartsWith("[00FF00]", Label(run, UI + "mPlayers/Player2/Name"));
            Assert.Equal(500u, race.GetRankList()[0].AccountID);   // the one who left goes last; the view moves to the first
            Sim(run, 1.1f);
            // Leaving moves the view at once, without the 3 s wait.
            Assert.Equal("[FF0000]robot", Label(run, UI + "mPlayers/Player1/Name"));

            Sim(run, 15f, () => race.m_GameState == GameState.PASSFINAL);
            Assert.True(race.GetGameTime() <= 0f);
            // After the client's clock runs out, nothing is reported until the server's time over
            // arrives.
            run.Do("wait 0.3");
            Assert.Empty(run.Sent(PROTOCOL.CS_SPEED_GAME_TIME_OVER));
            run.Server.Send("SC_SPEED_GAME_TIME_OVER");
            Assert.Equal(new uint[] { 1001, 77 }, Uints(run.WaitSent(PROTOCOL.CS_SPEED_GAME_TIME_OVER, 1).Single(), 2));
        }
    }

    // Out of the race, the role may leave (CS_QUIT_ROOM): the server's own result for it shows its rank alone, and
    // the screen closes by itself after its 10 s countdown, back to the hall.
    [Fact]
    public void AnEliminatedRoleLeavesWithItsOwnResultWhichClosesByItselfToTheHall()
    {
        using (GameRun run = new GameRun(Script))
        {
            RaceGameStateManager race = StartRace(run);
            Sim(run, 40f, () => race.m_GameState == GameState.ELIMINATION);
            // The exit button shows only after the 3 s that follow elimination.
            Assert.Null(run.Find(UI + "mExitBtn"));
            Sim(run, 3.5f);
            run.Do("click " + UI + "mExitBtn");
            Assert.Null(run.Find("SpeedGameUI(Clone)"));
            Assert.Equal(new uint[] { 1001, 77 }, Uints(run.WaitSent(PROTOCOL.CS_QUIT_ROOM, 1).Single(), 2));

            // This result puts the role at rank 3 alone, with 40 gold and 10 exp; its i16 values
            // show as 1 passed and 2 in all.
            run.Server.Send("SC_BREAKOFFSETTLEMENT u32:0 u32:40 u32:10 i16:1 i16:2 u8:3");
            run.WaitFor(Award + "OK", 10f);
            Assert.Equal("player1", Label(run, Award + "Player3/PlayerName"));
            Assert.Null(run.Find(Award + "Player1"));
            Assert.NotNull(run.Find(Award + "Result/Lose"));
            Assert.Null(run.Find(Award + "Gold/Card"));
            Assert.Equal(new[] { "40", "10", "2", "1" }, new[] { "Gold/GoldNum", "Exp/ExpNum", "Info/AllPassText", "Info/PassText" }.Select(p => Label(run, Award + p)));
            // A little over the result screen's 10 s countdown.
            Sim(run, 11f, () => Application.loadedLevelName == "Hall");
            // Room 0 shows the role has left the room as well as the race.
            Assert.Equal(0u, CharacterManager.Instance().GetMaster().GetMasterCurRoomID());
            Assert.Empty(run.Sent(PROTOCOL.CS_COMEBACK_ROOM));
        }
    }
}

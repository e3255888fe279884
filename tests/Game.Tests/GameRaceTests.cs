using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J30: the Game level from the hall's single run (mode 1) and from a room's item race (mode 4).
public class GameRaceTests
{
    // The login of GameRun with five stamina hearts, the single run's answers (runs/J30-single.reply).
    internal const string Login = "http /Login/ {\"res\":0,\"UID\":\"1001\"}\n" +
        "on CS_HEARTBEAT send SC_HEARTBEAT\n" +
        "on CS_LOGIN send SC_RETURN_INFO u8:0 send SC_LOGIN u32:1001 str:player1 u8:1 u8:5 u32:1001 u32:1011 u32:1021 u32:1031 u32:0 u32:0 u32:0 u32:0 u32:0 u32:5000 u32:120 u32:200 i32:0 i32:0 i16:0 u8:0 i16:0 i16:0 u8:0 u32:0 u32:0 u8:0 send SC_PHYSICAL_POWER u32:0 u8:5 i16:0\n";

    internal const string Single = Login +
        "on CS_AUTO_MATCH send SC_ENTER_ROOM u8:1 u32:7 u8:0 u32:0 u32:0 u8:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:25 u32:0\n" +
        "on CS_ENTER_ROOM send SC_LOAD_GAME_SCENE i16:1 u32:1001 u8:1 u8:1\n" +
        "on CS_LODING_READY send SC_GAME_START u32:0 i16:0\n" +
        "on CS_GET_ITEM send SC_GET_ITEM u32:68 u32:1001\n";

    // The item race: the room with a robot (500) and a player (2000001), the roads 1100, 1101, 1199 (runs/J30-race.reply).
    internal const string Race = Login +
        "on CS_AUTO_MATCH send SC_ENTER_ROOM u8:4 u32:7 u8:0 u32:0 u32:0 u8:0 u32:1100 u32:0 u32:1 u32:0 u32:0 u32:0 u32:0 send SC_SEND_MAP i16:2 u32:1101 u32:0 u32:1199 u32:0\n" +
        "on CS_LODING_READY send SC_GAME_START u32:0 i16:3 u32:1001 u8:2 u32:500 u8:1 u32:2000001 u8:3\n" +
        "on CS_GET_ITEM send SC_GET_ITEM u32:68 u32:1001\n" +
        "on CS_USE_ITEM send SC_USE_ITEM u32:1001 u32:68 u32:1001 u8:0 u32:0\n";

    internal const string Panel = "GameUI(Clone)/Camera/GamePanel/";

    // The hall's single-run button through to the running game.
    internal static MasterGameController StartSingle(GameRun run)
    {
        run.LoginToHall();
        run.Do("click HallUI(Clone)/ButtonStart", "click HallUI(Clone)/ModePanel/ButtonMode1");
        return WaitForGaming(run);
    }

    // The hall's item-race button, the room, the others coming in and the server's word to load the game.
    internal static MasterGameController StartRace(GameRun run)
    {
        run.LoginToHall();
        run.Do("click HallUI(Clone)/ButtonStart", "click HallUI(Clone)/ModePanel/ButtonMode2");
        run.WaitUntil(() => Application.loadedLevelName == "Room" && SceneManager.Instance().GetCurScene() is RoomScene, 10f, "the room");
        run.Server.Send("SC_ADD_PLAYER u32:500 str:robot u8:2 u8:3 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u8:1 u32:0 f32:0 f32:-1 f32:0 u32:0 u8:1 u32:0");
        run.Server.Send("SC_ADD_PLAYER u32:2000001 str:rival u8:1 u8:4 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u8:2 u32:0 f32:0 f32:-1 f32:0 u32:0 u8:1 u32:0");
        run.WaitUntil(() => CharacterManager.Instance().GetPlayers().Count == 2, 10f, "the others in the room");
        run.Server.Send("SC_LOAD_GAME_SCENE i16:3 u32:1001 u8:1 u8:1 u32:500 u8:0 u8:0 u32:2000001 u8:2 u8:2");
        return WaitForGaming(run);
    }

    // Runs frames at once (the loading's game seconds) until the game runs, giving the server's answers on the way
    // up to 20 real seconds.
    static MasterGameController WaitForGaming(GameRun run)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!(Application.loadedLevelName == "Game" && BaseStateManager.Instance() != null
            && BaseStateManager.Instance().m_GameState == GameState.GAMING))
        {
            Assert.True(watch.Elapsed.TotalSeconds < 20, "no game after 20 seconds\n" + run.Log);
            Engine.Run(Engine.FrameTime, false);
            System.Threading.Thread.Sleep(1);
        }
        return CharacterManager.Instance().GetMaster().GetComponent<MasterGameController>();
    }

    // Runs frames without waiting out real time (a millisecond each, for the server's answers) until the condition
    // holds, for at most that many game seconds.
    internal static void Sim(GameRun run, float seconds, Func<bool> until = null)
    {
        for (float t = 0f; t < seconds && (until == null || !until()); t += Engine.FrameTime)
        {
            Engine.Run(Engine.FrameTime, false);
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(until == null || until(), "not reached in " + seconds + " game seconds\n" + run.Log);
    }

    internal static string Label(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    [Fact]
    public void SingleRunBuildsTheRoadsChangesLanesTakesAMagnetCrashesRelivesOnceAndArrives()
    {
        using (GameRun run = new GameRun(Single + "on CS_SINGLE_GAME_RELIVE send SC_SINGLE_GAME_RELIVE u8:0\n"))
        {
            MasterGameController master = StartSingle(run);
            Transform me = master.transform;

            string[] roads = GameObject.Find("Scene").transform.Cast<Transform>().Select(t => t.name).ToArray();
            Assert.Equal(new[] { "4000", "4000", "1100", "1101" }, roads);
            Transform start2 = RoadManager.Instance().GetFirstRoad().transform.Find("Map/Node/Start2(Clone)");
            Assert.NotNull(run.Find("Scene/1100/Map/Node/Start6(Clone)"));
            Assert.Equal(start2.position.x, me.position.x, 1);
            Assert.Single(run.WaitSent(PROTOCOL.CS_LODING_READY, 1));

            run.Do("swipe right");
            Sim(run, 0.5f);
            Assert.Equal(1.6f, me.position.x, 2);
            run.Do("swipe up");
            Sim(run, 0.3f);
            Assert.True(me.position.y > 0.8f);
            Sim(run, 1.5f);
            run.Do("key A");
            Sim(run, 0.5f);
            Assert.Equal(0f, me.position.x, 2);
            Assert.Equal(0f, me.position.y, 2);
            run.Do("swipe down");
            Assert.Equal(CharGameController.CharYState.Down, master.m_CharYState);

            // The item key asks the server, whose magnet is used at once in a single run and draws the coins near.
            run.Do("key I");
            run.WaitForPackage(PROTOCOL.CS_USE_ITEM);
            Assert.Equal(2u, BitConverter.ToUInt32(run.WaitSent(PROTOCOL.CS_GET_ITEM, 1)[0], 8));
            Assert.Equal("item_68", run.Get<UISprite>(Panel + "BuffProgress/ItemProgress0/mIcon").spriteName);
            Sim(run, 3f, () => master.nTotalGold > 0);
            Sim(run, 7f, () => run.Find(Panel + "BuffProgress/ItemProgress0") == null);
            Assert.Equal(master.nTotalGold.ToString(), Label(run, Panel + "Gold/GoldNum"));
            Assert.InRange(int.Parse(Label(run, Panel + "Players/Self/Distance").TrimEnd('m')), me.position.z - 2f, me.position.z + 1f);
            Assert.False(master.m_bXiJin);

            // A trap crashes the runner: one relive for 5 diamonds, the second crash ends the run.
            Sim(run, 60f, () => run.Find("ReliveUI(Clone)") != null);
            Assert.Equal(MainState.Crash, master.m_MainState);
            Assert.Equal("5", Label(run, "ReliveUI(Clone)/Camera/Anchor/Panel/Message1"));
            Assert.Empty(run.Sent(PROTOCOL.CS_ACTION_LAPSE));
            run.Do("click ReliveUI(Clone)/Camera/Anchor/Panel/okButton");
            run.WaitForPackage(PROTOCOL.CS_ARRIVE_END);
            Assert.Single(run.WaitSent(PROTOCOL.CS_SINGLE_GAME_RELIVE, 1));
            Assert.Equal(1, CharacterManager.Instance().GetMaster().nSingleRelive);
            Assert.Null(run.Find("ReliveUI(Clone)"));
            byte[] arrive = run.WaitSent(PROTOCOL.CS_ARRIVE_END, 1).Single();
            Assert.Equal(7u, BitConverter.ToUInt32(arrive, 4));
            Assert.Equal((uint)Mathf.RoundToInt(me.position.z), BitConverter.ToUInt32(arrive, 9));
            Assert.NotEmpty(run.WaitSent(PROTOCOL.CS_COLLECT_DATA, 1));
        }
    }

    [Fact]
    public void ItemRaceFromTheRoomBornsEveryoneSyncsActionsUsesTheItemButtonAndEndsWithTheBossKnife()
    {
        using (GameRun run = new GameRun(Race))
        {
            MasterGameController master = StartRace(run);
            Transform me = master.transform;
            Player robot = CharacterManager.Instance().GetCharacter(500) as Player;
            Player rival = CharacterManager.Instance().GetCharacter(2000001) as Player;
            Assert.IsType<RobotGameController>(robot.GetController());
            Assert.IsType<PlayerGameController>(rival.GetController());
            Assert.Equal(new[] { -1.6f, 0f, 1.6f }, new[] { robot, (Player)CharacterManager.Instance().GetMaster(), rival }.Select(p => (float)Math.Round(p.transform.position.x, 1)));
            Assert.Equal("rival", Label(run, Panel + "Players/Player2/Name"));
            Assert.InRange(int.Parse(Label(run, Panel + "Players/Self/Distance").TrimEnd('m')), 99f - me.position.z, 101f - me.position.z);

            // Each move of one's own goes to the server (CS_ACTION: 4 right, 1 jump), and the position every second.
            run.Do("swipe right", "swipe up");
            byte[][] actions = run.WaitSent(PROTOCOL.CS_ACTION, 2);
            Assert.Equal(new byte[] { 4, 1 }, actions.Select(a => a[20]));
            Assert.Equal(7u, BitConverter.ToUInt32(actions[0], 4));
            int syncs = run.Sent(PROTOCOL.CS_COORD_SYNC).Length;
            run.Do("wait 2.1");
            byte[] sync = run.WaitSent(PROTOCOL.CS_COORD_SYNC, syncs + 2).Last();
            Assert.InRange(BitConverter.ToSingle(sync, 16), me.position.z - 9f, me.position.z);

            // Another player's move comes from the server.
            run.Server.Send("SC_ACTION_BROAD u32:2000001 f32:1.6 f32:0 f32:" + rival.transform.position.z.ToString(System.Globalization.CultureInfo.InvariantCulture) + " u8:3 i16:0 u32:0");
            run.Do("wait 0.5");
            Assert.Equal(0f, rival.transform.position.x, 1);

            // An item from the server waits on the item button; the button uses it on oneself and the server's word
            // starts its buffer; a charm thrown by the server acts until the server's end message.
            run.Do("key I");
            run.WaitFor(Panel + "ItemIcon");
            Assert.Equal("item_68", run.Get<UISprite>(Panel + "ItemIcon/Icon").spriteName);
            Assert.Empty(run.Sent(PROTOCOL.CS_USE_ITEM));
            run.Do("click " + Panel + "ItemIcon");
            run.WaitFor(Panel + "BuffProgress/ItemProgress0");
            byte[] use = run.WaitSent(PROTOCOL.CS_USE_ITEM, 1).Single();
            Assert.Equal(new uint[] { 1001, 7, 68, 1001 }, Enumerable.Range(0, 4).Select(i => BitConverter.ToUInt32(use, i * 4)));
            Assert.Null(run.Find(Panel + "ItemIcon"));
            Assert.True(master.m_bXiJin);
            run.Server.Send("SC_USE_ITEM u32:1001 u32:3 u32:1001 u8:0 u32:0");
            run.WaitFor(Panel + "BuffProgress/ItemProgress1");
            Assert.Equal("item_3", run.Get<UISprite>(Panel + "BuffProgress/ItemProgress1/mIcon").spriteName);
            run.Server.Send("SC_ITEM_OVER u32:1001 u32:3");
            run.WaitUntil(() => run.Find(Panel + "BuffProgress/ItemProgress1") == null, 2f, "the charm's end");
            Assert.NotNull(run.Find(Panel + "BuffProgress/ItemProgress0"));
            Sim(run, 6f, () => !master.m_bXiJin);
            Assert.Null(run.Find(Panel + "BuffProgress/ItemProgress0"));

            // The last road: one's arrival, first, turns the swipes into knife cuts on the boss until the boss gate.
            Sim(run, 30f, () => master.m_MainState == MainState.KillBoss);
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_ARRIVE_END).Any(a => BitConverter.ToUInt32(a, 0) == 1001), 5f, "one's arrival");
            run.Do("wait 0.2");
            Assert.Equal("0m", Label(run, Panel + "Players/Self/Distance"));
            run.WaitSent(PROTOCOL.CS_COLLECT_DATA, 1);
            run.Do("wait 0.3");
            int timeSyncs = run.Sent(PROTOCOL.CS_REQUEST_SERVER_TIME).Length;
            int score = master.nTotalScore;
            for (int i = 0; i < 80 && master.m_MainState == MainState.KillBoss; i++)
            {
                run.Do(i % 2 == 0 ? "swipe left" : "swipe right");
                Sim(run, 0.1f);
            }
            Assert.Equal(MainState.InBoss, master.m_MainState);
            Assert.True(master.nTotalScore > score);
            Assert.NotNull(run.Find("GameUI(Clone)/Camera/AnimPanel/CenterAnchor/KbossScore/KbossScoreItem(Clone)"));
            byte[] boss = run.WaitSent(PROTOCOL.CS_BOSS_SCORE, 1)[0];
            Assert.Equal(new uint[] { 1001, 7 }, new[] { BitConverter.ToUInt32(boss, 0), BitConverter.ToUInt32(boss, 8) });
            // The n-th cut scores 5n: the boss score is 5(1+...+h) for the h cuts, all of them in the run's score.
            uint bossScore = BitConverter.ToUInt32(boss, 4);
            int hits = 1;
            while (5 * hits * (hits + 1) / 2 < bossScore)
                hits++;
            Assert.Equal(bossScore, (uint)(5 * hits * (hits + 1) / 2));
            Assert.True(master.nTotalScore - score >= bossScore);
            Assert.Equal(timeSyncs, run.Sent(PROTOCOL.CS_REQUEST_SERVER_TIME).Length);
        }
    }

    // The arrows at the bottom show the others behind one's role (the robot Arrow0, the rival Arrow1); a rival who
    // overtakes loses his arrow while the robot behind keeps his.
    [Fact]
    public void TheArrowsShowTheOthersBehindAndARivalWhoOvertakesLosesHis()
    {
        // One's role at +50% speed leaves the robot and the rival behind.
        using (GameRun run = new GameRun(Race.Replace("u8:4 u32:7 u8:0 u32:0", "u8:4 u32:7 u8:0 u32:5000")))
        {
            MasterGameController master = StartRace(run);
            Sim(run, 8f);
            Assert.NotNull(run.Find(Panel + "BottomAnchor/Arrow0"));
            Assert.NotNull(run.Find(Panel + "BottomAnchor/Arrow1"));

            run.Server.Send("SC_COORD_SYNC u32:2000001 f32:1.6 f32:0 f32:" + (master.transform.position.z + 40f).ToString(System.Globalization.CultureInfo.InvariantCulture) + " i16:0 u32:0");
            Sim(run, 1f);
            Assert.Null(run.Find(Panel + "BottomAnchor/Arrow1"));
            Assert.NotNull(run.Find(Panel + "BottomAnchor/Arrow0"));
        }
    }

    [Fact]
    public void TouchingCoinsMonstersAndAnItemBoxAddsGoldKillsAndAsksForTheItem()
    {
        using (GameRun run = new GameRun(Single))
        {
            run.LoginToHall();
            run.Do("click HallUI(Clone)/ButtonStart", "click HallUI(Clone)/ModePanel/ButtonMode1");
            MasterGameController master = WaitForGaming(run);

            Sim(run, 6f, () => master.transform.position.z > 30f);
            Assert.Equal(5, master.nTotalGold);
            Assert.Equal("5", Label(run, Panel + "Gold/GoldNum"));
            Assert.Equal("25", Label(run, Panel + "Score/ScoreNum"));
            Assert.Empty(run.Sent(PROTOCOL.CS_GET_ITEM));

            Sim(run, 5f, () => master.transform.position.z > 50f);
            run.Do("swipe right");
            Sim(run, 3f, () => master.transform.position.z > 66f);
            byte[] get = run.WaitSent(PROTOCOL.CS_GET_ITEM, 1)[0];
            Assert.Equal(new uint[] { 1001, 7, 1 }, Enumerable.Range(0, 3).Select(i => BitConverter.ToUInt32(get, i * 4)));
            Assert.Equal(1u, BitConverter.ToUInt32(run.WaitSent(PROTOCOL.CS_USE_ITEM, 1)[0], 8));
            Assert.Null(run.Find("Scene/1101/Map/Item/ItemBox(Clone)"));

            Sim(run, 4f, () => master.transform.position.z > 91f);
            Assert.Equal(1, master.GetTotalKillMonster());
            Assert.Null(run.Find("Scene/1101/Map/Enermy/MonsterUp01(Clone)"));
            Assert.Equal((5 * master.nTotalGold + 15).ToString(), Label(run, Panel + "Score/ScoreNum"));
        }
    }

    // A relive refused by the server, and one the diamonds do not pay for, end the run; so does a relive declined.
    [Fact]
    public void AReliveTheServerRefusesOrTheDiamondsCannotPayEndsTheRun()
    {
        using (GameRun run = new GameRun(Single + "on CS_SINGLE_GAME_RELIVE send SC_SINGLE_GAME_RELIVE u8:2\n"))
        {
            StartSingle(run);
            Sim(run, 60f, () => run.Find("ReliveUI(Clone)") != null);
            run.Do("click ReliveUI(Clone)/Camera/Anchor/Panel/okButton");
            run.WaitFor("MessageBoxUI1(Clone)");
            Assert.Equal(StringManager.Instance().Get(199), Label(run, "MessageBoxUI1(Clone)/Camera/Anchor/Panel/Message1"));
            Assert.Empty(run.Sent(PROTOCOL.CS_ARRIVE_END));
            run.Do("click MessageBoxUI1(Clone)/Camera/Anchor/Panel/okButton");
            run.WaitSent(PROTOCOL.CS_ARRIVE_END, 1);
            Assert.Equal(0, CharacterManager.Instance().GetMaster().nSingleRelive);
        }
        using (GameRun run = new GameRun(Single.Replace("u32:5000 u32:120 u32:200", "u32:5000 u32:120 u32:4")))
        {
            StartSingle(run);
            Sim(run, 60f, () => run.Find("ReliveUI(Clone)") != null);
            run.Do("click ReliveUI(Clone)/Camera/Anchor/Panel/okButton");
            Assert.Equal(StringManager.Instance().Get(28), Label(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click ReliveUI(Clone)/Camera/Anchor/Panel/noButton", "wait 0.3");
            Assert.Empty(run.Sent(PROTOCOL.CS_SINGLE_GAME_RELIVE));
            Assert.Null(run.Find("ReliveUI(Clone)"));
            Assert.Single(run.WaitSent(PROTOCOL.CS_ARRIVE_END, 1));
        }
    }

    static void ServerTime(GameRun run, float sentAgo, uint serverMs)
    {
        string sent = (Time.realtimeSinceStartup - sentAgo).ToString(System.Globalization.CultureInfo.InvariantCulture);
        run.Server.Send("SC_SEND_SERVER_TIME f32:" + sent + " u32:" + serverMs);
        run.Do("wait 0.3");
    }

    // The speed check of the client clock against the server's time answers while a race syncs, in force once the
    // server's function list turns it on: a clock running fast or slow is reported once (CS_DETECT_GEARBOX 2 or 3).
    [Fact]
    public void TheSpeedCheckReportsAClockRunningFastOrSlowOnceWhenTheServerTurnsItOn()
    {
        using (GameRun run = new GameRun(Single))
        {
            StartSingle(run);
            ServerTime(run, 1f, 100000);
            Sim(run, 10f);
            ServerTime(run, 1.5f, 100500);
            Assert.Empty(run.Sent(PROTOCOL.CS_DETECT_GEARBOX));

            run.Server.Send("SC_FUNCTION_LIST u32:1");
            run.Do("wait 0.3");
            Sim(run, 10f);
            ServerTime(run, 1.5f, 100600);
            Assert.Equal(new byte[] { 2 }, run.WaitSent(PROTOCOL.CS_DETECT_GEARBOX, 1)[0]);
            Sim(run, 10f);
            ServerTime(run, 1.5f, 100700);
            run.Do("wait 0.3");
            Assert.Single(run.WaitSent(PROTOCOL.CS_DETECT_GEARBOX, 1));
        }
        using (GameRun run = new GameRun(Single))
        {
            StartSingle(run);
            run.Server.Send("SC_FUNCTION_LIST u32:1");
            ServerTime(run, 1f, 100000);
            Sim(run, 10f);
            ServerTime(run, 1.5f, 110500);
            Sim(run, 10f);
            ServerTime(run, 1.5f, 121000);
            run.Do("wait 0.3");
            Assert.Empty(run.Sent(PROTOCOL.CS_DETECT_GEARBOX));
            Sim(run, 10f);
            ServerTime(run, 1.5f, 190000);
            Assert.Equal(new byte[] { 3 }, run.WaitSent(PROTOCOL.CS_DETECT_GEARBOX, 1)[0]);
        }
    }
}

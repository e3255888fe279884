using System;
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

    static MasterGameController WaitForGaming(GameRun run)
    {
        run.WaitUntil(() => Application.loadedLevelName == "Game" && BaseStateManager.Instance() != null
            && BaseStateManager.Instance().m_GameState == GameState.GAMING, 20f, "the race to start");
        return CharacterManager.Instance().GetMaster().GetComponent<MasterGameController>();
    }

    // Runs frames at once (no waiting for real time) until the condition holds, for at most that many game seconds.
    internal static void Sim(GameRun run, float seconds, Func<bool> until = null)
    {
        for (float t = 0f; t < seconds && (until == null || !until()); t += Engine.FrameTime)
            Engine.Run(Engine.FrameTime, false);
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
            Assert.Single(run.Sent(PROTOCOL.CS_LODING_READY));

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
            Assert.Equal(2u, BitConverter.ToUInt32(run.Sent(PROTOCOL.CS_GET_ITEM)[0], 8));
            Assert.Equal("item_68", run.Get<UISprite>(Panel + "BuffProgress/ItemProgress0/mIcon").spriteName);
            Sim(run, 3f, () => master.nTotalGold > 0);
            Sim(run, 7f, () => run.Find(Panel + "BuffProgress/ItemProgress0") == null);
            Assert.Equal(master.nTotalGold.ToString(), Label(run, Panel + "Gold/GoldNum"));
            int gold = master.nTotalGold;
            Sim(run, 2f);
            Assert.Equal(gold, master.nTotalGold);

            // A trap crashes the runner: one relive for 5 diamonds, the second crash ends the run.
            Sim(run, 60f, () => run.Find("ReliveUI(Clone)") != null);
            Assert.Equal(MainState.Crash, master.m_MainState);
            Assert.Equal("5", Label(run, "ReliveUI(Clone)/Camera/Anchor/Panel/Message1"));
            Assert.Empty(run.Sent(PROTOCOL.CS_ACTION_LAPSE));
            run.Do("click ReliveUI(Clone)/Camera/Anchor/Panel/okButton");
            run.WaitForPackage(PROTOCOL.CS_ARRIVE_END);
            Assert.Single(run.Sent(PROTOCOL.CS_SINGLE_GAME_RELIVE));
            Assert.Equal(1, CharacterManager.Instance().GetMaster().nSingleRelive);
            Assert.Null(run.Find("ReliveUI(Clone)"));
            byte[] arrive = run.Sent(PROTOCOL.CS_ARRIVE_END).Single();
            Assert.Equal(7u, BitConverter.ToUInt32(arrive, 4));
            Assert.Equal((uint)Mathf.RoundToInt(me.position.z), BitConverter.ToUInt32(arrive, 9));
            Assert.NotEmpty(run.Sent(PROTOCOL.CS_COLLECT_DATA));
        }
    }
}

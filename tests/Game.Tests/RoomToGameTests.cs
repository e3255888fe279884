/*
 * Drives the move from the room into a game level against a scripted server. Each test logs in
 * through GameRun and enters a room, either with RoomTests.EnterRoom or with the hall's mode
 * button. The server's SC_LOAD_GAME_SCENE then carries the client into a level. Script lines take
 * the form "on <client packet> send <server packet> <typed fields>" and are appended to
 * GameRun.LoginScript. The later tests build their variants by string replacement on Script, so
 * any edit to its field text must keep those Replace targets matching.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J29: SC_LOAD_GAME_SCENE in the room: the splash, the players shown with the highest charm first, then the Game or RaceGame level.
public class RoomToGameTests
{
    // runs/J29-load-game.reply: friend2 is ready and dressed (charm 180 against the role's 90); the role's ready starts the countdown,
    // whose CS_ROOM_REVERT is answered with the load.
    const string Script = GameRun.LoginScript +
        "on CS_LOGIN send SC_PHYSICAL_POWER u32:0 u8:5 i16:0\n" +
        "on CS_AUTO_MATCH send SC_ENTER_ROOM u8:4 u32:77 u8:0 u32:100 u32:100 u8:1 u32:1100 u32:1 u32:0 u32:0 u32:0 u32:0 u32:0\n" +
        "on CS_ENTER_ROOM send SC_ADD_PLAYER u32:2002 str:friend2 u8:0 u8:4 u32:1004 u32:1014 u32:0 u32:0 u32:1042 u32:0 u32:0 u32:0 u32:0 u8:1 u32:100 f32:0 f32:-1 f32:0 u32:0 u8:1 u32:0\n" +
        "on CS_READY_GAME send SC_BROADCAST_READY_GAME u32:1001 send SC_READYSTART\n" +
        "on CS_ROOM_REVERT send SC_LOAD_GAME_SCENE i16:2 u32:1001 u8:0 u8:0 u32:2002 u8:1 u8:1\n";

    /// <summary>
    /// Polls Application.loadedLevelName for up to 10 seconds, then gives the new level 0.2 seconds
    /// before the caller asserts on its objects.
    /// </summary>
    static void WaitForLevel(GameRun run, string level)
    {
        run.WaitUntil(() => Application.loadedLevelName == level, 10f, "the level " + level);
        run.Do("wait 0.2");
    }

    [Fact]
    public void AfterTheCountdownTheRoomShowsTheHighestCharmAndLoadsTheGame()
    {
        using (GameRun run = RoomTests.EnterRoom(Script, "mPlay2"))
        {
            // The ready click sets off the scripted chain: the broadcast, then SC_READYSTART, then
            // the countdown's CS_ROOM_REVERT, which the script answers with the load. The splash
            // appearing shows that the whole chain ran.
            run.Do("click RoomUI(Clone)/mBtnReady");
            run.WaitUntil(() => run.Find("SplashScreen(Clone)") != null, 10f, "the splash");
            // Exactly one CS_ROOM_REVERT must go out, and its bytes must equal those the
            // single-race test expects for CS_ENTER_ROOM.
            Assert.Equal("e90300004d000000", RoomTests.Hex(run.WaitSent(PROTOCOL.CS_ROOM_REVERT, 1).Single()));
            Assert.Null(run.Find("RoomUI(Clone)"));
            Assert.Null(run.Find("RoomCamera"));
            Assert.NotNull(run.Find("Scene/room(Clone)/ShowCamera"));

            run.WaitFor("Show(Clone)", 3f);
            Assert.Equal("friend2", run.Get<UILabel>("Show(Clone)/mName").text);
            Assert.Equal("180", run.Get<UILabel>("Show(Clone)/mValue").text);
            // Exactly one of the six model slots may be shown, and the next assertion requires it
            // to be a female one.
            Assert.Single(new[] { "mFemale1", "mFemale2", "mFemale3", "mMale1", "mMale2", "mMale3" }.Where(f => run.Find("Show(Clone)/" + f) != null));
            Assert.Null(run.Find("Show(Clone)/mMale1") ?? run.Find("Show(Clone)/mMale2") ?? run.Find("Show(Clone)/mMale3"));
            // The highest-charm player (friend2, 180 against 90) stands at the room's first show
            // position.
            Assert.Equal(run.Find("Scene/room(Clone)/ShowPos0").transform.position, run.Find("friend2").transform.position);
            // Each load entry is an id followed by two bytes. Here 2002 is followed by 1 and 1,
            // and the first of them becomes its track index.
            Assert.Equal((byte)1, ((Player)CharacterManager.Instance().GetCharacter(2002)).g_nTrackIndex);

            WaitForLevel(run, "Game");
            Assert.IsType<GameScene>(SceneManager.Instance().GetCurScene());
            Assert.NotNull(run.Find("friend2"));
        }
    }

    [Fact]
    public void ASpeedRaceLoadsRaceGameAndAnEmptyLoadStillLeavesTheRoom()
    {
        // a speed race, friend2 undressed: the role's charm (90) is the highest
        string script = Script.Replace("SC_ENTER_ROOM u8:4", "SC_ENTER_ROOM u8:2").Replace("u32:1004 u32:1014 u32:0 u32:0 u32:1042", "u32:0 u32:0 u32:0 u32:0 u32:0");
        using (GameRun run = RoomTests.EnterRoom(script, "mPlay2"))
        {
            // The entries come in the opposite order to Script's, so the show cannot simply take
            // the first entry. With friend2's five equipment ids zeroed, the role's 90 is the
            // highest charm, and room type 2 leads to RaceGame.
            run.Server.Send("SC_LOAD_GAME_SCENE i16:2 u32:2002 u8:1 u8:1 u32:1001 u8:0 u8:0");
            run.WaitFor("Show(Clone)/mName", 5f);
            Assert.Equal("player1", run.Get<UILabel>("Show(Clone)/mName").text);
            Assert.Equal("90", run.Get<UILabel>("Show(Clone)/mValue").text);
            WaitForLevel(run, "RaceGame");
            Assert.IsType<RaceGameScene>(SceneManager.Instance().GetCurScene());
        }
        // no players in the load: nobody shown, no error, the game level all the same
        using (GameRun run = RoomTests.EnterRoom(Script, "mPlay2"))
        {
            // A count of zero with no entries still brings up the show object, though without a
            // name label. The dispatcher's handler must not appear in the log.
            run.Server.Send("SC_LOAD_GAME_SCENE i16:0");
            run.WaitFor("Show(Clone)", 5f);
            Assert.Null(run.Find("Show(Clone)/mName"));
            WaitForLevel(run, "Game");
            Assert.DoesNotContain("SocketMessageDispatcher.OnLoadingGameScene", run.Log.ToString());
        }
    }

    [Fact]
    public void TheSingleRaceSkipsTheRoomAndLoadsTheGameOnItsTrack()
    {
        // Room type 1, plus a load sent in answer to CS_ENTER_ROOM, takes the client from the hall
        // straight to Game with no splash. The load's bytes 2 and 3 after 1001 become the master's
        // track index and start position.
        string script = Script.Replace("SC_ENTER_ROOM u8:4", "SC_ENTER_ROOM u8:1") + "on CS_ENTER_ROOM send SC_LOAD_GAME_SCENE i16:1 u32:1001 u8:2 u8:3\n";
        using (GameRun run = new GameRun(script))
        {
            run.LoginToHall();
            run.Do("click HallUI(Clone)/ButtonStart", "click HallUI(Clone)/ModePanel/ButtonMode1");
            WaitForLevel(run, "Game");
            // The auto-match payload ends in the single byte 01.
            Assert.Equal("e903000001", RoomTests.Hex(run.WaitSent(PROTOCOL.CS_AUTO_MATCH, 1).Single()));
            Assert.Equal("e90300004d000000", RoomTests.Hex(run.WaitSent(PROTOCOL.CS_ENTER_ROOM, 1).Single()));
            Assert.Null(run.Find("SplashScreen(Clone)"));
            Master master = CharacterManager.Instance().GetMaster();
            Assert.Equal((byte)2, master.nTrackIndex);
            Assert.Equal((byte)3, master.nStartRunPos);
        }
    }
}

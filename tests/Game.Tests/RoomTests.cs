/*
 * Runs the hall-to-room flow against Script and checks the room's heads, chat, emotes, ready
 * state, skill and mode switches, kicks, floor taps, countdown, quit and removal. EnterRoom logs
 * in, presses the multiplayer item race button and waits until the last expected head shows, so
 * each test starts with the role, friend2 and friend3 in room 77. Tests then push more server
 * packets with run.Server.Send or add reply rules, act on the UI, and compare each sent request,
 * as lower-case hex from Hex, with the expected payload. The test's using block disposes each run
 * that EnterRoom returns.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// J27: a game mode from the hall to the room: heads, chat, emote, ready, skill, mode, kick, walk, countdown, quit, kicked.
public class RoomTests
{
    // runs/J27-room.reply: the role (1001) owns room 77 (item race, room type 1) with friend2 (2002) and friend3 (2003).
    public const string Script = GameRun.LoginScript +
        "on CS_LOGIN send SC_PHYSICAL_POWER u32:0 u8:5 i16:0\n" +
        "on CS_REQUEST_SKILL send SC_SKILL_INFO u8:3 i16:1 u8:1 i16:11 u8:0 i16:21 u8:0\n" +
        "on CS_AUTO_MATCH send SC_ENTER_ROOM u8:4 u32:77 u8:0 u32:100 u32:100 u8:1 u32:1100 u32:1 u32:0 u32:0 u32:0 u32:0 u32:0\n" +
        "on CS_ENTER_ROOM send " + Friend2 + "\n" +
        "on CS_ENTER_ROOM send SC_ADD_PLAYER u32:2003 str:friend3 u8:1 u8:3 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u8:2 u32:100 f32:0 f32:-1 f32:0 u32:0 u8:0 u32:0\n" +
        "on CS_ROOM_CHAT send SC_ROOM_CHAT u32:2002 str:\"hi, swearword\"\n" +
        "on CS_EQUIPMENT_SKILL send SC_EQUIPMENT_SKILL i16:11 u8:1\n" +
        "on CS_CHANGE_GAME_MODE send SC_CHANGE_GAME_MODE u8:2\n" +
        "on CS_READY_GAME send SC_BROADCAST_READY_GAME u32:1001\n" +
        "on CS_CANCEL_READY_GAME send SC_BROADCAST_CANCEL_READY u32:1001\n" +
        "on CS_QUIT_ROOM send SC_DEL_PALYER u32:1001\n";

    /// <summary>
    /// Public so other tests can add friend2 the same way.
    /// </summary>
    public const string Friend2 = "SC_ADD_PLAYER u32:2002 str:friend2 u8:0 u8:4 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u8:1 u32:100 f32:0 f32:-1 f32:0 u32:0 u8:0 u32:0";

    public static string Hex(byte[] payload)
    {
        // Lower-case hex of a payload, to match the literal strings in the asserts.
        return Convert.ToHexString(payload).ToLowerInvariant();
    }

    // Logs in and presses the hall's multiplayer item race button, as a user does, until the room shows its players.
    public static GameRun EnterRoom(string script = Script, string lastHead = "mPlay3")
    {
        // The caller owns the returned run and must dispose it; lastHead lets a script with fewer
        // players wait for the last head it fills.
        GameRun run = new GameRun(script);
        run.LoginToHall();
        run.Do("click HallUI(Clone)/ButtonStart", "click HallUI(Clone)/ModePanel/ButtonMode2");
        // Both CS_ENTER_ROOM rules answer the one enter request, adding friend2 and then friend3,
        // so head mPlay3 is the last to show an icon.
        run.WaitFor("RoomUI(Clone)/" + lastHead + "/BackgroundWithIcon");
        run.Do("wait 0.2");
        return run;
    }

    static bool Shown(GameRun run, string path)
    {
        return run.Find(path) != null;
    }

    [Fact]
    public void TheItemRaceButtonMatchesIntoTheRoomWhereHeadsChatEmoteAndReadyShowAndQuitLeadsBackToTheHall()
    {
        using (GameRun run = EnterRoom())
        {
            // Matching and entering are two requests: the match reply carries room 77, and the
            // client then asks to enter it with the bytes checked next.
            Assert.Equal("e903000004", Hex(run.WaitSent(PROTOCOL.CS_AUTO_MATCH, 1).Single()));
            // The match reply loads the Room scene.
            Assert.Equal("Room", Application.loadedLevelName);
            Assert.Equal("e90300004d000000", Hex(run.WaitSent(PROTOCOL.CS_ENTER_ROOM, 1).Single()));
            Assert.True(Shown(run, "RoomUI(Clone)/mPlay1/BackgroundWithIcon") && Shown(run, "RoomUI(Clone)/mPlay2/BackgroundWithIcon"));
            // Three players fill heads 1 to 3; head 4 stays free and, in this owned room, offers
            // an invite, while a type 0 room shows Matching there (see the mode test).
            Assert.True(Shown(run, "RoomUI(Clone)/mPlay4/BackgroundWithNoIcon/Invite"));
            Assert.Equal("friend2", run.Get<UILabel>("friend2/Name/Panel/HeroName").text);

            // Both the typed line and friend2's answer are masked one star per letter: badword
            // gives 7 stars, swearword 9. The request carries the text as typed.
            run.Do("type RoomUI(Clone)/mInput hello badword", "click RoomUI(Clone)/mSendMessage");
            run.WaitUntil(() => run.Get<UILabel>("RoomUI(Clone)/textList").text.Contains("friend2:"), 5f, "friend2's answer");
            string chat = run.Get<UILabel>("RoomUI(Clone)/textList").text;
            Assert.Contains("[FFFFFF]player1:hello *******[FFFFFF]", chat);
            Assert.Contains("friend2:hi, *********", chat);
            Assert.Equal("e90300004d0000000d0068656c6c6f20626164776f7264", Hex(run.WaitSent(PROTOCOL.CS_ROOM_CHAT, 1).Single()));
            // Sending empties the input.
            Assert.Equal("", run.Get<UIInput>("RoomUI(Clone)/mInput").value);

            // The emote list and the chat list take turns on screen; picking emote 3 hides the
            // list again and sends CS_EXPRESSION.
            run.Do("click RoomUI(Clone)/mEmot");
            Assert.True(Shown(run, "RoomUI(Clone)/mEmotList") && !Shown(run, "RoomUI(Clone)/textList"));
            run.Do("click RoomUI(Clone)/mButtonEmot3");
            Assert.True(!Shown(run, "RoomUI(Clone)/mEmotList") && Shown(run, "RoomUI(Clone)/textList"));
            Assert.Equal("e90300004d00000003", Hex(run.WaitSent(PROTOCOL.CS_EXPRESSION, 1).Single()));

            // Ready and cancel each wait for the server's broadcast about the role before the
            // marks change; both requests carry the same bytes as CS_ENTER_ROOM.
            run.Do("click RoomUI(Clone)/mBtnReady");
            run.WaitFor("RoomUI(Clone)/mReadyOK", 5f);
            Assert.True(!Shown(run, "RoomUI(Clone)/mReadyNO") && Shown(run, "RoomUI(Clone)/mPlay1/ReadyStatus"));
            Assert.Equal("yuanquan2", run.Get<UISprite>("RoomUI(Clone)/mBtnReadyBack").spriteName);
            run.Do("click RoomUI(Clone)/mBtnReady");
            run.WaitFor("RoomUI(Clone)/mReadyNO", 5f);
            Assert.False(Shown(run, "RoomUI(Clone)/mPlay1/ReadyStatus"));
            Assert.Equal("e90300004d000000", Hex(run.WaitSent(PROTOCOL.CS_READY_GAME, 1).Single()));
            Assert.Equal("e90300004d000000", Hex(run.WaitSent(PROTOCOL.CS_CANCEL_READY_GAME, 1).Single()));

            run.Do("click RoomUI(Clone)/mQuitRoom");
            // Quit returns to the Hall scene once SC_DEL_PALYER names the role; the other players'
            // objects are removed and the room id goes back to 0.
            run.WaitUntil(() => Application.loadedLevelName == "Hall" && run.Find("HallUI(Clone)") != null, 5f, "the hall");
            Assert.Equal("e90300004d000000", Hex(run.WaitSent(PROTOCOL.CS_QUIT_ROOM, 1).Single()));
            Assert.Null(run.Find("friend2"));
            Assert.Equal(0u, CharacterManager.Instance().GetMaster().GetMasterCurRoomID());
        }
    }

    [Fact]
    public void HeadsFollowThePlayersComingLeavingAndGettingReady()
    {
        using (GameRun run = EnterRoom())
        {
            // friend4 arrives already ready and takes the free head 4.
            run.Server.Send("SC_ADD_PLAYER u32:2004 str:friend4 u8:1 u8:2 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u8:3 u32:100 f32:0 f32:-1 f32:0 u32:0 u8:1 u32:0");
            run.WaitFor("RoomUI(Clone)/mPlay4/BackgroundWithIcon", 5f);
            Assert.False(Shown(run, "RoomUI(Clone)/mPlay4/BackgroundWithNoIcon"));
            Assert.True(Shown(run, "RoomUI(Clone)/mPlay4/ReadyStatus"));

            // friend3 leaving frees head 3, which offers the invite again; its object is gone 0.1
            // s later.
            run.Server.Send("SC_DEL_PALYER u32:2003");
            run.WaitFor("RoomUI(Clone)/mPlay3/BackgroundWithNoIcon/Invite", 5f);
            Assert.False(Shown(run, "RoomUI(Clone)/mPlay3/BackgroundWithIcon"));
            run.Do("wait 0.1");
            Assert.Null(run.Find("friend3"));

            // friend2 ready too: all the others are, so the role is told to get ready
            Assert.False(Shown(run, "RoomUI(Clone)/mReadyTagNotice"));
            // The others are now friend2 and the ready friend4, so friend2 getting ready makes all
            // of them ready and brings the notice, which goes again when friend2 cancels.
            run.Server.Send("SC_BROADCAST_READY_GAME u32:2002");
            run.WaitFor("RoomUI(Clone)/mPlay2/ReadyStatus", 5f);
            Assert.True(Shown(run, "RoomUI(Clone)/mReadyTagNotice"));
            run.Server.Send("SC_BROADCAST_CANCEL_READY u32:2002");
            run.WaitUntil(() => !Shown(run, "RoomUI(Clone)/mPlay2/ReadyStatus"), 5f, "friend2 not ready");
            Assert.False(Shown(run, "RoomUI(Clone)/mReadyTagNotice"));

            // the server's copy of the role's own line is not shown twice
            run.Server.Send("SC_ROOM_CHAT u32:1001 str:mine");
            run.Do("wait 0.3");
            Assert.DoesNotContain("mine", run.Get<UILabel>("RoomUI(Clone)/textList").text);
        }
    }

    [Fact]
    public void SwitchingSkillSendsTheNextSkillAndTheButtonWaitsTwoSeconds()
    {
        using (GameRun run = EnterRoom())
        {
            // Skill 1 starts equipped, shown as the combo icon.
            UIButton button = run.Get<UIButton>("RoomUI(Clone)/m_ChangeSkillObj");
            Assert.True(Shown(run, "RoomUI(Clone)/m_skillCombo") && !Shown(run, "RoomUI(Clone)/m_skillAddSpeed"));

            // The click sends the next skill, 11, and the server's acceptance switches the icon to
            // add-speed; the button stays off for about 2 s, still off after 1 s and on after 2.2
            // s.
            run.Do("click RoomUI(Clone)/m_ChangeSkillObj");
            Assert.False(button.isEnabled);
            run.WaitFor("RoomUI(Clone)/m_skillAddSpeed", 5f);
            Assert.False(Shown(run, "RoomUI(Clone)/m_skillCombo"));
            Assert.Equal("e90300000b00", Hex(run.WaitSent(PROTOCOL.CS_EQUIPMENT_SKILL, 1).Single()));
            run.Do("wait 1");
            Assert.False(button.isEnabled);
            run.Do("wait 1.2");
            Assert.True(button.isEnabled);

            // from the second type the next is the third; a refused equip changes nothing
            run.Server.AddRule("on CS_EQUIPMENT_SKILL send SC_EQUIPMENT_SKILL i16:21 u8:0");
            run.Do("click RoomUI(Clone)/m_ChangeSkillObj");
            // The second request is awaited by count, since the shown skill does not change.
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_EQUIPMENT_SKILL).Length == 2, 5f, "the second switch");
            run.Do("wait 0.5");
            Assert.Equal("e90300001500", Hex(run.WaitSent(PROTOCOL.CS_EQUIPMENT_SKILL, 2)[1]));
            Assert.True(Shown(run, "RoomUI(Clone)/m_skillAddSpeed") && !Shown(run, "RoomUI(Clone)/m_skillGold"));
        }
    }

    [Fact]
    public void OnlyTheOwnerOfARoomOfTypeOneChangesTheModeAndKicks()
    {
        using (GameRun run = EnterRoom())
        {
            // The role owns a room of type 1, so the mode button starts enabled.
            UIButton mode = run.Get<UIButton>("RoomUI(Clone)/m_changeModelObj");
            Assert.True(mode.isEnabled);
            Assert.True(Shown(run, "RoomUI(Clone)/m_toolModel") && !Shown(run, "RoomUI(Clone)/m_speedModel"));
            // Like the skill button, it turns off on click and back on after about 2 s; the
            // server's reply of mode 2 sets the multiplayer speed race and adds a line to the
            // chat.
            run.Do("click RoomUI(Clone)/m_changeModelObj");
            Assert.False(mode.isEnabled);
            run.WaitFor("RoomUI(Clone)/m_speedModel", 5f);
            Assert.Equal("e90300004d000000", Hex(run.WaitSent(PROTOCOL.CS_CHANGE_GAME_MODE, 1).Single()));
            Assert.False(Shown(run, "RoomUI(Clone)/m_toolModel"));
            Assert.Equal((byte)GameMode.GAME_MODE_SPEED_MULTI, CharacterManager.Instance().GetMaster().nGameMode);
            Assert.Contains("竞速赛", run.Get<UILabel>("RoomUI(Clone)/textList").text);
            run.Do("wait 2.2");
            Assert.True(mode.isEnabled);

            // kick: nothing before a head is chosen, then that head's player
            run.Do("click RoomUI(Clone)/mBtnKick3");
            // The first kick click, with no head chosen, sent nothing, so exactly one kick request
            // exists after choosing head 3.
            run.Do("click RoomUI(Clone)/mPlay3", "click RoomUI(Clone)/mBtnKick3");
            Assert.Equal("e9030000d30700004d000000", Hex(run.WaitSent(PROTOCOL.CS_KICKOUT_PLAYER, 1).Single()));

            // a room of type 0 has no owner, even at position 0: no mode change, no kick, the free heads are matching
            run.Do("click RoomUI(Clone)/mQuitRoom");
            run.WaitUntil(() => Application.loadedLevelName == "Hall" && run.Find("HallUI(Clone)") != null, 5f, "the hall");
            run.Do("wait 0.3");
            // The server pushes room 78 with the type field 0 instead of 1; both friends join
            // again through the CS_ENTER_ROOM rules, so head 3 fills.
            run.Server.Send("SC_ENTER_ROOM u8:4 u32:78 u8:0 u32:100 u32:100 u8:0 u32:1100 u32:1 u32:0 u32:0 u32:0 u32:0 u32:0");
            run.WaitFor("RoomUI(Clone)/mPlay3/BackgroundWithIcon");
            run.Do("wait 0.2");
            Assert.False(run.Get<UIButton>("RoomUI(Clone)/m_changeModelObj").isEnabled);
            Assert.False(Shown(run, "RoomUI(Clone)/mBtnKick2") || Shown(run, "RoomUI(Clone)/mBtnKick3") || Shown(run, "RoomUI(Clone)/mBtnKick4"));
            Assert.True(Shown(run, "RoomUI(Clone)/mPlay4/BackgroundWithNoIcon/Matching"));
            Assert.False(Shown(run, "RoomUI(Clone)/mPlay4/BackgroundWithNoIcon/Invite"));
        }
    }

    [Fact]
    public void TheCountdownBlocksCancellingStopsWhenTheServerSaysAndEndsInRoomRevert()
    {
        using (GameRun run = EnterRoom())
        {
            // SC_READYSTART starts a countdown from 5 during which the mode button is off and
            // Ready only shows a notice, sending nothing.
            run.Server.Send("SC_READYSTART");
            run.WaitFor("RoomUI(Clone)/mRoomCountDown/m_CountDown", 5f);
            Assert.Equal("5", run.Get<UILabel>("RoomUI(Clone)/mRoomCountDown/m_UILabel").text);
            Assert.False(run.Get<UIButton>("RoomUI(Clone)/m_changeModelObj").isEnabled);
            run.Do("click RoomUI(Clone)/mBtnReady");
            Assert.Equal("The game starts soon!", run.Get<UILabel>("RoomUI(Clone)/mReadyNotice").text);
            run.Do("wait 1.2");
            Assert.Equal("4", run.Get<UILabel>("RoomUI(Clone)/mRoomCountDown/m_UILabel").text);

            // The server's cancel hides the countdown and turns the mode button back on, and Ready
            // sends its request again.
            run.Server.Send("SC_CANCEL_READYSTART");
            run.WaitUntil(() => !Shown(run, "RoomUI(Clone)/mRoomCountDown/m_CountDown"), 5f, "the countdown stopped");
            Assert.True(run.Get<UIButton>("RoomUI(Clone)/m_changeModelObj").isEnabled);
            Assert.Empty(run.Sent(PROTOCOL.CS_READY_GAME));
            run.Do("click RoomUI(Clone)/mBtnReady");
            run.WaitForPackage(PROTOCOL.CS_READY_GAME);
            run.Do("wait 1.5");
            // Without a running countdown no revert is sent.
            Assert.Empty(run.Sent(PROTOCOL.CS_ROOM_REVERT));

            run.Server.Send("SC_READYSTART");
            // A countdown left to run out sends CS_ROOM_REVERT within 8 s and hides itself.
            Assert.Equal("e90300004d000000", Hex(run.WaitSent(PROTOCOL.CS_ROOM_REVERT, 1, 8f).Single()));
            Assert.False(Shown(run, "RoomUI(Clone)/mRoomCountDown/m_CountDown"));
        }
    }

    [Fact]
    public void TappingTheFloorWalksTheRoleThereAndTellsTheServer()
    {
        using (GameRun run = EnterRoom())
        {
            // the room scene's layout, which placeholders cannot give: a wide floor below the role's feet, off to one side, the camera
            // behind the role
            Transform floor = run.Find("Scene/room(Clone)/Floor").transform;
            floor.position = new Vector3(3f, -3f, 4f);
            floor.localScale = new Vector3(20f, 2f, 20f);
            run.Find("RoomCamera").transform.position = new Vector3(0f, 0.5f, -8f);
            // The role's transform is read now and checked after the walk.
            Transform role = CharacterManager.Instance().GetMaster().transform;

            // the ray from the camera to the floor's middle meets its top (y -2) at 5/7 of the way
            run.Do("tap Scene/room(Clone)/Floor");
            // From the 5/7 hit: x = 3·5/7 ≈ 2.14 and z = -8 + 12·5/7 ≈ 0.57; the sent y is 0, not
            // the floor's -2, and the first 8 bytes are the same account and room as the other
            // room requests.
            byte[] move = run.WaitSent(PROTOCOL.CS_MOVE_ROOM, 1).Single();
            Assert.Equal("e90300004d000000", Hex(move.Take(8).ToArray()));
            Assert.Equal(3f * 5f / 7f, BitConverter.ToSingle(move, 8), 3);
            Assert.Equal(0f, BitConverter.ToSingle(move, 12));
            Assert.Equal(-8f + 12f * 5f / 7f, BitConverter.ToSingle(move, 16), 3);
            run.Do("wait 2.5");
            // After 2.5 s the role stands at that point on y 0, within 0.1.
            Assert.True(Vector3.Distance(role.position, new Vector3(3f * 5f / 7f, 0f, -8f + 12f * 5f / 7f)) < 0.1f, "the role at " + role.position);
        }
    }

    [Fact]
    public void AKickedRoleGoesBackToTheHallAndIsTold()
    {
        using (GameRun run = EnterRoom())
        {
            // The removal notice comes before the role's own SC_DEL_PALYER; together they bring
            // the hall with a notice, room id 0 and bHomeownes cleared.
            run.Server.Send("SC_GET_OUT_ROOM");
            run.Server.Send("SC_DEL_PALYER u32:1001");
            run.WaitUntil(() => Application.loadedLevelName == "Hall" && run.Find("MessageBoxUI1(Clone)") != null, 5f, "the notice in the hall");
            Assert.Equal("You were removed from the room.", run.Get<UILabel>("MessageBoxUI1(Clone)/Camera/Anchor/Panel/Message1").text);
            Master master = CharacterManager.Instance().GetMaster();
            Assert.Equal(0u, master.GetMasterCurRoomID());
            Assert.False(master.bHomeownes);
            Assert.Null(run.Find("friend2"));
        }
    }
}

/*
 * Drives the room's friend-invite flow and the hall's incoming-invitation list against a scripted
 * server. Each test starts a GameRun, clicks UI paths, pushes packets with run.Server.Send, then
 * checks labels, sprites and what the client sent. The room tests share the Friends rule, which
 * answers the friend search with three friends. Label reads a label's text, Sent passes a
 * protocol's last packet through RoomTests.Hex, and Str builds the matching expected string for a
 * name field. Time limits on the waits leave room for the ten-second countdowns.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// J28: inviting friends from the room, and an invitation received in the hall.
public class InviteTests
{
    // runs/J28-invite.reply: the friends that can be invited (buddy3 is in a room) and the acknowledgement of inviting buddy1.
    const string Friends =
        "on CS_FRIENDS_SEARCH send SC_FRIENDS_SEARCH i16:3 u32:3001 str:buddy1 u8:1 u8:6 u32:0 u32:3002 str:buddy2 u8:0 u8:7 u32:0 u32:3003 str:buddy3 u8:1 u8:9 u32:55\n";

    static string Label(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    /// <summary>
    /// Takes the last of the packets run.WaitSent returns for the protocol (asked with a count of
    /// 1), so when a protocol went out more than once the newest packet is the one compared.
    /// </summary>
    static string Sent(GameRun run, PROTOCOL protocol)
    {
        return RoomTests.Hex(run.WaitSent(protocol, 1).Last());
    }

    /// <summary>
    /// Builds the expected form of a string field: a two-byte length, low byte first, then the
    /// UTF-8 bytes, so "buddy1" gives 06 00 and then its six letters. The length is text.Length
    /// cast to a byte with a zero high byte, which equals the byte count only for ASCII text under
    /// 256 characters, as every name here is.
    /// </summary>
    static string Str(string text)
    {
        return RoomTests.Hex(new byte[] { (byte)text.Length, 0 }.Concat(Encoding.UTF8.GetBytes(text)).ToArray());
    }

    /// <summary>
    /// Opens the list from the Invite button of the given empty head, then waits up to 5 s for the
    /// name of row 2, the last of the three rows Friends returns, so the whole list is built before
    /// any assertion.
    /// </summary>
    static void OpenFriendList(GameRun run, string emptyHead)
    {
        run.Do("click RoomUI(Clone)/" + emptyHead + "/BackgroundWithNoIcon/Invite");
        run.WaitFor("RoomFriendList(Clone)/mGridTF/2/mULName", 5f);
    }

    [Fact]
    public void TheOwnerInvitesAFriendIntoTheLastFreeSlotAndSeesHimComeIn()
    {
        // Besides Friends, the script answers any CS_FRIENDS_INVITE with a success for buddy1, so
        // this test's invite needs no manual reply.
        using (GameRun run = RoomTests.EnterRoom(RoomTests.Script + Friends + "on CS_FRIENDS_INVITE send SC_FRIENDS_INVITE_SUCCESS str:buddy1\n"))
        {
            // mPlay4 is the only empty head in this room, so the free-slot count mNum starts at 1.
            OpenFriendList(run, "mPlay4");
            Assert.Equal("e9030000", Sent(run, PROTOCOL.CS_FRIENDS_SEARCH));
            Assert.Equal("1", Label(run, "RoomFriendList(Clone)/mNum"));
            Assert.Equal("buddy1", Label(run, "RoomFriendList(Clone)/mGridTF/0/mULName"));
            Assert.Equal("6", Label(run, "RoomFriendList(Clone)/mGridTF/0/mULLevel"));
            // buddy2's first u8 is 0 where buddy1's is 1, and its row is expected to show the
            // SJ-nvtouxiang head.
            Assert.Equal("SJ-nvtouxiang", run.Get<UISprite>("RoomFriendList(Clone)/mGridTF/1/mHeadIcon").spriteName);
            // buddy3's last u32 is 55 instead of 0; its row reads In a room and has no invite
            // button at all.
            Assert.Equal("In a room", Label(run, "RoomFriendList(Clone)/mGridTF/2/mInGame"));
            Assert.Null(run.Find("RoomFriendList(Clone)/mGridTF/2/mInvited"));

            // The row reads Invited at once, but mNum is only awaited, since it can change after
            // the reply; the head then shows Waiting... on mPlay4.
            run.Do("click RoomFriendList(Clone)/mGridTF/0/mInvited");
            Assert.Equal("Invited", Label(run, "RoomFriendList(Clone)/mGridTF/0/mInGame"));
            run.WaitUntil(() => Label(run, "RoomFriendList(Clone)/mNum") == "0", 5f, "no free slot left");
            // The invite repeats the search's four bytes and then carries the friend's name as a
            // string field.
            Assert.Equal("e9030000" + Str("buddy1"), Sent(run, PROTOCOL.CS_FRIENDS_INVITE));
            Assert.Equal("Waiting...", Label(run, "RoomUI(Clone)/mPlay4/BackgroundWithNoIcon/InviedName"));

            // no free slot: inviting buddy2 does nothing
            run.Do("click RoomFriendList(Clone)/mGridTF/1/mInvited");
            // Still one CS_FRIENDS_INVITE: with mNum at 0 the click on buddy2 sends nothing and
            // his invite button stays.
            Assert.Single(run.WaitSent(PROTOCOL.CS_FRIENDS_INVITE, 1));
            Assert.NotNull(run.Find("RoomFriendList(Clone)/mGridTF/1/mInvited"));

            // buddy1 joins with the invited id and name: the row turns to Accepted, textList gets
            // the acceptance line, mPlay4 gets an icon head, and mNum stays 0 because the slot is
            // now held by a player.
            run.Server.Send("SC_ADD_PLAYER u32:3001 str:buddy1 u8:1 u8:6 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u8:3 u32:100 f32:0 f32:-1 f32:0 u32:0 u8:0 u32:0");
            run.WaitFor("RoomUI(Clone)/mPlay4/BackgroundWithIcon", 5f);
            Assert.Equal("Accepted", Label(run, "RoomFriendList(Clone)/mGridTF/0/mInGame"));
            Assert.Contains("buddy1 accepted your invitation.", Label(run, "RoomUI(Clone)/textList"));
            Assert.Equal("0", Label(run, "RoomFriendList(Clone)/mNum"));
        }
    }

    [Fact]
    public void ARefusalOrTenSecondsWithoutAnswerFreesTheSlotAndShowsTheResult()
    {
        // Disables the rule that adds player 2003 on entering, so mPlay3 and mPlay4 are both free,
        // as the mNum of 2 below shows.
        string script = RoomTests.Script.Replace("on CS_ENTER_ROOM send SC_ADD_PLAYER u32:2003", "# ") + Friends;
        using (GameRun run = RoomTests.EnterRoom(script, "mPlay2"))
        {
            OpenFriendList(run, "mPlay3");
            Assert.Equal("2", Label(run, "RoomFriendList(Clone)/mNum"));
            // Both invites are clicked before either success is sent by hand. The successes take
            // the free heads in order: buddy1's mPlay3, buddy2's mPlay4.
            run.Do("click RoomFriendList(Clone)/mGridTF/0/mInvited", "click RoomFriendList(Clone)/mGridTF/1/mInvited");
            run.Server.Send("SC_FRIENDS_INVITE_SUCCESS str:buddy1");
            run.Server.Send("SC_FRIENDS_INVITE_SUCCESS str:buddy2");
            run.WaitUntil(() => Label(run, "RoomFriendList(Clone)/mNum") == "0", 5f, "both slots pending");
            Assert.Equal("Waiting...", Label(run, "RoomUI(Clone)/mPlay3/BackgroundWithNoIcon/InviedName"));
            Assert.Equal("Waiting...", Label(run, "RoomUI(Clone)/mPlay4/BackgroundWithNoIcon/InviedName"));

            // buddy2's refusal frees mPlay4, the head his success reserved: mNum returns to 1, his
            // row reads Refused, the refusal line appears, and the head shows Invite instead of
            // InviedName.
            run.Server.Send("SC_FRIENDS_INVITE_REFUSAL str:buddy2");
            run.WaitUntil(() => Label(run, "RoomFriendList(Clone)/mNum") == "1", 5f, "buddy2's slot freed");
            Assert.Equal("Refused", Label(run, "RoomFriendList(Clone)/mGridTF/1/mInGame"));
            Assert.Contains("buddy2 did not accept your invitation.", Label(run, "RoomUI(Clone)/textList"));
            Assert.NotNull(run.Find("RoomUI(Clone)/mPlay4/BackgroundWithNoIcon/Invite"));
            Assert.Null(run.Find("RoomUI(Clone)/mPlay4/BackgroundWithNoIcon/InviedName"));

            // buddy1 never answers: his head counts down from 10 and gives up
            run.WaitUntil(() => Label(run, "RoomFriendList(Clone)/mNum") == "2", 12f, "buddy1's slot freed");
            Assert.Equal("Refused", Label(run, "RoomFriendList(Clone)/mGridTF/0/mInGame"));
            Assert.Contains("buddy1 did not accept your invitation.", Label(run, "RoomUI(Clone)/textList"));
            Assert.NotNull(run.Find("RoomUI(Clone)/mPlay3/BackgroundWithNoIcon/Invite"));

            // After closing, the list can no longer be found at all.
            run.Do("click RoomFriendList(Clone)/mBtnClose");
            Assert.Null(run.Find("RoomFriendList(Clone)"));
        }
    }

    [Fact]
    public void AFriendWhoComesInAtAnotherHeadLeavesTheHeadHeWaitedOnFreeForTheNextInvite()
    {
        // Same room as the previous test: mPlay3 and mPlay4 free.
        string script = RoomTests.Script.Replace("on CS_ENTER_ROOM send SC_ADD_PLAYER u32:2003", "# ") + Friends;
        using (GameRun run = RoomTests.EnterRoom(script, "mPlay2"))
        {
            OpenFriendList(run, "mPlay3");
            run.Do("click RoomFriendList(Clone)/mGridTF/0/mInvited");
            run.Server.Send("SC_FRIENDS_INVITE_SUCCESS str:buddy1");
            // The success reserves mPlay3, the first free head, which now shows InviedName.
            run.WaitFor("RoomUI(Clone)/mPlay3/BackgroundWithNoIcon/InviedName", 5f);

            // buddy1 arrives but is seated at mPlay4, not the head reserved for him; mPlay3 is
            // expected back at its Invite button.
            run.Server.Send("SC_ADD_PLAYER u32:3001 str:buddy1 u8:1 u8:6 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u8:3 u32:100 f32:0 f32:-1 f32:0 u32:0 u8:0 u32:0");
            run.WaitFor("RoomUI(Clone)/mPlay4/BackgroundWithIcon", 5f);
            Assert.NotNull(run.Find("RoomUI(Clone)/mPlay3/BackgroundWithNoIcon/Invite"));

            // A second invite finds mPlay3 free and puts Waiting... on it, so the earlier
            // reservation is fully dropped.
            run.Do("click RoomFriendList(Clone)/mGridTF/1/mInvited");
            run.Server.Send("SC_FRIENDS_INVITE_SUCCESS str:buddy2");
            run.WaitFor("RoomUI(Clone)/mPlay3/BackgroundWithNoIcon/InviedName", 5f);
            Assert.Equal("Waiting...", Label(run, "RoomUI(Clone)/mPlay3/BackgroundWithNoIcon/InviedName"));
        }
    }

    [Fact]
    public void AnInvitationInTheHallIsAcceptedRefusedOrTimedOutAndClosingTheListRefusesWhatIsLeft()
    {
        using (GameRun run = new GameRun(GameRun.LoginScript))
        {
            run.LoginToHall();
            // Two invitations arrive and become InviteList rows in arrival order, each starting a
            // countdown shown as 10.
            run.Server.Send("SC_FRIENDS_INVITE u32:4001 str:host4 u32:88");
            run.Server.Send("SC_FRIENDS_INVITE u32:5001 str:host5 u32:99");
            run.WaitFor("InviteList(Clone)/mGridTF/1/mNameText", 5f);
            Assert.Equal("host4", Label(run, "InviteList(Clone)/mGridTF/0/mNameText"));
            Assert.Equal("10", Label(run, "InviteList(Clone)/mGridTF/1/mTimeText"));

            // Refusing sets the result text and removes the accept button at once; the refusal
            // packet holds the player's own name as a string field and eight more bytes.
            run.Do("click InviteList(Clone)/mGridTF/1/mBtnRefuse");
            Assert.Equal("Invitation refused.", Label(run, "InviteList(Clone)/mGridTF/1/mResultText"));
            Assert.Null(run.Find("InviteList(Clone)/mGridTF/1/mBtnAccept"));
            run.WaitForPackage(PROTOCOL.CS_FRIENDS_INVITE_REFUSAL);
            Assert.Equal(Str("player1") + "8913000063000000", Sent(run, PROTOCOL.CS_FRIENDS_INVITE_REFUSAL));

            // Accepting sends CS_ENTER_ROOM_ID. SC_AGREE_FAIL carries the same last u32 as host4's
            // invitation, 88, and turns that row's result into the failure text.
            run.Do("click InviteList(Clone)/mGridTF/0/mBtnAccept");
            Assert.Equal("Accepted. Joining the room...", Label(run, "InviteList(Clone)/mGridTF/0/mResultText"));
            run.WaitForPackage(PROTOCOL.CS_ENTER_ROOM_ID);
            Assert.Equal("e903000058000000", Sent(run, PROTOCOL.CS_ENTER_ROOM_ID));
            run.Server.Send("SC_AGREE_FAIL u32:88");
            run.WaitUntil(() => Label(run, "InviteList(Clone)/mGridTF/0/mResultText") == "Could not join the room.", 5f, "the failure");

            // host6 gets no answer: refused after 10 s; host7's is left when the list is closed
            run.Server.Send("SC_FRIENDS_INVITE u32:6001 str:host6 u32:66");
            run.WaitFor("InviteList(Clone)/mGridTF/2/mBtnAccept", 5f);
            // Nobody answers host6. The 12 s wait outlasts its countdown; then the row gets a
            // result and a second refusal goes out in the same layout as the first.
            run.WaitUntil(() => run.Find("InviteList(Clone)/mGridTF/2/mResultText") != null, 12f, "host6's time-out");
            Assert.Equal("Invitation timed out.", Label(run, "InviteList(Clone)/mGridTF/2/mResultText"));
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_FRIENDS_INVITE_REFUSAL).Length == 2, 5f, "the time-out's refusal");
            Assert.Equal(Str("player1") + "7117000042000000", Sent(run, PROTOCOL.CS_FRIENDS_INVITE_REFUSAL));

            run.Server.Send("SC_FRIENDS_INVITE u32:7001 str:host7 u32:33");
            run.WaitFor("InviteList(Clone)/mGridTF/3/mBtnAccept", 5f);
            // Closing with host7 still pending sends a third refusal for it and removes
            // InviteList; the rows already answered send nothing more.
            run.Do("click InviteList(Clone)/mBtnClose");
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_FRIENDS_INVITE_REFUSAL).Length == 3, 5f, "the closing refusal");
            Assert.Equal(Str("player1") + "591b000021000000", Sent(run, PROTOCOL.CS_FRIENDS_INVITE_REFUSAL));
            Assert.Null(run.Find("InviteList(Clone)"));
        }
    }
}

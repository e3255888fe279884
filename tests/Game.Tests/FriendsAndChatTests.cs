/*
 * Drives the game client through GameRun against a scripted server to test the friend list, friend
 * search and adding, world, private and system chat, and the friend online award. In a script,
 * each "on X send Y" line answers a client package X with one or more server packages, while
 * run.Server.Send pushes a package unprompted. Each test acts through Do commands on scene paths
 * of the cloned UI. It then checks label texts, the payloads the client sent, and state held by
 * the CharacterManager, ChatManager and FriendMgr instances. The helpers build search replies and
 * read the labels of list rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// J23 friend list, J24 search and add, J25 chat, J26 friend online award.
public class FriendsAndChatTests
{
    /// <summary>
    /// Scene paths of the cloned panels and lists; rows of a list are its children, addressed by
    /// index or, in chat lists, by name.
    /// </summary>
    const string Friends = "FriendUI(Clone)/mFriendGrid";
    const string FriendTabs = "FriendUI(Clone)/Camera/BackgroundPanel/";
    const string Search = "SearchFriendUI(Clone)/Camera/";
    const string Chat = "ChatUI(Clone)/Camera/ChatPanel/BackgroundPanel/";
    const string ChatRows = "ChatUI(Clone)/mChatTable";
    const string Social = "SocialChatUI(Clone)/Camera/BackgroundPanel/";
    const string Award = "FriendAwardUI(Clone)/";

    // Friends on entering the hall: zoe offline, bob and amy online (intimacy 50, 600, 2500).
    const string FriendsReply =
        "on CS_REQUEST_FRIEND send SC_REQUEST_FRIEND i16:3 u32:0 u8:2 str:zoe u8:7 str:hello u8:0 u32:50 u32:0 u8:1 str:bob u8:9 str:run! u8:1 u32:600 u32:0 u8:2 str:amy u8:3 str:hi u8:1 u32:2500\n";

    /// <summary>
    /// Builds one SC_SEARCH_FRIEND package line: an i16 count, then for each row a name, two u8
    /// fields and an account. Rows("on CS_SEARCH_FRIEND send ", "run", 10, 2000) gives run1..run10
    /// with accounts 2001..2010. An empty from gives a bare package for Server.Send, whose trailing
    /// newline the caller trims.
    /// </summary>
    static string Rows(string from, string prefix, int count, int firstAccount)
    {
        StringBuilder sb = new StringBuilder("SC_SEARCH_FRIEND i16:" + count);
        for (int i = 1; i <= count; i++)
            sb.Append(" str:" + prefix + i + " u8:" + i + " u8:1 u32:" + (firstAccount + i));
        return from + sb + "\n";
    }

    // The text of one child label of each row of a list, in order.
    static string[] Texts(GameRun run, string list, string label)
    {
        List<string> texts = new List<string>();
        foreach (Transform row in run.Find(list).transform)
        {
            Transform t = row.FindChild(label);
            // Rows that lack the label or are inactive are skipped, so hidden rows left in the
            // list do not count.
            if (t != null && row.gameObject.activeSelf)
                texts.Add(t.GetComponent<UILabel>().text);
        }
        return texts.ToArray();
    }

    static string[] RowNames(GameRun run, string list)
    {
        // Unlike Texts, takes every child, active or not, and reads only its name, which chat
        // lists set to the sender or the message time.
        return run.Find(list).transform.Cast<Transform>().Select(t => t.name).ToArray();
    }

    // The friends that the hall asks for on entry.
    static bool FriendsIn(int count)
    {
        // Tests wait on this count so the list is filled before they open the friend panel.
        return CharacterManager.Instance().GetMaster().GetFriendList().Count == count;
    }

    static string Text(byte[] payload)
    {
        // The whole payload is decoded, length fields included, so the assertions look for a name
        // with Contains or EndsWith rather than comparing the whole text.
        return Encoding.UTF8.GetString(payload);
    }

    [Fact]
    public void J23_FriendListShowsOnlineFriendsFirstWithTitlesASwipedRowDeletesTheFriendAndARowOpensTheChat()
    {
        using (GameRun run = new GameRun(GameRun.LoginScript + FriendsReply))
        {
            run.LoginToHall();
            // Gives the offline friend zoe a private conversation, so the deletion below can be
            // shown to remove it too.
            run.Server.Send("SC_PRIVATE_CHAT u32:1005 u8:2 str:zoe str:player1 str:bye u32:1700000000");
            run.WaitUntil(() => ChatManager.Instance().GetPrivateChatData("zoe") != null && FriendsIn(3));
            run.Do("click HallUI(Clone)/ButtonFriend");

            // The online friends come first and zoe, the only offline one, is last.
            Assert.Equal(new[] { "amy", "bob", "zoe" }, Texts(run, Friends, "mName"));
            // The title follows intimacy: 2500 gives Best Friend, 600 Good Friend and 50
            // Acquaintance, each with its own colour prefix.
            Assert.Equal(new[] { "[ff99ff]Best Friend", "[66ccff]Good Friend", "[ffffff]Acquaintance" }, Texts(run, Friends, "mQinMiText"));

            // After zoe is deleted, row 2 is gone, so the indexes below refer to amy at 0 and bob
            // at 1.
            run.Do("swipe left " + Friends + "/2", "click " + Friends + "/2/mDelete", "click DeleteFriendUI(Clone)/mOK");
            Assert.EndsWith("zoe", Text(run.WaitSent(PROTOCOL.CS_DEL_PLAYERFRIEND, 1).Single()));
            Assert.Equal(new[] { "amy", "bob" }, Texts(run, Friends, "mName"));
            Assert.Null(CharacterManager.Instance().GetMaster().GetFriendData("zoe"));
            Assert.Null(ChatManager.Instance().GetPrivateChatData("zoe"));

            run.Do("click " + Friends + "/0/mQinMi");
            // amy's 2500 is shown against 5000, so the slider stands at 2500 / 5000 = 0.5.
            Assert.Equal("Best Friend", run.Get<UILabel>("FriendValueInfo(Clone)/mQinMiText2").text);
            Assert.Equal("2500/5000", run.Get<UILabel>("FriendValueInfo(Clone)/mQinMiProgressValue").text);
            Assert.Equal(0.5f, run.Get<UISlider>("FriendValueInfo(Clone)/mQinMiProgress").value);
            run.Do("click FriendValueInfo(Clone)/mClose");

            run.Do("click " + Friends + "/1");
            // Opening a chat from a row closes the friend panel.
            Assert.Equal("bob", run.Get<UILabel>(Chat + "TopAnchor/ChannelName").text);
            Assert.Null(run.Find("FriendUI(Clone)"));
        }
    }

    [Fact]
    public void J23_TitlesFollowTheIntimacyThresholdsAnOfflineFriendOpensNoChatAndNoKeepsTheFriend()
    {
        // All three friends are offline, with intimacy 99, 100 and 5000, one either side of the
        // thresholds checked below.
        string reply = "on CS_REQUEST_FRIEND send SC_REQUEST_FRIEND i16:3 u32:0 u8:1 str:al u8:1 str:a u8:0 u32:99 u32:0 u8:1 str:bo u8:1 str:b u8:0 u32:100 u32:0 u8:1 str:cy u8:1 str:c u8:0 u32:5000\n";
        using (GameRun run = new GameRun(GameRun.LoginScript + reply))
        {
            run.LoginToHall();
            run.WaitUntil(() => FriendsIn(3));
            run.Do("click HallUI(Clone)/ButtonFriend");
            // 99 is still Acquaintance, 100 already Friend and 5000 Soulmate, so both thresholds
            // are inclusive.
            Assert.Equal(new[] { "[ffffff]Acquaintance", "[9cff9c]Friend", "[ffcc00]Soulmate" }, Texts(run, Friends, "mQinMiText"));

            // Clicking an offline friend opens no chat and leaves the friend panel in place.
            run.Do("click " + Friends + "/0");
            Assert.Null(run.Find("ChatUI(Clone)"));
            Assert.NotNull(run.Find("FriendUI(Clone)"));

            run.Do("swipe left " + Friends + "/1");
            Assert.Null(run.Find(Friends + "/1/mQinMi"));
            // Answering no closes the confirmation without sending a delete, and the friend stays
            // in the master's list.
            run.Do("click " + Friends + "/1/mDelete", "click DeleteFriendUI(Clone)/mNO", "wait 0.3");
            Assert.Empty(run.Sent(PROTOCOL.CS_DEL_PLAYERFRIEND));
            Assert.NotNull(CharacterManager.Instance().GetMaster().GetFriendData("bo"));
            run.Do("swipe right " + Friends + "/1");
            Assert.Null(run.Find(Friends + "/1/mDelete"));
            Assert.NotNull(run.Find(Friends + "/1/mQinMi"));
        }
    }

    [Fact]
    public void J24_SearchShowsEightAPageTurnsPagesAndAddsAPlayer()
    {
        // The scripted server answers every search with the same ten rows and answers an add with
        // run2 as the new friend.
        string reply = Rows("on CS_SEARCH_FRIEND send ", "run", 10, 2000) +
            "on CS_ADD_PLAYERFRIEND send SC_ADD_FRIEND i16:1 u32:0 u8:2 str:run2 u8:2 str:hey u8:1 u32:0\n";
        using (GameRun run = new GameRun(GameRun.LoginScript + reply))
        {
            run.LoginToHall();
            run.Do("click HallUI(Clone)/ButtonFriend", "click " + FriendTabs + "BottomAnchor/AddFriendUnSelected",
                   "type " + Search + "BackgroundPanel/TopAnchor/SearchInput run", "click " + Search + "BackgroundPanel/TopAnchor/SearchButton");
            // Two searches are sent: one when the add-friend tab opens, and one for the typed
            // name.
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_SEARCH_FRIEND).Length == 2 && run.Find(Search + "FriendList/FriendGrid/0") != null);
            run.Do("wait 0.3");
            Assert.Contains("run", Text(run.WaitSent(PROTOCOL.CS_SEARCH_FRIEND, 2)[1]));
            string grid = Search + "FriendList/FriendGrid";
            // Ten rows arrived but a page shows eight; the next button shows run9 and run10, and
            // one more click returns to the first page.
            Assert.Equal(new[] { "run1", "run2", "run3", "run4", "run5", "run6", "run7", "run8" }, Texts(run, grid, "Name"));

            run.Do("click " + Search + "BackgroundPanel/BottomAnchor/Button", "wait 0.5");
            Assert.Equal(new[] { "run9", "run10" }, Texts(run, grid, "Name"));
            run.Do("click " + Search + "BackgroundPanel/BottomAnchor/Button");
            Assert.Equal(8, Texts(run, grid, "Name").Length);
            Assert.Equal("run1", Texts(run, grid, "Name")[0]);

            // Row 1 of the first page is run2, the player whose add the server confirms.
            run.Do("click " + grid + "/1/AddBtn");
            byte[] add = run.WaitSent(PROTOCOL.CS_ADD_PLAYERFRIEND, 1).Single();
            Assert.Contains("run2", Text(add));
            run.WaitUntil(() => run.Get<UILabel>(grid + "/1/SignText").text == "已添加为好友", 5f, "the added sign");
            Assert.NotNull(CharacterManager.Instance().GetMaster().GetFriendData("run2"));
        }
    }

    [Fact]
    public void J24_PagesOfAServerThatAnswersEightAtATimeNoFoundPromptAndNoRequestToAddAFriend()
    {
        // ann2 is already a friend from the entry reply, which matters for the last add attempt.
        string reply = "on CS_REQUEST_FRIEND send SC_REQUEST_FRIEND i16:1 u32:0 u8:1 str:ann2 u8:2 str:a u8:1 u32:0\n";
        using (GameRun run = new GameRun(GameRun.LoginScript + reply))
        {
            run.LoginToHall();
            run.Do("click HallUI(Clone)/ButtonFriend", "click " + FriendTabs + "BottomAnchor/AddFriendUnSelected");
            run.WaitForPackage(PROTOCOL.CS_SEARCH_FRIEND);
            // The search sent when the tab opens is answered with no rows, which shows the
            // no-player label.
            run.Server.Send("SC_SEARCH_FRIEND i16:0");
            run.WaitFor(Search + "BackgroundPanel/CenterAnchor/Label");
            Assert.Equal("No player found.", run.Get<UILabel>(Search + "BackgroundPanel/CenterAnchor/Label").text);

            string grid = Search + "FriendList/FriendGrid";
            string next = "click " + Search + "BackgroundPanel/BottomAnchor/Button";
            run.Do("type " + Search + "BackgroundPanel/TopAnchor/SearchInput ann", "click " + Search + "BackgroundPanel/TopAnchor/SearchButton");
            // This server answers with exactly eight rows, a full page.
            run.Server.Send(Rows("", "ann", 8, 3000).Trim());
            run.WaitUntil(() => Texts(run, grid, "Name").Length == 8, 10f, "the first page");
            Assert.Null(run.Find(Search + "BackgroundPanel/CenterAnchor/Label"));

            run.Do(next);
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_SEARCH_FRIEND).Length == 3);
            byte[] ask = run.WaitSent(PROTOCOL.CS_SEARCH_FRIEND, 3)[2];
            // After a full page, the next button asks the server for more; the int32 just before
            // the request's last byte is 8, the number of rows already received.
            Assert.Equal(8, System.BitConverter.ToInt32(ask, ask.Length - 5));
            run.Server.Send("SC_SEARCH_FRIEND i16:3 str:ann9 u8:9 u8:1 u32:3009 str:ann10 u8:9 u8:1 u32:3010 str:ann11 u8:9 u8:1 u32:3011");
            run.WaitUntil(() => Texts(run, grid, "Name").Length == 3, 10f, "the second page");
            Assert.Equal(new[] { "ann9", "ann10", "ann11" }, Texts(run, grid, "Name"));

            run.Do(next);
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_SEARCH_FRIEND).Length == 4);
            // An empty answer to the request for a third page takes the list back to the first
            // page.
            run.Server.Send("SC_SEARCH_FRIEND i16:0");
            run.WaitUntil(() => Texts(run, grid, "Name").Length == 8, 10f, "back to the first page");
            run.Do(next);
            // Going back to the second page shows the three stored rows and sends no fourth
            // request, as the count of 4 shows.
            Assert.Equal(new[] { "ann9", "ann10", "ann11" }, Texts(run, grid, "Name"));
            Assert.Equal(4, run.WaitSent(PROTOCOL.CS_SEARCH_FRIEND, 4).Length);

            // This click returns to the first page, where row 1 is ann2, already a friend, so no
            // add request is sent.
            run.Do(next, "click " + grid + "/1/AddBtn", "wait 0.3");
            Assert.Empty(run.Sent(PROTOCOL.CS_ADD_PLAYERFRIEND));
        }
    }

    [Fact]
    public void J24_AddingAPlayerFromTheirNameInTheWorldChannelShowsTheResultBoxAndAFriendIsNotAskedAgain()
    {
        // The entry reply also puts two world messages in place: one from amy, account 1003, and
        // one from bob, who is already a friend.
        string reply = "on CS_REQUEST_FRIEND send SC_REQUEST_FRIEND i16:1 u32:0 u8:1 str:bob u8:9 str:b u8:1 u32:0" +
            " send SC_PUBLIC_CHAT u32:1003 u8:2 str:amy str:race? u8:0 send SC_PUBLIC_CHAT u32:1002 u8:1 str:bob str:me! u8:0\n" +
            "on CS_ADD_PLAYERFRIEND send SC_ADD_FRIEND i16:1 u32:0 u8:2 str:amy u8:3 str:hi u8:1 u32:0\n";
        using (GameRun run = new GameRun(GameRun.LoginScript + reply))
        {
            run.LoginToHall();
            run.WaitUntil(() => ChatManager.Instance().GetPublicChatDataList(0).Count == 2);
            run.Do("click HallUI(Clone)/ButtonChat", "click " + Social + "CenterAnchor/WorldChannel", "wait 0.3");

            // Asking to add bob, who is already a friend, sends nothing.
            run.Do("click " + ChatRows + "/bob/mHead", "click AddBox(Clone)/mAddFriend", "wait 0.3");
            Assert.Empty(run.Sent(PROTOCOL.CS_ADD_PLAYERFRIEND));

            run.Do("click " + ChatRows + "/amy/mHead", "click AddBox(Clone)/mAddFriend");
            run.WaitFor("AddFriendSuccessful(Clone)");
            byte[] add = run.WaitSent(PROTOCOL.CS_ADD_PLAYERFRIEND, 1).Single();
            Assert.Contains("amy", Text(add));
            // The add request carries amy's account, 1003, as the uint32 just before its last
            // byte.
            Assert.Equal(1003u, System.BitConverter.ToUInt32(add, add.Length - 5));
            Assert.Equal("amy is your friend.", run.Get<UILabel>("AddFriendSuccessful(Clone)/mMessageText").text);
            run.Do("wait 0.1", "click AddFriendSuccessful(Clone)/mBtnOk");
            Assert.Null(run.Find("AddFriendSuccessful(Clone)"));
            Assert.NotNull(CharacterManager.Instance().GetMaster().GetFriendData("amy"));
        }
    }

    [Fact]
    public void J25_WorldAndPrivateChatSendMaskedTextShowRowsInOrderAndHoldPublicMessagesForTenSeconds()
    {
        // The server answers each world message with two more, one of which contains a masked
        // word, and answers a private message with a reply from bob.
        string reply = "on CS_REQUEST_FRIEND send SC_REQUEST_FRIEND i16:1 u32:0 u8:1 str:bob u8:9 str:b u8:1 u32:0\n" +
            "on CS_PUBLIC_CHAT send SC_PUBLIC_CHAT u32:1003 u8:2 str:amy str:\"hi all\" u8:0 send SC_PUBLIC_CHAT u32:1004 u8:1 str:cal str:\"you badword\" u8:0\n" +
            "on CS_PRIVATE_CHAT send SC_PRIVATE_CHAT u32:1002 u8:1 str:bob str:player1 str:yes! u32:1700000200\n";
        using (GameRun run = new GameRun(GameRun.LoginScript + reply))
        {
            run.LoginToHall();
            run.Do("click HallUI(Clone)/ButtonChat", "click " + Social + "CenterAnchor/WorldChannel",
                   "type " + Chat + "BottomAnchor/Input hello badword", "click " + Chat + "BottomRightAnchor/SendMessage");
            run.WaitUntil(() => Texts(run, ChatRows, "mChatText").Length == 3, 10f, "the world rows");
            // The word is masked before sending: the seven letters of the word become seven
            // asterisks, and messages from the server are masked the same way.
            Assert.EndsWith("hello *******", Text(run.WaitSent(PROTOCOL.CS_PUBLIC_CHAT, 1).Single()));
            Assert.Equal(new[] { "hello *******", "hi all", "you *******" }, Texts(run, ChatRows, "mChatText"));

            // A second world message inside the cooldown is not sent, and the cooldown mark is
            // shown.
            run.Do("type " + Chat + "BottomAnchor/Input again", "click " + Chat + "BottomRightAnchor/SendMessage", "wait 0.3");
            Assert.Single(run.WaitSent(PROTOCOL.CS_PUBLIC_CHAT, 1));
            Assert.NotNull(run.Find(Chat + "BottomRightAnchor/DialogueCD"));
            // Moving game time on by 10 seconds ends the cooldown, so the next send goes out.
            GameRaceTests.Sim(run, 10f);
            run.Do("click " + Chat + "BottomRightAnchor/SendMessage");
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_PUBLIC_CHAT).Length == 2, 10f, "the message after the cooldown");

            // The friends tab of the social panel opens the friend list, whose row 0 is bob, the
            // only friend.
            run.Do("click " + Chat + "TopRightAnchor/Close", "wait 0.3", "click " + Social + "BottomRightAnchor/FriendsUnselected",
                   "click " + Friends + "/0", "type " + Chat + "BottomAnchor/Input see you", "click " + Chat + "BottomRightAnchor/SendMessage");
            run.WaitUntil(() => Texts(run, ChatRows, "mChatText").Length == 2, 10f, "the private rows");
            byte[] sent = run.WaitSent(PROTOCOL.CS_PRIVATE_CHAT, 1).Single();
            Assert.Contains("bob", Text(sent));
            Assert.EndsWith("see you", Text(sent));
            // Own messages are named after the player, replies after the friend, in the order they
            // arrived.
            Assert.Equal(new[] { "player1", "bob" }, Texts(run, ChatRows, "mName"));
            Assert.Equal(new[] { "see you", "yes!" }, Texts(run, ChatRows, "mChatText"));
        }
    }

    [Fact]
    public void J25_UnreadMarkAOneMessageConversationKeepsItsTimeAndDeletingTheHistoryEmptiesIt()
    {
        string reply = "on CS_REQUEST_FRIEND send SC_REQUEST_FRIEND i16:1 u32:0 u8:1 str:bob u8:9 str:b u8:1 u32:0\n";
        using (GameRun run = new GameRun(GameRun.LoginScript + reply))
        {
            run.LoginToHall();
            run.WaitUntil(() => FriendsIn(1));
            run.Do("click HallUI(Clone)/ButtonFriend");
            Assert.Null(run.Find(FriendTabs + "BottomLeftAnchor/ChatDot1"));

            // a message read while the conversation is open, then one more while it is closed: the friend list marks it
            // unread, and on opening again each part of the conversation ends with its time
            run.Do("click " + Friends + "/0", "wait 0.3");
            run.Server.Send("SC_PRIVATE_CHAT u32:1002 u8:1 str:bob str:player1 str:one u32:1700000000");
            run.WaitUntil(() => RowNames(run, ChatRows).Length == 1, 10f, "the message while open");
            run.Do("click " + Chat + "TopRightAnchor/Close", "wait 0.3");
            // The message read while the chat was open leaves no unread mark.
            Assert.Null(run.Find(FriendTabs + "BottomLeftAnchor/ChatDot1"));
            run.Server.Send("SC_PRIVATE_CHAT u32:1002 u8:1 str:bob str:player1 str:two u32:1700000100");
            run.WaitFor(FriendTabs + "BottomLeftAnchor/ChatDot1");
            // Only bob's second message, which arrived while the chat was closed, counts as
            // unread.
            Assert.Equal(1u, ChatManager.Instance().GetAllPlayerNewPrivateChatDataCount());
            run.Do("click " + Friends + "/0", "wait 0.3");
            // Each message row is followed by a row named by that message's time.
            Assert.Equal(new[] { "bob", "1700000000", "bob", "1700000100" }, RowNames(run, ChatRows));
            // Opening the conversation marks its messages read.
            Assert.Equal(0u, ChatManager.Instance().GetAllPlayerNewPrivateChatDataCount());

            // Clearing the history with the confirmation empties the list and removes the
            // conversation from ChatManager.
            run.Do("click " + Chat + "TopleftAnchor/Clear", "click DeleteChatHistoryUI(Clone)/mOK");
            Assert.Empty(RowNames(run, ChatRows));
            Assert.Null(ChatManager.Instance().GetPrivateChatData("bob"));
        }
    }

    [Fact]
    public void J25_SystemChannelShowsItsMessagesWithoutInputAndDeletingTheWorldHistoryEmptiesIt()
    {
        // The friend list is empty; one world message and one system message with ID 7 arrive with
        // it.
        string reply = "on CS_REQUEST_FRIEND send SC_REQUEST_FRIEND i16:0 send SC_PUBLIC_CHAT u32:1003 u8:2 str:amy str:hey u8:0" +
            " send SC_SEND_SYSMSG u32:1700000100 str:\"Server restarts at noon.\" u32:7\n";
        using (GameRun run = new GameRun(GameRun.LoginScript + reply))
        {
            run.LoginToHall();
            // Waiting for system message 7 makes sure both channel previews are filled before the
            // chat panel opens.
            run.WaitUntil(() => ChatManager.Instance().GetSystemMaxMsgID() == 7);
            run.Do("click HallUI(Clone)/ButtonChat");
            Assert.Equal("Server restarts at noon.", run.Get<UILabel>(Social + "CenterAnchor/SystemChannel/LastChat").text);
            Assert.Equal("hey", run.Get<UILabel>(Social + "CenterAnchor/WorldChannel/LastChat").text);

            run.Do("click " + Social + "CenterAnchor/SystemChannel", "wait 0.3");
            Assert.Equal(new[] { "Server restarts at noon." }, Texts(run, ChatRows, "mChatText"));
            Assert.Equal("System", run.Get<UILabel>(Chat + "TopAnchor/ChannelName").text);
            // The system channel has no input box and no clear button.
            Assert.Null(run.Find(Chat + "BottomAnchor/Input"));
            Assert.Null(run.Find(Chat + "TopleftAnchor/Clear"));
            // The last CS_SYSMSG_NUMBER carries 7, the highest system message ID, as a uint32
            // after its first 4 bytes.
            Assert.Equal(7u, System.BitConverter.ToUInt32(run.WaitSent(PROTOCOL.CS_SYSMSG_NUMBER, 2).Last(), 4));

            run.Do("click " + Chat + "TopRightAnchor/Close", "wait 0.3", "click " + Social + "CenterAnchor/WorldChannel", "wait 0.3");
            Assert.Equal(new[] { "hey" }, Texts(run, ChatRows, "mChatText"));
            run.Do("click " + Chat + "TopleftAnchor/Clear", "click DeleteChatHistoryUI(Clone)/mOK");
            Assert.Empty(RowNames(run, ChatRows));
            // Clearing the world channel also empties ChatManager's public list 0, which holds the
            // world messages.
            Assert.Empty(ChatManager.Instance().GetPublicChatDataList(0));
        }
    }

    // The online-award state on entering the hall (claimed, can claim, daily maximum) and the friends list.
    const string AwardReply =
        "on CS_FRIEND_ONLINE_AWARD_INFO send SC_FRIEND_ONLINE_AWARD_INFO i16:4 u32:0 u8:1 str:bob u8:9 u32:600 u8:0 u32:100 u32:0 u8:2 str:amy u8:3 u32:2500 u8:1 u32:5 u32:0 u8:2 str:zoe u8:7 u32:50 u8:0 u32:300 u32:0 u8:1 str:cal u8:4 u32:0 u8:1 u32:20\n";

    [Fact]
    public void J26_TheAwardListIsSortedByKindAndAmountAndAClaimSendsTheAwardMessage()
    {
        // SC_FRIEND_ONLINE puts 2 in its first field and 3 in its last; GetMaxReceiveNum reads 3
        // from the last field.
        string reply = "on CS_FRIEND_ONLINE send SC_FRIEND_ONLINE u8:2 u8:3 u8:3 str:bob\n" + AwardReply +
            "on CS_GET_FRIEND_ONLINE_AWARD send SC_GET_FRIEND_ONLINE_AWARD str:cal u8:1\n";
        using (GameRun run = new GameRun(GameRun.LoginScript + reply))
        {
            run.LoginToHall();
            run.WaitUntil(() => FriendMgr.Instance().GetMaxReceiveNum() == 3);
            run.Do("click HallUI(Clone)/ButtonReward");
            // With 2 of the daily 3 already claimed, 3 − 2 = 1 claim is left.
            Assert.Equal("1", run.Get<UILabel>("AllRewardsUI(Clone)/mFriendOnlineAward/mTimetext").text);
            run.Do("click AllRewardsUI(Clone)/mFriendOnlineAward/mBtnGO");
            run.WaitFor(Award + "mGrid/0");

            // Rows with the flag before the amount set to 1 come first, then larger amounts first:
            // cal 20 and amy 5, then zoe 300 and bob 100.
            Assert.Equal(new[] { "cal", "amy", "zoe", "bob" }, Texts(run, Award + "mGrid", "mName"));
            // The two kinds show their amounts in different colours.
            Assert.Equal(new[] { "[ffbbf3]20", "[ffbbf3]5", "[ffe061]300", "[ffe061]100" }, Texts(run, Award + "mGrid", "mULAward"));
            Assert.Equal("Claims left today: 1", run.Get<UILabel>(Award + "mULCanReciveNum").text);

            run.Do("click " + Award + "mGrid/0/mBtnGet");
            run.WaitFor(Award + "mGrid/0/mULAwardAni");
            Assert.EndsWith("cal", Text(run.WaitSent(PROTOCOL.CS_GET_FRIEND_ONLINE_AWARD, 1).Single()));
            // A successful claim lowers the claims left from 1 to 0 and starts an animation on the
            // row.
            Assert.Equal("Claims left today: 0", run.Get<UILabel>(Award + "mULCanReciveNum").text);
            run.Do("wait 1.2");
            // About a second after the claim, the claimed row is removed from the list.
            Assert.Equal(new[] { "amy", "zoe", "bob" }, Texts(run, Award + "mGrid", "mName"));
        }
    }

    [Fact]
    public void J26_AClaimWaitsForItsAnswerAFailureSaysSoTheCooldownAndTheDailyLimitsHoldAndAResetCloses()
    {
        // The first field is 1 here, so two claims are left today.
        string reply = "on CS_FRIEND_ONLINE send SC_FRIEND_ONLINE u8:1 u8:1 u8:3 str:bob\n" + AwardReply;
        using (GameRun run = new GameRun(GameRun.LoginScript + reply))
        {
            run.LoginToHall();
            run.WaitUntil(() => FriendMgr.Instance().GetMaxReceiveNum() == 3);
            run.Do("click HallUI(Clone)/ButtonReward", "click AllRewardsUI(Clone)/mFriendOnlineAward/mBtnGO");
            run.WaitFor(Award + "mGrid/0");
            string claimCal = "click " + Award + "mGrid/0/mBtnGet", claimAmy = "click " + Award + "mGrid/1/mBtnGet";

            // a second claim while the first is unanswered is not sent and says so
            run.Do(claimCal, claimAmy, "wait 0.3");
            // cal's claim has no answer yet, so amy's claim is blocked and only one request goes
            // out.
            Assert.Single(run.WaitSent(PROTOCOL.CS_GET_FRIEND_ONLINE_AWARD, 1));
            Assert.Equal("No claims left today.", run.Get<UILabel>(Award + "mCannot").text);

            run.Server.Send("SC_GET_FRIEND_ONLINE_AWARD str:cal u8:0");
            run.WaitUntil(() => run.Find(Award + "mCannot") != null && run.Get<UILabel>(Award + "mCannot").text == "Claim failed.", 10f, "the failure");
            // A failed claim keeps all four rows.
            Assert.Equal(4, Texts(run, Award + "mGrid", "mName").Length);

            // the claim that succeeds starts the 1 s cooldown: a click within it sends nothing and shows nothing
            run.Do("wait 1.2", claimCal);
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_GET_FRIEND_ONLINE_AWARD).Length == 2);
            run.Server.Send("SC_GET_FRIEND_ONLINE_AWARD str:cal u8:1");
            run.WaitFor(Award + "mGrid/0/mULAwardAni");
            run.Do(claimAmy);
            Assert.Null(run.Find(Award + "mCannot"));
            Assert.Equal(2, run.WaitSent(PROTOCOL.CS_GET_FRIEND_ONLINE_AWARD, 2).Length);

            // none left to claim from (can-claim 0), then today's maximum reached
            run.Do("wait 1.2", claimAmy);
            Assert.Equal("No claims left today.", run.Get<UILabel>(Award + "mCannot").text);
            // The received count is now 3, equal to the daily maximum of 3, so no more claims are
            // allowed.
            run.Server.Send("SC_FRIEND_ONLINE u8:3 u8:2 u8:3 str:amy");
            run.WaitUntil(() => FriendMgr.Instance().GetReceiveNum() == 3);
            run.Do("wait 1.2", claimAmy);
            Assert.Equal("No claims left today.", run.Get<UILabel>(Award + "mCannot").text);
            // Neither of the blocked claims above was sent.
            Assert.Equal(2, run.WaitSent(PROTOCOL.CS_GET_FRIEND_ONLINE_AWARD, 2).Length);

            // The server's reset of the online award closes the award panel.
            run.Server.Send("SC_RESET_FRIEND_ONLINE_AWARD");
            run.WaitUntil(() => run.Find("FriendAwardUI(Clone)") == null, 10f, "the panel to close");
        }
    }
}

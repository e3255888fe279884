/*
 * Tests a friend's gift request through the chat and the hall against a scripted server built on
 * MallTests.Script. Script adds the friend's request as the answer to CS_SYSMSG_NUMBER and,
 * optionally, the agreed reply to the player's decision. OpenLilysChat logs in, waits until the
 * request is stored and opens the chat, so that the bubble exists. The tests then click through
 * the popups and check the labels, the sprites and the CS_SHOP_ASKFOR_OP payload.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J15: a friend's gift request in the chat, agreed or refused; gifts and agreed requests shown in the hall.
public class GiftRequestTests
{
    /// <summary>
    /// The bubble of lily's request in the chat; clicking it opens the price popup.
    /// </summary>
    const string Bubble = "ChatUI(Clone)/mChatTable/lily/mBubble";

    // A male role (5000 gold, 200 RMB, 60 topped up) with two friends; on entering the hall lily asks for a
    // summer blouse forever (60 RMB, 5000 gold), and an agreement is answered with the request agreed.
    static string Script(string gold = "5000", string rmb = "200", string recharge = "60", bool agreed = true)
    {
        // The agreed reply repeats the request with the byte after player1's role changed from 0
        // to 1. Without it, the decision gets no answer.
        return MallTests.Script(gold, rmb, recharge)
            + "on CS_SYSMSG_NUMBER send SC_SHOP_ASKFOR u32:7 u32:2002 str:lily u8:2 u32:1001 str:player1 u8:1 u8:0 u8:2 i16:1 u32:1003\n"
            + (agreed ? "on CS_SHOP_ASKFOR_OP send SC_SHOP_ASKFOR u32:7 u32:2002 str:lily u8:2 u32:1001 str:player1 u8:1 u8:1 u8:2 i16:1 u32:1003\n" : "");
    }

    static string Text(GameRun run, string path)
    {
        // Get fails the test when no active object is at the path.
        return run.Get<UILabel>(path).text;
    }

    static void OpenLilysChat(GameRun run)
    {
        run.LoginToHall();
        // The request with id 7 must be stored before the chat is opened, or the bubble would be
        // missing.
        run.WaitUntil(() => ChatManager.Instance().GetAskforDataByID(7) != null, 5f, "SC_SHOP_ASKFOR");
        // Grid entry 0 is the chat with lily.
        run.Do("click HallUI(Clone)/ButtonChat", "click SocialChatUI(Clone)/Camera/ChatList/ChatGrid/0");
    }

    [Fact]
    public void AgreeingToAFriendsRequestInTheChatSendsItsPriceAndMarksItAgreed()
    {
        using (GameRun run = new GameRun(Script()))
        {
            OpenLilysChat(run);

            Assert.Equal("1 item(s), 60 diamonds, 5000 gold. Please claim it soon: Summer Blouse.", Text(run, "ChatUI(Clone)/mChatTable/lily/mChatText"));
            run.Do("click " + Bubble);
            Assert.Equal("lily asks you for 1 item(s) costing 60 diamonds and 5000 gold. Agree?", Text(run, "GoldOrRmbLack(Clone)/mText"));

            run.Do("click GoldOrRmbLack(Clone)/mBtnOK");
            // The agree mark appears only after the server's agreed reply.
            run.WaitFor("ChatUI(Clone)/mChatTable/lily/mAgree", 5f);

            // account, request 7, agree, 5000 gold, 60 RMB
            Assert.Equal(BagTests.Bytes(1001u, 7u, (byte)1, 5000u, 60u), run.WaitSent(PROTOCOL.CS_SHOP_ASKFOR_OP, 1).Single());
            Assert.Equal("yitongyi", run.Get<UISprite>("ChatUI(Clone)/mChatTable/lily/mAgree").spriteName);
        }
    }

    [Fact]
    public void ARequestIsRefusedOrCannotBePaidOrWaitsForAFirstTopUp()
    {
        using (GameRun run = new GameRun(Script(agreed: false)))
        {
            OpenLilysChat(run);
            run.Do("click " + Bubble, "click GoldOrRmbLack(Clone)/mBtnNo");
            run.WaitForPackage(PROTOCOL.CS_SHOP_ASKFOR_OP, 5f);

            // The decision byte is 0 for a refusal; the refused mark shows although the server
            // sends no answer.
            Assert.Equal(BagTests.Bytes(1001u, 7u, (byte)0, 5000u, 60u), run.WaitSent(PROTOCOL.CS_SHOP_ASKFOR_OP, 1).Single());
            Assert.Equal("yijujue", run.Get<UISprite>("ChatUI(Clone)/mChatTable/lily/mAgree").spriteName);
        }
        // 50 diamonds is below the price of 60, so the popup asks for a top-up and no decision is
        // sent.
        using (GameRun run = new GameRun(Script(rmb: "50")))
        {
            OpenLilysChat(run);
            run.Do("click " + Bubble, "click GoldOrRmbLack(Clone)/mBtnOK");
            Assert.Equal("Not enough diamonds. Top up now?", Text(run, "GoldOrRmbLack(Clone)/mText"));
            run.Do("wait 0.3");
            Assert.Empty(run.Sent(PROTOCOL.CS_SHOP_ASKFOR_OP));
        }
        // 4000 gold is below the price of 5000, so the popup offers an exchange.
        using (GameRun run = new GameRun(Script(gold: "4000")))
        {
            OpenLilysChat(run);
            run.Do("click " + Bubble, "click GoldOrRmbLack(Clone)/mBtnOK");
            Assert.Equal("Not enough gold. Exchange diamonds for gold?", Text(run, "GoldOrRmbLack(Clone)/mText"));
            run.Do("wait 0.3");
            Assert.Empty(run.Sent(PROTOCOL.CS_SHOP_ASKFOR_OP));
        }
        // With nothing topped up, the top-up message opens in place of the price popup.
        using (GameRun run = new GameRun(Script(recharge: "0")))
        {
            OpenLilysChat(run);
            run.Do("click " + Bubble);
            Assert.Equal("Top up once to unlock gifting. Top up now?", Text(run, "MessageBoxUI3(Clone)/Camera/Anchor/Panel/Message1"));
            Assert.Null(run.Find("GoldOrRmbLack(Clone)"));
        }
    }

    [Fact]
    public void TheHallShowsAGiftReceivedThenTheFriendsAgreementToTheMastersRequest()
    {
        using (GameRun run = new GameRun(MallTests.Script()))
        {
            run.LoginToHall();
            // tom's gift to player1 shows first in the hall.
            run.Server.Send("SC_SHOP_SHOPPING u32:2003 str:tom u8:1 u32:1001 str:player1 u8:1 u8:0 i16:1 u32:1041");
            // Request 8 comes from the master to lily and is already agreed; it lists two items.
            run.Server.Send("SC_SHOP_ASKFOR u32:8 u32:1001 str:player1 u8:1 u32:2002 str:lily u8:2 u8:1 u8:0 i16:2 u32:1002 u32:1011");
            run.WaitFor("ReceiveGift(Clone)", 5f);

            Assert.Equal("tom", Text(run, "ReceiveGift(Clone)/mName"));
            Assert.Equal("Angel Wings.", Text(run, "ReceiveGift(Clone)/mItemText"));
            Assert.NotNull(run.Find("ReceiveGift(Clone)/mGiveTitle"));
            Assert.Null(run.Find("ReceiveGift(Clone)/mAskTitle"));

            // Request 8 must be stored before OK is clicked, so that the popup moves on to it.
            run.WaitUntil(() => ChatManager.Instance().GetAskforDataByID(8) != null, 5f, "SC_SHOP_ASKFOR");
            run.Do("click ReceiveGift(Clone)/mBtnOK");

            Assert.Equal("lily", Text(run, "ReceiveGift(Clone)/mName"));
            Assert.Equal("Leather Coat、Cargo Pants.", Text(run, "ReceiveGift(Clone)/mItemText"));
            Assert.NotNull(run.Find("ReceiveGift(Clone)/mAskTitle"));
            run.Do("click ReceiveGift(Clone)/mBtnOK");
            // After both notices are confirmed, the popup is gone.
            Assert.Null(run.Find("ReceiveGift(Clone)"));
        }
    }
}

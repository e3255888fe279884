/*
 * Runs the top-up, gold exchange and recharge gift screens against scripted server replies. Script
 * adds the replies those screens need at login. LoginToHall waits until every reply has reached
 * the master and PayMgr before any test clicks. Each test then checks either the bytes a screen
 * sends, or the labels and sprites that follow the test's own SC_UPDATE_RMB.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// J16: top-up, gold exchange, first-recharge and recharge gifts. The SDK pay never completes: only the
// test's own server message (SC_UPDATE_RMB: RMB, topped up) marks a top-up paid.
public class PayTests
{
    const string OK = "/Camera/Anchor/Panel/okButton";

    // A male role with 500 gold and 200 RMB, nothing topped up, the jacket at level 2 (next level 600 gold),
    // the five diamond packs (GameRun.LoginScript), the first-recharge gift, three exchange offers and the recharge gift (target 100).
    static string Script()
    {
        // As in the mall tests, this Replace only takes effect if its text matches
        // GameRun.LoginScript exactly. Otherwise the 5000 gold stays, and the upgrade in the
        // exchange test no longer runs short of gold.
        return GameRun.LoginScript.Replace("u32:5000 u32:120 u32:200", "u32:500 u32:120 u32:200") + BagTests.Time
            + BagTests.Pack(BagTests.Item(1001, worn: 1, level: 2))
            + "on CS_FRIST_RECHAGE_REWARD send SC_FRIST_RECHAGE_REWARD i16:3 u8:1 u32:20000 u32:0 u8:0 str:gold u8:3 u32:100 u32:0 u8:0 str:diamonds u8:7 u32:1041 u32:604800 u8:0 str:wings u8:0\n"
            + "on CS_RMB_EXCHAGE_GOLD_CONFIG send SC_RMB_EXCHAGE_GOLD_CONFIG i16:3 u8:1 u32:10 u32:1000 u32:0 u8:2 u32:50 u32:5500 u32:100 u8:3 u32:300 u32:36000 u32:200\n"
            + "on CS_REQUEST_FEEDBACK_DATA send SC_REQUEST_FEEDBACK_DATA u32:0 u32:100 u32:20\n"
            + "on CS_PAY_ORDERID send SC_PAY_ORDERID str:order-0001\n";
    }

    // The hall and the answers to its entry requests that the top-up screens show.
    static void LoginToHall(GameRun run)
    {
        run.LoginToHall();
        BagTests.WaitForPack(run);
        Master master = CharacterManager.Instance().GetMaster();
        // Each count comes from the script. There are five packs from the login script, three
        // first-recharge awards and three exchange offers (the i16:3 counts), and the recharge
        // target 100 from SC_REQUEST_FEEDBACK_DATA.
        run.WaitUntil(() => PayMgr.Instance().GetPayInfo().Count == 5 && master.GetFirstAwardList().Count == 3
            && master.GetGoldCfgData().Count == 3 && master.RechargeRmbTag == 100, 5f, "the hall's answers");
    }

    static string Text(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    [Fact]
    public void APackAsksForAnOrderAndStaysUnpaidUntilTheServerCreditsIt()
    {
        using (GameRun run = new GameRun(Script()))
        {
            LoginToHall(run);
            run.Do("click HallUI(Clone)/ButtonPay");

            Assert.Equal("￥30.00", Text(run, "PayUI/mBtnPay1/RMBText"));
            Assert.Equal("300", Text(run, "PayUI/mBtnPay1/DiamondText"));
            Assert.Equal("30", Text(run, "PayUI/mBtnPay1/DiamondFreeText"));
            Assert.Null(run.Find("PayUI/mBtnPay0/Resend"));
            Assert.Equal("3280", Text(run, "PayUI/mBtnPay4/DiamondText"));

            run.Do("click PayUI/mBtnPay1");
            // The order ID is stored in PlayerPrefs when the scripted SC_PAY_ORDERID reply
            // arrives, so waiting on the preference waits on that reply.
            run.WaitUntil(() => PlayerPrefs.GetString("XIAOMI_ORDERID") == "order-0001", 5f, "SC_PAY_ORDERID");

            byte[] ask = run.WaitSent(PROTOCOL.CS_PAY_ORDERID, 1).Single();
            Assert.Equal("101", Encoding.UTF8.GetString(ask, 6, 3));
            Assert.Equal("app.d300", Encoding.UTF8.GetString(ask, 11, 8));
            run.Do("wait 0.5");
            // Nothing marks the pack paid: no waiting screen remains, and the diamonds stay at
            // 200.
            Assert.Null(run.Find("PayWaitUI(Clone)"));
            Assert.Equal(200u, CharacterManager.Instance().GetMaster().GetMasterRmb());
            Assert.Equal("200", Text(run, "PayUI/mRmbText"));

            // 530 is the old 200 plus the pack's 300 and 30 free diamonds, and 30 is the amount
            // topped up. The labels follow whatever this message says.
            run.Server.Send("SC_UPDATE_RMB u32:530 u32:30");
            run.WaitUntil(() => Text(run, "PayUI/mRmbText") == "530", 5f, "SC_UPDATE_RMB");
            Assert.Equal(30u, CharacterManager.Instance().GetMaster().GetRMBRecharge());
        }
    }

    [Fact]
    public void TheGoldExchangeRefusesTooFewDiamondsAndShowsTheServersAnswer()
    {
        string script = Script() + "on CS_EXCHAGE_GOLD send SC_EXCHAGE_GOLD u8:0 send SC_UPDATE_RMB u32:150 u32:0 send SC_UPDATE_GOLD u32:6000\n";
        using (GameRun run = new GameRun(script))
        {
            LoginToHall(run);
            // With 500 gold against the jacket's next level at 600, the upgrade opens the lack
            // notice, and its OK leads to the exchange screen.
            run.Do("click HallUI(Clone)/ButtonUpgrade", "click AvatarUpgrade(Clone)/mMarkPannel/ButtonUpgrade", "click GoldOrRmbLack(Clone)/mBtnOK");

            Assert.Equal("36000", Text(run, "ConvertGold(Clone)/mItem3/mULGold"));
            Assert.Equal("300", Text(run, "ConvertGold(Clone)/mItem3/mULRmb"));
            // The config lists three offers, so a fourth row must not exist.
            Assert.Null(run.Find("ConvertGold(Clone)/mItem4"));

            run.Do("click ConvertGold(Clone)/mItem3", "click MessageBoxUI2(Clone)" + OK);
            // The third offer wants 300 diamonds against the 200 held. It is refused without a
            // CS_EXCHAGE_GOLD, as the single message checked below shows.
            Assert.Equal("Not enough diamonds. Top up now?", Text(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click MessageBoxUI2(Clone)/Camera/Anchor/Panel/noButton", "click ConvertGold(Clone)/mItem2");
            Assert.Equal("Exchange 50 diamonds for 5500 gold?", Text(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click MessageBoxUI2(Clone)" + OK);
            // The scripted reply sends success 0, RMB 150 and gold 6000. That is 200 less 50
            // diamonds, and 500 plus 5500 gold.
            run.WaitUntil(() => Text(run, "ConvertGold(Clone)/mGoldText") == "6000", 5f, "the exchange");

            // The request holds the account and the chosen offer's ID, 2.
            Assert.Equal(BagTests.Bytes(1001u, (byte)2), run.WaitSent(PROTOCOL.CS_EXCHAGE_GOLD, 1).Single());
            Assert.Equal("150", Text(run, "ConvertGold(Clone)/mRmbText"));
            Assert.Null(run.Find("MessageBoxUI2(Clone)"));

            // the server's "not enough diamonds" (1) offers the top-up
            run.Server.Send("SC_EXCHAGE_GOLD u8:1");
            run.WaitFor("MessageBoxUI2(Clone)", 5f);
            Assert.Equal("Not enough diamonds. Top up now?", Text(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
        }
    }

    [Fact]
    public void TheRechargeGiftsOpenTheTopUpUntilPaidThenClaimTheirReward()
    {
        string script = Script() + "on CS_FRIST_RECHAGE_REWARD_REQUEST send SC_FRIST_RECHAGE_REWARD_REQUEST u8:0\n"
            + "on CS_RECEIVE_FEEDBACK_DATA send SC_RECEIVE_FEEDBACK_DATA\n";
        using (GameRun run = new GameRun(script))
        {
            LoginToHall(run);
            run.Do("click HallUI(Clone)/ButtonFirstPay");
            Assert.Equal("20000 gold", Text(run, "FirstPay(Clone)/AwardItem1/Name"));
            Assert.Equal("Angel Wings", Text(run, "FirstPay(Clone)/AwardItem3/Name"));
            // Before any top-up, mBtnGet only opens PayUI instead of claiming.
            Assert.Equal("JS-annniu", run.Get<UISprite>("FirstPay(Clone)/mGetIcon").spriteName);
            run.Do("click FirstPay(Clone)/mBtnGet");
            Assert.NotNull(run.Find("PayUI"));
            run.Do("click PayUI/mBtnClose", "click HallUI(Clone)/ButtonRecharge");

            Assert.Equal("0/100", Text(run, "RechargeGift(Clone)/mProgressText"));
            Assert.Equal("100", Text(run, "RechargeGift(Clone)/mRechargeText1"));
            run.Do("click RechargeGift(Clone)/mBtnGet");
            Assert.NotNull(run.Find("PayUI"));
            run.Do("click PayUI/mBtnClose", "wait 0.1");
            // The recharge gift at 0/100 opened PayUI as well and sent no claim.
            Assert.Empty(run.Sent(PROTOCOL.CS_RECEIVE_FEEDBACK_DATA));

            // the test's own credit: 120 RMB topped up
            run.Server.Send("SC_UPDATE_RMB u32:320 u32:120");
            // The 120 topped up passes the target of 100, so both the recharge gift and the
            // first-pay icon switch to the same lqujiangli sprite.
            run.WaitUntil(() => Text(run, "RechargeGift(Clone)/mProgressText") == "120/100", 5f, "SC_UPDATE_RMB");
            Assert.Equal("lqujiangli", run.Get<UISprite>("RechargeGift(Clone)/mBackGround").spriteName);
            Assert.Equal("lqujiangli", run.Get<UISprite>("FirstPay(Clone)/mGetIcon").spriteName);

            run.Do("click RechargeGift(Clone)/mBtnGet");
            run.WaitFor("RechargeGift(Clone)/mAni", 5f);
            Assert.Single(run.WaitSent(PROTOCOL.CS_RECEIVE_FEEDBACK_DATA, 1));
            run.Do("click FirstPay(Clone)/mBtnGet");
            // The scripted reply 0 to the first-pay claim removes the hall's first-pay button. The
            // claim itself carries only the account.
            run.WaitUntil(() => run.Find("HallUI(Clone)/ButtonFirstPay") == null, 5f, "SC_FRIST_RECHAGE_REWARD_REQUEST");
            Assert.Equal(BagTests.Bytes(1001u), run.WaitSent(PROTOCOL.CS_FRIST_RECHAGE_REWARD_REQUEST, 1).Single());
        }
    }

    [Fact]
    public void TheRewardsScreensRechargeItemFollowsTheTopUpAndClaimsTheSameReward()
    {
        // Only the feedback claim is scripted here, because this screen's recharge item uses the
        // same target and claim message as the recharge gift.
        string script = Script() + "on CS_RECEIVE_FEEDBACK_DATA send SC_RECEIVE_FEEDBACK_DATA\n";
        using (GameRun run = new GameRun(script))
        {
            LoginToHall(run);
            run.Do("click HallUI(Clone)/ButtonReward");
            const string R = "AllRewardsUI(Clone)/mFirstAward/";

            Assert.Equal("0/100", Text(run, R + "mProgressText"));
            Assert.Equal("qianwangchong", run.Get<UISprite>(R + "mBtnBack").spriteName);
            run.Do("click " + R + "mBtnGet");
            Assert.NotNull(run.Find("PayUI"));
            run.Do("click PayUI/mBtnClose");

            run.Server.Send("SC_UPDATE_RMB u32:320 u32:120");
            // The progress label updates on the open rewards screen without the screen being
            // reopened.
            run.WaitUntil(() => Text(run, R + "mProgressText") == "120/100", 5f, "SC_UPDATE_RMB");
            run.Do("click " + R + "mBtnGet");
            run.WaitFor(R + "mAni", 5f);
            Assert.Single(run.WaitSent(PROTOCOL.CS_RECEIVE_FEEDBACK_DATA, 1));
        }
    }
}

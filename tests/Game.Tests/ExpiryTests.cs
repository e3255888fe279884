using System.Linq;
using UnityEngine;
using Xunit;

// J17: an item that expired → the expiry warning → bought again through the mall's confirm screen;
// J12: an expired item in the bag offers its renewal.
public class ExpiryTests
{
    const string P = "PackUI(Clone)/Camera/Panel/Anchor_Bottom/Panel_Scroll/MyGrid/";
    const string OK = "/Camera/Anchor/Panel/okButton";

    // The leather coat and the 10-race exp card expired an hour before the server time; the server answers the
    // client's report with both taken out of use, and a purchase with the coat's new expiry.
    static string Script()
    {
        // The expired items end 3600 s before the server time. Item 1041 expires at 1700500000, so
        // it is still in time. The new expiry 1700604800 is 604800 s (seven days) after the server
        // time.
        return GameRun.LoginScript + BagTests.Time
            + BagTests.Pack(BagTests.Item(1001, worn: 1), BagTests.Item(1002, expiry: 1699996400), BagTests.Item(1094, expiry: 1699996400), BagTests.Item(1041, expiry: 1700500000))
            + "on CS_ITEM_EXPIRE send SC_DEL_ITEM_PACK i16:2 u32:1002 u32:1094\n"
            + "on CS_SHOP_SHOPPING send SC_UPDATE_ITEM_EXPIRY u32:1002 i32:1700604800 i32:0\n";
    }

    static string Text(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    [Fact]
    public void AnExpiredItemIsReportedAndTheWarningBuysItAgainForSevenDays()
    {
        using (GameRun run = new GameRun(Script()))
        {
            run.LoginToHall();
            run.WaitFor("ExpiredWarning(Clone)/mGrid/0", 5f);

            // The card expired as well, but only the coat is in the report and in the warning.
            Assert.Equal(BagTests.Bytes(1001u, 1002u), run.WaitSent(PROTOCOL.CS_ITEM_EXPIRE, 1).Single());
            Assert.Equal("Leather Coat", Text(run, "ExpiredWarning(Clone)/mGrid/0/mEquipName"));
            Assert.Equal("2400", Text(run, "ExpiredWarning(Clone)/mGrid/0/mEquipPrice"));
            Assert.Null(run.Find("ExpiredWarning(Clone)/mGrid/1"));

            run.Do("click ExpiredWarning(Clone)/mBtnBuy", "click MallComfirmBuy(Clone)/mChb7Day");

            Assert.Null(run.Find("ExpiredWarning(Clone)"));
            Assert.Equal("Leather Coat", Text(run, "MallComfirmBuy(Clone)/mComfirmGrid/0/mHeadName"));
            Assert.Equal("2400", Text(run, "MallComfirmBuy(Clone)/mGoldText"));
            Assert.Contains("disabled", run.Do("click MallComfirmBuy(Clone)/mBtnSend"));

            // The confirm box must be accepted before the purchase goes out.
            run.Do("click MallComfirmBuy(Clone)/mBtnBuy", "click MessageBoxUI2(Clone)" + OK);
            run.WaitForPackage(PROTOCOL.CS_SHOP_SHOPPING, 5f);

            // account, no friend, 7 days, buy, the coat, 2400 gold, no RMB
            byte[] expected = BagTests.Bytes(1001u).Concat(new byte[] { 0, 0, 0, 0, 1, 0 }).Concat(BagTests.Bytes(1002u, 2400u, 0u)).ToArray();
            Assert.Equal(expected, run.WaitSent(PROTOCOL.CS_SHOP_SHOPPING, 1).Single());
        }
    }

    [Fact]
    public void TheBagMarksTheExpiredItemDropsTheUsedUpCardAndOffersTheRenewal()
    {
        using (GameRun run = new GameRun(Script()))
        {
            run.LoginToHall();
            run.WaitFor("ExpiredWarning(Clone)", 5f);
            run.Do("click ExpiredWarning(Clone)/mBtnKnown", "click HallUI(Clone)/ButtonPack");

            Master master = CharacterManager.Instance().GetMaster();
            // SC_DEL_ITEM_PACK deleted the card, so no card slot is left.
            Assert.Null(master.GetEquipMentDataByEquipID(1094));
            Assert.Null(run.Find("PackUI(Clone)/Camera/Panel/Anchor_Left/Card1"));
            Assert.NotNull(run.Find(P + "1/mExpired"));

            // an expired item is not put on: its click offers to buy it again
            run.Do("click " + P + "1");
            Assert.Equal("This item has expired. Buy it again?", Text(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click MessageBoxUI2(Clone)" + OK, "click MallComfirmBuy(Clone)/mChb7Day", "click MallComfirmBuy(Clone)/mBtnBuy", "click MessageBoxUI2(Clone)" + OK);
            // The mark goes only when SC_UPDATE_ITEM_EXPIRY arrives, and no swap is sent for the
            // expired coat.
            run.WaitUntil(() => run.Find(P + "1/mExpired") == null, 5f, "SC_UPDATE_ITEM_EXPIRY");

            Assert.Empty(run.Sent(PROTOCOL.CS_SWAP_DRESS));
            Assert.Equal(1700604800, master.GetEquipMentDataByEquipID(1002).GetExpiryTime());
            Assert.Equal(0, master.GetEquipMentDataByEquipID(1002).GetISDisabled());
        }
    }

    [Fact]
    public void TheWarningShowsOnceADayAndItemsStillInTimeAreNotReported()
    {
        string dataDir;
        using (GameRun run = new GameRun(Script()))
        {
            // The data directory is reused by the second run, which remembers that the warning was
            // shown.
            dataDir = run.DataDir;
            run.LoginToHall();
            run.WaitFor("ExpiredWarning(Clone)", 5f);
            run.Do("click ExpiredWarning(Clone)/mBtnKnown");

            // Deleting the coat while in the hall opens no second warning and sends no second
            // report.
            run.Server.Send("SC_DEL_ITEM_PACK i16:1 u32:1002");
            run.Do("wait 0.5");
            Assert.Null(run.Find("ExpiredWarning(Clone)"));
            Assert.Single(run.WaitSent(PROTOCOL.CS_ITEM_EXPIRE, 1));
        }
        // the same day, logging in again: the bag still holds an expired coat, but the warning was seen today
        using (GameRun run = new GameRun(Script(), dataDir))
        {
            run.LoginToHall();
            run.WaitForPackage(PROTOCOL.CS_ITEM_EXPIRE, 5f);
            run.Do("wait 0.5");
            Assert.Null(run.Find("ExpiredWarning(Clone)"));
        }
        string inTime = GameRun.LoginScript + BagTests.Time + BagTests.Pack(BagTests.Item(1001, worn: 1), BagTests.Item(1041, expiry: 1700500000));
        // A fresh run whose items are all in time sends no report at all.
        using (GameRun run = new GameRun(inTime))
        {
            run.LoginToHall();
            run.Do("wait 0.5");
            Assert.Empty(run.Sent(PROTOCOL.CS_ITEM_EXPIRE));
        }
    }
}

/*
 * Drives the mall through scripted server replies and checks both what it shows and the exact
 * CS_SHOP_SHOPPING bytes it sends. Script builds the server script a GameRun starts with, OpenMall
 * takes that run from login to the mall's tops tab, and CartOfTwoTops fills and opens the cart, in
 * that order. The tests cover buying, the refusals, trying on, asking and giving through friends,
 * and the limited sale.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// J14: the mall, its cart and its confirm screen.
public class MallTests
{
    /// <summary>
    /// These are path prefixes for the mall and its confirm screen, and the OK button's path under
    /// a message box. Child names are joined onto them to address UI objects.
    /// </summary>
    const string M = "MallUI(Clone)/";
    const string C = "MallComfirmBuy(Clone)/";
    const string OK = "/Camera/Anchor/Panel/okButton";

    // A male role wearing the jacket 1001 (owned forever), two friends (lily, a girl, online; tom offline),
    // and the mall's answer: the leather coat 1002 at 8/10 price.
    internal static string Script(string gold = "5000", string rmb = "200", string recharge = "0")
    {
        // Each Replace must match the text in GameRun.LoginScript exactly. If it does not,
        // string.Replace changes nothing, and the default 5000 gold, 200 RMB or zero recharge
        // stays without any error.
        return GameRun.LoginScript.Replace("u32:5000 u32:120 u32:200", "u32:" + gold + " u32:120 u32:" + rmb)
                   .Replace("u8:0 u32:0 u32:0 u8:0\n", "u8:0 u32:" + recharge + " u32:0 u8:0\n")
            + BagTests.Time + BagTests.Pack(BagTests.Item(1001, worn: 1))
            + "on CS_REQUEST_FRIEND send SC_REQUEST_FRIEND i16:2 u32:1 u8:2 str:lily u8:6 str:hi u8:1 u32:10 u32:2 u8:1 str:tom u8:4 str:yo u8:0 u32:5\n"
            + "on CS_SHOP_ITEMINFO send SC_SHOP_ITEMINFO i16:1 u32:1002 u8:1 i16:8000 u8:1\n";
    }

    internal static void OpenMall(GameRun run)
    {
        run.LoginToHall();
        run.Do("click HallUI(Clone)/ButtonShop");
        run.WaitFor(M + "mChkUpper", 5f);
        run.Do("wait 0.1");
    }

    static string Text(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    // Tops tab, both tops in the cart, the cart opened at a price period.
    static void CartOfTwoTops(GameRun run, string period)
    {
        // The cart is opened before the period is clicked, because the period check boxes sit on
        // the confirm screen (prefix C), not on the mall.
        run.Do("click " + M + "mChkUpper", "click " + M + "mMallGrid/0/mBtnAddCart", "click " + M + "mMallGrid/1/mBtnAddCart",
               "click " + M + "mBtnCart", "click " + C + period);
    }

    [Fact]
    public void BuyingTheCartForeverSendsItsRmbPriceAndSkipsWhatIsOwnedForever()
    {
        using (GameRun run = new GameRun(Script()))
        {
            OpenMall(run);
            run.Do("click " + M + "mChkUpper");

            Assert.Equal("Leather Coat", Text(run, M + "mMallGrid/0/mName"));
            Assert.Equal("1920", Text(run, M + "mMallGrid/0/mPrice"));
            Assert.Equal("8/10 price", Text(run, M + "mMallGrid/0/mDiscountText"));
            Assert.Equal("1500", Text(run, M + "mMallGrid/1/mPrice"));

            CartOfTwoTops(run, "mChbForever");

            Assert.Equal("2", Text(run, M + "mCartNum"));
            // The confirm total of 132 counts both tops, but the row and the purchase prompt show
            // 72. The jacket 1001 is owned forever, so its 60 is left out of what is paid.
            Assert.Equal("132", Text(run, C + "mRmbText"));
            Assert.Equal("72", Text(run, C + "mComfirmGrid/0/mPriceText2"));

            run.Do("click " + C + "mBtnBuy");
            Assert.Equal("Pay 72 diamonds for these items? (1 already owned forever, skipped)", Text(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click MessageBoxUI2(Clone)" + OK);
            run.WaitForPackage(PROTOCOL.CS_SHOP_SHOPPING, 5f);

            // account, no friend, forever, buy, two items, gold 0, RMB 72
            byte[] expected = BagTests.Bytes(1001u).Concat(new byte[] { 0, 0, 2, 0, 2, 0 }).Concat(BagTests.Bytes(1002u, 1001u, 0u, 72u)).ToArray();
            Assert.Equal(expected, run.WaitSent(PROTOCOL.CS_SHOP_SHOPPING, 1).Single());
            // After a purchase, the cart count label is emptied and the confirm screen is
            // destroyed.
            Assert.Equal("", Text(run, M + "mCartNum"));
            Assert.Null(run.Find("MallComfirmBuy(Clone)"));
        }
    }

    [Fact]
    public void ACartTheMasterCannotPayOrWearOpensItsNoticeAndSendsNothing()
    {
        using (GameRun run = new GameRun(Script(gold: "1000", rmb: "50")))
        {
            OpenMall(run);

            CartOfTwoTops(run, "mChb7Day");
            // 3420 is the two tops' seven-day gold prices from the grid, 1920 plus 1500, far above
            // the 1000 gold this run starts with.
            Assert.Equal("3420", Text(run, C + "mGoldText"));
            run.Do("click " + C + "mBtnBuy");
            Assert.Equal("Not enough gold. Exchange diamonds for gold?", Text(run, "GoldOrRmbLack(Clone)/mText"));

            run.Do("click GoldOrRmbLack(Clone)/mBtnNo", "click " + C + "mChbForever", "wait 1.1", "click " + C + "mBtnBuy");
            // Switching to forever moves the cost to diamonds: 132 against the 50 this run holds.
            Assert.Equal("Not enough diamonds. Top up now?", Text(run, "GoldOrRmbLack(Clone)/mText"));
            run.Do("click GoldOrRmbLack(Clone)/mBtnNo", "click " + C + "mBtnClose");

            // the girls' tops go into the girls' cart, which the male master cannot buy for himself
            run.Do("click " + M + "mChkSex", "click " + M + "mMallGrid/0/mBtnAddCart", "click " + M + "mBtnCart", "click " + C + "mChb7Day", "click " + C + "mBtnBuy");
            Assert.Equal("These items don't fit your character's sex.", Text(run, "AddFriendSuccessful(Clone)/mMessageText"));
            run.Do("wait 0.3");
            // None of the three refusals above may reach the server. The short wait gives a late
            // send the chance to show up before this check.
            Assert.Empty(run.Sent(PROTOCOL.CS_SHOP_SHOPPING));
        }
    }

    [Fact]
    public void TryingOnDressesTheMallModelAndSavingTheLookBuysItThenPutsItOn()
    {
        string script = Script() + "on CS_SHOP_SHOPPING send SC_SHOP_SHOPPING u32:1001 str:player1 u8:1 u32:1001 str:player1 u8:1 u8:0 i16:1 u32:1002\n";
        using (GameRun run = new GameRun(script))
        {
            OpenMall(run);
            Player model = (Player)CharacterManager.Instance().GetCharacter(10000);
            Assert.NotNull(model.GetComponent<MasterMallController>());

            run.Do("click " + M + "mChkUpper", "click " + M + "mMallGrid/0");

            Assert.NotNull(run.Find(M + "mMallGrid/0/mUsing"));
            Assert.Equal("Leather Coat", Text(run, M + "mItemNameText"));
            // Clicking a grid item, rather than its add-cart button, marks it in use, names it in
            // the detail label and changes the model's cloth ID.
            Assert.Equal(2u, model.GetCharacterData().nClothID);

            run.Do("click " + M + "mBtnAdd2Cart", "click " + C + "mChb7Day");
            Assert.Equal("1920", Text(run, C + "mGoldText"));
            // mBtnBuy1 buys the look that was tried on. The scripted SC_SHOP_SHOPPING reply then
            // leads the client to send the CS_SWAP_DRESS that the next line waits for.
            run.Do("click " + C + "mBtnBuy1", "click MessageBoxUI2(Clone)" + OK);
            run.WaitForPackage(PROTOCOL.CS_SWAP_DRESS, 5f);

            // Offset 10 skips the 4-byte account and the 6 bytes that come before the item list in
            // the first test, landing on the first item ID.
            Assert.Equal(1002u, System.BitConverter.ToUInt32(run.WaitSent(PROTOCOL.CS_SHOP_SHOPPING, 1).Single(), 10));
            // The swap carries the account and the bought coat 1002, so the coat is put on right
            // after it is bought.
            Assert.Equal(BagTests.Bytes(1001u, 1002u), run.WaitSent(PROTOCOL.CS_SWAP_DRESS, 1).Single());
        }
    }

    [Fact]
    public void AskingAFriendOrGivingSendsTheCartWithTheFriendsNameOnceTheMasterHasToppedUp()
    {
        using (GameRun run = new GameRun(Script()))
        {
            OpenMall(run);
            run.Do("click " + M + "mChkUpper", "click " + M + "mMallGrid/1/mBtnAddCart", "click " + M + "mBtnCart",
                   "click " + C + "mChb7Day", "click " + C + "mBtnAskfor");
            run.WaitUntil(() => run.Find("MallSendTo(Clone)/mFriendGrid/1") != null, 5f, "the friend list");

            Assert.Equal("lily", Text(run, "MallSendTo(Clone)/mFriendGrid/0/Name"));
            run.Do("click MallSendTo(Clone)/mFriendGrid/0", "click MallSendTo(Clone)/mBtnSend");
            Assert.Equal("Ask lily to buy these items for you?", Text(run, "GoldOrRmbLack(Clone)/mText"));
            // The ask goes out while its notice is still on screen. The OK clicked below only
            // closes that notice before the next cart.
            byte[] ask = run.WaitSent(PROTOCOL.CS_SHOP_SHOPPING, 1, 5f).Single();
            Assert.Equal("lily", Encoding.UTF8.GetString(ask, 6, 4));
            // Read against the first test's layout, these are the period, 0 for seven days where
            // forever gave 2, and the request kind, 2 where buying gave 0.
            Assert.Equal(new byte[] { 0, 2 }, ask.Skip(10).Take(2).ToArray());

            // giving needs a first top-up
            run.Do("click GoldOrRmbLack(Clone)/mBtnOK", "click " + M + "mMallGrid/1/mBtnAddCart", "click " + M + "mBtnCart", "click " + C + "mBtnSend");
            // With the recharge field still at 0, Send shows this unlock notice instead of the
            // friend list.
            Assert.Equal("Top up once to unlock gifting. Top up now?", Text(run, "MessageBoxUI3(Clone)/Camera/Anchor/Panel/Message1"));
        }
        using (GameRun run = new GameRun(Script(recharge: "60")))
        {
            OpenMall(run);
            run.Do("click " + M + "mChkUpper", "click " + M + "mMallGrid/1/mBtnAddCart", "click " + M + "mBtnCart",
                   "click " + C + "mChb7Day", "click " + C + "mBtnSend");
            run.WaitUntil(() => run.Find("MallSendTo(Clone)/mFriendGrid/1") != null, 5f, "the friend list");

            // a boy's jacket does not fit lily; tom can have it
            run.Do("click MallSendTo(Clone)/mFriendGrid/0", "click MallSendTo(Clone)/mBtnSend");
            Assert.Equal("These items don't fit your character's sex.", Text(run, "MessageBoxUI1(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click MessageBoxUI1(Clone)" + OK, "click MallSendTo(Clone)/mFriendGrid/1", "click MallSendTo(Clone)/mBtnSend");
            run.WaitForPackage(PROTOCOL.CS_SHOP_SHOPPING, 5f);

            byte[] give = run.WaitSent(PROTOCOL.CS_SHOP_SHOPPING, 1).Single();
            Assert.Equal("tom", Encoding.UTF8.GetString(give, 6, 3));
            // After tom's three bytes come period 0, kind 1 for giving and an item count of 1.
            // Then follow item 1001, its 1500 gold from the grid, and 0 diamonds.
            Assert.Equal(new byte[] { 0, 1, 1, 0 }, give.Skip(9).Take(4).ToArray());
            Assert.Equal(BagTests.Bytes(1001u, 1500u, 0u), give.Skip(13).ToArray());
        }
    }

    [Fact]
    public void TheLimitedSaleShowsItsForeverPriceAndCountdownAndARefreshReopensTheMall()
    {
        string script = Script().Replace("i16:8000 u8:1\n", "i16:8000 u8:1 send SC_FOREVERSALE_ITEMINFO i16:1 u32:1041 i16:7000 u32:1699900000 u32:1700183870 u8:1\n");
        using (GameRun run = new GameRun(script))
        {
            OpenMall(run);
            run.WaitFor(M + "mOffGrid/0", 5f);

            Assert.Equal("Angel Wings", Text(run, M + "mOffGrid/0/mName"));
            // 105 is the old price of 150 at the sale's 7000, that is 7/10, in the same way that
            // 8000 showed as 8/10 price for the coat.
            Assert.Equal("105", Text(run, M + "mOffGrid/0/mPrice"));
            Assert.Equal("150", Text(run, M + "mOffGrid/0/mOldPrice"));
            Assert.Equal("02", Text(run, M + "mDay"));
            Assert.Equal("03", Text(run, M + "mHour"));
            Assert.Equal("04", Text(run, M + "mMinute"));

            run.Server.Send("SC_SHOP_REFRESH");
            run.WaitFor("MessageBoxUI1(Clone)", 5f);
            Assert.Equal("The mall has been updated.", Text(run, "MessageBoxUI1(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click MessageBoxUI1(Clone)" + OK);
            // A second CS_SHOP_ITEMINFO shows that dismissing the refresh notice reopened the
            // mall, which asks for its items again.
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_SHOP_ITEMINFO).Length == 2, 5f, "the second CS_SHOP_ITEMINFO");
            run.WaitFor(M + "mChkUpper", 5f);
        }
    }
}

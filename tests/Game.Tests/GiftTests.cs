/*
 * Drives the daily gift and the level gift through a GameRun whose server script is the login
 * reply plus "on request send reply" rules, then checks the UI and the packets sent. Each test
 * clicks scene paths and reads labels and sprites through Text and Sprite. The daily gift tests
 * cover the popup on entry, the cards' turn, the result screen and the claim, which is sent only
 * from the result. They also cover reopening from the rewards screen, and the cases where the gift
 * is already claimed or the level is too low. The level gift tests claim from the hall and from
 * the rewards screen, which moves the gift on to the next level, and check the state once every
 * gift is claimed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J8: the daily gift; J9: the level gift (LeveLGiftUIScript, opened by the hall, and the rewards screen's RewardLevelItem).
public class GiftTests
{
    // Day 3 of the daily gift, with the card rewards of days 1-3 (300 gold, 20 diamonds, 500 gold).
    const string Day3 = "u8:3 i16:0 i16:3 u32:0 u32:300 u32:0 u32:2 u32:20 u32:0 u32:0 u32:500 u32:0";
    /// <summary>
    /// The reply has no payload. The test appends this rule after the login so the claim request
    /// gets an answer.
    /// </summary>
    const string Claim = "on CS_RECEIVE_DAYGITF send SC_RECEIVE_DAYGITF\n";

    static string Text(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    static string Sprite(GameRun run, string path)
    {
        return run.Get<UISprite>(path).spriteName;
    }

    /// <summary>
    /// Goes from the hall's reward button to the rewards screen's daily award button. The assertion
    /// shows that opening the gift this way closes the rewards screen.
    /// </summary>
    static void OpenDailyFromTheRewards(GameRun run)
    {
        run.Do("click HallUI(Clone)/ButtonReward", "click AllRewardsUI(Clone)/mDailyAward/Button");
        Assert.Null(run.Find("AllRewardsUI(Clone)"));
    }

    [Fact]
    public void TheDailyGiftShowsTheWeekClaimsTodayAndThenShowsItReceived()
    {
        // HallTests.Login puts Day3 in the daily part: day 3, count 3, then three u32 triples, one
        // card reward for each of days 1 to 3.
        using (GameRun run = new GameRun(HallTests.Login(Day3) + Claim))
        {
            // At Login's default level 5, with today still to claim, the gift pops up by itself
            // when the hall is entered.
            run.LoginToHall();

            const string grid = "DailyGift(Clone)/mGridObj/";
            Assert.Equal("MRJL-lingqu", Sprite(run, "DailyGift(Clone)/mBtnBack"));
            // None of these seven gold figures appear in Day3, so the grid's gold does not come
            // from that payload.
            Assert.Equal(new[] { "500", "800", "1000", "1500", "2000", "2500", "5000" },
                Enumerable.Range(0, 7).Select(d => Text(run, grid + d + "/mGoldNum")).ToArray());
            // Grid cells are numbered from 0, so cell 1 is day 2, whose triple (2, 20, 0) shows as
            // "x20".
            Assert.Equal("x20", Text(run, grid + "1/mRewardNum"));
            Assert.NotNull(run.Find(grid + "1/mReceive"));
            // Cell 2 is today (day 3). It has no received mark yet and shows mChange and its day
            // sprite instead.
            Assert.Null(run.Find(grid + "2/mReceive"));
            Assert.NotNull(run.Find(grid + "2/mChange"));
            Assert.Equal("disantian", Sprite(run, grid + "2/mDay"));

            run.Do("click DailyGift(Clone)/mBtnOK");
            // The first click starts the cards' turn, and the button stays disabled until the turn
            // is over.
            Assert.Contains("disabled", run.Do("click DailyGift(Clone)/mBtnOK"));   // a second click during the cards' turn
            // Ten game seconds let the turn finish and the result screen open with day 3's triple
            // (0, 500, 0).
            GameRaceTests.Sim(run, 10f);
            Assert.Equal("x500", Text(run, "DailyGift_Result(Clone)/mRewardText"));
            Assert.Equal("jbi", Sprite(run, "DailyGift_Result(Clone)/mReward"));
            Assert.Equal("1000", Text(run, "DailyGift_Result(Clone)/mGoldText"));
            Assert.Equal("5", Text(run, "DailyGift_Result(Clone)/mRmbText"));
            // Nothing is sent before the result's get button is clicked.
            Assert.Empty(run.Sent(PROTOCOL.CS_RECEIVE_DAYGITF));

            run.Do("click DailyGift_Result(Clone)/mBtnGet");
            Assert.Null(run.Find("DailyGift(Clone)"));
            Assert.Null(run.Find("DailyGift_Result(Clone)"));
            // The SC_RECEIVE_DAYGITF reply clears mCanGetDialyReward, so waiting on that flag
            // waits for the round trip.
            run.WaitUntil(() => !RandomRewardMgr.Instance().mCanGetDialyReward, 10f, "SC_RECEIVE_DAYGITF");
            // Exactly one claim request is sent, and its payload must match these four bytes.
            Assert.Equal(new byte[] { 0xe9, 0x03, 0, 0 }, run.WaitSent(PROTOCOL.CS_RECEIVE_DAYGITF, 1).Single());

            // When the gift is reopened after the claim, today's cell shows as received with its
            // "x500", and the back button's sprite has changed.
            OpenDailyFromTheRewards(run);
            Assert.Equal("MRJL-guanbi", Sprite(run, "DailyGift(Clone)/mBtnBack"));
            Assert.NotNull(run.Find(grid + "2/mReceive"));
            Assert.Equal("x500", Text(run, grid + "2/mRewardNum"));
            Assert.Null(run.Find(grid + "2/mDay"));
        }
    }

    [Fact]
    public void AClaimedOrTooLowDailyGiftDoesNotComeOnEntryAndItsButtonOnlyCloses()
    {
        // Already claimed today (day 0 = none to claim; today is the last day of the list).
        const string claimed = "u8:0 i16:0 i16:2 u32:0 u32:300 u32:0 u32:2 u32:20 u32:0";
        // Here the day field is 0, so there is nothing to claim, and count 2 gives two triples.
        using (GameRun run = new GameRun(HallTests.Login(claimed)))
        {
            run.LoginToHall();
            Assert.Null(run.Find("DailyGift(Clone)"));

            run.Do("click HallUI(Clone)/ButtonReward");
            // The rewards screen names day 2, which is the count, and its 800 gold matches the
            // grid's second gold figure.
            Assert.Equal("Day 2 reward", Text(run, "AllRewardsUI(Clone)/mDailyAward/Label"));
            Assert.Equal("800", Text(run, "AllRewardsUI(Clone)/mDailyAward/Goldtext"));
            Assert.Null(run.Find("AllRewardsUI(Clone)/mDailyAward/SpriteTag"));
            run.Do("click AllRewardsUI(Clone)/mDailyAward/Button");

            Assert.Equal("MRJL-guanbi", Sprite(run, "DailyGift(Clone)/mBtnBack"));
            Assert.NotNull(run.Find("DailyGift(Clone)/mGridObj/1/mReceive"));
            // In this state OK only closes the gift, with no result screen and no request.
            run.Do("click DailyGift(Clone)/mBtnOK");
            Assert.Null(run.Find("DailyGift(Clone)"));
            Assert.Null(run.Find("DailyGift_Result(Clone)"));
            Assert.Empty(run.Sent(PROTOCOL.CS_RECEIVE_DAYGITF));
        }
        // Below level 3 the gift neither comes on entry nor has its button among the rewards.
        using (GameRun run = new GameRun(HallTests.Login(Day3, level: 2)))
        {
            // At level 2 even a claimable Day3 neither pops up nor gets a button, although the
            // award panel is still there.
            run.LoginToHall();
            Assert.Null(run.Find("DailyGift(Clone)"));
            run.Do("click HallUI(Clone)/ButtonReward");
            Assert.NotNull(run.Find("AllRewardsUI(Clone)/mDailyAward"));
            Assert.Null(run.Find("AllRewardsUI(Clone)/mDailyAward/Button"));
        }
    }

    /// <summary>
    /// Answers the gift request with the gift's level, 5, and a JSON body of 1000 gold and 20 RMB.
    /// </summary>
    const string LvGift5 = "on CS_REQUEST_LV_GIFT send SC_REQUEST_LV_GIFT u8:5 str:{\"gold\":1000,\"rmb\":20}\n";
    /// <summary>
    /// A claim answers with a gold update to 6000 and the next gift: level 10, with 3000 gold and
    /// 50 RMB.
    /// </summary>
    const string Achieve = "on CS_ACHIEVE_LV_GIFT send SC_UPDATE_GOLD u32:6000 send SC_REQUEST_LV_GIFT u8:10 str:{\"gold\":3000,\"rmb\":50}\n";
    const string Panel = "LevelGiftUI(Clone)/Camera/Anchor/Panel/";

    /// <summary>
    /// The ok button being enabled is the test's sign that the role's level reaches the gift's
    /// level.
    /// </summary>
    static bool CanClaim(GameRun run)
    {
        return run.Get<UIButton>(Panel + "okButton").isEnabled;
    }

    [Fact]
    public void TheLevelGiftShowsItsGoldAndDiamondsAndIsClaimedOnceTheLevelIsReached()
    {
        using (GameRun run = new GameRun(HallTests.Login() + LvGift5 + Achieve))
        {
            run.LoginToHall();
            // getGiftNeedLevel stays at -2 until the gift reply is applied. After that the hall's
            // button shows its Ani, because level 5 reaches gift level 5.
            run.WaitUntil(() => CharacterManager.Instance().GetMaster().getGiftNeedLevel != -2, 5f, "the level gift");
            Assert.NotNull(run.Find("HallUI(Clone)/ButtonLvGift/Ani"));

            run.Do("click HallUI(Clone)/ButtonLvGift");
            // The labels are empty until the gift reply fills the panel, so the test waits for a
            // non-empty value.
            run.WaitUntil(() => Text(run, Panel + "Item1/NumText") != "", 10f, "the level gift");
            Assert.Equal("1000", Text(run, Panel + "Item1/NumText"));
            Assert.Equal("20", Text(run, Panel + "Item2/NumText"));
            Assert.Equal("Level 5 gift: reach level 5 to claim it.", Text(run, Panel + "Label"));
            Assert.True(CanClaim(run));
            Assert.False(SceneManager.Instance().GetWaitingUIShow());

            // Claiming sends one request. The panel then switches to the level 10 gift while Ani
            // shows the 1000 gold just claimed.
            run.Do("click " + Panel + "okButton");
            run.WaitUntil(() => Text(run, Panel + "Item1/NumText") == "3000", 10f, "the next level gift");
            Assert.Single(run.WaitSent(PROTOCOL.CS_ACHIEVE_LV_GIFT, 1));
            Assert.Equal("1000", Text(run, Panel + "Ani/NumTextGold"));
            Assert.Equal("Level 10 gift: reach level 10 to claim it.", Text(run, Panel + "Label"));
            // After two game seconds Ani is gone. The button stays disabled because level 5 is
            // below 10, and the hall shows the gold from SC_UPDATE_GOLD.
            GameRaceTests.Sim(run, 2f);
            Assert.Null(run.Find(Panel + "Ani"));
            Assert.False(CanClaim(run));
            Assert.Equal("6000", Text(run, "HallUI(Clone)/TopPanel/LabelGold"));

            // Closing the panel also removes the hall button's Ani, since the next gift cannot be
            // claimed yet.
            run.Do("click " + Panel + "Button");
            Assert.Null(run.Find("LevelGiftUI(Clone)"));
            Assert.Null(run.Find("HallUI(Clone)/ButtonLvGift/Ani"));
        }
    }

    // The rewards screen's level gift panel (RewardLevelItem) shows the gift and claims it once.
    [Fact]
    public void TheRewardsScreenShowsTheLevelGiftAndClaimsIt()
    {
        const string L = "AllRewardsUI(Clone)/mLevelAward/";
        using (GameRun run = new GameRun(HallTests.Login() + LvGift5 + Achieve))
        {
            run.LoginToHall();
            run.WaitUntil(() => CharacterManager.Instance().GetMaster().getGiftNeedLevel != -2, 5f, "the hall's level gift");
            run.Do("click HallUI(Clone)/ButtonReward");
            run.WaitUntil(() => Text(run, L + "mGold") == "1000", 10f, "the level gift");
            Assert.Equal("20", Text(run, L + "mRmb"));
            Assert.Equal("Level 5 gift: reach level 5 to claim it.", Text(run, L + "mLevelDesc"));

            // The second click is refused while the claim is pending.
            run.Do("click " + L + "mBtnGet");
            Assert.Contains("disabled", run.Do("click " + L + "mBtnGet"));
            run.WaitUntil(() => Text(run, L + "mGold") == "3000", 10f, "the next level gift");
            Assert.Single(run.WaitSent(PROTOCOL.CS_ACHIEVE_LV_GIFT, 1));
            Assert.Equal("Level 10 gift: reach level 10 to claim it.", Text(run, L + "mLevelDesc"));
            // Two seconds after the switch to level 10 the button is still disabled.
            Assert.Contains("disabled", run.Do("wait 2", "click " + L + "mBtnGet"));
        }
    }

    [Fact]
    public void WhenEveryLevelGiftIsClaimedTheScreenShowsDashesAndCannotClaim()
    {
        // A gift level of 0 with an empty string is the reply for the case where every gift has
        // been claimed.
        using (GameRun run = new GameRun(HallTests.Login() + "on CS_REQUEST_LV_GIFT send SC_REQUEST_LV_GIFT u8:0 str:\"\"\n"))
        {
            run.LoginToHall();
            run.Do("click HallUI(Clone)/ButtonLvGift");
            run.WaitUntil(() => Text(run, Panel + "Item1/NumText") != "", 10f, "the level gift");
            // In that case both amounts show "--", claiming is off, getGiftNeedLevel becomes -1
            // and the hall button has no Ani.
            Assert.Equal("--", Text(run, Panel + "Item1/NumText"));
            Assert.Equal("--", Text(run, Panel + "Item2/NumText"));
            Assert.Equal("All level gifts claimed.", Text(run, Panel + "Label"));
            Assert.False(CanClaim(run));
            Assert.Equal(-1, CharacterManager.Instance().GetMaster().getGiftNeedLevel);
            Assert.Null(run.Find("HallUI(Clone)/ButtonLvGift/Ani"));
        }
    }
}

/*
 * Drives the PVE stage flow against a scripted server and checks the client's screens and
 * requests. StageScript answers the hall's stage request, the stage info, stamina and star-award
 * requests, and each test logs in through OpenStageList before clicking through the UI.
 * OpenStageInfo builds on OpenStageList, so stage-info tests share the same login and the same
 * wait for the stage data. Tests read labels, sprites and whether objects exist by scene path, and
 * compare the bytes the client sent with expected payloads. The second test swaps the stamina
 * reply with a string replacement before the run starts, so the whole script stays one string.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J33: the PVE stage list from the hall, the stage info, buffs, the start and the star award.
public class PveStageTests
{
    // The hall's CS_CHECK_POINT answered with 3 stages (1 passed, 3 stars, world first; 2 passed, 2 stars; 3 the current one)
    // and the bosses' config (boss 1: 3000 life, moves after 4 s / 3 s, attacks every 6 s, throws an Ink Cloud every 15 s),
    // a stage's info (best 50 s, world top 3), stamina 5 and the star award (5 stars for 50 diamonds, then 10 for 80).
    public const string StageScript = GameRun.LoginScript +
        "on CS_CHECK_POINT send SC_CHECK_POINT u16:3 u16:1 u8:2 u8:3 u8:1 u16:2 u8:2 u8:2 u8:0 u16:3 u8:1 u8:0 u8:0" +
        " send SC_CP_CONFIG u16:1 u16:1 u32:3000 u32:4000 u32:3000 u32:6000 u32:2 u32:1000 u32:15000 u32:66 u32:0 u32:0\n" +
        "on CS_CHECKPOINT_INFO send SC_CHECKPOINT_INFO u16:1 u32:50000 str:Alice u32:41000 str:Bob u32:45000 str:player1 u32:50000\n" +
        "on CS_PHYSICAL_POWER send SC_PHYSICAL_POWER u32:0 u8:5 u16:0\n" +
        "on CS_CHECK_POINT_AWARD_INFO send SC_CHECK_POINT_AWARD_INFO u16:5 u32:50\n" +
        "on CS_CHECK_POINT_GET_AWARD send SC_UPDATE_RMB u32:250 send SC_CHECK_POINT_AWARD_UPDATE u16:10 u32:80\n";

    /// <summary>
    /// Path prefix of the stage info panel's children; every lookup below appends to it.
    /// </summary>
    const string Info = "StageInfo(Clone)/";

    // The hall's PVE button, once the stages that the hall asks for on entry are in.
    static void OpenStageList(GameRun run)
    {
        run.LoginToHall();
        // Clicking waits until stage 1's data is stored, so the list is built from the scripted
        // stages; after 5 s the run fails naming "the stages".
        run.WaitUntil(() => StageMgr.Instance().GetStageDataByStageID(1) != null, 5f, "the stages");
        run.Do("click HallUI(Clone)/ButtonStart", "click HallUI(Clone)/ModePanel/ButtonMode4", "wait 0.6");
    }

    // The stage list, then that stage's info with its world top 3.
    internal static void OpenStageInfo(GameRun run, int stage = 1)
    {
        OpenStageList(run);
        // The path uses page 0 only, so stage must be 1 to 9: stages are laid out nine to a page
        // and numbered again on each page, as the 12-stage check in the first test shows.
        run.Do("click StageList(Clone)/mGridParent/0/Stage" + stage);
        // The world top 3 panel existing means SC_CHECKPOINT_INFO has been applied to the screen.
        run.WaitFor(Info + "mWorldInfo");
        run.Do("wait 0.5");
    }

    static string Text(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    [Fact]
    public void TheHallsPveButtonListsTheStagesAndAStageWithBuffsStartsWithTheirMask()
    {
        using (GameRun run = new GameRun(StageScript))
        {
            OpenStageList(run);

            const string page = "StageList(Clone)/mGridParent/0/";
            // 5 = stage 1's 3 stars + stage 2's 2 stars from SC_CHECK_POINT; the same total meets
            // the award's first need of 5 in the last test.
            Assert.Equal("5", Text(run, "StageList(Clone)/mStarsText"));
            Assert.NotNull(run.Find(page + "Stage1/mBackComplate"));
            // Only stage 1 is world first, so stage 2 has no mWorldScore sprite.
            Assert.Equal("BOSS-jinpai", run.Get<UISprite>(page + "Stage1/mWorldScore").spriteName);
            // Three stars filled and the fourth empty, matching stage 1's 3 stars.
            Assert.NotNull(run.Find(page + "Stage1/mStar3/FullStar"));
            Assert.NotNull(run.Find(page + "Stage1/mStar4/EmptyStar"));
            Assert.Null(run.Find(page + "Stage2/mWorldScore"));
            Assert.NotNull(run.Find(page + "Stage3/mBackCurrent"));
            // Stage 4 lies past the current stage 3, so it is locked and has no stage text.
            Assert.NotNull(run.Find(page + "Stage4/mBackLock"));
            Assert.Null(run.Find(page + "Stage4/mStageText"));
            // 12 stages: a page of 9, then a page of 3
            Assert.NotNull(run.Find("StageList(Clone)/mGridParent/1/Stage3"));
            Assert.Null(run.Find("StageList(Clone)/mGridParent/1/Stage4"));

            run.Do("click " + page + "Stage1");
            run.WaitFor(Info + "mWorldInfo");
            run.Do("wait 0.5");

            // Only one info request is sent, for the clicked stage; its bytes are the account and
            // stage that also begin the start payload below.
            Assert.Equal(new byte[] { 0xe9, 0x03, 0, 0, 1, 0 }, run.WaitSent(PROTOCOL.CS_CHECKPOINT_INFO, 1).Single());
            // Opening the info panel closes the list.
            Assert.Null(run.Find("StageList(Clone)"));
            Assert.Equal("Alice", Text(run, Info + "mWorldInfo/Player1Nme"));
            // Bob's 45000 shows as "45s", the time divided by 1000.
            Assert.Equal("45s", Text(run, Info + "mWorldInfo/Player2Time"));
            Assert.Equal("player1", Text(run, Info + "mWorldInfo/Player3Nme"));
            Assert.Equal("Time limit: 120s", Text(run, Info + "mBoosInfo/TimeLimitText"));
            Assert.Equal("3000", Text(run, Info + "mBoosInfo/BossLifeText"));
            // WaitFor, since the stars fill in after the panel appears; Star5 staying empty shows
            // the count stops at four.
            run.WaitFor(Info + "mStarInfo/Star4/FullStar");
            Assert.Null(run.Find(Info + "mStarInfo/Star5/FullStar"));

            // Buff1 and Buff4 together cost 25; dropping Buff1 leaves 15, so Buff4 alone costs 15
            // and Buff1 10. A second click on a chosen buff unchooses it.
            run.Do("click " + Info + "mBuffList/Buff1/mBack", "click " + Info + "mBuffList/Buff4/mBack");
            Assert.Equal("25", Text(run, Info + "mBuffPrice"));
            run.Do("click " + Info + "mBuffList/Buff1/mBack");
            Assert.Equal("15", Text(run, Info + "mBuffPrice"));
            Assert.Null(run.Find(Info + "mBuffList/Buff1/mSelected"));
            Assert.NotNull(run.Find(Info + "mBuffList/Buff4/mSelected"));

            run.Do("click " + Info + "mBtnStart");
            // Start asks first, quoting the current buff price.
            Assert.Equal("Start with the chosen buffs for 15 diamonds?", Text(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click MessageBoxUI2(Clone)/Camera/Anchor/Panel/okButton");
            // After OK the start request goes out; with Buff4 alone chosen its buff mask is 8 = 1
            // << 3.
            run.WaitForPackage(PROTOCOL.CS_START_CHECKPOINT_GAME);

            // account 1001, stage 1, buff mask 8 (the shield)
            Assert.Equal(new byte[] { 0xe9, 0x03, 0, 0, 1, 0, 8, 0, 0, 0 }, run.WaitSent(PROTOCOL.CS_START_CHECKPOINT_GAME, 1).Single());
        }
    }

    [Fact]
    public void WithoutStaminaStartOffersEnergyAndWithTooFewDiamondsForTheBuffsItOffersATopUp()
    {
        // The replaced reply sets stamina to 0 for the whole run; Replace must match the script's
        // text exactly, or stamina stays 5 and the nPower check fails.
        using (GameRun run = new GameRun(StageScript.Replace("SC_PHYSICAL_POWER u32:0 u8:5", "SC_PHYSICAL_POWER u32:600 u8:0")))
        {
            OpenStageInfo(run);
            Assert.Equal(0, CharacterManager.Instance().GetMaster().nPower);

            run.Do("click " + Info + "mBtnStart");
            // The energy offer's message contains its price 10; OK sends CS_BUY_ENERGY with only
            // the 4-byte account.
            Assert.Contains("10", Text(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click MessageBoxUI2(Clone)/Camera/Anchor/Panel/okButton");
            Assert.Equal(new byte[] { 0xe9, 0x03, 0, 0 }, run.WaitSent(PROTOCOL.CS_BUY_ENERGY, 1).Single());

            // stamina back, 20 diamonds left; all five buffs cost 65
            run.Server.Send("SC_PHYSICAL_POWER u32:0 u8:5 u16:1");
            run.Server.Send("SC_UPDATE_RMB u32:20");
            // Wait until the diamond update is applied before choosing buffs, so the price check
            // runs against 20.
            run.WaitUntil(() => CharacterManager.Instance().GetMaster().GetMasterRmb() == 20);
            for (int i = 1; i <= 5; i++)
                run.Do("click " + Info + "mBuffList/Buff" + i + "/mBack");
            // 65 is more than the 20 diamonds held, so Start must refuse.
            Assert.Equal("65", Text(run, Info + "mBuffPrice"));

            run.Do("click " + Info + "mBtnStart");
            Assert.Equal("Not enough diamonds. Top up now?", Text(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
            // OK leads to the PayUI top-up object after 1.5 s, and the start request is never
            // sent.
            run.Do("click MessageBoxUI2(Clone)/Camera/Anchor/Panel/okButton", "wait 1.5");
            Assert.NotNull(run.Find("PayUI"));
            Assert.Empty(run.Sent(PROTOCOL.CS_START_CHECKPOINT_GAME));
        }
    }

    [Fact]
    public void TheStarAwardIsClaimedOnlyWhenTheStarsReachTheNeed()
    {
        using (GameRun run = new GameRun(StageScript))
        {
            OpenStageList(run);
            // The reward button replaces the list with the award panel; closing the panel brings
            // the list back, as the end of this test checks.
            run.Do("click StageList(Clone)/mBtnReward");
            run.WaitFor("GetAward(Clone)/mReward");

            Assert.Null(run.Find("StageList(Clone)"));
            Assert.Equal("5", Text(run, "GetAward(Clone)/mAllStars"));
            Assert.Equal("5", Text(run, "GetAward(Clone)/mNeedStar"));
            Assert.Equal("50", Text(run, "GetAward(Clone)/mReward"));
            // 5 stars meet the need of 5 from SC_CHECK_POINT_AWARD_INFO, so the claim button is
            // enabled.
            Assert.True(run.Get<UIButton>("GetAward(Clone)/mUIBtnAward").isEnabled);

            run.Do("click GetAward(Clone)/mBtnAward");
            // The claim's reply raises diamonds to 250 and moves the need to 10 for 80; waiting on
            // the need label shows the update has been applied.
            run.WaitUntil(() => Text(run, "GetAward(Clone)/mNeedStar") == "10");
            Assert.Single(run.WaitSent(PROTOCOL.CS_CHECK_POINT_GET_AWARD, 1));
            Assert.Equal("80", Text(run, "GetAward(Clone)/mReward"));
            Assert.Equal(250u, CharacterManager.Instance().GetMaster().GetMasterRmb());

            // 5 stars of the 10 needed: no claim
            Assert.False(run.Get<UIButton>("GetAward(Clone)/mUIBtnAward").isEnabled);
            run.Do("click GetAward(Clone)/mBtnAward", "wait 0.3");
            // Still exactly one claim: the click on the disabled button sent nothing.
            Assert.Single(run.WaitSent(PROTOCOL.CS_CHECK_POINT_GET_AWARD, 1));

            run.Do("click GetAward(Clone)/mBtnClose");
            Assert.NotNull(run.Find("StageList(Clone)"));
        }
    }
}

using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J35: the tutorial: a level-1 account's first login plays the guide game (GuideManager, GuideUIModel on TutorialUI),
// takes its reward and goes to the hall, whose guide steps show their masks (GuideUIModelAfter, GuideMaskStep, GuideMask).
public class GuideTests
{
    // The login of account 1001 at that level and sex (runs/J35-guide.reply), with that daily-gift part.
    internal static string Login(int level = 1, int sex = 1, string daily = "u8:0 i16:0 i16:0")
    {
        // Sex and level are spliced into SC_LOGIN. The default daily part starts with day 0, so
        // there is nothing to claim.
        return "http /Login/ {\"res\":0,\"UID\":\"1001\"}\n" +
            "on CS_HEARTBEAT send SC_HEARTBEAT\n" +
            "on CS_LOGIN send SC_RETURN_INFO u8:0 send SC_LOGIN u32:1001 str:player1 u8:" + sex + " u8:" + level +
            " u32:1001 u32:1011 u32:1021 u32:1031 u32:0 u32:0 u32:0 u32:0 u32:0 u32:5000 u32:120 u32:200 i32:0 i32:0 i16:0 " +
            daily + " u8:0 u32:0 u32:0 u8:0\n";
    }

    // The server's part of the reward: the reward is granted, and the guide's upgrade brings gold, RMB and level 2.
    const string Reward = "on CS_GET_GUIDEREWARD send SC_GET_GUIDEREWARD\n" +
        "on CS_GUIDE_UPGRADE send SC_UPDATE_GOLD u32:7000 send SC_UPDATE_RMB u32:220 u32:0 send SC_UPDATE_LEVEL u8:2\n";

    const string Panels = "TutorialUI(Clone)/GuidePanel/";
    const string Gift = "TutorialUI(Clone)/TutorialGiftPanel/";
    const string Masks = "KernelManager/TutorialUIAfter(Clone)/";

    static string Step()
    {
        return GuideManager.Instance().m_CurrentStep;
    }

    static string Saved()
    {
        // The step is saved per account, under "GuideStep" plus the id.
        return PlayerPrefs.GetString("GuideStep1001");
    }

    static string[] Shown(GameRun run)
    {
        // Only active children count, so a hidden step is not shown.
        return run.Find("TutorialUI(Clone)/GuidePanel").transform.Cast<Transform>()
            .Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
    }

    // Runs frames at once (a millisecond each, for the server's answers, the heartbeat's among them) until the
    // condition holds, for at most that many game seconds.
    static void Sim(GameRun run, float seconds, Func<bool> until = null)
    {
        for (float t = 0f; t < seconds && (until == null || !until()); t += Engine.FrameTime)
        {
            Engine.Run(Engine.FrameTime, false);
            System.Threading.Thread.Sleep(1);
        }
        // With no condition this just runs the time and never fails; on a timeout it reports the
        // current step and the log.
        Assert.True(until == null || until(), "step " + Step() + " after " + seconds + " game seconds\n" + run.Log);
    }

    static void LoginToGuide(GameRun run)
    {
        PlayerPrefs.SetInt("ShowAnimationKey", 1);
        Engine.Reset();
        run.Boot();
        run.Do("click LoginUI(Clone)/LoginModel/Panelback/ButtonStart",
           "type LoginUI(Clone)/LoginModel/UILogin/InputAccount player1",
           "type LoginUI(Clone)/LoginModel/UILogin/InputPassWord secret1",
           "click LoginUI(Clone)/LoginModel/UILogin/ButtonLogin");
        // The guide game loads the "Game" scene with TutorialUI rather than the hall.
        run.WaitUntil(() => Application.loadedLevelName == "Game" && run.Find("TutorialUI(Clone)") != null, 10f, "the guide game");
    }

    static Robot Npc()
    {
        // The NPC is the character with GuideManager's PlayerID; it is null once it has gone (see
        // the hall).
        return CharacterManager.Instance().GetCharacter(GuideManager.Instance().PlayerID) as Robot;
    }

    static MasterGameController Master()
    {
        return CharacterManager.Instance().GetMaster().GetComponent<MasterGameController>();
    }

    // The touch that starts the guide, once its "go on" shows, and the NPC's run on the car: a root-motion animation
    // (the stand-in's Animator plays none; the console's move stands in) that takes it to StepEventPoint2_5, whose
    // trigger goes on with the guide.
    static void StartTheGuide(GameRun run)
    {
        // A touch before m_GoOn shows is ignored.
        Sim(run, 4f, () => run.Find(Panels + "Step0_1/m_GoOn") != null);
        run.Do("click " + Panels + "Step0_1");
        Sim(run, 5f, () => Step() == "0_2_NPCGuideOp");
        run.Do("move Avatar#2 Scene/9901/Map/Trigger/StepEventPoint2_5(Clone)");
        // The master must also be back to Normal, or the next swipes would land while it is
        // stopped.
        Sim(run, 10f, () => Step() == "0_5_MasterGuideOp" && Master().m_MainState == MainState.Normal);
    }

    // The master runs on to the road's next step point, whose trigger hands that step to the guide.
    static void Reach(GameRun run, string step)
    {
        // Twenty seconds bound each leg of the road.
        Sim(run, 20f, () => Step() == step);
    }

    // A swipe; the step point's FaultTolerantScript lets through only the direction it teaches.
    static void Swipe(GameRun run, string swipe)
    {
        run.Do("swipe " + swipe);
        // A tenth of a second lets the swipe be handled before any state is checked.
        Sim(run, 0.1f);
    }

    [Fact]
    public void ALevelOneLoginPlaysTheGuideGameAndTakesItsRewardToTheHall()
    {
        using (GameRun run = new GameRun(Login() + Reward))
        {
            LoginToGuide(run);
            Assert.Equal(new[] { "Step0_1" }, Shown(run));
            Assert.Equal("0_1", Saved());
            Assert.Null(run.Find("GameUI(Clone)"));
            Vector3 born = run.Find("Scene/9900/Map/Node/StepBornPoint1(Clone)").transform.position;
            // Only z is compared, to one decimal place.
            Assert.Equal(born.z, CharacterManager.Instance().GetMaster().transform.position.z, 1);
            Assert.Equal(born.z, Npc().transform.position.z, 1);

            // The touch is taken once "go on" shows; the NPC talks, shows the way, then the master follows on the road.
            run.Do("click " + Panels + "Step0_1");
            Assert.Equal("0_1", Step());
            StartTheGuide(run);
            Assert.Equal(new[] { "Step0_5_MasterGuideOp" }, Shown(run));
            Assert.Equal(GameState.GAMING, BaseStateManager.Instance().m_GameState);

            // The master runs on; each step point stops it until the swipe it teaches, and another swipe does not count.
            Reach(run, "2_1");
            Assert.Equal(new[] { "Step2_1" }, Shown(run));
            // Left is the wrong swipe at 2_1, so the master stays stopped.
            Swipe(run, "left");
            Assert.Equal(MainState.GuideMasterStop, Master().m_MainState);
            Swipe(run, "right");
            Assert.Equal(MainState.Normal, Master().m_MainState);
            Assert.Empty(Shown(run));
            Reach(run, "2_2");
            Swipe(run, "left");
            Reach(run, "2_3");
            Swipe(run, "up");
            Reach(run, "2_4");
            Swipe(run, "down");
            // Each step reached is saved; 2_4 is saved here.
            Assert.Equal("2_4", Saved());

            // The robot runs beside the master from the third born point.
            Reach(run, "3_0MasterNpcRunTogether");
            Sim(run, 10f, () => Step() == "3_0_NPCRunSay");
            Assert.Equal(new[] { "Step3_0_NPCRunSay" }, Shown(run));
            Sim(run, 4f, () => Npc().GetComponent<RobotGameController>().m_MainState == MainState.Normal);
            Transform me = Master().transform;
            Assert.Equal(run.Find("Scene/9903/Map/Node/StepBornPoint3(Clone)").transform.position.z, me.position.z, 1);
            // The robot is 1.6 to the left (to two places) and 6 ahead (to whole units).
            Assert.Equal(-1.6f, Npc().transform.position.x - me.position.x, 2);
            Assert.Equal(6f, Npc().transform.position.z - me.position.z, 0);
            float npcZ = Npc().transform.position.z, myZ = me.position.z;
            Sim(run, 0.5f);
            // Both have moved on after half a second.
            Assert.True(Npc().transform.position.z > npcZ && me.position.z > myZ);

            // A "go on" step waits for its touch before any swipe; a timed step shows for its time, then its description.
            Reach(run, "3_1");
            // A swipe before the touch does not release the master.
            Swipe(run, "left");
            Assert.Equal(MainState.GuideMasterStop, Master().m_MainState);
            // 3.1 seconds lets "go on" show before the touch.
            Sim(run, 3.1f);
            run.Do("click " + Panels + "Step3_1");
            Assert.NotNull(run.Find(Panels + "Step3_1/m_Operation"));
            // 0.4 seconds after the touch the operation is shown and a swipe counts.
            Sim(run, 0.4f);
            Swipe(run, "left");
            Assert.Equal(MainState.Normal, Master().m_MainState);
            Reach(run, "3_2");
            Assert.Equal(new[] { "Step3_2" }, Shown(run));
            // The timed step shows for about two seconds, then gives way to its description.
            Sim(run, 2.1f);
            Assert.Equal(new[] { "Step3_2_Description" }, Shown(run));
            Swipe(run, "right");
            Reach(run, "3_3");
            Sim(run, 3.1f);
            run.Do("click " + Panels + "Step3_3");
            Sim(run, 0.4f);
            Swipe(run, "up");

            // The boss reveal: the guide camera at the boss, the master at the fourth born point; then the reward.
            Reach(run, "4_0_showBoss");
            Sim(run, 2f, () => run.Find("GameStateManager/GuideCamera") != null);
            Assert.Equal("4_0_showBoss", Step());
            // The game camera is gone while the guide camera looks at the boss.
            Assert.Null(run.Find("GameCamera/Main Camera"));
            Assert.Equal(run.Find("Scene/9904/Map/Enermy/Diablo1-3(Clone)").transform.position, run.Find("GameStateManager/GuideCamera").transform.position);
            Assert.Equal(run.Find("Scene/9904/Map/Node/StepBornPoint4(Clone)").transform.position, me.position);
            Sim(run, 12f, () => run.Find(Gift + "okButton") != null);
            // The reward panel is step 9_1.
            Assert.Equal("9_1", Saved());
            Assert.Equal("Knight Armor", run.Get<UILabel>(Gift + "Item1/Name").text);
            Assert.Equal("Male-Suit-1", run.Get<UISprite>(Gift + "Item1/Icon").spriteName);
            Assert.Equal("2000", run.Get<UILabel>(Gift + "Item2/Name").text);
            Assert.Equal("20", run.Get<UILabel>(Gift + "Item3/Name").text);

            // OK asks for the reward and goes to the hall; the granted reward dresses the male gift.
            run.Do("click " + Gift + "okButton");
            run.WaitUntil(() => run.Find("HallUI(Clone)") != null, 10f, "the hall");
            // The dress swap comes only after SC_GET_GUIDEREWARD, so once it is seen all three
            // sends have happened.
            run.WaitForPackage(PROTOCOL.CS_SWAP_DRESS);
            Assert.Equal(new byte[] { 0xe9, 3, 0, 0 }, run.WaitSent(PROTOCOL.CS_GET_GUIDEREWARD, 1).Single());
            Assert.Equal(new byte[] { 0xe9, 3, 0, 0 }, run.WaitSent(PROTOCOL.CS_GUIDE_UPGRADE, 1).Single());
            // The payload is the account then the dressed item, each a little-endian u32: 1001 and
            // 1081.
            Assert.Equal(new byte[] { 0xe9, 3, 0, 0, 0x39, 4, 0, 0 }, run.WaitSent(PROTOCOL.CS_SWAP_DRESS, 1).Single());
            run.WaitUntil(() => run.Find("LevelupUI(Clone)") != null, 10f, "level 2");
            Assert.Equal("2", run.Get<UILabel>("HallUI(Clone)/Level/LevelNum").text);
            Assert.Equal("7000", run.Get<UILabel>("HallUI(Clone)/TopPanel/LabelGold").text);
            Assert.Null(Npc());
            Assert.Null(run.Find(Masks + "GuideMask/m_Center"));
        }
    }

    [Fact]
    public void EachStepIsSavedForTheAccountAndASecondStartResumesFromIt()
    {
        string data;
        using (GameRun run = new GameRun(Login()))
        {
            // The data directory is kept so the next runs see the saved PlayerPrefs.
            data = run.DataDir;
            LoginToGuide(run);
            Assert.Equal("0_1", Saved());
            Sim(run, 4f, () => run.Find(Panels + "Step0_1/m_GoOn") != null);
            run.Do("click " + Panels + "Step0_1");
            Sim(run, 5f, () => Step() == "0_2_NPCGuideOp");
            Assert.Equal("0_2_NPCGuideOp", Saved());
        }
        // Still at level 1, the guide game starts again from its first step.
        using (GameRun run = new GameRun(Login(), data))
        {
            LoginToGuide(run);
            Assert.Equal("0_1", Saved());
            Assert.Equal(new[] { "Step0_1" }, Shown(run));
        }
        // At level 2 the hall takes up the saved step's sequence at its first part, and the hall's button goes on with it.
        using (GameRun run = new GameRun(Login(2), data))
        {
            // Saved at part 4 of sequence 13, the hall restarts at 13_1.
            PlayerPrefs.SetString("GuideStep1001", "13_4_UpgradeClothDo");
            run.LoginToHall();
            Assert.Equal("13_1_UpgradeClothDo", Step());
            run.Do("click HallUI(Clone)/ButtonUpgrade");
            // The upgrade button moves to 13_3.
            Assert.Equal("13_3_UpgradeClothZhuangshi", Saved());
            Assert.NotNull(run.Find("AvatarUpgrade(Clone)"));
        }
        // With nothing saved, a level-2 role starts at the one-player mode step and a level-3 one has finished the guide.
        using (GameRun run = new GameRun(Login(2)))
        {
            run.LoginToHall();
            Assert.Equal("10_1_OnePMode", Step());
            Assert.NotNull(run.Find(Masks + "GuidePanel/Step10_1_OnePMode/Tip"));
        }
        using (GameRun run = new GameRun(Login(3)))
        {
            run.LoginToHall();
            Assert.Equal("22_1_GuideEnd", Step());
            // With the guide finished, the hall builds no mask UI.
            Assert.Null(run.Find(Masks));
        }
    }

    [Fact]
    public void TheRewardShowsTheGiftForTheRolesSexAndDressesItOnceTheServerGrantsIt()
    {
        using (GameRun run = new GameRun(Login(sex: 2)))
        {
            LoginToGuide(run);
            // The step the boss run ends with.
            GuideManager.Instance().m_CurrentStep = "9_1";
            Assert.Equal("Princess Dress", run.Get<UILabel>(Gift + "Item1/Name").text);
            // Sex 2 gives item 1083 in place of the male suit.
            Assert.Equal(ItemTemplateMgr.Instance().GetIconImageName(1083), run.Get<UISprite>(Gift + "Item1/Icon").spriteName);
            Assert.Equal("2000", run.Get<UILabel>(Gift + "Item2/Name").text);
            run.Do("wait 0.3");
            // Nothing is dressed before the server grants the reward.
            Assert.Empty(run.Sent(PROTOCOL.CS_SWAP_DRESS));

            run.Server.Send("SC_GET_GUIDEREWARD");
            // 0x3b + 4 * 256 = 1083, the gift shown above.
            Assert.Equal(new byte[] { 0xe9, 3, 0, 0, 0x3b, 4, 0, 0 }, run.WaitSent(PROTOCOL.CS_SWAP_DRESS, 1).Single());
        }
    }

    [Fact]
    public void TheHallsButtonsAndScreensAdvanceOnlyTheirOwnGuideSequence()
    {
        using (GameRun run = new GameRun(Login(2)))
        {
            run.LoginToHall();
            Assert.NotNull(run.Find(Masks + "GuideMask/m_Center"));
            run.Do("click HallUI(Clone)/ButtonStart", "click HallUI(Clone)/ModePanel/ButtonMode2");
            // At 10_1 the mode-2 button leaves the step alone.
            Assert.Equal("10_1_OnePMode", Step());

            // The one-to-one mode's step as a second start leaves it (no mask of its own), and the item race's button.
            GuideManager.Instance().m_CurrentStep = "11_1_OneVOnePrepare";
            // Moving to step 11_1 hides 10_1's tip and mask.
            Assert.Null(run.Find(Masks + "GuideMask/m_Center"));
            Assert.Null(run.Find(Masks + "GuidePanel/Step10_1_OnePMode/Tip"));
            run.Do("click HallUI(Clone)/ButtonStart", "click HallUI(Clone)/ModePanel/ButtonMode2");
            Assert.Equal("11_2_OneVOneModePressStart", Saved());
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_AUTO_MATCH).Length == 2, 5f, "the matches");
            // Byte 4, right after the 4-byte account, is 4 in both matches.
            Assert.Equal(new byte[] { 4, 4 }, run.Sent(PROTOCOL.CS_AUTO_MATCH).Select(p => p[4]).ToArray());

            // A step that another screen sets (the task screen's close) shows its mask at once.
            GuideManager.Instance().m_CurrentStep = "13_1_UpgradeCloth";
            // A step set from elsewhere shows its mask without the hall reopening.
            Assert.NotNull(run.Find(Masks + "GuidePanel/Step13_1_UpgradeCloth/Tip"));
            Assert.NotNull(run.Find(Masks + "GuideMask/m_Center"));
        }
    }

    // The one-player mode step plays a single run (J30's answers) without the relive offer or play-again; quitting its
    // results asks for the guide's upgrade and leaves the daily gift step, whose mask the hall shows.
    [Fact]
    public void TheOnePlayerModeStepsSingleRunLeadsToTheDailyGiftStep()
    {
        // The race login prefix is cut off so only the single run's answers follow this login.
        string single = GameRaceTests.Single.Substring(GameRaceTests.Login.Length);
        using (GameRun run = new GameRun(Login(2) + single + "on CS_QUIT_ROOM send SC_DEL_PALYER u32:1001\non CS_GUIDE_UPGRADE send SC_UPDATE_LEVEL u8:3\n"))
        {
            MasterGameController master = GameRaceTests.StartSingle(run);
            Assert.Equal("10_2_OnePModeShow", Saved());
            Assert.Null(run.Find(Masks + "GuideMask/m_Center"));
            GameRaceTests.Sim(run, 60f, () => master.m_MainState == MainState.Crash);
            // Two seconds after the crash, the run reaches its end.
            GameRaceTests.Sim(run, 2f);
            run.WaitForPackage(PROTOCOL.CS_ARRIVE_END);
            Assert.Null(run.Find("ReliveUI(Clone)"));
            run.Server.Send("SC_SETTLE_ACCOUNT u32:1001 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:300 u32:10 u32:5 u32:900 u32:0 u32:0");
            const string results = "GameStatisticsSingle(Clone)/Camera/Anchor/AwardPanel/";
            run.WaitFor(results + "Quit/GuideTip");
            // The guide run offers no play-again.
            Assert.Null(run.Find(results + "PlayAgain"));

            run.Do("click " + results + "Quit");
            run.WaitUntil(() => run.Find("HallUI(Clone)") != null, 10f, "the hall");
            Assert.Equal(new byte[] { 0xe9, 3, 0, 0 }, run.WaitSent(PROTOCOL.CS_GUIDE_UPGRADE, 1).Single());
            Assert.Equal("19_1_DailyGift", Saved());
            Assert.NotNull(run.Find(Masks + "GuidePanel/Step19_1_DailyGift/Tip"));
        }
    }

    [Fact]
    public void TheDailyGiftStepEndsTheGuide()
    {
        const string day3 = "u8:3 i16:0 i16:3 u32:0 u32:300 u32:0 u32:2 u32:20 u32:0 u32:0 u32:500 u32:0";
        using (GameRun run = new GameRun(Login(3, daily: day3) + "on CS_RECEIVE_DAYGITF send SC_RECEIVE_DAYGITF\n"))
        {
            // The step is saved before login so the hall starts at the daily gift step.
            PlayerPrefs.SetString("GuideStep1001", "19_1_DailyGift");
            run.LoginToHall();
            Assert.NotNull(run.Find("DailyGift(Clone)"));
            Assert.NotNull(run.Find(Masks + "GuidePanel/Step19_1_DailyGift/Tip"));
            run.Do("click DailyGift(Clone)/mBtnOK");
            // Ten seconds cover the cards' turn.
            Sim(run, 10f);
            run.Do("click DailyGift_Result(Clone)/mBtnGet");
            Assert.Equal("21_1_GuideEndTip", Saved());
            Assert.NotNull(run.Find(Masks + "GuidePanel/Step21_1_GuideEndTip/Tip"));

            // The end tip's button message (UIButtonMessage) ends the guide.
            run.Do("click " + Masks + "GuidePanel/Step21_1_GuideEndTip/Tip");
            Assert.Equal("22_1_GuideEnd", Saved());
            Assert.True(GuideManager.Instance().IsGuideFinish());
            Assert.Null(run.Find(Masks + "GuideMask/m_Center"));
            Assert.Null(run.Find(Masks + "GuidePanel/Step21_1_GuideEndTip/Tip"));
        }
    }
}

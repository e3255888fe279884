/*
 * Checks the hall after login. It checks the level, the exp percent and bar, the stamina hearts
 * with their extra count and refill timer, the rotating tips from cfg_hallTips.xml, gold and RMB,
 * and the requests sent once on entry. Server pushes sent through run.Server must update these
 * labels and a level raise must bring up the level-up popup. Stamina is tested above five hearts,
 * at five, and below five, where the timer runs down and a new stamina request follows. Login
 * builds each test's script by text replacement on GameRun.LoginScript. Other test classes reuse
 * it for the daily-gift, first-recharge and level fields.
 */
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

// J7: the hall: level and exp bar, stamina hearts and refill timer, tips, gold and RMB, the requests sent
// on entry, the level-up popup, and the hall's buttons opening their screens.
public class HallTests
{
    // The login of GameRun.LoginScript, with the daily-gift part ("u8:day i16:energy i16:count [u32 u32 u32]...")
    // the first-recharge flag and the level of the role's answer (SC_LOGIN) given.
    public static string Login(string daily = "u8:0 i16:0 i16:0", string firstPay = "u8:0", int level = 5)
    {
        // Both are plain text replacements, and the defaults write back the same text. For
        // example, level 2 turns " u8:1 u8:5 " into " u8:1 u8:2 ", and firstPay "u8:1" turns the
        // flag after the daily part into u8:1. A segment that is not found is left unchanged by
        // String.Replace.
        return GameRun.LoginScript.Replace(" u8:1 u8:5 ", " u8:1 u8:" + level + " ")
            .Replace("i16:0 u8:0 i16:0 i16:0 u8:0 u32:0 u32:0 u8:0", "i16:0 " + daily + " " + firstPay + " u32:0 u32:0 u8:0");
    }

    /// <summary>
    /// Answers the stamina request with 3 hearts. The first field is the refill time, which the
    /// refill test builds from the server time.
    /// </summary>
    const string Power = "on CS_PHYSICAL_POWER send SC_PHYSICAL_POWER u32:300 u8:3 i16:0\n";

    static string Text(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    /// <summary>
    /// Reads every RECORDS/RandomString/String text from the tips file, so a test can check that
    /// the shown tip is one of them.
    /// </summary>
    static string[] Tips()
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(Utility.GetFilePath("cfg_hallTips.xml"));
        return doc.SelectNodes("RECORDS/RandomString/String").Cast<XmlNode>().Select(n => n.InnerText).ToArray();
    }

    /// <summary>
    /// n runs from 1 to 5, one toggle per heart box.
    /// </summary>
    static bool Heart(GameRun run, int n)
    {
        return run.Get<UIToggle>("HallUI(Clone)/Power/CheckboxHeart" + n).value;
    }

    [Fact]
    public void TheHallShowsLevelStaminaTipsAndMoneyAndFollowsTheServersUpdates()
    {
        using (GameRun run = new GameRun(Login() + Power))
        {
            run.LoginToHall();
            run.WaitUntil(() => Heart(run, 3), 10f, "the stamina");

            PROTOCOL[] entry = { PROTOCOL.CS_REQUEST_PACKAGE_ITEM, PROTOCOL.CS_DIAMON_SELL_INFO, PROTOCOL.CS_REQUEST_FRIEND,
                PROTOCOL.CS_APPLY_TASK, PROTOCOL.CS_REQUEST_SKILL, PROTOCOL.CS_CHECK_POINT, PROTOCOL.CS_FRIST_RECHAGE_REWARD,
                PROTOCOL.CS_RMB_EXCHAGE_GOLD_CONFIG, PROTOCOL.CS_REQUEST_FEEDBACK_DATA, PROTOCOL.CS_REQUEST_LV_GIFT,
                PROTOCOL.CS_FRIEND_ONLINE, PROTOCOL.CS_SYSMSG_NUMBER, PROTOCOL.CS_PHYSICAL_POWER };
            // WaitSent with a count of 1, wrapped in Single, asserts that each entry request went
            // out exactly once.
            foreach (PROTOCOL p in entry)
                Assert.Single(run.WaitSent(p, 1));
            Assert.Equal("5", Text(run, "HallUI(Clone)/Level/LevelNum"));
            Assert.Equal("6.67%", Text(run, "HallUI(Clone)/Level/EXPprogress"));
            // Three hearts fill the first three of the five boxes.
            Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(n => Heart(run, n)).ToArray());
            // The refill timer reads mm:ss with 04 or 05 minutes, so the check allows for the
            // seconds ticking during the test.
            Assert.Matches("^0[45]:[0-5][0-9]$", Text(run, "HallUI(Clone)/Power/Time"));
            Assert.Equal("5000", Text(run, "HallUI(Clone)/TopPanel/LabelGold"));
            Assert.Equal("200", Text(run, "HallUI(Clone)/TopPanel/LabelRMB"));
            Assert.Contains(Text(run, "HallUI(Clone)/Tips/Label"), Tips());
            Assert.NotNull(run.Find("player1").GetComponent<CharacterEffect>());

            run.Server.Send("SC_UPDATE_GOLD u32:6500");
            run.Server.Send("SC_UPDATE_RMB u32:180 u32:0");
            run.Server.Send("SC_UPDATE_EXP u32:300");
            run.Server.Send("SC_UPDATE_LEVEL u8:6");
            run.WaitFor("LevelupUI(Clone)");

            Assert.Equal("6500", Text(run, "HallUI(Clone)/TopPanel/LabelGold"));
            Assert.Equal("180", Text(run, "HallUI(Clone)/TopPanel/LabelRMB"));
            Assert.Equal("6", Text(run, "HallUI(Clone)/Level/LevelNum"));
            Assert.Equal("12.24%", Text(run, "HallUI(Clone)/Level/EXPprogress"));
            // The bar's value is the label's percent as a fraction: 12.24% is 0.1224, compared to
            // 3 places.
            Assert.Equal(0.1224f, run.Get<UISlider>("HallUI(Clone)/Level/LevelBar").value, 3);
            Assert.Equal("6", Text(run, "LevelupUI(Clone)/AwardPanel/Level/LevelText"));
            Assert.Equal("Level score bonus is now +2", Text(run, "LevelupUI(Clone)/AwardPanel/Level/Label"));

            run.Do("click LevelupUI(Clone)/AwardPanel/Bottom/Button_OK");
            Assert.Null(run.Find("LevelupUI(Clone)"));
        }
    }

    [Fact]
    public void StaminaShowsExtraHeartsOrAFullBarOrTheRefillTimeAndAsksAgainWhenItRunsOut()
    {
        using (GameRun run = new GameRun(Login() + Power))
        {
            run.LoginToHall();
            run.WaitUntil(() => Heart(run, 3), 10f, "the stamina");

            // Seven hearts fill all five boxes and show "+2" for the two over five, with no timer.
            run.Server.Send("SC_PHYSICAL_POWER u32:0 u8:7 i16:0");
            run.WaitUntil(() => Heart(run, 5), 10f, "seven hearts");
            Assert.Equal("+2", Text(run, "HallUI(Clone)/Power/AddText"));
            Assert.Null(run.Find("HallUI(Clone)/Power/Time"));

            // Exactly five hearts removes the "+2" label and still shows no timer.
            run.Server.Send("SC_PHYSICAL_POWER u32:0 u8:5 i16:0");
            run.WaitUntil(() => run.Find("HallUI(Clone)/Power/AddText") == null, 10f, "five hearts");
            Assert.True(Heart(run, 5));
            Assert.Null(run.Find("HallUI(Clone)/Power/Time"));

            // Two hearts, the next in 2 s: the timer counts down, and when it is over the hall asks again.
            uint refill = TimeManager.Instance().GetServerTime() + 2;
            // A refill two seconds away shows 00:01 or 00:02. When it runs out, the hall sends a
            // second stamina request.
            run.Server.Send("SC_PHYSICAL_POWER u32:" + refill + " u8:2 i16:0");
            run.WaitUntil(() => !Heart(run, 3), 10f, "two hearts");
            Assert.Matches("^00:0[12]$", Text(run, "HallUI(Clone)/Power/Time"));
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_PHYSICAL_POWER).Length == 2, 10f, "the second stamina request");
        }
    }

    [Fact]
    public void TheExpBarShowsMaxAtTheTopLevelAndTheTipsHideAndComeBack()
    {
        using (GameRun run = new GameRun(Login()))
        {
            run.LoginToHall();

            // At level 120 the label shows "Max" and the bar is full.
            run.Server.Send("SC_UPDATE_LEVEL u8:120");
            run.WaitFor("LevelupUI(Clone)");
            Assert.Equal("Max", Text(run, "HallUI(Clone)/Level/EXPprogress"));
            Assert.Equal(1f, run.Get<UISlider>("HallUI(Clone)/Level/LevelBar").value);

            // cfg_hallTips.xml: shown 5 s, hidden 10 s.
            Assert.NotNull(run.Find("HallUI(Clone)/Tips"));
            // The tips hide after 5 game seconds and come back 10 seconds later with a tip from
            // the file.
            GameRaceTests.Sim(run, 5f);
            Assert.Null(run.Find("HallUI(Clone)/Tips"));
            GameRaceTests.Sim(run, 10f);
            Assert.Contains(Text(run, "HallUI(Clone)/Tips/Label"), Tips());
        }
    }

    [Fact]
    public void EachHallButtonOpensItsScreen()
    {
        // With the first-recharge flag set, the hall neither asks for the first-recharge reward
        // nor shows its button.
        using (GameRun run = new GameRun(Login(firstPay: "u8:1")))
        {
            run.LoginToHall();
            Assert.Empty(run.Sent(PROTOCOL.CS_FRIST_RECHAGE_REWARD));
            Assert.Null(run.Find("HallUI(Clone)/ButtonFirstPay"));

            Assert.Null(run.Find("HallUI(Clone)/ModePanel"));
            run.Do("click HallUI(Clone)/ButtonStart");
            Assert.NotNull(run.Find("HallUI(Clone)/ModePanel/ButtonMode1"));
            run.Do("click HallUI(Clone)/ModePanel/ButtonClose");
            Assert.Null(run.Find("HallUI(Clone)/ModePanel"));

            // The loop starts only after PayMgr holds 5 pay entries.
            run.WaitUntil(() => PayMgr.Instance().GetPayInfo().Count == 5, 10f, "the diamond packs");
            string[][] screens = {
                new[] { "ButtonTask", "Quest(Clone)" }, new[] { "ButtonRank", "LeaderboardUI(Clone)" },
                new[] { "ButtonActive", "ActiveUI(Clone)" }, new[] { "ButtonSetting", "SystemSetting(Clone)" },
                new[] { "ButtonPay", "PayUI" }, new[] { "ButtonRecharge", "RechargeGift(Clone)" },
                new[] { "ButtonLvGift", "LevelGiftUI(Clone)" }, new[] { "ButtonReward", "AllRewardsUI(Clone)" } };
            foreach (string[] s in screens)
            {
                run.Do("click HallUI(Clone)/" + s[0]);
                // The failure message names the button and the screen that should have opened.
                Assert.True(run.Find(s[1]) != null, s[0] + " opens " + s[1]);
            }
            // Across the loop the rank data is requested exactly once.
            Assert.Single(run.WaitSent(PROTOCOL.CS_RANK_DATA, 1));

            run.Do("click HallUI(Clone)/ButtonShop");
            run.WaitForPackage(PROTOCOL.CS_SHOP_ITEMINFO);

            // A full screen hides the hall.
            run.Do("click HallUI(Clone)/ButtonPack");
            // Unlike the screens in the loop, the pack screen removes the hall from the scene.
            Assert.NotNull(run.Find("PackUI(Clone)"));
            Assert.Null(run.Find("HallUI(Clone)"));
        }
    }
}

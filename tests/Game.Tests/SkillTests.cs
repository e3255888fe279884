/*
 * Exercises the hall's skill screen against a scripted server. Role rewrites the level, money and
 * gem fields of GameRun.LoginScript for each test and appends the SC_SKILL_INFO reply. Each test
 * opens the screen with OpenSkills, reads labels and lock markers by scene path, clicks buttons
 * and message boxes, and checks the sent packets with Payload. Server messages such as
 * SC_UPDATE_GOLD or SC_MYSTICSTONE_NUM are fed back in to move the client's state between steps.
 * The rewrites only work while the login script still contains the exact substrings they replace.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J20: the skill screen (SkillUIModel, SkillItem, FuwenItem, GemItem, SkillUIMessageBox, GemUIMessageBox, SkillManager).
public class SkillTests
{
    const string UI = "SkillUI(Clone)/";
    const string Grid = UI + "SkillPanel/SkillRoll/SkillGrid/";
    const string First = Grid + "SkillItemPrefab(Clone)/";
    /// <summary>
    /// The skill screen's confirmation box. Msg2 is the two-button box used for gold or diamond
    /// shortfalls.
    /// </summary>
    const string Box = "MessageBoxSkillUI(Clone)/";
    const string Msg2 = "MessageBoxUI2(Clone)/Camera/Anchor/Panel/";

    // The role of GameRun.LoginScript at another level, with other money and gems (slot 2 -1 = locked).
    static string Role(int level, int gold, int rmb, int stone1, int stone2, int gems, string skills)
    {
        // Makes two replacements: the level byte after " u8:1 ", and the run of gold, 120,
        // diamonds, two slot values and gem count. For example, Role(10, 8000, 200, 1, -1, 2, ...)
        // yields "u32:8000 u32:120 u32:200 i32:1 i32:-1 i16:2".
        return GameRun.LoginScript.Replace(" u8:1 u8:5 ", " u8:1 u8:" + level + " ")
            .Replace("u32:5000 u32:120 u32:200 i32:0 i32:0 i16:0", "u32:" + gold + " u32:120 u32:" + rmb + " i32:" + stone1 + " i32:" + stone2 + " i16:" + gems) +
            "on CS_REQUEST_SKILL send SC_SKILL_INFO " + skills + "\n";
    }

    // Combo Fury 1 (equipped), Soul Sprint 1, Golden Greed at the given id (listed first on the screen), three runes.
    static string Skills(int greed)
    {
        // A count byte followed by id/flag pairs: six entries, with skill 1 flagged 1 and skills
        // 11, greed, and runes 101, 111 and 121 flagged 0.
        return "u8:6 i16:1 u8:1 i16:11 u8:0 i16:" + greed + " u8:0 i16:101 u8:0 i16:111 u8:0 i16:121 u8:0";
    }

    static void OpenSkills(GameRun run, int skills = 6)
    {
        run.LoginToHall();
        // Waits until SkillManager holds as many entries as the list's count byte announces, so
        // the screen opens on complete data. The rune test passes 5 for its five-entry list.
        run.WaitUntil(() => SkillManager.Instance().GetCurrentSkillDic().Count == skills, 5f, "the skills");
        run.Do("click HallUI(Clone)/ButtonSkill", "wait 0.1");
    }

    static string Text(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    // A label of each skill row, top to bottom (or "on"/"off": whether the child shows).
    static string[] Column(GameRun run, string child, bool shown = false)
    {
        // Rows come from the SkillItem components under the grid, in hierarchy order. Every row
        // must have the child path, since the second Select uses the found transform directly.
        return run.Find(Grid.TrimEnd('/')).GetComponentsInChildren<SkillItem>().Select(i => i.transform.FindChild(child))
            .Select(t => shown ? (t.gameObject.activeSelf ? "on" : "off") : t.GetComponent<UILabel>().text).ToArray();
    }

    static string Payload(GameRun run, PROTOCOL p, int count = 1)
    {
        // BitConverter.ToString gives dash-separated hex, so skill id 21 after the four leading
        // bytes appears as 15-00. Several packets are joined with ";".
        return string.Join(";", run.WaitSent(p, count).Select(b => BitConverter.ToString(b)));
    }

    static void Set(GameRun run, uint gold, uint rmb)
    {
        run.Server.Send("SC_UPDATE_GOLD u32:" + gold);
        run.Server.Send("SC_UPDATE_RMB u32:" + rmb + " u32:0");
        Master master = CharacterManager.Instance().GetMaster();
        // The master is fetched once and polled until both totals match, so the clicks that follow
        // see the new money.
        run.WaitUntil(() => master.GetMasterGold() == gold && master.GetMasterRmb() == rmb, 5f, gold + " gold, " + rmb + " diamonds");
    }

    [Fact]
    public void TheHallsSkillButtonListsTheSkillsEquipsAndUpgradesAndWarnsOfFewGems()
    {
        string script = Role(10, 8000, 200, 1, -1, 2, Skills(21)) +
            "on CS_EQUIPMENT_SKILL send SC_EQUIPMENT_SKILL i16:21 u8:1\n" +
            "on CS_UPDATE_SKILL send SC_UPDATE_SKILL i16:21 u8:1\n";
        using (GameRun run = new GameRun(script))
        {
            OpenSkills(run);

            // Golden Greed, third in the sent list, is shown first. Combo Fury, sent with flag 1,
            // carries the selected mark.
            Assert.Equal(new[] { "Golden Greed", "Soul Sprint", "Combo Fury" }, Column(run, "SkillNameText"));
            Assert.Equal(new[] { "off", "off", "on" }, Column(run, "SkillSelectedMark", true));
            Assert.Equal(new[] { "2000", "2000", "2000" }, Column(run, "UpgradeGroup/GoldText"));
            Assert.Equal("Speed +3%", Text(run, UI + "MarkPanel/ButtonLingdong/FunctionText"));
            Assert.Equal("Rewind Orb", Text(run, UI + "GemPanel/Gem1/Gem1Item/NameText"));
            Assert.Equal("2", Text(run, UI + "GemPanel/GemNumText"));
            // Two gems bring up the low-gem box when the screen opens; it is closed here before
            // the rest of the steps.
            Assert.Equal("You are running low on gems.", Text(run, "MessageBoxGemUI(Clone)/mTip"));
            run.Do("click MessageBoxGemUI(Clone)/mNO");

            run.Do("click " + First + "ButtonSkill");
            run.WaitUntil(() => Column(run, "SkillSelectedMark", true)[0] == "on", 5f, "Golden Greed equipped");
            // 15 is hex for 21, the Golden Greed id. The script echoes it in SC_EQUIPMENT_SKILL,
            // which moves the mark to the first row.
            Assert.Equal("E9-03-00-00-15-00", Payload(run, PROTOCOL.CS_EQUIPMENT_SKILL));
            Assert.Equal(new[] { "on", "off", "off" }, Column(run, "SkillSelectedMark", true));

            run.Do("click " + First + "UpgradeGroup/ButtonUpgrade");
            Assert.Equal("Spend 2000 gold to upgrade Golden Greed to Lv.2?", Text(run, Box + "mTip"));
            run.Do("click " + Box + "mOK");
            // The SC_UPDATE_SKILL reply raises the level, and the row then shows the next
            // upgrade's price of 5000.
            run.WaitUntil(() => Text(run, First + "LevelText") == "LV.2", 5f, "Golden Greed 2");
            Assert.Equal("E9-03-00-00-15-00", Payload(run, PROTOCOL.CS_UPDATE_SKILL));
            Assert.Equal("5000", Text(run, First + "UpgradeGroup/GoldText"));
            Assert.Null(run.Find("MessageBoxSkillUI(Clone)"));
        }
    }

    [Fact]
    public void AnUpgradeNeedsTheGoldThenTheDiamondsOfItsLevelAndARuneUpgradeToo()
    {
        // Golden Greed 3 -> 4 costs 10000 gold and 10 diamonds; the Agile Rune 1 -> 2 costs 3000 gold.
        using (GameRun run = new GameRun(Role(10, 9999, 10, 0, 0, 5, Skills(23))))
        {
            OpenSkills(run);

            run.Do("click " + First + "UpgradeGroup/ButtonUpgrade");
            // Id 23 is Golden Greed at level 3. The role has 9999 gold and 10 diamonds, one gold
            // short of the price.
            Assert.Equal("Spend 10000 gold and 10 diamonds to upgrade Golden Greed to Lv.4?", Text(run, Box + "mTip"));
            run.Do("click " + Box + "mOK");
            // Gold is checked first, and the skill box closes. The shortfall box's OK opens the
            // gold exchange.
            Assert.Equal("Not enough gold. Exchange diamonds for gold?", Text(run, Msg2 + "Message1"));
            Assert.Null(run.Find("MessageBoxSkillUI(Clone)"));
            run.Do("click " + Msg2 + "okButton");
            Assert.NotNull(run.Find("ConvertGold(Clone)"));

            // With 10000 gold but 9 diamonds, the diamond check now fails and leads to the pay
            // screen, and no upgrade packet has gone out.
            Set(run, 10000, 9);
            run.Do("wait 1", "click " + First + "UpgradeGroup/ButtonUpgrade", "click " + Box + "mOK");
            Assert.Equal("Not enough diamonds. Top up now?", Text(run, Msg2 + "Message1"));
            run.Do("click " + Msg2 + "okButton");
            Assert.NotNull(run.Find("PayUI"));
            Assert.Null(run.Find("MessageBoxSkillUI(Clone)"));
            Assert.Empty(run.Sent(PROTOCOL.CS_UPDATE_SKILL));

            Set(run, 10000, 10);
            // With both totals enough, the upgrade goes through; the rune button then opens its
            // own box with the rune's success rate and effects.
            run.Do("wait 1", "click " + First + "UpgradeGroup/ButtonUpgrade", "click " + Box + "mOK");
            run.Do("click " + UI + "MarkPanel/ButtonLingdong");
            Assert.Equal("Upgrade for 3000 gold?\nSuccess rate: 100%\nNow: Speed +3%\nNext: Speed +6%", Text(run, Box + "mTip"));
            run.Do("click " + Box + "mOK");
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_UPDATE_SKILL).Length == 2, 5f, "two upgrades");
            // Both upgrades in order: skill 23 (17 in hex), then rune 101 (65 in hex).
            Assert.Equal("E9-03-00-00-17-00;E9-03-00-00-65-00", Payload(run, PROTOCOL.CS_UPDATE_SKILL, 2));
        }
    }

    [Fact]
    public void RunesAndTheGemTabOpenAtTheirCfgEventLevels()
    {
        // Level 8: the Agile (6) and Greed (8) runes open, Tenacity (10) and Cunning (12) stay locked even when sent.
        using (GameRun run = new GameRun(Role(8, 8000, 200, 0, 0, 5, "u8:5 i16:1 u8:1 i16:101 u8:0 i16:111 u8:0 i16:121 u8:0 i16:131 u8:0")))
        {
            // The list holds five entries: skill 1 and runes 101, 111, 121 and 131.
            OpenSkills(run, 5);
            Assert.Equal("Speed +3%", Text(run, UI + "MarkPanel/ButtonLingdong/FunctionText"));
            Assert.Equal("Stamina +2", Text(run, UI + "MarkPanel/ButtonTanlan/FunctionText"));
            // Each rune button shows either its function text or a Lock child. Per the test's
            // comment, the role's level decides which, whether or not the server sent the rune.
            Assert.Null(run.Find(UI + "MarkPanel/ButtonTanlan/Lock"));
            Assert.NotNull(run.Find(UI + "MarkPanel/ButtonZhizhe/Lock"));
            Assert.Null(run.Find(UI + "MarkPanel/ButtonZhizhe/FunctionText"));
            Assert.NotNull(run.Find(UI + "MarkPanel/ButtonJiaohua/Lock"));
            Assert.NotNull(run.Find(UI + "TopPanel/TopAnchor/CheckboxMark"));
            Assert.NotNull(run.Find(UI + "TopPanel/TopAnchor/CheckboxGem"));

            // A locked rune takes the click without opening a box.
            run.Do("click " + UI + "MarkPanel/ButtonZhizhe");
            Assert.Null(run.Find("MessageBoxSkillUI(Clone)"));
        }
        // Level 5: no rune opens, so neither the rune tab nor (below 8) the gem tab shows.
        using (GameRun run = new GameRun(Role(5, 8000, 200, 0, 0, 5, "u8:1 i16:1 u8:1")))
        {
            run.LoginToHall();
            run.Do("click HallUI(Clone)/ButtonSkill");
            // At level 5, below the first rune's 6 and the gem tab's 8, neither tab checkbox
            // exists, and even the first rune is locked.
            Assert.Null(run.Find(UI + "TopPanel/TopAnchor/CheckboxMark"));
            Assert.Null(run.Find(UI + "TopPanel/TopAnchor/CheckboxGem"));
            Assert.NotNull(run.Find(UI + "MarkPanel/ButtonLingdong/Lock"));
        }
    }

    [Fact]
    public void GemsGoIntoTheFirstFreeOpenSlotAndComeOutOnAClickAndSlotTwoOpensForItsDiamonds()
    {
        // Slot 1 empty, slot 2 locked, 49 diamonds.
        using (GameRun run = new GameRun(Role(10, 8000, 49, 0, -1, 5, Skills(21))))
        {
            OpenSkills(run);
            // The prefix of the gem list items; the suffix is the gem id, 2 to 4 here.
            string gems = UI + "GemPanel/GemRoll/GemGrid/GemItemPrefab";

            run.Do("click " + gems + "2");
            // The slot-1 packet carries the gem id as four bytes after the leading four. The slot
            // shows the gem only after the server's SC_MYSTICSTONE1 echo.
            Assert.Equal("E9-03-00-00-02-00-00-00", Payload(run, PROTOCOL.CS_MYSTICSTONE1));
            run.Server.Send("SC_MYSTICSTONE1 u32:2");
            run.WaitFor(UI + "GemPanel/Gem1/Gem1Item");
            Assert.Equal("Thunder Strike", Text(run, UI + "GemPanel/Gem1/Gem1Item/NameText"));

            // Slot 2 is locked: a second gem goes nowhere until it opens (50 diamonds).
            run.Do("click " + gems + "3", "click " + UI + "GemPanel/Gem2/Lock");
            // Gem 3 clicked while slot 2 is locked sends nothing. The lock's box asks for
            // diamonds, and 49 is one short of the 50 needed.
            Assert.Equal("Open the second gem slot with diamonds?", Text(run, Box + "mTip"));
            run.Do("click " + Box + "mOK");
            Assert.Equal("Not enough diamonds. Top up now?", Text(run, Msg2 + "Message1"));
            run.Do("click " + Msg2 + "noButton");
            Set(run, 8000, 50);
            run.Do("click " + UI + "GemPanel/Gem2/Lock", "click " + Box + "mOK");
            // Opening slot 2 sends only the leading four bytes.
            Assert.Equal("E9-03-00-00", Payload(run, PROTOCOL.CS_OPEN_MYSTICSTONE2));
            run.Server.Send("SC_OPEN_MYSTICSTONE2 u8:1");
            run.WaitUntil(() => run.Find(UI + "GemPanel/Gem2/Lock") == null, 5f, "slot 2 open");

            // The gem already in slot 1 does not go in twice; another goes into slot 2; a full set takes no more.
            run.Do("click " + gems + "2", "click " + gems + "3");
            // Gem 2 already sits in slot 1, so only gem 3 sends a packet, for slot 2.
            run.WaitForPackage(PROTOCOL.CS_MYSTICSTONE2);
            run.Server.Send("SC_MYSTICSTONE2 u32:3");
            run.WaitFor(UI + "GemPanel/Gem2/Gem2Item");
            Assert.Equal("Charm Bubble", Text(run, UI + "GemPanel/Gem2/Gem2Item/NameText"));
            // With both slots full, gem 4 sends nothing; the two-packet counts per slot below
            // confirm it.
            run.Do("click " + gems + "4");

            // Clicking a slotted gem removes it with a packet carrying id 0, so each slot shows
            // its placement followed by its removal.
            run.Do("click " + UI + "GemPanel/Gem1/Gem1Item", "click " + UI + "GemPanel/Gem2/Gem2Item", "wait 0.3");
            Assert.Equal("E9-03-00-00-02-00-00-00;E9-03-00-00-00-00-00-00", Payload(run, PROTOCOL.CS_MYSTICSTONE1, 2));
            Assert.Equal("E9-03-00-00-03-00-00-00;E9-03-00-00-00-00-00-00", Payload(run, PROTOCOL.CS_MYSTICSTONE2, 2));
        }
    }

    [Fact]
    public void BuyingGemsStopsAtTheLimitAndNeedsTheGold()
    {
        // 95 gems of at most 99: the buy of 10 becomes 4 (4 x 500 gold).
        using (GameRun run = new GameRun(Role(10, 2000, 200, 0, 0, 95, Skills(21))))
        {
            OpenSkills(run);
            run.Do("click " + UI + "GemPanel/ButtonAddGem");
            // 95 of at most 99 leaves room for 4, and 4 × 500 = 2000 gold, exactly the role's
            // gold.
            Assert.Equal("Buy 4 gems for 2000 gold?", Text(run, Box + "mTip"));
            run.Do("click " + Box + "mOK");
            Assert.Equal("E9-03-00-00-04-00", Payload(run, PROTOCOL.CS_BUY_MYSTICSTONE));

            // At 99 no room is left, so the buy button opens no box.
            run.Server.Send("SC_MYSTICSTONE_NUM i16:99");
            run.WaitUntil(() => Text(run, UI + "GemPanel/GemNumText") == "99", 5f, "99 gems");
            run.Do("click " + UI + "GemPanel/ButtonAddGem");
            Assert.Null(run.Find("MessageBoxSkillUI(Clone)"));

            run.Server.Send("SC_MYSTICSTONE_NUM i16:50");
            // Fifty gems leave room for the full 10 at 5000 gold, one more than the 4999 set here.
            // OK therefore leads to the gold shortfall, and the first buy stays the only packet.
            Set(run, 4999, 200);
            run.Do("click " + UI + "GemPanel/ButtonAddGem");
            Assert.Equal("Buy 10 gems for 5000 gold?", Text(run, Box + "mTip"));
            run.Do("click " + Box + "mOK");
            Assert.Equal("Not enough gold. Exchange diamonds for gold?", Text(run, Msg2 + "Message1"));
            Assert.Single(run.WaitSent(PROTOCOL.CS_BUY_MYSTICSTONE, 1));
        }
    }

    [Fact]
    public void TheFewGemsWarningBuysTheUsualCountAndDontRemindIsKeptInThePrefs()
    {
        using (GameRun run = new GameRun(Role(10, 8000, 200, 0, 0, 2, Skills(21))))
        {
            OpenSkills(run);
            // The low-gem box offers the usual 10, and its OK sends the buy (0A) directly.
            Assert.Equal("Buy 10 gems for 5000 gold?", Text(run, "MessageBoxGemUI(Clone)/mTip2"));
            run.Do("click MessageBoxGemUI(Clone)/mOK");
            Assert.Equal("E9-03-00-00-0A-00", Payload(run, PROTOCOL.CS_BUY_MYSTICSTONE));

            // Three gems are enough: no warning.
            run.Server.Send("SC_MYSTICSTONE_NUM i16:3");
            // nMysticStoneUseNum follows SC_MYSTICSTONE_NUM. Leaving and reopening the screen runs
            // the low-gem check again.
            run.WaitUntil(() => CharacterManager.Instance().GetMaster().nMysticStoneUseNum == 3, 5f, "3 gems");
            run.Do("click " + UI + "TopPanel/TopAnchor/ButtonReturn", "click HallUI(Clone)/ButtonSkill");
            Assert.Null(run.Find("MessageBoxGemUI(Clone)"));

            // Two again: ticked and unticked, the warning comes back; ticked, it stays away.
            run.Server.Send("SC_MYSTICSTONE_NUM i16:2");
            run.WaitUntil(() => CharacterManager.Instance().GetMaster().nMysticStoneUseNum == 2, 5f, "2 gems");
            run.Do("click " + UI + "TopPanel/TopAnchor/ButtonReturn", "click HallUI(Clone)/ButtonSkill");
            // Ticking twice leaves the box unticked, which closing with NO stores as GemNotify 1
            // and the warning returns. A single tick stores 0, after which the box no longer
            // opens.
            run.Do("click MessageBoxGemUI(Clone)/mCheck", "click MessageBoxGemUI(Clone)/mCheck", "click MessageBoxGemUI(Clone)/mNO");
            Assert.Equal(1, PlayerPrefs.GetInt("GemNotify"));
            run.Do("click " + UI + "TopPanel/TopAnchor/ButtonReturn", "click HallUI(Clone)/ButtonSkill");
            run.Do("click MessageBoxGemUI(Clone)/mCheck", "click MessageBoxGemUI(Clone)/mNO");
            Assert.Equal(0, PlayerPrefs.GetInt("GemNotify"));
            run.Do("click " + UI + "TopPanel/TopAnchor/ButtonReturn", "click HallUI(Clone)/ButtonSkill");
            Assert.Null(run.Find("MessageBoxGemUI(Clone)"));
        }
    }
}

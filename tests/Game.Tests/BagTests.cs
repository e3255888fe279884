/*
 * Tests the bag and the equipment upgrade screens against a scripted server built from small
 * helpers. Time fixes the server clock, Item and Pack build the SC_PACKAGE_ITEM reply that the
 * hall requests on entry, and Bytes builds the exact payload a client packet must carry. Each test
 * logs in, waits for the pack to reach the master, opens a screen by clicking, and checks sprites
 * and labels under the P or U path prefixes. The scripted replies are fixed, so what the tests
 * check of the client itself is the bytes it sends and how it redraws after a reply.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J12: the bag opened from the hall; J13: the equipment upgrade screen.
public class BagTests
{
    const string P = "PackUI(Clone)/Camera/Panel/";
    const string U = "AvatarUpgrade(Clone)/mMarkPannel/";

    // The server time (seconds) and one SC_PACKAGE_ITEM record: template, buy time, expiry (-1 forever), uses left, worn, level.
    internal const string Time = "on CS_REQUEST_TIME send SC_ANSWER_TIME u32:1700000000\n";

    /// <summary>
    /// The fields are written in the order template, buy time, expiry, uses, worn, level, which is
    /// not the parameter order. Named arguments let each test set only what it needs, as in
    /// Item(1001, worn: 1, level: 2).
    /// </summary>
    internal static string Item(uint id, int expiry = -1, byte worn = 0, byte level = 0, int uses = 0, uint bought = 1699000000)
    {
        return string.Format(" u32:{0} u32:{1} i32:{2} i32:{3} u8:{4} u8:{5}", id, bought, expiry, uses, worn, level);
    }

    internal static string Pack(params string[] items)
    {
        // The record count goes first as a 16-bit value, so Pack(a, b) gives "i16:2" followed by
        // both records. This reply is sent whenever the client asks for the pack.
        return "on CS_REQUEST_PACKAGE_ITEM send SC_PACKAGE_ITEM i16:" + items.Length + string.Concat(items) + "\n";
    }

    internal static byte[] Bytes(params object[] values)
    {
        // Each uint becomes four bytes in the machine's byte order, and every other value is
        // unboxed as a byte. Only uint and byte arguments therefore work; an int throws
        // InvalidCastException. For example, Bytes(1001u, 1002u) gives eight bytes.
        return values.SelectMany(v => v is uint ? BitConverter.GetBytes((uint)v) : new[] { (byte)v }).ToArray();
    }

    // The pack that the hall asks for on entry, which the bag and the upgrade screen show.
    internal static void WaitForPack(GameRun run)
    {
        // Item 1001 is in every pack these tests send, so its arrival in the master's equipment
        // marks the pack as received.
        run.WaitUntil(() => CharacterManager.Instance().GetMaster().GetEquipMentDataByEquipID(1001) != null, 5f, "the pack");
    }

    static string Text(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    static string Sprite(GameRun run, string path)
    {
        return run.Get<UISprite>(path).spriteName;
    }

    [Fact]
    public void TheBagListsTheOwnedItemsAndEquipAndTakeOffGoThroughTheServer()
    {
        string script = GameRun.LoginScript + Time
            + Pack(Item(1001, worn: 1, level: 2), Item(1002, expiry: 1700259200, bought: 1699500000), Item(1021, worn: 1), Item(1031, worn: 1))
            + "on CS_SWAP_DRESS send SC_SWAP_DRESS u32:1001 u32:1002\non CS_TAKE_OFF send SC_TAKE_OFF u32:1001 u32:1002\n";
        using (GameRun run = new GameRun(script))
        {
            run.LoginToHall();
            WaitForPack(run);
            run.Do("click HallUI(Clone)/ButtonPack");

            Assert.Equal("Male-Cloth-1", Sprite(run, P + "Anchor_Bottom/Panel_Scroll/MyGrid/0/mICon"));
            Assert.Equal("+2", Text(run, P + "Anchor_Bottom/Panel_Scroll/MyGrid/0/mUpLevel"));
            Assert.NotNull(run.Find(P + "Anchor_Bottom/Panel_Scroll/MyGrid/0/mTag"));
            Assert.Equal("Male-Cloth-2", Sprite(run, P + "Anchor_Bottom/Panel_Scroll/MyGrid/1/mICon"));
            Assert.Equal("Denim Jacket", Text(run, P + "Attribute1/EquipName1"));
            // 5000 is the gold that GameRun.LoginScript holds; the last test rewrites it to 500.
            Assert.Equal("5000", Text(run, P + "Anchor_Top/LabelGold"));

            // the charm of what is worn (jacket 30, trousers 25, hair 20, face 15), then with the coat (50) put on
            Assert.Equal("Charm: 90", Text(run, P + "Anchor_TopLeft/GlamourText"));
            run.Do("click " + P + "Anchor_Bottom/Panel_Scroll/MyGrid/1");
            Master master = CharacterManager.Instance().GetMaster();
            // Swapping the coat (50) in for the jacket (30) turns 90 into 110. Waiting on the
            // label means the SC_SWAP_DRESS reply has been applied before the checks below.
            run.WaitUntil(() => Text(run, P + "Anchor_TopLeft/GlamourText") == "Charm: 110", 5f, "SC_SWAP_DRESS");

            // The request carries the worn jacket's template and then the clicked coat's, four
            // bytes each.
            Assert.Equal(Bytes(1001u, 1002u), run.WaitSent(PROTOCOL.CS_SWAP_DRESS, 1).Single());
            Assert.Equal(1002u, ((PlayerData)master.GetMasterInfo()).mClothID);
            Assert.Equal("Leather Coat", Text(run, P + "Attribute1/EquipName1"));
            // The coat expires at 1700259200 and the server time is 1700000000, which leaves
            // 259200 seconds, exactly 3 days.
            Assert.Contains("3 day(s) left", Text(run, P + "Attribute1/EquipAttribute1"));
            Assert.NotNull(run.Find(P + "Anchor_Bottom/Panel_Scroll/MyGrid/1/mTag"));
            Assert.Null(run.Find(P + "Anchor_Bottom/Panel_Scroll/MyGrid/0/mTag"));

            // Clicking the item that is now worn takes it off instead of swapping it, and sends
            // CS_TAKE_OFF with the same two templates.
            run.Do("click " + P + "Anchor_Bottom/Panel_Scroll/MyGrid/1");
            run.WaitUntil(() => master.GetEquipMentDataByEquipID(1002).GetIsUsing() == 0, 5f, "SC_TAKE_OFF");

            Assert.Equal(Bytes(1001u, 1002u), run.WaitSent(PROTOCOL.CS_TAKE_OFF, 1).Single());
            Assert.Equal(0u, ((PlayerData)master.GetMasterInfo()).mClothID);
            Assert.Equal("", Text(run, P + "Attribute1/EquipName1"));

            // The second toggle lists other worn parts, hair and face here, and fills the second
            // attribute box.
            run.Do("click " + P + "Anchor_Bottom/ToggleBtn2");

            Assert.Equal("Male-Hair-1", Sprite(run, P + "Anchor_Bottom/Panel_Scroll/MyGrid/0/mICon"));
            Assert.Equal("Male-Face-1", Sprite(run, P + "Anchor_Bottom/Panel_Scroll/MyGrid/1/mICon"));
            Assert.Equal("Bright Smile", Text(run, P + "Attribute2/EquipName2"));
        }
    }

    [Fact]
    public void AnItemOfTheOtherSexIsNotPutOnTheCardsCountDownAndTheAttributesAddUpTheWornItems()
    {
        // 1091 expires 100 seconds after the server time and 1094 has eight uses; these two become
        // the cards, while 1003 is the item shown as a female cloth.
        string script = GameRun.LoginScript + Time
            + Pack(Item(1001, worn: 1), Item(1003), Item(1091, expiry: 1700000100, uses: -1), Item(1094, uses: 8));
        using (GameRun run = new GameRun(script))
        {
            run.LoginToHall();
            WaitForPack(run);
            run.Do("click HallUI(Clone)/ButtonPack");

            Assert.Equal("Female-Cloth-1", Sprite(run, P + "Anchor_Bottom/Panel_Scroll/MyGrid/1/mICon"));
            // The 0.3 second wait gives the client time to send a swap request, so the empty list
            // below shows that none was sent at all.
            run.Do("click " + P + "Anchor_Bottom/Panel_Scroll/MyGrid/1", "wait 0.3");
            Assert.Empty(run.Sent(PROTOCOL.CS_SWAP_DRESS));

            Assert.Equal("BB-jinbika", Sprite(run, P + "Anchor_Left/Card1/Sprite"));
            string left = Text(run, P + "Anchor_Left/Card1/Label");
            // 100 seconds left reads as 1 minute. After a further 1.2 seconds the label must
            // differ, which shows it counts down while on screen.
            Assert.StartsWith("0d 0h 1m", left);
            run.Do("wait 1.2");
            Assert.NotEqual(left, Text(run, P + "Anchor_Left/Card1/Label"));
            Assert.Equal("BB-jingyanka", Sprite(run, P + "Anchor_Left/Card2/Sprite"));
            Assert.Equal("8 use(s) left", Text(run, P + "Anchor_Left/Card2/Label"));
            // Only two of the four items are cards, so there is no third card.
            Assert.Null(run.Find(P + "Anchor_Left/Card3"));

            // the attributes box adds up what the worn jacket (gold 2%), trousers (EXP 2%) and face (soul 1%) give
            run.Do("click " + P + "Anchor_BottomLeft/Button");
            Assert.Equal("Gold +2%", Text(run, "DetailAttribute(Clone)/mGoldText"));
            Assert.Equal("EXP +2%", Text(run, "DetailAttribute(Clone)/mExpText"));
            Assert.Equal("Soul +1%", Text(run, "DetailAttribute(Clone)/mSoulText"));
        }
    }

    [Fact]
    public void UpgradingTheWornJacketSendsTheNextLevelAndShowsTheServersLevel()
    {
        string script = GameRun.LoginScript + Time
            + Pack(Item(1001, worn: 1, level: 2), Item(1002))
            + "on CS_ITEM_UPGRADE send SC_ITEM_UPGRADE u32:1001 u8:3\n";
        using (GameRun run = new GameRun(script))
        {
            run.LoginToHall();
            WaitForPack(run);
            run.Do("click HallUI(Clone)/ButtonUpgrade");

            Assert.Equal("2/100", Text(run, U + "LevelText"));
            Assert.Equal("Speed race kill score +2", Text(run, U + "Attr3"));
            Assert.Equal("Upgrade to Lv.3", Text(run, U + "ButtonUpgrade/LevelDesc"));
            Assert.Equal("700", Text(run, U + "ButtonUpgrade/MoneyText"));

            run.Do("click " + U + "ButtonUpgrade");
            run.WaitUntil(() => Text(run, U + "LevelText") == "3/100", 5f, "SC_ITEM_UPGRADE");

            // Ten bytes: two four-byte templates, then the requested level 3 and a zero byte.
            Assert.Equal(Bytes(1001u, 1001u, (byte)3, (byte)0), run.WaitSent(PROTOCOL.CS_ITEM_UPGRADE, 1).Single());
            Assert.Equal("+3", Text(run, U + "BottomAnchor/Panel_Scroll/MyGrid/0/mUpLevel"));
            Assert.Equal("Speed race kill score +3", Text(run, U + "Attr3"));
            // After the reply, the cost follows the new level: 700 was shown at level 2 and 800 is
            // shown at level 3.
            Assert.Equal("800", Text(run, U + "ButtonUpgrade/MoneyText"));
            Assert.Equal("DT-jinbi", Sprite(run, U + "ButtonUpgrade/MoneyText/money"));
        }
    }

    [Fact]
    public void AnUpgradeTheMasterCannotPayOpensGoldOrRmbLackAndTheLastLevelHasNoUpgrade()
    {
        // 500 gold: the spare jacket goes to the type's level 2 for 600 gold; the sword is at the last level, 100.
        string script = GameRun.LoginScript.Replace("u32:5000 u32:120 u32:200", "u32:500 u32:120 u32:200") + Time
            + Pack(Item(1001, worn: 1, level: 2), Item(1002), Item(57, worn: 1, level: 100));
        using (GameRun run = new GameRun(script))
        {
            run.LoginToHall();
            WaitForPack(run);
            // The second row of the upgrade grid is the spare jacket, still at level 0.
            run.Do("click HallUI(Clone)/ButtonUpgrade", "click " + U + "BottomAnchor/Panel_Scroll/MyGrid/1");

            Assert.Equal("0/100", Text(run, U + "LevelText"));
            Assert.Equal("Upgrade to Lv.2", Text(run, U + "ButtonUpgrade/LevelDesc"));
            Assert.Equal("600", Text(run, U + "ButtonUpgrade/MoneyText"));

            run.Do("click " + U + "ButtonUpgrade");
            // The cost of 600 is more than the 500 gold, so the click opens the lack popup instead
            // of sending a request.
            Assert.Equal("Not enough gold. Exchange diamonds for gold?", Text(run, "GoldOrRmbLack(Clone)/mText"));
            run.Do("click GoldOrRmbLack(Clone)/mBtnNo", "click " + U + "BottomAnchor/ToggleBtn4");

            Assert.Equal("100/100", Text(run, U + "LevelText"));
            Assert.Equal("Max level", Text(run, U + "ButtonUpgrade/LevelDesc"));
            Assert.Null(run.Find(U + "ButtonUpgrade/MoneyText"));
            // run.Do returns a text of what happened. At level 100 the button is disabled, so the
            // click reaches nothing and no upgrade is sent.
            Assert.Contains("disabled", run.Do("click " + U + "ButtonUpgrade", "wait 0.3"));
            Assert.Empty(run.Sent(PROTOCOL.CS_ITEM_UPGRADE));
        }
    }
}

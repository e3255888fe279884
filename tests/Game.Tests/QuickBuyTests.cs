/*
 * Checks the offer shown after a game by building a login with chosen worn items, resist stone and
 * pack, appending a race script, and playing the race to its settlement. The worn items, stone and
 * pack decide which offer is left: owning every wing and weapon rules out buying, a worn item
 * below level 10 brings an upgrade, a mounted stone with a skill reply brings a skill or rune
 * offer, and no stone brings the stone offer. OpenRoomOffer runs the race, results and cards, then
 * waits for the room's offer; each test reads the offer's labels, presses OK and checks the
 * request or panel that follows.
 */
using System.Linq;
using Xunit;

// J18: the quick-buy offer after a game (FastShopping picks it; the single race's result screen and the room's
// RoomFCMG of UIFastChongZhi show it) opens or sends what it names. Each case leaves one offer possible.
public class QuickBuyTests
{
    /// <summary>
    /// Path prefix of the room's offer panel.
    /// </summary>
    const string Y = "UIFastChongZhi(Clone)/";
    /// <summary>
    /// Must equal the worn-items text in GameRun.LoginScript exactly: string.Replace leaves the
    /// script unchanged when it finds no match, and the test would then log in with the default
    /// items and stone.
    /// </summary>
    const string Worn = "u32:1001 u32:1011 u32:1021 u32:1031 u32:0 u32:0 u32:0 u32:0 u32:0 u32:5000 u32:120 u32:200 i32:0";

    // The login with the worn items (cloth, trousers, hair, face, wing, tail, weapon, sprite, suit) and the
    // first resist stone slot (1: the rewind orb, a rollback stone; 0: none), the server time and the pack.
    // Then the item race of GameRaceTests, after which CS_COMEBACK_ROOM gets the same room again (SC_ENTER_ROOM, room id 0).
    static string Script(string worn, uint stone, params string[] pack)
    {
        // The worn list replaces nine values, the three fixed fields follow, and the stone goes
        // last as i32. Substring drops the login that GameRaceTests.Race begins with, so the login
        // rules are not added twice.
        return GameRun.LoginScript.Replace(Worn, worn + " u32:5000 u32:120 u32:200 i32:" + stone) + BagTests.Time + BagTests.Pack(pack)
            + GameRaceTests.Race.Substring(GameRaceTests.Login.Length)
            + "on CS_COMEBACK_ROOM send SC_ENTER_ROOM u8:4 u32:0 u8:0 u32:0 u32:0 u8:0 u32:1100 u32:0 u32:2 u32:0 u32:0 u32:0 u32:0\n";
    }

    // Every wing and weapon of the shop owned forever: nothing left to buy for the item race.
    static readonly string[] AllWingsAndWeapons = { BagTests.Item(1041), BagTests.Item(1042), BagTests.Item(1071), BagTests.Item(1072) };

    static string Text(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    // An item race, its results and cards, whose end asks for the room back (CS_COMEBACK_ROOM); the room opens the offer.
    static void OpenRoomOffer(GameRun run)
    {
        GameRaceTests.StartRace(run);
        // A card for the role and a settlement naming the role first are sent before simulating,
        // so the results and card screens can run to their end.
        run.Server.Send("SC_CARDREWARD_INFO i16:1 u32:1001 u32:0 u32:50 u32:0");
        run.Server.Send("SC_SETTLE_ACCOUNT u32:1001 u32:0 u32:500 u32:0 u32:2000001 u32:0 u32:0 u32:0 u32:900 u32:45 u32:30 u32:0 u32:0 u32:0");
        // Up to 30 s of game time covers results, cards, the room request and then the offer; a
        // title that exists but is still empty does not count.
        GameRaceTests.Sim(run, 30f, () => run.Find(Y + "mTitle") != null && Text(run, Y + "mTitle") != "");
        Assert.Single(run.WaitSent(PROTOCOL.CS_COMEBACK_ROOM, 1));
    }

    [Fact]
    public void TheSingleRaceResultOffersTheWornSuitsUpgradeToTheNextTenthLevel()
    {
        // Only the suit slot is worn (1081), owned at level 2, and the upgrade reply sets it to
        // 10.
        string script = GameRaceTests.Login.Replace(Worn, "u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:1081 u32:5000 u32:120 u32:200 i32:0")
            + BagTests.Time + BagTests.Pack(BagTests.Item(1081, worn: 1, level: 2)) + GameRaceTests.Single.Substring(GameRaceTests.Login.Length)
            + "on CS_ITEM_UPGRADE send SC_ITEM_UPGRADE u32:1081 u8:10\n";
        using (GameRun run = new GameRun(script))
        {
            GameRaceTests.StartSingle(run);
            run.Server.Send("SC_SETTLE_ACCOUNT u32:1001 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:1200 u32:80 u32:30 u32:1500 u32:0 u32:0");
            const string O = "GameStatisticsSingle(Clone)/Camera/Anchor/AwardPanel/Yindao/";
            run.WaitFor(O + "Name");

            Assert.Equal("Knight Armor", Text(run, O + "Name"));
            Assert.Equal("Upgrade to Lv.10", Text(run, O + "Button/Text"));
            // Gold and diamond prices shown for the upgrade from level 2 to 10.
            Assert.Equal("8400", Text(run, O + "Button/Gold1/GoldText"));
            Assert.Equal("5", Text(run, O + "Button/RMB1/RMBText"));

            run.Do("click " + O + "Button");
            // Waits on the stored level, which the SC_ITEM_UPGRADE reply sets, before checking the
            // request for item 1081 and target level 10.
            run.WaitUntil(() => CharacterManager.Instance().GetMaster().GetEquipMentDataByEquipID(1081).GetUpLevel() == 10, 5f, "SC_ITEM_UPGRADE");
            Assert.Equal(BagTests.Bytes(1001u, 1081u, (byte)10, (byte)1), run.WaitSent(PROTOCOL.CS_ITEM_UPGRADE, 1).Single());
            Assert.Equal("Upgrade successful!", Text(run, O + "Success"));
        }
    }

    [Fact]
    public void TheRoomOffersTheLastWeaponToBuyOrTheWornWeaponsUpgrade()
    {
        // Owned here: the worn 1001, 1041, 1042, 1071 and 57; 1072 is the one wing or weapon of
        // AllWingsAndWeapons missing, so the offer is to buy it, the Moon Sickle. The buy is
        // answered with a failure.
        string buy = Script("u32:1001 u32:1011 u32:1021 u32:1031 u32:0 u32:0 u32:0 u32:0 u32:0", 1,
                            BagTests.Item(1001, worn: 1), BagTests.Item(1041), BagTests.Item(1042), BagTests.Item(57), BagTests.Item(1071))
            + "on CS_SIMPLE_BUY send SC_SIMPLE_BUY_FAIL u8:1\n";
        using (GameRun run = new GameRun(buy))
        {
            OpenRoomOffer(run);

            Assert.Equal("Buy equipment", Text(run, Y + "mTitle"));
            Assert.Equal("Moon Sickle", Text(run, Y + "mName"));
            Assert.Equal("140", Text(run, Y + "mRmbTx"));

            run.Do("click " + Y + "mBtnOK");
            run.WaitFor("MessageBoxUI2(Clone)", 5f);
            // The buy request names 1072; its failure reply leads to the top-up question.
            Assert.Equal(BagTests.Bytes(1001u, 1072u, (byte)2), run.WaitSent(PROTOCOL.CS_SIMPLE_BUY, 1).Single());
            Assert.Equal("Not enough diamonds. Top up now?", Text(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
        }
        // Every wing and weapon owned and item 57 worn at level 3: nothing to buy, so the worn
        // weapon's upgrade to level 10 is offered.
        string upgrade = Script("u32:1001 u32:1011 u32:1021 u32:1031 u32:0 u32:0 u32:57 u32:0 u32:0", 1,
                                AllWingsAndWeapons.Concat(new[] { BagTests.Item(57, worn: 1, level: 3) }).ToArray());
        using (GameRun run = new GameRun(upgrade))
        {
            OpenRoomOffer(run);

            Assert.Equal("Upgrade equipment", Text(run, Y + "mTitle"));
            Assert.Equal("Wooden Sword", Text(run, Y + "mName"));
            Assert.Equal("Upgrade to Lv.10", Text(run, Y + "mUPLvDesc"));
            Assert.Equal("7700", Text(run, Y + "mGoldTx1"));

            run.Do("click " + Y + "mBtnOK");
            Assert.Equal(BagTests.Bytes(1001u, 57u, (byte)10, (byte)1), run.WaitSent(PROTOCOL.CS_ITEM_UPGRADE, 1, 5f).Single());
        }
    }

    [Fact]
    public void TheRoomsSkillAndRuneOffersOpenTheSkillBoxAndTheResistStoneOfferMountsOne()
    {
        const string NothingWorn = "u32:1001 u32:1011 u32:1021 u32:1031 u32:0 u32:0 u32:0 u32:0 u32:0";
        // Wings, weapons and an unworn 57 rule out both buying and an equipment upgrade; with
        // stone 1 mounted, the skill reply decides the offer.
        string[] pack = AllWingsAndWeapons.Concat(new[] { BagTests.Item(57) }).ToArray();
        // The reply holds skill 11, so the offer is its upgrade and OK opens the skill box naming
        // it.
        string skill = Script(NothingWorn, 1, pack) + "on CS_REQUEST_SKILL send SC_SKILL_INFO u8:1 i16:11 u8:1\n";
        using (GameRun run = new GameRun(skill))
        {
            OpenRoomOffer(run);

            Assert.Equal("Upgrade skill", Text(run, Y + "mTitle"));
            Assert.Equal("Soul Sprint", Text(run, Y + "mName"));
            Assert.Equal("LV.2", Text(run, Y + "mUPLvDesc"));
            Assert.Equal("2000", Text(run, Y + "mGoldTx"));
            run.Do("click " + Y + "mBtnOK");
            Assert.Contains("Soul Sprint", Text(run, "MessageBoxSkillUI(Clone)/mTip"));
        }
        // The same setup with 101 in the skill reply gives a rune offer instead.
        string rune = Script(NothingWorn, 1, pack) + "on CS_REQUEST_SKILL send SC_SKILL_INFO u8:1 i16:101 u8:0\n";
        using (GameRun run = new GameRun(rune))
        {
            OpenRoomOffer(run);

            Assert.Equal("Upgrade rune", Text(run, Y + "mTitle"));
            Assert.Equal("Agile Rune", Text(run, Y + "mName"));
            run.Do("click " + Y + "mBtnOK");
            Assert.NotNull(run.Find("MessageBoxSkillUI(Clone)/mTip"));
        }
        // No stone mounted and no skill rule: the resist stone offer, whose OK sends
        // CS_MYSTICSTONE1 with the account and stone 1.
        using (GameRun run = new GameRun(Script(NothingWorn, 0, pack)))
        {
            OpenRoomOffer(run);

            Assert.Equal("Resist stone", Text(run, Y + "mTitle"));
            Assert.Equal("Rewind Orb", Text(run, Y + "mName"));
            run.Do("click " + Y + "mBtnOK");
            Assert.Equal(BagTests.Bytes(1001u, 1u), run.WaitSent(PROTOCOL.CS_MYSTICSTONE1, 1, 5f).Single());
            Assert.Equal("Resist stone mounted!", Text(run, Y + "mSuccessLB"));
        }
    }
}

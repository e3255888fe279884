/*
 * Replays a single run or a race from GameRaceTests, then sends settlement and card packets from
 * the test and checks the result screens. Settle builds SC_SETTLE_ACCOUNT from four rank pairs and
 * the score fields, so each test controls the order of players, whether the role won and whether
 * it beat its best. The single-run tests follow the score count-up, the gold, and the quit or
 * play-again paths. The race tests follow the ranking, the win or lose mark, the card flip and the
 * requests for the card reward and the room.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J31: the results of a single run (GameStatisticsSingleUI) and of a race (GameStatisticsUI, then the card flip).
public class RaceResultTests
{
    /// <summary>
    /// Path prefixes of the single-run and race result panels.
    /// </summary>
    const string Single = "GameStatisticsSingle(Clone)/Camera/Anchor/AwardPanel/";
    const string Race = "GameStatistics(Clone)/m_mainObj/Camera/Anchor/AwardPanel/";

    // The server's settlement: first to fourth (account, cards), then score, gold, exp, best score, first-win gold and exp.
    static void Settle(GameRun run, string ranks, uint score, uint gold, uint exp, uint best, uint firstWinGold = 0, uint firstWinExp = 0)
    {
        // ranks must hold eight u32 fields, four (account, cards) pairs in rank order; the tests
        // fill an empty rank with account 0.
        run.Server.Send("SC_SETTLE_ACCOUNT " + ranks + " u32:" + score + " u32:" + gold + " u32:" + exp + " u32:" + best + " u32:" + firstWinGold + " u32:" + firstWinExp);
    }

    /// <summary>
    /// Sim and Label forward to GameRaceTests so these tests read the same way.
    /// </summary>
    static void Sim(GameRun run, float seconds, Func<bool> until = null)
    {
        GameRaceTests.Sim(run, seconds, until);
    }

    static string Label(GameRun run, string path)
    {
        return GameRaceTests.Label(run, path);
    }

    [Fact]
    public void SingleResultsCountTheScoreUpMarkTheBestShowTheGoldAndQuitToTheHall()
    {
        using (GameRun run = new GameRun(GameRaceTests.Single + "on CS_QUIT_ROOM send SC_DEL_PALYER u32:1001\n"))
        {
            MasterGameController master = GameRaceTests.StartSingle(run);
            run.Do("key I");
            GameRaceTests.Sim(run, 5f, () => master.nTotalGold > 0);
            GameRaceTests.Sim(run, 8f, () => !master.m_bXiJin);
            GameRaceTests.Sim(run, 1f);

            // Best score 1234 equals the score, so the high-score mark shows.
            Settle(run, "u32:1001 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0", 1234, 56, 30, 1234);
            run.WaitFor(Single + "ScoreText");
            Assert.Null(run.Find("GameUI(Clone)"));
            // Right after the screen opens the score is still counting up; it reaches 1234 within
            // 5 s.
            Assert.NotEqual("1234", Label(run, Single + "ScoreText"));
            run.WaitUntil(() => Label(run, Single + "ScoreText") == "1234", 5f, "the score's digits");
            Assert.Equal("1234", Label(run, Single + "HistoryScoreText"));
            Assert.NotNull(run.Find(Single + "HistroyHighScoreMark"));
            // The gold label shows the gold gathered in the run (master.nTotalGold), not the
            // settlement's 56.
            Assert.Equal("+" + master.nTotalGold, Label(run, Single + "GoldGetText"));
            Assert.Equal("Equipment bonus: +25", Label(run, Single + "Extra"));
            Assert.Equal("Level score bonus: +1", Label(run, Single + "LevelAddition"));
            Assert.Null(run.Find(Single + "Card"));

            run.Do("click " + Single + "Quit");
            // The quit payload is account 1001 then room 7, each a little-endian u32 read with
            // BitConverter; SC_DEL_PALYER for the role then brings back the hall and a room id of
            // 0.
            byte[] quit = run.WaitSent(PROTOCOL.CS_QUIT_ROOM, 1)[0];
            Assert.Equal(new uint[] { 1001, 7 }, new[] { BitConverter.ToUInt32(quit, 0), BitConverter.ToUInt32(quit, 4) });
            run.WaitUntil(() => Application.loadedLevelName == "Hall" && run.Find("HallUI(Clone)") != null, 10f, "the hall");
            Assert.Equal(0u, CharacterManager.Instance().GetMaster().GetMasterCurRoomID());
        }
    }

    // Play again asks for the room back while stamina lasts; without stamina it offers stamina for gold
    // (CS_BUY_ENERGY), sends to the gold exchange when gold is short, and a refusal quits the room.
    [Fact]
    public void PlayAgainNeedsStaminaAndOffersToBuyItForGold()
    {
        using (GameRun run = new GameRun(GameRaceTests.Single))
        {
            GameRaceTests.StartSingle(run);
            // Stamina 0 before the results, so Play again must offer to buy it.
            run.Server.Send("SC_PHYSICAL_POWER u32:0 u8:0 i16:0");
            // Score 300 under a best of 900: no high-score mark, and the history shows 900.
            Settle(run, "u32:1001 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0", 300, 10, 5, 900);
            run.WaitFor(Single + "ScoreText");
            Assert.Null(run.Find(Single + "HistroyHighScoreMark"));
            Assert.Equal("900", Label(run, Single + "HistoryScoreText"));

            run.Do("click " + Single + "PlayAgain");
            Assert.Equal("Out of stamina. Refill it for 10 gold?", Label(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click MessageBoxUI2(Clone)/Camera/Anchor/Panel/okButton");
            Assert.Equal(1001u, BitConverter.ToUInt32(run.WaitSent(PROTOCOL.CS_BUY_ENERGY, 1)[0], 0));

            // Gold drops to 5, below the 10-gold price, so the second OK shows string 115 instead
            // of sending a second CS_BUY_ENERGY.
            run.Server.Send("SC_UPDATE_GOLD u32:5");
            run.Do("wait 0.3", "click " + Single + "PlayAgain", "click MessageBoxUI2(Clone)/Camera/Anchor/Panel/okButton");
            Assert.Equal(StringManager.Instance().Get(115), Label(run, "MessageBoxUI1(Clone)/Camera/Anchor/Panel/Message1"));
            Assert.Single(run.WaitSent(PROTOCOL.CS_BUY_ENERGY, 1));

            // Refusing the offer quits the room, and no room request is sent.
            run.Do("click " + Single + "PlayAgain", "click MessageBoxUI2(Clone)/Camera/Anchor/Panel/noButton");
            run.WaitSent(PROTOCOL.CS_QUIT_ROOM, 1);
            Assert.Empty(run.Sent(PROTOCOL.CS_COMEBACK_ROOM));

            // With 3 stamina, Play again sends CS_COMEBACK_ROOM (account, room 7) at once and the
            // screen closes within 1.2 s.
            run.Server.Send("SC_PHYSICAL_POWER u32:0 u8:3 i16:0");
            run.Do("wait 0.3", "click " + Single + "PlayAgain");
            byte[] again = run.WaitSent(PROTOCOL.CS_COMEBACK_ROOM, 1)[0];
            Assert.Equal(new uint[] { 1001, 7 }, new[] { BitConverter.ToUInt32(again, 0), BitConverter.ToUInt32(again, 4) });
            run.Do("wait 1.2");
            Assert.Null(run.Find("GameStatisticsSingle(Clone)"));
        }
    }

    // A race's results rank the players, then the card screen lets one flip as many cards as the server granted,
    // shows the rest and the others' cards, and asks for the reward and the room back.
    [Fact]
    public void RaceResultsRankThePlayersAndTheCardFlipGivesTheGrantedCards()
    {
        using (GameRun run = new GameRun(GameRaceTests.Race))
        {
            GameRaceTests.StartRace(run);
            // Three card entries, two of them for the role with 120 and 80, so the role may turn
            // two cards.
            run.Server.Send("SC_CARDREWARD_INFO i16:3 u32:1001 u32:0 u32:120 u32:0 u32:1001 u32:1 u32:80 u32:0 u32:500 u32:2 u32:6 u32:0");
            // Rank order 500, the role, 2000001, empty: the role is second, so it loses and no
            // fourth head is shown.
            Settle(run, "u32:500 u32:0 u32:1001 u32:0 u32:2000001 u32:0 u32:0 u32:0", 900, 45, 30, 0);
            Sim(run, 5f, () => run.Find(Race + "Score") != null);
            Assert.Equal(new[] { "robot", "player1", "rival" }, new[] { 1, 2, 3 }.Select(i => Label(run, Race + "Player" + i + "/PlayerName")));
            Assert.Equal("YX-2nd-1", run.Get<UISprite>(Race + "Player2/Rank").spriteName);
            Assert.Null(run.Find(Race + "Player4"));
            Assert.NotNull(run.Find(Race + "Result/Lose"));
            Assert.Null(run.Find(Race + "Result/Win"));
            Assert.Equal(new[] { "900", "+45", "+30" }, new[] { "Score", "Gold/GoldNum", "Exp/ExpNum" }.Select(p => Label(run, Race + p)));
            Assert.Null(run.Find(Race + "Gold/FirstWinText"));

            // The card screen replaces the results within 6 s.
            Sim(run, 6f, () => run.Find("Card(Clone)/mCard1/Back1") != null);
            Assert.Null(run.Find("GameStatistics(Clone)/m_mainObj"));
            // Three clicks for two granted cards: cards 2 and 5 take the role's rewards in click
            // order, and the click on card 1 gets nothing.
            run.Do("click Card(Clone)/mCard2/Back1", "click Card(Clone)/mCard5/Back1", "click Card(Clone)/mCard1/Back1");
            Sim(run, 3f);
            Assert.Equal(new[] { "x120", "x80" }, new[] { 2, 5 }.Select(i => Label(run, "Card(Clone)/mCard" + i + "/Back2/Name")));
            Assert.Equal("jbi", run.Get<UISprite>("Card(Clone)/mCard2/Back2/Icon").spriteName);
            Assert.NotNull(run.Find("Card(Clone)/mCard2/Get"));
            Assert.Equal("robot", Label(run, "Card(Clone)/mPlayer1/name"));
            Assert.Equal("YX-1st-1", run.Get<UISprite>("Card(Clone)/mPlayer1/Rank").spriteName);
            // Nothing is claimed while cards are still being turned.
            Assert.Empty(run.Sent(PROTOCOL.CS_RECEIVE_CARDREWARD));

            // After the flip time the other cards turn too; card 1 shows its face but no Get mark,
            // leaving Get on cards 2 and 5.
            Sim(run, 6f, () => run.Find("Card(Clone)/mCard1/Back2") != null);
            Assert.Null(run.Find("Card(Clone)/mCard1/Get"));
            Assert.Equal(new[] { 2, 5 }, Enumerable.Range(1, 6).Where(i => run.Find("Card(Clone)/mCard" + i + "/Get") != null));
            Assert.Equal(1001u, BitConverter.ToUInt32(run.WaitSent(PROTOCOL.CS_RECEIVE_CARDREWARD, 1)[0], 0));
            // The card screen then claims the reward and asks for the room back, room 7 sitting at
            // byte 4.
            Assert.Equal(7u, BitConverter.ToUInt32(run.WaitSent(PROTOCOL.CS_COMEBACK_ROOM, 1).Single(), 4));
            Sim(run, 2f, () => run.Find("Card(Clone)") == null);
        }
    }

    // The winner's results: the win mark and the first-win bonuses; OK closes them before the countdown.
    [Fact]
    public void TheWinnersResultsShowTheFirstWinBonusesAndOkClosesThem()
    {
        using (GameRun run = new GameRun(GameRaceTests.Race))
        {
            GameRaceTests.StartRace(run);
            run.Server.Send("SC_CARDREWARD_INFO i16:1 u32:1001 u32:0 u32:50 u32:0");
            // Role first, with first-win gold 20 and exp 15.
            Settle(run, "u32:1001 u32:0 u32:500 u32:0 u32:0 u32:0 u32:0 u32:0", 1500, 80, 40, 0, 20, 15);
            Sim(run, 5f, () => run.Find(Race + "Score") != null);
            Assert.NotNull(run.Find(Race + "Result/Win"));
            Assert.Null(run.Find(Race + "Result/Lose"));
            Assert.Equal(new[] { "20", "15" }, new[] { "Gold/FirstWinText", "Exp/FirstWinText" }.Select(p => Label(run, Race + p)));
            Assert.Null(run.Find(Race + "Exp/Extra"));
            Assert.Equal(new[] { "player1", "robot" }, new[] { 1, 2 }.Select(i => Label(run, Race + "Player" + i + "/PlayerName")));

            // OK closes the results at once and shows the cards without waiting for the countdown.
            run.Do("click " + Race + "OK");
            Assert.Null(run.Find("GameStatistics(Clone)/m_mainObj"));
            Assert.NotNull(run.Find("Card(Clone)/mCard1/Back1"));
        }
    }
}

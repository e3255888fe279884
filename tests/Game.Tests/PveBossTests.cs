using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J34: the PVE boss fight from the stage's start to the result screen.
public class PveBossTests
{
    // The start (room 77, roads 1100, 1101, 1104, 1101, each with a cannon), the fire buff, the boss's ink coming back
    // on the player, the result (38.5 s, 5 stars, won, 300 gold, new record, 3 stars before) and leaving to the hall.
    const string BossScript = PveStageTests.StageScript +
        "on CS_START_CHECKPOINT_GAME send SC_ENTER_ROOM u8:8 u32:77 u8:0 u32:100 u32:100 u8:0 u32:1100 u32:0 u32:0 u32:0 u32:0 u32:0 u32:0\n" +
        "on CS_ENTER_ROOM send SC_SEND_MAP i16:3 u32:1101 u32:85 u32:1104 u32:86 u32:1101 u32:87 send SC_LOAD_GAME_SCENE i16:1 u32:1001 u8:0 u8:0\n" +
        "on CS_LODING_READY send SC_GAME_START_PVE u32:0 u16:1 u32:1\n" +
        "on CS_SINGLE_MAP send SC_SEND_MAP i16:3 u32:1104 u32:85 u32:1101 u32:86 u32:1104 u32:87\n" +
        "on CS_USE_ITEM send SC_USE_ITEM u32:1001 u32:66 u32:1001 u8:0 u32:0\n" +
        "on CS_GAME_OVER_PVE send SC_CHECK_POINT_UPDATE u16:1 u8:2 u8:5 u8:1 send SC_GAME_RESULT_PVE u32:38500 u8:5 u8:1 u16:1 u32:1 u32:300 u8:1 u8:3 u32:0\n" +
        "on CS_QUIT_ROOM send SC_DEL_PALYER u32:1001\n";

    const string Ui = "PVEGameUI(Clone)/mPveInfo/";

    // The boss script with plain roads (the start road's: no item box to pick a cannon from, no monster to crash into).
    static string PlainRoads(string script)
    {
        // Both SC_SEND_MAP answers are rewritten, the room's and CS_SINGLE_MAP's. The match is on
        // the exact text, so any change to either road list in BossScript leaves that list
        // unreplaced.
        return script.Replace("u32:1101 u32:85 u32:1104 u32:86 u32:1101 u32:87", "u32:1100 u32:0 u32:1100 u32:0 u32:1100 u32:0")
            .Replace("u32:1104 u32:85 u32:1101 u32:86 u32:1104 u32:87", "u32:1100 u32:0 u32:1100 u32:0 u32:1100 u32:0");
    }

    // From the hall to the fight: stage 1 with the buffs clicked, started, until the boss fight runs.
    static void StartStage(GameRun run, params int[] buffs)
    {
        PveStageTests.OpenStageInfo(run);
        foreach (int buff in buffs)
            run.Do("click StageInfo(Clone)/mBuffList/Buff" + buff + "/mBack");
        run.Do("click StageInfo(Clone)/mBtnStart");
        // The confirm box only comes up when buffs were chosen, so with none there is nothing to
        // click.
        if (buffs.Length > 0)
            run.Do("click MessageBoxUI2(Clone)/Camera/Anchor/Panel/okButton");
        // Instance() may still be null while the scene loads, so it is checked before the state is
        // read.
        run.WaitUntil(() => Application.loadedLevelName == "PVEGame" && BaseStateManager.Instance() != null
            && BaseStateManager.Instance().m_GameState == GameState.GAMING, 20f, "the boss fight");
    }

    static string Text(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    static PVEBossController Boss()
    {
        return UnityEngine.Object.FindObjectOfType(typeof(PVEBossController)) as PVEBossController;
    }

    [Fact]
    public void TheStagesStartLeadsToTheBossWhoseLifeTheCannonTakesAndTheWinScreenShowsTheResult()
    {
        using (GameRun run = new GameRun(BossScript))
        {
            StartStage(run, 1);

            Assert.Equal(new byte[] { 0xe9, 0x03, 0, 0, 1, 0, 1, 0, 0, 0 }, run.WaitSent(PROTOCOL.CS_START_CHECKPOINT_GAME, 1).Single());
            Assert.Equal(new byte[] { 0xe9, 0x03, 0, 0, 77, 0, 0, 0 }, run.WaitSent(PROTOCOL.CS_LODING_READY, 1).Single());
            Assert.Equal("3000", Text(run, Ui + "BossLifeText"));
            Assert.Equal(0.999f, run.Get<UISlider>(Ui + "ProgressBar").value);
            Assert.Equal("Boss-Ogre", run.Get<UISprite>(Ui + "ProgressBar/Bossicon").spriteName);
            Assert.Equal("Buff-Fire", run.Get<UISprite>(Ui + "Buff1/Icon").spriteName);
            Assert.Null(run.Find(Ui + "Buff2"));
            Assert.EndsWith("/120", Text(run, Ui + "Time"));
            Assert.NotNull(run.Find("PVEBoss(Clone)/Skin/Boss-Ogre(Clone)"));

            // the fire cannon: 100 + 50 damage a hit, and 20 more with the fire buff
            run.Do("key P");
            // The boss's life drops below the 3000 of SC_CP_CONFIG only once the first cannon hit
            // lands.
            run.WaitUntil(() => Boss().m_BossLife < 3000, 5f, "a hit");
            Assert.Equal("-170", Text(run, "PVEBoss(Clone)/Skin/BossHit/Damage1/m_NormalHit"));
            Assert.Equal(Boss().m_BossLife.ToString(), Text(run, Ui + "BossLifeText"));
            Assert.True(run.Get<UISlider>(Ui + "ProgressBar").value < 1f);
            Assert.Equal("item_8", run.Get<UISprite>("PVEGameUI(Clone)/mProgress/ItemProgress0/mIcon").spriteName);
            Assert.NotNull(run.Find("PVEGameUI(Clone)/mNoticeObj/Tips/Fire"));
            // a damage label hides when its tween ends and a later hit shows it again
            GameObject damage = run.Find("PVEBoss(Clone)/Skin/BossHit/Damage1");
            run.WaitUntil(() => !damage.activeSelf, 5f, "the label's tween end");
            run.WaitUntil(() => damage.activeSelf, 15f, "a later hit's label");

            byte[] over = run.WaitSent(PROTOCOL.CS_GAME_OVER_PVE, 1, 15f).Single();
            Assert.Equal(new byte[] { 0xe9, 0x03, 0, 0, 77, 0, 0, 0 }, over.Take(8).ToArray());
            // From offset 8 the run's time in milliseconds is only bounded loosely, because the
            // number of hits decides when the boss falls.
            Assert.InRange(BitConverter.ToUInt32(over, 8), 1000u, 15000u);
            // Byte 12 is the outcome: 1 for this win, 0 for the crash below.
            Assert.Equal(1, over[12]);
            Assert.True(Boss().m_BossLife <= 0);
            // Damage labels are reused once their tween ends. 3000 life at 170 a hit takes more
            // than 3000 / 170 = 17 hits, yet fewer labels exist.
            Assert.True(damage.transform.parent.childCount < 3000 / 170, "fewer labels than hits");

            run.WaitFor("Win(Clone)/mStarInfo", 10f);
            run.Do("wait 1");
            Assert.Null(run.Find("PVEGameUI(Clone)"));
            Assert.NotNull(run.Find("Win(Clone)/mWin"));
            Assert.Null(run.Find("Win(Clone)/mLose"));
            Assert.NotNull(run.Find("Win(Clone)/mNewRecord"));
            Assert.Equal("38.5s", Text(run, "Win(Clone)/mTimeText"));
            Assert.Equal("300", Text(run, "Win(Clone)/mGoldText"));
            Assert.NotNull(run.Find("Win(Clone)/mStarInfo/Star5/FullStar"));
            // Stage 1 had 3 stars before, so only stars 4 and 5 are marked new.
            Assert.Null(run.Find("Win(Clone)/mStarInfo/Star3/NewStar"));
            Assert.NotNull(run.Find("Win(Clone)/mStarInfo/Star4/NewStar"));
            Assert.Equal(5, StageMgr.Instance().GetStageDataByStageID(1).nStageStars);

            // the next stage: out of the room, to the hall's stage list, which asks for stage 2
            run.Do("click Win(Clone)/mBtnNext");
            // The first CS_CHECKPOINT_INFO came from opening stage 1, so a second one means the
            // next stage was asked for.
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_CHECKPOINT_INFO).Length == 2, 10f, "the next stage's info");
            Assert.Equal(new byte[] { 0xe9, 0x03, 0, 0, 77, 0, 0, 0 }, run.WaitSent(PROTOCOL.CS_QUIT_ROOM, 1).Single());
            Assert.Equal("Hall", Application.loadedLevelName);
            Assert.Equal(new byte[] { 0xe9, 0x03, 0, 0, 2, 0 }, run.WaitSent(PROTOCOL.CS_CHECKPOINT_INFO, 2)[1]);
        }
    }

    [Fact]
    public void TheBossesInkCoversTheScreenAndACrashLosesTheStage()
    {
        // The result becomes a loss: 120000 ms, no stars, not won, no gold, and 3000 boss life,
        // which the lose screen shows. Since PlainRoads ran first, the CS_SINGLE_MAP answer gets
        // the 1104 road back in front.
        using (GameRun run = new GameRun(PlainRoads(BossScript).Replace("u32:38500 u8:5 u8:1 u16:1 u32:1 u32:300 u8:1 u8:3 u32:0", "u32:120000 u8:0 u8:0 u16:1 u32:0 u32:0 u8:0 u8:3 u32:3000")
            .Replace("on CS_SINGLE_MAP send SC_SEND_MAP i16:3 u32:1100 u32:0 u32:1100 u32:0 u32:1100 u32:0", "on CS_SINGLE_MAP send SC_SEND_MAP i16:3 u32:1104 u32:0 u32:1100 u32:0 u32:1100 u32:0")))
        {
            StartStage(run);
            const string ink = "PVEGameUI(Clone)/Camera/AnimPanel/CenterAnchor/zhanyu";
            Assert.Null(run.Find(ink));

            // 15 s after the start the boss throws its item (the Ink Cloud, shown counting down), 2 s later it lands
            GameRaceTests.Sim(run, 3f);
            // Three seconds in, the skill bar already shows the item the boss will throw.
            Assert.Equal("item_66", run.Get<UISprite>(Ui + "ProgressBarBossSkill/Background").spriteName);
            // 3 + 14.5 = 17.5 s passes the 15 s throw and the 2 s it takes to land.
            GameRaceTests.Sim(run, 14.5f);
            // Offset 8 of CS_USE_ITEM is the item, 66, the one SC_CP_CONFIG gives the boss.
            Assert.Equal(66u, BitConverter.ToUInt32(run.WaitSent(PROTOCOL.CS_USE_ITEM, 1).Single(), 8));
            run.WaitFor(ink);

            // into the left lane, where the 1104 road that the server sends later has its barrier: the player crashes and the stage is lost
            run.Do("swipe left");
            GameRaceTests.Sim(run, 12f);
            byte[] over = run.WaitSent(PROTOCOL.CS_GAME_OVER_PVE, 1).Single();
            // A lost stage reports the full 120 s limit, not the time actually played before the
            // crash.
            Assert.Equal(120000u, BitConverter.ToUInt32(over, 8));
            Assert.Equal(0, over[12]);
            Assert.Equal(GameState.PVECRASH, BaseStateManager.Instance().m_GameState);

            run.WaitFor("Win(Clone)/mLose", 10f);
            Assert.Null(run.Find("Win(Clone)/mWin"));
            Assert.Null(run.Find("Win(Clone)/mBtnNext"));
            Assert.Equal("3000", Text(run, "Win(Clone)/mBloodText"));
        }
    }

    [Fact]
    public void ASilencedBossThrowsNothingAndTheTimeLimitStopsTheFight()
    {
        // The start answer's last value becomes 16, matching buff 5 chosen below. The icon check
        // shows buff 5 as the silence.
        using (GameRun run = new GameRun(PlainRoads(BossScript).Replace("SC_GAME_START_PVE u32:0 u16:1 u32:1", "SC_GAME_START_PVE u32:0 u16:1 u32:16")))
        {
            StartStage(run, 5);
            Assert.Equal("Buff-Silence", run.Get<UISprite>(Ui + "Buff1/Icon").spriteName);
            // Twenty seconds passes the 15 s throw and its 2 s flight, so an unsilenced boss would
            // have sent CS_USE_ITEM by now.
            GameRaceTests.Sim(run, 20f);
            run.Do("wait 0.5");
            Assert.Empty(run.Sent(PROTOCOL.CS_USE_ITEM));
            Assert.Null(run.Find(Ui + "ProgressBarBossSkill"));

            // 120 s: the time is out, the cannon no longer fires
            for (int i = 0; i < 20; i++)
            {
                // Twenty steps of 5 s add 100 s to the 20 s above, which reaches the 120 s limit.
                GameRaceTests.Sim(run, 5f);
                run.Do("wait 0.1");
            }
            Assert.Equal(GameState.PVETIMEOUT, BaseStateManager.Instance().m_GameState);
            Assert.Equal("120/120", Text(run, Ui + "Time"));
            run.Do("key P", "wait 1");
            // The life is still the full 3000 from SC_CP_CONFIG.
            Assert.Equal(3000, Boss().m_BossLife);
        }
    }
}

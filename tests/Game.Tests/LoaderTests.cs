/*
 * Loads the game's data files through their managers and checks the results. Calling each
 * manager's Instance() triggers its load, as first use does, then the tests read back sample
 * records, load a fog file with a broken record, format a string and run the chat filter. Each
 * test runs in its own GameRun, whose log is searched for errors.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The data files (src/StreamingAssets) read through the managers that load them, as the game does on first use.
public class LoaderTests
{
    [Fact]
    public void EveryDataFileIsReadWithoutAnErrorAndItsRecordsLandWhereTheCodeReadsThem()
    {
        using (GameRun run = new GameRun())
        {
            // These calls are made only to trigger loading; their results are discarded.
            ItemTemplateMgr.Instance();
            SkillManager.Instance();
            RandomRewardMgr.Instance();
            ShopManager.Instance();
            TaskMgr.Instance();
            StageMgr.Instance();
            FriendMgr.Instance();
            EquipmentUpgradeMgr.Instance();
            RoadManager.Instance();
            RoadLoaderManager.Instance();
            EffectConfigLoader.Instance();
            GuideManager.Instance();
            GameInfoCfgMgr.Instance();
            ChatManager.Instance();
            // The road and effect configs finish after the call returns, so both flags are awaited
            // for up to 10 s before the log is checked.
            run.WaitUntil(() => RoadLoaderManager.Instance().GetIsInitialized() && EffectConfigLoader.Instance().GetIsInitialized(), 10f, "the road and effect configs");

            // Any log text containing Error fails the test, so every file must load without one.
            Assert.DoesNotContain("Error", run.Log.ToString());
            Assert.Equal("Rewind Orb", ItemTemplateMgr.Instance().GetItemData(1).GetItemName());
            Assert.Equal("Exponential", SceneManager.Instance().GetFogConfig(2).fogMode);
            SkillConfig skill = SkillManager.Instance().GetConfig(2);
            Assert.Equal(5000u, skill.cfg_NeedGold);
            Assert.Equal(3, skill.cfg_Value);
            Assert.Equal(10, StageMgr.Instance().GetStageBuffData(POINT_BUFF.POINT_BUFF_FIRATT).nBuffPrice);
            // The lookup fills the three ref values for an intimacy of 150; colour is not checked.
            string title = null, colour = null;
            uint max = 0;
            FriendMgr.Instance().GetFriendIntimateNameColourMaxValue(150, ref title, ref colour, ref max);
            Assert.Equal("Friend", title);
            Assert.Equal(500u, max);
        }
    }

    [Fact]
    public void AFogRecordMissingAFieldIsSkippedWithItsErrorAndTheOthersAreRead()
    {
        // boot: false lets the test edit FogConfig.xml before the game reads it.
        using (GameRun run = new GameRun(boot: false))
        {
            string path = Utility.GetFilePath("FogConfig.xml");
            string saved = File.ReadAllText(path);
            try
            {
                // Removes record 2's FogSwitch element. The pattern includes a newline and four
                // spaces; if the file's whitespace differs, nothing is replaced and the error
                // assertion fails.
                File.WriteAllText(path, saved.Replace("<ID>2</ID>\n    <FogSwitch>True</FogSwitch>", "<ID>2</ID>"));
                run.Boot();
                run.Do("wait 0.2");

                Assert.Contains("FogConfig.xml has error!", run.Log.ToString());
                // Record 2 no longer yields the Exponential mode the first test reads, while
                // record 1 still loads, so only the broken record is dropped.
                Assert.Equal("Linear", SceneManager.Instance().GetFogConfig(2).fogMode);
                Assert.True(SceneManager.Instance().GetFogConfig(1).fogSwitch);
            }
            finally
            {
                // Restoring in finally keeps the real file for later tests even when an assertion
                // fails.
                File.WriteAllText(path, saved);
            }
        }
    }

    [Fact]
    public void StringsTakeTheArgumentsTheirCallersFill()
    {
        using (GameRun run = new GameRun())
        {
            // string.Format throws if the text names an argument index beyond the five given, and
            // the brace check catches any brace left in the result.
            string formatted = string.Format(StringManager.Instance().Get((int)LanguageId.SkillManagerFormat5), 1, 2, 3, 4, 5);
            Assert.DoesNotContain("{", formatted);
        }
    }

    [Fact]
    public void TheForbiddenWordsAreMaskedWhateverTheirCase()
    {
        using (GameRun run = new GameRun())
        {
            string message = "you BadWord you";
            ChatManager.Instance().MsgFilter(ref message);

            // Matching ignores case: BadWord is masked by seven asterisks, one per letter, and
            // HasForbiddenWord finds the lower-case form.
            Assert.Equal("you ******* you", message);
            Assert.True(ChatManager.Instance().HasForbiddenWord("a badword"));
            Assert.False(ChatManager.Instance().HasForbiddenWord("a fine word"));
        }
    }
}

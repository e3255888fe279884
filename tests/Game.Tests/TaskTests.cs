/*
 * Drives the quest screen against a scripted server and checks its labels, sprites and the
 * payloads it sends. Each test logs in to the hall, pushes or scripts the task messages, and waits
 * until TaskMgr, PayMgr or the master's diamond balance holds the data before clicking the hall's
 * task button. Claim, cheat and reset clicks are checked by decoding the sent payload into
 * unsigned ints. The third test closes and reopens the screen to see tasks that arrived while it
 * was open.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J19: the quest screen (TaskUIModel, TaskItem, TaskMgr): tasks from the server, claim, cheat-complete, reset.
public class TaskTests
{
    // runs/J19-tasks.reply: four random tasks (101 done), the day's progress 2/6; a claim gives 106, the cheat finishes 102.
    const string Tasks = GameRun.LoginScript +
        "on CS_APPLY_TASK send SC_TASK_RANDOM i16:4 u32:101 u8:1 u32:20 u8:2 u32:102 u8:0 u32:5 u8:2 u32:104 u8:0 u32:3 u8:4 u32:107 u8:0 u32:0 u8:16 send SC_TASK_RANDOM_PROGRESS u8:2 u8:6 send SC_TASK_RESET_COUNT i16:0\n" +
        "on CS_TASK_REWARD send SC_TASK_REWARD_OK u32:101 u8:2 u32:106 u32:0 u8:3\n" +
        "on CS_TASK_CHEAT send SC_TASK_RANDOM_UPDATE u32:102 u8:1 u32:20\n";

    const string Quest = "Quest(Clone)/";
    /// <summary>
    /// MessageBoxUI1 is the box that offers a top-up. MessageBoxUI2 is the box that confirms a
    /// diamond spend and also has a noButton.
    /// </summary>
    const string Ok1 = "MessageBoxUI1(Clone)/Camera/Anchor/Panel/okButton";
    const string Ok2 = "MessageBoxUI2(Clone)/Camera/Anchor/Panel/okButton";

    static string Text(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    /// <summary>
    /// Reads the payload as consecutive 4-byte unsigned values. Any bytes past the last multiple of
    /// 4 are dropped, so an 8-byte claim gives two values, such as account 1001 and task 101.
    /// </summary>
    static uint[] Uints(byte[] payload)
    {
        return Enumerable.Range(0, payload.Length / 4).Select(i => BitConverter.ToUInt32(payload, i * 4)).ToArray();
    }

    [Fact]
    public void TheHallsTaskButtonShowsTheRandomTasksAndClaimAndCheatSendTheirMessages()
    {
        using (GameRun run = new GameRun(Tasks))
        {
            run.LoginToHall();
            // Waits for both the four tasks and the daily maximum of 6 from the CS_APPLY_TASK
            // reply before opening the screen.
            run.WaitUntil(() => TaskMgr.Instance().GetRandomTaskData().Count == 4 && TaskMgr.Instance().mRandomTaskMaxCount == 6, 5f, "the tasks");
            run.Do("click HallUI(Clone)/ButtonTask");

            Assert.Equal("2/6", Text(run, Quest + "mNotCompleted/ProgressText0"));
            Assert.Equal("Jump 20 times  [00ff00](20/20)[-]", Text(run, Quest + "Task0/mTaskDesc"));
            Assert.Equal("lingqujiangli", run.Get<UISprite>(Quest + "Task0/mUSBtnGO").spriteName);
            Assert.Equal("131", Text(run, Quest + "Task0/mAward2UL"));   // level 5, reward 2: (5*10 + 5*3*2.5) * 1.5 gold
            Assert.Equal("87", Text(run, Quest + "Task0/mExpUL"));
            Assert.Equal("zuobi", run.Get<UISprite>(Quest + "Task1/mUSBtnGO").spriteName);
            Assert.Equal("Diamond", run.Get<UISprite>(Quest + "Task3/mAward2Img").spriteName);   // a hard task pays diamonds
            Assert.Equal("4", Text(run, Quest + "Task3/mAward2UL"));

            // Claiming task 101 sends account and task id. The scripted SC_TASK_REWARD_OK names
            // task 106, whose description then replaces slot 0.
            run.Do("click " + Quest + "Task0/mBtnGo");
            Assert.Equal(new uint[] { 1001, 101 }, Uints(run.WaitSent(PROTOCOL.CS_TASK_REWARD, 1).Single()));
            run.WaitUntil(() => Text(run, Quest + "Task0/mTaskDesc").StartsWith("Use 5 items"), 5f, "task 106");

            // Task 102 shows the cheat button. After confirmation it sends CS_TASK_CHEAT, and the
            // scripted SC_TASK_RANDOM_UPDATE marks the slot complete.
            run.Do("click " + Quest + "Task1/mBtnGo");
            Assert.Equal("Spend 5 diamonds to finish this task now?", Text(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click " + Ok2);
            Assert.Equal(new uint[] { 1001, 102 }, Uints(run.WaitSent(PROTOCOL.CS_TASK_CHEAT, 1).Single()));
            run.WaitUntil(() => run.Get<UISprite>(Quest + "Task1/mCompleteImg").spriteName == "daocheng", 5f, "task 102 done");
        }
    }

    [Fact]
    public void CheatAndResetAskForDiamondsAndTooFewOpenTheTopUpInstead()
    {
        using (GameRun run = new GameRun(GameRun.LoginScript))
        {
            run.LoginToHall();
            run.Server.Send("SC_TASK_RANDOM i16:1 u32:102 u8:0 u32:5 u8:2");
            SetRmb(run, 4);
            // Also waits for the five diamond packs, since the top-up path below opens PayUI.
            run.WaitUntil(() => TaskMgr.Instance().GetRandomTaskData().Count == 1 && PayMgr.Instance().GetPayInfo().Count == 5, 5f, "the task and the diamond packs");
            run.Do("click HallUI(Clone)/ButtonTask");

            // Cheat-completing costs cfg_Cheat = 5 diamonds: with 4 the box offers the top-up; with 5 it asks.
            run.Do("click " + Quest + "Task1/mBtnGo");
            Assert.Equal("Not enough diamonds. Top up now?", Text(run, "MessageBoxUI1(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click " + Ok1);
            // Accepting the top-up offer opens PayUI rather than sending anything.
            Assert.NotNull(run.Find("PayUI"));
            SetRmb(run, 5);
            run.Do("click " + Quest + "Task1/mBtnGo");
            Assert.Equal("Spend 5 diamonds to finish this task now?", Text(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
            // Declining sends nothing, which the empty CS_TASK_CHEAT check at the end relies on.
            run.Do("click MessageBoxUI2(Clone)/Camera/Anchor/Panel/noButton");

            // All done after two resets: the next costs cfg_ResetRand 10 x (2 + 1) = 30.
            run.Server.Send("SC_TASK_RESET_COUNT i16:2");
            // The total reward message brings up the all-completed panel with the reset button and
            // the gold and exp gains.
            run.Server.Send("SC_TASK_TOTAL_REWARD u32:1500 u32:600 u32:10");
            run.WaitFor(Quest + "mAllCompleted/Button", 5f);
            Assert.Equal("+1500", Text(run, Quest + "mAllCompleted/GoldText"));
            Assert.Equal("+600", Text(run, Quest + "mAllCompleted/ExpText"));
            SetRmb(run, 30);
            run.Do("click " + Quest + "mAllCompleted/Button");
            Assert.Equal("Spend 30 diamonds to reset the random tasks?", Text(run, "MessageBoxUI2(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click " + Ok2);
            // The reset request carries only the account.
            Assert.Equal(new uint[] { 1001 }, Uints(run.WaitSent(PROTOCOL.CS_TASK_RESET, 1).Single()));

            SetRmb(run, 29);
            run.Do("click " + Quest + "mAllCompleted/Button");
            Assert.Equal("Not enough diamonds. Top up now?", Text(run, "MessageBoxUI1(Clone)/Camera/Anchor/Panel/Message1"));
            run.Do("click " + Ok1, "wait 0.3");
            // Splitting the log on the marker gives one more piece than there are markers. Two
            // openings are expected: one from the cheat attempt with 4 diamonds and one from this
            // reset attempt with 29.
            Assert.Equal(2, run.Log.ToString().Split("-----OpenPayUI-----").Length - 1);
            // Still one reset, so the attempt with 29 diamonds sent none.
            Assert.Single(run.WaitSent(PROTOCOL.CS_TASK_RESET, 1));
            Assert.Empty(run.Sent(PROTOCOL.CS_TASK_CHEAT));
        }
    }

    /// <summary>
    /// Blocks until the master's balance shows the new value, so the next click is checked against
    /// it.
    /// </summary>
    static void SetRmb(GameRun run, uint rmb)
    {
        run.Server.Send("SC_UPDATE_RMB u32:" + rmb + " u32:0");
        run.WaitUntil(() => CharacterManager.Instance().GetMaster().GetMasterRmb() == rmb, 5f, rmb + " diamonds");
    }

    [Fact]
    public void TheMainTaskShowsItsConfiguredRewardAndTheSlotBeforeFewerThanFourRandomTasksSaysTheDaysCount()
    {
        using (GameRun run = new GameRun(GameRun.LoginScript))
        {
            run.LoginToHall();
            run.Server.Send("SC_TASK_MAIN u32:3 u8:1 u32:1");
            run.WaitUntil(() => TaskMgr.Instance().GetMainTaskData() != null, 5f, "main task");
            run.Do("click HallUI(Clone)/ButtonTask");

            Assert.Equal("Change your equipped skill", Text(run, Quest + "Task0/mTaskDesc"));
            Assert.Equal("150", Text(run, Quest + "Task0/mExpUL"));
            Assert.Equal("800", Text(run, Quest + "Task0/mAward2UL"));
            // With only the main task known, no second slot is built.
            Assert.Null(run.Find(Quest + "Task1"));
            run.Do("click " + Quest + "Task0/mBtnGo");
            Assert.Equal(new uint[] { 1001, 3 }, Uints(run.WaitSent(PROTOCOL.CS_TASK_REWARD, 1).Single()));

            // Two random tasks left of six: the first slot says so, the tasks follow it.
            run.Server.Send("SC_TASK_RANDOM_PROGRESS u8:4 u8:6");
            run.Server.Send("SC_TASK_RANDOM i16:2 u32:103 u8:0 u32:0 u8:0 u32:105 u8:0 u32:0 u8:1");
            run.WaitUntil(() => run.Find(Quest + "Task2") != null, 5f, "random tasks");
            // Closing and reopening rebuilds the list from the tasks now held.
            run.Do("click " + Quest + "mBtnClose", "click HallUI(Clone)/ButtonTask");
            Assert.Equal("Random tasks (max 6 a day)", Text(run, Quest + "Task0/mTaskMainDesc"));
            // The header slot that states the day's count has no go button.
            Assert.Null(run.Find(Quest + "Task0/mBtnGo"));
            Assert.StartsWith("Collect 300 gold", Text(run, Quest + "Task1/mTaskDesc"));
            Assert.StartsWith("Defeat 10 monsters", Text(run, Quest + "Task2/mTaskDesc"));
            Assert.Null(run.Find(Quest + "Task3"));
        }
    }
}

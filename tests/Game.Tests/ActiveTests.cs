/*
 * Drives the activity screen through GameRun against a scripted server. Each test logs in to the
 * hall and opens the screen with clicks. It then checks the labels, the packets the client sends
 * and how the client handles the server's replies. The News script makes the server answer the
 * login with one activity and a two-entry update log, so both list tabs have rows to show. The
 * gift-code steps type a code, read the bytes sent under CS_ACTIVATION_KEY, push a reply with
 * run.Server.Send, and check the reward popup or the refusal text.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// J11: the activities and the update log (ActiveUIModel), the gift code and its reward popup (ActiveCodeGift).
public class ActiveTests
{
    /// <summary>
    /// Sent in reply to CS_LOGIN. The activity text carries "@#", which the details label shows as
    /// a line break. SC_UPDATE_LOG starts with a count of 2 and then title/content pairs, which
    /// gives the two log entries the tests wait for.
    /// </summary>
    const string News = "on CS_LOGIN send SC_ACTIVE_INFO i16:1 u32:1 u8:0 u32:1398938400 u32:1399240800 str:\"Double gold weekend\" " +
        "str:\"Every race pays double gold.@#Log in to take part.\" i32:2 " +
        "send SC_UPDATE_LOG i16:2 str:\"Version 1.0.0\" str:\"The speed race is here.\" str:\"Version 0.9.0\" str:\"New outfits in the mall.\"\n";
    /// <summary>
    /// Pushed by hand once the code has gone out. It holds a success byte of 1 and a count of 2,
    /// then two records of three numbers each. The popup shows the second number of each record as
    /// the amount (800 and 30), so mGift3 must not exist.
    /// </summary>
    const string Redeem = "SC_ACTIVATION_KEY u8:1 i16:2 u32:0 u32:800 u32:0 u32:2 u32:30 u32:0";
    const string Code = "ActiveUI(Clone)/mCodeObj/";

    static string Text(GameRun run, string path)
    {
        return run.Get<UILabel>(path).text;
    }

    /// <summary>
    /// Reads the label under the named child of each row of the table, in list order. One call
    /// therefore gives the titles, or the contents, of every item shown.
    /// </summary>
    static string[] Items(GameRun run, string child)
    {
        return run.Find("ActiveUI(Clone)/m_UITable").transform.Cast<Transform>().Select(t => t.FindChild(child).GetComponent<UILabel>().text).ToArray();
    }

    [Fact]
    public void TheActivitiesAndTheLogAreListedAndAGiftCodeBringsItsRewards()
    {
        using (GameRun run = new GameRun(HallTests.Login() + News))
        {
            run.LoginToHall();
            // The log arrives after login on its own schedule. Waiting until UpdateLogMgr holds
            // both entries before opening the screen keeps the log tab from being built from an
            // empty list.
            run.WaitUntil(() => UpdateLogMgr.Instance().GetUpdateLogInfo().Count == 2, 10f, "the update log");

            run.Do("click HallUI(Clone)/ButtonActive", "click ActiveUI(Clone)/m_activeInfoBtn");
            Assert.Equal(new[] { "Double gold weekend" }, Items(run, "Title"));
            Assert.Equal("Details: Every race pays double gold.\nLog in to take part.", Items(run, "Content")[0]);
            Assert.Equal("2014-5-1 18:00 to 2014-5-5 06:00", Items(run, "Content_time")[0]);
            Assert.Equal("Who can join: Everyone", Items(run, "Content_object")[0]);
            run.Do("click ActiveUI(Clone)/m_CloseBtn");
            // Closing must remove the screen object, not merely hide it.
            Assert.Null(run.Find("ActiveUI(Clone)"));

            run.Do("click HallUI(Clone)/ButtonActive", "click ActiveUI(Clone)/m_updataInfoBtn");
            Assert.Equal(new[] { "Version 1.0.0", "Version 0.9.0" }, Items(run, "Title"));
            Assert.Equal("New outfits in the mall.", Items(run, "Content")[1]);

            run.Do("click ActiveUI(Clone)/m_CodeBtn");
            // Clicking OK with an empty input must send nothing.
            run.Do("click " + Code + "ButtonOK");
            Assert.Empty(run.Sent(PROTOCOL.CS_ACTIVATION_KEY));
            run.Do("type " + Code + "Input VIP2014", "click " + Code + "ButtonOK");
            run.WaitForPackage(PROTOCOL.CS_ACTIVATION_KEY);
            Assert.False(run.Get<UIButton>(Code + "ButtonOK").isEnabled);
            run.Server.Send(Redeem);
            run.WaitFor("ActiveCodeGift(Clone)");
            // The code goes out as its length in two bytes, low byte first (7 for VIP2014),
            // followed by its UTF-8 text.
            Assert.Equal("\u0007\0VIP2014", Encoding.UTF8.GetString(run.WaitSent(PROTOCOL.CS_ACTIVATION_KEY, 1).Single()));
            Assert.True(run.Get<UIButton>(Code + "ButtonOK").isEnabled);
            Assert.Equal("Gift code redeemed!", Text(run, Code + "SuccTips"));
            Assert.Equal("x800", Text(run, "ActiveCodeGift(Clone)/mGift1/mName"));
            Assert.Equal("jbi", run.Get<UISprite>("ActiveCodeGift(Clone)/mGift1/mIcon").spriteName);
            Assert.Equal("x30", Text(run, "ActiveCodeGift(Clone)/mGift2/mName"));
            Assert.Null(run.Find("ActiveCodeGift(Clone)/mGift3"));

            run.Do("click ActiveCodeGift(Clone)/mBtnOK");
            Assert.Null(run.Find("ActiveCodeGift(Clone)"));
        }
    }

    [Fact]
    public void ACodeOfOnlyColourSymbolsIsNotSentAndARejectedCodeShowsNoRewards()
    {
        using (GameRun run = new GameRun(HallTests.Login()))
        {
            run.LoginToHall();
            run.Do("click HallUI(Clone)/ButtonActive", "click ActiveUI(Clone)/m_CodeBtn");
            Assert.NotNull(run.Find(Code + "Input"));

            // An input of only colour tags is empty once the tags are stripped, so nothing is
            // sent. In the next step the tags around OLD1 are removed and a length of 4 goes out.
            run.Do("type " + Code + "Input [ff0000][-]", "click " + Code + "ButtonOK");
            Assert.Empty(run.Sent(PROTOCOL.CS_ACTIVATION_KEY));

            run.Do("type " + Code + "Input [ff0000]OLD1[-]", "click " + Code + "ButtonOK");
            Assert.Equal("\u0004\0OLD1", Encoding.UTF8.GetString(run.WaitSent(PROTOCOL.CS_ACTIVATION_KEY, 1).Single()));
            // Status 0 with no records: the panel shows the refusal text, OK is enabled again and
            // no popup opens.
            run.Server.Send("SC_ACTIVATION_KEY u8:0 i16:0");
            // The reply is handled on a later frame, so the test waits for the tips label to
            // change before reading it.
            run.WaitUntil(() => Text(run, Code + "SuccTips") != "", 10f, "the answer");
            Assert.Equal("Invalid gift code.", Text(run, Code + "SuccTips"));
            Assert.True(run.Get<UIButton>(Code + "ButtonOK").isEnabled);
            Assert.Null(run.Find("ActiveCodeGift(Clone)"));

            // Another tab hides the code panel; coming back clears it.
            run.Do("click ActiveUI(Clone)/m_activeInfoBtn");
            Assert.Null(run.Find(Code + "Input"));
            run.Do("click ActiveUI(Clone)/m_CodeBtn");
            Assert.Equal("", run.Get<UIInput>(Code + "Input").value);
            Assert.Equal("", Text(run, Code + "SuccTips"));
        }
    }

    [Fact]
    public void SwitchingTabsClearsTheOtherTabsItems()
    {
        using (GameRun run = new GameRun(HallTests.Login() + News))
        {
            run.LoginToHall();
            run.WaitUntil(() => UpdateLogMgr.Instance().GetUpdateLogInfo().Count == 2, 10f, "the update log");
            // Opening the activity tab and then the log tab checks that the activity row is
            // removed rather than left beside the two log rows.
            run.Do("click HallUI(Clone)/ButtonActive", "click ActiveUI(Clone)/m_activeInfoBtn", "click ActiveUI(Clone)/m_updataInfoBtn");
            Assert.Equal(new[] { "Version 1.0.0", "Version 0.9.0" }, Items(run, "Title"));
            run.Do("click ActiveUI(Clone)/m_activeInfoBtn");
            Assert.Equal(new[] { "Double gold weekend" }, Items(run, "Title"));
        }
    }
}

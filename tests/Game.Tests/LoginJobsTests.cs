/*
 * Covers the login screen's local checks, remember-me, the server's refusal codes, registration,
 * guest login, role creation and the socket heartbeat. Most tests start through OpenLogin, which
 * boots a GameRun with the intro skipped and the server's HTTP log captured. The script's http
 * lines answer account requests and its on-rules answer socket packets; when one packet needs
 * different answers over a test, the test sends them by hand. LoginPayload rebuilds the expected
 * CS_LOGIN bytes, so each step can be checked against what the client sent.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J2 log in (its path: LoginTests), J3 register, J4 guest, J5 create a role, J6 the connection.
public class LoginJobsTests
{
    const string UI = "LoginUI(Clone)/LoginModel/UILogin/";
    const string Reg = "LoginUI(Clone)/LoginModel/UIRegister/";
    const string Avatar = "LoginUI(Clone)/LoginModel/LoginUICamera/UIAvatar1/";
    /// <summary>
    /// The packet LoginScript sends second in reply to CS_LOGIN: the line starting "on CS_LOGIN" is
    /// split on " send ", and piece 2 is the text after the second send. Single throws unless
    /// exactly one such line exists.
    /// </summary>
    static readonly string HallRole = GameRun.LoginScript.Split('\n').Single(l => l.StartsWith("on CS_LOGIN")).Split(" send ")[2];

    // The login screen of a start after the intro was seen, the server's log kept.
    static GameRun OpenLogin(string script, string dataDir = null)
    {
        // Built without booting, so the server log can be replaced and the preference set first;
        // the log is swapped before Boot so requests from the very start are captured, and only
        // when there is a server.
        GameRun run = new GameRun(script, dataDir, false);
        if (run.Server != null)
            run.Server.Log = new StringWriter();
        PlayerPrefs.SetInt("ShowAnimationKey", 1);
        run.Boot();
        // After 0.2 s ButtonStart opens the login panel that the UI paths point into.
        run.Do("wait 0.2", "click LoginUI(Clone)/LoginModel/Panelback/ButtonStart");
        return run;
    }

    static string ServerLog(GameRun run)
    {
        // Reads the log under a lock on the writer itself, so a writer that takes the same lock
        // cannot interleave with the read.
        lock (run.Server.Log)
            return run.Server.Log.ToString();
    }

    static bool Shown(GameRun run, string path)
    {
        return run.Find(path) != null;
    }

    // CS_LOGIN's payload: account, platform id, role name, sex.
    static byte[] LoginPayload(string account, string name, byte sex)
    {
        // Each string is a 16-bit byte count followed by its UTF-8 bytes, then one sex byte; on a
        // little-endian machine LoginPayload("1004", "", 0) gives 04 00, "1004", 03 00, "101", 00
        // 00, 00, fourteen bytes in all.
        return new[] { account, "101", name }.SelectMany(s => BitConverter.GetBytes((short)Encoding.UTF8.GetByteCount(s)).Concat(Encoding.UTF8.GetBytes(s))).Concat(new[] { sex }).ToArray();
    }

    static void Login(GameRun run, string account, string password)
    {
        // Types both fields and presses the button in a single Do.
        run.Do("type " + UI + "InputAccount " + account, "type " + UI + "InputPassWord " + password, "click " + UI + "ButtonLogin");
    }

    [Fact]
    public void TooShortAnAccountOrAnEmptyOrLongPasswordShowsItsMarkAndSendsNothing()
    {
        using (GameRun run = OpenLogin(GameRun.LoginScript))
        {
            // Neither mark shows before any attempt.
            Assert.False(Shown(run, UI + "AccountErr") || Shown(run, UI + "PasswordErr"));

            // abc is too short: only AccountErr shows, and 3.1 s of engine time clears it, so each
            // mark is gone before the next attempt.
            Login(run, "abc", "secret1");
            Assert.True(Shown(run, UI + "AccountErr"));
            Assert.False(Shown(run, UI + "PasswordErr"));
            Engine.Run(3.1f, false);
            Assert.False(Shown(run, UI + "AccountErr"));

            // 21 characters is too long for the account.
            Login(run, new string('a', 21), "secret1");
            Assert.True(Shown(run, UI + "AccountErr"));
            Engine.Run(3.1f, false);

            // An empty password marks only PasswordErr.
            Login(run, "player1", "");
            Assert.True(Shown(run, UI + "PasswordErr"));
            Assert.False(Shown(run, UI + "AccountErr"));
            Engine.Run(3.1f, false);

            // 17 characters is too long for the password.
            Login(run, "player1", new string('p', 17));
            Assert.True(Shown(run, UI + "PasswordErr"));

            // No HTTP request in the server's log and no socket packet: every case stopped on the
            // client.
            run.Do("wait 0.5");
            Assert.DoesNotContain("http", ServerLog(run));
            Assert.Empty(run.Server.ReceivedSnapshot());
        }
    }

    [Fact]
    public void RememberMeFillsAccountAndPasswordOnTheNextStartAndWithoutItOnlyTheAccount()
    {
        string dataDir;
        using (GameRun run = OpenLogin(GameRun.LoginScript))
        {
            dataDir = run.DataDir;
            // Remember-me is turned on before a login that reaches the Hall.
            run.Do("click " + UI + "CheckboxPW");
            Login(run, "player1", "secret1");
            run.WaitUntil(() => Application.loadedLevelName == "Hall", 10f, "the hall");
        }
        // The second start reuses the first run's data directory with a null script and finds both
        // fields and the toggle restored.
        using (GameRun run = OpenLogin(null, dataDir))
        {
            Assert.Equal("player1", run.Get<UIInput>(UI + "InputAccount").value);
            Assert.Equal("secret1", run.Get<UIInput>(UI + "InputPassWord").value);
            Assert.True(run.Get<UIToggle>(UI + "CheckboxPW").value);

            // Remember-me is turned off and login is pressed with abc, an account that fails the
            // check.
            run.Do("click " + UI + "CheckboxPW", "type " + UI + "InputAccount abc", "click " + UI + "ButtonLogin");
        }
        using (GameRun run = OpenLogin(null, dataDir))
        {
            // Although abc never passed the check, the next start shows it, with the password
            // empty and the toggle off.
            Assert.Equal("abc", run.Get<UIInput>(UI + "InputAccount").value);
            Assert.Equal("", run.Get<UIInput>(UI + "InputPassWord").value);
            Assert.False(run.Get<UIToggle>(UI + "CheckboxPW").value);
        }
    }

    [Fact]
    public void TheServersRefusalsShowTheirMarksAndBoxesAndTheButtonsComeBack()
    {
        // HTTP result 4 for player2, a UID for player1, and socket code 6 on CS_LOGIN; no rule
        // matches the account nobody.
        string script = "http /Login/?account=player2 {\"res\":4}\nhttp /Login/?account=player1 {\"res\":0,\"UID\":\"1001\"}\non CS_LOGIN send SC_RETURN_INFO u8:6\n";
        using (GameRun run = OpenLogin(script))
        {
            Login(run, "player2", "wrong12");
            // Result 4 marks the password, and no CS_LOGIN is sent.
            run.WaitUntil(() => Shown(run, UI + "PasswordErr"), 5f, "PasswordErr");
            Assert.Empty(run.Sent(PROTOCOL.CS_LOGIN));
            Engine.Run(3.1f, false);

            // An account with no scripted HTTP answer ends in the network-error box; its OK button
            // brings ButtonLogin back.
            Login(run, "nobody", "secret1");
            run.WaitFor("MessageBoxUI1(Clone)", 5f);
            Assert.Equal("Network error. Please log in again.", run.Get<UILabel>("MessageBoxUI1(Clone)/Camera/Anchor/Panel/Message1").text);
            run.Do("click MessageBoxUI1(Clone)/Camera/Anchor/Panel/okButton", "wait 0.5");
            Assert.True(run.Get<UIButton>(UI + "ButtonLogin").isEnabled);

            // Code 6 after CS_LOGIN shows the frozen-account box, stays in the Login scene and
            // re-enables the button.
            Login(run, "player1", "secret1");
            run.WaitFor("MessageBoxUI1(Clone)", 5f);
            Assert.Equal("This account has been frozen.", run.Get<UILabel>("MessageBoxUI1(Clone)/Camera/Anchor/Panel/Message1").text);
            Assert.Equal("Login", Application.loadedLevelName);
            run.Do("wait 0.5");
            Assert.True(run.Get<UIButton>(UI + "ButtonLogin").isEnabled);

            // Code 3 arrives unprompted while the frozen box is still open, so a path lookup may
            // return the old box; the whole tree is searched for the new text instead.
            run.Server.Send("SC_RETURN_INFO u8:3");
            run.WaitUntil(() => run.Tree().Contains("Message1  UILabel \"The server is full. Please try again later.\""), 5f, "the server-full box");
        }
    }

    // J3
    [Fact]
    public void RegisteringWithEqualPasswordsLogsTheNewAccountInToTheAvatarScreen()
    {
        // Registration returns UID 1003, and code 1 on CS_LOGIN leads to the avatar screen.
        string script = "http /Reg/ {\"res\":0,\"UID\":\"1003\"}\non CS_LOGIN send SC_RETURN_INFO u8:1\n";
        using (GameRun run = OpenLogin(script))
        {
            run.Do("click " + UI + "ButtonRegist1");
            // Opening registration hides the login panel.
            Assert.False(Shown(run, UI));
            run.Do("type " + Reg + "InputAcc newbie", "type " + Reg + "InputPW1 secret1", "type " + Reg + "InputPW2 secret1", "click " + Reg + "BtnRegist");

            // The request sent account and password as query fields, and CS_LOGIN used UID 1003
            // with an empty name and sex 0.
            run.WaitFor(Avatar + "BtnJoin");
            Assert.Contains("http /Reg/?account=newbie;password=secret1 -> 200", ServerLog(run));
            Assert.Equal(LoginPayload("1003", "", 0), run.WaitSent(PROTOCOL.CS_LOGIN, 1).Single());
            Assert.False(Shown(run, Reg));
        }
    }

    [Fact]
    public void RegisterRefusesAShortAccountShortOrDifferingPasswordsAndATakenAccount()
    {
        // Every registration request gets result 1, which the final step shows as a taken account.
        using (GameRun run = OpenLogin("http /Reg/ {\"res\":1}\n"))
        {
            run.Do("click " + UI + "ButtonRegist1");
            Assert.DoesNotContain(new[] { "SpriteAccError", "SpriteAccError2", "SpritePW1Error", "SpritePW2Error" }, e => Shown(run, Reg + e));

            // abc marks SpriteAccError2 in place of SpriteAccTag and empties the first password;
            // the tag returns after 3.1 s.
            run.Do("type " + Reg + "InputAcc abc", "type " + Reg + "InputPW1 secret1", "type " + Reg + "InputPW2 secret1", "click " + Reg + "BtnRegist");
            Assert.True(Shown(run, Reg + "SpriteAccError2") && !Shown(run, Reg + "SpriteAccTag"));
            Assert.Equal("", run.Get<UIInput>(Reg + "InputPW1").value);
            Engine.Run(3.1f, false);
            Assert.True(!Shown(run, Reg + "SpriteAccError2") && Shown(run, Reg + "SpriteAccTag"));

            // A five-character password marks SpritePW1Error.
            run.Do("type " + Reg + "InputAcc newbie", "type " + Reg + "InputPW1 12345", "type " + Reg + "InputPW2 12345", "click " + Reg + "BtnRegist");
            Assert.True(Shown(run, Reg + "SpritePW1Error") && !Shown(run, Reg + "SpritePW1Tag"));
            Engine.Run(3.1f, false);

            // Differing passwords mark SpritePW2Error and empty the second field.
            run.Do("type " + Reg + "InputPW1 secret1", "type " + Reg + "InputPW2 secret2", "click " + Reg + "BtnRegist");
            Assert.True(Shown(run, Reg + "SpritePW2Error") && !Shown(run, Reg + "SpritePW2Tag"));
            Assert.Equal("", run.Get<UIInput>(Reg + "InputPW2").value);
            Engine.Run(3.1f, false);
            run.Do("wait 0.3");
            // None of the refused attempts reached the server.
            Assert.DoesNotContain("http", ServerLog(run));

            // Valid input goes out, and result 1 marks SpriteAccError and empties the account; no
            // socket packet follows.
            run.Do("type " + Reg + "InputPW1 secret1", "type " + Reg + "InputPW2 secret1", "click " + Reg + "BtnRegist");
            run.WaitUntil(() => Shown(run, Reg + "SpriteAccError"), 5f, "SpriteAccError");
            Assert.Equal("", run.Get<UIInput>(Reg + "InputAcc").value);
            Assert.Empty(run.Server.ReceivedSnapshot());

            // BtnReturn goes back to the login panel.
            run.Do("click " + Reg + "BtnReturn");
            Assert.True(Shown(run, UI + "ButtonLogin") && !Shown(run, Reg));
        }
    }

    // J4
    [Fact]
    public void GuestLogsInWithTheDeviceIdToTheHall()
    {
        // The hall role is changed to id 1004 and name guest1004, so the master character's name
        // shows it came from this answer.
        string script = "http /Guest/ {\"res\":0,\"UID\":\"1004\"}\non CS_LOGIN send SC_RETURN_INFO u8:0 send " + HallRole.Replace("u32:1001 str:player1", "u32:1004 str:guest1004");
        using (GameRun run = OpenLogin(script))
        {
            run.Do("click " + UI + "ButtonGuest");

            run.WaitUntil(() => Application.loadedLevelName == "Hall" && run.Find("HallUI(Clone)") != null, 10f, "the hall");
            // The guest request sends the device's unique identifier as ukey.
            Assert.Contains("http /Guest/?ukey=" + SystemInfo.deviceUniqueIdentifier + " -> 200", ServerLog(run));
            Assert.Equal(LoginPayload("1004", "", 0), run.WaitSent(PROTOCOL.CS_LOGIN, 1).Single());
            Assert.Equal("guest1004", CharacterManager.Instance().GetMaster().gameObject.name);
        }
    }

    // J5: the two CS_LOGINs need different answers, so the test sends them.
    [Fact]
    public void ANewAccountPicksBoyAndARandomNameAndJoinsWithThemToTheHall()
    {
        // Only the HTTP answer is scripted; the test answers both CS_LOGINs itself, code 1 for the
        // avatar screen, then code 0 and the hall role.
        using (GameRun run = OpenLogin("http /Login/ {\"res\":0,\"UID\":\"1002\"}\n"))
        {
            Login(run, "newbie", "secret1");
            run.WaitForPackage(PROTOCOL.CS_LOGIN);
            run.Server.Send("SC_RETURN_INFO u8:1");
            run.WaitFor(Avatar + "BtnJoin");
            Assert.False(Shown(run, UI) || Shown(run, "LoginUI(Clone)/LoginModel/Panelback"));
            // The first name offered starts with one of the prefixes listed for girl; after BoyBtn
            // and a new random name it starts with one listed for boy.
            string girl = run.Get<UILabel>(Avatar + "InputRandName/Label").text;
            Assert.Contains(girl.Substring(0, 2), new[] { "Ma", "Li", "Ne", "Sa", "Ca" });

            run.Do("click " + Avatar + "BoyBtn", "click " + Avatar + "BtnRandName");
            string boy = run.Get<UILabel>(Avatar + "InputRandName/Label").text;
            Assert.Contains(boy.Substring(0, 2), new[] { "Bo", "Ka", "Le", "Ro", "Ty" });
            run.Do("click " + Avatar + "BtnJoin");

            run.WaitUntil(() => run.Sent(PROTOCOL.CS_LOGIN).Length == 2, 5f, "the second CS_LOGIN");
            // The second CS_LOGIN carries the chosen name and sex 1, where the first carried an
            // empty name and 0.
            Assert.Equal(LoginPayload("1002", boy, 1), run.WaitSent(PROTOCOL.CS_LOGIN, 2)[1]);
            run.Server.Send("SC_RETURN_INFO u8:0");
            run.Server.Send(HallRole);
            run.WaitUntil(() => Application.loadedLevelName == "Hall" && run.Find("HallUI(Clone)") != null, 10f, "the hall");
        }
    }

    [Fact]
    public void RoleNamesWithASpaceAForbiddenWordOrOverSixCharsAreRefusedAndATakenNameIsMarked()
    {
        using (GameRun run = OpenLogin("http /Login/ {\"res\":0,\"UID\":\"1002\"}\n"))
        {
            Login(run, "newbie", "secret1");
            run.WaitForPackage(PROTOCOL.CS_LOGIN);
            run.Server.Send("SC_RETURN_INFO u8:1");
            run.WaitFor(Avatar + "BtnJoin");
            Assert.DoesNotContain(new[] { "NameTag2", "NameErr1", "NameErr2" }, e => Shown(run, Avatar + e));

            // A space and a forbidden word both show NameErr2, which 3.1 s clears.
            foreach (string name in new[] { "Bo ris", "a傻逼" })
            {
                run.Do("type " + Avatar + "InputRandName " + name, "click " + Avatar + "BtnJoin");
                Assert.True(Shown(run, Avatar + "NameErr2"), name);
                Engine.Run(3.1f, false);
                Assert.False(Shown(run, Avatar + "NameErr2"));
            }
            // Borisov has seven characters: NameTag2 shows instead of NameTag1, and after 0.3 s
            // there is still a single CS_LOGIN.
            run.Do("type " + Avatar + "InputRandName Borisov", "click " + Avatar + "BtnJoin");
            Assert.True(Shown(run, Avatar + "NameTag2") && !Shown(run, Avatar + "NameTag1"));
            Engine.Run(3.1f, false);
            run.Do("wait 0.3");
            Assert.Single(run.WaitSent(PROTOCOL.CS_LOGIN, 1));

            // Boris passes, and code 4 on the second CS_LOGIN marks the name taken with NameErr1.
            run.Do("type " + Avatar + "InputRandName Boris", "click " + Avatar + "BtnJoin");
            run.WaitUntil(() => run.Sent(PROTOCOL.CS_LOGIN).Length == 2, 5f, "the second CS_LOGIN");
            run.Server.Send("SC_RETURN_INFO u8:4");
            run.WaitUntil(() => Shown(run, Avatar + "NameErr1"), 5f, "NameErr1");
        }
    }

    // J6: the game's SocketClient and the server stand-in's framing round-trip: CS_LOGIN arrives whole, the
    // scripted SC_HEARTBEAT comes back and is dispatched (the heartbeat is answered), and the socket stays.
    [Fact]
    public void TheHeartbeatEvery15SecondsIsAnsweredAndKeepsTheSocket()
    {
        using (GameRun run = new GameRun(GameRun.LoginScript))
        {
            run.LoginToHall();
            Assert.Equal(LoginPayload("1001", "", 0), run.WaitSent(PROTOCOL.CS_LOGIN, 1).Single());
            run.WaitForPackage(PROTOCOL.CS_HEARTBEAT);

            // Each pass advances 15.1 s, waits for one more CS_HEARTBEAT, then for
            // bDetectionHeartbeat to clear once the reply is handled.
            for (int beat = 2; beat <= 3; beat++)
            {
                Engine.Run(15.1f, false);
                run.WaitUntil(() => run.Sent(PROTOCOL.CS_HEARTBEAT).Length == beat, 5f, "heartbeat " + beat);
                run.WaitUntil(() => !CommunicationMgr.Instance().bDetectionHeartbeat, 5f, "SC_HEARTBEAT dispatched");
            }
            // The third heartbeat has an empty payload; the socket is still connected and no error
            // box appeared.
            Assert.Empty(run.WaitSent(PROTOCOL.CS_HEARTBEAT, 3)[2]);
            Assert.True(CommunicationMgr.Instance().GetSocketClient("login").IsConnected());
            Assert.Null(run.Find("MessageBoxUI(Clone)"));
        }
    }

    [Fact]
    public void AnUnansweredHeartbeatOrTheServerClosingShowsTheSocketErrorBoxAndAReplacedAccountItsOwn()
    {
        string box = "MessageBoxUI(Clone)/Camera/Anchor/Panel/";
        // With no heartbeat rule nothing answers. 30.1 s spans two 15-second periods, after which
        // the error box shows and the login socket is gone.
        using (GameRun run = new GameRun(GameRun.LoginScript.Replace("on CS_HEARTBEAT send SC_HEARTBEAT\n", "")))
        {
            run.LoginToHall();
            Engine.Run(30.1f, false);
            run.WaitFor(box + "Message1", 5f);
            Assert.Equal("Network error. Please log in again.", run.Get<UILabel>(box + "Message1").text);
            Assert.Null(CommunicationMgr.Instance().GetSocketClient("login"));
        }
        using (GameRun run = new GameRun(GameRun.LoginScript))
        {
            run.LoginToHall();
            // The server closing the connection shows Message1 alone.
            run.Server.CloseClients();
            run.WaitFor(box + "Message1", 5f);
            Assert.False(Shown(run, box + "Message2"));
        }
        using (GameRun run = new GameRun(GameRun.LoginScript))
        {
            run.LoginToHall();
            // Code 7 shows Message2; a later close drops the socket without putting Message1 up
            // beside it.
            run.Server.Send("SC_RETURN_INFO u8:7");
            run.WaitFor(box + "Message2", 5f);
            Assert.False(Shown(run, box + "Message1"));
            run.Server.CloseClients();
            run.WaitUntil(() => CommunicationMgr.Instance().GetSocketClient("login") == null, 5f, "the socket dropped");
            Assert.True(Shown(run, box + "Message2") && !Shown(run, box + "Message1"));
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using StandInServer;
using UnityEngine;
using UnityEngine.StandIn;

// One run of the game as the program makes it: a new world, the player's boot, the console's commands,
// and, when a reply script is given, the server stand-in on free loopback ports that the settings point at.
public sealed class GameRun : IDisposable
{
    public readonly StringWriter Log = new StringWriter();
    public readonly Server Server;
    readonly string m_DataDir;

    public GameRun(string script = null, string dataDir = null, bool boot = true)
    {
        // Each run gets a new temporary data folder unless one is given, so saved data carries
        // over only when a test passes the same folder.
        m_DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", m_DataDir);
        Engine.Reset();
        GameConsole.Out = Log;
        if (script != null)
        {
            Server = new Server(script) { Log = TextWriter.Null };
            Server.Start(0, 0);
        }
        if (boot)
            Boot();
    }

    public string DataDir
    {
        get { return m_DataDir; }
    }

    public void Boot()
    {
        UnityPlayer.Boot();
        if (Server != null)
        {
            BaseCfgMgr.Instance().mSocketServerPort = Server.GamePort;
            BaseCfgMgr.Instance().mHttpPort = Server.HttpPort.ToString();
        }
        Engine.Step();
    }

    // Runs console commands, one frame after each, as the program does.
    public string Do(params string[] commands)
    {
        // Only the output of these commands is returned, not earlier log text.
        int start = Log.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            GameConsole.Execute(command);
            Engine.Step();
        }
        return Log.ToString().Substring(start);
    }

    // The login reply of runs/login.reply: the account server's answer, a level-5 role (account 1001, male)
    // and the five diamond packs that the hall asks for (the top-up screen shows only with them).
    public const string LoginScript =
        "http /Login/ {\"res\":0,\"UID\":\"1001\"}\n" +
        "on CS_HEARTBEAT send SC_HEARTBEAT\n" +
        "on CS_DIAMON_SELL_INFO send SC_DIAMON_SELL_INFO u8:5 f32:6 u32:60 u32:0 str:app.d60 str:Pack60 f32:30 u32:300 u32:30 str:app.d300 str:Pack300" +
        " f32:68 u32:680 u32:80 str:app.d680 str:Pack680 f32:128 u32:1280 u32:200 str:app.d1280 str:Pack1280 f32:328 u32:3280 u32:600 str:app.d3280 str:Pack3280\n" +
        "on CS_LOGIN send SC_RETURN_INFO u8:0 send SC_LOGIN u32:1001 str:player1 u8:1 u8:5 u32:1001 u32:1011 u32:1021 u32:1031 u32:0 u32:0 u32:0 u32:0 u32:0 u32:5000 u32:120 u32:200 i32:0 i32:0 i16:0 u8:0 i16:0 i16:0 u8:0 u32:0 u32:0 u8:0\n";

    // Logs in through the login screen as a user does (the intro already seen) and waits for the hall.
    public void LoginToHall(string account = "player1", string password = "secret1")
    {
        PlayerPrefs.SetInt("ShowAnimationKey", 1);
        // This resets and boots again, so a run constructed with boot true boots twice.
        Engine.Reset();
        Boot();
        Do("click LoginUI(Clone)/LoginModel/Panelback/ButtonStart",
           "type LoginUI(Clone)/LoginModel/UILogin/InputAccount " + account,
           "type LoginUI(Clone)/LoginModel/UILogin/InputPassWord " + password,
           "click LoginUI(Clone)/LoginModel/UILogin/ButtonLogin");
        WaitUntil(() => Application.loadedLevelName == "Hall" && Find("HallUI(Clone)") != null, 10f, "the hall");
        Do("wait 0.5");
    }

    public string Tree(string path = "")
    {
        return Do("tree " + path);
    }

    public GameObject Find(string path)
    {
        return GameConsole.FindPath(path);
    }

    public T Get<T>(string path) where T : Component
    {
        GameObject go = Find(path);
        // Throws for a missing or inactive object rather than returning null.
        Assert(go != null, "no active object at " + path);
        return go.GetComponent<T>();
    }

    // Runs frames paced by real time until the condition holds (or fails after the time-out).
    public void WaitUntil(Func<bool> condition, float seconds = 10f, string what = "the condition")
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert(watch.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what + "\n" + Log);
            // True paces the frames by real time, unlike Sim and WaitForGaming.
            Engine.Run(Engine.FrameTime, true);
        }
    }

    public void WaitFor(string path, float seconds = 10f)
    {
        WaitUntil(() => Find(path) != null, seconds, path);
    }

    public void WaitForPackage(PROTOCOL protocol, float seconds = 10f)
    {
        // This needs a reply script, since Server is null without one.
        WaitUntil(() => Server.ReceivedSnapshot().Any(p => p.Protocol == (uint)protocol), seconds, protocol.ToString());
    }

    // Waits until the server has that many packages of the protocol (or more), and gives them all.
    public byte[][] WaitSent(PROTOCOL protocol, int count, float seconds = 10f)
    {
        // At least count; all the packages are returned, possibly more than count.
        WaitUntil(() => Sent(protocol).Length >= count, seconds, count + " " + protocol);
        return Sent(protocol);
    }

    public byte[][] Sent(PROTOCOL protocol)
    {
        return Server.ReceivedSnapshot().Where(p => p.Protocol == (uint)protocol).Select(p => p.Payload).ToArray();
    }

    static void Assert(bool condition, string message)
    {
        if (!condition)
            throw new Xunit.Sdk.XunitException(message);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Server != null)
            Server.Stop();
        // Restores the console output, so later runs do not write into this run's log.
        GameConsole.Out = Console.Out;
    }
}

// Stand-in for the Unity player's start (the host program, not part of the game): loads the first level, makes SceneManager and runs the frames with the console.
using System;
using UnityEngine.StandIn;

public static class UnityPlayer
{
    public const string FirstLevel = "Login";

    // What the player does before the first frame; the tests boot the same way.
    public static void Boot()
    {
        PluginConsole.Install();
        Engine.LoadLevel(FirstLevel);
        SceneManager.Instance();
    }

    public static void Main()
    {
        Boot();
        Engine.Step();
        GameConsole.Run(Console.In, Console.IsInputRedirected);
    }
}

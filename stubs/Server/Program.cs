// A plain stand-in for the game's servers: not a game server, it holds no game rules.
// Usage: dotnet run --project stubs/Server -- [--game-port N] [--http-port N] [script-file]
using System;
using System.IO;
using System.Threading;

namespace StandInServer
{
    public static class Defaults
    {
        // The game's settings data file does not exist yet; when it does, read its ports here.
        public const int GamePort = 8600;
        public const int HttpPort = 8601;
    }

    public static class Program
    {
        /// <summary>
        /// Parses the options, builds the server from the reply script (an empty script when none
        /// is named), starts it, then runs console commands from standard input. It returns 2 on a
        /// bad option, 1 when the script can't be read or has a bad rule, and 0 after quit.
        /// </summary>
        public static int Main(string[] args)
        {
            int gamePort = Defaults.GamePort;
            int httpPort = Defaults.HttpPort;
            string scriptFile = null;
            for (int i = 0; i < args.Length; i++)
            {
                // A port flag given as the last argument has no value, so it falls through to the
                // usage check below because it starts with "--"; a second script name also ends
                // there.
                if (args[i] == "--game-port" && i + 1 < args.Length) gamePort = int.Parse(args[++i]);
                else if (args[i] == "--http-port" && i + 1 < args.Length) httpPort = int.Parse(args[++i]);
                else if (args[i].StartsWith("--") || scriptFile != null)
                {
                    Console.Error.WriteLine("usage: Server [--game-port N] [--http-port N] [script-file]");
                    return 2;
                }
                else scriptFile = args[i];
            }

            Server server;
            // IOException covers an unreadable script file, and FormatException covers a bad rule
            // line reported by the Server constructor; either one ends the run with code 1 before
            // anything listens.
            try { server = new Server(scriptFile == null ? "" : File.ReadAllText(scriptFile)); }
            catch (Exception e) when (e is FormatException || e is IOException)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            server.Start(gamePort, httpPort);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                try
                {
                    // Each line is trimmed first. Blank and # lines are skipped, and a
                    // FormatException from send or a rule is printed without leaving the loop.
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    else if (line == "quit") break;
                    else if (line == "close") server.CloseClients();
                    else if (line.StartsWith("send ")) server.Send(line.Substring(5));
                    else if (line.StartsWith("on ") || line.StartsWith("connect ") || line.StartsWith("http ")) server.AddRule(line);
                    else Console.WriteLine("commands: send <PROTOCOL> <type:value>... | close | quit | on/connect/http rule");
                }
                catch (FormatException e) { Console.WriteLine("error: " + e.Message); }
            }
            // line is null only when standard input has ended, not after quit. The server's
            // threads are background threads, so returning here would end the process; sleeping
            // keeps it serving, and Stop below runs only after quit.
            if (line == null)
            {
                Console.WriteLine("standard input closed; running until stopped");
                Thread.Sleep(Timeout.Infinite);
            }
            server.Stop();
            return 0;
        }
    }
}

// A plain stand-in for the game's servers: not a game server, it holds no game rules.
// It prints what it gets and answers only as its reply script says.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandInServer
{
    /// <summary>
    /// Listens on loopback for game clients and HTTP requests, serving each connection on its own
    /// background thread. Every game package is logged and stored in Received, then answered by the
    /// on rules for its protocol. Connect rules greet each new client, and http rules answer GET
    /// requests by path prefix. m_Lock guards the rule lists and the client list, while Received is
    /// locked on itself, which WaitFor also waits on.
    /// </summary>
    public class Server
    {
        public int GamePort { get; private set; }
        public int HttpPort { get; private set; }
        public TextWriter Log = Console.Out;
        /// <summary>
        /// Holds every package from every client in arrival order. Client threads add to it, so
        /// readers lock on the list itself, as ReceivedSnapshot and WaitFor do.
        /// </summary>
        public List<(uint Protocol, byte[] Payload)> Received = new List<(uint Protocol, byte[] Payload)>();

        readonly object m_Lock = new object();
        /// <summary>
        /// Holds one entry per reply package. A rule line with several sends adds several entries
        /// with the same trigger, in script order, and they are sent in that order.
        /// </summary>
        readonly List<(uint On, (uint Protocol, byte[] Payload) Reply)> m_OnRules = new List<(uint, (uint, byte[]))>();
        readonly List<(uint Protocol, byte[] Payload)> m_ConnectRules = new List<(uint, byte[])>();
        readonly List<(string Prefix, string Body)> m_HttpRules = new List<(string, string)>();
        readonly List<Socket> m_Clients = new List<Socket>();
        TcpListener m_GameListener;
        TcpListener m_HttpListener;
        /// <summary>
        /// Accept threads read this flag without a lock. It is set before the listeners stop so
        /// that AcceptLoop does not go round again.
        /// </summary>
        volatile bool m_Stopping;

        /// <summary>
        /// Passes each script line through AddRule. A bad line fails the whole construction, with
        /// its 1-based line number added to the message; a trailing \r from Split is removed by
        /// AddRule's Trim.
        /// </summary>
        public Server(string script)
        {
            string[] lines = (script ?? "").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                try { AddRule(lines[i]); }
                catch (FormatException e) { throw new FormatException("script line " + (i + 1) + ": " + e.Message, e); }
            }
        }

        public static string Name(uint protocol)
        {
            return Wire.Name(protocol);
        }

        /// <summary>
        /// Takes the forms "http PREFIX BODY", "on PROTOCOL send ... [send ...]" and "connect send
        /// ... [send ...]"; a blank or # line adds nothing.
        /// </summary>
        public void AddRule(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            List<string> t = Wire.Tokens(line);
            if (t[0] == "http")
            {
                if (t.Count < 2) throw new FormatException("http needs a path prefix");
                // The body is the raw rest of the line, so its spacing is kept. For "http /login
                // ok  done", the prefix is found at 5, at is 11, and the body is "ok  done".
                int at = line.IndexOf(t[1], 4, StringComparison.Ordinal) + t[1].Length;
                lock (m_Lock) m_HttpRules.Add((t[1], line.Substring(at).TrimStart()));
                return;
            }
            int first;
            uint on = 0;
            // An "on" with no protocol token falls to the error below.
            if (t[0] == "on" && t.Count >= 2) { on = Wire.ParseProtocol(t[1]); first = 2; }
            else if (t[0] == "connect") first = 1;
            else throw new FormatException("a rule starts with on, connect or http: " + line);
            if (first >= t.Count || t[first] != "send") throw new FormatException("expected 'send' in: " + line);
            List<(uint, byte[])> packages = new List<(uint, byte[])>();
            int start = first;
            // Each "send" token opens a package that runs to the next "send", and i == t.Count
            // closes the last one. For "on LOGIN send A x send B y", first is 2 and the calls are
            // Package(t, 3, 5) and Package(t, 6, 8).
            for (int i = first + 1; i <= t.Count; i++)
            {
                if (i == t.Count || t[i] == "send")
                {
                    packages.Add(Wire.Package(t, start + 1, i));
                    start = i;
                }
            }
            lock (m_Lock)
            {
                foreach ((uint, byte[]) p in packages)
                {
                    if (t[0] == "on") m_OnRules.Add((on, p));
                    else m_ConnectRules.Add(p);
                }
            }
        }

        /// <summary>
        /// Port 0 lets the system choose a free port, and GamePort and HttpPort are read back from
        /// the listeners so they hold the ports actually bound.
        /// </summary>
        public void Start(int gamePort, int httpPort)
        {
            m_Stopping = false;
            m_GameListener = new TcpListener(IPAddress.Loopback, gamePort);
            m_GameListener.Start();
            GamePort = ((IPEndPoint)m_GameListener.LocalEndpoint).Port;
            m_HttpListener = new TcpListener(IPAddress.Loopback, httpPort);
            m_HttpListener.Start();
            HttpPort = ((IPEndPoint)m_HttpListener.LocalEndpoint).Port;
            Background(() => AcceptLoop(m_GameListener, ServeGame));
            Background(() => AcceptLoop(m_HttpListener, ServeHttp));
            Print("listening game 127.0.0.1:" + GamePort + " http 127.0.0.1:" + HttpPort);
        }

        /// <summary>
        /// The flag is set first so the accept loops end when stopping the listeners makes
        /// AcceptSocket throw. Closing the clients ends their receive loops in ServeGame.
        /// </summary>
        public void Stop()
        {
            m_Stopping = true;
            m_GameListener?.Stop();
            m_HttpListener?.Stop();
            CloseClients();
        }

        public (uint Protocol, byte[] Payload)[] ReceivedSnapshot()
        {
            lock (Received) return Received.ToArray();
        }

        /// <summary>
        /// Returns true as soon as a package of protocol p is in Received, including one that
        /// arrived before the call. Otherwise it waits on Received, which releases the lock so
        /// OnPackage can add and pulse, and returns false once timeoutMs has passed.
        /// </summary>
        public bool WaitFor(PROTOCOL p, int timeoutMs)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (Received)
            {
                while (true)
                {
                    foreach ((uint Protocol, byte[] Payload) r in Received)
                        if (r.Protocol == (uint)p) return true;
                    // The remaining time is worked out again after each wake, because a package of
                    // another protocol also wakes the wait.
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0) return false;
                    Monitor.Wait(Received, left);
                }
            }
        }

        /// <summary>
        /// The client list is copied under m_Lock so that the writes to every connected game client
        /// happen outside that lock.
        /// </summary>
        public void Send(string line)
        {
            (uint Protocol, byte[] Payload) p = Wire.Package(line);
            Socket[] clients;
            lock (m_Lock) clients = m_Clients.ToArray();
            foreach (Socket s in clients) Write(s, p);
            Print((clients.Length > 0 ? "sent " : "not sent (no client) ") + Wire.Describe(p.Protocol, p.Payload));
        }

        public void CloseClients()
        {
            Socket[] clients;
            lock (m_Lock) { clients = m_Clients.ToArray(); m_Clients.Clear(); }
            foreach (Socket s in clients) Drop(s);
        }

        /// <summary>
        /// Locking on the writer keeps lines from different connection threads from mixing.
        /// </summary>
        void Print(string line)
        {
            lock (Log) Log.WriteLine(line);
        }

        static void Background(ThreadStart run)
        {
            Thread t = new Thread(run);
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// Each accepted socket is served on its own thread. AcceptSocket throws once the listener
        /// is stopped, which ends the loop.
        /// </summary>
        void AcceptLoop(TcpListener listener, Action<Socket> serve)
        {
            while (!m_Stopping)
            {
                Socket s;
                try { s = listener.AcceptSocket(); }
                catch (Exception) { return; }
                Background(() => serve(s));
            }
        }

        /// <summary>
        /// Shutdown can throw on a socket that is already closed, so its error is ignored and Close
        /// still runs.
        /// </summary>
        static void Drop(Socket s)
        {
            try { s.Shutdown(SocketShutdown.Both); } catch (Exception) { }
            s.Close();
        }

        /// <summary>
        /// lock(s) keeps the console thread and the client's own thread from interleaving frames on
        /// one socket. Any send error gives false instead of an exception.
        /// </summary>
        bool Write(Socket s, (uint Protocol, byte[] Payload) p)
        {
            try
            {
                lock (s) s.Send(Wire.Frame(p.Protocol, p.Payload));
                return true;
            }
            catch (Exception) { return false; }
        }

        void ServeGame(Socket s)
        {
            string who = s.RemoteEndPoint.ToString();
            (uint, byte[])[] greet;
            // The client is listed before its greeting is sent, so a console send made during the
            // greeting also reaches it.
            lock (m_Lock) { m_Clients.Add(s); greet = m_ConnectRules.ToArray(); }
            Print("open " + who);
            foreach ((uint Protocol, byte[] Payload) p in greet)
                if (Write(s, p)) Print("sent " + Wire.Describe(p.Protocol, p.Payload));
            List<byte> pending = new List<byte>();
            byte[] buffer = new byte[8192];
            try
            {
                while (true)
                {
                    int n = s.Receive(buffer);
                    if (n <= 0) break;
                    for (int i = 0; i < n; i++) pending.Add(buffer[i]);
                    // The first four head bytes are the total length including the head, and the
                    // next four are the protocol, both read in BitConverter's byte order. A 5-byte
                    // payload has total HeadLength + 5; the loop waits until that many bytes are
                    // pending, removes exactly them, and leftover bytes start the next package.
                    while (pending.Count >= Wire.HeadLength)
                    {
                        byte[] head = pending.GetRange(0, Wire.HeadLength).ToArray();
                        uint total = BitConverter.ToUInt32(head, 0);
                        // A length below the head size or above 1 << 20 (1048576) cannot be
                        // framed, so the connection ends with an error instead of waiting for
                        // bytes that never come.
                        if (total < Wire.HeadLength || total > 1 << 20)
                            throw new InvalidDataException("bad package length " + total);
                        if (pending.Count < total) break;
                        uint protocol = BitConverter.ToUInt32(head, 4);
                        byte[] payload = pending.GetRange(Wire.HeadLength, (int)total - Wire.HeadLength).ToArray();
                        pending.RemoveRange(0, (int)total);
                        OnPackage(s, protocol, payload);
                    }
                }
            }
            catch (Exception e) when (!(e is SocketException || e is ObjectDisposedException))
            {
                // Socket errors and disposed sockets are the usual end of a connection closed by
                // either side, so only other errors are printed.
                Print("error " + who + ": " + e.Message);
            }
            catch (Exception) { }
            lock (m_Lock) m_Clients.Remove(s);
            Drop(s);
            Print("closed " + who);
        }

        /// <summary>
        /// The package is stored and pulsed before any reply, so WaitFor sees it even if a reply
        /// write fails. The matching on rules are copied under m_Lock and written outside it, in
        /// rule order.
        /// </summary>
        void OnPackage(Socket s, uint protocol, byte[] payload)
        {
            Print("recv " + Wire.Describe(protocol, payload));
            lock (Received)
            {
                Received.Add((protocol, payload));
                Monitor.PulseAll(Received);
            }
            List<(uint, byte[])> replies = new List<(uint, byte[])>();
            lock (m_Lock)
                foreach ((uint On, (uint, byte[]) Reply) r in m_OnRules)
                    if (r.On == protocol) replies.Add(r.Reply);
            foreach ((uint Protocol, byte[] Payload) p in replies)
                if (Write(s, p)) Print("sent " + Wire.Describe(p.Protocol, p.Payload));
        }

        /// <summary>
        /// Answers one request per connection. It reads until the end of the headers, 64 KiB, or a
        /// 10-second receive timeout, then takes the request target and closes the socket in every
        /// case.
        /// </summary>
        void ServeHttp(Socket s)
        {
            try
            {
                s.ReceiveTimeout = 10000;
                byte[] buffer = new byte[8192];
                MemoryStream request = new MemoryStream();
                string head = "";
                while (!head.Contains("\r\n\r\n") && request.Length < 65536)
                {
                    int n = s.Receive(buffer);
                    if (n <= 0) break;
                    request.Write(buffer, 0, n);
                    // The whole buffer is decoded again on each pass, so a header end split across
                    // two reads is still found.
                    head = Encoding.UTF8.GetString(request.ToArray());
                }
                string[] first = head.Split("\r\n")[0].Split(' ');
                if (first.Length < 2) return;
                string target = first[1];
                // An absolute target keeps only its path and query, so prefixes match it the same
                // way as a plain path.
                if (target.StartsWith("http://") || target.StartsWith("https://")) target = new Uri(target).PathAndQuery;
                string body = null;
                if (first[0] == "GET")
                    lock (m_Lock)
                        foreach ((string Prefix, string Body) r in m_HttpRules)
                            if (target.StartsWith(r.Prefix, StringComparison.Ordinal)) { body = r.Body; break; }
                // Rules are tried in the order they were added, so an earlier, shorter prefix wins
                // over a later, longer one; methods other than GET always get 404.
                int status = body == null ? 404 : 200;
                byte[] content = Encoding.UTF8.GetBytes(body ?? "not found");
                string answer = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\n"
                    + "Content-Type: text/plain; charset=utf-8\r\n"
                    + "Content-Length: " + content.Length + "\r\n"
                    + "Connection: close\r\n\r\n";
                s.Send(Encoding.ASCII.GetBytes(answer));
                s.Send(content);
                Print("http " + target + " -> " + status);
            }
            catch (Exception) { }
            finally { Drop(s); }
        }
    }
}

/*
 * The shared test helper for everything that goes through the QQ link: it starts the stand-in QQ server
 * (bin/QQServer.exe, state bin/QQServer.state.txt) on a free port, lets the host load the plugins a test
 * names from bin/Plugins as it does at start (Program.LoadPlugins),
 * signs the client in at the stand-in, delivers messages and events (the stand-in's commands, e.g.
 * "group 123456 10004 hello") and hands back each request the client sent, decoded by the stand-in.
 *
 *   using (var host = QQTestHost.Start("Tallenor.Menu.dll"))
 *   {
 *       host.Deliver("group 123456 10004 菜单");
 *       var reply = host.Next("group-message");   // Kind, Group, Target, Text
 *   }
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Buffers;

namespace Tallenor.Tests
{
    /// <summary>one request the client sent, as the stand-in decoded it</summary>
    public class SentRequest
    {
        public string Kind;
        public uint Group;
        public uint Target;
        public string Text;

        public override string ToString() => Kind + " group=" + Group + " target=" + Target + " text=" + Text;
    }

    public sealed class QQTestHost : IDisposable
    {
        /// <summary>the stand-in's state (bin/QQServer.state.txt)</summary>
        public const uint BotQQ = 10001, GroupNumber = 123456, OwnerQQ = 10002, AdminQQ = 10003, MemberQQ = 10004, FriendQQ = 10002;
        public const string Password = "tallenor";

        private static readonly object startLock = new object();

        static QQTestHost()
        {
            // Some plugins keep a pool thread waiting for good; room for them keeps the client's receive callbacks running.
            ThreadPool.SetMinThreads(200, 200);
        }
        private readonly Process server;
        private readonly TcpClient control;
        private readonly StreamWriter writer;
        private readonly BlockingCollection<string> answers = new BlockingCollection<string>();
        private readonly List<SentRequest> sent = new List<SentRequest>();
        private readonly HashSet<SentRequest> taken = new HashSet<SentRequest>();

        public QQClient Client { get; }
        /// <summary>the running plugins (those the test named)</summary>
        public List<Plugin> Plugins { get; }
        /// <summary>false when the stand-in refused the sign-in</summary>
        public bool LoggedIn { get; }

        public static string Root
        {
            get
            {
                var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(root.FullName, "Tallenor.sln")))
                {
                    root = root.Parent;
                }
                return root.FullName;
            }
        }

        /// <summary>
        /// Starts the stand-in and a client, loads the plugins from the given files of bin/Plugins (none: no plugin)
        /// the way the host does, then signs in with the password.
        /// </summary>
        public static QQTestHost Start(params string[] pluginFiles) => Start(Password, pluginFiles);

        public static QQTestHost Start(string password, params string[] pluginFiles) => new QQTestHost(password, pluginFiles);

        private QQTestHost(string password, string[] pluginFiles)
        {
            var bin = Path.Combine(Root, "bin");
            int port = FreePort();
            var exe = Path.Combine(bin, "QQServer.exe");
            var mono = Type.GetType("Mono.Runtime") != null;
            server = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + port + " \"" + Path.Combine(bin, "QQServer.state.txt") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            server.OutputDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            for (int i = 0; control == null; i++)
            {
                try
                {
                    control = new TcpClient("127.0.0.1", port + 1);
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
            var stream = control.GetStream();
            writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
            var reader = new StreamReader(stream, new UTF8Encoding(false));
            new Thread(() => Read(reader)) { IsBackground = true }.Start();

            Client = new QQClient(BotQQ, password);
            lock (startLock)
            {
                Plugin.PluginPath = Path.Combine(bin, "Plugins");
                Plugins = Program.LoadPlugins(Client, pluginFiles);
                TallenorConfig.Me.Server = "127.0.0.1:" + port;
                LoggedIn = Client.Login();
            }
        }

        private static int FreePort()
        {
            var random = new Random();
            while (true)
            {
                int port = random.Next(20000, 60000);
                try
                {
                    new UdpClient(new IPEndPoint(IPAddress.Loopback, port)).Close();
                    var tcp = new TcpListener(IPAddress.Loopback, port + 1);
                    tcp.Start();
                    tcp.Stop();
                    return port;
                }
                catch (SocketException)
                {
                }
            }
        }

        private void Read(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (!line.StartsWith("> "))
                    {
                        answers.Add(line);
                        continue;
                    }
                    var text = line.IndexOf("  text=");
                    var target = line.LastIndexOf("  target=", text);
                    var group = line.LastIndexOf("  group=", target);
                    lock (sent)
                    {
                        sent.Add(new SentRequest
                        {
                            Kind = line.Substring(2, group - 2),
                            Group = uint.Parse(line.Substring(group + 8, target - group - 8)),
                            Target = uint.Parse(line.Substring(target + 9, text - target - 9)),
                            Text = line.Substring(text + 7).Replace("\\n", "\n").Replace("\\r", "\r").Replace("\\\\", "\\"),
                        });
                        Monitor.PulseAll(sent);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Delivers one message or event at the stand-in (its command line, see stubs/QQServer) and returns its
        /// answer ("ok", "ok &lt;message id&gt;" for group and temp messages).
        /// </summary>
        public string Deliver(string command)
        {
            writer.WriteLine(command);
            string answer;
            if (!answers.TryTake(out answer, 5000) || answer.StartsWith("error"))
            {
                throw new InvalidOperationException("QQServer: " + command + ": " + (answer ?? "no answer"));
            }
            return answer;
        }

        /// <summary>
        /// Raises an event at a client: the error the plugin's handler threw, as the host logs it under the plugin's name
        /// (an offline client names the send it was asked for), or null.
        /// </summary>
        public static string Logged(Plugin plugin, Action raise)
        {
            string logged = null;
            EventHandler<string> keep = (s, text) => { if (s == plugin && text.StartsWith(plugin.PluginName + " (" + plugin.FileName + "):")) logged = text; };
            Plugin.Log += keep;
            try { raise(); }
            finally { Plugin.Log -= keep; }
            return logged;
        }

        /// <summary>
        /// The stand-in's command that delivers a payment notice (qq paid fee, with a note) as a friend message of raw
        /// elements; the stand-in composes none, so a payment comes only from the tests. Element 25: [1][block] protobuf
        /// 24 { 1 { 1: qq, 2 { 3: fee, 5: intro, 6: link ending in its id } } }.
        /// </summary>
        public static string Payment(uint qq, string fee, string intro)
        {
            var payment = Proto(Proto(Proto(new PacketBuffer(), 3, fee), 5, intro), 6, "pay?id=" + DateTime.Now.Ticks).ToArray();
            var detail = Proto(Proto(new PacketBuffer(), 1, qq), 2, payment).ToArray();
            var envelope = Proto(new PacketBuffer(), 24, Proto(new PacketBuffer(), 1, detail).ToArray()).ToArray();
            var inner = new PacketBuffer().WriteByte(1).WriteBlock(envelope).ToArray();
            return "elements " + qq + " " + Util.ToHex(new PacketBuffer().WriteByte(25).WriteBlock(inner).ToArray(), "", "{0}");
        }

        /// <summary>a protobuf field: a varint for a number, else length-delimited</summary>
        private static PacketBuffer Proto(PacketBuffer b, int field, object value)
        {
            var bytes = value as byte[] ?? (value is string s ? Encoding.UTF8.GetBytes(s) : null);
            Varint(b, (ulong)(field << 3 | (bytes == null ? 0 : 2)));
            return bytes == null ? Varint(b, Convert.ToUInt64(value)) : Varint(b, (ulong)bytes.Length).WriteBytes(bytes);
        }

        private static PacketBuffer Varint(PacketBuffer b, ulong v)
        {
            for (; v > 0x7F; v >>= 7)
            {
                b.WriteByte((byte)(v | 0x80));
            }
            return b.WriteByte((byte)v);
        }

        /// <summary>the next request of that kind the client sent (waiting up to timeoutMs), or null</summary>
        public SentRequest Next(string kind, int timeoutMs = 5000)
        {
            var until = DateTime.Now.AddMilliseconds(timeoutMs);
            lock (sent)
            {
                while (true)
                {
                    var found = sent.FirstOrDefault(r => r.Kind == kind && !taken.Contains(r));
                    if (found != null)
                    {
                        taken.Add(found);
                        return found;
                    }
                    var left = until - DateTime.Now;
                    if (left <= TimeSpan.Zero)
                    {
                        return null;
                    }
                    Monitor.Wait(sent, left);
                }
            }
        }

        /// <summary>every request not yet taken, after the client has been quiet for quietMs (keep-alives left out)</summary>
        public List<SentRequest> Rest(int quietMs = 500)
        {
            lock (sent)
            {
                int count;
                do
                {
                    count = sent.Count;
                    Monitor.Wait(sent, quietMs);
                }
                while (sent.Count != count);
                var rest = sent.Where(r => r.Kind != "keepalive" && taken.Add(r)).ToList();
                return rest;
            }
        }

        public void Dispose()
        {
            Plugins?.ForEach(p => p.Stop());
            try
            {
                if (Client.User.IsLoggedIn())
                {
                    Client.Logout();
                }
                control.Close();
                server.Kill();
            }
            catch (InvalidOperationException)
            {
            }
            server.Dispose();
        }
    }
}

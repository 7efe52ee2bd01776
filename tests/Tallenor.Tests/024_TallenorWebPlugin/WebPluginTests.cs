// Tests of 024_TallenorWebPlugin (WebPlugin) in the running program (QQTestHost): what is delivered at the QQ stand-in is
// posted to the user's web application, played here by a listener on 127.0.0.1 that the plugin's settings URL names;
// the commands it answers (to a post or a poll) or posts to the plugin's own port go out through the client and are
// checked at the stand-in.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Tallenor.WebPlugin;
using Xunit;

namespace Tallenor.Tests
{
    public class WebPluginTests : IDisposable
    {
        // PluginConfig.FromFile and Save keep the settings under this file (hidden-string marker name).
        static readonly string SettingsFile = Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(WebConfig).ToString()));
        // a plain socket: Mono crashes at the end of a run after an HttpListener in the test process was closed
        readonly TcpListener app = new TcpListener(IPAddress.Loopback, 0);
        readonly string url;
        /// <summary>each call the web application got: the URL's query, a space, the form body</summary>
        readonly List<string> received = new List<string>();
        /// <summary>the web application's answer to a call</summary>
        Func<string, string> answer = call => "";

        public WebPluginTests()
        {
            app.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)app.LocalEndpoint).Port + "/hook/";
            new Thread(() =>
            {
                try { while (true) using (var c = app.AcceptTcpClient()) Answer(c.GetStream()); }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        void Answer(NetworkStream s)
        {
            var r = new StreamReader(s, Encoding.ASCII);
            var target = r.ReadLine().Split(' ')[1];
            int length = 0;
            for (var line = r.ReadLine(); line != ""; line = r.ReadLine())
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15));
                if (line.StartsWith("Expect: 100", StringComparison.OrdinalIgnoreCase)) s.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);
            }
            var body = new char[length];
            for (int n = 0; n < length; ) n += r.Read(body, n, length - n);
            var call = target.Substring(target.Contains("?") ? target.IndexOf('?') : target.Length) + " " + new string(body);
            var bytes = Encoding.UTF8.GetBytes(answer(call));
            var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
            s.Write(head, 0, head.Length);
            s.Write(bytes, 0, bytes.Length);
            lock (received) { received.Add(call); Monitor.PulseAll(received); }
        }

        public void Dispose()
        {
            app.Stop();
            File.Delete(SettingsFile);
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static string Enc(string s) => HttpUtility.UrlEncode(s, Encoding.UTF8);

        QQTestHost Host(Action<WebConfig> set = null, string password = QQTestHost.Password)
        {
            var c = new WebConfig { Url = url, Key = "k24", Cancel = true };
            set?.Invoke(c);
            c.Save();
            return QQTestHost.Start(password, "Tallenor.WebPlugin.dll");
        }

        /// <summary>the first call of the web application holding the text (waiting up to ms), or null</summary>
        string Posted(string text, int ms = 5000)
        {
            var until = DateTime.Now.AddMilliseconds(ms);
            lock (received)
            {
                string call;
                while ((call = received.FirstOrDefault(c => c.Contains(text))) == null && DateTime.Now < until)
                    Monitor.Wait(received, 100);
                return call;
            }
        }

        static string Call(string url, string body = null)
        {
            using (var web = new WebClient { Encoding = Encoding.UTF8 })
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return body == null ? web.DownloadString(url) : web.UploadString(url, body);
            }
        }

        // ---- one test a job ----

        [Fact]
        public void Webhook_PostsAGroupMessage_RunsTheAnsweredCommand_AndCancelsTheEvent()
        {
            answer = call => call.Contains("e.type=GroupMsg") ? "SendClusterAllMessage,123456,收到" : "";
            using (var host = Host())
            {
                var cancelled = new BlockingCollection<bool>();
                host.Client.SDK.ReceiveClusterIM += (s, e) => cancelled.Add(e.Cancel);
                host.Deliver("group 123456 10004 你好");
                var post = Posted("e.type=GroupMsg");
                Assert.Contains(" auth=10001&key=k24&e.type=GroupMsg&e.cluster_gid=123456&e.cluster_name=" + Enc("测试群") + "&e.qq=10004&", post);
                Assert.Contains("&e.card=" + Enc("小明") + "&e.msg=" + Enc("你好"), post);
                Assert.Equal("123456 收到", host.Next("group-message") is SentRequest r ? r.Group + " " + r.Text : null);
                Assert.True(cancelled.TryTake(out var c, 5000) && c);
            }
        }

        [Fact]
        public void PollTimer_FetchesTheCommandsOnceSignedIn_AndRunsThem()
        {
            answer = call => call.StartsWith("?") ? "SendMessage,10002,轮询" : "";
            using (var host = Host(c => c.Sleep = 1))
            {
                Assert.Equal("?auth=10001&key=k24&c=2 ", Posted("c=2"));
                Assert.Equal("10002 轮询", host.Next("friend-message") is SentRequest r ? r.Target + " " + r.Text : null);
            }
        }

        [Fact]
        public void HttpServer_RunsPostedCommandsForTheKey_AndRefusesOthers()
        {
            var port = FreePort();
            var server = "http://127.0.0.1:" + port + "/?auth=";
            using (var host = Host(c => c.Port = port))
            {
                Assert.Equal("{\"ret\":\"0\",\"result\":[true]}", Call(server + "k24", "r=" + Enc("SendTempMessage,123456,10004,你好")));
                Assert.Equal("123456 10004 你好", host.Next("temp-message") is SentRequest r ? r.Group + " " + r.Target + " " + r.Text : null);
                Assert.Equal("{\"ret\":\"1\",\"result\":[]}", Call(server + "k25&ret=" + Enc("SendMessage,10002,x")));
                Assert.Null(host.Next("friend-message", 500));
            }
        }

        [Fact]
        public void ShowForm_SavesTheSettingsOnOK_AndStartsTheServerOnTheNewPort()
        {
            var port = FreePort();
            using (var host = Host())
            {
                var t = new System.Windows.Forms.Timer { Interval = 500 };
                t.Tick += (s, e) =>
                {
                    t.Stop();
                    var form = Application.OpenForms.OfType<WebConfigForm>().Single();
                    ((WebConfig)form.Controls.OfType<PropertyGrid>().Single().SelectedObject).Port = port;
                    form.Controls.OfType<Button>().Single().PerformClick();
                };
                t.Start();
                Assert.True(host.Plugins.Single().ShowForm());
                Assert.Contains("\"Port\":" + port, File.ReadAllText(SettingsFile));
                Assert.Equal("{\"ret\":\"1\",\"result\":[]}", Call("http://127.0.0.1:" + port + "/"));
            }
        }

        // ---- rules ----

        [Fact]
        public void HttpServer_AnswersABadCommandAtOnce_WithTheError()
        {
            var port = FreePort();
            using (Host(c => c.Port = port))
            {
                var call = System.Threading.Tasks.Task.Run(() => Call("http://127.0.0.1:" + port + "/?auth=k24&ret=" + Enc("SendMessage,abc,z")));
                Assert.True(call.Wait(5000), "no answer");
                Assert.StartsWith("{\"ret\":\"1\",\"result\":[\"", call.Result);
            }
        }

        [Fact]
        public void Webhook_PostsEachEventWithItsType()
        {
            var keepAlive = QQClient.KeepAliveInterval;
            QQClient.KeepAliveInterval = 300;
            answer = call => call.Contains("e.type=NeedAuth") ? "AgreeFriendInvite,10009,4,好" : "";
            try
            {
                using (var host = Host())
                {
                    var id = host.Deliver("group 123456 10004 撤回我").Substring(3);
                    foreach (var command in new[] { "friend 10002 你好", "temp 123456 10004 你好", "discuss 777 10004 你好", "join 123456 10007", "leave 123456 10007",
                        "admin 123456 10005 1", "card 123456 10004 新名片", "request 123456 10008 请加我", "invite 654321 10003", "reject 123456 10003 不行",
                        "friendrequest 10009 路人 加个好友", "vibrate 10002", "signature 10002 新签名", "mute 123456 10004 60", "recall 123456 10004 " + id,
                        "event 123456 10004 <x/>", QQTestHost.Payment(10002, "100", "充值"), "status 10002 30" })
                        host.Deliver(command);
                    var sdk = host.Client.SDK;
                    sdk.OnLicence(host.Client, new LicenceQQEventArgs { ExpTime = new DateTime(2030, 1, 1) });
                    sdk.OnQQLevel(host.Client, new QQLevelQQEventArgs { Level = "3" });
                    sdk.OnLostConnection(host.Client, new LostConnectionQQEventArgs());
                    foreach (var type in new[] { "Online&e.qq=10001", "Login&e.alive_count=1&", "FriendMsg&e.qq=10002", "TempMsg&e.cluster_gid=123456&e.qq=10004",
                        "SuggestSliceMsg&e.cluster_gid=777&e.qq=10004", "ClusterJoin&e.cluster_gid=123456", "ClusterExit&e.cluster_gid=123456",
                        "ClusterAdmin&e.cluster_gid=123456", "CardChanged&e.cluster_gid=123456", "ClusterNeedAuth&e.cluster_gid=123456",
                        "ClusterInvite&e.cluster_gid=654321", "ClusterReject&e.cluster_gid=123456", "NeedAuth&e.qq=10009", "AddMeFriend&e.qq=10009",
                        "Vibration&e.qq=10002", "Signature&e.qq=10002", "ClusterSilenced&e.cluster_gid=123456&e.qq=10004",
                        "MessageRecall&e.cluster_gid=123456&e.qq=10004", "ClusterEvent&e.cluster_gid=123456", "QQPay&e.qq=10002",
                        "StatusChanged&e.qq=10002", "Licence&e.exp_time=", "Level&e.vip=", "Not&e.qq=10001" })
                        Assert.True(Posted("&e.type=" + type) != null, type);
                    Assert.Equal(10009u, host.Next("answer-friend 4")?.Target);
                }
            }
            finally { QQClient.KeepAliveInterval = keepAlive; }
        }

        [Fact]
        public void Webhook_CallsEachUrlJoinedByDoubleDollarWhole_AndAnAnswerWithoutCommandsCancelsNothing()
        {
            using (var host = Host(c => c.Url = url + "?a=$1$$" + url + "?b=2"))
            {
                var cancelled = new BlockingCollection<bool>();
                host.Client.SDK.ReceiveNormalIM += (s, e) => cancelled.Add(e.Cancel);
                host.Deliver("friend 10002 你好");
                Assert.NotNull(Posted("?a=$1 auth=10001&key=k24&e.type=FriendMsg"));
                Assert.NotNull(Posted("?b=2 auth=10001&key=k24&e.type=FriendMsg"));
                Assert.True(cancelled.TryTake(out var c, 5000));
                Assert.False(c);
            }
        }

        [Fact]
        public void PollTimer_DoesNotPollWhileNotSignedIn()
        {
            using (var host = Host(c => c.Sleep = 1, "wrong"))
            {
                Assert.False(host.LoggedIn);
                Assert.Null(Posted("c=2", 2500));
            }
        }
    }
}

// Tests of 002_TallenorShishicai (ShishicaiPlugin, lottery draws): made and started as the host does, messages raised
// through the client's QQClientSDK. The draw feed (f.apiplus.net) is answered by Feed, a loopback proxy the test runs;
// group texts are read at the client's OutputReplace (and stopped there); offline, a friend reply ends in the
// client's "no connection" exception. Settings are read from the plugin's settings file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Shishicai;
using Xunit;

namespace Tallenor.Tests
{
    public class ShishicaiTests : IDisposable
    {
        /// <summary>The draw feed on a loopback proxy (the default proxy while alive): time 1000, current issue 2024010105 ending at 1002, a draw for each issue asked.</summary>
        sealed class Feed : IDisposable
        {
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            readonly IWebProxy old = WebRequest.DefaultWebProxy;

            public Feed()
            {
                listener.Start();
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                            using (var c = listener.AcceptTcpClient())
                            {
                                var s = c.GetStream();
                                var head = new StringBuilder();
                                while (!head.ToString().EndsWith("\r\n\r\n")) { int b = s.ReadByte(); if (b < 0) break; head.Append((char)b); }
                                var url = head.ToString().Split(' ')[1];
                                var body = Encoding.UTF8.GetBytes(url.Contains("botworldtime.json") ? "1000"
                                    : url.Contains("newly.do") ? "{\"issue\":\"2024010105\",\"EndTime\":\"1002\"}"
                                    : "[" + string.Join(",", Regex.Match(url, "issue=([^&]*)").Groups[1].Value.Split(',').Select(i => "{\"Numbers\":\"1,2,3\",\"issue\":\"" + i + "\",\"h3Style\":\"red\"}")) + "]");
                                var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                                s.Write(reply, 0, reply.Length);
                                s.Write(body, 0, body.Length);
                            }
                    }
                    catch { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose()
            {
                WebRequest.DefaultWebProxy = old;
                listener.Stop();
            }
        }

        const uint Admin = 20001, Owner = 20002, Member = 20003, Group = 2000100, Other = 2000200;
        static readonly string SettingsFile = Tallenor.Framework.Utils.Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(ShishicaiConfig).ToString()));
        readonly QQClient client = new QQClient(20000, "pw");
        readonly List<string> sent = new List<string>();
        readonly Feed feed = new Feed();
        Plugin plugin;

        public ShishicaiTests()
        {
            File.Delete(SettingsFile);
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            client.User.Clusters.Add(new Cluster { ExternalId = Group, Creator = Owner });
            client.User.Clusters.Add(new Cluster { ExternalId = Other });
            client.SDK.OutputReplace += (s, e) => { lock (sent) sent.Add(e.ExternalId + ":" + e.Message); e.Cancel = true; };
        }

        public void Dispose()
        {
            plugin?.Stop();
            feed.Dispose();
            File.Delete(SettingsFile);
        }

        void Start(params ClusterConfig[] groups)
        {
            new ShishicaiConfig { Clusters = groups.ToList() }.Save();
            plugin = PluginUtil.CreatePluginInstance(typeof(ShishicaiPlugin).Assembly);
            plugin.InitQQClient(client);
            Assert.True(plugin.Start());
        }

        static List<ClusterConfig> Saved() => PluginConfig.Init<ShishicaiConfig>("").Clusters;

        Exception Private(uint from, string text) => Record.Exception(() => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = from, Message = text }));

        void Say(uint from, string text) => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs
        {
            Cluster = new Cluster { ExternalId = Group, Creator = Owner },
            ClusterMember = new ClusterMember { QQ = from },
            Message = text
        });

        [Fact]
        public void Timer_PostsTheLastTenDrawsOnANewDrawToTheGroupsOfThatGame()
        {
            Start(new ClusterConfig { ExternalId = Group, OldStatus = true }, new ClusterConfig { ExternalId = Other });
            for (int i = 0; i < 100 && sent.Count == 0; i++) Thread.Sleep(100);
            string message;
            lock (sent) message = sent.Single();
            Assert.StartsWith(Group + ":", message);
            Assert.Equal(10, Regex.Matches(message, "期开奖号码").Count);
            Assert.Equal(1, Regex.Matches(message, "0105期").Count);
            Assert.Contains(">96期开奖号码：<br /><h3 color=\"red\">123</h3>", message);
        }

        [Fact]
        public void PrivateCommands_OfBotAdminsSwitchGroupsOnAndOff()
        {
            Start();
            Assert.Contains("no connection to a QQ server", Private(Admin, "开启秒速领彩票 111,222")?.Message);
            Assert.Equal(new uint[] { 111, 222 }, Saved().Select(c => c.ExternalId));
            Assert.True(Saved().All(c => c.OldStatus && c.NewStatus));
            Private(Admin, "关闭秒速领彩票 111");
            Assert.Equal(new uint[] { 222 }, Saved().Select(c => c.ExternalId));
            Private(Admin, "开启全部秒速领彩票");
            Assert.Equal(new uint[] { 222, Group, Other }, Saved().Select(c => c.ExternalId));
            Private(Admin, "关闭全部秒速领彩票");
            Assert.Empty(Saved());
            Assert.Null(Private(Member, "开启全部秒速领彩票"));
            Assert.Null(Private(Admin, "你好"));
            Assert.Empty(Saved());
        }

        [Fact]
        public void GroupCommands_BotAdminsFirstThenTheCreatorAndAdmins()
        {
            Start();
            Say(Owner, "开启狗子秒速开彩");
            Assert.Empty(Saved());
            Say(Admin, "开启狗子秒速开彩");
            Assert.True(Saved().Single().NewStatus);
            Say(Owner, "开启咚咚秒速开彩");
            Say(Owner, "关闭狗子秒速开彩");
            Say(Member, "开启狗子秒速开彩");
            var g = Saved().Single();
            Assert.True(g.OldStatus);
            Assert.False(g.NewStatus);
            Assert.Equal(3, sent.Count(m => m.EndsWith(" 操作成功")));
        }
    }
}

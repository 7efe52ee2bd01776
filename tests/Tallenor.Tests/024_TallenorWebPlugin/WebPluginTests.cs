// Tests of 024_TallenorWebPlugin (WebPlugin): the user's web application is played by a listener on 127.0.0.1;
// the plugin is made and started as the host does, events raised through the client's SDK.
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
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
        readonly QQClient client = new QQClient(24000, "pw");
        readonly HttpListener app = new HttpListener();
        readonly int appPort = FreePort();
        /// <summary>What the web application received: the URL's query, then the form body.</summary>
        readonly BlockingCollection<string> received = new BlockingCollection<string>();
        string answer = "";
        Plugin plugin;

        public WebPluginTests()
        {
            File.Delete(SettingsFile);
            app.Prefixes.Add("http://127.0.0.1:" + appPort + "/hook/");
            app.Start();
            Task.Run(() =>
            {
                while (app.IsListening)
                {
                    try
                    {
                        var ctx = app.GetContext();
                        using (var r = new StreamReader(ctx.Request.InputStream))
                            received.Add(ctx.Request.Url.Query + " " + r.ReadToEnd());
                        var bytes = Encoding.UTF8.GetBytes(answer);
                        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        ctx.Response.Close();
                    }
                    catch (Exception) { }
                }
            });
        }

        public void Dispose()
        {
            plugin?.Stop();
            app.Close();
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

        void Start(Action<WebConfig> set)
        {
            var c = PluginConfig.FromFile<WebConfig>("");
            c.Url = "http://127.0.0.1:" + appPort + "/hook/";
            c.Key = "k24";
            c.Cancel = true;
            set(c);
            c.Save();
            plugin = PluginUtil.CreatePluginInstance(typeof(WebPlugin.WebPlugin).Assembly);
            plugin.InitQQClient(client);
            Assert.True(plugin.Start());
        }

        ReceiveClusterIMQQEventArgs GroupMessage()
        {
            var e = new ReceiveClusterIMQQEventArgs { Cluster = new Cluster { ExternalId = 240001, Name = "群" }, ClusterMember = new ClusterMember { QQ = 5, Nick = "n" }, Message = "你好" };
            client.SDK.OnReceiveClusterIM(client, e);
            return e;
        }

        string Next()
        {
            Assert.True(received.TryTake(out var r, 5000), "the web application got no call");
            return r;
        }

        [Fact]
        public void EventIsPostedAndAnswerWithCommandsCancelsIt()
        {
            answer = "Sleep,1";
            Start(c => { });
            var e = GroupMessage();
            var body = Next();
            Assert.Contains("auth=24000&key=k24&e.type=GroupMsg&e.cluster_gid=240001", body);
            Assert.Contains("e.msg=" + Uri.EscapeDataString("你好"), body, StringComparison.OrdinalIgnoreCase);
            Assert.True(e.Cancel);
        }

        [Fact]
        public void EventGoesOnWhenTheAnswerHasNoCommandOrCancelIsOff()
        {
            Start(c => { });
            Assert.False(GroupMessage().Cancel);
            plugin.Stop();
            answer = "Sleep,1";
            Start(c => c.Cancel = false);
            Assert.False(GroupMessage().Cancel);
        }

        [Fact]
        public void EachUrlJoinedByDoubleDollarIsCalledWhole()
        {
            Start(c => c.Url = "http://127.0.0.1:" + appPort + "/hook/?a=$1$$http://127.0.0.1:" + appPort + "/hook/?b=2");
            GroupMessage();
            Assert.StartsWith("?a=$1 ", Next());
            Assert.StartsWith("?b=2 ", Next());
        }

        [Fact]
        public void PollTimerFetchesCommandsWhileLoggedIn()
        {
            Start(c => c.Sleep = 1);
            Assert.False(received.TryTake(out _, 1500));
            client.User.LoginStatus = LoginStatus.Login;
            Assert.Equal("?auth=24000&key=k24&c=2 ", Next());
        }

        [Fact]
        public void HttpServerRunsPostedCommandsForTheRightKey()
        {
            var port = FreePort();
            Start(c => c.Port = port);
            using (var web = new WebClient())
            {
                Assert.Equal("{\"ret\":\"0\",\"result\":[\"0\"]}", web.DownloadString("http://127.0.0.1:" + port + "/?auth=k24&ret=Sleep,1"));
                Assert.Equal("{\"ret\":\"1\",\"result\":[]}", web.DownloadString("http://127.0.0.1:" + port + "/?auth=wrong&ret=Sleep,1"));
            }
        }
    }
}

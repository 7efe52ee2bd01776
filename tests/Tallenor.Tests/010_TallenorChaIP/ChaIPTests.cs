// Tests of 010_TallenorChaIP (IP query, ChaIPPlugin): the plugin is made and started as the host does and messages
// are raised through the client's QQClientSDK; the query host is answered by LocalWebAnswer (a loopback proxy,
// https through CONNECT). What it did is read from the asked URLs; offline, the client names the send action.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Tallenor.ChaIP;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Xunit;

namespace Tallenor.Tests
{
    [Collection("LocalWebAnswer")]
    public class ChaIPTests
    {
        const string Page = "<div class=\"conWrapper\"><div>IP 1.2.3.4 北京</div></div><!-- End Left part -->";
        readonly QQClient client = new QQClient(10000, "pw");
        readonly ChaIPPlugin plugin;

        public ChaIPTests()
        {
            plugin = (ChaIPPlugin)PluginUtil.CreatePluginInstance(typeof(ChaIPPlugin).Assembly);
            plugin.InitQQClient(client);
            plugin.Start();
        }

        Exception Say(uint from, string text) => Record.Exception(() => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = from, Message = text }));
        string Build(uint from, string text, uint group = 0) => (string)typeof(ChaIPPlugin).GetMethod("BuildReply", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, new object[] { from, text, group });

        // ---- one test a job ----

        [Fact]
        public void ChaIP_InPrivate_QueriesAndRepliesInTheTemplate()
        {
            using (var web = new LocalWebAnswer(u => Page))
            {
                Assert.Contains("QQClient.", Say(20001, "chaip").Message);
                Assert.Contains("https://ipquery.example/query.aspx?q=10000&g=0&k=20001", web.Urls);
                Assert.Contains("<div>IP 1.2.3.4 北京</div>", Build(20001, "ChaIP"));
            }
        }

        [Fact]
        public void ChaIP_InAGroup_RepliesAndQueriesAgainLater()
        {
            using (var web = new LocalWebAnswer(u => Page))
            {
                var e = Record.Exception(() => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs
                {
                    Cluster = new Cluster { ExternalId = 88, Name = "g" },
                    ClusterMember = new ClusterMember { QQ = 20002, Nick = "n" },
                    Message = "ChaIP"
                }));
                Assert.Contains("QQClient.", e.Message);
                Assert.Contains("https://ipquery.example/query.aspx?q=10000&g=88&k=20002", web.Urls);
                for (int i = 0; i < 40 && web.Urls.Count < 2; i++) Thread.Sleep(500);
                Assert.Contains(web.Urls, u => u.StartsWith("https://ipquery.example/query.aspx?q=%3Cdiv%3EIP"));
            }
        }

        [Fact]
        public void IpCommand_RepliesWithTheRawAnswerForTheAddress()
        {
            using (var web = new LocalWebAnswer(u => "raw"))
            {
                Assert.Equal("raw", Build(20003, "w2x7IP D1.2.3.4"));
                Assert.Contains("https://ipquery.example/query.aspx?q=1.2.3.4", web.Urls);
            }
        }

        // ---- rules the jobs rest on ----

        [Fact]
        public void OtherText_IsNotAnswered()
        {
            Assert.Null(Say(20004, "你好"));
        }
    }
}

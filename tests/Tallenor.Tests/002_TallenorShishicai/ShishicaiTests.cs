// Tests of 002_TallenorShishicai (ShishicaiPlugin, lottery draws). The jobs run in the host at the QQ stand-in
// (QQTestHost), which receives the posts and replies, with the draw feed (f.apiplus.net) answered by the web
// stand-in (bin/WebStub, one issue a minute). The command rules run on a client without a server, messages raised
// through its QQClientSDK, group texts read at its OutputReplace (stopped there), settings read from the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Shishicai;
using Xunit;

namespace Tallenor.Tests
{
    public class ShishicaiTests : IDisposable
    {
        const uint Admin = 20001, Owner = 20002, Member = 20003, Group = 2000100, Other = 2000200;
        static readonly string SettingsFile = Tallenor.Framework.Utils.Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(ShishicaiConfig).ToString()));
        readonly QQClient client = new QQClient(20000, "pw");
        readonly List<string> sent = new List<string>();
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

        string Private(uint from, string text) => QQTestHost.Logged(plugin, () => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = from, Message = text }));

        void Say(uint from, string text) => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs
        {
            Cluster = new Cluster { ExternalId = Group, Creator = Owner },
            ClusterMember = new ClusterMember { QQ = from },
            Message = text
        });

        [Fact]
        public void DrawsArePostedAtTheNextIssue_AndCommandsAnswered_AtTheQQStandIn()
        {
            new ShishicaiConfig { Clusters = new List<ClusterConfig> { new ClusterConfig { ExternalId = QQTestHost.GroupNumber, OldStatus = true } } }.Save();
            var admins = TallenorConfig.Me.AdminQQs;
            var added = !admins.Contains(QQTestHost.FriendQQ);
            if (added) admins.Add(QQTestHost.FriendQQ);
            try
            {
                using (new WebStandIn())
                using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Shishicai.dll"))
                {
                    host.Deliver("friend " + QQTestHost.FriendQQ + " 开启秒速领彩票 " + QQTestHost.GroupNumber);
                    Assert.Equal("操作成功", host.Next("friend-message")?.Text);
                    host.Deliver("group " + QQTestHost.GroupNumber + " " + QQTestHost.AdminQQ + " 关闭狗子秒速开彩");
                    // within a minute: the issue ends and its draw is posted with the nine before it
                    var texts = new[] { host.Next("group-message")?.Text, host.Next("group-message", 75000)?.Text };
                    Assert.Contains(texts, t => t?.EndsWith(" 操作成功") == true);
                    Assert.Contains(texts, t => Regex.Matches(t ?? "", "期开奖号码").Count == 10);
                }
            }
            finally
            {
                if (added) admins.Remove(QQTestHost.FriendQQ);
            }
        }

        [Fact]
        public void PrivateCommands_OfBotAdminsSwitchGroupsOnAndOff()
        {
            Start();
            Private(Admin, "开启秒速领彩票 111,222");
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

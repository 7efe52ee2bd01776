// Tests of 003_AutoReplyUi (RobotPlugin): made and started as the host does, requests and messages raised through
// the client's QQClientSDK. The request options are hidden strings: they run with the marker ("#<n>_{0}"), set in the
// settings file as a user would. Answers and replies are read at the QQ stand-in (QQTestHost); what is left
// unanswered is checked on a client without a server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Robot;
using Xunit;

namespace Tallenor.Tests
{
    public class RobotTests : IDisposable
    {
        const uint Bot = 30000, Friend = 30001, Group = 3000100;
        static readonly string SettingsFile = Tallenor.Framework.Utils.Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(RobotConfig).ToString()));
        static string T(int n) => StringResources.StringTable.GetString(n);
        readonly QQClient client = new QQClient(Bot, "pw");
        readonly List<string> sent = new List<string>();
        Plugin plugin;

        public RobotTests()
        {
            File.Delete(SettingsFile);
            client.User.Clusters.Add(new Cluster { ExternalId = Group });
            client.SDK.OutputReplace += (s, e) => { sent.Add(e.Type + ":" + e.QQ + ":" + e.Message); e.Cancel = true; };
        }

        public void Dispose()
        {
            plugin?.Stop();
            File.Delete(SettingsFile);
        }

        void Start(Action<RobotConfig> set = null)
        {
            var c = PluginConfig.FromFile<RobotConfig>();
            set?.Invoke(c);
            c.Save();
            plugin = PluginUtil.CreatePluginInstance(typeof(RobotPlugin).Assembly);
            plugin.InitQQClient(client);
            Assert.True(plugin.Start());
        }

        static QQTestHost Host(Action<RobotConfig> set = null)
        {
            var c = PluginConfig.FromFile<RobotConfig>();
            set?.Invoke(c);
            c.Save();
            var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Robot.dll");
            Assert.True(host.LoggedIn);
            return host;
        }

        [Fact]
        public void FriendRequest_IsAnsweredPerTheOptionOrThePassphrase()
        {
            using (var host = Host(c => { c.AddFriend = "芝麻开门"; c.AddFriendNote = "不认识"; c.AddFriendReply = "欢迎"; }))
            {
                host.Deliver("friendrequest 10007 路人 芝麻开门");
                Assert.Equal(10007u, host.Next("answer-friend 4")?.Target);
                // accepted: the new friend gets the AddMeFriend reply
                var welcome = host.Next("friend-message");
                Assert.Equal((10007u, "欢迎"), (welcome.Target, welcome.Text));
                host.Deliver("friendrequest 10008 路人 别的");
                Assert.Equal("不认识", host.Next("answer-friend 5")?.Text);
            }
            Start(c => c.AddFriend = T(0));
            var e = new AddMeFriendNeedAuthQQEventArgs { QQ = Friend, Message = "hi" };
            client.SDK.OnAddMeFriendNeedAuth(client, e);
            Assert.False(e.Cancel);
        }

        [Fact]
        public void JoinRequestAndInviteOfTheBot_AreApprovedAndAnIgnoreOptionLeavesThem()
        {
            using (var host = Host())
            {
                host.Deliver("request 123456 10007 hi");
                Assert.Equal(10007u, host.Next("approve")?.Target);
                host.Deliver("invite 123456 10002");
                Assert.Equal(QQTestHost.GroupNumber, host.Next("approve-invitation")?.Group);
            }
            Start(c => c.ClusterNeedAuth = T(0));
            var e = new AddToClusterNeedAuthQQEventArgs { Cluster = new Cluster { ExternalId = Group }, QQ = Friend, Message = "hi" };
            client.SDK.OnAddToClusterNeedAuth(client, e);
            client.SDK.OnAddedToClusterInvite(client, new AddedToClusterInviteQQEventArgs { Cluster = new Cluster { ExternalId = Group }, ClusterMember = new ClusterMember { QQ = Friend } });
            Assert.False(e.Cancel);
        }

        [Fact]
        public void AutoReplies_GoOutForEachEventWithAReplySet()
        {
            using (var host = Host(c => c.FriendMessage = "在忙"))
            {
                host.Deliver("join 123456 " + QQTestHost.BotQQ);
                Assert.EndsWith(T(1420), host.Next("group-message")?.Text);
                host.Deliver("temp 123456 10004 在吗");
                Assert.Equal(T(1488), host.Next("temp-message")?.Text);
                host.Deliver("signature 10002 新签名");
                Assert.Equal(T(1296), host.Next("friend-message")?.Text);
                host.Deliver("vibrate 10002");
                Assert.Equal(T(1564), host.Next("friend-message")?.Text);
                host.Deliver("vibrate 10002");
                Assert.Equal(T(1376), host.Next("friend-message")?.Text);
                host.Deliver("friend " + QQTestHost.FriendQQ + " 在吗");
                Assert.Equal("在忙", host.Next("friend-message")?.Text);
            }
        }

        [Fact]
        public void AutoReplies_ABlankReplyLeavesTheMessage()
        {
            Start(c => { c.TempReply = ""; c.FirstMessage = " "; });
            var im = new ReceiveNormalIMQQEventArgs { QQ = Friend, Message = "在吗" };
            client.SDK.OnReceiveNormalIM(client, im);
            client.SDK.OnReceiveTempIM(client, new ReceiveTempIMQQEventArgs { ExternalId = Group, QQ = Friend, Message = "在吗" });
            client.SDK.OnReceiveVibration(client, new ReceiveVibrationQQEventArgs { QQ = Friend, First = true });
            Assert.False(im.Cancel);
            Assert.Empty(sent);
        }

        [Fact]
        public void ShowForm_OpensTheSettingsFormWhichSavesOnClose()
        {
            Start();
            var shown = FormTest.ShowAndClose(plugin.ShowForm, f => f.Controls.Find("textBoxTempChatRaply", false).Single().Text = "稍后回复");
            Assert.Equal("AutoReplySettingsForm", shown?.GetType().Name);
            Assert.Equal("稍后回复", PluginConfig.FromFile<RobotConfig>().TempReply);
        }
    }
}

// Tests of 003_AutoReplyUi (RobotPlugin): made and started as the host does, requests and messages raised through
// the client's QQClientSDK. The request options are hidden strings: they run with the marker ("#<n>_{0}"), set in the
// settings file as a user would. Group and temp texts are read at the client's OutputReplace (and stopped there);
// offline, other actions end in the client's "no connection" exception.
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

        static void Offline(Exception ex) => Assert.True(ex?.Message.Contains("no connection to a QQ server") == true, ex?.ToString());

        Exception FriendRequest(string text) => Record.Exception(() => client.SDK.OnAddMeFriendNeedAuth(client, new AddMeFriendNeedAuthQQEventArgs { QQ = Friend, Message = text }));
        Exception JoinRequest(string text) => Record.Exception(() => client.SDK.OnAddToClusterNeedAuth(client, new AddToClusterNeedAuthQQEventArgs { Cluster = new Cluster { ExternalId = Group }, QQ = Friend, Message = text }));

        [Fact]
        public void FriendRequest_IsAnsweredPerTheAddFriendOption()
        {
            Start(c => c.AddFriend = T(8));
            Offline(FriendRequest("hi"));
        }

        [Fact]
        public void FriendRequest_IgnoreLeavesItAndAPassphraseIsAnsweredEitherWay()
        {
            Start(c => c.AddFriend = T(0));
            var e = new AddMeFriendNeedAuthQQEventArgs { QQ = Friend, Message = "hi" };
            client.SDK.OnAddMeFriendNeedAuth(client, e);
            Assert.False(e.Cancel);
            plugin.Stop();
            Start(c => c.AddFriend = "芝麻开门");
            Offline(FriendRequest("芝麻开门"));
            Offline(FriendRequest("别的"));
        }

        [Fact]
        public void GroupJoinRequest_IsAnsweredAndAnIgnoreOptionLeavesIt()
        {
            Start();
            Offline(JoinRequest("hi"));
            plugin.Stop();
            Start(c => c.ClusterNeedAuth = T(0));
            Assert.Null(JoinRequest("hi"));
        }

        [Fact]
        public void Invite_OfTheBotIsAnsweredAndOfAnotherMemberLeft()
        {
            Start();
            Exception Invite(uint qq) => Record.Exception(() => client.SDK.OnAddedToClusterInvite(client, new AddedToClusterInviteQQEventArgs { Cluster = new Cluster { ExternalId = Group }, ClusterMember = new ClusterMember { QQ = qq } }));
            Offline(Invite(Bot));
            Assert.Null(Invite(Friend));
        }

        [Fact]
        public void AutoReplies_GoOutForEachEventWithAReplySet()
        {
            Start(c => c.FriendMessage = "在忙");
            var sdk = client.SDK;
            sdk.OnAddedToCluster(client, new AddedToClusterQQEventArgs { Cluster = new Cluster { ExternalId = Group }, ClusterMember = new ClusterMember { QQ = Bot } });
            sdk.OnAddedToCluster(client, new AddedToClusterQQEventArgs { Cluster = new Cluster { ExternalId = Group }, ClusterMember = new ClusterMember { QQ = Friend } });
            sdk.OnReceiveTempIM(client, new ReceiveTempIMQQEventArgs { ExternalId = Group, QQ = Friend, Message = "在吗" });
            Assert.Equal(new[] { "1:0:" + T(1420), "2:" + Friend + ":" + T(1488) }, sent);
            Offline(Record.Exception(() => sdk.OnSignatureChanged(client, new SignatureChangedQQEventArgs { friend = new Friend { QQ = Friend } })));
            Offline(Record.Exception(() => sdk.OnReceiveVibration(client, new ReceiveVibrationQQEventArgs { QQ = Friend, First = true })));
            Offline(Record.Exception(() => sdk.OnReceiveVibration(client, new ReceiveVibrationQQEventArgs { QQ = Friend })));
            Offline(Record.Exception(() => sdk.OnAddMeFriend(client, new AddMeFriendQQEventArgs { QQ = Friend })));
            Offline(Record.Exception(() => sdk.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = Friend, Message = "在吗" })));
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
            Form shown = null;
            var t = new Timer { Interval = 300 };
            t.Tick += (s, e) =>
            {
                t.Stop();
                shown = Application.OpenForms.Cast<Form>().LastOrDefault();
                shown.Controls.Find("textBoxTempChatRaply", false).Single().Text = "稍后回复";
                shown.Close();
            };
            t.Start();
            Assert.True(plugin.ShowForm());
            Assert.Equal("AutoReplySettingsForm", shown?.GetType().Name);
            Assert.Equal("稍后回复", PluginConfig.FromFile<RobotConfig>().TempReply);
        }
    }
}

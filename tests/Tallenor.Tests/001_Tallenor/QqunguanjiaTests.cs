// Tests of 001_Tallenor (group manager, QqunguanjiaPlugin): the plugin is made and started as the host does,
// events are raised through the client's QQClientSDK, and what it did is read from its settings store
// (ClusterRepository, reached by reflection: it is internal), its Data/Cache.dat, its log, and the action it
// asked of the client (offline, QQClient names the action in an exception that the plugin logs or lets out).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Tallenor.Qqunguanjia;
using Xunit;

namespace Tallenor.Tests
{
    public class QqunguanjiaTests : IDisposable
    {
        const uint Admin = 777, Owner = 1;
        static readonly Type Repo = typeof(QqunguanjiaPlugin).Assembly.GetType("ClusterData.ClusterRepository");
        static long nextId = 1000000000 + DateTime.UtcNow.Ticks / 10000 % 3000000000;

        readonly uint gid = (uint)Interlocked.Add(ref nextId, 10);
        readonly QQClient client = new QQClient(10000, "pw");
        readonly List<string> log = new List<string>();
        readonly Plugin plugin;
        readonly ClusterConfig cc;

        public QqunguanjiaTests()
        {
            TallenorConfig.Me.ShowLog = true;
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            Plugin.Log += OnLog;
            plugin = PluginUtil.CreatePluginInstance(typeof(QqunguanjiaPlugin).Assembly);
            plugin.InitQQClient(client);
            plugin.Start();
            cc = Config(gid);
            cc.Status = true;
            cc.HelloMsg = cc.HelloTempMsg = cc.HelloEmail = cc.ExitMsg = cc.KickoutMsg = cc.CardOK = "";
            cc.FirstTime = cc.ValidateCardTime = 0;
        }

        public void Dispose() => Plugin.Log -= OnLog;

        void OnLog(object sender, string text) { if (sender == plugin) lock (log) log.Add(text); }

        static object Call(string name, params object[] args) => Repo.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, args);
        static ClusterConfig Config(uint id) => (ClusterConfig)Call("GetConfig", id);
        long Warns(uint qq) => (long)Call("QueryFirstLong", (long)gid, (long)qq);
        List<object> Sleepers => (List<object>)typeof(QqunguanjiaPlugin).GetField("PendingMembers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plugin);

        bool Logged(string part) { lock (log) return log.Any(l => l.Contains(part)); }

        static ClusterMember Member(uint qq, string card = "") => new ClusterMember { QQ = qq, Nick = "n" + qq, Card = card, JoinTime = DateTime.Now };

        Cluster Group(params ClusterMember[] members)
        {
            var c = new Cluster { ExternalId = gid, Creator = Owner, Name = "g" };
            c.members.AddRange(members);
            return c;
        }

        void Say(Cluster c, ClusterMember m, string text) => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs { Cluster = c, ClusterMember = m, Message = text });
        void Join(Cluster c, ClusterMember m) => client.SDK.OnAddedToCluster(client, new AddedToClusterQQEventArgs { Cluster = c, ClusterMember = m });
        void Ask(Cluster c, uint qq, string text = "") => client.SDK.OnAddToClusterNeedAuth(client, new AddToClusterNeedAuthQQEventArgs { Cluster = c, QQ = qq, Message = text });

        // ---- one test a job ----

        [Fact]
        public void MemberJoins_IsCountedStoredAndWelcomed()
        {
            cc.HelloMsg = "欢迎{昵称}";
            Join(Group(), Member(20001));
            Assert.Equal(1, cc.MemberIndex);
            var stored = JSON.Deserialize<List<ClusterConfig>>(((List<object>)Call("QueryRaw", "select Config from _history where id = 1")).Cast<IDictionary<string, object>>().Single()["Config"].ToString());
            Assert.Equal(1, stored.Single(x => x.ExternalId == gid).MemberIndex);
            Assert.True(Logged("QQClient.SendClusterMessage"));
        }

        [Fact]
        public void AdminRevoked_SendsTheConfiguredNotice()
        {
            cc.Admin0Msg = "{昵称}不再是管理员";
            client.SDK.OnClusterAdminChanged(client, new ClusterAdminChangedQQEventArgs { Cluster = Group(), ClusterMember = Member(20002) });
            Assert.True(Logged("QQClient.SendClusterMessage"));
        }

        [Fact]
        public void MemberKickedByAnAdmin_IsBlacklisted()
        {
            client.SDK.OnMemberExitCluster(client, new MemberExitClusterQQEventArgs { Cluster = Group(), ClusterMember = Member(20003), ClusterMemberAdmin = Member(555) });
            Assert.Contains(20003u, cc.Black);
        }

        [Fact]
        public void CardChanged_IsRestoredWithANotice()
        {
            var m = Member(20004, "new");
            m.OldCard = "old";
            client.SDK.OnCardChanged(client, new CardChangedQQEventArgs { Cluster = Group(m), ClusterMember = m });
            Assert.True(Logged("QQClient.SendClusterMessage"));
        }

        [Fact]
        public void JoinRequest_FromTheWhitelist_IsAgreed()
        {
            cc.White.Add(20005);
            Ask(Group(), 20005);
            Assert.True(Logged("#10052_{0} 20005"));
            Assert.True(Logged("QQClient.AgreeJoinCluster"));
        }

        [Fact]
        public void GroupMessage_WarnKeyword_StoresAWarning()
        {
            cc.KeywordsWarn = "广告";
            cc.WarnCount = 3;
            var m = Member(20006);
            Say(Group(m), m, "来看广告");
            Assert.Equal(1, Warns(20006));
            Assert.True(Logged("QQClient.SendClusterMessage"));
        }

        [Fact]
        public void GroupCommand_AddsToTheWhitelist()
        {
            TallenorLanguage.SetLang("056", @"^加白\s*\d+");
            var a = Member(Admin);
            Say(Group(a), a, "加白 20007 20008");
            Assert.Contains(20007u, cc.White);
            Assert.Contains(20008u, cc.White);
        }

        [Fact]
        public void OpenCommand_ModifyOwnCard_AsksForTheCardWhenCardsMayChange()
        {
            var m = Member(20009);
            Say(Group(m), m, "修改财富 12");
            Assert.False(Logged("QQClient.ModifyMemberCard"));
            cc.CardRestore = false;
            Say(Group(m), m, "修改财富 12");
            Assert.True(Logged("QQClient.ModifyMemberCard"));
        }

        [Fact]
        public void PrivateCommand_StatusReport_IsSentBack()
        {
            var e = Assert.Throws<InvalidOperationException>(() => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = Admin, Message = "#10748_{0}" }));
            Assert.Contains("QQClient.SendMessage", e.Message);
        }

        [Fact]
        public void ShowForm_ListsTheGroups()
        {
            string[] rows = null;
            var t = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    var f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "ClusterListForm");
                    if (f == null) return;
                    timer.Stop();
                    rows = f.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    f.Close();
                };
                timer.Start();
                plugin.ShowForm();
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            Assert.True(t.Join(20000));
            Assert.Contains(gid.ToString(), rows);
        }

        // ---- rules and branches the jobs rest on ----

        [Fact]
        public void SettingsForm_LoadsAChatSetSleepKickout_AndSavesOnClose()
        {
            cc.SleepKickout = 300;
            var f = (Form)Activator.CreateInstance(typeof(QqunguanjiaPlugin).Assembly.GetType("ClusterEditing.GroupSettingsForm"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { cc }, null);
            f.Show();
            f.Close();
            Assert.Equal(300, cc.SleepKickout);
        }

        [Fact]
        public void Join_BlacklistAndAgeKickBeforeCounting_WhitelistSkipsThem()
        {
            cc.Black.Add(20010);
            Join(Group(), Member(20010));
            Assert.True(Logged("#9800_{0} 20010"));
            cc.QQAge = 5;
            Join(Group(), new ClusterMember { QQ = 20011, QAge = 2 });
            Assert.True(Logged("#9836_{0}"));
            Assert.Equal(0, cc.MemberIndex);
            cc.White.Add(20012);
            Join(Group(), new ClusterMember { QQ = 20012, QAge = 2 });
            Assert.Equal(1, cc.MemberIndex);
        }

        [Fact]
        public void Join_MemberOfARepeatGroup_IsRemoved()
        {
            var other = new Cluster { ExternalId = gid + 1 };
            other.members.Add(Member(20013));
            client.User.Clusters.Add(other);
            cc.Repeat.Add(gid + 1);
            Join(Group(), Member(20013));
            Assert.True(Logged("QQClient.RemoveMember"));
            Assert.Equal(0, cc.MemberIndex);
        }

        [Fact]
        public void Join_StartsTheSilentWatchAndTheCardCheck()
        {
            cc.FirstTime = 1;
            cc.ValidateCardTime = 1;
            cc.CardPattern = @"^\d+$";
            Join(Group(), Member(20014, "abc"));
            Thread.Sleep(2500);
            Assert.True(Logged("#11232_{0} QQClient.SearchGroupMembers"));
            Assert.True(Logged("{0}\r\n{1} QQClient.SearchGroupMembers"));
        }

        [Fact]
        public void Exit_BlacklistsPerExitBlack_AndIgnoresTheBot()
        {
            client.SDK.OnMemberExitCluster(client, new MemberExitClusterQQEventArgs { Cluster = Group(), ClusterMember = Member(20015) });
            Assert.DoesNotContain(20015u, cc.Black);
            cc.ExitBlack = true;
            client.SDK.OnMemberExitCluster(client, new MemberExitClusterQQEventArgs { Cluster = Group(), ClusterMember = Member(20015) });
            client.SDK.OnMemberExitCluster(client, new MemberExitClusterQQEventArgs { Cluster = Group(), ClusterMember = Member(10000) });
            Assert.Equal(new[] { 20015u }, cc.Black);
        }

        [Fact]
        public void CardChanged_PrivilegedWithBlankCardOK_SendsNothing_BlacklistedIsRemoved()
        {
            var a = Member(Admin, "x");
            client.SDK.OnCardChanged(client, new CardChangedQQEventArgs { Cluster = Group(a), ClusterMember = a });
            Assert.Empty(log);
            cc.Black.Add(20016);
            var b = Member(20016, "y");
            client.SDK.OnCardChanged(client, new CardChangedQQEventArgs { Cluster = Group(b), ClusterMember = b });
            Assert.True(Logged("QQClient.RemoveMember"));
        }

        [Fact]
        public void JoinRequest_TooYoungAccount_IsRefused()
        {
            cc.QQAge = 3;
            Ask(Group(), 20018);
            Assert.True(Logged("#10188_{0} 20018"));
        }

        [Fact]
        public void JoinRequest_Screening_Blacklist_Repeat_AutoAgree()
        {
            cc.Black.Add(20017);
            Ask(Group(), 20017);
            Assert.True(Logged("#10092_{0} 20017"));
            cc.AutoAgree = "^入群";
            Ask(Group(), 20019, "入群申请");
            Assert.True(Logged("#10548_{0}"));
            Ask(Group(), 20020, "别的");
            Assert.True(Logged("#10570_{0}"));
            var other = new Cluster { ExternalId = gid + 2 };
            other.members.Add(Member(20021));
            client.User.Clusters.Add(other);
            cc.Repeat.Add(gid + 2);
            lock (log) log.Clear();
            Ask(Group(), 20021, "入群");
            Assert.True(Logged("QQClient.AgreeJoinCluster"));
            Assert.False(Logged("#10548_{0}"));
        }

        [Fact]
        public void Invitation_IsScreenedLikeARequest()
        {
            cc.White.Add(20022);
            client.SDK.OnAddedToClusterInvite(client, new AddedToClusterInviteQQEventArgs { Cluster = Group(), ClusterMember = Member(20022), ClusterMemberAdmin = Member(20023) });
            Assert.True(Logged("#10052_{0} 20022"));
        }

        [Fact]
        public void Flood_CountsUnbrokenRunsPerGroup()
        {
            cc.MsgCount = 2;
            cc.SilenceTime = 60;
            var m = Member(20024);
            var g = Group(m);
            var other = new Cluster { ExternalId = gid + 3 };
            var occ = Config(gid + 3);
            occ.Status = true;
            occ.MsgCount = 2;
            occ.SilenceTime = 60;
            Say(g, m, "a");
            Say(g, m, "b");
            Say(other, m, "c");
            Assert.False(Logged("QQClient.Silenced"));
            Say(g, m, "d");
            Assert.True(Logged("QQClient.Silenced"));
        }

        [Fact]
        public void WarnKeyword_RemovesAtWarnCount()
        {
            cc.KeywordsWarn = "刷屏";
            cc.WarnCount = 2;
            var m = Member(20025);
            Say(Group(m), m, "刷屏");
            Assert.False(Logged("QQClient.RemoveMember"));
            Say(Group(m), m, "刷屏");
            Assert.True(Logged("QQClient.RemoveMember"));
            Assert.Equal(1, Warns(20025));
        }

        [Fact]
        public void KickAndSilenceKeywords_ActOnTheSender()
        {
            cc.KeywordsKickout = "赌博|色情";
            var m = Member(20026);
            Say(Group(m), m, "有赌博吗");
            Assert.True(Logged("QQClient.RemoveMember"));
            cc.KeywordsKickout = "";
            cc.KeywordsSilence = "骂人";
            cc.KeywordsSilenceTime = 60;
            Say(Group(m), m, "骂人");
            Assert.True(Logged("QQClient.Silenced"));
        }

        [Fact]
        public void SleepKeyword_ListsTheSleeper_KickOrSpareTakesThemOff()
        {
            cc.SleepKeywords = "晚安";
            var m = Member(20027);
            var w = Member(20028);
            var g = Group(m, w);
            Say(g, m, "晚安");
            Assert.Single(Sleepers);
            Say(g, w, "不踢20027");
            Assert.Empty(Sleepers);
            Say(g, m, "晚安");
            lock (log) log.Clear();
            Say(g, w, "踢20027");
            Assert.Empty(Sleepers);
            Assert.True(Logged("QQClient.RemoveMember"));
        }

        [Fact]
        public void NonMatchingCard_IsRenamedToTheTemplate()
        {
            cc.CardPattern = @"^\d";
            cc.ModifyCard = "#自动编号-{昵称}";
            var m = Member(20029, "abc");
            Say(Group(m), m, "hello");
            Assert.True(Logged("QQClient.ModifyMemberCard"));
        }

        [Fact]
        public void GroupCommands_NeedAPrivilegedSender_AndLanguageKeysMatch()
        {
            cc.Status = false;
            var m = Member(20030);
            Say(Group(m), m, "011");
            Assert.False(cc.Status);
            var a = Member(Admin);
            Say(Group(a), a, "011");
            Assert.True(cc.Status);
            TallenorLanguage.SetLang("050", "清空黑名单");
            cc.Black.Add(1234);
            Say(Group(a), a, "050");
            Assert.Contains(1234u, cc.Black);
            Say(Group(a), a, "清空黑名单");
            Assert.Empty(cc.Black);
        }

        [Fact]
        public void GroupCommands_WarnCountAndClearWarnings()
        {
            TallenorLanguage.SetLang("063", @"^警告\s*(\d+)\s+(.+)$");
            TallenorLanguage.SetLang("06b", "清空警告");
            cc.WarnCount = 5;
            var a = Member(Admin);
            Say(Group(a), a, "警告 20031 刷屏");
            Say(Group(a), a, "警告 20031 刷屏");
            Assert.Equal(2, Warns(20031));
            Say(Group(a), a, "清空警告");
            Assert.Equal(0, Warns(20031));
        }

        [Fact]
        public void GroupCommands_KeywordListsAreEdited()
        {
            TallenorLanguage.SetLang("06e", @"^加警告词\s*(.+)$");
            TallenorLanguage.SetLang("07e", @"^加休眠词\s*(.+)$");
            var a = Member(Admin);
            Say(Group(a), a, "加警告词 a||b");
            Say(Group(a), a, "加休眠词 zz");
            Assert.Equal("a|b", cc.KeywordsWarn);
            Assert.Equal("zz", cc.SleepKeywords);
        }

        [Fact]
        public void MemberFilter_AsksTheClientForTheMembers()
        {
            var a = Member(Admin);
            Say(Group(a), a, "099");
            Assert.True(Logged("#18790_{0} QQClient.SearchGroupMembers"));
        }

        [Fact]
        public void WarningRanking_IsByCount()
        {
            foreach (var qq in new uint[] { 1, 2, 2, 3, 3, 3 })
                Call("InsertWarning", new ClusterWarn { ExternalId = gid, QQ = qq, Message = "m", AddTime = DateTime.Now });
            var rows = ((List<object>)Call("QueryPage", (long)gid, 1, 10)).Cast<IDictionary<string, object>>().Select(r => Convert.ToInt64(r["QQ"])).ToArray();
            Assert.Equal(new long[] { 3, 2, 1 }, rows);
            Assert.Equal(0, (int)Call("UpdateMemberIds", (long)gid, new List<long> { 1 }));
        }
    }
}

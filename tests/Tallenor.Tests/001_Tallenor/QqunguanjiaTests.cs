// Tests of 001_Tallenor (group manager, QqunguanjiaPlugin) through the running program: QQTestHost starts the
// QQ stand-in and loads the plugin as the host does; each test delivers a message or event at the stand-in
// (group 123456: owner 10002, admin 10003, member 10004 小明) and checks the request the stand-in received
// (reply, kick, mute, card, approve/deny) and the settings store (ClusterRepository, by reflection: it is internal).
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
    /// <summary>one stand-in and the plugin running in the host for all the tests of the class</summary>
    public class QqunguanjiaHost : IDisposable
    {
        public QQTestHost Host { get; } = QQTestHost.Start(QQTestHost.Password, "Tallenor.Qqunguanjia.dll");
        public void Dispose() => Host.Dispose();
    }

    public class QqunguanjiaTests : IClassFixture<QqunguanjiaHost>
    {
        const uint G = QQTestHost.GroupNumber, Owner = QQTestHost.OwnerQQ, Admin = QQTestHost.AdminQQ, Member = QQTestHost.MemberQQ;
        static readonly Type Repo = typeof(QqunguanjiaPlugin).Assembly.GetType("ClusterData.ClusterRepository");

        readonly QQTestHost host;
        readonly ClusterConfig cc;

        public QqunguanjiaTests(QqunguanjiaHost fixture)
        {
            host = fixture.Host;
            Assert.True(host.LoggedIn);
            host.Rest();
            Sleepers.Clear();
            Config(G);
            cc = Fresh(G);
            Call("DeleteById", (long)G);
        }

        static object Call(string name, params object[] args) => Repo.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, args);
        static ClusterConfig Config(uint id) => (ClusterConfig)Call("GetConfig", id);

        /// <summary>a group's settings, on, with no welcome, notices or timed checks</summary>
        static ClusterConfig Fresh(uint id)
        {
            var c = new ClusterConfig { ExternalId = id, Status = true, HelloMsg = "", HelloTempMsg = "", HelloEmail = "", ExitMsg = "", KickoutMsg = "", CardOK = "", CardSilence = 0, FirstTime = 0, ValidateCardTime = 0 };
            var list = (List<ClusterConfig>)Repo.GetField("ClusterConfigs").GetValue(null);
            list.RemoveAll(x => x.ExternalId == id);
            list.Add(c);
            return c;
        }

        long Warns(uint qq) => (long)Call("QueryFirstLong", (long)G, (long)qq);
        List<object> Sleepers => (List<object>)typeof(QqunguanjiaPlugin).GetField("PendingMembers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(host.Plugins.Single());
        static bool Until(Func<bool> done) { for (int i = 0; i < 50 && !done(); i++) Thread.Sleep(100); return done(); }

        void Say(uint qq, string text) => host.Deliver("group " + G + " " + qq + " " + text);

        /// <summary>the next request of that kind, checked for its target</summary>
        SentRequest Sent(string kind, uint target, int ms = 5000)
        {
            var r = host.Next(kind, ms);
            Assert.True(r != null, kind + " not sent");
            Assert.Equal(target, r.Target);
            return r;
        }

        // ---- one test a job ----

        [Fact]
        public void MemberJoins_IsCountedWelcomedInTheGroupByTempMessageAndByMail_AndGetsTheCard()
        {
            cc.HelloMsg = "欢迎{昵称}";
            cc.HelloTempMsg = "你好";
            cc.HelloEmail = "欢迎\n你好";
            cc.ModifyCard = "新人";
            using (var mail = new TestMail("bot@example.com"))
            {
                host.Deliver("join 123456 20001");
                Assert.Contains("RCPT TO:<20001@qq.com>", mail.Receive());
            }
            Assert.Contains("欢迎网友20001", host.Next("group-message").Text);
            Assert.Equal("你好", Sent("temp-message", 20001).Text);
            Assert.Equal("新人", Sent("card", 20001).Text);
            Assert.Equal(1, cc.MemberIndex);
            var stored = JSON.Deserialize<List<ClusterConfig>>(((List<object>)Call("QueryRaw", "select Config from _history where id = 1")).Cast<IDictionary<string, object>>().Single()["Config"].ToString());
            Assert.Equal(1, stored.Single(x => x.ExternalId == G).MemberIndex);
        }

        [Fact]
        public void AdminRevoked_SendsTheConfiguredNotice_NamingTheOwner()
        {
            cc.Admin0Msg = "{昵称}不再是管理员 #欢迎者QQ";
            host.Deliver("admin 123456 10005 0");
            Assert.Contains("不再是管理员 10002", host.Next("group-message").Text);
        }

        [Fact]
        public void MemberKickedByAnAdmin_IsAnnouncedAndBlacklisted()
        {
            cc.KickoutMsg = "被请出去了";
            host.Deliver("leave 123456 20003 10003");
            Assert.Contains("被请出去了", host.Next("group-message").Text);
            Assert.True(Until(() => cc.Black.ToArray().Contains(20003u)));
        }

        [Fact]
        public void CardChanged_IsRestoredWithANotice()
        {
            var old = host.Client.GetClusterMemberInfo(G, Member).Card;
            host.Deliver("card 123456 10004 新名片");
            Assert.NotNull(host.Next("group-message"));
            Assert.Equal(old, Sent("card", Member).Text);
        }

        [Fact]
        public void JoinRequest_FromTheWhitelist_IsAgreed()
        {
            cc.White.Add(20005);
            host.Deliver("request 123456 20005 hi");
            Sent("approve", 20005);
        }

        [Fact]
        public void GroupMessage_WarnKeyword_StoresAWarningAndWarns_RemovesAtWarnCount()
        {
            cc.KeywordsWarn = "广告";
            cc.WarnCount = 2;
            Say(20006, "来看广告");
            Assert.NotNull(host.Next("group-message"));
            Assert.Equal(1, Warns(20006));
            Assert.Null(host.Next("kick", 500));
            Say(20006, "来看广告");
            Sent("kick", 20006);
            Assert.True(Until(() => Warns(20006) == 2));
        }

        [Fact]
        public void GroupCommand_AddsToTheWhitelist()
        {
            Say(Admin, "056 20007 20008");
            Assert.NotNull(host.Next("group-message"));
            Assert.Contains(20007u, cc.White);
            Assert.Contains(20008u, cc.White);
        }

        [Fact]
        public void OpenCommand_ModifyOwnCard_RefusedToMembersWhileCardsAreRestored_TheOwnerMay()
        {
            Say(20009, "修改财富 12");
            Assert.NotNull(host.Next("group-message"));
            Assert.Null(host.Next("card", 500));
            Say(Owner, "修改财富 12");
            Assert.Equal("12", Sent("card", Owner).Text);
        }

        [Fact]
        public void PrivateCommand_StatusReport_IsSentBack()
        {
            TallenorConfig.Me.AdminQQs.Add(QQTestHost.FriendQQ);
            try
            {
                host.Deliver("friend 10002 #10748_{0}");
                Assert.Contains("123456 测试群 开", Sent("friend-message", QQTestHost.FriendQQ).Text);
            }
            finally
            {
                TallenorConfig.Me.AdminQQs.Remove(QQTestHost.FriendQQ);
            }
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
                host.Plugins.Single().ShowForm();
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            Assert.True(t.Join(20000));
            Assert.Contains(G.ToString(), rows);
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
            host.Deliver("join 123456 20010");
            Sent("kick", 20010);
            cc.QQAge = 5;
            host.Deliver("join 123456 20011");
            Sent("kick", 20011);
            Assert.Equal(0, cc.MemberIndex);
            cc.White.Add(20012);
            host.Deliver("join 123456 20012");
            Assert.True(Until(() => cc.MemberIndex == 1));
            Assert.Null(host.Next("kick", 500));
        }

        [Fact]
        public void Join_MemberOfARepeatGroup_IsRemoved()
        {
            cc.Repeat.Add(654321);
            cc.HelloMsg = "欢迎";
            host.Deliver("join 123456 10006");
            Sent("kick", 10006);
            Assert.Null(host.Next("group-message", 1000));
            Assert.Equal(0, cc.MemberIndex);
        }

        [Fact]
        public void Join_SilentWatchAndCardCheck_RefreshTheMembersAndKick()
        {
            cc.FirstTime = 1;
            cc.ValidateCardTime = 1;
            cc.CardPattern = @"^\d+$";
            host.Deliver("join 123456 20014");
            Assert.NotNull(host.Next("group-info", 8000));
            Sent("kick", 20014, 8000);
        }

        [Fact]
        public void Join_SilentWatch_KicksTheNewcomerWhoStaysSilent_NotTheOneWhoSpoke()
        {
            cc.FirstTime = 2;
            host.Deliver("join 123456 20015");
            host.Deliver("join 123456 20016");
            Say(20016, "你好");
            Sent("kick", 20015, 8000);
            Assert.Null(host.Next("kick", 3000));
        }

        [Fact]
        public void Exit_BlacklistsPerExitBlack()
        {
            cc.ExitMsg = "走了";
            host.Deliver("leave 123456 20015");
            Assert.Contains("走了", host.Next("group-message").Text);
            Assert.DoesNotContain(20015u, cc.Black);
            cc.ExitBlack = true;
            host.Deliver("leave 123456 20015");
            Assert.NotNull(host.Next("group-message"));
            Assert.True(Until(() => cc.Black.ToArray().SequenceEqual(new[] { 20015u })));
        }

        [Fact]
        public void CardChanged_ByAdminOrOwnerWithBlankCardOK_SendsNothing_BlacklistedIsRemoved()
        {
            host.Deliver("card 123456 10003 x");
            host.Deliver("card 123456 10002 x");
            Assert.Empty(host.Rest(1000));
            cc.Black.Add(10005);
            host.Deliver("card 123456 10005 y");
            Sent("kick", 10005);
        }

        [Fact]
        public void JoinRequest_Screening_Age_Blacklist_AutoAgree_Repeat()
        {
            cc.QQAge = 3;
            host.Deliver("request 123456 20018 hi");
            Sent("deny", 20018);
            cc.QQAge = 0;
            cc.Black.Add(20017);
            cc.AutoAgreeMsg = "不收";
            host.Deliver("request 123456 20017 hi");
            Assert.Equal("不收", Sent("deny", 20017).Text);
            cc.AutoAgree = "^入群";
            host.Deliver("request 123456 20019 入群申请");
            Sent("approve", 20019);
            host.Deliver("request 123456 20020 别的");
            Sent("deny", 20020);
            cc.Repeat.Add(654321);
            host.Deliver("request 123456 10006 入群");
            Sent("deny", 10006);
            Assert.Null(host.Next("approve", 500));
        }

        [Fact]
        public void Invitation_OfTheBotItself_IsNotScreened()
        {
            host.Deliver("invite 123456 10002");
            Assert.DoesNotContain(host.Rest(1000), r => r.Kind == "approve" || r.Kind == "deny");
        }

        [Fact]
        public void Flood_CountsUnbrokenRunsPerGroup()
        {
            cc.MsgCount = 2;
            cc.SilenceTime = 60;
            var other = Fresh(654321);
            other.MsgCount = 2;
            other.SilenceTime = 60;
            // the client hands each message on as it comes (in parallel): paced like a chat
            foreach (var line in new[] { "group 123456 20024 a", "group 123456 20024 b", "group 654321 20024 c" })
            {
                host.Deliver(line);
                Thread.Sleep(300);
            }
            Assert.Null(host.Next("mute", 500));
            Say(20024, "d");
            Assert.Equal("60", Sent("mute", 20024).Text);
        }

        [Fact]
        public void KickAndSilenceKeywords_ActOnTheSender()
        {
            cc.KeywordsKickout = "赌博|色情";
            Say(20026, "有赌博吗");
            Sent("kick", 20026);
            cc.KeywordsKickout = "";
            cc.KeywordsSilence = "骂人";
            cc.KeywordsSilenceTime = 60;
            Say(20026, "骂人");
            Assert.Equal("60", Sent("mute", 20026).Text);
        }

        [Fact]
        public void SleepKeyword_ListsTheSleeper_KickOrSpareTakesThemOff()
        {
            cc.SleepKeywords = "晚安";
            Say(20027, "晚安");
            Assert.Equal("600", Sent("mute", 20027).Text);
            Assert.DoesNotContain("{昵称}", host.Next("group-message").Text);
            Assert.True(Until(() => Sleepers.Count == 1));
            Say(20028, "不踢20027");
            Assert.True(Until(() => Sleepers.Count == 0));
            Say(20027, "晚安");
            Assert.True(Until(() => Sleepers.Count == 1));
            Say(20028, "踢20027");
            Sent("kick", 20027);
            Assert.Empty(Sleepers);
        }

        [Fact]
        public void NonMatchingCard_IsRenamedToTheTemplate_TheOwnersIsNot()
        {
            cc.CardPattern = @"^\d";
            cc.ModifyCard = "新-{昵称}";
            Say(Owner, "hello");
            Assert.Null(host.Next("card", 1000));
            Say(Member, "hello");
            Assert.StartsWith("新-", Sent("card", Member).Text);
        }

        [Fact]
        public void GroupCommands_NeedAPrivilegedSender_AndLanguageKeysMatch()
        {
            cc.Status = false;
            Say(Member, "011");
            Assert.Null(host.Next("group-message", 1000));
            Say(Owner, "011");
            Assert.NotNull(host.Next("group-message"));
            Assert.True(cc.Status);
            cc.Black.Add(1234);
            Say(Admin, "050");
            Assert.True(Until(() => cc.Black.Count == 0));
        }

        [Fact]
        public void GroupCommand_ClearsTheWarnings()
        {
            Call("InsertWarning", new ClusterWarn { ExternalId = G, QQ = 20031, Message = "m", AddTime = DateTime.Now });
            Assert.Equal(1, Warns(20031));
            Say(Admin, "06b");
            Assert.True(Until(() => Warns(20031) == 0));
        }

        [Fact]
        public void MemberFilter_RefreshesTheMembersAndAnswers()
        {
            Say(Admin, "099");
            Assert.NotNull(host.Next("group-info"));
            Assert.NotNull(host.Next("group-message"));
        }

        [Fact]
        public void WarningRanking_IsByCount()
        {
            foreach (var qq in new uint[] { 1, 2, 2, 3, 3, 3 })
                Call("InsertWarning", new ClusterWarn { ExternalId = G, QQ = qq, Message = "m", AddTime = DateTime.Now });
            var rows = ((List<object>)Call("QueryPage", (long)G, 1, 10)).Cast<IDictionary<string, object>>().Select(r => Convert.ToInt64(r["QQ"])).ToArray();
            Assert.Equal(new long[] { 3, 2, 1 }, rows);
            Assert.Equal(0, (int)Call("UpdateMemberIds", (long)G, new List<long> { 1 }));
        }
    }
}

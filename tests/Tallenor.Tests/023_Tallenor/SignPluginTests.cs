// Tests of 023_Tallenor (daily check-in, SignPlugin): made and started as the host does, messages raised through the
// client's QQClientSDK; what it did is read from its store (ClusterRepository, internal: reached by reflection), the
// credits in TallenorDb, and, offline, the send QQClient names in its exception. Each test uses its own group.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dapper;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Tallenor.Sign;
using Xunit;

namespace Tallenor.Tests
{
    public class SignPluginTests
    {
        static readonly Type Repo = typeof(SignPlugin).Assembly.GetType("ClusterStorage.ClusterRepository");
        static long next = 20000000 + DateTime.UtcNow.Ticks / 10000000 % 100000000 * 10;

        readonly uint gid = (uint)Interlocked.Add(ref next, 10), owner, member;
        readonly QQClient client = new QQClient(10000, "pw");
        readonly Cluster group;
        readonly Plugin plugin;

        public SignPluginTests()
        {
            owner = gid + 1; member = gid + 2;
            group = new Cluster { ExternalId = gid, Creator = owner, Name = "g" };
            group.members.AddRange(new[] { new ClusterMember { QQ = owner, Nick = "owner" }, new ClusterMember { QQ = member, Nick = "member" } });
            client.User.Clusters.Add(group);
            plugin = PluginUtil.CreatePluginInstance(typeof(SignPlugin).Assembly);
            plugin.InitQQClient(client);
            Assert.True(plugin.Start());
        }

        static object Call(string name, params object[] args) => Repo.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
        static ConfigObj StoredConf(uint id) => JSON.Deserialize<ConfigObj>(((System.Collections.Generic.List<ClusterConfig>)Call("GetAllClusterConfigs")).Single(c => c.ExternalId == id).ConfigJSON);
        ClusterSign Row(uint qq) => ((ClusterSign)Call("GetClusterSign", gid, qq));
        void Seed(ClusterSign s) { s.ExternalId = gid; Call("SaveClusterSign", s); }
        long Credits(uint qq) => TallenorDb.GetExtcredits(gid, qq).Get(0);

        ReceiveClusterIMQQEventArgs Say(uint qq, string text)
        {
            var e = new ReceiveClusterIMQQEventArgs { Cluster = group, ClusterMember = group.members.FirstOrDefault(m => m.QQ == qq) ?? new ClusterMember { QQ = qq, Nick = "n" }, Message = text };
            client.SDK.OnReceiveClusterIM(client, e);
            return e;
        }
        static void Sends(string action, Action a) => Assert.Contains("QQClient." + action, Assert.Throws<InvalidOperationException>(a).Message);
        void Configure(string body) => Sends("SendClusterMessage", () => Say(owner, "签到配置\n" + body));

        // ---- one test a job ----

        [Fact]
        public void CheckIn_AwardsPointsWithStreakFactor_AndReplies()
        {
            Configure("积分数量:10-10\n积分递增:10\n新用户赠送:0");
            Seed(new ClusterSign { QQ = member, Nick = "m", SignCount = 2, Continue = 2, LastSignTime = DateTime.Today.AddDays(-1).AddHours(9), AddTime = DateTime.Now, LastSentTime = DateTime.Today.AddDays(-1) });
            var before = Credits(member);
            Sends("SendClusterMessage", () => Say(member, "签到"));
            Assert.Equal(before + 12, Credits(member)); // 10 x 1.1^2 = 12.1
        }

        [Fact]
        public void EveryMessage_CountsTheMember_AndFirstMessageOfTheDayGreetsOrChecksIn()
        {
            Say(member, "hello");
            Say(member, "again");
            var row = Row(member);
            Assert.Equal(2, row.SentCount);
            Assert.Null(row.LastSignTime);
            Configure("是否发送打招呼:是\n积分数量:10-10\n新用户赠送:0");
            var before = Credits(gid + 3);
            Sends("SendClusterMessage", () => Say(gid + 3, "hi"));
            Assert.Equal(before + 10, Credits(gid + 3));
            Configure("用户打招乎:早#用户昵称# 早 早\n是否发送打招呼:否");
            Sends("SendClusterMessage", () => Say(gid + 4, "hi"));
            Assert.Equal(0, Credits(gid + 4));
        }

        [Fact]
        public void TextTriggers_Answer_AndRandomRewardPays()
        {
            foreach (var t in new[] { "我的信息", "用户等级", "排名", "本月排名", "今日排名", "签到排名", "本月发言", "签到说明" })
                Sends("SendClusterMessage", () => Say(member, t));
            Configure("随机奖励积分机率:1000\n随机奖励积分数量:7-7");
            var before = Credits(member);
            Sends("SendClusterMessage", () => Say(member, "chat"));
            Assert.Equal(before + 7, Credits(member));
        }

        [Fact]
        public void GroupAdminCommands_SwitchDeleteViewAndConfigure()
        {
            Sends("SendClusterMessage", () => Say(owner, "关闭"));
            Assert.False(StoredConf(gid).Status);
            Say(member, "签到"); // off: nothing happens
            Sends("SendClusterMessage", () => Say(owner, "开启"));
            Assert.True(StoredConf(gid).Status);
            Sends("SendClusterMessage", () => Say(owner, "查看"));
            Seed(new ClusterSign { QQ = gid + 5, AddTime = DateTime.Now, LastSentTime = DateTime.Now.AddDays(-10), LastSignTime = DateTime.Now.AddDays(-10) });
            Seed(new ClusterSign { QQ = gid + 6, AddTime = DateTime.Now, LastSentTime = DateTime.Now, LastSignTime = DateTime.Now.AddDays(-10) });
            Seed(new ClusterSign { QQ = gid + 7, AddTime = DateTime.Now, LastSentTime = DateTime.Now, LastSignTime = DateTime.Now });
            Sends("SendClusterMessage", () => Say(owner, "删3"));
            Assert.Null(Row(gid + 5));
            Sends("SendClusterMessage", () => Say(owner, "清掉3"));
            Assert.Null(Row(gid + 6));
            Assert.NotNull(Row(gid + 7));
            Configure("打卡命令:^打卡$\n积分数量:3-9");
            Assert.Equal("^打卡$", StoredConf(gid).Cmd);
            Assert.Equal(9, StoredConf(gid).Max);
        }

        [Fact]
        public void PrivateCommand_SetsTheGroupWithSeveralLines()
        {
            Sends("SendMessage", () => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = owner, Message = "签到配置:" + gid + "\n打卡命令:^打卡$\n每X天加等级进度:0 5 9\nTop:3" }));
            var c = StoredConf(gid);
            Assert.Equal("^打卡$", c.Cmd);
            Assert.Equal(new[] { 0, 5, 9 }, c.Days);
            Assert.Equal(3, c.Top);
            Sends("SendMessage", () => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = owner, Message = "关闭:" + gid + "\n" }));
            Assert.False(StoredConf(gid).Status);
        }

        [Fact]
        public void ShowForm_OpensTheManagerForm()
        {
            var t = new System.Windows.Forms.Timer { Interval = 500 };
            t.Tick += (s, e) => { t.Stop(); foreach (var f in Application.OpenForms.Cast<Form>().ToList()) f.Close(); };
            t.Start();
            Assert.True(plugin.ShowForm());
        }

        // ---- rules and error paths ----

        [Fact]
        public void CheckIn_OutsideHours_OrRepeated_GivesNoAward_OrDeductsTheRepeatCost()
        {
            Configure("允许打卡时间:" + (DateTime.Now.Hour + 1) % 24);
            var before = Credits(member);
            Sends("SendClusterMessage", () => Say(member, "签到"));
            Assert.Equal(before, Credits(member));
            Configure("允许打卡时间:" + string.Join(" ", Enumerable.Range(0, 24)) + "\n可重复打卡奖励:3-3");
            Seed(new ClusterSign { QQ = member, SignCount = 1, Continue = 1, LastSignTime = DateTime.Now, AddTime = DateTime.Now, LastSentTime = DateTime.Now });
            Sends("SendClusterMessage", () => Say(member, "签到"));
            Assert.Equal(before - 3, Credits(member));
        }

        [Fact]
        public void EarlyBird_CountsTodaysCheckIns_NotTodaysSpeakers()
        {
            Configure("积分数量:10-10\n积分递增:0\n新用户赠送:1\n赠送积分:50");
            Say(gid + 8, "just talking");
            var before = Credits(member);
            Sends("SendClusterMessage", () => Say(member, "签到"));
            Assert.Equal(before + 15, Credits(member));
        }

        [Fact]
        public void Rankings_ListOnlyThisGroup_InOrder()
        {
            Seed(new ClusterSign { QQ = gid + 3, SignCount = 1, AddTime = DateTime.Now, LastSentTime = DateTime.Now });
            Seed(new ClusterSign { QQ = gid + 4, SignCount = 5, AddTime = DateTime.Now, LastSentTime = DateTime.Now });
            Call("SaveClusterSign", new ClusterSign { ExternalId = gid + 1, QQ = 1, SignCount = 9, AddTime = DateTime.Now, LastSentTime = DateTime.Now });
            var page = (System.Collections.Generic.List<ClusterSign>)Call("GetClusterSignPage", (long)gid, 10);
            Assert.Equal(new long[] { gid + 4, gid + 3 }, page.Select(s => s.QQ));
            var month = (System.Collections.Generic.List<ClusterSign>)Call("GetClusterSignsBetween", (long)gid, 10, new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1));
            Assert.Equal(2, month.Count);
        }

        [Fact]
        public void AdminCommands_FromMembers_OrWithoutANumber_AreNotCommands()
        {
            Say(member, "关闭");
            Say(owner, "删掉吧");
            Assert.True(StoredConf(gid).Status);
            Sends("SendClusterMessage", () => Say(owner, "签到配置\n不存在的键:1"));
            Sends("SendClusterMessage", () => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs { Cluster = new Cluster { ExternalId = 1, Creator = owner }, ClusterMember = new ClusterMember { QQ = owner }, Message = "开启" }));
            Assert.False(StoredConf(1).Status);
        }

        [Fact]
        public void Tags_ShowDaysAndTheBalance()
        {
            var replace = typeof(SignPlugin).GetMethod("ReplaceTags", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string), typeof(ConfigObj), typeof(ClusterSign), typeof(Extcredits) }, null);
            var text = (string)replace.Invoke(plugin, new object[] { "#每x天加等级进度#|#用户当前积分#", new ConfigObj(), new ClusterSign { Extcredits = 4 }, new Extcredits { Extcredits0 = 99 } });
            Assert.Equal("0 7 30|99" + plugin.Config.ExtcreditsType[0], text);
        }
    }
}

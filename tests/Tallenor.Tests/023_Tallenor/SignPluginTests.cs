// Tests of 023_Tallenor (daily check-in, SignPlugin): the host runs the plugin (QQTestHost), group messages are
// delivered at the QQ stand-in and the replies it received are checked, with the store (ClusterRepository, internal:
// reached by reflection) and the credits in TallenorDb. Each test starts from default settings and no member rows
// for the stand-in's group. Several-line private commands go to the stand-in with \n for each line break.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Dapper;
using Tallenor.Sign;
using Xunit;

namespace Tallenor.Tests
{
    public class SignPluginTests : IDisposable
    {
        const uint gid = 123456, admin = 10003, member = 10004, other = 10005; // bin/QQServer.state.txt
        static readonly Type Repo = typeof(SignPlugin).Assembly.GetType("ClusterStorage.ClusterRepository");
        readonly QQTestHost host;

        public SignPluginTests()
        {
            var c = (ClusterConfig)Call("GetClusterConfigByExternalId", gid);
            c.ConfigObj = new ConfigObj();
            Call("SaveClusterConfig", c);
            foreach (var g in new[] { gid, 654321u }) Call("UpdateSignSentTime", g, DateTime.MaxValue);
            Seed(null);
            host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Sign.dll");
        }

        public void Dispose() => host.Dispose();

        static object Call(string name, params object[] args) => Repo.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
        static ConfigObj StoredConf() => JSON.Deserialize<ConfigObj>(((System.Collections.Generic.List<ClusterConfig>)Call("GetAllClusterConfigs")).Single(c => c.ExternalId == gid).ConfigJSON);
        static ClusterSign Row(uint qq) => (ClusterSign)Call("GetClusterSign", gid, qq);
        // a stored member row (null: none), and the store's cache emptied
        static void Seed(ClusterSign s, uint g = gid)
        {
            if (s != null) { s.ExternalId = g; s.AddTime = DateTime.Now; Call("SaveClusterSign", s); }
            ((IList)Repo.GetField("signCache", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        }
        static long Credits(uint qq) => TallenorDb.GetExtcredits(gid, qq).Get(0);

        // delivers a group message at the stand-in; the reply it received, or null
        string Say(uint qq, string text, int wait = 5000)
        {
            host.Deliver($"group {gid} {qq} {text}");
            return host.Next("group-message", wait)?.Text;
        }
        void Configure(params string[] lines) { foreach (var l in lines) Assert.EndsWith("配置已经成功保存", Say(admin, "签到配置 " + l)); }
        string Private(string text)
        {
            host.Deliver("friend " + QQTestHost.OwnerQQ + " " + text.Replace("\n", "\\n"));
            return host.Next("friend-message")?.Text;
        }

        // ---- one test a job ----

        [Fact]
        public void CheckIn_AwardsPointsWithStreakFactor_AndReplies()
        {
            Configure("积分数量:10-10", "新用户赠送:0");
            Seed(new ClusterSign { QQ = member, Nick = "m", SignCount = 2, Continue = 2, LastSignTime = DateTime.Today.AddDays(-1).AddHours(9), LastSentTime = DateTime.Today.AddDays(-1) });
            var before = Credits(member);
            var reply = Say(member, "签到");
            Assert.Equal(before + 12, Credits(member)); // 10 x 1.1^2 = 12.1
            Assert.StartsWith("@小明 小明 签到成功，第1个签到，获得10", reply);
            Assert.Contains("连续签到3天，当前积分" + (before + 12), reply);
        }

        [Fact]
        public void EveryMessage_CountsTheMember_AndFirstMessageOfTheDayGreetsOrChecksIn()
        {
            Assert.Null(Say(member, "hello", 1000));
            Assert.Null(Say(member, "again", 1000));
            Assert.Equal(2, Row(member).SentCount);
            Assert.Null(Row(member).LastSignTime);
            Configure("用户打招乎:早#用户昵称# 早 早", "积分数量:10-10", "新用户赠送:0");
            Seed(new ClusterSign { QQ = other, Nick = "红", LastSentTime = DateTime.Today.AddDays(-1) });
            var before = Credits(other);
            Assert.Equal("@小红 早红", Say(other, "hi"));
            Assert.Null(Say(other, "hi", 1000));
            Assert.Equal(before, Credits(other));
            Configure("是否发送打招呼:是");
            Seed(new ClusterSign { Id = Row(other).Id, QQ = other, Nick = "红", LastSentTime = DateTime.Today.AddDays(-1) });
            Assert.Equal("@小红 早红", Say(other, "hi"));
            Assert.Contains("签到成功", host.Next("group-message").Text);
            Assert.Equal(before + 10, Credits(other));
        }

        [Fact]
        public void TextTriggers_Answer_AndRandomRewardPays()
        {
            Configure("Lang20:#每x天加等级进度#");
            foreach (var t in new[] { "我的信息", "用户等级", "排名", "本月排名", "今日排名", "签到排名", "本月发言" })
                Assert.DoesNotContain("配置错误", Say(member, t));
            Assert.Equal("@小明 0 7 30", Say(member, "签到说明"));
            Configure("随机奖励积分机率:1000", "随机奖励积分数量:7-7");
            var before = Credits(member);
            Assert.Contains("获得随机奖励7", Say(member, "chat"));
            Assert.Equal(before + 7, Credits(member));
        }

        [Fact]
        public void GroupAdminCommands_SwitchDeleteViewAndConfigure()
        {
            Assert.EndsWith("已经成功关闭", Say(QQTestHost.OwnerQQ, "关闭"));
            Assert.False(StoredConf().Status);
            Assert.Null(Say(member, "签到", 1000));
            Assert.EndsWith("已经成功开启", Say(admin, "开启"));
            Assert.True(StoredConf().Status);
            Assert.Contains("获取/失去积分数量：5-20", Say(QQTestHost.OwnerQQ, "查看") + string.Concat(host.Rest().Select(r => r.Text))); // sent in parts
            Seed(new ClusterSign { QQ = 20001, LastSentTime = DateTime.Now.AddDays(-10), LastSignTime = DateTime.Now.AddDays(-10) });
            Seed(new ClusterSign { QQ = 20002, LastSentTime = DateTime.Now, LastSignTime = DateTime.Now.AddDays(-10) });
            Seed(new ClusterSign { QQ = 20003, LastSentTime = DateTime.Now, LastSignTime = DateTime.Now });
            Assert.EndsWith("已经删除1个用户", Say(QQTestHost.OwnerQQ, "删3"));
            Assert.Null(Row(20001));
            Assert.EndsWith("已经删除1个用户", Say(admin, "清掉3"));
            Assert.Null(Row(20002));
            Assert.NotNull(Row(20003));
            Configure("打卡命令:^打卡$", "积分数量:3-9");
            Assert.Equal("^打卡$", StoredConf().Cmd);
            Assert.Equal(9, StoredConf().Max);
        }

        [Fact]
        public void PrivateCommand_FromTheOwner_SetsTheGroupWithSeveralLines()
        {
            Assert.Equal("配置已经成功保存", Private("签到配置:" + gid + "\n打卡命令:^打卡$\n每X天加等级进度:0 5 9\nTop:3"));
            var c = StoredConf();
            Assert.Equal("^打卡$", c.Cmd);
            Assert.Equal(new[] { 0, 5, 9 }, c.Days);
            Assert.Equal(3, c.Top);
            Assert.Equal("已经成功关闭", Private("关闭:" + gid + "\n"));
            Assert.False(StoredConf().Status);
        }

        [Fact]
        public void ShowForm_OpensTheManagerForm()
        {
            var t = new Timer { Interval = 500 };
            t.Tick += (s, e) => { t.Stop(); foreach (var f in Application.OpenForms.Cast<Form>().ToList()) f.Close(); };
            t.Start();
            Assert.True(host.Plugins.Single().ShowForm());
        }

        // ---- rules and error paths ----

        [Fact]
        public void CheckIn_OutsideHours_OrRepeated_GivesNoAward_OrDeductsTheRepeatCost()
        {
            Configure("允许打卡时间:" + (DateTime.Now.Hour + 1) % 24);
            var before = Credits(member);
            Assert.Contains("现在不是签到时间", Say(member, "签到"));
            Assert.Equal(before, Credits(member));
            Configure("允许打卡时间:" + string.Join(" ", Enumerable.Range(0, 24)), "可重复打卡奖励:3-3");
            Seed(new ClusterSign { Id = Row(member).Id, QQ = member, SignCount = 1, Continue = 1, LastSignTime = DateTime.Now, LastSentTime = DateTime.Now });
            Assert.Contains("重复签到扣除3", Say(member, "签到"));
            Assert.Equal(before - 3, Credits(member));
        }

        [Fact]
        public void EarlyBird_CountsTodaysCheckIns_NotTodaysSpeakers()
        {
            Configure("积分数量:10-10", "积分递增:0", "新用户赠送:1", "赠送积分:50");
            Assert.Null(Say(other, "just talking", 1000));
            var before = Credits(member);
            Assert.Contains("第1个签到", Say(member, "签到"));
            Assert.Equal(before + 15, Credits(member));
        }

        [Fact]
        public void Rankings_ListOnlyThisGroup_InOrder()
        {
            Seed(new ClusterSign { QQ = 20001, SignCount = 1, MonthSignCount = 1, Continue = 1, MonthSentCount = 1, LastSignTime = DateTime.Now.AddDays(-1), LastSentTime = DateTime.Now });
            Seed(new ClusterSign { QQ = 20002, SignCount = 5, MonthSignCount = 5, Continue = 5, MonthSentCount = 5, LastSignTime = DateTime.Now, LastSentTime = DateTime.Now });
            Seed(new ClusterSign { QQ = 20003, SignCount = 9, MonthSignCount = 9, Continue = 9, MonthSentCount = 9, LastSignTime = DateTime.Now, LastSentTime = DateTime.Now }, 654321);
            foreach (var t in new[] { "排名", "本月排名", "今日排名", "签到排名", "本月发言" })
            {
                var text = Say(member, t);
                Assert.InRange(text.IndexOf("(20002)"), 0, text.IndexOf("(20001)"));
                Assert.DoesNotContain("(20003)", text);
            }
        }

        [Fact]
        public void AdminCommands_FromMembers_OrWithoutANumber_AreNotCommands()
        {
            Assert.Null(Say(member, "关闭", 1000));
            Assert.Null(Say(admin, "删掉吧", 1000));
            Assert.True(StoredConf().Status);
            Assert.EndsWith("配置格式错误", Say(admin, "签到配置 不存在的键:1"));
        }
    }
}

// Tests of 008_TallenorAgent (reseller recharge, AgentPlugin): the jobs run in the host (QQTestHost) with messages
// delivered at the QQ stand-in and the replies it received checked; the rules use a plugin made as the host does with
// messages raised through the client's QQClientSDK (offline, the client names the send action). The recharge API is
// answered by LocalWebAnswer (a loopback proxy); what it did is read from the asked URL and the QQPay table.
using System;
using System.Threading;
using Dapper;
using Tallenor.Agent;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Xunit;

namespace Tallenor.Tests
{
    [Collection("LocalWebAnswer")]
    public class AgentTests
    {
        const uint Agent = 55555;
        static long nextId = 1300000000 + DateTime.UtcNow.Ticks / 10000 % 3000000000;
        readonly uint qq = (uint)Interlocked.Add(ref nextId, 10);
        readonly QQClient client = new QQClient(10000, "pw");

        public AgentTests()
        {
            var saved = PluginConfig.FromFile<Config>("");
            saved.Admin = Agent; saved.Password = "secret"; saved.Money = 30; saved.NoMoneyReply = "余额不足";
            saved.Save();
            plugin = PluginUtil.CreatePluginInstance(typeof(AgentPlugin).Assembly);
            plugin.InitQQClient(client);
            plugin.Start();
        }

        readonly Plugin plugin;

        string Say(uint from, string text) => QQTestHost.Logged(plugin, () => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = from, Message = text }));
        static decimal Money(uint who) => TallenorDb.GetQQPay(who).Money;

        // ---- one test a job ----

        [Fact]
        public void Activate_InPrivate_CallsTheApiChargesThePriceAndReplies()
        {
            TallenorDb.UpdateQQPay(qq, 100);
            using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Agent.dll"))
            using (var web = new LocalWebAnswer(u => "充值成功"))
            {
                host.Deliver("friend " + qq + " 开通 123456");
                SentRequest r;
                while ((r = host.Next("friend-message")) != null && r.Target != qq) { } // the bot admins are told first
                Assert.Equal("充值成功", r?.Text);
                Assert.Contains("http://bot.recharge-service.example/api/chongzhiagentapi.php?paytype=ppay&qq=55555&password=secret&money=1&useqq=123456", web.Urls);
            }
            Assert.Equal(70, Money(qq));
        }

        [Fact]
        public void ChangeBalance_InAGroup_CallsTheApiWithTheAmountChargesPriceTimesItRepliesAndReportsToTheAdmins()
        {
            TallenorDb.UpdateQQPay(qq, 100);
            TallenorConfig.Me.AdminQQs.Add(QQTestHost.FriendQQ);
            try
            {
                using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Agent.dll"))
                using (var web = new LocalWebAnswer(u => "充值成功"))
                {
                    host.Deliver("group " + QQTestHost.GroupNumber + " " + qq + " 改余额 123456 2");
                    var report = host.Next("friend-message").Text.Split('\n');
                    Assert.Contains(report, l => l.StartsWith("QQ：") && l.Contains(qq.ToString()));
                    Assert.Contains(report, l => l.StartsWith("群：") && l.Contains(QQTestHost.GroupNumber.ToString()));
                    Assert.EndsWith("充值成功", host.Next("group-message").Text);
                    Assert.Contains(web.Urls, u => u.EndsWith("&money=2&useqq=123456"));
                }
            }
            finally
            {
                TallenorConfig.Me.AdminQQs.Remove(QQTestHost.FriendQQ);
            }
            Assert.Equal(40, Money(qq));
        }

        // ---- rules the jobs rest on ----

        [Fact]
        public void TooLittleBalance_RepliesWithoutCallingTheApi()
        {
            TallenorDb.UpdateQQPay(qq, 10);
            using (var web = new LocalWebAnswer(u => "充值成功"))
            {
                Assert.Contains("QQClient.", Say(qq, "开通 123456"));
                Assert.Empty(web.Urls);
            }
            Assert.Equal(10, Money(qq));
        }

        [Fact]
        public void AFailedRechargeOrTheAgentHimself_IsNotCharged()
        {
            TallenorDb.UpdateQQPay(qq, 100);
            using (new LocalWebAnswer(u => "密码错误"))
                Say(qq, "开通 123456");
            Assert.Equal(100, Money(qq));
            var before = Money(Agent);
            using (new LocalWebAnswer(u => "充值成功"))
                Say(Agent, "开通 123456");
            Assert.Equal(before, Money(Agent));
        }

        [Fact]
        public void OtherTextAndAttachedNumbers_AreIgnored()
        {
            Assert.Null(Say(qq, "开通123456"));
            Assert.Null(Say(qq, "你好"));
        }
    }
}

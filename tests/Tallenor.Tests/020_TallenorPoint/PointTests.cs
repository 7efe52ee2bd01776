// Tests of 020_TallenorPoint (balance and points, PointPlugin): the plugin is made and started as the host
// does and events are raised through the client's QQClientSDK; what it did is read from the QQPay and
// Extcredits tables (Data.db) and its settings. Offline, the client names the reply action in an exception;
// the reply texts are read from the plugin's command handler (Ordery, reached by reflection).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Dapper;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Point;
using Xunit;

namespace Tallenor.Tests
{
    public class PointTests
    {
        const uint Admin = 778;
        static long nextId = 1000000000 + DateTime.UtcNow.Ticks / 10000 % 3000000000;

        readonly uint gid = (uint)Interlocked.Add(ref nextId, 10), qq, other;
        readonly QQClient client = new QQClient(10000, "pw");
        readonly PointPlugin plugin;

        public PointTests()
        {
            qq = gid + 1; other = gid + 2;
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            TallenorConfig.Me.ExtcreditsType = new List<string> { "经验", "金钱", "物品", "威望" };
            plugin = (PointPlugin)PluginUtil.CreatePluginInstance(typeof(PointPlugin).Assembly);
            plugin.InitQQClient(client);
            plugin.Start();
            plugin.config.QQPayAdmin = false;
            plugin.config.ExternalIds = new List<uint> { gid };
        }

        string Ask(uint group, uint from, string text) => (string)typeof(PointPlugin).GetMethod("Ordery", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, new object[] { group, from, text });

        Exception Say(uint from, string text) => Record.Exception(() => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs
        {
            Cluster = new Cluster { ExternalId = gid, Name = "g" },
            ClusterMember = new ClusterMember { QQ = from, Nick = "n" },
            Message = text
        }));

        // Offline, an action the plugin asks of the client ends in the client's InvalidOperationException ("QQClient...").
        static void Asked(Exception e) => Assert.StartsWith("QQClient", Assert.IsType<InvalidOperationException>(e).Message);

        static decimal Money(uint who) => TallenorDb.GetQQPay(who).Money;
        long Points(uint group, uint who, int type) => TallenorDb.GetExtcredits(group, who).Get(type);

        // ---- one test a job ----

        [Fact]
        public void QQPay_CreditsTheAccountInTheNote_AndReplies()
        {
            var e = Record.Exception(() => client.SDK.OnQQPay(client, new QQPayEventArgs { QQ = qq, Fee = 5, Intro = other.ToString(), Id = "t1" }));
            Asked(e);
            Assert.Equal(5, Money(other));
            Assert.Equal(0, Money(qq));
        }

        [Fact]
        public void AdminCommands_SetBalance_AndEnableOrDisableGroups()
        {
            Asked(Say(Admin, "支付宝 " + qq + " 12"));
            Assert.Equal(12, Money(qq));
            Assert.Equal("查询成功，现有余额￥12。", Ask(gid, Admin, "查余额 " + qq));
            Ask(0, Admin, "积分 增加 " + other);
            Assert.Contains(other, plugin.config.ExternalIds);
            Ask(gid, Admin, "积分 删除");
            Assert.DoesNotContain(gid, plugin.config.ExternalIds);
            Assert.Null(Ask(gid, qq, "查余额"));
        }

        [Fact]
        public void MemberQueries_FillBalanceAndPoints()
        {
            TallenorDb.UpdateQQPay(qq, 7);
            TallenorDb.UpdateExtcredits(gid, qq, 1, 30);
            Asked(Say(qq, "查余额"));
            Assert.Equal("您的余额：7", Ask(gid, qq, "查余额"));
            Assert.Contains("金钱：30\r\n", Ask(gid, qq, "查积分"));
            Assert.Contains("经验：0\r\n", Ask(gid, qq, "查积分"));
        }

        [Fact]
        public void BuyPoints_DebitsBalance_CreditsPoints()
        {
            TallenorDb.UpdateQQPay(qq, 15);
            Asked(Say(qq, "买10元金钱"));
            Assert.Equal(5, Money(qq));
            Assert.Equal(1000, Points(gid, qq, 1));
            Assert.StartsWith("1、已经用余额￥1购买金钱 100点；\r\n2、现余额：4 现积分：1100；", Ask(gid, qq, "买100金钱"));
        }

        [Fact]
        public void Convert_PaysTheSecondKind_ReceivesTheFirst()
        {
            TallenorDb.UpdateExtcredits(gid, qq, 0, 10);
            var reply = Ask(gid, qq, "兑换金钱 10经验");
            // fee 10 * 0.1 = 1; rate 100 / 10; (10 - 1) * 10 = 90
            Assert.Equal(0, Points(gid, qq, 0));
            Assert.Equal(90, Points(gid, qq, 1));
            Assert.StartsWith("1、已经将10点经验兑换成90点金钱，手续费1；", reply);
            Assert.Equal("操作失败，余额不足。", Ask(gid, qq, "兑换金钱 10经验"));
        }

        [Fact]
        public void Transfer_MovesPointsLessTheFee()
        {
            TallenorDb.UpdateExtcredits(gid, qq, 1, 100);
            Assert.StartsWith("1、已经转账金钱 100点给" + other + "，手续费10；", Ask(gid, qq, "转账 " + other + " 100金钱"));
            Assert.Equal(0, Points(gid, qq, 1));
            Assert.Equal(90, Points(gid, other, 1));
            Assert.Equal("操作失败，余额不足。", Ask(gid, qq, "转账 " + other + " 1金钱"));
        }

        [Fact]
        public void CrossGroupTransfer_UsesItsOwnFee_AndCreditsTheOtherGroup()
        {
            plugin.config.QunTransferFee = new List<double> { 0.2, 0.2, 0.2 };
            TallenorDb.UpdateExtcredits(gid, qq, 1, 100);
            Ask(gid, qq, "跨群转账 " + (gid + 5) + " " + other + " 100金钱");
            Assert.Equal(0, Points(gid, qq, 1));
            Assert.Equal(80, Points(gid + 5, other, 1));
        }

        // ---- rules ----

        [Fact]
        public void BuyPoints_RefusedWithoutBalance_OrZeroPoints()
        {
            Assert.Equal("操作失败，现有余额￥0。", Ask(gid, qq, "买10元金钱"));
            TallenorDb.UpdateQQPay(qq, 1);
            Assert.Equal("操作失败，参数错误。", Ask(gid, qq, "买0元金钱"));
            Assert.Equal(1, Money(qq));
        }

        [Fact]
        public void PrivateChat_IsGroupZero_AndOnlyOpenWhenEnabled()
        {
            Assert.Null(Ask(0, qq, "查余额"));
            plugin.config.ExternalIds.Add(0);
            Assert.Equal("您的余额：0", Ask(0, qq, "查余额"));
            plugin.config.ExternalIds = new List<uint> { 1 };
            Assert.Equal("您的余额：0", Ask(gid + 3, qq, "查余额"));
        }

        [Fact]
        public void QQPay_WithoutANumberInTheNote_CreditsThePayer()
        {
            plugin.config.QQPayReply = "";
            client.SDK.OnQQPay(client, new QQPayEventArgs { QQ = qq, Fee = 3, Intro = "thanks" });
            Assert.Equal(3, Money(qq));
        }
    }
}

// Tests of 020_TallenorPoint (balance and points, PointPlugin): the payment and chat jobs run in the host
// (QQTestHost), delivered at the QQ stand-in, whose received replies are checked; the rules are read from the
// plugin's command handler (Ordery, by reflection) of a plugin made as the host does. What it did is read from
// the QQPay and Extcredits tables (Data.db) and its settings file.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Dapper;
using Tallenor.Framework;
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

        // the plugin running in the host (QQTestHost), its settings saved first (the defaults, open in the stand-in's group,
        // then what a test sets); Say: a message in the stand-in's group, and the reply
        static QQTestHost Host(Action<PointConfig> set = null)
        {
            var saved = new PointConfig { QQPayAdmin = false, ExternalIds = new List<uint> { QQTestHost.GroupNumber } };
            set?.Invoke(saved);
            saved.Save();
            return QQTestHost.Start(QQTestHost.Password, "Tallenor.Point.dll");
        }
        static string Say(QQTestHost host, uint from, string text) => host.Deliver("group " + QQTestHost.GroupNumber + " " + from + " " + text) == null ? null : host.Next("group-message")?.Text;
        const uint G = QQTestHost.GroupNumber;

        static decimal Money(uint who) => TallenorDb.GetQQPay(who).Money;
        long Points(uint group, uint who, int type) => TallenorDb.GetExtcredits(group, who).Get(type);

        // ---- one test a job ----

        [Fact]
        public void QQPay_CreditsTheAccountInTheNote_AndReplies()
        {
            using (var host = Host())
            {
                host.Deliver(QQTestHost.Payment(qq, "5", other.ToString()));
                var reply = host.Next("friend-message");
                Assert.Equal(qq, reply.Target);
                Assert.Equal("已自动录入你的充值，链接后即可查询余额。", reply.Text);
            }
            Assert.Equal(5, Money(other));
            Assert.Equal(0, Money(qq));
        }

        [Fact]
        public void AdminCommands_SetAndReadBalance_AndEnableOrDisableGroups()
        {
            using (var host = Host())
            {
                Assert.EndsWith("操作成功，现有余额￥12。", Say(host, Admin, "支付宝 " + qq + " 12"));
                Assert.EndsWith("查询成功，现有余额￥12。", Say(host, Admin, "查余额 " + qq));
                host.Deliver("friend " + Admin + " 积分 增加 " + other);
                Assert.Equal("操作成功。", host.Next("friend-message")?.Text);
                Assert.EndsWith("操作成功。", Say(host, Admin, "积分 删除"));
            }
            Assert.Equal(12, Money(qq));
            Assert.Equal(new List<uint> { other }, PluginConfig.Init<PointConfig>("").ExternalIds);
        }

        [Fact]
        public void MemberQueries_FillBalanceAndPoints()
        {
            TallenorDb.UpdateQQPay(qq, 7);
            TallenorDb.UpdateExtcredits(G, qq, 1, 30);
            using (var host = Host())
            {
                Assert.EndsWith("您的余额：7", Say(host, qq, "查余额"));
                var points = Say(host, qq, "查积分");
                Assert.Contains("金钱：30\r\n", points);
                Assert.Contains("经验：0\r\n", points);
            }
        }

        [Fact]
        public void BuyPoints_DebitsBalance_CreditsPoints()
        {
            TallenorDb.UpdateQQPay(qq, 15);
            using (var host = Host())
            {
                Assert.Contains("1、已经用余额￥10购买金钱 1000点；", Say(host, qq, "买10元金钱"));
                Assert.Equal(5, Money(qq));
                Assert.Equal(1000, Points(G, qq, 1));
                Assert.Contains("1、已经用余额￥1购买金钱 100点；\r\n2、现余额：4 现积分：1100；", Say(host, qq, "买100金钱"));
            }
        }

        [Fact]
        public void Convert_PaysTheSecondKind_ReceivesTheFirst()
        {
            TallenorDb.UpdateExtcredits(G, qq, 0, 10);
            using (var host = Host())
            {
                // fee 10 * 0.1 = 1; rate 100 / 10; (10 - 1) * 10 = 90
                Assert.Contains("1、已经将10点经验兑换成90点金钱，手续费1；", Say(host, qq, "兑换金钱 10经验"));
                Assert.Equal(0, Points(G, qq, 0));
                Assert.Equal(90, Points(G, qq, 1));
                Assert.EndsWith("操作失败，余额不足。", Say(host, qq, "兑换金钱 10经验"));
            }
        }

        [Fact]
        public void Transfer_MovesPointsLessTheFee()
        {
            TallenorDb.UpdateExtcredits(G, qq, 1, 100);
            using (var host = Host())
            {
                Assert.Contains("1、已经转账金钱 100点给" + other + "，手续费10；", Say(host, qq, "转账 " + other + " 100金钱"));
                Assert.EndsWith("操作失败，余额不足。", Say(host, qq, "转账 " + other + " 1金钱"));
            }
            Assert.Equal(0, Points(G, qq, 1));
            Assert.Equal(90, Points(G, other, 1));
        }

        [Fact]
        public void CrossGroupTransfer_UsesItsOwnFee_AndCreditsTheOtherGroup()
        {
            TallenorDb.UpdateExtcredits(G, qq, 1, 100);
            using (var host = Host(c => c.QunTransferFee = new List<double> { 0.2, 0.2, 0.2 }))
                Assert.Contains("1、已经漂洋过海金钱 100点给群" + gid + "的" + other + "，手续费20；", Say(host, qq, "跨群转账 " + gid + " " + other + " 100金钱"));
            Assert.Equal(0, Points(G, qq, 1));
            Assert.Equal(80, Points(gid, other, 1));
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

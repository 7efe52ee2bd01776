// Tests of 022_TallenorQunTime (paid group time, QunTimePlugin): the host loads and starts the plugin, and
// messages, invitations and keep-alives come through the QQ stand-in (groups 123456, creator 10002, and 654321,
// creator 10003); what it did is read from the requests the stand-in received (replies, leave, invitation
// answers), its group records (config.Clusters) and the QQPay table. The stand-in sends no member limit
// (Cluster.gMaxMem): tests that need one set it on the client's group, as a server's group info would.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.QunTime;
using Xunit;

namespace Tallenor.Tests
{
    public class QunTimeTests : IDisposable
    {
        const uint Admin = 779, G1 = 123456, G2 = 654321;

        // A buyer of its own each run: the QQPay table keeps balances between runs.
        readonly uint qq = (uint)(200000 + DateTime.UtcNow.Ticks / 10000 % 1000000);
        QQTestHost host;
        QunTimePlugin plugin;

        void Start(int keepAliveMs = 60000)
        {
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            QQClient.KeepAliveInterval = keepAliveMs;
            host = QQTestHost.Start(QQTestHost.Password, "Tallenor.QunTime.dll");
            QQClient.KeepAliveInterval = 60000;
            plugin = (QunTimePlugin)host.Plugins.Single();
            plugin.config.Clusters.RemoveAll(c => c.ExternalId == G1 || c.ExternalId == G2);
            plugin.config.Exit = false;
        }

        public void Dispose() => host?.Dispose();

        // A private message to the bot; the bot's private reply to the sender, or null.
        string Ask(uint from, string text, int wait = 5000)
        {
            host.Deliver("friend " + from + " " + text);
            SentRequest r;
            while ((r = host.Next("friend-message", wait)) != null && r.Target != from) { }
            return r?.Text;
        }

        ClusterTime Record(uint id) => plugin.config.Clusters.FirstOrDefault(c => c.ExternalId == id);

        ClusterTime Paid(uint id, double days, int size = 200)
        {
            var ct = new ClusterTime { ExternalId = id, EndTime = DateTime.Now.AddDays(days), gMaxMem = size };
            plugin.config.Clusters.Add(ct);
            return ct;
        }

        // ---- one test a job ----

        [Fact]
        public void Gate_CancelsUnpaidGroups_AndLeavesThemWithExit()
        {
            Start();
            // A handler after the plugin's, as a later plugin's, sees whether the gate cancelled the message.
            var cancelled = new BlockingCollection<bool>();
            host.Client.SDK.ReceiveClusterIM += (s, e) => cancelled.Add(e.Cancel);
            bool seen;
            host.Deliver("group 123456 10004 hi");
            Assert.True(cancelled.TryTake(out seen, 5000) && seen);
            Paid(G1, 1);
            host.Deliver("group 123456 10004 hi");
            Assert.True(cancelled.TryTake(out seen, 5000) && !seen);
            Assert.Null(host.Rest().FirstOrDefault(r => r.Kind == "leave"));
            plugin.config.Exit = true;
            host.Deliver("group 654321 10006 hi");
            Assert.Equal(G2, host.Next("leave").Group);
        }

        [Fact]
        public void Invitation_AcceptedOnlyForPaidGroups()
        {
            Start();
            plugin.config.Exit = true;
            host.Deliver("invite 654321 10003");
            var denied = host.Next("deny-invitation");
            Assert.Equal(G2, denied.Group);
            Assert.Equal(plugin.config.RejectMsg, denied.Text);
            Paid(G1, 5);
            host.Deliver("invite 123456 10002");
            Assert.Equal(G1, host.Next("approve-invitation").Group);
        }

        [Fact]
        public void KeepAlive_LeavesUnpaid_RescalesOnGrowth_RemindsBeforeExpiry()
        {
            Start(1000);
            plugin.config.Exit = true;
            var ct = Paid(G1, 30, 200);
            host.Client.GetCluster(G1).gMaxMem = 800;
            Assert.Equal(G2, host.Next("leave").Group);
            Assert.Contains("您的群人数已升级到800人，群付费期限更改为", host.Next("group-message").Text);
            // the new tier is Price2000 or Price1000 only: 30 days bought at Price500 (10) are worth 20 days at Price1000 (15)
            Assert.InRange((ct.EndTime - DateTime.Now).TotalDays, 19.9, 20.1);
            ct.EndTime = DateTime.Now.AddHours(12);
            var reminder = host.Next("group-message");
            Assert.Equal(G1, reminder.Group);
            Assert.Contains(plugin.config.EndTimeMsg, reminder.Text);
        }

        [Fact]
        public void AdminCommands_SetCommentSizeAdminViewDeleteClear()
        {
            Start();
            Assert.Equal("修改成功", Ask(Admin, "/" + G1 + "," + G2 + "/30"));
            Assert.InRange((Record(G2).EndTime - DateTime.Now).TotalDays, 29.9, 30.1);
            Assert.Equal("修改成功", Ask(Admin, "/" + G1 + "/2030-01-02"));
            Assert.Equal(new DateTime(2030, 1, 2), Record(G1).EndTime);
            Assert.Equal("添加备注成功", Ask(Admin, "群备注 " + G1 + "," + G2 + " VIP"));
            Assert.Equal("设置群人数成功", Ask(Admin, "群人数 " + G1 + " 500"));
            Assert.Equal("设置群管理员成功", Ask(Admin, "群管理员 " + G1 + " " + qq));
            Assert.Contains("人数：500\n期限：2030年01月02日 00:00\n管理员：" + qq + "\n备注：VIP", Ask(Admin, "群查看 " + G1));
            Assert.Null(Ask(qq, "群删除 " + G1, 1000));
            Assert.Equal("删除成功\n共删除2个", Ask(Admin, "群删除 " + G1 + " " + G2));
            Assert.Null(Record(G1));
            Paid(G1, 1);
            Assert.Equal("清空成功", Ask(Admin, "群清空"));
            Assert.Empty(plugin.config.Clusters);
        }

        [Fact]
        public void Open_ChargesTheTierAndAddsAMonth_MyGroupsListsIt()
        {
            Start();
            host.Client.GetCluster(G1).gMaxMem = 800;
            TallenorDb.UpdateQQPay(qq, 25);
            Assert.Equal(plugin.config.开通成功回复, Ask(qq, "开通" + G1));
            Assert.Equal(15, TallenorDb.GetQQPay(qq).Money);
            Assert.Equal(DateTime.Now.AddMonths(1).Date, Record(G1).EndTime.Date);
            Assert.Contains("群号：[" + G1 + "]  到期时间：", Ask(qq, "我的群"));
        }

        [Fact]
        public void ShowForm_ListsTheRecords()
        {
            Start();
            Paid(G1, 3);
            Form seen = null;
            int rows = 0;
            var t = new System.Windows.Forms.Timer { Interval = 300 };
            t.Tick += (s, a) =>
            {
                t.Stop();
                seen = Application.OpenForms.Cast<Form>().LastOrDefault();
                rows = seen.Controls.OfType<ListView>().Single().Items.Count;
                seen.Close();
            };
            t.Start();
            plugin.ShowForm();
            Assert.IsType<Tallenor.QunTime.FormMain>(seen);
            Assert.Equal(plugin.config.Clusters.Count, rows);
        }

        // ---- rules ----

        [Fact]
        public void Open_RefusedForAGroupWithoutLimit_WithoutBalance_OnSizeMismatch_NotOnASpacedQQ()
        {
            Start();
            Assert.Equal("无法获取到该群", Ask(qq, "开通" + G2));
            host.Client.GetCluster(G2).gMaxMem = 2500;
            Assert.Equal(plugin.config.开通失败回复, Ask(qq, "开通" + G2));
            Paid(G2, 1, 1000);
            Assert.Equal("机器人此时还不能修改群人数，请于群主验证后再来开通", Ask(qq, "开通" + G2));
            // "开通 <QQ>" (008's command) is not taken for a purchase.
            Assert.Null(Ask(qq, "开通 " + G2, 1000));
        }
    }
}

// Tests of 022_TallenorQunTime (paid group time, QunTimePlugin): the plugin is made and started as the host
// does and events are raised through the client's QQClientSDK; what it did is read from its group records
// (config.Clusters), the QQPay table and the action it asked of the client (offline, QQClient names the
// action in an exception). Command replies are read from its command handler (OnMessage, by reflection).
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dapper;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.QunTime;
using Xunit;

namespace Tallenor.Tests
{
    public class QunTimeTests
    {
        const uint Admin = 779, Bot = 10000;
        static long nextId = 1000000000 + DateTime.UtcNow.Ticks / 10000 % 3000000000;

        readonly uint gid = (uint)Interlocked.Add(ref nextId, 10), qq;
        readonly QQClient client = new QQClient(Bot, "pw");
        readonly QunTimePlugin plugin;

        public QunTimeTests()
        {
            qq = gid + 1;
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            plugin = (QunTimePlugin)PluginUtil.CreatePluginInstance(typeof(QunTimePlugin).Assembly);
            plugin.InitQQClient(client);
            plugin.Start();
            plugin.config.Exit = false;
        }

        string Ask(uint from, string text) => (string)typeof(QunTimePlugin).GetMethod("OnMessage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, new object[] { from, text });

        // Offline, an action the plugin asks of the client ends in the client's InvalidOperationException ("QQClient...").
        static void Asked(Exception e) => Assert.StartsWith("QQClient", Assert.IsType<InvalidOperationException>(e).Message);

        ClusterTime Record(uint id) => plugin.config.Clusters.FirstOrDefault(c => c.ExternalId == id);

        ClusterTime Paid(uint id, double days, int size = 200)
        {
            var ct = new ClusterTime { ExternalId = id, EndTime = DateTime.Now.AddDays(days), gMaxMem = size };
            plugin.config.Clusters.Add(ct);
            return ct;
        }

        Cluster Joined(uint id, int size)
        {
            var c = new Cluster { ExternalId = id, Creator = qq, Name = "g" + id, gMaxMem = size };
            client.User.Clusters.Add(c);
            return c;
        }

        ReceiveClusterIMQQEventArgs Say(uint id, string text, out Exception error)
        {
            var e = new ReceiveClusterIMQQEventArgs { Cluster = new Cluster { ExternalId = id }, ClusterMember = new ClusterMember { QQ = qq }, Message = text };
            error = Xunit.Record.Exception(() => client.SDK.OnReceiveClusterIM(client, e));
            return e;
        }

        // ---- one test a job ----

        [Fact]
        public void Gate_CancelsUnpaidGroups_AndLeavesThemWithExit()
        {
            Exception error;
            Assert.True(Say(gid, "hi", out error).Cancel);
            Assert.Null(error);
            Paid(gid, 1);
            Assert.False(Say(gid, "hi", out error).Cancel);
            using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.QunTime.dll"))
            {
                var gate = (QunTimePlugin)host.Plugins[0];
                gate.config.Clusters.RemoveAll(c => c.ExternalId == 654321);
                gate.config.Exit = true;
                host.Deliver("group 654321 10006 hi");
                Assert.Equal(654321u, host.Next("leave").Group);
            }
        }

        [Fact]
        public void Invitation_AcceptedOnlyForPaidGroups()
        {
            Func<uint, AddedToClusterInviteQQEventArgs> invite = id => new AddedToClusterInviteQQEventArgs { Cluster = new Cluster { ExternalId = id }, ClusterMember = new ClusterMember { QQ = Bot } };
            var unpaid = invite(gid);
            client.SDK.OnAddedToClusterInvite(client, unpaid);
            Assert.False(unpaid.Cancel);
            Paid(gid, 5);
            var e = Xunit.Record.Exception(() => client.SDK.OnAddedToClusterInvite(client, invite(gid)));
            Asked(e);
        }

        [Fact]
        public void KeepAlive_RescalesTheTermWhenTheGroupGrows()
        {
            var ct = Paid(gid, 30, 200);
            Joined(gid, 1000);
            var e = Xunit.Record.Exception(() => client.SDK.OnKeepAlive(client, new KeepAliveQQEventArgs()));
            Asked(e);
            // 30 days bought at Price500 (10) are worth 20 days at Price1000 (15)
            Assert.InRange((ct.EndTime - DateTime.Now).TotalDays, 19.9, 20.1);
            Assert.Equal(1000, ct.gMaxMem);
        }

        [Fact]
        public void AdminCommands_ViewSetCommentSizeAdminDelete()
        {
            var e = Xunit.Record.Exception(() => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = Admin, Message = "/" + gid + "," + (gid + 1) + "/30" }));
            Asked(e);
            Assert.InRange((Record(gid + 1).EndTime - DateTime.Now).TotalDays, 29.9, 30.1);
            Assert.Equal("修改成功", Ask(Admin, "/" + gid + "/2030-01-02"));
            Assert.Equal(new DateTime(2030, 1, 2), Record(gid).EndTime);
            Assert.Equal("添加备注成功", Ask(Admin, "群备注 " + gid + "," + (gid + 1) + " VIP"));
            Assert.Equal("VIP", Record(gid + 1).Comments);
            Assert.Equal("设置群人数成功", Ask(Admin, "群人数 " + gid + " 500"));
            Assert.Equal("设置群管理员成功", Ask(Admin, "群管理员 " + gid + " " + qq));
            Assert.Contains("人数：500\n期限：2030年01月02日 00:00\n管理员：" + qq + "\n备注：VIP", Ask(Admin, "群查看 " + gid));
            Assert.Equal("删除成功\n共删除2个", Ask(Admin, "群删除 " + gid + " " + (gid + 1)));
            Assert.Null(Record(gid));
            Assert.Null(Ask(qq, "群删除 " + gid));
        }

        [Fact]
        public void Open_ChargesTheTierAndAddsAMonth_MyGroupsListsIt()
        {
            Joined(gid, 800);
            TallenorDb.UpdateQQPay(qq, 25);
            var e = Xunit.Record.Exception(() => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = qq, Message = "开通" + gid }));
            Asked(e);
            Assert.Equal(15, TallenorDb.GetQQPay(qq).Money);
            Assert.Equal(DateTime.Now.AddMonths(1).Date, Record(gid).EndTime.Date);
            Assert.Equal(qq, Record(gid).AdminQQ);
            Assert.Contains("群号：[" + gid + "]  到期时间：", Ask(qq, "我的群"));
        }

        [Fact]
        public void ShowForm_ListsTheRecords()
        {
            Paid(gid, 3);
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
        public void KeepAlive_SameTierGrowthKeepsTheTerm_ExpiringGroupIsReminded()
        {
            var ct = Paid(gid, 30, 200);
            Joined(gid, 500);
            Xunit.Record.Exception(() => client.SDK.OnKeepAlive(client, new KeepAliveQQEventArgs()));
            Assert.InRange((ct.EndTime - DateTime.Now).TotalDays, 29.9, 30.1);
            Assert.Equal(500, ct.gMaxMem);
            ct.EndTime = DateTime.Now.AddHours(12);
            var e = Xunit.Record.Exception(() => client.SDK.OnKeepAlive(client, new KeepAliveQQEventArgs()));
            Asked(e);
            Assert.True(ct.LastTime > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public void KeepAlive_WithExit_LeavesUnpaidGroups()
        {
            plugin.config.Exit = true;
            Joined(gid, 200);
            var e = Xunit.Record.Exception(() => client.SDK.OnKeepAlive(client, new KeepAliveQQEventArgs()));
            Asked(e);
        }

        [Fact]
        public void Open_RefusedWithoutBalance_OrUnknownGroup_OrSizeMismatch()
        {
            Assert.Equal("无法获取到该群", Ask(qq, "开通" + gid));
            Joined(gid, 2500);
            Assert.Equal(plugin.config.开通失败回复, Ask(qq, "开通" + gid));
            Paid(gid, 1, 1000);
            Assert.Equal("机器人此时还不能修改群人数，请于群主验证后再来开通", Ask(qq, "开通" + gid));
            Assert.Null(Ask(qq, "开通 " + gid));
        }
    }
}

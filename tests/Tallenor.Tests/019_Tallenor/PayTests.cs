// Tests of 019_Tallenor (payment intake, PayPlugin): the jobs run in the host (QQTestHost), messages delivered at
// the QQ stand-in and replies read there; the posting URL is answered by the web stand-in (bin/WebStub). What the
// plugin did is read from the trade store (db/Pay.db, TradeRepository by reflection: it is internal) and the QQPay
// table. The merchant back-ends' stand-in answers unpaid; an account with a paid trade is a test's own User.
// Rule tests use a plugin made and started as the host does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dapper;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Pay;
using Xunit;

namespace Tallenor.Tests
{
    public class PayTests : IDisposable
    {
        const uint Admin = 781;
        static readonly Type Repo = typeof(PayPlugin).Assembly.GetType("Persistence.TradeRepository");
        static long nextId = 1000000000 + DateTime.UtcNow.Ticks / 10000 % 3000000000;

        readonly uint qq = (uint)Interlocked.Add(ref nextId, 10);
        readonly QQClient client = new QQClient(10000, "pw");
        readonly PayPlugin plugin;

        public PayTests()
        {
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            plugin = (PayPlugin)PluginUtil.CreatePluginInstance(typeof(PayPlugin).Assembly);
            plugin.InitQQClient(client);
            plugin.Start();
        }

        public void Dispose() => plugin.Stop();

        Tallenor.Pay.Config Config => ConfigOf(plugin);
        static Tallenor.Pay.Config ConfigOf(Plugin p) => (Tallenor.Pay.Config)typeof(PayPlugin).GetField("config", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p);
        static object Call(string name, params object[] args) => Repo.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, args);
        static Trade Find(string no) => (Trade)Call("FindTrade", no);
        string Claim(uint from, string text) => (string)typeof(PayPlugin).GetMethod("Handler", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, new object[] { from, text });

        Trade NewTrade(string info, string putStatus = null) => new Trade
        {
            Type = "TenPay", TradeTime = DateTime.Now, Info = info, TradeNo = (qq * 10L + 7).ToString(),
            UserName = "shop", UserId = "u1", Amount = 5, Status = "成功", PutStatus = putStatus
        };

        // An account of the merchant back-end that has trades to hand, once.
        class PaidAccount : User
        {
            public readonly Queue<List<Trade>> Batches = new Queue<List<Trade>>();
            public PaidAccount() { UserType = "TenPay"; UserName = "shop"; }
            public override List<Trade> GetNewTrades() { lock (Batches) return Batches.Count > 0 ? Batches.Dequeue() : new List<Trade>(); }
        }

        // ---- one test a job ----

        [Fact]
        public void Claim_CreditsTheTradeToTheSender_Once()
        {
            var t = NewTrade("no note", "未入账");
            Call("SaveTrade", t);
            using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Pay.dll"))
            {
                host.Deliver("friend " + qq + " 认领" + t.TradeNo);
                SentRequest r;
                while ((r = host.Next("friend-message")) != null && r.Target != qq) { }
                Assert.StartsWith("认领成功，金额5", r?.Text);
            }
            Assert.Equal(5, TallenorDb.GetQQPay(qq).Money);
            Assert.StartsWith(qq + "领取了", Find(t.TradeNo).PutStatus);
            Assert.Equal("该流水号已被人领取过了", Claim(qq + 1, "认领" + t.TradeNo));
            Assert.Equal(0, TallenorDb.GetQQPay(qq + 1).Money);
        }

        [Fact]
        public void Timer_FetchesEachAccount_CreditsTheNotedQQ_SavesPostsAndTellsAdmins()
        {
            // the settings a user saves: a merchant account (the stand-in), one of no known back-end, a 1 s timer, the notice URL
            var saved = new Tallenor.Pay.Config { Time = 1, Url = "http://pay.example/api/index.php?w=paysystem" };
            saved.Users.Add(new User { UserType = "TenPay", Cookie = "uin=" + qq });
            saved.Users.Add(new User { UserType = "Unknown", Cookie = "x" });
            saved.Save();
            var shop = new PaidAccount();
            var noted = NewTrade("付款 " + qq);
            var plain = NewTrade("无留言");
            plain.TradeNo += "1";
            try
            {
                using (var stub = new WebStandIn())
                {
                    using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Pay.dll"))
                    {
                        var users = ConfigOf(host.Plugins.Single()).Users;
                        Assert.Equal("uin=" + qq, users.Single().UserName);
                        // the stand-in answers unpaid: no trade, nothing told; then the test's own account hands two
                        Assert.DoesNotContain(host.Rest(1500), r => r.Target == Admin);
                        shop.Batches.Enqueue(new List<Trade> { noted, plain });
                        ConfigOf(host.Plugins.Single()).Users = new List<User>(users) { shop };
                        SentRequest told;
                        while ((told = host.Next("friend-message", 10000)) != null && told.Target != Admin) { }
                        Assert.Contains("shop 5 付款 " + qq + " received " + noted.TradeNo + " 5 付款 " + qq, told?.Text);
                        Assert.Contains("shop 5 无留言 received " + plain.TradeNo + " 5 无留言", told.Text);
                    }
                    stub.WaitFor("POST http://pay.example/api/index.php?w=paysystem");
                }
            }
            finally
            {
                new Tallenor.Pay.Config().Save();
            }
            Assert.Equal(5, TallenorDb.GetQQPay(qq).Money);
            Assert.StartsWith(qq + "领取了", Find(noted.TradeNo).PutStatus);
            Assert.Equal("未入账", Find(plain.TradeNo).PutStatus);
        }

        [Fact]
        public void ShowForm_OpensTheTradeLog_TheTimeFilterKeepsTheEndDay()
        {
            var t = NewTrade("today", "未入账");
            Call("SaveTrade", t);
            Form seen = null;
            var found = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, a) =>
            {
                timer.Stop();
                seen = Application.OpenForms.Cast<Form>().Last();
                var where = (ComboBox)seen.Controls.Find("comboBoxWhere", true).Single();
                where.SelectedItem = "时间";
                seen.Controls.Find("txtWhere", true).Single().Text = DateTime.Now.ToString("yyyy-MM-dd") + "," + DateTime.Now.ToString("yyyy-MM-dd");
                ((Button)seen.Controls.Find("bnSelect", true).Single()).PerformClick();
                found.AddRange(((ListView)seen.Controls.Find("listViewTrade", true).Single()).Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text));
                seen.Close();
            };
            timer.Start();
            using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Pay.dll"))
                host.Plugins.Single().ShowForm();
            Assert.Equal("TradeLogForm", seen.GetType().Name);
            Assert.Contains(t.TradeNo, found);
        }

        // ---- rules ----

        [Fact]
        public void Claim_UnknownTradeOrOtherText()
        {
            Assert.Equal("流水号不存在", Claim(qq, "认领" + qq + "99"));
            Assert.Null(Claim(qq, "认领 abc"));
        }

        [Fact]
        public void PutTrade_SkipsAUrlThatIsNotHttp()
        {
            Config.Url = "ftp://pay.example/api";
            var t = NewTrade("x", "未入账");
            plugin.PutTrade(t);
            Assert.Equal("未入账", t.PutStatus);
        }

        [Fact]
        public void ShowForm_BeforeStart_LoadsTheSettings_AndStartsNoTimer()
        {
            var idle = (PayPlugin)PluginUtil.CreatePluginInstance(typeof(PayPlugin).Assembly);
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, a) => { timer.Stop(); Application.OpenForms.Cast<Form>().Last().Close(); };
            timer.Start();
            idle.ShowForm();
            Assert.Null(typeof(PayPlugin).GetField("_timer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(idle));
        }
    }
}

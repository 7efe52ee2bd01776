// Tests of 019_Tallenor (payment intake, PayPlugin): the plugin is made and started as the host does and
// events are raised through the client's QQClientSDK; what it did is read from the trade store (db/Pay.db,
// TradeRepository by reflection: it is internal), the QQPay table and the action it asked of the client
// (offline, QQClient names the action in an exception). The posting URL is answered by a loopback proxy
// that the test runs (Poster, which also keeps the posted form); an account with a paid trade is a test's own User.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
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
            Config.Url = "http://pay.example/api/index.php?w=paysystem";
        }

        public void Dispose() => plugin.Stop();

        // Offline, an action the plugin asks of the client ends in the client's InvalidOperationException ("QQClient...").
        static void Asked(Exception e) => Assert.StartsWith("QQClient", Assert.IsType<InvalidOperationException>(e).Message);

        Tallenor.Pay.Config Config => (Tallenor.Pay.Config)typeof(PayPlugin).GetField("config", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plugin);
        static object Call(string name, params object[] args) => Repo.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, args);
        static Trade Find(string no) => (Trade)Call("FindTrade", no);
        string Claim(uint from, string text) => (string)typeof(PayPlugin).GetMethod("Handler", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, new object[] { from, text });
        void RunTimer() => typeof(PayPlugin).GetMethod("TimerCallback", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, new object[] { null });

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

        // A loopback HTTP proxy for the test's lifetime: each request is kept (request line + form) and answered with one text.
        sealed class Poster : IDisposable
        {
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            readonly IWebProxy old = WebRequest.DefaultWebProxy;
            public readonly List<string> Posts = new List<string>();

            public Poster(string answer)
            {
                listener.Start();
                WebRequest.DefaultWebProxy = new WebProxy("http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port);
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                            using (var c = listener.AcceptTcpClient())
                            {
                                var s = c.GetStream();
                                var head = new StringBuilder();
                                while (!head.ToString().EndsWith("\r\n\r\n")) head.Append((char)s.ReadByte());
                                var lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None);
                                var length = lines.Where(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)).Select(l => int.Parse(l.Substring(15))).FirstOrDefault();
                                var body = new byte[length];
                                for (int n = 0; n < length;) n += s.Read(body, n, length - n);
                                lock (Posts) Posts.Add(lines[0] + " " + Encoding.ASCII.GetString(body));
                                var reply = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + Encoding.UTF8.GetByteCount(answer) + "\r\nConnection: close\r\n\r\n" + answer);
                                s.Write(reply, 0, reply.Length);
                            }
                    }
                    catch { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose()
            {
                WebRequest.DefaultWebProxy = old;
                listener.Stop();
            }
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
        public void Timer_CreditsTheNotedQQ_SavesPostsAndTellsAdmins()
        {
            plugin.Stop();
            var shop = new PaidAccount();
            var noted = NewTrade("付款 " + qq);
            var plain = NewTrade("无留言");
            plain.TradeNo += "1";
            shop.Batches.Enqueue(new List<Trade> { noted, plain });
            Config.Users = new List<User> { shop };
            using (var web = new Poster("received"))
            {
                var e = Record.Exception(RunTimer);
                Asked(e.InnerException);
                Assert.Equal(2, web.Posts.Count(p => p.StartsWith("POST http://pay.example/api/index.php")));
                Assert.Contains(web.Posts, p => p.Contains("info=%e4%bb%98%e6%ac%be+" + qq) && p.Contains("amount=5"));
            }
            Assert.Equal(5, TallenorDb.GetQQPay(qq).Money);
            Assert.StartsWith(qq + "领取了", Find(noted.TradeNo).PutStatus);
            Assert.Equal("未入账", Find(plain.TradeNo).PutStatus);
            Assert.Equal("received", noted.PutStatus);
            Assert.StartsWith("认领成功，金额5，现有余额", Claim(qq + 1, "认领" + plain.TradeNo));
        }

        [Fact]
        public void PutTrade_PostsToTheUrl_AndKeepsTheAnswer()
        {
            var t = NewTrade("x", "未入账");
            using (var web = new Poster("OK"))
            {
                plugin.PutTrade(t);
                var post = web.Posts.Single();
                Assert.StartsWith("POST http://pay.example/api/index.php?w=paysystem ", post);
                Assert.Contains(" trade_no=" + t.TradeNo + "&info=x&trade_time=", post);
                Assert.Contains("&user_name=shop&user_id=u1&amount=5&status=%e6%88%90%e5%8a%9f&put_status=%e6%9c%aa%e5%85%a5%e8%b4%a6", post);
            }
            Assert.Equal("OK", t.PutStatus);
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
            plugin.ShowForm();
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
        public void Accounts_OnlyKnownBackEndsAreKept_AndTheStandInHasNoTrades()
        {
            var c = new Tallenor.Pay.Config();
            c.Users.Add(new User { UserType = "TenPay", Cookie = "uin=" + qq });
            c.Users.Add(new User { UserType = "Unknown", Cookie = "x" });
            c.Save();
            var other = (PayPlugin)PluginUtil.CreatePluginInstance(typeof(PayPlugin).Assembly);
            other.InitQQClient(client);
            other.Start();
            try
            {
                var users = ((Tallenor.Pay.Config)typeof(PayPlugin).GetField("config", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(other)).Users;
                Assert.Equal("uin=" + qq, users.Single().UserName);
                Assert.Empty(users.Single().GetNewTrades());
            }
            finally
            {
                other.Stop();
                new Tallenor.Pay.Config().Save();
            }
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

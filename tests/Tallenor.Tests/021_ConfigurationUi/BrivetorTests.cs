// Tests of 021_ConfigurationUi (group log and alerts, BrivetorPlugin): the plugin is made and started as the
// host does and events are raised through the client's QQClientSDK; what it did is read from the month's log
// files, the action it asked of the client (offline, QQClient names it in an exception) and, for the midnight
// mail, from a minimal SMTP listener on the loopback that the test runs as the mail server.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Tallenor.Brivetor;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Xunit;

namespace Tallenor.Tests
{
    public class BrivetorTests
    {
        const uint Admin = 780;
        static long nextId = 1000000000 + DateTime.UtcNow.Ticks / 10000 % 3000000000;

        readonly uint gid = (uint)Interlocked.Add(ref nextId, 10);
        readonly QQClient client = new QQClient(10000, "pw");
        readonly BrivetorPlugin plugin;

        public BrivetorTests()
        {
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            plugin = (BrivetorPlugin)PluginUtil.CreatePluginInstance(typeof(BrivetorPlugin).Assembly);
            plugin.InitQQClient(client);
            plugin.Start();
            plugin.config = new BrivetorConfig { AllMessage = true };
        }

        // Offline, an action the plugin asks of the client ends in the client's InvalidOperationException ("QQClient...").
        static void Asked(Exception e) => Assert.StartsWith("QQClient", Assert.IsType<InvalidOperationException>(e).Message);

        Cluster Group => new Cluster { ExternalId = gid, Name = "g" };
        static ClusterMember Member => new ClusterMember { QQ = 20001, Nick = "n" };

        Exception Say(string text) => Record.Exception(() => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs { Cluster = Group, ClusterMember = Member, Message = text }));

        string LogFile => Path.Combine(Util.MapPath(@"Temp\抢红包"), DateTime.Now.ToString("yyyyMM"), gid + ".log");

        string WaitLog(string part)
        {
            for (int i = 0; i < 50; i++)
            {
                if (File.Exists(LogFile) && File.ReadAllText(LogFile, Encoding.Default).Contains(part)) break;
                Thread.Sleep(100);
            }
            return File.ReadAllText(LogFile, Encoding.Default);
        }

        // ---- one test a job ----

        [Fact]
        public void GroupMessage_IsLoggedToTheMonthFolder_AndAPatternHitGoesToAdmins()
        {
            Assert.Null(Say("早上好"));
            Assert.Contains("[g(" + gid + ") n(20001) 早上好] ", WaitLog("早上好"));
            plugin.config.Key = true;
            plugin.config.Pattern = "红包";
            Asked(Say("发红包了"));
            Assert.Contains("发红包了", WaitLog("发红包了"));
        }

        [Fact]
        public void JoinAndExit_AreToldToAdmins()
        {
            using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Brivetor.dll"))
            {
                var brivetor = (BrivetorPlugin)host.Plugins[0];
                brivetor.config.JoinCluster = brivetor.config.ExitCluster = true;
                string Told() { SentRequest r; while ((r = host.Next("friend-message")) != null && r.Target != Admin) { } return r?.Text; }
                host.Deliver("join 123456 20001");
                Assert.StartsWith("[新成员：", Told());
                host.Deliver("leave 123456 20001");
                Assert.StartsWith("[成员退出：", Told());
            }
        }

        [Fact]
        public void MidnightTimer_MailsTheMonthLogs()
        {
            var me = TallenorConfig.Me;
            var saved = new object[] { me.SMTP, me.EmailPort, me.EmailAccount, me.EmailPassword, me.SSL };
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            try
            {
                me.SMTP = "localhost"; me.EmailPort = ((IPEndPoint)server.LocalEndpoint).Port;
                me.EmailAccount = "bot@example.com"; me.EmailPassword = "pw"; me.SSL = false;
                Say("日志一行");
                WaitLog("日志一行");
                var timer = (System.Threading.Timer)typeof(BrivetorPlugin).GetField("timer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plugin);
                timer.Change(0, Timeout.Infinite);
                var mail = TestMail.ReceiveMail(server);
                Assert.Contains("RCPT TO:<bot@example.com>", mail);
                Assert.Contains("自动发送", DecodeSubject(mail));
                Assert.Contains(DateTime.Now.AddDays(-1).ToShortDateString(), DecodeSubject(mail));
                Assert.Contains(gid + ".log", mail);
            }
            finally
            {
                server.Stop();
                me.SMTP = (string)saved[0]; me.EmailPort = (int)saved[1]; me.EmailAccount = (string)saved[2]; me.EmailPassword = (string)saved[3]; me.SSL = (bool)saved[4];
            }
        }

        [Fact]
        public void ShowForm_OpensConfigForm_OnTheLiveSettings()
        {
            plugin.config.Pattern = "抢";
            Form seen = null;
            string pattern = null;
            var t = new System.Windows.Forms.Timer { Interval = 300 };
            t.Tick += (s, a) =>
            {
                t.Stop();
                seen = Application.OpenForms.Cast<Form>().Last();
                pattern = seen.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).SelectMany(c => c.Controls.Cast<Control>()).OfType<TextBox>().Single().Text;
                seen.Close();
            };
            t.Start();
            plugin.ShowForm();
            Assert.Equal("ConfigForm", seen.GetType().Name);
            Assert.Equal("抢", pattern);
        }

        // ---- rules ----

        [Fact]
        public void NoticesAndAlerts_OnlyWhenSwitchedOnAndMatched()
        {
            client.SDK.OnAddedToCluster(client, new AddedToClusterQQEventArgs { Cluster = Group, ClusterMember = Member });
            client.SDK.OnMemberExitCluster(client, new MemberExitClusterQQEventArgs { Cluster = Group, ClusterMember = Member });
            plugin.config.Key = true;
            plugin.config.Pattern = "红包";
            Assert.Null(Say("没有关键字"));
        }

        // The Subject header, unfolded, with its =?charset?B|Q?...?= words decoded.
        static string DecodeSubject(string mail)
        {
            var m = System.Text.RegularExpressions.Regex.Match(mail, @"^Subject:([^\r\n]*(?:\r\n[ \t][^\r\n]*)*)", System.Text.RegularExpressions.RegexOptions.Multiline);
            return System.Text.RegularExpressions.Regex.Replace(m.Groups[1].Value.Replace("\r\n", ""), @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=\s*", w =>
            {
                var text = w.Groups[3].Value;
                var bytes = w.Groups[2].Value.ToUpper() == "B" ? Convert.FromBase64String(text)
                    : System.Text.RegularExpressions.Regex.Matches(text.Replace('_', ' '), "=[0-9A-Fa-f]{2}|.").Cast<System.Text.RegularExpressions.Match>()
                        .Select(c => c.Value.Length == 3 ? Convert.ToByte(c.Value.Substring(1), 16) : (byte)c.Value[0]).ToArray();
                return Encoding.GetEncoding(w.Groups[1].Value).GetString(bytes);
            });
        }
    }
}

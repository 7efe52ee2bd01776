// Tests of 021_ConfigurationUi (group log and alerts, BrivetorPlugin): the host loads and starts the plugin,
// messages and joins/exits are delivered at the QQ stand-in; what it did is read from the month's log file,
// the private messages the stand-in received and, for the midnight mail, the tests' SMTP listener (TestMail).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Tallenor.Brivetor;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Xunit;

namespace Tallenor.Tests
{
    public class BrivetorTests : IDisposable
    {
        const uint Admin = 780;

        readonly QQTestHost host;
        readonly BrivetorPlugin plugin;
        // Makes this run's lines unique in the month's log, which earlier runs appended to.
        readonly string run = DateTime.Now.Ticks.ToString();

        public BrivetorTests()
        {
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Brivetor.dll");
            plugin = (BrivetorPlugin)host.Plugins.Single();
            plugin.config = new BrivetorConfig { AllMessage = true };
        }

        public void Dispose() => host.Dispose();

        void Say(string text) => host.Deliver("group 123456 10004 " + text + run);

        // The next private message the admin received, or null.
        string Told() { SentRequest r; while ((r = host.Next("friend-message")) != null && r.Target != Admin) { } return r?.Text; }

        static string LogFile => Path.Combine(Util.MapPath(@"Temp\抢红包"), DateTime.Now.ToString("yyyyMM"), "123456.log");

        string WaitLog(string part)
        {
            for (int i = 0; i < 50; i++)
            {
                if (File.Exists(LogFile) && File.ReadAllText(LogFile, Encoding.Default).Contains(part + run)) break;
                Thread.Sleep(100);
            }
            return File.ReadAllText(LogFile, Encoding.Default);
        }

        // ---- one test a job ----

        [Fact]
        public void GroupMessage_IsLoggedToTheMonthFolder_AndOnlyAPatternHitGoesToAdmins()
        {
            plugin.config.Key = true;
            plugin.config.Pattern = "红包";
            Say("早上好");
            Assert.Contains("[测试群(123456) ", WaitLog("早上好"));
            Assert.Contains("(10004) 早上好" + run + "] ", WaitLog("早上好"));
            Say("发红包了");
            // The first alert is the hit: the message before it raised none.
            Assert.Contains("(10004) 发红包了" + run + "] ", Told());
            Assert.Contains("发红包了" + run, WaitLog("发红包了"));
        }

        [Fact]
        public void JoinAndExit_AreToldToAdmins_OnlyWhenSwitchedOn()
        {
            plugin.config.ExitCluster = true;
            host.Deliver("join 123456 20001");
            host.Deliver("leave 123456 20001");
            // The join, switched off, told nothing: the first notice is the exit.
            Assert.StartsWith("[成员退出：", Told());
            plugin.config.JoinCluster = true;
            host.Deliver("join 123456 20002");
            Assert.StartsWith("[新成员：", Told());
        }

        [Fact]
        public void MidnightTimer_MailsTheMonthLogs()
        {
            using (var smtp = new TestMail("bot@example.com"))
            {
                Say("日志一行");
                WaitLog("日志一行");
                // The timer waits for the next midnight; the test brings its tick forward.
                var timer = (System.Threading.Timer)typeof(BrivetorPlugin).GetField("timer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plugin);
                timer.Change(0, Timeout.Infinite);
                var mail = smtp.Receive();
                Assert.Contains("RCPT TO:<bot@example.com>", mail);
                Assert.Contains("自动发送", DecodeSubject(mail));
                Assert.Contains(DateTime.Now.AddDays(-1).ToShortDateString(), DecodeSubject(mail));
                Assert.Contains("123456.log", mail);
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

// Tests of 015_TallenorClusterKeywords (ClusterKeywordsPlugin): loaded and started by the host, group messages delivered
// at the QQ stand-in; the mail goes to the tests' SMTP listener (TestMail) on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tallenor.ClusterKeywords;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Xunit;

namespace Tallenor.Tests
{
    public class ClusterKeywordsTests : IDisposable
    {
        // PluginConfig.FromFile and Save keep the settings under this file (hidden-string marker name).
        static readonly string SettingsFile = Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(ClusterKeywordsConfig).ToString()));
        const uint ext = QQTestHost.GroupNumber;
        readonly QQTestHost host;
        readonly Plugin plugin;

        public ClusterKeywordsTests()
        {
            File.Delete(SettingsFile);
            var c = PluginConfig.FromFile<ClusterKeywordsConfig>();
            c.Keywords = new List<string> { "违规" };
            c.Admins = new List<uint> { 7 };
            c.Emails = new List<string> { "boss@example.com" };
            c.Save();
            host = QQTestHost.Start(QQTestHost.Password, "Tallenor.ClusterKeywords.dll");
            plugin = host.Plugins.Single();
        }

        public void Dispose()
        {
            host.Dispose();
            File.Delete(SettingsFile);
        }

        string LogFile => Path.Combine(Util.MapPath("logs", false), DateTime.Now.ToString("yyyy-MM-dd"), "聊天记录_" + ext + ".txt");

        // Delivers a group message at the stand-in; the private message it received (an alert), or null.
        SentRequest Say(string text, int wait = 1000)
        {
            host.Deliver("group " + ext + " " + QQTestHost.MemberQQ + " " + text);
            return host.Next("friend-message", wait);
        }

        [Fact]
        public void EveryMessageIsLoggedAndAKeywordAlertsTheAdmins()
        {
            Assert.Null(Say("早上好"));
            Assert.Contains("内容：早上好", File.ReadAllText(LogFile));
            // The alert goes privately to each admin.
            var alert = Say("这是违规内容", 15000);
            Assert.Equal(7u, alert.Target);
            Assert.Contains("QQ号：10004\n内容：这是违规内容", alert.Text.Replace("\r", ""));
            Assert.Contains("内容：这是违规内容", File.ReadAllText(LogFile));
        }

        [Fact]
        public void MailCommandSendsTodaysLogs()
        {
            Say("早上好");
            using (var smtp = new TestMail("bot@example.com"))
            {
                Assert.Null(Say("发送报警邮件"));
                var mail = smtp.Receive();
                Assert.Contains("RCPT TO:<boss@example.com>", mail);
                // The day's log goes as an attachment.
                Assert.Contains("Content-Disposition: attachment", mail, StringComparison.OrdinalIgnoreCase);
                Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(LogFile)), string.Concat(mail.Split('\r', '\n')));
            }
        }

        // The midnight mail loop sleeps until the next midnight: a test cannot wait for it. Stop ends it, so a
        // stop and start from the main window leaves one loop (one mail a night), not two.
        [Fact]
        public void StopEndsTheMidnightMailLoop()
        {
            var field = typeof(ClusterKeywordsPlugin).GetField("stopping", BindingFlags.Instance | BindingFlags.NonPublic);
            var first = (System.Threading.CancellationTokenSource)field.GetValue(plugin);
            plugin.Stop();
            plugin.Start();
            Assert.True(first.IsCancellationRequested);
            Assert.False(((System.Threading.CancellationTokenSource)field.GetValue(plugin)).IsCancellationRequested);
        }

        [Fact]
        public void ShowFormOpensTheSettingsFormWhichSavesOnClosing()
        {
            File.Delete(SettingsFile);
            Form shown = null;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) => { shown = Application.OpenForms.Cast<Form>().LastOrDefault(); shown?.Close(); };
            timer.Start();
            plugin.ShowForm();
            timer.Stop();
            Assert.IsType<Form1Main>(shown);
            Assert.Equal(new List<uint> { 7 }, PluginConfig.FromFile<ClusterKeywordsConfig>().Admins);
        }
    }
}

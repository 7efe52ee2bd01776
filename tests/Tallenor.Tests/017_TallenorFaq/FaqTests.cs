// Tests of 017_TallenorFaq (FaqPlugin): made and started as the host does (word dictionary folder present),
// questions and admin commands raised through the client's SDK; the index lives in Data\Faq beside Tallenor.exe.
using System;
using System.Linq;
using System.IO;
using System.Threading;
using Tallenor.Faq;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Xunit;

namespace Tallenor.Tests
{
    public class FaqTests : IDisposable
    {
        const uint Admin = 170017;
        // PluginConfig.Init and Save keep the settings under this file (hidden-string marker name).
        static readonly string SettingsFile = Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(Config).ToString()));
        static readonly string LogFile = Path.Combine(Util.MapPath("Data/Faq/Log", false), "log.txt");
        readonly QQClient client = new QQClient(17000, "pw");
        readonly Plugin plugin;

        public FaqTests()
        {
            File.Delete(SettingsFile);
            File.Delete(LogFile);
            var index = Util.MapPath(@"Data\Faq", false);
            if (Directory.Exists(index)) Directory.Delete(index, true);
            Util.MapPath("Dict", true);
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            plugin = PluginUtil.CreatePluginInstance(typeof(FaqPlugin).Assembly);
            plugin.InitQQClient(client);
            Assert.True(plugin.Start());
        }

        public void Dispose()
        {
            plugin.Stop();
            File.Delete(SettingsFile);
        }

        Exception Group(uint qq, string text) => Record.Exception(() => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs
        {
            Cluster = new Cluster { ExternalId = 170001, Name = "g" },
            ClusterMember = new ClusterMember { QQ = qq },
            Message = text
        }));

        Exception Private(uint qq, string text) => Record.Exception(() => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = qq, Message = text }));

        /// <summary>The unanswered questions log, once the background write is done.</summary>
        static string Logged(string expected)
        {
            for (int i = 0; i < 30 && !(File.Exists(LogFile) && File.ReadAllText(LogFile).Contains(expected)); i++) Thread.Sleep(100);
            return File.Exists(LogFile) ? File.ReadAllText(LogFile) : "";
        }

        [Fact]
        public void QuestionWithAnAnswerIsAnsweredOtherwiseDefaultReplyAndLogged()
        {
            // Stored, then the pictures and voice of the message are fetched (the client has no server: the action says so).
            Assert.Contains("QQClient.DownloadQQImages", Private(Admin, "+答怎么签到\t发送签到两个字")?.ToString());
            // Answered (the client has no server: the action says so) and not logged.
            Assert.Contains("QQClient.SendClusterMessage", Group(5, "#问怎么签到")?.ToString());
            Assert.Contains("QQClient.SendClusterMessage", Group(5, "#问天气预报")?.ToString());
            var log = Logged("天气预报");
            Assert.Contains("群:170001\tQQ:5\r\n天气预报", log);
            Assert.DoesNotContain("签到", log);
        }

        [Fact]
        public void GroupsNeedThePrefixAndPrivateChatMustBeEnabled()
        {
            Assert.Null(Group(5, "怎么签到"));
            Assert.Null(Private(5, "怎么签到"));
            Assert.Contains("QQClient.SendMessage", Private(Admin, "+群 1")?.ToString());
            Assert.Contains(1u, PluginConfig.Init<Config>("").ExternalIds);
            Assert.Contains("QQClient.SendMessage", Private(5, "怎么签到")?.ToString());
            Private(Admin, "-群 1");
            Assert.DoesNotContain(1u, PluginConfig.Init<Config>("").ExternalIds);
            Assert.Null(Private(5, "怎么签到"));
        }

        [Fact]
        public void AdminRemovesTheBestMatchingAnswer()
        {
            Private(Admin, "+答怎么签到\t发送签到两个字");
            Private(Admin, "-答怎么签到");
            Group(5, "#问怎么签到");
            Assert.Contains("怎么签到", Logged("怎么签到"));
        }

        [Fact]
        public void ANullPrefixAnswersEveryGroupMessage()
        {
            ((FaqPlugin)plugin).config.Prefix = null;
            Assert.Contains("QQClient.SendClusterMessage", Group(5, "天气预报")?.ToString());
        }
    
        [Fact]
        public void ShowFormOpensTheFaqWindow()
        {
            Assert.IsType<FaqManagement.FaqManagerForm>(ShowAndClose(plugin.ShowForm));
        }

        [Fact]
        public void StartWithoutTheDictionaryOpensTheDownloadAndStopsWhenItFails()
        {
            Directory.Delete(Util.MapPath("Dict", false), true);
            var other = PluginUtil.CreatePluginInstance(typeof(FaqPlugin).Assembly);
            other.InitQQClient(new QQClient(17001, "pw"));
            bool started = true;
            Assert.IsType<FormDownload>(ShowAndClose(() => started = other.Start()));
            Assert.False(started);
        }

        /// <summary>Runs ShowForm as the main window's button does and closes the window it opens; returns that window.</summary>
        static System.Windows.Forms.Form ShowAndClose(Func<bool> show)
        {
            System.Windows.Forms.Form shown = null;
            EventHandler idle = (s, e) => shown = shown ?? System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault();
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) => { idle(s, e); System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault()?.Close(); };
            System.Windows.Forms.Application.Idle += idle;
            timer.Start();
            show();
            timer.Stop();
            System.Windows.Forms.Application.Idle -= idle;
            return shown;
        }
}
}

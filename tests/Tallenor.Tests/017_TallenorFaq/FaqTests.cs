// Tests of 017_TallenorFaq (FaqPlugin): loaded and started by the host (word dictionary folder present),
// questions and admin commands delivered at the QQ stand-in, the dictionary download answered by the web stand-in
// (bin/WebStub); the index lives in Data\Faq beside Tallenor.exe.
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
        readonly QQTestHost host;
        readonly Plugin plugin;

        public FaqTests()
        {
            File.Delete(SettingsFile);
            File.Delete(LogFile);
            var index = Util.MapPath(@"Data\Faq", false);
            if (Directory.Exists(index)) Directory.Delete(index, true);
            Util.MapPath("Dict", true);
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Faq.dll");
            plugin = host.Plugins.Single();
        }

        public void Dispose()
        {
            host.Dispose();
            File.Delete(SettingsFile);
        }

        // Delivers a message at the stand-in; the reply it received (group or friend message), or null.
        string Group(uint qq, string text, int wait = 5000) => Say("group " + QQTestHost.GroupNumber + " " + qq + " " + text, "group-message", wait);

        string Private(uint qq, string text, int wait = 5000) => Say("friend " + qq + " " + text, "friend-message", wait);

        string Say(string line, string kind, int wait)
        {
            host.Deliver(line);
            return host.Next(kind, wait)?.Text;
        }

        /// <summary>The unanswered questions log, once the background write is done.</summary>
        static string Logged(string expected)
        {
            for (int i = 0; i < 30 && !(File.Exists(LogFile) && File.ReadAllText(LogFile).Contains(expected)); i++) Thread.Sleep(100);
            return File.Exists(LogFile) ? File.ReadAllText(LogFile) : "";
        }

        [Fact]
        public void QuestionWithAnAnswerIsAnsweredOtherwiseDefaultReplyAndLogged()
        {
            Assert.Equal("添加1条问答成功", Private(Admin, "+答怎么签到\t发送签到两个字"));
            // Answered and not logged; a question without an answer gets the default reply and is logged.
            Assert.EndsWith(" #答发送签到两个字", Group(QQTestHost.MemberQQ, "#问怎么签到"));
            Assert.EndsWith(" 没有找到结果", Group(QQTestHost.MemberQQ, "#问天气预报"));
            var log = Logged("天气预报");
            Assert.Contains("群:123456\tQQ:10004\r\n天气预报", log);
            Assert.DoesNotContain("签到", log);
        }

        [Fact]
        public void GroupsNeedThePrefixAndPrivateChatMustBeEnabled()
        {
            Assert.Null(Group(5, "怎么签到", 1000));
            Assert.Null(Private(5, "怎么签到", 1000));
            Assert.Equal("添加1群成功", Private(Admin, "+群 1"));
            Assert.Contains(1u, PluginConfig.Init<Config>("").ExternalIds);
            Assert.Equal("没有找到结果", Private(5, "怎么签到"));
            Assert.Equal("删除1群成功", Private(Admin, "-群 1"));
            Assert.DoesNotContain(1u, PluginConfig.Init<Config>("").ExternalIds);
            Assert.Null(Private(5, "怎么签到", 1000));
        }

        [Fact]
        public void AdminRemovesTheBestMatchingAnswer()
        {
            Private(Admin, "+答怎么签到\t发送签到两个字", 1000);
            Assert.Equal("删除问题【怎么签到】的答案成功。发送签到两个字", Private(Admin, "-答怎么签到"));
            Group(5, "#问怎么签到");
            Assert.Contains("怎么签到", Logged("怎么签到"));
        }

        [Fact]
        public void ANullPrefixAnswersEveryGroupMessage()
        {
            ((FaqPlugin)plugin).config.Prefix = null;
            Assert.EndsWith(" 没有找到结果", Group(5, "天气预报"));
        }
    
        [Fact]
        public void ShowFormOpensTheFaqWindow()
        {
            Assert.IsType<FaqManagement.FaqManagerForm>(FormTest.ShowAndClose(plugin.ShowForm));
        }

        [Fact]
        public void StartWithoutTheDictionaryDownloadsItFromTheWebStandIn()
        {
            plugin.Stop();
            Directory.Delete(Util.MapPath("Dict", false), true);
            using (var stub = new WebStandIn())
            {
                bool started = false;
                // the download window closes itself once the zip is unpacked (or fails); 20 s at most
                Assert.IsType<FormDownload>(FormTest.ShowAndClose(() => started = plugin.Start(), wait: 20000));
                Assert.True(started);
                Assert.True(Directory.Exists(Util.MapPath("Dict", false)));
                stub.WaitFor("GET http://www.plugins.example/Plugins/Faq/Dict/latest.zip");
            }
        }
}
}

// Tests of 018_TallenorMenu (MenuPlugin): loaded and started by the host, messages delivered at the QQ stand-in.
using System;
using System.IO;
using System.Linq;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Tallenor.Menu;
using System.Windows.Forms;
using Xunit;

namespace Tallenor.Tests
{
    public class MenuTests : IDisposable
    {
        const uint Admin = 180018;
        // PluginConfig.Init/Save keep the plugin's settings under this file (hidden-string marker name).
        static readonly string SettingsFile = Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(Config).ToString()));
        readonly QQTestHost host;
        readonly Plugin plugin;

        public MenuTests()
        {
            File.Delete(SettingsFile);
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Menu.dll");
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

        static Config Saved() => PluginConfig.Init<Config>("");

        [Fact]
        public void KeywordInListedGroupIsAnswered()
        {
            // The default menu answers 你好 in every group.
            Assert.EndsWith("你也好", Group(QQTestHost.MemberQQ, "你好"));
            Assert.Null(Group(QQTestHost.MemberQQ, "没有这个关键字", 1000));
        }

        [Fact]
        public void AdminAddsAndRemovesEntries()
        {
            Assert.Equal("菜单添加1条\n总共2条", Private(Admin, "菜单添加 早\t早上好"));
            Assert.Contains(Saved().Text, t => t[0] == "早" && t[1] == "早上好");
            Assert.Equal("菜单正则添加1条\n总共2条", Private(Admin, "菜单正添加 ^价格\\d+$\t十元"));
            Assert.Contains(Saved().Regex, t => t[0] == "^价格\\d+$" && t[1] == "十元");
            Private(Admin, "菜单删除 早");
            Assert.DoesNotContain(Saved().Text, t => t[0] == "早");
            // Each word removes the first stored pattern it matches: the default ".*" goes first.
            Private(Admin, "菜单正删除 价格12");
            Private(Admin, "菜单正删除 价格12");
            Assert.DoesNotContain(Saved().Regex, t => t[0] == "^价格\\d+$");
        }

        [Fact]
        public void NonAdminCannotEditAndUnlistedChatsGetNoAnswer()
        {
            // A private chat (1) is not listed by default: neither the command nor a keyword is answered there.
            Assert.Null(Private(7, "菜单添加 早\t早上好", 1000));
            Assert.Null(Private(7, "你好", 1000));
            Assert.False(File.Exists(SettingsFile));
        }

        [Fact]
        public void ShowFormOpensTheSettingsFormWhichSavesOnClosing()
        {
            Assert.IsType<FormConfig>(FormTest.ShowAndClose(plugin.ShowForm));
            Assert.True(File.Exists(SettingsFile));
        }

        [Fact]
        public void RegexEntryAnswersWhenNoKeywordMatches()
        {
            Private(Admin, "菜单正添加 ^\\d+号$\t查号");
            Assert.EndsWith("查号", Group(QQTestHost.MemberQQ, "12号"));
        }
    }
}

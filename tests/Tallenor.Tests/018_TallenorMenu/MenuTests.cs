// Tests of 018_TallenorMenu (MenuPlugin): made and started as the host does, messages raised through the client's SDK.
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
        readonly QQClient client = new QQClient(18000, "pw");
        readonly Plugin plugin;

        public MenuTests()
        {
            File.Delete(SettingsFile);
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            plugin = PluginUtil.CreatePluginInstance(typeof(MenuPlugin).Assembly);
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
            Cluster = new Cluster { ExternalId = 180001, Name = "g" },
            ClusterMember = new ClusterMember { QQ = qq },
            Message = text
        }));

        Exception Private(uint qq, string text) => Record.Exception(() => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = qq, Message = text }));

        static Config Saved() => PluginConfig.Init<Config>("");

        [Fact]
        public void KeywordInListedGroupIsAnswered()
        {
            // The default menu answers 你好 in every group: the reply is sent (the client has no server: the action says so).
            var ex = Group(5, "你好");
            Assert.Contains("QQClient.SendClusterMessage", ex?.ToString());
            Assert.Null(Group(5, "没有这个关键字"));
        }

        [Fact]
        public void AdminAddsAndRemovesEntries()
        {
            Assert.Contains("QQClient.SendMessage", Private(Admin, "菜单添加 早\t早上好").ToString());
            Assert.Contains(Saved().Text, t => t[0] == "早" && t[1] == "早上好");
            Assert.Contains("QQClient.SendMessage", Private(Admin, "菜单正添加 ^价格\\d+$\t十元").ToString());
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
            Assert.Null(Private(7, "菜单添加 早\t早上好"));
            Assert.Null(Private(7, "你好"));
            Assert.False(File.Exists(SettingsFile));
        }

        [Fact]
        public void ShowFormOpensTheSettingsFormWhichSavesOnClosing()
        {
            Form shown = null;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) => { shown = Application.OpenForms.Cast<Form>().LastOrDefault(); shown?.Close(); };
            timer.Start();
            plugin.ShowForm();
            timer.Stop();
            Assert.IsType<FormConfig>(shown);
            Assert.True(File.Exists(SettingsFile));
        }

        [Fact]
        public void RegexEntryAnswersWhenNoKeywordMatches()
        {
            Private(Admin, "菜单正添加 ^\\d+号$\t查号");
            Assert.Contains("QQClient.SendClusterMessage", Group(5, "12号")?.ToString());
        }
    }
}

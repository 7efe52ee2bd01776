// Tests of 013_Tallenorchoujiang (ChoujiangPlugin): loaded and started by the host, the draw delivered at the QQ stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dapper;
using Tallenor.choujiang;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Xunit;

namespace Tallenor.Tests
{
    public class ChoujiangTests : IDisposable
    {
        const uint Admin = 130013;
        // A new member of the stand-in's group each test, so the points start at 0.
        const uint ext = QQTestHost.GroupNumber;
        readonly uint qq = 1400000 + (uint)(DateTime.Now.Ticks / 10000 % 100000);
        // PluginConfig.FromFile keeps the settings under this file (hidden-string marker name, shared by FromFile, Init and Save).
        static readonly string SettingsFile = Tallenor.Framework.Utils.Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(Config).ToString()));
        QQTestHost host;
        Plugin plugin;

        public ChoujiangTests()
        {
            File.Delete(SettingsFile);
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            // The host's credit type names are user settings (hidden-string default): set them as a user would.
            if (TallenorConfig.Me.ExtcreditsType.Count < 10)
                TallenorConfig.Me.ExtcreditsType = Enumerable.Range(0, 10).Select(i => "积分" + i).ToList();
        }

        public void Dispose()
        {
            host?.Dispose();
            File.Delete(SettingsFile);
        }

        static Config Settings() => PluginConfig.FromFile<Config>("");

        /// <summary>The draw's settings as a user saves them, then the plugin loaded and started by the host.</summary>
        void Start(Action<Config> set)
        {
            var c = Settings();
            c.Status = true;
            c.ExternalIds = new List<uint> { 1 };
            set(c);
            c.Save();
            host?.Dispose();
            host = QQTestHost.Start(QQTestHost.Password, "Tallenor.choujiang.dll");
            plugin = host.Plugins.Single();
        }

        // Delivers a group message at the stand-in; the group reply it received, or null.
        string Say(uint from, string text, int wait = 5000)
        {
            host.Deliver("group " + ext + " " + from + " " + text);
            return host.Next("group-message", wait)?.Text;
        }

        long Points() => TallenorDb.GetExtcredits(ext, qq).Get(2);

        [Fact]
        public void DrawTakesFirstPrizeAndChargesPoints()
        {
            TallenorDb.UpdateExtcredits(ext, qq, 2, 250);
            // The default pool: ten prizes split on "|".
            Start(c => { });
            Assert.StartsWith("@" + qq + " 已经保存物品到文件", Say(qq, ".chj"));
            // A win mails the member and sends the prize as a temp message.
            var temp = host.Next("temp-message");
            Assert.Equal((qq, "铁剑"), (temp.Target, temp.Text));
            var left = Settings().Items;
            Assert.Equal(9, left.Count);
            Assert.Equal("铁头盔", left[0]);
            Assert.Equal(150, Points());
            Assert.Contains(ext + " " + qq + " 铁剑", File.ReadAllText(Path.Combine(Tallenor.Framework.Utils.Util.MapPath("Data"), "Choujiang.txt")));
        }

        [Fact]
        public void LoseIsRepliedWithoutMailOrTempMessage()
        {
            TallenorDb.UpdateExtcredits(ext, qq, 2, 100);
            Start(c => c.Items = new List<string> { "无奖", "铁剑" });
            Assert.Equal("@" + qq + " 未中奖  谢谢参与，欢迎亲下次参加！您已经消耗100积分2,祝下次好运！", Say(qq, ".chj"));
            Assert.Null(host.Next("temp-message", 500));
            Assert.Equal(new[] { "铁剑" }, Settings().Items);
            Assert.Equal(0, Points());
        }

        [Fact]
        public void TooFewPointsOrEmptyPoolTakesNothing()
        {
            Start(c => c.Items = new List<string> { "铁剑" });
            Assert.Equal("@" + qq + " 你的积分不足100积分2。", Say(qq, ".chj"));
            Assert.Equal(new[] { "铁剑" }, Settings().Items);
            Assert.Equal(0, Points());

            Start(c => c.Items = new List<string>());
            Assert.Equal("@" + qq + " 抽奖活动以结束，谢谢你的关注。", Say(qq, ".chj"));
        }

        [Fact]
        public void DrawIsOffWhenStatusOffOrGroupNotListed()
        {
            Start(c => { c.Status = false; });
            Assert.Null(Say(qq, ".chj", 1000));
            Start(c => c.ExternalIds = new List<uint> { 42 });
            Assert.Null(Say(qq, ".chj", 1000));
            Assert.Null(Say(qq, "别的话", 1000));
            Assert.Equal(10, Settings().Items.Count);
        }

        [Fact]
        public void CountIsForBotAdminsOnly()
        {
            Start(c => { });
            Assert.EndsWith("剩余10个奖品\n铁剑奖项剩余2\n铁靴子奖项剩余2", Say(Admin, "统计 铁剑|铁靴子"));
            Assert.EndsWith("剩余10个奖品", Say(Admin, "统计"));
            Assert.Null(Say(qq, "统计 铁剑", 1000));
        }
    
        [Fact]
        public void ShowFormOpensTheSettingsFormWhichSavesOnClosing()
        {
            Start(c => { });
            File.Delete(SettingsFile);
            Assert.IsType<Form1>(FormTest.ShowAndClose(plugin.ShowForm));
            Assert.True(File.Exists(SettingsFile));
        }
}
}

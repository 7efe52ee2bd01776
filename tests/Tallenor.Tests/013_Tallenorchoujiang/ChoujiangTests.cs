// Tests of 013_Tallenorchoujiang (ChoujiangPlugin): made and started as the host does, the draw raised through the client's SDK.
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
        // A new member in a new group each test, so the points start at 0.
        readonly uint ext = 1300000 + (uint)(DateTime.Now.Ticks / 10000 % 100000), qq = 1400000 + (uint)(DateTime.Now.Ticks / 10000 % 100000);
        // PluginConfig.FromFile keeps the settings under this file (hidden-string marker name, shared by FromFile, Init and Save).
        static readonly string SettingsFile = Tallenor.Framework.Utils.Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(Config).ToString()));
        QQClient client;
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
            plugin?.Stop();
            File.Delete(SettingsFile);
        }

        static Config Settings() => PluginConfig.FromFile<Config>("");

        /// <summary>The draw's settings as a user saves them, then the plugin made and started as the host does.</summary>
        void Start(Action<Config> set)
        {
            var c = Settings();
            c.Status = true;
            c.ExternalIds = new List<uint> { 1 };
            set(c);
            c.Save();
            client = new QQClient(13000, "pw");
            plugin = PluginUtil.CreatePluginInstance(typeof(ChoujiangPlugin).Assembly);
            plugin.InitQQClient(client);
            Assert.True(plugin.Start());
        }

        Exception Say(uint from, string text) => Record.Exception(() => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs
        {
            Cluster = new Cluster { ExternalId = ext, Name = "g" },
            ClusterMember = new ClusterMember { QQ = from },
            Message = text
        }));

        long Points() => TallenorDb.GetExtcredits(ext, qq).Get(2);

        [Fact]
        public void DrawTakesFirstPrizeAndChargesPoints()
        {
            TallenorDb.UpdateExtcredits(ext, qq, 2, 250);
            // The default pool: ten prizes split on "|".
            Start(c => { });
            var ex = Say(qq, ".chj");
            // A win mails the member and sends a temp message (the client has no server: the action says so).
            Assert.Contains("QQClient.SendTempMessage", ex?.ToString());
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
            Assert.Contains("QQClient.SendClusterMessage", Say(qq, ".chj")?.ToString());
            Assert.Equal(new[] { "铁剑" }, Settings().Items);
            Assert.Equal(0, Points());
        }

        [Fact]
        public void TooFewPointsOrEmptyPoolTakesNothing()
        {
            Start(c => c.Items = new List<string> { "铁剑" });
            Assert.Contains("QQClient.SendClusterMessage", Say(qq, ".chj")?.ToString());
            Assert.Equal(new[] { "铁剑" }, Settings().Items);
            Assert.Equal(0, Points());

            plugin.Stop();
            Start(c => c.Items = new List<string>());
            Assert.Contains("QQClient.SendClusterMessage", Say(qq, ".chj")?.ToString());
        }

        [Fact]
        public void DrawIsOffWhenStatusOffOrGroupNotListed()
        {
            Start(c => { c.Status = false; });
            Assert.Null(Say(qq, ".chj"));
            plugin.Stop();
            Start(c => c.ExternalIds = new List<uint> { 42 });
            Assert.Null(Say(qq, ".chj"));
            Assert.Null(Say(qq, "别的话"));
            Assert.Equal(10, Settings().Items.Count);
        }

        [Fact]
        public void CountIsForBotAdminsOnly()
        {
            Start(c => { });
            Assert.Contains("QQClient.SendClusterMessage", Say(Admin, "统计 铁剑|铁靴子")?.ToString());
            Assert.Contains("QQClient.SendClusterMessage", Say(Admin, "统计")?.ToString());
            Assert.Null(Say(qq, "统计 铁剑"));
        }
    
        [Fact]
        public void ShowFormOpensTheSettingsFormWhichSavesOnClosing()
        {
            Start(c => { });
            File.Delete(SettingsFile);
            Assert.IsType<Form1>(ShowAndClose(plugin.ShowForm));
            Assert.True(File.Exists(SettingsFile));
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

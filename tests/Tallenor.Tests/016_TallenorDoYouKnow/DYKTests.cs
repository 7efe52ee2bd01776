// Tests of 016_TallenorDoYouKnow (DYKPlugin): settings saved as a user would, the plugin loaded and started by the host, posts seen at the QQ stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Tallenor.DoYouKnow;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Xunit;

namespace Tallenor.Tests
{
    public class DYKTests : IDisposable
    {
        // PluginConfig.Init and Save keep the settings under this file (hidden-string marker name).
        static readonly string SettingsFile = Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(DYKConfig).ToString()));
        QQTestHost host;
        Plugin plugin;

        public DYKTests()
        {
            File.Delete(SettingsFile);
        }

        public void Dispose()
        {
            host?.Dispose();
            File.Delete(SettingsFile);
        }

        void Start(List<string> content, int index)
        {
            var c = PluginConfig.Init<DYKConfig>("");
            c.Content = content;
            c.Index = index;
            c.ExternalIds = new List<uint> { QQTestHost.GroupNumber };
            c.Save();
            host = QQTestHost.Start(QQTestHost.Password, "Tallenor.DoYouKnow.dll");
            plugin = host.Plugins.Single();
        }

        /// <summary>The timer posts when the hour it last saw differs from the current one: make the last one another hour.</summary>
        void NewHour() => typeof(DYKPlugin).GetField("lastHour", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(plugin, -1);

        static int SavedIndex(int before)
        {
            for (int i = 0; i < 30; i++, Thread.Sleep(100))
            {
                var c = PluginConfig.Init<DYKConfig>("");
                if (c.Index != before) return c.Index;
            }
            return before;
        }

        [Fact]
        public void NewHourAdvancesAndSavesTheNextEntry()
        {
            Start(Enumerable.Range(0, 24).Select(i => "第" + i + "条").ToList(), 5);
            NewHour();
            Assert.Equal(6, SavedIndex(5));
            var post = host.Next("group-message");
            Assert.Equal((QQTestHost.GroupNumber, "第6条"), (post.Group, post.Text));
        }

        [Fact]
        public void IndexWrapsToTheFirstEntry()
        {
            Start(new List<string> { "a", "b", "c", "d", "e", "f" }, 5);
            NewHour();
            Assert.Equal(0, SavedIndex(5));
        }

        [Fact]
        public void NoPostInTheSameHourOrAnUnlistedHour()
        {
            Start(new List<string> { "a", "b", "c", "d", "e", "f", "g" }, 5);
            Thread.Sleep(1500);
            Assert.Equal(5, PluginConfig.Init<DYKConfig>("").Index);
            ((DYKPlugin)plugin).config.Hours = new List<int>();
            NewHour();
            Thread.Sleep(1500);
            Assert.Equal(5, PluginConfig.Init<DYKConfig>("").Index);
            Assert.Null(host.Next("group-message", 0));
        }

        [Fact]
        public void NewSettingsPostTheNextHoursEntryAtTheNextHour()
        {
            var index = new DYKConfig().Index;
            Start(Enumerable.Range(0, 24).Select(i => i + "点").ToList(), index);
            NewHour();
            Assert.Equal((DateTime.Now.Hour + 1) % 24, SavedIndex(index));
        }
    
        [Fact]
        public void ShowFormOpensTheSettingsFormWhichSavesOnClosing()
        {
            Start(new List<string> { "a" }, 0);
            File.Delete(SettingsFile);
            Assert.IsType<FormConfig>(FormTest.ShowAndClose(plugin.ShowForm));
            Assert.True(File.Exists(SettingsFile));
        }
}
}

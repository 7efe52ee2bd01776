// Tests of 004_Tallenor (QiushibaikePlugin, jokes feed): made and started as the host does. Its store's connection
// string and table schema are hidden strings (SchemaInitializer): under the marker stand-in no store opens, so the
// download, send and chat jobs stop at the store; the settings form, which needs no store, saves and restarts the timers.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Qiushibaike;
using Xunit;

namespace Tallenor.Tests
{
    public class QiushibaikeTests : IDisposable
    {
        static readonly string SettingsFile = Tallenor.Framework.Utils.Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(QiushibaikeConfig).ToString()));
        readonly QQClient client = new QQClient(40000, "pw");
        readonly QiushibaikePlugin plugin;

        public QiushibaikeTests()
        {
            File.Delete(SettingsFile);
            client.User.Clusters.Add(new Cluster { ExternalId = 4000100, Name = "g", Creator = 40001 });
            plugin = (QiushibaikePlugin)PluginUtil.CreatePluginInstance(typeof(QiushibaikePlugin).Assembly);
            plugin.InitQQClient(client);
        }

        public void Dispose()
        {
            plugin.Stop();
            File.Delete(SettingsFile);
        }

        [Fact]
        public void Start_StopsAtTheStoreWhoseConnectionStringIsHidden()
        {
            var ex = Record.Exception(() => plugin.Start());
            Assert.IsType<TypeInitializationException>(ex);
            Assert.Contains("SchemaInitializer", ex.Message);
        }

        [Fact]
        public void ShowForm_SavesTheCheckedGroupsHoursAndSleeps()
        {
            Record.Exception(() => plugin.Start());
            var shown = FormTest.ShowAndClose(plugin.ShowForm, f =>
            {
                f.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Single(i => i.Text == "4000100").Checked = true;
                var hours = f.Controls.OfType<CheckedListBox>().Single();
                for (int i = 0; i < 24; i++) hours.SetItemChecked(i, i == 8);
                f.Controls.OfType<NumericUpDown>().Single(n => n.Name == "nudSleep1").Value = 30;
                f.Controls.OfType<Button>().Single().PerformClick();
            });
            Assert.Equal("ConfigForm", shown?.GetType().Name);
            var saved = PluginConfig.Init<QiushibaikeConfig>();
            Assert.Equal(new uint[] { 4000100 }, saved.ExternalIds);
            Assert.Equal(new uint[] { 8 }, saved.Times);
            Assert.Equal(30, saved.SendSleep);
            Assert.Equal(3, saved.DownSleep);
        }
    }
}

/*
 * The framework's SDK half: settings files, the credits store, the Dapper layer, and events reaching a
 * plugin through the client's QQClientSDK.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Dapper;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Xunit;

// Forms, their timers and the host settings are shared by the whole process: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tallenor.Tests
{
    public class SettingsA : PluginConfig
    {
        public string Name { get; set; }
    }

    public class SettingsB : PluginConfig
    {
        public string Name { get; set; }
    }

    public class Row
    {
        [Key]
        public long Id { get; set; }
        public string Text { get; set; }
        [NoSQL]
        public string NotStored { get; set; }
    }

    public class EchoPlugin : Plugin
    {
        public int Heard;

        public override bool Start()
        {
            ReceiveClusterIM += OnClusterIM;
            return base.Start();
        }

        private void OnClusterIM(object sender, ReceiveClusterIMQQEventArgs e) => Heard++;
    }

    public class SdkTests
    {
        [Fact]
        public void SettingsSavedLoadBackThroughInitAndFromFileEachTypeInItsOwnFile()
        {
            new SettingsA { Name = "a" }.Save();
            new SettingsB { Name = "b" }.Save();
            Assert.Equal("a", PluginConfig.Init<SettingsA>().Name);
            Assert.Equal("a", PluginConfig.FromFile<SettingsA>().Name);
            Assert.Equal("b", PluginConfig.FromFile<SettingsB>().Name);
        }

        [Fact]
        public void CreditsAreKeptPerGroupOrGloballyBySetting()
        {
            var config = TallenorDb.config;
            try
            {
                config.GlobalExtcredits = false;
                TallenorDb.DeleteExtcredits(11, 900001);
                TallenorDb.DeleteExtcredits(0, 900001);
                Assert.Equal(5, TallenorDb.UpdateExtcredits(11, 900001, 2, 5));
                Assert.Equal(8, TallenorDb.UpdateExtcredits(11, 900001, 2, 3));
                Assert.Equal(0, TallenorDb.GetExtcredits(12, 900001).Extcredits2);

                config.GlobalExtcredits = true;
                TallenorDb.UpdateExtcredits(11, 900001, 2, 4);
                Assert.Equal(4, TallenorDb.GetExtcredits(12, 900001).Extcredits2);
                Assert.Equal(4, TallenorDb.GetExtcredits(0, 900001).Extcredits2);
            }
            finally
            {
                config.GlobalExtcredits = false;
            }
        }

        [Fact]
        public void DapperLayerInsertsGetsAndUpdatesByKey()
        {
            using (System.Data.IDbConnection conn = new SQLiteConnection("Data Source=:memory:"))
            {
                conn.Open();
                conn.Execute("create table Row (Id integer primary key, Text text)");
                Assert.True(DapperExtensions.TableExists(conn, "Row"));
                Assert.False(DapperExtensions.TableExists(conn, "Missing"));
                var id = conn.Insert(new Row { Text = "one", NotStored = "x" });
                conn.Insert(new Row { Text = "two" });
                var row = conn.Get<Row>(id);
                Assert.Equal("one", row.Text);
                row.Text = "changed";
                Assert.True(conn.Update(row));
                Assert.Equal("changed", conn.Get<Row>(id).Text);
                Assert.Equal(2, System.Linq.Enumerable.Count(conn.GetAll<Row>()));
            }
        }

        [Fact]
        public void EventRaisedThroughTheClientReachesAPluginOnlyWhileStarted()
        {
            var client = new QQClient(10001, "pw");
            var plugin = new EchoPlugin();
            plugin.InitQQClient(client);
            plugin.Start();
            client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs());
            Assert.Equal(1, plugin.Heard);
            plugin.Stop();
            client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs());
            Assert.Equal(1, plugin.Heard);
        }
    }
}

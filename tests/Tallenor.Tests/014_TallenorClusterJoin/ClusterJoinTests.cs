// Tests of 014_TallenorClusterJoin (ClusterJoinPlugin): rules saved as a user would, messages raised through the client's SDK.
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Tallenor.ClusterJoin;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Xunit;

namespace Tallenor.Tests
{
    public class ClusterJoinTests : IDisposable
    {
        // PluginConfig.FromFile keeps the rules under this file (hidden-string marker name, shared by FromFile, Init and Save).
        static readonly string SettingsFile = Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(ClusterJoinConfig).ToString()));
        readonly QQClient client = new QQClient(14000, "pw");
        Plugin plugin;

        public ClusterJoinTests()
        {
            File.Delete(SettingsFile);
        }

        public void Dispose()
        {
            plugin?.Stop();
            File.Delete(SettingsFile);
        }

        void Start(params Tallenor.ClusterJoin.ClusterJoin[] rules)
        {
            var c = PluginConfig.FromFile<ClusterJoinConfig>();
            c.ClusterJoins.AddRange(rules);
            c.Save();
            plugin = PluginUtil.CreatePluginInstance(typeof(ClusterJoinPlugin).Assembly);
            plugin.InitQQClient(client);
            Assert.True(plugin.Start());
        }

        Exception Group(uint ext, uint qq, string text) => Record.Exception(() => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs
        {
            Cluster = new Cluster { ExternalId = ext, Name = "源群" },
            ClusterMember = new ClusterMember { QQ = qq, Nick = "n" },
            Message = text
        }));

        Exception Private(uint qq, string text) => Record.Exception(() => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = qq, Message = text }));

        [Fact]
        public void GroupMessageMatchingARuleIsForwarded()
        {
            Start(new Tallenor.ClusterJoin.ClusterJoin { ExternalId1 = new List<uint> { 140001 }, ExternalId2 = new List<uint> { 140002 } });
            // Sent to the target group (the client has no server: the action says so).
            Assert.Contains("QQClient.SendClusterMessage", Group(140001, 5, "hello")?.ToString());
            Assert.Null(Group(140009, 5, "hello"));
        }

        [Fact]
        public void PrivateMessageFromListedSenderIsForwarded()
        {
            Start(new Tallenor.ClusterJoin.ClusterJoin { QQ1 = new List<uint> { 7 }, QQ2 = new List<uint> { 8 } });
            Assert.Contains("QQClient.SendMessage", Private(7, "hi")?.ToString());
            Assert.Null(Private(9, "hi"));
            // A rule with no source groups is not a group rule.
            Assert.Null(Group(140001, 7, "hi"));
        }

        [Fact]
        public void SenderListPatternAndStrippingFilterMessages()
        {
            Start(new Tallenor.ClusterJoin.ClusterJoin { ExternalId1 = new List<uint> { 1 }, QQ1 = new List<uint> { 5 }, Pattern = "^(转|\\[pic)", ExternalId2 = new List<uint> { 140002 }, Image = false });
            Assert.Null(Group(140001, 6, "转 a"));
            Assert.Null(Group(140001, 5, "不转"));
            // A picture-only message is empty once pictures are stripped: nothing is sent.
            Assert.Null(Group(140001, 5, "[pic=a.jpg,10,10]"));
            Assert.Contains("QQClient.SendClusterMessage", Group(140001, 5, "转[pic=a.jpg,10,10]")?.ToString());
        }

        [Fact]
        public void AllGroupsTargetSkipsTheSourceGroup()
        {
            client.User.Clusters.Add(new Cluster { ExternalId = 140001 });
            Start(new Tallenor.ClusterJoin.ClusterJoin { ExternalId1 = new List<uint> { 1 }, ExternalId2 = new List<uint> { 1 } });
            Assert.Null(Group(140001, 5, "x"));
            client.User.Clusters.Add(new Cluster { ExternalId = 140002 });
            Assert.Contains("QQClient.SendClusterMessage", Group(140001, 5, "x")?.ToString());
        }
    
        [Fact]
        public void ShowFormOpensTheRuleListWhichSavesOnClosing()
        {
            Start(new Tallenor.ClusterJoin.ClusterJoin());
            File.Delete(SettingsFile);
            Assert.IsType<ClusterJoinUi.ClusterJoinListForm>(ShowAndClose(plugin.ShowForm));
            Assert.Single(PluginConfig.FromFile<ClusterJoinConfig>().ClusterJoins);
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

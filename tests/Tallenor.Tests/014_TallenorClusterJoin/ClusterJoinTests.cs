// Tests of 014_TallenorClusterJoin (ClusterJoinPlugin): rules saved as a user would, the plugin loaded by the host, messages delivered at the QQ stand-in.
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
        // The stand-in's groups: the bot is in both.
        const uint Source = QQTestHost.GroupNumber, Target = 654321;
        QQTestHost host;
        Plugin plugin;

        public ClusterJoinTests()
        {
            File.Delete(SettingsFile);
        }

        public void Dispose()
        {
            host?.Dispose();
            File.Delete(SettingsFile);
        }

        void Start(params Tallenor.ClusterJoin.ClusterJoin[] rules)
        {
            var c = PluginConfig.FromFile<ClusterJoinConfig>();
            c.ClusterJoins.AddRange(rules);
            c.Save();
            host = QQTestHost.Start(QQTestHost.Password, "Tallenor.ClusterJoin.dll");
            plugin = host.Plugins.Single();
        }

        // Delivers a message at the stand-in; the first forward it received (group or friend message), or null.
        SentRequest Group(uint qq, string text, string kind = "group-message") => Say("group " + Source + " " + qq + " " + text, kind);

        SentRequest Private(uint qq, string text, string kind = "friend-message") => Say("friend " + qq + " " + text, kind);

        SentRequest Say(string line, string kind)
        {
            host.Deliver(line);
            return host.Next(kind, 1000);
        }

        [Fact]
        public void GroupMessageMatchingARuleIsForwarded()
        {
            Start(new Tallenor.ClusterJoin.ClusterJoin { ExternalId1 = new List<uint> { Source }, ExternalId2 = new List<uint> { Target } });
            var sent = Group(QQTestHost.MemberQQ, "hello");
            Assert.Equal((Target, "测试群(123456)  小明 说：\nhello"), (sent.Group, sent.Text));
            host.Deliver("group " + Target + " 10006 hello");
            Assert.Null(host.Next("group-message", 1000));
        }

        [Fact]
        public void PrivateMessageFromListedSenderIsForwarded()
        {
            Start(new Tallenor.ClusterJoin.ClusterJoin { QQ1 = new List<uint> { 7 }, QQ2 = new List<uint> { 8 } });
            Assert.Equal(8u, Private(7, "hi").Target);
            Assert.Null(Private(9, "hi"));
            // A rule with no source groups is not a group rule.
            Assert.Null(Group(7, "hi", "friend-message"));
        }

        [Fact]
        public void SenderListPatternAndStrippingFilterMessages()
        {
            // A rule whose pattern is no regular expression forwards nothing and keeps no other rule from forwarding.
            Start(new Tallenor.ClusterJoin.ClusterJoin { ExternalId1 = new List<uint> { 1 }, Pattern = "(", ExternalId2 = new List<uint> { Target } },
                new Tallenor.ClusterJoin.ClusterJoin { ExternalId1 = new List<uint> { 1 }, QQ1 = new List<uint> { 10004 }, Pattern = "^(转|\\[pic)", ExternalId2 = new List<uint> { Target }, Image = false });
            Assert.Null(Group(10005, "转 a"));
            Assert.Null(Group(10004, "不转"));
            // A picture-only message is empty once pictures are stripped: nothing is sent.
            Assert.Null(Group(10004, "[pic=a.jpg,10,10]"));
            Assert.EndsWith("说：\n转", Group(10004, "转[pic=a.jpg,10,10]").Text);
        }

        [Fact]
        public void AllGroupsTargetSkipsTheSourceGroup()
        {
            Start(new Tallenor.ClusterJoin.ClusterJoin { ExternalId1 = new List<uint> { 1 }, ExternalId2 = new List<uint> { 1 } });
            Assert.Equal(Target, Group(QQTestHost.MemberQQ, "x").Group);
            Assert.DoesNotContain(host.Rest(), r => r.Kind == "group-message");
        }
    
        [Fact]
        public void ShowFormOpensTheRuleListWhichSavesOnClosing()
        {
            Start(new Tallenor.ClusterJoin.ClusterJoin());
            File.Delete(SettingsFile);
            Assert.IsType<ClusterJoinUi.ClusterJoinListForm>(FormTest.ShowAndClose(plugin.ShowForm));
            Assert.Single(PluginConfig.FromFile<ClusterJoinConfig>().ClusterJoins);
        }
}
}

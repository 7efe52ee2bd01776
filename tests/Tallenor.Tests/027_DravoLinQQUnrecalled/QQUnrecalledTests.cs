// Tests of 027_DravoLinQQUnrecalled (QQUnrecalled): made and started as the host does, messages and recalls raised
// through the client's QQClientSDK; what it did is read from its settings file (written under Tallenor.exe's folder)
// and, offline, from the action QQClient names in its exception.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DravoLin.QQUnrecalled;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Xunit;

namespace Tallenor.Tests
{
    public class QQUnrecalledTests : IDisposable
    {
        const uint Gid = 2700001, Owner = 2700002, Member = 2700003;
        static readonly string File_ = Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), "DravoLin.QQUnrecalled.Config"));
        QQClient client;
        readonly Cluster group = new Cluster { ExternalId = Gid, Creator = Owner };

        public QQUnrecalledTests() { File.Delete(File_); }
        public void Dispose() { File.Delete(File_); }

        Plugin Start(string settings = null)
        {
            if (settings != null) File.WriteAllText(File_, settings);
            client = new QQClient(10000, "pw");
            var plugin = PluginUtil.CreatePluginInstance(typeof(QQUnrecalled).Assembly);
            plugin.InitQQClient(client);
            Assert.True(plugin.Start());
            return plugin;
        }

        void Say(uint qq, string text) => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs { Cluster = group, ClusterMember = new ClusterMember { QQ = qq }, Message = text });
        void Recall(uint qq, string text) => client.SDK.OnRecallQQEvent(client, new RecallEventArgs { ClusterIM = new ReceiveClusterIMQQEventArgs { Cluster = group, ClusterMember = new ClusterMember { QQ = qq }, Message = text } });
        static string Action(Action a) => Assert.Throws<InvalidOperationException>(a).Message;
        static string Saved() => File.Exists(File_) ? File.ReadAllText(File_) : "";

        [Fact]
        public void OnAndOffCommands_FromTheCreator_AddAndRemoveTheGroupAndReply()
        {
            Start();
            Assert.Contains("SendClusterMessage", Action(() => Say(Owner, "开启防撤回")));
            Assert.Contains("\"QunID\":[" + Gid + "]", Saved());
            Assert.Contains("SendClusterMessage", Action(() => Say(Owner, "关闭防撤回")));
            Assert.Contains("\"QunID\":[]", Saved());
        }

        [Fact]
        public void RecallInEnabledGroup_MutesFirstWhenSet_ThenReposts()
        {
            Start("{\"QunID\":[" + Gid + "],\"Recalled\":true,\"IgnoreAdmin\":true,\"Silence\":true,\"SilenceTime\":60}");
            Assert.Contains("Silenced", Action(() => Recall(Member, "withdrawn")));
            File.Delete(File_);
            Start("{\"QunID\":[" + Gid + "],\"Recalled\":true,\"IgnoreAdmin\":true,\"Silence\":false,\"SilenceTime\":60}");
            Assert.Contains("SendClusterMessage", Action(() => Recall(Member, "<?xml version=\"1.0\"?><msg/>")));
        }

        [Fact]
        public void ShowForm_OpensTheSettingsForm_WhichSavesOnClose()
        {
            var plugin = Start();
            var t = new Timer { Interval = 500 };
            t.Tick += (s, e) => { t.Stop(); foreach (var f in Application.OpenForms.Cast<Form>().ToList()) f.Close(); };
            t.Start();
            Assert.True(plugin.ShowForm());
            Assert.Contains("\"SilenceTime\":60", Saved());
        }

        // ---- rules ----

        [Fact]
        public void CommandsFromOrdinaryMembers_AreIgnored()
        {
            Start();
            Say(Member, "开启防撤回");
            Assert.False(File.Exists(File_));
        }

        [Fact]
        public void RecallsOfAdmins_AndInGroupsNotEnabled_AreLeftAlone()
        {
            Start("{\"QunID\":[" + Gid + "],\"Recalled\":true,\"IgnoreAdmin\":true,\"Silence\":true,\"SilenceTime\":60}");
            Recall(Owner, "withdrawn");
            group.ExternalId = Gid + 1;
            Recall(Member, "withdrawn");
        }
    }
}

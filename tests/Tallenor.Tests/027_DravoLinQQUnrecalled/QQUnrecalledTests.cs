// Tests of 027_DravoLinQQUnrecalled (QQUnrecalled): the h runs the plugin (QQTestHost), messages and recalls are
// delivered at the QQ stand-in; the requests it received (replies, mutes) and the settings file are checked.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tallenor.Framework;
using Tallenor.Framework.Utils;
using Xunit;

namespace Tallenor.Tests
{
    public class QQUnrecalledTests : IDisposable
    {
        const uint Gid = 123456, Admin = 10003, Member = 10004; // bin/QQServer.state.txt
        static readonly string File_ = Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), "DravoLin.QQUnrecalled.Config"));

        public QQUnrecalledTests() { File.Delete(File_); }
        public void Dispose() { File.Delete(File_); }

        static QQTestHost Host(string silence = null)
        {
            if (silence != null) File.WriteAllText(File_, $"{{\"QunID\":[{Gid}],\"Recalled\":true,\"IgnoreAdmin\":true,\"Silence\":{silence},\"SilenceTime\":60}}");
            return QQTestHost.Start(QQTestHost.Password, "DravoLin.QQUnrecalled.dll");
        }

        static string Say(QQTestHost h, uint qq, string text, uint gid = Gid) => h.Deliver($"group {gid} {qq} {text}").Substring(3);
        static void Recall(QQTestHost h, uint qq, string text, uint gid = Gid) => h.Deliver($"recall {gid} {qq} " + Say(h, qq, text, gid));
        static string Saved() => File.ReadAllText(File_);
        static bool Quiet(QQTestHost h) => !h.Rest().Any(r => r.Kind == "group-message" || r.Kind == "mute");

        [Fact]
        public void OnAndOffCommands_FromAnAdminAndTheOwner_AddAndRemoveTheGroupAndReply()
        {
            using (var h = Host())
            {
                Say(h, Admin, "开启防撤回");
                Assert.Contains("防撤回功能开启成功。", h.Next("group-message").Text);
                Assert.Contains("\"QunID\":[" + Gid + "]", Saved());
                Say(h, QQTestHost.OwnerQQ, "关闭防撤回");
                Assert.Contains("防撤回功能关闭成功。", h.Next("group-message").Text);
                Assert.Contains("\"QunID\":[]", Saved());
            }
        }

        [Fact]
        public void RecallInEnabledGroup_MutesFirstWhenSet_ThenReposts()
        {
            using (var h = Host("true"))
            {
                Recall(h, Member, "withdrawn");
                Assert.Equal("mute group=" + Gid + " target=" + Member + " text=60", h.Next("mute").ToString());
                Assert.EndsWith("刚撤回了一条信息是：\nwithdrawn", h.Next("group-message").Text);
            }
            using (var h = Host("false"))
            {
                Recall(h, Member, "<?xml version=\"1.0\"?><msg/>");
                Assert.EndsWith("刚撤回了一条信息是：", h.Next("group-message").Text);
                Assert.EndsWith("<?xml version=\"1.0\"?><msg/>", h.Next("group-message").Text);
                Assert.True(Quiet(h));
            }
        }

        [Fact]
        public void ShowForm_OpensTheSettingsForm_WhichSavesOnClose()
        {
            using (var h = Host())
            {
                Assert.NotNull(FormTest.ShowAndClose(h.Plugins.Single().ShowForm));
                Assert.Contains("\"SilenceTime\":60", Saved());
            }
        }

        // ---- rules ----

        [Fact]
        public void CommandsFromOrdinaryMembers_AreIgnored()
        {
            using (var h = Host())
            {
                Say(h, Member, "开启防撤回");
                Assert.True(Quiet(h));
                Assert.False(File.Exists(File_));
            }
        }

        [Fact]
        public void RecallsOfAdminsAndTheOwner_AndInGroupsNotEnabled_AreLeftAlone()
        {
            using (var h = Host("true"))
            {
                Recall(h, Admin, "withdrawn");
                Recall(h, QQTestHost.OwnerQQ, "withdrawn");
                Recall(h, 10006, "withdrawn", 654321);
                Assert.True(Quiet(h));
            }
        }
    }
}

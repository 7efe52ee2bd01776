// Tests of 011_TallenorChangeCard (ChangeCardPlugin, card lock): the jobs run in the host at the QQ stand-in
// (QQTestHost, group 123456: warnings, kicks and cards are read there); the rules on a client without a server,
// made, installed and started as the host does, with group texts read at the client's OutputReplace (stopped
// there). What it did is read from its store (Plugins/changecard.db). Each rule test uses a group of its own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dapper;
using Tallenor.ChangeCard;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Xunit;
using DbBase = Tallenor.ChangeCard.DbBase;

namespace Tallenor.Tests
{
    public class ChangeCardTests : IDisposable
    {
        const uint Bot = 110000, Owner = 110001, Member = 110002;
        static long next = 1100000000 + DateTime.UtcNow.Ticks / 10000 % 1000000000;
        readonly uint group = (uint)Interlocked.Add(ref next, 10);
        readonly QQClient client = new QQClient(Bot, "pw");
        readonly ChangeCardPlugin plugin;
        readonly List<string> sent = new List<string>();

        public ChangeCardTests()
        {
            client.User.Clusters.Add(new Cluster { ExternalId = group, Name = "g", Creator = Owner });
            client.SDK.OutputReplace += (s, e) => { sent.Add(e.QQ + ":" + e.Message); e.Cancel = true; };
            plugin = (ChangeCardPlugin)PluginUtil.CreatePluginInstance(typeof(ChangeCardPlugin).Assembly);
            plugin.InitQQClient(client);
            Assert.True(plugin.Install());
            Assert.True(plugin.Start());
        }

        public void Dispose() => plugin.Stop();

        ClusterConfig Enable(string white = "")
        {
            var c = new ClusterConfig { ExternalId = group, Cmd = "锁定", DefaultCard = "新人", Warn = "[QQ] 请改回名片", Kickout = "[QQ] 已踢出", WhiteList = white, White = Tallenor.Framework.Utils.Util.StrToHashSet(white) };
            plugin.Insert(c);
            return c;
        }

        string CardChanged(uint qq, string card) => QQTestHost.Logged(plugin, () => client.SDK.OnCardChanged(client, new CardChangedQQEventArgs
        {
            Cluster = new Cluster { ExternalId = group, Creator = Owner },
            ClusterMember = new ClusterMember { QQ = qq, Card = card }
        }));

        string Say(uint from, string text) => QQTestHost.Logged(plugin, () => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs
        {
            Cluster = new Cluster { ExternalId = group, Creator = Owner },
            ClusterMember = new ClusterMember { QQ = from },
            Message = text
        }));

        T Stored<T>(string sql) { using (var db = new DbBase()) return db.Conn.Query<T>(sql, new { g = (long)group }).FirstOrDefault(); }

        /// <summary>the jobs at the stand-in: the owner shows and sets the settings; the lock command (admin, owner) stores and sets the card;
        /// a card change by a member is warned and kicked, by the owner left alone</summary>
        [Fact]
        public void CardChangeIsWarnedAndKicked_AndTheOwnersAndAdminsCommandsSetAndLock()
        {
            const uint G = QQTestHost.GroupNumber, M = QQTestHost.MemberQQ;
            void Clear() { using (var db = new DbBase()) db.Conn.Execute("delete from ClusterConfig where ExternalId=@g; delete from Cards where ExternalId=@g", new { g = (long)G }); }
            Clear();
            try
            {
                using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.ChangeCard.dll"))
                {
                    ((ChangeCardPlugin)host.Plugins.Single()).Insert(new ClusterConfig { ExternalId = G, Cmd = "锁定", DefaultCard = "新人", Warn = "[QQ] 请改回名片", Kickout = "[QQ] 已踢出", WhiteList = "", White = Tallenor.Framework.Utils.Util.StrToHashSet("") });
                    host.Deliver("group " + G + " " + QQTestHost.AdminQQ + " 锁定 " + M + " 小 明");
                    var card = host.Next("card");
                    Assert.Equal(M + ":小 明", card?.Target + ":" + card?.Text);
                    host.Deliver("group " + G + " " + QQTestHost.OwnerQQ + " 锁定 " + M);
                    Assert.Equal("新人", host.Next("card")?.Text);
                    host.Deliver("group " + G + " " + QQTestHost.OwnerQQ + " #名片锁定 警告消息=[QQ] 改回来");
                    Assert.Equal("设置完成", host.Next("group-message")?.Text);
                    host.Deliver("group " + G + " " + QQTestHost.OwnerQQ + " #名片锁定");
                    Assert.Equal("指令:锁定\n默认名片:新人\n警告消息:[QQ] 改回来\n踢出消息:[QQ] 已踢出\n白名单:", host.Next("group-message")?.Text.Replace("\r", ""));
                    using (var db = new DbBase())
                        Assert.Equal("新人", db.Conn.Query<string>("select Card from Cards where ExternalId=@g and OwnerId=@m", new { g = (long)G, m = (long)M }).Single());
                    host.Deliver("card " + G + " " + QQTestHost.OwnerQQ + " 乱改");
                    host.Deliver("card " + G + " 10005 乱改");
                    Assert.EndsWith("10005 改回来", host.Next("group-message")?.Text);
                    Assert.EndsWith("10005 已踢出", host.Next("group-message")?.Text);
                    Assert.Equal(10005u, host.Next("kick")?.Target);
                }
            }
            finally
            {
                Clear();
            }
        }

        [Fact]
        public void CardChange_ExemptMembersLockedCardsAndOtherGroupsAreLeft()
        {
            Assert.Null(CardChanged(Member, "乱改"));
            var c = Enable(white: "110003");
            Assert.Null(CardChanged(110003, "乱改"));
            Assert.Null(CardChanged(Owner, "乱改"));
            Assert.Null(CardChanged(Bot, "乱改"));
            Say(Owner, "锁定 110002 小明");
            Assert.Null(CardChanged(Member, "小明"));
            Assert.Empty(sent);
            c.Warn = c.Kickout = "";
            Assert.Null(CardChanged(110004, "乱改"));
            c.Off = true;
            c.Warn = "x";
            Assert.Null(CardChanged(110004, "乱改"));
        }

        [Fact]
        public void SettingsCommand_UpdatesFromSeveralLines_NotForMembers()
        {
            Enable();
            Assert.Null(Say(Owner, "#名片锁定 警告消息=改回来\n踢出消息=\"\"\n白名单=110005,110006\n指令=改名"));
            Assert.Equal("0:设置完成", sent.Last());
            Assert.Equal("改回来", Stored<string>("select Warn from ClusterConfig where ExternalId=@g"));
            Assert.Equal("", Stored<string>("select Kickout from ClusterConfig where ExternalId=@g"));
            Assert.Equal("改名", Stored<string>("select Cmd from ClusterConfig where ExternalId=@g"));
            Assert.Null(CardChanged(110006, "乱改"));
            Assert.Null(Say(Member, "#名片锁定"));
        }

        [Fact]
        public void Install_CreatesTheStoreAndShowFormEnablesAGroup()
        {
            using (var db = new DbBase())
            {
                Assert.True(db.Conn.TableExists("ClusterConfig"));
                Assert.True(db.Conn.TableExists("Cards"));
            }
            Assert.NotNull(FormTest.ShowAndClose(plugin.ShowForm, f =>
            {
                var list = (ListView)f.Controls.Find("lst_bind", false).Single();
                list.Items.Cast<ListViewItem>().Single(i => i.Text == group.ToString()).Selected = true;
                list.ContextMenuStrip.Items["mi_switch"].PerformClick();
            }));
            Assert.Equal(0L, Stored<long>("select Off from ClusterConfig where ExternalId=@g"));
            Assert.Null(Say(Owner, "#名片锁定"));
            Assert.StartsWith("0:指令:true", sent.Single());
        }
    }
}

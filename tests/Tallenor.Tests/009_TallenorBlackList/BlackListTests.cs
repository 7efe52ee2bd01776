// Tests of 009_TallenorBlackList (flood guard, BlackListPlugin): the jobs run in the host (QQTestHost): the bot's
// group replies and the admin's private commands go through the QQ stand-in, which is checked for what it got,
// with the settings file. The rules use a plugin made as the host does, with outgoing texts raised through the
// client's QQClientSDK.OnOutputReplace and commands through OnReceiveNormalIM or its handler (receive, by reflection).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Tallenor.BlackList;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Xunit;

namespace Tallenor.Tests
{
    public class BlackListTests
    {
        const uint Admin = 779;
        static long nextId = 1200000000 + DateTime.UtcNow.Ticks / 10000 % 3000000000;
        readonly uint qq = (uint)Interlocked.Add(ref nextId, 10);
        readonly QQClient client = new QQClient(10000, "pw");
        readonly BlackListPlugin plugin;

        public BlackListTests()
        {
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            var saved = PluginConfig.FromFile<BlackListConfig>("");
            saved.BlackList = new List<uint>();
            saved.WhiteList = new List<uint>();
            saved.Count1 = 2; saved.Black1 = 3; saved.Count5 = 0; saved.Black5 = 0;
            saved.Save();
            plugin = (BlackListPlugin)PluginUtil.CreatePluginInstance(typeof(BlackListPlugin).Assembly);
            plugin.InitQQClient(client);
            plugin.Start();
        }

        static BlackListConfig Saved() => PluginConfig.FromFile<BlackListConfig>("");

        OutputReplaceEventArgs Out(uint to)
        {
            var e = new OutputReplaceEventArgs { Type = 1, ExternalId = 5, QQ = to, Message = "回复" };
            client.SDK.OnOutputReplace(client, e);
            return e;
        }

        string Say(uint from, string text) => QQTestHost.Logged(plugin, () => client.SDK.OnReceiveNormalIM(client, new ReceiveNormalIMQQEventArgs { QQ = from, Message = text }));

        string Ask(uint from, string text) => (string)typeof(BlackListPlugin).GetMethod("receive", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, new object[] { from, text });

        // ---- one test a job ----

        [Fact]
        public void OutputReplace_WarnsThenBlacklistsAFloodAndSilencesIt()
        {
            using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.BlackList.dll"))
            {
                var cluster = host.Client.GetCluster(QQTestHost.GroupNumber);
                string Send() => host.Client.SendClusterMessage(cluster, new ClusterMember { QQ = qq, Nick = "n" }, "回复", at: false) ? host.Next("group-message").Text : null;
                Assert.Equal("回复", Send());
                Assert.Equal(Saved().Warn1, Send());
                Assert.Null(Send());
                Assert.Null(host.Next("group-message", 1000));
                Assert.Contains(qq, Saved().BlackList);
            }
        }

        [Fact]
        public void AdminCommands_AddListAndRemoveBlackAndWhiteEntries()
        {
            using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.BlackList.dll"))
            {
                string Cmd(string text) => host.Deliver("friend " + Admin + " " + text) == null ? null : host.Next("friend-message")?.Text;
                Assert.Equal("成功添加2个", Cmd("加黑名单 " + qq + " " + (qq + 1)));
                Assert.Equal("成功解除1个", Cmd("删黑名单 " + (qq + 1)));
                Assert.Equal(new List<uint> { qq }, Saved().BlackList);
                Assert.Equal("成功添加1个", Cmd("加白名单 " + (qq + 2)));
                Assert.Equal((qq + 2).ToString(), Cmd("查白名单"));
                Cmd("删白名单 " + (qq + 2));
                Assert.Empty(Saved().WhiteList);
                Assert.Equal("当前白名单无QQ", Cmd("查白名单"));
                Assert.Equal("请查看黑名单菜单", Cmd("查黑名单"));
            }
        }

        // ---- rules the jobs rest on ----

        [Fact]
        public void TheBotAdminsWhitelistedAndLowNumbersAreNeverCounted()
        {
            Say(Admin, "加白名单 " + qq);
            foreach (var who in new uint[] { 10000, Admin, qq, 9999 })
            {
                for (int i = 0; i < 4; i++)
                {
                    var e = Out(who);
                    Assert.False(e.Cancel);
                    Assert.Equal("回复", e.Message);
                }
            }
        }

        [Fact]
        public void FiveMinuteRule_WarnsWithItsOwnText()
        {
            var saved = Saved();
            saved.Count1 = 0; saved.Black1 = 0; saved.Count5 = 2; saved.Black5 = 0; saved.Warn5 = "慢点";
            saved.Save();
            plugin.Stop();
            plugin.Start();
            Out(qq);
            Assert.Equal("慢点", Out(qq).Message);
            Assert.False(Out(qq).Cancel);
        }

        [Fact]
        public void NonAdminCommands_AreIgnored()
        {
            Assert.Null(Say(qq, "加黑名单 " + (qq + 1)));
            Assert.Null(Ask(qq, "查黑名单"));
            Assert.DoesNotContain(qq + 1, Saved().BlackList);
        }
    }
}

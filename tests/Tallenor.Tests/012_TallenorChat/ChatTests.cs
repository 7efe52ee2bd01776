// Tests of 012_TallenorChat (ChatPlugin): the jobs run in the host at the QQ stand-in (QQTestHost), which receives
// the replies, with the corpora download and the 智能回复 web API answered by the web stand-in (bin/WebStub, one for
// the class: each Start fetches the corpora it misses, as in a run). The
// rules run on a client without a server, messages raised through its QQClientSDK and replies read at its
// OutputReplace (stopped there). Each rule test uses a group of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tallenor.Chat;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Xunit;

namespace Tallenor.Tests
{
    public class ChatTests : IDisposable, IClassFixture<WebStandIn>
    {
        const uint Admin = 120001, Owner = 120002, Member = 120003;
        static long next = 1200000000 + DateTime.UtcNow.Ticks / 10000 % 1000000000;
        readonly uint group = (uint)Interlocked.Add(ref next, 10);
        static readonly string SettingsFile = Tallenor.Framework.Utils.Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(ChatConfig).ToString()));
        static readonly string BankXml = Tallenor.Framework.Utils.Util.MapFile("model\\bank.xml");
        readonly QQClient client = new QQClient(120000, "pw");
        readonly List<string> sent = new List<string>();
        readonly WebStandIn web;
        Plugin plugin;

        public ChatTests(WebStandIn web)
        {
            this.web = web;
            File.Delete(SettingsFile);
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            client.User.Clusters.Add(new Cluster { ExternalId = group, Name = "g", Creator = Owner });
            client.SDK.OutputReplace += (s, e) => { sent.Add(e.Type + ":" + e.Message); e.Cancel = true; };
        }

        public void Dispose()
        {
            plugin?.Stop();
            File.Delete(SettingsFile);
        }

        void Start()
        {
            plugin = PluginUtil.CreatePluginInstance(typeof(ChatPlugin).Assembly);
            plugin.InitQQClient(client);
            Assert.True(plugin.Start());
        }

        string Say(uint from, string text, uint ext = 0)
        {
            sent.Clear();
            client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs
            {
                Cluster = new Cluster { ExternalId = ext == 0 ? group : ext, Creator = Owner },
                ClusterMember = new ClusterMember { QQ = from },
                Message = text
            });
            return sent.SingleOrDefault()?.Substring(2).Replace("@" + from + " ", "");
        }

        static ChatConfig Saved() => PluginConfig.Init<ChatConfig>();
        ClusterConfig SavedGroup(uint ext = 0) => Saved().Clusters.FirstOrDefault(c => c.ExternalId == (ext == 0 ? group : ext));

        [Fact]
        public void Replies_InEachChatWhenOnAndCalled()
        {
            Start();
            Assert.Null(Say(Member, "#你好"));
            Assert.Equal("操作成功", Say(Owner, "开启智能回复"));
            Assert.Equal("你也好", Say(Member, "#你好"));
            Assert.Equal("你也好", Say(Member, "小二你好"));
            Assert.Equal("请到柜台", Say(Member, "#我要贷款"));
            Assert.Null(Say(Member, "你好"));

            var temp = new ReceiveTempIMQQEventArgs { ExternalId = group, QQ = Member, Message = "#你好" };
            client.SDK.OnReceiveTempIM(client, temp);
            Assert.False(temp.Cancel);
            var c = Saved();
            c.Clusters.ForEach(x => x.Status = true);
            c.Save();
            plugin.Stop();
            Start();
            sent.Clear();
            client.SDK.OnReceiveTempIM(client, temp);
            client.SDK.OnReceiveSubjectIM(client, new ReceiveSubjectIMQQEventArgs { ClusterId = 77, QQ = Member, Message = "#你好" });
            Assert.Equal(new[] { "2:你也好", "3:你也好" }, sent);
        }

        [Fact]
        public void WithNoModelFolder_CorporaAreFetched_AndRepliesInTheGroupPrivatelyAndFromTheWebApi_ReachTheQQStandIn()
        {
            var c = Saved();
            c.GetClusterConfig(2).Status = true;
            c.Save();
            var model = Tallenor.Framework.Utils.Util.MapFile("model");
            if (Directory.Exists(model))
                Directory.Delete(model, true);
            using (var host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Chat.dll"))
            {
                Assert.Equal("贷款$#$请到柜台\r\n", File.ReadAllText(BankXml));
                string Say2(uint qq, string text) { host.Deliver("group 123456 " + qq + " " + text); return host.Next("group-message")?.Text; }
                Assert.EndsWith("操作成功", Say2(QQTestHost.AdminQQ, "开启智能回复"));
                Assert.EndsWith("你也好", Say2(QQTestHost.MemberQQ, "#你好"));
                host.Deliver("friend " + QQTestHost.FriendQQ + " #你好");
                Assert.Equal("你也好", host.Next("friend-message")?.Text);
                Say2(QQTestHost.AdminQQ, "设置数据源=智能回复");
                Say2(QQTestHost.AdminQQ, "设置智能回复Key=k1");
                Assert.EndsWith("你说的是“天气”", Say2(QQTestHost.MemberQQ, "#天气"));
                web.WaitFor("GET http://www.tuling123.com/openapi/api?key=k1&info=%E5%A4%A9%E6%B0%94&userid=" + QQTestHost.MemberQQ);
                // a train list (305000): place, train number, departure time and link of each train
                Assert.Matches(@"亲，已帮你找到列车信息\s+\[北京\](G\d+)次列车\s+\[\d+:00\]过后不能乘坐\s+\[dotted\]http://train\.tuling123\.com/\1", Say2(QQTestHost.MemberQQ, "#北京到上海的火车"));
            }
        }

        [Fact]
        public void Rules_KeywordsReplaceRulesSourcesAndTemplateAreSetInChat()
        {
            Start();
            Say(Owner, "开启智能回复");
            Assert.StartsWith("修改成功", Say(Owner, "修改完全关键词=天气$#$晴\r\n无效行"));
            Assert.StartsWith("修改成功", Say(Owner, "修改正则关键词=^几点.*$#$三点"));
            Assert.StartsWith("修改成功", Say(Owner, "修改正则替换词语=晴$#$阴"));
            Assert.Equal("操作成功", Say(Owner, "设置数据源=完全匹配#huanhang#正则匹配"));
            Assert.Equal("操作成功", Say(Owner, "设置回复模板=小二说：{msg}"));
            Assert.Equal("操作成功", Say(Owner, "设置呼唤前缀=!"));
            Assert.Equal("小二说：阴", Say(Member, "!今天天气"));
            Assert.Equal("小二说：三点", Say(Member, "!几点了"));
            Assert.Null(Say(Member, "!你好"));
            Assert.Null(Say(Member, "完全关键词"));
            Assert.Equal("天气$#$晴", Say(Owner, "完全关键词"));
            Assert.Contains("匹配模式：完全匹配、正则匹配", Say(Owner, "查看设置"));
            var g = SavedGroup();
            Assert.Equal(new[] { "完全匹配", "正则匹配" }, g.ChatDatabase);
            Assert.Equal("!", g.Prefix);
        }

        [Fact]
        public void BotAdminCommands_DeleteApplyAndSyncGroupSettings()
        {
            Start();
            uint other = group + 1, third = group + 2;
            Say(Owner, "开启智能回复");
            Say(Admin, "设置呼唤前缀=!", other);
            Assert.Equal("成功设置了2个群", Say(Admin, "同步设置到群 " + group + " " + other + " " + third));
            Assert.True(SavedGroup(third).Status);
            Assert.Equal("#", SavedGroup(other).Prefix);
            Assert.StartsWith("已删除1个群配置", Say(Admin, "应用设置到群 " + third + " 5"));
            Assert.Null(SavedGroup(third));
            Assert.Equal("输入内容无效！", Say(Admin, "同步设置到群 " + third));
            Assert.StartsWith("成功删除了", Say(Admin, "删除所有群聊天"));
            Assert.Null(SavedGroup());
            Assert.Null(SavedGroup(other));
            Assert.Null(Say(Member, "删除所有群聊天"));
        }

        [Fact]
        public void ShowForm_OpensForm1ThenAGroupsFormConfigWhichSavesOnClose()
        {
            Start();
            string opened = null;
            var closer = new System.Windows.Forms.Timer { Interval = 300 };
            closer.Tick += (s, e) => { closer.Stop(); var f = Application.OpenForms.Cast<Form>().Last(); opened = f.GetType().Name; f.Close(); };
            var t = new System.Windows.Forms.Timer { Interval = 300 };
            t.Tick += (s, e) =>
            {
                t.Stop();
                var f1 = Application.OpenForms.Cast<Form>().Last();
                var list = f1.Controls.OfType<ListView>().Single();
                list.Items.Cast<ListViewItem>().Single(i => i.Text == group.ToString()).Selected = true;
                closer.Start();
                f1.GetType().GetMethod("listViewClusters_DoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f1, new object[] { list, EventArgs.Empty });
                f1.Close();
            };
            t.Start();
            Assert.True(plugin.ShowForm());
            Assert.Equal("FormConfig", opened);
            Assert.Equal(new ClusterConfig().ChatDatabase, SavedGroup().ChatDatabase);
        }
    }
}

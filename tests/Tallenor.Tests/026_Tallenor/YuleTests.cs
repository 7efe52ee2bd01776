// Tests of 026_Tallenor (group games, YulePlugin): the plugin is made and started as the host does and group or
// private messages are raised through the client's QQClientSDK; what it did is read from the credits store (Data.db),
// the game store (Data/yule.db) and the plugin's sessions. Offline, the client names the reply action in an exception.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dapper;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Tallenor.Yule;
using Xunit;

namespace Tallenor.Tests
{
    public class YuleTests
    {
        const uint Admin = 779, Bot = 10026;
        static long nextId = 1100000000 + DateTime.UtcNow.Ticks / 10000 % 2000000000;
        static readonly Type Db = typeof(YulePlugin).Assembly.GetType("YuleStorage.GameDatabase");

        readonly uint gid = (uint)Interlocked.Add(ref nextId, 10), qq, other;
        readonly QQClient client = new QQClient(Bot, "pw");
        readonly YulePlugin plugin;
        readonly Cluster cluster;

        public YuleTests()
        {
            qq = gid + 1; other = gid + 2;
            if (!TallenorConfig.Me.AdminQQs.Contains(Admin)) TallenorConfig.Me.AdminQQs.Add(Admin);
            TallenorConfig.Me.ExtcreditsType = new List<string> { "经验", "金钱", "物品", "威望" };
            File.WriteAllText(Util.MapFile("酷狗热歌榜.txt"), "歌");
            Directory.CreateDirectory(Util.MapPath("keygifs/早安yule"));
            File.WriteAllText(Util.MapFile("keygifs/早安yule/a.txt"), "早上好");
            Directory.CreateDirectory(Util.MapPath("Data"));
            cluster = new Cluster { ExternalId = gid, Name = "g", members = new List<ClusterMember> { Member(Bot), Member(qq), Member(other) } };
            plugin = (YulePlugin)PluginUtil.CreatePluginInstance(typeof(YulePlugin).Assembly);
            plugin.InitQQClient(client);
            Assert.True(plugin.Start());
        }

        static ClusterMember Member(uint who) => new ClusterMember { QQ = who, Nick = "n" + who };

        static List<BaseConfig> Configs => (List<BaseConfig>)Db.GetField("AllConfigs").GetValue(null);
        static T Cfg<T>() where T : BaseConfig => Configs.OfType<T>().First();
        static object Call(string method, params object[] args) => Db.GetMethod(method).Invoke(null, args);
        static void Sql(string sql, object args = null)
        {
            using (var c = new SQLiteConnection("Data Source=" + Util.MapFile("Data/yule.db"))) c.Execute(sql, args);
        }

        Exception Say(uint from, string text) => Record.Exception(() => client.SDK.OnReceiveClusterIM(client, new ReceiveClusterIMQQEventArgs
        {
            Cluster = cluster,
            ClusterMember = cluster.members.First(m => m.QQ == from),
            Message = text
        }));

        string Private(uint from, string text) => (string)typeof(YulePlugin).GetMethod("BuildReply", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, new object[] { from, text });
        IList Sessions(string field) => (IList)typeof(YulePlugin).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plugin);
        long Points(uint who, int type = 1) => TallenorDb.GetExtcredits(gid, who).Get(type);
        static void Replied(Exception e) => Assert.True(e != null && e.Message.Contains("no connection"), "" + e);

        static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(100);
            Assert.True(done());
        }

        // ---- one test a job ----

        [Fact]
        public void Toubao_BotBanks_BetsTakeStakes_AdminSetsDice_TimerSettlesAndPaysWinners()
        {
            var c = Cfg<ToubaoConfig>();
            c.kaizhuangReply = "宝官【%s】开始坐庄 [time.2]"; c.MaxYa = 2; c.MinExtcreditsType = 1;
            TallenorDb.UpdateExtcredits(gid, qq, 1, 100);
            Replied(Say(qq, "骰宝"));
            Replied(Say(qq, "买大 30"));
            Replied(Say(qq, "买6 10"));
            Replied(Say(qq, "买对子 10"));            // MaxYa 2: refused, nothing taken
            Assert.Equal(60, Points(qq));
            Assert.StartsWith("开奖：1 2 3", Private(Admin, "投" + gid + "：3 1 2"));
            // 1+2+3 = 6: 买6 pays 1:14 plus the stake back, 买大 loses.
            WaitFor(() => Sessions("toubaoGames").Count == 0);
            Thread.Sleep(300);
            Assert.Equal(60 + 10 + 140, Points(qq));
        }

        [Fact]
        public void Toubao_Winner_FollowsTheBetTable()
        {
            var e = new ReceiveClusterIMQQEventArgs { Cluster = cluster, ClusterMember = Member(qq) };
            var t = new Toubao(new ToubaoConfig(), e, false, Member(Bot)) { LowDie = 2, MidDie = 2, HighDie = 5 };
            Func<string, int> w = cmd => t.Winner(new ToubaoPlayer { Cmd = cmd });
            Assert.Equal(0, w("买大"));
            Assert.Equal(1, w("买小"));
            Assert.Equal(1, w("买单"));
            Assert.Equal(8, w("买对子"));
            Assert.Equal(6, w("买9"));
            Assert.Equal(1, w("买Z1"));    // D=1 Z=2 X=3 Y=4 F=5
            Assert.Equal(2, w("买ZF2"));
            Assert.Equal(0, w("买ZX2"));
            Assert.Equal(3, w("买ZZF"));
            Assert.Equal(-1, w("买什么"));
            t.LowDie = t.MidDie = t.HighDie = 6;
            Assert.Equal(24, w("买豹子"));
            Assert.Equal(0, w("买大"));
            Assert.Equal(0, w("买F"));      // a six has no letter
        }

        [Fact]
        public void Toubao_MemberBanks_NeedsBalance_PaysTheFee()
        {
            var c = Cfg<ToubaoConfig>();
            c.zuozhuangReply = "宝官【[member]】坐庄 [fee.20] [max.50] [percent.5]"; c.MinExtcredits = 100; c.MinExtcreditsType = 1;
            Replied(Say(other, "做庄"));
            Assert.Empty(Sessions("toubaoGames").Cast<Toubao>().Where(t => t.Cluster.ExternalId == gid));
            TallenorDb.UpdateExtcredits(gid, other, 1, 100);
            Replied(Say(other, "做庄"));
            var round = Sessions("toubaoGames").Cast<Toubao>().Single(t => t.Cluster.ExternalId == gid);
            Assert.True(round.IsHost);
            Assert.Equal(50, round.Max);
            Assert.Equal(0.05, round.Fee, 6);
            Assert.Equal(80, Points(other));
        }

        [Fact]
        public void Sangong_OpenAndJoinPayFees_TimeoutDealsAndSettles()
        {
            var c = Cfg<SangongConfig>();
            Assert.Equal("三公", c.Name);
            c.Timeout = 1; c.PlayNum1 = 2; c.PlayNum2 = 6; c.MinExtcredits = 0; c.FeeExtcredits = 10; c.FeeExtcreditsType = 1; c.BeginExtcreditsType = 1; c.BeginExtcredits = 10;
            c.BeginMsg = c.JoinMsg = c.EndMsg = "x";
            Replied(Say(qq, "三公 5"));
            Replied(Say(other, "三公"));
            Assert.Equal(-10, Points(qq));
            Assert.Equal(-10, Points(other));
            WaitFor(() => Points(qq) != -10);
            // One hand beats the other: the winner gains what the loser pays.
            Assert.Equal(-20, Points(qq) + Points(other));
            Assert.Empty(Sessions("sangongSessions"));
        }

        [Fact]
        public void Rob_ReplyTagsActOnTheRobber_VictimIsLockedForTheDay()
        {
            var c = Cfg<RobConfig>();
            c.WorkTime = Enumerable.Range(0, 24).ToList(); c.MinExtcredits = 0; c.MinTili = 50;
            c.ReplyYueyu = "{0}抢{1}(扣除5) 体力[tili-10]";
            Replied(Say(qq, "抢劫 " + other));
            var robber = (RobUser)Call("GetOrCreateUser", (long)gid, (long)qq);
            Assert.Equal(90, robber.Tili);
            Assert.Equal(5, robber.Fengxian);
            var locked = (List<RobUser>)Call("GetActiveUsers", (long)other);
            Assert.Contains(locked, u => u.ExternalId == gid);
            Replied(Say(qq, "抢劫 " + other));    // locked: the lock list, no effect
            Assert.Equal(90, ((RobUser)Call("GetOrCreateUser", (long)gid, (long)qq)).Tili);
        }

        [Fact]
        public void ApplyReplyEffects_Tags()
        {
            var u = new RobUser { Tili = 50, Fengxian = 10 };
            var args = new object[] { gid, u, "扣除5) (3) [tili+20%] [tili-4]" };
            typeof(YulePlugin).GetMethod("ApplyReplyEffects", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, args);
            // 扣除N) adds risk, (N) takes it off; stamina -4 first, then +20% of 46.
            Assert.Equal("扣除5) +3 (+9) (-4)", args[2]);
            Assert.Equal(12, u.Fengxian);
            Assert.Equal(55, u.Tili);
        }

        [Fact]
        public void Yizhan_QuestionFromTheStore_RightAnswerPays()
        {
            Sql("delete from game_config where name='yizhandaodi'; insert into game_config(name,data) values('yizhandaodi','一加一等于几，2')");
            var c = Cfg<YizhandaodiConfig>();
            c.MinExtcredits = 0; c.QuestionCount = 1; c.OkExtcredits = 4; c.OkExtcreditsType = 1; c.ReplyTimeout = 30;
            Replied(Say(qq, "一战到底1V1"));
            Assert.Single(Sessions("yiZhanSessions").Cast<YiZhanSession>().Where(s => s.Member.QQ == qq && s.Cluster.ExternalId == gid));
            Replied(Say(qq, "2"));
            Assert.Equal(4, Points(qq));
        }

        [Fact]
        public void Chengyu_StartsFromTheIdiomTable_FollowerPays()
        {
            Sql("create table if not exists idiom(id integer primary key, name text)");
            Sql("delete from idiom; insert into idiom(name) values('一心一意'),('意气风发'),('发愤图强'),('强人所难'),('难能可贵'),('贵人多忘')");
            var c = Cfg<ChengyujielongConfig>();
            c.MinExtcredits = 0; c.BeginExtcredits = 5; c.BeginExtcreditsType = 1; c.AddExtcredits = 7; c.AddExtcreditsType = 1;
            Replied(Say(qq, "成语接龙"));
            Assert.Equal(-5, Points(qq));
            var s = Sessions("chengyujielongSessions").Cast<ChengyujielongSession>().Single(x => x.Cluster.ExternalId == gid);
            var chain = new[] { "一心一意", "意气风发", "发愤图强", "强人所难", "难能可贵", "贵人多忘" };
            var next = chain[Array.IndexOf(chain, s.Chengyu.Name) + 1];
            Replied(Say(other, next));
            Assert.Equal(7, Points(other));
            Assert.Contains(next, s.History);
        }

        [Fact]
        public void Reds_GrabSharesTheSum_GuessingPacketPaysTheRightGuess()
        {
            var c = Cfg<RedConfig>();
            c.MinExtcreditsType = 1; c.Time = 60;
            TallenorDb.UpdateExtcredits(gid, qq, 1, 100);
            Replied(Say(qq, "发红包 拼手气 3 30"));
            Assert.Equal(70, Points(qq));
            Replied(Say(other, "抢红包"));
            Replied(Say(other, "抢红包"));          // once each
            var got = Points(other);
            Assert.InRange(got, 1, 28);
            Replied(Say(qq, "抢红包"));
            Replied(Say(Bot, "抢红包"));            // the last one ends the packet
            Assert.Equal(30, Points(other) + Points(qq) - 70 + Points(Bot));
            Assert.DoesNotContain(Sessions("reds").Cast<Reds>(), r => r.cluster.ExternalId == gid);

            Replied(Say(qq, "发红包 普通 1 10"));
            var red = Sessions("reds").Cast<Reds>().Single(r => r.cluster.ExternalId == gid);
            var before = Points(other);
            Replied(Say(other, "猜 " + (red.Sum + 1)));
            Replied(Say(other, "猜 " + red.Sum));
            Assert.Equal(before + red.Sum, Points(other));
            Assert.Equal(2, red.caiCount);
        }

        [Fact]
        public void BullsCows_StartCostsWrongGuessCostsRightGuessPays()
        {
            var c = Cfg<BullsCowsConfig>();
            c.MinExtcredits = 0; c.BeginExtcredits = 10; c.SubExtcredits = 3; c.AddExtcredits = 50; c.BeginExtcreditsType = c.SubExtcreditsType = c.AddExtcreditsType = 1;
            Replied(Say(qq, "猜猜 开始"));
            var s = Sessions("bullsCowsSessions").Cast<BullsCowsSession>().Single(x => x.Cluster.ExternalId == gid);
            var digits = s.Number.ToString();
            Assert.Equal(new string(digits.OrderBy(x => x).ToArray()), digits);
            Assert.Equal(4, digits.Distinct().Count());
            Replied(Say(qq, "猜猜 " + new string(digits.Reverse().ToArray())));
            Assert.Equal("0A4B", s.Numbers[0].Value.Split(' ')[1]);
            Replied(Say(qq, "猜猜 " + digits));
            Assert.Equal(-10 - 3 + 50, Points(qq));
            Assert.DoesNotContain(s, Sessions("bullsCowsSessions").Cast<BullsCowsSession>());
        }

        [Fact]
        public void Chouqian_DrawInTheGroup_ReadingByPrivateMessage()
        {
            Sql("delete from game_config where name='chouqian'; insert into game_config(name,data) values('chouqian','第一签|钟离成道|上上|诗|大意|解|典')");
            var c = Cfg<ChouqianConfig>();
            c.MinExtcredits = 0; c.ChouqianExtcredits = 2; c.JieqianExtcredits = 3; c.ChouqianExtcreditsType = c.JieqianExtcreditsType = 1;
            Replied(Say(qq, "抽签"));
            Assert.Equal(-2, Points(qq));
            Assert.Equal("您的签结果：第一签,签文：钟离成道\r\n解签：吉凶：上上\r\n诗曰：诗\r\n【大意】大意\r\n【解签】解\r\n公案典目：典\r\n", Private(qq, "解签"));
            Assert.Equal(-5, Points(qq));
            Assert.Equal(c.ReplyCmd, Private(qq, "解签"));
        }

        [Fact]
        public void Xiaohua_Caiquan_PlayItems_RandomFiles_Reply()
        {
            var x = Cfg<XiaohuaConfig>();
            x.MinExtcredits = 10; x.MinExtcreditsType = 1; x.Extcredits = 1; x.ExtcreditsType = 1;
            Cfg<CaiquanConfig>().MinExtcredits = 0;
            Cfg<PlayConfig>().MinExtcredits = 0;
            Replied(Say(qq, "小花"));                // not enough points: told so
            Assert.Equal(0, Points(qq));
            TallenorDb.UpdateExtcredits(gid, qq, 1, 10);
            Replied(Say(qq, "小花"));
            Replied(Say(qq, "小花花"));
            Assert.Equal(12, Points(qq));
            Replied(Say(qq, "猜拳 石头"));
            Replied(Say(qq, "野外探险"));
            Replied(Say(qq, "早安yule"));
            Assert.Null(Say(qq, "随便说说"));
        }

        [Fact]
        public void GameOffInTheSettings_DoesNotAnswer()
        {
            var x = Cfg<XiaohuaConfig>();
            x.MinExtcredits = 0;
            x.Status = false;
            try { Assert.Null(Say(qq, "小花")); }
            finally { x.Status = true; }
        }

        [Fact]
        public void KeepAlive_RefillsStamina_AndTellsUsersWhoseLockJustEnded()
        {
            var u = (RobUser)Call("GetOrCreateUser", (long)gid, (long)qq);
            u.Tili = 20; u.LockTime = DateTime.Now.AddSeconds(-5);
            Call("SaveUser", u);
            int seed = 0;
            while (new Random(seed).Next(100) >= 10) seed++;
            Util.Random = new Random(seed);
            Cfg<RobConfig>().LockExpireReply = "a|b";
            var e = Record.Exception(() => client.SDK.OnKeepAlive(client, new KeepAliveQQEventArgs()));
            Assert.True(e != null && e.Message.Contains("no connection"), "" + e);
            Assert.Equal(100, ((RobUser)Call("GetOrCreateUser", (long)gid, (long)qq)).Tili);
        }

        [Fact]
        public void Start_WithoutTheDataFile_AndNoDownload_ReturnsFalse()
        {
            var txt = Util.MapFile("酷狗热歌榜.txt");
            var p = new YulePlugin();
            p.InitQQClient(new QQClient(Bot, "pw"));
            var old = System.Net.WebRequest.DefaultWebProxy;
            System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:1");   // nothing answers there
            File.Delete(txt);
            try { Assert.False(p.Start()); }
            finally { System.Net.WebRequest.DefaultWebProxy = old; File.WriteAllText(txt, "歌"); }
        }

        // ---- settings (ShowForm) ----

        [Fact]
        public void ConfigList_TogglesAndSavesStatus_AndOpensEachGamesDialog()
        {
            var form = (Form)Activator.CreateInstance(typeof(YulePlugin).Assembly.GetType("PluginLauncher.ConfigListForm"), plugin);
            var opened = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (f != form) { opened.Add(f.GetType().Name); f.Close(); }
            };
            timer.Start();
            try
            {
                form.Show();
                var list = (ListView)form.Controls[0];
                Assert.Equal(Configs.Count, list.Items.Count);
                MethodInfo M(string n) => form.GetType().GetMethod(n, BindingFlags.Instance | BindingFlags.NonPublic);
                var xiaohua = list.Items.Cast<ListViewItem>().First(i => i.Text == "小花");
                xiaohua.Selected = true;
                M("tssMenu_Click").Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.Contains("\"Status\":false", (string)Call("GetSerializedConfig", "小花"));
                M("tssMenu_Click").Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.Contains("\"Status\":true", (string)Call("GetSerializedConfig", "小花"));
                foreach (ListViewItem item in list.Items)
                {
                    list.SelectedItems.Clear();
                    item.Selected = true;
                    M("tssMenuSetting_Click").Invoke(form, new object[] { null, EventArgs.Empty });
                }
                Assert.Equal(new[] { "SettingsForm", "YizhandaodiDialog", "ChouqianConfigForm", "SettingsForm", "CaiquanConfigForm", "SangongSettingsForm",
                    "Form骰宝", "RobConfigForm", "SettingsForm", "Form道具", "Form看图", "Form红包" }, opened);
            }
            finally
            {
                timer.Stop();
                form.Close();
            }
        }

        [Fact]
        public void Form骰宝_SavesTheMinimumOnClose()
        {
            var c = new ToubaoConfig();
            var f = new Form骰宝(plugin, c);
            f.Show();
            var num = f.Controls[0].Controls[0].Controls.OfType<NumericUpDown>().Single();
            num.Value = 321;
            f.Close();
            Assert.Equal(321, c.MinExtcredits);
        }
    }
}

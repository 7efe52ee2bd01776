// Tests of 026_Tallenor (group games, YulePlugin): the host runs the plugin (QQTestHost), group and private messages
// are delivered at the QQ stand-in and the replies it received are checked, with the credits store (Data.db) and the
// game store (Data/yule.db: the project's data file 026_Tallenor/Data/yule.db, put in place before the plugin opens it;
// GameDatabase is internal: reached by reflection). The data download goes through the web stand-in (bin/WebStub). Rule tests of the bet table and the rob reply tags run on the classes directly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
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
    public class YuleTests : IDisposable
    {
        const uint G = 123456, Owner = QQTestHost.OwnerQQ, A = 10004, B = 10005; // bin/QQServer.state.txt: 小明, 小红
        static readonly Type Db = typeof(YulePlugin).Assembly.GetType("YuleStorage.GameDatabase");
        static readonly string Txt = Util.MapFile("酷狗热歌榜.txt"), Store = Util.MapFile("Data/yule.db"), Shipped = Path.Combine(QQTestHost.Root, "026_Tallenor", "Data", "yule.db");
        QQTestHost host;

        // the games' data as the project ships it (quiz questions, fortune sticks, idioms), before GameDatabase first opens it
        static YuleTests()
        {
            Directory.CreateDirectory(Util.MapPath("Data"));
            File.Copy(Shipped, Store, true);
        }

        public YuleTests()
        {
            if (!TallenorConfig.Me.AdminQQs.Contains(Owner)) TallenorConfig.Me.AdminQQs.Add(Owner);
            TallenorConfig.Me.ExtcreditsType = new List<string> { "经验", "金钱", "物品", "威望" };
            File.WriteAllText(Txt, "歌");
            Assert.NotEmpty(Configs);
            Sql("delete from game_robuser");
        }

        public void Dispose() => host?.Dispose();

        // the host with the plugin, started at first use (a test may set the start's conditions first)
        QQTestHost Host => host ?? (host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Yule.dll"));
        YulePlugin Plugin => (YulePlugin)Host.Plugins.Single();

        static List<BaseConfig> Configs => (List<BaseConfig>)Db.GetField("AllConfigs").GetValue(null);
        static T Cfg<T>() where T : BaseConfig => Configs.OfType<T>().First();
        static object Call(string method, params object[] args) => Db.GetMethod(method).Invoke(null, args);
        static RobUser RobRow(uint qq) => (RobUser)Call("GetOrCreateUser", (long)G, (long)qq);
        static void Sql(string sql)
        {
            using (var c = new SQLiteConnection("Data Source=" + Store)) c.Execute(sql);
        }
        static long Points(uint qq) => TallenorDb.GetExtcredits(G, qq).Get(1);
        static void SetPoints(uint qq, long value) => TallenorDb.UpdateExtcredits(G, qq, 1, value - Points(qq));

        // delivers a group message at the stand-in; the group reply it received, or null
        string Say(uint qq, string text, int wait = 5000)
        {
            Host.Deliver($"group {G} {qq} {text}");
            return Host.Next("group-message", wait)?.Text;
        }
        string Private(uint qq, string text)
        {
            Host.Deliver($"friend {qq} {text}");
            return Host.Next("friend-message")?.Text;
        }
        IList Sessions(string field) => (IList)typeof(YulePlugin).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Plugin);

        // ---- one test a job ----

        [Fact]
        public void Toubao_MemberBanksForAFee_BetsTakeStakes_AdminSetsDiceByPrivateMessage_SettlementPays()
        {
            var c = Cfg<ToubaoConfig>();
            c.zuozhuangReply = "宝官【[member]】坐庄 [time.3] [fee.20] [max.50] [percent.10]"; c.MaxYa = 2; c.MinExtcredits = 101; c.MinExtcreditsType = 1;
            SetPoints(B, 100); SetPoints(A, 100);
            Assert.EndsWith("本群做庄运气币要求不低于101金钱", Say(B, "做庄"));
            c.MinExtcredits = 100;
            Assert.EndsWith("坐庄 [3] [20金钱] [50金钱] [10%]", Say(B, "做庄"));
            Assert.Equal(80, Points(B));
            Assert.Contains("投入10金钱", Say(A, "买6 10"));
            Assert.EndsWith("下注不能超过50", Say(A, "买大 60"));
            Assert.StartsWith("开奖：1 2 3", Private(Owner, "投" + G + "：3 1 2"));
            // 1+2+3 = 6: 买6 pays 1:14 less the banker's 10% and the stake back; the banker pays the gross win.
            Assert.Contains("总点数:6", Host.Next("group-message", 8000)?.Text);
            Assert.Equal(100 - 10 + 10 + 126, Points(A));
            Assert.Equal(80 - 140, Points(B));
        }

        [Fact]
        public void Toubao_ABetThatThePointPluginRefuses_StillReachesTheGame()
        {
            host = QQTestHost.Start(QQTestHost.Password, "Tallenor.Point.dll", "Tallenor.Yule.dll");
            var c = Cfg<ToubaoConfig>();
            c.zuozhuangReply = "宝官【[member]】坐庄"; c.MinExtcredits = 0; c.MinExtcreditsType = 1;
            SetPoints(B, 100); SetPoints(A, 100);
            Assert.EndsWith("坐庄", Say(B, "做庄"));
            // 020's 买<n><unit><type> matches 买6 20 with the type " 20", which is no point type: 020 refuses it
            Host.Deliver($"group {G} {A} 买6 20");
            var texts = new[] { Host.Next("group-message")?.Text, Host.Next("group-message")?.Text };
            Assert.Contains(texts, t => t != null && t.Contains("操作失败，参数错误。"));
            Assert.Contains(texts, t => t != null && t.Contains("投入20金钱"));
        }

        [Fact]
        public void Toubao_Winner_FollowsTheBetTable()
        {
            var cluster = new Cluster { ExternalId = G };
            var e = new ReceiveClusterIMQQEventArgs { Cluster = cluster, ClusterMember = new ClusterMember { QQ = A } };
            var t = new Toubao(new ToubaoConfig(), e, false, new ClusterMember()) { LowDie = 2, MidDie = 2, HighDie = 5 };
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
        public void Sangong_ThreeCourtCardsOfOneRank_BeatMixedCourtCards()
        {
            Player Hand(params Rank[] ranks) { var p = new Player(); foreach (var r in ranks) p.AddCard(new Tallenor.Yule.Card(Suit.黑桃, r)); return p; }
            Assert.True(Hand(Rank.Jack, Rank.Jack, Rank.Jack).CompareTo(Hand(Rank.King, Rank.Queen, Rank.Jack)) > 0);
            Assert.True(Hand(Rank.King, Rank.Queen, Rank.Jack).CompareTo(Hand(Rank.Jack, Rank.Jack, Rank.Jack)) < 0);
        }

        [Fact]
        public void Sangong_OpenAndJoinPayFees_TimeoutDealsAndSettles()
        {
            var c = Cfg<SangongConfig>();
            Assert.Equal("三公", c.Name);
            c.Timeout = 1; c.PlayNum1 = 2; c.PlayNum2 = 6; c.MinExtcredits = 0; c.FeeExtcredits = 10; c.FeeExtcreditsType = 1; c.BeginExtcreditsType = 1; c.BeginExtcredits = 10;
            c.BeginMsg = "开 [stakes]"; c.JoinMsg = "加入"; c.EndMsg = "[session]";
            SetPoints(A, 0); SetPoints(B, 0);
            Assert.EndsWith("开 5金钱", Say(A, "三公 5"));
            Assert.EndsWith("加入", Say(B, "三公"));
            Assert.Contains("结果", Host.Next("group-message")?.Text);
            // One hand beats the other: the winner gains what the loser pays.
            Assert.Equal(-20, Points(A) + Points(B));
            Assert.NotEqual(-10, Points(A));
        }

        [Fact]
        public void Rob_ReplyTagsActOnTheRobber_ShutTagMutesHim_VictimIsLockedForTheDay()
        {
            var c = Cfg<RobConfig>();
            c.WorkTime = Enumerable.Range(0, 24).ToList(); c.MinExtcredits = 0; c.MinTili = 50;
            c.ReplyYueyu = "{0}抢{1}(扣除5) 体力[tili-10] <shut.60>";
            Assert.EndsWith("小明抢小红(扣除5) 体力(-10) [闭嘴60秒]", Say(A, "抢劫 " + B));
            var mute = Host.Next("mute");
            Assert.Equal(new object[] { G, A, "60" }, new object[] { mute.Group, mute.Target, mute.Text });
            Assert.Equal(90, RobRow(A).Tili);
            Assert.Equal(5, RobRow(A).Fengxian);
            Assert.NotNull(Say(A, "抢劫 " + B));    // locked: the lock list, no effect
            Assert.Equal(90, RobRow(A).Tili);
            Assert.Null(Host.Next("mute", 500));
        }

        [Fact]
        public void ApplyReplyEffects_Tags()
        {
            var u = new RobUser { Tili = 50, Fengxian = 10 };
            var args = new object[] { G, u, "扣除5) (+3) (7) [tili+20%] [tili-4]" };
            typeof(YulePlugin).GetMethod("ApplyReplyEffects", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new YulePlugin(), args);
            // 扣除N) adds risk, (+N) takes it off, a plain (N) is text; stamina -4 first, then +20% of 46.
            Assert.Equal("扣除5) +3 (7) (+9) (-4)", args[2]);
            Assert.Equal(12, u.Fengxian);
            Assert.Equal(55, u.Tili);
        }

        [Fact]
        public void Yizhan_QuestionFromTheStore_RightAnswerPays()
        {
            var c = Cfg<YizhandaodiConfig>();
            c.MinExtcredits = 0; c.QuestionCount = 1; c.OkExtcredits = 4; c.OkExtcreditsType = 1; c.ReplyTimeout = 30; c.OkReply = "对"; c.EndReply = "答对[okCount]题";
            var before = Points(A);
            Say(A, "一战到底1V1");
            var row = Sessions("yiZhanSessions").Cast<YiZhanSession>().Single().Questions.Single().Split('，');   // a shipped "题目，答案"
            Assert.Contains("第1/1题：" + row[0], Host.Next("group-message")?.Text);
            Assert.EndsWith("对", Say(A, row[1]));
            Assert.EndsWith("答对1题", Host.Next("group-message")?.Text);
            Assert.Equal(before + 4, Points(A));
        }

        [Fact]
        public void Chengyu_StartsFromTheIdiomTable_FollowerPays()
        {
            var c = Cfg<ChengyujielongConfig>();
            c.MinExtcredits = 0; c.BeginExtcredits = 5; c.BeginExtcreditsType = 1; c.AddExtcredits = 7; c.AddExtcreditsType = 1;
            var chain = new[] { "一心一意", "意气风发", "发扬光大", "大公无私", "私心杂念", "念念不忘", "忘乎所以", "以身作则" };   // the shipped idioms
            SetPoints(A, 0); SetPoints(B, 0);
            var first = Say(A, "成语接龙").Split('\n').Last();
            Assert.Equal(-5, Points(A));
            var next = chain[Array.IndexOf(chain, first) + 1];
            Assert.NotNull(Say(B, next));
            Assert.Equal(7, Points(B));
        }

        [Fact]
        public void Reds_GrabSharesTheSum_GuessingPacketPaysTheRightGuess()
        {
            var c = Cfg<RedConfig>();
            c.MinExtcreditsType = 1; c.Time = 60;
            SetPoints(A, 100); SetPoints(B, 0); SetPoints(Owner, 0);
            Assert.NotNull(Say(A, "发红包 拼手气 3 30"));
            Assert.Equal(70, Points(A));
            Assert.NotNull(Say(B, "抢红包"));
            Assert.NotNull(Say(B, "抢红包"));          // once each
            Assert.InRange(Points(B), 1, 28);
            Assert.NotNull(Say(A, "抢红包"));
            Assert.NotNull(Say(Owner, "抢红包"));      // the last one ends the packet
            Assert.Equal(100, Points(A) + Points(B) + Points(Owner));
            Assert.Empty(Sessions("reds"));

            Assert.NotNull(Say(A, "发红包 普通 1 10"));
            var red = Sessions("reds").Cast<Reds>().Single();
            var before = Points(B);
            Assert.NotNull(Say(B, "猜 " + (red.Sum + 1)));
            Assert.NotNull(Say(B, "猜 " + red.Sum));
            Assert.Equal(before + red.Sum, Points(B));
            Assert.Equal(2, red.caiCount);
        }

        [Fact]
        public void BullsCows_StartCostsWrongGuessCostsRightGuessPays()
        {
            var c = Cfg<BullsCowsConfig>();
            c.MinExtcredits = 0; c.BeginExtcredits = 10; c.SubExtcredits = 3; c.AddExtcredits = 50; c.BeginExtcreditsType = c.SubExtcreditsType = c.AddExtcreditsType = 1;
            SetPoints(A, 0);
            Assert.NotNull(Say(A, "猜猜 开始"));
            var digits = Sessions("bullsCowsSessions").Cast<BullsCowsSession>().Single().Number.ToString();
            Assert.Equal(new string(digits.OrderBy(x => x).ToArray()), digits);
            Assert.Equal(4, digits.Distinct().Count());
            Assert.Contains(" 0A4B，", Say(A, "猜猜 " + new string(digits.Reverse().ToArray())));
            Assert.NotNull(Say(A, "猜猜 " + digits));
            Assert.Equal(-10 - 3 + 50, Points(A));
            Assert.Empty(Sessions("bullsCowsSessions"));
        }

        [Fact]
        public void Chouqian_DrawInTheGroup_ReadingByPrivateMessage()
        {
            var c = Cfg<ChouqianConfig>();
            c.MinExtcredits = 0; c.ChouqianExtcredits = 2; c.JieqianExtcredits = 3; c.ChouqianExtcreditsType = c.JieqianExtcreditsType = 1;
            SetPoints(Owner, 0);
            var drawn = Say(Owner, "抽签");
            var f = Sessions("chouqianSessions").Cast<ChouqianSession>().Single().Text.Split('|');   // a shipped stick
            Assert.EndsWith("抽到：" + f[0] + "-" + f[1] + f[2] + "，为了保密，请私聊我：解签，我将告诉你解签内容", drawn);
            Assert.Equal(-2, Points(Owner));
            Assert.Equal($"您的签结果：{f[0]},签文：{f[1]}\n解签：吉凶：{f[2]}\n诗曰：{f[3]}\n【大意】{f[4]}\n【解签】{f[5]}\n公案典目：{f[6]}\n", Private(Owner, "解签").Replace("\r", ""));
            Assert.Equal(-5, Points(Owner));
            Assert.Equal(c.ReplyCmd, Private(Owner, "解签"));
        }

        [Fact]
        public void Xiaohua_Caiquan_PlayItems_Reply()
        {
            var x = Cfg<XiaohuaConfig>();
            x.MinExtcredits = 10; x.MinExtcreditsType = 1; x.Extcredits = 1; x.ExtcreditsType = 1;
            Cfg<CaiquanConfig>().MinExtcredits = 0;
            Cfg<PlayConfig>().MinExtcredits = 0;
            SetPoints(A, 0);
            Assert.EndsWith("余额不足，需要10金钱", Say(A, "小花"));
            SetPoints(A, 10);
            Assert.EndsWith(x.Reply, Say(A, "小花"));
            Assert.EndsWith(x.Reply, Say(A, "小花花"));
            Assert.Equal(12, Points(A));
            Assert.Contains("我出", Say(A, "猜拳 石头"));
            Assert.NotNull(Say(A, "野外探险"));
            Assert.Null(Say(A, "随便说说", 1000));
        }

        sealed class Zero : Random { public override int Next(int max) => 0; }

        [Fact]
        public void KeepAlive_RefillsStamina_AndTellsUsersWhoseLockJustEnded()
        {
            var u = RobRow(A);
            u.Tili = 20; u.LockTime = DateTime.Now.AddSeconds(-5);
            Call("SaveUser", u);
            Cfg<RobConfig>().LockExpireReply = "锁已解开|b";
            var old = new object[] { QQClient.KeepAliveInterval, Util.Random };
            QQClient.KeepAliveInterval = 300;
            Util.Random = new Zero();              // every keep-alive resets
            try
            {
                var notice = Host.Next("friend-message");
                Assert.Equal(A + " 锁已解开", notice?.Target + " " + notice?.Text);
                Assert.Equal(100, RobRow(A).Tili);
            }
            finally { QQClient.KeepAliveInterval = (int)old[0]; Util.Random = (Random)old[1]; }
        }

        [Fact]
        public void Start_WithoutTheDataFile_DownloadsTheZipThroughTheWebStandIn_AndAnswersItsRandomFile()
        {
            File.Delete(Txt);
            var kept = File.ReadAllBytes(Store);   // the zip's Data/yule.db replaces the store this process holds open
            var picture = Path.Combine(Util.MapPath("keygifs/看图", true), "1.gif");
            File.WriteAllText(picture, "GIF89a");
            try
            {
                using (var stub = new WebStandIn())
                {
                    Assert.EndsWith("早上好", Say(A, "早安"));
                    Assert.EndsWith("#[img=" + picture + "]#", Say(A, "看图"));
                    stub.WaitFor("GET http://www.plugins.example/Plugins/Yule/Yule/latest.zip");
                }
                Assert.True(File.Exists(Txt));
                Assert.Equal(File.ReadAllBytes(Shipped), File.ReadAllBytes(Store));
            }
            finally { File.WriteAllBytes(Store, kept); SQLiteConnection.ClearAllPools(); }
        }

        [Fact]
        public void Start_WithoutTheDataFile_AndNoDownload_GivesFalse_TheHostListsItStopped_AsOneWhoseStartThrows()
        {
            var stopped = new HashSet<Tallenor.Framework.SDK.Plugin>();
            var old = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");   // nothing answers there
            File.Delete(Txt);
            try
            {
                // 004's Start throws at its store (its connection string is a hidden string)
                Tallenor.Framework.SDK.Plugin.PluginPath = Path.Combine(QQTestHost.Root, "bin", "Plugins");
                var plugins = Program.LoadPlugins(new QQClient(QQTestHost.BotQQ, "pw"), new[] { "Tallenor.Qiushibaike.dll", "Tallenor.Yule.dll" }, stopped);
                Assert.Equal(new[] { "QiushibaikePlugin", "YulePlugin" }, plugins.Select(p => p.GetType().Name));
                Assert.True(stopped.SetEquals(plugins));
            }
            finally { WebRequest.DefaultWebProxy = old; File.WriteAllText(Txt, "歌"); }
        }

        // ---- settings (ShowForm) ----

        [Fact]
        public void ShowForm_ListsTheGames_TogglesAndSavesState_OpensEachGamesDialog()
        {
            var opened = new List<string>();
            int listed = 0;
            // one timer works the list, the other closes each game's dialog it opens
            var driver = new System.Windows.Forms.Timer { Interval = 50 };
            var closer = new System.Windows.Forms.Timer { Interval = 50 };
            closer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name != "ConfigListForm").ToList()) { opened.Add(f.GetType().Name); f.Close(); }
            };
            driver.Tick += (s, e) =>
            {
                var list = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "ConfigListForm");
                var view = (ListView)list?.Controls[0];
                if (view == null || view.Items.Count == 0) return;   // shown and filled (Load)
                driver.Stop();
                listed = view.Items.Count;
                void Click(ListViewItem item, string handler)
                {
                    view.SelectedItems.Clear();
                    item.Selected = true;
                    list.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { null, EventArgs.Empty });
                }
                foreach (ListViewItem item in view.Items) Click(item, "tssMenuSetting_Click");
                Click(view.Items.Cast<ListViewItem>().First(i => i.Text == "小花"), "tssMenu_Click");
                list.Close();
            };
            Cfg<XiaohuaConfig>().MinExtcredits = 0;
            // RobConfigForm joins the work hours with a hidden-string separator: under the marker its digits come back as hours.
            Cfg<RobConfig>().WorkTime = Enumerable.Range(0, 24).ToList();
            var plugin = Plugin;
            driver.Start(); closer.Start();
            try
            {
                plugin.ShowForm();
                Assert.Equal(Configs.Count, listed);
                Assert.Equal(new[] { "SettingsForm", "YizhandaodiDialog", "ChouqianConfigForm", "SettingsForm", "CaiquanConfigForm", "SangongSettingsForm",
                    "Form骰宝", "RobConfigForm", "SettingsForm", "Form道具", "Form看图", "Form红包" }, opened);
                Assert.Contains("\"Status\":false", (string)Call("GetSerializedConfig", "小花"));
                Assert.Null(Say(A, "小花", 1000));        // off: no answer
            }
            finally
            {
                driver.Stop(); closer.Stop();
                Cfg<XiaohuaConfig>().Status = true;
                Call("SaveConfig", Cfg<XiaohuaConfig>());
            }
        }

        [Fact]
        public void Form骰宝_SavesTheMinimumOnClose()
        {
            var c = new ToubaoConfig();
            var f = new Form骰宝(new YulePlugin(), c);
            f.Show();
            var num = f.Controls[0].Controls[0].Controls.OfType<NumericUpDown>().Single();
            num.Value = 321;
            f.Close();
            Assert.Equal(321, c.MinExtcredits);
        }
    }
}

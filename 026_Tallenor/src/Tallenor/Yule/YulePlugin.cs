/*
 * Connects incoming chat messages and keep-alive ticks to a set of group games. Start needs a
 * song-list file, offering a download form if it is absent, then indexes a gif folder, loads the
 * config and subscribes the handlers. Private and temporary messages both go through BuildReply,
 * which returns null when nothing should be sent. BuildReply lets an admin set the dice for a
 * cluster's Toubao game and score its players, or answers a fortune request. Keep-alive ticks
 * occasionally reset or purge game data and send random lock-expiry replies to recent users of the
 * rob game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.Text.RegularExpressions;
using System.IO;
using PluginLauncher;
using YuleStorage;

namespace Tallenor.Yule
{
    public partial class YulePlugin : Plugin
    {
        /// <summary>
        /// Per-game state lists; a Toubao entry is found by its cluster's ExternalId.
        /// </summary>
        public YuleConfig config;
        private FileIndex fileIndex;
        private List<YiZhanSession> yiZhanSessions = new List<YiZhanSession>();
        private List<ChouqianSession> chouqianSessions = new List<ChouqianSession>();
        private List<BullsCowsSession> bullsCowsSessions = new List<BullsCowsSession>();
        private List<ChengyujielongSession> chengyujielongSessions = new List<ChengyujielongSession>();
        private List<SangongSession> sangongSessions = new List<SangongSession>();
        private List<Toubao> toubaoGames = new List<Toubao>();
        private List<Reds> reds = new List<Reds>();
        public YulePlugin()
        {
            PluginName = TallenorLanguage.GetLang("娱乐游戏");
            Description = TallenorLanguage.GetLang("群娱乐游戏：骰宝、三公、抢劫、一战到底、成语接龙、红包、猜数字、抽签等.");
        }

        public override bool ShowForm()
        {
            new ConfigListForm(this).ShowDialog();

            return base.ShowForm();
        }

        public override bool Start()
        {
            string file = Util.MapFile("酷狗热歌榜.txt");

            // Because of the short-circuit, the form is shown only when the file is missing; a
            // non-OK result stops Start before any handler is subscribed.
            if (!File.Exists(file) && new FormDownload(file).ShowDialog()!=DialogResult.OK)
            {
                return false;
            }

            string dir = Util.MapPath("keygifs", true);

            fileIndex = new FileIndex(dir);
          
            // The config is loaded before the handlers are attached.
            config = PluginConfig.Init<YuleConfig>("");
            ReceiveTempIM += new EventHandler<ReceiveTempIMQQEventArgs>(OnReceiveTempIM);
            ReceiveNormalIM += new EventHandler<ReceiveNormalIMQQEventArgs>(OnReceiveNormalIM);
            ReceiveClusterIM += new EventHandler<ReceiveClusterIMQQEventArgs>(OnReceiveClusterMessage);
            KeepAlive += new EventHandler<KeepAliveQQEventArgs>(OnKeepAlive);
            return base.Start();
        }

        void OnReceiveTempIM(object sender, Tallenor.Framework.SDK.ReceiveTempIMQQEventArgs e)
        {
            // Temporary and normal messages share one reply builder, so both channels behave the
            // same.
            string str = BuildReply(e.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(str))
            {
                Reply(e, str);
            }
        }
       
        void OnReceiveNormalIM(object sender, Tallenor.Framework.SDK.ReceiveNormalIMQQEventArgs e)
        {
            string str = BuildReply(e.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(str))
            {
                Reply(e, str);
            }
        }

        private string BuildReply(uint qq, string msg)
        {
            if (Config.AdminQQs.Contains(qq))
            {
                // Group 1 is the cluster's external id and groups 2 to 4 are the three dice
                // values.
                Match match2 = Regex.Match(msg, TallenorLanguage.GetLang("投(\\d+)：(\\d+)\\s+(\\d+)\\s+(\\d+)"), RegexOptions.IgnoreCase);
                if (match2.Success)
                {
                    // A number too large for uint makes uint.Parse throw OverflowException.
                    uint eid = uint.Parse(match2.Groups[1].Value);

                    Toubao tou = toubaoGames.FirstOrDefault(t => t.Cluster.ExternalId == eid);
                    if (tou != null)
                    {
                        List<int> tmp = new List<int> {
                    int.Parse(match2.Groups[2].Value), int.Parse(match2.Groups[3].Value), int.Parse(match2.Groups[4].Value) };
                        // Sorting lets the dice be typed in any order: 6 2 4 becomes Low 2, Mid 4,
                        // High 6.
                        tmp.Sort();

                        tou.LowDie = tmp[0];
                        tou.MidDie = tmp[1];
                        tou.HighDie = tmp[2];
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(TallenorLanguage.GetLang("开奖：{0} {1} {2}"), tou.LowDie, tou.MidDie, tou.HighDie);
                        // Every player's count is recomputed from the new dice and appended to the
                        // single result line.
                        tou.Player.ForEach(x =>
                        {
                            x.count = TouBao.CalCount(tou, x.a, x.b, x.c);

                            sb.AppendFormat(TallenorLanguage.GetLang("   {0}:{1} {2} {3} = {4}"), x.qq, x.a, x.b, x.c, x.count);
                        });
                        return sb.ToString();
                    }
                }
            }
            // Only an exact match triggers the reading, without trimming or case folding.
            if (msg == TallenorLanguage.GetLang("解签"))
            {
                return Jieqian(qq);
            }
            return null;

        }

        void OnKeepAlive(object sender, Tallenor.Framework.SDK.KeepAliveQQEventArgs e)
        {
            // Next(100) < 10 gives about a 10% chance per tick; the purge below uses Next(1000) <
            // 10, about 1%.
            if (Util.Random.Next(100) < 10)
            {
                GameDatabase.ResetStats();
            }

            if (Util.Random.Next(1000) < 10)
            {
                GameDatabase.PurgeTempData();
            }

            RobConfig cfg = (GameDatabase.AllConfigs.FirstOrDefault(x => x is RobConfig) as RobConfig);
            if (cfg.Status && !string.IsNullOrWhiteSpace(cfg.LockExpireReply))
            {
                List<RobUser> users;
                if ((users = GameDatabase.GetRecentUsers()) != null && users.Count > 0)
                {
                    // The configured replies are separated by the characters of the "|" string,
                    // and empty parts are dropped; each recent user gets one randomly chosen
                    // reply.
                    string[] tmp = cfg.LockExpireReply.Split(TallenorLanguage.GetLang("|").ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    users.ForEach(x =>
                    {
                        Send(x.QQ, tmp[Util.Random.Next(tmp.Length)]);
                    });
                }
            }
        }
    }


}

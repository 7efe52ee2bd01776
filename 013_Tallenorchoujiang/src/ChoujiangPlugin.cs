/*
 * Runs a credit-paid prize draw in group chats. Start loads Config and subscribes the message
 * handler, and the handler runs every message under one lock. Admins can send the stats command to
 * see how many prizes remain, both in total and per named category. Any other member can send the
 * draw command, which passes only when the plugin is enabled, the group is listed, the message
 * equals the command exactly, the pool is not empty and the member has enough credits. The draw
 * then takes the first pool entry, saves the smaller pool, deducts credits, appends a record line
 * and replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.IO;
using Tallenor.Framework.Entities;
namespace Tallenor.choujiang
{
    public class ChoujiangPlugin : Plugin
    {

        


        /// <summary>
        /// Draw log; each successful draw appends one line with the time, group id, member number
        /// and prize.
        /// </summary>
        private static string RecordFile = Path.Combine(Util.MapPath("Data"), "Choujiang.txt");

         /// <summary>
         /// Static, so every plugin instance shares it; it keeps one draw's read, removal and save
         /// of the pool from interleaving with another message.
         /// </summary>
         private static readonly object lock_cmd = new object();

        public ChoujiangPlugin()
        {
            this.PluginName = "抽奖";
            this.Description = "抽奖";
        }

        public override bool Start()
        {
            // Config must be loaded before the handler is subscribed, because the handler reads
            // config on every message.
            config = PluginConfig.FromFile<Config>("");
            this.ReceiveClusterIM += ChoujiangPlugin_ReceiveClusterIM;
            return base.Start();
        }

        void ChoujiangPlugin_ReceiveClusterIM(object sender, ReceiveClusterIMQQEventArgs ex)
        {
            lock (lock_cmd)
            {
                // The admin list comes from the framework's base Config, not this plugin's config,
                // and this branch runs even when Status is false.
                if (base.Config.AdminQQs.Contains(ex.ClusterMember.QQ) && ex.Message.StartsWith(TallenorLanguage.GetLang("统计")))
                {
                    var sb = new StringBuilder(TallenorLanguage.GetLang("抽奖情况"));
                    sb.AppendFormat(TallenorLanguage.GetLang("\n剩余{0}个奖品"), config.Items.Count);
                    // The rest after the command is split on "|" with empty entries dropped, so
                    // "统计 铁剑||铁靴子" counts two categories.
                    var items = ex.Message.Substring(TallenorLanguage.GetLang("统计").Length).Trim().Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    var counts = new List<int>(items.Length);
                    for (var i = 0; i < items.Length; i++)
                        counts.Add(0);
                    // Contains is a substring match, so an entry counts toward every category
                    // whose text it contains; with the default pool, "统计 铁剑" reports 2.
                    config.Items.ForEach(t =>
                    {
                        for (var i = 0; i < items.Length; i++)
                            if (t.Contains(items[i]))
                                counts[i]++;
                    });
                    for (var i = 0; i < items.Length; i++)
                        sb.AppendFormat(TallenorLanguage.GetLang("\n{0}奖项剩余{1}"), items[i], counts[i]);
                    Reply(ex, sb.ToString());
                }
                else
                {
                    // When the plugin is disabled, non-admin messages get no reply at all.
                    if (!config.Status)
                        return;
                    // A 1 anywhere in ExternalIds lets the draw run in any group.
                    if (config.ExternalIds.Contains(ex.Cluster.ExternalId) || config.ExternalIds.Contains(1))
                    {
                        // Exact, case-sensitive equality, so a command with surrounding spaces
                        // does not match.
                        if (ex.Message == config.抽奖指令) //   .chj
                        {
                            if (config.Items.Count > 0)
                            {
                                //检测积分是否足够

                                var cp = TallenorDb.GetExtcredits(ex.Cluster.ExternalId, ex.ClusterMember.QQ);
                                // With the default settings this needs at least 100 credits of
                                // type 2.
                                if (cp.Get(config.PointType) >= config.Point)
                                {
                                    // Prizes leave the pool in stored order, not at random, and
                                    // the removal is saved to disk before any credits are
                                    // deducted.
                                    var item = config.Items[0].Trim();
                                    config.Items.RemoveAt(0);
                                    config.Save();

                                    //扣除积分
                                    TallenorDb.UpdateExtcredits(ex.Cluster.ExternalId, ex.ClusterMember.QQ, config.PointType, -1 * config.Point);
                                    File.AppendAllText(RecordFile, DateTime.Now.ToString() + " " + ex.Cluster.ExternalId + " " + ex.ClusterMember.QQ + " " + item + "\r\n");

                                    string backMsg = "";
                                    // An entry equal to the localized "无奖" text counts as a loss,
                                    // so it gets the loss reply and no mail or temp message is
                                    // sent.
                                    if (item == TallenorLanguage.GetLang("无奖"))
                                    {
                                        backMsg = config.未中奖回复;
                                    }
                                    else
                                    {
                                        backMsg = config.中奖回复;
                                        //通知邮箱
                                        SendMail(ex.ClusterMember.QQ + "@qq.com", item, item, null);
                                        //通知短信（QQ）
                                        SendTempMessage(ex.Cluster.ExternalId, ex.ClusterMember.QQ, item, null);
                                    }
                                    // The placeholder is replaced by the cost followed by the
                                    // credit type's name; with the defaults that is "100" plus the
                                    // name at ExtcreditsType[2].
                                    backMsg = backMsg.Replace("[-积分数量-]", config.Point + base.Config.ExtcreditsType[config.PointType]);
                                    Reply(ex, backMsg);
                                }
                                else
                                {

                                    Reply(ex, config.积分不足.Replace("[-积分数量-]", config.Point + base.Config.ExtcreditsType[config.PointType]));
                                }
                            }
                            else
                            {
                                Reply(ex, config.抽奖结束);
                            }

                        }

                    }
                }
            }
        }

        public Config config { get; set; }
        /// <summary>
        /// Opens the settings form modally and passes it this plugin, so the form can reach its
        /// config.
        /// </summary>
        public override bool ShowForm()
        {
            Form1 f = new Form1(this);
            f.ShowDialog();
            return true;
        }
    }

    /// <summary>
    /// 插件设置
    /// </summary>
    public class Config : PluginConfig
    {
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// Group ids where drawing is allowed.
        /// </summary>
        public List<uint> ExternalIds { get; set; }
        /// <summary>
        /// 物品池
        /// </summary>
        public List<string> Items { get; set; }


        /// <summary>
        /// 积分类型
        /// </summary>
        public int PointType { get; set; }
        /// <summary>
        /// 每次抽奖 扣除X积分
        /// </summary>
        public long Point { get; set; }

        /// <summary>
        /// 抽奖指令
        /// </summary>
        public string 抽奖指令 { get; set; }




        /// <summary>
        /// 抽奖结束 不可用
        /// </summary>
        public string 抽奖结束 { get; set; }

        /// <summary>
        /// 积分不足
        /// </summary>
        public string 积分不足 { get; set; }


        /// <summary>
        /// 中奖回复
        /// </summary>
        public string 中奖回复 { get; set; }


        /// <summary>
        /// 未中奖回复
        /// </summary>
        public string 未中奖回复 { get; set; }



        /// <summary>
        /// These defaults apply before any saved settings: the plugin is disabled, and each draw
        /// costs 100 credits of type 2.
        /// </summary>
        public Config()
            : base()
        {
            Status = false;


            Point = 100;
            PointType = 2;
            抽奖指令 = ".chj";



            抽奖结束 = "抽奖活动以结束，谢谢你的关注。";
            积分不足 = "你的积分不足[-积分数量-]。";

            中奖回复 = @"已经保存物品到文件，
             抽奖话题：http://forum.example/forum.php?mod=viewthread&tid=967 请复制一条抽奖信息晒单，以免奖品跑丢了！";
            未中奖回复 = @"未中奖  谢谢参与，欢迎亲下次参加！您已经消耗[-积分数量-],祝下次好运！";
            // The default pool has ten entries, five items each listed twice; splitting on "|"
            // drops any empty entries.
            Items = "铁剑|铁头盔|铁胸甲|铁护腿|铁靴子|铁剑|铁头盔|铁胸甲|铁护腿|铁靴子".Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            ExternalIds = Util.ToUintList("123456789");
        }
    }
}

/*
 * Turns chat commands into paid recharge requests. Both receive handlers pass the sender and text
 * to MatchMessage. It recognises an open command or a balance-change command, checks the sender's
 * local balance, calls the remote recharge endpoint with the agent credentials from Config, and
 * deducts the cost locally when the response reports success. Any non-empty result is sent back to
 * the sender and reported to the admin.
 */
using System;
using System.Linq;
using System.Text;
using Tallenor.Framework.SDK;
using Dapper;
using System.Net;
using System.Text.RegularExpressions;

namespace Tallenor.Agent {
    public class AgentPlugin:Plugin {
        Config Config;

        public AgentPlugin() {
            PluginName = "代理商";
            Description = "代理商端，1微信=1元余额，开通机器人=收30元月租，代理商自己做账，自己多少余额，客户就多少余额";
        }
        public override bool ShowForm() {
            using (var form = new Framework.FormConfig(Config, "设置")) form.ShowDialog();
            return base.ShowForm();
        }
        /// <summary>
        /// Config is loaded before the handlers are subscribed, so the first message handled
        /// already sees the settings that MatchMessage reads.
        /// </summary>
        public override bool Start() {
            Config = PluginConfig.FromFile<Config>("");
            ReceiveNormalIM += OnReceiveNormalIM;
            ReceiveClusterIM += OnReceiveClusterIM;
            return base.Start();
        }
        /// <summary>
        /// Removes the same handlers Start added, so a restart does not produce duplicate replies.
        /// </summary>
        public override bool Stop() {
            ReceiveNormalIM -= OnReceiveNormalIM;
            ReceiveClusterIM -= OnReceiveClusterIM;
            return base.Stop();
        }
        void OnReceiveClusterIM(object sender, Framework.SDK.ReceiveClusterIMQQEventArgs e) {
            var retMsg = MatchMessage(e.ClusterMember.QQ, e.Message);
            // A null or blank result means the text was not a recognised command, so nothing is
            // sent to the admin or the chat.
            if (!String.IsNullOrWhiteSpace(retMsg)) {
                SendAdminQQMessage(@"{0}
有人在群开通机器人
QQ：{1}
群：{2}
内容：{3}
回复：{4}", DateTime.Now, e.ClusterMember, e.Cluster, e.Message, retMsg);
                Reply(e, retMsg);
            }
        }
        void OnReceiveNormalIM(object sender, Framework.SDK.ReceiveNormalIMQQEventArgs e) {
            var retMsg = MatchMessage(e.QQ,e.Message);
            if (!String.IsNullOrWhiteSpace(retMsg)) {
                SendAdminQQMessage(@"{0}
有人私聊机器人开通
QQ：{1}
内容：{2}
回复：{3}", DateTime.Now, e.QQ, e.Message, retMsg);
                Reply(e, retMsg);
            }
        }
        string MatchMessage(UInt32 qq, String msg) {
            // Admins, from either the framework's list or this plugin's Admin, skip both the
            // balance check and the local deduction.
            Boolean isAdmin = base.Config.AdminQQs.Contains(qq) || Config.Admin == qq;
            // The target account must be 5 to 15 digits; digit strings above the UInt32 range
            // match here but fail TryParse below, giving null and no reply.
            Match m = Regex.Match(msg,"^(开通|开通机器人|开通机器人功能|开通人工智能|开通智能对话)\\s+(\\d{5,15})$");
            if (m.Success) {
                UInt32 acceptedQQ;
                if (!UInt32.TryParse(m.Groups[2].Value, out acceptedQQ)) {
                    return null;
                }
                // The open command is always charged one unit of Money, for example 30 with the
                // default setting.
                var price = Config.Money * 1;
                if (!isAdmin) {
                    var pay = Dapper.TallenorDb.GetQQPay(qq);
                    if (pay.Money < price) {
                        return Config.NoMoneyReply;
                    }
                }
                string url = String.Format("http://bot.recharge-service.example/api/chongzhiagentapi.php?paytype=ppay&qq={0}&password={1}&money=1&useqq={2}",
                    Config.Admin, Config.Password, acceptedQQ);
                string ret = Encoding.UTF8.GetString(new WebClient().DownloadData(url));
                // The deduction happens only when the response text contains the success marker;
                // any other response is returned to the user as the reply, with no charge.
                if (!isAdmin && !String.IsNullOrWhiteSpace(ret) && ret.Contains("充值成功")) {
                    Dapper.TallenorDb.UpdateQQPay(qq, -price);
                }
                return ret;
            }
            m = Regex.Match(msg, "^(改余额|改金额|改积分|修改积分|修改金额|修改余额)\\s+(\\d{5,15})\\s+(\\d+)$");
            if (m.Success) {
                UInt32 acceptedQQ;
                Int32 count;
                if (!UInt32.TryParse(m.Groups[2].Value, out acceptedQQ) || !Int32.TryParse(m.Groups[3].Value, out count)) {
                    return null;
                }
                // With Money 30, the text "改余额 123456 5" gives a price of 150; a non-admin with
                // 100 gets NoMoneyReply, while one with 200 triggers the request with money=5 and
                // loses 150 on success.
                var price = Config.Money * count;
                if (!isAdmin) {
                    var pay = Dapper.TallenorDb.GetQQPay(qq);
                    if (pay.Money < price) {
                        return Config.NoMoneyReply;
                    }
                }
                string url = String.Format("http://bot.recharge-service.example/api/chongzhiagentapi.php?paytype=ppay&qq={0}&password={1}&money={3}&useqq={2}",
                    Config.Admin, Config.Password, acceptedQQ, count);
                string ret = Encoding.UTF8.GetString(new WebClient().DownloadData(url));
                if (!isAdmin && !String.IsNullOrWhiteSpace(ret) && ret.Contains("充值成功")) {
                    Dapper.TallenorDb.UpdateQQPay(qq, -price);
                }
                return ret;
            }
            return null;
        }
    }
}

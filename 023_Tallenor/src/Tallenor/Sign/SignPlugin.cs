/*
 * Runs a per-group daily check-in and activity tracker for a chat bot, with its settings editable
 * through chat commands. Group messages first pass through management commands: enable, disable,
 * two day-count bulk commands, view and edit config. A bot admin, the group creator or a group
 * admin may run them, and a private message of the form "command:groupId" plus a body reaches the
 * same settings through SetGroupConfig. Any other message in an enabled group updates the sender's
 * ClusterSign counters, may trigger a greeting or a check-in through Sign, answers fixed phrases
 * with templates rendered by GetSign and ReplaceTags, and may grant a random bonus. gConfig is
 * loaded only in Start, which also attaches both handlers, so all credit-edit checks depend on
 * Start having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Tallenor.Framework.SDK;
using System.ComponentModel;
using Tallenor.Framework.Utils;
using Tallenor.Framework.Entities;
using System.Diagnostics;
using Dapper;
using ClusterStorage;
using ClusterSigning;

namespace Tallenor.Sign
{
    /// <summary>
    /// Host hooks only: ShowForm opens the settings window and Start loads the global config and
    /// attaches the private and group message handlers, where all chat handling happens.
    /// </summary>
    public class SignPlugin : Plugin
    {
        List<ClusterConfig> ClusterConfigs = new List<ClusterConfig>();
        /// <summary>
        /// Global plugin settings, null until Start runs. Its OnlyAdminEdit flag decides whether
        /// group creators and group admins who are not bot admins may change the credit-related
        /// keys in both config editors.
        /// </summary>
        public SignConfig gConfig;
        public SignPlugin()
            : base()
        {
            // Name and description the host shows for this plugin.
            PluginName = "自动签到(Cluster)"; //插件 名称
            Description = "可自定义空间签到命令";//插件 描述
        }
        /// <summary>
        /// The form gets this plugin instance and is disposed when the modal dialog closes; the
        /// base result is returned afterwards.
        /// </summary>
        public override bool ShowForm()
        {
            using (var form = new ClusterSignForm(this)) form.ShowDialog();
            return base.ShowForm();
        }

        public override bool Start()
        {
            // The config is loaded before the handlers are attached, so gConfig is set by the time
            // the first message arrives.
            gConfig = PluginConfig.FromFile<SignConfig>();
            ReceiveClusterIM += new EventHandler<ReceiveClusterIMQQEventArgs>(SignPlugin_ReceiveClusterIM);
            ReceiveNormalIM += SignPlugin_ReceiveNormalIM;
            return base.Start();
        }

        /// <summary>
        /// Routes private messages to SetGroupConfig. Only a non-blank reply is sent back and
        /// cancels the event, so messages that are not config commands, or that fail permission
        /// checks or parsing, pass on untouched.
        /// </summary>
        void SignPlugin_ReceiveNormalIM(object sender, ReceiveNormalIMQQEventArgs e)
        {
            var ret = SetGroupConfig(e.QQ, e.Message);
            if (!String.IsNullOrWhiteSpace(ret))
            {
                SendMessage(e.QQ, ret);
                e.Cancel = true;
                return;
            }
        }
        /// <summary>
        /// Parses "command : groupId" on the first line and an optional body after the first
        /// newline, checks the sender's rights, then runs one of four commands on that group's
        /// stored config. Returns the reply text, or null for no match, unknown group, refused
        /// sender, unknown command word or any exception, which is logged and swallowed. Example:
        /// "开启:123456" followed by a newline enables group 123456.
        /// </summary>
        private string SetGroupConfig(uint QQ, string msg)
        {
            if (String.IsNullOrWhiteSpace(msg)) return null;
            string ret = null;
            try
            {
                // The colon must be ASCII and the first line must be followed by a newline, so a
                // one-line "开启:123456" with nothing after it does not match. Group 1 is the lazily
                // matched command word, group 2 the numeric group id, and group 3 everything after
                // the newline; [\s\S] lets group 3 span lines.
                var match = Regex.Match(msg, @"^\s*([^:]+?)\s*:\s*(\d+)\s*\n([\s\S]*)$", RegexOptions.Singleline);
                if (!match.Success) return null;
                // Digits beyond the uint range throw here; the catch at the end logs the exception
                // and the method returns null.
                var ExternalId = uint.Parse(match.Groups[2].Value);
                // Groups without a stored config are ignored; no config record is created here.
                var clusterConfig = ClusterRepository.GetClusterConfigByExternalId(ExternalId);
                if (clusterConfig == null) return null;
                // Bot admins listed in Config.AdminQQs skip every check below and may edit any
                // stored group, including ids below 10000.
                if (!Config.AdminQQs.Contains(QQ))
                {
                    // Non-admins are refused for ids below 10000. Otherwise they must be a member
                    // of a group found in User.Clusters and be either its creator or one of its
                    // admins.
                    if (ExternalId < 10000) return null;
                    var cluster = User.Clusters.FirstOrDefault(t => t.ExternalId == ExternalId);
                    if (cluster == null) return null;
                    var clustermeber = cluster.members.FirstOrDefault(t => t.QQ == QQ);
                    if (clustermeber == null || (cluster.Creator != clustermeber.QQ && !clustermeber.IsAdmin())) return null;
                }

                var signConfig = clusterConfig.ConfigObj;
                // A command word outside these four cases leaves ret null, so the private handler
                // sends nothing.
                switch (match.Groups[1].Value)
                {
                    case "开启":
                        {
                            // Enabling a group that is already on writes nothing to the
                            // repository.
                            if (signConfig.Status) ret = TallenorLanguage.GetLang("当前已经开启");
                            else
                            {
                                signConfig.Status = true;
                                ClusterRepository.SaveClusterConfig(clusterConfig);
                                ret = TallenorLanguage.GetLang("已经成功开启");
                            }
                        } break;
                    case "关闭":
                        {
                            // Disabling saves even when the group is already off.
                            signConfig.Status = false;
                            ClusterRepository.SaveClusterConfig(clusterConfig);
                            ret = TallenorLanguage.GetLang("已经成功关闭");
                        } break;
                    case "查看":
                        {
                            // Builds a read-out of every setting. Credit type names are looked up
                            // in Config.ExtcreditsType by stored index, so an index outside that
                            // list throws and the reply becomes null.
                            StringBuilder sb = new StringBuilder(String.Format("QQ:{0}\n", ExternalId));
                            sb.AppendFormat("是否发送打招呼：{0}\n", signConfig.FirstSign ? "是" : "否");
                            sb.AppendFormat("打卡命令：{0}\n", signConfig.Cmd);
                            sb.AppendFormat("每{0}天加等级进度\n", String.Join(" ", signConfig.Days));
                            sb.AppendFormat("用户等级: {0}\n", String.Join(" ", signConfig.Levels));
                            sb.AppendFormat("用户等级打招乎: {0}\n", String.Join(" ", signConfig.Hellos));
                            sb.AppendFormat("允许用户打卡时间：{0}\n", String.Join(" ", signConfig.SignTime));
                            sb.AppendFormat("获取/失去积分类型：{0}\n", Config.ExtcreditsType[signConfig.Type]);
                            sb.AppendFormat("获取/失去积分数量：{0}-{1}\n", signConfig.Min, signConfig.Max);
                            sb.AppendFormat("积分递增/递减：{0}\n", signConfig.Add);
                            sb.AppendFormat("新用户赠送：{0}\n", signConfig.Begin);
                            sb.AppendFormat("赠送积分数量(%)：{0}\n", signConfig.BeginExtCredits);
                            sb.AppendFormat("可重复打卡奖励(内容/积分/点击动作)：{0}-{1}\n", signConfig.RepeatMin, signConfig.RepeatMax);
                            sb.AppendFormat("随机奖励积分机率(%)：{0}\n", signConfig.Random);
                            sb.AppendFormat("随机奖励积分类型：{0}\n", Config.ExtcreditsType[signConfig.RndType]);
                            sb.AppendFormat("随机奖励积分数量：{0}-{1}\n", signConfig.RndMin, signConfig.RndMax);
                            sb.AppendFormat("自动奖励TOP：{0}\n", signConfig.Top);
                            sb.AppendFormat("签到打招呼: {0}\n", signConfig.Lang1);
                            sb.AppendFormat("重复签到打招呼: {0}\n", signConfig.Lang2);
                            sb.AppendFormat("首次签到打招呼: {0}\n", signConfig.Lang3);
                            sb.AppendFormat("重复打卡打招呼: {0}\n", signConfig.Lang4);
                            sb.AppendFormat("我的信息打招呼: {0}\n", signConfig.Lang5);
                            sb.AppendFormat("签到前三名打招呼: {0}\n", signConfig.Lang6);
                            sb.AppendFormat("用户等级打招呼: {0}\n", signConfig.Lang7);
                            sb.AppendFormat("+活跃: {0}\n", signConfig.Lang8);
                            sb.AppendFormat("+排名: {0}\n", signConfig.Lang9);
                            sb.AppendFormat("+排名前三: {0}\n", signConfig.Lang10);
                            sb.AppendFormat("+本月排名: {0}\n", signConfig.Lang11);
                            sb.AppendFormat("+本周排名: {0}\n", signConfig.Lang12);
                            sb.AppendFormat("+本周排名前三: {0}\n", signConfig.Lang13);
                            sb.AppendFormat("+总排名: {0}\n", signConfig.Lang14);
                            sb.AppendFormat("+总排名前三: {0}\n", signConfig.Lang15);
                            sb.AppendFormat("+本月排名: {0}\n", signConfig.Lang16);
                            sb.AppendFormat("+本月排名前三: {0}\n", signConfig.Lang17);
                            sb.AppendFormat("+签到排名: {0}\n", signConfig.Lang18);
                            sb.AppendFormat("+签到排名前三: {0}\n", signConfig.Lang19);
                            sb.AppendFormat("+积分赠送: {0}\n", signConfig.Lang20);
                            sb.AppendFormat("+积分赠送内容: {0}\n", String.Join(" ", signConfig.Lang21));
                            sb.AppendFormat("");
                            ret = sb.ToString();
                        } break;
                    case "签到配置":
                        {
                            // Each "key : value" line becomes one match, and the lazy groups plus
                            // \s* trim spaces around key and value. Because [^:] also matches
                            // newlines, a line without a colon is joined into the next line's key,
                            // which then fails as unknown. Example: "打卡命令:签到" and "Top:10" on two
                            // lines set Cmd to "签到" and Top to 10.
                            var match1 = Regex.Match(match.Groups[3].Value, @"^\s*([^:]*?)\s*:\s*(.*?)\s*$", RegexOptions.Multiline);
                            while (match1.Success)
                            {
                                var key = match1.Groups[1].Value;
                                switch (key)
                                {
                                    case "打卡命令":
                                        signConfig.Cmd = match1.Groups[2].Value.Trim();
                                        break;
                                    case "每X天加等级进度":
                                        signConfig.Days = match1.Groups[2].Value.Trim().ToIntList();
                                        break;
                                    case "用户等级":
                                        // Values are split on spaces with empty pieces dropped, so
                                        // "a  b" gives two entries. The list replaces the old one
                                        // instead of being appended to.
                                        signConfig.Levels = match1.Groups[2].Value.Trim().Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                                        break;
                                    case "用户打招乎":
                                        signConfig.Hellos = match1.Groups[2].Value.Trim().Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                                        break;
                                    case "允许打卡时间":
                                        signConfig.SignTime = match1.Groups[2].Value.Trim().ToIntList();
                                        break;
                                    case "积分类型":
                                        // With OnlyAdminEdit on, credit-related keys sent by
                                        // non-admins are skipped silently and the loop goes on;
                                        // the other keys still apply and the save still happens.
                                        if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(QQ)) break;
                                        // An unknown type name is also skipped silently; a known
                                        // one is stored as its index in Config.ExtcreditsType.
                                        if (!Config.ExtcreditsType.Contains(match1.Groups[2].Value.Trim())) break;
                                        signConfig.Type = Config.ExtcreditsType.IndexOf(match1.Groups[2].Value.Trim());
                                        break;
                                    case "积分数量":
                                        if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(QQ)) break;
                                        // Expects "min-max", e.g. "5-20" gives Min 5 and Max 20. A
                                        // value without "-" fails at nums[1] and a non-number
                                        // fails at int.Parse; either exception ends the whole
                                        // command with a null reply before the save.
                                        var nums = match1.Groups[2].Value.Trim().Split("-".ToCharArray());
                                        signConfig.Min = int.Parse(nums[0]);
                                        signConfig.Max = int.Parse(nums[1]);
                                        break;
                                    case "积分递增":
                                        if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(QQ)) break;
                                        signConfig.Add = int.Parse(match1.Groups[2].Value.Trim());
                                        break;
                                    case "新用户赠送":
                                        if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(QQ)) break;
                                        signConfig.Begin = int.Parse(match1.Groups[2].Value.Trim());
                                        break;
                                    case "赠送积分":
                                        if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(QQ)) break;
                                        signConfig.BeginExtCredits = int.Parse(match1.Groups[2].Value.Trim());
                                        break;
                                    case "可重复打卡奖励":
                                        if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(QQ)) break;
                                        var ns = match1.Groups[2].Value.Trim().Split("-".ToCharArray());
                                        signConfig.RepeatMin = int.Parse(ns[0]);
                                        signConfig.RepeatMax = int.Parse(ns[1]);
                                        break;
                                    case "随机奖励积分类型":
                                        if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(QQ)) break;
                                        if (!Config.ExtcreditsType.Contains(match1.Groups[2].Value.Trim())) break;
                                        signConfig.RndType = Config.ExtcreditsType.IndexOf(match1.Groups[2].Value.Trim());
                                        break;
                                    case "随机奖励积分机率":
                                        if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(QQ)) break;
                                        signConfig.Random = int.Parse(match1.Groups[2].Value.Trim());
                                        break;
                                    case "随机奖励积分数量":
                                        if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(QQ)) break;
                                        var bounds = match1.Groups[2].Value.Trim().Split("-".ToCharArray());
                                        signConfig.RndMin = int.Parse(bounds[0]);
                                        signConfig.RndMax = int.Parse(bounds[1]);
                                        break;
                                    // Top is the row limit passed to the ranking queries in the
                                    // group handler.
                                    case "Top":
                                        signConfig.Top = int.Parse(match1.Groups[2].Value.Trim());
                                        break;
                                    // Lang keys store their trimmed value verbatim. What each one
                                    // does is set by where the group handler and Sign use it.
                                    case "Lang1":
                                        signConfig.Lang1 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang2":
                                        signConfig.Lang2 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang3":
                                        signConfig.Lang3 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang4":
                                        signConfig.Lang4 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang5":
                                        signConfig.Lang5 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang6":
                                        signConfig.Lang6 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang7":
                                        signConfig.Lang7 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang8":
                                        signConfig.Lang8 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang9":
                                        signConfig.Lang9 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang10":
                                        signConfig.Lang10 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang11":
                                        signConfig.Lang11 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang12":
                                        signConfig.Lang12 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang13":
                                        signConfig.Lang13 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang14":
                                        signConfig.Lang14 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang15":
                                        signConfig.Lang15 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang16":
                                        signConfig.Lang16 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang17":
                                        signConfig.Lang17 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang18":
                                        signConfig.Lang18 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang19":
                                        signConfig.Lang19 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang20":
                                        signConfig.Lang20 = match1.Groups[2].Value.Trim();
                                        break;
                                    case "Lang21":
                                        // Lang21 is a space-separated list, and the random-bonus
                                        // path picks one entry from it per award.
                                        signConfig.Lang21 = match1.Groups[2].Value.Trim().Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                                        break;
                                    // An unknown key returns at once without saving. Keys applied
                                    // earlier in this loop have already changed signConfig in
                                    // memory.
                                    default:
                                        return "配置格式错误";
                                }
                                match1 = match1.NextMatch();
                            }
                            // Saved once after all lines are applied. A body with no matching line
                            // still saves and reports success.
                            ClusterRepository.SaveClusterConfig(clusterConfig);
                            ret = "配置已经成功保存";
                        } break;
                }
            }
            catch (Exception ex) { OnLog("SetGroupConfig", ex.Message, ex.StackTrace); }
            return ret;
        }

        /// <summary>
        /// Handles every group message. Management commands come first and return early when the
        /// sender may run them; after that come activity tracking, greeting, check-in, query
        /// phrases and the random bonus. A command word from a sender without rights is not
        /// consumed and continues into the ordinary flow. This method has no catch of its own.
        /// </summary>
        void SignPlugin_ReceiveClusterIM(object sender, ReceiveClusterIMQQEventArgs e)
        {
            // Groups without a stored config are ignored entirely, management commands included.
            var clusterConfig = ClusterRepository.GetClusterConfigByExternalId(e.Cluster.ExternalId);
            if (clusterConfig == null) return;
            var signConfig = clusterConfig.ConfigObj;
            // uin is the sender's id, used by the OnlyAdminEdit checks in the group config editor
            // below.
            var uin = e.ClusterMember.QQ;

            // 开启 and 关闭 compare the raw message, so a trailing space stops the match; the 查看 and
            // 签到配置 checks trim first.
            if (e.Message == "开启")
            {
                // Rights: a bot admin, the group creator or a group admin. Anyone else falls
                // through to the normal message flow below.
                if (Config.AdminQQs.Contains(e.ClusterMember.QQ) || e.Cluster.Creator == e.ClusterMember.QQ || e.ClusterMember.IsAdmin())
                {
                    String ret = null;
                    // For the config whose ExternalId is 1, only bot admins may change anything;
                    // other managers get the 非常用群 reply and nothing is saved.
                    if (clusterConfig.ExternalId == 1 && !Config.AdminQQs.Contains(e.ClusterMember.QQ))
                    {
                        ret = "非常用群";
                    }
                    else
                    if (signConfig.Status) ret = TallenorLanguage.GetLang("当前已经开启");
                    else
                    {
                        // The enable path saves only when the status actually changes.
                        signConfig.Status = true;
                        ClusterRepository.SaveClusterConfig(clusterConfig);
                        ret = TallenorLanguage.GetLang("已经成功开启");
                    }
                    SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                    e.Cancel = true;
                    return;
                }
            }
            else if (e.Message == "关闭")
            {
                if (Config.AdminQQs.Contains(e.ClusterMember.QQ) || e.Cluster.Creator == e.ClusterMember.QQ || e.ClusterMember.IsAdmin())
                {
                    String ret = null;
                    if (clusterConfig.ExternalId == 1 && !Config.AdminQQs.Contains(e.ClusterMember.QQ))
                    {
                        ret = TallenorLanguage.GetLang("非常用群");
                    }
                    else
                    {
                        signConfig.Status = false;
                        ClusterRepository.SaveClusterConfig(clusterConfig);
                        ret = TallenorLanguage.GetLang("已经成功关闭");
                    }
                    SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                    e.Cancel = true;
                    return;
                }
            }
            else if (e.Message.StartsWith(TallenorLanguage.GetLang("删")))
            {
                // The command word is matched as a prefix and the count is whatever follows it. A
                // non-numeric tail or a sender without rights makes the message fall through to
                // the ordinary flow. This command does not apply the ExternalId 1 rule.
                if ((Config.AdminQQs.Contains(e.ClusterMember.QQ) || e.Cluster.Creator == e.ClusterMember.QQ || e.ClusterMember.IsAdmin()) && int.TryParse(e.Message.Substring(TallenorLanguage.GetLang("删").Length).Trim(), out int n))
                {
                    string ret = null;
                    // The day count is the text after the command word; a non-numeric tail is no
                    // command. The cutoff is now minus that many days, and the reply reports the
                    // count the repository returns.
                    var days = ClusterRepository.UpdateSignSentTime(e.Cluster.ExternalId, DateTime.Now.AddDays(-1 * n));
                    ret = String.Format(TallenorLanguage.GetLang("已经删除{0}个用户"), days);
                    SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                    e.Cancel = true;
                    return;
                }
            }
            else if (e.Message.StartsWith(TallenorLanguage.GetLang("清掉")))
            {
                // Same parsing and rights as the 删 command, but it passes the cutoff of now minus
                // n days to MarkSignSent. The reply uses the same template with the returned
                // number. Messages starting with 删 never reach this branch because that prefix is
                // tested first.
                if ((Config.AdminQQs.Contains(e.ClusterMember.QQ) || e.Cluster.Creator == e.ClusterMember.QQ || e.ClusterMember.IsAdmin()) && int.TryParse(e.Message.Substring(TallenorLanguage.GetLang("清掉").Length).Trim(), out int n))
                {
                    string ret = null;
                    var days = ClusterRepository.MarkSignSent(e.Cluster.ExternalId, DateTime.Now.AddDays(-1 * n));
                    ret = String.Format(TallenorLanguage.GetLang("已经删除{0}个用户"), days);
                    SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                    e.Cancel = true;
                    return;
                }
            }
            else if (e.Message.Trim() == TallenorLanguage.GetLang("查看"))
            {
                if (Config.AdminQQs.Contains(e.ClusterMember.QQ) || e.Cluster.Creator == e.ClusterMember.QQ || e.ClusterMember.IsAdmin())
                {
                    String ret = null;
                    if (clusterConfig.ExternalId == 1 && !Config.AdminQQs.Contains(e.ClusterMember.QQ))
                    {
                        ret = TallenorLanguage.GetLang("非常用群");
                    }
                    else
                    {
                        // Same read-out as the private 查看 but without the group id and
                        // greeting-flag lines.
                        StringBuilder sb = new StringBuilder("签到配置：\n");
                        sb.AppendFormat("打卡命令：{0}\n", signConfig.Cmd);
                        sb.AppendFormat("每{0}天加等级进度\n", String.Join(" ", signConfig.Days));
                        sb.AppendFormat("用户等级: {0}\n", String.Join(" ", signConfig.Levels));
                        sb.AppendFormat("用户等级打招乎: {0}\n", String.Join(" ", signConfig.Hellos));
                        sb.AppendFormat("允许用户打卡时间：{0}\n", String.Join(" ", signConfig.SignTime));
                        sb.AppendFormat("获取/失去积分类型：{0}\n", Config.ExtcreditsType[signConfig.Type]);
                        sb.AppendFormat("获取/失去积分数量：{0}-{1}\n", signConfig.Min, signConfig.Max);
                        sb.AppendFormat("积分递增/递减：{0}\n", signConfig.Add);
                        sb.AppendFormat("新用户赠送：{0}\n", signConfig.Begin);
                        sb.AppendFormat("赠送积分数量(%)：{0}\n", signConfig.BeginExtCredits);
                        sb.AppendFormat("可重复打卡奖励(内容/积分/点击动作)：{0}-{1}\n", signConfig.RepeatMin, signConfig.RepeatMax);
                        sb.AppendFormat("自动奖励TOP：{0}\n", signConfig.Top);
                        sb.AppendFormat("随机奖励积分类型：{0}\n", Config.ExtcreditsType[signConfig.RndType]);
                        sb.AppendFormat("随机奖励积分机率(%)：{0}\n", signConfig.Random);
                        sb.AppendFormat("随机奖励积分数量：{0}-{1}\n", signConfig.RndMin, signConfig.RndMax);
                        sb.AppendFormat("签到打招呼: {0}\n", signConfig.Lang1);
                        sb.AppendFormat("重复签到打招呼: {0}\n", signConfig.Lang2);
                        sb.AppendFormat("首次签到打招呼: {0}\n", signConfig.Lang3);
                        sb.AppendFormat("重复打卡打招呼: {0}\n", signConfig.Lang4);
                        sb.AppendFormat("我的信息打招呼: {0}\n", signConfig.Lang5);
                        sb.AppendFormat("签到前三名打招呼: {0}\n", signConfig.Lang6);
                        sb.AppendFormat("用户等级打招呼: {0}\n", signConfig.Lang7);
                        sb.AppendFormat("+活跃: {0}\n", signConfig.Lang8);
                        sb.AppendFormat("+排名: {0}\n", signConfig.Lang9);
                        sb.AppendFormat("+排名前三: {0}\n", signConfig.Lang10);
                        sb.AppendFormat("+本月排名: {0}\n", signConfig.Lang11);
                        sb.AppendFormat("+本周排名: {0}\n", signConfig.Lang12);
                        sb.AppendFormat("+本周排名前三: {0}\n", signConfig.Lang13);
                        sb.AppendFormat("+总排名: {0}\n", signConfig.Lang14);
                        sb.AppendFormat("+总排名前三: {0}\n", signConfig.Lang15);
                        sb.AppendFormat("+本月排名: {0}\n", signConfig.Lang16);
                        sb.AppendFormat("+本月排名前三: {0}\n", signConfig.Lang17);
                        sb.AppendFormat("+签到排名: {0}\n", signConfig.Lang18);
                        sb.AppendFormat("+签到排名前三: {0}\n", signConfig.Lang19);
                        sb.AppendFormat("+积分赠送: {0}\n", signConfig.Lang20);
                        sb.AppendFormat("+积分赠送内容: {0}\n", String.Join(" ", signConfig.Lang21));
                        sb.AppendFormat("");
                        ret = sb.ToString();
                    }
                    SendClusterMessage(e.Cluster, e.ClusterMember, ret, null, false, false);
                    e.Cancel = true;
                    return;
                }
            }
            else if (e.Message.Trim().StartsWith(TallenorLanguage.GetLang("签到配置")))
            {
                if (Config.AdminQQs.Contains(e.ClusterMember.QQ) || e.Cluster.Creator == e.ClusterMember.QQ || e.ClusterMember.IsAdmin())
                {
                    String ret = null;
                    if (clusterConfig.ExternalId == 1 && !Config.AdminQQs.Contains(e.ClusterMember.QQ))
                    {
                        ret = TallenorLanguage.GetLang("非常用群");
                    }
                    else
                    {
                        // Five characters of the trimmed message are dropped and the rest is
                        // trimmed before the lines are parsed. Keys and value rules match
                        // SetGroupConfig, including the way a line without a colon joins the next
                        // line's key.
                        var match1 = Regex.Match(e.Message.Trim().Substring(5).Trim(), @"^\s*([^:]*?)\s*:\s*(.*?)\s*$", RegexOptions.Multiline);
                        while (match1.Success)
                        {
                            var key = match1.Groups[1].Value;
                            switch (key)
                            {
                                // Only the exact value 是 turns FirstSign on; any other value turns
                                // it off.
                                case "是否发送打招呼":
                                    signConfig.FirstSign = match1.Groups[2].Value.Trim() == "是";
                                    break;
                                case "打卡命令":
                                    signConfig.Cmd = match1.Groups[2].Value.Trim();
                                    break;
                                case "每X天加等级进度":
                                    signConfig.Days = match1.Groups[2].Value.Trim().ToIntList();
                                    break;
                                case "用户等级":
                                    signConfig.Levels = match1.Groups[2].Value.Trim().Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                                    break;
                                case "用户打招乎":
                                    signConfig.Hellos = match1.Groups[2].Value.Trim().Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                                    break;
                                case "允许打卡时间":
                                    signConfig.SignTime = match1.Groups[2].Value.Trim().ToIntList();
                                    break;
                                case "积分类型":
                                    // uin plays the role QQ plays in SetGroupConfig. With
                                    // OnlyAdminEdit on, group creators and group admins who are
                                    // not bot admins cannot change these credit keys.
                                    if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(uin)) break;
                                    if (!Config.ExtcreditsType.Contains(match1.Groups[2].Value.Trim())) break;
                                    signConfig.Type = Config.ExtcreditsType.IndexOf(match1.Groups[2].Value.Trim());
                                    break;
                                case "积分数量":
                                    if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(uin)) break;
                                    // "min-max" format. A malformed value throws out of this
                                    // handler, since it has no catch, and nothing is saved.
                                    var nums = match1.Groups[2].Value.Trim().Split("-".ToCharArray());
                                    signConfig.Min = int.Parse(nums[0]);
                                    signConfig.Max = int.Parse(nums[1]);
                                    break;
                                case "积分递增":
                                    if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(uin)) break;
                                    signConfig.Add = int.Parse(match1.Groups[2].Value.Trim());
                                    break;
                                case "新用户赠送":
                                    if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(uin)) break;
                                    signConfig.Begin = int.Parse(match1.Groups[2].Value.Trim());
                                    break;
                                case "赠送积分":
                                    if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(uin)) break;
                                    signConfig.BeginExtCredits = int.Parse(match1.Groups[2].Value.Trim());
                                    break;
                                case "可重复打卡奖励":
                                    if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(uin)) break;
                                    var ns = match1.Groups[2].Value.Trim().Split("-".ToCharArray());
                                    signConfig.RepeatMin = int.Parse(ns[0]);
                                    signConfig.RepeatMax = int.Parse(ns[1]);
                                    break;
                                case "随机奖励积分类型":
                                    if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(uin)) break;
                                    if (!Config.ExtcreditsType.Contains(match1.Groups[2].Value.Trim())) break;
                                    signConfig.RndType = Config.ExtcreditsType.IndexOf(match1.Groups[2].Value.Trim());
                                    break;
                                case "随机奖励积分机率":
                                    if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(uin)) break;
                                    signConfig.Random = int.Parse(match1.Groups[2].Value.Trim());
                                    break;
                                case "随机奖励积分数量":
                                    if (gConfig.OnlyAdminEdit && !Config.AdminQQs.Contains(uin)) break;
                                    var bounds = match1.Groups[2].Value.Trim().Split("-".ToCharArray());
                                    signConfig.RndMin = int.Parse(bounds[0]);
                                    signConfig.RndMax = int.Parse(bounds[1]);
                                    break;
                                case "Top":
                                    signConfig.Top = int.Parse(match1.Groups[2].Value.Trim());
                                    break;
                                case "Lang1":
                                    signConfig.Lang1 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang2":
                                    signConfig.Lang2 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang3":
                                    signConfig.Lang3 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang4":
                                    signConfig.Lang4 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang5":
                                    signConfig.Lang5 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang6":
                                    signConfig.Lang6 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang7":
                                    signConfig.Lang7 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang8":
                                    signConfig.Lang8 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang9":
                                    signConfig.Lang9 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang10":
                                    signConfig.Lang10 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang11":
                                    signConfig.Lang11 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang12":
                                    signConfig.Lang12 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang13":
                                    signConfig.Lang13 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang14":
                                    signConfig.Lang14 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang15":
                                    signConfig.Lang15 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang16":
                                    signConfig.Lang16 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang17":
                                    signConfig.Lang17 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang18":
                                    signConfig.Lang18 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang19":
                                    signConfig.Lang19 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang20":
                                    signConfig.Lang20 = match1.Groups[2].Value.Trim();
                                    break;
                                case "Lang21":
                                    signConfig.Lang21 = match1.Groups[2].Value.Trim().Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                                    break;
                                // Unknown key: the error reply is sent, but the event is not
                                // cancelled and nothing is saved, even though earlier keys have
                                // already changed signConfig in memory.
                                default:
                                    ret = TallenorLanguage.GetLang("配置格式错误");
                                    SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                                    return;
                            }
                            match1 = match1.NextMatch();
                        }
                        ClusterRepository.SaveClusterConfig(clusterConfig);
                        ret = TallenorLanguage.GetLang("配置已经成功保存");
                    }
                    SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                    e.Cancel = true;
                    return;
                }
            }


            // Everything below runs only for enabled groups, so disabled groups collect no
            // activity or check-in data.
            if (!signConfig.Status) return;
            DateTime now = DateTime.Now;
            // today is the current date at midnight. Sign uses it to tell "yesterday", and the leaderboard
            // queries below use it as a cutoff.
            DateTime today = new DateTime(now.Year, now.Month, now.Day);
            // The member's record for this group; null means the member has not been seen while
            // the group was enabled.
            var clustersign = ClusterRepository.GetClusterSign(e.Cluster.ExternalId, e.ClusterMember.QQ);
            var sendhello = false;
            if (clustersign == null)
            {
                // A new record counts this message as the first of the day and month. It sets
                // AddTime and LastSentTime to now and leaves LastSignTime unset here.
                clustersign = new ClusterSign
                {
                    ExternalId = e.Cluster.ExternalId,
                    Nick = e.ClusterMember.GetName(),
                    QQ = e.ClusterMember.QQ,
                    AddTime = now,
                    LastSentTime = now,
                    SentCount = 1,
                    MonthSentCount = 1,
                };
                sendhello = true;

            }
            else
            {
              // This is compared before LastSentTime is overwritten below, so the first message on
              // a new calendar day sets sendhello.
              if (clustersign.LastSentTime.Year != now.Year || clustersign.LastSentTime.Month != now.Month || clustersign.LastSentTime.Day != now.Day)
                {
                    sendhello = true;
                }  
            // The monthly message count restarts when the year or month differs from the last
            // message. Example: last message in one month and this one in the next gives
            // MonthSentCount 1.
            if (clustersign.LastSentTime.Year == now.Year)
                {
                    if (clustersign.LastSentTime.Month == now.Month)
                    {
                        clustersign.MonthSentCount++;
                    }
                    else
                        clustersign.MonthSentCount = 1;
                }
                else
                    clustersign.MonthSentCount = 1;

                // For an existing record, each message that reaches this point bumps SentCount and
                // sets LastSentTime, commands matching Cmd and plain chat alike.
                clustersign.SentCount++;
                clustersign.LastSentTime = now;
            }
            if (sendhello)
            {
                // The greeting is picked by level from Hellos, using SignCount before any check-in
                // on this message. It is skipped when Hellos is shorter than level+1 or holds the
                // placeholder text.
                var level = GetLevel(clustersign, signConfig);
                if (signConfig.Hellos.Count > level && !signConfig.Hellos[level].Equals("暂无打招乎信息"))
                {
                    var ret = ReplaceTags(signConfig.Hellos[level], signConfig, clustersign);
                    SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                }
            }
            //it's first time to sign it ?
            if (signConfig.FirstSign && sendhello)
            {
                // With FirstSign on, the first message of a day checks the member in
                // automatically. This skips the Cmd match and the SignTime hour check and does not
                // cancel the event.
                Sign(e, signConfig, now, today, clustersign);
            }
            else
            {
                //签到？
                if (Regex.IsMatch(e.Message.Trim(), signConfig.Cmd, RegexOptions.IgnoreCase))
                {
                    // Reached when the trimmed message matches Cmd used as a case-insensitive
                    // regular expression, unanchored unless Cmd anchors itself, so Cmd "签到" also
                    // matches "今天签到了". The nickname is refreshed only on this path.
                    clustersign.Nick = e.ClusterMember.GetName();
                    //允许签到时间内?
                    if (!signConfig.SignTime.Contains(now.Hour))
                    {
                        // SignTime holds hours compared with now.Hour, so "8 20" allows check-in
                        // from 8:00 to 8:59 and 20:00 to 20:59. Outside those hours Lang1 is sent
                        // and nothing is awarded.
                        var ret = ReplaceTags(signConfig.Lang1, signConfig, clustersign);
                        SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                    }
                    else
                    {
                        //是不是在今天签过到了？
                        if (clustersign.LastSignTime.HasValue && clustersign.LastSignTime.Value.Year == now.Year && clustersign.LastSignTime.Value.Month == now.Month && clustersign.LastSignTime.Value.Day == now.Day)
                        {
                            //可重复打卡？
                            if (signConfig.RepeatMax > 0 || signConfig.RepeatMin > 0)
                            {
                                // A repeat check-in is active when either bound is positive. num
                                // is drawn between RepeatMin and RepeatMax and taken off the
                                // member's credits of type Type, since it is passed as -num.
                                int num = Util.Random.Next(signConfig.RepeatMin, signConfig.RepeatMax);
                                TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, signConfig.Type, -1 * num);
                                var a = num.ToString() + Config.ExtcreditsType[signConfig.Type];
                                // #积分# is filled with the amount before ReplaceTags runs, so the
                                // generic Min-Max text never reaches that tag here.
                                var ret = ReplaceTags(signConfig.Lang2.Replace("#积分#", a), signConfig, clustersign);
                                SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                            }
                            else
                            {
                                //不可重复打卡          
                                var ret = ReplaceTags(signConfig.Lang4, signConfig, clustersign);
                                // With repeat check-in off, Lang4 is sent and no credits or
                                // counters change.
                                SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                            }

                        }
                        else
                        {
                            //可以签到
                            Sign(e, signConfig, now, today, clustersign);
                        }

                    }

                    // Cancelled for any message that matches Cmd, whatever the outcome was.
                    e.Cancel = true;
                }
            }
            // Saved for each message that reaches this point, persisting the activity counters and
            // any check-in changes made by Sign.
            ClusterRepository.SaveClusterSign(clustersign);

            // Query phrases compare the trimmed message with Lang5, Lang7, Lang9, Lang11, Lang13,
            // Lang15, Lang17 and Lang19, and each answers with the template in the next Lang
            // field. Only the first matching phrase answers, and these still run after a check-in
            // on the same message.
            if (e.Message.Trim().Equals(signConfig.Lang5))
            {
                var ret = ReplaceTags(signConfig.Lang6, signConfig, clustersign);
                SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                e.Cancel = true;
            }

            else if (e.Message.Trim().Equals(signConfig.Lang7))
            {
                StringBuilder sb = new StringBuilder();
                // Lang8 is split on the repeater tags into a header (arr[0]) and a row format
                // (arr[1]); text after the closing tag is not used. Each Days entry adds one row
                // with {0} as its index, {1} as its day count and {2} as the Levels entry at that
                // index, so Levels needs at least as many entries as Days. Example: Days [0,7],
                // Levels [A,B] and row "{2}:{1} " give "A:0 B:7 ".
                var arr = signConfig.Lang8.Split(new[] { "<repeater>", "</repeater>" }, StringSplitOptions.RemoveEmptyEntries);
                if (arr != null)
                {
                    sb.Append(arr[0]);
                    for (int i = 0; i < signConfig.Days.Count; i++)
                    {
                        sb.AppendFormat(arr[1], i, signConfig.Days[i], signConfig.Levels[i]);
                    }
                }
                else
                {
                    sb.AppendFormat("配置错误");
                }
                var levelText = ReplaceTags(sb.ToString(), signConfig, clustersign);
                SendClusterMessage(e.Cluster, e.ClusterMember, levelText);
                e.Cancel = true;

            }
            else if (e.Message.Trim().Equals(signConfig.Lang9))
            {
                // Top caps the rows in each ranking; the repository methods decide which members
                // and in what order.
                var users = ClusterRepository.GetClusterSignPage(e.Cluster.ExternalId, signConfig.Top);
                var ret = GetSign(signConfig.Lang10, users, signConfig);
                SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                e.Cancel = true;
            }
            else if (e.Message.Trim().Equals(signConfig.Lang11))
            {
                // Midnight on the first day of the current month is the cutoff for this ranking
                // and the Lang17 one.
                var users = ClusterRepository.GetClusterSignsBetween(e.Cluster.ExternalId, signConfig.Top, new DateTime(now.Year, now.Month, 1));
                var ret = GetSign(signConfig.Lang12, users, signConfig);
                SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                e.Cancel = true;
            }
            else if (e.Message.Trim().Equals(signConfig.Lang13))
            {
                // today, the current date at midnight, is the cutoff for this ranking.
                var users = ClusterRepository.GetClusterSignsBefore(e.Cluster.ExternalId, signConfig.Top, today);
                var ret = GetSign(signConfig.Lang14, users, signConfig);
                SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                e.Cancel = true;
            }
            else if (e.Message.Trim().Equals(signConfig.Lang15))
            {
                var users = ClusterRepository.GetRecentClusterSigns(e.Cluster.ExternalId, signConfig.Top);
                var ret = GetSign(signConfig.Lang16, users, signConfig);
                SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                e.Cancel = true;
            }
            else if (e.Message.Trim().Equals(signConfig.Lang17))
            {
                var users = ClusterRepository.GetClusterSignsSince(e.Cluster.ExternalId, signConfig.Top, new DateTime(now.Year, now.Month, 1));
                var ret = GetSign(signConfig.Lang18, users, signConfig);
                SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                e.Cancel = true;
            }
            else if (e.Message.Trim().Equals(signConfig.Lang19))
            {
                // Lang20 is rendered from the sender's own record, with no repository query.
                var ret = ReplaceTags(signConfig.Lang20, signConfig, clustersign);
                SendClusterMessage(e.Cluster, e.ClusterMember, ret);
                e.Cancel = true;
            }

            // Random is checked against Util.Random.Next(1000), so a value of 25 fires the bonus
            // when the draw is below 25. It is tried for any message in an enabled group, after
            // the command and query handling.
            if (signConfig.Random > 0 && Util.Random.Next(1000) < signConfig.Random)
            {
                // The bonus is drawn between RndMin and RndMax and added in credit type RndType.
                long v = Util.Random.Next(signConfig.RndMin, signConfig.RndMax);
                TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, signConfig.RndType, v);
                // The message is the Lang21 entry at v modulo its length, with #积分# set to the
                // amount plus the type name. Example: v = 37 with three entries picks index 1.
                var ret = signConfig.Lang21[((int)v) % signConfig.Lang21.Count].Replace("#积分#", v.ToString() + Config.ExtcreditsType[signConfig.RndType]);
                ret = ReplaceTags(ret, signConfig, clustersign);
                SendClusterMessage(e.Cluster, e.ClusterMember, ret);
            }
        }

        /// <summary>
        /// Awards a check-in. A base amount from Min..Max is scaled by a streak factor and an early
        /// factor and credited through TallenorDb; then the sign counters, streak and level on the
        /// record are updated and Lang3 is sent. The group handler saves clustersign after this
        /// returns.
        /// </summary>
        void Sign(ReceiveClusterIMQQEventArgs e, ConfigObj config, DateTime now, DateTime today, ClusterSign clustersign)
        {
            // num is the unscaled amount, and it is what #积分# in Lang3 shows; the credited amount
            // v is the scaled one.
            var num = Util.Random.Next(config.Min, config.Max);

            double add = 1;
            // When the last check-in fell on the previous calendar day, the factor is (1 +
            // Add/100) raised to the streak before this check-in, and then the streak grows by
            // one. Example: Add 10 and Continue 3 give 1.1^3 = 1.331 and Continue 4. A gap, or no
            // earlier check-in, restarts the streak at 1 with factor 1.
            if (clustersign.LastSignTime.HasValue && new DateTime(clustersign.LastSignTime.Value.Year, clustersign.LastSignTime.Value.Month, clustersign.LastSignTime.Value.Day) == today.AddDays(-1))
            {
                add = Math.Pow((1 + config.Add / 100.0d), clustersign.Continue);
                clustersign.Continue++;
            }
            else
            {
                clustersign.Continue = 1;
            }
            double addbegin = 1; 
            // count is what GetLatestSignId returns for the group and today. When it is below
            // Begin, the award is multiplied by 1 + BeginExtCredits/100, so 50 gives 1.5. The same
            // count plus one fills #排名#.
            var count = ClusterRepository.GetLatestSignId(e.Cluster.ExternalId, today);
            if (count < config.Begin)
            {
                addbegin = (1 + config.BeginExtCredits / 100.0d);
            }
            // The cast truncates: num 20, streak 1.331 and early factor 1.5 give 39.93, which is
            // credited as 39.
            long v = (long)(num * (add * addbegin));
            // balance keeps UpdateExtcredits' return value, which fills #获得签到积分# below.
            var balance = TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, config.Type, v);

            // The month check reads the previous LastSignTime, so it must run before LastSignTime
            // is set to now.
            if (clustersign.LastSignTime.HasValue && clustersign.LastSignTime.Value.Year == today.Year && clustersign.LastSignTime.Value.Month == today.Month)
                clustersign.MonthSignCount++;
            else
                clustersign.MonthSignCount = 1;
            clustersign.SignCount++;
            // Extcredits holds only this check-in's award, not a running total. It fills #用户当前积分#
            // in the templates where no balance is passed.
            clustersign.Extcredits = v;
            clustersign.LastSignTime = now;
            // Level is recomputed after SignCount grows, so a check-in that reaches a threshold
            // shows the new level in this reply.
            clustersign.Level = GetLevel(clustersign, config);
            // extcredits fills #用户当前积分# from the stored credits, not from the Extcredits field.
            var extcredits = TallenorDb.GetExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ);
            // #积分# is replaced with the base amount first, before ReplaceTags would put the
            // Min-Max range there.
            var ret = ReplaceTags(config.Lang3.Replace("#积分#", num.ToString() + Config.ExtcreditsType[config.Type]), config, clustersign, extcredits);
            // The second pass fills #获得签到积分#. If the first pass failed and returned null, this
            // yields an empty string.
            ret = ReplaceTags(ret, config, balance);
            // #消息# is the triggering message. #签到增加# and #赠送增加# show the two factors with two
            // decimals, e.g. 1.33 and 1.50.
            ret = ret.Replace("#消息#", e.Message).Replace("#排名#", (count + 1).ToString()).Replace("#签到增加#", add.ToString("0.00")).Replace("#赠送增加#", addbegin.ToString("0.00"));
            SendClusterMessage(e.Cluster, e.ClusterMember, ret);
        }

        /// <summary>
        /// Scans Days from the end and returns the highest index whose threshold SignCount has
        /// reached. Example: Days [0,7,30] with 10 check-ins gives 1. If no threshold is reached,
        /// or Days is empty, it returns 0.
        /// </summary>
        int GetLevel(ClusterSign c, ConfigObj config)
        {
            for (int i = config.Days.Count - 1; i >= 0; i--)
                if (c.SignCount >= config.Days[i])
                    return i;
            return 0;
        }

        /// <summary>
        /// Renders a ranking. The template must split on &lt;repeater&gt; and &lt;/repeater&gt;
        /// into exactly three non-empty parts: header, row and footer. Empty parts are dropped, so
        /// a template that starts with &lt;repeater&gt; or ends with &lt;/repeater&gt; yields fewer
        /// parts and the 配置错误 text.
        /// </summary>
        string GetSign(string template, List<ClusterSign> users, ConfigObj config, Extcredits extcredits = null)
        {
            StringBuilder sb = new StringBuilder();
            var arr = template.Split(new[] { "<repeater>", "</repeater>" }, StringSplitOptions.RemoveEmptyEntries);
            if (arr != null && arr.Length == 3)
            {
                sb.Append(arr[0]);
                // Rows follow the list's order. A row whose ReplaceTags call fails returns null,
                // and appending null to a StringBuilder adds no text.
                users.ForEach(cs => sb.Append(ReplaceTags(arr[1], config, cs)));
                sb.Append(arr[2]);
            }
            else
            {
                sb.Append("配置错误");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Fills the # tags in a template from the group config and one member's record.
        /// Whitespace-only input gives an empty string. Any exception, such as a Level outside
        /// Levels or a Type outside ExtcreditsType, is logged and the method returns null.
        /// </summary>
        string ReplaceTags(string replace, ConfigObj config, ClusterSign clustersign, Extcredits extcredits = null)
        {
            try
            {
                if (String.IsNullOrWhiteSpace(replace))
                {
                    return String.Empty;
                }
                // Tags are replaced in this order, and any tag not listed stays as written.
                // #用户当前积分# uses extcredits.Get(Type) when extcredits is given, otherwise the
                // record's Extcredits field.
                replace = replace.Replace("#主人#", config.Cmd)
                     .Replace("#签到时间#", String.Join(" ", config.SignTime))
                     .Replace("#积分#", String.Format("{0}-{1}{2}", config.Min, config.Max, Config.ExtcreditsType[config.Type]))
                     .Replace("#积分递增#", config.Add.ToString())
                     .Replace("#赠送积分#", config.Begin.ToString())
                     .Replace("#赠送积分上浮#", config.BeginExtCredits.ToString())
                     .Replace("#是否重复签到#", (config.RepeatMin > 0 || config.RepeatMax > 0) ? "是" : "否")
                     .Replace("#用户QQ#", clustersign.QQ.ToString())
                     .Replace("#用户昵称#", clustersign.Nick)
                     .Replace("#用户签到次数#", clustersign.SignCount.ToString())
                     .Replace("#本月签到次数#", clustersign.MonthSignCount.ToString())
                     .Replace("#当前连续签到#", clustersign.Continue.ToString())
                     .Replace("#上次签到时间#", clustersign.LastSignTime.HasValue ? clustersign.LastSignTime.Value.ToString() : "未签到")
                     .Replace("#用户当前等级#", config.Levels[clustersign.Level])
                     .Replace("#用户当前积分#", (extcredits != null ? extcredits.Get(config.Type) : clustersign.Extcredits).ToString() + Config.ExtcreditsType[config.Type])
                     .Replace("#加入时间#", clustersign.AddTime.ToString())
                     .Replace("#上次发言时间#", clustersign.LastSentTime.ToString())
                     .Replace("#发言次数#", clustersign.SentCount.ToString())
                     .Replace("#本月发言次数#", clustersign.MonthSentCount.ToString())
                     .Replace("#每x天加等级进度#", String.Join(" ", config.Days))
                     ;
                // Next-level tags are filled only when a higher level exists; at the top level
                // they stay as literal text. Example: Days [0,7,30], Level 1 and 10 check-ins give
                // 20 days left, Levels[2] as the name and 30 as the total needed. Days needs an
                // entry at Level+1 whenever Levels has one.
                if (clustersign.Level + 1 < config.Levels.Count)
                {
                    replace = replace.Replace("#用户下一等级天数#", (config.Days[clustersign.Level + 1] - clustersign.SignCount).ToString()).Replace("#用户下一等级#", config.Levels[clustersign.Level + 1]).Replace("#用户下一等级天数需要签到#", config.Days[clustersign.Level + 1].ToString());
                }
                return replace;
            }
            catch (Exception ex) { OnLog("ReplaceTags", ex.Message, ex.StackTrace); }
            return null;
        }

        /// <summary>
        /// Used by Sign after the main pass: fills #获得签到积分# with the given number followed by the
        /// type name for config.Type. Whitespace-only input gives an empty string.
        /// </summary>
        string ReplaceTags(string replace, ConfigObj config, long extcredits)
        {
            if (String.IsNullOrWhiteSpace(replace))
            {
                return String.Empty;
            }
            return replace.Replace("#获得签到积分#", extcredits + Config.ExtcreditsType[config.Type]);
        }

    }
}

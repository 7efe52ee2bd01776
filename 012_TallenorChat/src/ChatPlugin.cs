/*
 * Answers incoming private, temporary, topic and group messages with automatic replies, using one
 * ClusterConfig per conversation kept in a shared ChatConfig. Start downloads two corpus files if
 * they are missing, loads the config and subscribes the four message handlers. Each handler picks
 * its config and calls GetReply, which first handles admin commands and then tries the reply
 * sources listed in the config's ChatDatabase in order. The first non-blank answer has its words
 * replaced and is wrapped in the reply template. Rule lists are kept as two-element string arrays
 * that ParseRules builds from text and FormatRules turns back into text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.Net;
using System.Web;

namespace Tallenor.Chat
{
    /// <summary>
    /// Plugin hosted by the framework; the handlers read and change the shared config and call Save
    /// after each change.
    /// </summary>
    public class ChatPlugin : Plugin
    {
        /// <summary>
        /// Holds every conversation config; assigned in Start, so no handler may run before Start.
        /// </summary>
        public ChatConfig config;

        public ChatPlugin()
        {
            PluginName = "讯飞聊天插件";
            Description = "讯飞聊天插件";
        }

        public override bool Install()
        {
            return base.Install();
        }

        /// <summary>
        /// The corpus files are fetched only when absent, so an existing local copy is never
        /// refreshed here.
        /// </summary>
        public override bool Start()
        {

            //检测文本是否存在，不存在就下载
            Util.MapPath("model");
            // The same paths are read later by GetChatCorpusReply and GetBankReply, so they must
            // stay in step with those methods.
            var aimlpath = Util.MapFile("model\\chat.xml");
            if (!File.Exists(aimlpath))
            {
                new WebClient().DownloadFile("http://www.corpus-update.example/update/chat.xml", aimlpath);
            }
            aimlpath = Util.MapFile("model\\bank.xml");
            if (!File.Exists(aimlpath))
            {
                new WebClient().DownloadFile("http://www.corpus-update.example/update/bank.xml", aimlpath);
            }

            // Config is loaded before the handlers are subscribed, so every handler sees a loaded
            // config.
            config = PluginConfig.Init<ChatConfig>();
            ReceiveClusterIM += CluserMsgRecvEvent;
            ReceiveNormalIM += NormalMsgRecvEvent;
            ReceiveTempIM += TempMsgRecvEvent;
            ReceiveSubjectIM += TopicMsgRecvEvent;
            return base.Start();
        }


        /// <summary>
        /// Opens the settings form as a modal dialog with this plugin passed in, then defers to the
        /// base implementation.
        /// </summary>
        public override bool ShowForm()
        {
            new Form1(this).ShowDialog();
            return base.ShowForm();
        }


        /// <summary>
        /// Topic messages share the single config under id 4 rather than one per topic.
        /// </summary>
        void TopicMsgRecvEvent(object sender, ReceiveSubjectIMQQEventArgs e)
        {
            var cc = config.GetClusterConfig(4);

            var msg = GetReply(cc, e.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                SendSubjectMessage(e.ClusterId, msg);
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Temporary chats share the config under id 3.
        /// </summary>
        void TempMsgRecvEvent(object sender, ReceiveTempIMQQEventArgs e)
        {
            var cc = config.GetClusterConfig(3);

            var msg = GetReply(cc, e.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                SendTempMessage(e.ExternalId, e.QQ, msg);
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Private messages share the config under id 2.
        /// </summary>
        void NormalMsgRecvEvent(object sender, ReceiveNormalIMQQEventArgs e)
        {
            var cc = config.GetClusterConfig(2);

            var msg = GetReply(cc, e.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                SendMessage(e.QQ, msg);
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Group configs are looked up by the group's ExternalId, so each group has its own
        /// settings.
        /// </summary>
        void CluserMsgRecvEvent(object sender, ReceiveClusterIMQQEventArgs e)
        {
            var cc = config.GetClusterConfig(e.Cluster.ExternalId);

            // The last argument is true when the speaker created the group or is an admin, which
            // lets them run the per-group commands.
            var msg = GetReply(cc, e.ClusterMember.QQ, e.Message, e.Cluster.Creator == e.ClusterMember.QQ || e.ClusterMember.IsAdmin());
            if (!string.IsNullOrWhiteSpace(msg))
            {
                SendClusterMessage(e.Cluster, e.ClusterMember, msg);
                e.Cancel = true;
            }
        }


        /// <summary>
        /// 判断说话内容是否需要回复
        /// </summary>
        /// <param name="cc">群配置对象</param>
        /// <param name="qq">说话人QQ</param>
        /// <param name="msg">说话内容</param>
        /// <param name="aimp">说话人是否为群主或群管理员</param>
        /// <returns>为空就不回复</returns>
        private string GetReply(ClusterConfig cc, uint qq, string msg, bool aimp = false)
        {
            // Returns null when nothing should be sent. Global admins get the bulk commands first;
            // then admins, or group owners and admins in real groups, get the per-group commands;
            // every other message goes on to the reply sources.
            if (string.IsNullOrWhiteSpace(msg)) return null;

            // Global admins come from the base plugin config, not from ChatConfig.
            if (base.Config.AdminQQs.Contains(qq))
            {
                if (msg.StartsWith(TallenorLanguage.GetLang("删除所有群聊天")))
                {
                    // Only configs with ExternalId above 10000 are removed, so the shared slots 2,
                    // 3 and 4 for private, temp and topic chats survive.
                    var d = config.Clusters.RemoveAll(t => t.ExternalId > 10000);
                    config.Save();
                    return string.Format(TallenorLanguage.GetLang("成功删除了{0}个群配置"), d);
                }
                else if (msg.StartsWith(TallenorLanguage.GetLang("应用设置到群")))
                {
                    // Configs are removed only when ToUintList yields at least two numbers; the
                    // start message is returned in every other case.
                    var ids = msg.ToUintList();
                    if (ids.Count > 1)
                    {
                        var c = config.Clusters.RemoveAll(t => t.ExternalId > 10000 && ids.Contains(t.ExternalId));
                        config.Save();
                        if (c > 0) return string.Format(TallenorLanguage.GetLang("已删除{0}个群配置，现在开始同步设置..."), c);
                    }
                    return TallenorLanguage.GetLang("开始群配置同步...");
                }
                else if (msg.StartsWith(TallenorLanguage.GetLang("同步设置到群")))
                {
                    // The first number names the source group and each later number is a target;
                    // for example [A, B, C] clones A's config onto B and C and reports 2.
                    var ids = msg.ToUintList();
                    if (ids.Count > 1)
                    {
                        var d = 0;
                        // If the source group has no config, nothing changes and the invalid-input
                        // message is returned.
                        var dOld = config.Clusters.FirstOrDefault(t => t.ExternalId == ids[0]);
                        if (dOld != null)
                        {
                            // Any existing target config is removed before its clone is added, so
                            // each target ends with exactly one entry.
                            for (int i = 1; i < ids.Count; i++)
                            {
                                config.Clusters.RemoveAll(t => t.ExternalId == ids[i]);
                                var dNew = dOld.Clone<ClusterConfig>();
                                dNew.ExternalId = ids[i];
                                config.Clusters.Add(dNew);
                                d++;
                            }

                            config.Save();
                            return string.Format(TallenorLanguage.GetLang("成功设置了{0}个群"), d);
                        }
                    }
                    return TallenorLanguage.GetLang("输入内容无效！");
                }                
            }

            // Non-global speakers may run these commands only in real groups (id above 10000),
            // never in the shared private, temp or topic slots.
            if (base.Config.AdminQQs.Contains(qq) || (cc.ExternalId > 10000 && aimp))
            {
                // Splits at most once on the separator, so a value may itself contain "="; a
                // message such as "设置呼唤前缀=小天" gives the name and the value.
                var strs = msg.Split(TallenorLanguage.GetLang("=").ToCharArray(), 2, StringSplitOptions.RemoveEmptyEntries);
                switch (strs[0])
                {
                    case "开启智能回复":
                        {
                            cc.Status = true;
                            config.Save();
                            return "操作成功";
                        }
                    case "关闭智能回复":
                        {
                            cc.Status = false;
                            config.Save();
                            return "操作成功";
                        }
                    case "完全关键词":
                        return FormatRules(cc.Text);
                    case "正则关键词":
                        return FormatRules(cc.Regex);
                    case "让她怎么答":
                        return FormatRules(cc.Replace);
                    case "查看设置":
                        return string.Format(TallenorLanguage.GetLang("机器人昵称：{0}\r\n呼唤前缀：{1}\r\n跳过呼唤前缀：{2}\r\n匹配模式：{3}\r\n智能回复：{4}\r\n完全匹配词：{5}条\r\n正则匹配词：{6}条\r\n正则替换词语为：{7}条\r\n回复模式：{8}"),
                            cc.RobotName, cc.Prefix, cc.SkipPrefix, string.Join(TallenorLanguage.GetLang("、"), cc.ChatDatabase), cc.Status ? TallenorLanguage.GetLang("开启") : TallenorLanguage.GetLang("关闭"), cc.Text.Count, cc.Regex.Count, cc.Replace.Count, cc.ReplyTemplate);
                    default:
                        {
                            // Commands that take a value need exactly two parts; an unknown
                            // command or a missing value falls through to normal reply handling.
                            if (strs.Length == 2)
                            {
                                switch (strs[0])
                                {
                                    case "设置机器人名称":
                                        {
                                            cc.RobotName = strs[1];
                                            config.Save();
                                            return TallenorLanguage.GetLang("操作成功");
                                        }
                                    case "设置呼唤前缀":
                                        {
                                            cc.Prefix = strs[1];
                                            config.Save();
                                            return TallenorLanguage.GetLang("操作成功");
                                        }
                                    case "设置跳过前缀":
                                        {
                                            cc.SkipPrefix = strs[1];
                                            config.Save();
                                            return TallenorLanguage.GetLang("操作成功");
                                        }
                                    case "设置数据源":
                                        {
                                            // The list is split on each character of the separator
                                            // string, not on the whole string, with empty pieces
                                            // dropped.
                                            cc.ChatDatabase = strs[1].Split(TallenorLanguage.GetLang("#huanhang#").ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                            config.Save();
                                            return TallenorLanguage.GetLang("操作成功");
                                        }
                                    case "设置智能回复Key":
                                        {
                                            cc.TulingKey = strs[1];
                                            config.Save();
                                            return TallenorLanguage.GetLang("操作成功");
                                        }
                                    case "修改完全关键词":
                                        {
                                            cc.Text = ParseRules(strs[1]);
                                            config.Save();
                                            return string.Format(TallenorLanguage.GetLang("修改成功！共有词{0}条"), cc.Text.Count);
                                        }
                                    case "修改正则关键词":
                                        {
                                            cc.Regex = ParseRules(strs[1]);
                                            config.Save();
                                            return string.Format(TallenorLanguage.GetLang("修改成功！共有词{0}条"), cc.Regex.Count);
                                        }
                                    case "修改正则替换词语":
                                        {
                                            cc.Replace = ParseRules(strs[1]);
                                            config.Save();
                                            return string.Format(TallenorLanguage.GetLang("修改成功！共有{0}条"), cc.Replace.Count);
                                        }
                                    case "设置回复模板":
                                        {
                                            cc.ReplyTemplate = strs[1];
                                            config.Save();
                                            return TallenorLanguage.GetLang("操作成功");
                                        }
                                }
                            }
                        }
                        break;
                }
            }

            // A disabled config stops here, after the commands, so admins can still turn replies
            // back on.
            if (!cc.Status) return null;

            // SkipPrefix is a case-insensitive regex in which "$qq.num" becomes the bot's own
            // number; on a match the whole message is used, otherwise it must start with Prefix,
            // which is then stripped. An empty pattern matches every message.
            if (!Regex.IsMatch(msg, cc.SkipPrefix.Replace("$qq.num", this.User.QQ.ToString()), RegexOptions.IgnoreCase))
            {
                if (msg.StartsWith(cc.Prefix))
                {
                    msg = msg.Substring(cc.Prefix.Length);
                }
                else return null;
            }

            // Sources are tried in ChatDatabase order and the loop stops at the first non-blank
            // answer; unknown names leave res unchanged.
            string res = null;
            foreach (var v in cc.ChatDatabase)
            {
                switch (v)
                {
                    case "AIML语料库": res = GetChatCorpusReply(msg); break;
                    case "银行问题": res = GetBankReply(msg); break;
                    case "完全匹配": res = MatchText(msg, cc.Text); break;
                    case "正则匹配": res = MatchRegex(msg, cc.Regex); break;
                    case "讯飞聊天": res = GetXunfeiReply(msg); break;
                    case "图灵聊天": res = RemoteLookup.RemoteLookupClient.FetchRemoteValue(msg); break;
                    case "智能回复": res = GetSmartReply(qq, msg, cc); break;
                }

                if (!string.IsNullOrWhiteSpace(res)) break;
            }

            // Word replacement runs only on a real answer, before the template is applied.
            if (!string.IsNullOrWhiteSpace(res)) res = ReplaceReplyWords(res, cc);

            // The answer is put into the template at both the "#msg#" and the "{msg}"
            // placeholders.
            if (!string.IsNullOrWhiteSpace(res) && !string.IsNullOrWhiteSpace(cc.ReplyTemplate))
            {
                res = cc.ReplyTemplate.Replace(TallenorLanguage.GetLang("#msg#"), res).Replace(TallenorLanguage.GetLang("{msg}"), res);
            }

            return res;
        }
        

        /// <summary>
        /// 智能回复消息
        /// </summary>
        /// <param name="qq">说话人QQ号</param>
        /// <param name="msg">对话的内容</param>
        /// <param name="cc">群配置对象</param>
        /// <returns>回复的内容</returns>
        string GetSmartReply(uint qq, string msg, ClusterConfig cc)
        {
            // With no message or no key, the remote API is not called and null is returned.
            if (string.IsNullOrWhiteSpace(msg) || string.IsNullOrWhiteSpace(cc.TulingKey))
                return null;

            try
            {
                // The message is URL-encoded as UTF-8 and the speaker's number is sent as the user
                // id, so the service can tell speakers apart.
                string url = String.Format(TallenorLanguage.GetLang("http://www.tuling123.com/openapi/api?key={0}&info={1}&userid={2}"), cc.TulingKey, HttpUtility.UrlEncode(msg, Encoding.UTF8), qq);

                HttpWebClient wc = new HttpWebClient();
                wc.Timeout = 10000;
                // The request times out after 10000 ms; a timeout or a parse failure reaches the
                // catch below and yields null.
                var tjson = JSON.Deserialize<tulingJSON>(Encoding.UTF8.GetString(wc.DownloadData(url)));

                if (tjson == null) return null;

                // Result codes that are not listed leave the switch and return null.
                switch (tjson.code)
                {
                    // Code 100000 is plain text and is returned as is.
                    case 100000:
                        return tjson.text;
                    case 200000:
                        return String.Format(TallenorLanguage.GetLang("{0}:{1}"), tjson.text, tjson.url);
                    // The list cases append at most five items: count runs 0 to 4 for the items
                    // kept, and later items are skipped.
                    case 302000:
                        {
                            var count = 0;
                            var sb = new StringBuilder(tjson.text);
                            tjson.list.ForEach(t =>
                            {
                                // Post-increment compares the old value, so items 0 to 4 pass and
                                // the sixth fails.
                                if (count++ < 5)
                                {
                                    if (!string.IsNullOrWhiteSpace(t.icon))
                                        sb.AppendFormat(TallenorLanguage.GetLang("\r\n[icon]{0}"), t.icon);
                                    sb.AppendFormat(TallenorLanguage.GetLang("\r\n{0}[dotted]{1}"), t.article, t.detailurl);
                                }
                            });
                            return sb.ToString();
                        }
                    // Train results add start, train number, departure time and link for each
                    // item.
                    case 305000:
                        {
                            var count = 0;
                            var sb = new StringBuilder(tjson.text);
                            tjson.list.ForEach(t =>
                            {
                                if (count++ < 5)
                                {
                                    if (!string.IsNullOrWhiteSpace(t.icon))
                                        sb.AppendFormat(TallenorLanguage.GetLang("\r\n[icon]{0}"), t.icon);
                                    sb.AppendFormat(TallenorLanguage.GetLang("\r\n[{0}]{1}次列车\r\n[{2}]过后不能乘坐\r\n[dotted]{3}"), t.start, t.trainnum, t.starttime, t.detailurl);
                                }
                            });
                            return sb.ToString();
                        }
                    // Flight results add flight, departure and arrival times for each item.
                    case 306000:
                        {
                            var count = 0;
                            var sb = new StringBuilder(tjson.text);
                            tjson.list.ForEach(t =>
                            {
                                if (count++ < 5)
                                {
                                    if (!string.IsNullOrWhiteSpace(t.icon))
                                        sb.AppendFormat(TallenorLanguage.GetLang("\r\n[icon]{0}"), t.icon);
                                    sb.AppendFormat(TallenorLanguage.GetLang("\r\n航班:{0}\r\n起飞时间:{1}\r\n到达时间:{2}"), t.flight, t.starttime, t.endtime);
                                }
                            });
                            return sb.ToString();
                        }
                    // Recipe results add name, ingredients and link for each item.
                    case 308000:
                        {
                            var count = 0;
                            var sb = new StringBuilder(tjson.text);
                            tjson.list.ForEach(t =>
                            {
                                if (count++ < 5)
                                {
                                    if (!string.IsNullOrWhiteSpace(t.icon))
                                        sb.AppendFormat(TallenorLanguage.GetLang("\r\n[icon]{0}"), t.icon);
                                    sb.AppendFormat(TallenorLanguage.GetLang("\r\n菜名:{0}\r\n用料:{1}\r\n[dotted]{2}"), t.name, t.info, t.detailurl);
                                }
                            });
                            return sb.ToString();
                        }
                }
            }
            catch (Exception)
            {
                // Errors are logged without detail and the method goes on to return null.
                OnLog("提取智能回复时出现错误");
            }

            return null;
        }

        /// <summary>
        /// Shape of the remote JSON answer; list is read only for the list result codes.
        /// </summary>
        public class tulingJSON
        {
            public int code { get; set; }
            public string text { get; set; }
            public string url { get; set; }
            public List<ResultItem> list { get; set; }
        }

        /// <summary>
        /// Holds the fields of every list kind together; each code reads only its own fields, and
        /// source and terminal are not read here.
        /// </summary>
        public class ResultItem
        {
            public string article { get; set; }
            public string source { get; set; }
            public string icon { get; set; }
            public string detailurl { get; set; }

            public string trainnum { get; set; }
            public string start { get; set; }
            public string terminal { get; set; }
            public string starttime { get; set; }
            public string endtime { get; set; }

            public string flight { get; set; }

            public string name { get; set; }
            public string info { get; set; }
        }

        /// <summary>
        /// 将文本分隔为字典
        /// </summary>
        /// <param name="data">完全匹配文本编辑框的内容</param>
        /// <returns>完全匹配字典</returns>
        internal List<string[]> ParseRules(string data)
        {
            // Blank input gives an empty list. Each line is trimmed and split on "$#$", and only
            // lines with exactly two non-empty parts are kept: "hi$#$hello" is kept, while
            // "a$#$b$#$c" and "$#$x" are dropped.
            var dic = new List<string[]>();
            if (String.IsNullOrWhiteSpace(data)) return dic;
            data.Split(new string[] { TallenorLanguage.GetLang("\r\n") }, StringSplitOptions.RemoveEmptyEntries).ToList()
                .ForEach(t =>
                {
                    // Empty pieces are removed before the count check, so a pair with an empty
                    // side is lost.
                    var strs = t.Trim().Split(new string[] { TallenorLanguage.GetLang("$#$") }, StringSplitOptions.RemoveEmptyEntries);
                    if (strs != null && strs.Length == 2)
                        dic.Add(strs);
                });
            return dic;
        }
        /// <summary>
        /// 将列表变成显示文本
        /// </summary>
        /// <param name="dic">完全匹配列表</param>
        /// <returns>显示文本</returns>
        internal string FormatRules(List<string[]> dic)
        {
            // Reverses ParseRules: one "key$#$value" line per pair, with the final line break
            // trimmed; null or empty gives "".
            var sb = new StringBuilder();

            if (dic == null || dic.Count == 0) return sb.ToString();

            dic.ForEach(d => sb.AppendFormat(TallenorLanguage.GetLang("{0}\r\n"), string.Join(TallenorLanguage.GetLang("$#$"), d)));

            return sb.ToString().Trim();
        }
        #region AIML排列组合

        /// <summary>
        /// Guards the lazy creation of the shared responder.
        /// </summary>
        object syncLock = new object();
        Xunfei.RemoteResponder responder;

        /// <summary>
        /// 讯飞回复消息
        /// </summary>
        /// <param name="d">接收文本</param>
        /// <returns>回复文本</returns>
        private string GetXunfeiReply(string d)
        {
            try
            {
                // Double-checked creation: the outer test avoids the lock once a responder exists,
                // and the inner test stops two threads from both creating one.
                if (responder == null)
                {
                    lock (syncLock)
                    {
                        if (responder == null)
                        {
                            responder = new Xunfei.RemoteResponder();
                        }
                    }
                }

                // If construction or the answer throws, the error is logged and null returned; a
                // failed construction leaves responder null, so the next call tries again.
                return responder.Answer(d);
            }
            catch (Exception)
            {
                this.OnLog("提取讯飞回复时出现错误");
            }

            return null;

        }


        /// <summary>
        /// 将机器人语言中正则替换词语
        /// </summary>
        /// <param name="d">机器人消息</param>
        /// <param name="i">群配置对象</param>
        /// <returns>替换结果</returns>
        private string ReplaceReplyWords(string d, ClusterConfig i)
        {
            // Blank input is returned unchanged.
            if (string.IsNullOrWhiteSpace(d)) return d;

            try
            {
                foreach (var v in i.Replace)
                {
                    try
                    {
                        // Each pair is a regex pattern and its replacement, applied in list order,
                        // so later pairs see earlier results; a bad pattern is logged and skipped.
                        d = Regex.Replace(d, v[0], v[1]);
                    }
                    catch
                    {
                        this.OnLog("替换失败：{0}", string.Join("、", v));
                    }
                }
            }
            catch (Exception)
            {
                this.OnLog("替换完全匹配词语时出现错误");
            }

            // "$qq.num" becomes the robot name. "$rd2--" is replaced before "$rd" is removed; in
            // the other order "$rd2--" would become "2--".
            return d.Replace("$qq.num", i.RobotName).Replace("$rd2--", "--").Replace("$rd", "");
        }

        /// <summary>
        /// 正则匹配消息
        /// </summary>
        /// <param name="d">聊天消息</param>
        /// <param name="i">匹配词列表</param>
        /// <returns>正则匹配结果</returns>
        private string MatchRegex(string d, List<string[]> i)
        {
            try
            {
                // Starts the scan at a random index and wraps around, so every rule is tested once
                // but a different match can win each time; with 5 rules and rn = 3 the order is 3,
                // 4, 0, 1, 2.
                var rn = Util.Random.Next(i.Count);
                for (int h = rn; h < i.Count; h++)
                {
                    if (Regex.IsMatch(d, i[h][0], RegexOptions.IgnoreCase))
                    {
                        return i[h][1];
                    }
                }

                // Second pass covers the indices skipped before the random start.
                for (int h = 0; h < rn; h++)
                {
                    if (Regex.IsMatch(d, i[h][0], RegexOptions.IgnoreCase))
                    {
                        return i[h][1];
                    }
                }

            }
            catch (Exception)
            {
                // An invalid pattern throws out of both loops, so one bad rule ends the whole
                // search with null.
                this.OnLog("提取正则匹配时出现错误");
            }

            return null;
        }

        /// <summary>
        /// 完全匹配消息
        /// </summary>
        /// <param name="d">接收消息</param>
        /// <param name="i">匹配词列表</param>
        /// <returns>完全匹配结果</returns>
        private string MatchText(string d, List<string[]> i)
        {
            // Same wrap-around scan as MatchRegex but with a plain substring test. An empty list
            // gives Random.Next(0) = 0, both loops are skipped and null is returned.
            var rn = Util.Random.Next(i.Count);
            for (int h = rn; h < i.Count; h++)
            {
                if (d.Contains(i[h][0]))
                {
                    return i[h][1];
                }
            }

            for (int h = 0; h < rn; h++)
            {
                if (d.Contains(i[h][0]))
                {
                    return i[h][1];
                }
            }

            return null;
        }

        /// <summary>
        /// Parsed chat corpus, loaded on first use and then reused.
        /// </summary>
        List<string[]> chatCorpus;

        /// <summary>
        /// 默认AIML语料库
        /// </summary>
        /// <param name="d">接收消息</param>
        /// <returns>AIML回复消息</returns>
        private string GetChatCorpusReply(string d)
        {
            // The file is read with the system default encoding and parsed only once; edits to it
            // need a restart to take effect.
            if (chatCorpus == null)
            {
                var allAIML = File.ReadAllText(Util.MapFile("model\\chat.xml"), Encoding.Default);
                chatCorpus = ParseRules(allAIML);
            }
            return MatchText(d, chatCorpus);
        }


        /// <summary>
        /// Parsed bank corpus, loaded on first use like chatCorpus.
        /// </summary>
        List<string[]> bankCorpus;

        /// <summary>
        /// 银行问题
        /// </summary>
        /// <param name="d">接收消息</param>
        /// <returns>AIML回复消息</returns>
        private string GetBankReply(string d)
        {
            if (bankCorpus == null)
            {
                var allAIML = File.ReadAllText(Util.MapFile("model\\bank.xml"), Encoding.Default);
                bankCorpus = ParseRules(allAIML);
            }
            // Bank rules are treated as regex patterns, while the chat corpus uses substring
            // matching.
            return MatchRegex(d, bankCorpus);
        }
        #endregion
    }
    
}

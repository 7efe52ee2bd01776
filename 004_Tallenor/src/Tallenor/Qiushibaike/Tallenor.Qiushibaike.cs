/*
 * Scrapes the hot page of qiushibaike.com on a timer, stores jokes it has not seen in the
 * Qiushibaike table, and posts unsent ones to QQ groups during configured hours. It also answers
 * chat messages with a stored joke. Start loads the config and the known qids, runs a download at
 * once if none are stored, starts both timers and hooks the message events. The in-memory qid set
 * is shared by Start and every download and lets duplicates be skipped without a database query.
 * The extension methods at the end do the regex extraction and tag stripping used in scraping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tallenor.Framework.SDK;
using Dapper;
using System.Text.RegularExpressions;
using Tallenor.Framework.Utils;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using DatabaseSetup;
using QiushibaikeConfigUi;

namespace Tallenor.Qiushibaike
{
    public class QiushibaikePlugin : Plugin
    {
        /// <summary>
        /// Filled by Start. StartThread reads DownSleep and SendSleep from it, so it must be set
        /// before the timers are built.
        /// </summary>
        public QiushibaikeConfig config;

        /// <summary>
        /// qids already stored, seeded from the table in Start and grown by each download.
        /// </summary>
        private HashSet<long> qiushiIds;
        private Timer timerSend;
        private Timer timerDown;
        /// <summary>
        /// Held by DoSendQiushibaike so that only one send runs at a time.
        /// </summary>
        private readonly object sendLock = new object();

        public QiushibaikePlugin()
        {
            qiushiIds = new HashSet<long>();
            PluginName = "糗事百科推送";
            Description = "将糗事百科的最新热门推送到QQ群/讨论组";
        }

        public override bool Start()
        {
            config = PluginConfig.Init<QiushibaikeConfig>();

            using (var db = new SchemaInitializer())
            {
                var ids = db.Conn.Query<long>("select qid from Qiushibaike").ToList();
                qiushiIds = new HashSet<long>(ids);
            }
            if (qiushiIds.Count == 0)
            {
                Task.Factory.StartNew(() =>
                {
                    DoDownQiushibaike();
                });
            }
            StartThread();

            //注册消息接收事件，启用自动回复
            ReceiveClusterIM += (c, e) =>
            {
                // A non-empty reply is sent back and e.Cancel is set. A null reply leaves the
                // message untouched.
                var msg = HandleMessage(e.Message);
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    SendClusterMessage(e.Cluster, e.ClusterMember, msg, null);
                    e.Cancel = true;
                }
            };
            ReceiveNormalIM += (c, e) =>
            {
                var msg = HandleMessage(e.Message);
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    SendMessage(e.QQ, msg, null);
                    e.Cancel = true;
                }
            };


            return base.Start();
        }

        public override bool Stop()
        {
            DoReleaseTimer();
            return base.Stop();
        }

        private string HandleMessage(string message)
        {
            // The whole message must be the keyword followed only by digits. For example, "糗百123"
            // looks up row 123.
            var match = Regex.Match(message, TallenorLanguage.GetLang("^糗百(\\d+)$"), RegexOptions.IgnoreCase);
            if (match.Success)
            {
                using (var db = new SchemaInitializer())
                {
                    return FormatMessage(db.Conn.Get<Qiushi>(long.Parse(match.Groups[1].Value.Trim())));
                }
            }
            // Tried after the numbered form. A match replies with the stored row with the highest
            // qid.
            match = Regex.Match(message, TallenorLanguage.GetLang("糗百+"), RegexOptions.IgnoreCase);
            if (match.Success)
            {
                using (var db = new SchemaInitializer())
                {
                    // Any message containing 糗 followed by one or more 百 ends up here.
                    return FormatMessage(db.Conn.Query<Qiushi>("select * from Qiushibaike order by qid desc LIMIT 0,1").FirstOrDefault());
                }
            }
            return null;
        }

        //窗口显示
        public override bool ShowForm()
        {
            // ShowDialog blocks until the form closes, and the form is then disposed.
            using (var form = new ConfigForm(this)) form.ShowDialog();
            return base.ShowForm();
        }

        public void StartThread()
        {
            // Disposes any timers from an earlier call, so a repeated call does not leave old
            // timers firing.
            DoReleaseTimer();

            // A due time of 0 downloads immediately, then repeats every DownSleep minutes. For
            // example, 30 gives a period of 30 × 60 × 1000 = 1,800,000 ms.
            timerDown = new Timer(new TimerCallback((o) =>
            {
                DoDownQiushibaike();
            }), null, 0, (int)config.DownSleep * 60 * 1000);

            // The first send waits one full period. With SendSleep 10, sends happen at 10, 20, 30…
            // minutes.
            timerSend = new Timer(new TimerCallback((o) =>
            {
                DoSendQiushibaike();
            }), null, (int)config.SendSleep * 60 * 1000, (int)config.SendSleep * 60 * 1000);

        }
        // One download at a time: Start's download and the timer's first tick would otherwise
        // both store the same jokes.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void DoDownQiushibaike()
        {
            try
            {
                OnLog("开始下载糗事百科");
                WebClient webClient = new HttpWebClient();
                webClient.Headers.Add("User-Agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.0; .NET CLR 2.0.50727; .NET CLR 1.1.4322)");
                byte[] htmlData = webClient.DownloadData("http://www.qiushibaike.com/hot");
                var html = Encoding.UTF8.GetString(htmlData);
                // Group 1 is the numeric id after "rs" and group 2 is the box body. Without
                // RegexOptions.Singleline, "." stops at newlines, so only boxes written on one
                // line match.
                var match = Regex.Match(html, TallenorLanguage.GetLang(@"<div class=""box"" id=""rs(\d*)"">(.*?)<!-- End 趣事 -->"), RegexOptions.IgnoreCase);
                int count = 0;
                while (match.Success)
                {
                    var id = match.Groups[1].Value;
                    var box = match.Groups[2].Value;
                    // \d* can capture nothing, so an empty id is skipped, and so are ids already
                    // in the set.
                    if (!string.IsNullOrWhiteSpace(id) && !qiushiIds.Contains(long.Parse(id)))
                    {
                        var contentmatch = Regex.Match(box, @"class=""content"">(.*?)</div>");
                        if (contentmatch.Success)
                        {
                            // Each <br/> becomes "#" before the tags are stripped, so line breaks
                            // survive as a marker. Entities are decoded afterwards.
                            string content = (contentmatch.Groups[1].Value.Replace(TallenorLanguage.GetLang("<br/>"), "#")).ClearHTML().Trim();
                            if (!string.IsNullOrWhiteSpace(content))
                                content = System.Web.HttpUtility.HtmlDecode(content);
                            // Only the captured picture path is stored, or an empty string without a
                            // thumbnail. FormatMessage rebuilds the image address from it.
                            string Picture = box.MatchValue(TallenorLanguage.GetLang(@"<div class=""thumb""><img src=""//pic.qiushibaike.com/system/pictures/(\d*/\d*/small/app\d*.jpg)"), 1).Trim();
                            var qiushiObj = new Qiushi()
                            {
                                Content = content,
                                Picture = Picture,
                                PubTime = DateTime.Now,
                                qid = long.Parse(id),
                                SendCount = 0,
                            };
                            // Each new joke opens its own connection and is inserted immediately.
                            using (var db = new SchemaInitializer())
                            {
                                db.Conn.Insert(qiushiObj);
                                count++;
                            }
                            // Added only after the insert, so later boxes on the same page and
                            // later downloads skip this id.
                            qiushiIds.Add(qiushiObj.qid);
                        }
                    }

                    match = match.NextMatch();
                }


                OnLog("下载糗事百科完成{0}", count);
            }
            catch (Exception ex)
            {
                // Any failure ends this run with a log line. Rows inserted before the failure are
                // kept.
                OnLog("下载糗事百科出错:{0}", ex.Message);
            }
        }
        private void DoReleaseTimer()
        {
            if (timerDown != null)
                timerDown.Dispose();
            if (timerSend != null)
                timerSend.Dispose();
        }

        private void DoSendTextCluster(Qiushi qiushiObj)
        {
            var msg = FormatMessage(qiushiObj);
            // An ExternalIds entry of 1 means every cluster, with a 30 s pause after each. For
            // example, five groups take about 150 s. Otherwise only the listed clusters are sent
            // to, with 10 s pauses.
            if (config.ExternalIds.Contains(1))
            {
                User.Clusters.ForEach((t) =>
                {
                    SendClusterMessage(t.ExternalId, msg, null);
                    Thread.Sleep(30000);//每个群休眠30秒
                });
            }
            else
            {
                User.Clusters.ForEach((t) =>
                {
                    if (config.ExternalIds.Contains(t.ExternalId))
                    {
                        SendClusterMessage(t.ExternalId, msg, null);
                        Thread.Sleep(10000);//每个群休眠10秒
                    }
                });
            }
        }

        /// <summary>
        /// Builds the text from the row's Id, PubTime and Content, followed by the image link and a
        /// fixed signature.
        /// </summary>
        private static string FormatMessage(Qiushi qiushiObj)
        {
            // No row (an empty table or an unknown number) gives no reply.
            if (qiushiObj == null) return null;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat(TallenorLanguage.GetLang("糗事百科编号{0}\r\n【{1}】\r\n{2}"), qiushiObj.Id, qiushiObj.PubTime, qiushiObj.Content);
            if (!string.IsNullOrWhiteSpace(qiushiObj.Picture))
            {
                // The stored path is appended to the fixed pictures base address.
                stringBuilder.AppendFormat(TallenorLanguage.GetLang("\r\n糗图:<html>http://pic.qiushibaike.com/system/pictures/{0}</html>"), qiushiObj.Picture);
            }
            stringBuilder.AppendFormat(TallenorLanguage.GetLang("\r\n来自:<html><u>COCOA的冥顽空间</u></html>"));
            return stringBuilder.ToString();
        }

        private void DoSendQiushibaike()
        {
            // Times holds hours of the day. With Times {8, 12}, only ticks between 8:00–8:59 and
            // 12:00–12:59 send anything.
            if (!config.Times.Contains((uint)DateTime.Now.Hour))
            {
                return;
            }
            OnLog("*****开始发送糗事*****");
            // A send that outlasts the period makes the next tick wait, so it picks the next
            // unsent item and not the same one.
            lock (sendLock)
            {
                using (var db = new SchemaInitializer())
                {
                    // Picks one row that has never been sent. There is no ORDER BY, so which
                    // unsent row is chosen is up to the database.
                    var item = db.Conn.Query<Qiushi>("select * from Qiushibaike where sendcount=0 limit 0,1").FirstOrDefault();
                    if (item != null)
                    {
                        DoSendTextCluster(item);
                        // The count is raised only after all groups were sent to, so the row is
                        // never picked again once this Update succeeds.
                        item.SendCount += 1;
                        db.Conn.Update(item);
                    }
                }
            }
        }
    }
    public static class UtilExtensions
    {
        /// <summary>
        /// Returns the requested group of the first match, or an empty string when nothing matches.
        /// </summary>
        public static string MatchValue(this string str, string pattern, int index = 1)
        {
            var find = Regex.Match(str, pattern);
            if (find.Success)
            {
                return find.Groups[index].Value;
            }
            return string.Empty;
        }
        public static string ClearHTML(this string str)
        {
            // Deletes every span from "<" to the next ">". Entities such as &amp; are left as they
            // are.
            return Regex.Replace(str, @"<[^>]*>", "");
        }
        /// <summary>
        /// Returns the text between the given start tag and end, or null if a start tag or the end
        /// is not found.
        /// </summary>
        public static string SubstringByTag(this string html, string end, params string[] start)
        {
            int start1 = -1;
            // Each start tag is searched from the beginning of html, not after the previous one.
            // All must exist, but only the last one sets the start position.
            foreach (var t in start)
            {
                start1 = html.IndexOf(t);
                if (start1 < 0)
                    return null;
                start1 += t.Length;
            }
            // For "a<b>x</b>" with start "<b>" and end "</b>", start1 is 1 + 3 = 4 and end1 is 5,
            // giving "x".
            int end1 = html.IndexOf(end, start1);
            // An end found right at start1 means empty content, which returns null rather than "".
            if (end1 > start1)
            {
                return html.Substring(start1, end1 - start1);
            }
            return null;
        }

        public static string SubstringLen(this string str, int MaxLen)
        {
            // Null, whitespace and strings no longer than MaxLen come back unchanged. For example,
            // ("abcdef", 4) gives "abcd...".
            if (string.IsNullOrWhiteSpace(str) || str.Length <= MaxLen)
            {
                return str;
            }
            return str.Substring(0, MaxLen) + "...";
        }
    }
}

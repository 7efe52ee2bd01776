/*
 * Polls a remote draw-results service for two game codes and posts each new draw result to the
 * chat groups enabled for that game. Each Shishicai instance keeps a one-second timer whose
 * counter starts from the server's clock value and counts up to the current issue's end time. At
 * that point it fetches the finished result, stores it, and raises notify. The plugin's notify
 * handlers format the stored results into one message and send it to every enabled group. Admin
 * commands in private or group messages edit the saved group list and its two per-game flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Entities;
using Tallenor.Framework.Utils;

namespace Tallenor.Shishicai
{
    public class ShishicaiPlugin : Plugin
    {
        private ShishicaiConfig _Config;
        private Shishicai ssc;
        private Shishicai kl8;

        /// <summary>
        /// One draw as deserialized from the service; issue carries a six-character prefix that the
        /// message builders cut off with Substring(6).
        /// </summary>
        public class DrawResult
        {
            public string Numbers { get; set; }
            public string issue { get; set; }
            public string h3Style { get; set; }
        }

        /// <summary>
        /// Current-issue reply; EndTime arrives as text and is parsed into iEndTime, in the same
        /// units as the server time held in currTime.
        /// </summary>
        public class qcurissue
        {
            public string issue { get; set; }
            public int iEndTime { get; set; }
            public string EndTime { get; set; }
            public string FsEndTime { get; set; }
        }

        /// <summary>
        /// Tracks one game code. Its constructor makes blocking network calls, so Start builds it
        /// on a background task.
        /// </summary>
        public class Shishicai
        {
            public event EventHandler<EventArgs> notify;

            public int GameType { get; set; }
            /// <summary>
            /// Recent results, oldest first; single-result adds trim it to the last ten, and the
            /// notify handlers format all of it.
            /// </summary>
            public List<DrawResult> codes { get; set; }
            /// <summary>
            /// Local clock: set from the server time, then advanced by one on each timer tick until
            /// it reaches curr.iEndTime.
            /// </summary>
            private int currTime;
            private qcurissue curr;
            private Timer timer;
            /// <summary>
            /// Lets only one tick run at a time, since a due tick can block for over two minutes.
            /// </summary>
            private readonly object tickLock = new object();
            public Shishicai(int type)
            {
                codes = new List<DrawResult>();
                this.GameType = type;
                // The constructor needs curr set here before it can compute the preceding issues.
                GetCurrQKJCode();
                string issues = GetIssues(curr.issue);
                if (!string.IsNullOrWhiteSpace(issues))
                {
                    var qkj = GetQKJCode(issues);
                    if (qkj != null && qkj.Length > 0)
                    {
                        AddQKJCodes(qkj);
                    }
                }

                StartKeepAlive();
            }
            /// <summary>
            /// Builds a comma list of up to ten issues before the given one, formatted without
            /// padding. With a prefix "P00000" and number 42, i runs 32..41, giving
            /// "P0000032,...,P0000041". For numbers up to 10 it starts at 1, and for issue number 1
            /// the list is empty, so the constructor skips the history load.
            /// </summary>
            private string GetIssues(string issue)
            {
                var list = new List<string>();
                var pre = issue.Substring(0, 6) + "{0}";
                var currNo = int.Parse(issue.Substring(6));
                for (int i = currNo > 10 ? currNo - 10 : 1; i < currNo; i++)
                {
                    list.Add(string.Format(pre, i));
                }
                return string.Join(",", list);
            }
            private void GetCurrQKJCode()
            {
                currTime = 0;
                var httpWebClient = new HttpWebClient();
                // The reply body is a bare integer and is parsed straight into currTime.
                var html = httpWebClient.DownloadString("http://f.apiplus.net/botworldtime.json");

                currTime = int.Parse(html);
                // Tries up to 30 times, one second apart, until the service reports an issue not
                // already held in codes.
                for (int i = 0; i < 30; i++)
                {
                    // The random tid value changes the URL on every request.
                    html = httpWebClient.DownloadString(string.Format("http://f.apiplus.net/newly.do?token=YOUR_API_TOKEN&code={0}&tid={1}", GameType, new Random().NextDouble()));
                    curr = JSON.Deserialize<qcurissue>(html);
                    if (codes.FirstOrDefault(t => t.issue == curr.issue) == null)
                    {
                        curr.iEndTime = int.Parse(curr.EndTime);
                        return;
                    }
                    Thread.Sleep(1000);
                }
                // Still the stored issue: the next tick matches and polls again.
                curr.iEndTime = currTime;
            }
            /// <summary>
            /// Tries up to 30 times, two seconds apart, for about a minute. A reply is accepted
            /// only when it is non-empty and every draw has Numbers filled in; exceptions count as
            /// a failed try. Returns null when no try succeeds.
            /// </summary>
            private DrawResult[] GetQKJCode(string issues)
            {
                for (int i = 0; i < 30; i++)
                {
                    try
                    {
                        var httpWebClient = new HttpWebClient();
                        var html = httpWebClient.DownloadString(string.Format("http://f.apiplus.net/hqbatch.do?token=YOUR_API_TOKEN&code={0}&issue={1}&type=1&feed=1.0&_={2}", GameType, issues, (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds));
                        var qkj = JSON.Deserialize<DrawResult[]>(html);
                        if (qkj != null && qkj.Length > 0)
                        {
                            if (qkj.FirstOrDefault(t => string.IsNullOrWhiteSpace(t.Numbers)) == null)
                            {
                                return qkj;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    Thread.Sleep(2000);
                }

                return null;
            }
            /// <summary>
            /// Returns how many draws were added. A single draw is added only if its issue is new;
            /// the list is then trimmed to ten, so an 11th entry drops the oldest, and the return
            /// is 1. A batch, as the constructor loads it, is appended without a duplicate check or
            /// trimming. Only a return of 1 leads TimerTick to raise notify.
            /// </summary>
            private int AddQKJCodes(DrawResult[] qkj)
            {
                if (qkj != null && qkj.Length > 0)
                {
                    if (qkj.Length == 1)
                    {
                        if (codes.FirstOrDefault(t => t.issue == qkj[0].issue) == null)
                        {
                            codes.AddRange(qkj);
                            if (codes.Count() > 10)
                            {
                                codes.RemoveRange(0, codes.Count() - 10);
                            }
                            return 1;
                        }
                    }
                    else
                    {
                        codes.AddRange(qkj);
                        return qkj.Length;
                    }
                }

                return 0;
            }
            public void StartKeepAlive()
            {
                StopKeepAlive();
                // Due time 0 makes the first tick run immediately; later ticks follow every
                // second.
                timer = new Timer(new TimerCallback(TimerTick), null, 0, 1000);
            }
            public void StopKeepAlive()
            {
                // The disposed timer stays referenced, so calling this twice disposes it twice.
                if (timer != null)
                {
                    timer.Dispose();
                }
            }
            private void TimerTick(object o)
            {
                // Overlapping ticks skip instead of queueing, so the counter does not advance
                // while a fetch is running.
                if (!Monitor.TryEnter(tickLock))
                {
                    return;
                }
                try
                {
                    // Post-increment compares the old value: with currTime 99 and iEndTime 100,
                    // this tick makes it 100 and the next tick matches.
                    if (currTime++ == curr.iEndTime)
                    {
                        currTime = 0;
                        var qkj = GetQKJCode(curr.issue);
                        if (qkj != null && qkj.Length > 0)
                        {
                            if (AddQKJCodes(qkj) == 1)
                            {
                                if (notify != null)
                                {
                                    // Raised on the timer thread while tickLock is held, so the
                                    // handlers' sends delay the next fetch cycle.
                                    notify(this, new EventArgs());
                                }
                            }
                        }
                        // Two-minute pause before asking for the next issue; GetCurrQKJCode then
                        // resets currTime from the server clock.
                        Thread.Sleep(120000);
                        GetCurrQKJCode();
                    }
                }
                catch (Exception)
                {
                    if (curr != null)
                    {
                        // Sets the counter back to the end time, so the next tick's comparison
                        // matches and the whole fetch is retried.
                        currTime = curr.iEndTime;
                    }
                }
                finally
                {
                    Monitor.Exit(tickLock);
                }
            }
        }

        /// <summary>
        /// Guards _Stopped and the ssc/kl8 assignments, so Stop cannot run between the check and
        /// the publish of a tracker.
        /// </summary>
        private readonly object _StartLock = new object();
        private bool _Stopped;

        public ShishicaiPlugin()
        {
            _Config = PluginConfig.Init<ShishicaiConfig>("");
            this.PluginName = "秒速领彩票";
            this.Description = "如果你是群管理，则可以使用[狗子秒速开彩]、[咚咚秒速开彩]";
        }

        public override bool Start()
        {
            this.ReceiveNormalIM += new EventHandler<ReceiveNormalIMQQEventArgs>(QQForm_ReceiveNormalIM);
            this.ReceiveClusterIM += new EventHandler<ReceiveClusterIMQQEventArgs>(ShishicaiPlugin_ReceiveClusterIM);

            lock (_StartLock)
            {
                _Stopped = false;
            }
            Task.Factory.StartNew(new Action(() =>
            {
                try
                {
                    // Constructing the tracker can block for minutes; if Stop ran in the meantime,
                    // the new tracker's timer is stopped and the tracker is discarded unpublished.
                    var newSsc = new Shishicai(255401);
                    lock (_StartLock)
                    {
                        if (_Stopped)
                        {
                            newSsc.StopKeepAlive();
                            return;
                        }
                        ssc = newSsc;
                        ssc.notify += new EventHandler<EventArgs>(ssc_notify);
                    }
                    var newKl8 = new Shishicai(258001);
                    lock (_StartLock)
                    {
                        if (_Stopped)
                        {
                            newKl8.StopKeepAlive();
                            return;
                        }
                        kl8 = newKl8;
                        kl8.notify += new EventHandler<EventArgs>(kl8_notify);
                    }
                }
                catch (Exception ex)
                {
                    OnLog(ex.ToString());
                }
            }));

            return base.Start();
        }

        /// <summary>
        /// Runs on kl8's timer thread; sends every stored result, with issues stripped of their
        /// prefix and commas removed from the numbers, to groups whose NewStatus is set, pausing
        /// 500 ms between sends.
        /// </summary>
        void kl8_notify(object sender, EventArgs e)
        {
            if (kl8.codes.Count() == 0)
            {
                return;
            }
            var sb = new StringBuilder(TallenorLanguage.GetLang("<font size=\"20\" color=\"red\" style=\"stHeiti\">"));
            // All entries but the last go through the same format; the last one is appended below,
            // so a list with one entry still yields a single block.
            kl8.codes.Take(kl8.codes.Count() - 1).ToList().ForEach(d => sb.AppendFormat(TallenorLanguage.GetLang("<br />{0}期开奖号码：<br /><h3 color=\"{2}\">{1}</h3>"), d.issue.Substring(6), d.Numbers.Replace(TallenorLanguage.GetLang(","), TallenorLanguage.GetLang("")), d.h3Style));
            var kl8qkj = kl8.codes[kl8.codes.Count() - 1];
            sb.AppendFormat(TallenorLanguage.GetLang("<br />{0}期开奖号码：<br /><h3 color=\"{2}\">{1}</h3>"), kl8qkj.issue.Substring(6), kl8qkj.Numbers.Replace(",", ""), kl8qkj.h3Style);
            var message = sb.ToString();
            OnLog(message);
            _Config.Clusters.Where( t => t.NewStatus).ToList().ForEach(t =>
            {
                this.SendClusterMessage(t.ExternalId, message);
                Thread.Sleep(500);
            });
        }

        /// <summary>
        /// Same formatting as kl8_notify, but for ssc results and the groups whose OldStatus flag
        /// is set.
        /// </summary>
        void ssc_notify(object sender, EventArgs e)
        {
            if (ssc.codes.Count() == 0)
            {
                return;
            }
            var sb = new StringBuilder(TallenorLanguage.GetLang("<font size=\"20\" color=\"red\" style=\"stHeiti\">"));
            ssc.codes.Take(ssc.codes.Count() - 1).ToList().ForEach(d => sb.AppendFormat(TallenorLanguage.GetLang("<br />{0}期开奖号码：<br /><h3 color=\"{2}\">{1}</h3>"), d.issue.Substring(6), d.Numbers.Replace(",", ""), d.h3Style));
            var qkj = ssc.codes[ssc.codes.Count() - 1];
            sb.AppendFormat(TallenorLanguage.GetLang("<br />{0}期开奖号码：<br /><h3 color=\"{2}\">{1}</h3>"), qkj.issue.Substring(6), qkj.Numbers.Replace(",", ""), qkj.h3Style);
            var message = sb.ToString();
            OnLog(message);
            _Config.Clusters.Where(t => t.OldStatus).ToList().ForEach(t =>
            {
                this.SendClusterMessage(t.ExternalId, message);
                Thread.Sleep(500);
            });
        }

        public override bool Stop()
        {
            // Setting _Stopped under the lock makes a tracker that is still being constructed shut
            // itself down instead of being published.
            lock (_StartLock)
            {
                _Stopped = true;
                if (kl8 != null)
                {
                    kl8.StopKeepAlive();
                    kl8.notify -= kl8_notify;
                }

                if (ssc != null)
                {
                    ssc.StopKeepAlive();
                    ssc.notify -= ssc_notify;
                }
            }
            return base.Stop();
        }

        /// <summary>
        /// Only bot admins are served. Prefix commands read group ids from the message and add them
        /// with both flags on, or remove them. The exact-match commands add every joined group or
        /// clear the list. Any other text returns before the save, reply and cancel.
        /// </summary>
        void QQForm_ReceiveNormalIM(object sender, ReceiveNormalIMQQEventArgs e)
        {
            if (this.Config.AdminQQs.Contains(e.QQ))
            {
                if (e.Message.StartsWith(TallenorLanguage.GetLang("开启秒速领彩票")))
                {
                    e.Message.ToUintList().ForEach(c =>
                    {
                        // Ids already present are skipped, so existing flags are left unchanged.
                        if (_Config.Clusters.FirstOrDefault(t => t.ExternalId == c) == null)
                        {
                            _Config.Clusters.Add(new ClusterConfig { ExternalId = c, NewStatus = true, OldStatus = true });
                        }
                    });
                }
                else if (e.Message.StartsWith(TallenorLanguage.GetLang("关闭秒速领彩票")))
                {
                    var ids = e.Message.ToUintList();
                    _Config.Clusters.RemoveAll(t => ids.Contains(t.ExternalId));
                }
                else if (e.Message == TallenorLanguage.GetLang("开启全部秒速领彩票"))
                {
                    User.Clusters.ForEach(c =>
                    {
                        if (_Config.Clusters.FirstOrDefault(t => t.ExternalId == c.ExternalId) == null)
                        {
                            _Config.Clusters.Add(new ClusterConfig { ExternalId = c.ExternalId, NewStatus = true, OldStatus = true });
                        }
                    });
                }
                else if (e.Message == TallenorLanguage.GetLang("关闭全部秒速领彩票"))
                {
                    _Config.Clusters.Clear();
                }
                else
                {
                    return;
                }
                _Config.Save();
                this.SendMessage(e.QQ, TallenorLanguage.GetLang("操作成功"));
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A group with no entry gets one only when a bot admin sends one of the four toggle
        /// commands. After that, bot admins, the group creator and group admins can flip NewStatus
        /// or OldStatus. Each change is saved, confirmed in the group and cancelled for other
        /// handlers.
        /// </summary>
        void ShishicaiPlugin_ReceiveClusterIM(object sender, ReceiveClusterIMQQEventArgs e)
        {
            var config = _Config.Clusters.FirstOrDefault(t => t.ExternalId == e.Cluster.ExternalId);
            if (config == null)
            {
                if (this.Config.AdminQQs.Contains(e.ClusterMember.QQ))
                {
                    if (e.Message == TallenorLanguage.GetLang("开启狗子秒速开彩") || e.Message == TallenorLanguage.GetLang("关闭狗子秒速开彩") || e.Message == TallenorLanguage.GetLang("开启咚咚秒速开彩") || e.Message == TallenorLanguage.GetLang("关闭咚咚秒速开彩"))
                    {
                        config = new ClusterConfig { ExternalId = e.Cluster.ExternalId };
                        _Config.Clusters.Add(config);
                        _Config.Save();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            // A newly created entry was made by a bot admin, so it always passes this check.
            if (this.Config.AdminQQs.Contains(e.ClusterMember.QQ) ||
                e.Cluster.Creator == e.ClusterMember.QQ || e.ClusterMember.IsAdmin())
            {
                if (e.Message == TallenorLanguage.GetLang("开启狗子秒速开彩"))
                {
                    config.NewStatus = true;
                }
                else if (e.Message == TallenorLanguage.GetLang("关闭狗子秒速开彩"))
                {
                    config.NewStatus = false;
                }
                else if (e.Message == TallenorLanguage.GetLang("开启咚咚秒速开彩"))
                {
                    config.OldStatus = true;
                }
                else if (e.Message == TallenorLanguage.GetLang("关闭咚咚秒速开彩"))
                {
                    config.OldStatus = false;
                }
                else
                {
                    return;
                }
                _Config.Save();
                this.SendClusterMessage(e.Cluster, e.ClusterMember, TallenorLanguage.GetLang("操作成功"), null, true, true);
                e.Cancel = true;
            }
        }
    }
}

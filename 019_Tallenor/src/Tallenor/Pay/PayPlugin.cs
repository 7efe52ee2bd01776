/*
 * Polls each configured account on a timer for new trades and credits a QQ balance when a trade's
 * Info starts with a usable number. Every trade is stored and posted to the configured URL. All
 * four chat message kinds go through Handler, which lets the sender claim a stored, uncredited
 * trade by sending text that matches config.Renling. Start loads config, turns Users into concrete
 * subclasses, starts the timer and subscribes the handlers; Stop disposes the timer. The timer
 * pass and the handlers share config and its Users list, and _claimLock serialises claims.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Linq;
using System.Web;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Entities;

using TradeLogApp;
using Persistence;
using TradeSync;
using TradeFetch;

namespace Tallenor.Pay
{
    public class PayPlugin : Plugin
    {
        public PayPlugin()
        {
            this.PluginName = "腾讯财付通";
            this.Description = "可以通过插件与财付通接口进行自动核对流水号进行自动充值";
        }

        internal Config config = null;
        public override bool ShowForm()
        {
            // Loads config lazily, so the form can open before Start; Start later replaces this
            // instance.
            if (config == null) config = Tallenor.Framework.SDK.PluginConfig.Init<Config>();
            using (var form = new TradeLogForm(config)) form.ShowDialog();
            // A non-null _timer means the plugin is running, so the timer is rebuilt from the
            // current config.Time; a stopped plugin stays stopped.
            if (_timer != null) Start_Timer();
            return base.ShowForm();
        }

        public override bool Stop()
        {
            Stop_Timer();
            return base.Stop();
        }

        public override bool Start()
        {
            config = Tallenor.Framework.SDK.PluginConfig.Init<Config>();
            // Must run before Start_Timer, because the timer pass calls GetNewTrades on these
            // objects.
            ReBuildUsers();

            Start_Timer();
            OnLog("启动成功！");

            ReceiveClusterIM += new EventHandler<ReceiveClusterIMQQEventArgs>(PayPlugin_ReceiveClusterIM);
            ReceiveNormalIM += new EventHandler<ReceiveNormalIMQQEventArgs>(PayPlugin_ReceiveNormalIM);
            ReceiveTempIM += new EventHandler<ReceiveTempIMQQEventArgs>(PayPlugin_ReceiveTempIM);
            ReceiveSubjectIM += new EventHandler<ReceiveSubjectIMQQEventArgs>(PayPlugin_ReceiveSubjectIM);

            return base.Start();
        }

        /// <summary>
        /// Replaces each loaded entry with a subclass built from its cookie; entries of any other
        /// UserType stay as plain User. An entry is kept only when its UserName is non-blank after
        /// this, and the list is replaced as a whole.
        /// </summary>
        private void ReBuildUsers()
        {
            List<User> Users = new List<User>();
            config.Users.ForEach(u =>
            {
                switch (u.UserType)
                {
                    case "TenPay": u = new CookieTradeUser(u.Cookie); break;
                    case "TradeSource": u = new TradeSource(u.Cookie); break;
                }
                if (u != null && !string.IsNullOrWhiteSpace(u.UserName)) Users.Add(u);
            });
            config.Users = Users;
        }

        void PayPlugin_ReceiveSubjectIM(object sender, Tallenor.Framework.SDK.ReceiveSubjectIMQQEventArgs e)
        {
            string reply = Handler(e.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(reply))
            {
                SendSubjectMessage(e.ClusterId, reply);
                // Cancelling marks the message as handled; when Handler returns null, nothing is
                // sent and the message is left alone.
                e.Cancel = true;
            }
        }

        void PayPlugin_ReceiveTempIM(object sender, Tallenor.Framework.SDK.ReceiveTempIMQQEventArgs e)
        {
            string reply = Handler(e.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(reply))
            {
                SendTempMessage(e.ExternalId, e.QQ, reply);
                e.Cancel = true;
            }
        }

        void PayPlugin_ReceiveNormalIM(object sender, Tallenor.Framework.SDK.ReceiveNormalIMQQEventArgs e)
        {
            string reply = Handler(e.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(reply))
            {
                SendMessage(e.QQ, reply);
                e.Cancel = true;
            }
        }

        void PayPlugin_ReceiveClusterIM(object sender, Tallenor.Framework.SDK.ReceiveClusterIMQQEventArgs e)
        {
            string reply = Handler(e.ClusterMember.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(reply))
            {
                SendClusterMessage(e.Cluster, e.ClusterMember, reply, null, true, true);
                e.Cancel = true;
            }
        }

        private string Handler(uint qq, string message)
        {
            // Group 1 of the configured pattern must capture the trade number looked up below.
            Match m = Regex.Match(message, config.Renling);
            if (m.Success)
            {
                // The lookup, status check, credit and save form one check-then-act sequence. The
                // lock stops two senders from claiming the same trade at once.
                lock (_claimLock)
                {
                    Trade t = TradeRepository.FindTrade(m.Groups[1].Value);
                    if (t == null)
                        return Tallenor.Framework.SDK.TallenorLanguage.GetLang("流水号不存在");

                    // A trade is claimable only when PutStatus is blank or still the uncredited
                    // marker; any other text blocks a second claim.
                    if (!string.IsNullOrWhiteSpace(t.PutStatus) && t.PutStatus != "未入账")
                        return Framework.SDK.TallenorLanguage.GetLang("该流水号已被人领取过了");

                    // Adds the trade amount to this QQ's balance; the returned value is stored and
                    // reported as the remaining balance.
                    decimal left = Dapper.TallenorDb.UpdateQQPay(qq, t.Amount);
                    t.PutStatus = string.Format("{0}领取了，剩余Q币{1}，领取时间：{2}", qq, left, DateTime.Now);
                    TradeRepository.SaveTrade(t);
                    // RenlingReply receives the amount as {0} and the balance as {1}; an amount of
                    // 10 and a balance of 35 fill those slots with 10 and 35.
                    return string.Format(this.config.RenlingReply, t.Amount, left);
                }
            }

            // Null means the message was not a claim, so callers send no reply.
            return null;
        }

        /// <summary>
        /// 通知
        /// </summary>
        /// <param name="trade"></param>
        public void PutTrade(Trade trade)
        {
            if (string.IsNullOrWhiteSpace(this.config.Url) || config.Url.Length < 10 || !config.Url.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase) || string.IsNullOrWhiteSpace(config.Encode)) return;
            try
            {
                // An unknown encoding name throws here, and the catch below logs it.
                Encoding encode = Encoding.GetEncoding(config.Encode);
                var param = new List<string>();
                param.Add(string.Format("trade_no={0}", HttpUtility.UrlEncode(trade.TradeNo, encode)));
                param.Add(string.Format("info={0}", HttpUtility.UrlEncode(trade.Info, encode)));
                param.Add(string.Format("trade_time={0}", HttpUtility.UrlEncode(trade.TradeTime.ToString(), encode)));
                param.Add(string.Format("user_name={0}", HttpUtility.UrlEncode(trade.UserName, encode)));
                param.Add(string.Format("user_id={0}", HttpUtility.UrlEncode(trade.UserId, encode)));
                param.Add(string.Format("amount={0}", HttpUtility.UrlEncode(trade.Amount.ToString(), encode)));
                param.Add(string.Format("status={0}", HttpUtility.UrlEncode(trade.Status, encode)));
                param.Add(string.Format("put_status={0}", HttpUtility.UrlEncode(trade.PutStatus, encode)));

                ServicePointManager.DefaultConnectionLimit = 20;
                HttpWebRequest request = WebRequest.Create(config.Url) as HttpWebRequest;
                request.ContentType = "application/x-www-form-urlencoded; charset=" + encode.BodyName;
                request.Method = "POST";
                request.AllowAutoRedirect = false;// 不自动跳转

                //以post方式发送请求
                byte[] postdatabytes = System.Text.Encoding.ASCII.GetBytes(string.Join("&", param));
                // The body is already URL-encoded, so ASCII bytes carry it unchanged and their
                // count is the exact length.
                request.ContentLength = postdatabytes.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(postdatabytes, 0, postdatabytes.Length);
                    stream.Close();
                }
                // A non-success HTTP status makes GetResponse throw, which goes to the catch, so
                // PutStatus is then left unchanged.
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                StreamReader sr = new StreamReader(response.GetResponseStream(), encode);
                // The whole response body replaces PutStatus in memory only; this method does not
                // save the trade.
                trade.PutStatus = sr.ReadToEnd();

                request.Abort();
                if (sr != null) sr.Dispose();
                if (response != null) response.Close();
            }
            catch (Exception e)
            {
                OnLog("BeemPayPlugin-Error:{0},{1}", e.Message, e.StackTrace);
            }
        }

        private void Start_Timer()
        {
            Stop_Timer();
            // A due time of 0 runs the first pass at once; the period is config.Time in seconds,
            // so 30 gives 30000 ms. A value of 0 fires only once.
            _timer = new Timer(new TimerCallback(TimerCallback), null, 0, config.Time * 1000);
        }

        private void Stop_Timer()
        {
            if (_timer != null)
                _timer.Dispose();
            // Null is the stopped state that ShowForm checks.
            _timer = null;
        }

        private void TimerCallback(object o)
        {
            // One pass at a time: a pass slower than the period makes the next tick wait, so the
            // same trades are not handled twice at once.
            lock (_timerLock)
            {
                try
                {
                    config.Users.ForEach(user =>
                    {
                        List<Trade> trades = user.GetNewTrades();
                        // While an account reports errors, its trades are ignored for that pass.
                        if (user.ErrorCount > 0)
                        {
                            // The admin is alerted only on the 3rd, 10th, 50th and 200th failure,
                            // not on every tick.
                            if (new int[] { 3, 10, 50, 200 }.Contains(user.ErrorCount))
                            {
                                SendAdminQQMessage("Cookie已失效，请登录：{0}，失败次数{1}", user.UserName, user.ErrorCount);
                            }
                        }
                        else if (trades != null && trades.Count > 0)
                        {
                            System.Text.StringBuilder sb = new System.Text.StringBuilder();
                            trades.ForEach(t =>
                            {
                                //流水处理
                                List<uint> uids = Tallenor.Framework.Utils.Util.ToUintList(t.Info);
                                // The first number from Info, as ToUintList returns it, is used as
                                // the QQ to credit. Values of 10000 or less and uint.MaxValue are
                                // not credited, so the trade stays claimable.
                                if (uids != null && uids.Count > 0)
                                {
                                    uint uid = uids[0];
                                    if (uid > 10000 && uid < uint.MaxValue)
                                    {
                                        decimal left = Dapper.TallenorDb.UpdateQQPay(uid, t.Amount);
                                        t.PutStatus = string.Format("{0}领取了，剩余Q币{1}，领取时间：{2}", uid, left, DateTime.Now);
                                    }
                                }
                                // Not credited: stored as '未入账' (PutStatus is NOT NULL), so it can be claimed.
                                if (string.IsNullOrWhiteSpace(t.PutStatus)) t.PutStatus = "未入账";
                                // The trade is saved before PutTrade, so the response body written
                                // into PutStatus is not saved here, but it does appear in the
                                // admin summary.
                                TradeRepository.SaveTrade(t);
                                PutTrade(t);
                                if (config.PushAdmin)
                                    sb.AppendLine(string.Join(" ", new object[] { t.UserName, t.Amount, t.Info, t.PutStatus }));
                            });
                            // Sends one admin message per account for each pass that had new
                            // trades.
                            if (config.PushAdmin)
                                SendAdminQQMessage(sb.ToString().Trim());
                        }
                    });
                }
                catch (Exception e)
                {
                    // An exception ends the rest of this pass, including later accounts; the next
                    // tick tries again.
                    OnLog("BeemPayPlugin-Error:{0},{1}", e.Message, e.StackTrace);
                }
            }
        }

        private Timer _timer = null;

        /// <summary>
        /// Static, so claims are serialised across all plugin instances; the timer's own crediting
        /// does not take this lock.
        /// </summary>
        private static readonly object _claimLock = new object();

        private readonly object _timerLock = new object();
    }

    /// <summary>
    /// The base GetNewTrades returns null, which the timer pass treats as no new trades. Properties
    /// marked ScriptIgnore are skipped by JavaScriptSerializer, so only UserType and Cookie are
    /// written by it.
    /// </summary>
    public class User
    {
        /// <summary>
        /// 通过Cookie获取最新交易信息，用于传送
        /// </summary>
        /// <returns></returns>
        public virtual List<Trade> GetNewTrades()
        {
            return null;
        }

        public string UserType { get; set; }
        public string Cookie { get; set; }

        [System.Web.Script.Serialization.ScriptIgnore]
        public string UserName { get; set; }
        [System.Web.Script.Serialization.ScriptIgnore]
        public int ErrorCount { get; set; }
        [System.Web.Script.Serialization.ScriptIgnore]
        public int OKCount { get; set; }
        [System.Web.Script.Serialization.ScriptIgnore]
        public object Tag { get; set; }
    }
}

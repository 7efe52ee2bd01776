/*
 * Limits how often a sender's traffic gets through. Each OutputReplace event for a sender not
 * exempted is logged as a History entry. The sender's entries from the last five minutes and the
 * last minute are then counted against the config's thresholds: the plugin swaps the outgoing
 * message for a warning, or blacklists the sender and cancels the output. Incoming normal IMs from
 * admin accounts are handled as list commands that edit the blacklist or whitelist and save the
 * config. Start loads the config before attaching both handlers, and Stop detaches them.
 */
using Tallenor.Framework.SDK;
using System;
using System.Collections.Generic;
using System.Linq;
using Tallenor.Framework.Utils;
using Tallenor.Framework;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;

namespace Tallenor.BlackList
{
    /// <summary>
    /// The plugin only has a loaded config after Start, and both event handlers read it, so Start
    /// attaches them only after loading.
    /// </summary>
    public class BlackListPlugin : Plugin
    {
        /// <summary>
        /// One entry per counted output event. The count of a sender's entries is the only rate
        /// measure.
        /// </summary>
        public class History
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public History()
            {
            }

            public uint QQ { get; set; }
            public DateTime Time { get; set; }
        }

        BlackListConfig config;
        /// <summary>
        /// Kept only in memory. Each output call first removes entries older than five minutes, so
        /// the list holds at most the last five minutes of events.
        /// </summary>
        List<History> histories;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BlackListPlugin()
        {
            histories = new List<History>();
            PluginName = "反刷屏插件";
            Description = "1分钟超过 15 次警告 20 次加黑\n\n5分钟超过 40 次警告 45 次加黑";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Stop()
        {
            OutputReplace -= BlackListPlugin_OutputReplace;
            ReceiveNormalIM -= BlackListPlugin_ReceiveNormalIM;
            return base.Stop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Start()
        {
            // Loaded before the handlers subscribe, so neither handler runs while config is still
            // null.
            config = PluginConfig.FromFile<BlackListConfig>("");
            OutputReplace += BlackListPlugin_OutputReplace;
            ReceiveNormalIM += BlackListPlugin_ReceiveNormalIM;
            return base.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BlackListPlugin_ReceiveNormalIM(object sender, ReceiveNormalIMQQEventArgs e)
        {
            uint qq = e.QQ;
            string message = e.Message;
            string reply = receive(qq, message);
            // Non-admin messages and messages that match no command give null, so nothing is sent
            // back.
            if (!string.IsNullOrWhiteSpace(reply))
            {
                Reply(e, reply);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BlackListPlugin_OutputReplace(object sender, OutputReplaceEventArgs e)
        {
            // Events whose QQ is 10000 or less skip rate limiting entirely.
            if (e.QQ > 10000)
                output(e.QQ, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        string receive(uint Sender, string message)
        {
            // Commands are only honored for ids in the framework's admin list. Matching is exact
            // for the query commands and uses a start-of-message regex for the edit commands.
            if (Config.AdminQQs.Contains(Sender))
            {
                if (message.Equals("查黑名单"))
                {
                    return "请查看黑名单菜单";
                }
                else if (message.Equals("查黑名单"))
                {
                    if (config.BlackList.Count == 0)
                    {
                        return "当前黑名单无QQ";
                    }
                    return string.Join(",", config.BlackList);
                }
                else if (message.Equals("查白名单"))
                {
                    if (config.WhiteList.Count == 0)
                    {
                        return "当前白名单无QQ";
                    }
                    return string.Join(",", config.WhiteList);
                }
                else if (Regex.Match(message, "^加黑名单", RegexOptions.IgnoreCase).Success)
                {
                    // Util.ToUintList takes the ids out of the command text. Only ids not already
                    // present are added and counted, and the config is saved only when something
                    // changed.
                    var qqs = Util.ToUintList(message);
                    int count = 0;
                    qqs.ForEach(t =>
                    {
                        if (!config.BlackList.Contains(t))
                        {
                            config.BlackList.Add(t);
                            count++;
                        }
                    });
                    if (count > 0)
                        config.Save();
                    return string.Format("成功添加{0}个", count);

                }
                else if (Regex.Match(message, "^加白名单", RegexOptions.IgnoreCase).Success)
                {
                    var qqs = Util.ToUintList(message);
                    int count = 0;
                    qqs.ForEach(t =>
                    {
                        if (!config.WhiteList.Contains(t))
                        {
                            config.WhiteList.Add(t);
                            count++;
                        }
                    });
                    if (count > 0)
                        config.Save();
                    return string.Format("成功添加{0}个", count);
                }
                else if (Regex.Match(message, "^删黑名单", RegexOptions.IgnoreCase).Success)
                {
                    var qqs = Util.ToUintList(message);
                    // The id's history is cleared as well. Otherwise its old entries would still
                    // count, and its next message could blacklist it again at once.
                    this.histories.RemoveAll(t => qqs.Contains(t.QQ));
                    var count = config.BlackList.RemoveAll(t => qqs.Contains(t));
                    if (count > 0)
                        config.Save();
                    return string.Format("成功解除{0}个", count);
                }
                else if (Regex.Match(message, "^删白名单", RegexOptions.IgnoreCase).Success)
                {
                    var qqs = Util.ToUintList(message);
                    var count = config.WhiteList.RemoveAll(t => qqs.Contains(t));
                    if (count > 0)
                        config.Save();
                    return string.Format("成功解除{0}个", count);
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ShowForm()
        {
            using (var form = new FormConfig(config, "反刷屏插件")) form.ShowDialog();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void output(uint Sender, OutputReplaceEventArgs e)
        {
            try
            {
                // The bot's own account, admins and whitelisted ids are never counted or limited.
                if (Sender == User.QQ || Config.AdminQQs.Contains(Sender) || config.WhiteList.Contains(Sender))
                    return;

                if (config.BlackList.Contains(Sender))
                {
                    // Blacklisted senders are silenced by cancelling the output before any history
                    // is recorded.
                    e.Cancel = true;
                    return;
                }
                DateTime now = DateTime.Now;
                DateTime now1 = now.AddMinutes(-1);
                DateTime now5 = now.AddMinutes(-5);
                // Old entries are pruned before the new one is added, so count5 includes the
                // current event.
                histories.RemoveAll(t => t.Time < now5);
                histories.Add(new History()
                {
                    QQ = Sender,
                    Time = now,
                });
                // Example with the defaults: the sender's 45th entry within five minutes reaches
                // Black5, so the sender is blacklisted, the config is saved and the output is
                // cancelled. The 40th to 44th entries only change the message to Warn5.
                var count5 = histories.Count(t => t.QQ == Sender);
                // The five-minute blacklist check runs before the one-minute checks, so it can end
                // the method early.
                if (config.Black5 > 0)
                {
                    if (count5 >= config.Black5)
                    {
                        config.BlackList.Add(Sender);
                        config.Save();
                        e.Cancel = true;
                        return;
                    }
                }
                if (config.Count5 > 0)
                {
                    if (count5 >= config.Count5)
                    {
                        e.Message = config.Warn5;
                    }
                }
                // Only entries newer than one minute count here. Warn1 is assigned after Warn5, so
                // it wins when both counts are reached.
                var count = histories.Count(t => t.QQ == Sender && t.Time > now1);
                if (config.Black1 > 0)
                {
                    if (count >= config.Black1)
                    {
                        config.BlackList.Add(Sender);
                        config.Save();
                        e.Cancel = true;
                        return;
                    }
                }
                if (config.Count1 > 0)
                {
                    if (count >= config.Count1)
                    {
                        e.Message = config.Warn1;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception is logged, and the event is left unchanged apart from steps
                // already taken.
                OnLog("", ex.Message, ex.StackTrace);
            }
        }
    }
}

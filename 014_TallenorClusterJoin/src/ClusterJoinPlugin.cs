/*
 * Forwards incoming group and private QQ messages according to the rules in the loaded
 * configuration. Start loads the rules and attaches two handlers. Each handler picks the matching
 * rules, strips the media segments a rule turns off, fills the rule's template, and sends the
 * result to target groups and friends. A value of 1 in a target list broadcasts to all groups or
 * friends of the logged-in user. ShowForm passes the same config object the handlers read to the
 * rule list window.
 */
using System;
using System.Linq;
using Tallenor.Framework.SDK;
using Tallenor.ClusterJoin;
using System.Windows.Forms;
using Tallenor.Framework.Entities;

using Tallenor;
using System.Text.RegularExpressions;
using System.Drawing;
using ClusterJoinUi;

namespace Tallenor.ClusterJoin
{
    /// <summary>
    /// 消息转发的插件
    /// </summary>
    public class ClusterJoinPlugin : Plugin
    {
        public ClusterJoinPlugin()
        {
            PluginName = "加群转发器";
            Description = "将其它群的加群消息转发到本群";

        }

        /// <summary>
        /// Null until Start runs; both handlers read it on every message.
        /// </summary>
        ClusterJoinConfig Config;

        /// <summary>
        /// 打开属性
        /// </summary>
        /// <returns></returns>
        public override bool ShowForm()
        {
            ClusterJoinListForm frm = new ClusterJoinListForm(Config);
            frm.ShowDialog();
            return base.ShowForm();
        }

        /// <summary>
        /// 启动插件
        /// </summary>
        /// <returns></returns>
        public override bool Start()
        {
            // Rules are loaded before the handlers are attached, so no handler runs with Config
            // unset.
            Config = PluginConfig.FromFile<ClusterJoinConfig>();

            this.ReceiveClusterIM += new EventHandler<ReceiveClusterIMQQEventArgs>(ClusterJoinPlugin_ReceiveClusterIM);
            this.ReceiveNormalIM += new EventHandler<ReceiveNormalIMQQEventArgs>(ClusterJoinPlugin_ReceiveNormalIM);

            return base.Start();
        }

        /// <summary>
        /// An invalid pattern makes Regex throw ArgumentException; returning false makes that rule
        /// skip the message instead of aborting the handler.
        /// </summary>
        private static bool PatternMatches(string message, string pattern)
        {
            try { return Regex.IsMatch(message, pattern); }
            catch (ArgumentException) { return false; }
        }

        void ClusterJoinPlugin_ReceiveClusterIM(object sender, ReceiveClusterIMQQEventArgs e)
        {
            // A group message matches when ExternalId1 holds 1 or this group, QQ1 is empty or
            // holds the sender (1 is not a wildcard here), and the pattern is blank or matches the
            // raw message.
            var joins = Config.ClusterJoins.Where(c => (c.ExternalId1.Contains(1) || c.ExternalId1.Contains(e.Cluster.ExternalId)) 
                && (c.QQ1.Count == 0 || c.QQ1.Contains(e.ClusterMember.QQ)) 
                && (string.IsNullOrWhiteSpace(c.Pattern) || PatternMatches(e.Message,c.Pattern))).ToList();
            // Matches segments of the form [pic=text,digits,digits], ignoring case.
            var regImage = new Regex(@"\[pic=(.*?),([0-9]{1,}),([0-9]{1,})\]", RegexOptions.IgnoreCase);
            var regAudio = new Regex(@"\[audio=(.*?),(.*?),([0-9]{1,}),([0-9]{1,})\]", RegexOptions.IgnoreCase);
            // The lookarounds leave the start and end markers in place and remove only the text
            // between them.
            var regXML = new Regex(@"(?<=\[xml_tag=#StartXml#).+(?=\#EndXml#\])", RegexOptions.IgnoreCase);
            joins.ForEach(join =>
            {
                // Each rule strips from the original message, so one rule's switches do not affect
                // another rule's output.
                var msg = e.Message;

                if (!join.Image) {
                   msg = regImage.Replace(msg, "");
                }
                if (!join.Audio) {
                    msg = regAudio.Replace(msg, "");
                }
                if (!join.XML) {
                    msg = regXML.Replace(msg, "");
                }

                // If stripping left only whitespace, this rule sends nothing.
                if (!string.IsNullOrWhiteSpace(msg)) {
                    // The message text is substituted last, so placeholders typed inside it stay
                    // literal.
                    msg = join.Format.Replace("[原群名]", e.Cluster.Name).Replace("[原群号]", e.Cluster.ExternalId.ToString()).Replace("[QQ]", e.ClusterMember.QQ.ToString())
               .Replace("[名片或昵称]", e.ClusterMember.CardOrName).Replace("[名片]", e.ClusterMember.Card).Replace("[昵称]", e.ClusterMember.Nick).Replace("[消息内容]", msg);
                    if (join.ExternalId2.Contains(1))
                    {
                        // The broadcast skips the source group, so the message does not echo back
                        // to it.
                        User.Clusters.Where(t => t.ExternalId != e.Cluster.ExternalId).ToList().ForEach(c1 =>
                        {
                            SendClusterMessage(c1.ExternalId, msg);
                        });

                    }
                    else
                    {
                        join.ExternalId2.ForEach(c2 =>
                        {
                            SendClusterMessage(c2, msg);
                        });

                    }
                    if (join.QQ2.Contains(1))
                    {
                        // The friend broadcast excludes the logged-in account itself.
                        User.Friends.Where(t => t.QQ != User.QQ).ToList().ForEach(q => { SendMessage(q.QQ, msg); });

                    }
                    else
                    {
                        join.QQ2.ForEach(q => { SendMessage(q, msg); });
                    }
                }
            });
        }

        void ClusterJoinPlugin_ReceiveNormalIM(object sender, ReceiveNormalIMQQEventArgs e)
        {
            // Private messages only use rules with no source groups; here QQ1 must hold 1 or the
            // sender.
            var joins = Config.ClusterJoins.Where(c => c.ExternalId1.Count == 0 && (c.QQ1.Contains(1) || c.QQ1.Contains(e.QQ)) && (string.IsNullOrWhiteSpace(c.Pattern) || PatternMatches(e.Message, c.Pattern))).ToList();


            var regImage = new Regex(@"\[pic=(.*?),([0-9]{1,}),([0-9]{1,})\]", RegexOptions.IgnoreCase);
            var regAudio = new Regex(@"\[audio=(.*?),(.*?),([0-9]{1,}),([0-9]{1,})\]", RegexOptions.IgnoreCase);
            var regXML = new Regex(@"(?<=\[xml_tag=#StartXml#).+(?=\#EndXml#\])", RegexOptions.IgnoreCase);
            joins.ForEach(join =>
            {
                var msg = e.Message;

                if (!join.Image)
                {
                    msg = regImage.Replace(msg, "");
                }
                if (!join.Audio)
                {
                    msg = regAudio.Replace(msg, "");
                }
                if (!join.XML)
                {
                    msg = regXML.Replace(msg, "");
                }

                if (!string.IsNullOrWhiteSpace(msg))
                {
                    // A sender missing from the friend list gets a placeholder friend with a fixed
                    // nickname, so the template can still be filled.
                    var f = User.Friends.FirstOrDefault(t => t.QQ == e.QQ);
                    if (f == null)
                    {
                        f = new Friend() { QQ = e.QQ, NickName = "陌生人" };
                    }
                    // Only the QQ, nickname and message placeholders are filled; the group and
                    // card placeholders remain as literal text.
                    msg = join.Format.Replace("[QQ]", e.QQ.ToString())
               .Replace("[昵称]", f.NickName).Replace("[消息内容]", msg);
                    if (join.ExternalId2.Contains(1))
                    {
                        // There is no source group to skip here, so every group receives the
                        // message.
                        User.Clusters.ForEach(c1 =>
                        {
                            SendClusterMessage(c1.ExternalId, msg);
                        });

                    }
                    else
                    {
                        join.ExternalId2.ForEach(c2 =>
                        {
                            SendClusterMessage(c2, msg);
                        });

                    }
                    if (join.QQ2.Contains(1))
                    {
                        // Excludes both the logged-in account and the sender.
                        User.Friends.Where(t => t.QQ != User.QQ && t.QQ != e.QQ).ToList().ForEach(q => { SendMessage(q.QQ, msg); });

                    }
                    else
                    {
                        join.QQ2.ForEach(q => { SendMessage(q, msg); });
                    }
                }
            });
        }
    }
}

/*
 * Answers chat messages that match a trigger word or pattern by fetching a page from a remote
 * query service and sending the result back. Start loads the config and subscribes both handlers,
 * Stop unsubscribes them, and ShowForm edits the same config object, so Start must run before
 * ShowForm. Both handlers share BuildReply and cancel the event only when it returned a non-blank
 * reply. For group messages a background task also sends a second message after a delay.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;

namespace Tallenor.ChaIP
{
    public class ChaIPPlugin : Plugin
    {
        /// <summary>
        /// Set in Start and null until then, so BuildReply and ShowForm rely on Start having run
        /// first.
        /// </summary>
        private ChaIPConfig chaIPConfig;

        public ChaIPPlugin()
        {
            PluginName = "ChaIP";
            Description = "Translate with ChaIP Server ChaIP点查IP";
        }

        public override bool Start()
        {
            chaIPConfig = PluginConfig.Init<ChaIPConfig>("");
            ReceiveClusterIM += OnReceiveClusterIM;
            ReceiveNormalIM += OnReceiveNormalIM;
            return base.Start();
        }

        public override bool Stop()
        {
            ReceiveClusterIM -= OnReceiveClusterIM;
            ReceiveNormalIM -= OnReceiveNormalIM;
            return base.Stop();
        }

        public override bool ShowForm()
        {
            FormConfig d = new FormConfig(chaIPConfig, "点查IP插件");
            d.ShowDialog();
            return base.ShowForm();
        }

        private void OnReceiveNormalIM(object sender, ReceiveNormalIMQQEventArgs e)
        {
            string reply = BuildReply(e.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(reply))
            {
                SendMessage(e.QQ, reply, null, false);
                e.Cancel = true;
            }
        }

        private void OnReceiveClusterIM(object sender, ReceiveClusterIMQQEventArgs e)
        {
            string reply = BuildReply(e.ClusterMember.QQ, e.Message, e.Cluster.ExternalId);
            if (!string.IsNullOrWhiteSpace(reply))
            {
                SendClusterMessage(e.Cluster, e.ClusterMember, reply, null, true, true);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Returns null when neither the trigger word nor the pattern matches, which makes the
        /// handlers pass the message on. A clusterId of 0 marks a private message and skips the
        /// delayed follow-up.
        /// </summary>
        private string BuildReply(uint senderQQ, string message, uint clusterId = 0)
        {
            var Name = TallenorLanguage.GetLang("ChaIP");
            // Both sides are upper-cased, so the comparison ignores case.
            if (message.ToUpper() == Name.ToUpper())
            {
                // Keeps Groups[1], which for a repeated group holds only its last capture. If the
                // page does not match, the value is an empty string and the template is filled
                // with nothing.
                string ipInfo = Regex.Match(
                                Encoding.UTF8.GetString(new HttpWebClient().DownloadData(string.Format(
                                                            "https://ipquery.example/query.aspx?q={0}&g={1}&k={2}",
                                                            User.QQ, clusterId,
                                                            senderQQ))),
                                "<div class=\"conWrapper\">(\\s*<div.*?</div>\\s*)+</div>\\s*<!-- End Left part -->").
                                Groups[1].Value;
                if (clusterId > 0)
                {
                    // The state is packed as clusterId|sender|ipInfo and split by position in
                    // SendDelayedReply, so this order must stay. Any '|' inside ipInfo cuts the third
                    // field short.
                    Task.Factory.StartNew(
                        new Action<object>(SendDelayedReply),
                        string.Format(@"{0}|{1}|{2}", clusterId, senderQQ,
                                      ipInfo));
                }
                // The template must keep {0}, and any other unescaped brace in it makes
                // string.Format throw.
                return string.Format(chaIPConfig.XML, ipInfo);
            }

            else
            {
                // The pattern comes from the language table. Its named group ip becomes the query,
                // and the whole response body is returned as the reply.
                Match match = Regex.Match(message, TallenorLanguage.GetLang("w2x7IP D(:blank:)*(?<ip>.*)"));
                if (match.Success)
                    return Encoding.UTF8.GetString(new HttpWebClient().DownloadData(string.Format(
                                                            "https://ipquery.example/query.aspx?q={0}",
                                                            match.Groups["ip"].Value)));
            }
            return null;
        }

        private void SendDelayedReply(object state)
        {
            var fields = state.ToString().Split('|');
            // This runs on a task-pool thread, so the 15-second sleep holds that thread instead of
            // the message handler.
            Thread.Sleep(15000);
            string followUp = Encoding.UTF8.GetString(new HttpWebClient().DownloadData(
                                                    string.Format(
                                                        "https://ipquery.example/query.aspx?q={0}",
                                                        Uri.EscapeDataString(fields[2]))));
            // The follow-up is sent to the group by its id alone and is not addressed to the
            // original sender.
            SendClusterMessage(uint.Parse(fields[0]), followUp, null);
        }
    }
}

using System;
using System.Collections.Generic;
using Tallenor.Framework.SDK;
using System.Windows.Forms;
using Tallenor.Framework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Tallenor.Card
{
    public class CardPlugin : Plugin
    {
        public CardConfig config;

        public CardPlugin()
        {
            PluginName = "卡密销售";
            Description = "[说明]\r\n\r\n[命令]\r\n机器人自动判断";
        }

        public override bool ShowForm()
        {
            // Entries are shown without the outer line breaks while editing, then wrapped again
            // so GetCard's lookup still finds the first and last entry.
            lock (this)
            {
                config.Card = config.Card.Trim();
                using (var form = new FormConfig(config, "说明")) form.ShowDialog();
                config.Card = "\n" + config.Card.Trim() + "\n";
            }
            return base.ShowForm();
        }

        public override bool Start()
        {
            config = PluginConfig.Init<CardConfig>("");
            // Wrapping both ends means every entry (one a line) starts with "\nname----" and ends
            // before a line break; GetCard relies on both.
            config.Card = "\n" + config.Card.Trim() + "\n";


            ReceiveClusterIM += new EventHandler<ReceiveClusterIMQQEventArgs>(CardPlugin_ReceiveClusterIM);
            ReceiveNormalIM += new EventHandler<ReceiveNormalIMQQEventArgs>(CardPlugin_ReceiveNormalIM);
            return base.Start();

        }

        /// <summary>
        /// extId 0 marks a private chat, so the code itself is returned as the reply.
        /// </summary>
        void CardPlugin_ReceiveNormalIM(object o, ReceiveNormalIMQQEventArgs t)
        {
            string res = GetCard(0, t.QQ, t.Message);
            if (!string.IsNullOrWhiteSpace(res))
            {
                Reply(t, res);
            }
        }

        string GetCard(uint extId, uint qq, string msg)
        {
            // The name must match a whole entry name: "邀请" does not match "邀请码----". With
            // duplicate names, the first entry is sold.
            var start = config.Card.IndexOf("\n" + msg + "----");
            if (start >= 0)
            {
                // Starting at start + 1 skips this entry's own leading marker, so the match ends at
                // the next one.
                var end = config.Card.IndexOf("\n", start + 1);
                if (end > start)
                {
                    var fields = config.Card.Substring(start, end - start).Split(new string[] { "----" }, StringSplitOptions.RemoveEmptyEntries);
                    // fields[0] is "\nname". Parse throws if the price text is not a number.
                    decimal price = decimal.Parse(fields[1]);
                    string card = fields[2].Trim().Replace("[换行]", "\r\n");

                    var pay = Dapper.TallenorDb.GetQQPay(qq);
                    if (pay.Money >= price)
                    {
                        // Charge, cut the entry and save before sending, so the same code is never
                        // sold twice. The cut keeps the next entry's leading marker.
                        Dapper.TallenorDb.UpdateQQPay(qq, -price);
                        config.Card = config.Card.Remove(start, end - start);
                        config.Save();
                        if (config.Mail)
                        {
                            SendMail(qq + "@qq.com", card, card);
                        }
                        // In a group the code goes privately, and the group sees only config.OK.
                        if (extId > 0)
                        {
                            SendTempMessage(extId, qq, card);
                            card = config.OK;

                        }
                        return card;
                    }
                    else
                    {
                        return string.Format(config.余额不足, price);
                    }
                }
            }
            // Null when no item matches, so the handlers send nothing.
            return null;
        }

        void CardPlugin_ReceiveClusterIM(object o, ReceiveClusterIMQQEventArgs t)
        {
            string res = GetCard(t.Cluster.ExternalId, t.ClusterMember.QQ, t.Message);
            if (!string.IsNullOrWhiteSpace(res))
            {
                Reply(t, res);
            }
        }
    }
}

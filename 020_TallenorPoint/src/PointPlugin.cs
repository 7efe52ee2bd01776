/*
 * Runs a points-and-balance bot on top of the framework plugin. Start loads PointConfig and
 * subscribes to pay, group-message and private-message events. Payments add to a QQ's money
 * balance through TallenorDb, and both message handlers pass the group id, sender and text to
 * Ordery, which returns a reply or null. Ordery tries admin commands first, then ignores groups
 * not enabled in ExternalIds, then tries the balance, points, buy, convert, transfer and
 * cross-group transfer commands in that order, returning on the first one that produces a reply.
 * Balances and credits live in TallenorDb; the plugin itself holds only config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tallenor.Framework.SDK;
using System.Windows.Forms;
using Tallenor.Framework.Utils;
using Dapper;
using System.Text.RegularExpressions;

namespace Tallenor.Point
{
    public class PointPlugin : Tallenor.Framework.SDK.Plugin
    {

        /// <summary>
        /// Stays null until Start loads it, and every handler reads it, so Start has to run before
        /// any event arrives.
        /// </summary>
        public PointConfig config = null;

        public PointPlugin()
        {
            this.PluginName = "积分管理";
            this.Description = "积分管理";
        }

        public override bool ShowForm()
        {
            using (var form = new Tallenor.Framework.FormConfig(this.config, this.PluginName)) form.ShowDialog();

            return base.ShowForm();
        }

        public override bool Start()
        {
            // Loaded before the handlers are attached, because each handler dereferences config.
            this.config = PluginConfig.Init<PointConfig>("");

            this.QQPayEvent += new EventHandler<QQPayEventArgs>(PointPlugin_QQPayEvent);

            this.ReceiveClusterIM += new EventHandler<ReceiveClusterIMQQEventArgs>(PointPlugin_ReceiveClusterIM);
            this.ReceiveNormalIM += new EventHandler<ReceiveNormalIMQQEventArgs>(PointPlugin_ReceiveNormalIM);

            return base.Start();
        }

        void PointPlugin_QQPayEvent(object sender, QQPayEventArgs e)
        {
            if (this.config.QQPayAdmin)
                this.SendAdminQQMessage(string.Join(" ", e.QQ, e.Fee, e.Intro, e.Id));

            // The payment note can name the account to credit: if Intro parses as a uint, that QQ
            // gets the money, otherwise the payer does. For example, Intro "12345" credits 12345
            // even when e.QQ paid.
            uint qq = 0;
            if (!uint.TryParse(e.Intro, out qq))
                qq = e.QQ;

            // UpdateQQPay returns the balance after adding Fee, which fills {1} of the reply while
            // Fee fills {0}.
            var money = Dapper.TallenorDb.UpdateQQPay(qq, e.Fee);

            if (!string.IsNullOrWhiteSpace(this.config.QQPayReply))
            {
                this.SendMessage(e.QQ, string.Format(this.config.QQPayReply, e.Fee, money));
                // Cancel is set only when a reply is configured and sent.
                e.Cancel = true;
            }
        }

        void PointPlugin_ReceiveNormalIM(object sender, ReceiveNormalIMQQEventArgs e)
        {
            // Private chats pass group id 0, so the ExternalIds check and the per-group credits
            // use 0 here.
            var reply = this.Ordery(0, e.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(reply))
            {
                this.Reply(e, reply);
                return;
            }
        }

        void PointPlugin_ReceiveClusterIM(object sender, ReceiveClusterIMQQEventArgs e)
        {
            // Group chats key everything by the cluster's ExternalId and the speaking member's QQ.
            var reply = this.Ordery(e.Cluster.ExternalId, e.ClusterMember.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(reply))
            {
                this.Reply(e, reply);
                return;
            }
        }

        /// <summary>
        /// Returns the reply text for one message, or null when no command applies, reading and
        /// writing balances and per-group credits through TallenorDb.
        /// </summary>
        private string Ordery(uint groupId, uint qq, string message)
        {
            #region 管理员操作
            // Only QQs in the framework's AdminQQs reach these commands; a non-matching admin
            // message falls through to the user commands below.
            if (base.Config.AdminQQs.Contains(qq))
            {
                // Default pattern takes a target QQ and an amount, both plain digits, so the
                // amount is never negative; parse failures are not caught here.
                var match = Regex.Match(message, TallenorLanguage.GetLang("^支付宝\\s+(\\d+)\\s+(\\d+)$"), RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    var money = Dapper.TallenorDb.UpdateQQPay(uint.Parse(match.Groups[1].Value), long.Parse(match.Groups[2].Value));
                    return string.Format(TallenorLanguage.GetLang("操作成功，现有余额￥{0}。"), money);
                }

                match = Regex.Match(message, TallenorLanguage.GetLang("^查余额\\s+(\\d+)$"), RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    var pay = Dapper.TallenorDb.GetQQPay(uint.Parse(match.Groups[1].Value));
                    return string.Format(TallenorLanguage.GetLang("查询成功，现有余额￥{0}。"), pay.Money);
                }

                // Enables groups: when ToUintList returns nothing, the current group is added (0
                // from a private chat), duplicates are skipped, and the config is saved.
                if (message.StartsWith(TallenorLanguage.GetLang("积分 增加")))
                {
                    var at = Util.ToUintList(message);
                    if (at.Count == 0)
                        at.Add(groupId);
                    at.ForEach(o => { if (!this.config.ExternalIds.Contains(o)) this.config.ExternalIds.Add(o); });
                    this.config.Save();
                    return TallenorLanguage.GetLang("操作成功。");
                }

                // Disables the listed groups, or the current one when none are given, then saves.
                if (message.StartsWith(TallenorLanguage.GetLang("积分 删除")))
                {
                    var at = Util.ToUintList(message);
                    if (at.Count == 0)
                        at.Add(groupId);
                    at.ForEach(o => this.config.ExternalIds.Remove(o));
                    this.config.Save();
                    return TallenorLanguage.GetLang("操作成功。");
                }
            }
            #endregion

            // An id of 1 in ExternalIds enables every group and private chat; otherwise the
            // current group must be listed.
            if (!this.config.ExternalIds.Contains(1) && !this.config.ExternalIds.Contains(groupId))
                return null;

            // Exact text match; the [余额] placeholder becomes the sender's money balance.
            if (!string.IsNullOrWhiteSpace(this.config.GetMoneyCmd) && this.config.GetMoneyCmd == message)
                return this.config.GetMoneyReply.Replace("[余额]", Dapper.TallenorDb.GetQQPay(qq).Money.ToString());

            if (!string.IsNullOrWhiteSpace(this.config.GetPointCmd) && this.config.GetPointCmd == message)
            {
                var reply = this.config.GetPointReply;
                var extcred = Dapper.TallenorDb.GetExtcredits(groupId, qq);
                // Placeholders [积分0] through [积分9] are filled from the sender's ten credit slots
                // in this group.
                for (int i = 0; i < 10; i++)
                    reply = reply.Replace("[积分" + i + "]", extcred.Get(i).ToString());
                return reply;
            }

            if (!string.IsNullOrWhiteSpace(this.config.PayPointCmd))
            {
                var match = Regex.Match(message, this.config.PayPointCmd);
                if (match.Success)
                {
                    // Group 1 is the amount, group 2 the unit, group 3 the credit type name.
                    var cetype = match.Groups[3].Value;
                    var cee = base.Config.ExtcreditsType.IndexOf(cetype);
                    // The type's index must be valid in both ExtcreditsType and Money2Point.
                    if (cee < 0 || cee >= this.config.Money2Point.Count())
                        return TallenorLanguage.GetLang("操作失败，参数错误。");

                    decimal money = 0;
                    long point = 0;

                    // With Money2Point[cee] = 100, "5元" gives money 5 and point 500, while a plain
                    // "250" gives point 250 and money 2.5.
                    if (match.Groups[2].Value == "元")
                    {
                        money = decimal.Parse(match.Groups[1].Value);
                        point = (long)(money * this.config.Money2Point[cee]);
                    }
                    else
                    {
                        point = long.Parse(match.Groups[1].Value);
                        money = (decimal)(point * 1d / this.config.Money2Point[cee]);
                    }

                    // Amounts that round down to zero are rejected; for example 0.001元 at rate 100
                    // gives point 0.
                    if (money > 0 && point > 0)
                    {
                        var currMoney = Dapper.TallenorDb.GetQQPay(qq).Money;

                        if (currMoney >= money)
                        {
                            // Money is debited before credits are added; the reply gets money,
                            // point, type name, new money and new point as {0} to {4}.
                            var newMoney = Dapper.TallenorDb.UpdateQQPay(qq, -1 * money);
                            var newPoint = Dapper.TallenorDb.UpdateExtcredits(groupId, qq, cee, point);
                            return string.Format(this.config.PayPointReply, money, point, cetype, newMoney, newPoint);
                        }
                        else
                        {
                            return string.Format(TallenorLanguage.GetLang("操作失败，现有余额￥{0}。"), currMoney);
                        }
                    }

                    return TallenorLanguage.GetLang("操作失败，参数错误。");
                }
            }

            if (!string.IsNullOrWhiteSpace(this.config.ConvertCmd))
            {
                var match = Regex.Match(message, this.config.ConvertCmd);
                if (match.Success)
                {
                    // Uses the named groups fromCetype, toCetype and num.
                    var fromCetype = base.Config.ExtcreditsType.IndexOf(match.Groups["fromCetype"].Value);
                    var toCetype = base.Config.ExtcreditsType.IndexOf(match.Groups["toCetype"].Value);
                    // Equal indices, including both names unknown (-1), skip this command and fall
                    // through to the transfer commands.
                    if (toCetype != fromCetype)
                    {
                        var num = long.Parse(match.Groups["num"].Value);

                        var extcred = Dapper.TallenorDb.GetExtcredits(groupId, qq);

                        // The toCetype slot is checked here because it is the one debited below,
                        // while fromCetype receives the converted amount.
                        if (extcred.Get(toCetype) >= num && num > 0)
                        {
                            // With num 10 and ConvertFee 0.05, the fee truncates to 0 and is
                            // raised to 1, so a nonzero fee always costs at least one point.
                            var fee = (long)(num * this.config.ConvertFee);

                            if (this.config.ConvertFee > 0 && fee == 0) fee = 1;

                            // With Money2Point[from] = 10 and Money2Point[to] = 100, rate is 0.1,
                            // so 100 points with fee 5 credit (long)(95 × 0.1) = 9.
                            var rate = this.config.Money2Point[fromCetype] * 1d / this.config.Money2Point[toCetype];

                            var credited = (long)((num - fee) * rate);

                            Dapper.TallenorDb.UpdateExtcredits(groupId, qq, toCetype, -1 * num, fromCetype, credited);

                            // The balances in the reply are worked out from the snapshot read
                            // before the update, not read back from the database.
                            return string.Format(this.config.ConvertReply, 
                                num, match.Groups["toCetype"].Value, credited, match.Groups[TallenorLanguage.GetLang("fromCetype")].Value
                                , extcred.Get(toCetype) - num, extcred.Get(fromCetype) + credited, fee);
                        }
                        else
                        {
                            return TallenorLanguage.GetLang("操作失败，余额不足。");
                        }
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(this.config.TransferCmd))
            {
                var match = Regex.Match(message, this.config.TransferCmd);
                if (match.Success)
                {
                    var cee = base.Config.ExtcreditsType.IndexOf(match.Groups["cee"].Value);
                    // The type index must be valid for TransferFee as well as ExtcreditsType.
                    if (cee < 0 || cee >= this.config.TransferFee.Count())
                        return TallenorLanguage.GetLang("操作失败，参数错误。");

                    var toQq = uint.Parse(match.Groups["qq"].Value);

                    var num = long.Parse(match.Groups["num"].Value);

                    var extcred = Dapper.TallenorDb.GetExtcredits(groupId, qq);

                    if (extcred.Get(cee) >= num && num > 0)
                    {
                        // Same minimum-fee rule as conversion: the sender pays num and the
                        // receiver in the same group gets num minus fee.
                        var fee = (long)(num * this.config.TransferFee[cee]);
                        if (fee == 0 && this.config.TransferFee[cee] != 0)
                            fee = 1;

                        var received = num - fee;

                        // UpdateExtcredits returns the balance after the change, used in the reply
                        // for both sides.
                        var currMoney = Dapper.TallenorDb.UpdateExtcredits(groupId, qq, cee, -1 * num);

                        var toMoney = Dapper.TallenorDb.UpdateExtcredits(groupId, toQq, cee, received);

                        return string.Format(this.config.TransferReply,
                            num, match.Groups["cee"].Value, fee, currMoney, toQq, received, toMoney, toQq);
                    }
                    else
                    {
                        return TallenorLanguage.GetLang("操作失败，余额不足。");

                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(this.config.QunTransferCmd))
            {
                var match = Regex.Match(message, this.config.QunTransferCmd);
                if (match.Success)
                {
                    // The target group comes from named group g, so credits can move to a QQ in
                    // another group.
                    var cee = base.Config.ExtcreditsType.IndexOf(match.Groups["cee"].Value);

                    var toGroupId = uint.Parse(match.Groups["g"].Value);
                    var toQq = uint.Parse(match.Groups["qq"].Value);

                    var num = long.Parse(match.Groups["num"].Value);

                    var extcred = Dapper.TallenorDb.GetExtcredits(groupId, qq);

                    if (extcred.Get(cee) >= num && num > 0)
                    {
                        // The fee rate comes from QunTransferFee for this credit type, with the
                        // same one-point minimum.
                        var fee = (long)(num * this.config.QunTransferFee[cee]);
                        if (fee == 0 && this.config.QunTransferFee[cee] != 0)
                            fee = 1;

                        var received = num - fee;

                        var currMoney = Dapper.TallenorDb.UpdateExtcredits(groupId, qq, cee, -1 * num);

                        var toMoney = Dapper.TallenorDb.UpdateExtcredits(toGroupId, toQq, cee, received);

                        return string.Format(this.config.QunTransferReply, 
                            num, match.Groups["cee"].Value, fee, currMoney, toGroupId, toQq, received, toMoney);
                    }
                    else
                    {
                        return TallenorLanguage.GetLang("操作失败，余额不足。");

                    }
                }
            }

            // No admin or user command matched.
            return null;
        }
    }
}

/*
 * Runs time-limited paid service for group chats, with one ClusterTime record per group in
 * config.Clusters holding its expiry, paid member size, admin, group name and note. Start loads
 * config and subscribes the handlers. Most group-event handlers look up the group's record through
 * 获取群信息Id. When the record is missing or expired, they set e.Cancel and, if config.Exit is on,
 * call ExitCluster. Private and group messages go through OnMessage, which parses admin commands
 * and a command that charges the sender's Money and adds a month. KeepAlive re-checks joined
 * groups, prorates time after a size upgrade, sends expiry reminders and saves config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.Text.RegularExpressions;
using Tallenor.Framework.Entities;

namespace Tallenor.QunTime
{
    /// <summary>
    /// 群收费期限管理
    /// </summary>
    public class QunTimePlugin : Plugin
    {
        /// <summary>
        /// 配置文件
        /// </summary>
        public Config config;
        /// <summary>
        /// 构造函数
        /// </summary>
        public QunTimePlugin()
        {
            PluginName = "群收费\\时间";
            Description = "管理员设置群\\收费管理";
        }
        /// <summary>
        /// 显示窗口函数
        /// </summary>
        public override bool ShowForm()
        {
            // ShowDialog blocks until the form closes, so base.ShowForm runs only afterwards. The
            // form gets the current config reference, which Start assigns.
            FormMain frm = new FormMain(this, config);
            frm.ShowDialog();
            return base.ShowForm();
        }
        /// <summary>
        /// 插件开启时
        /// </summary>
        public override bool Start()
        {
            // config must be loaded before the handlers are attached, because every handler below
            // reads config.Exit, config.Clusters or other settings.
            config = PluginConfig.Init<Config>();
            //被禁言
            SilencedQQEvent += new EventHandler<SilencedQQEventArgs>(QunTimePlugin_SilencedQQEvent);
            //签名更改
            SignQQEvent += new EventHandler<SignQQEventArgs>(QunTimePlugin_SignQQEvent);
            //接收临时会话消息
            ReceiveTempIM += new EventHandler<ReceiveTempIMQQEventArgs>(QunTimePlugin_ReceiveTempIM);
            //成员退出群通知
            MemberExitCluster += new EventHandler<MemberExitClusterQQEventArgs>(QunTimePlugin_MemberExitCluster);
            //群公告发生改变
            ClusterNoticeChanged += new EventHandler<ClusterNoticeChangedEventArgs>(QunTimePlugin_ClusterNoticeChanged);
            ClusterEvent += new EventHandler<ClusterEventArgs>(QunTimePlugin_GroupEvent);
            //群主、副群主发生改变
            ClusterAdminChanged += new EventHandler<ClusterAdminChangedQQEventArgs>(QunTimePlugin_ClusterAdminChanged);
            CardChanged += new EventHandler<CardChangedQQEventArgs>(QunTimePlugin_CardChanged);
            //收到入群请求
            AddToClusterNeedAuth += new EventHandler<AddToClusterNeedAuthQQEventArgs>(QunTimePlugin_AddToClusterNeedAuth);
            AddedToCluster += new EventHandler<AddedToClusterQQEventArgs>(QunTimePlugin_AddedToCluster);
            //保持连接成功事件
            KeepAlive+=new EventHandler<KeepAliveQQEventArgs>(QunTimePlugin_KeepAlive);
            //接收群消息
            ReceiveClusterIM+=new EventHandler<ReceiveClusterIMQQEventArgs>(QunTimePlugin_ReceiveClusterIM);
            ReceiveNormalIM += new EventHandler<ReceiveNormalIMQQEventArgs>(QunTimePlugin_ReceiveNormalIM);
            AddedToClusterInvite += new EventHandler<AddedToClusterInviteQQEventArgs>(QunTimePlugin_AddedToClusterInvite);
            return base.Start();
        }
        void QunTimePlugin_SilencedQQEvent(object c, SilencedQQEventArgs e)
        {
            // A group with no record counts as unpaid, just like one whose EndTime has passed.
            ClusterTime ct = 获取群信息Id(e.Cluster.ExternalId);
            if (ct == null || ct.EndTime < DateTime.Now)
            {
                if (config.Exit)
                    ExitCluster(e.Cluster.ExternalId);
                e.Cancel = true;
                return;
            }
        }
        private void QunTimePlugin_SignQQEvent(object c, SignQQEventArgs e)
        {
            // Same expiry test as the silenced handler: no record or a past EndTime sets e.Cancel,
            // and config.Exit decides whether ExitCluster is also called.
            ClusterTime ct = 获取群信息Id(e.Cluster.ExternalId);
            if (ct == null || ct.EndTime < DateTime.Now)
            {
                if (config.Exit)
                    ExitCluster(e.Cluster.ExternalId);
                e.Cancel = true;
                return;
            }
        }
        void QunTimePlugin_ReceiveTempIM(object c, ReceiveTempIMQQEventArgs e)
        {
            // Only ids above 10000 are checked, so temp messages with smaller ids pass through
            // untouched.
            if (e.ExternalId > 10000)
            {
                ClusterTime ct = 获取群信息Id(e.ExternalId);
                if (ct == null || ct.EndTime < DateTime.Now)
                {
                    if (config.Exit)
                        ExitCluster(e.ExternalId);
                    e.Cancel = true;
                    return;
                }
            }
        }
        private void QunTimePlugin_MemberExitCluster(object c, MemberExitClusterQQEventArgs e)
        {
            // The bot's own departure (User.QQ) is skipped, so leaving a group never triggers
            // another ExitCluster for it.
            if (e.ClusterMember.QQ != User.QQ)
            {
                ClusterTime ct = 获取群信息Id(e.Cluster.ExternalId);
                if (ct == null || ct.EndTime < DateTime.Now)
                {
                    if (config.Exit)
                        ExitCluster(e.Cluster.ExternalId);
                    e.Cancel = true;
                    return;
                }
            }
        }
        void QunTimePlugin_ClusterNoticeChanged(object c, ClusterNoticeChangedEventArgs e)
        {
            // Unpaid or expired groups get e.Cancel set; with config.Exit off, the bot stays in
            // the group.
            ClusterTime ct = 获取群信息Id(e.Cluster.ExternalId);
            if (ct == null || ct.EndTime < DateTime.Now)
            {
                if (config.Exit)
                    ExitCluster(e.Cluster.ExternalId);
                e.Cancel = true;
                return;
            }
        }
        void QunTimePlugin_GroupEvent(object c, ClusterEventArgs e)
        {
            // General group events use the same rule: the record is looked up by the group's
            // ExternalId and rejected when absent or past EndTime.
            ClusterTime ct = 获取群信息Id(e.Cluster.ExternalId);
            if (ct == null || ct.EndTime < DateTime.Now)
            {
                if (config.Exit)
                    ExitCluster(e.Cluster.ExternalId);
                e.Cancel = true;
                return;
            }
        }
        void QunTimePlugin_ClusterAdminChanged(object c, ClusterAdminChangedQQEventArgs e)
        {
            // Admin changes in an unpaid group are cancelled the same way.
            ClusterTime ct = 获取群信息Id(e.Cluster.ExternalId);
            if (ct == null || ct.EndTime < DateTime.Now)
            {
                if (config.Exit)
                    ExitCluster(e.Cluster.ExternalId);
                e.Cancel = true;
                return;
            }
        }
        void QunTimePlugin_CardChanged(object c, CardChangedQQEventArgs e)
        {
            // Card changes in an unpaid group are cancelled the same way.
            ClusterTime ct = 获取群信息Id(e.Cluster.ExternalId);
            if (ct == null || ct.EndTime < DateTime.Now)
            {
                if (config.Exit)
                    ExitCluster(e.Cluster.ExternalId);
                e.Cancel = true;
                return;
            }
        }
        void QunTimePlugin_AddToClusterNeedAuth(object c, AddToClusterNeedAuthQQEventArgs e)
        {
            // Join requests to an unpaid group are cancelled, and the bot may leave it when
            // config.Exit is on.
            ClusterTime ct = 获取群信息Id(e.Cluster.ExternalId);
            if (ct == null || ct.EndTime < DateTime.Now)
            {
                if (config.Exit)
                    ExitCluster(e.Cluster.ExternalId);
                e.Cancel = true;
                return;
            }
        }
        void QunTimePlugin_AddedToCluster(object c, AddedToClusterQQEventArgs e)
        {
            // Being added to an unpaid group is handled the same way.
            ClusterTime ct = 获取群信息Id(e.Cluster.ExternalId);
            if (ct == null || ct.EndTime < DateTime.Now)
            {
                if (config.Exit)
                    ExitCluster(e.Cluster.ExternalId);
                e.Cancel = true;
                return;
            }
        }
        void QunTimePlugin_ReceiveNormalIM(object c, ReceiveNormalIMQQEventArgs e)
        {
            // OnMessage returns null when no command matches, so only a non-blank reply is sent
            // back.
            string reply = OnMessage(e.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(reply))
            {
                Reply(e, reply);
            }
        }
        void QunTimePlugin_AddedToClusterInvite(object c, AddedToClusterInviteQQEventArgs e)
        {
            // Only invitations that target the bot itself are handled here. Other members'
            // invitations are left alone.
            if (e.ClusterMember.QQ == User.QQ)
            {
                ClusterTime ct = 获取群信息Id(e.Cluster.ExternalId);
                // This needs EndTime strictly in the future, so a group expiring at this very
                // moment is treated as unpaid.
                if (ct != null && ct.EndTime > DateTime.Now)
                {
                    AgreeAddedToClusterInvite(e.Cluster.ExternalId, true);
                    e.Cancel = true;
                }
                else if (config.Exit)
                {
                    AgreeAddedToClusterInvite(e.Cluster.ExternalId, false, config.RejectMsg);
                    e.Cancel = true;
                }
            }
        }
        void QunTimePlugin_ReceiveClusterIM(object c, ReceiveClusterIMQQEventArgs e)
        {
            // Commands are answered before the expiry check, so admins and buyers can use them
            // even in unpaid groups. The return skips that check.
            string reply = OnMessage(e.ClusterMember.QQ, e.Message);
            if (!string.IsNullOrWhiteSpace(reply))
            {
                Reply(e, reply);
                return;
            }
            ClusterTime ct = 获取群信息Id(e.Cluster.ExternalId);
            // Any non-command message from an unpaid group is cancelled, and the group may be
            // left.
            if (ct == null || ct.EndTime < DateTime.Now)
            {
                if (config.Exit)
                    ExitCluster(e.Cluster.ExternalId);
                e.Cancel = true;
                return;
            }
        }
        void QunTimePlugin_KeepAlive(object c, KeepAliveQQEventArgs e)
        {
            DateTime now = DateTime.Now;
            // lasttime is TimerSleep minutes ago. A reminder is re-sent only if the previous one
            // (ct.LastTime) is older than this. With TimerSleep 60, that is at most one reminder
            // per hour per group.
            DateTime lasttime = now.AddMinutes(-1 * config.TimerSleep);
            // ToList takes a snapshot of the filtered groups, so the lambda's return acts like a
            // continue to the next group.
            User.Clusters.Where(t => t.ExternalId > 10000 && t.Creator > 10000).ToList().ForEach(
                cluster =>
                {
                    ClusterTime ct = 获取群信息Id(cluster.ExternalId);
                    // When Exit is on, expired or untracked groups are left and skipped. When it
                    // is off, they still reach the name update below.
                    if (config.Exit)
                    {
                        if (ct == null || ct.EndTime < DateTime.Now)
                        {
                            ExitCluster(cluster.ExternalId);
                            return;
                        }
                    }
                    if (ct != null && ct.EndTime > now)
                    {
                        // Prorating only happens when the live size is at least 100 and larger
                        // than the size that was paid for.
                        if (cluster.gMaxMem >= 100 && cluster.gMaxMem > ct.gMaxMem)
                        {
                            decimal dprice = 0;
                            decimal cprice = 0;
                            // dprice is the daily-rate tier of the old recorded size, and cprice
                            // is the tier of the new size. Below 2000, the new tier is always
                            // Price1000.
                            if (ct.gMaxMem >= 2000)
                                dprice = config.Price2000;
                            else if (ct.gMaxMem >= 1000)
                                dprice = config.Price1000;
                            else
                                dprice = config.Price500;
                            if (cluster.gMaxMem >= 2000)
                                cprice = config.Price2000;
                            else
                                cprice = config.Price1000;
                            // Remaining days are scaled by old price over new price. Example: 30
                            // days left, Price500 = 50 and Price1000 = 100 give 30 * 50 / 100 = 15
                            // days from now.
                            double ss = (double)((decimal)(ct.EndTime - now).TotalDays * dprice / cprice);
                            // The record's size is updated before saving, so the same upgrade is
                            // not prorated again on the next keep-alive.
                            ct.gMaxMem = cluster.gMaxMem;
                            ct.EndTime = now.AddDays(ss);
                            config.Save();
                            // The new size and the recalculated end time are announced to the
                            // group's creator.
                            SendClusterMessage(cluster.ExternalId, cluster.Creator, string.Format("您的群人数已升级到{0}人，群付费期限更改为{1:yyyy年MM月dd日HH:mm:ss}", ct.gMaxMem, ct.EndTime));
                        }
                    }
                    if (ct != null && !string.IsNullOrWhiteSpace(config.EndTimeMsg))
                    {
                        // A reminder is due inside the last config.EndTime days before expiry,
                        // only while still unexpired, and only once per TimerSleep window.
                        // Example: EndTime = 3 and expiry on day 10 means reminders run from day 7
                        // until expiry.
                        if (ct.EndTime.AddDays(-1 * config.EndTime) < now && now < ct.EndTime && ct.LastTime < lasttime)
                        {
                            ct.LastTime = now;
                            SendClusterMessage(cluster.ExternalId, cluster.Creator, config.EndTimeMsg);
                        }
                    }
                    // The stored name follows the live group name, but a blank live name never
                    // overwrites it.
                    if (ct != null && !string.IsNullOrWhiteSpace(cluster.Name) && ct.ClusterName != cluster.Name)
                    {
                        ct.ClusterName = cluster.Name;
                    }
                }
            );
            // A single save at the end persists the LastTime and name changes made in the loop.
            config.Save();
        }
        private string OnMessage(uint QQ, string message)
        {
            DateTime now = DateTime.Now;
            Match ma;
            // Admin commands are tried in a fixed order and the first match returns. If none
            // matches, an admin's message still falls through to the open-group and list commands
            // below.
            if (Config.AdminQQs.Contains(QQ))
            {
                // This matches the query word anywhere in the message. The group numbers are then
                // pulled from the whole message by Util.ToUintList.
                ma = Regex.Match(message, "群查看", RegexOptions.IgnoreCase);
                if (ma.Success)
                {
                    StringBuilder sb = new StringBuilder();
                    Util.ToUintList(message).ForEach(ExternalId =>
                            {
                                ClusterTime t = 获取群信息Id(ExternalId);
                                if (t != null)
                                {
                                    sb.AppendFormat("群号：{0}\n人数：{1}\n期限：{2:yyyy年MM月dd日 HH:mm}\n管理员：{3}\n备注：{4}\n\n", t, t.gMaxMem, t.EndTime, t.AdminQQ, t.Comments);
                                }
                                else
                                {
                                    sb.AppendFormat("群号：{0}没有收费\n\n", ExternalId);
                                }
                            }
                        );
                    return string.Format("查询结果：\n{0}", sb.ToString());
                }
                // Set-expiry command: the message must begin with DaySplit.
                if (message.StartsWith(config.DaySplit.ToString()))
                {
                    // Because the message begins with the separator, a valid command splits into
                    // exactly three pieces. With a separator S that has no regex meaning,
                    // "S123,456S30" gives an empty first piece, "123,456" and "30".
                    string[] strs = Regex.Split(message, config.DaySplit.ToString(), RegexOptions.IgnorePatternWhitespace);
                    if (strs != null && strs.Length == 3)
                    {
                        List<ClusterTime> list = null;
                        // A middle piece that is exactly the MultiSplit character selects every
                        // stored group instead of a list of ids.
                        if (strs[1] == config.MultiSplit.ToString())
                        {
                            list = config.Clusters;
                        }
                        else
                        {
                            list = new List<ClusterTime>();
                            strs[1].Split(config.MultiSplit.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(
                                    e =>
                                    {
                                        // A non-numeric id makes uint.Parse throw. Unknown ids get
                                        // a new record ending now, so adding days starts from the
                                        // current time.
                                        uint ExternalId = uint.Parse(e);
                                        ClusterTime t = 获取群信息Id(ExternalId);
                                        if (t == null)
                                        {
                                            t = new ClusterTime
                                            {
                                                ExternalId = ExternalId,
                                                EndTime = now
                                            };
                                            config.Clusters.Add(t);
                                        }
                                        list.Add(t);
                                    }
                                );
                        }
                        DateTime dt;
                        // The third piece is read as an absolute date first. Only if that fails is
                        // it a day count added to each current EndTime, and a negative count
                        // shortens the term.
                        if (DateTime.TryParse(strs[2], out dt))
                            list.ForEach(
                                ct =>
                                {
                                    ct.EndTime = dt;
                                }
                            );
                        else
                        {
                            double days = double.Parse(strs[2]);
                            list.ForEach(
                                ct =>
                                {
                                    ct.EndTime = ct.EndTime.AddDays(days);
                                }
                            );
                        }
                        config.Save();
                        return "修改成功";
                    }
                    else
                        return "格式错误\n例：\n群设置|群号(多个群号用,隔开)|天数\n或群设置|群号(多个群号用,隔开)|截至时间";
                }
                // This compares the whole message exactly and removes every group record.
                if (message == "群清空")
                {
                    config.Clusters.Clear();
                    config.Save();
                    return "清空成功";
                }
                ma = Regex.Match(message, config.DelFormat, RegexOptions.IgnoreCase);
                if (ma.Success)
                {
                    List<uint> list = Util.ToUintList(message);
                    // RemoveAll returns how many records matched the listed ids, and that number
                    // is reported back.
                    int count=config.Clusters.RemoveAll(ct => list.Contains(ct.ExternalId));
                    config.Save();
                    return string.Format("删除成功\n共删除{0}个",count);
                }
                ma = Regex.Match(message, config.CommentsFormat, RegexOptions.IgnoreCase);
                if (ma.Success)
                {
                    // Group 2 of CommentsFormat is the note text. Group 1 holds the ids, split on
                    // the characters of the localized MultiSplit.
                    string Comments = ma.Groups[2].Value.Trim();
                    List<long> list = new List<long>();
                    ma.Groups[1].Value.Split(TallenorLanguage.GetLang(config.MultiSplit).ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(e => list.Add(long.Parse(e)));
                    // Only groups that already have records get the note, and unknown ids are
                    // ignored.
                    config.Clusters.Where(ct => list.Contains(ct.ExternalId)).ToList().ForEach(
                        ct => ct.Comments = Comments
                    );
                    config.Save();
                    return "添加备注成功";
                }
                ma = Regex.Match(message, config.groupnumFormat, RegexOptions.IgnoreCase);
                if (ma.Success)
                {
                    List<uint> list = Util.ToUintList(ma.Groups[1].Value);
                    // Group 2 of groupnumFormat is the paid member size. Unknown groups are
                    // created with that size and an EndTime of now.
                    var count = int.Parse(ma.Groups[2].Value);
                    list.ForEach(
                            ExternalId =>
                            {
                                var ct = config.Clusters.FirstOrDefault(t => t.ExternalId == ExternalId);
                                if (ct == null)
                                {
                                    ct = new ClusterTime
                                    {
                                        ExternalId = ExternalId,
                                        gMaxMem = count,
                                        EndTime = now
                                    };
                                    config.Clusters.Add(ct);
                                }
                                else
                                    ct.gMaxMem = count;
                            }
                        );
                    config.Save();
                    return "设置群人数成功";
                }
                ma = Regex.Match(message, config.adminFormat, RegexOptions.IgnoreCase);
                if (ma.Success)
                {
                    List<uint> list = Util.ToUintList(ma.Groups[1].Value);
                    // Group 2 of adminFormat is the admin number. As with the size command,
                    // missing records are created, already expired.
                    uint admin = uint.Parse(ma.Groups[2].Value);
                    list.ForEach(
                            ExternalId =>
                            {
                                var ct = config.Clusters.FirstOrDefault(t => t.ExternalId == ExternalId);
                                if (ct == null)
                                {
                                    ct = new ClusterTime
                                    {
                                        ExternalId = ExternalId,
                                        AdminQQ = admin,
                                        EndTime = now
                                    };
                                    config.Clusters.Add(ct);
                                }
                                else
                                    ct.AdminQQ = admin;
                            }
                        );
                    config.Save();
                    return "设置群管理员成功";
                }
            }
            // The open command is open to any sender. Group 1 of 开通指令 is the group id to buy time
            // for.
            ma = Regex.Match(message.Trim(), config.开通指令, RegexOptions.IgnoreCase);
            if (ma.Success)
            {
                uint ExternalId = uint.Parse(ma.Groups[1].Value);
                Cluster c = GetGroupInfoEn(ExternalId);
                if(c == null)
                    return "无法获取到该群";
                // Price follows the live group size. For example, 1500 members cost Price1000. A
                // size of 0 or less means the group info is unusable, so nothing is charged.
                decimal count=config.Price2000;
                if (c.gMaxMem >= 2000)
                    count = config.Price2000;
                else if (c.gMaxMem >= 1000)
                    count = config.Price1000;
                else if (c.gMaxMem > 0)
                    count = config.Price500;
                else
                    return "无法获取到该群";
                ClusterTime ct = 获取群信息Id(ExternalId);
                // If the recorded size differs from the live size, buying is refused. The upgrade
                // has to be settled by KeepAlive's proration first.
                if(ct != null && ct.gMaxMem != c.gMaxMem)
                    return "机器人此时还不能修改群人数，请于群主验证后再来开通";
                // The sender must hold at least the price. 开通失败回复 gets the price as {0}.
                if (Dapper.TallenorDb.GetQQPay(QQ).Money < count)
                {
                    return string.Format(config.开通失败回复, count);
                }
                else
                {
                    // The price is deducted by passing its negative to UpdateQQPay before the
                    // record changes.
                    Dapper.TallenorDb.UpdateQQPay(QQ, -1 * count);
                    if (ct == null)
                    {
                        ct = new ClusterTime
                        {
                            ExternalId = ExternalId,
                            AdminQQ=QQ,
                            gMaxMem = c.gMaxMem,
                            EndTime = now.AddMonths(1)
                        };
                        config.Clusters.Add(ct);
                    }
                    else
                    {
                        ct.AdminQQ = QQ;
                        // An active term is extended by one month from its current end. An expired
                        // one restarts one month from now, so lapsed time is never paid for.
                        ct.EndTime = ct.EndTime > now ? ct.EndTime.AddMonths(1) : now.AddMonths(1);
                    }
                    config.Save();
                    // 开通成功回复 gets the price as {0} and the new end time as {1}.
                    return string.Format(config.开通成功回复, count, ct.EndTime);
                }
            }
            // The list command lists the groups whose AdminQQ is the sender. An empty list still
            // returns the header.
            if (message.Equals(TallenorLanguage.GetLang("我的群"), StringComparison.InvariantCultureIgnoreCase))
            {
                StringBuilder sb = new StringBuilder();
                config.Clusters.Where(o => o.AdminQQ == QQ).ToList().ForEach(t1 => sb.AppendFormat(TallenorLanguage.GetLang("群号：{0}  到期时间：{1}\n"), t1, t1.EndTime));
                return string.Format("您开通的群列表：\n{0}", sb.ToString());
            }
            return null;
        }
        private ClusterTime 获取群信息Id(uint ExternalId)
        {
            // This returns the first record with the given ExternalId, or null if none exists.
            // With duplicate records, only the first is ever read or changed.
            return config.Clusters.FirstOrDefault(t => t.ExternalId == ExternalId);;
        }
    }
}

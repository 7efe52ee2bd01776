/*
 * Listens to cluster chat messages, lets cluster admins turn named functions on or off for each
 * cluster, and hands every other message to each enabled function whose pattern matches. Start
 * loads the config and subscribes a single handler. The handler is kept in a field so Stop can
 * unsubscribe that same delegate. Per-cluster choices live in Config.ClusterConfigs, keyed by the
 * cluster's ExternalId and saved after each change. A function runs only when its Status is on and
 * the cluster lists it, and when a fee is set, plain-text replies are charged to the member's
 * credits.
 */
using Tallenor.Framework.SDK;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tallenor.Bianmin
{
    public class BianminPlugin : Plugin
    {

        /// <summary>
        /// Hides the base class's Config; base.Config is still used for the admin QQ list and the
        /// credit type names.
        /// </summary>
        internal BianminConfig Config;
        /// <summary>
        /// Stored so that Stop removes exactly the delegate that Start added.
        /// </summary>
        EventHandler<ReceiveClusterIMQQEventArgs> onClusterIM;
        public BianminPlugin()
        {
            this.PluginName = "编闽源创";
            this.Description = "编闽源创";
        }

        public override bool ShowForm()
        {
            // The dialog is modal, and the form is disposed when it closes.
            using (var form = new FormMain(this)) form.ShowDialog();
            return base.ShowForm();
        }

        public override bool Start()
        {
            // Loaded before the handler is attached, because the handler reads Config on every
            // message.
            Config = PluginConfig.Init<BianminConfig>("");
            Config.IniFun(); ;
            this.ReceiveClusterIM += onClusterIM = (o, e) =>
            {
                var result = "";
                // Admins are members in the global admin list, the cluster creator, or cluster
                // admins; everyone else skips straight to dispatch below.
                if (base.Config.AdminQQs.Contains(e.ClusterMember.QQ) || e.Cluster.Creator == e.ClusterMember.QQ || e.ClusterMember.IsAdmin())//是管理员
                {

                    if (e.Message == ".启用功能")
                    {
                        var cc = new ClusterConfig { ExternalId = e.Cluster.ExternalId, functions = new List<string>() };
                        // Removing first keeps one entry per cluster, and the new entry lists
                        // every function whose Status is on, replacing the earlier choice.
                        Config.ClusterConfigs.RemoveAll(t => t.ExternalId == e.Cluster.ExternalId);
                        Config.functions.Where(t => t.Status).ToList().ForEach(t =>
                        {
                            cc.functions.Add(t.Name);
                        });
                        Config.ClusterConfigs.Add(cc);
                        Config.Save();
                        result = string.Format("已启用功能:{0}", string.Join("|", cc.functions));
                        Reply(e, result);
                        return;

                    }
                    else if (e.Message == ".关闭功能")
                    {

                        Config.ClusterConfigs.RemoveAll(t => t.ExternalId == e.Cluster.ExternalId);
                        Config.Save();
                        result = "已关闭功能。";
                        Reply(e, result);
                        return;

                    }
                    else if (e.Message == ".功能列表")
                    {
                        var cc = Config.ClusterConfigs.FirstOrDefault(t => t.ExternalId == e.Cluster.ExternalId);
                        if (cc == null || cc.functions == null || cc.functions.Count == 0)
                        {
                            Reply(e, "功能未启用！");
                            return;
                        }
                        Reply(e, string.Format("已启用功能:{0}", string.Join("|", cc.functions)));
                        return;
                    }
                    else if (e.Message.StartsWith(".启用 "))
                    {
                        // ".启用 " is four characters, so Substring(3) leaves " name" and Trim drops
                        // the space. A name that is unknown or switched off gets no reply and
                        // falls through to dispatch.
                        var name = e.Message.Substring(3).Trim();
                        var c = Config.functions.FirstOrDefault(t => t.Name == name && t.Status);
                        if (c != null)
                        {
                            var cc = Config.ClusterConfigs.FirstOrDefault(t => t.ExternalId == e.Cluster.ExternalId);
                            if (cc == null)
                            {
                                cc = new ClusterConfig { ExternalId = e.Cluster.ExternalId, functions = new List<string>() };
                                Config.ClusterConfigs.Add(cc);
                            }
                            // Removing before adding keeps the name listed only once if it was
                            // already enabled.
                            cc.functions.Remove(c.Name);
                            cc.functions.Add(c.Name);
                            Config.Save();
                            Reply(e, name + "已启用。");
                            return;
                        }
                    }
                    else if (e.Message.StartsWith(".关闭 "))
                    {
                        var name = e.Message.Substring(3).Trim();
                        var c = Config.functions.FirstOrDefault(t => t.Name == name);
                        if (c != null)
                        {
                            var cc = Config.ClusterConfigs.FirstOrDefault(t => t.ExternalId == e.Cluster.ExternalId);
                            if (cc != null && cc.functions != null)
                            {
                                cc.functions.Remove(c.Name);
                                Config.Save();
                            }
                            // Replies whenever the name exists, even if the cluster had no entry
                            // to change.
                            Reply(e, name + "已关闭。");
                            return;
                        }
                    }
                }

                var cc1 = Config.ClusterConfigs.FirstOrDefault(t => t.ExternalId == e.Cluster.ExternalId);
                if (cc1 == null || cc1.functions == null) return;
                var Message = e.Message.Trim();

                // Each enabled function that matches replies on its own, so one message can
                // produce several replies and several charges. A return inside this lambda only
                // skips the current function.
                Config.functions.Where(t => t.Status && cc1.functions.Contains(t.Name)).ToList().ForEach((c) =>
                {
                    if (c.IsMatch(Message))
                    {
                        // With a fee of 2 and a balance of 1, the member gets the shortfall notice
                        // and is not charged.
                        if (Config.FeeExtcredits > 0 && Dapper.TallenorDb.GetExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ).Get(Config.FeeExtcreditsType) < Config.FeeExtcredits)
                        {
                            Reply(e, string.Format("余额不足，本次操作需要{0}{1}，请先去领取积分吧！", base.Config.ExtcreditsType[Config.FeeExtcreditsType], Config.FeeExtcredits));
                            return;
                        }
                        result = c.Process(Message).Trim();
                        //如果不是预设值返回：如{“return_type”:“text”,“content”:“号你妹！~？”}
                        if (!result.Contains("{"))
                        {
                            // Only replies without a brace get the Reply template and the fee. A
                            // JSON reply, such as the QR code one, is sent as it is and costs
                            // nothing.
                            result = Config.Reply.Replace("[msg]", result);
                            if (Config.FeeExtcredits > 0)
                            {
                                // The fee is passed as a negative amount, so with a fee of 2 the
                                // member's credits go down by 2.
                                Dapper.TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, Config.FeeExtcreditsType, -1 * Config.FeeExtcredits);
                                result = result.Replace("[extcredits]", Config.FeeExtcredits + base.Config.ExtcreditsType[Config.FeeExtcreditsType]);
                            }
                        }
                        Reply(e, result);
                    }
                });
            };
            return base.Start();
        }

        public override bool Stop()
        {
            this.ReceiveClusterIM -= onClusterIM;
            return base.Stop();
        }

    }
}

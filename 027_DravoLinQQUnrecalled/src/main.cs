/*
 * Reposts messages that members recall in QQ group chats, for groups that a privileged member
 * switches on by command. Config keeps the enabled group IDs and the recall options. The
 * group-message handler turns a group on or off and saves the change. The recall handler checks
 * the group, may skip admin recalls, may mute the sender, and then posts the recalled text. Start
 * must run before any of this happens, and ShowForm reloads the config after the settings dialog
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Entities;


namespace DravoLin.QQUnrecalled
{
    internal class Config : PluginConfig        // 插件的配置类，最好将它设置为 internal 类型（防止冲突）
    {
        /// <summary>
        /// External IDs of groups where recalls are reposted; the Contains check before adding
        /// keeps each ID listed once.
        /// </summary>
        public List<uint> QunID { get; set; }
        public bool Recalled { get; set; }         // 通知撤回信息
        public bool IgnoreAdmin { get; set; }      // 忽略管理员撤回的信息
        public bool Silence { get; set; }          // 是否闭嘴
        public uint SilenceTime { get; set; }      // 闭嘴时间
        public Config()        // 初始化配置项
        {
            QunID = new List<uint>();
            Recalled = true;               // 默认通知撤回信息
            IgnoreAdmin = true;            // 默认忽略管理员撤回
            Silence = false;               // 默认不闭嘴
            SilenceTime = 60;              // 默认闭嘴时间（秒）
        }
    }

    public class QQUnrecalled : Plugin    // 插件类，要求必须继承于 Plugin 类，否则插件加载器将不承认它是一个插件
    {
        /// <summary>
        /// Loaded once at construction, then loaded again in ShowForm so later events read whatever
        /// is stored after the dialog closes.
        /// </summary>
        Config C = PluginConfig.Init<Config>("");
        public QQUnrecalled()
        {
            // 必须给出插件的名称，插件管理器将以此显示
            this.PluginName = "QQ消息防撤回";
            // 必须给出插件的描述，插件管理器中，可以看到插件的描述
            this.Description = "QQ防撤回功能";
            this.Author = "DravoLin（阿明修正）";
        }

        // 重写基类的 Start 方法
        public override bool Start()
        {
            // Handlers are attached only here, so commands and recalls go unhandled until Start
            // runs.
            this.RecallQQEvent += new EventHandler<RecallEventArgs>(QQUnrecalled_RecallQQEvent);
            this.ReceiveClusterIM += new EventHandler<ReceiveClusterIMQQEventArgs>(QQUnrecalled_ReceiveClusterIM);
            return base.Start();
        }

        void QQUnrecalled_ReceiveClusterIM(object sender, ReceiveClusterIMQQEventArgs e)
        {
            // Only the group admin, the group creator, or a QQ in the framework's AdminQQs list
            // may use the commands; other members' messages are left untouched.
            if (e.ClusterMember.IsAdmin() || e.ClusterMember.QQ == e.Cluster.Creator || base.Config.AdminQQs.Contains(e.ClusterMember.QQ))
            {
                // Exact string match, so a command with extra text or spaces does nothing.
                if (e.Message == "开启防撤回")
                {
                    // The success reply is sent even when the group was already enabled, and the
                    // config is only saved when the list changes.
                    if (!C.QunID.Contains(e.Cluster.ExternalId))
                    {
                        C.QunID.Add(e.Cluster.ExternalId);
                        C.Save();
                    }
                    SendClusterMessage(e.Cluster, e.ClusterMember, "[@[QQ]] 防撤回功能开启成功。");
                    e.Cancel = true;
                }
                if (e.Message == "关闭防撤回")
                {
                    if (C.QunID.Contains(e.Cluster.ExternalId))
                    {
                        C.QunID.Remove(e.Cluster.ExternalId);
                        C.Save();
                    }
                    SendClusterMessage(e.Cluster, e.ClusterMember, "[@[QQ]] 防撤回功能关闭成功。");
                    e.Cancel = true;
                }
            }
        }

        void QQUnrecalled_RecallQQEvent(object sender, RecallEventArgs e)
        {
            if (C.QunID.Contains(e.ClusterIM.Cluster.ExternalId))
            {
                // Same privileged-member test as for commands; with IgnoreAdmin set, such recalls
                // are neither muted nor reposted.
                if (e.ClusterIM.ClusterMember.IsAdmin() || e.ClusterIM.ClusterMember.QQ == e.ClusterIM.Cluster.Creator || base.Config.AdminQQs.Contains(e.ClusterIM.ClusterMember.QQ))
                {
                    if (C.IgnoreAdmin)
                    {
                        return;
                    }
                }
                if (C.Silence)
                {
                    // Muting runs before and independently of reposting, so it applies even when
                    // Recalled is false.
                    Silenced(e.ClusterIM.Cluster.ExternalId, e.ClusterIM.ClusterMember.QQ, C.SilenceTime);
                }
                if (C.Recalled)
                {
                    // A message starting with an XML declaration goes out as its own message after
                    // the header, while plain text is appended to the header.
                    if (e.ClusterIM.Message.StartsWith("<?xml version="))
                    {
                        SendClusterMessage(e.ClusterIM.Cluster, e.ClusterIM.ClusterMember, String.Format("【[@[QQ]]】 刚撤回了一条信息是："));
                        SendClusterMessage(e.ClusterIM.Cluster, e.ClusterIM.ClusterMember, String.Format("{0}", e.ClusterIM.Message));
                    }
                    else
                    {
                        SendClusterMessage(e.ClusterIM.Cluster, e.ClusterIM.ClusterMember, String.Format("【[@[QQ]]】 刚撤回了一条信息是：\n{0}", e.ClusterIM.Message));
                    }
                }
            }
        }
        public override bool ShowForm()
        {
            using (Main form = new Main(this))
            {
                form.ShowDialog();
            }
            // Reload after the dialog so C matches the stored settings.
            C = PluginConfig.Init<Config>("");
            return base.ShowForm();
        }
    }
}

using System;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using Tallenor;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.Net;

namespace Tallenor.WebPlugin
{
    public partial class WebPlugin : Plugin
    {

        #region Private 字段

        private WebConfig Config;

        private System.Threading.Timer timer;

        private System.Net.HttpListener httpListener;

        #endregion

        #region Public 构造函数

        /// <summary>
        /// 插件接口基类
        /// </summary>
        public WebPlugin()
        {
            this.PluginName = "WebAPI插件";

            this.Description = "为GroupQQ软件的WebAPI插件";

        }

        #endregion

        #region Public 方法

        /// <summary>
        /// 显示插件设置的窗口
        /// </summary>
        public override bool ShowForm()
        {
            WebConfigForm form = new WebConfigForm(this.Config);
            if (form.ShowDialog() == DialogResult.OK)
            {
                this.StartHttpServer();

                this.Start_TimerWork();
            }
            return base.ShowForm();
        }

        #endregion

        #region Protected 方法

        public override bool Start()
        {
            this.Config = PluginConfig.FromFile<WebConfig>("");

            this.AddedToCluster += new EventHandler<AddedToClusterQQEventArgs>(this.AddedToCluster_Fun);
            this.AddedToClusterInvite += new EventHandler<AddedToClusterInviteQQEventArgs>(this.AddedToClusterInvite_Fun);
            this.AddMeFriend += new EventHandler<AddMeFriendQQEventArgs>(this.AddMeFriend_Function);
            this.AddMeFriendNeedAuth += new EventHandler<AddMeFriendNeedAuthQQEventArgs>(this.AddMeFriendNeedAuth_Fun);
            this.AddToClusterNeedAuth += new EventHandler<AddToClusterNeedAuthQQEventArgs>(this.AddToClusterNeedAuth_Fun);
            this.CardChanged += new EventHandler<CardChangedQQEventArgs>(this.CardChanged_Fun);
            this.ClusterAdminChanged += new EventHandler<ClusterAdminChangedQQEventArgs>(this.ClusterAdminChanged_Fun);
            this.KeepAlive += new EventHandler<KeepAliveQQEventArgs>(this.KeepAlive_Fun);
            this.Licence += new EventHandler<LicenceQQEventArgs>(this.Licence_Fun);
            this.LoginSuccessed += new EventHandler<LoginSuccessedQQEventArgs>(this.LoginSuccessed_Fun);
            this.LostConnection += new EventHandler<LostConnectionQQEventArgs>(this.LostConnection_Fun);
            this.MemberExitCluster += new EventHandler<MemberExitClusterQQEventArgs>(this.MemberExitCluster_Fun);
            this.QQLevel += new EventHandler<QQLevelQQEventArgs>(this.QQLevel_Fun);
            this.ReceiveClusterIM += new EventHandler<ReceiveClusterIMQQEventArgs>(this.ReceiveClusterIM_Fun);
            this.ReceiveNormalIM += new EventHandler<ReceiveNormalIMQQEventArgs>(this.ReceiveNormalIM_Fun);
            this.ReceiveTempIM += new EventHandler<ReceiveTempIMQQEventArgs>(this.ReceiveTempIM_Fun);
            this.ReceiveSubjectIM += new EventHandler<ReceiveSubjectIMQQEventArgs>(this.ReceiveSubjectIM_Function);
            this.ReceiveVibration += new EventHandler<ReceiveVibrationQQEventArgs>(this.ReceiveVibration_Fun);
            this.RejectJoinCluster += new EventHandler<RejectJoinClusterQQEventArgs>(this.RejectJoinCluster_Fun);
            this.SignatureChanged += new EventHandler<SignatureChangedQQEventArgs>(this.SignatureChanged_Fun);
            this.StatusChanged += new EventHandler<StatusChangedQQEventArgs>(this.StatusChanged_Fun);
            this.ClusterEvent += new EventHandler<ClusterEventArgs>(this.ClusterEvent_Fun);
            this.QQPayEvent += new EventHandler<QQPayEventArgs>(this.QQPayEvent_Fun);
            this.SilencedQQEvent += new EventHandler<SilencedQQEventArgs>(this.SilencedQQEvent_Fun);
            this.RecallQQEvent += new EventHandler<RecallEventArgs>(this.RecallQQEvent_Fun);

            this.StartHttpServer();

            this.Start_TimerWork();

            return base.Start();
        }

        private void RecallQQEvent_Fun(object sender, RecallEventArgs e)
        {

            e.Cancel = Call("e.type", "MessageRecall", "e.cluster_gid", e.ClusterIM.Cluster.ExternalId, "e.qq", e.ClusterIM.ClusterMember.QQ, "e.msg", e.ClusterIM.Message);
        }

        private void SilencedQQEvent_Fun(object sender, SilencedQQEventArgs e)
        {
            this.GetFriend(e.QQ);

            e.Cancel = Call("e.type", "ClusterSilenced", "e.cluster_gid", e.Cluster.ExternalId, "e.qq", e.QQ, "e.time", e.Time);
        }

        private void QQPayEvent_Fun(object sender, QQPayEventArgs e)
        {
            this.GetFriend(e.QQ);

            e.Cancel = Call("e.type", "QQPay", "e.qq", e.QQ, "e.fee", e.Fee, "e.intro", e.Intro, "e.id", e.Id);
        }

        private void ClusterEvent_Fun(object sender, ClusterEventArgs e)
        {
            var friend = this.GetFriend(e.QQ);

            e.Cancel = Call("e.type", "ClusterEvent", "e.cluster_gid", e.Cluster.ExternalId, "e.cluster_name", e.Cluster.Name, "e.qq", friend.QQ, "e.nickname", friend.NickName, "e.time", e.DateTime.ToString(), "e.xml", e.XML);
        }

        private void ReceiveSubjectIM_Function(object sender, ReceiveSubjectIMQQEventArgs e)
        {

            var friend = this.GetFriend(e.QQ);

            e.Cancel = Call("e.type", "SuggestSliceMsg", "e.cluster_gid", e.ClusterId, "e.qq", friend.QQ, "e.nickname", friend.NickName, "e.msg", e.Message);
        }

        private void StatusChanged_Fun(object sender, StatusChangedQQEventArgs e)
        {
            var friend = e.friend;
            var f = this.GetFriend(friend.QQ);

            e.Cancel = Call("e.type", "StatusChanged", "e.qq", f.QQ, "e.nickname", f.NickName, "e.status", friend.QQStatus.ToString());
        }

        private void SignatureChanged_Fun(object sender, SignatureChangedQQEventArgs e)
        {
            var friend = e.friend;
            var f = this.GetFriend(friend.QQ);

            e.Cancel = Call("e.type", "Signature", "e.qq", f.QQ, "e.nickname", f.NickName, "e.sig", friend.Signature.Sig);
        }

        private void RejectJoinCluster_Fun(object sender, RejectJoinClusterQQEventArgs e)
        {
            var c = e.Cluster;
            var f = this.GetFriend(e.ClusterMemberAdmin.QQ);

            e.Cancel = Call("e.type", "ClusterReject", "e.cluster_gid", c.ExternalId, "e.cluster_name", c.Name, "e.qq", f.QQ, "e.nickname", f.NickName, "e.msg", e.Message);
        }

        private void ReceiveVibration_Fun(object sender, ReceiveVibrationQQEventArgs e)
        {
            var friend = this.GetFriend(e.QQ);

            e.Cancel = Call("e.type", "Vibration", "e.qq", friend.QQ, "e.nickname", friend.NickName, "e.first", e.First);
        }

        private void ReceiveTempIM_Fun(object sender, ReceiveTempIMQQEventArgs e)
        {
            var friend = this.GetFriend(e.QQ);

            e.Cancel = Call("e.type", "TempMsg", "e.cluster_gid", e.ExternalId, "e.qq", friend.QQ, "e.nickname", friend.NickName, "e.msg", e.Message);
        }

        private void ReceiveNormalIM_Fun(object sender, ReceiveNormalIMQQEventArgs e)
        {
            var friend = this.GetFriend(e.QQ);

            e.Cancel = Call("e.type", "FriendMsg", "e.qq", friend.QQ, "e.nickname", friend.NickName, "e.msg", e.Message);



        }

        private void ReceiveClusterIM_Fun(object sender, ReceiveClusterIMQQEventArgs e)
        {
            var c = e.Cluster;
            var cm = e.ClusterMember;


            e.Cancel = Call("e.type", "GroupMsg", "e.cluster_gid", c.ExternalId, "e.cluster_name", c.Name, "e.qq", cm.QQ, "e.nickname", cm.Nick, "e.card", cm.Card, "e.msg", e.Message);

        }

        private void QQLevel_Fun(object sender, QQLevelQQEventArgs e)
        {

            e.Cancel = Call("e.type", "Level", "e.vip", e.VIP, "e.level", e.Level, "e.active_days", e.ActiveDays, "e.upgrade_days", e.UpgradeDays);
        }

        private void MemberExitCluster_Fun(object sender, MemberExitClusterQQEventArgs e)
        {
            if (e.ClusterMemberAdmin != null)
                e.Cancel = Call("e.type", "ClusterExit", "e.cluster_gid", e.Cluster.ExternalId, "e.cluster_name", e.Cluster.Name, "e.qq", e.ClusterMember.QQ, "e.nickname", e.ClusterMember.Nick, "e.card", e.ClusterMember.Card, "e.admin_qq", e.ClusterMemberAdmin.QQ, "e.admin_nick", e.ClusterMemberAdmin.Nick, "e.admin_card", e.ClusterMemberAdmin.Card);
            else
                e.Cancel = Call("e.type", "ClusterExit", "e.cluster_gid", e.Cluster.ExternalId, "e.cluster_name", e.Cluster.Name, "e.qq", e.ClusterMember.QQ, "e.nickname", e.ClusterMember.Nick, "e.card", e.ClusterMember.Card);
        }

        private void LostConnection_Fun(object sender, LostConnectionQQEventArgs e)
        {
            e.Cancel = Call("e.type", "Not", "e.qq", this.User.QQ, "e.msg", e.Message);
        }

        private void LoginSuccessed_Fun(object sender, LoginSuccessedQQEventArgs e)
        {
            e.Cancel = Call("e.type", "Online", "e.qq", this.User.QQ);
        }

        private void Licence_Fun(object sender, LicenceQQEventArgs e)
        {
            e.Cancel = Call("e.type", "Licence", "e.exp_time", e.ExpTime);
        }

        private void KeepAlive_Fun(object sender, KeepAliveQQEventArgs e)
        {
            e.Cancel = Call("e.type", "Login", "e.alive_count", e.AliveCount, "e.server_time", e.ServerTime, "e.cookies", this.User.Cookies.GetCookieHeader(new Uri("http://qq.com")), "e.bkn", this.User.Bkn);
        }

        private void ClusterAdminChanged_Fun(object sender, ClusterAdminChangedQQEventArgs e)
        {
            e.Cancel = Call("e.type", "ClusterAdmin", "e.cluster_gid", e.Cluster.ExternalId, "e.cluster_name", e.Cluster.Name, "e.qq", e.ClusterMember.QQ, "e.nickname", e.ClusterMember.Nick, "e.card", e.ClusterMember.Card, "e.is_admin", e.ClusterMember.IsAdmin());
        }

        private void CardChanged_Fun(object sender, CardChangedQQEventArgs e)
        {
            e.Cancel = Call("e.type", "CardChanged", "e.cluster_gid", e.Cluster.ExternalId, "e.cluster_name", e.Cluster.Name, "e.qq", e.ClusterMember.QQ, "e.nickname", e.ClusterMember.Nick, "e.card", e.ClusterMember.Card);
        }

        private void AddToClusterNeedAuth_Fun(object sender, AddToClusterNeedAuthQQEventArgs e)
        {
            e.Cancel = Call("e.type", "ClusterNeedAuth", "e.cluster_gid", e.Cluster.ExternalId, "e.cluster_name", e.Cluster.Name, "e.qq", e.QQ, "e.msg", e.Message);
        }

        private void AddMeFriendNeedAuth_Fun(object sender, AddMeFriendNeedAuthQQEventArgs e)
        {

            var friend = this.GetFriend(e.QQ);

            e.Cancel = Call("e.type", "NeedAuth", "e.qq", e.QQ, "e.nickname", friend.NickName, "e.msg", e.Message);

        }

        private void AddMeFriend_Function(object sender, AddMeFriendQQEventArgs e)
        {
            var friend = this.GetFriend(e.QQ);
            e.Cancel = Call("e.type", "AddMeFriend", "e.qq", e.QQ, "e.nickname", friend.NickName);
        }

        private void AddedToClusterInvite_Fun(object sender, AddedToClusterInviteQQEventArgs e)
        {
            e.Cancel = Call("e.type", "ClusterInvite", "e.cluster_gid", e.Cluster.ExternalId, "e.cluster_name", e.Cluster.Name, "e.qq", e.ClusterMemberAdmin.QQ, "e.nickname", e.ClusterMemberAdmin.Nick);
        }

        private void AddedToCluster_Fun(object sender, AddedToClusterQQEventArgs e)
        {
            var friend = this.GetFriend(e.ClusterMember.QQ);
            e.Cancel = Call("e.type", "ClusterJoin", "e.cluster_gid", e.Cluster.ExternalId, "e.cluster_name", e.Cluster.Name, "e.qq", e.ClusterMember.QQ, "e.nickname", e.ClusterMember.Nick, "e.gender", friend == null ? "" : friend.Gender.ToString(), "e.age", friend == null ? "" : friend.QQAge.ToString(), "e.card", e.ClusterMember.Card, "e.admin_qq", e.ClusterMemberAdmin.QQ, "e.admin_nick", e.ClusterMemberAdmin.Nick, "e.admin_card", e.ClusterMemberAdmin.Card);
        }

        /// <summary>
        /// 终止插件
        /// </summary>
        public override bool Stop()
        {
            this.Stop_TimerWork();

            this.Stop_HttpServer();

            return base.Stop();
        }

        #endregion

    }
}

/*
 * The base class of every plugin. The host makes a plugin, hands it the client (InitQQClient), then
 * calls Install and Start; Stop, ShowForm and UnInstall follow the user's choices in the main window.
 * Its events add and remove handlers on the one QQClientSDK that the client holds, and its actions
 * are handed to the client. Stop takes off every handler the plugin put on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tallenor.Framework.Entities;
using Tallenor.Framework.Utils;

namespace Tallenor.Framework.SDK
{
    public abstract class Plugin
    {
        /// <summary>
        /// 插件所在的文件夹
        /// </summary>
        public static string PluginPath = Util.MapPath("Plugins");

        protected QQClient Client;

        protected Plugin()
        {
        }

        public string PluginName { get; set; }
        public string Description { get; set; }
        public string Author { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// 插件的文件名
        /// </summary>
        public string FileName { get; set; }

        public QQUser User => Client?.User;
        public TallenorConfig Config => TallenorConfig.Me;

        public void InitQQClient(QQClient client)
        {
            Client = client;
        }

        public virtual bool Install() => true;
        public virtual bool UnInstall() => true;
        public virtual bool Start() => true;
        /// <summary>
        /// 停止：去掉插件加上的所有事件处理
        /// </summary>
        public virtual bool Stop()
        {
            lock (unhook)
            {
                unhook.ForEach(remove => remove());
                unhook.Clear();
            }
            return true;
        }
        public virtual bool ShowForm() => true;

        #region 事件
        private QQClientSDK SDK => Client.SDK;
        private readonly List<Action> unhook = new List<Action>();

        private void Hook(Action add, Action remove)
        {
            add();
            lock (unhook)
            {
                unhook.Add(remove);
            }
        }

        public event EventHandler<LoginSuccessedQQEventArgs> LoginSuccessed { add { Hook(() => SDK.LoginSuccessed += value, () => SDK.LoginSuccessed -= value); } remove { SDK.LoginSuccessed -= value; } }
        public event EventHandler<ReceiveNormalIMQQEventArgs> ReceiveNormalIM { add { Hook(() => SDK.ReceiveNormalIM += value, () => SDK.ReceiveNormalIM -= value); } remove { SDK.ReceiveNormalIM -= value; } }
        public event EventHandler<ReceiveTempIMQQEventArgs> ReceiveTempIM { add { Hook(() => SDK.ReceiveTempIM += value, () => SDK.ReceiveTempIM -= value); } remove { SDK.ReceiveTempIM -= value; } }
        public event EventHandler<ReceiveVibrationQQEventArgs> ReceiveVibration { add { Hook(() => SDK.ReceiveVibration += value, () => SDK.ReceiveVibration -= value); } remove { SDK.ReceiveVibration -= value; } }
        public event EventHandler<ReceiveSubjectIMQQEventArgs> ReceiveSubjectIM { add { Hook(() => SDK.ReceiveSubjectIM += value, () => SDK.ReceiveSubjectIM -= value); } remove { SDK.ReceiveSubjectIM -= value; } }
        public event EventHandler<ReceiveClusterIMQQEventArgs> ReceiveClusterIM { add { Hook(() => SDK.ReceiveClusterIM += value, () => SDK.ReceiveClusterIM -= value); } remove { SDK.ReceiveClusterIM -= value; } }
        public event EventHandler<LostConnectionQQEventArgs> LostConnection { add { Hook(() => SDK.LostConnection += value, () => SDK.LostConnection -= value); } remove { SDK.LostConnection -= value; } }
        public event EventHandler<SignatureChangedQQEventArgs> SignatureChanged { add { Hook(() => SDK.SignatureChanged += value, () => SDK.SignatureChanged -= value); } remove { SDK.SignatureChanged -= value; } }
        public event EventHandler<StatusChangedQQEventArgs> StatusChanged { add { Hook(() => SDK.StatusChanged += value, () => SDK.StatusChanged -= value); } remove { SDK.StatusChanged -= value; } }
        public event EventHandler<AddedToClusterInviteQQEventArgs> AddedToClusterInvite { add { Hook(() => SDK.AddedToClusterInvite += value, () => SDK.AddedToClusterInvite -= value); } remove { SDK.AddedToClusterInvite -= value; } }
        public event EventHandler<AddedToClusterQQEventArgs> AddedToCluster { add { Hook(() => SDK.AddedToCluster += value, () => SDK.AddedToCluster -= value); } remove { SDK.AddedToCluster -= value; } }
        public event EventHandler<RejectJoinClusterQQEventArgs> RejectJoinCluster { add { Hook(() => SDK.RejectJoinCluster += value, () => SDK.RejectJoinCluster -= value); } remove { SDK.RejectJoinCluster -= value; } }
        public event EventHandler<AddToClusterNeedAuthQQEventArgs> AddToClusterNeedAuth { add { Hook(() => SDK.AddToClusterNeedAuth += value, () => SDK.AddToClusterNeedAuth -= value); } remove { SDK.AddToClusterNeedAuth -= value; } }
        public event EventHandler<MemberExitClusterQQEventArgs> MemberExitCluster { add { Hook(() => SDK.MemberExitCluster += value, () => SDK.MemberExitCluster -= value); } remove { SDK.MemberExitCluster -= value; } }
        public event EventHandler<ClusterEventArgs> ClusterEvent { add { Hook(() => SDK.ClusterEvent += value, () => SDK.ClusterEvent -= value); } remove { SDK.ClusterEvent -= value; } }
        public event EventHandler<AddMeFriendQQEventArgs> AddMeFriend { add { Hook(() => SDK.AddMeFriend += value, () => SDK.AddMeFriend -= value); } remove { SDK.AddMeFriend -= value; } }
        public event EventHandler<AddMeFriendNeedAuthQQEventArgs> AddMeFriendNeedAuth { add { Hook(() => SDK.AddMeFriendNeedAuth += value, () => SDK.AddMeFriendNeedAuth -= value); } remove { SDK.AddMeFriendNeedAuth -= value; } }
        public event EventHandler<CardChangedQQEventArgs> CardChanged { add { Hook(() => SDK.CardChanged += value, () => SDK.CardChanged -= value); } remove { SDK.CardChanged -= value; } }
        public event EventHandler<ClusterAdminChangedQQEventArgs> ClusterAdminChanged { add { Hook(() => SDK.ClusterAdminChanged += value, () => SDK.ClusterAdminChanged -= value); } remove { SDK.ClusterAdminChanged -= value; } }
        public event EventHandler<KeepAliveQQEventArgs> KeepAlive { add { Hook(() => SDK.KeepAlive += value, () => SDK.KeepAlive -= value); } remove { SDK.KeepAlive -= value; } }
        public event EventHandler<QQLevelQQEventArgs> QQLevel { add { Hook(() => SDK.QQLevel += value, () => SDK.QQLevel -= value); } remove { SDK.QQLevel -= value; } }
        public event EventHandler<LicenceQQEventArgs> Licence { add { Hook(() => SDK.Licence += value, () => SDK.Licence -= value); } remove { SDK.Licence -= value; } }
        public event EventHandler<ClusterNoticeChangedEventArgs> ClusterNoticeChanged { add { Hook(() => SDK.ClusterNoticeChanged += value, () => SDK.ClusterNoticeChanged -= value); } remove { SDK.ClusterNoticeChanged -= value; } }
        public event EventHandler<SilencedQQEventArgs> SilencedQQEvent { add { Hook(() => SDK.SilencedQQEvent += value, () => SDK.SilencedQQEvent -= value); } remove { SDK.SilencedQQEvent -= value; } }
        public event EventHandler<QQPayEventArgs> QQPayEvent { add { Hook(() => SDK.QQPayEvent += value, () => SDK.QQPayEvent -= value); } remove { SDK.QQPayEvent -= value; } }
        public event EventHandler<SignQQEventArgs> SignQQEvent { add { Hook(() => SDK.SignQQEvent += value, () => SDK.SignQQEvent -= value); } remove { SDK.SignQQEvent -= value; } }
        public event EventHandler<RecallEventArgs> RecallQQEvent { add { Hook(() => SDK.RecallQQEvent += value, () => SDK.RecallQQEvent -= value); } remove { SDK.RecallQQEvent -= value; } }
        public event EventHandler<OutputReplaceEventArgs> OutputReplace { add { Hook(() => SDK.OutputReplace += value, () => SDK.OutputReplace -= value); } remove { SDK.OutputReplace -= value; } }
        #endregion

        #region 日志、回复、邮件
        /// <summary>
        /// 写日志：写入日志文件，开启显示日志时也显示在主窗口
        /// </summary>
        public void OnLog(string format, params object[] args)
        {
            string text = args == null || args.Length == 0 ? format : string.Join(" ", new[] { format }.Concat(args.Select(a => Convert.ToString(a))));
            if (Config.SaveLog)
            {
                QQLog.Write(text);
            }
            if (Config.ShowLog)
            {
                Log?.Invoke(this, text);
            }
        }

        /// <summary>
        /// 主窗口的日志视图在此挂上
        /// </summary>
        public static event EventHandler<string> Log;

        public void Reply(ReceiveClusterIMQQEventArgs e, string message) => SendClusterMessage(e.Cluster, e.ClusterMember, message);

        public void Reply(ReceiveQQEventArgs e, string message)
        {
            if (e is ReceiveTempIMQQEventArgs temp)
            {
                SendTempMessage(temp.ExternalId, temp.QQ, message);
            }
            else
            {
                SendMessage(e.QQ, message);
            }
        }

        public void SendMail(string to, string subject, string body, IList<string> files = null)
        {
            OnLog(Email.Send(Config.SMTP, Config.EmailPort, Config.EmailAccount, Config.EmailPassword, Config.SSL, Config.EmailNick, to, subject, body, files));
        }

        public void SendAdminQQMessage(string format, params object[] args)
        {
            string text = args == null || args.Length == 0 ? format : string.Format(format, args);
            Config.AdminQQs.ForEach(qq => SendMessage(qq, text));
        }
        #endregion

        #region 动作，交给 QQClient
        public bool SendClusterMessage(Cluster cluster, ClusterMember member, string message, FontStyle style = null, bool at = true, bool replace = true) => Client.SendClusterMessage(cluster, member, message, style, at, replace);
        public bool SendClusterMessage(uint externalId, string message, FontStyle style = null) => Client.SendClusterMessage(externalId, message, style);
        public bool SendClusterMessage(uint externalId, uint qq, string message, FontStyle style = null, bool at = true, bool replace = true) => Client.SendClusterMessage(externalId, qq, message, style, at, replace);
        public bool SendMessage(uint qq, string message, FontStyle style = null, bool replace = false) => Client.SendMessage(qq, message, style, replace);
        public bool SendTempMessage(uint externalId, uint qq, string message, FontStyle style = null) => Client.SendTempMessage(externalId, qq, message, style);
        public bool SendSubjectMessage(uint subjectId, string message, FontStyle style = null) => Client.SendSubjectMessage(subjectId, message, style);
        public bool RemoveMember(uint externalId, uint qq, bool refuseAgain, bool notice = true) => Client.RemoveMember(externalId, qq, refuseAgain, notice);
        public bool ModifyMemberCard(uint externalId, uint qq, string card) => Client.ModifyMemberCard(externalId, qq, card);
        public string Silenced(uint externalId, uint qq, uint seconds) => Client.Silenced(externalId, qq, seconds);
        public bool SilencedALL(uint externalId, bool silenced) => Client.SilencedALL(externalId, silenced);
        public bool AgreeJoinCluster(uint externalId, uint qq, bool agree, string message = "") => Client.AgreeJoinCluster(externalId, qq, agree, message);
        public bool AgreeFriendInvite(uint qq, byte answer, string message = "") => Client.AgreeFriendInvite(qq, answer, message);
        public bool AgreeAddedToClusterInvite(uint externalId, bool agree, string message = "") => Client.AgreeAddedToClusterInvite(externalId, agree, message);
        public bool ExitCluster(uint externalId) => Client.ExitCluster(externalId);
        public Friend GetFriend(uint qq) => Client.GetFriend(qq);
        public Cluster GetCluster(uint externalId) => Client.GetCluster(externalId);
        public ClusterMember GetClusterMemberInfo(uint externalId, uint qq) => Client.GetClusterMemberInfo(externalId, qq);
        public bool AddFriend(uint qq, string message) => Client.AddFriend(qq, message);
        public bool JoinCluster(uint externalId, string message) => Client.JoinCluster(externalId, message);
        public bool ChangeQQStatus(QQStatus status, string message) => Client.ChangeQQStatus(status, message);
        public void Logout() => Client.Logout();
        public bool ModifySignature(string signature) => Client.ModifySignature(signature);
        public bool SendOfflineFile(uint qq, string file) => Client.SendOfflineFile(qq, file);
        public bool SendVerifyCode(string code) => Client.SendVerifyCode(code);
        public bool SendVibration(uint qq) => Client.SendVibration(qq);
        public void SearchGroupMembers(uint externalId) => Client.SearchGroupMembers(externalId);
        public QQLevel GetQQLevel(uint qq) => Client.GetQQLevel(qq);
        public Cluster GetGroupInfoEn(uint externalId) => Client.GetGroupInfoEn(externalId);
        public void DownloadQQImages(uint qq, string message) => Client.DownloadQQImages(qq, message);
        public void DownloadQQAudios(uint qq, string message) => Client.DownloadQQAudios(qq, message);
        public void DownloadClusterImages(uint externalId, string message) => Client.DownloadClusterImages(externalId, message);
        public void DownloadClusterAudios(uint externalId, string message) => Client.DownloadClusterAudios(externalId, message);
        #endregion
    }
}

/*
 * The base class of every plugin. The host makes a plugin, hands it the client (InitQQClient), then
 * calls Install and Start; Stop, ShowForm and UnInstall follow the user's choices in the main window.
 * Its events add and remove handlers on the one QQClientSDK that the client holds, and its actions
 * are handed to the client. Stop takes off every handler the plugin put on. A handler that throws is
 * logged under the plugin's name, and the event still reaches the other plugins.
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

        private readonly Dictionary<Delegate, Delegate> guarded = new Dictionary<Delegate, Delegate>();

        /// <summary>
        /// 交给SDK的处理：出错时记下插件名和错误，不打断后面插件的处理
        /// </summary>
        private EventHandler<T> Guard<T>(EventHandler<T> value)
        {
            lock (guarded)
            {
                if (!guarded.TryGetValue(value, out var handler))
                {
                    guarded[value] = handler = new EventHandler<T>((s, e) =>
                    {
                        try
                        {
                            value(s, e);
                        }
                        catch (Exception ex)
                        {
                            OnError(ex);
                        }
                    });
                }
                return (EventHandler<T>)handler;
            }
        }

        public event EventHandler<LoginSuccessedQQEventArgs> LoginSuccessed { add { Hook(() => SDK.LoginSuccessed += Guard(value), () => SDK.LoginSuccessed -= Guard(value)); } remove { SDK.LoginSuccessed -= Guard(value); } }
        public event EventHandler<ReceiveNormalIMQQEventArgs> ReceiveNormalIM { add { Hook(() => SDK.ReceiveNormalIM += Guard(value), () => SDK.ReceiveNormalIM -= Guard(value)); } remove { SDK.ReceiveNormalIM -= Guard(value); } }
        public event EventHandler<ReceiveTempIMQQEventArgs> ReceiveTempIM { add { Hook(() => SDK.ReceiveTempIM += Guard(value), () => SDK.ReceiveTempIM -= Guard(value)); } remove { SDK.ReceiveTempIM -= Guard(value); } }
        public event EventHandler<ReceiveVibrationQQEventArgs> ReceiveVibration { add { Hook(() => SDK.ReceiveVibration += Guard(value), () => SDK.ReceiveVibration -= Guard(value)); } remove { SDK.ReceiveVibration -= Guard(value); } }
        public event EventHandler<ReceiveSubjectIMQQEventArgs> ReceiveSubjectIM { add { Hook(() => SDK.ReceiveSubjectIM += Guard(value), () => SDK.ReceiveSubjectIM -= Guard(value)); } remove { SDK.ReceiveSubjectIM -= Guard(value); } }
        public event EventHandler<ReceiveClusterIMQQEventArgs> ReceiveClusterIM { add { Hook(() => SDK.ReceiveClusterIM += Guard(value), () => SDK.ReceiveClusterIM -= Guard(value)); } remove { SDK.ReceiveClusterIM -= Guard(value); } }
        public event EventHandler<LostConnectionQQEventArgs> LostConnection { add { Hook(() => SDK.LostConnection += Guard(value), () => SDK.LostConnection -= Guard(value)); } remove { SDK.LostConnection -= Guard(value); } }
        public event EventHandler<SignatureChangedQQEventArgs> SignatureChanged { add { Hook(() => SDK.SignatureChanged += Guard(value), () => SDK.SignatureChanged -= Guard(value)); } remove { SDK.SignatureChanged -= Guard(value); } }
        public event EventHandler<StatusChangedQQEventArgs> StatusChanged { add { Hook(() => SDK.StatusChanged += Guard(value), () => SDK.StatusChanged -= Guard(value)); } remove { SDK.StatusChanged -= Guard(value); } }
        public event EventHandler<AddedToClusterInviteQQEventArgs> AddedToClusterInvite { add { Hook(() => SDK.AddedToClusterInvite += Guard(value), () => SDK.AddedToClusterInvite -= Guard(value)); } remove { SDK.AddedToClusterInvite -= Guard(value); } }
        public event EventHandler<AddedToClusterQQEventArgs> AddedToCluster { add { Hook(() => SDK.AddedToCluster += Guard(value), () => SDK.AddedToCluster -= Guard(value)); } remove { SDK.AddedToCluster -= Guard(value); } }
        public event EventHandler<RejectJoinClusterQQEventArgs> RejectJoinCluster { add { Hook(() => SDK.RejectJoinCluster += Guard(value), () => SDK.RejectJoinCluster -= Guard(value)); } remove { SDK.RejectJoinCluster -= Guard(value); } }
        public event EventHandler<AddToClusterNeedAuthQQEventArgs> AddToClusterNeedAuth { add { Hook(() => SDK.AddToClusterNeedAuth += Guard(value), () => SDK.AddToClusterNeedAuth -= Guard(value)); } remove { SDK.AddToClusterNeedAuth -= Guard(value); } }
        public event EventHandler<MemberExitClusterQQEventArgs> MemberExitCluster { add { Hook(() => SDK.MemberExitCluster += Guard(value), () => SDK.MemberExitCluster -= Guard(value)); } remove { SDK.MemberExitCluster -= Guard(value); } }
        public event EventHandler<ClusterEventArgs> ClusterEvent { add { Hook(() => SDK.ClusterEvent += Guard(value), () => SDK.ClusterEvent -= Guard(value)); } remove { SDK.ClusterEvent -= Guard(value); } }
        public event EventHandler<AddMeFriendQQEventArgs> AddMeFriend { add { Hook(() => SDK.AddMeFriend += Guard(value), () => SDK.AddMeFriend -= Guard(value)); } remove { SDK.AddMeFriend -= Guard(value); } }
        public event EventHandler<AddMeFriendNeedAuthQQEventArgs> AddMeFriendNeedAuth { add { Hook(() => SDK.AddMeFriendNeedAuth += Guard(value), () => SDK.AddMeFriendNeedAuth -= Guard(value)); } remove { SDK.AddMeFriendNeedAuth -= Guard(value); } }
        public event EventHandler<CardChangedQQEventArgs> CardChanged { add { Hook(() => SDK.CardChanged += Guard(value), () => SDK.CardChanged -= Guard(value)); } remove { SDK.CardChanged -= Guard(value); } }
        public event EventHandler<ClusterAdminChangedQQEventArgs> ClusterAdminChanged { add { Hook(() => SDK.ClusterAdminChanged += Guard(value), () => SDK.ClusterAdminChanged -= Guard(value)); } remove { SDK.ClusterAdminChanged -= Guard(value); } }
        public event EventHandler<KeepAliveQQEventArgs> KeepAlive { add { Hook(() => SDK.KeepAlive += Guard(value), () => SDK.KeepAlive -= Guard(value)); } remove { SDK.KeepAlive -= Guard(value); } }
        public event EventHandler<QQLevelQQEventArgs> QQLevel { add { Hook(() => SDK.QQLevel += Guard(value), () => SDK.QQLevel -= Guard(value)); } remove { SDK.QQLevel -= Guard(value); } }
        public event EventHandler<LicenceQQEventArgs> Licence { add { Hook(() => SDK.Licence += Guard(value), () => SDK.Licence -= Guard(value)); } remove { SDK.Licence -= Guard(value); } }
        public event EventHandler<ClusterNoticeChangedEventArgs> ClusterNoticeChanged { add { Hook(() => SDK.ClusterNoticeChanged += Guard(value), () => SDK.ClusterNoticeChanged -= Guard(value)); } remove { SDK.ClusterNoticeChanged -= Guard(value); } }
        public event EventHandler<SilencedQQEventArgs> SilencedQQEvent { add { Hook(() => SDK.SilencedQQEvent += Guard(value), () => SDK.SilencedQQEvent -= Guard(value)); } remove { SDK.SilencedQQEvent -= Guard(value); } }
        public event EventHandler<QQPayEventArgs> QQPayEvent { add { Hook(() => SDK.QQPayEvent += Guard(value), () => SDK.QQPayEvent -= Guard(value)); } remove { SDK.QQPayEvent -= Guard(value); } }
        public event EventHandler<SignQQEventArgs> SignQQEvent { add { Hook(() => SDK.SignQQEvent += Guard(value), () => SDK.SignQQEvent -= Guard(value)); } remove { SDK.SignQQEvent -= Guard(value); } }
        public event EventHandler<RecallEventArgs> RecallQQEvent { add { Hook(() => SDK.RecallQQEvent += Guard(value), () => SDK.RecallQQEvent -= Guard(value)); } remove { SDK.RecallQQEvent -= Guard(value); } }
        public event EventHandler<OutputReplaceEventArgs> OutputReplace { add { Hook(() => SDK.OutputReplace += Guard(value), () => SDK.OutputReplace -= Guard(value)); } remove { SDK.OutputReplace -= Guard(value); } }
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
        /// 记下插件出的错：错误日志，和写日志一样显示插件名和错误
        /// </summary>
        internal void OnError(Exception ex)
        {
            QQLog.Error(FileName, ex);
            OnLog(PluginName + " (" + FileName + "):", ex.Message);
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

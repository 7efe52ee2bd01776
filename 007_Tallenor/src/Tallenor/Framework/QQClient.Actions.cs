/*
 * The actions of QQClient that need the server. Until the protocol part joins them, each says by an
 * exception that it cannot reach a server.
 */
using System;
using Protocol;
using Packets;
using Tallenor.Framework.Entities;

namespace Tallenor.Framework
{
    public partial class QQClient
    {
        private static Exception NotConnected(string action) => new InvalidOperationException("QQClient." + action + ": no connection to a QQ server");

        public bool SendClusterMessage(Cluster cluster, ClusterMember member, string message, FontStyle style = null, bool at = true, bool replace = true) => throw NotConnected(nameof(SendClusterMessage));
        public bool SendClusterMessage(uint externalId, string message, FontStyle style = null) => throw NotConnected(nameof(SendClusterMessage));
        public bool SendClusterMessage(uint externalId, uint qq, string message, FontStyle style = null, bool at = true, bool replace = true) => throw NotConnected(nameof(SendClusterMessage));
        public bool SendMessage(uint qq, string message, FontStyle style = null, bool replace = false) => throw NotConnected(nameof(SendMessage));
        public bool SendTempMessage(uint externalId, uint qq, string message, FontStyle style = null) => throw NotConnected(nameof(SendTempMessage));
        public bool SendSubjectMessage(uint subjectId, string message, FontStyle style = null) => throw NotConnected(nameof(SendSubjectMessage));
        public bool RemoveMember(uint externalId, uint qq, bool refuseAgain, bool notice = true) => throw NotConnected(nameof(RemoveMember));
        public bool ModifyMemberCard(uint externalId, uint qq, string card) => throw NotConnected(nameof(ModifyMemberCard));
        public string Silenced(uint externalId, uint qq, uint seconds) => throw NotConnected(nameof(Silenced));
        public bool SilencedALL(uint externalId, bool silenced) => throw NotConnected(nameof(SilencedALL));
        public bool AgreeJoinCluster(uint externalId, uint qq, bool agree, string message = "") => throw NotConnected(nameof(AgreeJoinCluster));
        public bool AgreeFriendInvite(uint qq, byte answer, string message = "") => throw NotConnected(nameof(AgreeFriendInvite));
        public bool AgreeAddedToClusterInvite(uint externalId, bool agree, string message = "") => throw NotConnected(nameof(AgreeAddedToClusterInvite));
        public bool ExitCluster(uint externalId) => throw NotConnected(nameof(ExitCluster));
        public bool AddFriend(uint qq, string message) => throw NotConnected(nameof(AddFriend));
        public bool JoinCluster(uint externalId, string message) => throw NotConnected(nameof(JoinCluster));
        public bool ChangeQQStatus(QQStatus status, string message) => throw NotConnected(nameof(ChangeQQStatus));
        public void Logout() => throw NotConnected(nameof(Logout));
        public bool ModifySignature(string signature) => throw NotConnected(nameof(ModifySignature));
        public bool SendOfflineFile(uint qq, string file) => throw NotConnected(nameof(SendOfflineFile));
        public bool SendVerifyCode(string code) => throw NotConnected(nameof(SendVerifyCode));
        public bool SendVibration(uint qq) => throw NotConnected(nameof(SendVibration));
        public void SearchGroupMembers(uint externalId) => throw NotConnected(nameof(SearchGroupMembers));
        public QQLevel GetQQLevel(uint qq) => throw NotConnected(nameof(GetQQLevel));
        public bool SendAudio(uint qq, string file) => throw NotConnected(nameof(SendAudio));
        /// <summary>把消息里的图片、语音存到本地缓存</summary>
        public void DownloadQQImages(uint qq, string message) => throw NotConnected(nameof(DownloadQQImages));
        public void DownloadQQAudios(uint qq, string message) => throw NotConnected(nameof(DownloadQQAudios));
        public void DownloadClusterImages(uint externalId, string message) => throw NotConnected(nameof(DownloadClusterImages));
        public void DownloadClusterAudios(uint externalId, string message) => throw NotConnected(nameof(DownloadClusterAudios));

        /// <summary>
        /// @某人 的消息文字
        /// </summary>
        internal string PmUKSMGNmA(string mention) => mention;

        internal void Send(PendingRequest request, int timeout) => throw NotConnected(nameof(Send));

        /// <summary>
        /// 发送并等待回复
        /// </summary>
        internal Packet WIpKcT69xf(PendingRequest request, int timeout) => throw NotConnected(nameof(Send));
    }
}

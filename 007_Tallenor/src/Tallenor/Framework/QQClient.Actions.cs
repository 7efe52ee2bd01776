/*
 * The actions of QQClient that need the server, each built as the request the protocol code defines
 * and sent over the signed-in link (QQClient.Net.cs). Before it leaves, a text goes through
 * QQClientSDK.OutputReplace (Type 0 friend, 1 group, 2 temp, 3 discussion), whose handlers may change
 * or cancel it. The protocol code holds no request for a friend, temp or discussion message nor for
 * the friend and account commands; these go as a raw body (Messaging.ClientPayloadMessage):
 *   CommandCode.Message: [u8 type][u32 QQ or discussion][u32 group number][message elements]
 *   CommandCode.Command: [u8 command][u32 QQ][u8 answer][u16 n][UTF-8 text]
 * An action without a server says so by an exception and fakes no result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using App.Clusters.Card;
using App.Clusters.ExternalIds;
using App.Clusters.Leave;
using App.Clusters.Messages;
using App.Clusters.Status;
using App.Clusters.Toggle;
using App.Net.ClusterJoin;
using App.Net.ClusterKick;
using ClusterInfoReply;
using ClusterJoinReply;
using MessageKinds;
using Messaging;
using Protocol;
using Packets;
using Buffers;
using Tallenor.Framework.ClusterMessages;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using CommandCode = CommandId.CommandCode;

namespace Tallenor.Framework
{
    public partial class QQClient
    {
        /// <summary>the commands of a raw CommandCode.Command request</summary>
        internal enum AccountCommand : byte
        {
            AddFriend = 1, AnswerFriend = 2, Vibration = 3, VerifyCode = 4, Logout = 5,
        }

        private static Exception NotConnected(string action) => new InvalidOperationException("QQClient." + action + ": no connection to a QQ server");

        private static uint clusterSequence;

        /// <summary>
        /// 发出前交给OutputReplace：返回null表示取消
        /// </summary>
        private string OutputReplace(byte type, uint externalId, uint qq, string message)
        {
            var e = new OutputReplaceEventArgs { Type = type, ExternalId = externalId, QQ = qq, Message = message };
            SDK.OnOutputReplace(this, e);
            return e.Cancel ? null : e.Message;
        }

        public bool SendClusterMessage(Cluster cluster, ClusterMember member, string message, FontStyle style = null, bool at = true, bool replace = true)
        {
            if (at && member != null)
            {
                message = "@" + (string.IsNullOrEmpty(member.CardOrName) ? member.QQ.ToString() : member.CardOrName) + " " + message;
            }
            if (replace && (message = OutputReplace(1, cluster.ExternalId, member?.QQ ?? 0, message)) == null)
            {
                return false;
            }
            bool sent = true;
            var blocks = MessageHandler.BuildMessageData(this, new[] { message }, cluster.ExternalId);
            for (int i = 0; i < blocks.Count; i++)
            {
                var request = new ClusterInfoPacket(this) { ClusterId = cluster.ClusterId };
                request.SetMessage(new ClusterIM(this) { ClusterId = cluster.ClusterId, ContentType = (byte)blocks.Count, Fragment = (byte)i, Payload = blocks[i] });
                request.SetSequence(++clusterSequence);
                request.SetFontStyle(style);
                var reply = SendAndWait(request, ReplyTimeout) as ClusterJoinPacket;
                sent &= reply != null && reply.GetReplyCode() == 0;
            }
            return sent;
        }

        public bool SendClusterMessage(uint externalId, string message, FontStyle style = null) => SendClusterMessage(Known(externalId), null, message, style, false);

        public bool SendClusterMessage(uint externalId, uint qq, string message, FontStyle style = null, bool at = true, bool replace = true)
        {
            var cluster = Known(externalId);
            return SendClusterMessage(cluster, GetClusterMemberInfo(externalId, qq) ?? new ClusterMember { QQ = qq }, message, style, at, replace);
        }

        public bool SendMessage(uint qq, string message, FontStyle style = null, bool replace = false) => SendText(0, qq, 0, message, replace);

        public bool SendTempMessage(uint externalId, uint qq, string message, FontStyle style = null) => SendText(2, qq, externalId, message, true);

        public bool SendSubjectMessage(uint subjectId, string message, FontStyle style = null) => SendText(3, subjectId, 0, message, true);

        /// <summary>
        /// 好友、临时会话、讨论组消息
        /// </summary>
        private bool SendText(byte type, uint qq, uint externalId, string message, bool replace)
        {
            if (replace && (message = OutputReplace(type, externalId, qq, message)) == null)
            {
                return false;
            }
            foreach (var block in MessageHandler.BuildMessageData(this, new[] { message }, qq))
            {
                SendRaw(CommandCode.Message, new PacketBuffer().WriteByte(type).WriteUInt32(qq).WriteUInt32(externalId).WriteBytes(block).ToArray());
            }
            return true;
        }

        private void SendRaw(CommandCode command, byte[] body) => Send(new Messaging.ClientPayloadMessage(this, command) { Content = body }, ReplyTimeout);

        private void SendCommand(AccountCommand command, uint qq, byte answer, string text) =>
            SendRaw(CommandCode.Command, new PacketBuffer().WriteByte((byte)command).WriteUInt32(qq).WriteByte(answer).WriteBlock(Encoding.UTF8.GetBytes(text ?? "")).ToArray());

        private Cluster Known(uint externalId) => GetCluster(externalId) ?? throw new InvalidOperationException("QQClient: group " + externalId + " is not among the bot's groups");

        /// <summary>
        /// 群请求的回复：[类别][结果]...，结果0为成功
        /// </summary>
        private bool Ask(ClusterRequest request)
        {
            var reply = SendAndWait(request, ReplyTimeout);
            return reply?.Payload() != null && reply.Payload().Length > 1 && reply.Payload()[1] == 0;
        }

        public bool RemoveMember(uint externalId, uint qq, bool refuseAgain, bool notice = true)
        {
            var cluster = Known(externalId);
            var request = new ClusterKickPacket(this) { ClusterId = cluster.ClusterId };
            request.SetMemberId(qq);
            var reply = SendAndWait(request, ReplyTimeout) as ClusterJoinHandler;
            if (reply == null || reply.GetState() != 0)
            {
                return false;
            }
            lock (cluster.members)
            {
                cluster.members.RemoveAll(m => m.QQ == qq);
            }
            return true;
        }

        public bool ModifyMemberCard(uint externalId, uint qq, string card)
        {
            var cluster = Known(externalId);
            if (!Ask(new ClusterCardRequest(this) { ClusterId = cluster.ClusterId, QQ = qq, Card = card ?? "" }))
            {
                return false;
            }
            var member = GetClusterMemberInfo(externalId, qq);
            if (member != null)
            {
                member.OldCard = member.Card;
                member.Card = card;
            }
            return true;
        }

        /// <summary>
        /// 禁言，秒数为0时解除；成功时返回空串，服务器拒绝时返回null
        /// </summary>
        public string Silenced(uint externalId, uint qq, uint seconds) =>
            Ask(new ClusterStatusRequest(this) { ClusterId = Known(externalId).ClusterId, QQ = qq, Time = seconds }) ? string.Empty : null;

        public bool SilencedALL(uint externalId, bool silenced)
        {
            var request = new ClusterToggleRequest(this) { ClusterId = Known(externalId).ClusterId };
            request.SetBroadcast(silenced);
            return Ask(request);
        }

        public bool AgreeJoinCluster(uint externalId, uint qq, bool agree, string message = "") =>
            Answer(Known(externalId), qq, agree ? ClusterMessageKind.Approve : ClusterMessageKind.Deny, message);

        public bool AgreeAddedToClusterInvite(uint externalId, bool agree, string message = "")
        {
            var cluster = GetCluster(externalId) ?? User.Sessions.Where(s => s.ExternalId == externalId).Select(s => new Cluster { ClusterId = s.ClusterId, ExternalId = externalId }).LastOrDefault();
            if (cluster == null)
            {
                throw new InvalidOperationException("QQClient.AgreeAddedToClusterInvite: no invitation to group " + externalId);
            }
            var inviter = User.Sessions.LastOrDefault(s => s.ExternalId == externalId)?.UserId ?? 0;
            return Answer(cluster, inviter, agree ? ClusterMessageKind.ApproveInvitation : ClusterMessageKind.DenyInvitation, message);
        }

        /// <summary>
        /// 回答加群请求或邀请，带上请求推来的会话数据
        /// </summary>
        private bool Answer(Cluster cluster, uint qq, ClusterMessageKind kind, string message)
        {
            var session = User.Sessions.LastOrDefault(s => s.ClusterId == cluster.ClusterId && s.UserId == qq);
            var request = new ClusterMessagePacket(this) { ClusterId = cluster.ClusterId, RequestId = qq, Message = message };
            request.SetMessageKind(kind);
            request.SetPayload(session?.GetPayload() ?? new byte[0]);
            if (!Ask(request))
            {
                return false;
            }
            if (session != null)
            {
                User.Sessions.Remove(session);
            }
            return true;
        }

        public bool ExitCluster(uint externalId)
        {
            var cluster = Known(externalId);
            if (!Ask(new ClusterLeaveRequest(this) { ClusterId = cluster.ClusterId }))
            {
                return false;
            }
            lock (User.Clusters)
            {
                User.Clusters.Remove(cluster);
            }
            return true;
        }

        public bool JoinCluster(uint externalId, string message)
        {
            // the group's inner number first, then the request with its message
            var found = SendAndWait(new ClusterExternalIdPacket(this) { ExternalId = externalId }, ReplyTimeout);
            if (found?.Payload() == null || found.Payload().Length < 6 || found.Payload()[1] != 0)
            {
                return false;
            }
            var request = new ClusterMessagePacket(this) { ClusterId = new PacketBuffer(found.Payload().Skip(2).ToArray()).ReadUInt32(), Message = message };
            request.SetMessageKind(ClusterMessageKind.Text);
            request.SetPayload(new byte[0]);
            return Ask(request);
        }

        public bool AddFriend(uint qq, string message)
        {
            SendCommand(AccountCommand.AddFriend, qq, 0, message);
            return true;
        }

        public bool AgreeFriendInvite(uint qq, byte answer, string message = "")
        {
            SendCommand(AccountCommand.AnswerFriend, qq, answer, message);
            if (answer == 4)
            {
                // accepted: the asker now has the bot as a friend
                SDK.OnAddMeFriend(this, new AddMeFriendQQEventArgs { QQ = qq });
            }
            return true;
        }

        public bool SendVibration(uint qq)
        {
            SendCommand(AccountCommand.Vibration, qq, 0, "");
            return true;
        }

        public bool SendVerifyCode(string code)
        {
            SendCommand(AccountCommand.VerifyCode, User.QQ, 0, code);
            return true;
        }

        public void Logout()
        {
            SendCommand(AccountCommand.Logout, User.QQ, 0, "");
            keepAliveTimer?.Dispose();
            User.SetLoggedIn(false);
            User.LoginStatus = LoginStatus.Logout;
            connection.Disconnect();
            SDK.OnLoginStatusChanged(this, new LoginStatusChangedQQEventArgs { LoginStatus = User.LoginStatus });
        }

        public bool ChangeQQStatus(QQStatus status, string message)
        {
            var request = new ProfilePackets.ProfileUpdatePacket(this);
            request.SetCommandCode(Commands.CommandCode.ChangeQQStatus);
            if (SendAndWait(request, ReplyTimeout) == null)
            {
                return false;
            }
            User.Status = status;
            User.StatusInfo = message;
            return true;
        }

        public bool ModifySignature(string signature)
        {
            var request = new ProfilePackets.ProfileUpdatePacket(this) { Signature = signature ?? "" };
            request.SetCommandCode(Commands.CommandCode.ChangeQQSignature);
            if (SendAndWait(request, ReplyTimeout) == null)
            {
                return false;
            }
            User.Signature.Sig = signature;
            return true;
        }

        /// <summary>
        /// 重新取群资料和成员
        /// </summary>
        public void SearchGroupMembers(uint externalId) => LoadMembers(Known(externalId));

        /// <summary>
        /// 协议代码里没有等级查询：返回null（调用者把null当作未知）
        /// </summary>
        public QQLevel GetQQLevel(uint qq) => null;

        /// <summary>
        /// 文件、语音走文件服务器（htdata2.qq.com），这里连不上：返回false，不假装发出
        /// </summary>
        public bool SendOfflineFile(uint qq, string file)
        {
            QQLog.Write("QQClient.SendOfflineFile: no file server; {0} not sent to {1}", file, qq);
            return false;
        }

        public bool SendAudio(uint qq, string file)
        {
            QQLog.Write("QQClient.SendAudio: no file server; {0} not sent to {1}", file, qq);
            return false;
        }

        /// <summary>把消息里的图片、语音存到本地缓存：图片和语音在网上的图片服务器，这里连不上，只记日志</summary>
        public void DownloadQQImages(uint qq, string message) => NoFileServer("DownloadQQImages", qq);
        public void DownloadQQAudios(uint qq, string message) => NoFileServer("DownloadQQAudios", qq);
        public void DownloadClusterImages(uint externalId, string message) => NoFileServer("DownloadClusterImages", externalId);
        public void DownloadClusterAudios(uint externalId, string message) => NoFileServer("DownloadClusterAudios", externalId);

        private static void NoFileServer(string action, uint from) => QQLog.Write("QQClient.{0}: no file server; nothing fetched from {1}", action, from);
    }
}

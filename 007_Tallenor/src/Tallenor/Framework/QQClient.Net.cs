/*
 * QQClient's link to the QQ server: it signs in to the server named in the host settings
 * (TallenorConfig.Server, "host:port"), keeps the link alive, loads the friends, groups and members,
 * sends requests and waits for their replies, and turns each push of the server into the
 * QQClientSDK event the plugins hear.
 *
 * Sign-in, on the raw login commands (their bodies are not under the ticket key):
 *   Touch (0x0825)  client: ChallengeA (16 bytes)                 server: its nonce (16 bytes)
 *   Login (0x0836)  client: TEA[LoginKey](ChallengeA, nonce)      server: 00 TEA[LoginKey](TicketKey 16, u8 n, nick)
 *                                                                 or 01 when the password does not fit
 * LoginKey = MD5(MD5(password), u32 0, u32 QQ) as QQUser computes it, so both sides end with the same
 * TicketKey, under which every later body goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using App.Clusters.Info;
using App.Clusters.Roster;
using App.Net.ClusterKick;
using App.Protocol.KeepAlive;
using ClusterPackets;
using Crypto;
using Events;
using FriendUploadPackets;
using Networking.Sessions;
using Packets;
using Protocol;
using Buffers;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using CommandCode = CommandId.CommandCode;
using PushCommand = Commands.CommandId;

namespace Tallenor.Framework
{
    public partial class QQClient
    {
        /// <summary>how long a sign-in or a request waits for the server (ms)</summary>
        public static int ReplyTimeout = 5000;
        /// <summary>time between two keep-alives (ms)</summary>
        public static int KeepAliveInterval = 60000;

        private PacketConnection connection;
        private readonly AutoResetEvent loginReply = new AutoResetEvent(false);
        private Timer keepAliveTimer;
        private uint aliveCount;
        private bool loadingContacts;
        /// <summary>the last group messages, so that a recall names the message it takes back</summary>
        private readonly List<ReceiveClusterIMQQEventArgs> recentClusterIMs = new List<ReceiveClusterIMQQEventArgs>();
        /// <summary>抖过我的QQ：第一次抖时First为true</summary>
        private readonly HashSet<uint> vibrated = new HashSet<uint>();

        /// <summary>
        /// 登录设置里的服务器（TallenorConfig.Server，"主机:端口"）；密码不对时返回false，User.LoginStatus为WrongPassword
        /// </summary>
        public bool Login()
        {
            connection?.Disconnect();
            User.SetLoggedIn(false);
            User.LoginStatus = LoginStatus.Logining;
            User.Server = ParseServer(TallenorConfig.Me.Server);
            connection = new PacketConnection(this, AddressFamily.InterNetwork, User.IsUdp ? SocketType.Dgram : SocketType.Stream, User.IsUdp ? ProtocolType.Udp : ProtocolType.Tcp);
            connection.AddRawPacketHandler(OnRawPacket);
            connection.AddPacketReceived(OnPacket);
            connection.AddPacketExpired(OnPacketExpired);
            loginReply.Reset();
            if (connection.Login(User.Server))
            {
                // the login packets are not tracked, so over UDP a lost one is sent again here
                for (int i = 0; i < 3 && User.LoginStatus == LoginStatus.Logining && !User.IsLoggedIn(); i++)
                {
                    connection.SendRaw(Raw(CommandCode.Touch, User.GetChallengeA()));
                    loginReply.WaitOne(ReplyTimeout);
                }
            }
            if (!User.IsLoggedIn())
            {
                if (User.LoginStatus == LoginStatus.Logining)
                {
                    User.LoginStatus = LoginStatus.Failed;
                }
                connection.Disconnect();
                SDK.OnLoginStatusChanged(this, new LoginStatusChangedQQEventArgs { LoginStatus = User.LoginStatus });
                return false;
            }
            User.LoginTime = DateTime.Now;
            LoadContacts();
            SDK.OnLoginStatusChanged(this, new LoginStatusChangedQQEventArgs { LoginStatus = User.LoginStatus });
            SDK.OnLoginSuccessed(this, new LoginSuccessedQQEventArgs());
            keepAliveTimer?.Dispose();
            keepAliveTimer = new Timer(state => KeepAlive(), null, KeepAliveInterval, KeepAliveInterval);
            return true;
        }

        private static IPEndPoint ParseServer(string server)
        {
            int colon = server?.LastIndexOf(':') ?? -1;
            if (colon <= 0)
            {
                throw new InvalidOperationException("QQClient.Login: the host settings name no QQ server (Server = host:port)");
            }
            var host = server.Substring(0, colon);
            IPAddress address;
            if (!IPAddress.TryParse(host, out address))
            {
                address = Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
            }
            return new IPEndPoint(address, int.Parse(server.Substring(colon + 1)));
        }

        /// <summary>a login request: its body goes as it is, the login code encrypts it itself</summary>
        private byte[] Raw(CommandCode command, byte[] body) => new Messaging.ClientPayloadMessage(this, command) { Content = body }.BuildRequest();

        private void OnRawPacket(ushort command, byte[] data)
        {
            // header of 14 bytes, the body, one trailing byte
            var body = data.Skip(14).Take(data.Length - 15).ToArray();
            switch ((CommandCode)command)
            {
                case CommandCode.Touch:
                    User.SetServerNonce(body);
                    connection.SendRaw(Raw(CommandCode.Login, new TeaCipher().Encrypt(User.GetChallengeA().Concat(body).ToArray(), User.GetLoginKey())));
                    break;
                case CommandCode.Login:
                    var plain = body.Length > 1 && body[0] == 0 ? new TeaCipher().Decrypt(body.Skip(1).ToArray(), User.GetLoginKey()) : null;
                    if (plain == null)
                    {
                        User.LoginStatus = LoginStatus.WrongPassword;
                    }
                    else
                    {
                        var buffer = new PacketBuffer(plain);
                        User.SetTicketKey(buffer.ReadBytes(16));
                        User.NickName = buffer.ReadString(buffer.ReadByte());
                        User.LoginStatus = LoginStatus.Login;
                        User.SetLoggedIn(true);
                    }
                    loginReply.Set();
                    break;
            }
        }

        /// <summary>
        /// 好友、群、群成员和名片
        /// </summary>
        private void LoadContacts()
        {
            loadingContacts = true;
            try
            {
                SendAndWait(new ClusterListPacket(this), ReplyTimeout);
                List<Cluster> clusters;
                lock (User.Clusters)
                {
                    clusters = User.Clusters.ToList();
                }
                clusters.ForEach(LoadMembers);
                List<Friend> friends;
                lock (User.Friends)
                {
                    friends = User.Friends.ToList();
                }
                if (friends.Count > 0)
                {
                    var request = new FriendListPacket(this);
                    request.SetFriendList(friends);
                    SendAndWait(request, ReplyTimeout);
                }
            }
            finally
            {
                loadingContacts = false;
            }
        }

        private void LoadMembers(Cluster cluster)
        {
            // member 0: nobody is removed, the server answers with the group and its members
            SendAndWait(new ClusterKickPacket(this) { ClusterId = cluster.ClusterId }, ReplyTimeout);
            SendAndWait(new ClusterInfoRequest(this) { ClusterId = cluster.ClusterId }, ReplyTimeout);
        }

        private void KeepAlive()
        {
            if (User.IsLoggedIn())
            {
                Send(new KeepAliveRequest(this), ReplyTimeout);
                User.KeepAliveTime = DateTime.Now;
            }
        }

        internal void Send(PendingRequest request, int timeout)
        {
            if (!User.IsLoggedIn())
            {
                throw NotConnected(request.GetType().Name);
            }
            connection.SendPacket(request);
        }

        /// <summary>
        /// 发送并等待回复；没有回复时返回null
        /// </summary>
        internal Packet SendAndWait(PendingRequest request, int timeout)
        {
            Send(request, timeout);
            request.Completion().WaitOne(timeout);
            return request.RequestPacket();
        }

        private void OnPacketExpired(object sender, PacketEventArgs<Packet, PendingRequest> e)
        {
            e.GetRequest().Completion().Set();
            if (e.GetRequest() is KeepAliveRequest && User.IsLoggedIn())
            {
                User.SetLoggedIn(false);
                User.LoginStatus = LoginStatus.Logout;
                keepAliveTimer?.Dispose();
                SDK.OnLostConnection(this, new LostConnectionQQEventArgs());
            }
        }

        private void OnPacket(object sender, PacketEventArgs<Packet, PendingRequest> e)
        {
            try
            {
                switch (e.GetPacket())
                {
                    case ClusterProtocol.ClusterPacket push:
                        OnPush(push);
                        break;
                    case ClusterRosterResponse roster when !loadingContacts && roster.GetMembers() != null:
                        roster.GetMembers().ForEach(m => SDK.OnCardChanged(this, new CardChangedQQEventArgs { Cluster = roster.GetCluster(), ClusterMember = m }));
                        break;
                    case FriendStatusPackets.FriendStatusResponse status when status.GetTargetFriend() != null:
                        SDK.OnStatusChanged(this, new StatusChangedQQEventArgs { friend = status.GetTargetFriend() });
                        break;
                    case Packet reply when e.GetRequest() is KeepAliveRequest:
                        SDK.OnKeepAlive(this, new KeepAliveQQEventArgs { AliveCount = ++aliveCount, QQStatus = User.Status, ServerTime = DateTime.Now });
                        break;
                }
            }
            catch (Exception ex)
            {
                QQLog.Error(this, ex);
            }
            e.GetRequest()?.Completion().Set();
        }

        /// <summary>
        /// 服务器推来的消息和通知交给插件
        /// </summary>
        private void OnPush(ClusterProtocol.ClusterPacket push)
        {
            var cluster = push.GetCurrentCluster();
            var im = push.GetImCluster();
            switch (push.GetOpcode())
            {
                case PushCommand.FriendMessage:
                case PushCommand.StrangerMessage:
                    var message = push.Message;
                    if (message.IsStatusNotice())
                    {
                        bool first;
                        lock (vibrated)
                        {
                            first = vibrated.Add(message.GetFromUin());
                        }
                        SDK.OnReceiveVibration(this, new ReceiveVibrationQQEventArgs { QQ = message.GetFromUin(), First = first });
                    }
                    else if (!string.IsNullOrEmpty(message.Message))
                    {
                        SDK.OnReceiveNormalIM(this, new ReceiveNormalIMQQEventArgs { QQ = message.GetFromUin(), Message = message.Message, SendTime = message.GetTime(), Style = message.GetFontStyle() });
                    }
                    break;
                case PushCommand.ClusterMessage:
                    if (string.IsNullOrEmpty(im.Message))
                    {
                        break;
                    }
                    push.GetSenderMember().LastTime = DateTime.Now;
                    var clusterIM = new ReceiveClusterIMQQEventArgs { Cluster = cluster, ClusterMember = push.GetSenderMember(), Message = im.Message, MessageId = im.MessageId, SendTime = im.SendTime, Style = new FontStyle() };
                    lock (recentClusterIMs)
                    {
                        recentClusterIMs.Add(clusterIM);
                        if (recentClusterIMs.Count > 500)
                        {
                            recentClusterIMs.RemoveRange(0, 250);
                        }
                    }
                    SDK.OnReceiveClusterIM(this, clusterIM);
                    break;
                case PushCommand.TempClusterMessage:
                    SDK.OnReceiveTempIM(this, new ReceiveTempIMQQEventArgs { QQ = im.Sender, ExternalId = cluster.ExternalId, Message = im.Message, SendTime = im.SendTime });
                    break;
                case PushCommand.ClusterSystemMessage:
                    SDK.OnReceiveSubjectIM(this, new ReceiveSubjectIMQQEventArgs { ClusterId = im.ClusterId, QQ = push.GetSourceQQ(), Message = im.Message, SendTime = DateTime.Now });
                    break;
                case PushCommand.MemberJoined:
                    lock (cluster.members)
                    {
                        if (!cluster.members.Contains(push.GetTargetMember()))
                        {
                            cluster.members.Add(push.GetTargetMember());
                        }
                    }
                    push.GetTargetMember().JoinTime = DateTime.Now;
                    SDK.OnAddedToCluster(this, new AddedToClusterQQEventArgs { Cluster = cluster, ClusterMember = push.GetTargetMember(), ClusterMemberAdmin = push.GetSenderMember() });
                    break;
                case PushCommand.JoinApproved:
                    SDK.OnAddedToCluster(this, new AddedToClusterQQEventArgs { Cluster = cluster, ClusterMember = new ClusterMember { QQ = User.QQ, Nick = User.NickName }, ClusterMemberAdmin = GetClusterMemberInfo(cluster.ExternalId, push.GetOperatorQQ()) ?? new ClusterMember { QQ = push.GetOperatorQQ() } });
                    break;
                case PushCommand.MemberLeft:
                    SDK.OnMemberExitCluster(this, new MemberExitClusterQQEventArgs { Cluster = cluster, ClusterMember = push.GetSenderMember(), ClusterMemberAdmin = push.GetTargetMember() });
                    break;
                case PushCommand.AdminChanged:
                    SDK.OnClusterAdminChanged(this, new ClusterAdminChangedQQEventArgs { Cluster = cluster, ClusterMember = push.GetSenderMember() });
                    break;
                case PushCommand.ClusterEvent:
                    SDK.OnClusterEvent(this, push.Event);
                    break;
                case PushCommand.JoinRequest:
                    SDK.OnAddToClusterNeedAuth(this, new AddToClusterNeedAuthQQEventArgs { Cluster = cluster, QQ = (push.GetSenderMember() ?? push.GetTargetMember()).QQ, Message = System.Text.Encoding.UTF8.GetString(push.GetAuthToken() ?? new byte[0]) });
                    break;
                case PushCommand.JoinRequestEx:
                    SDK.OnAddedToClusterInvite(this, new AddedToClusterInviteQQEventArgs { Cluster = cluster, ClusterMember = push.GetTargetMember(), ClusterMemberAdmin = push.GetSenderMember() });
                    break;
                case PushCommand.JoinApplication:
                    SDK.OnRejectJoinCluster(this, new RejectJoinClusterQQEventArgs { Cluster = cluster, ClusterMemberAdmin = push.GetTargetMember(), Message = push.GetMemberNote() });
                    break;
                case PushCommand.ClusterNotice:
                    SDK.OnClusterNoticeChanged(this, new ClusterNoticeChangedEventArgs { Cluster = cluster, QQ = push.GetSourceQQ(), OldNotice = cluster.Notice, Time = DateTime.Now });
                    break;
                case PushCommand.SignatureChanged:
                    SDK.OnSignatureChanged(this, new SignatureChangedQQEventArgs { friend = push.GetFriend() });
                    break;
                case PushCommand.AddFriendNeedAuth:
                    SDK.OnAddMeFriendNeedAuth(this, push.AddMeFriendNeedAuth);
                    break;
                case PushCommand.ClusterActivity when cluster != null && push.GetPacketType() == 12:
                    var target = push.GetTargetMember();
                    SDK.OnSilencedQQEvent(this, new SilencedQQEventArgs { Cluster = cluster, QQ = target?.QQ ?? 0, Time = push.Time, ClusterMember = target, ClusterMemberAdmin = push.GetSenderMember() });
                    break;
                case PushCommand.ClusterActivity when cluster != null && push.GetPacketType() == 17:
                    var recalled = push.GetSyncData().MemberInfo;
                    ReceiveClusterIMQQEventArgs original;
                    lock (recentClusterIMs)
                    {
                        original = recentClusterIMs.LastOrDefault(m => m.Cluster == cluster && m.MessageId == recalled.TimeInfo.Sequence);
                    }
                    SDK.OnRecallQQEvent(this, new RecallEventArgs
                    {
                        ClusterIM = original ?? new ReceiveClusterIMQQEventArgs { Cluster = cluster, ClusterMember = GetClusterMemberInfo(cluster.ExternalId, recalled.QQ) ?? new ClusterMember { QQ = recalled.QQ }, MessageId = recalled.TimeInfo.Sequence },
                        Time = Util.GetDateTime((int)recalled.TimeInfo.Time),
                    });
                    break;
            }
        }
    }
}

/*
 * The QQ client: the protocol's own rules (framing, TEA, a reply matched to its request, a resend) and,
 * through QQTestHost and the stand-in QQ server, sign-in, one delivery per kind of event and one request
 * per kind of action of the Plugin base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using App.Clusters.Leave;
using Crypto;
using Events;
using Networking.Sessions;
using Packets;
using Protocol;
using Buffers;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Xunit;
using CommandCode = CommandId.CommandCode;

namespace Tallenor.Tests
{
    public class QQProtocolTests
    {
        private static QQClient SignedClient()
        {
            var client = new QQClient(QQTestHost.BotQQ, "pw");
            client.User.SetTicketKey(Enumerable.Range(1, 16).Select(i => (byte)i).ToArray());
            return client;
        }

        [Fact]
        public void TeaRoundTripPadsToBlocksAndRefusesAnotherKey()
        {
            var key = Enumerable.Range(0, 16).Select(i => (byte)(i * 7)).ToArray();
            var data = System.Text.Encoding.UTF8.GetBytes("群消息 hello");
            var sealedData = new TeaCipher().Encrypt(data, key);
            Assert.Equal(0, sealedData.Length % 8);
            Assert.Equal(data, new TeaCipher().Decrypt(sealedData, key));
            Assert.NotEqual(data, new TeaCipher().Decrypt(sealedData, new byte[16]));
        }

        [Fact]
        public void BuiltRequestIsFramedWithHeaderPrefixEncryptedBodyAndEnd()
        {
            var client = SignedClient();
            var bytes = new ClusterLeaveRequest(client) { ClusterId = 0x01020304 }.BuildRequest();
            var b = new PacketBuffer(bytes);
            Assert.Equal(2, b.ReadByte());
            Assert.Equal(Defaults.ProtocolConstants.DefaultSessionId, b.ReadUInt16());
            Assert.Equal((ushort)CommandCode.Cluster, b.ReadUInt16());
            b.ReadUInt16();
            Assert.Equal(QQTestHost.BotQQ, b.ReadUInt32());
            Assert.Equal(new byte[] { 2, 0, 0 }, b.ReadBytes(3));
            Assert.Equal(Defaults.ProtocolConstants.ClientRevision, b.ReadUInt32());
            Assert.Equal(Defaults.ProtocolConstants.HeaderSeed, b.ReadUInt32());
            Assert.Equal(3, bytes[bytes.Length - 1]);
            var body = new TeaCipher().Decrypt(b.ReadBytes(b.Remaining() - 1), client.User.GetTicketKey());
            Assert.Equal(new byte[] { 122, 1, 2, 3, 4 }, body);
        }

        [Fact]
        public void ReplyIsMatchedToItsPendingRequestAndAnUnansweredOneIsSentAgainThenExpiresOnALostConnection()
        {
            var client = SignedClient();
            using (var peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                peer.Client.ReceiveTimeout = 8000;
                var connection = new PacketConnection(client, AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                var replies = new List<PacketEventArgs<Packet, PendingRequest>>();
                var replied = new ManualResetEvent(false);
                connection.AddPacketReceived((s, e) => { replies.Add(e); replied.Set(); });
                Assert.True(connection.Login((IPEndPoint)peer.Client.LocalEndPoint));

                var answered = new ClusterLeaveRequest(client) { ClusterId = 7 };
                connection.SendPacket(answered);
                var from = new IPEndPoint(IPAddress.Any, 0);
                var request = peer.Receive(ref from);
                // the same flag, command and sequence, then a body under the ticket key
                var reply = new PacketBuffer().WriteBytes(request.Take(7).ToArray()).WriteBytes(new byte[7])
                    .WriteBytes(new TeaCipher().Encrypt(new byte[] { 122, 0 }, client.User.GetTicketKey())).WriteByte(3).ToArray();
                peer.Send(reply, reply.Length, from);
                Assert.True(replied.WaitOne(5000));
                Assert.Same(answered, replies[0].GetRequest());
                Assert.Same(answered, replies[0].GetPacket().RequestPacket());

                var unanswered = new ClusterLeaveRequest(client) { ClusterId = 8 };
                var expired = new ManualResetEvent(false);
                connection.AddPacketExpired((s, e) => { if (e.GetRequest() == unanswered) expired.Set(); });
                connection.SendPacket(unanswered);
                var first = peer.Receive(ref from);
                var again = peer.Receive(ref from);
                Assert.Equal(first, again);
                // with a send left, a lost connection expires the request at its next deadline
                connection.Disconnect();
                Assert.True(expired.WaitOne(8000));
            }
        }
    }

    /// <summary>one stand-in and one signed-in client for the delivery and action tests</summary>
    public class QQHostFixture : IDisposable
    {
        public QQTestHost Host { get; } = QQTestHost.Start();
        public void Dispose() => Host.Dispose();
    }

    public class QQClientTests : IClassFixture<QQHostFixture>
    {
        private class ActionPlugin : Plugin
        {
        }

        private readonly QQTestHost host;
        private readonly ActionPlugin plugin = new ActionPlugin();

        public QQClientTests(QQHostFixture fixture)
        {
            host = fixture.Host;
            plugin.InitQQClient(host.Client);
        }

        [Fact]
        public void SignInLoadsTheStandInsGroupsMembersAndFriends()
        {
            Assert.True(host.LoggedIn);
            Assert.Equal(LoginStatus.Login, host.Client.User.LoginStatus);
            var cluster = host.Client.GetCluster(QQTestHost.GroupNumber);
            Assert.Contains(cluster.members, m => m.QQ == QQTestHost.OwnerQQ);
            Assert.Equal("测试群", cluster.Name);
            Assert.Equal(QQTestHost.OwnerQQ, cluster.Creator);
            Assert.True(host.Client.GetClusterMemberInfo(QQTestHost.GroupNumber, QQTestHost.AdminQQ).IsAdmin());
            Assert.Equal("管理员", host.Client.GetClusterMemberInfo(QQTestHost.GroupNumber, QQTestHost.AdminQQ).Card);
            Assert.NotNull(host.Client.GetCluster(654321));
            Assert.Equal("阿强", host.Client.GetFriend(10006).NickName);
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            using (var refused = QQTestHost.Start("wrong"))
            {
                Assert.False(refused.LoggedIn);
                Assert.Equal(LoginStatus.WrongPassword, refused.Client.User.LoginStatus);
                Assert.NotNull(refused.Next("login-refused"));
                Assert.Throws<InvalidOperationException>(() => refused.Client.SendMessage(10002, "x"));
            }
        }

        /// <summary>the stand-in's command, the QQClientSDK event it raises, and a property of its arguments</summary>
        public static IEnumerable<object[]> Deliveries => new[]
        {
            new object[] { "group 123456 10004 你好", "ReceiveClusterIM", "Message", "你好" },
            new object[] { "friend 10002 在吗", "ReceiveNormalIM", "Message", "在吗" },
            // a text element whose last character is cut short: 在 E5 9C A8, then E5 80
            new object[] { "elements 10002 010008010005E59CA8E580", "ReceiveNormalIM", "Message", "在" + System.Text.Encoding.UTF8.GetString(new byte[] { 0xE5, 0x80 }) },
            new object[] { "temp 123456 10005 私聊", "ReceiveTempIM", "ExternalId", 123456u },
            new object[] { "discuss 77 10002 讨论", "ReceiveSubjectIM", "ClusterId", 77u },
            new object[] { "join 123456 20001", "AddedToCluster", "ClusterMember.QQ", 20001u },
            new object[] { "leave 654321 10006 10003", "MemberExitCluster", "ClusterMemberAdmin.QQ", 10003u },
            new object[] { "admin 123456 10005 1", "ClusterAdminChanged", "ClusterMember.QQ", 10005u },
            new object[] { "card 123456 10004 新名片", "CardChanged", "ClusterMember.Card", "新名片" },
            new object[] { "request 123456 20002 让我进", "AddToClusterNeedAuth", "Message", "让我进" },
            new object[] { "invite 654321 10003", "AddedToClusterInvite", "ClusterMemberAdmin.QQ", 10003u },
            new object[] { "reject 654321 10003 不行", "RejectJoinCluster", "Message", "不行" },
            new object[] { "friendrequest 20003 路人 加个好友", "AddMeFriendNeedAuth", "Nick", "路人" },
            new object[] { "vibrate 10002", "ReceiveVibration", "QQ", 10002u },
            new object[] { "signature 10002 新签名", "SignatureChanged", "friend.Signature.Sig", "新签名" },
            new object[] { "status 10006 30", "StatusChanged", "friend.QQStatus", QQStatus.离开 },
            new object[] { "notice 123456 10002", "ClusterNoticeChanged", "Cluster.ExternalId", 123456u },
            new object[] { "mute 123456 10005 600 10003", "SilencedQQEvent", "Time", 600u },
            new object[] { "event 123456 10002 <e/>", "ClusterEvent", "XML", "<e/>" },
            new object[] { QQTestHost.Payment(10002, "1.50", "红包"), "QQPayEvent", "Fee", 1.50m },
        };

        [Theory]
        [MemberData(nameof(Deliveries))]
        public void EachDeliveredEventReachesItsEvent(string command, string eventName, string property, object expected)
        {
            var args = Raise(eventName, () => host.Deliver(command));
            object value = args;
            foreach (var name in property.Split('.'))
            {
                value = value.GetType().GetProperty(name).GetValue(value);
            }
            Assert.Equal(expected, value);
        }

        [Fact]
        public void AGroupMessagePushBecomesReceiveClusterIMWithItsGroupMemberAndId()
        {
            string answer = null;
            var e = (ReceiveClusterIMQQEventArgs)Raise("ReceiveClusterIM", () => answer = host.Deliver("group 123456 10003 第一句"));
            Assert.Equal(QQTestHost.GroupNumber, e.Cluster.ExternalId);
            Assert.Equal("管理员", e.ClusterMember.Card);
            Assert.Equal("第一句", e.Message);
            Assert.Equal("ok " + e.MessageId, answer);
        }

        [Fact]
        public void ARecallNamesTheMessageItTakesBack()
        {
            var said = (ReceiveClusterIMQQEventArgs)Raise("ReceiveClusterIM", () => host.Deliver("group 123456 10004 说错了"));
            var e = (RecallEventArgs)Raise("RecallQQEvent", () => host.Deliver("recall 123456 10004 " + said.MessageId));
            Assert.Same(said, e.ClusterIM);
            // The stand-in stamps the recall with its clock, as seconds since 1970 UTC.
            Assert.InRange(e.Time, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        private object Raise(string eventName, Action deliver)
        {
            object raised = null;
            var done = new ManualResetEvent(false);
            var sdkEvent = typeof(QQClientSDK).GetEvent(eventName);
            var handler = Delegate.CreateDelegate(sdkEvent.EventHandlerType, new Catcher(a => { raised = a; done.Set(); }), typeof(Catcher).GetMethod("Catch"));
            sdkEvent.AddEventHandler(host.Client.SDK, handler);
            try
            {
                deliver();
                Assert.True(done.WaitOne(5000), eventName + " was not raised");
                return raised;
            }
            finally
            {
                sdkEvent.RemoveEventHandler(host.Client.SDK, handler);
            }
        }

        private class Catcher
        {
            private readonly Action<object> caught;
            public Catcher(Action<object> caught) => this.caught = caught;
            public void Catch(object sender, EventArgs e) => caught(e);
        }

        /// <summary>an action of the Plugin base and the request the stand-in decodes from it</summary>
        public static IEnumerable<object[]> Actions => new[]
        {
            new object[] { (Action<Plugin>)(p => p.SendClusterMessage(123456, "大家好")), "group-message", 123456u, 0u, "大家好" },
            new object[] { (Action<Plugin>)(p => p.SendClusterMessage(123456, 10002, "你好")), "group-message", 123456u, 0u, "@群主 你好" },
            new object[] { (Action<Plugin>)(p => p.SendMessage(10002, "好友你好")), "friend-message", 0u, 10002u, "好友你好" },
            new object[] { (Action<Plugin>)(p => p.SendTempMessage(123456, 10005, "临时")), "temp-message", 123456u, 10005u, "临时" },
            new object[] { (Action<Plugin>)(p => p.SendSubjectMessage(77, "讨论组")), "discuss-message", 0u, 77u, "讨论组" },
            new object[] { (Action<Plugin>)(p => p.Silenced(123456, 10005, 60)), "mute", 123456u, 10005u, "60" },
            new object[] { (Action<Plugin>)(p => p.SilencedALL(123456, true)), "mute-all", 123456u, 0u, "on" },
            new object[] { (Action<Plugin>)(p => p.ModifyMemberCard(123456, 10005, "红")), "card", 123456u, 10005u, "红" },
            new object[] { (Action<Plugin>)(p => p.RemoveMember(654321, 10006, false)), "kick", 654321u, 10006u, "" },
            new object[] { (Action<Plugin>)(p => p.AgreeJoinCluster(123456, 20004, true)), "approve", 123456u, 20004u, "" },
            new object[] { (Action<Plugin>)(p => p.AgreeJoinCluster(123456, 20005, false, "满了")), "deny", 123456u, 20005u, "满了" },
            new object[] { (Action<Plugin>)(p => p.JoinCluster(654321, "请加我")), "join-request", 654321u, QQTestHost.BotQQ, "请加我" },
            new object[] { (Action<Plugin>)(p => p.AddFriend(20006, "交个朋友")), "add-friend", 0u, 20006u, "交个朋友" },
            new object[] { (Action<Plugin>)(p => p.AgreeFriendInvite(20007, 1)), "answer-friend 1", 0u, 20007u, "" },
            new object[] { (Action<Plugin>)(p => p.SendVibration(10002)), "vibration", 0u, 10002u, "" },
            new object[] { (Action<Plugin>)(p => p.ModifySignature("签名")), "signature", 0u, QQTestHost.BotQQ, "签名" },
            new object[] { (Action<Plugin>)(p => p.ChangeQQStatus(QQStatus.在线, "")), "status", 0u, QQTestHost.BotQQ, "" },
            new object[] { (Action<Plugin>)(p => p.SearchGroupMembers(123456)), "group-info", 123456u, 0u, "测试群" },
        };

        [Theory]
        [MemberData(nameof(Actions))]
        public void EachActionReachesTheStandInAsItsRequest(Action<Plugin> action, string kind, uint group, uint target, string text)
        {
            action(plugin);
            var sent = host.Next(kind);
            Assert.NotNull(sent);
            Assert.Equal(new object[] { group, target, text }, new object[] { sent.Group, sent.Target, sent.Text });
        }

        [Fact]
        public void AnInvitationIsAnsweredToItsInviter()
        {
            Raise("AddedToClusterInvite", () => host.Deliver("invite 654321 10003"));
            Assert.True(plugin.AgreeAddedToClusterInvite(654321, false, "不去"));
            var sent = host.Next("deny-invitation");
            Assert.Equal(new object[] { 654321u, 10003u, "不去" }, new object[] { sent.Group, sent.Target, sent.Text });
        }

        [Fact]
        public void OutputReplaceChangesOrCancelsAnOutgoingText()
        {
            EventHandler<OutputReplaceEventArgs> replace = (s, e) => { e.Message = e.Message.Replace("坏", "*"); e.Cancel = e.QQ == 10003; };
            host.Client.SDK.OutputReplace += replace;
            try
            {
                Assert.True(plugin.SendClusterMessage(123456, 10004, "坏话", null, false));
                Assert.Equal("*话", host.Next("group-message").Text);
                Assert.False(plugin.SendClusterMessage(123456, 10003, "不发", null, false));
            }
            finally
            {
                host.Client.SDK.OutputReplace -= replace;
            }
            Assert.DoesNotContain(host.Rest(), r => r.Text == "不发");
        }
    }
}

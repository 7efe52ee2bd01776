/*
 * Maps a command code from an incoming packet to a typed packet object, built from the owning
 * client, the pending request it answers and the raw bytes. Group traffic is handled in two steps:
 * a generic group packet is built first, then the first byte of its payload selects a more
 * specific wrapper that takes the generic packet as input. Parsing happens inside the
 * constructors, so any failure surfaces here. That failure is logged, and the result is either
 * null or whatever packet was built before it.
 */
using System;
using Packets;
using Protocol;
using CommandCode = CommandId.CommandCode;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Tallenor.Framework;
using Tallenor.Framework.Utils;

#pragma warning disable 1591

namespace App.Net.Factory
{
	/// <summary>
	/// Has no state besides the client reference, so each call depends only on its arguments and
	/// that client.
	/// </summary>
	internal class PacketFactory
	{
		/// <summary>
		/// Passed unchanged to every packet constructor and not checked for null here.
		/// </summary>
		private QQClient client;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PacketFactory(QQClient client)
		{
			this.client = client;
		}
		/// <summary>
		/// Returns null in two cases: for Command181, and when a constructor throws for any command
		/// other than the group command. Unknown command codes get the no-op packet instead, so
		/// callers must treat null and the no-op packet as distinct outcomes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Packet CreatePacket(CommandCode command, PendingRequest request, byte[] data)
		{
			Packet packet = null;
			try
			{
				switch (command)
				{
					case CommandCode.Cluster:
            			// Built first so that its decoded payload can be read. It stays the result
            			// if the sub-kind byte matches no case below, or if reading that byte
            			// fails.
            			packet = new ClientPackets.ClusterPacket(client, request, data);
             			// The first payload byte is cast to the sub-kind enum. An empty payload
             			// makes the index throw; the catch below logs it while packet still holds
             			// the generic group packet.
             			switch(((ClusterKind)packet.Payload()[0])) {
            			case ClusterKind.Response:
			                // Each wrapper receives the same generic packet object through the
			                // as-cast. That cast cannot yield null here, because packet was just
			                // assigned a ClusterPacket.
			                packet = new Tallenor.Framework.ClusterResponses.ClusterResponse(packet as ClientPackets.ClusterPacket);
			                break;
			            case ClusterKind.Details:
			                packet = new App.Clusters.Details.ClusterDetailsPacket(packet as ClientPackets.ClusterPacket);
			                break;
			            case ClusterKind.Assignment:
			                packet = new App.Clusters.Assignments.ClusterAssignmentPacket(packet as ClientPackets.ClusterPacket);
			                break;
			            case ClusterKind.Removal:
			                packet = new App.Clusters.Removals.ClusterRemovalPacket(packet as ClientPackets.ClusterPacket);
			                break;
			            case ClusterKind.Assign:
			                packet = new ClusterAssignReply.ClusterAssignPacket(packet as ClientPackets.ClusterPacket);
			                break;
			            case ClusterKind.Registration:
			                packet = new App.Clusters.Registration.ClusterRegistrationPacket(packet as ClientPackets.ClusterPacket);
			                break;
			            case ClusterKind.Join:
			                packet = new ClusterJoinReply.ClusterJoinPacket(packet as ClientPackets.ClusterPacket);
			                break;
			            case ClusterKind.Register:
			                packet = new ClusterRegistration.ClusterRegistrationPacket(packet as ClientPackets.ClusterPacket);
			                break;
			            case ClusterKind.JoinRequest:
			                packet = new App.Net.ClusterJoin.ClusterJoinHandler(packet as ClientPackets.ClusterPacket);
			                break;
			            case ClusterKind.MemberSync:
			                packet = new App.Net.ClusterMemberSync.ClusterMemberSyncPacket(packet as ClientPackets.ClusterPacket);
			                break;
			            case ClusterKind.Roster:
			                packet = new App.Clusters.Roster.ClusterRosterResponse(packet as ClientPackets.ClusterPacket);
			                break;
			            case ClusterKind.JoinResponse:
			                packet = new App.Clusters.Join.ClusterJoinResponse(packet as ClientPackets.ClusterPacket);
			                break;
             			}  
            			break;
					// Every remaining command maps one-to-one to a packet type built from the
					// client, request and raw data. None of these cases inspects the payload in
					// this method.
					case CommandCode.Command260:
						packet = new Command260Packets.Command260Packet(client, request, data);
						break;
					case CommandCode.Command4:
						packet = new Command4Packets.Command4Packet(client, request, data);
						break;
					case CommandCode.Address:
						packet = new App.Protocol.Endpoint.AddressPacket(client, request, data);
						break;
					case CommandCode.FriendClusterSync:
						packet = new App.Protocol.Friends.FriendClusterSync(client, request, data);
						break;
					case CommandCode.Command236:
						packet = new Command236Packets.Command236Packet(client, request, data);
						break;
					case CommandCode.Command88:
						packet = new Command88Packets.Command88Packet(client, request, data);
						break;
					case CommandCode.Command97:
						packet = new Command97Packets.Command97Packet(client, request, data);
						break;
					case CommandCode.Command92:
						packet =new Command92Packets.Command92Packet(client, request, data);
						break;
					case CommandCode.Command60:
						packet = new Command60Packets.Command60Packet(client, request, data);
						break;
					case CommandCode.StatusNotice:
					case CommandCode.ClusterMessage:
						packet = new ClusterProtocol.ClusterPacket(client, request, data);
						break;
					case CommandCode.FriendStatus:
						packet = new FriendStatusPackets.FriendStatusResponse(client, request, data);
						break;
					case CommandCode.Status:
						packet = new StatusMessages.StatusPacket(client, request, data);
						break;
					case CommandCode.ServerList:
						packet = new ServerListPackets.ServerListPacket(client, request, data);
						break;
					case CommandCode.Control:
						packet = new ControlPackets.ControlPacket(client, request, data);
						break;
					case CommandCode.Message:
						packet = new MessageResponses.MessageResponse(client, request, data);
						break;
					case CommandCode.Command224:
						packet = new Command224Packets.Command224Packet(client, request, data);
						break;
					case CommandCode.Command226:
						packet = new Command226Packets.Command226Packet(client, request, data);
						break;
					case CommandCode.Command277:
						packet = new Command277Packets.Command277Packet(client, request, data);
						break;
					case CommandCode.Command293:
						packet = new Command293Packets.Command293Packet(client, request, data);
						break;
					case CommandCode.ServerAddress:
						packet = new ServerAddressPackets.ServerAddressPacket(client, request, data);
						break;
					case CommandCode.LoginReply:
						packet = new LoginReplies.LoginReply(client, request, data);
						break;
					case CommandCode.ClusterGroupList:
						packet = new App.Protocol.ClusterGroups.ClusterGroupListResponse(client, request, data);
						break;
					case CommandCode.Command1:
						packet = new Command1Packets.Command1Packet(client, request, data);
						break;
					case CommandCode.Command:
						packet = new global::Protocol.Commands.CommandPacket(client, request, data);
						break;
					case CommandCode.Command62:
						packet = new Command62Packets.Command62Packet(client, request, data);
						break;
					case CommandCode.FriendListReply:
						packet = new FriendReplyPackets.FriendListReplyPacket(client, request, data);
						break;
					case CommandCode.Command39:
						packet = new Command39Packets.Command39Packet(client, request, data);
						break;
					case CommandCode.Command103:
						packet = new Command103Packets.Command103Packet(client, request, data);
						break;
					case CommandCode.Command10:
						packet = new Command10Packets.Command10Packet(client, request, data);
						break;
					case CommandCode.Command13:
						packet = new Command13Packets.Command13Packet(client, request, data);
						break;
					case CommandCode.ListUpdate:
						packet = new App.Protocol.Subscription.ListUpdateHandler(client, request, data);
						break;
					case CommandCode.UserInfo:
						packet = new App.Protocol.UserInfo.UserInfoResponse(client, request, data);
						break;
					case CommandCode.Command443:
						packet = new Command443Packets.Command443Packet(client, request, data);
						break;
					case CommandCode.Command476:
						packet = new Command476Packets.Command476Packet(client, request, data);
						break;
					case CommandCode.Report:
						packet = new NetworkReport.ReportHandler(client, request, data);
						break;
					case CommandCode.FileTransfer:
						packet = new Transfers.FileTransferPacket(client, request, data);
						break;
					// Kept apart from the default branch, so this code yields null rather than a
					// no-op packet.
					case CommandCode.Command181:
						break;
					default:
						// Any code not listed still yields a packet object, built from the same
						// three arguments.
						packet = new Noops.NoopPacket(client, request, data);
						break;
				}
			}
			catch (Exception e)
			{
				// A constructor that throws leaves packet at its previous value. That is null for
				// direct commands, and the generic group packet when a sub-kind wrapper failed.
				QQLog.Error("error", e);
			}
			return packet;
		}
	}
}

/*
 * Holds an action byte, cluster and external ids and a member header for kind-115 replies, the
 * same kind ClusterMemberSyncPacket parses. Its OnSend wraps the payload in a buffer but reads
 * nothing from it. Handling a reply therefore leaves every field at whatever its setters last
 * stored.
 */
using System.Runtime.CompilerServices;
using Messages;
using ClientPackets;
using Kinds;
using Packets;
using Buffers;

namespace App.Net.ClusterEntry
{
	internal class ClusterEntryPacket : ClusterPacket
	{
		private byte action;

		private uint clusterId;

		private uint externalId;

		private MessageHeader member;

		public uint ClusterId
		{
			get
			{
				return this.clusterId;
			}
			set
			{
				this.clusterId = value;
			}
		}

		public uint ExternalId
		{
			get
			{
				return this.externalId;
			}
			set
			{
				this.externalId = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte GetAction()
		{
			return this.action;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAction(byte value)
		{
			this.action = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MessageHeader GetMember()
		{
			return this.member;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMember(MessageHeader value)
		{
			this.member = value;
		}

		/// <summary>
		/// The ClusterPacket argument is passed to the base together with kind 115.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterEntryPacket(ClusterPacket packet) : base(ClusterKind.MemberSync, packet)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnSend()
		{
			new PacketBuffer(Payload());
		}
	}
}

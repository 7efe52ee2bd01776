/*
 * Parses a kind-115 reply that carries one member entry and stores it in the user's list from
 * User().GetGroups(). Older matching entries are replaced, so repeated updates for the same member do not
 * pile up duplicates.
 */
using System;
using System.Runtime.CompilerServices;
using Messages;
using ClientPackets;
using Kinds;
using Packets;
using Buffers;

namespace App.Net.ClusterMemberSync
{
	internal class ClusterMemberSyncPacket : ClusterPacket
	{
		private byte action;

		private uint clusterId;

		private uint externalId;

		private MessageHeader member;

		public byte GetAction()
		{
			return this.action;
		}

		public void SetAction(byte value)
		{
			this.action = value;
		}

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

		public MessageHeader GetMember()
		{
			return this.member;
		}

		public void SetMember(MessageHeader value)
		{
			this.member = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterMemberSyncPacket(ClusterPacket packet) : base(ClusterKind.MemberSync, packet)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnSend()
		{
			PacketBuffer buffer = new PacketBuffer(Payload());
			buffer.ReadByte();
			SetAction(buffer.ReadByte());
			// A nonzero action byte stops parsing and leaves the list as it was.
			if (GetAction() != 0)
			{
				return;
			}
			SetMember(new MessageHeader());
			GetMember().ReadFrom(buffer);
			// Removed entries are those whose GetCommand() is 512 and whose ClusterId and Receive
			// match the new member. The new entry is added whatever its own GetCommand() value is.
			User().GetGroups().RemoveAll(new Predicate<MessageHeader>(this.IsSameMember));
			User().GetGroups().Add(GetMember());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsSameMember(MessageHeader entry)
		{
			// This depends on the member being set, which OnSend does before calling RemoveAll.
			return entry.GetCommand() == 512 && entry.ClusterId == this.GetMember().ClusterId && entry.Receive == this.GetMember().Receive;
		}
	}
}

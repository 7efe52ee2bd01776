/*
 * Parses the reply to a group registration request of kind 59 in the constructor. The second
 * payload byte is the reply code, and only on success do the external id and then the group id
 * follow.
 */
using Tallenor.Framework;
using Buffers;
using ClientPackets;
using Packets;
namespace ClusterRegistration
{
	internal class ClusterRegistrationPacket : ClientPackets.ClusterPacket
	{
		private byte replyCode;

		private uint clusterId;

		private uint externalId;

		public byte GetReplyCode()
		{
			return this.replyCode;
		}

		public void SetReplyCode(byte value)
		{
			this.replyCode = value;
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

		public ClusterRegistrationPacket(ClientPackets.ClusterPacket packet) : base((Kinds.ClusterKind)59, (Packets.Packet)packet)
		{
			PacketBuffer buffer = new PacketBuffer(packet.Payload());
			buffer.ReadByte();
			this.SetReplyCode(buffer.ReadByte());
			if (this.GetReplyCode() != 0)
			{
				// A nonzero code ends parsing here, so both ids stay zero.
				return;
			}
			// One more byte sits between the reply code and the ids and is skipped.
			buffer.ReadByte();
			this.ExternalId = buffer.ReadUInt32();
			this.ClusterId = buffer.ReadUInt32();
		}
	}
}

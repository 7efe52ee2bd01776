/*
 * Parses the reply to a group join request of kind 42 in the constructor. It takes the reply code
 * and, only on success, the group id from the payload.
 */
using ClientPackets;
using Buffers;
using Packets;
namespace ClusterJoinReply
{
	internal class ClusterJoinPacket : ClientPackets.ClusterPacket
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

		public ClusterJoinPacket(ClientPackets.ClusterPacket packet) : base((Kinds.ClusterKind)42, (Packets.Packet)packet)
		{
			PacketBuffer buffer = new PacketBuffer(packet.Payload());
			// The first payload byte is skipped; the reply code is the second.
			buffer.ReadByte();
			this.SetReplyCode(buffer.ReadByte());
			if (this.GetReplyCode() != 0)
			{
				// Any nonzero code stops parsing here, so ClusterId stays at zero.
				return;
			}
			this.ClusterId = buffer.ReadUInt32();
		}
	}
}

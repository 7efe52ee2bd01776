/*
 * Parses the reply to a group assign request of kind 50 in the constructor, taking the reply code,
 * the external id and the group id.
 */
using Tallenor.Framework;
using Buffers;
using ClientPackets;
using Packets;
namespace ClusterAssignReply
{
	internal class ClusterAssignPacket : ClientPackets.ClusterPacket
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

		public ClusterAssignPacket(ClientPackets.ClusterPacket packet) : base((Kinds.ClusterKind)50, (Packets.Packet)packet)
		{
			PacketBuffer buffer = new PacketBuffer(packet.Payload());
			buffer.ReadByte();
			this.SetReplyCode(buffer.ReadByte());
			// Unlike the join and registration replies, the ids are read whatever the reply code
			// is. One byte is skipped before them, and the external id comes before the group id.
			buffer.ReadByte();
			this.ExternalId = buffer.ReadUInt32();
			this.ClusterId = buffer.ReadUInt32();
		}
	}
}

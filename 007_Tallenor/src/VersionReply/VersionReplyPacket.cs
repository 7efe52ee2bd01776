/*
 * Wraps a received group packet as a reply of kind 50. It keeps a reply code that is read and
 * written only through its get and set methods.
 */
using Tallenor.Framework;
using Buffers;
using ClientPackets;
using Packets;
namespace VersionReply
{
	internal class VersionReplyPacket : ClientPackets.ClusterPacket
	{
		private byte replyCode;

		public byte GetReplyCode()
		{
			return this.replyCode;
		}

		public void SetReplyCode(byte value)
		{
			this.replyCode = value;
		}

		public VersionReplyPacket(ClientPackets.ClusterPacket packet) : base((Kinds.ClusterKind)50, (Packets.Packet)packet)
		{
			new PacketBuffer(packet.Payload());
		}
	}
}

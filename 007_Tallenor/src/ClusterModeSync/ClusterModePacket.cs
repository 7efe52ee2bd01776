/*
 * Reads the mode byte out of a received group reply of kind 12. The parsing happens in OnSend, so
 * GetMode returns zero until OnSend has run.
 */
using Tallenor.Framework;
using Buffers;
using ClientPackets;
using Packets;
namespace ClusterModeSync
{
	internal class ClusterModePacket : ClientPackets.ClusterPacket
	{
		private byte mode;

		private static readonly object syncRoot = new object();

		public byte GetMode()
		{
			return this.mode;
		}

		public void SetMode(byte value)
		{
			this.mode = value;
		}

		public ClusterModePacket(ClientPackets.ClusterPacket packet) : base((Kinds.ClusterKind)12, (Packets.Packet)packet)
		{
		}

		public override void OnSend()
		{
			PacketBuffer buffer = new PacketBuffer(this.Payload());
			// The leading payload byte is read and discarded; the mode is the second byte.
			buffer.ReadByte();
			this.SetMode(buffer.ReadByte());
		}
	}
}

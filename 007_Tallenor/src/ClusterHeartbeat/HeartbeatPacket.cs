/*
 * Builds the heartbeat request for group chats, whose whole body is the single kind byte (13) with
 * nothing after it.
 */
using Tallenor.Framework;
using Tallenor.Framework.ClusterMessages;
using Buffers;
namespace ClusterHeartbeat
{
	internal class HeartbeatPacket : Tallenor.Framework.ClusterMessages.ClusterRequest
	{
		public HeartbeatPacket(Tallenor.Framework.QQClient client) : base(client, (Kinds.ClusterKind)13)
		{
		}

		public override byte[] ReceiveData()
		{
			PacketBuffer buffer = new PacketBuffer();
			buffer.WriteByte((byte)this.GetKind());
			return buffer.ToArray();
		}
	}
}

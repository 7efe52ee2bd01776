/*
 * Builds a fixed acknowledgement request whose six bytes never change. The first byte, 54, matches
 * the kind given to the base but is written as a literal instead of through GetKind.
 */
using Tallenor.Framework.ClusterMessages;
using Buffers;
namespace ConnectionAck
{
	internal class ConnectionAckPacket : Tallenor.Framework.ClusterMessages.ClusterRequest
	{
		public ConnectionAckPacket(Tallenor.Framework.QQClient client) : base(client, (Kinds.ClusterKind)54)
		{
		}

		public override byte[] ReceiveData()
		{
			PacketBuffer buffer = new PacketBuffer();
			buffer.WriteBytes(new byte[]
			{
				54,
				1,
				0,
				0,
				0,
				0
			});
			return buffer.ToArray();
		}
	}
}

/*
 * Builds a group status query of kind 50: the kind byte, a byte of 1, a 32-bit zero, then the
 * group id from this class's own ClusterId property.
 */
using Tallenor.Framework;
using Tallenor.Framework.ClusterMessages;
using Buffers;
using Tallenor.Framework.Entities;

namespace ClusterStatusReply
{
	internal class ClusterStatusPacket : Tallenor.Framework.ClusterMessages.ClusterRequest
	{
		private uint clusterId;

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

		public ClusterStatusPacket(Tallenor.Framework.QQClient client) : base(client, (Kinds.ClusterKind)50)
		{
		}

		public override byte[] ReceiveData()
		{
			PacketBuffer buffer = new PacketBuffer();
			buffer.WriteByte((byte)this.GetKind());
			buffer.WriteByte(1);
			buffer.WriteUInt32(0u);
			// Only ClusterId changes between requests; every byte before it is fixed.
			buffer.WriteUInt32(this.ClusterId);
			return buffer.ToArray();
		}
	}
}
